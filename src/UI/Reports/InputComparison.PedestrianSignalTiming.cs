/*
 * Builds the pedestrian signal-timing part of a two-site comparison report as rows of a
 * flow-document table. The diagonal crossing is compared first. After that, each leg is matched by
 * orientation and each pedestrian movement type on it is compared, with a second pass for a staged
 * sibling movement. Each block uses a pair of rows, one per site, and each data item appends a
 * cell to both rows and reports whether the values differ. A block reaches the table only when
 * some item differs, and a shared flag collecting those results picks the footer text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using System.Windows.Media;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Reports
{
    /// <summary>
    /// Class to host code for InputComparison for pedestrian components.
    /// </summary>
    public partial class InputComparison : BaseSite2FlowDocument
    {
        /// <summary>
        /// Only does its work when both sites are signalised. In that case the row group is cleared
        /// and refilled, so a repeat call rebuilds the table rather than adding to it.
        /// </summary>
        private void populatePedestrianMovDataSignalTimingTable()
        {
            // Set by a difference in the diagonal block or in any leg block and never reset, so it
            // ends true if anything anywhere differed.
            bool def;
            TableRowGroup rowGroup;
            int tableColumnCount;
            List<String> pedDiagonalRowItems;
            TableRow dataRow1, dataRow2;
            String site1PedDataItemValue, site2PedDataItemValue;
            List<String> pedMovDataItems;
            float pedMovDataItemValue;
            int orientation;
            bool legWithoutDiff;
            Leg site1Leg, site2Leg;
            TableRow site1DataRow;
            TableCell legCell;
            int pedMovType;
            Movement_ped site1PedMov, site2PedMov;
            int siteLoopCounter, signalGroupsCount;
            bool rowDiff;
            TableRow row1, row2;
            TableRow rowOuter;

            // Leaves before the row group is cleared and before any unit label is written, so only
            // the footer changes for unsignalised sites.
            if (!_site1.IsSignals || !_site2.IsSignals)
            {
                (FindName("runPedSigTimFooter") as Run).Text = "Data Not Applicable To Both Sites";
                return;
            }

            #region Get Data
            def = false;
            rowGroup = base.FindName("rowGroupPedestriansSignalTiming") as TableRowGroup;
            rowGroup.Rows.Clear();
            // The column count sets the span of the leg heading cells and of the separator line
            // cells, so they stretch across the whole table.
            tableColumnCount = (base.FindName("tablePedestriansSignalTiming") as Table).Columns.Count;
            pedDiagonalRowItems = null;

            (base.FindName("runPedMinGreenUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_green_time_minimum_peds");
            (base.FindName("runPedMaxGreenUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_green_time_maximum_peds");
            (base.FindName("runPedActuationUnit") as Run).Text = "%";
            (base.FindName("runPedCrossingSpeedUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_ped_crossing_speed");
            (base.FindName("runPedMinWalkTimeUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_walk_time_minimum");
            (base.FindName("runPedMinClearanceTimeUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_clearance_time_minimum");
            (base.FindName("runPedClearanceTime1") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_clearance1_time");
            (base.FindName("runPedClearanceTime2") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_clearance2_time");
            (base.FindName("runPedStartLossUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_start_loss_peds");
            (base.FindName("runPedEndGainUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_end_gain_peds");
            #endregion
            #region Create header row
            // Every comparison below appends cells to both rows together, which keeps the two site
            // rows aligned with the table's columns.
            dataRow1 = new TableRow();
            dataRow2 = new TableRow();
            dataRow1.Cells.Add(createSiteCell(_site1.Name, TextAlignment.Left, FontWeights.Bold));
            dataRow2.Cells.Add(createSiteCell(_site2.Name, TextAlignment.Left, FontWeights.Bold));
            #endregion
            #region Diagonal crossing data
            // A diagonal crossing whose Exists flag is false is passed as null, so it is handled
            // exactly like a site with no diagonal crossing.
            if (CreateRowWithProperties(_site1.MovementPedDiagonalCrossing?.Exists ?? false ? _site1.MovementPedDiagonalCrossing : null,
                _site2.MovementPedDiagonalCrossing?.Exists ?? false ? _site2.MovementPedDiagonalCrossing : null,
                dataRow1, dataRow2, new String[] { "Type|enumSIPedMovType" }))
            {
                def = true;
            }

            // The minimum green time is only compared for a side whose user flag is set. Otherwise
            // that side is passed as null for this item, just as if the crossing did not exist.
            if (CreateRowWithProperties(_site1.MovementPedDiagonalCrossing?.Exists ?? false ? _site1.MovementPedDiagonalCrossing.Minimum_green_time_user ? _site1.MovementPedDiagonalCrossing : null : null,
                _site2.MovementPedDiagonalCrossing?.Exists ?? false ?
                _site2.MovementPedDiagonalCrossing.Minimum_green_time_user ?
                _site2.MovementPedDiagonalCrossing : null : null,
                dataRow1, dataRow2, new String[] { "Minimum_green_time" }))
            {
                def = true;
            }

            // Same gating as the minimum green time, using the maximum green time user flag.
            if (CreateRowWithProperties(_site1.MovementPedDiagonalCrossing?.Exists ?? false ? _site1.MovementPedDiagonalCrossing.Maximum_green_time_user ? _site1.MovementPedDiagonalCrossing : null : null,
                _site2.MovementPedDiagonalCrossing?.Exists ?? false ?
                _site2.MovementPedDiagonalCrossing.Maximum_green_time_user ?
                _site2.MovementPedDiagonalCrossing : null : null,
                dataRow1, dataRow2, new String[] { "Maximum_green_time" }))
            {
                def = true;
            }

            #region Actuation
            // Actuation is built as strings by the local helper rather than by property name,
            // because its shown value depends on the actuation option.
            site1PedDataItemValue = getActuationValue(_site1.MovementPedDiagonalCrossing?.Exists ?? false ? _site1.MovementPedDiagonalCrossing : null);
            site2PedDataItemValue = getActuationValue(_site2.MovementPedDiagonalCrossing?.Exists ?? false ? _site2.MovementPedDiagonalCrossing : null);

            // In underlying-model mode, site 2 shows the model's pedestrian actuation percent
            // instead of its own value. If site 1 is not applicable, both sides get the same
            // not-applicable string and cannot differ. Example: site 1 with option 2 and 30,
            // against a model Actuation_percent of 25, gives "30" and "25", which is highlighted.
            if (_compareUnderlyingModel)
            {
                if (site1PedDataItemValue == _valueNAStr)
                {
                    site2PedDataItemValue = site1PedDataItemValue;
                }
                else
                {
                    // The same model movement value is used here, for every leg movement below,
                    // and for both sites' passes.
                    pedMovDataItemValue = _site2.Model.ModelMovementPed.Actuation_percent;
                    site2PedDataItemValue = pedMovDataItemValue.ToString();
                }
            }

            // addValueCells returns true only when the two strings differ; that result is folded
            // into the block flag like the other comparisons.
            if (addValueCells(dataRow1, dataRow2, site1PedDataItemValue, site2PedDataItemValue))
            {
                def = true;
            }
            #endregion

            // These items are passed without any user-flag gating, so they are compared whenever
            // the crossing exists.
            pedDiagonalRowItems = new List<String>(new String[] { "Is_walk_time_extended",
                        "Is_high_priority", "Crossing_speed", "Minimum_walk_time",
                        "Minimum_clearance_time" });
            if (CreateRowWithProperties(_site1.MovementPedDiagonalCrossing?.Exists ?? false ? _site1.MovementPedDiagonalCrossing : null,
                _site2.MovementPedDiagonalCrossing?.Exists ?? false ? _site2.MovementPedDiagonalCrossing : null,
                dataRow1, dataRow2, pedDiagonalRowItems.ToArray()))
            {
                def = true;
            }

            // Clearance 1 is gated by its user flag in the same way as the green times.
            if (CreateRowWithProperties(_site1.MovementPedDiagonalCrossing?.Exists ?? false ? _site1.MovementPedDiagonalCrossing.Clearance1_time_user ? _site1.MovementPedDiagonalCrossing : null : null,
                    _site2.MovementPedDiagonalCrossing?.Exists ?? false ?
                    _site2.MovementPedDiagonalCrossing.Clearance1_time_user ?
                    _site2.MovementPedDiagonalCrossing : null : null,
                    dataRow1, dataRow2, new String[] { "Clearance1_time" }))
            {
                def = true;
            }

            #region Clearance2_Time
            // Clearance 2 goes through a helper because its option can show a colour word instead
            // of a time. Example: a crossing with Clearance2_time_option 1 shows the yellow string
            // whatever its stored time is.
            site1PedDataItemValue = getClearance2Value(_site1.MovementPedDiagonalCrossing?.Exists ?? false ? _site1.MovementPedDiagonalCrossing : null);
            site2PedDataItemValue = getClearance2Value(_site2.MovementPedDiagonalCrossing?.Exists ?? false ? _site2.MovementPedDiagonalCrossing : null);

            // Same underlying-model substitution as for actuation, using the model's
            // Clearance2_time.
            if (_compareUnderlyingModel)
            {
                if (site1PedDataItemValue == _valueNAStr)
                {
                    site2PedDataItemValue = site1PedDataItemValue;
                }
                else
                {
                    pedMovDataItemValue = _site2.Model.ModelMovementPed.Clearance2_time;
                    site2PedDataItemValue = pedMovDataItemValue.ToString();
                }
            }

            if (addValueCells(dataRow1, dataRow2, site1PedDataItemValue, site2PedDataItemValue))
            {
                def = true;
            }
            #endregion

            pedMovDataItems = new List<String>(new String[] { "Start_loss", "End_gain" });
            if (CreateRowWithProperties(_site1.MovementPedDiagonalCrossing?.Exists ?? false ? _site1.MovementPedDiagonalCrossing : null,
                    _site2.MovementPedDiagonalCrossing?.Exists ?? false ? _site2.MovementPedDiagonalCrossing : null,
                    dataRow1, dataRow2, pedMovDataItems.ToArray()))
            {
                def = true;
            }

            // The diagonal site rows and a full-width separator line are only added when some item
            // differed; otherwise the built rows are dropped.
            if (def)
            {
                rowGroup.Rows.Add(dataRow1);
                rowGroup.Rows.Add(dataRow2);
                rowOuter = new TableRow();
                rowOuter.Cells.Add(createLineCell(tableColumnCount));
                rowGroup.Rows.Add(rowOuter);
            }
            #endregion
            #region Leg crossings
            // Orientations 0 to 7 are tried in order. Each site uses the first of its sorted legs
            // with that orientation, so a second leg with the same orientation is not compared.
            for (orientation = 0; orientation < 8; orientation++)
            {
                legWithoutDiff = true;

                #region Conflict Leg Matching
                site1Leg = _site1.SortedLegs.FirstOrDefault<Leg>(leg => (int)leg.Orientation == orientation);
                site2Leg = _site2.SortedLegs.FirstOrDefault<Leg>(leg => (int)leg.Orientation == orientation);
                // An orientation that neither site has produces no rows at all.
                if (site1Leg == null && site2Leg == null)
                {
                    continue;
                }
                #endregion
                #region Leg Name Row
                // The leg heading is added before its movements so that it sits above their rows.
                // It is taken out again at the end if no movement under it showed a difference.
                site1DataRow = new TableRow();
                // The heading uses site 1's leg when present, else site 2's, so a leg that exists
                // in only one site still gets a title.
                legCell = new TableCell(createLegOrientNameTable(site1Leg ?? site2Leg));
                legCell.ColumnSpan = tableColumnCount;
                legCell.Style = base.TryFindResource("outputReportStyleTableCellLeg") as Style;
                site1DataRow.Cells.Add(legCell);
                rowGroup.Rows.Add(site1DataRow);
                #endregion

                // Movement types 1 to 3 are compared, using the first sorted movement of each type
                // on each paired leg; a missing leg gives a null movement through the
                // null-conditional lookup.
                for (pedMovType = 1; pedMovType < 4; pedMovType++)
                {
                    #region PedMovTypes
                    site1PedMov = site1Leg?.SortedPedMovs.FirstOrDefault<Movement_ped>(pedMov => pedMov.Type == pedMovType);
                    site2PedMov = site2Leg?.SortedPedMovs.FirstOrDefault<Movement_ped>(pedMov => pedMov.Type == pedMovType);
                    if (site1PedMov == null && site2PedMov == null)
                    {
                        continue;
                    }
                    // Only site 1 is checked here. A type 2 movement on site 1 without a slip-lane
                    // signal crossing skips the whole type, even when site 2 has one.
                    if (site1PedMov != null && site1PedMov.Type == 2 && !site1PedMov.SlipLaneSignalCrossingExists)
                    {
                        continue;
                    }
                    #endregion

                    // Two passes are made when either site's movement is a staged type 3 with a
                    // sibling and a non-default main crossing volume option. The second pass
                    // compares the siblings.
                    signalGroupsCount = hasStagedSibling(site1PedMov) || hasStagedSibling(site2PedMov) ? 2 : 1;

                    for (siteLoopCounter = 1; siteLoopCounter <= signalGroupsCount; siteLoopCounter++)
                    {
                        #region Movement Staged
                        if (siteLoopCounter == 2)
                        {
                            // getStagedSibling checks neither the type nor the sibling, so a side
                            // can become null in the second pass and then shows as missing.
                            // Reassigning the variables is harmless because they are looked up
                            // again for the next type.
                            site1PedMov = getStagedSibling(site1PedMov);
                            site2PedMov = getStagedSibling(site2PedMov);
                        }
                        #endregion
                        #region Site Name Rows
                        // Each pass gets its own pair of site rows and its own difference flag, so
                        // a staged sibling can be shown while the main movement is hidden, or the
                        // other way round.
                        rowDiff = false;
                        row1 = new TableRow();
                        row2 = new TableRow();
                        row1.Cells.Add(createSiteCell(_site1.Name, TextAlignment.Left, FontWeights.Bold));
                        row2.Cells.Add(createSiteCell(_site2.Name, TextAlignment.Left, FontWeights.Bold));
                        #endregion
                        #region Datarow for Type, Minimum Green Time, Maximum Green Time, Actuation

                        // The type is compared through its display string.
                        if (CreateRowWithProperties(site1PedMov, site2PedMov, row1, row2, new String[] { "TypeString" }))
                        {
                            rowDiff = true;
                        }

                        // As in the diagonal block, a green time without its user flag is treated
                        // as absent for that side.
                        if (CreateRowWithProperties(site1PedMov == null ? null : site1PedMov.Minimum_green_time_user ? site1PedMov : null,
                                site2PedMov == null ? null : site2PedMov.Minimum_green_time_user ? site2PedMov : null, row1, row2, new String[] { "Minimum_green_time" }))
                        {
                            rowDiff = true;
                        }

                        if (CreateRowWithProperties(site1PedMov == null ? null : site1PedMov.Maximum_green_time_user ? site1PedMov : null,
                                site2PedMov == null ? null : site2PedMov.Maximum_green_time_user ? site2PedMov : null, row1, row2, new String[] { "Maximum_green_time" }))
                        {
                            rowDiff = true;
                        }

                        site1PedDataItemValue = getActuationValue(site1PedMov);
                        site2PedDataItemValue = getActuationValue(site2PedMov);

                        // Same underlying-model substitution as in the diagonal block, with the
                        // single model actuation percent for every leg movement.
                        if (_compareUnderlyingModel)
                        {
                            if (site1PedDataItemValue == _valueNAStr)
                            {
                                site2PedDataItemValue = site1PedDataItemValue;
                            }
                            else
                            {
                                pedMovDataItemValue = _site2.Model.ModelMovementPed.Actuation_percent;
                                site2PedDataItemValue = pedMovDataItemValue.ToString();
                            }
                        }

                        if (addValueCells(row1, row2, site1PedDataItemValue, site2PedDataItemValue))
                        {
                            rowDiff = true;
                        }
                        #endregion
                        #region Datarow for Crossing Speed, Minimum Walk Time, Clearance Times

                        pedDiagonalRowItems = new List<String>(new String[] { "Is_walk_time_extended",
                                "Is_high_priority", "Crossing_speed", "Minimum_walk_time",
                                "Minimum_clearance_time" });
                        // Same ungated items as the diagonal block.
                        if (CreateRowWithProperties(site1PedMov, site2PedMov, row1, row2, pedDiagonalRowItems.ToArray()))
                        {
                            rowDiff = true;
                        }

                        // Clearance 1 is only compared where its user flag is set.
                        if (CreateRowWithProperties(site1PedMov == null ? null : site1PedMov.Clearance1_time_user ? site1PedMov : null,
                                site2PedMov == null ? null : site2PedMov.Clearance1_time_user ? site2PedMov : null, row1, row2, new String[] { "Clearance1_time" }))
                        {
                            rowDiff = true;
                        }

                        site1PedDataItemValue = getClearance2Value(site1PedMov);
                        site2PedDataItemValue = getClearance2Value(site2PedMov);

                        // The model's Clearance2_time replaces site 2's value unless site 1 is not
                        // applicable.
                        if (_compareUnderlyingModel)
                        {
                            if (site1PedDataItemValue == _valueNAStr)
                            {
                                site2PedDataItemValue = site1PedDataItemValue;
                            }
                            else
                            {
                                pedMovDataItemValue = _site2.Model.ModelMovementPed.Clearance2_time;
                                site2PedDataItemValue = pedMovDataItemValue.ToString();
                            }
                        }

                        if (addValueCells(row1, row2, site1PedDataItemValue, site2PedDataItemValue))
                        {
                            rowDiff = true;
                        }
                        #endregion
                        #region data rows specific for signal settings

                        pedMovDataItems = new List<String>(new String[] { "Start_loss", "End_gain" });
                        // Start loss and end gain close each pass, so they form the last columns
                        // of the pair.
                        if (CreateRowWithProperties(site1PedMov, site2PedMov, row1, row2, pedMovDataItems.ToArray()))
                        {
                            rowDiff = true;
                        }
                        #endregion data rows specific for signal settings
                        #region Display rows
                        // Any difference in this pass marks the report as having differences and
                        // keeps the leg heading. The pass's two rows and a separator line are then
                        // appended after any earlier passes of this leg.
                        if (rowDiff)
                        {
                            def = true;
                            legWithoutDiff = false;
                            rowGroup.Rows.Add(row1);
                            rowGroup.Rows.Add(row2);
                            rowOuter = new TableRow();
                            rowOuter.Cells.Add(createLineCell(tableColumnCount));
                            rowGroup.Rows.Add(rowOuter);
                        }
                        #endregion
                    }
                }

                // Removes the heading added earlier when every movement pass on this leg matched,
                // so matching legs leave no trace in the table.
                if (legWithoutDiff)
                {
                    rowGroup.Rows.Remove(site1DataRow);
                }
            }
            #endregion

            #region Add Footer

            (FindName("runPedSigTimFooter") as Run).Text = def ?"": "No Difference";
            #endregion
            // Padding is applied once, after all rows are in place, so it also reaches headings
            // and separator lines.
            applyRowLeftRightPadding(rowGroup);
            #region Local Functions

            // Maps the actuation option to display text: 2 gives the percent, 0 gives the none
            // string, and any other option or a null movement gives not-applicable. Example:
            // option 2 with 40.5 shows "40.5".
            String getActuationValue(Movement_ped pedMov)
            {
                float actuationValue;
                if (pedMov == null)
                {
                    return _valueNAStr;
                }
                if (pedMov.Actuation_option == 2)
                {
                    actuationValue = pedMov.Actuation_percent;
                    return actuationValue.ToString();
                }
                if (pedMov.Actuation_option == 0)
                {
                    return _valueNone;
                }
                return _valueNAStr;
            }

            // Maps the clearance 2 option: 0 gives the stored time, 1 gives the yellow string, and
            // any other value gives the green string. A null movement gives not-applicable.
            String getClearance2Value(Movement_ped pedMov)
            {
                float clearanceValue;
                if (pedMov == null)
                {
                    return _valueNAStr;
                }
                if (pedMov.Clearance2_time_option == 0)
                {
                    clearanceValue = pedMov.Clearance2_time;
                    return clearanceValue.ToString();
                }
                if (pedMov.Clearance2_time_option == 1)
                {
                    return _valueYellow;
                }
                return _valueGreen;
            }

            // True only for a type 3 movement with a staged sibling whose origin leg's main
            // crossing volume option is not the enum's default.
            bool hasStagedSibling(Movement_ped pedMov)
            {
                return pedMov != null && pedMov.Type == 3 && pedMov.SiblingMovementStaged != null &&
                    pedMov.OriginLeg.PedMainCrossingVolumeOption != default(enumSIPedMovMainCrossingVolumeOptions);
            }

            // Gives the sibling whenever the origin leg's volume option is non-default, without
            // rechecking the type. The result can be null, which the later comparisons treat as a
            // missing movement.
            Movement_ped getStagedSibling(Movement_ped pedMov)
            {
                if (pedMov == null || pedMov.OriginLeg.PedMainCrossingVolumeOption == default(enumSIPedMovMainCrossingVolumeOptions))
                {
                    return null;
                }
                return pedMov.SiblingMovementStaged;
            }

            // String.CompareTo is a culture-sensitive comparison, so identical strings always
            // count as equal. Equal values get plain centred cells, while differing values are
            // highlighted in red for site 1 and blue for site 2. The return value tells the caller
            // whether they differed.
            bool addValueCells(TableRow siteRow1, TableRow siteRow2, String site1Value, String site2Value)
            {
                if (site1Value.CompareTo(site2Value) == 0)
                {
                    siteRow1.Cells.Add(createValueCell(site1Value, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                    siteRow2.Cells.Add(createValueCell(site2Value, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                    return false;
                }
                siteRow1.Cells.Add(createHighLightedCell(site1Value, TextAlignment.Center, Brushes.Red, true));
                siteRow2.Cells.Add(createHighLightedCell(site2Value, TextAlignment.Center, Brushes.Blue, true));
                return true;
            }
            #endregion

        }
    }
}
