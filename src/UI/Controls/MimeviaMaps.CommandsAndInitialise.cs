/*
 * Sets up the map control, keeps the canvas in step with the view model, runs a few map commands,
 * and tears everything down again. Initialise creates the map if needed, hooks canvas and
 * view-model events, and builds the pan, zoom and auto-scroll gestures on the canvas's content.
 * Property-change handling shows or hides site icons and names, or removes buildings, network
 * connections and intersection regions from the canvas, then redraws. DisposeObjects releases
 * visuals and unhooks most of what Initialise hooked, so a handler added in one should be removed
 * in the other. Coordinate dialogs are tracked per site in _openDialogs, so this path reuses a
 * site's open dialog instead of opening a second one.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.Sample.Controls;
using AlroVex.SI.Data;
using AlroVex.SI.Mapping;
using AlroVex.SI.Mapping.Features;
using AlroVex.SI.Mapping.NetworkGraph;
using AlroVex.SI.UI.Windows;

namespace AlroVex.SI.UI.Controls
{
   public partial class MimeviaMaps : UserControl
   {
       /// <summary>
       /// Handlers go into WPF's routed-event store through PreviewSiteEvent rather than into a
       /// delegate field.
       /// </summary>
       public event RoutedEventHandler PreviewSite
       {
           add => AddHandler(PreviewSiteEvent, value);
           remove => RemoveHandler(PreviewSiteEvent, value);
       }

       /// <summary>
       /// Returns true only when exactly one Network is among the selected items and that network
       /// has location data for all its sites. Non-network items are filtered out first, so a
       /// network selected alongside other items still counts as one, while two networks give
       /// false.
       /// </summary>
       private bool ShowHideNetworkCanExecute()
       {
           var networks = SelectedNetworks.OfType<Network>().ToList();

           if (networks.Count != 1)
               return false;

           // only one network is selected, check if it has location data
           if (networks.FirstOrDefault().AllSitesHaveLocationData == false)
               return false;

           return true;
       }

       /// <summary>
       /// Toggles map visibility of the first selected network and does nothing if none is
       /// selected; it relies on ShowHideNetworkCanExecute to limit the selection to one.
       /// </summary>
       private void ShowHideNetwork()
       {
           var network = SelectedNetworks.OfType<Network>().FirstOrDefault();

           if (network == null)
               return;

           network.IsSelectedInMapView = !network.IsSelectedInMapView;
       }

       private void CopyLocation()
       {
           // Writes Y before X, so Y = 51.5 and X = -0.12 is copied as "51.5, -0.12".
           Clipboard.SetText($"{RightClickCoordinate.Y}, {RightClickCoordinate.X}");
       }

        /// <summary>
        /// With no site given, the method falls back to the selection only when exactly one item is
        /// selected. An item that is not a Site becomes null through the as-cast and ends the
        /// method at the next check.
        /// </summary>
        private void SetCoordinates(Site site)
        {
            switch (site)
            {
                case null when SelectedSites.Count != 1:
                    return;
                case null:
                    site = SelectedSites[0] as Site;
                    break;
            }

            if (site is null)
                return;

            // A site whose dialog is already open gets that window restored from minimised and
            // brought forward, instead of a second dialog.
            if (_openDialogs.TryGetValue(site, out var dialog))
            {
                if (dialog.WindowState == WindowState.Minimized)
                    dialog.WindowState = WindowState.Normal;

                dialog.Activate();
                return;
            }

            // The dialog is modeless and has its own taskbar entry. Its owner is the active
            // window, or the main window when none is active.
            _openDialogs[site] = dialog = new SetCoordinatesDialog
            {
                Site = site,
                Owner = Application.Current.Windows.OfType<Window>().FirstOrDefault(w => w.IsActive)
                       ?? Application.Current.MainWindow,
                IsDialogProcessEnabled = false,
                ShowProcessButton = false,
                ShowInTaskbar = true
            };

            // Removing the entry on close stops the dictionary holding closed windows and lets the
            // next call for that site open a fresh dialog.
            dialog.Closed += (s, e) =>
            {
                _openDialogs.Remove(site);
            };

            dialog.Show();
        }


       /// <summary>
       /// Map specific initialisations
       /// </summary>
       private void Initialise()
       {
           IsMapLoaded = false;

           // An existing Map is kept, so calling Initialise again does not replace it.
           if (Map == null)
               Map = new Map(MimeviaMapView);

           // Map Title
           Title = DefaultTitle;

           // Ensure virtual canvas is not null (causes problems otherwise)
           MimeviaMapView.EnsureMapCanvasInitialised();

           // Register listeners
           MimeviaMapView.PropertyChanged += MimeviaMapView_PropertyChanged;
           // Translation and scaling both go to the same handler, so panning and zooming are
           // handled alike.
           MimeviaMapView.MapCanvas.Translate.Changed += Transform_Changed;
           MimeviaMapView.MapCanvas.Scale.Changed += Transform_Changed;
           MimeviaMapView.MapCanvas.VisualsChanged += canvas_VisualsChanged;
           MimeviaMapView.MapCanvas.SizeChanged += canvas_SizeChanged;
           splitView.BackgroundContent = MimeviaMapView.MapCanvas;

           // Interactive map controls
           var tempElement = MimeviaMapView.MapCanvas.ContentCanvas;
           // All four gestures act on the same content canvas and share one zoom instance, so
           // panning, rectangle zoom and auto-scroll all drive a single transform.
           zoom = new MapZoom(tempElement);
           pan = new Pan(tempElement, zoom);
           // A rectangle drag zooms only while Control is held, and ZoomSelection makes the drawn
           // rectangle zoom the view.
           rectZoom = new RectangleSelectionGesture(tempElement, zoom, ModifierKeys.Control);
           rectZoom.ZoomSelection = true;
           autoScroll = new AutoScroll(tempElement, zoom);

           MapParameters.SetToDefaults();

           SelectedNodes = new List<NetworkNode>();
           AutoDetect = true;
       }

       /// <summary>
       /// Property changed event - hides or shows the site icons and building layers
       /// </summary>
       private void MimeviaMapView_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // hide or show site icons
            if (e.PropertyName == nameof(MapViewModel.ShowSiteIconsLayer))
            {
                // The groups are copied to an array first. Hidden icons keep their layout space,
                // unlike site names, which are collapsed.
                var groups = MimeviaMapView.MapCanvas.VirtualChildren.OfType<VirtualIntersectionGroup>().ToArray();
                for (int i = 0; i < groups.Length; i++)
                {
                    var group = groups[i];
                    group.SetIconShelfVisibility(MimeviaMapView.ShowSiteIconsLayer
                            ? Visibility.Visible
                            : Visibility.Hidden);
                }
                return;
            }

            // hide or show building layer
            if (e.PropertyName == nameof(MapViewModel.ShowBuildingLayer))
            {
                // Buildings are removed only when the layer is switched off. Switching it on
                // removes nothing and just runs the redraw below.
                if (MimeviaMapView.ShowBuildingLayer == false)
                {
                    // The buildings are copied to an array before removal so that VirtualChildren
                    // is not changed while it is being enumerated.
                    var buildings = MimeviaMapView.MapCanvas.VirtualChildren.OfType<VirtualWay>().Where(w => w.IsBuilding).ToArray();
                    for (int i = 0; i < buildings.Length; i++)
                    {
                        var building = buildings[i];
                        MimeviaMapView.MapCanvas.RemoveVirtualChild(building, true);
                    }
                }

                UpdateCanvas();
                MimeviaMapView.MapCanvas.RefreshVisibleArea(); // internally this should only update the changed visibilities
                return;
            }


            // hide or show the site names
            if (e.PropertyName == nameof(MapViewModel.ShowSiteNamesLayer))
            {
                var groups = MimeviaMapView.MapCanvas.VirtualChildren.OfType<VirtualIntersectionGroup>().ToArray();
                for (int i = 0; i < groups.Length; i++)
                {
                    var group = groups[i];
                    group.SetSiteNameVisibility(MimeviaMapView.ShowSiteNamesLayer == true ? Visibility.Visible : Visibility.Collapsed);
                }
                return;
            }

            // If the map mode changes then redraw the site icons
            if (e.PropertyName == nameof(MapViewModel.SelectedMapViewMode))
            {
                // network connections are removed unless the selected mode is EvMode
                if (MimeviaMapView.SelectedMapViewMode != enumMapViewMode.EvMode)
                {
                    var networkConnections = MimeviaMapView.MapCanvas.VirtualChildren.OfType<VirtualNetworkConnection>().ToArray();
                    for (int i = 0; i < networkConnections.Length; i++)
                    {
                        var networkConnection = networkConnections[i];
                        MimeviaMapView.MapCanvas.RemoveVirtualChild(networkConnection, true);
                    }
                }

                // Site icons are rebuilt before UpdateCanvas and RefreshVisibleArea, so the
                // refreshed area shows icons for the new mode.
                UpdateSiteIcons(true);
                UpdateCanvas();
                MimeviaMapView.MapCanvas.RefreshVisibleArea();
                return;
            }

            // when map extract is switched off, the intersection regions are removed; the canvas is redrawn either way
            if (e.PropertyName == nameof(MapViewModel.IsMapExtractEnabled))
            {
                // Regions are removed only when map extract is turned off; turning it on goes
                // straight to the redraw.
                if (MimeviaMapView.IsMapExtractEnabled == false)
                {
                    var intersectionRegions = MimeviaMapView.MapCanvas.VirtualChildren.OfType<VirtualIntersectionRegion>().ToArray();
                    for (int i = 0; i < intersectionRegions.Length; i++)
                    {
                        var intersectionRegion = intersectionRegions[i];
                        MimeviaMapView.MapCanvas.RemoveVirtualChild(intersectionRegion, true);
                    }
                }

                UpdateCanvas();
                MimeviaMapView.MapCanvas.RefreshVisibleArea();
            }
        }

        /// <summary>
        /// I handle resize of map windows so that the component stays within parent container width and height.
        /// </summary>
        private void canvas_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // 2022-04-04 Associated handling required when canvas size changes to retain clipping
            Rect area = new Rect(0, 0, MimeviaMapView.MapCanvas.ActualWidth, MimeviaMapView.MapCanvas.ActualHeight);
            // Clips drawing to the canvas's current size so panned or zoomed content does not draw
            // outside the control. It is recomputed on every resize because the clip rectangle is
            // fixed.
            MimeviaMapView.MapCanvas.Clip = new RectangleGeometry(area);
        }

        /// <summary>
        /// I release the objects held by the map and the MimeVia map view canvas
        /// </summary>
        public void DisposeObjects()
        {
            // Map Elements
            if (Map != null)
            {
                // Each child's DisposeVisual runs before the collections are cleared, so every
                // element can release what it subscribed to while it is still reachable.
                if (Map.VirtualChildren != null)
                {
                    // notify each node to release any resources they have subscribed to
                    foreach (var element in Map.VirtualChildren)
                        element.DisposeVisual();

                    Map.VirtualChildren.Clear();
                    Map.StaticChildren.Clear();
                }

                // Unhooking the load and progress handlers before dropping the reference keeps the
                // map from calling back into this control.
                Map.LoadComplete -= map_LoadComplete;
                Map.ProgressChanged -= map_ProgressChanged;
                Map = null;
            }

            if (MimeviaMapView.MapCanvas != null)
            {
                // The same release-then-clear order is repeated for the canvas's own children,
                // which are held apart from the map's collections.
                if (MimeviaMapView.MapCanvas.VirtualChildren != null)
                {
                    // notify each node to release any resources they have subscribed to
                    foreach (var element in MimeviaMapView.MapCanvas.VirtualChildren)
                        element.DisposeVisual();

                    MimeviaMapView.MapCanvas.VirtualChildren.Clear();
                    MimeviaMapView.MapCanvas.Children.Clear();
                }

                // Unsubscribe from event handlers
                MimeviaMapView.PropertyChanged -= MimeviaMapView_PropertyChanged;
                MimeviaMapView.MapCanvas.Translate.Changed -= Transform_Changed;
                MimeviaMapView.MapCanvas.Scale.Changed -= Transform_Changed;
                MimeviaMapView.MapCanvas.VisualsChanged -= canvas_VisualsChanged;
                // The canvas reference is cleared after its events are unhooked, since the
                // unhooking needs it.
                MimeviaMapView.MapCanvas = null;
            }
        }
    }
}
