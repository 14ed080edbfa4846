/*
 * Builds the pedestrian movement table of a network report, with one block of rows for each
 * signalised site that has running pedestrian movements. CreateDocumentContent clears the rows and
 * rebuilds them from the scheme's network output. For each site it adds a site-name row, then a
 * header row and movement rows for each leg, then any diagonal crossing row, and finally a totals
 * row. While the rows are built, LOS highlights collect footnote keys in a sorted dictionary that
 * fills the footnote table when footnotes are visible. Scheme changes attach the handlers for
 * highlight and leg-order settings, and those handlers, like template fragment changes, run the
 * full rebuild again.
 */
using AlroVex.SI.Data;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteCCGReportFragments {

    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Documents;
    using System.Windows.Media;
    using UI.Classes;
    using UI.Controls;
    using Resources;
    using UI.UserSettings;

    public partial class AssignNetworkSiteCCGMovementSummaryPedFlowDoc : BaseNetworkCCGOutputFlowDocument {

        /// <summary>
        /// Backs StandardReportID. When no user template fragment is set, this ID picks the
        /// standard report settings (103 or 131) that decide whether footnotes show.
        /// </summary>
        public static readonly DependencyProperty StandardReportIDProperty =
            DependencyProperty.Register("StandardReportID", typeof(int), typeof(AssignNetworkSiteCCGMovementSummaryPedFlowDoc), new UIPropertyMetadata(null));

        /// <summary>
        /// These styles are resolved once in the constructor. TryFindResource returns null when a
        /// key isn't found, and so does the `as Style` cast, so any of them may be null.
        /// </summary>
        private Style _styleOutputReportParagraphHeader;
        private Style _styleBlockValue;
        private Style _styleBlockUnit;

        public int StandardReportID {
            get { return (int)GetValue(StandardReportIDProperty); }
            set { SetValue(StandardReportIDProperty, value); }
        }

        public AssignNetworkSiteCCGMovementSummaryPedFlowDoc() {
            InitializeComponent();
            _styleOutputReportParagraphHeader = TryFindResource("outputReportStyleParagraphHeader") as Style;
            _styleBlockValue = TryFindResource("styleBlockValue") as Style;
            _styleBlockUnit = TryFindResource("styleBlockUnit") as Style;
        }

        /// <summary>
        /// Handlers are removed before the base call and added after it, and only when a scheme is
        /// present. Each scheme change therefore leaves at most one subscription per event, so a
        /// settings change triggers one rebuild and not one for every earlier scheme.
        /// </summary>
        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args) {

            if (args.OldValue != null) {
                UserSettingsManager.Options_Highlight_Special_Results_Changed -= UserSettingsManager_Show_Road_Names_Changed;
                UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Show_Road_Names_Changed;
            }

            base.AssignSchemePropertyChanged(args);

            if (args.NewValue != null) {
                // Both the highlight and leg-order settings events go to the same handler, because
                // each one changes what the rebuild shows: highlighting of LOS cells and the order
                // of leg rows.
                UserSettingsManager.Options_Highlight_Special_Results_Changed += UserSettingsManager_Show_Road_Names_Changed;
                UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Show_Road_Names_Changed;
            }
        }

        /// <summary>
        /// The template fragment decides footnote visibility in CreateDocumentContent, so any
        /// change to it rebuilds the whole table after the base handling.
        /// </summary>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args) {

            base.UserReportTemplateReportFragmentPropertyChanged(args);

            CreateDocumentContent();
        }

        /// <summary>
        /// Despite its name, this handler serves the highlight and leg-order events subscribed in
        /// AssignSchemePropertyChanged; it simply rebuilds.
        /// </summary>
        private void UserSettingsManager_Show_Road_Names_Changed(object sender, System.EventArgs e) {
            CreateDocumentContent();
        }

        /// <summary>
        /// Rebuilds the table in the same way as the other handlers.
        /// </summary>
        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, System.EventArgs e) {
            CreateDocumentContent();
        }

        /// <summary>
        /// Rebuilds the pedestrian section from scratch. Calling it repeatedly is expected, since
        /// rows are cleared first and the section and footnote table are removed or re-added to
        /// match the current data.
        /// </summary>
        protected override void CreateDocumentContent() {

            // Without a scheme or network output there is nothing to draw. The existing rows stay
            // as they are.
            if (AssignScheme is null || AssignScheme.NetworkOutput is null)
                return;

            // The NA text is looked up here but only stored in this local variable.
            string _reportValueNaText = TryFindResource("reportValueNAText") as string;

            // Collects footnote keys across all sites in sorted key order. Duplicates are skipped
            // by addFootnote, so a key used by many rows appears once.
            SortedDictionary<string, string> colFootnotes = new SortedDictionary<string, string>();

            // A Units value of 1 selects the Ft unit strings; any other value selects the M
            // strings. The unit runs are set before the section check, so they are current even if
            // the section is later re-added.
            if (NetworkCCG.Network.Units == 1) {
                runPedPercentileBackQueueDistanceUnit.Text = TryFindResource("unitstring_Ft") as string;
                runPedTravelDistanceUnit.Text = TryFindResource("unitstring_Ft") as string;
                runPedAverageSpeedUnit.Text = TryFindResource("unitstring_Ft_S") as string;
            }
            else {
                runPedPercentileBackQueueDistanceUnit.Text = TryFindResource("unitstring_M") as string;
                runPedTravelDistanceUnit.Text = TryFindResource("unitstring_M") as string;
                runPedAverageSpeedUnit.Text = TryFindResource("unitstring_M_S") as string;
            }

            // If this report is not appropriate for the current scheme type/object, remove it from the document finish.
            if (!NetworkCCG.SortedNetworkSites.Any(s => s.Site.IsSignals && s.Site.HasRunningMovementPeds && !s.Site.HasZebraMovementPedsOnly)) {
                // The section is detached rather than hidden. A later rebuild whose scheme
                // qualifies adds it back through the Parent check below.
                this.Blocks.Remove(sectionPedestrian);
                return;
            }
            // A section that is still attached has a non-null Parent, so it is only added when a
            // previous pass removed it. This avoids adding it twice.
            if (sectionPedestrian.Parent == null) this.Blocks.Add(sectionPedestrian);

            // Without this clear, each rebuild would append a second copy of every site's rows.
            tablerowgroupPeds.Rows.Clear();   // Remove movements and site names; re-add later

            foreach (NetworkSite networkSite in NetworkCCG.SortedNetworkSites) {

                // Uses the same three conditions as the Any check above, so only qualifying sites
                // get rows.
                if (!networkSite.Site.IsSignals || !networkSite.Site.HasRunningMovementPeds || networkSite.Site.HasZebraMovementPedsOnly)
                    continue;

                // This output set holds every value for the site's rows below, including movement,
                // diagonal and site totals.
                Outputset os = AssignScheme.GetNetworkSiteOutputset(networkSite);

                TableRow rowSiteName = new TableRow();
                // The site-name cell spans all table columns, so it reads as a heading for the
                // rows that follow.
                TableCell cellSiteName = createSiteNameCell(networkSite.Site);
                cellSiteName.ColumnSpan = tablePedestrianMovements.Columns.Count;
                cellSiteName.Padding = new Thickness(0, 3, 0, 3);
                rowSiteName.Cells.Add(cellSiteName);
                tablerowgroupPeds.Rows.Add(rowSiteName);

                // This variable is declared once and reassigned for each movement row.
                TableRow leadingPedRow;
                // Legs follow the user's report ordering options: order, starting leg and pairing.
                // Legs without a signalised pedestrian movement get no header row.
                foreach (Leg leg in networkSite.Site.SortedLegs_Sort_By_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports).Where(l => l.HasSignalisedPedMov)) {
                    TableRow legRow = new TableRow();
                    legRow.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
                    // The leg label joins the orientation resource text and the leg name, for
                    // example "North: Main St" if the resource for that orientation reads "North".
                    TableCell tablecellLeg = new TableCell(new Paragraph(new Run(string.Format("{0}: {1}", TryFindResource("enumLegOrientation_" + leg.Orientation), leg.Name))));
                    tablecellLeg.Padding = new Thickness(0, 3, 0, 3);
                    tablecellLeg.ColumnSpan = tablePedestrianMovements.Columns.Count;
                    legRow.Cells.Add(tablecellLeg);
                    tablerowgroupPeds.Rows.Add(legRow);

                    // Movements keep the output set's sort order and are limited to those in this
                    // leg's list of possible and existing signalised movements. A movement in no
                    // leg's list therefore gets no row here.
                    foreach (Output_movement_ped outputMovPed in os.SortedOutputMovementPeds.Where(m => leg.SortedPossibleAndExistingMovementPeds_ForSignalised.Contains(m.Movement_ped))) {

                        // Cell order must match the table's columns: id, crossing type, demand,
                        // delay, a blank cell, LOS, queue, queue distance, proportion queued, stop
                        // rate, travel time, travel distance and speed.
                        leadingPedRow = new TableRow();
                        leadingPedRow.Cells.Add(createValueCell(outputMovPed.Movement_ped.Display_id, TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                        // The crossing type is compared as an int against the enum values. Staged
                        // crossings show a Stage1 or Stage2 label depending on whether Stage_no is
                        // 0 or 1.
                        switch ((int)outputMovPed.Type) {
                            case (int)enumPedestrianCrossingType.Full:
                                leadingPedRow.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeFull") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                break;
                            case (int)enumPedestrianCrossingType.Slip:
                                leadingPedRow.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeSlip") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                break;
                            case (int)enumPedestrianCrossingType.Staged:
                                if (outputMovPed.Stage_no == 0)
                                    leadingPedRow.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeStage1") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                else if (outputMovPed.Stage_no == 1)
                                    leadingPedRow.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeStage2") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                break;
                            case (int)enumPedestrianCrossingType.Diagonal:
                                leadingPedRow.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeDiagonal") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                break;
                        }

                        // F0 rounds the demand to a whole number, so 12.5 shows as "12" or "13"
                        // according to .NET rounding. The delay uses one decimal place.
                        leadingPedRow.Cells.Add(createValueCell((outputMovPed.Demand_flow_total).ToString("F0"), enumSITableCellSuperscript.Superscript));
                        leadingPedRow.Cells.Add(createValueCell((outputMovPed.Delay_control_average).ToString("F1"), enumSITableCellSuperscript.Superscript));

                        // The footnote key is recorded whenever the result is flagged. The visual
                        // highlight below also needs the user's special-results option, so a
                        // flagged cell can carry the footnote mark without a highlight.
                        string footnoteLOS = "";
                        if (outputMovPed.Is_LOS_highlighted) {
                            footnoteLOS = "12";
                            addFootnote(colFootnotes, footnoteLOS);
                        }
                        bool isLOSHighlighted = outputMovPed.Is_LOS_highlighted && UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted;

                        // This blank cell fills the column between delay and LOS, keeping later
                        // cells aligned with their headers.
                        leadingPedRow.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                        leadingPedRow.Cells.Add(createValueCell(LOStoStr_Lane(outputMovPed.Level_of_service), footnoteLOS, isLOSHighlighted, TextAlignment.Left));
                        leadingPedRow.Cells.Add(createValueCell((outputMovPed.Queue_maxback_mean).ToString("F1"), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                        leadingPedRow.Cells.Add(createValueCell((outputMovPed.Queue_dist_maxback_mean).ToString("F1"), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                        leadingPedRow.Cells.Add(createValueCell((outputMovPed.Proportion_queued).ToString("F2"), enumSITableCellSuperscript.Superscript));
                        leadingPedRow.Cells.Add(createValueCell((outputMovPed.Stop_rate).ToString("F2"), enumSITableCellSuperscript.Superscript));
                        leadingPedRow.Cells.Add(createValueCell((outputMovPed.Travel_time_average).ToString("F1"), enumSITableCellSuperscript.Superscript));
                        leadingPedRow.Cells.Add(createValueCell((outputMovPed.Travel_distance_average).ToString("F1"), enumSITableCellSuperscript.Superscript));
                        // Speed is the stored Travel_speed divided by 3.6; for example 5.4 becomes
                        // 1.50 with F2.
                        leadingPedRow.Cells.Add(createValueCell((outputMovPed.Travel_speed / 3.6).ToString("F2"), enumSITableCellSuperscript.Superscript));

                        tablerowgroupPeds.Rows.Add(leadingPedRow);
                    }
                }

                // Add the diag rows AFTER the ped movement rows
                Output_movement_ped outputMovPed_DiagonalCrossing = os.OutputMovementPed_DiagonalCrossing;

                if (outputMovPed_DiagonalCrossing is not null) {

                    TableRow row_DiagHeader = new TableRow();
                    row_DiagHeader.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
                    // The header cell spans every column, like the site and leg headers.
                    TableCell cellDiagHeader = new TableCell(new Paragraph(new Run(TryFindResource("reportTimingAnalysisPedMovementsDiagonal") as string)));
                    cellDiagHeader.ColumnSpan = tablePedestrianMovements.Columns.Count;
                    row_DiagHeader.Cells.Add(cellDiagHeader);
                    tablerowgroupPeds.Rows.Add(row_DiagHeader);

                    TableRow row_DiagCrossing = new TableRow();  // For Diagonal Crossing
                    row_DiagCrossing.Cells.Add(createValueCell(outputMovPed_DiagonalCrossing.Movement_ped.Display_id, TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                    // This uses the same crossing-type mapping as the leg movement rows, so the
                    // diagonal row's second column matches the rows above it.
                    switch ((int)outputMovPed_DiagonalCrossing.Type) {
                        case (int)enumPedestrianCrossingType.Full:
                            row_DiagCrossing.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeFull") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            break;
                        case (int)enumPedestrianCrossingType.Slip:
                            row_DiagCrossing.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeSlip") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            break;
                        case (int)enumPedestrianCrossingType.Staged:
                            if (outputMovPed_DiagonalCrossing.Stage_no == 0)
                                row_DiagCrossing.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeStage1") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            else if (outputMovPed_DiagonalCrossing.Stage_no == 1)
                                row_DiagCrossing.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeStage2") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            break;
                        case (int)enumPedestrianCrossingType.Diagonal:
                            row_DiagCrossing.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeDiagonal") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            break;
                    }

                    row_DiagCrossing.Cells.Add(createValueCell(outputMovPed_DiagonalCrossing.Demand_flow_total.ToString("F0"), enumSITableCellSuperscript.Superscript));
                    row_DiagCrossing.Cells.Add(createValueCell(outputMovPed_DiagonalCrossing.Delay_control_average.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    // Here the blank cell is added right after delay, at the same column position
                    // as in the movement rows.
                    row_DiagCrossing.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

                    // This sets the same footnote key "12" as the movement rows. Because
                    // addFootnote ignores duplicates, the footnote text appears once.
                    string footnoteLOSDiag = "";
                    if (outputMovPed_DiagonalCrossing.Is_LOS_highlighted) {
                        footnoteLOSDiag = "12";
                        addFootnote(colFootnotes, footnoteLOSDiag);
                    }
                    bool isDiagLOSHighlighted = outputMovPed_DiagonalCrossing.Is_LOS_highlighted && UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted;

                    row_DiagCrossing.Cells.Add(createValueCell(LOStoStr_Lane(outputMovPed_DiagonalCrossing.Level_of_service), footnoteLOSDiag, isDiagLOSHighlighted, TextAlignment.Left));
                    row_DiagCrossing.Cells.Add(createValueCell(outputMovPed_DiagonalCrossing.Queue_maxback_mean.ToString("F1"), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                    row_DiagCrossing.Cells.Add(createValueCell(outputMovPed_DiagonalCrossing.Queue_dist_maxback_mean.ToString("F1"), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                    row_DiagCrossing.Cells.Add(createValueCell(outputMovPed_DiagonalCrossing.Proportion_queued.ToString("F2"), enumSITableCellSuperscript.Superscript));
                    row_DiagCrossing.Cells.Add(createValueCell(outputMovPed_DiagonalCrossing.Stop_rate.ToString("F2"), enumSITableCellSuperscript.Superscript));
                    row_DiagCrossing.Cells.Add(createValueCell(outputMovPed_DiagonalCrossing.Travel_time_average.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    row_DiagCrossing.Cells.Add(createValueCell(outputMovPed_DiagonalCrossing.Travel_distance_average.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    // The speed uses the same divide-by-3.6 conversion as the movement rows.
                    row_DiagCrossing.Cells.Add(createValueCell((outputMovPed_DiagonalCrossing.Travel_speed / 3.6).ToString("F2"), enumSITableCellSuperscript.Superscript));

                    tablerowgroupPeds.Rows.Add(row_DiagCrossing);   // Add the diag row to site
                }

                // The totals row for the site always comes last in the site's block of rows.
                TableRow rowSite = new TableRow();
                rowSite.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;

                // This expects at least one site pedestrian output. First throws on an empty
                // sequence, and only the first entry is shown.
                Output_site_pedestrian outputPed = os.Output_site_pedestrians.First();

                // Last row contains totals for all movements
                TableCell cell = createSumValueCell(TryFindResource("reportMovementSummaryAllPedestrians") as string, TextAlignment.Left);
                // The label spans two columns, the id and type columns, so the totals line up
                // under demand, delay and the rest.
                cell.ColumnSpan = 2;
                rowSite.Cells.Add(cell);
                rowSite.Cells.Add(createSumValueCell(outputPed.Demand_flow_total.ToString("F0")));
                rowSite.Cells.Add(createSumValueCell(outputPed.Delay_control_average.ToString("F1")));
                string footnoteLOSSite = "";
                if (outputPed.Is_LOS_highlighted) {
                    footnoteLOSSite = "12";
                    addFootnote(colFootnotes, footnoteLOSSite);
                }
                // The blank cell keeps the LOS column aligned. It uses the plain value-cell style,
                // unlike the other sum cells in this row.
                rowSite.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                bool isSiteLOSHighlighted = outputPed.Is_LOS_highlighted && UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted;
                rowSite.Cells.Add(createSumValueCell(LOStoStr_Lane(outputPed.Level_of_service), footnoteLOSSite, isSiteLOSHighlighted, TextAlignment.Left));
                rowSite.Cells.Add(createSumValueCell(outputPed.Queue_maxback_mean.ToString("F1"), TextAlignment.Center));
                rowSite.Cells.Add(createSumValueCell(outputPed.Queue_dist_maxback_mean.ToString("F1"), TextAlignment.Center));
                rowSite.Cells.Add(createSumValueCell(outputPed.Proportion_queued.ToString("F2")));
                rowSite.Cells.Add(createSumValueCell(outputPed.Stop_rate.ToString("F2")));
                rowSite.Cells.Add(createSumValueCell(outputPed.Travel_time_average.ToString("F1")));
                rowSite.Cells.Add(createSumValueCell(outputPed.Travel_distance_average.ToString("F1")));
                rowSite.Cells.Add(createSumValueCell((outputPed.Travel_speed / 3.6).ToString("F2")));
                tablerowgroupPeds.Rows.Add(rowSite);

                // This runs for the whole row group on every site pass. Rows from earlier sites
                // get the padding again along with the new ones.
                applyRowLeftRightPadding(tablerowgroupPeds);   // Add padding to left and right cells

                // Add footnotes if necessary
                bool footnotesVisible;
                // Footnote visibility is worked out inside the site loop. The pass for the last
                // site leaves the final state, and by then colFootnotes holds keys from every
                // site.
                if (UserRepTemplateReportFragment is not null)
                    footnotesVisible = UserRepTemplateReportFragment.FootnotesVisible.Value;
                else
                    footnotesVisible = (StandardReportID == 103 && UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 103).StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 10302).FootnotesVisible)
                        || (StandardReportID == 131 && UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 131).StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 13103).FootnotesVisible);

                // The footnote table rows are cleared before being refilled, so repeated passes
                // replace the footnotes rather than stacking them.
                if (footnotesVisible) {

                    // if previously removed and needed again, reinsert after the table of peds
                    if (sectionPedestrian is not null && !sectionPedestrian.Blocks.Contains(tablePedLOSDescription))
                        sectionPedestrian.Blocks.InsertAfter(FindName("tablePeds") as Block, tablePedLOSDescription);

                    // The three LOS description texts are refreshed from resources on each visible
                    // pass.
                    runLOSDescrip_PedLOS1.Text = TryFindResource("reportMovementSummaryPedLOS1") as string;
                    runLOSDescrip_PedLOS2.Text = TryFindResource("reportMovementSummaryPedLOS2") as string;
                    runLOSDescrip_PedLOS3.Text = TryFindResource("reportMovementSummaryPedLOS3") as string;
                    tablerowgroupFootNote1.Rows.Clear();
                    PopulateFootnotes(tablerowgroupFootNote1, colFootnotes);
                }
                else {

                    // Remove footnotes
                    if (sectionPedestrian is not null && sectionPedestrian.Blocks.Contains(tablePedLOSDescription))
                        sectionPedestrian.Blocks.Remove(tablePedLOSDescription);

                    // Clearing the rows on the hidden path keeps stale footnotes from an earlier
                    // visible pass out of the document.
                    tablerowgroupFootNote1.Rows.Clear();
                }
            }
        }

        /// <summary>
        /// Adds one footnote entry per key, with text taken from resources. A key that is already
        /// present is left as it is.
        /// </summary>
        private void addFootnote(System.Collections.Generic.SortedDictionary<string, string> fnDict, string key) {

            // Every flagged row calls this with the same key, so the early return keeps just the
            // first entry.
            if (fnDict.ContainsKey(key))
                return;

            // Keys "11" and "12" read their text from the lane-summary footnote resources. Any
            // other key reads from the movement-summary resources, so "12" resolves to
            // reportLaneSummaryFootnote_12.
            switch (key) {
                case "11":
                case "12":
                    fnDict.Add(key, TryFindResource(string.Format("reportLaneSummaryFootnote_{0}", key)) as string);
                    break;
                default:
                    fnDict.Add(key, TryFindResource(string.Format("reportMovementSummaryFootnote_{0}", key)) as string);
                    break;
            }
        }
    }
}
