/*
 * Rebuilds the report's method-description row group, adding a delay-equation row and a LOS-method
 * row only when the matching variable-run options are set visible in user settings.
 */
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Reports;
using System.Linq;

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteCCGReportFragments
{
    public partial class NetworkSiteCCGVariableRunHourlyFlowDoc
    {
        private void generateReportDescription()
        {
            // Clearing first keeps repeated calls from stacking duplicate rows.
            rowgroupLOSMethodDescrip.Rows.Clear();

            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 2).Visible)
                ReportCommon.AddRowDelayEquationUsed(NetworkCCG, rowgroupLOSMethodDescrip);

            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 21).Visible)
                ReportCommon.AddRowLOSMethod(NetworkCCG, rowgroupLOSMethodDescrip);
        }
    }
}
