/*
 * Resets the lane blockage calibration factor to its default of 1 across a scope the user picks. A
 * QuickInputDialog is shown, and its TargetOption and TargetMCOption values choose the sites: the
 * current site, all project sites, sites of the selected networks, sites in the current site's
 * folder, or sites of all networks. Sites outside the current site are touched only when
 * IsInputDataCompatible is true. A site whose model fails CanApplyAllTo may be skipped, depending
 * on the data item's Universalmodel flag. Each site updated in those multi-site scopes is then
 * marked as edited on its project.
 */
using System;
using System.Windows;
using System.Linq;

using AlroVex.SI.Data;
using AlroVex.SI.Mapping;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.Windows
{
    public partial class LaneMovementsDialog : MasterSiteBasedDialog
    {
        private void ResetToDefaultsButton1_Click (Object sender, RoutedEventArgs e)
        {
            // Key passed to GetNumericDataItem when a target site's model differs from the current
            // site's model.
            String itemName = "Lane_blockage_calib_factor";
            // The default written into every matched lane movement.
            float  newValue = 1;

            QuickInputDialog dlg = new QuickInputDialog
                {
                    Site              = this.Site,
                    TargetSetting     = 28,
                    ParaName_ForDisplay = "Lane Blockage Calibration Factor",
                    Message           = "Set all settings to Defaults for the following selection",
                    Note              = "All Lane Blockage Calibration Factor will be set to the default value."
                };
            dlg.Title = this.TryFindResource("dialogtextResetToDefaults") as String;
            dlg.Owner = this;
            HelpProvider.SetHelpString(dlg, "about_inputdata_resetdefaults");
            // ShowDialog blocks until the dialog closes, so the target options read below reflect
            // the user's final choice.
            dlg.ShowDialog();

            // Every block also requires TargetMCOption to be AllMCs, so any other MC choice
            // changes nothing. TargetOption holds a single value, so at most one block runs.
            if (dlg.TargetOption == enumSIQuickInputTargetOptions.CurrentSiteAllLegs &&
                dlg.TargetMCOption == enumSIQuickInputTargetMCOptions.AllMCs)
            {
                // Walks leg, approach lane, lane approach, approach movement and lane movement in
                // turn, so every lane movement of the site receives the default. Empty collections
                // just produce no writes.
                foreach (Leg leg in Site.Legs)
                    foreach (Lane lane in leg.ApproachLanes)
                    foreach (Lane_approach approach in lane.Lane_approaches)
                    foreach (Lane_approach_movement movement in approach.Lane_approach_movements)
                    foreach (Lane_movement laneMovement in movement.LaneMovements)
                        laneMovement.Lane_blockage_calib_factor = newValue;
            }

            if (dlg.TargetOption == enumSIQuickInputTargetOptions.AllSitesAllLegs &&
                dlg.TargetMCOption == enumSIQuickInputTargetMCOptions.AllMCs)
            {
                foreach (Site s in Site.Project.AllSites.Where (s => s.IsInputDataCompatible))
                {
                    // The site is skipped only if the data item is found and is not
                    // Universalmodel. If the lookup returns null, the site is still updated.
                    if (!Site.Model.CanApplyAllTo(s.Model))
                    {
                        DataItem_numeric ndi = SIResourceManager.GetNumericDataItem(GetNumericDataItem(itemName));

                        if (ndi != null && !ndi.Universalmodel)
                            continue;
                    }

                    foreach (Leg leg in s.Legs)
                        foreach (Lane lane in leg.ApproachLanes)
                        foreach (Lane_approach approach in lane.Lane_approaches)
                        foreach (Lane_approach_movement movement in approach.Lane_approach_movements)
                        foreach (Lane_movement laneMovement in movement.LaneMovements)
                            laneMovement.Lane_blockage_calib_factor = newValue;

                    // Records the change on the site's own project after all its lane movements
                    // have been set.
                    s.Project.MarkObjectAsEdited (s);
                }
            }

            if (dlg.TargetOption == enumSIQuickInputTargetOptions.AllSitesAllLegsAllSelectedNetworks &&
                dlg.TargetMCOption == enumSIQuickInputTargetMCOptions.AllMCs)
            {
                // Distinct ensures that a site belonging to several selected networks is updated
                // and marked only once.
                foreach (Site s in Site.Project.CurrentSelectedNetworksExcludeFolders.SelectMany (n => n.SortedNetworkSites).Select (ns => ns.Site).Distinct().Where (s => s.IsInputDataCompatible))
                {
                    // Same model check as in the all-sites block: skip only a found, non-universal
                    // data item.
                    if (!Site.Model.CanApplyAllTo(s.Model))
                    {
                        DataItem_numeric ndi = SIResourceManager.GetNumericDataItem(GetNumericDataItem(itemName));

                        if (ndi != null && !ndi.Universalmodel)
                            continue;
                    }

                    foreach (Leg leg in s.Legs)
                        foreach (Lane lane in leg.ApproachLanes)
                        foreach (Lane_approach approach in lane.Lane_approaches)
                        foreach (Lane_approach_movement movement in approach.Lane_approach_movements)
                        foreach (Lane_movement laneMovement in movement.LaneMovements)
                            laneMovement.Lane_blockage_calib_factor = newValue;

                    s.Project.MarkObjectAsEdited (s);
                }
            }

            if (dlg.TargetOption == enumSIQuickInputTargetOptions.AllSitesAllLegsCurrentFolder &&
                dlg.TargetMCOption == enumSIQuickInputTargetMCOptions.AllMCs)
            {
                // Limited to the sorted sites of the current site's folder.
                foreach (Site s in Site.SiteFolder.SortedSites.Where (s => s.IsInputDataCompatible))
                {
                    // Same model check: a null lookup result lets the site through.
                    if (!Site.Model.CanApplyAllTo(s.Model))
                    {
                        DataItem_numeric ndi = SIResourceManager.GetNumericDataItem(GetNumericDataItem(itemName));

                        if (ndi != null && !ndi.Universalmodel)
                            continue;
                    }

                    foreach (Leg leg in s.Legs)
                        foreach (Lane lane in leg.ApproachLanes)
                        foreach (Lane_approach approach in lane.Lane_approaches)
                        foreach (Lane_approach_movement movement in approach.Lane_approach_movements)
                        foreach (Lane_movement laneMovement in movement.LaneMovements)
                            laneMovement.Lane_blockage_calib_factor = newValue;

                    s.Project.MarkObjectAsEdited (s);
                }
            }

            if (dlg.TargetOption == enumSIQuickInputTargetOptions.AllSitesAllLegsAllNetworks &&
                dlg.TargetMCOption == enumSIQuickInputTargetMCOptions.AllMCs)
            {
                // Covers every network in the project. Distinct keeps a site shared between
                // networks from being processed twice.
                foreach (Site s in Site.Project.SortedNetworks.SelectMany (n => n.SortedNetworkSites).Select (ns => ns.Site).Distinct().Where (s => s.IsInputDataCompatible))
                {
                    // Same model check as the other multi-site blocks.
                    if (!Site.Model.CanApplyAllTo(s.Model))
                    {
                        DataItem_numeric ndi = SIResourceManager.GetNumericDataItem(GetNumericDataItem(itemName));

                        if (ndi != null && !ndi.Universalmodel)
                            continue;
                    }

                    foreach (Leg leg in s.Legs)
                        foreach (Lane lane in leg.ApproachLanes)
                        foreach (Lane_approach approach in lane.Lane_approaches)
                        foreach (Lane_approach_movement movement in approach.Lane_approach_movements)
                        foreach (Lane_movement laneMovement in movement.LaneMovements)
                            laneMovement.Lane_blockage_calib_factor = newValue;

                    // Each updated site is marked as edited individually, even when sites share a
                    // project.
                    s.Project.MarkObjectAsEdited (s);
                }
            }
        }
    }
}
