using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.TabItems;
using AlroVex.SI.UI.UserSettings;
using AlroVex.SI.UI.Windows;
using System.Linq;
using System.Windows;
using static AlroVex.SI.Data.Data_ControlInputs;

namespace AlroVex.SI.UI.Classes
{
    /// <summary>
    /// Each method rebuilds the matching report tabs in place across every tab manager of the main
    /// window.
    /// </summary>
    public partial class TabItemsManager
    {

        /// <summary>
        /// Reloads all tab items
        /// </summary>
        public void ReloadAllTabs()
        {

            // This assumes the main window is a MainWindow. If it is not, the cast yields null and
            // the loop throws.
            foreach (TabManager tabManager in (Application.Current.MainWindow as MainWindow).TabControlManager.AllTabManagers)
            {

                foreach (var item in tabManager.AllTabItems.Where(t => t is StandardReportTabItem))
                {

                    (item as StandardReportTabItem).CreateReport();

                }

            }

        }

        /// <summary>
        /// Reloads all the Desire lines report displayed (or not) as per the changed options
        /// </summary>
        public void ReloadDesireLinesDisplays()
        {

            foreach (TabManager tabManager in (Application.Current.MainWindow as MainWindow).TabControlManager.AllTabManagers)
            {

                // The type check comes first, so the cast to read ReportID never runs on other tab
                // kinds.
                foreach (var item in tabManager.AllTabItems.Where(t => t is StandardReportTabItem
                    && (t as StandardReportTabItem).ReportID == (int)Query.DesireLines))
                {

                    (item as StandardReportTabItem).CreateReport();

                }

            }

        }

        /// <summary>
        /// Reloads all the reports that require GA-trip information
        /// </summary>
        public void ReloadGATripDisplays()
        {

            foreach (TabManager tabManager in (Application.Current.MainWindow as MainWindow).TabControlManager.AllTabManagers)
            {

                foreach (var item in tabManager.AllTabItems.Where(t => t is StandardReportTabItem
                    && (t as StandardReportTabItem).ReportID == (int)Query.Network_OD))
                {

                    (item as StandardReportTabItem).CreateReport();

                }

            }

        }

        /// <summary>
        /// Reloads all the Trip Matrix reports with multiple vehicle classes (MCC) based on the currently selected classes in the
        /// Settings Window (Reports Tab)
        /// </summary>
        public void ReloadTripMatrixReports()
        {

            foreach (TabManager tabManager in (Application.Current.MainWindow as MainWindow).TabControlManager.AllTabManagers)
            {

                foreach (var item in tabManager.AllTabItems.Where(t => t is StandardReportTabItem 
                    && (t as StandardReportTabItem).ReportID == (int)Query.BinMCCMatrixTable))
                {

                    var stabItem = item as StandardReportTabItem;

                    // Recalculate the classes only if the reports were already calculated with multiple classes
                    if (stabItem.MultipleMCCLassesTableForReport != null && stabItem.MultipleMCCLassesTableForReport.Any())
                    { 
                    
                        var allClasses = UserSettingsManager.Options_StandardReportMCs
                            .Where(mc => mc.ReportID == (int)Query.BinMCCMatrixTable && mc.IsSelected)
                            .Select(mc => mc.MC_class).ToList();
                        
                        // Only the classes that are still selected in the settings and also
                        // included in this network's class list are kept, in the order of the
                        // selected classes. If none of them remain, the list becomes empty, and
                        // later reloads skip this recalculation until the list holds classes
                        // again.
                        stabItem.MultipleMCCLassesTableForReport = allClasses.Intersect(stabItem.AssignScheme.Network.IncludedMCClassesIntersectBinPlusAllMC).ToList();

                    }

                    // The report is rebuilt whether or not its classes changed, so every
                    // trip-matrix tab picks up the current settings.
                    stabItem.CreateReport();

                }

            }

        }

    }

}
