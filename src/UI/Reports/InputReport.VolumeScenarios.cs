/*
 * Fills the report's volume scenarios table from the site's scenarios. Existing rows are cleared,
 * one five-cell row is added per scenario in `Site.Scenarios` order, and left/right padding is
 * applied once all rows are in place.
 */
using System.IO;
using System.Windows;
using System.Windows.Documents;
using Serilog;
using AlroVex.SI.Data;
using AlroVex.SI.Graphics;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using Stream = System.IO.Stream;
using Paragraph = System.Windows.Documents.Paragraph;
using Image = System.Windows.Controls.Image;
using enumSIDocumentReportType = AlroVex.SI.Resources.enumSIDocumentReportType;
using Table = System.Windows.Documents.Table;
using AlroVex.GUIResources;

namespace AlroVex.SI.UI.Reports
{
    public partial class InputReport : BaseSiteFlowDocument
    {
        /// <summary>
        /// Rebuilds the row group from scratch, so calling it again replaces the rows instead of
        /// appending duplicates.
        /// </summary>
        private void populateVolumeScenariosTable()
        {
            var VolumeRow = FindName("rowGroupVolumeScenarios") as TableRowGroup;
            VolumeRow.Rows.Clear();
            _ = (FindName("tableVolumesScenarios") as Table).Columns.Count;
            foreach (var Scenario in Site.Scenarios)
            {
                var Row = new TableRow();
                // The Analyse flag is shown as the text "Yes" or "No".
                Row.Cells.Add(createValueCell(Scenario.Analyse ? "Yes" : "No", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                Row.Cells.Add(createValueCell(Scenario.ID, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                Row.Cells.Add(createValueCell(Scenario.Name, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                // Virtual topology scenarios show "NA" for both bin columns; any other volume type
                // reads `SelectedVolumeBin`, so that bin must be non-null for those scenarios.
                Row.Cells.Add(createValueCell((Scenario.VolumeType != enumSISiteScenarioVolumeTypes.VirtualTopology) ? Scenario.SelectedVolumeBin.ID : "NA", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                Row.Cells.Add(createValueCell((Scenario.VolumeType != enumSISiteScenarioVolumeTypes.VirtualTopology) ? Scenario.SelectedVolumeBin.Name : "NA", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                VolumeRow.Rows.Add(Row);
            }
            // Runs after the loop, so the padding covers every row just added.
            applyRowLeftRightPadding(VolumeRow);
        }
    }
}
