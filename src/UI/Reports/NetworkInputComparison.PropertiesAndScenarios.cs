/*
 * Builds the network-level sections of a report that compares _Network1 and _Network2. Each method
 * finds a table row group by name in the document and clears it. It then builds candidate rows and
 * asks CreateRowWithProperties to fill them and report whether the listed properties differ,
 * keeping only the rows that report a difference. A per-table flag sets the section's footer run
 * to "No Difference" when no row was kept, and applyRowLeftRightPadding runs on the group last.
 * The two scenario sections are skipped, with footer "NA", when _compareUnderlyingModel is true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Versioning;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Reports
{
    /// <summary>
    /// Generates a FlowDocument that compares two intersection networks' properties
    /// </summary>
    public partial class NetworkInputComparison :
        BaseNetwork2FlowDocument
    {
        /// <summary>
        /// Generate table for network properties
        /// </summary>
        private void populateNetworkPropertiesTable()
        {
            // Set once any property row is kept, and read at the end to choose the footer text.
            var flgDifferences = false;

            // The cast assumes the document template defines an element with this name; the later
            // FindName casts for runs and tables make the same assumption.
            var rowGroupProperties = FindName("rowGroupNetworkProperties") as TableRowGroup;

            // Clearing first means a repeated call rebuilds the group instead of appending to rows
            // left from an earlier call.
            rowGroupProperties.Rows.Clear();



            (FindName("runNameNetwork1") as Run).Text = _Network1.Name;
            (FindName("runNameNetwork2") as Run).Text = _Network2.Name;


            // Both variables are reused by every property block below, and each block assigns a
            // fresh TableRow before using them.
            TableRow row;
            TableCell cell;


            // Each block follows one pattern: a label cell styled as a vertical header, then
            // CreateRowWithProperties with the same row passed as both target rows, so both
            // networks' values go into one row. The row is added only when the call returns true.
            row = new TableRow();

            // TryFindResource returns null for a missing key, so a missing label resource gives a
            // null cell text instead of an exception.
            cell = createValueCell(TryFindResource("dialogtextNetworkDataModelName") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
            cell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
            row.Cells.Add(cell);

            // Compares DisplayName on the two Model objects rather than on the networks.
            if (CreateRowWithProperties(_Network1.Model, _Network2.Model, row, row, ["DisplayName"]))
            {
                flgDifferences = true;
                rowGroupProperties.Rows.Add(row);
            }


            row = new TableRow();
            cell = createValueCell(TryFindResource("reportInputBaseModelName") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
            cell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
            row.Cells.Add(cell);


            // A model whose Usermodel flag is false is passed as null. For example, if only
            // network 1 uses a user model, its base model values are compared against null.
            if (CreateRowWithProperties(_Network1.Model.Usermodel ? _Network1.Model : null, _Network2.Model.Usermodel ? _Network2.Model : null, row, row, ["Base_model_id|base_model_name"]))
            {
                flgDifferences = true;
                rowGroupProperties.Rows.Add(row);
            }


            row = new TableRow();
            cell = createValueCell(TryFindResource("reportInputDriveRule") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
            cell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
            row.Cells.Add(cell);

            // From here on, most rows compare properties read directly from the two network
            // objects.
            if (CreateRowWithProperties(_Network1, _Network2, row, row, ["DriveOnLeft"]))
            {
                flgDifferences = true;
                rowGroupProperties.Rows.Add(row);
            }


            row = new TableRow();
            cell = createValueCell(TryFindResource("reportInputUnits") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
            cell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
            row.Cells.Add(cell);


            // The property string holds a '|' segment, like the base model row, and is passed to
            // CreateRowWithProperties unchanged.
            if (CreateRowWithProperties(_Network1, _Network2, row, row, ["Units|enumTextUnits"]))
            {
                flgDifferences = true;
                rowGroupProperties.Rows.Add(row);
            }


            row = new TableRow();
            cell = createValueCell(TryFindResource("dialogtextModelDefaultsNoOfSites") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
            cell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
            row.Cells.Add(cell);


            // The site count is read from each network's NetworkSites collection through its Count
            // property.
            if (CreateRowWithProperties(_Network1.NetworkSites, _Network2.NetworkSites, row, row, ["Count"]))
            {
                flgDifferences = true;
                rowGroupProperties.Rows.Add(row);
            }


            row = new TableRow();
            // This label and the later ones are literal strings, so resource lookup does not
            // affect them.
            cell = createValueCell("First Created Date", TextAlignment.Left, enumSITableCellSuperscript.Superscript);
            cell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
            row.Cells.Add(cell);


            // The next four rows compare the creation audit fields of each network: date, user,
            // organisation and version.
            if (CreateRowWithProperties(_Network1, _Network2, row, row, ["Created_date_localtime"]))
            {
                flgDifferences = true;
                rowGroupProperties.Rows.Add(row);
            }


            row = new TableRow();
            cell = createValueCell("First Created By", TextAlignment.Left, enumSITableCellSuperscript.Superscript);
            cell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
            row.Cells.Add(cell);


            if (CreateRowWithProperties(_Network1, _Network2, row, row, ["Created_by"]))
            {
                flgDifferences = true;
                rowGroupProperties.Rows.Add(row);
            }


            row = new TableRow();
            cell = createValueCell("First Created Organistion", TextAlignment.Left, enumSITableCellSuperscript.Superscript);
            cell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
            row.Cells.Add(cell);


            if (CreateRowWithProperties(_Network1, _Network2, row, row, ["Created_by_company"]))
            {
                flgDifferences = true;
                rowGroupProperties.Rows.Add(row);
            }


            row = new TableRow();
            cell = createValueCell("First Created Version", TextAlignment.Left, enumSITableCellSuperscript.Superscript);
            cell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
            row.Cells.Add(cell);


            if (CreateRowWithProperties(_Network1, _Network2, row, row, ["Created_version"]))
            {
                flgDifferences = true;
                rowGroupProperties.Rows.Add(row);
            }


            row = new TableRow();
            cell = createValueCell("Last Modified Date", TextAlignment.Left, enumSITableCellSuperscript.Superscript);
            cell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
            row.Cells.Add(cell);


            // The last four rows compare the matching modification audit fields.
            if (CreateRowWithProperties(_Network1, _Network2, row, row, ["Modified_date_localtime"]))
            {
                flgDifferences = true;
                rowGroupProperties.Rows.Add(row);
            }


            row = new TableRow();
            cell = createValueCell("Last Modified By", TextAlignment.Left, enumSITableCellSuperscript.Superscript);
            cell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
            row.Cells.Add(cell);


            if (CreateRowWithProperties(_Network1, _Network2, row, row, ["Modified_by"]))
            {
                flgDifferences = true;
                rowGroupProperties.Rows.Add(row);
            }


            row = new TableRow();
            cell = createValueCell("Last Modified Organisation", TextAlignment.Left, enumSITableCellSuperscript.Superscript);
            cell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
            row.Cells.Add(cell);


            if (CreateRowWithProperties(_Network1, _Network2, row, row, ["Modified_by_company"]))
            {
                flgDifferences = true;
                rowGroupProperties.Rows.Add(row);
            }


            row = new TableRow();
            cell = createValueCell("Last Modified Version", TextAlignment.Left, enumSITableCellSuperscript.Superscript);
            cell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
            row.Cells.Add(cell);


            if (CreateRowWithProperties(_Network1, _Network2, row, row, ["Modified_version"]))
            {
                flgDifferences = true;
                rowGroupProperties.Rows.Add(row);
            }


            (FindName("runNetworkPropertiesFooter") as Run).Text = flgDifferences ? "" : "No Difference";

            // Runs once after every property block, so it sees the final set of kept rows.
            applyRowLeftRightPadding(rowGroupProperties);


        }

        /// <summary>
        /// Generate table for network scenarios
        /// </summary>
        private void populateVolumeNetworkScenariosTable()
        {
            // Tracks whether the selected scenario comparison produced a difference.
            var flgDifferences = false;

            var rowGroupVolumeScenarios = FindName("rowGroupVolumeNetworkScenarios") as TableRowGroup;

            rowGroupVolumeScenarios.Rows.Clear();
            // The table's column count lets the section header cell span the full table width.
            var columns = (FindName("tableVolumeNetworkScenarios") as Table).Columns.Count;

            List<string> properties = null;
            TableRow rowHeader;

            // Rows are built only when the underlying model is not being compared; otherwise the
            // section gets footer "NA" and no rows.
            if (_compareUnderlyingModel == false)

            {
                rowHeader = new TableRow();
                var cell = createNetworkCell("Network Scenarios - Selected", TextAlignment.Left, FontWeights.Bold);
                cell.ColumnSpan = columns;
                // The header uses the table footer background brush resource. As with any
                // TryFindResource lookup, a missing key leaves it null.
                cell.Background = TryFindResource("outputReportBrushTableFooterBackground") as System.Windows.Media.SolidColorBrush;
                rowHeader.Cells.Add(cell);

                flgDifferences = false;

                // Unlike the properties table, each network gets its own row, and each row starts
                // with that network's name in bold. row1 receives network 1's values and row2
                // receives network 2's.
                var row1 = new TableRow();
                var row2 = new TableRow();

                row1.Cells.Add(createNetworkCell(_Network1.Name, TextAlignment.Left, FontWeights.Bold));
                row2.Cells.Add(createNetworkCell(_Network2.Name, TextAlignment.Left, FontWeights.Bold));

                // Network scenario properties

                properties = new List<string>(new[] { "ID", "Name", "CommonSiteScenarioDisplay" });
                // Compares ID, Name and CommonSiteScenarioDisplay on each network's
                // SelectedNetworkScenario.
                if (CreateRowWithProperties(_Network1.SelectedNetworkScenario, _Network2.SelectedNetworkScenario, row1, row2, properties.ToArray())) flgDifferences = true;

                // The header and both rows are added together, header first, so the section header
                // appears only when there is a difference to show.
                if (flgDifferences)
                {
                    rowGroupVolumeScenarios.Rows.Add(rowHeader);
                    rowGroupVolumeScenarios.Rows.Add(row1);
                    rowGroupVolumeScenarios.Rows.Add(row2);
                }


                (FindName("runVolNetworkScenarioFooter") as Run).Text = flgDifferences ? "" : "No Difference";


                // Padding is applied inside this branch, so the "NA" path leaves the group empty
                // and unpadded.
                applyRowLeftRightPadding(rowGroupVolumeScenarios);
            }
            else
                (FindName("runVolNetworkScenarioFooter") as Run).Text = "NA";

        }

        /// <summary>
        /// Generate table for '_Network site scenarios';
        /// </summary>
        private void populateVolumeNetworkScenarioForSiteScenariosTable()
        {
            // Set by any kept site-scenario pair and used for the footer after both passes.
            var flgDifferences = false;

            var rowGroupVolumeNetworkSiteScenarios = FindName("rowGroupVolumeNetworkScenarioForSiteScenarios") as TableRowGroup;

            rowGroupVolumeNetworkSiteScenarios.Rows.Clear();


            var columns = (FindName("tableVolumeNetworkScenarioForSiteScenarios") as Table).Columns.Count;

            List<string> properties = null;

            if (_compareUnderlyingModel == false)

            {
                // The lists allow lookup by index. Site scenarios are paired by their position in
                // sorted order, not by matching IDs.
                var nSS1 = _Network1.SelectedNetworkScenario.SortedNetworkSiteScenarios.ToList();
                var nSS2 = _Network2.SelectedNetworkScenario.SortedNetworkSiteScenarios.ToList();

                // The counts set the bounds of the two passes below.
                var intMax1 = _Network1.SelectedNetworkScenario.SortedNetworkSiteScenarios.Count();
                var intMax2 = _Network2.SelectedNetworkScenario.SortedNetworkSiteScenarios.Count();


                // The first pass covers every index in network 1. For example, with 5 scenarios in
                // network 1 and 3 in network 2, indices 0 to 4 are visited and network 2 has no
                // entry at 3 and 4.
                for (var i1 = 0; i1 < intMax1; i1++)
                {

                    // ElementAtOrDefault returns null past the end of a list, so the shorter
                    // network yields null for unmatched positions.
                    var nSS_1 = nSS1.ElementAtOrDefault(i1);
                    var nSS_2 = nSS2.ElementAtOrDefault(i1);
                    var flgRowDifferences = false;

                    // Each position gets its own pair of rows, so every kept pair forms a separate
                    // two-row block in the group.
                    var rowHeader1 = new TableRow();
                    var rowHeader2 = new TableRow();

                    rowHeader1.Cells.Add(createNetworkCell(_Network1.Name, TextAlignment.Left, FontWeights.Bold));
                    rowHeader2.Cells.Add(createNetworkCell(_Network2.Name, TextAlignment.Left, FontWeights.Bold));

                    // site level

                    properties = new List<string>(new[] { "Intersectionid", "Name" });

                    // The null-conditional chain makes the whole expression null when the scenario
                    // is null, so CreateRowWithProperties receives null instead of throwing.
                    if (CreateRowWithProperties(nSS_1?.SiteScenario.Site, nSS_2?.SiteScenario.Site, rowHeader1, rowHeader2, properties.ToArray())) flgRowDifferences = true;



                    // site scenario level

                    properties = new List<string>(new[] {  "Description" });

                    // Description cells are appended to the same two rows after the site cells, so
                    // one pair of rows shows both levels.
                    if (CreateRowWithProperties(nSS_1?.SiteScenario, nSS_2?.SiteScenario, rowHeader1, rowHeader2, properties.ToArray())) flgRowDifferences = true;

                    // A pair is kept if either the site level or the site-scenario level differs.
                    if (flgRowDifferences)
                    {
                        flgDifferences = true;
                        rowGroupVolumeNetworkSiteScenarios.Rows.Add(rowHeader1);
                        rowGroupVolumeNetworkSiteScenarios.Rows.Add(rowHeader2);
                    }

                }

                // Now compare the remaining site scenarios in _Network2; only the matching cases were done above

                if (intMax2 > intMax1)
                {




                    // The second pass starts where the first stopped and runs only when network 2
                    // has more entries. For example, with 3 entries in network 1 and 5 in network
                    // 2, it visits indices 3 and 4, where nSS_1 is null.
                    for (var i1 = intMax1; i1 < intMax2; i1++)
                    {

                        var nSS_1 = nSS1.ElementAtOrDefault(i1);
                        var nSS_2 = nSS2.ElementAtOrDefault(i1);
                        var flgRowDifferences = false;

                        var rowHeader1 = new TableRow();
                        var rowHeader2 = new TableRow();

                        rowHeader1.Cells.Add(createNetworkCell(_Network1.Name, TextAlignment.Left, FontWeights.Bold));
                        rowHeader2.Cells.Add(createNetworkCell(_Network2.Name, TextAlignment.Left, FontWeights.Bold));

                        // site level

                        properties = new List<string>(new[] { "Intersectionid", "Name" });

                        if (CreateRowWithProperties(nSS_1?.SiteScenario.Site, nSS_2?.SiteScenario.Site, rowHeader1, rowHeader2, properties.ToArray())) flgRowDifferences = true;

                        // site scenario level

                        properties = new List<string>(new[] {  "Description" });

                        if (CreateRowWithProperties(nSS_1?.SiteScenario, nSS_2?.SiteScenario, rowHeader1, rowHeader2, properties.ToArray())) flgRowDifferences = true;

                        if (flgRowDifferences)
                        {
                            flgDifferences = true;
                            rowGroupVolumeNetworkSiteScenarios.Rows.Add(rowHeader1);
                            rowGroupVolumeNetworkSiteScenarios.Rows.Add(rowHeader2);
                        }

                    }

                }



                (FindName("runVolNetworkScenarioForSiteScenariosFooter") as Run).Text = flgDifferences ? "" : "No Difference";


                // Padding is applied after both passes, so it covers rows from both loops.
                applyRowLeftRightPadding(rowGroupVolumeNetworkSiteScenarios);

            }
            else (FindName("runVolNetworkScenarioForSiteScenariosFooter") as Run).Text = "NA";

        }
    }
}
