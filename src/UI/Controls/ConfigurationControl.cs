/*
 * Part of a WPF canvas control that takes drops of sites, zones and networks onto a configuration.
 * Each drop point becomes a positioned item in the Configuration's Sites or Zones collection, and
 * the selection is updated to match. Sites are first checked against a licensing limit.
 * OnDragEnded is shared by every drop type: it detaches whichever of the four adorner fields are
 * set from the control's adorner layer and then clears them all.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;
using CommunityToolkit.Mvvm.DependencyInjection;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout.AssignNetwork;
using AlroVex.SI.Graphics.Layout.Network;
using AlroVex.SI.Mapping;
using AlroVex.SI.UI.Classes;

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// Interaction logic for ConfigurationControl.xaml
    /// </summary>
    internal partial class ConfigurationControl : UserControl, IAcceptsDropData<Site>, IAcceptsDropData<AlroVex.SI.Data.Network>, IAcceptsDropData<AssignSchemeZone>
    {
        #region Public Properties

        /// <summary>
        /// Only ZoneControl children of the canvas are asked to recompute their screen location;
        /// null entries and other child types are skipped.
        /// </summary>
        public void ManualRefreshZoneConnectorCoordinates()
        {
            foreach (var item in canvas.Children)
            {
                if (item == null)
                {
                    continue;
                }
                else if (item is ZoneControl)
                {
                    var zone = item as ZoneControl;
                    zone.RefreshScreenLocation();
                }
            }
        }

        #endregion

        #region IAcceptsDropData

        public bool CanDrop(Site data, Point dropPoint)
        {
            // A site can be placed only once: the drop is refused if any configured site already
            // wraps this Site instance.
            return !Configuration.Sites.Any(d => d.Site == data);
        }

        public void OnDrop(Site data, Point dropPoint)
        {
            // The limit is tested with the count the configuration would have after adding, so 3
            // existing sites tests 4. On failure a formatted warning is shown and nothing is
            // added.
            if (!ai.IsWithinSiteLimit(Configuration.Sites.Count() + 1, false))
            {
                string msg = ai.GetSiteLimitResourceKey();
                showLicensingWarningMessage(ai.FormatSiteLimitText(msg));
                return;
            }

            // The new site is placed up and to the left of the drop point, clamped at 0. A drop at
            // (50, 200) gives position (0, 80).
            var locationOffsetY = 120.0;
            var x = Math.Max(dropPoint.X - 60, 0);
            var y = Math.Max((dropPoint.Y - locationOffsetY), 0);
            var siteinfo = new NetworkConfigurationSite(Configuration, data, false) { Position = new Point(x, y) };
            Configuration.Sites.Add(siteinfo);
            SelectedSite = siteinfo;
            siteinfo.IsSelected = true;
        }

        private void showLicensingWarningMessage(string msg)
        {
            // The caption comes from a resource lookup; if the key is not found, TryFindResource
            // returns null and the box has no caption text.
            MessageBox.Show(msg,
                        TryFindResource("msgboxtextLicensingWarningCaption") as string,
                        MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        private void showConfigurationWarningMessage(string msg)
        {
            MessageBox.Show(msg, "Configuration Error Message", MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        public void OnDragStarted(Site data)
        {
        }

        public void OnDragEnter(Site data)
        {
        }

        public void OnDragOver(Site data)
        {
        }

        public void OnDragLeave(Site data)
        {
        }

        public void OnDragEnded()
        {
            // Remove is called only for adorners that exist, and all fields are nulled afterwards
            // so the next drag starts with none.
            var al = AdornerLayer.GetAdornerLayer(this);
            if (siteAdorner != null)
            {
                al.Remove(siteAdorner);
            }

            if (connectionAdorner != null)
            {
                al.Remove(connectionAdorner);
            }

            if (networkAdorner != null)
            {
                al.Remove(networkAdorner);
            }

            if (zoneAdorner != null)
            {
                al.Remove(zoneAdorner);
            }

            siteAdorner = null;
            connectionAdorner = null;
            networkAdorner = null;
            zoneAdorner = null;
        }

        #endregion



        #region IAcceptsDropData<AssignSchemeZone>

        public bool CanDrop(AssignSchemeZone data, Point dropPoint)
        {
            // Zones are unique as well: the drop is refused if any configured zone already refers
            // to this AssignSchemeZone.
            return !Configuration.Zones.Any(z => z.Zone == data);
        }

        public void OnDrop(AssignSchemeZone data, Point dropPoint)
        {
            var offsetX = 30.0;
            var offsetY = 60.0;
            // Same clamped offset as for sites but smaller. A drop at (100, 40) gives position
            // (70, 0).
            var x = Math.Max(dropPoint.X - offsetX, 0);
            var y = Math.Max(dropPoint.Y - offsetY, 0);
            var zoneinfo = new AssignConfigurationZone(Configuration, data) { Position = new Point(x, y) };
            Configuration.Zones.Add(zoneinfo);

            // The selected site and every site's flag are cleared so that the new zone is the only
            // selected item when refreshSelection runs.
            SelectedZones.Clear();
            SelectedSite = null;
            foreach (var site in Configuration.Sites)
            {
                site.IsSelected = false;
            }
            SelectedZone = zoneinfo;
            SelectedZones.Add(zoneinfo);
            refreshSelection(false, false);
            // Unlike the site drop, this ends the drag itself, which removes any adorners still
            // shown.
            OnDragEnded();
        }

        public void OnDragStarted(AssignSchemeZone data)
        {
        }

        public void OnDragEnter(AssignSchemeZone data)
        {
        }

        public void OnDragOver(AssignSchemeZone data)
        {
        }

        public void OnDragLeave(AssignSchemeZone data)
        {
        }

        #endregion

        #region IAcceptsDropData<Network>

        public bool CanDrop(AlroVex.SI.Data.Network data, Point dropPoint)
        {
            // Every network drop is accepted, whatever the data or point.
            return true;
        }

        #endregion
    }
}
