/*
 * Builds a WPF flow document table of pedestrian movement input data for one network site and
 * rebuilds it when the report template fragment or the leg-order user setting changes.
 * CreateDocumentContent first sets the unit labels from the site's Units. It then removes both
 * report blocks when the site has no signalised running pedestrian movements. Otherwise it writes
 * a shaded header row per qualifying leg, each followed by one row per pedestrian output movement
 * of that leg, and ends with an optional diagonal-crossing section. Changing Network moves the
 * subscription to the static leg-order event, and site output option changes only restyle
 * trMovement and paraMovement.
 */
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.Resources;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteReportFragments
{
    public partial class NetworkSitePedMovementDataFlowDoc : AlroVex.SI.UI.Controls.BaseNetworkSiteOutputFlowDocument
    {
        /// <summary>
        /// Number format for the saturation flow, walking speed, approach and exit distance
        /// columns, read once from user settings when the document is built, so later rebuilds keep
        /// using that value.
        /// </summary>
        private string _formatTimingResults;

        public NetworkSitePedMovementDataFlowDoc()
        {		// Constructor
            // Read before InitializeComponent, so the format is already set if anything during
            // initialisation leads to a content build.
            _formatTimingResults = AlroVex.SI.UI.Classes.UserSettingsManager.Options_SignalTimingOutput.SignalTimingReportNumberFormat;
            InitializeComponent();
        }

        /// <summary>
        /// Keeps exactly one handler per attached network: the old one is detached before a new one
        /// is attached, and setting Network to null leaves the static event holding no reference to
        /// this document.
        /// </summary>
        protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.NetworkPropertyChanged(args);

            if ((args.OldValue != null))
                 AlroVex.SI.UI.Classes.UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Show_Road_Names_Changed;

            if ((args.NewValue != null))
                AlroVex.SI.UI.Classes.UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Show_Road_Names_Changed;
        }

        /// <summary>
        /// A template change is rendered straight away, but only once a network is attached, since
        /// CreateDocumentContent reads NetworkSite data.
        /// </summary>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);
            if (Network != null)
                CreateDocumentContent();
        }

        /// <summary>
        /// Wired to the leg-order setting event, so a change in leg order, starting leg or pairing
        /// rebuilds the table in the new order.
        /// </summary>
        private void UserSettingsManager_Show_Road_Names_Changed(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        /// <summary>
        /// Only restyles the existing row and paragraph with the brush and style chosen by the base
        /// class; the table content is not rebuilt.
        /// </summary>
        protected override void SiteOutputOptionPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SiteOutputOptionPropertyChanged(args);
            trMovement.Background = GetSiteOutputOptionBrush();
            paraMovement.Style = GetSiteOutputOptionParaStyle();
        }

        /// <summary>
        /// Rebuilds the whole table from scratch on each call, because row groups are cleared
        /// before rows are added, so repeated calls never duplicate rows.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            TableRow tr;
            // Passed to PopulateFootnotes at the end; its keys stay in sorted order.
            SortedDictionary<string, string> footnotes = new SortedDictionary<string, string>();

            // Units equal to 1 selects feet-based labels; any other value, including 0, falls
            // through to metres.
            switch (NetworkSite.Site.Units)
            {
                case 1:
                    runCrossingDistance.Text = TryFindResource("unitstring_Ft") as string;
                    runWalkingSpeed.Text = TryFindResource("unitstring_Ft_S") as string;
                    runApproachTravelDistance.Text = TryFindResource("unitstring_Ft") as string;
                    runDownstreamDistance.Text = TryFindResource("unitstring_Ft") as string;
                    runQueueSpace.Text = TryFindResource("unitstring_Ft_Ped") as string;
                    break;

                default:
                    runCrossingDistance.Text = TryFindResource("unitstring_M") as string;
                    runWalkingSpeed.Text = TryFindResource("unitstring_M_S") as string;
                    runApproachTravelDistance.Text = TryFindResource("unitstring_M") as string;
                    runDownstreamDistance.Text = TryFindResource("unitstring_M") as string;
                    runQueueSpace.Text = TryFindResource("unitstring_M_Ped") as string;
                    break;
            }

            // The section is shown only for signalised sites that have running pedestrian
            // movements and not only zebra ones. Otherwise both blocks are removed from the
            // document and nothing in this method adds them back, so later rebuilds of this
            // instance leave them out.
            if (!NetworkSite.Site.IsSignals || !NetworkSite.Site.HasRunningMovementPeds || NetworkSite.Site.HasZebraMovementPedsOnly)
            {
                Blocks.Remove(PedestrianMovementData);
                Blocks.Remove(PedestrianMovementDataFootnote);
                return;
            }

            tablerowgroupPedestrianMovementDataOutput.Rows.Clear();
            Outputset os = NetworkSite.SiteOutputset;

            // Legs follow the user's report order, starting leg and pairing settings, and legs
            // without a signalised pedestrian movement are skipped entirely, including their
            // header row.
            foreach (Leg leg in NetworkSite.Site.SortedLegs_Sort_By_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports
                                                , UserSettingsManager.Options_Interface.PairLegsTogetherInReports)
                                                .Where(leg => leg.HasSignalisedPedMov))
            {
                // Leg header row spanning every column, e.g. a leg named "Main" whose Orientation
                // resource resolves to "North" prints "North: Main". If the resource is missing,
                // TryFindResource returns null and the text starts with ": ".
                tablerowgroupPedestrianMovementDataOutput.Rows.Add(new TableRow()
                {
                    Background = this.TryFindResource("outputReportBrushTableRowAlternBackground") as Brush,
                    Cells = {
                            new TableCell(new Paragraph(new Run(string.Format("{0}: {1}",
                            TryFindResource("enumLegOrientation_" + leg.Orientation.ToString()),
                            leg.Name)))) { Padding = new Thickness(0, 3, 0, 3), ColumnSpan = tablePedestrianMovementData.Columns.Count }
                        }
                });

                // Keeps the outputset's sorted order but only the outputs whose movement belongs
                // to this leg's signalised list, so a movement listed under several legs would
                // appear under each.
                foreach (Output_movement_ped omp in os.SortedOutputMovementPeds.Where(o =>
                                                        leg.SortedPossibleAndExistingMovementPeds_ForSignalised.Contains(o.Movement_ped)))
                {
                    tr = new TableRow();
                    tr.Cells.Add(createValueCell(omp.Movement_ped.Display_id, TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                    // Crossing type label by numeric value: 1 full, 2 slip, 3 staged, 4 diagonal.
                    // Any other value adds no type cell.
                    switch ((int)omp.Type)
                    {
                        case 1:
                            tr.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeFull") as string,
                                TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            break;
                        case 2:
                            tr.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeSlip") as string,
                                TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            break;
                        // For a staged crossing, Stage_no 0 labels the first stage and 1 the
                        // second; any other stage number adds no type cell.
                        case 3:
                            if (omp.Stage_no == 0)
                                tr.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeStage1") as string,
                                    TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            else if (omp.Stage_no == 1)
                                tr.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeStage2") as string,
                                    TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            break;
                        case 4:
                            tr.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeDiagonal") as string,
                                TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            break;
                    }

                    // Shows the distance with one decimal (12.345 becomes "12.3") only when the
                    // user entered it; otherwise the cell reads "Prog".
                    if (omp.Movement_ped.Crossing_distance_user)
                        tr.Cells.Add(createValueCell(omp.Movement_ped.Crossing_distance.ToString("F1"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    else
                        tr.Cells.Add(createValueCell("Prog", TextAlignment.Right, enumSITableCellSuperscript.Superscript));

                    // The user flag comes from the movement, but the printed value comes from the
                    // output record, formatted with two decimals (0.9 becomes "0.90").
                    if (omp.Movement_ped.Practical_degree_of_saturation_user)
                        tr.Cells.Add(createValueCell(omp.Practical_degree_of_saturation.ToString("F2"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    else
                        tr.Cells.Add(createValueCell("Prog", TextAlignment.Right, enumSITableCellSuperscript.Superscript));

                    // These four columns use the cached user format rather than a fixed one.
                    tr.Cells.Add(createValueCell(omp.Movement_ped.Saturation_flow_rate.ToString(_formatTimingResults), TextAlignment.Right,
                        enumSITableCellSuperscript.Superscript));
                    tr.Cells.Add(createValueCell(omp.Movement_ped.Walking_speed.ToString(_formatTimingResults), TextAlignment.Right,
                        enumSITableCellSuperscript.Superscript));
                    tr.Cells.Add(createValueCell(omp.Movement_ped.Approach_distance.ToString(_formatTimingResults), TextAlignment.Right,
                        enumSITableCellSuperscript.Superscript));
                    tr.Cells.Add(createValueCell(omp.Movement_ped.Exit_distance.ToString(_formatTimingResults), TextAlignment.Right,
                        enumSITableCellSuperscript.Superscript));
                    // Queue space is always shown with one decimal, whatever the user format.
                    tr.Cells.Add(createValueCell(omp.Movement_ped.Queue_space.ToString("F1"), TextAlignment.Right,
                        enumSITableCellSuperscript.Superscript));
                    tablerowgroupPedestrianMovementDataOutput.Rows.Add(tr);
                }
            }

            // The diagonal crossing belongs to no single leg, so it gets its own section after all
            // legs, and only when the outputset has one.
            Output_movement_ped ompDiagonal = os.OutputMovementPed_DiagonalCrossing;
            if (ompDiagonal != null)
            {
                // Header spans all columns like a leg header and uses the same alternate
                // background brush.
                tablerowgroupPedestrianMovementDataOutput.Rows.Add(new TableRow()
                {
                    Background = this.TryFindResource("outputReportBrushTableRowAlternBackground") as Brush,
                    Cells = {
                            new TableCell(new Paragraph(new Run(TryFindResource("reportTimingAnalysisPedMovementsDiagonal") as string)))
                            { Padding = new Thickness(0, 3, 0, 3), ColumnSpan = tablePedestrianMovementData.Columns.Count }
                        }
                });

                // Cell order and formatting match the per-leg rows exactly, so both code paths
                // must be kept in step when a column is added or moved.
                tr = new TableRow();
                tr.Cells.Add(createValueCell(ompDiagonal.Movement_ped.Display_id, TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                // Same type mapping as the per-leg rows, including adding no cell for unknown
                // types or stage numbers.
                switch ((int)ompDiagonal.Type)
                {
                    case 1:
                        tr.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeFull") as string,
                            TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        break;
                    case 2:
                        tr.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeSlip") as string,
                            TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        break;
                    case 3:
                        if (ompDiagonal.Stage_no == 0)
                            tr.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeStage1") as string,
                                TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        else if (ompDiagonal.Stage_no == 1)
                            tr.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeStage2") as string,
                                TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        break;
                    case 4:
                        tr.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeDiagonal") as string,
                            TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        break;
                }

                // "Prog" again marks a value not entered by the user.
                if (ompDiagonal.Movement_ped.Crossing_distance_user)
                    tr.Cells.Add(createValueCell(ompDiagonal.Movement_ped.Crossing_distance.ToString("F1"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                else
                    tr.Cells.Add(createValueCell("Prog", TextAlignment.Right, enumSITableCellSuperscript.Superscript));

                if (ompDiagonal.Movement_ped.Practical_degree_of_saturation_user)
                    tr.Cells.Add(createValueCell(ompDiagonal.Practical_degree_of_saturation.ToString("F2"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                else
                    tr.Cells.Add(createValueCell("Prog", TextAlignment.Right, enumSITableCellSuperscript.Superscript));

                tr.Cells.Add(createValueCell(ompDiagonal.Movement_ped.Saturation_flow_rate.ToString(_formatTimingResults), TextAlignment.Right,
                    enumSITableCellSuperscript.Superscript));
                tr.Cells.Add(createValueCell(ompDiagonal.Movement_ped.Walking_speed.ToString(_formatTimingResults), TextAlignment.Right,
                    enumSITableCellSuperscript.Superscript));
                tr.Cells.Add(createValueCell(ompDiagonal.Movement_ped.Approach_distance.ToString(_formatTimingResults), TextAlignment.Right,
                    enumSITableCellSuperscript.Superscript));
                tr.Cells.Add(createValueCell(ompDiagonal.Movement_ped.Exit_distance.ToString(_formatTimingResults), TextAlignment.Right,
                    enumSITableCellSuperscript.Superscript));
                tr.Cells.Add(createValueCell(ompDiagonal.Movement_ped.Queue_space.ToString("F1"), TextAlignment.Right,
                    enumSITableCellSuperscript.Superscript));
                tablerowgroupPedestrianMovementDataOutput.Rows.Add(tr);
            }

            // Padding is applied after all rows exist, so it covers the leg headers, the movement
            // rows and the diagonal rows.
            applyRowLeftRightPadding(tablerowgroupPedestrianMovementDataOutput);
            // Cleared before repopulating so footnote rows from an earlier build do not pile up.
            tablerowgroupFootnote.Rows.Clear();

            PopulateFootnotes(tablerowgroupFootnote, footnotes);
        }
    }
}
