/*
 * Opens report tabs for networks and CCGs through TabItemsManager.ShowOrCreate, each call keyed by
 * a data source, a report number, a target object and the current Project, and placed in the given
 * tab group. For each network, displays with ids 39, 40, 41 and 50 get one tab each with movement
 * class 0. Every other display gets one tab per movement class that is both selected and included
 * in that network. CCG tabs are tied to the first sorted site of each CCG.
 */
namespace AlroVex.SI.UI.Ribbon
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using DataSource = AlroVex.SI.UI.Controls.DataSourceIcons.DataSource;
    using HAP2015 = AlroVex.SI.Data.HAP2015;
    using Network = AlroVex.SI.Data.Network;
    using NetworkCCG = AlroVex.SI.Data.NetworkCCG;
    using NetworkSite = AlroVex.SI.Data.NetworkSite;
    using Options = AlroVex.SI.UI.UserSettings.Options;
    using MIMEVIA = AlroVex.SI.Data;
    using Site = AlroVex.SI.Data.Site;
    using System.Windows.Markup;
    using Controls = AlroVex.SI.UI.Controls;
    using Options_MovementDisplay = AlroVex.SI.UI.UserSettings.Options_MovementDisplay;
    using AlroVex.SI.UI.UserSettings;
    using AlroVex.SI.UI.TabItems;

    public partial class NetworkSetupRibbonTab : Controls.BaseSIRibbonTab, IComponentConnector
    {
        private void AddCCGTabs(Controls.TabGroup activeTabGroup, IEnumerable<Network> selectedNetworks, IEnumerable<int> selectedMovementClasses)
        {
            // The displays come from the shared user options, and the two Where filters split
            // them, so each display falls into exactly one of the two loops below.
            IEnumerable<Options_MovementDisplay> displays = Options.Instance.Options_MovementDisplays.Movement_Reports;
            foreach (var network in selectedNetworks)
            {
                // Intersect keeps the selected order and drops duplicates; when it is empty, only
                // the class-independent tabs are opened for this network.
                IEnumerable<int> intersect = selectedMovementClasses.Intersect(network.IncludedMCClasses);
                foreach (var d in displays.Where(d => d.MovementDisplay_id == 39 || d.MovementDisplay_id == 40 || d.MovementDisplay_id == 41 || d.MovementDisplay_id == 50))
                {
                    // The report number is 21600 plus the display id, so display 40 gives 21640;
                    // movement class 0 yields one tab per network for these displays.
                    TabItemsManager.ShowOrCreate<StandardReportTabItem>(
                        DataSource.UserDoesntCareAboutDataSourceForSingleSmartMenu,
                        216,
                        network,
                        Project,
                        reportID_Main: 21600 + d.MovementDisplay_id,
                        movementClassID: 0,
                        tabGroup: activeTabGroup);
                }

                foreach (int mcClass in intersect)
                {
                    foreach (var d in displays.Where(d => d.MovementDisplay_id != 39 && d.MovementDisplay_id != 40 && d.MovementDisplay_id != 41 && d.MovementDisplay_id != 50))
                    {
                        TabItemsManager.ShowOrCreate<StandardReportTabItem>(
                            DataSource.UserDoesntCareAboutDataSourceForSingleSmartMenu,
                            216,
                            network,
                            Project,
                            reportID_Main: 21600 + d.MovementDisplay_id,
                            movementClassID: mcClass,
                            tabGroup: activeTabGroup);
                    }
                }
            }
        }

        private void AddCCGGraphs(List<NetworkCCG> ccgList, Controls.TabGroup activeTabGroup, IEnumerable<int> selectedMovementClasses)
        {
            foreach (var ccg in ccgList)
            {
                // A CCG whose class list shares nothing with the selection opens no tab.
                IEnumerable<int> intersect = selectedMovementClasses.Intersect(ccg.IncludedMCClassesWithAllMC);
                foreach (int mcClass in intersect)
                {
                    // First() throws InvalidOperationException when the CCG has no sorted sites.
                    TabItemsManager.ShowOrCreate<StandardReportTabItem>(
                        DataSource.CCG,
                        123,
                        ccg.SortedNetworkSites.First(),
                        Project,
                        reportID_Main: 0,
                        movementClassID: mcClass,
                        tabGroup: activeTabGroup);
                }
            }
        }

        private void AddCCGGraph(NetworkCCG paramCCG, Controls.TabGroup activeTabGroup)
        {
            // Opens a single tab for movement class 0 whatever classes are selected, and needs at
            // least one sorted site just as AddCCGGraphs does.
            TabItemsManager.ShowOrCreate<StandardReportTabItem>(
                DataSource.CCG,
                123,
                paramCCG.SortedNetworkSites.First(),
                Project,
                reportID_Main: 0,
                movementClassID: 0,
                tabGroup: activeTabGroup);
        }
    }
}
