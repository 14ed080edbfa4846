using GongSolutions.Wpf.DragDrop.Utilities;
using Microsoft.Win32;
using AlroVex.SI.Data;
using AlroVex.SI.Mapping;
using AlroVex.SI.Mapping.Features;
using AlroVex.SI.Mapping.Geo;
using AlroVex.SI.UI.Windows;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace AlroVex.SI.UI.Controls;

public partial class MimeviaMaps
{
    private string defaultMapFilePath;
    private string defaultSoftwareSetup;
    private bool openOnLoad;
    private SIMap preloadedMap;

    public string DefaultMapFilePath
    {
        get => defaultMapFilePath;
        set => defaultMapFilePath = value;
    }
    public string DefaultSoftwareSetup
    {
        get => defaultSoftwareSetup;
        set => defaultSoftwareSetup = value;
    }
    public bool OpenOnLoad
    {
        get => openOnLoad;
        set => openOnLoad = value;
    }

    // Filename property
    public string Filename
    {
        get => (string)GetValue(FilenameProperty);
        set => SetValue(FilenameProperty, value);
    }

    // Auto-detect
    public bool AutoDetect
    {
        get => (bool)GetValue(AutoDetectProperty);
        set => SetValue(AutoDetectProperty, value);
    }

    /// <summary>
    /// Only executed to handle when autodetect has been enabled/disabled after the map has been loaded.
    /// This will trigger the UpdateCanvas method.
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="e"></param>
    private static void AutoDetectPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
    {
        if (obj is not MimeviaMaps window)
            return;

        // Before any map exists there is nothing to redraw, and the new AutoDetect value takes
        // effect at load.
        if (window.Map == null)
            return;

        window.UpdateCanvas();
    }

    /// <summary>
    /// Used to return object that represents MimeviaMaps currently loaded map.
    /// </summary>
    public Map Map
    {
        get => (Map)GetValue(MapProperty);
        set => SetValue(MapProperty, value);
    }

    /// <summary>
    /// Holds preloaded map details
    /// </summary>
    private SIMap _preloadedMap
    {
        get => preloadedMap;
        set => preloadedMap = value;
    }

    /// <summary>
    /// Loads a map from the given file path
    /// </summary>
    /// <param name="path">The path to the map file</param>
    /// <returns>Success or failure</returns>
    public bool Load(string path)
    {
        var siMap = new SIMap { Map_file_path = path };
        return Load(siMap);
    }

    /// <summary>
    /// Quietly prime the map display so it can be rendered
    /// </summary>
    /// <param name="siMap">A reference to the SIMap object which contains the info required for the load, i.e. the path to the .osm.pbf file and the
    /// centre point of the screen and zoom level of the view</param>
    /// <returns>Success or failure</returns>
    public bool Preload(SIMap siMap)
    {
        if (siMap == null)
            return false;

        if (string.IsNullOrWhiteSpace(siMap.Map_file_full_path))
            return false;

        if (!File.Exists(siMap.Map_file_full_path))
            return false;

        // An earlier map is unloaded before the new load is marked in progress, so the old map is
        // never shown while the new one is loading.
        if (Map is not null && IsMapLoaded)
            UnloadMap();

        IsMapLoading = true;

        // The existing Map object is reused, so handlers and bindings attached to it stay valid.
        if (Map is null)
            Map = new Map(MimeviaMapView);

        _preloadedMap = siMap;
        return true;
    }

    /// <summary>
    /// Loads Difference OSM map view based on SIMap object state
    /// </summary>
    /// <param name="siMap">A reference to the SIMap object which contains the info required for the load, i.e. the path to the .osm.pbf file and the
    /// centre point of the screen and zoom level of the view</param>
    /// <returns>Success or failure</returns>
    public bool Load(SIMap siMap)
    {
        if (!Preload(siMap))
            return false;

        // Before the control is loaded, the request stays in _preloadedMap and UserControl_Loaded
        // finishes it. The method still reports success.
        if (!IsLoaded)
            return true;

        return LoadMap();
    }

    /// <summary>
    /// Loads the map after preloading has been completed
    /// </summary>
    /// <returns>Success or failure</returns>
    public bool LoadMap()
    {
        Coordinate centre = null;

        if (_preloadedMap is null)
            return false;

        // Setting up event handlers
        Map.LoadComplete -= map_LoadComplete;
        Map.ProgressChanged -= map_ProgressChanged;
        Map.LoadComplete += map_LoadComplete;
        Map.ProgressChanged += map_ProgressChanged;

        //When a map is loaded, bring back the loadingContainer box
        loadingContainer.Visibility = Visibility.Visible;
        passTextBlock.Text = "Reading file...";

        ClearCaches();

        // If the centre point of the SIMap object is not null, then we want to use it
        // assuming it has lat long values. First, transform the lat long ones to the
        // current coordinate system.
        if (_preloadedMap.Pan_centre_point is not null && _preloadedMap.Pan_centre_point.HasLatLonValues)
            centre = Map.ViewTransform(_preloadedMap.Pan_centre_point.ToMimeviaMapsCoordinate(Map.DataProjection));

        // Load the page
        Map.Load(_preloadedMap.Map_file_full_path, centre, _preloadedMap.Zoom_level);
        // Clearing the request here means a later UserControl_Loaded or LoadMap call does not load
        // the same file twice. A second call returns false.
        _preloadedMap = null;

        return true;
    }

    /// <summary>
    /// Event handler for the loading of the user control
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void UserControl_Loaded(object sender, RoutedEventArgs e)
    {
        if (_preloadedMap == null)
            return;

        LoadMap();
    }

    public (List<List<Site>>, List<Site>) RefreshSiteIcons()
    {
        var visibleSites = new List<List<Site>>();
        var otherSelectedSites = new List<Site>();
        var groupedSites = new List<Site>();

        HashSet<Site> selectedSites;
        if (MimeviaMapView.SelectedMapViewMode == enumMapViewMode.SelectedNetworkSites)
        {
            // A site in several selected networks appears once, because the result is collected
            // into a HashSet.
            selectedSites = Project.AllNetworks.Where(n => n.IsSelectedInMapView)
                .SelectMany(n =>
                    n.NetworkSites.Select(ns => ns.Site)).ToHashSet();
        }
        else if (MimeviaMapView.SelectedMapViewMode == enumMapViewMode.SelectedSites)
        {
            selectedSites = Project.AllSites
                .Where(s => s.IsSelectedInMapView).ToHashSet();
        }
        else
        {
            // Any mode other than the two selection modes shows every site in the project.
            selectedSites = Project.AllSites.ToHashSet();
        }

        for (var i = 0; i < selectedSites.Count; i++)
        {
            // ElementAt on a HashSet walks the set on every call, so this nested loop costs more
            // than its two loops suggest. It depends on the set keeping a stable order while it is
            // iterated unchanged.
            var site = selectedSites.ElementAt(i);

            // Sites already absorbed into an earlier group are skipped here so they never get
            // their own icon. The skip only looks at later sites, so the inner loop starts at i +
            // 1.
            if (site is null || groupedSites.Contains(site))
                continue;

            if (site.MapCoordinate is null || !site.MapCoordinate.IsDefined)
                continue;

            var siteCoordinate = site.MapCoordinate.ToMimeviaMapsCoordinate(Map.DataProjection);
            var siteGroup = new List<Site>
            {
                site
            };

            //Select sites which will be rendered togethjer in the same icon
            for (var j = i + 1; j < selectedSites.Count; j++)
            {
                var nextSite = selectedSites.ElementAt(j);
                if (nextSite?.MapCoordinate is null || !nextSite.MapCoordinate.IsDefined) 
                    continue;

                var coordNext = nextSite.MapCoordinate.ToMimeviaMapsCoordinate(Map.DataProjection);

                // Sites closer than 6 units (in the units Map.DistanceBetween returns) share one
                // icon. Grouping is greedy: each ungrouped site pulls in every later site within
                // range of itself, so a chain of sites 5 apart can still land in separate groups.
                if (Map.DistanceBetween(siteCoordinate, coordNext) < 6)
                {                    
                    siteGroup.Add(nextSite);
                    groupedSites.Add(nextSite);
                }
            }

            visibleSites.Add(siteGroup);
        }

        // otherSelectedSites is returned empty in every case.
        return (visibleSites, otherSelectedSites);
    }
}
