/*
 * Refreshes the open standard report tabs, picked by report ID, in every tab manager of the main
 * window, by calling CreateReport on each match. For IDs 411 and 406 the tab's class columns are
 * first rebuilt from two sources: the classes the user selected for that report and the classes
 * included in the tab's volume bin. OpenReports runs a given action on the main window's
 * dispatcher.
 */
using AlroVex.SI.Data;
using AlroVex.SI.UI.TabItems;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace AlroVex.SI.UI.Classes
{
    public partial class TabItemsManager
    {
        /// <summary>
        /// Only StandardReportTabItem tabs with ReportID 410 are regenerated. Other tabs are left
        /// untouched.
        /// </summary>
        public void ReloadAssignRoutesDisplays()
        {
            // Requires Application.Current.MainWindow to be a Windows.MainWindow. Otherwise the
            // as-cast yields null and this line throws.
            foreach (var tabManager in (Application.Current.MainWindow as Windows.MainWindow).TabControlManager.AllTabManagers)
            {
                foreach (var tab in (from t in tabManager.AllTabItems
                                     where t is StandardReportTabItem && (t as StandardReportTabItem).ReportID == 410
                                     select t))
                {
                    (tab as StandardReportTabItem).CreateReport();
                }
            }
        }

        public void ReloadODPathDisplays()
        {
            foreach (var tabManager in (Application.Current.MainWindow as Windows.MainWindow).TabControlManager.AllTabManagers)
            {
                foreach (var tab in (from t in tabManager.AllTabItems
                                     where t is StandardReportTabItem && (t as StandardReportTabItem).ReportID == 411
                                     select t))
                {
                    StandardReportTabItem tabItem = tab as StandardReportTabItem;
                    // Takes the class numbers the user selected for report 411, sorted ascending.
                    IEnumerable<int> selectedMCColumns = (from MC_col in UserSettingsManager.Options_StandardReportMCs where (MC_col.ReportID == 411 && MC_col.IsSelected) select MC_col.MC_class).OrderBy(x => x);
                    List<int> sortedMCClasses = tabItem.AssignScheme.VolumeBin.SortedIncludedVolumeMCs.Select(m => m.MCClass).ToList();

                    // Prepending 0 lets a selected class 0 pass the intersection even when the
                    // volume bin does not list it.
                    sortedMCClasses.Insert(0, 0);
                    // Intersect keeps the ascending order of the selected classes and drops
                    // duplicates. For example, selected {0,2,5} and bin [2,3] become [0,2,3] here,
                    // and IDs yields 0,2. Both queries are deferred, so they are evaluated when
                    // the tab enumerates IDs.
                    var IDs = selectedMCColumns.Intersect(sortedMCClasses);

                    // Set before CreateReport so the regenerated report uses the new columns.
                    tabItem.MultipleMCCLassesTableForReport = IDs;
                    tabItem.CreateReport();
                }
            }
        }

        public void ReloadFixedRouteFlowDisplays()
        {
            foreach (var tabManager in (Application.Current.MainWindow as Windows.MainWindow).TabControlManager.AllTabManagers)
            {
                foreach (var tab in (from t in tabManager.AllTabItems
                                     where t is StandardReportTabItem && (t as StandardReportTabItem).ReportID == 412
                                     select t))
                {
                    (tab as StandardReportTabItem).CreateReport();
                }
            }
        }

        /// <summary>
        /// Works the same way as ReloadODPathDisplays, but for tabs and user settings with ReportID
        /// 406.
        /// </summary>
        public void ReloadTripPerformanceReports()
        {
            foreach (var tabManager in (Application.Current.MainWindow as Windows.MainWindow).TabControlManager.AllTabManagers)
            {
                foreach (var tab in (from t in tabManager.AllTabItems
                                     where t is StandardReportTabItem && (t as StandardReportTabItem).ReportID == 406
                                     select t))
                {
                    StandardReportTabItem tabItem = tab as StandardReportTabItem;
                    IEnumerable<int> selectedMCColumns = (from MC_col in UserSettingsManager.Options_StandardReportMCs where (MC_col.ReportID == 406 && MC_col.IsSelected) select MC_col.MC_class).OrderBy(x => x);
                    List<int> sortedMCClasses = tabItem.AssignScheme.VolumeBin.SortedIncludedVolumeMCs.Select(m => m.MCClass).ToList();

                    sortedMCClasses.Insert(0, 0);
                    var IDs = selectedMCColumns.Intersect(sortedMCClasses);

                    tabItem.MultipleMCCLassesTableForReport = IDs;
                    tabItem.CreateReport();
                }
            }
        }

        /// <summary>
        /// Dispatcher.Invoke blocks the caller until the action has run on the UI thread at Normal
        /// priority. This lets background threads open reports.
        /// </summary>
        public void OpenReports(Action action)
        {
            (Application.Current.MainWindow as Windows.MainWindow).Dispatcher.Invoke
                    (
                        action,
                        System.Windows.Threading.DispatcherPriority.Normal
                    );
        }   
    }
}
