using System;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout.Network;
using AlroVex.SI.Graphics.Layout.Site;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.ReportFragments.NetworkReportFragments;

/// <summary>
/// Interaction logic for NetworkLayoutFlowDoc.xaml
/// </summary>
public partial class NetworkLayoutFlowDoc
{
    private static SitetypeToImageSourceConverter siteImageConverter = new();

    private NetworkLayout _networkLayout;

    /// <summary><inheritdoc/></summary>
    public NetworkLayoutFlowDoc() => InitializeComponent();


    /// <summary>The network layout diagram, with graphic overlays for selection and mouseover.  For some contexts, the <see cref="NetworkLayoutFlowDoc"/> may be destroyed by standard garbage collection before it is destroyed by WPF.  Consequently, the diagram is defined here so that it may be destroyed at the same time as graph's overlays etc.</summary>
    public NetworkLayout NetworkLayout => _networkLayout;

    /// <summary>Invoked when the <see cref="BaseNetworkFlowDocument.Network"/> dependency property changes.</summary>
    protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
    {
        base.NetworkPropertyChanged(args);

        if (Network is not null)
        {
            CreateDocumentContent();
        }
    }

    /// <summary>Disposes the <see cref="NetworkLayout"/>.  This method MUST be called (for example, by the user control that hosts this <see cref="System.Windows.Documents.FlowDocument"/>) to dispose of the <see cref="NetworkLayout"/>.</summary>
    public void DisposeNetworkLayout()
    {
        // Errors from disposing are swallowed and the field is always cleared, so a failed dispose
        // never blocks building a new layout.
        if (_networkLayout is not null) try
        {
            _networkLayout.Dispose();
        }
        catch { }
        finally
        {
            _networkLayout = null;
        }
    }

    private void CreateDocumentContentInBackground()
        => new Thread(() => Application.Current.Dispatcher.Invoke(DispatcherPriority.Render, () =>
           {
              try
              {
                  Mouse.OverrideCursor = Cursors.Wait;
                  CreateDocumentContent();
              }
              finally
              {
                  Mouse.OverrideCursor = null;
              }
           })) { Priority = ThreadPriority.Normal }.Start();

    /// <summary><inheritdoc/></summary>
    protected override void CreateDocumentContent() => PopulateLayoutDisplay();

    private void PopulateLayoutDisplay()
    {
        // The previous diagram is disposed before a new one is built, so each rebuild leaves only
        // one live layout and its overlays.
        DisposeNetworkLayout();
        _networkLayout = new(NetworkLayoutStyle.Hierarchical, showLaneMarkings: true, displayLegDistances: true, displayJunctionNames: false)
        {
            Network = Network,
            Background = Brushes.Transparent,
            HorizontalAlignment =  HorizontalAlignment.Left
        };

        foreach (object child in _networkLayout.Children)
        {
            if (child is not FullNetworkLayoutControl siteLayoutControl)
            {
                continue;
            }

            SiteLayout siteLayout = siteLayoutControl.Layout;
            NetworkSite netSite = siteLayoutControl.NetworkSite;

            // Only children with a network site get a context menu; others keep their existing
            // one.
            if (netSite is not null)
            {
                siteLayout.ContextMenu = new NetworkSiteLayoutContextMenu(netSite);
            }
        }

        // A NaN page width means none has been set yet, so it takes the diagram width plus a 50
        // margin; for example a 700-wide diagram gives 750. A width already set only grows and is
        // never narrowed.
        if (double.IsNaN(MinPageWidth))
        {
            MinPageWidth = _networkLayout.Width + 50;
        }
        else if (!double.IsNaN(_networkLayout.Width))
        {
            MinPageWidth = Math.Max(MinPageWidth, _networkLayout.Width + 50);
        }

        // Copies are rendered at four times the diagram size; a 700 by 400 diagram gives a 2800 by
        // 1600 copy.
        var diagramContainer = new BitmappableBlockUIContainer(_networkLayout)
        {
            PreferredCopySourceWidth = _networkLayout.Width * 4.0,
            PreferredCopySourceHeight = _networkLayout.Height * 4.0,
            PreferredCopyWidth = _networkLayout.Width * 4.0,
            PreferredCopyHeight = _networkLayout.Height * 4.0
        };

        sectionContainer.Blocks.Clear();
        sectionContainer.Blocks.Add(diagramContainer);

        // The note paragraph is removed first so a rebuild for a network without break symbols
        // drops a note left from an earlier network.
        if (sectionBlueText.Blocks.Contains(paraBreakSymbolText))
        {
            sectionBlueText.Blocks.Remove(paraBreakSymbolText);
        }

        // The break-symbol note is shown only when at least one leg connection of any site has a
        // break symbol; with no sites or legs it stays removed.
        if (Network.NetworkSites.SelectMany(s => s.NetworkLegs).SelectMany(l => l.NetworkLegConnection1s).Any(i => i.HasBreakSymbol)
            && !sectionBlueText.Blocks.Contains(paraBreakSymbolText))
        {
            sectionBlueText.Blocks.InsertAfter(paragraphBlueText, paraBreakSymbolText);
        }
    }
}
