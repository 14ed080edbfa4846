/*
 * Handles the Execute and CanExecute events of four ribbon commands that open assignment output
 * reports: trip performance (406), approach displays (407), lane displays (408) and movement
 * displays (409). Each Execute handler walks the selected networks whose assignment scheme has
 * output and narrows the movement classes chosen in the report settings to the classes that scheme
 * holds. It then asks TabItemsManager to show or create a StandardReportTabItem per combination,
 * inside a delegate given to TabItemsManager.OpenReports. When no display is chosen for
 * assignment, the approach, lane and movement handlers open their button's drop-down instead of
 * making reports. Each CanExecute handler enables and colours its button from
 * CheckSchemeOutputCanExecute(false).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Media;

using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.UserSettings;
using AlroVex.SI.Data;
using AlroVex.SI.UI.TabItems;

namespace AlroVex.SI.UI.Ribbon
{
    /// <summary>
    /// Interaction logic for AssignOutputRibbonTab
    /// </summary>
    public partial class AssignOutputRibbonTab : BaseSIRibbonTab
    {
        #region Command executions
        /// <summary>
        /// Opens report 406 for each selected network whose scheme has output. It opens one tab per
        /// selected O-D selection of the volume bin, or one tab for the all-zones selection when
        /// none is selected.
        /// </summary>
        private void commandAssignTripPerformance_Executed(object sender, ExecutedRoutedEventArgs e)
        {

            TabItemsManager.OpenReports(delegate()
            {
                #region Trip Travel Performance - Trip summary and Performance summary detail
                ///
                /// Check if any networks have output schemes, and if the user has selected one or more
                /// origin-destination selections
                /// 

                foreach (Network n in MainWindow.NetworkProjectPane.SelectedAssignNetworks.Where(n => n.AssignScheme != null && n.AssignScheme.HasOutputAssignScheme))
                {
                    AssignVolumeBin vb = n.AssignScheme.VolumeBin;

                    #region Movement classes
                    ///
                    /// User defined or predefined movement classes?
                    /// 
                    IEnumerable<int> selectedMCs = UserSettingsManager.Options_StandardReportMCs
                        .Where(mc => mc.ReportID == 406 && mc.IsSelected)
                        .Select(mc => mc.MC_class);

                    // Classes held by the volume bin. Distinct drops repeats when several entries
                    // share one class.
                    List<int> availableMCClasses = vb.SortedIncludedVolumeMCs.Select(m => m.MCClass).Distinct().ToList();
                    List<int> selectedAvailableMCClasses =
                        n.IncludedMCClassesWithAllMC.Distinct().ToList();

                    List<int> intersect = availableMCClasses.Intersect(selectedAvailableMCClasses).ToList();
                    // Class 0 is added so that a user choice of 0 passes the filter below even
                    // when neither list holds it. Example: bin {1,2,3} and network {2,3,4} give
                    // {2,3,0}, and settings {0,3,5} then yield {0,3}.
                    intersect.Add(0);

                    intersect.OrderBy(m => m);

                    // Filtering the settings list, rather than the intersection, keeps the classes
                    // in the order the settings list them.
                    List<int> intersectAvailableMCClasses =
                        selectedMCs.Where(m => intersect.Contains(m)).ToList();
                    #endregion

                    // Any selected O-D selection takes precedence. The all-zones fallback is used
                    // only when the user has selected none.
                    if (vb.SortedODSelectionsWithAllZones.Any(od => od.IsSelected))
                    {
                        foreach (AssignZoneODSelection moreODSel in vb.SortedODSelectionsWithAllZones.Where(od => od.IsSelected))
                        {
                            TabItemsManager.ShowOrCreate<StandardReportTabItem>(7, 406, n.AssignScheme, moreODSel, intersectAvailableMCClasses, Project);
                        }
                    }
                    else
                    {
                        // The all-zones selection is created only when missing, so an existing one
                        // is kept and passed on below.
                        if (vb.AllZoneODSelection == null)
                        {
                            vb.CreateDefaultAllODsSelection();
                        }

                        TabItemsManager.ShowOrCreate<StandardReportTabItem>(7, 406, n.AssignScheme, vb.AllZoneODSelection, intersectAvailableMCClasses, Project);
                    }
                }
                #endregion
            }
              );

        }
        private void commandAssignTripPerformance_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            #region Enablers
            // CanExecute decides whether the button is enabled. The foreground is set by hand so
            // the disabled look is grey and the enabled look black.
            e.CanExecute = CheckSchemeOutputCanExecute(false);

            if (!e.CanExecute)
            {
                ribbonButtonTripTravelPerformance.Foreground = Brushes.Gray;
            }
            else
            {
                ribbonButtonTripTravelPerformance.Foreground = Brushes.Black;
            }

            // Enabling the button directly keeps it in step with the command state computed above.
            ribbonButtonTripTravelPerformance.IsEnabled = e.CanExecute;
            #endregion

        }
        private void commandAssignApproachDisplays_Executed(object sender, ExecutedRoutedEventArgs e)
        {

            // Deferred query: it reads the settings again each time it is enumerated.
            IEnumerable<Options_ApproachDisplay> displays = UserSettingsManager
                .SortedOptions_ApproachDisplays_visible.Where(s => s.IsSelected_Assign);

            if (!displays.Any())
            {
                // With no approach display chosen for assignment there is nothing to open. The
                // drop-down is opened so the user can choose one, and no report is made.
                On_AssignApproachDisplayDropDownOpen(ribbonButtonAssignApproachDisplays, null);
                return;
            }

            TabItemsManager.OpenReports(delegate()
            {
                #region Standard reports - Approach details
                ///
                /// Check if any networks have assignment schemes
                /// 
                foreach (Network n in MainWindow.NetworkProjectPane.SelectedAssignNetworks.Where(n => n.AssignScheme != null && n.AssignScheme.HasOutputAssignScheme))
                {
                    ///
                    /// Report for all vehicles
                    /// 
                    ShowApproachReports(n.AssignScheme, 407, 0);

                    ///
                    /// Check if user wants reports for vehicle classes
                    /// 
                    IEnumerable<int> selectedVC = UserSettingsManager.Options_StandardReportMCs
                        .Where(mc => mc.ReportID == 407 && mc.IsSelected && mc.MC_class != 0)
                        .Select(mc => mc.MC_class);

                    // The report ID 407 must stay the same for the "All" report and the per-class
                    // reports, so they belong to the same report type.
                    List<int> availableVC = n.AssignScheme.VolumeBin.SortedIncludedVolumeMCs.Select(m => m.MCClass).Distinct().ToList();

                    // Only classes that the user selected and the scheme holds get a
                    // report. The loop below walks the selection, so reports open in the user's
                    // order.
                    List<int> intersect = availableVC.Intersect(selectedVC).ToList();

                    // Class 0 is excluded from selectedVC because the all-vehicles report above
                    // already covers it. Example: settings {0,2,5} and bin {1,2} open only class
                    // 2.
                    foreach (int v in selectedVC.Where(t => intersect.Contains(t)))
                    {
                        ShowApproachReports(n.AssignScheme, 407, v);
                    }
                }
                #endregion
            }
              );
        }
        private void commandAssignApproachDisplays_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            #region Enablers
            // Same enabling and colouring rule as the other report buttons, applied to the
            // approach display button.
            e.CanExecute = CheckSchemeOutputCanExecute(false);

            if (!e.CanExecute)
            {
                ribbonButtonAssignApproachDisplays.Foreground = Brushes.Gray;
            }
            else
            {
                ribbonButtonAssignApproachDisplays.Foreground = Brushes.Black;
            }

            ribbonButtonAssignApproachDisplays.IsEnabled = e.CanExecute;
            #endregion

        }
        private void commandAssignLaneDisplays_Executed(object sender, ExecutedRoutedEventArgs e)
        {

            // Deferred query. The selected networks are read only when the loop inside the
            // delegate enumerates it, not when this line runs.
            IEnumerable<AssignScheme> schemes = MainWindow.NetworkProjectPane.SelectedAssignNetworks
                .Where(n => n.AssignScheme != null && n.AssignScheme.HasOutputAssignScheme).Select(n => n.AssignScheme);

            IEnumerable<Options_LaneDisplay> displays = UserSettingsManager.SortedOptions_LaneDisplays_visible.
                Where(s => s.IsSelected_Assign);

            if (!displays.Any())
            {
                // No lane display chosen for assignment: open the drop-down for the user instead
                // of making reports.
                On_AssignLaneDisplayDropDownOpen(ribbonButtonAssignLaneDisplays, null);
                return;
            }

            TabItemsManager.OpenReports(delegate()
            {
                #region Standard reports - Lane details
                ///
                /// Check if any networks have assignment schemes
                /// 
                foreach (AssignScheme scheme in schemes)
                {
                    ///
                    /// Report for all vehicles
                    /// 
                    ShowLaneReports(scheme, 408, 0);

                    ///
                    /// Check if user wants reports for vehicle classes
                    /// 
                    IEnumerable<int> selectedVC = UserSettingsManager.Options_StandardReportMCs
                        .Where(mc => mc.ReportID == 408 && mc.IsSelected && mc.MC_class != 0)
                        .Select(mc => mc.MC_class);

                    // The classes come from the scheme's volume bin. A class that is selected but
                    // not held in this scheme gets no report.
                    List<int> availableVC = scheme.VolumeBin.SortedIncludedVolumeMCs.Select(m => m.MCClass).Distinct().ToList();

                    // Classes both held by the scheme and selected by the user. The loop below
                    // keeps the order of the user's selection.
                    List<int> intersect = availableVC.Intersect(selectedVC).ToList();

                    // Each remaining class gets its own set of lane tabs, in addition to the class
                    // 0 set opened above.
                    foreach (int v in selectedVC.Where(t => intersect.Contains(t)))
                    {
                        ShowLaneReports(scheme, 408, v);
                    }
                }
                #endregion

            }
              );


        }
        private void commandAssignLaneDisplays_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            #region Enablers
            // Same enabling and colouring rule, applied to the lane display button.
            e.CanExecute = CheckSchemeOutputCanExecute(false);

            if (!e.CanExecute)
            {
                ribbonButtonAssignLaneDisplays.Foreground = Brushes.Gray;
            }
            else
            {
                ribbonButtonAssignLaneDisplays.Foreground = Brushes.Black;
            }

            ribbonButtonAssignLaneDisplays.IsEnabled = e.CanExecute;
            #endregion

        }
        private void commandAssignMovementDisplays_Executed(object sender, ExecutedRoutedEventArgs e)
        {

            // Displays are gathered once here and handed to ShowMovementReports, unlike approach
            // and lane reports, which read the settings themselves.
            IEnumerable<Options_MovementDisplay> displays = UserSettingsManager.SortedOptions_MovementDisplays_visible.
                Where(s => s.IsSelected_Assign);

            // Unlike reports 407 and 408, class 0 is not filtered out. If the user selects it, it
            // goes through the same loop as any other class.
            IEnumerable<int> selectedMovementClasses = UserSettingsManager.Options_StandardReportMCs
                .Where(mc => mc.ReportID == 409 && mc.IsSelected)
                .Select(mc => mc.MC_class);

            // Both a display and a movement class are needed. Missing either opens the drop-down
            // and makes no report.
            if (!displays.Any())
            {
                On_AssignMovementDisplayDropDownOpen(ribbonButtonAssignMovementDisplays, null);
                return;
            }

            if (!selectedMovementClasses.Any())
            {
                On_AssignMovementDisplayDropDownOpen(ribbonButtonAssignMovementDisplays, null);
                return;
            }

            TabItemsManager.OpenReports(delegate()
            {
                #region Standard reports - Movement details
                ///
                /// Check if any networks have assignment schemes
                /// 
                foreach (AssignScheme scheme in MainWindow.NetworkProjectPane.SelectedAssignNetworks
                    .Where(n => n.AssignScheme != null && n.AssignScheme.HasOutputAssignScheme).Select(n => n.AssignScheme))
                {

                    ///
                    /// Check if user wants reports for movement classes
                    /// 

                    List<int> availableMCClasses = scheme.VolumeBin.SortedIncludedVolumeMCs.Select(m => m.MCClass).Distinct().ToList();
                    // Same narrowing as for trip performance, done per scheme against that
                    // scheme's Network.
                    List<int> selectedAvailableMCClasses =
                        scheme.Network.IncludedMCClassesWithAllMC.Distinct().ToList();

                    List<int> intersect = availableMCClasses.Intersect(selectedAvailableMCClasses).ToList();
                    // Class 0 is kept available so a user choice of the all-classes entry survives
                    // the filter below.
                    intersect.Add(0);

                    intersect.OrderBy(m => m);

                    // An empty result here opens nothing for this scheme, while other schemes
                    // still get their reports.
                    List<int> intersectAvailableMCClasses =
                        selectedMovementClasses.Where(m => intersect.Contains(m)).ToList();

                    // Each class gets its own tabs, and the whole filtered list is passed along
                    // with it.
                    foreach (int code in intersectAvailableMCClasses)
                    {
                        //Display for each movement in movement classes
                        ShowMovementReports(scheme, 409, code, intersectAvailableMCClasses, displays);
                    }
                }
                #endregion

            }
              );

        }
        /// <summary>
        /// Opens the approach display report (407) of the scheme for one movement class (0 for all),
        /// one tab per approach display chosen for assignment (report option 40700 plus the display
        /// id).
        /// </summary>
        private void ShowApproachReports(AssignScheme scheme, int reportID, int movementClass)
        {
            // One tab per approach display chosen for assignment. With none chosen, the loop opens
            // nothing.
            foreach (var display in UserSettingsManager.SortedOptions_ApproachDisplays_visible.Where(s => s.IsSelected_Assign))
                TabItemsManager.ShowOrCreate<StandardReportTabItem>(7, reportID, scheme, Project, reportID * 100 + display.ApproachDisplay_id, movementClass, null);
        }

        /// <summary>
        /// Opens the lane display report (408) of the scheme for one movement class (0 for all), one
        /// tab per lane display chosen for assignment (report option 40800 plus the display id).
        /// </summary>
        private void ShowLaneReports(AssignScheme scheme, int reportID, int movementClass)
        {
            // One tab per lane display chosen for assignment. With none chosen, the loop opens
            // nothing.
            foreach (var display in UserSettingsManager.SortedOptions_LaneDisplays_visible.Where(s => s.IsSelected_Assign))
                TabItemsManager.ShowOrCreate<StandardReportTabItem>(7, reportID, scheme, Project, reportID * 100 + display.LaneDisplay_id, movementClass, null);
        }

        /// <summary>
        /// Opens the movement display report (409) of the scheme for one movement class, one tab
        /// per display (report option 40900 plus the display id) and per selected O-D selection of
        /// the volume bin, or for all zones when none is selected.
        /// </summary>
        private void ShowMovementReports(AssignScheme scheme, int reportID, int movementClass, List<int> movementClasses, IEnumerable<Options_MovementDisplay> displays)
        {
            // The volume bin holds both the O-D selections and the all-zones fallback, so both
            // come from the same object.
            var volumeBin = scheme.VolumeBin;
            // When no O-D selection is selected, the all-zones selection is used instead of
            // opening nothing.
            if (!volumeBin.SortedODSelectionsWithAllZones.Any(od => od.IsSelected))
            {
                if (volumeBin.AllZoneODSelection == null)
                {
                    // Created only when missing, so the call that follows never receives a null
                    // selection from this branch.
                    volumeBin.CreateDefaultAllODsSelection();
                }

                foreach (var display in displays)
                    TabItemsManager.ShowOrCreate<StandardReportTabItem>(7, reportID, scheme, volumeBin.AllZoneODSelection, movementClasses, Project, reportID * 100 + display.MovementDisplay_id, movementClass, null);
            }
            else
            {
                // One tab per selected O-D selection times display. For example, two selections
                // and three displays give six calls.
                foreach (AssignZoneODSelection selection in volumeBin.SortedODSelectionsWithAllZones.Where(od => od.IsSelected))
                    foreach (var display in displays)
                        TabItemsManager.ShowOrCreate<StandardReportTabItem>(7, reportID, scheme, selection, movementClasses, Project, reportID * 100 + display.MovementDisplay_id, movementClass, null);
            }
        }

        private void commandAssignMovementDisplays_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            #region Enablers
            // Same enabling and colouring rule, applied to the movement display button.
            e.CanExecute = CheckSchemeOutputCanExecute(false);

            if (!e.CanExecute)
            {
                ribbonButtonAssignMovementDisplays.Foreground = Brushes.Gray;
            }
            else
            {
                ribbonButtonAssignMovementDisplays.Foreground = Brushes.Black;
            }

            ribbonButtonAssignMovementDisplays.IsEnabled = e.CanExecute;
            #endregion

        }

        #endregion
    }
}
