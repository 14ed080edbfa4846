/*
 * Builds the vehicle movement summary table of a network site report from the network's computed
 * output. For each site in sorted order it adds a site heading row and a site summary row. Then,
 * for each approach leg, it adds a leg row, an optional downstream-queue row, a leg heading row
 * and one row per movement starting on that leg, and it closes the site with a short closing row.
 * Footnote keys such as N7, N8, N9, 4 and 11 are passed to addFootnote with one shared sorted
 * dictionary, which PopulateFootnotes later turns into the footnote table. Footnote visibility
 * comes from the attached user template fragment if there is one, otherwise from the standard
 * report settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteCCGReportFragments
{
    /// <summary>
    /// Interaction logic for NetworkSiteCCGMovementSummaryVehFlowDoc.xaml
    /// </summary>
    public partial class NetworkSiteCCGMovementSummaryVehFlowDoc : BaseNetworkCCGOutputFlowDocument
    {
        /// <summary>
        /// Sets the column labels first, then builds every data row. When the network has no
        /// output, only the labels are set and the table and footnotes are left untouched.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            // When the percentile queue option is 2, the heading uses its own resource text. Any
            // other option formats the percentile heading with Network.Percentile_queue. The same
            // option value later decides whether the percentile columns show values or dashes.
            this.runPercentileBackQueue.Text = Network.Percentile_queue_option == 2 ? this.TryFindResource("reportPercentileBackQueue_AvgUpperCase") as String : String.Format((string)this.TryFindResource("reportPercentileBackQueueUpperCase"), Network.Percentile_queue);
            // US labels are the default here and are only replaced further down when output exists
            // and the units are not US.
            this.runPercentileBackQueueDistanceUnit.Text = this.TryFindResource("unitstring_Ft") as string;
            this.runAvgSpeedUnit.Text = this.TryFindResource("unitstring_Mph") as string;
            if (NetworkCCG.Network.NetworkOutput != null)
            {
                // Any unit setting other than US switches both labels, so a metric network shows
                // the metre and km/h strings.
                if (NetworkCCG.Network.Units != (int)enumUnits.US)
                {
                    this.runPercentileBackQueueDistanceUnit.Text = this.TryFindResource("unitstring_M") as string;
                    this.runAvgSpeedUnit.Text = this.TryFindResource("unitstring_Km_H") as string;
                }
                // Shared by every site, leg and movement row below, so a footnote key used
                // anywhere in the table is collected once for the footnote table at the end.
                var usedFootnotesDictionary = new SortedDictionary<String, String>();
                // Clears rows from any earlier call so that rebuilding the document does not
                // append a second copy of the table.
                this.tablerowgroupVehicles.Rows.Clear();
                // The enumerator is driven by hand and disposed in the finally block below, so it
                // is released even if building a row throws.
                var siteEnumerator = NetworkCCG.SortedNetworkSites.GetEnumerator();
                try
                {
                    while (siteEnumerator.MoveNext())
                    {
                        bool specialresults;
                        NetworkSite networkSite = siteEnumerator.Current;
                        Site site = networkSite.Site;
                        Outputset outputset = networkSite.SiteOutputset;
                        // strEm holds the resource not-applicable text and strDash a literal dash.
                        // The downstream-queue leg row uses strEm and the site downstream row uses
                        // strDash.
                        String strEm = this.TryFindResource("reportValueNAText") as string;
                        String strDash = "-";
                        TableRow t;
                        TableRow t1 = new TableRow();
                        TableCell tcsite = createSiteNameCell(networkSite.Site);
                        // The site heading cell spans every column of the movements table so the
                        // site name sits on its own full-width row.
                        tcsite.ColumnSpan = this.tableVehicleMovements.Columns.Count;

                        tcsite.Padding = new Thickness(0,3,0,3);
                        t1.Cells.Add(tcsite);
                        this.tablerowgroupVehicles.Rows.Add(t1);
                        int iCurrentRow;
                        // Only the first vehicle output record of the site's output set is used
                        // for all site-level values.
                        Output_site_vehicle outputsite = outputset.Output_site_vehicles.FirstOrDefault();
                        // A site whose queue comes from downstream gets a short row instead:
                        // percentile cells, dashes in place of most statistics, and the travel
                        // speed.
                        if (outputsite.IsQueueFromDownstream)
                        {
                            t = new TableRow();
                            // With option 2 both percentile cells show a dash with superscript N9.
                            // Otherwise they show the percentile queue and distance to one decimal
                            // with superscript N8, and the matching key is recorded.
                            if (NetworkCCG.Network.Percentile_queue_option == 2)
                            {
                                t.Cells.Add(createSumValueSuperscriptCell("-", "N9", TextAlignment.Right, false));
                                t.Cells.Add(createSumValueSuperscriptCell("-", "N9", TextAlignment.Right, false));
                                addFootnote(usedFootnotesDictionary, "N9");
                            }
                            else
                            {
                                t.Cells.Add(createSumValueSuperscriptCell(outputsite.Queue_maxback_percentile.ToString("F1"), "N8", TextAlignment.Right, false));
                                t.Cells.Add(createSumValueSuperscriptCell(outputsite.Queue_dist_maxback_percentile.ToString("F1"), "N8", TextAlignment.Right, false));
                                addFootnote(usedFootnotesDictionary, "N8");
                            }
                            // specialresults is set to true here so that the first dash cell is
                            // created with the special-result flag.
                            specialresults = true;
                            t.Cells.Add(createSumValueCell(strDash, specialresults));
                            t.Cells.Add(createSumSuperscriptCell(""));
                            t.Cells.Add(createSumValueCell(strDash));
                            t.Cells.Add(createSumValueCell(strDash));
                            t.Cells.Add(createSumValueCell(outputsite.Travel_speed.ToString("F1")));
                            tablerowgroupVehicles.Rows.Add(t);
                            applyRowLeftRightPadding(this.tablerowgroupVehicles);
                        }
                        else
                        { 
                            t = new TableRow();
                            // The level of service cell is highlighted only when the user's
                            // highlight option is on and this site output is flagged for LOS
                            // highlighting.
                            t.Cells.Add(createSumValueCell(LOStoStr_Site(outputsite.Level_of_service), (AlroVex.SI.UI.Classes.UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted && outputsite.Is_LOS_highlighted) ));
                            t.Cells.Add(createSumSuperscriptCell(""));
                            // When a queue constraint was applied, the mean queue cells show
                            // dashes with footnote N9 instead of the mean back-of-queue values.
                            if (outputsite.QueueConstraintApplied)
                            {
                                t.Cells.Add(createSumValueSuperscriptCell(strDash, "N9", TextAlignment.Right, false));
                                t.Cells.Add(createSumValueSuperscriptCell(strDash, "N9", TextAlignment.Right, false));
                                addFootnote(usedFootnotesDictionary, "N9");
                            }
                            else
                            {
                                t.Cells.Add(createSumValueCell(outputsite.Queue_maxback_mean.ToString("F1"), TextAlignment.Right));
                                t.Cells.Add(createSumValueCell(outputsite.Queue_dist_maxback_mean.ToString("F1"), TextAlignment.Right));
                            }
                            if (NetworkCCG.Network.Percentile_queue_option == 2)
                            {
                                t.Cells.Add(createSumValueSuperscriptCell("-", "N9", TextAlignment.Right, false));
                                t.Cells.Add(createSumValueSuperscriptCell("-", "N9", TextAlignment.Right, false));
                                addFootnote(usedFootnotesDictionary, "N9");
                            }
                            else
                            {
                                t.Cells.Add(createSumValueSuperscriptCell(outputsite.Queue_maxback_percentile.ToString("F1"), "N8", TextAlignment.Right, false));
                                t.Cells.Add(createSumValueSuperscriptCell(outputsite.Queue_dist_maxback_percentile.ToString("F1"), "N8", TextAlignment.Right, false));
                                addFootnote(usedFootnotesDictionary, "N8");
                            }
                            // Flows are compared after rounding to whole vehicles, and Math.Round
                            // uses banker's rounding by default. For example, 1234.4 and 1233.6
                            // both round to 1234, so nothing is highlighted. 1234.5 rounds to 1234
                            // and 1235.5 to 1236, so those two differ and are highlighted.
                            bool showSpecialResults = Math.Round(outputsite.Flow_total, 0) != Math.Round(outputsite.Flow_total_capconstr, 0);
                            TableCell cellsumallveh = createSumValueCell(this.TryFindResource("reportMovementSummaryAllVehicles") as string, TextAlignment.Left);
                            // The all-vehicles label spans three columns.
                            cellsumallveh.ColumnSpan = 3;
                            t.Cells.Add(cellsumallveh);

                            t.Cells.Add(createSumValueCell(outputsite.Flow_total.ToString("F0"), TextAlignment.Center));
                            t.Cells.Add(createSumValueCell(outputsite.Flow_HV_pct.ToString("F1"), TextAlignment.Center));
                            string sup = "";
                            // sup is empty, so no superscript is drawn. The capacity-constrained
                            // flow is highlighted only when the rounded flows differ and the
                            // user's highlight option is on.
                            t.Cells.Add(createSumValueSuperscriptCell(outputsite.Flow_total_capconstr.ToString("F0"), sup, TextAlignment.Center, showSpecialResults && UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted));
                            t.Cells.Add(createSumValueCell(outputsite.Flow_HV_pct_capconstr.ToString("F1"), TextAlignment.Center));
                            t.Cells.Add(createSumValueCell(outputsite.Deg_satn.ToString("F3")));
                            t.Cells.Add(createSumSuperscriptCell(""));
                            t.Cells.Add(createSumValueCell(outputsite.Delay_control_average.ToString("F1")));
                            sup = "";
                            t.Cells.Add(createSumValueSuperscriptCell(outputsite.Proportion_queued.ToString("F2"), sup, TextAlignment.Right, false));
                            t.Cells.Add(createSumSuperscriptCell(""));
                            t.Cells.Add(createSumValueCell(outputsite.Stop_rate.ToString("F2")));
                            t.Cells.Add(createSumValueCell(outputsite.Avg_num_of_cycles_to_depart.ToString("F2")));
                            t.Cells.Add(createSumValueCell(outputsite.Travel_speed.ToString("F1")));
                            tablerowgroupVehicles.Rows.Add(t);
                            // Padding is reapplied to the whole row group after each site summary
                            // row is added, on both branches.
                            applyRowLeftRightPadding(this.tablerowgroupVehicles);
                        }
                        // The query is deferred, so the user settings and the site's included
                        // classes are read again each time it is enumerated, including every
                        // Count() call in the movement loop.
                        IEnumerable<Int32> siteSelectedMovementClasses=UserSettingsManager.Options_StandardReportMCs.Where(mc => mc.ReportID == (int)enumSIReportTemplates.CCG_NetworkSiteMovementSummaryVehicles && mc.IsSelected == true).Select(mc => mc.MC_class);
                        IEnumerable<Int32> siteIncludedMovementClasses=networkSite.Site.IncludedMovementClasses.Select(m=>m.MC_class);
                        // Intersect keeps only the distinct classes that are both selected for
                        // this report and included at the site. For example, selected {1, 2} and
                        // included {2, 3} gives {2}, a count of 1, which picks the detailed
                        // movement layout below.
                        siteSelectedMovementClasses = siteSelectedMovementClasses.Intersect(siteIncludedMovementClasses);
                        specialresults = false;
                        // Legs are ordered by the user's report preferences for leg order,
                        // starting leg and pairing. This order fixes the order of the leg blocks
                        // in the table.
                        var outputleg_enum = networkSite.SiteOutputset.SortedOutput_Legs_User_Settings(
                                        UserSettingsManager.Options_Interface.LegOrderInReports,
                                        UserSettingsManager.Options_Interface.StartingLegInReports,
                                        UserSettingsManager.Options_Interface.PairLegsTogetherInReports).GetEnumerator();
                        try
                        {
                            while (outputleg_enum.MoveNext())
                            {
                                var outputleg = outputleg_enum.Current;

                                t = new TableRow();
                                // Leg rows use N7 rather than N9 for the dashed percentile cells
                                // under option 2. The non-2 case still uses N8, as the site rows
                                // do.
                                if (NetworkCCG.Network.Percentile_queue_option == 2)
                                {
                                    t.Cells.Add(createApproachValueSuperscriptCell("-", "N7", TextAlignment.Right, false));
                                    t.Cells.Add(createApproachValueSuperscriptCell("-", "N7", TextAlignment.Right, false));
                                    addFootnote(usedFootnotesDictionary, "N7");
                                }
                                else
                                {
                                    t.Cells.Add(createApproachValueSuperscriptCell(outputleg.Queue_maxback_percentile.ToString("F1"), "N8", TextAlignment.Right, false));
                                    t.Cells.Add(createApproachValueSuperscriptCell(outputleg.Queue_dist_maxback_percentile.ToString("F1"), "N8", TextAlignment.Right, false));
                                    addFootnote(usedFootnotesDictionary, "N8");
                                }
                                // Same rounded-flow comparison as the site row, applied to this
                                // leg's totals.
                                specialresults = (Math.Round(outputleg.Flow_total, 0) != Math.Round(outputleg.Flow_total_capconstr, 0));
                                string sup = "";
                                t.Cells.Add(createApproachValueSuperscriptCell(outputleg.Flow_total_capconstr.ToString("F0"), sup, TextAlignment.Center, specialresults && UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted));
                                t.Cells.Add(createApproachCell(outputleg.Flow_HV_pct_capconstr.ToString("F1"), TextAlignment.Center));
                                t.Cells.Add(createApproachCell(outputleg.Deg_satn.ToString("F3")));
                                t.Cells.Add(createApproachSuperscriptCell(""));
                                t.Cells.Add(createApproachCell(outputleg.Delay_control_average.ToString("F1")));
                                sup = "";
                                // Superscript 11 marks the delay column of a leg whose queue was
                                // constrained, and the key is added so the footnote appears.
                                if (outputleg.QueueConstraintApplied)
                                {
                                    sup = "11"; addFootnote(usedFootnotesDictionary, sup);
                                }
                                t.Cells.Add(createApproachSuperscriptCell(sup));
                                t.Cells.Add(createApproachCell(outputleg.Proportion_queued.ToString("F2")));
                                t.Cells.Add(createApproachSuperscriptCell(""));
                                t.Cells.Add(createApproachCell(outputleg.Stop_rate.ToString("F2")));
                                t.Cells.Add(createApproachCell(outputleg.Avg_num_of_cycles_to_depart.ToString("F2")));
                                t.Cells.Add(createApproachCell(outputleg.Travel_speed.ToString("F1")));
                                tablerowgroupVehicles.Rows.Add(t);
                                // A leg whose queue comes from downstream gets a second row after
                                // its main row. That row repeats the flow, delay and speed values
                                // and shows the not-applicable text in two of the later columns.
                                if (outputleg.IsQueueFromDownstream)
                                {
                                    t = new TableRow();
                                    if (NetworkCCG.Network.Percentile_queue_option == 2)
                                    {
                                        t.Cells.Add(createApproachValueSuperscriptCell("-", "N7", TextAlignment.Right, false));
                                        t.Cells.Add(createApproachValueSuperscriptCell("-", "N7", TextAlignment.Right, false));
                                        addFootnote(usedFootnotesDictionary, "N7");
                                    }
                                    else
                                    {
                                        t.Cells.Add(createApproachValueSuperscriptCell(outputleg.Queue_maxback_percentile.ToString("F1"), "N8", TextAlignment.Right, false));
                                        t.Cells.Add(createApproachValueSuperscriptCell(outputleg.Queue_dist_maxback_percentile.ToString("F1"), "N8", TextAlignment.Right, false));
                                        addFootnote(usedFootnotesDictionary, "N8");
                                    }
                                    // Forcing specialresults to true means this row's flow is
                                    // highlighted whenever the user's highlight option is on,
                                    // whatever the rounded flows are.
                                    specialresults = true;
                                    t.Cells.Add(createApproachValueSuperscriptCell(outputleg.Flow_total_capconstr.ToString("F0"), strDash, TextAlignment.Right, specialresults && UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted));
                                    t.Cells.Add(createApproachCell(outputleg.Flow_HV_pct_capconstr.ToString("F1"), TextAlignment.Right));
                                    t.Cells.Add(createApproachCell(outputleg.Deg_satn.ToString("F3")));
                                    t.Cells.Add(createApproachSuperscriptCell(""));
                                    t.Cells.Add(createApproachCell(outputleg.Delay_control_average.ToString("F1")));
                                    t.Cells.Add(createApproachSuperscriptCell(""));
                                    t.Cells.Add(createApproachCell(strEm));
                                    t.Cells.Add(createApproachCell(strEm));
                                    t.Cells.Add(createApproachCell(outputleg.Travel_speed.ToString("F1")));
                                    tablerowgroupVehicles.Rows.Add(t);
                                }
                                t = new TableRow();
                                // The leg heading row uses the alternate-background brush resource
                                // to set it apart from the data rows.
                                t.Background=this.TryFindResource("outputReportBrushTableRowAlternBackground") as System.Windows.Media.Brush;
                                // The heading reads orientation text, a colon and the leg name.
                                // The orientation text is looked up by appending the orientation's
                                // ToString() to the enumLegOrientation_ prefix, so every
                                // orientation value needs a matching resource key.
                                TableCell celllegsum = new TableCell(new System.Windows.Documents.Paragraph(new Run(string.Format("{0}: {1}",
                                    (this.TryFindResource("enumLegOrientation_"+outputleg.Orientation.ToString()) as String),
                                    outputleg.Leg.Name))));
                                // Looks up the same movements table by name to span every column,
                                // just as the site heading cell does.
                                celllegsum.ColumnSpan = (this.FindName("tableVehicleMovements") as Table).Columns.Count;
                                celllegsum.Padding = new Thickness(0, 3, 0, 3);
                                t.Cells.Add(celllegsum);
                                tablerowgroupVehicles.Rows.Add(t);
                                this.applyRowLeftRightPadding(this.tablerowgroupVehicles);
                                
                                
                                // Counts the movements that start on this leg so the loop below
                                // can tell when it reaches the last one.
                                int moveCount = outputset.Output_movement_vehicle_ods.Where(i => i.Origin == outputleg.Orientation).Count();
                                iCurrentRow = 0;
                                // The using statement disposes the movement enumerator when the
                                // loop ends or throws. Movements are filtered by origin and
                                // ordered by LocalDestinationForSorting.
                                using (var outputmove_enum = outputset.Output_movement_vehicle_ods
                                    .Where(i => i.Origin == outputleg.Orientation)
                                    .OrderBy(i => i.LocalDestinationForSorting).GetEnumerator())
                                while (outputmove_enum.MoveNext())
                                {
                                    var outputmovement = outputmove_enum.Current;
                                    iCurrentRow++;
                                    specialresults = false;
                                    // Only the last movement of a leg inherits the leg's
                                    // rounded-flow mismatch as specialresults, and earlier rows
                                    // start at false. For example, with three movements, rows 1
                                    // and 2 are false and row 3 compares the leg totals. Both
                                    // branches create the row the same way.
                                    if (iCurrentRow != moveCount)
                                    {
                                        t = new TableRow();
                                    }
                                    else
                                    {
                                        t = new TableRow();
                                        specialresults = (Math.Round(outputleg.Flow_total, 0) != Math.Round(outputleg.Flow_total_capconstr, 0));
                                    }

                                    // Exactly one selected and included movement class gives the
                                    // full layout with name, ID, LOS and flow columns. Zero or
                                    // several classes give the reduced layout in the else branch.
                                    if (siteSelectedMovementClasses.Count() == 1)
                                    {
                                        string footnote="";
                                        // The movement name is highlighted only when the movement
                                        // is flagged for LOS highlighting and the user's highlight
                                        // option is on.
                                        if ( outputmovement.Is_LOS_highlighted )
                                            t.Cells.Add(createValueCell(outputmovement.MovVehOD.ODMovName, TextAlignment.Left, (AlroVex.SI.UI.Classes.UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted && outputmovement.Is_LOS_highlighted)));
                                        else
                                            t.Cells.Add(createValueCell(outputmovement.MovVehOD.ODMovName, TextAlignment.Left));

                                        t.Cells.Add(createValueCell(outputmovement.MovVehOD.Display_od_id.ToString(), TextAlignment.Center, (AlroVex.SI.UI.Classes.UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted && outputmovement.Is_LOS_highlighted)));
                                        t.Cells.Add(createValueCell(outputmovement.Flow_total.ToString("F0"), TextAlignment.Center, (AlroVex.SI.UI.Classes.UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted && outputmovement.Is_LOS_highlighted)));
                                        t.Cells.Add(createValueCell(outputmovement.Flow_HV_pct.ToString("F1"), TextAlignment.Center));
                                        // sup2 first carries footnote 11 for a queue constraint,
                                        // and the superscript cell after degree of saturation
                                        // shows it.
                                        string sup2="";
                                        if (outputmovement.QueueConstraintApplied)
                                        {
                                            sup2 = "11"; addFootnote(usedFootnotesDictionary, sup2);
                                        }

                                        // footnote stays empty, so no superscript is drawn. The
                                        // constrained flow is highlighted if this is a last row
                                        // with a leg mismatch, or if X1_flag is 1, and only when
                                        // highlighting is enabled.
                                        t.Cells.Add(createValueCellWithSuperScript(outputmovement.Flow_total_capconstr.ToString("F0"), footnote, TextAlignment.Center, (specialresults || outputmovement.X1_flag == 1) && UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted));
                                        t.Cells.Add(createValueCell(outputmovement.Flow_HV_pct_capconstr.ToString("F1"), TextAlignment.Center));
                                        t.Cells.Add(createValueCell(outputmovement.Deg_satn.ToString("F3"), (AlroVex.SI.UI.Classes.UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted && outputmovement.Is_LOS_highlighted)));
                                        t.Cells.Add(createSuperscriptCell(sup2));
                                        t.Cells.Add(createValueCell(outputmovement.Delay_control_average.ToString("F1")));
                                        // sup2 is reused and reset, then set to 4 for a downstream
                                        // queue. It appears in the two superscript cells after
                                        // delay and after proportion queued.
                                        sup2 = "";
                                        if (outputmovement.IsQueueFromDownstream)
                                        {
                                            sup2 = "4"; addFootnote(usedFootnotesDictionary, sup2);
                                        }
                                        t.Cells.Add(createSuperscriptCell(sup2));
                                        t.Cells.Add(createValueCell(outputmovement.Proportion_queued.ToString("F2")));
                                        t.Cells.Add(createSuperscriptCell(sup2));
                                        t.Cells.Add(createValueCell(outputmovement.Stop_rate.ToString("F2")));
                                        t.Cells.Add(createValueCell(outputmovement.Avg_num_of_cycles_to_depart.ToString("F2")));
                                        t.Cells.Add(createValueCell(outputmovement.Travel_speed.ToString("F1"), TextAlignment.Center));
                                        if (outputmovement.Is_LOS_highlighted)
                                            t.Cells.Add(createValueCell(outputmovement.Movement_class.Display_id_Primary, TextAlignment.Center, AlroVex.SI.UI.Classes.UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted));
                                        else
                                            t.Cells.Add(createValueCell(outputmovement.Movement_class.Display_id_Primary, TextAlignment.Center));
                                        
                                        t.Cells.Add(createValueCell(outputmovement.LOS_Area_with_unit_str, TextAlignment.Right, (AlroVex.SI.UI.Classes.UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted && outputmovement.Is_LOS_highlighted)));
                                        t.Cells.Add(createValueCell(outputmovement.LOS, TextAlignment.Center, (AlroVex.SI.UI.Classes.UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted && outputmovement.Is_LOS_highlighted)));
                                        string sup3 = "";
                                        // Movements with any group marked as a critical movement
                                        // get the resource observation text as a superscript on
                                        // the spare-space cell.
                                        if (outputmovement.Output_movement_vehicle_od_mc_gps.Any(g => g.Critical_mov))
                                            sup3 = Properties.Resources.reportCritMov_CriticalMovObservation;
                                        // Spare space is the sum of Spare_space_remaining across
                                        // the movement's sorted links, each looked up for this
                                        // movement's OD. For example, links with 12.5 and 3.0 show
                                        // 15.5.
                                        t.Cells.Add(createValueCellWithSuperScript(outputmovement.SortedMovementVehicleLinks.Sum(m => m.GetLinkVeh(outputmovement.MovVehOD).Spare_space_remaining).ToString("F1"), sup3, TextAlignment.Center, UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted));
                                        // This check reads Network.Percentile_queue_option, the
                                        // same member as the heading, while the site and leg rows
                                        // read NetworkCCG.Network.
                                        if ((Network.Percentile_queue_option == 2))
                                        {
                                            t.Cells.Add(createValueCellWithSuperScript("-", "N9", TextAlignment.Right, false));
                                            t.Cells.Add(createValueCellWithSuperScript("-", "N9", TextAlignment.Right, false));
                                            addFootnote(usedFootnotesDictionary, "N9");
                                        }
                                        else
                                        {
                                            t.Cells.Add(createValueCell(outputmovement.Queue_maxback_percentile.ToString("F1"), TextAlignment.Right));
                                            t.Cells.Add(createValueCell(outputmovement.Queue_dist_maxback_percentile.ToString("F1"), TextAlignment.Right));
                                        }
                                    }
                                    else
                                    {
                                        // The reduced layout puts the percentile cells first and
                                        // leaves the degree of saturation and delay cells blank.
                                        // footnote stays empty, so the superscript after
                                        // proportion queued is blank.
                                        string footnote = "";
                                        if (Network.Percentile_queue_option == 2)
                                        {
                                            t.Cells.Add(createValueCellWithSuperScript("-", "N9", TextAlignment.Right, false));
                                            t.Cells.Add(createValueCellWithSuperScript("-", "N9", TextAlignment.Right, false));
                                            addFootnote(usedFootnotesDictionary, "N9");
                                        }
                                        else
                                        {
                                            t.Cells.Add(createValueCell(outputmovement.Queue_maxback_percentile.ToString("F1"), TextAlignment.Right));
                                            t.Cells.Add(createValueCell(outputmovement.Queue_dist_maxback_percentile.ToString("F1"), TextAlignment.Right));
                                        }                                        
                                        // Highlighting follows the same rule as the detailed
                                        // layout: a last-row leg mismatch or X1_flag of 1, and the
                                        // highlight option switched on.
                                        t.Cells.Add(createValueCell(outputmovement.Flow_total_capconstr.ToString("F0"), TextAlignment.Center, (specialresults || outputmovement.X1_flag == 1)&& UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted));
                                        t.Cells.Add(createValueCell(outputmovement.Flow_HV_pct_capconstr.ToString("F1"), TextAlignment.Center));
                                        t.Cells.Add(createValueCell(""));
                                        t.Cells.Add(createSuperscriptCell(""));
                                        t.Cells.Add(createValueCell(""));
                                        t.Cells.Add(createSuperscriptCell(""));
                                        t.Cells.Add(createValueCell(outputmovement.Proportion_queued.ToString("F2")));
                                        t.Cells.Add(createSuperscriptCell(footnote));
                                        t.Cells.Add(createValueCell(outputmovement.Stop_rate.ToString("F2")));                                        
                                        t.Cells.Add(createValueCell(outputmovement.Avg_num_of_cycles_to_depart.ToString("F2")));
                                        t.Cells.Add(createValueCell(outputmovement.Travel_speed.ToString("F1"), TextAlignment.Center));
                                        t.Cells.Add(createValueCell(outputmovement.Movement_class.Display_id_Primary, TextAlignment.Center));
                                        t.Cells.Add(createValueCell(outputmovement.LOS_Area_with_unit_str, TextAlignment.Right));
                                        t.Cells.Add(createValueCell(outputmovement.LOS, TextAlignment.Center));
                                        string sup3 = "";
                                        if (outputmovement.Output_movement_vehicle_od_mc_gps.Any(g=> g.Critical_mov))
                                            sup3= Properties.Resources.reportCritMov_CriticalMovObservation;
                                        t.Cells.Add(createValueCellWithSuperScript(
                                                outputmovement.SortedMovementVehicleLinks.Sum(m => m.GetLinkVeh(outputmovement.MovVehOD).Spare_space_remaining).ToString("F1"), sup3
                                                , TextAlignment.Center, UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted));
                                    }
                                    tablerowgroupVehicles.Rows.Add(t);
                                }
                            }
                        }
                        finally
                        {
                            // Disposes the leg enumerator whether the leg loop finishes normally
                            // or throws.
                            if (outputleg_enum != null)
                            {
                                outputleg_enum.Dispose();
                            }
                        }
                        // Recomputes the site's rounded-flow comparison once all legs are done.
                        specialresults = (Math.Round(outputsite.Flow_total, 0) != Math.Round(outputsite.Flow_total_capconstr, 0));
                        // The closing site row carries only proportion queued, stop rate, cycles
                        // to depart and travel speed, using approach-style cells.
                        t = new TableRow();
                        t.Cells.Add(createApproachCell(outputsite.Proportion_queued.ToString("F2")));
                        t.Cells.Add(createApproachSuperscriptCell(""));
                        t.Cells.Add(createApproachCell(outputsite.Stop_rate.ToString("F2")));
                        t.Cells.Add(createApproachCell(outputsite.Avg_num_of_cycles_to_depart.ToString("F2")));
                        t.Cells.Add(createApproachCell(outputsite.Travel_speed.ToString("F1")));
                        tablerowgroupVehicles.Rows.Add(t);
                    }
                }
                finally
                {
                    // Disposes the site enumerator even when building a row throws.
                    if (siteEnumerator != null)
                    {
                        siteEnumerator.Dispose();
                    }
                }
                // The special footnote section is removed from the document on every run that has
                // output.
                this.Blocks.Remove(this.sectionSpecialFootnote);
                // A report template fragment's own footnote setting takes priority. Without one,
                // the standard report settings for this report and fragment decide.
                if (this.UserRepTemplateReportFragment != null)
                {
                    bool? showFootnotes = this.UserRepTemplateReportFragment.FootnotesVisible;
                    // Hiding footnotes clears both the LOS method description and the footnote
                    // rows, then returns before the description is generated.
                    if (!showFootnotes.Value)
                    {
                        this.rowgroupLOSMethodDescrip.Rows.Clear();
                        this.tablerowgroupFootNote.Rows.Clear();
                        return;
                    }
                }
                else
                {
                    // Finds the standard settings for this report, then the setting for this
                    // movement summary fragment within them.
                    StandardReportFragmentSetting repFragment = AlroVex.SI.UI.Classes.UserSettingsManager.StandardReportSettings.Where(s => s.ReportID == (int)enumSIReportTemplates.CCG_NetworkSiteMovementSummaryVehicles).FirstOrDefault().StandardReportFragmentSettings.Where(f => f.ReportFragmentID == (int)enumReportFragments.CCG_MovementSummaryVehicleFlow).FirstOrDefault();
                    if (!repFragment.FootnotesVisible)
                    {
                        this.rowgroupLOSMethodDescrip.Rows.Clear();
                        this.tablerowgroupFootNote.Rows.Clear();
                        return;
                    }
                }
                // The footnote rows are cleared before PopulateFootnotes so that repeated runs do
                // not stack footnotes. The entries come from the keys gathered in
                // usedFootnotesDictionary while the rows were built.
                generateReportDescription();
                this.tablerowgroupFootNote.Rows.Clear();
                PopulateFootnotes(this.tablerowgroupFootNote, usedFootnotesDictionary);
            }
        }
    }
}
