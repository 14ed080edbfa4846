/*
 * Builds the pedestrian movement data table of a signalised site report as a WPF flow document.
 * CreateDocumentContent first sets the unit labels from the site's unit system. If the site is not
 * signalised, has no running pedestrian movements, has only zebra movements or has no assign
 * scheme, it drops the table and footnote blocks. Otherwise it rebuilds the rows: a header row for
 * each leg with signalised pedestrian movements, in the user's report leg order, then one data row
 * per matching output movement, then an optional diagonal crossing section. The rebuild runs again
 * when the report template fragment changes, and when the leg order option changes while an assign
 * scheme is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

using AlroVex.SI.Data;
using AlroVex.SI.Mapping;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.Utilities;


namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteReportFragments
{
    public partial class AssignNetworkSitePedMovementDataFlowDoc : BaseNetworkSiteOutputFlowDocument
    {
        /// <summary>
        /// Number format from the user's signal timing output options. It is read once in the
        /// constructor and applied to the s, v, Ap and Ex columns; the other numeric columns use
        /// fixed F1 or F2 formats.
        /// </summary>
        private string _formatTimingResults;

        #region constructor
        public AssignNetworkSitePedMovementDataFlowDoc()
        {
            _formatTimingResults = UserSettingsManager.Options_SignalTimingOutput.SignalTimingReportNumberFormat;
            InitializeComponent();
        }
        #endregion

        #region property change
        /// <summary>
        /// Ties the leg-order subscription to the assign scheme. The handler is removed for a
        /// non-null old value and added for a non-null new value, so replacing one scheme with
        /// another leaves exactly one subscription. Clearing the scheme leaves none.
        /// </summary>
        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.AssignSchemePropertyChanged(args);
            if (args.OldValue != null)
            {
                // Must mirror the += below; otherwise each scheme change would add another handler
                // and multiply rebuilds.
                UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Show_Road_Names_Changed;
            }
            if (args.NewValue != null)
            {
                UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Show_Road_Names_Changed;
            }
        }

        /// <summary>
        /// A new template fragment can change what the document shows, so the whole content is
        /// rebuilt after the base handling.
        /// </summary>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);
            CreateDocumentContent();
        }

        /// <summary>
        /// Rebuilds everything because leg header order comes from the leg order user settings read
        /// in CreateDocumentContent.
        /// </summary>
        private void UserSettingsManager_Show_Road_Names_Changed(object sender, EventArgs e) => CreateDocumentContent();

        /// <summary>
        /// Only restyles the static header row and its paragraph for the new output option; the
        /// table rows are not rebuilt.
        /// </summary>
        protected override void SiteOutputOptionPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SiteOutputOptionPropertyChanged(args);
            trMovement.Background = GetSiteOutputOptionBrush();
            paraMovement.Style = GetSiteOutputOptionParaStyle();
        }
        #endregion

        /// <summary>
        /// Override the population of the values into the tables.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            // Reused for every header and data row created below; each row is added to the row
            // group before the variable is reassigned.
            TableRow tableRow = null;
            var dictFootnotes = new System.Collections.Generic.SortedDictionary<string, string>();

            // Imperial labels are set first as the default, so any Units value other than Metric
            // keeps feet-based labels.
            runCrossingDistance.Text = TryFindResource("unitstring_Ft") as string;
            runWalkingSpeed.Text = TryFindResource("unitstring_Ft_S") as string;
            runApproachTravelDistance.Text = TryFindResource("unitstring_Ft") as string;
            runDownstreamDistance.Text = TryFindResource("unitstring_Ft") as string;
            runQueueSpace.Text = TryFindResource("unitstring_Ft_Ped") as string;
            switch (NetworkSite.Site.Units)
            {                    
                case (int)enumUnits.Metric:
                    runCrossingDistance.Text = TryFindResource("unitstring_M") as string;
                    runWalkingSpeed.Text = TryFindResource("unitstring_M_S") as string;
                    runApproachTravelDistance.Text = TryFindResource("unitstring_M") as string;
                    runDownstreamDistance.Text = TryFindResource("unitstring_M") as string;
                    runQueueSpace.Text = TryFindResource("unitstring_M_Ped") as string;
                    break;
                default:
                    break;
            }

            // When any of these holds, both blocks are removed from the document and no rows are
            // built. The method returns before SiteOutput is read.
            if (!NetworkSite.Site.IsSignals
                || !NetworkSite.Site.HasRunningMovementPeds
                || NetworkSite.Site.HasZebraMovementPedsOnly
                || AssignScheme == null)
            {
                Blocks.Remove(PedestrianMovementData);
                Blocks.Remove(PedestrianMovementDataFootnote);
                return;
            }

            Outputset outputset = SiteOutput;
            // Cleared because this method runs on every settings or template change; without it,
            // rows from earlier runs would pile up.
            tablerowgroupPedestrianMovementDataOutput.Rows.Clear();

            // Legs are ordered by three report settings: order, starting leg and pairing. Legs
            // with no signalised pedestrian movement get neither a header nor data rows.
            foreach (Leg leg in NetworkSite.Site.SortedLegs_Sort_By_User_Settings(
                UserSettingsManager.Options_Interface.LegOrderInReports,
                UserSettingsManager.Options_Interface.StartingLegInReports,
                UserSettingsManager.Options_Interface.PairLegsTogetherInReports)
                .Where(leg => leg.HasSignalisedPedMov))
            {
                tableRow = new TableRow();
                tableRow.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
                // Header text is the resource found under "enumLegOrientation_" plus the leg's
                // orientation, then a colon and the leg name. The cell spans every column of the
                // table so it reads as a section title.
                TableCell tableCell = new TableCell(new Paragraph(new Run(string.Format("{0}: {1}", TryFindResource("enumLegOrientation_" + leg.Orientation), leg.Name))));
                tableCell.Padding = new Thickness(0, 3, 0, 3);
                tableCell.ColumnSpan = tablePedestrianMovementData.Columns.Count;
                tableRow.Cells.Add(tableCell);
                tablerowgroupPedestrianMovementDataOutput.Rows.Add(tableRow);

                // Keeps the order of SortedOutputMovementPeds but only movements whose pedestrian
                // movement is in this leg's signalised list. A movement listed under two legs is
                // therefore shown under both.
                foreach(Output_movement_ped o in outputset.SortedOutputMovementPeds.Where(o => leg.SortedPossibleAndExistingMovementPeds_ForSignalised.Contains(o.Movement_ped)))
                {
                    tableRow = new TableRow();
                    tableRow.Cells.Add(createValueCell(o.Movement_ped.Display_id, TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                    // C:
                    switch ((int)o.Type)
                    {
                        case 1:
                            tableRow.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeFull") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            break;
                        case 2:
                            tableRow.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeSlip") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            break;
                        case 3:
                            if (o.Stage_no == 0)
                            {
                                tableRow.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeStage1") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            }
                            else if (o.Stage_no == 1)
                            {
                                tableRow.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeStage2") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            }
                            break;
                        case 4:
                            tableRow.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeDiagonal") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            break;
                    }

                    // L
                    if (o.Movement_ped.Crossing_distance_user == true)
                    {
                        tableRow.Cells.Add(createValueCell(o.Movement_ped.Crossing_distance.ToString("F1"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    }
                    else
                    {
                        tableRow.Cells.Add(createValueCell("Prog", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    }
                    // q
                    if (o.Movement_ped.Practical_degree_of_saturation_user == true)
                    {
                        tableRow.Cells.Add(createValueCell(o.Practical_degree_of_saturation.ToString("F2"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    }
                    else
                    {
                        tableRow.Cells.Add(createValueCell("Prog", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    }
                    // s
                    tableRow.Cells.Add(createValueCell(o.Movement_ped.Saturation_flow_rate.ToString(_formatTimingResults), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    // v
                    tableRow.Cells.Add(createValueCell(o.Movement_ped.Walking_speed.ToString(_formatTimingResults), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    // Ap
                    tableRow.Cells.Add(createValueCell(o.Movement_ped.Approach_distance.ToString(_formatTimingResults), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    // Ex
                    tableRow.Cells.Add(createValueCell(o.Movement_ped.Exit_distance.ToString(_formatTimingResults), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    // Q_s
                    tableRow.Cells.Add(createValueCell(o.Movement_ped.Queue_space.ToString("F1"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    // The row is added only after all its cells, so it reaches the table with a
                    // full set of columns (or one short in the type case above).
                    tablerowgroupPedestrianMovementDataOutput.Rows.Add(tableRow);
                }
            }

            //diagonal crossing
            if (outputset.OutputMovementPed_DiagonalCrossing != null)
            {
                tableRow = new TableRow();
                tableRow.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
                TableCell tableCell = new TableCell(new Paragraph(new Run(TryFindResource("reportTimingAnalysisPedMovementsDiagonal") as string)));
                tableCell.Padding = new Thickness(0, 3, 0, 3);
                tableCell.ColumnSpan = tablePedestrianMovementData.Columns.Count;
                tableRow.Cells.Add(tableCell);
                tablerowgroupPedestrianMovementDataOutput.Rows.Add(tableRow);

                tableRow = new TableRow();
                // Cells are built in the same column order and with the same rules as the leg rows
                // above, so the two sections line up under one set of column headings.
                tableRow.Cells.Add(createValueCell(outputset.OutputMovementPed_DiagonalCrossing.Movement_ped.Display_id, TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                // C:
                switch ((int)outputset.OutputMovementPed_DiagonalCrossing.Type)
                {
                    case 1:
                        tableRow.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeFull") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        break;
                    case 2:
                        tableRow.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeSlip") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        break;
                    case 3:
                        if (outputset.OutputMovementPed_DiagonalCrossing.Stage_no == 0)
                        {
                            tableRow.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeStage1") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        }
                        else if (outputset.OutputMovementPed_DiagonalCrossing.Stage_no == 1)
                        {
                            tableRow.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeStage2") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        }
                        break;
                    case 4:
                        tableRow.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeDiagonal") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        break;
                }

                // L
                if (outputset.OutputMovementPed_DiagonalCrossing.Movement_ped.Crossing_distance_user == true)
                {
                    tableRow.Cells.Add(createValueCell(outputset.OutputMovementPed_DiagonalCrossing.Movement_ped.Crossing_distance.ToString("F1"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                }
                else
                {
                    tableRow.Cells.Add(createValueCell("Prog", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                }
                // q
                if (outputset.OutputMovementPed_DiagonalCrossing.Movement_ped.Practical_degree_of_saturation_user == true)
                {
                    tableRow.Cells.Add(createValueCell(outputset.OutputMovementPed_DiagonalCrossing.Practical_degree_of_saturation.ToString("F2"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                }
                else
                {
                    tableRow.Cells.Add(createValueCell("Prog", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                }
                // s                            
                tableRow.Cells.Add(createValueCell(outputset.OutputMovementPed_DiagonalCrossing.Movement_ped.Saturation_flow_rate.ToString(_formatTimingResults), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                // v
                tableRow.Cells.Add(createValueCell(outputset.OutputMovementPed_DiagonalCrossing.Movement_ped.Walking_speed.ToString(_formatTimingResults), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                // Ap
                tableRow.Cells.Add(createValueCell(outputset.OutputMovementPed_DiagonalCrossing.Movement_ped.Approach_distance.ToString(_formatTimingResults), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                // Ex
                tableRow.Cells.Add(createValueCell(outputset.OutputMovementPed_DiagonalCrossing.Movement_ped.Exit_distance.ToString(_formatTimingResults), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                // Q_s
                tableRow.Cells.Add(createValueCell(outputset.OutputMovementPed_DiagonalCrossing.Movement_ped.Queue_space.ToString("F1"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                // Added last, so the diagonal section always follows every leg section.
                tablerowgroupPedestrianMovementDataOutput.Rows.Add(tableRow);
            }

            // Runs after every row, including the diagonal ones, has been added, so padding is
            // applied to the finished row group.
            applyRowLeftRightPadding(tablerowgroupPedestrianMovementDataOutput);

            // Cleared before repopulating for the same reason as the data rows: repeated rebuilds
            // would otherwise duplicate footnotes.
            tablerowgroupFootnote.Rows.Clear();
            //pass table StyleResource so the footnote TableRowGorup can inherit the style of OutputDataFlowDoc.xaml
            PopulateFootnotes(tablerowgroupFootnote, dictFootnotes);
        }
    }
}
