/*
 * Handles the dialog's reset-to-defaults command and the view menu that switches between two slide
 * panels. The reset handler shows a quick input dialog. According to the scope the user picks, it
 * then writes a default vehicle movement ID into the Display_od_id property of every
 * origin-destination movement on the chosen sites and marks each of those sites as edited. The
 * menu handlers set IsSelected on the movement IDs panel and the site layout panel, and fit the
 * zoom of whichever panel they show.
 */
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows;

namespace AlroVex.SI.UI.Windows
{
    /// <summary>
    /// Interaction logic for MovementDefinitionsDialog.xaml
    /// </summary>
    public partial class MovementDefinitionsDialog : MasterSiteBasedDialog
    {
        /// <summary>
        /// Reset Vehicle Movement IDs to defaults
        /// </summary>
        private void ResetToDefaults_Click(object sender, RoutedEventArgs e)
        {

            // The property is looked up by reflection once and reused by every branch below.
            // GetProperty returns null when no public property has this name.
            var ParaName = "Display_od_id";
            var p = typeof(Movement_vehicle_od).GetProperty(ParaName);
            QuickInputDialog quickInputDialog = new QuickInputDialog
            {
                Site = Site,
                TargetSetting = (int)enumSISiteQuickInputMethodSetting.VehicleMovementIDs,
                ParaName_ForDisplay = "Approach Movement IDs",
                Message = "Apply defaults to all movements for the following selection",
                Note = "All Vehicle Movement IDs will be changed according to the default system.",
                Title = TryFindResource("dialogtextResetToDefaults") as string,
                Owner = this
            };
            HelpProvider.SetHelpString(quickInputDialog, "about_inputdata_resetdefaults");
            quickInputDialog.ShowDialog();
            // If the dialog returns any non-default TargetMCOption, the handler stops here and no
            // movement is changed.
            if (quickInputDialog.TargetMCOption != default)
            {
                return;
            }
            // Each branch computes the ID from the site's model using the movement's origin and
            // local destination. Any existing value is overwritten, not merged.
            if (quickInputDialog.TargetOption == enumSIQuickInputTargetOptions.CurrentSiteAllLegs)
            {
                foreach (var s in Site.Movement_vehicle_ods)
                {
                    p.SetValue(s, Site.Model.GetVehicleODMovementID(s.Origin, s.LocalDestination));
                }
                // The site is marked edited once, after all of its movements have been updated.
                Site.Project.MarkObjectAsEdited(Site);
            }
            else if (quickInputDialog.TargetOption == enumSIQuickInputTargetOptions.AllSitesAllLegsCurrentFolder)
            {
                // Sites where IsInputDataCompatible is false are skipped entirely. Their IDs stay
                // as they are and they are not marked edited.
                foreach (var site in Site.SiteFolder.SortedSites.Where(s => s.IsInputDataCompatible))
                {
                    foreach (var o in site.Movement_vehicle_ods)
                    {
                        p.SetValue(o, site.Model.GetVehicleODMovementID(o.Origin, o.LocalDestination));
                    }
                    site.Project.MarkObjectAsEdited(site);
                }
            }
            else if (quickInputDialog.TargetOption == enumSIQuickInputTargetOptions.AllSitesAllLegs)
            {
                foreach (var site in Site.Project.AllSites.Where(s => s.IsInputDataCompatible))
                {
                    foreach (var o in site.Movement_vehicle_ods)
                    {
                        p.SetValue(o, site.Model.GetVehicleODMovementID(o.Origin, o.LocalDestination));
                    }
                    site.Project.MarkObjectAsEdited(site);
                }
            }
            else if (quickInputDialog.TargetOption == enumSIQuickInputTargetOptions.AllSitesAllLegsAllSelectedNetworks)
            {
                // The from Network n clause casts each element to Network. A site reached through
                // several selected networks comes through Distinct only once, so it is updated and
                // marked edited a single time.
                foreach (var site in
                    (from Network n in Site.Project.CurrentSelectedNetworksExcludeFolders
                     from ns in n.SortedNetworkSites
                     select ns.Site).Distinct().Where(s => s.IsInputDataCompatible))
                {
                    foreach (var o in site.Movement_vehicle_ods)
                    {
                        p.SetValue(o, site.Model.GetVehicleODMovementID(o.Origin, o.LocalDestination));
                    }
                    site.Project.MarkObjectAsEdited(site);
                }
            }
            else if (quickInputDialog.TargetOption == enumSIQuickInputTargetOptions.AllSitesAllLegsAllNetworks)
            {
                // This is the same walk as the selected-networks branch, but over every network in
                // SortedNetworks.
                foreach (var site in
                    (from n in Site.Project.SortedNetworks
                     from ns in n.SortedNetworkSites
                     select ns.Site).Distinct().Where(s => s.IsInputDataCompatible))
                {
                    foreach (var o in site.Movement_vehicle_ods)
                    {
                        p.SetValue(o, site.Model.GetVehicleODMovementID(o.Origin, o.LocalDestination));
                    }
                    site.Project.MarkObjectAsEdited(site);
                }
            }
            else
            {
                // Any other target option, including none, leaves all data unchanged.
                return;
            }

        }

        /// <summary>
        /// Clearing both panels returns the dialog to the view with no slide panel.
        /// </summary>
        private void MenuItemNoDisplay_Click(object sender, RoutedEventArgs e)
        {
            movementIDsSlidePanel.IsSelected = false;
            siteLayoutSlidePanel.IsSelected =  false;
        }
        /// <summary>
        /// The context menu is anchored to whichever view button belongs to the shown tab, then
        /// opened from code, because a left click does not open a button's context menu by itself.
        /// </summary>
        private void ButtonViewDisplays_Click(object sender, RoutedEventArgs e)
        {
            (sender as System.Windows.Controls.Button).ContextMenu.PlacementTarget = tabitemMovementClasses.IsSelected ? ButtonViewDisplays : ButtonViewDisplays1;
            (sender as System.Windows.Controls.Button).ContextMenu.IsOpen = true;
        }
        /// <summary>
        /// ScaleToFit runs after selection so the movement ID diagram fits the panel when it
        /// appears.
        /// </summary>
        private void MenuItemMovIDs_Click(object sender, RoutedEventArgs e)
        {
            movementIDsSlidePanel.IsSelected = true;
            movementIDsSlidePanel.zoomAndPanControl.ScaleToFit();
        }

        private void MenuItemLayout_Click(object sender, RoutedEventArgs e)
        {
            siteLayoutSlidePanel.IsSelected = true;
            siteLayoutSlidePanel.zoomAndPanControl.ScaleToFit(); 
        }

        /// <summary>
        /// This acts as a toggle. When IsSlidePanelVisible is true, both panels are hidden.
        /// Otherwise the movement IDs panel is shown and fitted.
        /// </summary>
        private void MenuItemDefault_Click(object sender, RoutedEventArgs e)
        {
            if (IsSlidePanelVisible)
            {
                movementIDsSlidePanel.IsSelected = false;
                siteLayoutSlidePanel.IsSelected = false;
            }
            else
            {
                movementIDsSlidePanel.IsSelected = true;
                movementIDsSlidePanel.zoomAndPanControl.ScaleToFit();
            }
        }
    }
}
