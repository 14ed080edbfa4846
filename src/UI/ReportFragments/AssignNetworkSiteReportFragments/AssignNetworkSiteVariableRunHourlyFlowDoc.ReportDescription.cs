/*
 * Builds the level-of-service method description section of this hourly flow report by filling one
 * row group from the network site, with rows chosen by which variable-run options the user
 * settings mark visible.
 */
using System.Linq;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteReportFragments
{
    /// <summary>
    /// Interaction logic for AssignNetworkSiteVariableRunHourlyFlowDoc.xaml
    /// </summary>
    public partial class AssignNetworkSiteVariableRunHourlyFlowDoc : UI.Controls.BaseNetworkSiteOutputFlowDocument
    {
        /// <summary>
        /// Both, either or neither row may be added; when both options are visible, the delay
        /// equation row comes before the level-of-service method row.
        /// </summary>
        private void generateReportDescription()
        {
            // Clear rows in the collection before adding to them
            rowgroupLOSMethodDescrip.Rows.Clear();

            // Only if Exponential
            if (UI.Classes.UserSettingsManager.Options_VariableRuns
                .FirstOrDefault(i => i.VariableRun_id == (int)CommonConstants.VariableRun_ids.Exponential).Visible)
                Reports.ReportCommon
                    .AddRowDelayEquationUsed(NetworkSite, rowgroupLOSMethodDescrip);

            // Only if Deterministic
            if (UI.Classes.UserSettingsManager.Options_VariableRuns
                .FirstOrDefault(i => i.VariableRun_id == (int)CommonConstants.VariableRun_ids.Deterministic).Visible)
                Reports.ReportCommon
                    .AddRowLOSMethod(NetworkSite, rowgroupLOSMethodDescrip);
        }
    }
}
