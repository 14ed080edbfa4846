/*
 * Builds footer cells for the hourly variable-run table and rebuilds the rows that describe the
 * level-of-service method. A footer cell spans one column more than the visible variable-run
 * options, so it can cover the whole row.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Reports;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.ReportFragments.SiteReportFragments
{
    public partial class SiteVariableRunHourlyFlowDoc : BaseSiteOutputFlowDocument
    {
        private TableCell createValueCellHourlyFooter()
        {
            // An empty string gives a blank footer cell with the same style and span as a filled
            // one.
            return createValueCellHourlyFooter("");
        }

        private TableCell createValueCellHourlyFooter(string text)
        {
            var textBlock = new Paragraph(new Run(text));
            textBlock.Style = TryFindResource("styleBlockValue") as Style;

            var tableCell = new TableCell(textBlock);

            // If the output set has no current output sequence, sequence is null and signal sites
            // fall through to counting every visible option.
            Sequence sequence = Site.Outputset_Mostrecent.CurrentOutputSequence?.Sequence;

            if (Site.IsSignals || Site.IsRoundaboutMetered)
            {
                // With 5 visible options including id 17, the span is 5 + 1 = 6 on the else branch
                // and 4 + 1 = 5 when this condition holds.
                if (Site.Outputset_Mostrecent.Analysis_method == (int)enumSINARAnalysisMethod.DegreeOfSaturation && sequence != null && sequence.Cycle_time_option == 1)
                    tableCell.ColumnSpan = UserSettingsManager.Options_VariableRuns.Where(i => i.Visible && i.VariableRun_id != 17).Count() + 1;
                else
                    tableCell.ColumnSpan = UserSettingsManager.Options_VariableRuns.Where(i => i.Visible).Count() + 1;
            }
            else
                tableCell.ColumnSpan = UserSettingsManager.Options_VariableRuns.Where(i => i.Visible && i.VariableRun_id != 17).Count() + 1;

            return tableCell;
        }

        private void generateReportDescription(Output_site_vehicle outputVeh)
        {
            // Clearing first stops repeated calls from adding duplicate description rows.
            rowgroupLOSMethodDescrip.Rows.Clear();

            // The delay-equation row is added before the LOS-method row, and each is added only
            // when its option is visible.
            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 2).Visible)
                ReportCommon.AddRowDelayEquationUsed(Site, rowgroupLOSMethodDescrip);

            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 21).Visible)
                ReportCommon.AddRowLOSMethod(Site, rowgroupLOSMethodDescrip);
        }
    }
}
