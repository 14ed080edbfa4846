/*
 * Lets the user pan the canvas by dragging and clears the selection on a plain click, while
 * keeping model IsSelected flags in step with the selected-site and selected-zone properties. A
 * pan moves every site and zone control on the canvas by the mouse delta, and it depends on the
 * isDragging and lastMousePoint fields being set before MouseMove. MouseMove sets dragMouseMoved,
 * so button-up can tell a drag from a click and skip clearing the selection after a pan.
 */
using GongSolutions.Wpf.DragDrop.Utilities;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Resources;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using AlroVex.SI.Graphics.Layout.Network;
using AlroVex.SI.Graphics.Layout.AssignNetwork;
using AlroVex.SI.UI.Controls;


namespace AlroVex.SI.UI.Controls
{
    internal partial class ConfigurationControl : IAcceptsDropData<Site>, IAcceptsDropData<Network>, IAcceptsDropData<AssignSchemeZone>
    {
        #region Event Handlers

        /// <summary>
        /// Pans only while the left button is held and isDragging is set. For example, last
        /// (100,50) and current (110,45) give a delta of (10,-5), so a site at (20,20) moves to
        /// (30,15).
        /// </summary>
        private void UserControl_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed && isDragging)
            {
                currentMousePoint = e.GetPosition(this);
                // An unchanged position neither moves anything nor sets dragMouseMoved, so a click
                // without motion still counts as a click.
                if (currentMousePoint != lastMousePoint)
                {
                    dragMouseMoved = true;
                    Vector delta = currentMousePoint - lastMousePoint;
                    // The next delta is measured from this point rather than from where the drag
                    // started.
                    lastMousePoint = currentMousePoint;
                    e.Handled = true;

                    var sites = canvas.Children.OfType<SiteControl>().ToList();
                    var zones = canvas.Children.OfType<ZoneControl>().ToList();

                    foreach (var site in sites)
                    {
                        site.Location = new Point(site.Location.X + delta.X, site.Location.Y + delta.Y);
                        // ScreenLocation is kept equal to the shifted Location.
                        site.ScreenLocation = site.Location;
                    }
                    foreach (var zone in zones)
                    {
                        zone.Location = new Point(zone.Location.X + delta.X, zone.Location.Y + delta.Y);
                        zone.ScreenLocation = zone.Location;
                    }
                }
            }
        }

        protected override void OnGiveFeedback(GiveFeedbackEventArgs e)
        {
            // For any effect other than Move, the arrow cursor is forced and the event marked
            // handled; the base handler still runs.
            if (e.Effects != DragDropEffects.Move)
            {
                Mouse.SetCursor(Cursors.Arrow);
                e.Handled = true;
            }
            base.OnGiveFeedback(e);
        }

        private void UserControl_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Capture is released only when this control holds it during a pan.
            if (IsMouseCaptured && isDragging)
            {
                e.Handled = true;
                isDragging = false;
                ReleaseMouseCapture();
            }

            // A pan leaves the selection as it was; only a click without movement clears it.
            if (dragMouseMoved)
                return;

            if (Configuration != null)
                foreach (var site in Configuration.Sites)
                    site.IsSelected = false;

            if (SelectedZone != null)
                SelectedZone.IsSelected = false;
            SelectedZone = null;

            // This clears the flags and also empties the cached list itself, so SelectedZones then
            // keeps returning this same empty list instead of rebuilding it.
            if (SelectedZones != null && SelectedZones.Any())
            {
                for (int i = 0; i < SelectedZones.Count(); i++)
                    SelectedZones[i].IsSelected = false;

                SelectedZones.Clear();
            }

            // In network selection mode, subnetwork flags are cleared instead of calling
            // refreshSelection.
            if (IsNetworkSelectionMode)
            {
                if (Configuration?.Subnetworks != null)
                {
                    foreach (var subnetwork in Configuration.Subnetworks)
                        subnetwork.IsSelected = false;
                }
            }
            else if (Configuration != null)
                refreshSelection(false, false);

            e.Handled = true;
        }
        #endregion

        #region Dependency Properties

        public NetworkConfigurationSite SelectedSite
        {
            get => (NetworkConfigurationSite)GetValue(SelectedSiteProperty);
            set => SetValue(SelectedSiteProperty, value);
        }

        public AssignConfigurationZone SelectedZone
        {
            get => (AssignConfigurationZone)GetValue(SelectedZoneProperty);
            set => SetValue(SelectedZoneProperty, value);
        }

        /// <summary>
        /// Moves the IsSelected flag from the old site to the new one and then refreshes. A null on
        /// either side is skipped, so setting null only deselects.
        /// </summary>
        private void OnSelectedSiteChanged(DependencyPropertyChangedEventArgs e)
        {
            var oldNetworkConfigurationSite = e.OldValue as NetworkConfigurationSite;
            var newNetworkConfigurationSite = e.NewValue as NetworkConfigurationSite;

            if (oldNetworkConfigurationSite != null)
                oldNetworkConfigurationSite.IsSelected = false;

            if (newNetworkConfigurationSite != null)
                newNetworkConfigurationSite.IsSelected = true;
            refreshSelection(false, false);
        }

        /// <summary>
        /// Built once from the sites whose IsSelected is set and cached in _selectedSites, so later
        /// flag changes don't show while the cache is set. It is empty when Configuration or its
        /// Sites is null.
        /// </summary>
        public List<NetworkConfigurationSite> SelectedSites => _selectedSites ??=
            Configuration?.Sites?.Where(s => s.IsSelected).ToList() ?? [];

        public List<AssignConfigurationZone> SelectedZones =>
             _selectedZones ??= Configuration?.Zones?.Where(s => s.IsSelected).ToList() ?? [];

        /// <summary>
        /// Moves the IsSelected flag as for sites, but without calling refreshSelection.
        /// </summary>
        private void OnSelectedZoneChanged(DependencyPropertyChangedEventArgs e)
        {
            var oldAssignConfigurationZoneSite = e.OldValue as AssignConfigurationZone;
            var newAssignConfigurationZoneSite = e.NewValue as AssignConfigurationZone;

            if (oldAssignConfigurationZoneSite != null)
                oldAssignConfigurationZoneSite.IsSelected = false;

            if (newAssignConfigurationZoneSite != null)           
                newAssignConfigurationZoneSite.IsSelected = true;
        }


        #endregion
    }
}
