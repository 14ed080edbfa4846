/*
 * Fills three gap-acceptance tables in the input report: one for sign-controlled sites, one for
 * roundabouts and one for zebra crossings. Each method first writes unit labels into named Run
 * elements. It then clears its named row group and reads its table's column count. For every
 * sorted leg that has opposed movements, it adds a leg header row spanning all columns, followed
 * by one row per opposed movement. Cells come from createValueCell and createNumericValueCell, and
 * applyRowLeftRightPadding runs once all rows are in place.
 */
using System.Windows;
using System.Windows.Documents;
using System.Linq;
using System.Windows.Media;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.Data;

namespace AlroVex.SI.UI.Reports
{
  public partial class InputReport : BaseSiteFlowDocument
  {
    #region Methods

    #region TWSC

    /// <summary>
    /// Builds the sign-control table. The minimum-departures unit falls back to "veh/min" when the
    /// site returns a null or empty unit string. Unlike the roundabout and zebra tables, this one
    /// shows a single message row when no movement is opposed.
    /// </summary>
    private void populateGapAcceptanceTableSignControl()
    {
      (this.FindName("runGapAccpCriticalGapUnitSignControl") as Run).Text =
        Site.GetNumericDataItemsUnitsString("numericdataitem_critical_gap");
      (this.FindName("runGapAccpFollowupHeadwayUnitSignControl") as Run).Text =
        Site.GetNumericDataItemsUnitsString("numericdataitem_followup_headway");

      (this.FindName("runGapAccpMinDepartureUnitSignControl") as Run).Text =
        string.IsNullOrEmpty(Site.GetNumericDataItemsUnitsString("numericdataitem_minimum_departures")) ?
          "veh/min" :
          Site.GetNumericDataItemsUnitsString("numericdataitem_minimum_departures");
      (this.FindName("runGapAccpExitingFlowEffectUnitSignControl") as Run).Text =
        Site.GetNumericDataItemsUnitsString("numericdataitem_exiting_flow_effect");
      (this.FindName("runGapAccpPercentOppByNearestLaneOnlyUnitSignControl") as Run).Text =
        Site.GetNumericDataItemsUnitsString("numericdataitem_percent_opposed_by_nearest_lane_only");

      // set table elements
      var rowGroup = FindName("rowGroupGapAcceptanceSignControl") as TableRowGroup;
      // Clearing first makes a repeat call replace the rows rather than append a second copy of
      // them.
      rowGroup.Rows.Clear();
      // The column count is used as the ColumnSpan of header and message rows so they stretch
      // across the whole table.
      var cols = (FindName("tableGapAcceptanceSignControl") as Table).Columns.Count;
      
      // The check runs over Site.Legs before the loop over SortedLegs, to choose between data rows
      // and the message row.
      if (Site.Legs.Any(l => l.SortedExistingMovVehODs.Any(m => m.IsOpposed)))
      {
        foreach (var leg in Site.SortedLegs)
        {
          // Where is lazy, so the Count below and the later foreach each enumerate the movement
          // list separately.
          var movesWithOpposed = leg.SortedExistingMovVehODs.Where(i => i.IsOpposed);
          // Legs without opposed movements are skipped entirely, so no empty leg header appears.
          if (movesWithOpposed.Count() <= 0) continue;

          var legRow = new TableRow();
          // The header cell holds the table built by createLegOrientNameTable. The "as Style" cast
          // yields null if the resource is not found.
          var nameCell = new TableCell(createLegOrientNameTable(leg)) { ColumnSpan = cols };
          nameCell.Style = this.TryFindResource("outputReportStyleTableCellLeg") as Style;
          legRow.Cells.Add(nameCell);
          rowGroup.Rows.Add(legRow);

          foreach (var mov in movesWithOpposed)
          {
            var movRow = new TableRow();
            // Cells are added in column order, so inserting or reordering a column means changing
            // this sequence to match.
            movRow.Cells.Add(createValueCell(mov.ODMovName, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
            // The adjustment flag is shown as the report's shared true/false strings rather than
            // as a bool.
            movRow.Cells.Add(createValueCell(mov.Is_TWSC_adj_applied ? _valueTrueStr : _valueFalseStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
            // Each numeric cell passes the same data-item key that was used for its unit label
            // above, so a value and its header unit stay paired.
            movRow.Cells.Add(createNumericValueCell(mov.Critical_gap, "numericdataitem_critical_gap"));
            movRow.Cells.Add(createNumericValueCell(mov.Followup_headway, "numericdataitem_followup_headway"));
            movRow.Cells.Add(createNumericValueCell(mov.Minimum_departures, "numericdataitem_minimum_departures"));
            movRow.Cells.Add(createNumericValueCell(mov.Exit_flow_effect, "numericdataitem_exiting_flow_effect"));
            movRow.Cells.Add(createNumericValueCell(mov.Percent_opposed_by_nearest, "numericdataitem_percent_opposed_by_nearest_lane_only"));

            // The resource key is built from the option value. For example, an option value of 2
            // looks up "enumOpposingPeds_2", and an unmatched key gives null text.
            movRow.Cells.Add(createValueCell(TryFindResource("enumOpposingPeds_" + mov.Opposing_ped_effect_option) as string, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
            // The staged-crossing column is specific to this table; the roundabout table has no
            // such column.
            movRow.Cells.Add(createValueCell(TryFindResource("enumSIMovVehStagedCrossingTypes_" + mov.Staged_crossing_type) as string, TextAlignment.Center, enumSITableCellSuperscript.Superscript));

            rowGroup.Rows.Add(movRow);
          }
        }
      }
      else
      {
        var emptyRow = new TableRow();
        // The message cell spans every column and is centred, so it reads as a full-width note in
        // place of data.
        var emptyCell = new TableCell(new Paragraph(new Run("There are no Opposing Movements in this Site")))
        {
          Foreground = Brushes.Black,
          ColumnSpan = cols,
          TextAlignment = TextAlignment.Center
        };
        emptyRow.Cells.Add(emptyCell);
        rowGroup.Rows.Add(emptyRow);
      }

      // Padding is applied after all rows are added, so it covers header, data and message rows
      // alike.
      applyRowLeftRightPadding(rowGroup);
    }

    #endregion

    #region Roundabout

    /// <summary>
    /// Builds the roundabout table. It has no adjustment-flag or staged-crossing column and no
    /// message row, so a site with no opposed movements leaves the row group empty after clearing.
    /// </summary>
    private void populateGapAcceptanceTableRou()
    {
      (this.FindName("runGapAccpCriticalGapUnitRou") as Run).Text =
        Site.GetNumericDataItemsUnitsString("numericdataitem_critical_gap");
      (this.FindName("runGapAccpFollowupHeadwayUnitRou") as Run).Text =
        Site.GetNumericDataItemsUnitsString("numericdataitem_followup_headway");

      (this.FindName("runGapAccpMinDepartureUnitRou") as Run).Text =
        string.IsNullOrEmpty(Site.GetNumericDataItemsUnitsString("numericdataitem_minimum_departures")) ?
          "veh/min" :
          Site.GetNumericDataItemsUnitsString("numericdataitem_minimum_departures");
      (this.FindName("runGapAccpExitingFlowEffectUnitRou") as Run).Text =
        Site.GetNumericDataItemsUnitsString("numericdataitem_exiting_flow_effect");
      (this.FindName("runGapAccpPercentOppByNearestLaneOnlyUnitRou") as Run).Text =
        Site.GetNumericDataItemsUnitsString("numericdataitem_percent_opposed_by_nearest_lane_only");

      // set table elements
      var rowGroup = FindName("rowGroupGapAcceptanceRou") as TableRowGroup;
      rowGroup.Rows.Clear();
      var cols = (FindName("tableGapAcceptanceRou") as Table).Columns.Count;

      foreach (var leg in Site.SortedLegs)
      {
        var movesWithOpposed = leg.SortedExistingMovVehODs.Where(i => i.IsOpposed);
        if (movesWithOpposed.Count() <= 0) continue;

        var legRow = new TableRow();
        var nameCell = new TableCell(createLegOrientNameTable(leg)) { ColumnSpan = cols };
        nameCell.Style = this.TryFindResource("outputReportStyleTableCellLeg") as Style;
        legRow.Cells.Add(nameCell);
        rowGroup.Rows.Add(legRow);

        foreach (var mov in movesWithOpposed)
        {
          var movRow = new TableRow();
          movRow.Cells.Add(createValueCell(mov.ODMovName, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
          // Critical gap and follow-up headway appear only when the gap acceptance is user-given;
          // otherwise the NA string is shown. These values go through string interpolation instead
          // of createNumericValueCell, so they are right-aligned but not formatted as a numeric
          // data item.
          movRow.Cells.Add(createValueCell((mov.Is_gap_acceptance_usergiven ? $"{mov.Critical_gap}" : _valueNAStr), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
          movRow.Cells.Add(createValueCell((mov.Is_gap_acceptance_usergiven ? $"{mov.Followup_headway}" : _valueNAStr), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
          // The remaining numeric columns use the same data-item keys as the sign-control table.
          movRow.Cells.Add(createNumericValueCell(mov.Minimum_departures, "numericdataitem_minimum_departures"));
          movRow.Cells.Add(createNumericValueCell(mov.Exit_flow_effect, "numericdataitem_exiting_flow_effect"));
          movRow.Cells.Add(createNumericValueCell(mov.Percent_opposed_by_nearest, "numericdataitem_percent_opposed_by_nearest_lane_only"));
          movRow.Cells.Add(createValueCell(TryFindResource("enumOpposingPeds_" + mov.Opposing_ped_effect_option) as string, TextAlignment.Center, enumSITableCellSuperscript.Superscript));

          rowGroup.Rows.Add(movRow);
        }
      }

      applyRowLeftRightPadding(rowGroup);
    }

    #endregion

    #region Uncontrolled / zebra

    /// <summary>
    /// Builds the zebra-crossing table from zebra-specific data items. Here the minimum-departures
    /// unit has no "veh/min" fallback.
    /// </summary>
    private void populateGapAcceptanceZebraCrossingTable()
    {
      (this.FindName("runGapAccpCriticalGapUnitZebraCrossing") as Run).Text =
        Site.GetNumericDataItemsUnitsString("numericdataitem_zebra_crossing_critical_gap");
      (this.FindName("runGapAccpFollowupHeadwayUnitZebraCrossing") as Run).Text =
        Site.GetNumericDataItemsUnitsString("numericdataitem_zebra_crossing_followup_headway");
      (this.FindName("runGapAccpMinDepartureUnitZebraCrossing") as Run).Text =
        Site.GetNumericDataItemsUnitsString("numericdataitem_zebra_crossing_minimum_departures");

      var rowGroup = FindName("rowGroupGapAcceptanceZebraCrossing") as TableRowGroup;
      rowGroup.Rows.Clear();
      var cols = (FindName("tableGapAcceptanceZebraCrossing") as Table).Columns.Count;

      foreach (var leg in Site.SortedLegs)
      {
        // Movements come from the leg's zebra-crossing list rather than SortedExistingMovVehODs,
        // and only opposed ones are kept.
        var movesWithOpposed = leg.ExistingMovementVehODs_ForPedZebraCrossing.Where(i => i.IsOpposed);
        if (movesWithOpposed.Count() <= 0) continue;

        var legRow = new TableRow();
        var nameCell = new TableCell(createLegOrientNameTable(leg)) { ColumnSpan = cols };
        nameCell.Style = this.TryFindResource("outputReportStyleTableCellLeg") as Style;
        legRow.Cells.Add(nameCell);
        rowGroup.Rows.Add(legRow);

        foreach (var mov in movesWithOpposed)
        {
          var movRow = new TableRow();
          movRow.Cells.Add(createValueCell(mov.ODMovName, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
          // When the gap-acceptance option equals 1, critical gap and follow-up headway both show
          // the NA string; any other value shows the stored numbers.
          movRow.Cells.Add(mov.Zebra_ped_gap_acceptance_option == 1 ?
            createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript) :
            createNumericValueCell(mov.Zebra_ped_critical_gap, "numericdataitem_zebra_crossing_critical_gap")
          );
          movRow.Cells.Add(mov.Zebra_ped_gap_acceptance_option == 1 ?
            createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript) :
            createNumericValueCell(mov.Zebra_ped_followup_headway, "numericdataitem_zebra_crossing_followup_headway")
          );
          // Minimum departures is shown for every listed movement, whatever the gap-acceptance
          // option.
          movRow.Cells.Add(createNumericValueCell(mov.Zebra_ped_minimum_departures, "numericdataitem_zebra_crossing_minimum_departures"));

          rowGroup.Rows.Add(movRow);
        }
      }

      // As in the other tables, padding runs last so it reaches every row added above.
      applyRowLeftRightPadding(rowGroup);
    }

    #endregion

    #endregion
  }
}
