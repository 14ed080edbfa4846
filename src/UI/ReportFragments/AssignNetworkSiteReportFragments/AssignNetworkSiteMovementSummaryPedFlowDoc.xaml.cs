/*
 * Builds the pedestrian part of a network-site movement summary report as a WPF flow document
 * table. Whenever the assigned scheme, the user report template fragment, or the highlight or
 * leg-order user options change, CreateDocumentContent clears and refills the pedestrian row group
 * from the site's output set. The rows are a header row per leg followed by its pedestrian
 * movements, an optional diagonal-crossing block, and a site total row. Footnote keys gathered
 * while the rows are built feed a sorted footnote table, and the LOS description table is shown or
 * removed depending on template or standard report settings.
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

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteReportFragments {
    /// <summary>
    /// Interaction logic for AssignNetworkSiteMovementSummaryPedFlowDoc.xaml
    /// </summary>
    public partial class AssignNetworkSiteMovementSummaryPedFlowDoc : BaseNetworkSiteOutputFlowDocument {
        #region Fields

        private Style _styleOutputReportParagraphHeader;
        private Style _styleBlockValue;
        private Style _styleBlockUnit;

        #endregion

        #region Constructors

        public AssignNetworkSiteMovementSummaryPedFlowDoc() {
            // InitializeComponent loads the XAML, including its resource dictionaries, so the
            // style lookups below must come after it to find resources declared there.
            InitializeComponent();

            #region Links to styles

            // TryFindResource returns null when no resource has this key, and the "as Style" cast
            // also yields null for a resource of another type, so each field may be null.
            _styleOutputReportParagraphHeader = TryFindResource("outputReportStyleParagraphHeader") as Style;
            _styleBlockValue = TryFindResource("styleBlockValue") as Style;
            _styleBlockUnit = TryFindResource("styleBlockUnit") as Style;

            #endregion
        }

        #endregion

        #region Dependency properties

        public static readonly DependencyProperty StandardReportIDProperty =
            DependencyProperty.Register("StandardReportID", typeof(int), typeof(AssignNetworkSiteMovementSummaryPedFlowDoc),
            new UIPropertyMetadata(null)); // Specified the type and the owner type because of DP inheritance

        /// <summary>
        /// CLR wrapper over the dependency property; the value chooses which standard report's
        /// footnote settings apply when no user template fragment is set.
        /// </summary>
        public int StandardReportID
        {
            get { return (int)GetValue(StandardReportIDProperty); }
            set { SetValue(StandardReportIDProperty, value); }
        }

        #endregion

        #region Overridden properties and methods

        /// <summary>
        /// Keeps one subscription per instance to the static option events while a scheme is
        /// assigned: the old handlers are removed before new ones are added, so switching from one
        /// scheme to another does not subscribe twice.
        /// </summary>
        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args) {
            base.AssignSchemePropertyChanged(args);

            // Unregister from old scheme's PropertyChanged event
            if(args.OldValue != null) {
                // The same handler serves both events, because either option change is handled by
                // rebuilding the whole document.
                UserSettingsManager.Options_Highlight_Special_Results_Changed -= new EventHandler(UserSettingsManager_Show_Road_Names_Changed);
                UserSettingsManager.Options_LegOrder_Changed -= new EventHandler(UserSettingsManager_Show_Road_Names_Changed);
            }

            // Register to new scheme's PropertyChanged event
            if(args.NewValue != null) {
                UserSettingsManager.Options_Highlight_Special_Results_Changed
                 += new EventHandler(UserSettingsManager_Show_Road_Names_Changed);
                UserSettingsManager.Options_LegOrder_Changed += new EventHandler(UserSettingsManager_Show_Road_Names_Changed);
            }
        }

        /// <summary>
        /// The base call runs first so the new template fragment is in place before the rebuild
        /// reads its FootnotesVisible setting.
        /// </summary>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args) {
            base.UserReportTemplateReportFragmentPropertyChanged(args);
            CreateDocumentContent();
        }

        #endregion

        private void UserSettingsManager_Show_Road_Names_Changed(object sender, EventArgs e) {
            CreateDocumentContent();
        }
        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e) {
            CreateDocumentContent();
        }

        /// <summary>
        /// Only restyles the interactive header row and paragraph; the table content is left as it
        /// is.
        /// </summary>
        protected override void SiteOutputOptionPropertyChanged(DependencyPropertyChangedEventArgs args) {

            base.SiteOutputOptionPropertyChanged(args);

            // Update background colours and styles for report interactive area
            trPed.Background = GetSiteOutputOptionBrush();
            paraPed.Style = GetSiteOutputOptionParaStyle();
        }
        /// <summary>
        /// Rebuilds the pedestrian table from scratch on every call: rows and footnote rows are
        /// cleared first, so repeated calls never stack up duplicate rows.
        /// </summary>
        protected override void CreateDocumentContent() {
            SI.Data.Site Site = NetworkSite.Site;
            Outputset Output_Site = SiteOutput;

            // Without a scheme or output set there is nothing to report, and the existing content
            // is left untouched.
            if(AssignScheme == null || Output_Site == null) {
                return;
            }

            // Collects footnote key to text pairs while rows are built; because it is sorted,
            // footnotes print in key order regardless of which row raised them.
            var FootNotes = new SortedDictionary<string, string>();

            // US units give feet and feet-per-second labels; any other unit value gives metres and
            // metres-per-second labels.
            if(Site.Units == (int)enumUnits.US) {
                runPedPercentileBackQueueDistanceUnit.Text = TryFindResource("unitstring_Ft") as string;
                runPedTravelDistanceUnit.Text = TryFindResource("unitstring_Ft") as string;
                runPedAverageSpeedUnit.Text = TryFindResource("unitstring_Ft_S") as string;
            } else {
                runPedPercentileBackQueueDistanceUnit.Text = TryFindResource("unitstring_M") as string;
                runPedTravelDistanceUnit.Text = TryFindResource("unitstring_M") as string;
                runPedAverageSpeedUnit.Text = TryFindResource("unitstring_M_S") as string;
            }

            // Pedestrian results are reported for signalised sites with running pedestrian movements only
            if(!Site.IsSignals || !Site.HasRunningMovementPeds || Site.HasZebraMovementPedsOnly) {
                // The section is taken out of the document's Blocks and the method returns, so no
                // rows or footnotes are built for sites that fail the check.
                Blocks.Remove(sectionPedestrian);
                return;
            }

            // ***************** Movement Details *****************

            // Clear the table
            tablerowgroupPeds.Rows.Clear();

            TableRow Trow2;

            // Legs follow the user's report ordering options (order, starting leg, pairing), and
            // legs without a signalised pedestrian movement are skipped entirely, so they get no
            // header row.
            foreach(Leg leg in Site.SortedLegs_Sort_By_User_Settings(
                UserSettingsManager.Options_Interface.LegOrderInReports,
                UserSettingsManager.Options_Interface.StartingLegInReports,
                UserSettingsManager.Options_Interface.PairLegsTogetherInReports).Where(leg => leg.HasSignalisedPedMov)) {
                Trow2 = new TableRow();
                // Header rows use the alternate background so each leg's group stands out from its
                // movement rows.
                Trow2.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;

                // The leg header text is the localised orientation name, found by the key
                // "enumLegOrientation_" plus the orientation, followed by a colon and the leg
                // name.
                TableCell Cell = new TableCell(new Paragraph(new Run(string.Format("{0}: {1}", TryFindResource("enumLegOrientation_" + leg.Orientation), leg.Name))));
                // Spanning every column turns the header into a single full-width cell.
                Cell.ColumnSpan = tablePedestrianMovements.Columns.Count;
                Cell.Padding = new Thickness(0, 3, 0, 3);
                Trow2.Cells.Add(Cell);

                tablerowgroupPeds.Rows.Add(Trow2);

                // Add pedestrian movements
                foreach(Output_movement_ped Output_Movement_Ped1 in Output_Site.SortedOutputMovementPeds.Where(m => leg.SortedPossibleAndExistingMovementPeds_ForSignalised.Contains(m.Movement_ped))) {

                    TableRow Trow1 = new TableRow();

                    // The first cell is the movement's display id; the crossing type cell follows
                    // it.
                    Trow1.Cells.Add(createValueCell(Output_Movement_Ped1.Movement_ped.Display_id, TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                    // Type 1 is labelled full, 2 slip, 4 diagonal, and 3 is a staged crossing
                    // whose Stage_no of 0 or 1 picks the first- or second-stage label. Any other
                    // type, or a stage number other than 0 or 1, adds no cell, so every later
                    // value in that row sits one column further left.
                    switch ((int)Output_Movement_Ped1.Type) {
                        case 1:
                            Trow1.Cells.Add(createValueCell(this.TryFindResource("reportPedestrianAnalysisCrossingTypeFull") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            break;

                        case 2:
                            Trow1.Cells.Add(createValueCell(this.TryFindResource("reportPedestrianAnalysisCrossingTypeSlip") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            break;

                        case 3:
                            if(Output_Movement_Ped1.Stage_no == 0) {
                                Trow1.Cells.Add(createValueCell(this.TryFindResource("reportPedestrianAnalysisCrossingTypeStage1") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            } else if(Output_Movement_Ped1.Stage_no == 1) {
                                Trow1.Cells.Add(createValueCell(this.TryFindResource("reportPedestrianAnalysisCrossingTypeStage2") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            }
                            break;

                        case 4:
                            Trow1.Cells.Add(createValueCell(this.TryFindResource("reportPedestrianAnalysisCrossingTypeDiagonal") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            break;
                    }

                    // F0 rounds to a whole number, for example 123.6 prints as "124"; delay uses
                    // one decimal place.
                    Trow1.Cells.Add(createValueCell(Output_Movement_Ped1.Demand_flow_total.ToString("F0"), enumSITableCellSuperscript.Superscript));
                    Trow1.Cells.Add(createValueCell(Output_Movement_Ped1.Delay_control_average.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    // An empty cell fills the column between delay and LOS so that the LOS value
                    // lands in the following column.
                    Trow1.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

                    var FootnoteLOS_1 = "";
                    if(Output_Movement_Ped1.Is_LOS_highlighted) {
                        // Key "12" is one of the two keys addFootnote resolves from the lane
                        // summary footnote resources; the dictionary keeps it only once however
                        // many rows raise it.
                        FootnoteLOS_1 = "12";
                        addFootnote(FootNotes, FootnoteLOS_1);
                    }
                    // The footnote marker is attached whenever the result is flagged, but the
                    // highlighted look also needs the user's special-results highlighting option
                    // to be on.
                    Trow1.Cells.Add(createValueCell(LOStoStr_Lane(Output_Movement_Ped1.Level_of_service), FootnoteLOS_1,
                        Output_Movement_Ped1.Is_LOS_highlighted && UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted, TextAlignment.Left));

                    // Queue values are right-aligned; proportion queued and stop rate below use
                    // two decimals.
                    Trow1.Cells.Add(createValueCell(Output_Movement_Ped1.Queue_maxback_mean.ToString("F1"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    Trow1.Cells.Add(createValueCell(Output_Movement_Ped1.Queue_dist_maxback_mean.ToString("F1"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    Trow1.Cells.Add(createValueCell(Output_Movement_Ped1.Proportion_queued.ToString("F2"), enumSITableCellSuperscript.Superscript));
                    Trow1.Cells.Add(createValueCell(Output_Movement_Ped1.Stop_rate.ToString("F2"), enumSITableCellSuperscript.Superscript));
                    Trow1.Cells.Add(createValueCell(Output_Movement_Ped1.Travel_time_average.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    Trow1.Cells.Add(createValueCell(Output_Movement_Ped1.Travel_distance_average.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    // The stored speed is divided by 3.6 before formatting to two decimals; for
                    // example 18 prints as "5.00".
                    Trow1.Cells.Add(createValueCell((Output_Movement_Ped1.Travel_speed / 3.6).ToString("F2"), enumSITableCellSuperscript.Superscript));

                    tablerowgroupPeds.Rows.Add(Trow1);
                }
            }

            // Diagonal crossing
            Output_movement_ped Output_Movement_Ped = Output_Site.OutputMovementPed_DiagonalCrossing;

            // The diagonal crossing is reported outside the per-leg loop, under its own full-width
            // header row, and only when the output set has one.
            if(Output_Movement_Ped != null) {
                TableRow TrowOut = new TableRow();
                TrowOut.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;

                // This header cell gets no extra padding, unlike the leg headers, which add 3
                // above and below.
                TableCell Cell1 = new TableCell(new Paragraph(new Run(TryFindResource("reportTimingAnalysisPedMovementsDiagonal") as string)));
                Cell1.ColumnSpan = tablePedestrianMovements.Columns.Count;
                TrowOut.Cells.Add(Cell1);

                tablerowgroupPeds.Rows.Add(TrowOut);

                TableRow Trow = new TableRow();
                Trow.Cells.Add(createValueCell(Output_Movement_Ped.Movement_ped.Display_id, TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                // Uses the same type and stage mapping as the per-leg rows, with the same rule
                // that an unmatched value adds no cell.
                switch ((int)Output_Movement_Ped.Type) {
                    case 1:
                        Trow.Cells.Add(createValueCell(this.TryFindResource("reportPedestrianAnalysisCrossingTypeFull") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        break;

                    case 2:
                        Trow.Cells.Add(createValueCell(this.TryFindResource("reportPedestrianAnalysisCrossingTypeSlip") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        break;

                    case 3:
                        if(Output_Movement_Ped.Stage_no == 0) {
                            Trow.Cells.Add(createValueCell(this.TryFindResource("reportPedestrianAnalysisCrossingTypeStage1") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        } else if(Output_Movement_Ped.Stage_no == 1) {
                            Trow.Cells.Add(createValueCell(this.TryFindResource("reportPedestrianAnalysisCrossingTypeStage2") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        }
                        break;

                    case 4:
                        Trow.Cells.Add(createValueCell(this.TryFindResource("reportPedestrianAnalysisCrossingTypeDiagonal") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        break;
                }

                Trow.Cells.Add(createValueCell(Output_Movement_Ped.Demand_flow_total.ToString("F0"), enumSITableCellSuperscript.Superscript));
                Trow.Cells.Add(createValueCell(Output_Movement_Ped.Delay_control_average.ToString("F1"), enumSITableCellSuperscript.Superscript));
                Trow.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

                // A flagged LOS here adds key "12" again; the dictionary check in addFootnote
                // stops it from being added twice.
                var FootnoteLOS = "";
                if(Output_Movement_Ped.Is_LOS_highlighted) {
                    FootnoteLOS = "12";
                    addFootnote(FootNotes, FootnoteLOS);
                }
                Trow.Cells.Add(createValueCell(LOStoStr_Lane(Output_Movement_Ped.Level_of_service), FootnoteLOS,
                    Output_Movement_Ped.Is_LOS_highlighted && UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted, TextAlignment.Left));

                Trow.Cells.Add(createValueCell(Output_Movement_Ped.Queue_maxback_mean.ToString("F1"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                Trow.Cells.Add(createValueCell(Output_Movement_Ped.Queue_dist_maxback_mean.ToString("F1"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                Trow.Cells.Add(createValueCell(Output_Movement_Ped.Proportion_queued.ToString("F2"), enumSITableCellSuperscript.Superscript));
                Trow.Cells.Add(createValueCell(Output_Movement_Ped.Stop_rate.ToString("F2"), enumSITableCellSuperscript.Superscript));
                Trow.Cells.Add(createValueCell(Output_Movement_Ped.Travel_time_average.ToString("F1"), enumSITableCellSuperscript.Superscript));
                Trow.Cells.Add(createValueCell(Output_Movement_Ped.Travel_distance_average.ToString("F1"), enumSITableCellSuperscript.Superscript));
                Trow.Cells.Add(createValueCell((Output_Movement_Ped.Travel_speed / 3.6).ToString("F2"), enumSITableCellSuperscript.Superscript));
                tablerowgroupPeds.Rows.Add(Trow);
            }

            TableRow TrowTotal = new TableRow();
            // The total row shares the alternate background used by header rows. Its values come
            // from the first entry of the site's pedestrian outputs, and First throws
            // InvalidOperationException if that collection is empty.
            TrowTotal.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;

            // Default result
            Output_site_pedestrian Output_Site_Pedestrian = Output_Site.Output_site_pedestrians.First();

            // Total crossing
            TableCell CellTotal = createSumValueCell(this.TryFindResource("reportMovementSummaryAllPedestrians") as string, TextAlignment.Left);
            // The label spans two columns, covering the id and crossing type positions, so the
            // totals line up under the movement values.
            CellTotal.ColumnSpan = 2;
            TrowTotal.Cells.Add(CellTotal);
            TrowTotal.Cells.Add(createSumValueCell(Output_Site_Pedestrian.Demand_flow_total.ToString("F0")));
            TrowTotal.Cells.Add(createSumValueCell(Output_Site_Pedestrian.Delay_control_average.ToString("F1")));
            // An empty cell in the same position as in the movement rows keeps the total LOS under
            // the LOS column.
            TrowTotal.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

            string FootnoteTotalLOS = "";
            if(Output_Site_Pedestrian.Is_LOS_highlighted) {
                FootnoteTotalLOS = "12";
                addFootnote(FootNotes, FootnoteTotalLOS);
            }
            // As with movements, the total's LOS is highlighted only when it is flagged and the
            // user's highlight option is on.
            TrowTotal.Cells.Add(createSumValueCell(LOStoStr_Lane(Output_Site_Pedestrian.Level_of_service), FootnoteTotalLOS,
                Output_Site_Pedestrian.Is_LOS_highlighted && UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted, TextAlignment.Left));

            TrowTotal.Cells.Add(createSumValueCell(Output_Site_Pedestrian.Queue_maxback_mean.ToString("F1"), TextAlignment.Right));
            TrowTotal.Cells.Add(createSumValueCell(Output_Site_Pedestrian.Queue_dist_maxback_mean.ToString("F1"), TextAlignment.Right));
            TrowTotal.Cells.Add(createSumValueCell(Output_Site_Pedestrian.Proportion_queued.ToString("F2")));
            TrowTotal.Cells.Add(createSumValueCell(Output_Site_Pedestrian.Stop_rate.ToString("F2")));
            TrowTotal.Cells.Add(createSumValueCell(Output_Site_Pedestrian.Travel_time_average.ToString("F1")));
            TrowTotal.Cells.Add(createSumValueCell(Output_Site_Pedestrian.Travel_distance_average.ToString("F1")));
            // Applies the same division by 3.6 as the movement rows so that the totals are on the
            // same scale.
            TrowTotal.Cells.Add(createSumValueCell((Output_Site_Pedestrian.Travel_speed / 3.6).ToString("F2")));

            tablerowgroupPeds.Rows.Add(TrowTotal);
            // Padding is applied after every row, including the total, has been added, so all rows
            // receive it.
            applyRowLeftRightPadding(tablerowgroupPeds);

            // Insert pedestrian footnote
            bool FootnotesVisible;
            // A user template fragment, when present, decides footnote visibility outright.
            // Otherwise only standard report 103 with fragment 10302, or report 131 with fragment
            // 13103, read their stored setting; any other StandardReportID hides the footnotes.
            if(UserRepTemplateReportFragment != null) {
                FootnotesVisible = UserRepTemplateReportFragment.FootnotesVisible.Value;
            } else {
                FootnotesVisible =
                    (StandardReportID == 103
                        && UserSettingsManager.StandardReportSettings
                            .FirstOrDefault(s => s.ReportID == 103)
                            .StandardReportFragmentSettings
                                .FirstOrDefault(s => s.ReportFragmentID == 10302)
                            .FootnotesVisible)
                    || (StandardReportID == 131
                        && UserSettingsManager.StandardReportSettings
                            .FirstOrDefault(s => s.ReportID == 131)
                            .StandardReportFragmentSettings
                                .FirstOrDefault(s => s.ReportFragmentID == 13103)
                            .FootnotesVisible);
            }

            if(FootnotesVisible) {
                // The Contains check keeps repeated rebuilds from inserting the LOS description
                // table a second time; it is placed right after the block named "tablePeds".
                if(sectionPedestrian != null && !sectionPedestrian.Blocks.Contains(tablePedLOSDescription)) {
                    sectionPedestrian.Blocks.InsertAfter(FindName("tablePeds") as Block, tablePedLOSDescription);
                }

                runLOSDescrip_PedLOS1.Text = TryFindResource("reportMovementSummaryPedLOS1") as string;
                runLOSDescrip_PedLOS2.Text = TryFindResource("reportMovementSummaryPedLOS2") as string;
                runLOSDescrip_PedLOS3.Text = TryFindResource("reportMovementSummaryPedLOS3") as string;

                // Populate footnote table
                tablerowgroupFootNote1.Rows.Clear();
                // Runs after the clear so that only footnotes raised in this rebuild appear.
                PopulateFootnotes(tablerowgroupFootNote1, FootNotes);
            } else {
                // Remove for pretty printing
                if(sectionPedestrian != null && sectionPedestrian.Blocks.Contains(tablePedLOSDescription)) {
                    // Taking the table out of the blocks, rather than leaving it empty, keeps it
                    // from taking up space when the report is printed.
                    sectionPedestrian.Blocks.Remove(tablePedLOSDescription);
                }

                tablerowgroupFootNote1.Rows.Clear();
            }
        }

        /// <summary>
        /// Adds a footnote only the first time its key is seen, so many flagged rows produce one
        /// footnote line.
        /// </summary>
        private void addFootnote(SortedDictionary<string, string> fnDict, string key) {
            if(fnDict.ContainsKey(key)) {
                return;
            }
            // Keys "11" and "12" are looked up as reportLaneSummaryFootnote_ resources, and any
            // other key as reportMovementSummaryFootnote_; for example "12" resolves to
            // "reportLaneSummaryFootnote_12". A missing resource stores null text under the key.
            switch(key) {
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
