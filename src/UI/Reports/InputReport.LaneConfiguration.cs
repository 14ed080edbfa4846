/*
 * Fills the input report's lane configuration table from the site's legs. The header unit runs are
 * set first, then the row group is emptied and rebuilt. For each leg in sorted order that has
 * items, a leg header row spanning the full width is added, followed by one row per leg item
 * ordered by Position. Each item row describes an approach lane, an exit lane or an island, and
 * each of those three branches emits 16 cells so the columns line up: five descriptive cells, five
 * lane dimension cells and six island cells. The not-applicable string fills whatever does not
 * apply, and padding is applied once the group is complete.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Documents;

using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Reports
{
    public partial class InputReport : BaseSiteFlowDocument
    {
        /// <summary>
        /// Both island width columns use the lane width unit string, the same unit as the full lane
        /// width column.
        /// </summary>
        private void populateLaneConfigurationTable()
        {
            (FindName("runFullLaneLengthUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_lane_length");
            (FindName("runFullLaneWidthUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_lane_width");
            (FindName("runFullLaneGradeUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_grade");

            (FindName("runIslandFrontWidthUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_lane_width");
            (FindName("runIslandBackWidthUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_lane_width");

            (FindName("runLaneConfigIsland") as Run).Text = TryFindResource("reportInputIslandShortStripIsland") as string;

            var laneConfigRows = FindName("rowGroupLaneConfig") as TableRowGroup;
            // Cleared first so that calling the method again rebuilds the table instead of
            // appending a second copy of every row.
            laneConfigRows.Rows.Clear();

            // The table's column count, used below so that each leg header cell spans the whole
            // row.
            var tableColumns = (FindName("tableLaneConfig") as Table).Columns.Count;

            // Length, width, grade and segment cells followed by the unused island columns
            void addLaneDimensionCells(TableRow laneRow, Lane lane)
            {
                // Length is shown only for lanes whose Configuration is 1, and any other value
                // gets the not-applicable string. Width and grade are always shown.
                if (lane.Configuration == 1)
                    laneRow.Cells.Add(createValueCell(lane.Length.ToString(), TextAlignment.Right));
                else
                    laneRow.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right));

                laneRow.Cells.Add(createValueCell(lane.Width.ToString(), TextAlignment.Right));
                laneRow.Cells.Add(createValueCell(lane.Grade.ToString(), TextAlignment.Right));

                if (lane.Configuration == 1)
                {
                    // The segment display id and a colour swatch from Segment0.Colour, also shown
                    // only for Configuration 1.
                    laneRow.Cells.Add(createValueCell(lane.Segment0.Display_id, TextAlignment.Center));
                    laneRow.Cells.Add(createValueCellColor(ConvertIntToColor(lane.Segment0.Colour)));
                }
                else
                {
                    laneRow.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Center));
                    laneRow.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Center));
                }

                // Six trailing cells fill the island columns: two right-aligned width columns,
                // then four centred ones. This makes lane rows end at the same count as island
                // rows: 5 + 5 + 6 = 16 cells.
                laneRow.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right));
                laneRow.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right));
                laneRow.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Center));
                laneRow.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Center));
                laneRow.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Center));
                laneRow.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Center));
            }

            // Legs are visited in the site's sorted order, and items within a leg by ascending
            // Position.
            foreach (Leg leg in Site.SortedLegs)
            {
                TableRow row;
                
                var rows = leg.Leg_items
                              .OrderBy(i => i.Position
                );

                // A leg with no items is skipped entirely, so it gets no header row either.
                if (rows == null || !rows.Any()) continue;

                row = new TableRow();
                // The header row is one cell holding the table built by createLegOrientNameTable,
                // spanning every column.
                TableCell cell = new TableCell(createLegOrientNameTable(leg));
                cell.ColumnSpan = tableColumns;
                cell.Style = TryFindResource("outputReportStyleTableCellLeg") as Style;
                row.Cells.Add(cell);
                laneConfigRows.Rows.Add(row);

                foreach (Leg_item rowInfo in rows)
                {
                    row = new TableRow();

                    // An item is checked for an approach lane first, then an exit lane, then an
                    // island, and only the first non-null one is used.
                    if (rowInfo.ApproachLane != null)
                    {
                        Lane slaneno = rowInfo.ApproachLane;
                        // Lane numbers are shown one-based, so Laneno 0 is formatted as 1 in the
                        // reportInputApproachLaneNumber text.
                        int entrylaneNo = rowInfo.ApproachLane.Laneno + 1;

                        row.Cells.Add(createValueCell(String.Format(TryFindResource("reportInputApproachLaneNumber") as string, entrylaneNo), TextAlignment.Left));

                        // Resource keys are built from numeric values; for example, Configuration
                        // 2 looks up enumLaneConfig_2.
                        row.Cells.Add(createValueCell(string.Format(TryFindResource("enumLaneConfig_" + slaneno.Configuration) as string), TextAlignment.Left));

                        row.Cells.Add(createValueCell(string.Format(TryFindResource("dialogtextGeometryLaneType_" + slaneno.Type) as string), TextAlignment.Center));

                        // On HCM sites, control type 2 uses the _HCM variant key,
                        // dialogtextGeometryLaneCtrl_2_HCM. Other types, and non-HCM sites, use
                        // the plain key.
                        row.Cells.Add(createValueCell(Site.Hcm && slaneno.Control_type == 2 ?
                                                          string.Format(TryFindResource("dialogtextGeometryLaneCtrl_" + slaneno.Control_type + "_HCM") as string) :
                                                          string.Format(TryFindResource("dialogtextGeometryLaneCtrl_" + slaneno.Control_type) as string),
                                                      TextAlignment.Center));

                        // The same HCM rule applies to slip lane control, read from the lane's
                        // approach. The cell is filled only for slip lanes and is not applicable
                        // otherwise.
                        bool slipHcm = Site.Hcm && slaneno.LaneApproach.Slip_control_type == 2;

                        row.Cells.Add(createValueCell(slaneno.IsSlipLane ?
                                                          slipHcm ?
                                                              String.Format(TryFindResource("dialogtextGeometrySlipLaneCtrl_" + slaneno.LaneApproach.Slip_control_type + "_HCM") as string) :
                                                              String.Format(TryFindResource("dialogtextGeometrySlipLaneCtrl_" + slaneno.LaneApproach.Slip_control_type) as string)
                                                                : _valueNAStr,
                                                      TextAlignment.Center));

                        addLaneDimensionCells(row, slaneno);
                    }
                    else if (rowInfo.ExitLane != null)
                    {
                        Lane elaneno = rowInfo.ExitLane;
                        int exitlaneNo = rowInfo.ExitLane.Laneno + 1;

                        // Contraflow exit lanes get a literal " (Contraflow)" suffix after the
                        // formatted exit lane number.
                        if (elaneno.IsContraflowLane)
                        {
                            row.Cells.Add(createValueCell($"{String.Format(TryFindResource("reportInputExitLaneNumber") as string, exitlaneNo)} (Contraflow)", TextAlignment.Left));
                        }
                        else
                        {
                            row.Cells.Add(createValueCell(string.Format(TryFindResource("reportInputExitLaneNumber") as string, exitlaneNo), TextAlignment.Left));
                        }

                        row.Cells.Add(createValueCell(string.Format(TryFindResource("enumLaneConfig_" + elaneno.Configuration) as string), TextAlignment.Left));

                        // Exit lanes have no type, control or slip control, so these three cells
                        // are not applicable.
                        row.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Center));
                        row.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Center));
                        row.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Center));

                        addLaneDimensionCells(row, elaneno);
                    }
                    else if (rowInfo.Island != null)
                    {
                        string islandLabel = "";

                        Island _island = rowInfo.Island;
                        // Island numbers are one-based in labels; for example, Island_no 2 of type
                        // 2 gives "Trglr Isl 3".
                        int islandNo = _island.Island_no + 1;

                        // Type values outside 1 to 3 leave the label empty, but the row still gets
                        // all its cells.
                        switch (_island.Type)
                        {
                            // Each strip island rewrites the shared island column header run. With
                            // several strip islands, the last one processed decides whether it
                            // reads as roundabout splitter or short strip.
                            case 1:  // Strip

                                (FindName("runLaneConfigIsland") as Run).Text = _island.Is_rou_splitter ?
                                                                                    TryFindResource("reportInputIslandRoundaboutSplitterIsland") as string :
                                                                                    TryFindResource("reportInputIslandShortStripIsland") as string;

                                islandLabel = _island.Is_rou_splitter ?
                                                  "Rou Splt Isl " + islandNo.ToString() :
                                                  "Strip Isl " + islandNo.ToString();
                                break;

                            case 2:

                                islandLabel = "Trglr Isl " + islandNo.ToString();
                                break;

                            case 3:

                                islandLabel = $"Sgl Isl {islandNo}";
                                break;
                        }

                        row.Cells.Add(createValueCell(islandLabel));

                        // After the label, nine not-applicable cells cover the remaining
                        // descriptive and lane dimension columns.
                        row.Cells.Add(createValueCell(_valueNAStr));
                        row.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Center));
                        row.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Center));
                        row.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Center));
                        row.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right));
                        row.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right));
                        row.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right));
                        row.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Center));
                        row.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Center));

                        // Roundabout splitter islands show "-" for front width, while back width
                        // is shown for every island.
                        row.Cells.Add(createValueCell(_island.Is_rou_splitter ? "-" : _island.Width.ToString(), TextAlignment.Right));
                        row.Cells.Add(createValueCell(_island.Width_back.ToString(), TextAlignment.Right));
                        row.Cells.Add(createValueCell(String.Format(TryFindResource("dialogtextGeometryFillStyle_" + _island.Fill_style) as string), TextAlignment.Center));
                        // The connected island's short display name appears only when one is
                        // linked.
                        row.Cells.Add(createValueCell(_island.ConnectedIsland != null ? _island.ConnectedIsland_ShortName_ForDisplay_Str : _valueNAStr, TextAlignment.Center));
                        row.Cells.Add(createValueCell(_island.Is_pedstage_separator ? _valueTrueStr : _valueFalseStr, TextAlignment.Center));
                        row.Cells.Add(createValueCell(_island.Is_short ? _valueTrueStr : _valueFalseStr, TextAlignment.Center));
                    }

                    // The row is added even when the item has no approach lane, exit lane or
                    // island, in which case it has no cells.
                    laneConfigRows.Rows.Add(row);
                }
            }

            // This runs after every row exists, so the padding pass sees the complete group, leg
            // header rows included.
            applyRowLeftRightPadding(laneConfigRows);
        }

    }
}
