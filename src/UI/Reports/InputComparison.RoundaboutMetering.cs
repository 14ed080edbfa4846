/*
 * Builds the roundabout metering section of a two-site input comparison report, keeping only the
 * rows where the two sites differ. The method looks up named elements in the document (a row
 * group, two site-name runs and a footer run) and then works through a fixed list of items: the
 * metered and controlling approach legs, site-level setback, start loss and end gain values, the
 * metered sequence's cycle time settings, and the blank and red phase timings. For each item it
 * builds a row with a styled header cell and passes it, with the two source objects and a property
 * spec, to CreateRowWithProperties. A true result adds the row and records that a difference was
 * found. The footer run then reports whether any row was kept.
 */
using System.Windows;
using System.Windows.Documents;
using System.Linq;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.Reports
{
    public partial class InputComparison : BaseSite2FlowDocument
    {
        /// <summary>
        /// Needs _site1 and _site2 to be set and the document to define runRouMetFooter,
        /// rowGroupRouMetering, runSiteRouMet1 and runSiteRouMet2. Each "as" cast gives null when a
        /// name is missing or has another type, and the member access that follows then throws
        /// NullReferenceException.
        /// </summary>
        private void populateRoundaboutMeteringTable()
            // Signalised Intersection Report: Populate table for Roundabout Metering Data
        {
            // Both sites must be metered. If either one is not, the footer says so and the method
            // returns before the row group is looked up or cleared, so no comparison rows are
            // built on this call.
            if (!_site1.IsRoundaboutMetered || !_site2.IsRoundaboutMetered)
            {
                (FindName("runRouMetFooter") as Run).Text = "Data Not Applicable To Both Sites";
                return;
            }

            // Flag indicating whether differences to report
            bool foundDifferences = false;

            // One row variable is reused for every item. Each item assigns a fresh TableRow, so a
            // row that is not added to the group is simply discarded.
            TableRow tableRow;

            TableRowGroup trg = FindName("rowGroupRouMetering") as TableRowGroup;

            // Clearing before filling makes a repeated call rebuild the table instead of adding a
            // second copy of each row.
            trg.Rows.Clear();

            (FindName("runSiteRouMet1") as Run).Text = _site1.Name;
            (FindName("runSiteRouMet2") as Run).Text = _site2.Name;

            // Only the first metered leg of each site is compared. FirstOrDefault returns null
            // when a site has no metered legs, and that null is passed on to
            // CreateRowWithProperties unchanged.
            Leg metLeg1 = _site1.Rou_MeteredLegs.FirstOrDefault();
            Leg metLeg2 = _site2.Rou_MeteredLegs.FirstOrDefault();
            // The controlling legs are read the same way and are used later by the Controlling
            // Approach row, which compares them just as the metered legs are compared.
            Leg ctrLeg1 = _site1.Rou_ControllingLeg;
            Leg ctrLeg2 = _site2.Rou_ControllingLeg;

            // Roundabout metering - approaches

            // Metered Approach
            tableRow = new TableRow();
            // Header text comes from a resource lookup. TryFindResource returns null instead of
            // throwing when the key is absent, so a missing key produces a null label rather than
            // an exception.
            TableCell tableCell = createValueCell(TryFindResource("reportInputRouMeteringMeteredApproach") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
            // Every header cell in this method gets the same vertical-header paragraph style,
            // which keeps the label column uniform.
            tableCell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
            tableRow.Cells.Add(tableCell);

            // The same row is passed as both row arguments. The spec
            // "Orientation|enumLegOrientation" puts a second name after the pipe, and
            // CreateRowWithProperties receives both names in the one string. When the call returns
            // true, the row is kept and the difference flag is set.
            if (CreateRowWithProperties(metLeg1, metLeg2, tableRow, tableRow, new string[] { "Orientation|enumLegOrientation" }))
            {
                foundDifferences = true;
                trg.Rows.Add(tableRow);
            }
            //----------------------------------------------------------------------------

            // Stopline Setback Distance
            tableRow = new TableRow();
            tableCell = createValueCell(TryFindResource("numericdataitem_stopline_setback_dist") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
            tableCell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
            tableRow.Cells.Add(tableCell);

            // Setback distance, start loss and end gain are read from the site objects, not from a
            // leg. These rows are therefore compared even when a site has no metered leg.
            if (CreateRowWithProperties(_site1, _site2, tableRow, tableRow, new string[] { "Rou_stopline_setback_dist" }))
            {
                foundDifferences = true;
                trg.Rows.Add(tableRow);
            }
            //----------------------------------------------------------------------------

            // Start Loss Vehicles
            tableRow = new TableRow();
            tableCell = createValueCell(TryFindResource("numericdataitem_start_loss_vehicles") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
            tableCell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
            tableRow.Cells.Add(tableCell);

            if (CreateRowWithProperties(_site1, _site2, tableRow, tableRow, new string[] { "Rou_metered_start_loss" }))
            {
                foundDifferences = true;
                trg.Rows.Add(tableRow);
            }
            //----------------------------------------------------------------------------

            // End Gain Vehicles
            tableRow = new TableRow();
            tableCell = createValueCell(TryFindResource("numericdataitem_end_gain_vehicles") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
            tableCell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
            tableRow.Cells.Add(tableCell);

            if (CreateRowWithProperties(_site1, _site2, tableRow, tableRow, new string[] { "Rou_metered_end_gain" }))
            {
                foundDifferences = true;
                trg.Rows.Add(tableRow);
            }
            //----------------------------------------------------------------------------

            // Controlling Approach
            tableRow = new TableRow();
            tableCell = createValueCell(TryFindResource("reportInputRouMeteringControllingApproach") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
            tableCell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
            tableRow.Cells.Add(tableCell);

            // Compares the orientation of the controlling legs with the same spec used for the
            // metered approach. A null controlling leg is passed through unchanged.
            if (CreateRowWithProperties(ctrLeg1, ctrLeg2, tableRow, tableRow, new string[] { "Orientation|enumLegOrientation" }))
            {
                foundDifferences = true;
                trg.Rows.Add(tableRow);
            }
            //----------------------------------------------------------------------------

            // Controlling Detector Setback Distance
            tableRow = new TableRow();
            tableCell = createValueCell(TryFindResource("numericdataitem_controlling_detector_setback_dist") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
            tableCell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
            tableRow.Cells.Add(tableCell);

            // The detector setback is also a site-level value, so it is compared whether or not
            // the controlling legs exist.
            if (CreateRowWithProperties(_site1, _site2, tableRow, tableRow, new string[] { "Rou_controlling_detector_setback_dist" }))
            {
                foundDifferences = true;
                trg.Rows.Add(tableRow);
            }
            //----------------------------------------------------------------------------

            Sequence metSequence1 = _site1.Rou_MeteredSequence;
            // The return below happens only when both sequences are null, and it also skips the
            // footer update at the end of the method. If just one sequence is null, the cycle time
            // rows are still built, with that null passed through.
            Sequence metSequence2 = _site2.Rou_MeteredSequence;

            // Sequence Data
            if (metSequence1 == null && metSequence2 == null)
                return;

            // Cycle Time Option
            tableRow = new TableRow();
            tableCell = createValueCell(TryFindResource("reportInputSequenceCycleTimeOption") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
            tableCell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
            tableRow.Cells.Add(tableCell);

            // The text after the pipe is a dialog text key paired with the property name. When the
            // two options differ, only this row is shown, because the detail rows below depend on
            // which option is in use.
            if (CreateRowWithProperties(metSequence1, metSequence2, tableRow, tableRow, new string[] { "Cycle_time_option|dialogtextSequenceDataCycleTimeOption" }))
            {
                foundDifferences = true;
                trg.Rows.Add(tableRow);
            }
            else
            {
                // Reached only when no difference was found in the option, so site 2's value is
                // taken to stand for both sites. Option values other than 0, 1 and 2 add no detail
                // rows.
                switch (metSequence2.Cycle_time_option)
                {
                    // Option 0 compares the practical maximum cycle time and its rounding value.
                    case 0:
                        // Practical Max Cycle Time
                        tableRow = new TableRow();
                        tableCell = createValueCell(TryFindResource("reportInputSequenceMaxCycleTime") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
                        tableCell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
                        tableRow.Cells.Add(tableCell);

                        if (CreateRowWithProperties(metSequence1, metSequence2, tableRow, tableRow, new string[] { "Practical_max_cycle_time" }))
                        {
                            foundDifferences = true;
                            trg.Rows.Add(tableRow);
                        }
                        //----------------------------------------------------------------------------

                        // Cycle Rounding
                        tableRow = new TableRow();
                        // The rounding row is built and checked on its own, so it can appear even
                        // when the maximum cycle time row does not.
                        tableCell = createValueCell(TryFindResource("numericdataitem_cycle_rounding") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
                        tableCell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
                        tableRow.Cells.Add(tableCell);

                        if (CreateRowWithProperties(metSequence1, metSequence2, tableRow, tableRow, new string[] { "Practical_cycle_rounding" }))
                        {
                            foundDifferences = true;
                            trg.Rows.Add(tableRow);
                        }
                        break;

                    // Option 1 compares the optimum cycle time range: the lower bound, the upper
                    // bound and the increment.
                    case 1:
                        // Optimum cycle time lower
                        tableRow = new TableRow();
                        tableCell = createValueCell(TryFindResource("dialogtextSequenceDataOptimumCycleTimeLower") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
                        tableCell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
                        tableRow.Cells.Add(tableCell);

                        // The lower bound is compared only for a site whose
                        // Optimum_cycle_time_lower_user flag is set; for any other site null is
                        // passed. For example, if only site 1 has the flag set, site 1's sequence
                        // is compared against null. The upper bound and increment rows below make
                        // no such check.
                        if (CreateRowWithProperties(metSequence1.Optimum_cycle_time_lower_user ? metSequence1 : null
                            , metSequence2.Optimum_cycle_time_lower_user ? metSequence2 : null
                            , tableRow, tableRow, new string[] { "Optimum_cycle_time_lower" }))
                        {
                            foundDifferences = true;
                            trg.Rows.Add(tableRow);
                        }
                        //----------------------------------------------------------------------------

                        // Optimum cycle time upper
                        tableRow = new TableRow();
                        tableCell = createValueCell(TryFindResource("dialogtextSequenceDataOptimumCycleTimeUpper") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
                        tableCell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
                        tableRow.Cells.Add(tableCell);

                        if (CreateRowWithProperties(metSequence1, metSequence2, tableRow, tableRow, new string[] { "Optimum_cycle_time_upper" }))
                        {
                            foundDifferences = true;
                            trg.Rows.Add(tableRow);
                        }
                        //----------------------------------------------------------------------------

                        // Optimum cycle time increment
                        tableRow = new TableRow();
                        tableCell = createValueCell(TryFindResource("dialogtextSequenceDataOptimumCycleTimeInc") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
                        tableCell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
                        tableRow.Cells.Add(tableCell);

                        if (CreateRowWithProperties(metSequence1, metSequence2, tableRow, tableRow, new string[] { "Optimum_cycle_time_increment" }))
                        {
                            foundDifferences = true;
                            trg.Rows.Add(tableRow);
                        }
                        break;

                    // Option 2 compares the single user-given cycle time.
                    case 2:
                        // User-given cycle time
                        tableRow = new TableRow();
                        tableCell = createValueCell(TryFindResource("numericdataitem_cycle_time_user_given") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
                        tableCell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
                        tableRow.Cells.Add(tableCell);

                        if (CreateRowWithProperties(metSequence1, metSequence2, tableRow, tableRow, new string[] { "Usergiven_cycle_time" }))
                        {
                            foundDifferences = true;
                            trg.Rows.Add(tableRow);
                        }
                        break;
                }
            }
            //----------------------------------------------------------------------------

            // Metered phase data: Blank phase, then Red phase
            for (int ii = 0; ii < 2; ii++)
            {
                // ii equal to 0 selects the blank phase and ii equal to 1 the red phase. Both the
                // source phases and the header labels follow the same index.
                Phase metPhase1 = ii == 0 ? _site1.Rou_MeteredBlankPhase : _site1.Rou_MeteredRedPhase;
                Phase metPhase2 = ii == 0 ? _site2.Rou_MeteredBlankPhase : _site2.Rou_MeteredRedPhase;

                // If the phase is missing at either site, all four rows for that phase are
                // skipped. This differs from the leg and sequence rows above, which pass nulls
                // through to CreateRowWithProperties.
                if (metPhase1 == null || metPhase2 == null)
                    continue;

                // Red / Blank
                tableRow = new TableRow();
                // Phase labels are literal strings rather than resource lookups like the other
                // headers, so they do not change with the resources.
                tableCell = createValueCell((ii == 0 ? "Blank Phase Time" : "Red Phase Time"), TextAlignment.Left, enumSITableCellSuperscript.Superscript);
                tableCell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
                tableRow.Cells.Add(tableCell);

                // Compares the main phase time. The yellow, all-red and minimum time rows that
                // follow use the same pair of phases.
                if (CreateRowWithProperties(metPhase1, metPhase2, tableRow, tableRow, new string[] { "Phase_time" }))
                {
                    foundDifferences = true;
                    trg.Rows.Add(tableRow);
                }
                //----------------------------------------------------------------------------

                // Create row for Yellow
                tableRow = new TableRow();
                tableCell = createValueCell((ii == 0 ? "Blank Phase Yellow Time" : "Red Phase Yellow Time"), TextAlignment.Left, enumSITableCellSuperscript.Superscript);
                tableCell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
                tableRow.Cells.Add(tableCell);

                if (CreateRowWithProperties(metPhase1, metPhase2, tableRow, tableRow, new string[] { "Yellow_time" }))
                {
                    foundDifferences = true;
                    trg.Rows.Add(tableRow);
                }
                //----------------------------------------------------------------------------

                // Create row for All Red Time
                tableRow = new TableRow();
                tableCell = createValueCell((ii == 0 ? "Blank Phase All Red Time" : "Red Phase All Red Time"), TextAlignment.Left, enumSITableCellSuperscript.Superscript);
                tableCell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
                tableRow.Cells.Add(tableCell);

                if (CreateRowWithProperties(metPhase1, metPhase2, tableRow, tableRow, new string[] { "All_red_time" }))
                {
                    foundDifferences = true;
                    trg.Rows.Add(tableRow);
                }
                //----------------------------------------------------------------------------

                // Create row for Minimum Time
                tableRow = new TableRow();
                tableCell = createValueCell((ii == 0 ? "Blank Phase Minimum Time" : "Red Phase Minimum Time"), TextAlignment.Left, enumSITableCellSuperscript.Superscript);
                tableCell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
                tableRow.Cells.Add(tableCell);

                // Minimum time is the last of the four rows built for each phase. After the loop,
                // the footer shows an empty string if any row was added anywhere in the method, or
                // "No Difference" if none was.
                if (CreateRowWithProperties(metPhase1, metPhase2, tableRow, tableRow, new string[] { "Minimum_time" }))
                {
                    foundDifferences = true;
                    trg.Rows.Add(tableRow);
                }
                //----------------------------------------------------------------------------
            }

            (FindName("runRouMetFooter") as Run).Text = foundDifferences ? "" : "No Difference";
        }
    }
}
