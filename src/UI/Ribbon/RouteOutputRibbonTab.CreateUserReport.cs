/*
 * Opens user report tabs for every selected template and the selected routes. When more than one
 * route is selected and the template's creation option is UserSelected, one shared tab gets all
 * selected routes; otherwise each route gets a tab of its own. Each tab gets its routes first,
 * then has its header updated and its report created. A helper builds a predicate that matches
 * routes by summary option.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Controls.Ribbon;

using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Data;
using AlroVex.SI.UI.TabItems;
using AlroVex.SI.Data;


namespace AlroVex.SI.UI.Ribbon
{
    /// <summary>
    /// Interaction logic for RouteOutputRibbonTab.xaml
    /// </summary>
    public partial class RouteOutputRibbonTab : BaseSIRibbonTab
    {
        private void CreateUserReport(AlroVex.SI.UI.Controls.TabGroup activeTabGroup)
        {
            //Create new User Report Tab using SIProject. 

            foreach (UserReportTemplate t in selectedTemplates)
            {
                // For example, three selected routes with a UserSelected template give one tab
                // holding all three, while the same routes with any other option give three tabs.
                // With a single route the else branch always runs, and with no routes it runs but
                // opens no tab.
                if ((SelectedRoutes.Count() > 1) && (t.UserReportCreationOption == UserReportCreationOption.UserSelected))
                {
                    UserReportTabItem reportTab = _AlroVexSummaryPowerUser.TabItemsManager.ShowOrCreate<UserReportTabItem>(t,
                                                                                                    3,
                                                                                                    _AlroVexSummaryPowerUser.Project,
                                                                                                   -3,
                                                                                                    true,
                                                                                                    activeTabGroup);
                    reportTab.Routes = SelectedRoutes;
                    reportTab.UpdateHeader();
                    reportTab.CreateReport();
                }
                else
                    foreach (Route r in SelectedRoutes)
                    {
                        UserReportTabItem routeTab = _AlroVexSummaryPowerUser.TabItemsManager.ShowOrCreate<UserReportTabItem>(t,
                                                                                                        3,
                                                                                                        r,
                                                                                                        _AlroVexSummaryPowerUser.Project,
                                                                                                       -3,
                                                                                                        activeTabGroup);
                        // A one-element array limits this tab to the single route in hand.
                        routeTab.Routes = new Route[] { r };
                        routeTab.UpdateHeader();
                        routeTab.CreateReport();
                    }
            }
        }

        /// <summary>
        /// Returns a lambda for LINQ filtering; Where(HasRouteSummaryOption(2)) keeps only routes
        /// whose RouteSummaryOption equals 2.
        /// </summary>
        private static Func<Route, bool> HasRouteSummaryOption(int routeSummaryOption)
        {
            return r => r.RouteSummaryOption == routeSummaryOption;
        }
    }
}
