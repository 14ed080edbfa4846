/*
 * Builds the pedestrian movement summary table of a network site report as a WPF flow document,
 * using the site's output set. The table has a header row for each leg with signalised pedestrian
 * movements and a data row for each pedestrian output that belongs to that leg. After the legs it
 * may add a diagonal-crossing block, and it always ends with a summary row for all pedestrians.
 * CreateDocumentContent rebuilds everything from scratch: when the report template fragment
 * changes while a network is set, and when the highlight or leg order options raise events
 * subscribed in NetworkPropertyChanged. Footnote keys gathered while building rows fill the
 * footnote table, which appears only when the report's footnote setting allows it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteReportFragments
{
    /// <summary>
    /// Interaction logic for NetworkSiteMovementSummaryPedFlowDoc.xaml.
    /// </summary>
    public partial class NetworkSiteMovementSummaryPedFlowDoc : BaseNetworkSiteOutputFlowDocument
    {
        /// <summary>
        /// These styles are looked up once in the constructor; the as-cast leaves a field null if
        /// the resource is missing or is not a Style.
        /// </summary>
        private Style _styleOutputReportParagraphHeader;
        private Style _styleBlockValue;
        private Style _styleBlockUnit;

        #region Properties

        /// <summary>
        /// Chooses which standard report's saved settings decide footnote visibility. Only 103 and
        /// 131 are recognised, and only when no user template fragment is set.
        /// </summary>
        public int StandardReportID
        {
            get => (int) GetValue(StandardReportIDProperty);
            set => SetValue(StandardReportIDProperty, value);
        }

        // Dependency property
        public static readonly DependencyProperty StandardReportIDProperty =
            DependencyProperty.Register
                (nameof(StandardReportID), typeof(int), typeof(NetworkSiteMovementSummaryPedFlowDoc),
                    new UIPropertyMetadata(null));

        #endregion Properties

        #region Constructors

        public NetworkSiteMovementSummaryPedFlowDoc()
        {
            // Runs before the resource lookups so that resources declared in this document's XAML
            // can be found by TryFindResource.
            InitializeComponent();

            _styleOutputReportParagraphHeader = TryFindResource("outputReportStyleParagraphHeader") as Style;
            _styleBlockValue = TryFindResource("styleBlockValue") as Style;
            _styleBlockUnit = TryFindResource("styleBlockUnit") as Style;
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Moves the option-change subscriptions from the old network to the new one. Removing the
        /// handlers first keeps one subscription per assignment; without it, every network change
        /// would add another handler and rebuild the content once more per option event.
        /// </summary>
        protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.NetworkPropertyChanged(args);

            if (args.OldValue != null)
            {
                // Both option events are routed to the same handler, which ignores its arguments
                // and rebuilds the whole document.
                UserSettingsManager.Options_Highlight_Special_Results_Changed -= UserSettingsManager_Show_Road_Names_Changed;
                UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Show_Road_Names_Changed;
            }

            if (args.NewValue != null)
            {
                // Rebuild the content when the highlighting or leg order option has changed.
                UserSettingsManager.Options_Highlight_Special_Results_Changed +=
                    UserSettingsManager_Show_Road_Names_Changed;

                UserSettingsManager.Options_LegOrder_Changed +=
                    UserSettingsManager_Show_Road_Names_Changed;
            }
        }

        /// <summary>
        /// The base handler runs first. Content is only built once a network is assigned, because
        /// CreateDocumentContent reads the network site's data.
        /// </summary>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            if (Network == null) return;

            CreateDocumentContent();
        }

        private void UserSettingsManager_Show_Road_Names_Changed(object sender, System.EventArgs e)
        {
            CreateDocumentContent();
        }

        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, System.EventArgs e)
        {
            CreateDocumentContent();
        }

        /// <summary>
        /// Only refreshes the background of trPed and the style of paraPed for the current output
        /// option; the table content is not rebuilt.
        /// </summary>
        protected override void SiteOutputOptionPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SiteOutputOptionPropertyChanged(args);

            trPed.Background = GetSiteOutputOptionBrush();
            paraPed.Style = GetSiteOutputOptionParaStyle();

        }

        /// <summary>
        /// Used to create and set the new content in the flowdoc, called after an update.
        /// </summary> 
        protected override void CreateDocumentContent()
        {
            Site site = NetworkSite.Site;
            Outputset outputset = NetworkSite.SiteOutputset;

            // With no output set the method leaves the document as it is, including any rows from
            // an earlier build.
            if (outputset == null) return;

            string naString = TryFindResource("reportValueNAText") as string;

            // Collects footnotes for the rows built below. Each key is stored once, and the
            // dictionary keeps the keys sorted for PopulateFootnotes.
            SortedDictionary<string, string> footnotesDict = new SortedDictionary<string, string>();

            // Only the unit labels change with the site's unit system; the numeric values below
            // are formatted the same way in both branches.
            if (site.Units == (int)enumUnits.US)
            {
                runPedPercentileBackQueueDistanceUnit.Text = TryFindResource("unitstring_Ft") as string;
                runPedTravelDistanceUnit.Text = TryFindResource("unitstring_Ft") as string;
                runPedAverageSpeedUnit.Text = TryFindResource("unitstring_Ft_S") as string;
            }
            else
            {
                runPedPercentileBackQueueDistanceUnit.Text = TryFindResource("unitstring_M") as string;
                runPedTravelDistanceUnit.Text = TryFindResource("unitstring_M") as string;
                runPedAverageSpeedUnit.Text = TryFindResource("unitstring_M_S") as string;
            }

            // The whole pedestrian section is removed from the document's blocks when the site is
            // not signalised, has no running pedestrian movements, or has only zebra pedestrian
            // movements. Nothing else is built in that case.
            if (!site.IsSignals || !site.HasRunningMovementPeds || site.HasZebraMovementPedsOnly)
            {
                Blocks.Remove(sectionPedestrian);
                return;
            }

            // Clearing first makes each rebuild start from an empty row group, so repeated option
            // changes do not stack duplicate rows.
            tablerowgroupPeds.Rows.Clear();

            // Legs come in the order set by the user's report options (leg order, starting leg,
            // pairing), and only legs with a signalised pedestrian movement get a block.
            foreach (Leg leg in site.SortedLegs_Sort_By_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports).Where(leg => leg.HasSignalisedPedMov))
            {
                TableRow rowLeg = new TableRow();
                rowLeg.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;

                // The header text is the localised orientation name and the leg name, for example
                // "North: Main St" when both resources resolve. The cell spans every table column.
                TableCell cellLeg = new TableCell(new Paragraph(new Run(string.Format("{0}: {1}", TryFindResource("enumLegOrientation_" + leg.Orientation), leg.Name))))
                {
                    ColumnSpan = tablePedestrianMovements.Columns.Count,
                    Padding = new Thickness(0, 3, 0, 3)
                };

                rowLeg.Cells.Add(cellLeg);

                tablerowgroupPeds.Rows.Add(rowLeg);

                // Pedestrian outputs are taken in the output set's sorted order and kept only if
                // this leg's signalised pedestrian movement list contains their movement.
                foreach (Output_movement_ped m in outputset.SortedOutputMovementPeds.Where(m => leg.SortedPossibleAndExistingMovementPeds_ForSignalised.Contains(m.Movement_ped)))
                {
                    TableRow rowData = new TableRow();
                    rowData.Cells.Add(createValueCell(m.Movement_ped.Display_id));

                    // The crossing type code selects the label: 1 full, 2 slip, 3 staged (stage 0
                    // or 1 picks the first or second stage label), and 4 diagonal.
                    switch ((int)m.Type)
                    {
                        case 1:
                            rowData.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeFull") as string));
                            break;
                        case 2:
                            rowData.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeSlip") as string));
                            break;
                        case 3:
                            if (m.Stage_no == 0)
                            {
                                rowData.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeStage1") as string));
                            }
                            else if (m.Stage_no == 1)
                            {
                                rowData.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeStage2") as string));
                            }
                            break;
                        case 4:
                            rowData.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeDiagonal") as string));
                            break;
                    }

                    rowData.Cells.Add(createValueCell(m.Demand_flow_total.ToString("F0")));
                    rowData.Cells.Add(createValueCell(m.Delay_control_average.ToString("F1")));
                    // An empty superscript-styled cell fills the column between delay and level of
                    // service.
                    rowData.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

                    // Footnote "12" is recorded whenever the level of service is flagged, whether
                    // or not highlighting is switched on. Red highlighting of the cell needs both
                    // the flag and the user's highlight option.
                    string footnoteKey = "";
                    if (m.Is_LOS_highlighted)
                    {
                        footnoteKey = "12";
                        addFootnote(footnotesDict, footnoteKey);
                    }

                    bool isLOSRedHighlighted =
                        m.Is_LOS_highlighted &&
                        UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted;

                    rowData.Cells.Add(createValueCell(LOStoStr_Lane(m.Level_of_service), footnoteKey, isLOSRedHighlighted));
                    // Queue values are right-aligned; the other value cells use createValueCell's
                    // default alignment.
                    rowData.Cells.Add(createValueCell(m.Queue_maxback_mean.ToString("F1"), TextAlignment.Right));
                    rowData.Cells.Add(createValueCell(m.Queue_dist_maxback_mean.ToString("F1"), TextAlignment.Right));
                    rowData.Cells.Add(createValueCell(m.Proportion_queued.ToString("F2")));
                    rowData.Cells.Add(createValueCell(m.Stop_rate.ToString("F2")));
                    rowData.Cells.Add(createValueCell(m.Travel_time_average.ToString("F1")));
                    rowData.Cells.Add(createValueCell(m.Travel_distance_average.ToString("F1")));
                    // Travel speed is divided by 3.6 and shown with two decimals, so 5.4 becomes
                    // "1.50".
                    rowData.Cells.Add(createValueCell((m.Travel_speed / 3.6).ToString("F2")));

                    tablerowgroupPeds.Rows.Add(rowData);
                }
            }

            // The diagonal crossing belongs to no single leg, so it gets its own header row from a
            // resource string. Its data row follows the same column layout and footnote rules as
            // the per-leg rows.
            Output_movement_ped m1 = outputset.OutputMovementPed_DiagonalCrossing;

            if (m1 != null)
            {
                TableRow row = new TableRow();

                row.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;

                TableCell cell = new TableCell(
                    new Paragraph(
                        new Run(TryFindResource("reportTimingAnalysisPedMovementsDiagonal") as string)))
                {
                    // Unlike the leg header cell, this header gets no extra vertical padding.
                    ColumnSpan = tablePedestrianMovements.Columns.Count
                };

                row.Cells.Add(cell);

                tablerowgroupPeds.Rows.Add(row);

                TableRow rowData = new TableRow();

                rowData.Cells.Add(createValueCell(m1.Movement_ped.Display_id));

                switch ((int)m1.Type)
                {
                    case 1:
                        rowData.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeFull") as string));
                        break;
                    case 2:
                        rowData.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeSlip") as string));
                        break;
                    case 3:
                        if (m1.Stage_no == 0)
                        {
                            rowData.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeStage1") as string));
                        }
                        else if (m1.Stage_no == 1)
                        {
                            rowData.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeStage2") as string));
                        }
                        break;
                    case 4:
                        rowData.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeDiagonal") as string));
                        break;
                }

                rowData.Cells.Add(createValueCell(m1.Demand_flow_total.ToString("F0")));
                rowData.Cells.Add(createValueCell(m1.Delay_control_average.ToString("F1")));
                rowData.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

                string diagFootnoteKey = "";
                if (m1.Is_LOS_highlighted)
                {
                    diagFootnoteKey = "12";
                    addFootnote(footnotesDict, diagFootnoteKey);
                }

                bool isLOSRedHighlighted =
                    m1.Is_LOS_highlighted &&
                    UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted;

                rowData.Cells.Add(createValueCell(LOStoStr_Lane(m1.Level_of_service), diagFootnoteKey, isLOSRedHighlighted));
                rowData.Cells.Add(createValueCell(m1.Queue_maxback_mean.ToString("F1"), TextAlignment.Right));
                rowData.Cells.Add(createValueCell(m1.Queue_dist_maxback_mean.ToString("F1"), TextAlignment.Right));
                rowData.Cells.Add(createValueCell(m1.Proportion_queued.ToString("F2")));
                rowData.Cells.Add(createValueCell(m1.Stop_rate.ToString("F2")));
                rowData.Cells.Add(createValueCell(m1.Travel_time_average.ToString("F1")));
                rowData.Cells.Add(createValueCell(m1.Travel_distance_average.ToString("F1")));
                rowData.Cells.Add(createValueCell((m1.Travel_speed / 3.6).ToString("F2")));

                tablerowgroupPeds.Rows.Add(rowData);
            }

            TableRow rowSum = new TableRow();

            rowSum.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;

            // The output set must contain at least one site pedestrian result, because First()
            // throws on an empty sequence.
            Output_site_pedestrian osp = outputset.Output_site_pedestrians.First();

            TableCell cellSum = createSumValueCell(
                                    TryFindResource("reportMovementSummaryAllPedestrians") as string);
            // The label spans the ID and crossing type columns so the summary values line up under
            // the same columns as the movement rows.
            cellSum.ColumnSpan = 2;

            rowSum.Cells.Add(cellSum);
            rowSum.Cells.Add(createSumValueCell(osp.Demand_flow_total.ToString("F0")));
            rowSum.Cells.Add(createSumValueCell(osp.Delay_control_average.ToString("F1")));
            // The summary row reuses the plain superscript spacer cell, so this column keeps the
            // same look as the movement rows.
            rowSum.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

            string sumFootnoteKey = "";
            if (osp.Is_LOS_highlighted)
            {
                sumFootnoteKey = "12";
                addFootnote(footnotesDict, sumFootnoteKey);
            }

            bool isLOSRedHighlighted3 =
                osp.Is_LOS_highlighted &&
                UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted;

            // Level of service is set to left alignment explicitly here, and the summary row uses
            // the same footnote key and highlight rule as the movement rows.
            rowSum.Cells.Add(createSumValueCell(LOStoStr_Lane(osp.Level_of_service), sumFootnoteKey, isLOSRedHighlighted3, TextAlignment.Left));
            rowSum.Cells.Add(createSumValueCell(osp.Queue_maxback_mean.ToString("F1"), TextAlignment.Right));
            rowSum.Cells.Add(createSumValueCell(osp.Queue_dist_maxback_mean.ToString("F1"), TextAlignment.Right));
            rowSum.Cells.Add(createSumValueCell(osp.Proportion_queued.ToString("F2")));
            rowSum.Cells.Add(createSumValueCell(osp.Stop_rate.ToString("F2")));
            rowSum.Cells.Add(createSumValueCell(osp.Travel_time_average.ToString("F1")));
            rowSum.Cells.Add(createSumValueCell(osp.Travel_distance_average.ToString("F1")));
            rowSum.Cells.Add(createSumValueCell((osp.Travel_speed / 3.6).ToString("F2")));

            tablerowgroupPeds.Rows.Add(rowSum);

            // Padding is applied after every row, including the summary row, has been added, so
            // all of them get it.
            applyRowLeftRightPadding(tablerowgroupPeds);

            // Footnotes
            bool footnotesVisible;

            // Footnote visibility is decided in this order: the user template fragment's own
            // setting; otherwise the fragment setting of standard report 103 (fragment 10302) or
            // 131 (fragment 13103); otherwise hidden.
            if (UserRepTemplateReportFragment != null)
            {
                footnotesVisible = UserRepTemplateReportFragment.FootnotesVisible.Value;
            }
            else if (StandardReportID == 103)
            {
                footnotesVisible = UserSettingsManager.StandardReportSettings
                    .FirstOrDefault(s => s.ReportID == 103)
                    .StandardReportFragmentSettings
                    .FirstOrDefault(s => s.ReportFragmentID == 10302).FootnotesVisible;
            }
            else if (StandardReportID == 131)
            {
                footnotesVisible = UserSettingsManager.StandardReportSettings
                    .FirstOrDefault(s => s.ReportID == 131)
                    .StandardReportFragmentSettings
                    .FirstOrDefault(s => s.ReportFragmentID == 13103).FootnotesVisible;
            }
            else
            {
                footnotesVisible = false;
            }

            if (footnotesVisible)
            {
                // The LOS description table is inserted after the block named "tablePeds" only
                // when it is not already in the section, so repeated rebuilds do not insert it
                // twice.
                if (sectionPedestrian != null && !sectionPedestrian.Blocks.Contains(tablePedLOSDescription))
                {
                    Block block = FindName("tablePeds") as Block;

                    sectionPedestrian.Blocks.InsertAfter(block, tablePedLOSDescription);
                }

                // The description texts are reloaded on every rebuild, so they follow the current
                // resource values.
                runLOSDescrip_PedLOS1.Text = TryFindResource("reportMovementSummaryPedLOS1") as string;
                runLOSDescrip_PedLOS2.Text = TryFindResource("reportMovementSummaryPedLOS2") as string;
                runLOSDescrip_PedLOS3.Text = TryFindResource("reportMovementSummaryPedLOS3") as string;

                // The footnote rows are cleared before repopulating, so they match only the keys
                // gathered during this build.
                tablerowgroupFootNote1.Rows.Clear();

                PopulateFootnotes(tablerowgroupFootNote1, footnotesDict);
            }
            else
            {
                // When footnotes are hidden, the description table is taken out and the footnote
                // rows are emptied. The keys collected above are not used.
                if (sectionPedestrian != null && sectionPedestrian.Blocks.Contains(tablePedLOSDescription))
                {
                    sectionPedestrian.Blocks.Remove(tablePedLOSDescription);
                }

                tablerowgroupFootNote1.Rows.Clear();
            }
        }

        /// <summary>
        /// Records a footnote key once and looks up its text. Keys "11" and "12" use the lane
        /// summary footnote resources, so "12" reads "reportLaneSummaryFootnote_12"; any other key,
        /// such as "5", reads "reportMovementSummaryFootnote_5". The stored text is null if the
        /// resource is missing.
        /// </summary>
        private void addFootnote(SortedDictionary<string, string> fnDict, string key)
        {
            // A repeat key returns early, because Add on a SortedDictionary throws for a key that
            // is already present.
            if (fnDict.ContainsKey(key)) return;

            if (key.Equals("11") || key.Equals("12"))
            {
                fnDict.Add(key, TryFindResource("reportLaneSummaryFootnote_" + key) as string);
            }
            else
            {
                fnDict.Add(key, TryFindResource($"reportMovementSummaryFootnote_{key}") as string);
            }

        }
        #endregion Methods
    }
}
