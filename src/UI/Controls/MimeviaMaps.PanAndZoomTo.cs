/*
 * Moves the control's map view to a chosen site, network or starting place. The public entry
 * points stop early unless a map is present and loaded. When given null, they use the selection,
 * but only if exactly one item is selected. They then turn the target's coordinate into view space
 * with Map.ViewTransform. ZoomToCoordinate resets the canvas scale to 1 and then calls
 * PanToCoordinate, which sets the canvas translation so the point lands at the centre of the
 * visible area.
 */
using Microsoft.Win32;
using OsmSharp;
using AlroVex.SI.Data;
using AlroVex.SI.Mapping;
using AlroVex.SI.Mapping.Features;
using AlroVex.SI.Mapping.Geo;
using AlroVex.SI.Mapping.TrieSearch;
using AlroVex.SI.UI.Classes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Serilog;

namespace AlroVex.SI.UI.Controls;

public partial class MimeviaMaps : UserControl
{
    public IEnumerable<TrieResult> SearchResults
    {
        get => (IEnumerable<TrieResult>)GetValue(SearchResultsProperty);
        set => SetValue(SearchResultsProperty, value);
    }

    public void ZoomToSite(Site site)
    {
        #region Validation
        if (Map is null)
            return;

        if (!IsMapLoaded)
            return;

        if (site == null)
        {
            // Zero or several selected sites leave the view as it is, because there is no single
            // site to use.
            if (SelectedSites.Count != 1)
                return;
            // If the selected item is not a Site, site stays null and the next check returns.
            if (SelectedSites[0] is Site siteFromServer)
                site = siteFromServer;
            if (site == null)
                return;
        }

        if (!site.MapCoordinate.IsDefined)
            return;
        #endregion

        var mapCoord = site.MapCoordinate;
        // The site's coordinate is first converted into the map's data projection and only then
        // transformed into view space, which is what PanToCoordinate expects.
        var coord = Map.ViewTransform(mapCoord.ToMimeviaMapsCoordinate(Map.DataProjection));
        ZoomToCoordinate(coord);
    }

    public void PanToNetwork(Network network)
    {
        #region Validation
        if (Map is null)
            return;

        if (!IsMapLoaded)
        {
            return;
        }

        if (network == null)
        {
            if (SelectedNetworks.Count != 1)
                return;
            if (SelectedNetworks[0] is Network networkFromServer)
                network = networkFromServer;
            if (network == null)
                return;
        }

        if (!network.AllSitesHaveLocationData)
        {
            return;
        }
        #endregion

        // Only reached once AllSitesHaveLocationData was checked above; the centre
        // is a plain arithmetic mean of latitudes and longitudes.
        double avgLat = network.NetworkSites.Average(ns => ns.Site.MapCoordinate.Latitude);
        double avgLon = network.NetworkSites.Average(ns => ns.Site.MapCoordinate.Longitude);
        var coord = Map.ViewTransform(new Coordinate(avgLon, avgLat, Map.DataProjection));
        PanToCoordinate(coord);
    }

    public void ZoomToNetwork(Network network)
    {
        #region Validation
        if (Map is null)
            return;

        if (!IsMapLoaded)
        {
            return;
        }

        if (network == null)
        {
            if (SelectedNetworks.Count != 1)
                return;
            if (SelectedNetworks[0] is Network networkFromServer)
                network = networkFromServer;
            if (network == null)
                return;
        }

        if (!network.AllSitesHaveLocationData)
        {
            return;
        }
        #endregion

        // This is the same centre as in PanToNetwork. The only difference is that ZoomToCoordinate
        // resets the scale before panning.
        double avgLat = network.NetworkSites.Average(ns => ns.Site.MapCoordinate.Latitude);
        double avgLon = network.NetworkSites.Average(ns => ns.Site.MapCoordinate.Longitude);
        var coord = Map.ViewTransform(new Coordinate(avgLon, avgLat, Map.DataProjection));
        ZoomToCoordinate(coord);
    }

    private void PanToCoordinate(Coordinate coord)
    {
        if (coord == null)
            return;

        var pt = Map.PointFromCoordinate(coord);
        // This is the visible area measured in unscaled canvas units. For example, an 800 px wide
        // canvas at ScaleX 2 shows 400 units.
        var size = new Size(MimeviaMapView.MapCanvas.ActualWidth / MimeviaMapView.MapCanvas.Scale.ScaleX,
                            MimeviaMapView.MapCanvas.ActualHeight / MimeviaMapView.MapCanvas.Scale.ScaleY);
        // Subtracting half the visible size makes the target the centre of the view instead of its
        // top-left corner.
        pt -= new Vector(size.Width / 2, size.Height / 2);
        // Translate works in screen pixels, so the unscaled offset is multiplied back by the
        // scale. For example, with pt.X 1000, 400 visible units and scale 2, pt.X becomes 800 and
        // Translate.X becomes -1600.
        MimeviaMapView.MapCanvas.Translate.X = -pt.X * MimeviaMapView.MapCanvas.Scale.ScaleX;
        MimeviaMapView.MapCanvas.Translate.Y = -pt.Y * MimeviaMapView.MapCanvas.Scale.ScaleY;
    }

    private void ZoomToCoordinate(Coordinate coord)
    {
        // The scale must be set before panning, because PanToCoordinate reads it to work out both
        // the visible size and the translation. In the reverse order, the view would be centred
        // using the old scale.
        MimeviaMapView.MapCanvas.Scale.ScaleX = MimeviaMapView.MapCanvas.Scale.ScaleY = 1;
        PanToCoordinate(coord);
    }

    private void ShowErrorMessage(string msg)
    {
        MessageBox.Show(Application.Current.MainWindow, msg, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
    }

    private void MapLayers_Click(object sender, RoutedEventArgs e)
    {
        // Copies the layer visibility choices stored in the user workspace into the map view.
        MimeviaMapView.IsMapExtractEnabled = UserSettingsManager.UserWorkspace.MimeviaMaps_ShowMapExtractLayer;
        MimeviaMapView.ShowSiteIconsLayer = UserSettingsManager.UserWorkspace.MimeviaMaps_ShowSiteIconsLayer;
        MimeviaMapView.ShowBuildingLayer = UserSettingsManager.UserWorkspace.MimeviaMaps_ShowBuildingLayer;
        MimeviaMapView.ShowSiteNamesLayer = UserSettingsManager.UserWorkspace.MimeviaMaps_ShowSiteNamesLayer;
    }

    public void ResetView(bool zoomToPoint = true)
    {
        Coordinate coord = null;

        if (Map == null)
            return;

        // A map with no nodes has nothing to centre on.
        if (Map.Nodes.Count == 0)
            return;

        // See if there is a view name that matches this site/network
        var viewPoint = Map.Places.FirstOrDefault(p => p.Tags["name"].ToLower() == Filename.Split('.').First().ToLower()
                                                       && p.Longitude != null && p.Latitude != null);
        // If no place is named after the file's base name (the text before its first dot, compared
        // case-insensitively), the code uses the first place with coordinates instead. Only when
        // the map has no places at all does it fall back to the first node with coordinates.
        if (viewPoint == null)
        {
            if (Map.Places.Any())
                viewPoint = Map.Places.FirstOrDefault(p => p.Longitude != null && p.Latitude != null);
            else
                viewPoint = Map.Nodes.FirstOrDefault(n => n.Value.Longitude != null && n.Value.Latitude != null).Value;
        }

        // This also covers the case where places exist but none of them has both coordinates.
        if (viewPoint == null)
            return;

        coord = Map.ViewCoordinateFromNode(viewPoint);

        // With zoomToPoint false, the current scale is kept and the view is only recentred.
        if (!zoomToPoint)
        {
            PanToCoordinate(coord);
            return;
        }
        ZoomToCoordinate(coord);
    }
}
