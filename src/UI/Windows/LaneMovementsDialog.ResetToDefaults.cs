/*
 * Resets lane movement flow proportions to their defaults when the reset button is clicked. It
 * opens a QuickInputDialog preset to defaults mode, then reads back which sites and which movement
 * classes the user picked. Sites can be the current site, the current folder, every project site,
 * the selected networks or all networks. Classes can be the site's current class or every included
 * class. A single-site reset notifies that site of submitted changes, while a multi-site reset
 * marks each changed site as edited in its project, and the lane highlight is refreshed on every
 * path.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Documents;
using Microsoft.Win32;

using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.Windows
{
    public partial class LaneMovementsDialog : MasterSiteBasedDialog
    {
        /// <summary>
        /// Branches on the eight combinations of dialog target option and class option; a
        /// combination matching none of them resets nothing.
        /// </summary>
        private void ResetToDefaultsButton_Click(object sender, RoutedEventArgs e)
        {
            // The same name feeds the data-item lookup that decides whether defaults may be
            // applied to sites whose model differs from this one.
            string settingName = "Flow_proportion";

            if (settingName.Equals("Flow_proportion"))
            {
                // TargetSetting passes the flow proportion variable index as an int, so the dialog
                // knows which setting it is resetting.
                QuickInputDialog dlg = new QuickInputDialog
                {
                    Site = Site,
                    TargetSetting = (int)enumSIProcessVariableIndex.Flow_proportion,
                    ParaName_ForDisplay = "Lane Movement Flow Proportions",
                    Message = "Reset all values to Defaults"
                };

                // TryFindResource returns null for a missing key, and the as-cast yields null for
                // a non-string resource, so the title may be null.
                dlg.Title = TryFindResource("dialogtextResetToDefaults") as string;
                // Setting Owner keeps the modal dialog above this window and tied to it.
                dlg.Owner = this;

                // Preselects defaults mode so the dialog opens ready for a reset.
                dlg.radioSettingMode_Defaults.IsChecked = true;

                // When the current class is already All, a current-class choice would mean the
                // same as all classes, so that radio is hidden and all classes are checked.
                if (Site.CurrentMC == Movement_class.All)
                {
                    dlg.radioCurrentMC.Visibility = Visibility.Collapsed;
                    dlg.radioAllMCs.IsChecked = true;
                }

                HelpProvider.SetHelpString(dlg, "about_inputdata_resetdefaults");
                // ShowDialog blocks until the dialog closes; its return value is ignored, and only
                // the properties read below decide what happens.
                dlg.ShowDialog();

                // Any mode other than Defaults leaves site data unchanged, though the highlight
                // refresh at the end still runs.
                if (dlg.DefaultSettingMode == enumSIQuickInputDefaultSettingModes.Defaults)
                {
                    // One list is reused across loop iterations; every use clears it first, so it
                    // holds exactly one class when passed on.
                    List<Movement_class> allMovementClasses = new List<Movement_class>();

                    if (dlg.TargetOption == enumSIQuickInputTargetOptions.CurrentSiteAllLegs && dlg.TargetMCOption == enumSIQuickInputTargetMCOptions.CurrentMC)
                    {
                        allMovementClasses.Clear();
                        allMovementClasses.Add(Site.CurrentMC);
                        // Current site only, with a one-element list holding the current movement
                        // class.
                        Site.ResetLaneMovementFlowProportions(allMovementClasses, true, true);
                        // The current site is notified directly, unlike the multi-site branches,
                        // which mark sites as edited.
                        Site.NotifyChangesSubmitted(true);
                    }
                    else if (dlg.TargetOption == enumSIQuickInputTargetOptions.CurrentSiteAllLegs && dlg.TargetMCOption == enumSIQuickInputTargetMCOptions.AllMCs)
                    {
                        // Passes the site's own list of included classes, so every class the site
                        // uses is reset.
                        Site.ResetLaneMovementFlowProportions(Site.IncludedMovementClasses, true, true);
                        Site.NotifyChangesSubmitted(true);
                    }
                    else if (dlg.TargetOption == enumSIQuickInputTargetOptions.AllSitesAllLegsCurrentFolder && dlg.TargetMCOption == enumSIQuickInputTargetMCOptions.CurrentMC)
                    {
                        // Only sites in this site's folder whose input data is compatible are
                        // visited, in the folder's sorted order.
                        foreach (Site s in Site.SiteFolder.SortedSites.Where(s => s.IsInputDataCompatible))
                        {
                            // When this site's model cannot apply to the target's model, the site
                            // is skipped only if the flow proportion data item exists and is not
                            // universal. If no data item is found, the site is still reset.
                            if (!Site.Model.CanApplyAllTo(s.Model))
                            {
                                DataItem_numeric dataItem = SIResourceManager.GetNumericDataItem(GetNumericDataItem(settingName));
                                if (dataItem != null && !dataItem.Universalmodel) continue;
                            }
                            // Classes are compared by MC_class, not by object, so a site lacking
                            // the current class is skipped rather than given an entry it does not
                            // use.
                            if (!s.IncludedMovementClasses.Any(i => i.MC_class == Site.CurrentMC.MC_class)) continue;
                            allMovementClasses.Clear();
                            allMovementClasses.Add(Site.CurrentMC);
                            // The class passed is this site's CurrentMC object, not the matching
                            // object from s, so the reset on s receives this site's class
                            // instance.
                            s.ResetLaneMovementFlowProportions(allMovementClasses, true, true);
                            // Each changed site is flagged through its own project so it shows as
                            // edited.
                            s.Project.MarkObjectAsEdited(s);
                        }
                    }
                    else if (dlg.TargetOption == enumSIQuickInputTargetOptions.AllSitesAllLegsCurrentFolder && dlg.TargetMCOption == enumSIQuickInputTargetMCOptions.AllMCs)
                    {
                        foreach (Site s in Site.SiteFolder.SortedSites.Where(s => s.IsInputDataCompatible))
                        {
                            if (!Site.Model.CanApplyAllTo(s.Model))
                            {
                                DataItem_numeric dataItem = SIResourceManager.GetNumericDataItem(GetNumericDataItem(settingName));
                                if (dataItem != null && !dataItem.Universalmodel) continue;
                            }
                            // Each site resets its own included classes, which can differ from
                            // this site's set.
                            s.ResetLaneMovementFlowProportions(s.IncludedMovementClasses, true, true);
                            s.Project.MarkObjectAsEdited(s);
                        }
                    }
                    else if (dlg.TargetOption == enumSIQuickInputTargetOptions.AllSitesAllLegs && dlg.TargetMCOption == enumSIQuickInputTargetMCOptions.CurrentMC)
                    {
                        // Widens the scope from the folder to every site in the project, with the
                        // same compatibility and model checks.
                        foreach (Site s in Site.Project.AllSites.Where(s => s.IsInputDataCompatible))
                        {
                            if (!Site.Model.CanApplyAllTo(s.Model))
                            {
                                DataItem_numeric dataItem = SIResourceManager.GetNumericDataItem(GetNumericDataItem(settingName));
                                // For example, a non-universal data item on a target with an
                                // incompatible model causes the site to be skipped without a
                                // reset.
                                if (dataItem != null && !dataItem.Universalmodel) continue;
                            }
                            // Same class-presence test as in the folder branch.
                            if (!s.IncludedMovementClasses.Any(i => i.MC_class == Site.CurrentMC.MC_class)) continue;
                            allMovementClasses.Clear();
                            allMovementClasses.Add(Site.CurrentMC);
                            s.ResetLaneMovementFlowProportions(allMovementClasses, true, true);
                            s.Project.MarkObjectAsEdited(s);
                        }
                    }
                    else if (dlg.TargetOption == enumSIQuickInputTargetOptions.AllSitesAllLegs && dlg.TargetMCOption == enumSIQuickInputTargetMCOptions.AllMCs)
                    {
                        foreach (Site s in Site.Project.AllSites.Where(s => s.IsInputDataCompatible))
                        {
                            if (!Site.Model.CanApplyAllTo(s.Model))
                            {
                                DataItem_numeric dataItem = SIResourceManager.GetNumericDataItem(GetNumericDataItem(settingName));
                                if (dataItem != null && !dataItem.Universalmodel) continue;
                            }
                            // Resets all of each compatible site's included classes.
                            s.ResetLaneMovementFlowProportions(s.IncludedMovementClasses, true, true);
                            s.Project.MarkObjectAsEdited(s);
                        }
                    }
                    else if (dlg.TargetOption == enumSIQuickInputTargetOptions.AllSitesAllLegsAllSelectedNetworks && dlg.TargetMCOption == enumSIQuickInputTargetMCOptions.CurrentMC)
                    {
                        // Flattens the network sites of every selected network (folders excluded)
                        // into their sites. Distinct means a site shared by two networks is reset
                        // once, not twice.
                        foreach (Site s in Site.Project.CurrentSelectedNetworksExcludeFolders
                            .SelectMany(n => n.SortedNetworkSites)
                            .Select(ns => ns.Site)
                            .Distinct()
                            .Where(s => s.IsInputDataCompatible))
                        {
                            if (!Site.Model.CanApplyAllTo(s.Model))
                            {
                                DataItem_numeric dataItem = SIResourceManager.GetNumericDataItem(GetNumericDataItem(settingName));
                                if (dataItem != null && !dataItem.Universalmodel) continue;
                            }
                            // Skips selected-network sites that do not use the current movement
                            // class.
                            if (!s.IncludedMovementClasses.Any(i => i.MC_class == Site.CurrentMC.MC_class)) continue;
                            allMovementClasses.Clear();
                            allMovementClasses.Add(Site.CurrentMC);
                            s.ResetLaneMovementFlowProportions(allMovementClasses, true, true);
                            s.Project.MarkObjectAsEdited(s);
                        }
                    }
                    else if (dlg.TargetOption == enumSIQuickInputTargetOptions.AllSitesAllLegsAllSelectedNetworks && dlg.TargetMCOption == enumSIQuickInputTargetMCOptions.AllMCs)
                    {
                        foreach (Site s in Site.Project.CurrentSelectedNetworksExcludeFolders
                            .SelectMany(n => n.SortedNetworkSites)
                            .Select(ns => ns.Site)
                            .Distinct()
                            .Where(s => s.IsInputDataCompatible))
                        {
                            if (!Site.Model.CanApplyAllTo(s.Model))
                            {
                                DataItem_numeric dataItem = SIResourceManager.GetNumericDataItem(GetNumericDataItem(settingName));
                                if (dataItem != null && !dataItem.Universalmodel) continue;
                            }
                            // Every included class on each distinct selected-network site is
                            // reset.
                            s.ResetLaneMovementFlowProportions(s.IncludedMovementClasses, true, true);
                            s.Project.MarkObjectAsEdited(s);
                        }
                    }
                    else if (dlg.TargetOption == enumSIQuickInputTargetOptions.AllSitesAllLegsAllNetworks && dlg.TargetMCOption == enumSIQuickInputTargetMCOptions.CurrentMC)
                    {
                        // Same as the selected-network branch, but it walks every network in the
                        // project in sorted order.
                        foreach (Site s in Site.Project.SortedNetworks
                            .SelectMany(n => n.SortedNetworkSites)
                            .Select(ns => ns.Site)
                            .Distinct()
                            .Where(s => s.IsInputDataCompatible))
                        {
                            if (!Site.Model.CanApplyAllTo(s.Model))
                            {
                                DataItem_numeric dataItem = SIResourceManager.GetNumericDataItem(GetNumericDataItem(settingName));
                                if (dataItem != null && !dataItem.Universalmodel) continue;
                            }
                            // Skips sites on any network that lack the current class.
                            if (!s.IncludedMovementClasses.Any(i => i.MC_class == Site.CurrentMC.MC_class)) continue;
                            allMovementClasses.Clear();
                            allMovementClasses.Add(Site.CurrentMC);
                            s.ResetLaneMovementFlowProportions(allMovementClasses, true, true);
                            s.Project.MarkObjectAsEdited(s);
                        }
                    }
                    else if (dlg.TargetOption == enumSIQuickInputTargetOptions.AllSitesAllLegsAllNetworks && dlg.TargetMCOption == enumSIQuickInputTargetMCOptions.AllMCs)
                    {
                        foreach (Site s in Site.Project.SortedNetworks
                            .SelectMany(n => n.SortedNetworkSites)
                            .Select(ns => ns.Site)
                            .Distinct()
                            .Where(s => s.IsInputDataCompatible))
                        {
                            if (!Site.Model.CanApplyAllTo(s.Model))
                            {
                                DataItem_numeric dataItem = SIResourceManager.GetNumericDataItem(GetNumericDataItem(settingName));
                                if (dataItem != null && !dataItem.Universalmodel) continue;
                            }
                            // Resets every included class on each distinct site found across all
                            // networks.
                            s.ResetLaneMovementFlowProportions(s.IncludedMovementClasses, true, true);
                            s.Project.MarkObjectAsEdited(s);
                        }
                    }
                }
            }

            // Runs on every path, including when nothing was reset, so the lane movement highlight
            // always matches the current data.
            RefreshLaneMovementsForHighlight();
        }
    }
}
