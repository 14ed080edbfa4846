/*
 * Fills two tables of a two-site comparison flow document with two-way sign-control calibration
 * and adjustment values, and writes only a footer message unless both sites are sign controlled.
 * Every element is looked up by name with FindName, and row labels come from resources through
 * TryFindResource. For each row, CreateRowWithProperties receives both sites' data objects and the
 * target rows, and its boolean result decides whether the row is kept. Each footer is blanked when
 * any row was added and reads "No Difference" otherwise. The second table is cleared first, built
 * from four blocks that each hold one row per site, and ends with padding applied to its whole row
 * group.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Reports
{
    public partial class InputComparison : BaseSite2FlowDocument
    {
        /// <summary>
        /// Builds the calibration table, whose rows each compare one model-setting value between
        /// the two sites.
        /// </summary>
        private void populate2WaySignControlCalibrationTable()
        {
            // The table only makes sense when both sites are sign controlled, so in every other
            // case the footer explains why and the row group is left as it is.
            if (!_site1.IsSignControlled || !_site2.IsSignControlled)
            {
                (this.FindName("run2WaySignCtrlCalibFooter") as Run).Text = "Data Not Applicable To Both Sites";
                return;
            }

            // Set when at least one row is kept, and read at the end to choose the footer text.
            bool bCellAdded = false;
            TableRowGroup trgFactors = this.FindName("rowgroup2WaySignControlCalibration") as TableRowGroup;
            (this.FindName("runSiteGap1") as Run).Text = _site1.Name;
            (this.FindName("runSiteGap2") as Run).Text = _site2.Name;

            // Level of Reduction in Opposing Flow-rate
            {
                // Each row is built in its own block, so the block-local names can be reused for
                // the next row.
                TableRow trReductRow = new TableRow();
                TableCell tcHeaderLabel = createValueCell(this.TryFindResource("dialogGapAcceptanceTabItemTwoWaySignControl_LevelOfReductionOppFlowRate") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
                tcHeaderLabel.Style = this.TryFindResource("styleParagraphVerticalHeader") as Style;
                trReductRow.Cells.Add(tcHeaderLabel);
                // The same row is passed for both site rows, so both sites' values land in this
                // single row. The row joins the group only when the call returns true, and a row
                // holding just the header cell is dropped.
                if (this.CreateRowWithProperties(_site1.ModelSetting, _site2.ModelSetting, trReductRow, trReductRow, "Reduct_opposing_flow_rate_level|dialogGapAcceptanceTabItemTwoWaySignControl_ReductOppFlowRateLevel"))
                {
                    bCellAdded = true;
                    trgFactors.Rows.Add(trReductRow);
                }
            }

            // Major road turn flow factor
            {
                TableRow trFlowFactorRow = new TableRow();
                TableCell tcHeaderLabel = createValueCell(this.TryFindResource("dialogGapAcceptanceTabItemTwoWaySignControl_MajorRdTurnFlowFactor") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
                tcHeaderLabel.Style = this.TryFindResource("styleParagraphVerticalHeader") as Style;
                trFlowFactorRow.Cells.Add(tcHeaderLabel);
                // Same pattern as the row above, but the spec string is a bare name without the
                // '|' segment the first row uses.
                if (this.CreateRowWithProperties(_site1.ModelSetting, _site2.ModelSetting, trFlowFactorRow, trFlowFactorRow, "Major_road_turn_flow_factor"))
                {
                    bCellAdded = true;
                    trgFactors.Rows.Add(trFlowFactorRow);
                }
            }

            (this.FindName("run2WaySignCtrlCalibFooter") as Run).Text = bCellAdded ? "" : "No Difference";
        }

        #region Create 2 Way Sign Control Paramater Tables

        /// <summary>
        /// Builds the gap-acceptance adjustment table, keyed by major-road lane count, with four
        /// blocks: minor left, minor through, minor right and major turn. Each kept block adds a
        /// row for site 1, a row for site 2 and a separator line.
        /// </summary>
        private void populate2WaySignControlParaAdjsForMjorRdNumOfLanesTable()
        {
            // Same guard as the calibration table; nothing below runs unless both sites are sign
            // controlled.
            if (!_site1.IsSignControlled || !_site2.IsSignControlled)
            {
                (this.FindName("runGapAcceptAdjsMajorRdNoOfLanesFooter") as Run).Text = "Data Not Applicable To Both Sites";
                return;
            }

            #region update footer unit strings

            {
                (this.FindName("runGapAccpUnit1") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_critical_gap_adj");
                (this.FindName("runGapAccpUnit2") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_critical_gap_adj");
                (this.FindName("runGapAccpUnit3") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_critical_gap_adj");
                (this.FindName("runGapAccpUnit4") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_critical_gap_adj");
                (this.FindName("runGapAccpUnit5") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_followup_headway_adj");
                (this.FindName("runGapAccpUnit6") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_followup_headway_adj");
                (this.FindName("runGapAccpUnit7") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_followup_headway_adj");
                (this.FindName("runGapAccpUnit8") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_followup_headway_adj");
            }

            #endregion

            // Becomes true when any of the four blocks keeps its rows, and selects the footer text
            // at the end.
            bool bCellAdded = false;
            TableRowGroup trgGapAcceptanceAdjsMajorRdNoOfLanes = this.FindName("rowGroupGapAcceptanceAdjsMajorRdNoOfLanes") as TableRowGroup;
            // Rows from any earlier call are removed first, so calling this again rebuilds the
            // table instead of appending a second copy.
            trgGapAcceptanceAdjsMajorRdNoOfLanes.Rows.Clear();
            // The column count is read from the table itself, so the separator line cells track
            // the table's layout.
            int iColumns = (this.FindName("tableGapAcceptanceAdjsMajorRdNoOfLanes") as Table).Columns.Count;
            // Indexed by the outer loop of each block: index 0 fills the critical-gap adjustments
            // and index 1 the follow-up headway adjustments. All lane values for one property are
            // therefore requested before any lane for the other.
            List<string> lsGapAcceptAdjTblRowMIMEVIANo = new List<string>(new string[] { "Critical_gap_adj", "Followup_headway_adj" });

            #region Minor Left

            {
                // Set when any CreateRowWithProperties call in this block returns true, which
                // decides whether the pair of site rows is shown.
                bool bRowAdded = false;
                // Each site gets its own row, opened with a bold site-name cell and the movement
                // label, and lane values are appended after these two cells.
                TableRow trSite1Row = new TableRow();
                TableRow trSite2Row = new TableRow();
                trSite1Row.Cells.Add(createSiteCell(_site1.Name, TextAlignment.Left, FontWeights.Bold));
                trSite2Row.Cells.Add(createSiteCell(_site2.Name, TextAlignment.Left, FontWeights.Bold));
                trSite1Row.Cells.Add(createValueCell(this.TryFindResource("dialogGapAcceptanceTabItemTwoWaySignControl_AdjForMajorRdNumOfLanes_MinorRdLeft") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                trSite2Row.Cells.Add(createValueCell(this.TryFindResource("dialogGapAcceptanceTabItemTwoWaySignControl_AdjForMajorRdNumOfLanes_MinorRdLeft") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                // Two passes, one per entry in the property list, giving up to ten value requests
                // per site row: five lanes for each of the two properties.
                for (int iRow = 0; iRow < 2; iRow++)
                {
                    // Major-road lane counts 2 to 6 inclusive, five values per pass. An entry with
                    // a Major_num_lane outside this range is never compared or shown.
                    for (int lane = 2; lane < 7; lane++)
                    {
                        // FirstOrDefault takes only the first entry with this lane count, so a
                        // later duplicate for the same lane is ignored. A lane the site lacks
                        // gives null.
                        Twoway_signcontrol_adj_major_num_lane adjSite1 = _site1.SortedTwowaySigControlAdjNumLanes_MinorLeft.FirstOrDefault(adj => adj.Major_num_lane == lane);
                        Twoway_signcontrol_adj_major_num_lane adjSite2 = _site2.SortedTwowaySigControlAdjNumLanes_MinorLeft.FirstOrDefault(adj => adj.Major_num_lane == lane);
                        // A lane missing from both sites is skipped with no call at all. If site 1
                        // has lanes 2 and 4 and site 2 has lanes 2 and 3, then lanes 2, 3 and 4
                        // are requested for each property and lanes 5 and 6 are skipped. A lane
                        // present at only one site is still passed, with null for the other.
                        if (adjSite1 != null || adjSite2 != null)
                        {
                            // A single true result from any lane or property is enough to keep the
                            // whole pair of rows.
                            if (this.CreateRowWithProperties(adjSite1, adjSite2, trSite1Row, trSite2Row, lsGapAcceptAdjTblRowMIMEVIANo[iRow]))
                                bRowAdded = true;
                        }
                    }
                }
                // The two site rows and their separator are added together or not at all, so a
                // block never shows one site without the other.
                if (bRowAdded)
                {
                    bCellAdded = true;
                    trgGapAcceptanceAdjsMajorRdNoOfLanes.Rows.Add(trSite1Row);
                    trgGapAcceptanceAdjsMajorRdNoOfLanes.Rows.Add(trSite2Row);
                    TableRow trLine = new TableRow();
                    // The separator is a single cell given the table's column count, added as its
                    // own row after each kept pair.
                    trLine.Cells.Add(createLineCell(iColumns));
                    trgGapAcceptanceAdjsMajorRdNoOfLanes.Rows.Add(trLine);
                }
            }

            #endregion

            #region Minor Through

            {
                // Same structure as the minor-left block, reading the minor-through adjustment
                // lists.
                bool bRowAdded = false;
                TableRow trSite1Row = new TableRow();
                TableRow trSite2Row = new TableRow();
                trSite1Row.Cells.Add(createSiteCell(_site1.Name, TextAlignment.Left, FontWeights.Bold));
                trSite2Row.Cells.Add(createSiteCell(_site2.Name, TextAlignment.Left, FontWeights.Bold));
                trSite1Row.Cells.Add(createValueCell(this.TryFindResource("dialogGapAcceptanceTabItemTwoWaySignControl_AdjForMajorRdNumOfLanes_MinorRdThru") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                trSite2Row.Cells.Add(createValueCell(this.TryFindResource("dialogGapAcceptanceTabItemTwoWaySignControl_AdjForMajorRdNumOfLanes_MinorRdThru") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                for (int iRow = 0; iRow < 2; iRow++)
                {
                    // Same lane range, 2 to 6; entries outside it never appear.
                    for (int lane = 2; lane < 7; lane++)
                    {
                        // First match per lane; null when a site has no entry for this lane count.
                        Twoway_signcontrol_adj_major_num_lane adjSite1 = _site1.SortedTwowaySigControlAdjNumLanes_MinorThrough.FirstOrDefault(adj => adj.Major_num_lane == lane);
                        Twoway_signcontrol_adj_major_num_lane adjSite2 = _site2.SortedTwowaySigControlAdjNumLanes_MinorThrough.FirstOrDefault(adj => adj.Major_num_lane == lane);
                        if (adjSite1 != null || adjSite2 != null)
                        {
                            if (this.CreateRowWithProperties(adjSite1, adjSite2, trSite1Row, trSite2Row, lsGapAcceptAdjTblRowMIMEVIANo[iRow]))
                                bRowAdded = true;
                        }
                    }
                }
                if (bRowAdded)
                {
                    bCellAdded = true;
                    trgGapAcceptanceAdjsMajorRdNoOfLanes.Rows.Add(trSite1Row);
                    trgGapAcceptanceAdjsMajorRdNoOfLanes.Rows.Add(trSite2Row);
                    TableRow trLine = new TableRow();
                    trLine.Cells.Add(createLineCell(iColumns));
                    trgGapAcceptanceAdjsMajorRdNoOfLanes.Rows.Add(trLine);
                }
            }

            #endregion

            #region Minor Right

            {
                // Same structure again, reading the minor-right adjustment lists.
                bool bRowAdded = false;
                TableRow trSite1Row = new TableRow();
                TableRow trSite2Row = new TableRow();
                trSite1Row.Cells.Add(createSiteCell(_site1.Name, TextAlignment.Left, FontWeights.Bold));
                trSite2Row.Cells.Add(createSiteCell(_site2.Name, TextAlignment.Left, FontWeights.Bold));
                trSite1Row.Cells.Add(createValueCell(this.TryFindResource("dialogGapAcceptanceTabItemTwoWaySignControl_AdjForMajorRdNumOfLanes_MinorRdRight") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                trSite2Row.Cells.Add(createValueCell(this.TryFindResource("dialogGapAcceptanceTabItemTwoWaySignControl_AdjForMajorRdNumOfLanes_MinorRdRight") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                for (int iRow = 0; iRow < 2; iRow++)
                {
                    for (int lane = 2; lane < 7; lane++)
                    {
                        // First match per lane; null when a site has no entry for this lane count.
                        Twoway_signcontrol_adj_major_num_lane adjSite1 = _site1.SortedTwowaySigControlAdjNumLanes_MinorRight.FirstOrDefault(adj => adj.Major_num_lane == lane);
                        Twoway_signcontrol_adj_major_num_lane adjSite2 = _site2.SortedTwowaySigControlAdjNumLanes_MinorRight.FirstOrDefault(adj => adj.Major_num_lane == lane);
                        if (adjSite1 != null || adjSite2 != null)
                        {
                            if (this.CreateRowWithProperties(adjSite1, adjSite2, trSite1Row, trSite2Row, lsGapAcceptAdjTblRowMIMEVIANo[iRow]))
                                bRowAdded = true;
                        }
                    }
                }
                if (bRowAdded)
                {
                    bCellAdded = true;
                    trgGapAcceptanceAdjsMajorRdNoOfLanes.Rows.Add(trSite1Row);
                    trgGapAcceptanceAdjsMajorRdNoOfLanes.Rows.Add(trSite2Row);
                    TableRow trLine = new TableRow();
                    trLine.Cells.Add(createLineCell(iColumns));
                    trgGapAcceptanceAdjsMajorRdNoOfLanes.Rows.Add(trLine);
                }
            }

            #endregion

            #region Major Turn

            {
                // Same structure again, reading the major-road turn adjustment lists, under the
                // major-turn label.
                bool bRowAdded = false;
                TableRow trSite1Row = new TableRow();
                TableRow trSite2Row = new TableRow();
                trSite1Row.Cells.Add(createSiteCell(_site1.Name, TextAlignment.Left, FontWeights.Bold));
                trSite2Row.Cells.Add(createSiteCell(_site2.Name, TextAlignment.Left, FontWeights.Bold));
                trSite1Row.Cells.Add(createValueCell(this.TryFindResource("dialogGapAcceptanceTabItemTwoWaySignControl_AdjForMajorRdNumOfLanes_MajorTurn") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                trSite2Row.Cells.Add(createValueCell(this.TryFindResource("dialogGapAcceptanceTabItemTwoWaySignControl_AdjForMajorRdNumOfLanes_MajorTurn") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                for (int iRow = 0; iRow < 2; iRow++)
                {
                    for (int lane = 2; lane < 7; lane++)
                    {
                        // First match per lane; null when a site has no entry for this lane count.
                        Twoway_signcontrol_adj_major_num_lane adjSite1 = _site1.SortedTwowaySigControlAdjNumLanes_Major.FirstOrDefault(adj => adj.Major_num_lane == lane);
                        Twoway_signcontrol_adj_major_num_lane adjSite2 = _site2.SortedTwowaySigControlAdjNumLanes_Major.FirstOrDefault(adj => adj.Major_num_lane == lane);
                        if (adjSite1 != null || adjSite2 != null)
                        {
                            if (this.CreateRowWithProperties(adjSite1, adjSite2, trSite1Row, trSite2Row, lsGapAcceptAdjTblRowMIMEVIANo[iRow]))
                                bRowAdded = true;
                        }
                    }
                }
                if (bRowAdded)
                {
                    bCellAdded = true;
                    trgGapAcceptanceAdjsMajorRdNoOfLanes.Rows.Add(trSite1Row);
                    trgGapAcceptanceAdjsMajorRdNoOfLanes.Rows.Add(trSite2Row);
                    TableRow trLine = new TableRow();
                    trLine.Cells.Add(createLineCell(iColumns));
                    trgGapAcceptanceAdjsMajorRdNoOfLanes.Rows.Add(trLine);
                }
            }

            #endregion

            (this.FindName("runGapAcceptAdjsMajorRdNoOfLanesFooter") as Run).Text = bCellAdded ? "" : "No Difference";
            // Padding is applied after all four blocks, so it reaches every row added in this
            // pass, separator rows included.
            applyRowLeftRightPadding(trgGapAcceptanceAdjsMajorRdNoOfLanes);
        }

        #endregion
    }
}
