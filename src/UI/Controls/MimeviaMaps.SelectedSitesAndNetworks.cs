/*
 * Connects the map's search box, site and network selection, and command availability to panning
 * the map view. Clicking a search result centres the canvas on that result's node, or on the first
 * node of its way. The selection collections are dependency properties; whenever one is replaced,
 * or its contents change, the matching site or network commands are asked to re-query CanExecute.
 * Those predicates, and PanToSite, use an explicit argument when one is given, and otherwise fall
 * back to a selection holding exactly one item of the right type.
 */
using CommunityToolkit.Mvvm.Input;
using OsmSharp;
using AlroVex.GUIResources.Controls;
using AlroVex.SI.Data;
using AlroVex.SI.Mapping;
using AlroVex.SI.Mapping.Features;
using AlroVex.SI.Mapping.Geo;
using AlroVex.SI.Mapping.TrieSearch;
using AlroVex.SI.Resources;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace AlroVex.SI.UI.Controls
{
  /// <summary>
  /// An embedded map user control.
  /// </summary>
  public partial class MimeviaMaps : UserControl
  {
    private void searchResult_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      // The result's data is carried in the clicked element's Tag. A node result is used as it is,
      // and a way result is located by its first node.
      var element = sender as FrameworkElement;
      TrieResult r = (TrieResult)element.Tag;

      if (r.Node is not null)
      {
        LocateSearchResult(r.Node);
      }
      else if (r.Way is not null)
      {
        LocateSearchResult(r.Way.Nodes.First());
      }

      searchBox.Text = r.Label;
    }

    private void LocateSearchResult(Node result)
    {
      if (result is not null)
      {
        Point p = Map.ViewPointFromNode(result);
        // This is the visible canvas size in map units, which is the pixel size divided by the
        // zoom. For example, a width of 800 at ScaleX 2 is 400 units wide.
        Size windowSize = new Size(MimeviaMapView.MapCanvas.ActualWidth / MimeviaMapView.MapCanvas.Scale.ScaleX, MimeviaMapView.MapCanvas.ActualHeight / MimeviaMapView.MapCanvas.Scale.ScaleY);
        // This moves the view origin half a window up and left of the point, so the point ends up
        // centred. With p.X = 1000 that gives oNew.X = 800.
        Point oNew = p - new Vector(windowSize.Width / 2, windowSize.Height / 2);
        // The translation is in screen pixels, so the origin is negated and scaled. Continuing the
        // example, Translate.X = -1600, which puts p at 1000·2 − 1600 = 400, the middle of an
        // 800-pixel canvas.
        MimeviaMapView.MapCanvas.Translate.X = -oNew.X * MimeviaMapView.MapCanvas.Scale.ScaleX;
        MimeviaMapView.MapCanvas.Translate.Y = -oNew.Y * MimeviaMapView.MapCanvas.Scale.ScaleY;
        searchGrid.Focus();
      }
    }

    /// <summary>
    /// This returns true when a site is passed in, when no selection collection is set, or when the
    /// selection is a single Site.
    /// </summary>
    private bool SetCoordinatesCanExecute(Site site) =>
      site is not null || SelectedSites is null ||
      (SelectedSites.Count == 1 && SelectedSites[0] is Site);

    /// <summary>
    /// A site passed in takes precedence over the selection. A null selection counts as allowed,
    /// but a single selected Site must have a defined coordinate.
    /// </summary>
    private bool SiteCommandsCanExecute(Site site) =>
      Map is not null && IsMapLoaded &&
      (site is not null
        ? site.MapCoordinate.IsDefined
        : SelectedSites is null ||
          (SelectedSites.Count == 1 && SelectedSites[0] is Site st && st.MapCoordinate.IsDefined));

    /// <summary>
    /// Gets the selected Sites.
    /// </summary>
    /// <value>The selected Sites.</value>
    public ObservableCollection<object> SelectedSites
    {
      get { return (ObservableCollection<object>)GetValue(SelectedSitesProperty); }
      set { SetValue(SelectedSitesProperty, value); }
    }

    private static void OnSelectedSitesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var obj = d as MimeviaMaps;
      obj?.OnSelectedSitesChanged(e.OldValue as IList, e.NewValue as IList);
    }

    private void OnSelectedSitesChanged(IList oldValue, IList newValue)
    {
      // The handler is detached from the replaced collection so it stops refreshing this control's
      // commands.
      if (oldValue is INotifyCollectionChanged oldCollection)
        oldCollection.CollectionChanged -= SelectedSites_CollectionChanged;
      if (newValue is INotifyCollectionChanged newCollection)
        newCollection.CollectionChanged += SelectedSites_CollectionChanged;

      // The new collection may hold a different selection, so availability is re-evaluated even
      // when no item event fires.
      this.NotifySiteCommandsCanExecute();
    }

    private void SelectedSites_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      this.NotifySiteCommandsCanExecute();
    }

    /// <summary>
    /// Gets the selected Networks.
    /// </summary>
    /// <value>The selected Networks.</value>
    public ObservableCollection<object> SelectedNetworks
    {
      get { return (ObservableCollection<object>)GetValue(SelectedNetworksProperty); }
      set { SetValue(SelectedNetworksProperty, value); }
    }

    private static void OnSelectedNetworksChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var obj = d as MimeviaMaps;
      obj?.OnSelectedNetworksChanged(e.OldValue as IList, e.NewValue as IList);
    }

    private void OnSelectedNetworksChanged(IList oldValue, IList newValue)
    {
      if (oldValue is INotifyCollectionChanged oldCollection)
        oldCollection.CollectionChanged -= SelectedNetworks_CollectionChanged;
      if (newValue is INotifyCollectionChanged newCollection)
        newCollection.CollectionChanged += SelectedNetworks_CollectionChanged;

      this.NotifyNetworkCommandsCanExecute();
    }

    private void SelectedNetworks_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      this.NotifyNetworkCommandsCanExecute();
    }

    private void NotifySiteCommandsCanExecute()
    {
      SetCoordinatesCommand?.NotifyCanExecuteChanged();
      PanToSiteCommand?.NotifyCanExecuteChanged();
      ZoomToSiteCommand?.NotifyCanExecuteChanged();
      ShowHideSitesCommand?.NotifyCanExecuteChanged();
    }

    private void NotifyNetworkCommandsCanExecute()
    {
      PanToNetworkCommand?.NotifyCanExecuteChanged();
      ZoomToNetworkCommand?.NotifyCanExecuteChanged();
      ShowHideNetworkCommand?.NotifyCanExecuteChanged();
    }

    /// <summary>
    /// This mirrors SiteCommandsCanExecute, but for networks it requires every site in the network
    /// to have location data.
    /// </summary>
    private bool NetworkCommandsCanExecute(Network network) =>
      Map is not null && IsMapLoaded &&
      (network is not null
        ? network.AllSitesHaveLocationData
        : SelectedNetworks is null ||
          (SelectedNetworks.Count == 1 && SelectedNetworks[0] is Network bt && bt.AllSitesHaveLocationData));

    public void PanToSite(Site site)
    {
      if (Map is null)
      {
        return;
      }

      if (!IsMapLoaded)
      {
        return;
      }

      // With no argument, the method pans only when exactly one item is selected and that item is
      // a Site. Otherwise it returns without panning.
      if (site is null)
      {
        if (SelectedSites is null || SelectedSites.Count != 1 || SelectedSites[0] is not Site s)
        {
          return;
        }

        site = s;
      }

      if (!site.MapCoordinate.IsDefined)
      {
        return;
      }

      MapCoordinate c = site.MapCoordinate;
      // The site coordinate is converted into the map's data projection and then into view space
      // before PanToCoordinate is called.
      Coordinate loc = Map.ViewTransform(c.ToMimeviaMapsCoordinate(Map.DataProjection));
      PanToCoordinate(loc);
    }
  }
}
