/*
 * Fills a WPF flow-document table with saturation-flow results for each network site that has an
 * output set, then fills the table's footnotes. For each site it adds a full-width site-name row.
 * Next, for each leg with approach lanes, it adds a leg title row and one row per green period of
 * each vehicle movement, either per movement class or combined as the options choose. A pedestrian
 * section follows. Footnote keys gathered while the rows are built are held in one local sorted
 * dictionary and handed to PopulateFootnotes at the end, after the visibility check.
 */
using System;
using System.Linq;
using System.Windows.Documents;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.Resources;
using System.Collections.Generic;
using AlroVex.SI.UI.Controls;
using System.Windows.Media;
using System.Windows;
using static AlroVex.SI.UI.Classes.UserSettingsManager;

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteCCGReportFragments
{
    public partial class NetworkSiteCCGSaturationFlowsMovFlowDoc : BaseNetworkCCGOutputFlowDocument
    {
        /// <summary>
        /// Short label shown in the movement-class column of the first row of each pedestrian
        /// movement; it is set once in the constructor and not changed in the shown code.
        /// </summary>
        private string _valueShortPedStr;

        public NetworkSiteCCGSaturationFlowsMovFlowDoc()
        {
            _valueShortPedStr = "Ped";
            InitializeComponent();
        }

        /// <summary>
        /// Rows are built first, padding is applied next, and footnotes come last, because the
        /// footnote keys are only known once every row has been made.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            // When there is no network output, nothing is rebuilt. The return comes before the
            // rows are cleared, so rows from an earlier call stay in the table.
            if (NetworkCCG.Network.NetworkOutput == null) return;

            // Collects footnote keys across all sites, legs and movements. Keys compare as
            // strings, so "10" sorts before "8" and "9".
            SortedDictionary<string, string> specialFootnotes = new SortedDictionary<string, string>();

            // Maps a green period's saturation-flow flag to a footnote key: 1 gives "8", 2 gives
            // "10", 3 gives "9", and any other value gives an empty key. A nonzero flag also
            // records the key in specialFootnotes, so flagged rows are the only way this helper
            // adds footnotes. Example: flag 2 puts "10" in the cell and in the dictionary, while
            // flag 0 yields "" and records nothing.
            string satnFlowFootnote(Output_movement_vehicle_od_mc_gp gp)
            {
                string footnote = (gp.Satn_flow_flag == 1) ? "8" :
                                  (gp.Satn_flow_flag == 2) ? "10" :
                                  (gp.Satn_flow_flag == 3) ? "9" :
                                  "";
                if (gp.Satn_flow_flag != 0)
                    addFootnote(specialFootnotes, footnote);
                return footnote;
            }

            // Cleared after the null check so that a rebuild replaces the earlier rows instead of
            // appending to them.
            tablerowgroupVehMovSatFlow.Rows.Clear();

            // Sites are visited in SortedNetworkSites order, and the using block disposes the
            // enumerator when the loop ends.
            using (var networkSiteEnumerator = NetworkCCG.SortedNetworkSites.GetEnumerator())
            while (networkSiteEnumerator.MoveNext())
            {
                NetworkSite networkSite = networkSiteEnumerator.Current;
                Site site = networkSite.Site;
                Outputset outputset = networkSite.SiteOutputset;

                // A site with no output set gets no rows at all, not even its name row.
                if (outputset is null) continue;

                // Add site name
                TableRow tr1 = new TableRow();
                TableCell tc1 = createSiteNameCell(site);
                // The span is read from the table's column count, so the site name runs across the
                // full width even if the XAML gains columns.
                tc1.ColumnSpan = tableVehMovSatFlow.Columns.Count;
                tc1.Padding = new Thickness(0, 3, 0, 3);
                tr1.Cells.Add(tc1);
                tablerowgroupVehMovSatFlow.Rows.Add(tr1);

                // Legs come in the order set in the interface options (leg order, starting leg,
                // pairing), so the report follows the user's leg layout.
                var orderedSiteLegs = outputset.SortedOutput_Legs_User_Settings(Options_Interface.LegOrderInReports, Options_Interface.StartingLegInReports, Options_Interface.PairLegsTogetherInReports);

                #region Output_movement_vehicle_ods

                // Chooses the vehicle-row layout. With 0, movements are grouped by origin leg and
                // each movement chooses per-class or combined rows. With 1, movements are grouped
                // by Output_leg1 and always get per-class rows. Any other value writes no vehicle
                // rows, which leaves only the site names and the pedestrian section.
                switch (Options_SignalTimingOutput.MCForSignalTimingOutput)
                {
                    case 0:
                        {
                            using (var outputlegenumerator = orderedSiteLegs.GetEnumerator())
                                while (outputlegenumerator.MoveNext())
                                {
                                    Output_leg outputleg = outputlegenumerator.Current;

                                    #region Approach Lanes

                                    // A leg without approach lanes is skipped whole, title row
                                    // included.
                                    if (outputleg.SortedOutputApproachLanes.Count() >= 1)
                                    {
                                        #region Approach Titles

                                        // Leg title rows use the alternate background brush.
                                        // TryFindResource returns null when the key is missing,
                                        // and the row then keeps its default background.
                                        TableRow tr3 = new TableRow
                                        {
                                            Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush
                                        };

                                        // The title reads "orientation: leg name", with the
                                        // orientation text taken from a resource whose key is
                                        // built from the enum name. A missing resource formats as
                                        // an empty string before the colon.
                                        TableCell tc3 = new TableCell(new Paragraph(new Run(String.Format("{0}: {1}",
                                        TryFindResource("enumLegOrientation_" + outputleg.Orientation.ToString()), outputleg.Leg.Name))));
                                        tc3.Padding = new Thickness(0, 3, 0, 3);
                                        tc3.ColumnSpan = tableVehMovSatFlow.Columns.Count;
                                        tr3.Cells.Add(tc3);
                                        tablerowgroupVehMovSatFlow.Rows.Add(tr3);
                                        #endregion

                                        #region Output_movement_vehicle_ods

                                        // j numbers this leg's movements from 1, and n is how many
                                        // movements the leg has. Together they decide which rows
                                        // close with divider cells, so a rule separates one
                                        // movement from the next but none is drawn under the leg's
                                        // final movement.
                                        int j = 1;
                                        int n = outputset.Output_movement_vehicle_ods
                                            .Where(m => m.Origin_leg.Equals(outputleg)).Count();

                                        // Keeps only movements whose origin leg is this leg, in
                                        // LocalDestinationForSorting order. Enumerating this query
                                        // runs the Where again, separately from the count above.
                                        var orderedMovements = outputset.Output_movement_vehicle_ods
                                            .Where(m => m.Origin_leg.Equals(outputleg))
                                            .OrderBy(i => i.LocalDestinationForSorting);

                                        using (var ODMovementEnumerator = orderedMovements.GetEnumerator())
                                            while (ODMovementEnumerator.MoveNext())
                                            {
                                                Output_movement_vehicle_od od = ODMovementEnumerator.Current;

                                                // Capacity data type 1 writes one set of rows per
                                                // calculated movement class; any other value writes
                                                // a single combined set of rows for the movement.
                                                if (od.Capacity_data_type == 1)
                                                {
                                                    // One row set per movement class
                                                    foreach (Output_movement_vehicle_od_mc mc in od.SortedExistingOutputMovVehODMCs.Where(m => m.Calc_exists))
                                                    {
                                                        // Writes one row per green period, numbered from 1
                                                        // to Green_periods; a class with zero green periods
                                                        // adds no rows.
                                                        for (int greenPeriod = 1; greenPeriod <= mc.Green_periods; greenPeriod++)
                                                        {
                                                            TableRow tr4 = new TableRow();
                                                            // Only a class's first row shows the movement id and
                                                            // name. Later green-period rows leave those cells
                                                            // blank, so the group reads as one entry.
                                                            bool firstRow = greenPeriod == 1;

                                                            // Picks the green-period record by its Greenperiod
                                                            // number, not by its position in the collection.
                                                            Output_movement_vehicle_od_mc_gp gp = mc.Output_movement_vehicle_od_mc_gps
                                                                .FirstOrDefault(g => g.Greenperiod == greenPeriod);

                                                            // Called once per row, so a key is recorded whenever
                                                            // any green period of any class carries a flag.
                                                            string footnote = satnFlowFootnote(gp);

                                                            // Divider cells close the last green period of a
                                                            // class while this movement is not the leg's last.
                                                            // Example with n = 3: a class with 2 green periods
                                                            // in movement j = 1 gets value cells on row 1 and
                                                            // divider cells on row 2, while in movement j = 3
                                                            // both rows use value cells. Since j changes only
                                                            // after all classes of a movement are done, every
                                                            // class of a non-final movement closes with a
                                                            // divider.
                                                            if (greenPeriod == mc.Green_periods && j != n)
                                                            {
                                                                tr4.Cells.Add(createDividerCell(firstRow ? od.MovVehOD.Display_od_id.ToString() : "", TextAlignment.Left, false));
                                                                tr4.Cells.Add(createDividerCell(firstRow ? od.MovVehOD.ODMovName : "", TextAlignment.Center, false));
                                                                tr4.Cells.Add(createDividerCell(mc.MovVehODMC.Movement_class.Display_id_ForDisplay, TextAlignment.Left,
                                                                    enumSITableCellSuperscript.Superscript));
                                                                // Values use fixed decimals. Flow and saturation
                                                                // flow are whole numbers (F0, so 1799.6 shows as
                                                                // "1800"), degree of saturation has two places and
                                                                // flow ratio has three.
                                                                tr4.Cells.Add(createDividerCell(mc.Flow.ToString("F0"),
                                                                    enumSITableCellSuperscript.Superscript));
                                                                tr4.Cells.Add(createDividerCell(mc.Practical_degree_of_saturation.ToString("F2"),
                                                                    enumSITableCellSuperscript.Superscript));
                                                                tr4.Cells.Add(createDividerCell(greenPeriod.ToString(),
                                                                    enumSITableCellSuperscript.Superscript));
                                                                // Saturation flow is right-aligned and followed by a
                                                                // separate superscript cell holding its footnote
                                                                // key, so the key sits just after the number.
                                                                tr4.Cells.Add(createDividerCell(gp.Satn_flow.ToString("F0"), TextAlignment.Right, false));
                                                                tr4.Cells.Add(createSuperscriptWithDividerCell(footnote, TextAlignment.Left));
                                                                tr4.Cells.Add(createDividerCell(gp.Flow_ratio.ToString("F3"),
                                                                    enumSITableCellSuperscript.Superscript));
                                                                // Every row type shown here ends with an empty cell
                                                                // in this last position.
                                                                tr4.Cells.Add(createDividerCell("",
                                                                    enumSITableCellSuperscript.Superscript));
                                                            }
                                                            else
                                                            {
                                                                // The same cell sequence as the divider branch,
                                                                // built with value cells, for rows that do not close
                                                                // a non-final movement.
                                                                tr4.Cells.Add(createValueCell(firstRow ? od.MovVehOD.Display_od_id.ToString() : "", TextAlignment.Left, false));
                                                                tr4.Cells.Add(createValueCell(firstRow ? od.MovVehOD.ODMovName : "", TextAlignment.Center, false));
                                                                tr4.Cells.Add(createValueCell(mc.MovVehODMC.Movement_class.Display_id_ForDisplay, TextAlignment.Left,
                                                                    enumSITableCellSuperscript.Superscript));
                                                                tr4.Cells.Add(createValueCell(mc.Flow.ToString("F0"), false));
                                                                tr4.Cells.Add(createValueCell(mc.Practical_degree_of_saturation.ToString("F2"),
                                                                    enumSITableCellSuperscript.Superscript));
                                                                tr4.Cells.Add(createValueCell(greenPeriod.ToString(),
                                                                    enumSITableCellSuperscript.Superscript));
                                                                tr4.Cells.Add(createValueCell(gp.Satn_flow.ToString("F0"), TextAlignment.Right, false));
                                                                tr4.Cells.Add(createSuperscriptCell(footnote, TextAlignment.Left));
                                                                tr4.Cells.Add(createValueCell(gp.Flow_ratio.ToString("F3"),
                                                                    enumSITableCellSuperscript.Superscript));
                                                                tr4.Cells.Add(createValueCell("",
                                                                    enumSITableCellSuperscript.Superscript));
                                                            }

                                                            tablerowgroupVehMovSatFlow.Rows.Add(tr4);
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    // All movement classes combined
                                                    Output_movement_vehicle_od_mc mc = od.SortedExistingOutputMovVehODMCs.FirstOrDefault(m => m.Calc_exists);
                                                    // calcMCs is a deferred query drawn from the
                                                    // current-version class list; each FirstOrDefault,
                                                    // Sum and Average below runs it again.
                                                    var calcMCs = od.CurrentVersionOutputMovementVehicleODMCs.Where(i => i.Calc_exists);

                                                    for (int greenPeriod = 1; greenPeriod <= mc.Green_periods; greenPeriod++)
                                                    {
                                                        TableRow tr4 = new TableRow();
                                                        bool firstRow = greenPeriod == 1;

                                                        Output_movement_vehicle_od_mc_gp gp = mc.Output_movement_vehicle_od_mc_gps
                                                            .FirstOrDefault(g => g.Greenperiod == greenPeriod);

                                                        string footnote = satnFlowFootnote(gp);

                                                        // Same divider rule as the per-class branch.
                                                        // Combined mode writes one row set per movement, so
                                                        // a divider falls once under each movement except
                                                        // the leg's last.
                                                        if (greenPeriod == mc.Green_periods && j != n)
                                                        {
                                                            // Only the first row shows the id, name, "#" class
                                                            // marker, total flow and degree of saturation. Later
                                                            // rows keep these cells blank so the columns still
                                                            // line up.
                                                            if (firstRow)
                                                            {
                                                                tr4.Cells.Add(createDividerCell(od.MovVehOD.Display_od_id.ToString(), TextAlignment.Left, false));
                                                                tr4.Cells.Add(createDividerCell(od.MovVehOD.ODMovName, TextAlignment.Center, false));
                                                                // The "#" marker stands in for the movement class,
                                                                // and its key is recorded so the footnote list
                                                                // covers combined rows whenever at least one is
                                                                // written.
                                                                tr4.Cells.Add(createValueAlMCWithDividerCell("#", TextAlignment.Left));
                                                                addFootnote(specialFootnotes, "#");
                                                                tr4.Cells.Add(createDividerCell(od.Flow_total.ToString("F0"),
                                                                    enumSITableCellSuperscript.Superscript));
                                                                // Shows the degree of saturation of the first
                                                                // calculated class in the current-version list, not
                                                                // a value combined across classes.
                                                                tr4.Cells.Add(createDividerCell(calcMCs.FirstOrDefault().Practical_degree_of_saturation.ToString("F2"),
                                                                    enumSITableCellSuperscript.Superscript));
                                                            }
                                                            else
                                                            {
                                                                tr4.Cells.Add(createDividerCell("", TextAlignment.Left, false));
                                                                tr4.Cells.Add(createDividerCell("", TextAlignment.Center, false));
                                                                tr4.Cells.Add(createValueAlMCWithDividerCell("", TextAlignment.Left));
                                                                tr4.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                                                tr4.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                                            }

                                                            tr4.Cells.Add(createDividerCell(greenPeriod.ToString(),
                                                                enumSITableCellSuperscript.Superscript));
                                                            // This green period's saturation flow is summed over
                                                            // all calculated classes, each giving its own record
                                                            // for the same Greenperiod. Example: classes at 1700
                                                            // and 150 give "1850".
                                                            tr4.Cells.Add(createDividerCell(
                                                                calcMCs.Sum(i => i.Output_movement_vehicle_od_mc_gps.FirstOrDefault(g => g.Greenperiod == greenPeriod).Satn_flow).ToString("F0"),
                                                                enumSITableCellSuperscript.Superscript));
                                                            tr4.Cells.Add(createSuperscriptWithDividerCell(footnote, TextAlignment.Left));
                                                            // Flow ratio is a plain average over the calculated
                                                            // classes, not weighted by flow. Example: ratios
                                                            // 0.400 and 0.200 give "0.300".
                                                            tr4.Cells.Add(createDividerCell(
                                                                calcMCs.Average(i => i.Output_movement_vehicle_od_mc_gps.FirstOrDefault(g => g.Greenperiod == greenPeriod).Flow_ratio).ToString("F3"),
                                                                enumSITableCellSuperscript.Superscript));
                                                            tr4.Cells.Add(createDividerCell("",
                                                                enumSITableCellSuperscript.Superscript));
                                                        }
                                                        else
                                                        {
                                                            // The same layout as the divider branch, built with
                                                            // value cells.
                                                            if (firstRow)
                                                            {
                                                                tr4.Cells.Add(createValueCell(od.MovVehOD.Display_od_id.ToString(), TextAlignment.Left, false));
                                                                tr4.Cells.Add(createValueCell(od.MovVehOD.ODMovName, TextAlignment.Center, false));
                                                                // As in the divider branch, the "#" marker and its
                                                                // footnote key appear only on the movement's first
                                                                // row.
                                                                tr4.Cells.Add(createValueAlMCCell("#", TextAlignment.Left));
                                                                addFootnote(specialFootnotes, "#");
                                                                tr4.Cells.Add(createValueCell(od.Flow_total.ToString("F0"),
                                                                    enumSITableCellSuperscript.Superscript));
                                                                tr4.Cells.Add(createValueCell(calcMCs.FirstOrDefault().Practical_degree_of_saturation.ToString("F2"),
                                                                    enumSITableCellSuperscript.Superscript));
                                                            }
                                                            else
                                                            {
                                                                tr4.Cells.Add(createValueCell("", TextAlignment.Left, false));
                                                                tr4.Cells.Add(createValueCell("", TextAlignment.Center, false));
                                                                tr4.Cells.Add(createValueAlMCCell("", TextAlignment.Left));
                                                                tr4.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                                                tr4.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                                            }

                                                            tr4.Cells.Add(createValueCell(greenPeriod.ToString(),
                                                                enumSITableCellSuperscript.Superscript));
                                                            // The same summed saturation flow and averaged flow
                                                            // ratio as in the divider branch, for this green
                                                            // period.
                                                            tr4.Cells.Add(createValueCell(
                                                                calcMCs.Sum(i => i.Output_movement_vehicle_od_mc_gps.FirstOrDefault(g => g.Greenperiod == greenPeriod).Satn_flow).ToString("F0"),
                                                                enumSITableCellSuperscript.Superscript));
                                                            tr4.Cells.Add(createSuperscriptCell(footnote, TextAlignment.Left));
                                                            tr4.Cells.Add(createValueCell(
                                                                calcMCs.Average(i => i.Output_movement_vehicle_od_mc_gps.FirstOrDefault(g => g.Greenperiod == greenPeriod).Flow_ratio).ToString("F3"),
                                                                enumSITableCellSuperscript.Superscript));
                                                            tr4.Cells.Add(createValueCell("",
                                                                enumSITableCellSuperscript.Superscript));
                                                        }

                                                        tablerowgroupVehMovSatFlow.Rows.Add(tr4);
                                                    }
                                                }

                                                // j moves on once per movement, after all of that
                                                // movement's rows are written.
                                                j++;
                                            }

                                        #endregion
                                    }

                                    #endregion
                                }
                            break;
                        }
                    // Writes per-class rows for every movement, matching movements on Output_leg1
                    // rather than the origin leg and not checking the capacity data type.
                    case 1:
                        {
                            using (var outputlegenumerator = orderedSiteLegs.GetEnumerator())
                                while (outputlegenumerator.MoveNext())
                                {
                                    Output_leg outputleg = outputlegenumerator.Current;

                                    #region Approach Lanes

                                    // As in the other layout, a leg without approach lanes gets
                                    // neither a title row nor movement rows.
                                    if (outputleg.SortedOutputApproachLanes.Count() >= 1)
                                    {
                                        #region Approach Titles

                                        TableRow tr3 = new TableRow
                                        {
                                            Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush
                                        };

                                        TableCell tc3 = new TableCell(new Paragraph(new Run(String.Format("{0}: {1}",
                                        TryFindResource("enumLegOrientation_" + outputleg.Orientation.ToString()), outputleg.Leg.Name))));
                                        tc3.Padding = new Thickness(0, 3, 0, 3);
                                        tc3.ColumnSpan = tableVehMovSatFlow.Columns.Count;
                                        tr3.Cells.Add(tc3);
                                        tablerowgroupVehMovSatFlow.Rows.Add(tr3);
                                        #endregion

                                        #region Output_movement_vehicle_ods

                                        // Here n counts every vehicle movement whose Output_leg1
                                        // is this leg, while the rows below come from
                                        // SortedOutput_movement_vehicle_ods_exists.
                                        int j = 1;
                                        int n = outputset.Output_movement_vehicle_ods
                                            .Where(m => m.Output_leg1.Equals(outputleg)).Count();

                                        // Takes its order from the presorted list, so no extra
                                        // sort is applied.
                                        var orderedMovements = outputset.SortedOutput_movement_vehicle_ods_exists
                                            .Where(m => m.Output_leg1.Equals(outputleg));

                                        using (var ODMovementEnumerator = orderedMovements.GetEnumerator())
                                            while (ODMovementEnumerator.MoveNext())
                                            {
                                                Output_movement_vehicle_od od = ODMovementEnumerator.Current;

                                                // Each calculated class of the movement gets its own
                                                // group of green-period rows.
                                                foreach (Output_movement_vehicle_od_mc mc in od.SortedExistingOutputMovVehODMCs.Where(m => m.Calc_exists))
                                                {
                                                    for (int greenPeriod = 1; greenPeriod <= mc.Green_periods; greenPeriod++)
                                                    {
                                                        TableRow tr4 = new TableRow();
                                                        bool firstRow = greenPeriod == 1;

                                                        Output_movement_vehicle_od_mc_gp gp = mc.Output_movement_vehicle_od_mc_gps
                                                            .FirstOrDefault(g => g.Greenperiod == greenPeriod);

                                                        string footnote = satnFlowFootnote(gp);

                                                        // The last green period of a class uses divider
                                                        // cells while j differs from n.
                                                        if (greenPeriod == mc.Green_periods && j != n)
                                                        {
                                                            tr4.Cells.Add(createDividerCell(firstRow ? od.MovVehOD.Display_od_id.ToString() : "", TextAlignment.Left, false));
                                                            tr4.Cells.Add(createDividerCell(firstRow ? od.MovVehOD.ODMovName : "", TextAlignment.Center, false));
                                                            tr4.Cells.Add(createDividerCell(mc.MovVehODMC.Movement_class.Display_id_ForDisplay, TextAlignment.Left,
                                                                enumSITableCellSuperscript.Superscript));
                                                            tr4.Cells.Add(createDividerCell(mc.Flow.ToString("F0"),
                                                                enumSITableCellSuperscript.Superscript));
                                                            tr4.Cells.Add(createDividerCell(mc.Practical_degree_of_saturation.ToString("F2"),
                                                                enumSITableCellSuperscript.Superscript));
                                                            tr4.Cells.Add(createDividerCell(greenPeriod.ToString(),
                                                                enumSITableCellSuperscript.Superscript));
                                                            tr4.Cells.Add(createDividerCell(gp.Satn_flow.ToString("F0"), TextAlignment.Right, false));
                                                            tr4.Cells.Add(createSuperscriptWithDividerCell(footnote, TextAlignment.Left));
                                                            tr4.Cells.Add(createDividerCell(gp.Flow_ratio.ToString("F3"),
                                                                enumSITableCellSuperscript.Superscript));
                                                            tr4.Cells.Add(createDividerCell("",
                                                                enumSITableCellSuperscript.Superscript));
                                                        }
                                                        else
                                                        {
                                                            tr4.Cells.Add(createValueCell(firstRow ? od.MovVehOD.Display_od_id.ToString() : "", TextAlignment.Left, false));
                                                            tr4.Cells.Add(createValueCell(firstRow ? od.MovVehOD.ODMovName : "", TextAlignment.Center, false));
                                                            tr4.Cells.Add(createValueCell(mc.MovVehODMC.Movement_class.Display_id_ForDisplay, TextAlignment.Left,
                                                                enumSITableCellSuperscript.Superscript));
                                                            tr4.Cells.Add(createValueCell(mc.Flow.ToString("F0"),
                                                                enumSITableCellSuperscript.Superscript));
                                                            tr4.Cells.Add(createValueCell(mc.Practical_degree_of_saturation.ToString("F2"),
                                                                enumSITableCellSuperscript.Superscript));
                                                            tr4.Cells.Add(createValueCell(greenPeriod.ToString(),
                                                                enumSITableCellSuperscript.Superscript));
                                                            tr4.Cells.Add(createValueCell(gp.Satn_flow.ToString("F0"), TextAlignment.Right, false));
                                                            tr4.Cells.Add(createSuperscriptCell(footnote, TextAlignment.Left));
                                                            tr4.Cells.Add(createValueCell(gp.Flow_ratio.ToString("F3"),
                                                                enumSITableCellSuperscript.Superscript));
                                                            tr4.Cells.Add(createValueCell("",
                                                                enumSITableCellSuperscript.Superscript));
                                                        }

                                                        // Each finished row is added to the row group before
                                                        // the next green period begins.
                                                        tablerowgroupVehMovSatFlow.Rows.Add(tr4);
                                                    }

                                                    // In this layout j advances after each movement
                                                    // class, not after each movement. Example: with n =
                                                    // 2 and a first movement of two classes, the first
                                                    // class closes with dividers (j = 1), but the second
                                                    // class has j = 2 = n and closes with value cells.
                                                    j++;
                                                }
                                            }

                                        #endregion
                                    }

                                    #endregion
                                }
                            break;
                        }
                }
                #endregion

                // Add ped movs titles

                if (outputset.CurrentVersionOutputMovementPeds.Any())
                {
                    TableRow tr2 = new TableRow();
                    // FindResource throws when the key is missing, unlike the TryFindResource used
                    // for the leg titles.
                    TableCell tc2 = createMessageCell((string)this.FindResource("reportTimingAnalysisPedMovements"));
                    // Takes its column count from the element named tableVehMovSatFlow, so this
                    // message spans the full width.
                    tc2.ColumnSpan = (FindName("tableVehMovSatFlow") as Table).Columns.Count;
                    tc2.Padding = new Thickness(0, 3, 0, 3);
                    tr2.Cells.Add(tc2);
                    tablerowgroupVehMovSatFlow.Rows.Add(tr2);

                    // Unlike the vehicle rows, j and n cover the whole site here. n counts all
                    // pedestrian movements of the output set and j is not reset per leg, so only
                    // the site's final pedestrian movement closes without a divider.
                    int j = 1;
                    int n = outputset.SortedOutputMovementPeds.Count();

                    // Pedestrian legs come from the site's own legs in the same user-set order,
                    // keeping only legs with a signalised pedestrian movement; no approach-lane
                    // check applies.
                    var pedLegs = site.SortedLegs_Sort_By_User_Settings(Options_Interface.LegOrderInReports, Options_Interface.StartingLegInReports, Options_Interface.PairLegsTogetherInReports)
                        .Where(leg => leg.HasSignalisedPedMov);

                    using (var legenumerator = pedLegs.GetEnumerator())
                    while (legenumerator.MoveNext())
                    {
                        Leg leg = legenumerator.Current;

                        #region Approach Titles

                        // Each pedestrian leg gets a title row with the same background, text
                        // pattern and full-width span as the vehicle leg titles.
                        TableRow tr3 = new TableRow
                        {
                            Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush
                        };

                        TableCell tc3 = new TableCell(new Paragraph(new Run(String.Format("{0}: {1}",
                        TryFindResource("enumLegOrientation_" + leg.Orientation.ToString()), leg.Name))));
                        tc3.Padding = new Thickness(0, 3, 0, 3);
                        tc3.ColumnSpan = tableVehMovSatFlow.Columns.Count;
                        tr3.Cells.Add(tc3);
                        tablerowgroupVehMovSatFlow.Rows.Add(tr3);

                        #endregion

                        #region Ped Data

                        // Takes the pedestrian movements whose Movement_ped origin leg is this
                        // leg, in SortedOutputMovementPeds order.
                        foreach (Output_movement_ped outputmov in outputset.SortedOutputMovementPeds.Where(p => p.Movement_ped.OriginLeg == leg))
                        {
                            for (int greenPeriod = 1; greenPeriod <= outputmov.Green_periods; greenPeriod++)
                            {
                                TableRow tr4 = new TableRow();
                                bool firstRow = greenPeriod == 1;

                                // The last green period of a pedestrian movement uses divider
                                // cells unless it is the site's last pedestrian movement.
                                if (greenPeriod == outputmov.Green_periods && j != n)
                                {
                                    // The second column stays empty, and the third shows the "Ped"
                                    // label on the first row only.
                                    tr4.Cells.Add(createDividerCell(firstRow ? outputmov.Movement_ped.Display_id : "", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                    tr4.Cells.Add(createDividerCell("", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                    tr4.Cells.Add(createDividerCell(firstRow ? _valueShortPedStr : "", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                    // Demand flow and degree of saturation belong to the whole
                                    // movement, so only its first row shows them.
                                    tr4.Cells.Add(createDividerCell(firstRow ? outputmov.Demand_flow_total.ToString("F0") : "", enumSITableCellSuperscript.Superscript));
                                    tr4.Cells.Add(createDividerCell(firstRow ? outputmov.Practical_degree_of_saturation.ToString("F2") : "", enumSITableCellSuperscript.Superscript));
                                    tr4.Cells.Add(createDividerCell(greenPeriod.ToString(), enumSITableCellSuperscript.Superscript));
                                    // Saturation flow and flow ratio come from the green-period
                                    // record whose Greenperiod matches this row.
                                    tr4.Cells.Add(createDividerCell(outputmov.Output_movement_ped_gps.FirstOrDefault(g => g.Greenperiod == greenPeriod).Satn_flow.ToString("F0"),
                                            enumSITableCellSuperscript.Superscript));
                                    // Pedestrian rows carry no footnote key, so this cell stays
                                    // empty and nothing is added to specialFootnotes.
                                    tr4.Cells.Add(createSuperscriptWithDividerCell("",
                                        TextAlignment.Left));
                                    tr4.Cells.Add(createDividerCell(outputmov.Output_movement_ped_gps.FirstOrDefault(g => g.Greenperiod == greenPeriod).Flow_ratio.ToString("F3"),
                                            enumSITableCellSuperscript.Superscript));
                                    tr4.Cells.Add(createSuperscriptWithDividerCell("",
                                        TextAlignment.Left));
                                }
                                else
                                {
                                    // The value-cell version of the same pedestrian row, for rows
                                    // that do not close a non-final movement.
                                    tr4.Cells.Add(createValueCell(firstRow ? outputmov.Movement_ped.Display_id : "", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                    tr4.Cells.Add(createValueCell("", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                    tr4.Cells.Add(createValueCell(firstRow ? _valueShortPedStr : "", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                    tr4.Cells.Add(createValueCell(firstRow ? outputmov.Demand_flow_total.ToString("F0") : "", enumSITableCellSuperscript.Superscript));
                                    tr4.Cells.Add(createValueCell(firstRow ? outputmov.Practical_degree_of_saturation.ToString("F2") : "", enumSITableCellSuperscript.Superscript));
                                    tr4.Cells.Add(createValueCell(greenPeriod.ToString(), enumSITableCellSuperscript.Superscript));
                                    tr4.Cells.Add(createValueCell(outputmov.Output_movement_ped_gps.FirstOrDefault(g => g.Greenperiod == greenPeriod).Satn_flow.ToString("F0"),
                                        enumSITableCellSuperscript.Superscript));
                                    tr4.Cells.Add(createSuperscriptCell("",
                                        TextAlignment.Left));
                                    tr4.Cells.Add(createValueCell(outputmov.Output_movement_ped_gps.FirstOrDefault(g => g.Greenperiod == greenPeriod).Flow_ratio.ToString("F3"),
                                        enumSITableCellSuperscript.Superscript));
                                    tr4.Cells.Add(createSuperscriptCell("",
                                        TextAlignment.Left));
                                }

                                tablerowgroupVehMovSatFlow.Rows.Add(tr4);
                            }

                            // j advances once per pedestrian movement, across all legs of the
                            // site.
                            j++;
                        }

                        #endregion
                    }
                }
            }

            // Applied after all rows exist, so the padding reaches every row added above.
            applyRowLeftRightPadding(tablerowgroupVehMovSatFlow);

            // Footnote visibility comes from the user report template when this fragment belongs
            // to one; otherwise it comes from the standard report settings, found by report ID and
            // fragment ID.
            bool footnotesVisible;
            if (UserRepTemplateReportFragment != null)
            {
                footnotesVisible = UserRepTemplateReportFragment.FootnotesVisible.Value;
            }
            else
            {
                footnotesVisible = UserSettingsManager.StandardReportSettings
                    .FirstOrDefault(s => s.ReportID == 114)
                    .StandardReportFragmentSettings
                    .FirstOrDefault(s => s.ReportFragmentID == 11403).FootnotesVisible;
            }

            // When footnotes are hidden, the special-footnote paragraph and the footnote rows are
            // emptied and the method stops, so the keys gathered in specialFootnotes are never
            // shown.
            if (!footnotesVisible)
            {
                paragSpecialFootnote.Inlines.Clear();
                tablerowgroupVehMovSatFlowFootNote.Rows.Clear();
                return;
            }

            // generateSpecialFootnotes runs before the footnote rows are cleared. The rows are
            // then rebuilt only from specialFootnotes through PopulateFootnotes.
            generateSpecialFootnotes();
            tablerowgroupVehMovSatFlowFootNote.Rows.Clear();
            PopulateFootnotes(tablerowgroupVehMovSatFlowFootNote, specialFootnotes);
        }
    }
}
