/*
 * Builds a flow-document report that shows an assignment scheme's network as a sketch layout with
 * desire lines. When the AssignScheme dependency property changes to a non-null value,
 * CreateDocumentContent rebuilds everything. The old NetworkLayout is disposed, and a new one is
 * set up from this document's volume type and class and from the user's desire-line settings. The
 * new layout is wrapped in a bitmappable container and placed in sectionContainer. The minimum
 * page width grows to fit the layout, and a break-symbol paragraph is added only when some leg
 * connection has a break symbol.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout.Network;
using AlroVex.SI.Graphics.Layout.Site;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.ReportFragments.AssignReportFragments;

public partial class AssignDesireLinesFlowDoc : BaseAssignFlowDocument
{
  #region Private Static Read-only Fields

  private static SitetypeToImageSourceConverter siteImageConverter;

  /// <summary>
  /// Holds the layout from the latest rebuild, or null after DisposeNetworkLayout.
  /// </summary>
  private NetworkLayout _networkLayout;

  #endregion

  #region Public Static Read-only Fields

  public static readonly DependencyProperty AssignVolumeTypeProperty =
    DependencyProperty.Register("AssignVolumeType", typeof(enumAssignVolumeTypes), typeof(AssignDesireLinesFlowDoc));

  public static readonly DependencyProperty MCClassProperty =
    DependencyProperty.Register("MCClass", typeof(int), typeof(AssignDesireLinesFlowDoc));

  #endregion

  #region Constructors

  public AssignDesireLinesFlowDoc()
  {
    InitializeComponent();
  }

  static AssignDesireLinesFlowDoc()
  {
    siteImageConverter = new SitetypeToImageSourceConverter();
  }
  #endregion

  #region Public Properties

  public NetworkLayout NetworkLayout => _networkLayout;

  public enumAssignVolumeTypes AssignVolumeType
  {
    get => (enumAssignVolumeTypes)GetValue(AssignVolumeTypeProperty);
    set => SetValue(AssignVolumeTypeProperty, value);
  }

  public int MCClass
  {
    get => (int)GetValue(MCClassProperty);
    set => SetValue(MCClassProperty, value);
  }
  #endregion

  #region Overrides
  protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
  {
    base.AssignSchemePropertyChanged(args);

    // A null scheme leaves the existing content in place, because PopulateLayoutDisplay reads
    // AssignScheme.Network and would throw.
    if (AssignScheme != null)
    {
      CreateDocumentContent();
    }
  }
  #endregion

  #region Public Methods
  /// <summary>
  /// Exceptions from Dispose are swallowed, and the finally block clears the field in every case,
  /// so the next rebuild starts from null.
  /// </summary>
  public void DisposeNetworkLayout()
  {
    if (_networkLayout != null)
    {
      try
      {
        _networkLayout.Dispose();
      }
      catch
      {
      }
      finally
      {
        _networkLayout = null;
      }
    }
  }

  #endregion

  #region Protected Methods
  private void CreateDocumentContentInBackground()
  {
    // The thread only marshals the work back to the application dispatcher at Render priority, so
    // the content is still built on the UI thread. The wait cursor is cleared in the finally block
    // even if building throws.
    new Thread(() =>
    {
      Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Render, new Action(
     () =>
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
     }));
    })
    { Priority = ThreadPriority.Normal }.Start();
  }

  protected override void CreateDocumentContent()
  {
    PopulateLayoutDisplay();
  }
  #endregion

  #region Private Methods
  private void PopulateLayoutDisplay()
  {
    // Releases the previous layout before the field is overwritten, so each rebuild holds a single
    // layout.
    DisposeNetworkLayout();
    _networkLayout = new NetworkLayout(NetworkLayoutStyle.sketch, true, true, false)
    {
      AssignScheme = AssignScheme,
      Background = Brushes.Transparent,
      HorizontalAlignment = HorizontalAlignment.Left,
    };
    _networkLayout.AssignVolumeType = AssignVolumeType;

    _networkLayout.ShowSeparateDesireLines = (UserSettingsManager.Options_DesireLinesDisplay.Display_Separate_Lines);
    _networkLayout.DesireLinesVaryVolumeWidth = (UserSettingsManager.Options_DesireLinesDisplay.Vary_Desire_Line_Width_By_Volume);
    _networkLayout.MaxDesireLineWidth = UserSettingsManager.Options_DesireLinesDisplay.Max_Desire_Line_Width;
    _networkLayout.DesireLinesMinVolumeDisplay = (UserSettingsManager.Options_DesireLinesDisplay.Min_Volume_To_Display);
    _networkLayout.ShowIntrazonalTrips = (UserSettingsManager.Options_DesireLinesDisplay.Display_Intrazonal_Trips);
    _networkLayout.MCClass = MCClass;

    _networkLayout.ShowDesireLines = true;
    _networkLayout.IsAssignDisplay = true;
    _networkLayout.Network = AssignScheme.Network;

    // Only FullNetworkLayoutControl children that carry a NetworkSite get a site context menu;
    // other children are skipped.
    foreach (object child in _networkLayout.Children)
    {
      FullNetworkLayoutControl flc = child as FullNetworkLayoutControl;
      if (flc != null)
      {
        SiteLayout sl = flc.Layout;

        NetworkSite ns = flc.NetworkSite;
        if (ns != null)
        {
          sl.ContextMenu = new NetworkSiteLayoutContextMenu(ns);
        }
      }
    }

    // Adds a 50-unit margin to the layout width. For a NaN MinPageWidth and a layout width of 600,
    // the result is 650. An existing 700 with a layout width of 600 stays at 700. A NaN layout
    // width leaves an existing value unchanged.
    if (double.IsNaN(MinPageWidth))
    {
      MinPageWidth = _networkLayout.Width + 50;
    }
    else if (!double.IsNaN(_networkLayout.Width))
    {
      MinPageWidth = Math.Max(MinPageWidth, _networkLayout.Width + 50);
    }

    // The copy sizes are four times the layout size, so a 600 by 400 layout copies as 2400 by
    // 1600.
    BitmappableBlockUIContainer networkLayoutContainer = new(_networkLayout)
    {
      PreferredCopySourceWidth = _networkLayout.Width * 4,
      PreferredCopySourceHeight = _networkLayout.Height * 4,
      PreferredCopyWidth = _networkLayout.Width * 4,
      PreferredCopyHeight = _networkLayout.Height * 4
    };

    sectionContainer.Blocks.Clear();
    sectionContainer.Blocks.Add(networkLayoutContainer);

    // The paragraph is removed first and re-inserted only if needed, so it appears at most once
    // and matches the current network.
    if (sectionBlueText.Blocks.Contains(paraBreakSymbolText))
    {
      sectionBlueText.Blocks.Remove(paraBreakSymbolText);
    }

    // Checks every first-side connection of every leg of every site.
    if (AssignScheme.Network.NetworkSites.SelectMany(s => s.NetworkLegs.SelectMany(l => l.NetworkLegConnection1s)).Any((i) => i.HasBreakSymbol))
    {
      if (!sectionBlueText.Blocks.Contains(paraBreakSymbolText))
      {
        sectionBlueText.Blocks.InsertAfter(paragraphBlueText, paraBreakSymbolText);
      }
    }
  }

  protected TableCell createSpecialValueCell(string text)
  {
    Paragraph paragraph = new Paragraph(new Run(text));
    paragraph.TextAlignment = TextAlignment.Center;
    // TryFindResource returns null when the key is missing, which leaves the foreground unset.
    paragraph.Foreground = TryFindResource("outputReportBrushSuperscriptFootNoteForeground") as Brush;

    return createCell(paragraph);
  }

  protected TableCell createCell(Paragraph parag)
  {
    // Every cell gets a 0.5 border taken from the dialog group-box brush resource.
    TableCell ret = new TableCell
    {
      BorderThickness = new Thickness(0.5),
      BorderBrush = TryFindResource("brushDialogGroupBoxBorder") as Brush
    };

    ret.Blocks.Add(parag);
    return ret;
  }

  #endregion
}
