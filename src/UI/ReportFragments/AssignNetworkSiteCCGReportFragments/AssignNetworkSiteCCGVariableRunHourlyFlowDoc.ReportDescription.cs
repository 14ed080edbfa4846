/*
 * Rebuilds the report's LOS method description rows from the variable-run options, adding a
 * delay-equation row and a LOS-method row depending on which runs are visible.
 */
using AlroVex.SI.UI;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Reports;
using AlroVex.SI.UI.UserSettings;
using System.Linq;
using static AlroVex.SI.UI.Classes.UserSettingsManager;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteCCGReportFragments
{
    /// <summary>
    /// Interaction logic for AssignNetworkSiteCCGVariableRunHourlyFlowDoc.xaml
    /// </summary>
    public partial class AssignNetworkSiteCCGVariableRunHourlyFlowDoc : BaseNetworkCCGOutputFlowDocument
    {
        private void generateReportDescription()
        {
            // Clearing first keeps repeated calls from stacking duplicate rows.
            rowgroupLOSMethodDescrip.Rows.Clear();

            if (Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 2).Visible)
                ReportCommon.AddRowDelayEquationUsed(NetworkCCG, rowgroupLOSMethodDescrip);

            // When run 21 is hidden the method stops here, so only the delay-equation row, if any,
            // remains.
            if (Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 21).Visible == false) return;

            ReportCommon.AddRowLOSMethod(NetworkCCG, rowgroupLOSMethodDescrip);
        }
    }
}
