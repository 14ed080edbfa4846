/*
 * Opens standard report tabs for assignment trip data when the ribbon's trip entries are
 * double-clicked. Most handlers intersect the caller's movement classes with a network's included
 * classes, then call TabItemsManager.ShowOrCreate with a report ID, the network's AssignScheme and
 * the project. The trip-matrix handler opens one tab per network, with the layout chosen from the
 * user's trip matrix options. The GA and site handlers make up to two calls per class, controlled
 * by the Options_GATripsDisplay flags. The blocked handler makes one call per class with no option
 * check. Most handlers loop over the networks selected in NetworkProjectPane, while the two scheme
 * handlers take a single AssignScheme directly.
 */
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.TabItems;

namespace AlroVex.SI.UI.Ribbon
{
    public partial class AssignSetupRibbonTab : BaseSIRibbonTab
    {
        // >> ASSIGN GRAPHS
        private void AssignTrip_MouseDoubleClick(int standardReportOption, List<int> selectedMovementClasses)
        {
            // Each network selected in the pane gets its own tab, built from that network's
            // AssignScheme; with no selection, nothing opens.
            foreach (Network currentNetwork in MainWindow.NetworkProjectPane.SelectedAssignNetworks)
            {
                // Intersect keeps the order of selectedMovementClasses and drops duplicates, so
                // selected [1, 2, 2, 5] against included [2, 5, 7] gives [2, 5]; an empty result
                // is still passed on below.
                List<int> intersectedClasses = selectedMovementClasses.Intersect(currentNetwork.IncludedMCClassesIntersectBinPlusAllMC).ToList();
                // The three matrix options are tested in order, and only the first true one makes
                // the call, passing every intersected class at once with the matching
                // enumSITripMatrixDialogTypes value; if none is set, this network opens no tab.
                if (UserSettingsManager.UserSetting.Options_TripMatrix.IsSelected_SquareMatrix)
                    TabItemsManager.ShowOrCreate<StandardReportTabItem>(
                        standardReportOption, 413,
                        currentNetwork.AssignScheme,
                        Project,
                        intersectedClasses,
                        enumSITripMatrixDialogTypes.SquareMatrix,
                        0);
                else if (UserSettingsManager.UserSetting.Options_TripMatrix.IsSelected_ColumnMatrixOD)
                    TabItemsManager.ShowOrCreate<StandardReportTabItem>(
                        standardReportOption, 413,
                        currentNetwork.AssignScheme,
                        Project,
                        intersectedClasses,
                        enumSITripMatrixDialogTypes.ColumnMatrixOD,
                        0);
                else if (UserSettingsManager.UserSetting.Options_TripMatrix.IsSelected_ColumnMatrixDO)
                    TabItemsManager.ShowOrCreate<StandardReportTabItem>(
                        standardReportOption, 413,
                        currentNetwork.AssignScheme,
                        Project,
                        intersectedClasses,
                        enumSITripMatrixDialogTypes.ColumnMatrixDO, 0);
            }
        }

        /// <summary>
        /// The body makes the same ShowOrCreate calls, with ID 404 and plots 40401 and 40402, as
        /// AssignGATrip_MouseDoubleClick, so both handlers behave alike for the same inputs.
        /// </summary>
        private void AssignSiteTrip_MouseDoubleClick(int standardReportOption, IEnumerable<int> selectedMovementClasses)
        {
            foreach (Network currentNetwork in MainWindow.NetworkProjectPane.SelectedAssignNetworks)
            {
                // Classes are filtered against IncludedMCClassesIntersectBinPlusAllMC, the same
                // property the trip-matrix handler uses.
                List<int> intersectedClasses = selectedMovementClasses.Intersect(currentNetwork.IncludedMCClassesIntersectBinPlusAllMC).ToList();

                foreach (int currentClass in intersectedClasses)
                {
                    // The two flags are checked independently, so each class gets zero, one or two
                    // calls; with both flags set, 2 networks of 3 classes each make 12 calls.
                    if (UserSettingsManager.Options_GATripsDisplay.Include_Assign_Volumes)
                        TabItemsManager.ShowOrCreate<StandardReportTabItem>(
                                                    option: standardReportOption,
                                                    ID: 404,
                                                    assignScheme: currentNetwork.AssignScheme,
                                                    project: Project,
                                                    plot: 40401,
                                                    id2: currentClass);
                    // The only difference from the call above is plot 40402 instead of 40401.
                    if (UserSettingsManager.Options_GATripsDisplay.Include_Fixed_Volumes)
                        TabItemsManager.ShowOrCreate<StandardReportTabItem>(
                                                    option: standardReportOption,
                                                    ID: 404,
                                                    assignScheme: currentNetwork.AssignScheme,
                                                    project: Project,
                                                    plot: 40402,
                                                    id2: currentClass);
                }
            }
        }

        private void AssignGATrip_MouseDoubleClick(int standardReportOption, IEnumerable<int> selectedMovementClasses)
        {
            foreach (AlroVex.SI.Data.Network currentNetwork in MainWindow.NetworkProjectPane.SelectedAssignNetworks)
            {
                // When a network includes none of the selected classes, the inner loop does not
                // run and that network opens nothing.
                List<int> intersectedClasses = selectedMovementClasses.Intersect(currentNetwork.IncludedMCClassesIntersectBinPlusAllMC).ToList();

                foreach (int currentClass in intersectedClasses)
                {
                    if (UserSettingsManager.Options_GATripsDisplay.Include_Assign_Volumes)
                        TabItemsManager.ShowOrCreate<StandardReportTabItem>(
                            option: standardReportOption,
                            ID: 404,
                            assignScheme: currentNetwork.AssignScheme,
                            project: Project,
                            plot: 40401,
                            id2: currentClass);
                    if (UserSettingsManager.Options_GATripsDisplay.Include_Fixed_Volumes)
                        TabItemsManager.ShowOrCreate<StandardReportTabItem>(
                            option: standardReportOption,
                            ID: 404,
                            assignScheme: currentNetwork.AssignScheme,
                            project: Project,
                            plot: 40402,
                            id2: currentClass);
                }
            }
        }

        /// <summary>
        /// Uses the scheme passed in, and its Network for the class filter, instead of the pane's
        /// selected networks, so exactly one scheme is reported on.
        /// </summary>
        private void AssignSchemeGATrip_MouseDoubleClick(int standardReportOption, AlroVex.SI.Data.AssignScheme assignScheme, IEnumerable<int> selectedMovementClasses)
        {
            List<int> intersectedClasses = selectedMovementClasses.Intersect(assignScheme.Network.IncludedMCClassesIntersectBinPlusAllMC).ToList();

            // Loops over intersectedClasses, so a tab opens only for selected classes that the
            // scheme's network includes.
            foreach (int currentClass in intersectedClasses)
            {
                // As in the network-based handlers, each flag adds its own call per class, with
                // the given assignScheme passed straight through.
                if (UserSettingsManager.Options_GATripsDisplay.Include_Assign_Volumes)
                    TabItemsManager.ShowOrCreate<StandardReportTabItem>(
                        option: standardReportOption,
                        ID: 404,
                        assignScheme: assignScheme,
                        project: Project,
                        plot: 40401,
                        id2: currentClass);
                if (UserSettingsManager.Options_GATripsDisplay.Include_Fixed_Volumes)
                    TabItemsManager.ShowOrCreate<StandardReportTabItem>(
                        option: standardReportOption,
                        ID: 404,
                        assignScheme: assignScheme,
                        project: Project,
                        plot: 40402,
                        id2: currentClass);
            }
        }

        /// <summary>
        /// No class list is taken or filtered; every call passes id2 -3, so at most two calls are
        /// made whatever classes are selected.
        /// </summary>
        private void AssignGATrip1_MouseDoubleClick(int standardReportOption, AlroVex.SI.Data.AssignScheme assignScheme)
        {
            if (UserSettingsManager.Options_GATripsDisplay.Include_Assign_Volumes)
                TabItemsManager.ShowOrCreate<StandardReportTabItem>(
                    option: standardReportOption,
                    ID: 404,
                    assignScheme: assignScheme,
                    project: Project,
                    plot: 40401, id2: -3);
            if (UserSettingsManager.Options_GATripsDisplay.Include_Fixed_Volumes)
                TabItemsManager.ShowOrCreate<StandardReportTabItem>(
                    option: standardReportOption,
                    ID: 404,
                    assignScheme: assignScheme,
                    project: Project,
                    plot: 40402, id2: -3);
        }

        /// <summary>
        /// Unlike the GA handlers, this one reads no display option, so every intersected class
        /// makes a call.
        /// </summary>
        private void AssignBlockedTrip_MouseDoubleClick(int standardReportOption, IEnumerable<int> selectedMovementClasses)
        {
            foreach (Network currentNetwork in MainWindow.NetworkProjectPane.SelectedAssignNetworks)
            {
                // Filters against IncludedMCClassesIntersectBin rather than the PlusAllMC property
                // the other handlers use, so the two lists can give different class sets.
                List<int> intersectedClasses = selectedMovementClasses.Intersect(currentNetwork.IncludedMCClassesIntersectBin).ToList();

                foreach (int currentClass in intersectedClasses)
                {
                    // One call per class with ID 410 and plot 0.
                    TabItemsManager.ShowOrCreate<StandardReportTabItem>(
                        option: standardReportOption,
                        ID: 410,
                        assignScheme: currentNetwork.AssignScheme,
                        project: Project,
                        plot: 0,
                        id2: currentClass);
                }
            }
        }
    }
}
