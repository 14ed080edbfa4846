/*
 * Builds the signalised pedestrian movement summary table of a site report as a WPF flow document,
 * using the site's input data and its output set. Changing the site subscribes the document to
 * user-setting events, and changing the report template fragment also triggers a rebuild, so any
 * of these rebuilds the whole table. CreateDocumentContent works in a fixed order: unit labels, an
 * early exit that removes the section when there are no signalised pedestrian movements, one
 * header row plus movement rows per leg, an optional diagonal crossing block, a total row, and
 * then footnotes. addFootnote fills a sorted dictionary during the build, and that dictionary is
 * rendered once at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.ReportFragments.SiteReportFragments
{
    public partial class SiteMovementSummaryPedFlowDoc : BaseSiteOutputFlowDocument
    {
        /// <summary>
        /// Registers the StandardReportID dependency property once per type. Its value is used only
        /// when no user report template fragment is set, to choose which stored standard-report
        /// settings control footnote visibility.
        /// </summary>
        static SiteMovementSummaryPedFlowDoc()
        {
            StandardReportIDProperty = DependencyProperty.Register("StandardReportID",
                                                            typeof(Int32),
                                                            typeof(SiteMovementSummaryPedFlowDoc),
                                                            new UIPropertyMetadata(null));
        }

        /// <summary>
        /// InitializeComponent creates the named elements (runs, tables, row groups,
        /// sectionPedestrian) that CreateDocumentContent fills in by name.
        /// </summary>
        public SiteMovementSummaryPedFlowDoc()
        {
            InitializeComponent();
        }

        public static readonly DependencyProperty StandardReportIDProperty;

        public Int32 StandardReportID { get { return (Int32)GetValue(StandardReportIDProperty); } set { SetValue(StandardReportIDProperty, value); } }

        /// <summary>
        /// Moves the user-setting subscriptions from the old site to the new one so the table
        /// rebuilds when highlighting or leg order changes.
        /// </summary>
        protected override void SitePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SitePropertyChanged(args);
            // Unsubscribing on the old value keeps the handler from being attached twice when the
            // site is replaced. Two attachments would make each settings change rebuild the
            // document twice.
            if (args.OldValue != null)
            {
                UserSettingsManager.Options_Highlight_Special_Results_Changed -= UserSettingsManager_Show_Road_Names_Changed;
                UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Show_Road_Names_Changed;
            }
            // A null new value leaves the document unsubscribed, so setting changes no longer
            // rebuild it.
            if (args.NewValue != null)
            {
                UserSettingsManager.Options_Highlight_Special_Results_Changed += UserSettingsManager_Show_Road_Names_Changed;
                UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Show_Road_Names_Changed;
            }
        }

        /// <summary>
        /// Rebuilds when the report template fragment changes, because that fragment decides
        /// footnote visibility.
        /// </summary>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);
            // The build reads Site.Units straight away, so it is skipped until a site has been
            // assigned.
            if (Site != null)
            {
                CreateDocumentContent();
            }
        }

        /// <summary>
        /// Shared handler for both the highlight and the leg-order events, since either one changes
        /// the rows or their look.
        /// </summary>
        private void UserSettingsManager_Show_Road_Names_Changed(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }


        /// <summary>
        /// Rebuilds the whole table each time it is called. Every step reads Site, Outputset and
        /// user settings directly, so both Site and Outputset must be set before the call.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            TryFindResource("reportValueNAText");
            // Collects footnote keys and their texts across all rows. Being sorted by string key,
            // "11" is rendered before "12" whatever order the rows added them in.
            var footnoteDict = new SortedDictionary<string, string>();

            #region Units

            // The queue distance and travel distance labels share one length unit, and the speed
            // label uses the matching per-second unit.
            if (Site.Units == (int)enumUnits.US)
            {
                runPedPercentileBackQueueDistanceUnit.Text = (string)TryFindResource("unitstring_Ft");
                runPedTravelDistanceUnit.Text = (string)TryFindResource("unitstring_Ft");
                runPedAverageSpeedUnit.Text = (string)TryFindResource("unitstring_Ft_S");
            }
            else
            {
                runPedPercentileBackQueueDistanceUnit.Text = (string)TryFindResource("unitstring_M");
                runPedTravelDistanceUnit.Text = (string)TryFindResource("unitstring_M");
                runPedAverageSpeedUnit.Text = (string)TryFindResource("unitstring_M_S");
            }

            // A 60-minute volume period uses the hourly resource string. Any other period builds
            // the label from the number, for example 15 gives "ped/15min".
            if (Site.Unittimeforvolumes == 60)
                runInputVolumesTotalUnits.Text = (string)TryFindResource("unitstring_Ped_H");
            else
                runInputVolumesTotalUnits.Text = "ped/" + Site.Unittimeforvolumes.ToString() + "min";

            #endregion

            #region Has signalised pedestrian movements?

            // The section is removed and the method returns when the site is unsignalised, has no
            // running pedestrian movements, or has only zebra pedestrian movements. No rows,
            // totals or footnotes are built in that case.
            if (!Site.IsSignals || !Site.HasRunningMovementPeds || Site.HasZebraMovementPedsOnly)
            {
                Blocks.Remove(sectionPedestrian);
                return;
            }

            // Clearing first is required because the same row group is refilled on every rebuild;
            // without it the rows from earlier builds would pile up.
            tablerowgroupPeds.Rows.Clear();

            #endregion

            #region Add all movements by leg

            // Legs follow the user's report order, starting leg and pairing options, which is why
            // the leg-order event triggers a rebuild. Legs without a signalised pedestrian
            // movement get no header row.
            foreach (Leg leg in Site.SortedLegs_Sort_By_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports).Where(leg => leg.HasSignalisedPedMov))
            {
                #region Add leg name row

                TableRow row = new TableRow();
                row.Background = (Brush)TryFindResource("outputReportBrushTableRowAlternBackground");
                // The header text is the localised orientation, looked up by "enumLegOrientation_"
                // plus the orientation's name, then a colon and the leg name.
                TableCell cell = new TableCell(new Paragraph(new Run(string.Format("{0}: {1}", (string)TryFindResource("enumLegOrientation_" + leg.Orientation.ToString()), leg.Name))));
                // Spans every column so the leg header stretches across the full table width.
                cell.ColumnSpan = tablePedestrianMovements.Columns.Count;
                cell.Padding = new Thickness(0, 3, 0, 3);
                row.Cells.Add(cell);
                tablerowgroupPeds.Rows.Add(row);

                #endregion

                #region Add movement to table

                // Keeps the output order of SortedOutputMovementPeds, restricted to outputs whose
                // movement is among this leg's possible and existing signalised pedestrian
                // movements.
                foreach (Output_movement_ped movPed in Outputset.SortedOutputMovementPeds.Where(m => leg.SortedPossibleAndExistingMovementPeds_ForSignalised.Contains(m.Movement_ped)))
                {
                    row = new TableRow();

                    row.Cells.Add(createValueCell(movPed.Movement_ped.Display_id, TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                    // Type 1 maps to full, 2 to slip, 3 to staged and 4 to diagonal. For type 3,
                    // Stage_no 0 gives stage 1 and Stage_no 1 gives stage 2. Any other combination
                    // adds no crossing-type cell for that row.
                    if ((int)movPed.Type == 1)
                    {
                        row.Cells.Add(createValueCell((string)TryFindResource("reportPedestrianAnalysisCrossingTypeFull"), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                    }
                    else if ((int)movPed.Type == 2)
                    {
                        row.Cells.Add(createValueCell((string)TryFindResource("reportPedestrianAnalysisCrossingTypeSlip"), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                    }
                    else if ((int)movPed.Type == 3)
                    {
                        if (movPed.Stage_no == 0)
                        {
                            row.Cells.Add(createValueCell((string)TryFindResource("reportPedestrianAnalysisCrossingTypeStage1"), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        }
                        else if (movPed.Stage_no == 1)
                        {
                            row.Cells.Add(createValueCell((string)TryFindResource("reportPedestrianAnalysisCrossingTypeStage2"), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        }
                    }
                    else if ((int)movPed.Type == 4)
                    {
                        row.Cells.Add(createValueCell((string)TryFindResource("reportPedestrianAnalysisCrossingTypeDiagonal"), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                    }

                    // With a scenario whose volume type is not None, the volume column comes from
                    // the scenario's first sorted volume bin rather than the site's own input
                    // volumes.
                    if (Site.SelectedSiteScenario != null && Site.SelectedSiteScenario.VolumeType != enumSISiteScenarioVolumeTypes.None)
                    {
                        SiteVolumeBin volumeBin = Site.SelectedSiteScenario.SortedSiteScenarioVolumeBins.FirstOrDefault().VolumeBin;
                        // When the matching bin leg is set to Never, the volume is the bin
                        // movement with the same type on the same leg orientation. Otherwise the
                        // leg's single main crossing volume is shown.
                        if (volumeBin.ExistingVolumeLegs.FirstOrDefault(l => l.Orientation == leg.Orientation).PedMainCrossingVolumeOption == enumSIPedMovMainCrossingVolumeOptions.Never)
                        {
                            SiteVolumeMovPed binMovPed = volumeBin.ExistingMovPeds.FirstOrDefault(binPed => binPed.Type == (int)movPed.Type && binPed.SiteVolumeLeg.Orientation == leg.Orientation);
                            row.Cells.Add(createValueCell(binMovPed.Volume.ToString("F0"), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                        }
                        else
                        {
                            row.Cells.Add(createValueCell(volumeBin.SortedExistingVolumeLegs.FirstOrDefault(l => l.Orientation == leg.Orientation).PedMainCrossingVolume.ToString("F0"), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                        }
                    }
                    else
                    {
                        // The same choice without a scenario: the movement's own volume for Never
                        // legs, otherwise the leg's main crossing volume.
                        if (leg.PedMainCrossingVolumeOption == enumSIPedMovMainCrossingVolumeOptions.Never)
                        {
                            row.Cells.Add(createValueCell(movPed.Movement_ped.Volume.ToString("F0"), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                        }
                        else
                        {
                            row.Cells.Add(createValueCell(leg.PedMainCrossingVolume.ToString("F0"), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                        }
                    }

                    row.Cells.Add(createValueCell(movPed.Demand_flow_total.ToString("F0"), enumSITableCellSuperscript.Superscript));
                    row.Cells.Add(createValueCell(movPed.Delay_control_average.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    // An empty cell fills the column between delay and level of service, so the
                    // later cells stay in their columns.
                    row.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

                    #region Add footnote for LOS downgrade, if necessary

                    // The key stays empty for rows that are not flagged. Flagged rows all share
                    // key "12", and addFootnote ignores repeats, so the footnote appears once
                    // however many rows are flagged.
                    string footnoteKey = "";
                    if (movPed.Is_LOS_highlighted)
                    {
                        footnoteKey = "12";
                        addFootnote(footnoteDict, footnoteKey);
                    }

                    #endregion

                    // The footnote is added whenever the output is flagged, but the cell is
                    // highlighted only when the user option for special results is also on.
                    bool isLOSHighlighted = movPed.Is_LOS_highlighted && UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted;

                    row.Cells.Add(createValueCell(LOStoStr_Lane(movPed.Level_of_service), footnoteKey, isLOSHighlighted, TextAlignment.Left));
                    row.Cells.Add(createValueCell(movPed.Queue_maxback_mean.ToString("F1"), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                    row.Cells.Add(createValueCell(movPed.Queue_dist_maxback_mean.ToString("F1"), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                    row.Cells.Add(createValueCell(movPed.Proportion_queued.ToString("F2"), enumSITableCellSuperscript.Superscript));
                    row.Cells.Add(createValueCell(movPed.Stop_rate.ToString("F2"), enumSITableCellSuperscript.Superscript));
                    row.Cells.Add(createValueCell(movPed.Travel_time_average.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    row.Cells.Add(createValueCell(movPed.Travel_distance_average.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    // Travel speed is divided by 3.6 before being formatted to two decimals; for
                    // example 18 is shown as 5.00.
                    row.Cells.Add(createValueCell(((Double)(movPed.Travel_speed / 3.6)).ToString("F2"), enumSITableCellSuperscript.Superscript));

                    tablerowgroupPeds.Rows.Add(row);
                }

                #endregion
            }

            #endregion

            #region Add diagonal crossing

            // The diagonal crossing belongs to no leg, so it gets its own titled block after all
            // leg rows, and only when the output set has one.
            Output_movement_ped outputMovPedDiagonal = Outputset.OutputMovementPed_DiagonalCrossing;
            if (outputMovPedDiagonal != null)
            {
                TableRow titleRow = new TableRow();
                titleRow.Background = (Brush)TryFindResource("outputReportBrushTableRowAlternBackground");
                TableCell titleCell = new TableCell(new Paragraph(new Run((string)TryFindResource("reportTimingAnalysisPedMovementsDiagonal"))));
                titleCell.ColumnSpan = tablePedestrianMovements.Columns.Count;
                titleRow.Cells.Add(titleCell);
                tablerowgroupPeds.Rows.Add(titleRow);

                TableRow diagonalRow = new TableRow();
                diagonalRow.Cells.Add(createValueCell(outputMovPedDiagonal.Movement_ped.Display_id, TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                // Uses the same type and stage mapping as the leg rows.
                if ((int)outputMovPedDiagonal.Type == 1)
                {
                    diagonalRow.Cells.Add(createValueCell((string)TryFindResource("reportPedestrianAnalysisCrossingTypeFull"), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                }
                else if ((int)outputMovPedDiagonal.Type == 2)
                {
                    diagonalRow.Cells.Add(createValueCell((string)TryFindResource("reportPedestrianAnalysisCrossingTypeSlip"), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                }
                else if ((int)outputMovPedDiagonal.Type == 3)
                {
                    if (outputMovPedDiagonal.Stage_no == 0)
                    {
                        diagonalRow.Cells.Add(createValueCell((string)TryFindResource("reportPedestrianAnalysisCrossingTypeStage1"), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                    }
                    else if (outputMovPedDiagonal.Stage_no == 1)
                    {
                        diagonalRow.Cells.Add(createValueCell((string)TryFindResource("reportPedestrianAnalysisCrossingTypeStage2"), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                    }
                }
                else if ((int)outputMovPedDiagonal.Type == 4)
                {
                    diagonalRow.Cells.Add(createValueCell((string)TryFindResource("reportPedestrianAnalysisCrossingTypeDiagonal"), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                }

                if (Site.SelectedSiteScenario != null && Site.SelectedSiteScenario.VolumeType != enumSISiteScenarioVolumeTypes.None)
                {
                    // With no leg to match, the bin movement is looked up by type alone, taking
                    // the first bin movement of that type.
                    SiteVolumeMovPed binMovPed = Site.SelectedSiteScenario.SortedSiteScenarioVolumeBins.FirstOrDefault().VolumeBin.ExistingMovPeds.FirstOrDefault(binPed => binPed.Type == (int)outputMovPedDiagonal.Type);
                    diagonalRow.Cells.Add(createValueCell(binMovPed.Volume.ToString("F0"), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                }
                else
                {
                    diagonalRow.Cells.Add(createValueCell(outputMovPedDiagonal.Movement_ped.Volume.ToString("F0"), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                }

                diagonalRow.Cells.Add(createValueCell(outputMovPedDiagonal.Demand_flow_total.ToString("F0"), enumSITableCellSuperscript.Superscript));
                diagonalRow.Cells.Add(createValueCell(outputMovPedDiagonal.Delay_control_average.ToString("F1"), enumSITableCellSuperscript.Superscript));
                diagonalRow.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

                // Footnote handling matches the leg rows. If both a leg row and the diagonal are
                // flagged, only one "12" entry results.
                string diagonalFootnoteKey = "";
                if (outputMovPedDiagonal.Is_LOS_highlighted)
                {
                    diagonalFootnoteKey = "12";
                    addFootnote(footnoteDict, diagonalFootnoteKey);
                }

                bool isDiagonalLOSHighlighted = outputMovPedDiagonal.Is_LOS_highlighted && UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted;

                diagonalRow.Cells.Add(createValueCell(LOStoStr_Lane(outputMovPedDiagonal.Level_of_service), diagonalFootnoteKey, isDiagonalLOSHighlighted, TextAlignment.Left));
                diagonalRow.Cells.Add(createValueCell(outputMovPedDiagonal.Queue_maxback_mean.ToString("F1"), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                diagonalRow.Cells.Add(createValueCell(outputMovPedDiagonal.Queue_dist_maxback_mean.ToString("F1"), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                diagonalRow.Cells.Add(createValueCell(outputMovPedDiagonal.Proportion_queued.ToString("F2"), enumSITableCellSuperscript.Superscript));
                diagonalRow.Cells.Add(createValueCell(outputMovPedDiagonal.Stop_rate.ToString("F2"), enumSITableCellSuperscript.Superscript));
                diagonalRow.Cells.Add(createValueCell(outputMovPedDiagonal.Travel_time_average.ToString("F1"), enumSITableCellSuperscript.Superscript));
                diagonalRow.Cells.Add(createValueCell(outputMovPedDiagonal.Travel_distance_average.ToString("F1"), enumSITableCellSuperscript.Superscript));
                diagonalRow.Cells.Add(createValueCell(((Double)(outputMovPedDiagonal.Travel_speed / 3.6)).ToString("F2"), enumSITableCellSuperscript.Superscript));

                tablerowgroupPeds.Rows.Add(diagonalRow);
            }

            #endregion

            #region Add total row for all pedestrians

            TableRow sumRow = new TableRow();
            sumRow.Background = (Brush)TryFindResource("outputReportBrushTableRowAlternBackground");
            // First() throws when Output_site_pedestrians is empty, so the output set must hold a
            // site-level pedestrian result whenever the section is built.
            Output_site_pedestrian sitePed = Outputset.Output_site_pedestrians.First();
            TableCell sumCell = createSumValueCell((string)TryFindResource("reportMovementSummaryAllPedestrians"), TextAlignment.Left);
            // The label spans two columns, covering the id and crossing-type columns of the
            // movement rows.
            sumCell.ColumnSpan = 2;
            sumRow.Cells.Add(sumCell);

            if (Site.SelectedSiteScenario != null && Site.SelectedSiteScenario.VolumeType != enumSISiteScenarioVolumeTypes.None)
            {
                // The scenario total is the volumes of bin movements on legs set to Never, plus
                // the main crossing volumes of bin legs whose orientation matches a site leg with
                // pedestrian movements. For example, movements of 40 and 60 plus one leg of 120
                // give 220.
                float totalBinVolume = Site.SelectedSiteScenario.SortedSiteScenarioVolumeBins.FirstOrDefault().VolumeBin.ExistingMovPeds
                                           .Where(binPed => binPed.SiteVolumeLeg.PedMainCrossingVolumeOption == enumSIPedMovMainCrossingVolumeOptions.Never)
                                           .Sum(ped => ped.Volume);
                totalBinVolume += Site.SelectedSiteScenario.SortedSiteScenarioVolumeBins.FirstOrDefault().VolumeBin.SortedExistingVolumeLegs
                                      .Where(l => Site.Legs.Where(sl => sl.HasPedMov).Select(lg => lg.Orientation).Contains(l.Orientation))
                                      .Sum(l => l.PedMainCrossingVolume);
                sumRow.Cells.Add(createValueCell(totalBinVolume.ToString("F0"), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
            }
            else
            {
                // Without a scenario, the total adds existing movements on Never legs, skipping
                // Control_type 2, to the main crossing volumes of Always legs that have pedestrian
                // movements.
                float totalVolume = Outputset.SortedOutputMovementPeds
                                        .Where(m => m.Movement_ped.OriginLeg.PedMainCrossingVolumeOption == enumSIPedMovMainCrossingVolumeOptions.Never &&
                                                    m.Movement_ped.Exists &&
                                                    m.Movement_ped.Control_type != 2)
                                        .Sum(m => m.Movement_ped.Volume);
                totalVolume += Site.Legs.Where(l => l.PedMainCrossingVolumeOption == enumSIPedMovMainCrossingVolumeOptions.Always && l.HasPedMov)
                                        .Sum(l => l.PedMainCrossingVolume);
                sumRow.Cells.Add(createSumValueCell(totalVolume.ToString("F0"), TextAlignment.Center));
            }

            sumRow.Cells.Add(createSumValueCell(sitePed.Demand_flow_total.ToString("F0")));
            sumRow.Cells.Add(createSumValueCell(sitePed.Delay_control_average.ToString("F1")));
            // Keeps the same empty column as the movement rows, so the level-of-service cell lines
            // up.
            sumRow.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

            string siteFootnoteKey = "";
            if (sitePed.Is_LOS_highlighted)
            {
                siteFootnoteKey = "12";
                addFootnote(footnoteDict, siteFootnoteKey);
            }

            bool isSiteLOSHighlighted = sitePed.Is_LOS_highlighted && UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted;

            // The site-level LOS follows the same footnote and highlight rule as the movement
            // rows.
            sumRow.Cells.Add(createSumValueCell(LOStoStr_Lane(sitePed.Level_of_service), siteFootnoteKey, isSiteLOSHighlighted, TextAlignment.Left));
            sumRow.Cells.Add(createSumValueCell(sitePed.Queue_maxback_mean.ToString("F1"), TextAlignment.Center));
            sumRow.Cells.Add(createSumValueCell(sitePed.Queue_dist_maxback_mean.ToString("F1"), TextAlignment.Center));
            sumRow.Cells.Add(createSumValueCell(sitePed.Proportion_queued.ToString("F2")));
            sumRow.Cells.Add(createSumValueCell(sitePed.Stop_rate.ToString("F2")));
            sumRow.Cells.Add(createSumValueCell(sitePed.Travel_time_average.ToString("F1")));
            sumRow.Cells.Add(createSumValueCell(sitePed.Travel_distance_average.ToString("F1")));
            sumRow.Cells.Add(createSumValueCell(((Double)(sitePed.Travel_speed / 3.6)).ToString("F2")));

            tablerowgroupPeds.Rows.Add(sumRow);
            // Runs after the total row is added, so the padding covers every row in the group,
            // including headers and the total.
            applyRowLeftRightPadding(tablerowgroupPeds);

            #endregion

            #region Footnotes and LOS description

            // Footnote visibility comes from the user template fragment when one is set. Otherwise
            // it comes from the stored settings of standard report 103 or 131 for their listed
            // fragment IDs, and any other report ID hides footnotes.
            bool showFootnotes;
            if (UserRepTemplateReportFragment != null)
            {
                showFootnotes = UserRepTemplateReportFragment.FootnotesVisible.Value;
            }
            else if (StandardReportID == 103)
            {
                showFootnotes = UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 103)
                                                   .StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 10302).FootnotesVisible;
            }
            else if (StandardReportID == 131)
            {
                showFootnotes = UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 131)
                                                   .StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 13103).FootnotesVisible;
            }
            else
            {
                showFootnotes = false;
            }

            if (showFootnotes)
            {
                // The Contains check lets repeated rebuilds insert the LOS description table only
                // once, placed right after the block named "tablePeds".
                if (sectionPedestrian != null && !sectionPedestrian.Blocks.Contains(tablePedLOSDescription))
                {
                    sectionPedestrian.Blocks.InsertAfter(FindName("tablePeds") as Block, tablePedLOSDescription);
                }
                runLOSDescrip_PedLOS1.Text = (string)TryFindResource("reportMovementSummaryPedLOS1");
                runLOSDescrip_PedLOS2.Text = (string)TryFindResource("reportMovementSummaryPedLOS2");
                runLOSDescrip_PedLOS3.Text = (string)TryFindResource("reportMovementSummaryPedLOS3");
                // Clearing before populating keeps footnotes from earlier builds out of the table.
                tablerowgroupFootNote1.Rows.Clear();
                PopulateFootnotes(tablerowgroupFootNote1, footnoteDict);
            }
            else
            {
                if (sectionPedestrian != null && sectionPedestrian.Blocks.Contains(tablePedLOSDescription))
                {
                    sectionPedestrian.Blocks.Remove(tablePedLOSDescription);
                }
                // Footnotes are cleared even when hidden, so entries from an earlier build with
                // footnotes shown do not remain.
                tablerowgroupFootNote1.Rows.Clear();
            }

            #endregion
        }

        /// <summary>
        /// Adds a footnote text for a key, ignoring keys already present, so callers can call it
        /// once per flagged row. Keys "11" and "12" read from the lane-summary resource family, for
        /// example "reportLaneSummaryFootnote_12". Any other key reads from the movement-summary
        /// family, for example "reportMovementSummaryFootnote_5" for "5".
        /// </summary>
        private void addFootnote(SortedDictionary<String, String> fnDict, string key)
        {
            if (fnDict.ContainsKey(key))
                return;

            switch (key)
            {
                case "11":
                case "12":
                    fnDict.Add(key, (string)TryFindResource(string.Format("reportLaneSummaryFootnote_{0}", key)));
                    break;

                default:
                    fnDict.Add(key, (string)TryFindResource(string.Format("reportMovementSummaryFootnote_{0}", key)));
                    break;
            }
        }
    }
}
