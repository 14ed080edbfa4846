/*
 * Builds the site vehicle movement summary document from the current Outputset, filling
 * tablerowgroupVehicles with rows in the leg order set in the interface options. It first adds two
 * blocks of per-leg rows. It then sets the header runs for the queue labels and the distance and
 * speed units from the site's model setting and unit system. Next come, for each leg, a divider
 * row and one row per existing movement leaving that leg, followed by one approach row per leg.
 * Footnote codes gathered from every block go into one sorted dictionary, which fills the footnote
 * table at the end only when footnotes are enabled for this fragment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.ReportFragments.SiteReportFragments
{
    /// <summary>
    /// Interaction logic for SiteMovementSummaryVehFlowDoc.xaml
    /// </summary>
    public partial class SiteMovementSummaryVehFlowDoc : BaseSiteOutputFlowDocument
    {
        /// <summary>
        /// Every row in this method is appended to the single tablerowgroupVehicles group, so the
        /// order of the loops below is the order of the rows in the printed table.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            #region Vehicles Report

            // Remove any rows, necessary in case of bad site file
            tablerowgroupVehicles.Rows.Clear();

            bool isCapConstrainedSite = false;

            // Takes the movement classes ticked for this report in the user's standard-report
            // options and keeps only those the site includes. The query is lazy and is evaluated
            // again on each Count() call inside the movement loop, where a count of exactly one
            // adds an extra block of cells to each movement row.
            var siteSelectedMovementClasses = UserSettingsManager.Options_StandardReportMCs.Where(mc => mc.ReportID == (int)enumMIMEVIAStandardReports.SiteMovementSummaryVehFlow && mc.IsSelected).Select(mc => mc.MC_class).Intersect(Site.IncludedMovementClassesWithAllMC.Select(m => m.MC_class));

            Output_site_vehicle site_vehicles = Outputset.Output_site_vehicles.FirstOrDefault();


            // First block: one row per output leg. Every loop in this method uses this same
            // ordering call with the leg order, starting leg and pairing options, so all blocks
            // list the legs in the same sequence.
            foreach (Output_leg outputleg in Outputset.SortedOutput_Legs_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports))
            {

                TableRow vehicledatarow = new TableRow();
                // TryFindResource returns null for a missing key, and the as-cast then leaves the
                // row with no background brush.
                vehicledatarow.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;

                // The capacity-constrained flow and heavy-vehicle cells are added for every leg,
                // so each leg has the same number of cells.
                if (Math.Abs(outputleg.Flow_total - outputleg.Flow_total_capconstr) >= 0.1)
                {
                    // A leg takes this branch when demand and constrained flow differ by at least
                    // 0.1; for example, 812.4 against 812.2 differs by 0.2. Both branches write
                    // the same two values, and only this one passes a highlight flag for the flow
                    // cell.
                    vehicledatarow.Cells.Add(createValueCell(outputleg.Flow_total_capconstr.ToString("F0"), TextAlignment.Left, isCapConstrainedSite && UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted));
                    // F1 gives one decimal, so a heavy-vehicle share of 4.26 shows as 4.3.
                    vehicledatarow.Cells.Add(createValueCell(outputleg.Flow_HV_pct_capconstr.ToString("F1"), TextAlignment.Left));
                }
                else
                {
                    vehicledatarow.Cells.Add(createValueCell(outputleg.Flow_total_capconstr.ToString("F0"), TextAlignment.Left));
                    vehicledatarow.Cells.Add(createValueCell(outputleg.Flow_HV_pct_capconstr.ToString("F1"), TextAlignment.Left));
                }

                // Degree of saturation uses three decimals, so 0.8456 shows as 0.846. Standard
                // numeric format strings follow the current culture's decimal separator.
                vehicledatarow.Cells.Add(createValueCell(outputleg.Deg_satn.ToString("F3")));
                // Empty superscript cells hold the footnote column beside a value even when no
                // footnote applies, which keeps later cells in their columns.
                vehicledatarow.Cells.Add(createSuperscriptCell(""));
                vehicledatarow.Cells.Add(createValueCell(outputleg.Delay_control_average.ToString("F1")));
                string levelOfService_footnoteCode = "";
                // The LOS text comes from LOStoStr_Site. It is highlighted only when the leg's LOS
                // is flagged and special-result highlighting is switched on;
                // levelOfService_footnoteCode stays empty in this block.
                vehicledatarow.Cells.Add(createValueCell(LOStoStr_Site(outputleg.Level_of_service), outputleg.Is_LOS_highlighted && UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted));
                vehicledatarow.Cells.Add(createSuperscriptCell(levelOfService_footnoteCode));


                // Option 2 is the average-queue setting. In that case both percentile cells are
                // left out, so the row has two fewer cells, matching the average label written
                // into runPercentileBackQueue below.
                if (Site.ModelSetting.Percentile_queue_option != 2)//if not average queue
                {

                    // Percentile back-of-queue is written as a count first and then a distance,
                    // both right-aligned with superscript styling.
                    vehicledatarow.Cells.Add(createValueCell(outputleg.Queue_maxback_percentile.ToString("F1"), System.Windows.TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    vehicledatarow.Cells.Add(createValueCell(outputleg.Queue_dist_maxback_percentile.ToString("F1"), System.Windows.TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                }

                // The mean back-of-queue pair is added whatever the queue option is.
                vehicledatarow.Cells.Add(createValueCell(outputleg.Queue_maxback_mean.ToString("F1"), System.Windows.TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                vehicledatarow.Cells.Add(createValueCell(outputleg.Queue_dist_maxback_mean.ToString("F1"), System.Windows.TextAlignment.Right, enumSITableCellSuperscript.Superscript));

                vehicledatarow.Cells.Add(createValueCell(outputleg.Proportion_queued.ToString("F2"), enumSITableCellSuperscript.Superscript));
                vehicledatarow.Cells.Add(createSuperscriptCell(""));
                vehicledatarow.Cells.Add(createValueCell(outputleg.Stop_rate.ToString("F2"), enumSITableCellSuperscript.Superscript));
                vehicledatarow.Cells.Add(createValueCell(outputleg.Avg_num_of_cycles_to_depart.ToString("F2"), enumSITableCellSuperscript.Superscript));
                vehicledatarow.Cells.Add(createValueCell(outputleg.Travel_speed.ToString("F1"), enumSITableCellSuperscript.Superscript));


                // The unconstrained demand flow and heavy-vehicle share close the row. The flow
                // cell's highlight depends only on the highlighting option.
                vehicledatarow.Cells.Add(createValueCell(outputleg.Flow_total.ToString("F0"), TextAlignment.Right, UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted));
                vehicledatarow.Cells.Add(createValueCell(outputleg.Flow_HV_pct.ToString("F1"), System.Windows.TextAlignment.Right));

                    // Sums VolumeForSeparate over the existing movement classes of every existing
                    // leg where MC_class is 1, 2, 3 or 5, or where the base class is 2, 3, 5 or 6.
                    // Where tests each item once, so a class matching both tests is counted a
                    // single time.
                    double totalVol = 0;
                    foreach (Leg leg in Site.SortedExistingLegs)
                    {
                        totalVol += leg.SortedExistingMovVehODs.SelectMany(mv => mv.ExistingMovVehODMCs.Where(m => m.MC_class == 1 || m.MC_class == 2 || m.MC_class == 3 || m.MC_class == 5 || m.Movement_class.Base_class == 2 || m.Movement_class.Base_class == 5 || m.Movement_class.Base_class == 3 || m.Movement_class.Base_class == 6)).Sum(mov => mov.VolumeForSeparate);
                    }

                    // Expresses the leg flow as a percentage of that total, rounded to one
                    // decimal. For example, a flow of 250 with totalVol 1000 gives 250 × 0.1 =
                    // 25.0; 100 / totalVol is double division because totalVol is a double.
                    vehicledatarow.Cells.Add(createValueCell(Math.Round((outputleg.Flow_total * (100 / totalVol)), 1).ToString("F1"), TextAlignment.Right));
                // The row is added only after all its cells exist, so the group never holds a
                // partial row from this block.
                tablerowgroupVehicles.Rows.Add(vehicledatarow);

            }


            // Second per-leg block: the same cells as the first, but without the two leading
            // constrained-flow cells, so each row starts with degree of saturation.
            foreach (Output_leg outputleg in Outputset.SortedOutput_Legs_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports))
            {
                TableRow vehicledatarow = new TableRow();
                vehicledatarow.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;

                // The three-decimal saturation cell is followed by an empty superscript cell, as
                // in the first block.
                vehicledatarow.Cells.Add(createValueCell(outputleg.Deg_satn.ToString("F3")));
                vehicledatarow.Cells.Add(createSuperscriptCell(""));
                vehicledatarow.Cells.Add(createValueCell(outputleg.Delay_control_average.ToString("F1")));
                string levelOfService_footnoteCode = "";
                // As above, the LOS cell is highlighted only when the leg's LOS is flagged and
                // highlighting is on, and its footnote code stays empty.
                vehicledatarow.Cells.Add(createValueCell(LOStoStr_Site(outputleg.Level_of_service), outputleg.Is_LOS_highlighted && UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted));
                vehicledatarow.Cells.Add(createSuperscriptCell(levelOfService_footnoteCode));

                // Under the average-queue option the percentile pair is dropped here too, keeping
                // this block's cell count in line with the header.
                if (Site.ModelSetting.Percentile_queue_option != 2)//if not average queue
                {

                    vehicledatarow.Cells.Add(createValueCell(outputleg.Queue_maxback_percentile.ToString("F1"), System.Windows.TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    vehicledatarow.Cells.Add(createValueCell(outputleg.Queue_dist_maxback_percentile.ToString("F1"), System.Windows.TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                }

                vehicledatarow.Cells.Add(createValueCell(outputleg.Queue_maxback_mean.ToString("F1"), System.Windows.TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                vehicledatarow.Cells.Add(createValueCell(outputleg.Queue_dist_maxback_mean.ToString("F1"), System.Windows.TextAlignment.Right, enumSITableCellSuperscript.Superscript));

                vehicledatarow.Cells.Add(createValueCell(outputleg.Proportion_queued.ToString("F2"), enumSITableCellSuperscript.Superscript));
                vehicledatarow.Cells.Add(createSuperscriptCell(""));
                vehicledatarow.Cells.Add(createValueCell(outputleg.Stop_rate.ToString("F2"), enumSITableCellSuperscript.Superscript));
                vehicledatarow.Cells.Add(createValueCell(outputleg.Avg_num_of_cycles_to_depart.ToString("F2"), enumSITableCellSuperscript.Superscript));
                vehicledatarow.Cells.Add(createValueCell(outputleg.Travel_speed.ToString("F1"), enumSITableCellSuperscript.Superscript));


                // Unconstrained flow and heavy-vehicle share close the row, as in the first block.
                vehicledatarow.Cells.Add(createValueCell(outputleg.Flow_total.ToString("F0"), TextAlignment.Right, UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted));
                vehicledatarow.Cells.Add(createValueCell(outputleg.Flow_HV_pct.ToString("F1"), System.Windows.TextAlignment.Right));


                    // Same class filter and total as in the first block, so the percentage cell is
                    // computed the same way.
                    double totalVol = 0;

                    foreach (Leg leg in Site.SortedExistingLegs)
                    {
                        totalVol += leg.SortedExistingMovVehODs.SelectMany(mv => mv.ExistingMovVehODMCs.Where(m => m.MC_class == 1 || m.MC_class == 2 || m.MC_class == 3 || m.MC_class == 5 || m.Movement_class.Base_class == 2 ||  m.Movement_class.Base_class == 5 || m.Movement_class.Base_class == 3 || m.Movement_class.Base_class == 6)).Sum(mov => mov.VolumeForSeparate);
                    }

                    vehicledatarow.Cells.Add(createValueCell(Math.Round((outputleg.Flow_total * (100 / totalVol)), 1).ToString("F1"), TextAlignment.Right));
                tablerowgroupVehicles.Rows.Add(vehicledatarow);

            }

            // Padding is applied to the group as it stands now, which holds only the two per-leg
            // blocks; the divider, movement and approach rows are added after this call.
            applyRowLeftRightPadding(tablerowgroupVehicles);
            #endregion




            #region method description
            // True when footnotes should be shown. If a user report template fragment exists, its
            // FootnotesVisible decides, and null counts as false. Otherwise the standard-report
            // settings are searched for this report and fragment, and FirstOrDefault yields false
            // when no entry has footnotes visible.
            var methodRows = UserRepTemplateReportFragment != null
                ? UserRepTemplateReportFragment.FootnotesVisible == true
                : (from s in UserSettingsManager.StandardReportSettings
                   where s.ReportID == (int)enumMIMEVIAStandardReports.SiteMovementSummaryVehFlow
                   from sf in s.StandardReportFragmentSettings
                   where sf.ReportFragmentID == (int)enumStandardReportFragmentIDs.SiteMovementSummaryVehFlowDoc
                   where sf.FootnotesVisible == true
                   select true).FirstOrDefault();

            // With the average option the header gets the average label. Otherwise the percentile
            // resource is a format string that receives Percentile_queue; for example, a setting
            // of 95 is inserted into that text.
            runPercentileBackQueue.Text = Site.ModelSetting.Percentile_queue_option == 2 ? (TryFindResource("reportPercentileBackQueue_AvgUpperCase") as string) : string.Format((TryFindResource("reportPercentileBackQueueUpperCase") as string), Site.ModelSetting.Percentile_queue);
            runAvgBackQueue.Text = TryFindResource("reportMovementSummaryAvgBackQueue") as string;

            // US units use feet and miles per hour; any other Units value falls through to metres
            // and kilometres per hour.
            if (Site.Units == (int)enumUnits.US)
            {
                runPercentileBackQueueDistanceUnit.Text = TryFindResource("unitstring_Ft") as string;
                runAvgSpeedUnit.Text = TryFindResource("unitstring_Mph") as string;
            }
            else
            {
                runPercentileBackQueueDistanceUnit.Text = TryFindResource("unitstring_M") as string;
                runAvgSpeedUnit.Text = TryFindResource("unitstring_Km_H") as string;
            }

            // The average-queue distance unit copies the percentile one, so this line must run
            // after the unit branch has set it.
            runAvgBackQueueDistanceUnit.Text = runPercentileBackQueueDistanceUnit.Text;
            #endregion




            string asterisk = string.Empty;
            string NA = TryFindResource("reportValueNAText") as string;
            // The dash replaces a value in the saturation cell for output from generator version
            // 9.0, and in the stop-rate cell for movements with zero volume.
            string dash = "-";

            // Collects every footnote code used on the page. Keys sort by string comparison, so
            // "11" comes before "3" and "4" when PopulateFootnotes receives the dictionary.
            SortedDictionary<string, string> pageFootnoteCodes = new SortedDictionary<string, string>();

            #region Data
            int odCount;
            int cnt;

            // Movement block: for each leg, a divider row and then one row per movement that
            // starts at that leg.
            foreach (Output_leg leg in Outputset.SortedOutput_Legs_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports))
            {

                TableRow legRow = new TableRow();
                legRow.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;

                // The divider text is the localised name under resource key
                // enumLegOrientation_<orientation>, then a colon and the leg name; a missing
                // resource concatenates as empty text. The cell spans every column of
                // tableVehicleMovements, which is found by name.
                legRow.Cells.Add(createDividerCell(TryFindResource("enumLegOrientation_" + leg.Orientation.ToString()) + ": " + leg.Leg.Name, columnSpan: (FindName("tableVehicleMovements") as System.Windows.Documents.Table).Columns.Count));
                tablerowgroupVehicles.Rows.Add(legRow);

                // Determine the number of OD's in the site

                odCount = Outputset.Output_movement_vehicle_ods.Where(od => od.IsPossibleAndExisting).Count();
                cnt = 0; // This counter is used to determine the last row


                // Only possible and existing movements whose origin is this leg's orientation are
                // kept, sorted by LocalDestinationForSorting, so rows under each divider follow
                // destination order.
                foreach (Output_movement_vehicle_od odrow in Outputset.Output_movement_vehicle_ods.Where(od => od.Origin == leg.Orientation && od.IsPossibleAndExisting).OrderBy(i => i.LocalDestinationForSorting))
                {
                    TableRow vehicledatarow = new TableRow();
                    vehicledatarow.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;

                    // X1_flag 1 registers the full-width asterisk footnote; the same flag also
                    // sets queue footnote code 3 further down.
                    if (odrow.X1_flag == 1)
                    {
                        asterisk = "＊";
                        addFootnote(pageFootnoteCodes, "＊");
                    }

                    bool isCapConstraintedSiteOrApproach = false;

                    // A movement counts as capacity constrained when its flows differ by 0.1 or
                    // more, or when any of its bus, waterbus, tram, taxi or ride-share classes,
                    // matched by MC_class or base class, has output flows differing by as much.
                    if (Math.Abs(odrow.Flow_total - odrow.Flow_total_capconstr) >= 0.1)
                    {
                        isCapConstraintedSiteOrApproach = true;
                    }
                    else if (odrow.MovVehOD.ExistingMovVehODMCs.Any(m => (m.Movement_class.Base_class == (int)enumMovementClass.Bus ||
                                                                                m.MC_class == (int)enumMovementClass.Bus ||
                                                                                m.Movement_class.Base_class == (int)enumMovementClass.Waterbuses ||
                                                                                m.MC_class == (int)enumMovementClass.Waterbuses ||
                                                                                m.Movement_class.Base_class == (int)enumMovementClass.Trams ||
                                                                                m.MC_class == (int)enumMovementClass.Trams ||
                                                                                m.Movement_class.Base_class == (int)enumMovementClass.Taxi ||
                                                                                m.Movement_class.Base_class == (int)enumMovementClass.RideShare ||
                                                                                m.MC_class == (int)enumMovementClass.RideShare ||
                                                                                m.MC_class == (int)enumMovementClass.Taxi) && odrow.ExistingOutputMovVehODMCs.Any(o => o.MC_class == m.MC_class && Math.Abs(o.Flow - o.Flow_capconstr) >= 0.1)))
                    {
                        isCapConstraintedSiteOrApproach = true;
                    }

                    // The constrained-flow cell is highlighted when the movement was found to be
                    // capacity constrained above and highlighting is on.
                    vehicledatarow.Cells.Add(createValueCell(odrow.Flow_total_capconstr.ToString("F0"), TextAlignment.Right, isCapConstraintedSiteOrApproach && UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted));
                    vehicledatarow.Cells.Add(createValueCell(odrow.Flow_HV_pct_capconstr.ToString("F1"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));

                    string queue_footnoteCode = "";
                    string capConst_footnoteCode = "";

                    // X1_flag 2 uses code 4 for both the queue and capacity footnotes, flag 1 uses
                    // code 3 for the queue only, and any other value leaves both codes empty.
                    if (odrow.X1_flag == 2)
                    {
                        queue_footnoteCode = "4";
                        addFootnote(pageFootnoteCodes, queue_footnoteCode);
                        capConst_footnoteCode = queue_footnoteCode;
                    }
                    else if (odrow.X1_flag == 1)
                    {
                        queue_footnoteCode = "3";
                        addFootnote(pageFootnoteCodes, queue_footnoteCode);
                    }

                    // Keeps the first three characters of GeneratedByVersion, so a string starting
                    // "9.0" yields "9.0", and shorter strings are kept whole. Output from 9.0
                    // shows a dash instead of the saturation value.
                    string generatedByVersion = Outputset.GeneratedByVersion.Length >= 3 ? Outputset.GeneratedByVersion.Substring(0, 3) : Outputset.GeneratedByVersion;
                    string satn = generatedByVersion != "9.0" ? odrow.Deg_satn.ToString("F3") : dash;

                    // Saturation shares the capacity-constraint highlight with the
                    // constrained-flow cell.
                    vehicledatarow.Cells.Add(createValueCell(satn, isCapConstraintedSiteOrApproach && UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted));
                    vehicledatarow.Cells.Add(createSuperscriptCell("", System.Windows.TextAlignment.Right));

                    vehicledatarow.Cells.Add(createValueCell(odrow.Delay_control_average.ToString("F1")));
                    string levelOfService_footnoteCode = "";
                    // A flagged LOS registers footnote 11, and the superscript cell after the LOS
                    // value shows that code.
                    if (odrow.Is_LOS_highlighted)
                    {
                        levelOfService_footnoteCode = "11";
                        addFootnote(pageFootnoteCodes, levelOfService_footnoteCode);
                    }

                    // Movement rows use LOStoStr_Lane, while leg and approach rows use
                    // LOStoStr_Site.
                    vehicledatarow.Cells.Add(createValueCell(LOStoStr_Lane(odrow.Level_of_service), odrow.Is_LOS_highlighted && UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted));
                    vehicledatarow.Cells.Add(createSuperscriptCell(levelOfService_footnoteCode));


                    // The average-queue option again removes the two percentile cells, so movement
                    // rows match the per-leg rows in length.
                    if (Site.ModelSetting.Percentile_queue_option != 2)//if not average queue
                    {

                        vehicledatarow.Cells.Add(createValueCell(odrow.Queue_maxback_percentile.ToString("F1"), System.Windows.TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        vehicledatarow.Cells.Add(createValueCell(odrow.Queue_dist_maxback_percentile.ToString("F1"), System.Windows.TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    }

                    vehicledatarow.Cells.Add(createValueCell(odrow.Queue_maxback_mean.ToString("F1"), System.Windows.TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    vehicledatarow.Cells.Add(createValueCell(odrow.Queue_dist_maxback_mean.ToString("F1"), System.Windows.TextAlignment.Right, enumSITableCellSuperscript.Superscript));

                    vehicledatarow.Cells.Add(createValueCell(odrow.Proportion_queued.ToString("F2"), enumSITableCellSuperscript.Superscript));
                    vehicledatarow.Cells.Add(createSuperscriptCell(""));
                    vehicledatarow.Cells.Add(createValueCell(odrow.Stop_rate.ToString("F2"), enumSITableCellSuperscript.Superscript));
                    vehicledatarow.Cells.Add(createValueCell(odrow.Avg_num_of_cycles_to_depart.ToString("F2"), enumSITableCellSuperscript.Superscript));
                    vehicledatarow.Cells.Add(createValueCell(odrow.Travel_speed.ToString("F1"), enumSITableCellSuperscript.Superscript));

                    // The row is added here, before the optional class block. Cells appended
                    // afterwards still go to this same TableRow object.
                    tablerowgroupVehicles.Rows.Add(vehicledatarow);


                    // When exactly one selected movement class is included in the site, this
                    // appends centred delay and LOS cells, the queue cells, proportion queued,
                    // stop rate, cycles and speed to the same row.
                    if ((siteSelectedMovementClasses).Count() == 1)
                    {
                        vehicledatarow.Cells.Add(createValueCell(odrow.Delay_control_average.ToString("F1"), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                        vehicledatarow.Cells.Add(createValueCell(LOStoStr_Lane(odrow.Level_of_service), TextAlignment.Center, enumSITableCellSuperscript.Superscript));

                        // Here too the percentile pair is added only when the queue option is not
                        // the average setting.
                        if (Site.ModelSetting.Percentile_queue_option != 2)//if not average queue
                        {

                            vehicledatarow.Cells.Add(createValueCell(odrow.Queue_maxback_percentile.ToString("F1"), System.Windows.TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                            vehicledatarow.Cells.Add(createValueCell(odrow.Queue_dist_maxback_percentile.ToString("F1"), System.Windows.TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        }

                        vehicledatarow.Cells.Add(createValueCell(odrow.Queue_maxback_mean.ToString("F1"), System.Windows.TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        vehicledatarow.Cells.Add(createValueCell(odrow.Queue_dist_maxback_mean.ToString("F1"), System.Windows.TextAlignment.Right, enumSITableCellSuperscript.Superscript));


                        // A movement with zero total volume shows a dash for stop rate, while
                        // proportion queued is still written as a number.
                        if (odrow.MovVehOD.Total_volume != 0)
                        {
                            vehicledatarow.Cells.Add(createValueCell(odrow.Proportion_queued.ToString("F2"), enumSITableCellSuperscript.Superscript));
                            vehicledatarow.Cells.Add(createValueCell(odrow.Stop_rate.ToString("F2"), enumSITableCellSuperscript.Superscript));
                        }
                        else
                        {
                            vehicledatarow.Cells.Add(createValueCell(odrow.Proportion_queued.ToString("F2"), enumSITableCellSuperscript.Superscript));
                            vehicledatarow.Cells.Add(createValueCell(dash, enumSITableCellSuperscript.Superscript));
                        }



                        // The extra class block ends with cycles to depart and travel speed, in
                        // the same order as the main movement cells.
                        vehicledatarow.Cells.Add(createValueCell(odrow.Avg_num_of_cycles_to_depart.ToString("F2"), enumSITableCellSuperscript.Superscript));
                        vehicledatarow.Cells.Add(createValueCell(odrow.Travel_speed.ToString("F1"), enumSITableCellSuperscript.Superscript));

                    }



                    cnt++;

                }



            }

            #endregion Data

            // Reset before the approach rows; the check after the loop removes
            // sectionSpecialFootnote from Blocks when the flag is still false.
            _showFootnoteX = false;




            // Approach block: one totals row per leg, built with createApproachCell and
            // createApproachSuperscriptCell. Its cell order matches the movement rows up to travel
            // speed.
            foreach (Output_leg leg in Outputset.SortedOutput_Legs_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports))
            {
                TableRow vehicledatarow = new TableRow();
                vehicledatarow.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;

                string levelOfService_footnoteCode = "";
                // A flagged leg LOS registers footnote 11 and highlights the constrained-flow cell
                // when highlighting is enabled; unflagged legs get the same two values
                // unhighlighted.
                if (leg.Is_LOS_highlighted)
                {
                    levelOfService_footnoteCode = "11";
                    addFootnote(pageFootnoteCodes, levelOfService_footnoteCode);

                    // The literal true means only the highlighting option decides here, since this
                    // branch is reached only for a flagged LOS.
                    vehicledatarow.Cells.Add(createApproachCell(leg.Flow_total_capconstr.ToString("F0"), TextAlignment.Right, true && UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted));
                    vehicledatarow.Cells.Add(createApproachCell(leg.Flow_HV_pct_capconstr.ToString("F1"), TextAlignment.Right));

                }
                else
                {
                    vehicledatarow.Cells.Add(createApproachCell(leg.Flow_total_capconstr.ToString("F0"), TextAlignment.Right));
                    vehicledatarow.Cells.Add(createApproachCell(leg.Flow_HV_pct_capconstr.ToString("F1"), TextAlignment.Right));
                }

                // Saturation, delay and LOS follow the same column order as the movement rows,
                // with empty superscript cells in the same places.
                vehicledatarow.Cells.Add(createApproachCell(leg.Deg_satn.ToString("F3")));
                vehicledatarow.Cells.Add(createSuperscriptCell(""));
                vehicledatarow.Cells.Add(createApproachCell(leg.Delay_control_average.ToString("F1")));
                vehicledatarow.Cells.Add(createApproachCell(LOStoStr_Site(leg.Level_of_service), leg.Is_LOS_highlighted && UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted));
                vehicledatarow.Cells.Add(createSuperscriptCell(levelOfService_footnoteCode));
                // The percentile pair follows the same queue-option rule as every other block, so
                // approach rows align with the movement rows.
                if (Site.ModelSetting.Percentile_queue_option != 2)//if not average queue
                {

                    vehicledatarow.Cells.Add(createApproachCell(leg.Queue_maxback_percentile.ToString("F1"), System.Windows.TextAlignment.Right));
                    vehicledatarow.Cells.Add(createApproachCell(leg.Queue_dist_maxback_percentile.ToString("F1"), System.Windows.TextAlignment.Right));
                }
                vehicledatarow.Cells.Add(createApproachCell(leg.Queue_maxback_mean.ToString("F1"), System.Windows.TextAlignment.Right));
                vehicledatarow.Cells.Add(createApproachCell(leg.Queue_dist_maxback_mean.ToString("F1"), System.Windows.TextAlignment.Right));

                // Proportion queued is followed by an empty superscript cell, then stop rate,
                // cycles and speed, as in the movement rows.
                vehicledatarow.Cells.Add(createApproachCell(leg.Proportion_queued.ToString("F2")));
                vehicledatarow.Cells.Add(createApproachSuperscriptCell(""));
                vehicledatarow.Cells.Add(createApproachCell(leg.Stop_rate.ToString("F2")));
                vehicledatarow.Cells.Add(createApproachCell(leg.Avg_num_of_cycles_to_depart.ToString("F2")));
                vehicledatarow.Cells.Add(createApproachCell(leg.Travel_speed.ToString("F1")));

                tablerowgroupVehicles.Rows.Add(vehicledatarow);
            }

            // Whether the special footnote section stays depends only on _showFootnoteX at this
            // point.
            if (!_showFootnoteX)
            {
                Blocks.Remove(sectionSpecialFootnote);
            }

            // With footnotes enabled, the method description is generated and the footnote table
            // is rebuilt from the collected codes, after clearing it so no rows from an earlier
            // call remain.
            if (methodRows == true)
            {
                generateReportDescription();
                // The footnote group is looked up by its name in the document rather than through
                // a field.
                TableRowGroup footnoteRowGroup = FindName("tablerowgroupFootNote") as TableRowGroup;
                footnoteRowGroup.Rows.Clear();
                PopulateFootnotes(footnoteRowGroup, pageFootnoteCodes);
            }
            else
            {
                // With footnotes off, both the LOS method description rows and the footnote rows
                // are emptied, which leaves those tables with no rows.
                rowgroupLOSMethodDescrip.Rows.Clear();
                (FindName("tablerowgroupFootNote") as TableRowGroup).Rows.Clear();
            }
        }
    }
}
