/*
 * Sorts the selected project-summary entries into demand and network result lists for the project
 * summary tab, and builds per-network result rows with category-dependent display flags.
 * FillNetworkSummaryData reads the parent window's selected summary, keeps the visible entries and
 * turns each network-group entry into a Network_VariableRun through ValuesForEachNetwork.
 * DefaultNetworkVariableRun copies a network's identity, category and mean control delay into a
 * new row, sets its display flags through the four helper methods and zeroes its totals.
 */
using System.Collections.Generic;
using System.Windows;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.TabItems
{
    /// <summary>
    /// Interaction logic for ProjectSummaryTabItem.xaml
    /// </summary>
    public partial class ProjectSummaryTabItem : ProjectBasedTabItem
    {
        private void FillNetworkSummaryData()
        {
            List<Network_VariableRun> networkProjectSummaryFiltered = new List<Network_VariableRun>();
            List<Options_VariableRun> demandProjectSummaryFiltered = new List<Options_VariableRun>();
            List<Options_VariableRun> selectedProjectSummaryFiltered = new List<Options_VariableRun>();


            // The explicit cast throws if Parent is not an SI, so this method only works once the
            // tab is hosted by that window.
            foreach (Options_VariableRun ovri in ((SI)Parent).projectSummary.SelectedProjectSummary)
            {
                // Entries whose ids are in this first set go to the demand list unchanged. Entries
                // whose ids are in the second set become network rows. Entries with any other id
                // are dropped.
                if (ovri.VariableRun_id == 8 || ovri.VariableRun_id == 9 || ovri.VariableRun_id == 17 || ovri.VariableRun_id == 3 || ovri.VariableRun_id == 18)
                {
                    // Entries not marked visible are skipped even when their id matches, so hidden
                    // variables never reach either output list.
                    if (ovri.Visible == true)
                    {
                        demandProjectSummaryFiltered.Add(ovri);
                    }
                }
                else if (ovri.VariableRun_id == 10 || ovri.VariableRun_id == 19 || ovri.VariableRun_id == 22 || ovri.VariableRun_id == 23 || ovri.VariableRun_id == 15 || ovri.VariableRun_id == 14 || ovri.VariableRun_id == 24 || ovri.VariableRun_id == 25 || ovri.VariableRun_id == 16 || ovri.VariableRun_id == 11 || ovri.VariableRun_id == 12 || ovri.VariableRun_id == 13)
                {
                    if (ovri.Visible == true)
                    {
                        // Each matching entry adds exactly one Network_VariableRun, built from the
                        // project's network and hours per year.
                        networkProjectSummaryFiltered.Add(Network_VariableRun.ValuesForEachNetwork(Project.Network, project.HoursPerYear, - 1, ovri));
                    }
                }
            }

            // The three output properties are replaced with new lists on every call rather than
            // appended to, so calling this method again rebuilds the summary from scratch.
            NetworkProjectSummaryOutput = networkProjectSummaryFiltered;
            DemandProjectSummaryOutput = demandProjectSummaryFiltered;
            SelectedProjectSummaryOutput = selectedProjectSummaryFiltered;
        }

        /// <summary>
        /// Intersection-only fields are filled only when the category contains "INTERSECTION". For
        /// any other category they keep the values a new Network_VariableRun holds.
        /// </summary>
        public Network_VariableRun DefaultNetworkVariableRun(SI.Data.Network network)
        {
            Network_VariableRun networkVariableRun = new Network_VariableRun();
            // Network
            networkVariableRun.Network_id = network.Network_id;
            networkVariableRun.Network_name = network.Network_name;
            networkVariableRun.Network_category = network.Network_category;
            // The display category is upper-cased here, while Network_category is stored as given
            // and upper-cased again in each category check.
            networkVariableRun.Network_category_for_display = network.Category_ForDisplay.ToUpper();
            // Description
            networkVariableRun.Network_description = network.Network_description;

            ////Simple Delay
            networkVariableRun.SimpleDelayMeanAllVehiclesAllLanes = network.NetworkOutput.OutputNetworkVehicle.DelayControlMeanAllVehiclesAllLanes;

            // Geometric Delay
            if (networkVariableRun.Network_category.ToUpper().Contains("INTERSECTION"))
            {
                // The excluded and not-excluded flags are always set as opposites of one source
                // value, so exactly one of them is true.
                networkVariableRun.IsDelayGeometricExcluded = (bool)network.Is_geometric_delay_excluded;
                networkVariableRun.IsDelayGeometricNotExcluded = !(bool)network.Is_geometric_delay_excluded;
                networkVariableRun.IsHcmDelayFormulaApplied = network.Is_hcm_delay_formula_applied;
            }

            // Display Data
            networkVariableRun.Prioritised = Prioritized(network.IsPrioritised, network.IsAnyPrioritised, networkVariableRun.Network_category);
            networkVariableRun.DisplayStoppedLength = DisplayStoppedLength(network.DisplayStoppedLength, networkVariableRun.Network_category);
            networkVariableRun.DisplayTravelRate = DisplayTravelRate(network.DisplayTravelRate, networkVariableRun.Network_category);
            networkVariableRun.DisplayQueStorageRatio = DisplayQueStorageRatio(network.DisplayQueStorageRatio, networkVariableRun.Network_category);

            // Create Empty Output Datasets
            networkVariableRun.DemandFlowTotalAllVehiclesAllLanes = new float();
            networkVariableRun.ArrivalFlowTotalAllVehiclesAllLanes = new float();
            networkVariableRun.DelayControlTotalAllVehiclesAllLanes = new float();
            networkVariableRun.StopsTotalAllVehiclesAllLanes =  new float();
            networkVariableRun.TravelDistanceTotalAllVehiclesAllLanes = new float();
            networkVariableRun.TravelTimeTotalAllVehiclesAllLanes = new float();
            networkVariableRun.OperatingCostTotalAllVehiclesAllLanes = new float();
            networkVariableRun.FuelConsumptionTotalAllVehiclesAllLanes = new float();
            networkVariableRun.CarbonDioxideTotalAllVehiclesAllLanes = new float();
            networkVariableRun.CarbonMonoxideTotalAllVehiclesAllLanes = new float();
            networkVariableRun.HydrocarbonsTotalAllVehiclesAllLanes = new float();
            networkVariableRun.NoxTotalAllVehiclesAllLanes = new float();

            // The twelve totals above are all new float(), which is 0f, so a fresh row reports
            // zero for every total.
            return networkVariableRun;
        }

        /// <summary>
        /// The test is case-insensitive and matches any category containing the word. For example,
        /// "Signalised Intersection" returns the network's own flag, while a roundabout returns the
        /// any-prioritised flag.
        /// </summary>
        private bool Prioritized(bool isPrioritized, bool isAnyPrioritized, string networkCategory)
        {
            if (networkCategory.ToUpper().Contains("INTERSECTION"))
            {
                return isPrioritized;
            }
            else
            {
                return isAnyPrioritized;
            }
        }

        private bool DisplayStoppedLength(bool displayStoppedLenght, string networkCategory)
        {
            if (networkCategory.ToUpper().Contains("INTERSECTION"))
            {
                return displayStoppedLenght;
            }
            else
            {
                return false;
            }
        }

        private bool DisplayQueStorageRatio(bool displayQueStorageRatio, string networkCategory)
        {
            // Unlike the other helpers, this check needs the whole upper-cased category to equal
            // "ROUNDABOUT". A category such as "Roundabout Intersection" therefore returns false
            // here.
            if (networkCategory.ToUpper() == "ROUNDABOUT")
            {
                return displayQueStorageRatio;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Only intersection categories can show the travel rate. Every other category returns
        /// false whatever the network's own setting is.
        /// </summary>
        private bool DisplayTravelRate(bool displayTravelRate, string networkCategory)
        {
            if (networkCategory.ToUpper().Contains("INTERSECTION"))
            {
                return displayTravelRate;
            }
            else
            {
                return false;
            }
        }
    }
}
