/*
 * Manages the map's lifecycle in the control: choosing an OSM file, loading it, reacting when the
 * load finishes, saving the current view into the project, and tearing the map down. LoadMapFile
 * gets a path from a file dialog, then calls DisposeObjects, Initialise and Load. When Map raises
 * LoadComplete, map_LoadComplete stores the file path in the project and builds a network graph
 * from the ways. It then applies zoom and pan, attaches the canvas visuals, mouse handlers and
 * context menu, and finally builds a car router from the same file. UnloadMap undoes this: it
 * detaches the Map events and canvas handlers, disposes the visuals and restores the empty-state
 * background and title.
 */
using Microsoft.Win32;
using AlroVex.SI.Data;
using AlroVex.SI.Mapping;
using AlroVex.SI.Mapping.Features;
using AlroVex.SI.Mapping.NetworkGraph;
using AlroVex.SI.Mapping.Geo;
using AlroVex.SI.Mapping.OSMStreamFilterProgress;
using Itinero;
using Itinero.IO.Osm;
using Itinero.Osm.Vehicles;
using Microsoft.Sample.Controls;
using OsmSharp.Streams;
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Color = System.Windows.Media.Color;

namespace AlroVex.SI.UI.Controls
{
    #pragma warning disable CA1416 // Validar compatibilidade de plataforma

    public partial class MimeviaMaps : UserControl
    {
        #region Methods

        public void UnloadMap()
        {
            ClearCaches();

            if (Map is not null)
            {
                Map.CloseMap();
                // A new delegate instance can remove the subscription because delegates compare
                // equal by target and method.
                Map.LoadComplete -= new EventHandler<MapLoadCompleteEventArgs>(map_LoadComplete);
                Map.ProgressChanged -= new FilterProgressChangedEventHandler(map_ProgressChanged);
            }

            // VirtualChildren can be null before any map has loaded. Each child releases its
            // visual before the collection is cleared and the canvas rebuilt.
            if (MimeviaMapView.MapCanvas.VirtualChildren is not null)
            {
                foreach (IVirtualChild virtualChild in MimeviaMapView.MapCanvas.VirtualChildren)
                {
                    virtualChild.DisposeVisual();
                }
                
                MimeviaMapView.MapCanvas.VirtualChildren.Clear();
                MimeviaMapView.MapCanvas.RebuildVisuals();
            }

            // These removals match the handlers that map_LoadComplete adds. Without them, a later
            // load would add the handlers a second time and each mouse event would run twice.
            MimeviaMapView.MapCanvas.RemoveHandler(MouseLeftButtonUpEvent, new RoutedEventHandler(OnCanvasMouseLeftButtonUp));
            MimeviaMapView.MapCanvas.RemoveHandler(MouseDownEvent, new RoutedEventHandler(OnCanvasMouseDown));
            MimeviaMapView.MapCanvas.RemoveHandler(MouseMoveEvent, new RoutedEventHandler(OnCanvasMouseMove));
            MimeviaMapView.MapCanvas.RemoveHandler(PreviewMouseRightButtonUpEvent, new RoutedEventHandler(OnCanvasPreviewMouseRightButtonUp));
            MimeviaMapView.MapCanvas.ContextMenu = null;
            // This grey marks the empty state. A loaded map without static children gets a land
            // colour instead.
            MimeviaMapView.MapCanvas.Background = new SolidColorBrush(Color.FromRgb(217, 217, 217));
            IsMapLoaded = false;
            Title = DefaultTitle;
        }

        /// <summary>
        /// Converts the canvas transform into the map coordinate at the viewport centre. For
        /// example, with ScaleX 2, ActualWidth 800 and Translate.X -1000, the visible width is 400
        /// canvas units, so x = 1000/2 + 400/2 = 700. The Y formula uses the opposite sign on both
        /// terms.
        /// </summary>
        public void SaveCurrentView()
        {
            // With no project or current map there is nowhere to store the view, so nothing is
            // saved.
            if (Project?.CurrentSIMap is null) return;
            Project.CurrentSIMap.Zoom_level = MimeviaMapView.MapCanvas.Scale.ScaleX;
            Size size = new(MimeviaMapView.MapCanvas.ActualWidth / MimeviaMapView.MapCanvas.Scale.ScaleX, MimeviaMapView.MapCanvas.ActualHeight / MimeviaMapView.MapCanvas.Scale.ScaleY);
            double x = (-(MimeviaMapView.MapCanvas.Translate.X / MimeviaMapView.MapCanvas.Scale.ScaleX)) + (size.Width / 2);
            double y = (MimeviaMapView.MapCanvas.Translate.Y / MimeviaMapView.MapCanvas.Scale.ScaleY) - (size.Height / 2);

            if (Project.CurrentSIMap.Pan_centre_point is null)
            {
                Project.CurrentSIMap.Pan_centre_point = new MapCoordinate();
            }

            Coordinate coordinate = Map.DataTransform(x, y);

            // The project is flagged as modified only when the centre actually moved, so reopening
            // without panning leaves no unsaved change. The comparison is exact on doubles.
            if (Project.CurrentSIMap.Pan_centre_point.Longitude != coordinate.X || Project.CurrentSIMap.Pan_centre_point.Latitude != coordinate.Y)
            {
                Project.CurrentSIMap.Pan_centre_point.Longitude = coordinate.X;
                Project.CurrentSIMap.Pan_centre_point.Latitude = coordinate.Y;
                Project.SIProjectDB.IsModified = true;
            }
        }

        private void LoadMapFile()
        {
            if (IsMapLoading) return;
            string filePath = OpenMapFile();

            // If the dialog is cancelled, nothing is disposed and the current map stays as it was.
            if (string.IsNullOrWhiteSpace(filePath)) return;
            DisposeObjects();
            Initialise();
            Load(filePath);
        }

        private void CloseMapFile()
        {
            // The map records are removed and the project is marked modified before the view is
            // cleared.
            Project.RemoveSIMaps();
            Project.SIProjectDB.IsModified = true;
            UnloadMap();
        }

        private string OpenMapFile()
        {
            string filePath = null;
            OpenFileDialog dlg = new()
            {
                Filter = "OSM Files|*.osm;*.pbf|OSM Binary Files|*.pbf|OSM XML Files|*.osm|All Files|*.*", 
                Multiselect = false
            };
            
            // ShowDialog returns a nullable bool, so both false and null take the default branch
            // and return null.
            switch (dlg.ShowDialog())
            {
                case true:
                    filePath = dlg.FileName;
                    break;
                default:
                    return null;
            }
            return filePath;
        }

        private void map_ProgressChanged(object sender, Mapping.FilterProgressChangedEventArgs e)
        {
            Dispatcher.Invoke(() => { });
        }

        private void map_LoadComplete(object sender, MapLoadCompleteEventArgs e)
        {
            // On failure the loading flag and overlay are cleared and the title reports the error.
            // No handlers or visuals are attached, so the control stays unloaded.
            if (Map.LoadError)
            {
                LoadFailed = true;
                IsMapLoading = false;
                loadingContainer.Visibility = Visibility.Collapsed;
                Title = DefaultTitle + " - Load Failed";
                return;
            }

            string filePath = e.MapPath;
            // Keeps the text after the last backslash. For example, "C:\maps\city.pbf" becomes
            // "city.pbf", while a path using only forward slashes is kept whole.
            Filename = filePath.Split(new[] { "\\" }, StringSplitOptions.None).Last();

            if (Project is not null)
            {
                SIMap siMap = Project.CurrentSIMap ?? new SIMap { Project = Project };

                string currentPath = Project.CurrentSIMap.Map_file_path;
                // For a project at "C:\proj\a.siproj" and a map at "C:\proj\maps\x.pbf", the
                // stored path is "maps\x.pbf". A project with no saved file path stores the
                // absolute path.
                string storedPath = string.IsNullOrWhiteSpace(Project.OriginalProjectFileFullPath)
                    ? filePath
                    : Path.GetRelativePath(Path.GetDirectoryName(Project.OriginalProjectFileFullPath), filePath);
                // The path is rewritten when it is unset or names another file, or is still
                // absolute where it can be relative, so an absolute path left from an earlier save
                // is converted to a relative one on the next load.
                if (currentPath is null || !currentPath.Equals(storedPath))
                {
                    siMap.Map_file_path = storedPath;
                    Project.SIProjectDB.IsModified = true;
                }
            }

            // The network graph takes every way of the loaded map.
            wholeNetwork = new NetworkMap(Map);
            foreach (var way in Map.Ways)
            {
                wholeNetwork.AddWay(way.Value);
            }

            // Both axes get the same scale, so the map is never stretched.
            MimeviaMapView.MapCanvas.Scale.ScaleX = MimeviaMapView.MapCanvas.Scale.ScaleY = e.Zoom;

            // A saved centre from the load arguments is restored; otherwise the view is reset.
            if (e.Coordinate is not null)
            {
                PanToCoordinate(e.Coordinate);
            }
            else
            {
                ResetView(false);
            }

            MimeviaMapView.MapCanvas.VirtualChildren = Map.VirtualChildren;
            loadingContainer.Visibility = Visibility.Collapsed;

            // Static children are drawn together as one landmass child. Without them, the
            // background colour stands in for land.
            if (Map.StaticChildren.Any())
            {
                MimeviaMapView.MapCanvas.AddVirtualChild(new VirtualLandmass(Map.StaticChildren));
            }
            else
            {
                MimeviaMapView.MapCanvas.Background = new SolidColorBrush(Color.FromRgb(242, 239, 233));
            }

            MimeviaMapView.MapCanvas.ContextMenu = canvasContextMenu;
            // These handlers are the ones that UnloadMap later removes.
            MimeviaMapView.MapCanvas.AddHandler(MouseLeftButtonUpEvent, new RoutedEventHandler(OnCanvasMouseLeftButtonUp));
            MimeviaMapView.MapCanvas.AddHandler(MouseDownEvent, new RoutedEventHandler(OnCanvasMouseDown));
            MimeviaMapView.MapCanvas.AddHandler(MouseMoveEvent, new RoutedEventHandler(OnCanvasMouseMove));
            MimeviaMapView.MapCanvas.AddHandler(PreviewMouseRightButtonUpEvent, new RoutedEventHandler(OnCanvasPreviewMouseRightButtonUp));
            Title = DefaultTitle + " - " + Filename;
            IsMapLoaded = true;
            IsMapLoading = false;

            // Routing data is built from the same file after the map is shown, read as the map
            // was (.pbf or OSM XML) for car routing.
            RouterDb routerDb = new(5000f);
             
            // The stream is disposed in the finally block even if parsing throws, so the file is
            // not left open.
            FileStream fileStream = new FileInfo(filePath).OpenRead();
            try
            {
                // The extension check ignores case. Any file not ending in ".pbf", including one
                // picked through "All Files", is read as OSM XML.
                OsmStreamSource osmStreamSource = filePath.EndsWith(".pbf", StringComparison.OrdinalIgnoreCase)
                    ? new PBFOsmStreamSource(fileStream)
                    : new XmlOsmStreamSource(fileStream);
                routerDb.LoadOsmData(osmStreamSource, Vehicle.Car);
            }
            finally
            {
                fileStream.Dispose();
            }
            // The router is set only after routing data loads; site icons are refreshed after
            // that.
            MimeviaMapView.MapRouter = new Router(routerDb);
            UpdateSiteIcons(false);
        }


        #endregion

        #region Properties

        /// <summary>
        /// Set true only at the end of a successful load and set false by UnloadMap.
        /// </summary>
        public bool IsMapLoaded
        {
            get => (bool)GetValue(IsMapLoadedProperty);
            set => SetValue(IsMapLoadedProperty, value);
        }

        /// <summary>
        /// While true, LoadMapFile returns at once, so a second load cannot start. map_LoadComplete
        /// clears it on both success and failure.
        /// </summary>
        public bool IsMapLoading
        {
            get => (bool)GetValue(IsMapLoadingProperty);
            set => SetValue(IsMapLoadingProperty, value);
        }

        /// <summary>
        /// Set true here only when the map reports a load error.
        /// </summary>
        public bool LoadFailed
        {
            get => (bool)GetValue(LoadFailedProperty);
            set => SetValue(LoadFailedProperty, value);
        }

        #endregion
    }
}
