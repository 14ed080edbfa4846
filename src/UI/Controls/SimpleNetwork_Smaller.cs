/*
 * A WPF Canvas that draws a compact view of a Network by showing its first one or two sorted sites
 * side by side. Changes to Size, Text or Network call Refresh, which clears and rebuilds the
 * canvas. The same panel and border instances are reused on every rebuild. The border is a
 * Size-by-Size square whose centre sits at the canvas origin.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace AlroVex.SI.UI.Controls;

public class SimpleNetwork_Smaller : Canvas
{
    private static SitetypeToImageSourceConverter siteImageConverter = new();

    /// <summary>
    /// Defaults to 300, and a changed value rebuilds through OnSizeChanged.
    /// </summary>
    public static DependencyProperty SizeProperty = DependencyProperty.Register("Size", typeof(double), typeof(SimpleNetwork_Smaller), new PropertyMetadata(300.0, delegate (DependencyObject s, DependencyPropertyChangedEventArgs e)
    {
        ((SimpleNetwork_Smaller)s).OnSizeChanged(e);
    }));

    public static DependencyProperty NetworkProperty = DependencyProperty.Register("Network", typeof(Network), typeof(SimpleNetwork_Smaller), new PropertyMetadata(delegate (DependencyObject s, DependencyPropertyChangedEventArgs e)
    {
        ((SimpleNetwork_Smaller)s).OnNetworkChanged(e);
    }));

    public static DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(SimpleNetwork_Smaller), new PropertyMetadata(delegate (DependencyObject s, DependencyPropertyChangedEventArgs e)
    {
        ((SimpleNetwork_Smaller)s).OnTextChanged(e);
    }));

    /// <summary>
    /// Horizontal and centred, so one site or a pair of sites sits in the middle of the square
    /// border.
    /// </summary>
    private StackPanel centrePanel = new StackPanel
    {
        Orientation = Orientation.Horizontal,
        HorizontalAlignment = HorizontalAlignment.Center,
        VerticalAlignment = VerticalAlignment.Center
    };

    private Border centrePanelContainer = new Border();

    public double Size
    {
        get
        {
            return (double)GetValue(SizeProperty);
        }
        set
        {
            SetValue(SizeProperty, value);
        }
    }

    private void OnSizeChanged(DependencyPropertyChangedEventArgs e)
    {
        Refresh();
    }

    public Network Network
    {
        get
        {
            return (Network)GetValue(NetworkProperty);
        }
        set
        {
            SetValue(NetworkProperty, value);
        }
    }

    public string Text
    {
        get
        {
            return (string)GetValue(TextProperty);
        }
        set
        {
            SetValue(TextProperty, value);
        }
    }

    private void OnTextChanged(DependencyPropertyChangedEventArgs e)
    {
        if ((e.OldValue ?? "") != (e.NewValue ?? ""))
        {
            Refresh();
        }
    }

    private void OnNetworkChanged(DependencyPropertyChangedEventArgs e)
    {
        // Setting Network to null does not rebuild, so the children already drawn stay on the
        // canvas.
        if (e.NewValue != null && e.OldValue != e.NewValue)
        {
            Refresh();
        }
    }

    internal void Refresh()
    {
        if (Network == null)
        {
            return;
        }
        // Both child lists must be cleared because the same border is added again below, and a WPF
        // panel throws if an element it already holds is added a second time.
        base.Children.Clear();
        centrePanel.Children.Clear();
        centrePanelContainer.Child = centrePanel;
        // FirstOrDefault on a network with no sorted sites returns null, so Refresh stops there
        // when there are no sites.
        var firstSite = Network.SortedNetworkSites.FirstOrDefault();
        if (firstSite == null)
        {
            return;
        }
        // Only the first two sorted sites are shown. With three sites, for example, the first and
        // second are drawn and the third is ignored.
        Site site = firstSite.Site;
        Site site2 = null;
        if (Network.SortedNetworkSites.Count() > 1)
        {
            site2 = Network.SortedNetworkSites.ToList()[1].Site;
        }
        SimpleSite_Smaller newSite = CreateSimpleSite(site);
        SimpleSite_Smaller newSite2 = null;
        if (site2 != null)
        {
            newSite2 = CreateSimpleSite(site2);
        }
        // Each site view is built with DisableRefreshWhileInitializing set to true. Here the flag
        // is cleared and RefreshDisplay is called explicitly before the view is added to the
        // panel.
        newSite.DisableRefreshWhileInitializing = false;
        newSite.RefreshDisplay();
        centrePanel.Children.Add(newSite);
        if (newSite2 != null)
        {
            newSite2.DisableRefreshWhileInitializing = false;
            newSite2.RefreshDisplay();
            centrePanel.Children.Add(newSite2);
        }
        centrePanelContainer.Width = Size;
        centrePanelContainer.Height = Size;
        // Shifting left and top by half of Size centres the border on the canvas origin. With the
        // default 300, both offsets are -150, so the border spans from -150 to 150.
        SetLeft(centrePanelContainer, 0.0 - Size / 2.0);
        SetTop(centrePanelContainer, 0.0 - Size / 2.0);
        SetZIndex(centrePanelContainer, 5);
        base.Children.Add(centrePanelContainer);
    }

    private SimpleSite_Smaller CreateSimpleSite(Site siteNew)
    {
        SIResourceManager.GetModel(UserSettingsManager.UserOptions.Model_signature);
        // Each site view is a 120-unit square at 0.4 opacity. A pair of sites therefore takes 240
        // of the default 300-wide border.
        return new SimpleSite_Smaller
        {
            DisableRefreshWhileInitializing = true,
            Opacity = 0.4,
            Site = siteNew,
            Background = Brushes.Transparent,
            BorderBrush = Brushes.Transparent,
            RoadBrush = new SolidColorBrush(Color.FromRgb(204, 204, 204)),
            LineBrush = new SolidColorBrush(Color.FromRgb(127, 127, 127)),
            LaneWidth = 17.0,
            Size = 120.0,
            Width = 120.0,
            Height = 120.0
        };
    }
}
