/*
 * Event handlers for the scheme assignment dialog: canvas z-order command checks, zone group tree
 * selection, zone group changes and automatic zone connection. The send-to-back check measures the
 * z-index range across the links, sites and zones on the configuration canvas, then tests the
 * command parameter's index against it. Zone group selection opens a modal change dialog;
 * accepting a different group deletes the configuration's zones and rebuilds ZoneListItems from
 * the new group. After the tree generates its containers, the tree view item for SelectedZoneGroup
 * is found and selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Effects;
using System.Windows.Xps.Serialization;
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Windows.AssignWindows
{
    /// <summary>
    /// Interaction logic for AssignSchemeDialog.xaml
    /// </summary>
    public partial class AssignSchemeDialog : MasterAssignBasedDialog
    {

        #region Constructors

        #endregion
        #region Event Handlers

        private void commandSendToBack_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Each max and min falls back to 1 when the canvas has no control of that type, so an
            // absent type still widens the range toward 1. Example: links at 3..5, no sites, zones
            // at 2..4 gives a maximum of 5 and a minimum of 1.
            int maxZIndexLink = configurationControl.canvas.Children.OfType<NetworkLink>().ToList().Count > 0 ? configurationControl.canvas.Children.OfType<NetworkLink>().ToList().Max(c => c.ZIndex) : 1;
            int maxZIndexSite = configurationControl.canvas.Children.OfType<SiteControl>().ToList().Count > 0 ? configurationControl.canvas.Children.OfType<SiteControl>().ToList().Max(s => s.ZIndexSiteControl) : 1;
            int maxZIndexZone = configurationControl.canvas.Children.OfType<ZoneControl>().ToList().Count > 0 ? configurationControl.canvas.Children.OfType<ZoneControl>().ToList().Max(s => s.ZIndex) : 1;
            int minZIndexLink = configurationControl.canvas.Children.OfType<NetworkLink>().ToList().Count > 0 ? configurationControl.canvas.Children.OfType<NetworkLink>().ToList().Min(c => c.ZIndex) : 1;
            int minZIndexSite = configurationControl.canvas.Children.OfType<SiteControl>().ToList().Count > 0 ? configurationControl.canvas.Children.OfType<SiteControl>().ToList().Min(s => s.ZIndexSiteControl) : 1;
            int minZIndexZone = configurationControl.canvas.Children.OfType<ZoneControl>().ToList().Count > 0 ? configurationControl.canvas.Children.OfType<ZoneControl>().ToList().Max(s => s.ZIndex) : 1;
            // With zones present, the zone minimum is overwritten by the lowest zone z-index; with
            // no zones it stays at 1.
            if (configurationControl.canvas.Children.OfType<ZoneControl>().ToList().Count > 0)
            {
                minZIndexZone = configurationControl.canvas.Children.OfType<ZoneControl>().ToList().Min(s => s.ZIndex);
            }
            int maxIndexInView = Math.Max(maxZIndexZone, Math.Max(maxZIndexLink, maxZIndexSite));
            int minIndexInView = Math.Min(minZIndexZone, Math.Min(minZIndexLink, minZIndexSite));

            // Since && binds tighter than ||, the command is enabled when the range is flat, or
            // when the control's index is above the minimum and not above the maximum. Example:
            // range 1..5, a link at 1 is disabled and a link at 3 is enabled. Any other parameter
            // type disables it.
            switch (e.Parameter)
            {
                case NetworkLink networkLink:
                    e.CanExecute = maxIndexInView == minIndexInView || maxIndexInView > minIndexInView && networkLink.ZIndex > minIndexInView && !(networkLink.ZIndex > maxIndexInView);
                    break;
                case SiteControl siteControl:
                    e.CanExecute = maxIndexInView == minIndexInView || maxIndexInView > minIndexInView && siteControl.ZIndexSiteControl > minIndexInView && !(siteControl.ZIndexSiteControl > maxIndexInView);
                    break;
                case ZoneControl zoneControl:
                    e.CanExecute = maxIndexInView == minIndexInView || maxIndexInView > minIndexInView && zoneControl.ZIndex > minIndexInView && !(zoneControl.ZIndex > maxIndexInView);
                    break;
                default:
                    e.CanExecute = false;
                    break;
            }
        }

        private void listboxSchemeZones_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        private void ItemContainerGenerator_StatusChanged(object sender, EventArgs e)
        {
            // Selection proceeds only once the first top-level item has a container and that
            // item's own child containers are generated; otherwise the event is ignored.
            switch (treeViewZoneGroupList)
            {
                case TreeView treeView when treeView.ItemContainerGenerator.ContainerFromIndex(0) is TreeViewItem treeViewItemScheme && treeViewItemScheme.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated:
                    IterateAndSelectTreeViewItemZoneGroup();
                    break;

                default:
                    break;
            }
        }

        private void commandSelectZoneGroup_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Without a scheme the dialog is not opened and this window's look is not changed.
            if (AssignScheme == null)
            {
                return;
            }

            var window = new AssignModifyNetworkChangeBinDialog(AssignScheme, SelectedZoneGroup)
            {
                Owner = dialog
            };
            // This window is dimmed and blurred while the modal dialog is open, and restored below
            // after either result.
            this.Opacity = 0.3;
            this.Effect = new BlurEffect();
            var resultDialog = window.ShowDialog();

            if (resultDialog == true)
            {
                var changeBinModel = window.DataContext as AssignModifyNetworkChangeBinModel;

                // Nothing is changed when the dialog is cancelled or when the chosen bin is
                // already the selected zone group.
                if (changeBinModel != null && SelectedZoneGroup != changeBinModel.SelectedVolumeBinDataItem.VolumeBin)
                {
                    // The zones are copied with ToList first, so the loop is not enumerating the
                    // source collection while DeleteZone runs.
                    foreach (var zone in (Configuration.Zones.Select(z => z.Zone)).ToList())
                    {
                        Configuration.DeleteZone(zone.Zone);
                    }

                    SelectedZoneGroup = changeBinModel.SelectedVolumeBinDataItem.VolumeBin;

                    var zoneListItems = new List<AssignConfigurationListItem>();
                    foreach (var zone in SelectedZoneGroup.Zones)
                    {
                        // Each zone of the new group becomes a list item with no scheme and
                        // IsInNetwork false.
                        var assignSchemeZone = new AssignSchemeZone();
                        assignSchemeZone.Zone = zone;
                        assignSchemeZone.AssignScheme = null;

                        var zoneListItem = new AssignConfigurationListItem(Configuration, assignSchemeZone) { IsInNetwork = false };

                        zoneListItems.Add(zoneListItem);
                    }
                    // The rebuilt array replaces the previous list items, and DialogEdited marks
                    // the dialog as changed.
                    ZoneListItems = zoneListItems.ToArray();
                    DialogEdited = true;
                }
            }

            this.Opacity = 1;
            this.Effect = null;
        }

        private void commandSelectZoneGroup_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Selecting a zone group is always available; the missing-scheme case is handled in
            // the executed handler.
            e.CanExecute = true;
        }

        private void IterateAndSelectTreeViewItemZoneGroup()
        {
            // Searches only the direct children of each top-level item and selects the first
            // match. Top-level items without a generated container are skipped.
            for (int i = 0; i < treeViewZoneGroupList.Items.Count; i++)
            {
                TreeViewItem treeViewItem = treeViewZoneGroupList.ItemContainerGenerator.ContainerFromIndex(i) as TreeViewItem;
                if (treeViewItem == null)
                {
                    continue;
                }

                // A null result means this item has no generated container for the selected group,
                // so the search moves on.
                var dependencyObject = treeViewItem.ItemContainerGenerator.ContainerFromItem(this.SelectedZoneGroup);
                TreeViewItem foundTreeViewItem = dependencyObject as TreeViewItem;

                if (foundTreeViewItem != null)
                {
                    foundTreeViewItem.IsSelected = true;
                    return;
                }
            }
        }

        private void btnChangeBin_Click(object sender, RoutedEventArgs e)
        {
            
        }

        private void btnAutoConnectZones_Click(object sender, RoutedEventArgs e)
        {
            // Auto-connect runs only when a scheme is assigned and passes its scheme zones to the
            // configuration as a list.
            switch (AssignScheme)
            {
                case not null:
                    Configuration.AutoConnectAssignZones(AssignScheme.SchemeZones.ToList());
                    break;

                default:
                    break;
            }
        }
        #endregion


    }
}
