/*
 * Builds the footer value cells and the method-description rows for the hourly network report. A
 * footer cell holds one styled paragraph and spans one column more than the visible variable-run
 * options. Ids 8 and 9 are left out of that count, and id 17 is also left out depending on the
 * analysis method and cycle-time option. The description method empties rowgroupLOSMethodDescrip
 * and then adds rows according to which options are visible.
 */
using System.Linq;
using System.Windows;
using System.Windows.Documents;

using AlroVex.SI.Data;
using AlroVex.SI.UI.Reports;
using AlroVex.SI.UI.UserSettings;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Classes;



namespace AlroVex.SI.UI.ReportFragments.NetworkReportFragments;



/// <summary>
/// Interaction logic for NetworkVariableRunHourlyFlowDoc.xaml for Networks
/// </summary>

public partial class NetworkVariableRunHourlyFlowDoc : Controls.BaseNetworkOutputFlowDocument
{

 
 
 private TableCell createValueCellHourlyFooter( NetworkOutput nwOutput)
    {
        // Passes an empty string, so the cell shows no text but still gets the computed span.
        return createValueCellHourlyFooter( "", nwOutput);
    }

    /// <summary>
    /// Create value cell for the footer
    /// </summary>
    /// <param name="text"></param>
    /// <param name="nwOutput"></param>
    /// <returns></returns>
    private TableCell createValueCellHourlyFooter( string text, NetworkOutput nwOutput)
    {
        // Create and populate the paragraph
        var pg2 = new Paragraph(new Run(text));
        pg2.Style = TryFindResource("styleBlockValue") as Style;
        var tableCell = new TableCell(pg2);

        if (nwOutput.Analysis_method == 0)
        {
            if ((nwOutput.Single_ccg == 1) && (Network.NetworkCCGs.FirstOrDefault().SortedNetworkSites.First().SiteOutputset.CurrentOutputSequence.Cycle_time_option == 4))
            {
                tableCell.ColumnSpan = UserSettingsManager.Options_VariableRuns.Where(i => (i.Visible == true) && (i.VariableRun_id != 8) && (i.VariableRun_id != 9)).Count() + 1;
            }
            else
            {
                tableCell.ColumnSpan = UserSettingsManager.Options_VariableRuns.Where(i => (i.Visible == true) && (i.VariableRun_id != 8) && (i.VariableRun_id != 9) && (i.VariableRun_id != 17)).Count() + 1;
            }
        }
        else
        {
            tableCell.ColumnSpan = UserSettingsManager.Options_VariableRuns.Where(i => (i.Visible == true) && (i.VariableRun_id != 8) && (i.VariableRun_id != 9)).Count() + 1;
        }

        return tableCell;
    }









    /// <summary>
    /// Generate the method description rows shown below the hourly table
    /// </summary>
    /// <param name="nwOutput"></param>
    private void generateReportDescription(NetworkOutput nwOutput)
    {
        // Clearing first stops repeated calls from stacking duplicate rows.
        rowgroupLOSMethodDescrip.Rows.Clear();

        if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 2).Visible == true)
        {
            ReportCommon.AddRowDelayEquationUsed(Network.SortedNetworkSites.First(), rowgroupLOSMethodDescrip);
        }

        if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 21).Visible == true)
        {
            // The LOS-method row needs option 21 visible, a nonzero analysis method and
            // demand-sensitivity option 1.
            if (nwOutput.Analysis_method != 0)
            {
                if (Network.NetworkResultTarget_DemandSensitivity.Option == 1)
                {
                    ReportCommon.AddRowLOSMethod(Network.SortedNetworkSites.First(), rowgroupLOSMethodDescrip);
                }
            }
        }

    }



}
