/*
 * Builds the pedestrian results table of a WPF flow document report, with one block of rows for
 * each signalised site in the network that has running pedestrian movements. For each such site it
 * writes a site title row, a header row per leg followed by one row per crossing on that leg, an
 * optional diagonal crossing row, and a site total row. CreateDocumentContent rebuilds all rows
 * from scratch on every call. It is called when the template fragment changes while a network is
 * set, and when the highlight or leg-order user settings change, which are subscribed to while a
 * network is assigned. Highlighted level-of-service values add footnote keys to one sorted
 * dictionary shared by all sites, and it fills the footnote table when footnotes are enabled.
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


namespace AlroVex.SI.UI.ReportFragments.NetworkSiteCCGReportFragments
{
    /// <summary>
    /// Interaction logic for NetworkSiteCCGMovementSummaryPedFlowDoc.xaml
    /// </summary>
    public partial class NetworkSiteCCGMovementSummaryPedFlowDoc
    {

        #region Private fields

        private Style _styleOutputReportParagraphHeader;
        private Style _styleBlockValue;
        private Style _styleBlockUnit;

        #endregion

        //*************************************************************************
        //
        // CONSTRUCTOR
        //
        //*************************************************************************

        #region Constructor

        public NetworkSiteCCGMovementSummaryPedFlowDoc()
        {
            // Runs before the lookups below so that resources declared in this document's XAML are
            // loaded and can be found by TryFindResource.
            InitializeComponent();

            // Each style is resolved once here; the field stays null when the key is not found or
            // the resource found is not a Style.
            _styleOutputReportParagraphHeader = TryFindResource(@"outputReportStyleParagraphHeader") as Style;

            _styleBlockValue = TryFindResource(@"styleBlockValue") as Style;
            _styleBlockUnit = TryFindResource(@"styleBlockUnit") as Style;
        }

        #endregion

        //*************************************************************************
        //
        // DEPENDENCY PROPERTIES
        //
        //*************************************************************************

        #region DependencyProperty: StandardReportID

        public int StandardReportID
        {
            get
            {
                return (int)GetValue(StandardReportIDProperty);
            }
            set
            {
                SetValue(StandardReportIDProperty, value);
            }
        }

        /// <summary>
        /// Read in CreateDocumentContent only when no user template fragment is set, to decide from
        /// the standard report settings whether footnotes are shown.
        /// </summary>
        public static readonly DependencyProperty StandardReportIDProperty = DependencyProperty.Register("StandardReportID", typeof(int), typeof(NetworkSiteCCGMovementSummaryPedFlowDoc), new UIPropertyMetadata(null));
        #endregion

        //*************************************************************************
        //
        // PROPERTY-CHANGED HANDLERS
        //
        //*************************************************************************

        #region OnXXXPropertyChanged

        protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // Unhooking from the settings events when a previous network is replaced, and hooking
            // again below, keeps this instance at one subscription per event instead of adding a
            // second handler on each network change.
            if (args.OldValue != null)
            {
                UserSettingsManager.Options_Highlight_Special_Results_Changed -= UserSettingsManager_Show_Road_Names_Changed;
                UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Show_Road_Names_Changed;
            }

            // The base handling runs between unhook and hook, so any work it does for the new
            // network happens before the settings handlers are attached.
            base.NetworkPropertyChanged(args);

            if (args.NewValue != null)
            {
                UserSettingsManager.Options_Highlight_Special_Results_Changed += UserSettingsManager_Show_Road_Names_Changed;
                UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Show_Road_Names_Changed;
            }
        }


        /// <summary>
        /// The rebuild is skipped while Network is null, because CreateDocumentContent reads
        /// network data straight away.
        /// </summary>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            if (Network != null)
            {
                CreateDocumentContent();
            }
        }


        /// <summary>
        /// Handles both the highlight and the leg-order events: highlighting changes the emphasis
        /// of LOS cells and leg order changes the row order, so either one needs a full rebuild.
        /// </summary>
        private void UserSettingsManager_Show_Road_Names_Changed(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }


        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }
        #endregion

        //*************************************************************************

        protected override void CreateDocumentContent()
        {
            // Without output results, nothing is built and whatever the document already shows
            // stays unchanged.
            if (NetworkCCG.Network.NetworkOutput == null)
            {
                return;
            }

            // Dictionary <string, string>
            // where key string   = footnote number
            //       value string = LOS standard legend term 

            var fnDict = new SortedDictionary<string, string>();

            // US units label distances in feet and speed in feet per second; every other unit
            // setting uses metres and metres per second.
            if (NetworkCCG.Network.Units == (int)enumSIUnits.US)
            {
                runPedPercentileBackQueueDistanceUnit.Text = TryFindResource(@"unitstring_Ft") as string;
                runPedTravelDistanceUnit.Text = TryFindResource(@"unitstring_Ft") as string;
                runPedAverageSpeedUnit.Text = TryFindResource(@"unitstring_Ft_S") as string;
            }
            else
            {
                runPedPercentileBackQueueDistanceUnit.Text = TryFindResource(@"unitstring_M") as string;
                runPedTravelDistanceUnit.Text = TryFindResource(@"unitstring_M") as string;
                runPedAverageSpeedUnit.Text = TryFindResource(@"unitstring_M_S") as string;
            }

            // When no sorted site would get rows below, the whole pedestrian section is taken out
            // of the document and nothing else is built. A later rebuild with such a site puts
            // it back.
            if (!NetworkCCG.SortedNetworkSites.Any(s => s.Site.IsSignals && s.Site.HasRunningMovementPeds && !s.Site.HasZebraMovementPedsOnly))
            {
                Blocks.Remove(sectionPedestrian);
                return;
            }
            // When an earlier build removed the section, it is added back at the end of the
            // document's blocks.
            if (sectionPedestrian.Parent == null) Blocks.Add(sectionPedestrian);

            // Clearing first makes each rebuild replace the rows instead of appending a second
            // copy of them.
            tablerowgroupPeds.Rows.Clear();

            foreach (NetworkSite networkSite in NetworkCCG.SortedNetworkSites)
            {
                Site site = networkSite.Site;

                // Uses the same test as the Any check above, so at least one site passes here
                // whenever the section is shown.
                if (!site.IsSignals || !site.HasRunningMovementPeds || site.HasZebraMovementPedsOnly)
                {
                    continue;
                }

                // Table row
                var tableRow = new TableRow();

                // Cell
                var cellTitlePed = createSiteNameCell(site);
                // Spanning every column lets the site title run the full table width.
                cellTitlePed.ColumnSpan = tablePedestrianMovements.Columns.Count;
                cellTitlePed.Padding = new Thickness(0, 3, 0, 3);

                tableRow.Cells.Add(cellTitlePed);

                tablerowgroupPeds.Rows.Add(tableRow);

                // Legs are ordered by the user's report options (order, starting leg, pairing),
                // and only legs with a signalised pedestrian movement get a header and crossing
                // rows.
                foreach (Leg leg in networkSite.Site.SortedLegs_Sort_By_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports).Where(leg => leg.HasSignalisedPedMov))
                {
                    TableRow tableSiteRow = new TableRow { Background = TryFindResource(@"outputReportBrushTableRowAlternBackground") as Brush };

                    // The orientation label comes from a resource keyed by the orientation value;
                    // a missing resource gives an empty prefix before the colon, because
                    // interpolating null prints nothing.
                    TableCell cellSiteName = new TableCell(new Paragraph(new Run($@"{TryFindResource(@"enumLegOrientation_" + leg.Orientation)}: {leg.Name}")));
                    cellSiteName.Padding = new Thickness(0, 3, 0, 3);
                    cellSiteName.ColumnSpan = tablePedestrianMovements.Columns.Count;

                    tableSiteRow.Cells.Add(cellSiteName);
                    tablerowgroupPeds.Rows.Add(tableSiteRow);

                    // Only outputs whose movement belongs to this leg's possible and existing
                    // signalised pedestrian movements are listed, so each crossing appears under
                    // its own leg.
                    foreach (Output_movement_ped outmovped in networkSite.SiteOutputset.SortedOutputMovementPeds.Where(
                        m => leg.SortedPossibleAndExistingMovementPeds_ForSignalised.Contains(m.Movement_ped)))
                    {
                        TableRow trCrossing = new TableRow();

                        trCrossing.Cells.Add(createValueCell(outmovped.Movement_ped.Display_id, TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                        // The crossing type picks the label resource. For STAGED, Stage_no 0 shows
                        // stage 1 and Stage_no 1 shows stage 2. Any other Stage_no, or a type that
                        // matches no case, adds no cell for this column.
                        switch ((int)outmovped.Type)
                        {
                            case (int)enumSIPedestrianAtSignalsMovementType.FULL:
                                trCrossing.Cells.Add(createValueCell(TryFindResource(@"reportPedestrianAnalysisCrossingTypeFull") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                break;

                            case (int)enumSIPedestrianAtSignalsMovementType.SLIP:
                                trCrossing.Cells.Add(createValueCell(TryFindResource(@"reportPedestrianAnalysisCrossingTypeSlip") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                break;

                            case (int)enumSIPedestrianAtSignalsMovementType.STAGED:
                                if (outmovped.Stage_no == 0)
                                {
                                    trCrossing.Cells.Add(createValueCell(TryFindResource(@"reportPedestrianAnalysisCrossingTypeStage1") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                }
                                else if (outmovped.Stage_no == 1)
                                {
                                    trCrossing.Cells.Add(createValueCell(TryFindResource(@"reportPedestrianAnalysisCrossingTypeStage2") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                }
                                break;

                            case (int)enumSIPedestrianAtSignalsMovementType.DIAGONAL:
                                trCrossing.Cells.Add(createValueCell(TryFindResource(@"reportPedestrianAnalysisCrossingTypeDiagonal") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                break;
                        }

                        // F0 prints the flow with no decimals and F1 with one, using the current
                        // culture's separator; for example 12.36 becomes "12.4" under F1.
                        trCrossing.Cells.Add(createValueCell(outmovped.Demand_flow_total.ToString("F0"), enumSITableCellSuperscript.Superscript));
                        trCrossing.Cells.Add(createValueCell(outmovped.Delay_control_average.ToString("F1"), enumSITableCellSuperscript.Superscript));

                        String footnote = "";
                        // A highlighted LOS records footnote key "12" once in the shared
                        // dictionary and passes the same key to the LOS cell.
                        if (outmovped.Is_LOS_highlighted)
                        {
                            footnote = "12";
                            addFootnote(fnDict, footnote);
                        }

                        // This blank cell sits between delay and LOS in every row type (crossing,
                        // diagonal and total), so the LOS values line up in one column.
                        trCrossing.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

                        // The LOS cell gets visual emphasis only when the result is flagged and
                        // the user has special-result highlighting turned on; the footnote key is
                        // passed either way.
                        trCrossing.Cells.Add(createValueCell(LOStoStr_Lane(outmovped.Level_of_service), footnote,
                                                outmovped.Is_LOS_highlighted &&
                                                UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted,
                                                TextAlignment.Left));

                        // Both queue figures are centred; the other numeric cells use the
                        // alignment chosen by createValueCell.
                        trCrossing.Cells.Add(createValueCell(outmovped.Queue_maxback_mean.ToString("F1"), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                        trCrossing.Cells.Add(createValueCell(outmovped.Queue_dist_maxback_mean.ToString("F1"), TextAlignment.Center, enumSITableCellSuperscript.Superscript));

                        trCrossing.Cells.Add(createValueCell(outmovped.Proportion_queued.ToString("F2"), enumSITableCellSuperscript.Superscript));
                        trCrossing.Cells.Add(createValueCell(outmovped.Stop_rate.ToString("F2"), enumSITableCellSuperscript.Superscript));
                        trCrossing.Cells.Add(createValueCell(outmovped.Travel_time_average.ToString("F1"), enumSITableCellSuperscript.Superscript));
                        trCrossing.Cells.Add(createValueCell(outmovped.Travel_distance_average.ToString("F1"), enumSITableCellSuperscript.Superscript));
                        // 3.6 is the ratio between km/h and m/s; for example 4.5 divided by 3.6
                        // gives 1.25, printed as "1.25".
                        trCrossing.Cells.Add(createValueCell((outmovped.Travel_speed / 3.6).ToString("F2"), enumSITableCellSuperscript.Superscript));

                        tablerowgroupPeds.Rows.Add(trCrossing);
                    }// outmovped
                } // leg

                // Get any existing diagonal crossings
                Output_movement_ped outmoveddiag = networkSite.SiteOutputset.OutputMovementPed_DiagonalCrossing;

                // A site without a diagonal crossing gets no diagonal header or row.
                if (outmoveddiag != null)
                {
                    TableRow tableRowZebraPeds = new TableRow { Background = TryFindResource(@"outputReportBrushTableRowAlternBackground") as Brush };

                    TableCell cellDiag = new TableCell(new Paragraph(new Run(TryFindResource(@"reportTimingAnalysisPedMovementsDiagonal") as string)));

                    cellDiag.ColumnSpan = tablePedestrianMovements.Columns.Count;
                    tableRowZebraPeds.Cells.Add(cellDiag);

                    tablerowgroupPeds.Rows.Add(tableRowZebraPeds);

                    // Diagonal crossing
                    TableRow tableRowCrossingZ = new TableRow();

                    tableRowCrossingZ.Cells.Add(createValueCell(outmoveddiag.Movement_ped.Display_id, TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                    // Uses the same type-to-label mapping as the per-leg crossing rows, including
                    // no cell for a stage number other than 0 or 1.
                    switch ((int)outmoveddiag.Type)
                    {
                        case (int)enumSIPedestrianAtSignalsMovementType.FULL:
                            tableRowCrossingZ.Cells.Add(createValueCell(TryFindResource(@"reportPedestrianAnalysisCrossingTypeFull") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            break;

                        case (int)enumSIPedestrianAtSignalsMovementType.SLIP:
                            tableRowCrossingZ.Cells.Add(createValueCell(TryFindResource(@"reportPedestrianAnalysisCrossingTypeSlip") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            break;

                        case (int)enumSIPedestrianAtSignalsMovementType.STAGED:
                            if (outmoveddiag.Stage_no == 0)
                            {
                                tableRowCrossingZ.Cells.Add(createValueCell(TryFindResource(@"reportPedestrianAnalysisCrossingTypeStage1") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            }
                            else if (outmoveddiag.Stage_no == 1)
                            {
                                tableRowCrossingZ.Cells.Add(createValueCell(TryFindResource(@"reportPedestrianAnalysisCrossingTypeStage2") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            }
                            break;

                        case (int)enumSIPedestrianAtSignalsMovementType.DIAGONAL:
                            tableRowCrossingZ.Cells.Add(createValueCell(TryFindResource(@"reportPedestrianAnalysisCrossingTypeDiagonal") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            break;
                    }

                    tableRowCrossingZ.Cells.Add(createValueCell(outmoveddiag.Demand_flow_total.ToString("F0"), enumSITableCellSuperscript.Superscript));
                    tableRowCrossingZ.Cells.Add(createValueCell(outmoveddiag.Delay_control_average.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    tableRowCrossingZ.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

                    // The footnote variable here is local to the diagonal block. The key goes into
                    // the same shared dictionary, so a key already added by a crossing row is not
                    // added twice.
                    String footnote = "";
                    if (outmoveddiag.Is_LOS_highlighted)
                    {
                        footnote = "12";
                        addFootnote(fnDict, footnote);
                    }

                    tableRowCrossingZ.Cells.Add(createValueCell(LOStoStr_Lane(outmoveddiag.Level_of_service), footnote,
                                            outmoveddiag.Is_LOS_highlighted && UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted,
                                            TextAlignment.Left));

                    tableRowCrossingZ.Cells.Add(createValueCell(outmoveddiag.Queue_maxback_mean.ToString("F1"), TextAlignment.Center, enumSITableCellSuperscript.Superscript));

                    tableRowCrossingZ.Cells.Add(createValueCell(outmoveddiag.Queue_dist_maxback_mean.ToString("F1"), TextAlignment.Center, enumSITableCellSuperscript.Superscript));

                    tableRowCrossingZ.Cells.Add(createValueCell(outmoveddiag.Proportion_queued.ToString("F2"), enumSITableCellSuperscript.Superscript));
                    tableRowCrossingZ.Cells.Add(createValueCell(outmoveddiag.Stop_rate.ToString("F2"), enumSITableCellSuperscript.Superscript));
                    tableRowCrossingZ.Cells.Add(createValueCell(outmoveddiag.Travel_time_average.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    tableRowCrossingZ.Cells.Add(createValueCell(outmoveddiag.Travel_distance_average.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    tableRowCrossingZ.Cells.Add(createValueCell((outmoveddiag.Travel_speed / 3.6).ToString("F2"), enumSITableCellSuperscript.Superscript));

                    tablerowgroupPeds.Rows.Add(tableRowCrossingZ);
                }

                // Peds in total

                tableRow = new TableRow { Background = TryFindResource(@"outputReportBrushTableRowAlternBackground") as Brush };

                // First() needs at least one site pedestrian output; an empty collection throws
                // InvalidOperationException.
                Output_site_pedestrian outsitepmovped = networkSite.SiteOutputset.Output_site_pedestrians.First();

                // Cell
                var cellTLOS = createSumValueCell(TryFindResource(@"reportMovementSummaryAllPedestrians") as string, TextAlignment.Left);
                // The label spans two columns, matching the id and type cells at the start of
                // crossing rows, so the totals below line up with the crossing columns.
                cellTLOS.ColumnSpan = 2;
                tableRow.Cells.Add(cellTLOS);

                // Cell
                tableRow.Cells.Add(createSumValueCell(outsitepmovped.Demand_flow_total.ToString("F0")));

                // Cell
                tableRow.Cells.Add(createSumValueCell(outsitepmovped.Delay_control_average.ToString("F1")));

                // Cell
                string footnote1 = "";
                if (outsitepmovped.Is_LOS_highlighted)
                {
                    footnote1 = "12";
                    addFootnote(fnDict, footnote1);
                }

                // Keeps the same blank column before LOS as the crossing rows, using a plain value
                // cell rather than a sum cell.
                tableRow.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

                tableRow.Cells.Add(createSumValueCell(LOStoStr_Lane(outsitepmovped.Level_of_service), footnote1,
                                        outsitepmovped.Is_LOS_highlighted && UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted,
                                        TextAlignment.Left));

                tableRow.Cells.Add(createSumValueCell(outsitepmovped.Queue_maxback_mean.ToString("F1"), TextAlignment.Center));
                tableRow.Cells.Add(createSumValueCell(outsitepmovped.Queue_dist_maxback_mean.ToString("F1"), TextAlignment.Center));
                tableRow.Cells.Add(createSumValueCell(outsitepmovped.Proportion_queued.ToString("F2")));
                tableRow.Cells.Add(createSumValueCell(outsitepmovped.Stop_rate.ToString("F2")));
                tableRow.Cells.Add(createSumValueCell(outsitepmovped.Travel_time_average.ToString("F1")));
                tableRow.Cells.Add(createSumValueCell(outsitepmovped.Travel_distance_average.ToString("F1")));
                tableRow.Cells.Add(createSumValueCell((outsitepmovped.Travel_speed / 3.6).ToString("F2")));

                tablerowgroupPeds.Rows.Add(tableRow);

                // Called once per site on the whole row group, so rows from earlier sites are
                // passed again on each later site.
                applyRowLeftRightPadding(tablerowgroupPeds);

                // Footnotes
                bool footnotesVisible;
                // Footnote visibility is set in the same way for each site. The dictionary keeps
                // adding keys across sites, so the table filled after the last site lists keys
                // from every site.
                if (UserRepTemplateReportFragment != null)
                {
                    // A user template fragment decides on its own, and the standard report
                    // settings are not read.
                    footnotesVisible = UserRepTemplateReportFragment.FootnotesVisible.Value;
                }
                else
                {
                    // Only report IDs 103 and 131 can turn footnotes on, each through its own
                    // fragment setting; because && short-circuits, only the settings lookup for
                    // the matching ID runs, and any other ID leaves footnotes hidden.
                    footnotesVisible =
                        (StandardReportID == 103 &&
                         UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 103)
                             .StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 10302).FootnotesVisible) ||
                        (StandardReportID == 131 &&
                         UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 131)
                             .StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 13103).FootnotesVisible);
                }

                if (footnotesVisible)
                {
                    if (sectionPedestrian != null)
                    {
                        // The containment check stops repeated rebuilds from inserting the LOS
                        // description table a second time after the block named tablePeds.
                        if (!sectionPedestrian.Blocks.Contains(tablePedLOSDescription))
                        {
                            sectionPedestrian.Blocks.InsertAfter(FindName(@"tablePeds") as Block, tablePedLOSDescription);
                        }
                    }

                    runLOSDescrip_PedLOS1.Text = TryFindResource(@"reportMovementSummaryPedLOS1") as string;
                    runLOSDescrip_PedLOS2.Text = TryFindResource(@"reportMovementSummaryPedLOS2") as string;
                    runLOSDescrip_PedLOS3.Text = TryFindResource(@"reportMovementSummaryPedLOS3") as string;
                    // The footnote rows are cleared before filling so that each pass rebuilds them
                    // from the current dictionary.
                    tablerowgroupFootNote1.Rows.Clear();
                    PopulateFootnotes(tablerowgroupFootNote1, fnDict);
                }
                else
                {
                    if (sectionPedestrian != null)
                    {
                        // The LOS description table is removed only if present, so hiding
                        // footnotes on one build and showing them on a later one moves it out and
                        // back in.
                        if (sectionPedestrian.Blocks.Contains(tablePedLOSDescription))
                        {
                            sectionPedestrian.Blocks.Remove(tablePedLOSDescription);
                        }
                    }

                    tablerowgroupFootNote1.Rows.Clear();
                }
            }
        }

        /// <summary>
        /// Adds the text for a footnote key to the dictionary that feeds the footnote table.
        /// </summary>
        private void addFootnote(SortedDictionary<string, string> fnDict, string key)
        {
            // A key already present is skipped; SortedDictionary.Add would throw ArgumentException
            // on a duplicate key.
            if (fnDict.ContainsKey(key))
            {
                return;
            }

            // Keys "11" and "12" take their text from the lane summary resources and all other
            // keys from the movement summary resources; for example "12" looks up
            // "reportLaneSummaryFootnote_12". A missing resource stores null as the text.
            if((key.Equals("11") ||
                key.Equals("12")) )
            {
                fnDict.Add(key, TryFindResource(string.Format("reportLaneSummaryFootnote_{0}", key)) as string );

            }
            else
            {
                fnDict.Add(key, TryFindResource(string.Format("reportMovementSummaryFootnote_{0}", key)) as string);
            }
        }
    }
}
