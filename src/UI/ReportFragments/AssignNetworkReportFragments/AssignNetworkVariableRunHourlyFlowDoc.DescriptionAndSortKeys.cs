/*
 * Builds the report's LOS method description rows and supplies sort keys for network graph tuples.
 * Rows depend on user-setting visibility flags, the output's analysis method and the
 * demand-sensitivity option, and each uses the first sorted network site.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Graphics;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Reports;
using AlroVex.SI.UI.UserSettings;
using System.Linq;
using System.Windows;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkReportFragments
{
    public partial class AssignNetworkVariableRunHourlyFlowDoc : BaseNetworkOutputFlowDocument
    {
        /// <summary>
        /// Adds at most two rows; the LOS row needs option 21 visible, a nonzero analysis method
        /// and demand sensitivity option 1.
        /// </summary>
        private void generateReportDescription(NetworkOutput nwOutput, Network network)
        {
            // Clean up, in case this method is called more than once
            rowgroupLOSMethodDescrip.Rows.Clear();

            // Describe the delay equation used
            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 2).Visible)
                ReportCommon.AddRowDelayEquationUsed(network.SortedNetworkSites.First(), rowgroupLOSMethodDescrip);

            // Returning here keeps any delay-equation row already added.
            if (!UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 21).Visible)
                return;

            if (nwOutput.Analysis_method == 0)
                return;

            if (Network.NetworkResultTarget_DemandSensitivity.Option != 1)
            {
                return;
            }

            // Describe LOS method
            ReportCommon.AddRowLOSMethod(network.SortedNetworkSites.First(), rowgroupLOSMethodDescrip);
        }


        private object SortByCumulativeVehicles(Output_network_graph_tuple g) => g.GetFieldByVariableIDForNetwork(SortField);
        /// <summary>
        /// Same key as the ascending selector; direction is not applied here.
        /// </summary>
        private object SortByCumulativeVehiclesDescending(Output_network_graph_tuple g) => g.GetFieldByVariableIDForNetwork(SortField);

    }
}
