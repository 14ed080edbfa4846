/*
 * Builds the network data section of a report that sets two networks' inputs side by side. Each
 * setting gets a row with a styled label cell, and that row is passed with both networks to
 * CreateNetworkDataRowWithProperties. The row is kept only when that call returns true, and the
 * footer reads "No Difference" when no row was kept. For movement classes 1 to 12, two probe
 * passes decide whether a parameter subsection shows desired speeds, lower limit speeds, both or
 * neither, and the matching header, units and per-class rows follow. The row group is cleared
 * first and padded last, so each call rebuilds the whole section.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using AlroVex;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Reports;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.Reports
{
    public partial class NetworkInputComparison : BaseNetwork2FlowDocument
    {
        #region Network data table

        /// <summary>
        /// Reads _Network1, _Network2 and the named elements rowGroupNetworkData, runNetwork1,
        /// runNetwork2 and runNetworkDataFooter, so those must be set and present in the document's
        /// namescope before this runs. Rows appear in code order: simple settings, then the
        /// performance measure parameter subsection, then iterations and stopping distance, and
        /// finally the footer text and padding.
        /// </summary>
        private void populateNetworkDataTable()
        {
            // Becomes true whenever a row is added because the helper returned true; at the end it
            // alone decides whether the footer shows an empty string or "No Difference".
            bool rowHasData = false;

            TableRowGroup rowGroupNetworkData = FindName("rowGroupNetworkData") as TableRowGroup;
            // Clearing first means a second call replaces the earlier rows instead of appending a
            // second copy of the section.
            rowGroupNetworkData.Rows.Clear();

            (FindName("runNetwork1") as Run).Text = _Network1.Name;
            (FindName("runNetwork2") as Run).Text = _Network2.Name;

            // Both variables are reused for every row built below; each section assigns a fresh
            // TableRow before filling it, so no cells carry over from one row to the next.
            TableRow row;
            TableCell cell;

            // NetworkID
            row = new TableRow();
            // Pattern used by every single-setting row: a left-aligned label from a resource
            // string with the vertical header style, then the helper adds both networks' values
            // for the named property. The row enters the table only when the helper returns true,
            // so a setting that returns false leaves no row at all.
            cell = createValueCell(TryFindResource("dialogtextNetworkDataNetworkID") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
            cell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
            row.Cells.Add(cell);
            if (CreateNetworkDataRowWithProperties(_Network1, _Network2, row, row, "NetworkID")) { rowHasData = true; rowGroupNetworkData.Rows.Add(row); }

            // Network Category
            row = new TableRow();
            cell = createValueCell(TryFindResource("dialogtextNetworkDataNetworkCategory") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
            cell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
            row.Cells.Add(cell);
            if (CreateNetworkDataRowWithProperties(_Network1, _Network2, row, row, "Category_ForDisplay")) { rowHasData = true; rowGroupNetworkData.Rows.Add(row); }

            // Network Title 
            row = new TableRow();
            cell = createValueCell(TryFindResource("dialogtextNetworkDataNetworkTitle") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
            cell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
            row.Cells.Add(cell);
            if (CreateNetworkDataRowWithProperties(_Network1, _Network2, row, row, "Title")) { rowHasData = true; rowGroupNetworkData.Rows.Add(row);  }

            // LOS method
            row = new TableRow();
            cell = createValueCell(TryFindResource("dialogtextNetworkDataLOSMethod") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
            cell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
            row.Cells.Add(cell);
            // The property argument here has a second part after a bar; the whole string, bar
            // included, is passed to the helper unchanged.
            if (CreateNetworkDataRowWithProperties(_Network1, _Network2, row, row, "LOSMethod|enumSINetworkLOSMethods")) { rowHasData = true; rowGroupNetworkData.Rows.Add(row); }

            // LOS target
            row = new TableRow();
            cell = createValueCell(TryFindResource("dialogtextNetworkDataLOSTarget") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
            cell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
            row.Cells.Add(cell);
            if (CreateNetworkDataRowWithProperties(_Network1, _Network2, row, row, "LOSTarget|enumLOS_Network")) { rowHasData = true; rowGroupNetworkData.Rows.Add(row); }

            // Performance_measure
            row = new TableRow();
            cell = createValueCell(TryFindResource("dialogtextNetworkDataPerformanceMeasure") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
            cell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
            row.Cells.Add(cell);
            if (CreateNetworkDataRowWithProperties(_Network1, _Network2, row, row, "Performance_measure|dialogtextAMSComboPerfMeasure")) { rowHasData = true; rowGroupNetworkData.Rows.Add(row); }

            // Platoon dispersion
            row = new TableRow();
            cell = createValueCell(TryFindResource("dialogtextNetworkDataApplyPlatoonDispersionCheckboxContent") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
            cell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
            row.Cells.Add(cell);
            if (CreateNetworkDataRowWithProperties(_Network1, _Network2, row, row, "IsPlatoonDispersionApplied")) { rowHasData = true; rowGroupNetworkData.Rows.Add(row); }

            // Lane blockage
            row = new TableRow();
            cell = createValueCell(TryFindResource("dialogtextNetworkDataApplyLaneBlockageModelCheckboxContent") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
            cell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
            row.Cells.Add(cell);
            if (CreateNetworkDataRowWithProperties(_Network1, _Network2, row, row, "IsLaneBlockageModelApplied")) { rowHasData = true; rowGroupNetworkData.Rows.Add(row); }

            #region Performance measure parameters

            row = new TableRow();
            // These flags are set by the two probe passes below and select one of four layouts:
            // both parameter columns, desired speed only, lower limit only, or no subsection.
            bool hasDesiredSpeedDifferences = false;
            bool hasLowerLimitSpeedDifferences = false;
            // The compared values come from each network's IncludedNetworkMCs, while the row
            // labels further down come from the movement classes of the networks' sorted sites.
            var n1MCs = _Network1.IncludedNetworkMCs;
            var n2MCs = _Network2.IncludedNetworkMCs;

            // Check for differences in desired speeds
            for (int i = 1; i <= 12; i++)
            {
                // The probe pass gives the helper a scratch row that is never added to the table;
                // only the return value is used, and the loop stops at the first class where a
                // difference is found.
                row = new TableRow();
                // A class number present in both networks is compared, one present in only one
                // network counts as a difference outright, and one present in neither is skipped.
                if (n1MCs.Any(mc => mc.MC_class == i) && n2MCs.Any(mc => mc.MC_class == i))
                {
                    // A network's movement class is passed only when its DesiredSpeedMethod is
                    // UserInput, otherwise null goes in for that side. Example: class 3 is
                    // UserInput in network 1 but uses another method in network 2, so the call
                    // receives (network 1's class 3, null).
                    if (CreateNetworkDataRowWithProperties(
                            n1MCs.Any(mc => mc.MC_class == i) ?
                                (n1MCs.First(mc => mc.MC_class == i).DesiredSpeedMethod == (int)enumSIDesiredSpeedMethod.UserInput ?
                                n1MCs.First(mc => mc.MC_class == i) : null) : null,
                            n2MCs.Any(mc => mc.MC_class == i) ?
                                (n2MCs.First(mc => mc.MC_class == i).DesiredSpeedMethod == (int)enumSIDesiredSpeedMethod.UserInput ?
                                n2MCs.First(mc => mc.MC_class == i) : null) : null,
                            row, row, "DesiredSpeed"))
                    {
                        hasDesiredSpeedDifferences = true;
                        break;
                    }
                }
                else if (n1MCs.Any(mc => mc.MC_class == i) || n2MCs.Any(mc => mc.MC_class == i))
                {
                    // Example: class 5 exists only in network 2, so the flag is set and the loop
                    // ends without calling the helper.
                    hasDesiredSpeedDifferences = true;
                    break;
                }
            }

            // Check for differences in lower limit speeds
            for (int i = 1; i <= 12; i++)
            {
                row = new TableRow();
                if (n1MCs.Any(mc => mc.MC_class == i) && n2MCs.Any(mc => mc.MC_class == i))
                {
                    // Lower limit speed has no method filter: when the class exists in both
                    // networks, both objects are passed as found.
                    if (CreateNetworkDataRowWithProperties(
                            n1MCs.First(mc => mc.MC_class == i),
                            n2MCs.First(mc => mc.MC_class == i),
                            row, row, "LowerLimitOfSpeedEfficiency"))
                    {
                        hasLowerLimitSpeedDifferences = true;
                        break;
                    }
                }
                else if (n1MCs.Any(mc => mc.MC_class == i) || n2MCs.Any(mc => mc.MC_class == i))
                {
                    hasLowerLimitSpeedDifferences = true;
                    break;
                }
            }

            // Combined layout of five columns: the movement class label, then desired speed and
            // lower limit for network 1 in red, then the same pair for network 2 in blue.
            if (hasDesiredSpeedDifferences && hasLowerLimitSpeedDifferences)
            {
                // Performance Measure Parameters
                row = new TableRow();
                cell = createValueCell(TryFindResource("reportInputEfficiencyParameters") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
                cell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
                row.Cells.Add(cell);
                // One label cell plus this cell spanning four columns gives the title row the same
                // five-column width as the header, units and data rows.
                cell = createHighLightedCell("", TextAlignment.Left, Brushes.Black, true);
                cell.ColumnSpan = 4; // For synchro with below rows.
                row.Cells.Add(cell);

                rowGroupNetworkData.Rows.Add(row);

                // Table header
                row = new TableRow();
                cell = createValueCell(TryFindResource("stringMovementClass") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
                cell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
                // The left padding of 10 indents the heading to line up with the per-class label
                // cells, which use the same padding.
                cell.Padding = new Thickness(10, 0, 0, 0);
                row.Cells.Add(cell);

                cell = createHighLightedCell(TryFindResource("reportInputDesiredSpeed") as string, TextAlignment.Left, Brushes.Red, true);
                row.Cells.Add(cell);
                cell = createHighLightedCell(TryFindResource("reportInputLowerLimitSpeedTTI") as string, TextAlignment.Left, Brushes.Red, true);
                row.Cells.Add(cell);

                cell = createHighLightedCell(TryFindResource("reportInputDesiredSpeed") as string, TextAlignment.Left, Brushes.Blue, true);
                row.Cells.Add(cell);
                cell = createHighLightedCell(TryFindResource("reportInputLowerLimitSpeedTTI") as string, TextAlignment.Left, Brushes.Blue, true);
                row.Cells.Add(cell);
                rowGroupNetworkData.Rows.Add(row);

                // Units row.
                row = new TableRow();
                cell = createValueCell("", TextAlignment.Left, enumSITableCellSuperscript.Superscript);
                cell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
                row.Cells.Add(cell);

                // Each network's unit label follows its own Units value: Metric gives "km/h" and
                // any other value gives "mph". The blank cell beside it sits under the lower limit
                // column, which gets no unit text.
                cell = createHighLightedCell((_Network1.Units == (int)enumUnits.Metric ? "km/h" : "mph"), TextAlignment.Left, Brushes.Red, true);
                row.Cells.Add(cell);
                cell = createHighLightedCell("", TextAlignment.Left, Brushes.Black, true);
                row.Cells.Add(cell);

                cell = createHighLightedCell((_Network2.Units == (int)enumUnits.Metric ? "km/h" : "mph"), TextAlignment.Left, Brushes.Blue, true);
                row.Cells.Add(cell);
                cell = createHighLightedCell("", TextAlignment.Left, Brushes.Black, true);
                row.Cells.Add(cell);
                rowGroupNetworkData.Rows.Add(row);

                // Data
                for (int i = 1; i <= 12; i++)
                {
                    row = new TableRow();
                    // The label is the LongName_ForDisplay of the first movement class numbered i
                    // across network 1's sorted sites. Network 2 is searched only when network 1
                    // has none, and a class found in neither gets no row.
                    if (_Network1.SortedNetworkSites.SelectMany(s => s.Site.Movement_classes.Where(m => m.MC_class == i)).Distinct().Any())
                    {
                        cell = createValueCell(_Network1.SortedNetworkSites.SelectMany(s => s.Site.Movement_classes.Where(m => m.MC_class == i)).Distinct().First().LongName_ForDisplay, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
                        cell.Padding = new Thickness(10, 0, 0, 0);
                        cell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
                        row.Cells.Add(cell);
                    }
                    else if (_Network2.SortedNetworkSites.SelectMany(s => s.Site.Movement_classes.Where(m => m.MC_class == i)).Distinct().Any())
                    {
                        cell = createValueCell(_Network2.SortedNetworkSites.SelectMany(s => s.Site.Movement_classes.Where(m => m.MC_class == i)).Distinct().First().LongName_ForDisplay, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
                        cell.Padding = new Thickness(10, 0, 0, 0);
                        cell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
                        row.Cells.Add(cell);
                    }
                    else
                    {
                        continue;
                    }

                    // Reset for every class; the row is added only when at least one of them ends
                    // up true.
                    bool desiredSpeedDiffers = false;
                    bool lowerLimitSpeedDiffers = false;

                    // When the two networks use different unit systems, every labelled class
                    // counts as having a desired speed difference, so its row is added even if the
                    // helper returns false for both properties.
                    if (_Network1.Units != _Network2.Units)
                    {
                        desiredSpeedDiffers = true;
                    }

                    // Same UserInput filter as in the probe pass. Here, though, a class missing
                    // from one network's IncludedNetworkMCs passes null for that side instead of
                    // ending a loop.
                    if (CreateNetworkDataRowWithProperties(
                            n1MCs.Any(mc => mc.MC_class == i) ?
                                (n1MCs.First(mc => mc.MC_class == i).DesiredSpeedMethod == (int)enumSIDesiredSpeedMethod.UserInput ?
                                n1MCs.First(mc => mc.MC_class == i) : null) : null,
                            n2MCs.Any(mc => mc.MC_class == i) ?
                                (n2MCs.First(mc => mc.MC_class == i).DesiredSpeedMethod == (int)enumSIDesiredSpeedMethod.UserInput ?
                                n2MCs.First(mc => mc.MC_class == i) : null) : null,
                            row, row, "DesiredSpeed"))
                    {
                        rowHasData = true;
                        desiredSpeedDiffers = true;
                    }

                    // Both helper calls fill the same row, so one row can hold desired speed and
                    // lower limit values for both networks.
                    if (CreateNetworkDataRowWithProperties(
                            n1MCs.Any(mc => mc.MC_class == i) ? n1MCs.First(mc => mc.MC_class == i) : null,
                            n2MCs.Any(mc => mc.MC_class == i) ? n2MCs.First(mc => mc.MC_class == i) : null,
                            row, row, "LowerLimitOfSpeedEfficiency"))
                    {
                        rowHasData = true;
                        lowerLimitSpeedDiffers = true;
                    }

                    if (desiredSpeedDiffers || lowerLimitSpeedDiffers)
                    {
                        rowGroupNetworkData.Rows.Add(row);
                    }
                }
            }
            else if (hasDesiredSpeedDifferences)
            {
                // Performance Measure Parameters
                row = new TableRow();
                // Desired-speed-only layout: the same title row, but each network's second header
                // column is left blank, keeping the five-column width.
                cell = createValueCell(TryFindResource("reportInputEfficiencyParameters") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
                cell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
                row.Cells.Add(cell);
                cell = createHighLightedCell("", TextAlignment.Left, Brushes.Black, true);
                cell.ColumnSpan = 4; // For synchro with below rows.
                row.Cells.Add(cell);

                rowGroupNetworkData.Rows.Add(row);

                // Table header
                row = new TableRow();
                cell = createValueCell(TryFindResource("stringMovementClass") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
                cell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
                cell.Padding = new Thickness(10, 0, 0, 0);
                row.Cells.Add(cell);

                cell = createHighLightedCell(TryFindResource("reportInputDesiredSpeed") as string, TextAlignment.Left, Brushes.Red, true);
                row.Cells.Add(cell);
                // These blank header cells hold the place of the lower limit columns so that the
                // column count matches the title and units rows.
                cell = createHighLightedCell("", TextAlignment.Left, Brushes.Red, true);
                row.Cells.Add(cell);

                // Right hand side
                cell = createHighLightedCell(TryFindResource("reportInputDesiredSpeed") as string, TextAlignment.Left, Brushes.Blue, true);
                row.Cells.Add(cell);
                cell = createHighLightedCell("", TextAlignment.Left, Brushes.Blue, true);
                row.Cells.Add(cell);

                rowGroupNetworkData.Rows.Add(row);

                // Units row.
                row = new TableRow();
                cell = createValueCell("", TextAlignment.Left, enumSITableCellSuperscript.Superscript);
                cell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
                row.Cells.Add(cell);

                cell = createHighLightedCell((_Network1.Units == (int)enumUnits.Metric ? "km/h" : "mph"), TextAlignment.Left, Brushes.Red, true);
                row.Cells.Add(cell);
                cell = createHighLightedCell("", TextAlignment.Left, Brushes.Black, true);
                row.Cells.Add(cell);

                // Right hand side
                cell = createHighLightedCell((_Network2.Units == (int)enumUnits.Metric ? "km/h" : "mph"), TextAlignment.Left, Brushes.Blue, true);
                row.Cells.Add(cell);
                cell = createHighLightedCell("", TextAlignment.Left, Brushes.Black, true);
                row.Cells.Add(cell);

                rowGroupNetworkData.Rows.Add(row);

                // Desired speeds
                for (int i = 1; i <= 12; i++)
                {
                    // A row is created only after a label is found; a class found in neither
                    // network skips straight to the next number.
                    if (_Network1.SortedNetworkSites.SelectMany(s => s.Site.Movement_classes.Where(m => m.MC_class == i)).Distinct().Any())
                    {
                        row = new TableRow();
                        cell = createValueCell(_Network1.SortedNetworkSites.SelectMany(s => s.Site.Movement_classes.Where(m => m.MC_class == i)).Distinct().First().LongName_ForDisplay, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
                        cell.Padding = new Thickness(10, 0, 0, 0);
                        cell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
                        row.Cells.Add(cell);
                    }
                    else if (_Network2.SortedNetworkSites.SelectMany(s => s.Site.Movement_classes.Where(m => m.MC_class == i)).Distinct().Any())
                    {
                        row = new TableRow();
                        cell = createValueCell(_Network2.SortedNetworkSites.SelectMany(s => s.Site.Movement_classes.Where(m => m.MC_class == i)).Distinct().First().LongName_ForDisplay, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
                        cell.Padding = new Thickness(10, 0, 0, 0);
                        cell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
                        row.Cells.Add(cell);
                    }
                    else
                    {
                        continue;
                    }

                    // The row is added when the helper returns true, or else when the networks use
                    // different unit systems, even though the helper found nothing.
                    if (CreateNetworkDataRowWithProperties(
                            n1MCs.Any(mc => mc.MC_class == i) ?
                                (n1MCs.First(mc => mc.MC_class == i).DesiredSpeedMethod == (int)enumSIDesiredSpeedMethod.UserInput ?
                                n1MCs.First(mc => mc.MC_class == i) : null) : null,
                            n2MCs.Any(mc => mc.MC_class == i) ?
                                (n2MCs.First(mc => mc.MC_class == i).DesiredSpeedMethod == (int)enumSIDesiredSpeedMethod.UserInput ?
                                n2MCs.First(mc => mc.MC_class == i) : null) : null,
                            row, row, "DesiredSpeed"))
                    {
                        rowHasData = true;
                        rowGroupNetworkData.Rows.Add(row);
                    }
                    else if (_Network1.Units != _Network2.Units)
                    {
                        rowHasData = true;
                        rowGroupNetworkData.Rows.Add(row);
                    }
                }
            }
            else if (hasLowerLimitSpeedDifferences)
            {
                // Performance Measure Parameters
                row = new TableRow();
                // Lower-limit-only layout: the same title row and a header with the lower limit
                // label in the first column of each network's pair. No units row is added in this
                // layout.
                cell = createValueCell(TryFindResource("reportInputEfficiencyParameters") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
                cell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
                row.Cells.Add(cell);
                cell = createHighLightedCell("", TextAlignment.Left, Brushes.Black, true);
                cell.ColumnSpan = 4; // For synchro with below rows.
                row.Cells.Add(cell);

                rowGroupNetworkData.Rows.Add(row);

                // Table header
                row = new TableRow();
                cell = createValueCell(TryFindResource("stringMovementClass") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
                cell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
                cell.Padding = new Thickness(10, 0, 0, 0);
                row.Cells.Add(cell);

                cell = createHighLightedCell(TryFindResource("reportInputLowerLimitSpeedTTI") as string, TextAlignment.Left, Brushes.Red, true);
                row.Cells.Add(cell);
                cell = createHighLightedCell("", TextAlignment.Left, Brushes.Red, true);
                row.Cells.Add(cell);

                cell = createHighLightedCell(TryFindResource("reportInputLowerLimitSpeedTTI") as string, TextAlignment.Left, Brushes.Blue, true);
                row.Cells.Add(cell);
                cell = createHighLightedCell("", TextAlignment.Left, Brushes.Blue, true);
                row.Cells.Add(cell);

                rowGroupNetworkData.Rows.Add(row);

                // Lower limit speeds
                for (int i = 1; i <= 12; i++)
                {
                    // A fresh row is made for each class. The label lookup and the skip for a
                    // class found in neither network work as in the combined layout.
                    row = new TableRow();
                    if (_Network1.SortedNetworkSites.SelectMany(s => s.Site.Movement_classes.Where(m => m.MC_class == i)).Distinct().Any())
                    {
                        cell = createValueCell(_Network1.SortedNetworkSites.SelectMany(s => s.Site.Movement_classes.Where(m => m.MC_class == i)).Distinct().First().LongName_ForDisplay, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
                        cell.Padding = new Thickness(10, 0, 0, 0);
                        cell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
                        row.Cells.Add(cell);
                    }
                    else if (_Network2.SortedNetworkSites.SelectMany(s => s.Site.Movement_classes.Where(m => m.MC_class == i)).Distinct().Any())
                    {
                        cell = createValueCell(_Network2.SortedNetworkSites.SelectMany(s => s.Site.Movement_classes.Where(m => m.MC_class == i)).Distinct().First().LongName_ForDisplay, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
                        cell.Padding = new Thickness(10, 0, 0, 0);
                        cell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
                        row.Cells.Add(cell);
                    }
                    else
                    {
                        continue;
                    }

                    // The row is added only when the helper returns true; unit systems play no
                    // part in this layout.
                    if (CreateNetworkDataRowWithProperties(
                            n1MCs.Any(mc => mc.MC_class == i) ? n1MCs.First(mc => mc.MC_class == i) : null,
                            n2MCs.Any(mc => mc.MC_class == i) ? n2MCs.First(mc => mc.MC_class == i) : null,
                            row, row, "LowerLimitOfSpeedEfficiency"))
                    {
                        rowHasData = true;
                        rowGroupNetworkData.Rows.Add(row);
                    }
                }
            }

            #endregion

            // Max Number of iterations
            row = new TableRow();
            // After the parameter subsection, the remaining settings go back to the single-row
            // pattern with both networks passed whole.
            cell = createValueCell(TryFindResource("dialogtextNetworkDataMaxNumberOfIterations") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
            cell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
            row.Cells.Add(cell);
            if (CreateNetworkDataRowWithProperties(_Network1, _Network2, row, row, "MaxIterations")) { rowHasData = true; rowGroupNetworkData.Rows.Add(row); }

            // Stopping distance percent
            row = new TableRow();
            cell = createValueCell(TryFindResource("dialogtextNetworkDataStoppingdx_percent") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
            cell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
            row.Cells.Add(cell);
            if (CreateNetworkDataRowWithProperties(_Network1, _Network2, row, row, "StoppingDxPercent")) { rowHasData = true; rowGroupNetworkData.Rows.Add(row); }

            // Footer. If there are no differences.
            (FindName("runNetworkDataFooter") as Run).Text = (rowHasData ? "" : "No Difference");

            // Padding is applied only after every row is in place, so it covers rows from all
            // sections, including the title, header and units rows of the parameter subsection.
            applyRowLeftRightPadding(rowGroupNetworkData);
        }

        #endregion
    }
}
