/*
 * Rebuilds open standard report tabs across every tab manager of the main window, choosing tabs by
 * report ID. Each method walks all tab managers, keeps only StandardReportTabItem instances whose
 * ReportID matches a fixed value, and calls CreateReport on each. The volume method first
 * recomputes a tab's multiple-class list, so the rebuild uses the new list. All methods need
 * Application.Current.MainWindow to be a MainWindow.
 */
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.TabItems;
using AlroVex.SI.UI.UserSettings;
using AlroVex.SI.UI.Windows;
using System.Collections.Generic;
using System.Linq;
using Application = System.Windows.Application;

namespace AlroVex.SI.UI.Classes
{
    /// <summary>
    /// class managing <see cref="System.Windows.Controls.TabItem"/>s over all <see cref="TabManager"/>s
    /// </summary>
    public partial class TabItemsManager
    {
        #region Public methods

        /// <summary>
        /// Reloads Volume ODs reports in all <see cref="TabManager"/>s, keeping multiple classes in place.
        /// </summary>
        public void ReloadODVolumesReports()
        {
            // The cast throws an InvalidCastException if the main window is not a MainWindow.
            foreach (var tabManager in ((MainWindow)Application.Current.MainWindow).TabControlManager.AllTabManagers)
            {
                // Items that are not StandardReportTabItem yield false here, so the typed foreach
                // below never meets another item type.
                var tabs = tabManager.AllTabItems.Where(t => { return t is StandardReportTabItem ? ((StandardReportTabItem)t).ReportID == 601 : false; });
                
                foreach (StandardReportTabItem ct in tabs)
                {
                    // Only tabs that already show several classes get their list recomputed. A
                    // null or empty list is left alone, so that tab keeps its single-class form.
                    if (ct.MultipleMCCLassesTableForReport != null && ct.MultipleMCCLassesTableForReport.Any())
                    {
                        List<int> mcs = UserSettingsManager.Options_StandardReportMCs.Where(mc => mc.ReportID == 601 ? mc.IsSelected : false).Select(mc => mc.MC_class).ToList();
                        // Example: selected classes {0,2,5} and included volume classes {2,3} plus
                        // {0} give the intersection {0,2}, sorted to [0,2]. Class 0 survives
                        // whenever it is selected, even if no included volume class is 0.
                        // Intersect also drops duplicates.
                        ct.MultipleMCCLassesTableForReport = mcs.Intersect(ct.AssignVolumeBin.IncludedVolumeMCs.Select(mc => mc.MCClass).Union(new int[] { 0 })).OrderBy(m => m).ToList();
                    }
                    // This runs for every matched tab, and after the list update, so a rebuilt
                    // multi-class report reflects the current selection.
                    ct.CreateReport();
                }
            }
        }

        
        /// <summary>
        /// Reloads Assign Approach Displays
        /// </summary>
        public void ReloadAssignApproachDisplays()
        {
            // This is the only value that differs between this method and the two reload methods
            // after it.
            int reportID = 407;
            foreach (var tabManager in ((MainWindow)Application.Current.MainWindow).TabControlManager.AllTabManagers)
            {
                var tabs = tabManager.AllTabItems.Where(t => { return t is StandardReportTabItem ? ((StandardReportTabItem)t).ReportID == reportID : false; });

                foreach (StandardReportTabItem ct in tabs)
                {
                    // The tab is rebuilt without changing any of its settings.
                    ct.CreateReport();
                }
            }
        }

        /// <summary>
        /// Reloads Assign Lane Displays
        /// </summary>
        public void ReloadAssignLaneDisplays()
        {
            int reportID = 408;
            foreach (var tabManager in ((MainWindow)Application.Current.MainWindow).TabControlManager.AllTabManagers)
            {
                var tabs = tabManager.AllTabItems.Where(t => { return t is StandardReportTabItem ? ((StandardReportTabItem)t).ReportID == reportID : false; });

                foreach (StandardReportTabItem ct in tabs)
                {
                    ct.CreateReport();
                }
            }
        }

        /// <summary>
        /// Reloads Assign Movement Displays
        /// </summary>
        public void ReloadAssignMovementDisplays()
        {
            int reportID = 409;
            foreach (var tabManager in ((MainWindow)Application.Current.MainWindow).TabControlManager.AllTabManagers)
            {
                var tabs = tabManager.AllTabItems.Where(t => { return t is StandardReportTabItem ? ((StandardReportTabItem)t).ReportID == reportID : false; });

                foreach (StandardReportTabItem ct in tabs)
                {
                    ct.CreateReport();
                }
            }
        }

        /// <summary>
        /// Reloads Fixed Path Displays
        /// </summary>
        public void ReloadFixedPathDisplays()
        {
            int reportID = 410;
            foreach (var tabManager in ((MainWindow)Application.Current.MainWindow).TabControlManager.AllTabManagers)
            {
                var tabs = tabManager.AllTabItems.Where(t => { return t is StandardReportTabItem ? ((StandardReportTabItem)t).ReportID == reportID : false; });

                foreach (StandardReportTabItem ct in tabs)
                {
                    ct.CreateReport();
                }
            }
        }

        #endregion
    }
}
