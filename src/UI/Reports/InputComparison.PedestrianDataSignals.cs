/*
 * Fills the signals pedestrian section of a two-site input comparison report, placing the
 * pedestrian movement inputs of both sites side by side. The diagonal crossing comes first, then
 * the legs in orientation order and, within each leg, the pedestrian movement types, including the
 * second stage of a staged crossing. Each group builds its own pair of rows headed by the two site
 * names and passes each site's object, or null where that site has no applicable value, to
 * CreateRowWithProperties. A group's rows and a rule line are appended only if one of those calls
 * returns true, and the shared anyToDisplay flag picks the footer text.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.Reports
{
  public partial class InputComparison : Controls.BaseSite2FlowDocument
  {
    /// <summary>
    /// Builds the whole table from scratch on each call, setting the unit labels, the rows and the
    /// footer run from the current _site1 and _site2.
    /// </summary>
    private void populatePedestrianMovDataSignalTable()
    {
      // Both sites must be signal sites; otherwise only the footer message is set, and the rows
      // already in the table are left as they are.
      if (!_site1.IsSignals || !_site2.IsSignals)
      {
        (FindName("runPedSignalFooter") as Run).Text = "Data Not Applicable To Both Sites";
        return;
      }

      // Set when any group adds something to show, whether the diagonal crossing or any leg
      // movement; at the end it chooses between an empty footer and "No Difference".
      bool anyToDisplay = false;

      TableRowGroup rowGroup = FindName("rowGroupPedestriansSignal") as TableRowGroup;
      // Clearing first stops a repeated call from appending a second copy of every row.
      rowGroup.Rows.Clear();
      int columnsCount = (FindName("tablePedestriansSignal") as Table).Columns.Count;

      List<string> dataItems = null;

      (FindName("runPedRou_CrossingDistanceUnitSignal") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_ped_crossing_distance");
      (FindName("runPedRou_ConflictZoneLengthUnitSignal") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_ped_conflict_zone_length");
      (FindName("runPedRou_OppngPedFacUnitSignal") as Run).Text = Site.GetNumericDataItemsUnitsString("");
      (FindName("runPedRou_DegSatnUnitSignal") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_practical_degree_of_saturation");
      (FindName("runPedRou_SaturationFlowUnitSignal") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_saturation_flow_peds");
      (FindName("runPedRou_WalkingSpeedUnitSignal") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_ped_crossing_speed");
      (FindName("runPedRou_AppTravDistanceUnitSignal") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_approach_travel_distance_peds");
      (FindName("runPedRou_DownstrDistanceUnitSignal") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_downstream_distance_peds");
      (FindName("runPedRou_QueueSpaceUnitSignal") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_queue_space_ped");

      // Row pair for the diagonal crossing, one per site, each starting with a bold site-name
      // cell; CreateRowWithProperties is handed these rows for every diagonal crossing call below.
      TableRow headerRow1 = new TableRow();
      TableRow headerRow2 = new TableRow();
      headerRow1.Cells.Add(createSiteCell(_site1.Name, TextAlignment.Left, FontWeights.Bold));
      headerRow2.Cells.Add(createSiteCell(_site2.Name, TextAlignment.Left, FontWeights.Bold));

      // The property list is rebuilt before each group because the same variable is reused for the
      // diagonal crossing and for every leg movement.
      dataItems = new List<string>() { "Type|enumSIPedMovType", "Display_id" };

      // diagonal crossing
      if (CreateRowWithProperties(_site1.MovementPedDiagonalCrossing is not null && _site1.MovementPedDiagonalCrossing.Exists ? _site1.MovementPedDiagonalCrossing : null,
                                  _site2.MovementPedDiagonalCrossing is not null && _site2.MovementPedDiagonalCrossing.Exists ? _site2.MovementPedDiagonalCrossing : null,
                                  headerRow1, headerRow2, dataItems.ToArray()))
      {
        anyToDisplay = true;
      }

      // Crossing distance is compared only for a site whose diagonal crossing exists and has its
      // user flag set; a site failing that check is passed as null.
      if (CreateRowWithProperties(_site1.MovementPedDiagonalCrossing is not null && _site1.MovementPedDiagonalCrossing.Exists && _site1.MovementPedDiagonalCrossing.Crossing_distance_user ? _site1.MovementPedDiagonalCrossing : null,
                                  _site2.MovementPedDiagonalCrossing is not null && _site2.MovementPedDiagonalCrossing.Exists && _site2.MovementPedDiagonalCrossing.Crossing_distance_user ? _site2.MovementPedDiagonalCrossing : null,
                                  headerRow1, headerRow2, new string[] { "Crossing_distance" }))
      {
        anyToDisplay = true;
      }

      // These two calls pass null for both sites and an empty property name, and their results are
      // ignored, so they never change anyToDisplay.
      CreateRowWithProperties(null, null, headerRow1, headerRow2, new string[] { "" });
      CreateRowWithProperties(null, null, headerRow1, headerRow2, new string[] { "" });

      // Practical degree of saturation follows the same rule as crossing distance: the crossing
      // must exist and its own user flag must be set.
      if (CreateRowWithProperties(_site1.MovementPedDiagonalCrossing is not null && _site1.MovementPedDiagonalCrossing.Exists && _site1.MovementPedDiagonalCrossing.Practical_degree_of_saturation_user ? _site1.MovementPedDiagonalCrossing : null,
                                  _site2.MovementPedDiagonalCrossing is not null && _site2.MovementPedDiagonalCrossing.Exists && _site2.MovementPedDiagonalCrossing.Practical_degree_of_saturation_user ? _site2.MovementPedDiagonalCrossing : null,
                                  headerRow1, headerRow2, new string[] { "Practical_degree_of_saturation" }))
      {
        anyToDisplay = true;
      }

      // These five properties are compared whenever the diagonal crossing exists, with no
      // per-property user flag.
      dataItems = new List<string>() { "Saturation_flow_rate", "Walking_speed", "Approach_distance", "Exit_distance", "Queue_space" };

      if (CreateRowWithProperties(_site1.MovementPedDiagonalCrossing is not null && _site1.MovementPedDiagonalCrossing.Exists ? _site1.MovementPedDiagonalCrossing : null,
                                  _site2.MovementPedDiagonalCrossing is not null && _site2.MovementPedDiagonalCrossing.Exists ? _site2.MovementPedDiagonalCrossing : null,
                                  headerRow1, headerRow2, dataItems.ToArray()))
      {
        anyToDisplay = true;
      }

      // At this point the flag reflects only the diagonal crossing calls, so the diagonal rows and
      // their rule line are added only if one of them returned true.
      if (anyToDisplay)
      {
        rowGroup.Rows.Add(headerRow1);
        rowGroup.Rows.Add(headerRow2);

        TableRow lineRow = new TableRow();
        lineRow.Cells.Add(createLineCell(columnsCount));
        rowGroup.Rows.Add(lineRow);
      }

      // movements on each leg
      for (int orientation = 0; orientation < 8; orientation++)
      {
        bool legRowsEmpty = true;

        // Leg orientation is cast to int and matched against the loop index 0 to 7; a site without
        // a leg at that orientation yields null.
        Leg refLeg1 = _site1.SortedLegs.FirstOrDefault(leg => (int)leg.Orientation == orientation);
        Leg refLeg2 = _site2.SortedLegs.FirstOrDefault(leg => (int)leg.Orientation == orientation);

        if (refLeg1 is not null || refLeg2 is not null)
        {
          // The leg header is added before the leg's movement rows so that it sits above them, and
          // is removed again if none of them are added.
          TableRow orientHeaderRow = new TableRow();
          // The header uses site 1's leg when it exists and otherwise site 2's, so a leg found in
          // only one site still gets a header.
          TableCell orientHeaderCell = new TableCell(createLegOrientNameTable(refLeg1 is not null ? refLeg1 : refLeg2));
          orientHeaderCell.ColumnSpan = columnsCount;
          orientHeaderCell.Style = TryFindResource("outputReportStyleTableCellLeg") as Style;
          orientHeaderRow.Cells.Add(orientHeaderCell);
          rowGroup.Rows.Add(orientHeaderRow);

          // Movement types 1 to 3 are looked up on each leg; a type missing from both sites is
          // skipped.
          for (int type = 1; type < 4; type++)
          {
            Movement_ped ref_ped_mov_1 = refLeg1?.SortedPedMovs.FirstOrDefault(mov => mov.Type == type);
            Movement_ped ref_ped_mov_2 = refLeg2?.SortedPedMovs.FirstOrDefault(mov => mov.Type == type);

            if (ref_ped_mov_1 is null && ref_ped_mov_2 is null)
            {
              continue;
            }

            // a staged crossing with a sibling movement gets a second row
            int stagesCount = 1;
            // A second stage is shown when either site's movement is type 3, has a staged sibling
            // and its origin leg is not set to SingleStage. For example, site 1 two-stage with a
            // sibling and site 2 single-stage gives stagesCount 2.
            if ((ref_ped_mov_1 is not null && ref_ped_mov_1.Type == 3 && ref_ped_mov_1.SiblingMovementStaged is not null &&
                 ref_ped_mov_1.OriginLeg.PedMainCrossingVolumeOption != enumSIPedMovMainCrossingVolumeOptions.SingleStage) ||
                (ref_ped_mov_2 is not null && ref_ped_mov_2.Type == 3 && ref_ped_mov_2.SiblingMovementStaged is not null &&
                 ref_ped_mov_2.OriginLeg.PedMainCrossingVolumeOption != enumSIPedMovMainCrossingVolumeOptions.SingleStage))
            {
              stagesCount = 2;
            }

            for (int stage = 1; stage <= stagesCount; stage++)
            {
              if (stage == 2)
              {
                // In stage 2 each site switches to its sibling movement, or to null if its leg is
                // SingleStage. In the example above, site 1 shows its sibling and site 2 gets
                // null, so only site 1 has values in that row pair.
                ref_ped_mov_1 = (ref_ped_mov_1 is not null && ref_ped_mov_1.OriginLeg.PedMainCrossingVolumeOption != enumSIPedMovMainCrossingVolumeOptions.SingleStage) ? ref_ped_mov_1.SiblingMovementStaged : null;
                ref_ped_mov_2 = (ref_ped_mov_2 is not null && ref_ped_mov_2.OriginLeg.PedMainCrossingVolumeOption != enumSIPedMovMainCrossingVolumeOptions.SingleStage) ? ref_ped_mov_2.SiblingMovementStaged : null;
              }

              // Each stage builds its own row pair and flag, so stage 1 and stage 2 are appended
              // independently.
              bool anyMovementChanges = false;

              TableRow movHeaderRow1 = new TableRow();
              TableRow movHeaderRow2 = new TableRow();
              movHeaderRow1.Cells.Add(createSiteCell(_site1.Name, TextAlignment.Left, FontWeights.Bold));
              movHeaderRow2.Cells.Add(createSiteCell(_site2.Name, TextAlignment.Left, FontWeights.Bold));

              dataItems = new List<string>() { "TypeString", "Display_id" };

              if (CreateRowWithProperties(ref_ped_mov_1, ref_ped_mov_2, movHeaderRow1, movHeaderRow2, dataItems.ToArray()))
              {
                anyMovementChanges = true;
              }

              // Crossing distance applies only without a slip-lane zebra crossing and only when
              // the movement's user flag is set.
              if (CreateRowWithProperties(ref_ped_mov_1 is not null && !ref_ped_mov_1.SlipLaneZebraCrossingExists && ref_ped_mov_1.Crossing_distance_user ? ref_ped_mov_1 : null,
                                          ref_ped_mov_2 is not null && !ref_ped_mov_2.SlipLaneZebraCrossingExists && ref_ped_mov_2.Crossing_distance_user ? ref_ped_mov_2 : null,
                                          movHeaderRow1, movHeaderRow2, new string[] { "Crossing_distance" }))
              {
                anyMovementChanges = true;
              }

              // Conflict zone length is the zebra-crossing case of the distance: it requires a
              // slip-lane zebra crossing and its own user flag.
              if (CreateRowWithProperties(ref_ped_mov_1 is not null && ref_ped_mov_1.SlipLaneZebraCrossingExists && ref_ped_mov_1.Conflict_zone_length_user ? ref_ped_mov_1 : null,
                                          ref_ped_mov_2 is not null && ref_ped_mov_2.SlipLaneZebraCrossingExists && ref_ped_mov_2.Conflict_zone_length_user ? ref_ped_mov_2 : null,
                                          movHeaderRow1, movHeaderRow2, new string[] { "Conflict_zone_length" }))
              {
                anyMovementChanges = true;
              }

              // Opposing pedestrian factor is compared for every zebra-crossing movement, with no
              // user flag.
              if (CreateRowWithProperties(ref_ped_mov_1 is not null && ref_ped_mov_1.SlipLaneZebraCrossingExists ? ref_ped_mov_1 : null,
                                          ref_ped_mov_2 is not null && ref_ped_mov_2.SlipLaneZebraCrossingExists ? ref_ped_mov_2 : null,
                                          movHeaderRow1, movHeaderRow2, new string[] { "Opposing_ped_factor" }))
              {
                anyMovementChanges = true;
              }

              // Practical degree of saturation requires no zebra crossing and the movement's user
              // flag, mirroring the crossing distance rule.
              if (CreateRowWithProperties(ref_ped_mov_1 is not null && !ref_ped_mov_1.SlipLaneZebraCrossingExists && ref_ped_mov_1.Practical_degree_of_saturation_user ? ref_ped_mov_1 : null,
                                          ref_ped_mov_2 is not null && !ref_ped_mov_2.SlipLaneZebraCrossingExists && ref_ped_mov_2.Practical_degree_of_saturation_user ? ref_ped_mov_2 : null,
                                          movHeaderRow1, movHeaderRow2, new string[] { "Practical_degree_of_saturation" }))
              {
                anyMovementChanges = true;
              }

              if (CreateRowWithProperties(ref_ped_mov_1 is not null && !ref_ped_mov_1.SlipLaneZebraCrossingExists ? ref_ped_mov_1 : null,
                                          ref_ped_mov_2 is not null && !ref_ped_mov_2.SlipLaneZebraCrossingExists ? ref_ped_mov_2 : null,
                                          movHeaderRow1, movHeaderRow2, new string[] { "Saturation_flow_rate" }))
              {
                anyMovementChanges = true;
              }

              // Walking speed is the only property compared whether or not a zebra crossing
              // exists.
              if (CreateRowWithProperties(ref_ped_mov_1, ref_ped_mov_2, movHeaderRow1, movHeaderRow2, new string[] { "Walking_speed" }))
              {
                anyMovementChanges = true;
              }

              // Approach distance, exit distance and queue space below, like saturation flow rate
              // above, are compared only for movements without a slip-lane zebra crossing.
              if (CreateRowWithProperties(ref_ped_mov_1 is not null && !ref_ped_mov_1.SlipLaneZebraCrossingExists ? ref_ped_mov_1 : null,
                                          ref_ped_mov_2 is not null && !ref_ped_mov_2.SlipLaneZebraCrossingExists ? ref_ped_mov_2 : null,
                                          movHeaderRow1, movHeaderRow2, new string[] { "Approach_distance" }))
              {
                anyMovementChanges = true;
              }

              if (CreateRowWithProperties(ref_ped_mov_1 is not null && !ref_ped_mov_1.SlipLaneZebraCrossingExists ? ref_ped_mov_1 : null,
                                          ref_ped_mov_2 is not null && !ref_ped_mov_2.SlipLaneZebraCrossingExists ? ref_ped_mov_2 : null,
                                          movHeaderRow1, movHeaderRow2, new string[] { "Exit_distance" }))
              {
                anyMovementChanges = true;
              }

              if (CreateRowWithProperties(ref_ped_mov_1 is not null && !ref_ped_mov_1.SlipLaneZebraCrossingExists ? ref_ped_mov_1 : null,
                                          ref_ped_mov_2 is not null && !ref_ped_mov_2.SlipLaneZebraCrossingExists ? ref_ped_mov_2 : null,
                                          movHeaderRow1, movHeaderRow2, new string[] { "Queue_space" }))
              {
                anyMovementChanges = true;
              }

              // Any change on this stage also marks the leg as non-empty so its header is kept,
              // and sets the overall flag for the footer.
              if (anyMovementChanges)
              {
                anyToDisplay = true;
                legRowsEmpty = false;

                rowGroup.Rows.Add(movHeaderRow1);
                rowGroup.Rows.Add(movHeaderRow2);

                TableRow lineRow = new TableRow();
                lineRow.Cells.Add(createLineCell(columnsCount));
                rowGroup.Rows.Add(lineRow);
              }
            }
          }

          // no differences on this leg, so no leg header either
          if (legRowsEmpty)
          {
            // Removes the leg header added earlier, since no stage on this leg added any rows.
            rowGroup.Rows.Remove(orientHeaderRow);
          }
        }
      }

      (FindName("runPedSignalFooter") as Run).Text = anyToDisplay ? "" : "No Difference";

      // Padding is applied once after every row is in place, so the rows added above also receive
      // it.
      applyRowLeftRightPadding(rowGroup);
    }
  }
}
