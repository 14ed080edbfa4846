/*
 * Builds the vehicle movement summary table of a network report as WPF flow-document rows. It
 * walks every network site, each leg of that site that has approach lanes, and each movement
 * leaving that leg. Unless the site output's version string starts with "9.0", it also walks each
 * selected movement class of that movement. Per site the order is a spanning name row, then per
 * leg a leg-name row, an aggregate "All MCs" row per movement, class rows under it and an approach
 * totals row, and last a site totals row. Footnote keys met while building rows go into one sorted
 * dictionary shared by all sites, and after the loop it either feeds the footnote table or the
 * footnote and LOS description rows are cleared, as the visibility setting decides.
 */
using AlroVex.SI.UI.Controls;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.UserSettings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;


namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteCCGReportFragments
{
    public partial class AssignNetworkSiteCCGMovementSummaryVehFlowDoc : BaseNetworkCCGOutputFlowDocument
    {
        /// <summary>
        /// Every value shown comes from AssignScheme's outputs for each site and is formatted with
        /// fixed decimals: F0 for flows, F1 for Flow_HV_pct values, delays, queues and speeds, F2
        /// for Proportion_queued, Stop_rate and Avg_num_of_cycles_to_depart, and F3 for Deg_satn.
        /// Every movement, class, approach and site row fills the same 19 column positions, with
        /// the approach and site labels spanning three of them. A cell added to or dropped from one
        /// branch therefore shifts every later cell of that row out of line with the other rows.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            // Without an assignment scheme or its network output there is nothing to tabulate. The
            // method then returns before touching captions, rows or footnote sections, so whatever
            // the document already holds stays as it is.
            if (AssignScheme == null || AssignScheme.NetworkOutput == null)
            {
                return;
            }

            // Text for the per-class Proportion_queued, Stop_rate and Avg_num_of_cycles_to_depart
            // cells, which get no per-class value here. The "as string" cast yields null when the
            // resource is missing or is not a string.
            string strNA = TryFindResource("reportValueNAText") as string;
            // Placeholder for per-class cells when the class has no volume: it stands in for
            // Deg_satn, control delay, LOS, both queue values and travel speed in those rows.
            string strEmpty = "-";

            // Footnote keys gathered across all sites and legs. A key such as "N8", "11" or the
            // fullwidth asterisk is passed to addFootnote each time a cell carries that marker,
            // and the sorted dictionary hands the keys to PopulateFootnotes in key order rather
            // than in the order they were met.
            SortedDictionary<string, string> footnotes =
                new SortedDictionary<string, string>();

            // Percentile
            runPercentileBackQueue.Text =
                Network.Percentile_queue_option == PercentileQueueOptions.Average ?
                TryFindResource("reportPercentileBackQueue_AvgUpperCase") as string :
                string.Format(
                    TryFindResource("reportPercentileBackQueueUpperCase") as string,
                    Network.Percentile_queue);

            // Units is stored as an int, so it is compared against the enum value cast to int.
            // Only US_Ft selects the feet and mph captions, and any other stored value falls to
            // the metric captions.
            switch (NetworkCCG.Network.Units)
            {
                case (int)enumUnits.US_Ft:

                    // Caption for the back-of-queue distance column. The distance values below are
                    // printed with ToString as they are stored, so this caption is the only place
                    // in this method where the unit system shows.
                    runPercentileBackQueueDistanceUnit.Text =
                        TryFindResource("unitstring_Ft") as string;

                    // Travel speed caption, set together with the distance caption so that both
                    // columns name the same unit system.
                    runAvgSpeedUnit.Text =
                        TryFindResource("unitstring_Mph") as string;

                    break;

                // Reached for every Units value other than US_Ft, so metres and km/h are the
                // fallback captions.
                default:

                    runPercentileBackQueueDistanceUnit.Text =
                        TryFindResource("unitstring_M") as string;

                    runAvgSpeedUnit.Text =
                        TryFindResource("unitstring_Km_H") as string;

                    break;
            }

            // Generate content

            tablerowgroupVehicles.Rows.Clear();

            // Sites are taken in SortedNetworkSites order. Every row for one site, from the name
            // row to the totals row, is appended before the next site starts, so each site forms
            // one unbroken block of the row group.
            foreach (NetworkSite networkSite in NetworkCCG.SortedNetworkSites)
            {
                // Kept for the IsSignals checks that decide the critical-movement marker on
                // movement and class rows.
                Site site = networkSite.Site;
                // Output set for this site. It supplies the legs, the movement records, the
                // GeneratedByVersion string and the site totals used by every row below.
                Outputset netOutputSite = AssignScheme.GetNetworkSiteOutputset(networkSite);

                /* 
                 * I. Site
                 *
                 *    I.a. Site name
                 *    I.b. Legs with their movements and approach totals
                 *    I.c. Site totals
                 */

                // I.a.

                TableRow tableRowSiteName = new TableRow();

                // The name row is one cell spanning the column count of tableVehicleMovements, so
                // it reads as a heading across the full width of the table.
                TableCell tableCellSiteName = createSiteNameCell(networkSite.Site);
                tableCellSiteName.ColumnSpan = tableVehicleMovements.Columns.Count;
                // Top and bottom padding of 3 separate the heading from nearby rows. Left and
                // right padding is applied later to the whole group by applyRowLeftRightPadding.
                tableCellSiteName.Padding = new Thickness(0, 3, 0, 3);

                tableRowSiteName.Cells.Add(tableCellSiteName);

                tablerowgroupVehicles.Rows.Add(tableRowSiteName);

                // The movement classes selected for the report and included in the site

                IEnumerable<int> selectedMovementClasses =
                    from mc in UserSettingsManager.Options_StandardReportMCs
                    where mc.ReportID == 103 && mc.IsSelected
                    select mc.MC_class;

                // Classes selected in the options for report ID 103 are matched against the
                // classes this site includes. These LINQ queries are deferred, so the options are
                // read again each time the queries are enumerated, including inside the Contains
                // checks further down.
                var siteIncludedMovementClasses =
                from m in networkSite.Site.IncludedMovementClasses
                select m.MC_class;

                // Intersect keeps the order of the selected list and drops duplicates, and only
                // classes both selected and present at the site get rows. For example, selected
                // {1, 3, 5} and site classes {5, 1} give {1, 5}, so class rows follow the option
                // order rather than the site's order.
                IEnumerable<int> siteSelectedMovementClasses =
                    selectedMovementClasses.Intersect(siteIncludedMovementClasses);

                // Shared by the movement, class, approach and site rows of this site. Each of them
                // assigns it right before reading it, so no value carries over from one row to the
                // next.
                bool isSpecialCheck = false;

                // I.b.

                IEnumerable<Output_leg> outputlegs = netOutputSite.SortedOutput_Legs_User_Settings(
                    UserSettingsManager.Options_Interface.LegOrderInReports,
                    UserSettingsManager.Options_Interface.StartingLegInReports,
                    UserSettingsManager.Options_Interface.PairLegsTogetherInReports);

                // Legs come in the order produced by SortedOutput_Legs_User_Settings from three
                // interface options: leg order, starting leg and pairing. The table's leg sequence
                // therefore follows those settings.
                foreach (Output_leg outputleg in outputlegs)
                {
                    // A leg with no approach lanes gets no name row, no movement rows and no
                    // approach totals. Skipping it here keeps an empty block out of the table.
                    if (outputleg.SortedOutputApproachLanes.Count() < 1)
                    {
                        continue;
                    }

                    // Leg name

                    TableRow tableRowLegName = new TableRow();
                    // Leg name rows use the alternate background brush, the same resource later
                    // applied to the site totals row.
                    tableRowLegName.Background =
                        TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;

                    // The orientation text is looked up with the key "enumLegOrientation_" plus
                    // the orientation's ToString, so each orientation value needs a matching
                    // resource. A missing resource gives null, which string.Format renders as
                    // empty, leaving only ": " and the leg name.
                    TableCell tableCellLegName = new TableCell(
                        new Paragraph(
                            new Run(
                                string.Format(
                                    "{0}: {1}",
                                    TryFindResource("enumLegOrientation_" + outputleg.Orientation.ToString()),
                                    outputleg.Leg.Name))));

                    // Spans the column count of the table found by name, so the leg heading
                    // stretches across every column like the site name row.
                    tableCellLegName.ColumnSpan = (FindName("tableVehicleMovements") as Table).Columns.Count;
                    tableCellLegName.Padding = new Thickness(0, 3, 0, 3);

                    tableRowLegName.Cells.Add(tableCellLegName);

                    tablerowgroupVehicles.Rows.Add(tableRowLegName);

                    // Counts this leg's movements with the same origin-leg filter as the ordered
                    // query below. That makes movementIndex equal movementCount exactly at the
                    // leg's last movement, and that equality decides where divider rows are left
                    // out.
                    int movementCount =
                        netOutputSite.Output_movement_vehicle_ods.Where(i => i.MovVehOD.OriginLeg == outputleg.Leg).Count();

                    // One-based once incremented at the top of each pass: the first movement has
                    // index 1 and the last has index movementCount.
                    int movementIndex = 0;

                    // Movements leaving this leg, ordered by LocalDestinationForSorting. Each one
                    // produces an aggregate row followed by zero or more class rows.
                    IEnumerable<Output_movement_vehicle_od> outputMovVehODs =
                        from i in netOutputSite.Output_movement_vehicle_ods
                        where i.MovVehOD.OriginLeg == outputleg.Leg
                        orderby i.LocalDestinationForSorting
                        select i;

                    /*
                     * II. Movements
                     *
                     *    II.a. Movement row for all movement classes
                     *    II.b. Rows for the selected movement classes
                     */

                    foreach (Output_movement_vehicle_od output_Movement_Vehicle_OD in outputMovVehODs)
                    {
                        // Incremented before anything else, so both the aggregate row and the
                        // class rows see this movement's position when they test for the leg's
                        // last movement.
                        movementIndex++;

                        // Both flags restart for each movement, and each row below sets them again
                        // from its own record before use.
                        bool isX1Flagged = false;
                        isSpecialCheck = false;

                        // II.a.

                        if ((netOutputSite.GeneratedByVersion.StartsWith("9.0") || !output_Movement_Vehicle_OD.ExistingOutputMovVehODMCs.Any(m => siteSelectedMovementClasses.Contains(m.MovVehODMC.Movement_class.MC_class))) && movementCount != movementIndex)
                        {
                            // Row with divider

                            TableRow tableRowMovement = new TableRow();

                            // This branch draws the aggregate row with divider cells. It is taken
                            // when no class rows will follow, either because the version string
                            // starts with "9.0" or because none of the movement's classes is in
                            // the site-selected set, and the movement is not the leg's last.
                            // Example: with three movements where the second has no selected
                            // classes, the second gets a divider. The third is last, so it takes
                            // the plain branch and the approach totals row follows it directly.
                            isX1Flagged = output_Movement_Vehicle_OD.X1_flag == 1;

                            // The id and movement-name cells get a true flag argument only when
                            // X1_flag equals 1 and the IsSpecialResultsHighlighted option is on.
                            // X1_flag 2 still adds a footnote key further down, but not this flag.
                            tableRowMovement.Cells.Add(
                                createDividerCell(
                                    output_Movement_Vehicle_OD.MovVehOD.Display_od_id.ToString(),
                                    TextAlignment.Left,
                                    isX1Flagged && UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted));

                            tableRowMovement.Cells.Add(
                                createDividerCell(
                                    output_Movement_Vehicle_OD.MovVehOD.ODMovName,
                                    TextAlignment.Center,
                                    isX1Flagged && UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted));

                            // Fixed label for the aggregate row. It is a literal rather than a
                            // resource lookup, unlike the other captions in this method.
                            tableRowMovement.Cells.Add(
                                createDividerCell("All MCs", TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                            // Formatting with "F0", "F1" and so on uses the current culture, so
                            // decimal separators follow the user's locale.
                            tableRowMovement.Cells.Add(
                                createDividerCell(
                                    output_Movement_Vehicle_OD.Flow_total.ToString("F0"),
                                    TextAlignment.Right,
                                    isX1Flagged && UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted));

                            // Flow_HV_pct cells pass enumSITableCellSuperscript.Superscript
                            // instead of a boolean, so no highlight condition is applied to them.
                            tableRowMovement.Cells.Add(
                                createDividerCell(
                                    output_Movement_Vehicle_OD.Flow_HV_pct.ToString("F1"),
                                    TextAlignment.Right,
                                    enumSITableCellSuperscript.Superscript));

                            string strFlowSuperscript = "";

                            // Marks the Flow_total_capconstr cell only when it differs from
                            // Flow_total by at least 0.1 and the two still differ after rounding
                            // to whole numbers, so a difference hidden by F0 is not marked.
                            // Example: 120.4 against 119.6 differ by 0.8 but both round to 120,
                            // giving false. 121.0 against 119.6 round to 121 and 120, giving true.
                            // Math.Round uses round-half-to-even by default, so 120.5 becomes 120.
                            isSpecialCheck =
                                Math.Abs(output_Movement_Vehicle_OD.Flow_total - output_Movement_Vehicle_OD.Flow_total_capconstr) >= .1 &&
                                Math.Round(output_Movement_Vehicle_OD.Flow_total, 0) != Math.Round(output_Movement_Vehicle_OD.Flow_total_capconstr, 0);

                            // This flag argument also includes isSpecialCheck, so this cell can be
                            // marked even when X1_flag is not 1. The other cells of the row follow
                            // X1_flag alone.
                            tableRowMovement.Cells.Add(
                                createDividerCellWithSuperScript(
                                    output_Movement_Vehicle_OD.Flow_total_capconstr.ToString("F0"),
                                    strFlowSuperscript,
                                    TextAlignment.Right,
                                    (isX1Flagged || isSpecialCheck) && UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted));

                            tableRowMovement.Cells.Add(
                                createDividerCell(
                                    output_Movement_Vehicle_OD.Flow_HV_pct_capconstr.ToString("F1"),
                                    TextAlignment.Right,
                                    enumSITableCellSuperscript.Superscript));

                            // Deg Saturation

                            string strDegSatnSuperscript = "";

                            // X1_flag value 1 maps to superscript key "3" and value 2 to key "4".
                            // Any other value leaves the superscript cell empty and adds nothing
                            // to footnotes.
                            if (output_Movement_Vehicle_OD.X1_flag == 1)
                            {
                                strDegSatnSuperscript = "3";
                                // The footnote table is built only from keys passed to
                                // addFootnote, so each superscript shown needs this matching call.
                                addFootnote(footnotes, strDegSatnSuperscript);
                            }
                            else if (output_Movement_Vehicle_OD.X1_flag == 2)
                            {
                                strDegSatnSuperscript = "4";
                                addFootnote(footnotes, strDegSatnSuperscript);
                            }

                            string strCriticalFootnote = "";

                            // The critical marker is used only where site.IsSignals is true and at
                            // least one class record of this movement has a group entry with
                            // Critical_mov set. The fullwidth asterisk serves both as the cell's
                            // footnote text and as the dictionary key, so the two match.
                            if (site.IsSignals &&
                                output_Movement_Vehicle_OD.ExistingOutputMovVehODMCs.Any(
                                    m => m.Output_movement_vehicle_od_mc_gps.Any(g => g.Critical_mov)))
                            {
                                strCriticalFootnote = "＊";
                                addFootnote(footnotes, "＊");

                                // Deg_satn goes in the footnote variant of the cell. The X1_flag
                                // superscript is still added in its own cell after this if-else,
                                // so a value can carry both markers.
                                tableRowMovement.Cells.Add(
                                    createDividerCellWithFootnote(
                                        output_Movement_Vehicle_OD.Deg_satn.ToString("F3"),
                                        isX1Flagged && UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted,
                                        strCriticalFootnote));
                            }
                            else
                            {
                                // Without a critical movement, the plain divider cell is used,
                                // still flagged by X1_flag under the highlight option.
                                tableRowMovement.Cells.Add(
                                    createDividerCell(
                                        output_Movement_Vehicle_OD.Deg_satn.ToString("F3"),
                                        isX1Flagged && UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted));
                            }

                            // Superscript column for Deg_satn. It is added on every path, even
                            // when empty, so the column positions stay fixed.
                            tableRowMovement.Cells.Add(createDividerSuperScriptCell(strDegSatnSuperscript));

                            // Control delay

                            tableRowMovement.Cells.Add(
                                createDividerCell(
                                    output_Movement_Vehicle_OD.Delay_control_average.ToString("F1"),
                                    enumSITableCellSuperscript.Superscript));

                            // LOS

                            string strLOSSuperscript = "";

                            // A highlighted LOS puts key "11" in the superscript column after the
                            // LOS cell and makes the LOS cell's flag argument depend on the
                            // highlight option. An unhighlighted LOS leaves both plain.
                            if (output_Movement_Vehicle_OD.Is_LOS_highlighted)
                            {
                                strLOSSuperscript = "11";
                                addFootnote(footnotes, strLOSSuperscript);
                            }

                            // Movement and class rows format LOS with LOStoStr_Lane, while the
                            // approach and site totals rows use LOStoStr_Site.
                            tableRowMovement.Cells.Add(
                                createDividerCell(
                                    LOStoStr_Lane(output_Movement_Vehicle_OD.Level_of_service),
                                    output_Movement_Vehicle_OD.Is_LOS_highlighted &&
                                    UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted));

                            tableRowMovement.Cells.Add(createDividerSuperScriptCell(strLOSSuperscript));

                            // Queuing summary data

                            if (Network.Percentile_queue_option == PercentileQueueOptions.Average)
                            {
                                // With the average option, every row shows mean back-of-queue
                                // values and no queue footnote, whatever the downstream and
                                // constraint flags say. Those flags are only consulted for
                                // percentile output.
                                tableRowMovement.Cells.Add(
                                    createDividerCell(
                                        output_Movement_Vehicle_OD.Queue_maxback_mean.ToString("F1"),
                                        TextAlignment.Center,
                                        enumSITableCellSuperscript.Superscript));

                                tableRowMovement.Cells.Add(
                                    createDividerCell(
                                        output_Movement_Vehicle_OD.Queue_dist_maxback_mean.ToString("F1"),
                                        TextAlignment.Center,
                                        enumSITableCellSuperscript.Superscript));
                            }
                            else if (output_Movement_Vehicle_OD.IsQueueFromDownstream &&
                                     output_Movement_Vehicle_OD.QueueConstraintApplied)
                            {
                                // The case with both flags set must be tested before either flag
                                // alone. Checked later, it would be caught by the
                                // IsQueueFromDownstream branch and get "N7" instead of "N9". Both
                                // queue values are replaced by "-", each carrying the key.
                                tableRowMovement.Cells.Add(createDividerCellWithSuperScript("-", "N9", TextAlignment.Center, false));
                                tableRowMovement.Cells.Add(createDividerCellWithSuperScript("-", "N9", TextAlignment.Center, false));
                                addFootnote(footnotes, "N9");
                            }
                            else if (output_Movement_Vehicle_OD.IsQueueFromDownstream)
                            {
                                // A queue from downstream alone also hides both values behind "-",
                                // each marked "N7".
                                tableRowMovement.Cells.Add(createDividerCellWithSuperScript("-", "N7", TextAlignment.Center, false));
                                tableRowMovement.Cells.Add(createDividerCellWithSuperScript("-", "N7", TextAlignment.Center, false));
                                addFootnote(footnotes, "N7");
                            }
                            else if (output_Movement_Vehicle_OD.QueueConstraintApplied)
                            {
                                // With only QueueConstraintApplied, the percentile values stay
                                // visible and are marked "N8". The flag argument is false, so
                                // these cells are never flagged even with the highlight option on.
                                tableRowMovement.Cells.Add(
                                    createDividerCellWithSuperScript(
                                        output_Movement_Vehicle_OD.Queue_maxback_percentile.ToString("F1"),
                                        "N8",
                                        TextAlignment.Center,
                                        false));

                                tableRowMovement.Cells.Add(
                                    createDividerCellWithSuperScript(
                                        output_Movement_Vehicle_OD.Queue_dist_maxback_percentile.ToString("F1"),
                                        "N8",
                                        TextAlignment.Center,
                                        false));

                                addFootnote(footnotes, "N8");
                            }
                            else
                            {
                                // Neither flag is set, so plain percentile values are shown: first
                                // Queue_maxback_percentile, then Queue_dist_maxback_percentile
                                // under the distance caption set earlier.
                                tableRowMovement.Cells.Add(
                                    createDividerCell(
                                        output_Movement_Vehicle_OD.Queue_maxback_percentile.ToString("F1"),
                                        TextAlignment.Center,
                                        enumSITableCellSuperscript.Superscript));

                                tableRowMovement.Cells.Add(
                                    createDividerCell(
                                        output_Movement_Vehicle_OD.Queue_dist_maxback_percentile.ToString("F1"),
                                        TextAlignment.Center,
                                        enumSITableCellSuperscript.Superscript));
                            }

                            // Proportion queued, Stop rate, Av no of cycles, Av speed

                            tableRowMovement.Cells.Add(
                                createDividerCell(
                                    output_Movement_Vehicle_OD.Proportion_queued.ToString("F2"),
                                    enumSITableCellSuperscript.Superscript));

                            // Empty superscript column after Proportion_queued, kept so that
                            // Stop_rate and the later cells stay in their positions.
                            tableRowMovement.Cells.Add(createDividerSuperScriptCell(""));

                            tableRowMovement.Cells.Add(
                                createDividerCell(
                                    output_Movement_Vehicle_OD.Stop_rate.ToString("F2"),
                                    enumSITableCellSuperscript.Superscript));

                            tableRowMovement.Cells.Add(
                                createDividerCell(
                                    output_Movement_Vehicle_OD.Avg_num_of_cycles_to_depart.ToString("F2"),
                                    enumSITableCellSuperscript.Superscript));

                            tableRowMovement.Cells.Add(
                                createDividerCell(
                                    output_Movement_Vehicle_OD.Travel_speed.ToString("F1"),
                                    enumSITableCellSuperscript.Superscript));

                            // The aggregate row is appended before any class rows, so this
                            // movement's class rows sit directly beneath it.
                            tablerowgroupVehicles.Rows.Add(tableRowMovement);
                        }
                        else
                        {
                            // Row without divider

                            TableRow tableRowMovement = new TableRow();

                            // This plain-cell branch covers every other case. Either the movement
                            // has at least one selected class and the version string does not
                            // start with "9.0", so class rows follow and the last of them may
                            // carry the divider, or the movement is the leg's last and the
                            // approach totals row follows. The cells mirror the divider branch one
                            // for one, so a column change must be made in both branches.
                            isX1Flagged = output_Movement_Vehicle_OD.X1_flag == 1;

                            tableRowMovement.Cells.Add(
                                createValueCell(
                                    output_Movement_Vehicle_OD.MovVehOD.Display_od_id.ToString(),
                                    TextAlignment.Left,
                                    isX1Flagged && UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted));

                            tableRowMovement.Cells.Add(
                                createValueCell(
                                    output_Movement_Vehicle_OD.MovVehOD.ODMovName,
                                    TextAlignment.Center,
                                    isX1Flagged && UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted));

                            tableRowMovement.Cells.Add(
                                createValueCell("All MCs", TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                            tableRowMovement.Cells.Add(
                                createValueCell(
                                    output_Movement_Vehicle_OD.Flow_total.ToString("F0"),
                                    TextAlignment.Right,
                                    isX1Flagged && UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted));

                            tableRowMovement.Cells.Add(
                                createValueCell(
                                    output_Movement_Vehicle_OD.Flow_HV_pct.ToString("F1"),
                                    TextAlignment.Right,
                                    enumSITableCellSuperscript.Superscript));

                            string strFlowSuperscript = "";

                            isSpecialCheck =
                                Math.Abs(output_Movement_Vehicle_OD.Flow_total - output_Movement_Vehicle_OD.Flow_total_capconstr) >= .1 &&
                                Math.Round(output_Movement_Vehicle_OD.Flow_total, 0) != Math.Round(output_Movement_Vehicle_OD.Flow_total_capconstr, 0);

                            tableRowMovement.Cells.Add(
                                createValueCellWithSuperScript(
                                    output_Movement_Vehicle_OD.Flow_total_capconstr.ToString("F0"),
                                    strFlowSuperscript,
                                    TextAlignment.Right,
                                    (isX1Flagged || isSpecialCheck) && UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted));

                            tableRowMovement.Cells.Add(
                                createValueCell(
                                    output_Movement_Vehicle_OD.Flow_HV_pct_capconstr.ToString("F1"),
                                    TextAlignment.Right,
                                    enumSITableCellSuperscript.Superscript));

                            // Deg Saturation

                            string strDegSatnSuperscript = "";

                            // Same X1_flag to footnote key mapping as the divider branch: 1 gives
                            // "3", 2 gives "4".
                            if (output_Movement_Vehicle_OD.X1_flag == 1)
                            {
                                strDegSatnSuperscript = "3";
                                addFootnote(footnotes, strDegSatnSuperscript);
                            }
                            else if (output_Movement_Vehicle_OD.X1_flag == 2)
                            {
                                strDegSatnSuperscript = "4";
                                addFootnote(footnotes, strDegSatnSuperscript);
                            }

                            string strCriticalFootnote = "";

                            // Same critical check as the divider branch: signalised site and any
                            // class group entry with Critical_mov.
                            if (site.IsSignals &&
                                output_Movement_Vehicle_OD.ExistingOutputMovVehODMCs.Any(
                                    m => m.Output_movement_vehicle_od_mc_gps.Any(g => g.Critical_mov)))
                            {
                                strCriticalFootnote = "＊";
                                addFootnote(footnotes, "＊");

                                tableRowMovement.Cells.Add(
                                    createValueCellWithFootnote(
                                        output_Movement_Vehicle_OD.Deg_satn.ToString("F3"),
                                        isX1Flagged && UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted,
                                        strCriticalFootnote));
                            }
                            else
                            {
                                tableRowMovement.Cells.Add(
                                    createValueCell(
                                        output_Movement_Vehicle_OD.Deg_satn.ToString("F3"),
                                        isX1Flagged && UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted));
                            }

                            // The plain branch builds superscript cells with createSuperscriptCell
                            // and left alignment, where the divider branch uses
                            // createDividerSuperScriptCell. The content is the same.
                            tableRowMovement.Cells.Add(createSuperscriptCell(strDegSatnSuperscript, TextAlignment.Left));

                            // Control delay

                            tableRowMovement.Cells.Add(
                                createValueCell(
                                    output_Movement_Vehicle_OD.Delay_control_average.ToString("F1"),
                                    enumSITableCellSuperscript.Superscript));

                            // LOS

                            string strLOSSuperscript = "";

                            if (output_Movement_Vehicle_OD.Is_LOS_highlighted)
                            {
                                strLOSSuperscript = "11";
                                addFootnote(footnotes, strLOSSuperscript);
                            }

                            tableRowMovement.Cells.Add(
                                createValueCell(
                                    LOStoStr_Lane(output_Movement_Vehicle_OD.Level_of_service),
                                    output_Movement_Vehicle_OD.Is_LOS_highlighted &&
                                    UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted));

                            tableRowMovement.Cells.Add(createSuperscriptCell(strLOSSuperscript, TextAlignment.Left));

                            // Queuing summary data

                            if (Network.Percentile_queue_option == PercentileQueueOptions.Average)
                            {
                                tableRowMovement.Cells.Add(
                                    createValueCell(
                                        output_Movement_Vehicle_OD.Queue_maxback_mean.ToString("F1"),
                                        TextAlignment.Center,
                                        enumSITableCellSuperscript.Superscript));

                                tableRowMovement.Cells.Add(
                                    createValueCell(
                                        output_Movement_Vehicle_OD.Queue_dist_maxback_mean.ToString("F1"),
                                        TextAlignment.Center,
                                        enumSITableCellSuperscript.Superscript));
                            }
                            else if (output_Movement_Vehicle_OD.IsQueueFromDownstream &&
                                     output_Movement_Vehicle_OD.QueueConstraintApplied)
                            {
                                tableRowMovement.Cells.Add(createValueCellWithSuperScript("-", "N9", TextAlignment.Center, false));
                                tableRowMovement.Cells.Add(createValueCellWithSuperScript("-", "N9", TextAlignment.Center, false));
                                addFootnote(footnotes, "N9");
                            }
                            else if (output_Movement_Vehicle_OD.IsQueueFromDownstream)
                            {
                                tableRowMovement.Cells.Add(createValueCellWithSuperScript("-", "N7", TextAlignment.Center, false));
                                tableRowMovement.Cells.Add(createValueCellWithSuperScript("-", "N7", TextAlignment.Center, false));
                                addFootnote(footnotes, "N7");
                            }
                            else if (output_Movement_Vehicle_OD.QueueConstraintApplied)
                            {
                                tableRowMovement.Cells.Add(
                                    createValueCellWithSuperScript(
                                        output_Movement_Vehicle_OD.Queue_maxback_percentile.ToString("F1"),
                                        "N8",
                                        TextAlignment.Center,
                                        false));

                                tableRowMovement.Cells.Add(
                                    createValueCellWithSuperScript(
                                        output_Movement_Vehicle_OD.Queue_dist_maxback_percentile.ToString("F1"),
                                        "N8",
                                        TextAlignment.Center,
                                        false));

                                addFootnote(footnotes, "N8");
                            }
                            else
                            {
                                tableRowMovement.Cells.Add(
                                    createValueCell(
                                        output_Movement_Vehicle_OD.Queue_maxback_percentile.ToString("F1"),
                                        TextAlignment.Center,
                                        enumSITableCellSuperscript.Superscript));

                                tableRowMovement.Cells.Add(
                                    createValueCell(
                                        output_Movement_Vehicle_OD.Queue_dist_maxback_percentile.ToString("F1"),
                                        TextAlignment.Center,
                                        enumSITableCellSuperscript.Superscript));
                            }

                            // Proportion queued, Stop rate, Av no of cycles, Av speed

                            tableRowMovement.Cells.Add(
                                createValueCell(
                                    output_Movement_Vehicle_OD.Proportion_queued.ToString("F2"),
                                    enumSITableCellSuperscript.Superscript));

                            tableRowMovement.Cells.Add(createSuperscriptCell("", TextAlignment.Left));

                            tableRowMovement.Cells.Add(
                                createValueCell(
                                    output_Movement_Vehicle_OD.Stop_rate.ToString("F2"),
                                    enumSITableCellSuperscript.Superscript));

                            tableRowMovement.Cells.Add(
                                createValueCell(
                                    output_Movement_Vehicle_OD.Avg_num_of_cycles_to_depart.ToString("F2"),
                                    enumSITableCellSuperscript.Superscript));

                            tableRowMovement.Cells.Add(
                                createValueCell(
                                    output_Movement_Vehicle_OD.Travel_speed.ToString("F1"),
                                    enumSITableCellSuperscript.Superscript));

                            tablerowgroupVehicles.Rows.Add(tableRowMovement);
                        }

                        // II.b. Rows for the selected movement classes (not for outputs of version 9.0)

                        int mcIndex = 0;

                        // mcIndex, set to zero just above, counts the class rows of this movement
                        // that are actually rendered. Only the first three characters of the
                        // version string are compared, so longer strings beginning "9.0" match,
                        // while strings shorter than three characters are compared whole and
                        // cannot match.
                        string generatedByVersion = netOutputSite.GeneratedByVersion;

                        if (generatedByVersion.Length >= 3)
                        {
                            generatedByVersion = generatedByVersion.Substring(0, 3);
                        }

                        // For such outputs the class rows are skipped entirely and the loop moves
                        // to the next movement. The aggregate row above already took the divider
                        // form in that case, unless the movement was the leg's last.
                        if (generatedByVersion == "9.0")
                        {
                            continue;
                        }

                        // Classes come in site-selected order. Each one yields at most one row,
                        // and a class this movement has no record for yields none.
                        foreach (int mc in siteSelectedMovementClasses)
                        {
                            TableRow tableRowMC = new TableRow();

                            // FirstOrDefault returns null when this movement has no record for the
                            // class, and the check below then skips the row.
                            Output_movement_vehicle_od_mc outputMovVehODMC =
                                output_Movement_Vehicle_OD.ExistingOutputMovVehODMCs.FirstOrDefault(
                                    m => m.MovVehODMC.Movement_class.MC_class == mc);

                            // Number of this movement's class records that fall in the selected
                            // set, which is the number of class rows expected. It is computed
                            // before the null check so the divider test can use it. Example:
                            // selected {1, 5} with records for classes 1 and 3 gives mcCount 1.
                            // Class 1 renders as the last class row and class 5 is skipped.
                            int mcCount =
                                output_Movement_Vehicle_OD.ExistingOutputMovVehODMCs.Where(
                                    m => siteSelectedMovementClasses.Contains(m.MovVehODMC.Movement_class.MC_class)).Count();

                            // The skip happens before mcIndex is incremented, so a missing class
                            // does not push the divider off the last rendered class row.
                            if (outputMovVehODMC == null)
                            {
                                continue;
                            }

                            // Selected volume bin of the network's selected scenario for this
                            // site. Whether it is null, together with the option below, decides
                            // where the volume is read.
                            SiteVolumeBin volumeBin = networkSite.Network.SelectedNetworkScenario
                                .GetSiteScenarioByNetworkSite(networkSite).SelectedVolumeBin;

                            bool hasVolume;

                            // When the minimum site movement demand option is off and no bin is
                            // selected, the class's own Volume decides. In every other case the
                            // volume comes from the record returned by
                            // RetrieveSiteVolumeMovVehODMCFromVolumeBin. A volume of zero turns
                            // the result columns of the row into placeholders.
                            if (!AssignScheme.SchemeParameter.IsMinimumSiteMovementDemandApplied && volumeBin == null)
                            {
                                hasVolume = outputMovVehODMC.MovVehODMC.Volume != 0;
                            }
                            else
                            {
                                hasVolume = outputMovVehODMC.RetrieveSiteVolumeMovVehODMCFromVolumeBin(volumeBin).Volume != 0;
                            }

                            // Counted only for classes that produce a row, then compared with
                            // mcCount to find the movement's last class row.
                            mcIndex++;

                            // From here on, the flag and the rounding test use the class record
                            // itself rather than the movement record.
                            isX1Flagged = outputMovVehODMC.X1_flag == 1;

                            // Same rounding test as the aggregate row, applied to the class's Flow
                            // and Flow_capconstr.
                            isSpecialCheck =
                                Math.Abs(outputMovVehODMC.Flow - outputMovVehODMC.Flow_capconstr) >= .1 &&
                                Math.Round(outputMovVehODMC.Flow, 0) != Math.Round(outputMovVehODMC.Flow_capconstr, 0);

                            string strFlowSuperscript = "";
                            string strDegSatnSuperscript = "";
                            string strCriticalFootnote = "";

                            // Plain cells are used unless this is the movement's last class row
                            // and the movement is not the leg's last. Example: with movementCount
                            // 3, movementIndex 2 and mcCount 2, class row 1 is plain and class row
                            // 2 gets dividers. In movement 3 every class row is plain, because the
                            // approach totals row follows.
                            if (mcIndex != mcCount || movementIndex == movementCount)
                            {
                                // Row without divider

                                tableRowMC.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                // The id and movement-name columns stay blank in class rows, since
                                // the aggregate row above already shows them. The class's display
                                // id goes in the third column.
                                tableRowMC.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

                                tableRowMC.Cells.Add(
                                    createValueCell(
                                        outputMovVehODMC.MovVehODMC.Movement_class.Display_id_ForDisplay,
                                        TextAlignment.Left,
                                        enumSITableCellSuperscript.Superscript));

                                tableRowMC.Cells.Add(
                                    createValueCell(
                                        outputMovVehODMC.Flow.ToString("F0"),
                                        TextAlignment.Right,
                                        isX1Flagged && UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted));

                                // Flow_HV_pct columns stay blank at class level; only the two
                                // flows are shown per class.
                                tableRowMC.Cells.Add(createValueCell("", TextAlignment.Right, enumSITableCellSuperscript.Superscript));

                                tableRowMC.Cells.Add(
                                    createValueCellWithSuperScript(
                                        outputMovVehODMC.Flow_capconstr.ToString("F0"),
                                        strFlowSuperscript,
                                        TextAlignment.Right,
                                        (isX1Flagged || isSpecialCheck) && UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted));

                                tableRowMC.Cells.Add(createValueCell("", TextAlignment.Right, enumSITableCellSuperscript.Superscript));

                                // With volume, the row shows the class's own Deg_satn, delay, LOS,
                                // queue values and speed, with strNA for proportion queued, stop
                                // rate and cycles. Without volume, those value cells become "-"
                                // while the three strNA cells stay.
                                if (hasVolume)
                                {
                                    if (output_Movement_Vehicle_OD.X1_flag == 1)
                                    {
                                        strDegSatnSuperscript = "3";
                                        addFootnote(footnotes, strDegSatnSuperscript);
                                    }
                                    else if (output_Movement_Vehicle_OD.X1_flag == 2)
                                    {
                                        strDegSatnSuperscript = "4";
                                        addFootnote(footnotes, strDegSatnSuperscript);
                                    }

                                    // Unlike the aggregate row, only this class's own group
                                    // entries are checked for Critical_mov.
                                    if (site.IsSignals &&
                                        outputMovVehODMC.Output_movement_vehicle_od_mc_gps.Any(g => g.Critical_mov))
                                    {
                                        strCriticalFootnote = "＊";
                                        addFootnote(footnotes, "＊");

                                        tableRowMC.Cells.Add(
                                            createValueCellWithFootnote(
                                                outputMovVehODMC.Deg_satn.ToString("F3"),
                                                isX1Flagged && UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted,
                                                strCriticalFootnote));
                                    }
                                    else
                                    {
                                        tableRowMC.Cells.Add(
                                            createValueCell(
                                                outputMovVehODMC.Deg_satn.ToString("F3"),
                                                isX1Flagged && UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted));
                                    }

                                    tableRowMC.Cells.Add(createSuperscriptCell(strDegSatnSuperscript, TextAlignment.Left));

                                    tableRowMC.Cells.Add(
                                        createValueCell(
                                            outputMovVehODMC.Delay_control_average.ToString("F1"),
                                            enumSITableCellSuperscript.Superscript));

                                    // Class LOS cells pass no highlight flag, and the superscript
                                    // column after them stays empty, so no "11" key comes from
                                    // class rows.
                                    tableRowMC.Cells.Add(
                                        createValueCell(
                                            LOStoStr_Lane(outputMovVehODMC.Level_of_service),
                                            enumSITableCellSuperscript.Superscript));

                                    tableRowMC.Cells.Add(createSuperscriptCell("", TextAlignment.Left));

                                    // Queuing summary data

                                    if (Network.Percentile_queue_option == PercentileQueueOptions.Average)
                                    {
                                        // Queue cells use the same flag order and keys as the
                                        // movement rows, read from the class record's own flags.
                                        tableRowMC.Cells.Add(
                                            createValueCell(
                                                outputMovVehODMC.Queue_maxback_mean.ToString("F1"),
                                                TextAlignment.Center,
                                                enumSITableCellSuperscript.Superscript));

                                        tableRowMC.Cells.Add(
                                            createValueCell(
                                                outputMovVehODMC.Queue_dist_maxback_mean.ToString("F1"),
                                                TextAlignment.Center,
                                                enumSITableCellSuperscript.Superscript));
                                    }
                                    else if (outputMovVehODMC.IsQueueFromDownstream &&
                                             outputMovVehODMC.QueueConstraintApplied)
                                    {
                                        tableRowMC.Cells.Add(createValueCellWithSuperScript("-", "N9", TextAlignment.Center, false));
                                        tableRowMC.Cells.Add(createValueCellWithSuperScript("-", "N9", TextAlignment.Center, false));
                                        addFootnote(footnotes, "N9");
                                    }
                                    else if (outputMovVehODMC.IsQueueFromDownstream)
                                    {
                                        tableRowMC.Cells.Add(createValueCellWithSuperScript("-", "N7", TextAlignment.Center, false));
                                        tableRowMC.Cells.Add(createValueCellWithSuperScript("-", "N7", TextAlignment.Center, false));
                                        addFootnote(footnotes, "N7");
                                    }
                                    else if (outputMovVehODMC.QueueConstraintApplied)
                                    {
                                        tableRowMC.Cells.Add(
                                            createValueCellWithSuperScript(
                                                outputMovVehODMC.Queue_maxback_percentile.ToString("F1"),
                                                "N8",
                                                TextAlignment.Center,
                                                false));

                                        tableRowMC.Cells.Add(
                                            createValueCellWithSuperScript(
                                                outputMovVehODMC.Queue_dist_maxback_percentile.ToString("F1"),
                                                "N8",
                                                TextAlignment.Center,
                                                false));

                                        addFootnote(footnotes, "N8");
                                    }
                                    else
                                    {
                                        tableRowMC.Cells.Add(
                                            createValueCell(
                                                outputMovVehODMC.Queue_maxback_percentile.ToString("F1"),
                                                TextAlignment.Center,
                                                enumSITableCellSuperscript.Superscript));

                                        tableRowMC.Cells.Add(
                                            createValueCell(
                                                outputMovVehODMC.Queue_dist_maxback_percentile.ToString("F1"),
                                                TextAlignment.Center,
                                                enumSITableCellSuperscript.Superscript));
                                    }

                                    // Proportion queued, stop rate and cycles show strNA at class
                                    // level. The empty superscript cell keeps the column that
                                    // follows proportion queued in the movement rows.
                                    tableRowMC.Cells.Add(createValueCell(strNA, enumSITableCellSuperscript.Superscript));
                                    tableRowMC.Cells.Add(createSuperscriptCell("", TextAlignment.Left));
                                    tableRowMC.Cells.Add(createValueCell(strNA, enumSITableCellSuperscript.Superscript));
                                    tableRowMC.Cells.Add(createValueCell(strNA, enumSITableCellSuperscript.Superscript));

                                    tableRowMC.Cells.Add(
                                        createValueCell(
                                            outputMovVehODMC.Travel_speed.ToString("F1"),
                                            enumSITableCellSuperscript.Superscript));
                                }
                                else
                                {
                                    // No-volume layout: twelve cells fill the same twelve
                                    // positions as the branch above, so the row still spans all 19
                                    // columns. The superscript columns stay empty, and nothing is
                                    // added to footnotes.
                                    tableRowMC.Cells.Add(createValueCell(strEmpty, enumSITableCellSuperscript.Superscript));
                                    tableRowMC.Cells.Add(createSuperscriptCell("", TextAlignment.Left));
                                    tableRowMC.Cells.Add(createValueCell(strEmpty, enumSITableCellSuperscript.Superscript));
                                    tableRowMC.Cells.Add(createValueCell(strEmpty, enumSITableCellSuperscript.Superscript));
                                    tableRowMC.Cells.Add(createSuperscriptCell("", TextAlignment.Left));
                                    tableRowMC.Cells.Add(createValueCell(strEmpty, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                    tableRowMC.Cells.Add(createValueCell(strEmpty, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                    tableRowMC.Cells.Add(createValueCell(strNA, enumSITableCellSuperscript.Superscript));
                                    tableRowMC.Cells.Add(createSuperscriptCell("", TextAlignment.Left));
                                    tableRowMC.Cells.Add(createValueCell(strNA, enumSITableCellSuperscript.Superscript));
                                    tableRowMC.Cells.Add(createValueCell(strNA, enumSITableCellSuperscript.Superscript));
                                    tableRowMC.Cells.Add(createValueCell(strEmpty, enumSITableCellSuperscript.Superscript));
                                }
                            }
                            else
                            {
                                // Row with divider

                                tableRowMC.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                // Divider version of the class row, used only for the last class
                                // row of a movement that is not the leg's last. Its cells match
                                // the plain class row one for one.
                                tableRowMC.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));

                                tableRowMC.Cells.Add(
                                    createDividerCell(
                                        outputMovVehODMC.MovVehODMC.Movement_class.Display_id_ForDisplay,
                                        TextAlignment.Left,
                                        enumSITableCellSuperscript.Superscript));

                                tableRowMC.Cells.Add(
                                    createDividerCell(
                                        outputMovVehODMC.Flow.ToString("F0"),
                                        TextAlignment.Right,
                                        isX1Flagged && UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted));

                                tableRowMC.Cells.Add(createDividerCell("", TextAlignment.Right, enumSITableCellSuperscript.Superscript));

                                tableRowMC.Cells.Add(
                                    createDividerCellWithSuperScript(
                                        outputMovVehODMC.Flow_capconstr.ToString("F0"),
                                        strFlowSuperscript,
                                        TextAlignment.Right,
                                        (isX1Flagged || isSpecialCheck) && UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted));

                                tableRowMC.Cells.Add(createDividerCell("", TextAlignment.Right, enumSITableCellSuperscript.Superscript));

                                // Same volume split as the plain class row: computed values with
                                // volume, "-" and strNA placeholders without.
                                if (hasVolume)
                                {
                                    if (output_Movement_Vehicle_OD.X1_flag == 1)
                                    {
                                        strDegSatnSuperscript = "3";
                                        addFootnote(footnotes, strDegSatnSuperscript);
                                    }
                                    else if (output_Movement_Vehicle_OD.X1_flag == 2)
                                    {
                                        strDegSatnSuperscript = "4";
                                        addFootnote(footnotes, strDegSatnSuperscript);
                                    }

                                    if (site.IsSignals &&
                                        outputMovVehODMC.Output_movement_vehicle_od_mc_gps.Any(g => g.Critical_mov))
                                    {
                                        strCriticalFootnote = "＊";
                                        addFootnote(footnotes, "＊");

                                        tableRowMC.Cells.Add(
                                            createDividerCellWithFootnote(
                                                outputMovVehODMC.Deg_satn.ToString("F3"),
                                                isX1Flagged && UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted,
                                                strCriticalFootnote));
                                    }
                                    else
                                    {
                                        tableRowMC.Cells.Add(
                                            createDividerCell(
                                                outputMovVehODMC.Deg_satn.ToString("F3"),
                                                isX1Flagged && UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted));
                                    }

                                    tableRowMC.Cells.Add(createDividerSuperScriptCell(strDegSatnSuperscript));

                                    tableRowMC.Cells.Add(
                                        createDividerCell(
                                            outputMovVehODMC.Delay_control_average.ToString("F1"),
                                            enumSITableCellSuperscript.Superscript));

                                    tableRowMC.Cells.Add(
                                        createDividerCell(
                                            LOStoStr_Lane(outputMovVehODMC.Level_of_service),
                                            enumSITableCellSuperscript.Superscript));

                                    tableRowMC.Cells.Add(createDividerSuperScriptCell(""));

                                    // Queuing summary data

                                    if (Network.Percentile_queue_option == PercentileQueueOptions.Average)
                                    {
                                        tableRowMC.Cells.Add(
                                            createDividerCell(
                                                outputMovVehODMC.Queue_maxback_mean.ToString("F1"),
                                                TextAlignment.Center,
                                                enumSITableCellSuperscript.Superscript));

                                        tableRowMC.Cells.Add(
                                            createDividerCell(
                                                outputMovVehODMC.Queue_dist_maxback_mean.ToString("F1"),
                                                TextAlignment.Center,
                                                enumSITableCellSuperscript.Superscript));
                                    }
                                    else if (outputMovVehODMC.IsQueueFromDownstream &&
                                             outputMovVehODMC.QueueConstraintApplied)
                                    {
                                        tableRowMC.Cells.Add(createDividerCellWithSuperScript("-", "N9", TextAlignment.Center, false));
                                        tableRowMC.Cells.Add(createDividerCellWithSuperScript("-", "N9", TextAlignment.Center, false));
                                        addFootnote(footnotes, "N9");
                                    }
                                    else if (outputMovVehODMC.IsQueueFromDownstream)
                                    {
                                        tableRowMC.Cells.Add(createDividerCellWithSuperScript("-", "N7", TextAlignment.Center, false));
                                        tableRowMC.Cells.Add(createDividerCellWithSuperScript("-", "N7", TextAlignment.Center, false));
                                        addFootnote(footnotes, "N7");
                                    }
                                    else if (outputMovVehODMC.QueueConstraintApplied)
                                    {
                                        tableRowMC.Cells.Add(
                                            createDividerCellWithSuperScript(
                                                outputMovVehODMC.Queue_maxback_percentile.ToString("F1"),
                                                "N8",
                                                TextAlignment.Center,
                                                false));

                                        tableRowMC.Cells.Add(
                                            createDividerCellWithSuperScript(
                                                outputMovVehODMC.Queue_dist_maxback_percentile.ToString("F1"),
                                                "N8",
                                                TextAlignment.Center,
                                                false));

                                        addFootnote(footnotes, "N8");
                                    }
                                    else
                                    {
                                        tableRowMC.Cells.Add(
                                            createDividerCell(
                                                outputMovVehODMC.Queue_maxback_percentile.ToString("F1"),
                                                TextAlignment.Center,
                                                enumSITableCellSuperscript.Superscript));

                                        tableRowMC.Cells.Add(
                                            createDividerCell(
                                                outputMovVehODMC.Queue_dist_maxback_percentile.ToString("F1"),
                                                TextAlignment.Center,
                                                enumSITableCellSuperscript.Superscript));
                                    }

                                    tableRowMC.Cells.Add(createDividerCell(strNA, enumSITableCellSuperscript.Superscript));
                                    tableRowMC.Cells.Add(createDividerSuperScriptCell(""));
                                    tableRowMC.Cells.Add(createDividerCell(strNA, enumSITableCellSuperscript.Superscript));
                                    tableRowMC.Cells.Add(createDividerCell(strNA, enumSITableCellSuperscript.Superscript));

                                    tableRowMC.Cells.Add(
                                        createDividerCell(
                                            outputMovVehODMC.Travel_speed.ToString("F1"),
                                            enumSITableCellSuperscript.Superscript));
                                }
                                else
                                {
                                    // Twelve placeholder cells, matching the plain no-volume
                                    // layout position for position.
                                    tableRowMC.Cells.Add(createDividerCell(strEmpty, enumSITableCellSuperscript.Superscript));
                                    tableRowMC.Cells.Add(createDividerSuperScriptCell(""));
                                    tableRowMC.Cells.Add(createDividerCell(strEmpty, enumSITableCellSuperscript.Superscript));
                                    tableRowMC.Cells.Add(createDividerCell(strEmpty, enumSITableCellSuperscript.Superscript));
                                    tableRowMC.Cells.Add(createDividerSuperScriptCell(""));
                                    tableRowMC.Cells.Add(createDividerCell(strEmpty, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                    tableRowMC.Cells.Add(createDividerCell(strEmpty, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                    tableRowMC.Cells.Add(createDividerCell(strNA, enumSITableCellSuperscript.Superscript));
                                    tableRowMC.Cells.Add(createDividerSuperScriptCell(""));
                                    tableRowMC.Cells.Add(createDividerCell(strNA, enumSITableCellSuperscript.Superscript));
                                    tableRowMC.Cells.Add(createDividerCell(strNA, enumSITableCellSuperscript.Superscript));
                                    tableRowMC.Cells.Add(createDividerCell(strEmpty, enumSITableCellSuperscript.Superscript));
                                }
                            }

                            // Appended once per rendered class, directly after the previous row of
                            // the same movement.
                            tablerowgroupVehicles.Rows.Add(tableRowMC);
                        }
                    }

                    /*
                     * III. Approach totals
                     */

                    TableRow tableRowApproachVehicle = new TableRow();

                    // The approach totals row closes each leg. Its label spans three columns (id,
                    // name and class) so the remaining 16 cells line up with the movement rows.
                    TableCell tableCellApproach = createApproachCell(
                        TryFindResource("reportMovementSummaryApproach") as string,
                        TextAlignment.Left);
                    tableCellApproach.ColumnSpan = 3;

                    tableRowApproachVehicle.Cells.Add(tableCellApproach);

                    tableRowApproachVehicle.Cells.Add(
                        createApproachCell(
                            outputleg.Flow_total.ToString("F0"),
                            TextAlignment.Right));

                    tableRowApproachVehicle.Cells.Add(
                        createApproachCell(
                            outputleg.Flow_HV_pct.ToString("F1"),
                            TextAlignment.Right));

                    // Same rounding test as the movement rows, applied to the leg totals. Here it
                    // alone decides the flag, since X1_flag is not read for legs.
                    isSpecialCheck =
                        Math.Abs(outputleg.Flow_total - outputleg.Flow_total_capconstr) >= .1 &&
                        Math.Round(outputleg.Flow_total, 0) != Math.Round(outputleg.Flow_total_capconstr, 0);

                    tableRowApproachVehicle.Cells.Add(
                        createApproachValueSuperscriptCell(
                            outputleg.Flow_total_capconstr.ToString("F0"),
                            "",
                            TextAlignment.Right,
                            isSpecialCheck && UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted));

                    tableRowApproachVehicle.Cells.Add(
                        createApproachCell(
                            outputleg.Flow_HV_pct_capconstr.ToString("F1"),
                            TextAlignment.Right));

                    // Deg Saturation

                    tableRowApproachVehicle.Cells.Add(
                        createApproachCell(
                            outputleg.Deg_satn.ToString("F3")));

                    // Deg_satn superscript column, always empty at approach level.
                    tableRowApproachVehicle.Cells.Add(createApproachSuperscriptCell(""));

                    // Control delay

                    tableRowApproachVehicle.Cells.Add(
                        createApproachCell(
                            outputleg.Delay_control_average.ToString("F1")));

                    // LOS

                    string strEmptyShort = "";

                    // strEmptyShort holds key "11" for a highlighted leg LOS and stays empty
                    // otherwise. It fills the superscript column after the LOS cell.
                    if (outputleg.Is_LOS_highlighted)
                    {
                        strEmptyShort = "11";
                        addFootnote(footnotes, strEmptyShort);
                    }

                    tableRowApproachVehicle.Cells.Add(
                        createApproachCell(
                            LOStoStr_Site(outputleg.Level_of_service),
                            outputleg.Is_LOS_highlighted &&
                            UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted));

                    tableRowApproachVehicle.Cells.Add(createApproachSuperscriptCell(strEmptyShort));

                    // Queuing summary data

                    if (Network.Percentile_queue_option == PercentileQueueOptions.Average)
                    {
                        tableRowApproachVehicle.Cells.Add(
                            createApproachCell(
                                outputleg.Queue_maxback_mean.ToString("F1"),
                                TextAlignment.Center));

                        tableRowApproachVehicle.Cells.Add(
                            createApproachCell(
                                outputleg.Queue_dist_maxback_mean.ToString("F1"),
                                TextAlignment.Center));
                    }
                    else if (outputleg.IsQueueFromDownstream && outputleg.QueueConstraintApplied)
                    {
                        // Same queue flag order as the movement rows, applied to the leg's flags.
                        // With both set, the combined case must win over the downstream-only case.
                        tableRowApproachVehicle.Cells.Add(createApproachValueSuperscriptCell("-", "N9", TextAlignment.Center, false));
                        tableRowApproachVehicle.Cells.Add(createApproachValueSuperscriptCell("-", "N9", TextAlignment.Center, false));
                        addFootnote(footnotes, "N9");
                    }
                    else if (outputleg.IsQueueFromDownstream)
                    {
                        tableRowApproachVehicle.Cells.Add(createApproachValueSuperscriptCell("-", "N7", TextAlignment.Center, false));
                        tableRowApproachVehicle.Cells.Add(createApproachValueSuperscriptCell("-", "N7", TextAlignment.Center, false));
                        addFootnote(footnotes, "N7");
                    }
                    else if (outputleg.QueueConstraintApplied)
                    {
                        tableRowApproachVehicle.Cells.Add(
                            createApproachValueSuperscriptCell(
                                outputleg.Queue_maxback_percentile.ToString("F1"),
                                "N8",
                                TextAlignment.Center,
                                false));

                        tableRowApproachVehicle.Cells.Add(
                            createApproachValueSuperscriptCell(
                                outputleg.Queue_dist_maxback_percentile.ToString("F1"),
                                "N8",
                                TextAlignment.Center,
                                false));

                        addFootnote(footnotes, "N8");
                    }
                    else
                    {
                        tableRowApproachVehicle.Cells.Add(
                            createApproachCell(
                                outputleg.Queue_maxback_percentile.ToString("F1"),
                                TextAlignment.Center));

                        tableRowApproachVehicle.Cells.Add(
                            createApproachCell(
                                outputleg.Queue_dist_maxback_percentile.ToString("F1"),
                                TextAlignment.Center));
                    }

                    // Proportion queued, Stop rate, Av no of cycles, Av speed

                    tableRowApproachVehicle.Cells.Add(
                        createApproachCell(outputleg.Proportion_queued.ToString("F2")));

                    // Empty superscript column after Proportion_queued, matching the movement
                    // rows.
                    tableRowApproachVehicle.Cells.Add(createApproachSuperscriptCell(""));

                    tableRowApproachVehicle.Cells.Add(
                        createApproachCell(outputleg.Stop_rate.ToString("F2")));

                    tableRowApproachVehicle.Cells.Add(
                        createApproachCell(outputleg.Avg_num_of_cycles_to_depart.ToString("F2")));

                    tableRowApproachVehicle.Cells.Add(
                        createApproachCell(outputleg.Travel_speed.ToString("F1")));

                    // Appended after every movement of the leg, so it sits between this leg's rows
                    // and the next leg's name row.
                    tablerowgroupVehicles.Rows.Add(tableRowApproachVehicle);
                }

                // I.c. Site totals

                TableRow tableRowSiteVehicle = new TableRow();
                // Site totals use the same alternate background brush as the leg name rows.
                tableRowSiteVehicle.Background =
                    TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;

                // Only the first record of Output_site_vehicles feeds the totals row; any further
                // records are not shown.
                Output_site_vehicle output_site_vehicle = netOutputSite.Output_site_vehicles.FirstOrDefault();

                // Same rounding test as the leg totals. It is the only condition for flagging the
                // site's Flow_total_capconstr cell.
                isSpecialCheck =
                    Math.Abs(output_site_vehicle.Flow_total - output_site_vehicle.Flow_total_capconstr) >= .1 &&
                    Math.Round(output_site_vehicle.Flow_total, 0) != Math.Round(output_site_vehicle.Flow_total_capconstr, 0);

                // The label spans three columns like the approach label. The remaining cells
                // follow the approach row layout but use the sum-styled cell helpers.
                TableCell tableCellAllVehicles = createSumValueCell(
                    TryFindResource("reportMovementSummaryAllVehicles") as string,
                    TextAlignment.Left);
                tableCellAllVehicles.ColumnSpan = 3;

                tableRowSiteVehicle.Cells.Add(tableCellAllVehicles);

                // Site volume, HV%

                tableRowSiteVehicle.Cells.Add(
                    createSumValueCell(
                        output_site_vehicle.Flow_total.ToString("F0"),
                        TextAlignment.Right));

                tableRowSiteVehicle.Cells.Add(
                    createSumValueCell(
                        output_site_vehicle.Flow_HV_pct.ToString("F1"),
                        TextAlignment.Right));

                tableRowSiteVehicle.Cells.Add(
                    createSumValueSuperscriptCell(
                        output_site_vehicle.Flow_total_capconstr.ToString("F0"),
                        "",
                        TextAlignment.Right,
                        isSpecialCheck && UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted));

                tableRowSiteVehicle.Cells.Add(
                    createSumValueCell(
                        output_site_vehicle.Flow_HV_pct_capconstr.ToString("F1"),
                        TextAlignment.Right));

                // Deg Saturation

                tableRowSiteVehicle.Cells.Add(
                    createSumValueCell(output_site_vehicle.Deg_satn.ToString("F3")));

                tableRowSiteVehicle.Cells.Add(createSumSuperscriptCell(""));

                // Control delay

                tableRowSiteVehicle.Cells.Add(
                    createSumValueCell(output_site_vehicle.Delay_control_average.ToString("F1")));

                // LOS

                string strSiteLOSSuperscript = "";

                // A highlighted site LOS adds key "11", the same key used by movement and approach
                // LOS cells.
                if (output_site_vehicle.Is_LOS_highlighted)
                {
                    strSiteLOSSuperscript = "11";
                    addFootnote(footnotes, strSiteLOSSuperscript);
                }

                tableRowSiteVehicle.Cells.Add(
                    createSumValueCell(
                        LOStoStr_Site(output_site_vehicle.Level_of_service),
                        output_site_vehicle.Is_LOS_highlighted &&
                        UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted));

                tableRowSiteVehicle.Cells.Add(
                    createSumSuperscriptCell(strSiteLOSSuperscript));

                // Queuing summary data

                if (Network.Percentile_queue_option == PercentileQueueOptions.Average)
                {
                    tableRowSiteVehicle.Cells.Add(
                        createSumValueCell(
                            output_site_vehicle.Queue_maxback_mean.ToString("F1"),
                            TextAlignment.Center));

                    tableRowSiteVehicle.Cells.Add(
                        createSumValueCell(
                            output_site_vehicle.Queue_dist_maxback_mean.ToString("F1"),
                            TextAlignment.Center));
                }
                else if (output_site_vehicle.IsQueueFromDownstream && output_site_vehicle.QueueConstraintApplied)
                {
                    // Same queue flag order as the approach row, read from the site record.
                    tableRowSiteVehicle.Cells.Add(createSumValueSuperscriptCell("-", "N9", TextAlignment.Center, false));
                    tableRowSiteVehicle.Cells.Add(createSumValueSuperscriptCell("-", "N9", TextAlignment.Center, false));
                    addFootnote(footnotes, "N9");
                }
                else if (output_site_vehicle.IsQueueFromDownstream)
                {
                    tableRowSiteVehicle.Cells.Add(createSumValueSuperscriptCell("-", "N7", TextAlignment.Center, false));
                    tableRowSiteVehicle.Cells.Add(createSumValueSuperscriptCell("-", "N7", TextAlignment.Center, false));
                    addFootnote(footnotes, "N7");
                }
                else if (output_site_vehicle.QueueConstraintApplied)
                {
                    tableRowSiteVehicle.Cells.Add(
                        createSumValueSuperscriptCell(
                            output_site_vehicle.Queue_maxback_percentile.ToString("F1"),
                            "N8",
                            TextAlignment.Center,
                            false));

                    tableRowSiteVehicle.Cells.Add(
                        createSumValueSuperscriptCell(
                            output_site_vehicle.Queue_dist_maxback_percentile.ToString("F1"),
                            "N8",
                            TextAlignment.Center,
                            false));

                    addFootnote(footnotes, "N8");
                }
                else
                {
                    tableRowSiteVehicle.Cells.Add(
                        createSumValueCell(
                            output_site_vehicle.Queue_maxback_percentile.ToString("F1"),
                            TextAlignment.Center));

                    tableRowSiteVehicle.Cells.Add(
                        createSumValueCell(
                            output_site_vehicle.Queue_dist_maxback_percentile.ToString("F1"),
                            TextAlignment.Center));
                }

                // Site proportion queued, stop rate, Av no of cycles per stop, Av speed

                tableRowSiteVehicle.Cells.Add(
                    createSumValueCell(output_site_vehicle.Proportion_queued.ToString("F2")));

                // Empty superscript column after Proportion_queued, keeping the site row aligned
                // with the others.
                tableRowSiteVehicle.Cells.Add(createSumSuperscriptCell(""));

                tableRowSiteVehicle.Cells.Add(
                    createSumValueCell(output_site_vehicle.Stop_rate.ToString("F2")));

                tableRowSiteVehicle.Cells.Add(
                    createSumValueCell(output_site_vehicle.Avg_num_of_cycles_to_depart.ToString("F2")));

                tableRowSiteVehicle.Cells.Add(
                    createSumValueCell(output_site_vehicle.Travel_speed.ToString("F1")));

                tablerowgroupVehicles.Rows.Add(tableRowSiteVehicle);

                // Runs once per site over the whole row group, so rows from earlier sites pass
                // through it again for every later site.
                applyRowLeftRightPadding(tablerowgroupVehicles);
            }

            // Remove special footnote first

            Blocks.Remove(sectionSpecialFootnote);

            // Then create footnote table from footnote blocks

            bool footnotesVisible;

            // After the special footnote section leaves Blocks, visibility comes from the attached
            // user template fragment if there is one. Otherwise it comes from the standard
            // settings stored under report ID 103 and fragment ID 10301.
            if (UserRepTemplateReportFragment != null)
            {
                bool? item = UserRepTemplateReportFragment.FootnotesVisible;

                footnotesVisible = (bool)item;
            }
            else
            {
                // Each FirstOrDefault takes the first matching settings entry, first by ReportID
                // and then by ReportFragmentID.
                footnotesVisible = UserSettingsManager.StandardReportSettings
                        .FirstOrDefault(s => s.ReportID == 103)
                        .StandardReportFragmentSettings
                        .FirstOrDefault(s => s.ReportFragmentID == 10301)
                        .FootnotesVisible;
            }

            // When footnotes are visible, the LOS method description is generated, and the
            // footnote rows are cleared before being filled from the keys gathered above, so a
            // repeat call does not append to old rows.
            if (footnotesVisible)
            {
                generateReportDescription();
                tablerowgroupFootNote.Rows.Clear();
                PopulateFootnotes(tablerowgroupFootNote, footnotes);
            }
            else
            {
                // When footnotes are hidden, both the LOS description rows and the footnote rows
                // are emptied, so nothing from an earlier call remains, and the gathered keys go
                // unused.
                rowgroupLOSMethodDescrip.Rows.Clear();
                tablerowgroupFootNote.Rows.Clear();
            }
        }
    }
}
