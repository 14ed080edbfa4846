/*
 * Builds the pedestrian queue table of a network-site report as a WPF flow document. The table has
 * a merged heading row for each leg with signalised pedestrian movements, then one row per
 * matching pedestrian output movement, an optional diagonal crossing block, and an all-pedestrians
 * sum row. CreateDocumentContent rebuilds every row from scratch. It runs when the report fragment
 * property changes, and when the leg-order option changes while an assign scheme is set. A change
 * of site output option only restyles the existing row and paragraph; it does not rebuild them.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteReportFragments
{
    public partial class AssignNetworkSiteQueueAnalysisPedestrianFlowDoc : BaseNetworkSiteOutputFlowDocument
    {
        #region Constructor

        public AssignNetworkSiteQueueAnalysisPedestrianFlowDoc() : base()
        {
            InitializeComponent();
        }

        #endregion

        #region method: AssignSchemePropertyChanged (override)

        /// <summary>
        /// The old handler is removed before the new one is added, so swapping one scheme for
        /// another leaves exactly one subscription. Without the removal, each swap would add
        /// another handler and the table would be rebuilt once per extra handler. Clearing the
        /// scheme to null leaves the instance unsubscribed.
        /// </summary>
        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.AssignSchemePropertyChanged(args);

            if (args.OldValue != null)
            {
                UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Show_Road_Names_Changed;
            }
            if (args.NewValue != null)
            {
                UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Show_Road_Names_Changed;
            }
        }
        #endregion

        #region method UserReportTemplateReportFragmentPropertyChanged

        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            CreateDocumentContent();
        }

        #endregion

        #region Method UserSettingsManager_Show_Road_Names_Changed

        /// <summary>
        /// This handler is attached to the leg-order change event in AssignSchemePropertyChanged,
        /// despite its name. Rebuilding re-sorts the leg heading rows to match the new order.
        /// </summary>
        private void UserSettingsManager_Show_Road_Names_Changed(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }
        #endregion

        #region method UserSettingsManager_StandardReportFragmentSettingsChanged

        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }
        #endregion

        #region method SiteOutputOptionPropertyChanged (override)

        /// <summary>
        /// Only the pedestrian row background and paragraph style are updated from the output
        /// option; the table rows are not regenerated.
        /// </summary>
        protected override void SiteOutputOptionPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SiteOutputOptionPropertyChanged(args);

            trPedestrian.Background = GetSiteOutputOptionBrush();
            paraPedestrian.Style = GetSiteOutputOptionParaStyle();
        }
        #endregion

        #region method CreateDocumentContent (override)

        /// <summary>
        /// Both guards return silently, so rows from any earlier build stay in the table unchanged.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            if (NetworkSite == null) return;
            if (AssignScheme == null || AssignScheme.GetNetworkSiteOutputset(NetworkSite) == null) return;

            // The unit label is for the queue distance column. US units give the feet resource;
            // any other units value gives the metres resource.
            if (NetworkSite.Site.Units == (int)enumUnits.US) //MIMEVIA Standard
                runPedPercentileBackQueueDistanceUnit.Text = TryFindResource("unitstring_Ft") as string;
            else                            //MIMEVIA Metric
                runPedPercentileBackQueueDistanceUnit.Text = TryFindResource("unitstring_M") as string;

            // When the site is not signalised, has no running-movement pedestrians, or has only
            // zebra pedestrian movements, the whole section is removed from Blocks. The method
            // then returns before any rows are touched.
            if (!NetworkSite.Site.IsSignals || !NetworkSite.Site.HasRunningMovementPeds || NetworkSite.Site.HasZebraMovementPedsOnly)
            {
                Blocks.Remove(sectionPedestrian);     // Hide Pedestrian's section
                return;
            }
            // Clearing first matters because this method runs on every relevant settings change;
            // without it, rows would be appended again on each rebuild.
            tablerowgroupPeds.Rows.Clear();     // Erase the existing ones, start afresh

            // Legs are ordered by the user's report settings (order, starting leg and pairing) and
            // then filtered. A leg with no signalised pedestrian movement is left out completely,
            // heading row included.
            foreach (Leg leg in NetworkSite.Site.SortedLegs_Sort_By_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports).Where(leg => leg.HasSignalisedPedMov))
            {
                #region leg row (horizontally merged cells)
                var r = new TableRow();
                r.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
                // The heading text is the localised orientation resource (key
                // "enumLegOrientation_" plus the orientation) followed by the leg name. Spanning
                // all table columns makes it one merged cell.
                var cv = new TableCell(new Paragraph(new Run(string.Format("{0}: {1}", TryFindResource("enumLegOrientation_" + leg.Orientation), leg.Name))));
                cv.ColumnSpan = tablePedestrianQueues.Columns.Count;
                cv.Padding = new Thickness(0, 3, 0, 3);
                r.Cells.Add(cv);
                tablerowgroupPeds.Rows.Add(r);
                #endregion
                // Output movements keep SiteOutput's sorted order. A movement is kept when it
                // appears in this leg's signalised pedestrian movement list, so a movement listed
                // under two legs would appear under both.
                foreach (Output_movement_ped m in SiteOutput.SortedOutputMovementPeds.Where(m => leg.SortedPossibleAndExistingMovementPeds_ForSignalised.Contains(m.Movement_ped))) // only signalised
                {
                    TableRow row = new TableRow();
                    row.Cells.Add(createValueCell(m.Movement_ped.Display_id, TextAlignment.Left, enumSITableCellSuperscript.Superscript));


                    // The crossing type code selects the label. For code 3, Stage_no 0 gives the
                    // stage 1 label and Stage_no 1 gives the stage 2 label. Any other code, or any
                    // other stage number under code 3, adds no cell here.
                    switch ((int)m.Type)
                    {
                        
                        case 1:
                            row.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeFull") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            break;
                        
                        
                        case 2:
                            row.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeSlip") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            break;
                        
                        case 3:
                            if (m.Stage_no == 0)
                            {
                                row.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeStage1") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            }
                            else if (m.Stage_no == 1)
                            {
                                row.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeStage2") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            }
                            break;
                        
                        case 4:
                            row.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeDiagonal") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            break;
                    }

                    // Demand is shown as a whole number ("F0": 123.6 becomes "124"), using the
                    // overload's default alignment. Both queue values get one decimal ("F1": 12.46
                    // becomes "12.5").
                    row.Cells.Add(createValueCell(m.Demand_flow_total.ToString("F0"), enumSITableCellSuperscript.Superscript));
                    row.Cells.Add(createValueCell(m.Queue_maxback_mean.ToString("F1"), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                    row.Cells.Add(createValueCell(m.Queue_dist_maxback_mean.ToString("F1"), TextAlignment.Center, enumSITableCellSuperscript.Superscript));

                    tablerowgroupPeds.Rows.Add(row);
                }

            }

            // The diagonal crossing is handled after the leg loop and has its own full-width
            // heading row. Its value row uses the same five-cell layout as the per-leg rows.
            var signalised_diagonal_crossing = SiteOutput.OutputMovementPed_DiagonalCrossing;

            if (signalised_diagonal_crossing != null)
            {
                TableRow rowDiagonal = new TableRow();
                rowDiagonal.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;

                TableCell cellDiagonal = new TableCell(new Paragraph(new Run(TryFindResource("reportTimingAnalysisPedMovementsDiagonal") as string)));
                cellDiagonal.ColumnSpan = tablePedestrianQueues.Columns.Count;
                rowDiagonal.Cells.Add(cellDiagonal);

                tablerowgroupPeds.Rows.Add(rowDiagonal);

                TableRow row = new TableRow();
                row.Cells.Add(createValueCell(signalised_diagonal_crossing.Movement_ped.Display_id, TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                // Same type-to-label mapping as in the leg loop: code 3 picks the stage label from
                // Stage_no 0 or 1, and unmatched values add no cell.
                switch ((int)signalised_diagonal_crossing.Type)
                {
                    case 1:
                        row.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeFull") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        break;
                    
                    case 2:
                        row.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeSlip") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        break;
                    
                    case 3:
                        if (signalised_diagonal_crossing.Stage_no == 0)
                        {
                            row.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeStage1") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        }
                        else if (signalised_diagonal_crossing.Stage_no == 1)
                        {
                            row.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeStage2") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        }
                        break;
                    
                    case 4:
                        row.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeDiagonal") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        break;
                }
                row.Cells.Add(createValueCell(signalised_diagonal_crossing.Demand_flow_total.ToString("F0"), enumSITableCellSuperscript.Superscript));
                row.Cells.Add(createValueCell(signalised_diagonal_crossing.Queue_maxback_mean.ToString("F1"), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                row.Cells.Add(createValueCell(signalised_diagonal_crossing.Queue_dist_maxback_mean.ToString("F1"), TextAlignment.Center, enumSITableCellSuperscript.Superscript));

                tablerowgroupPeds.Rows.Add(row);
            }

            // First() needs at least one site pedestrian summary; an empty collection throws
            // InvalidOperationException. This line is only reached when the section was not
            // removed above.
            Output_site_pedestrian pedSummary = SiteOutput.Output_site_pedestrians.First();

            #region Pedestrian sum row  
            TableRow row2 = new TableRow();
            row2.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;

            TableCell cellAll = createSumValueCell(TryFindResource("reportMovementSummaryAllPedestrians") as string, TextAlignment.Left);
            // Spanning two columns covers the movement ID and crossing type columns, so the three
            // totals line up under demand, queue and distance.
            cellAll.ColumnSpan = 2;

            row2.Cells.Add(cellAll);
            // The totals use the same formats as the movement rows: a whole number for demand and
            // one decimal for the queue values.
            row2.Cells.Add(createSumValueCell(pedSummary.Demand_flow_total.ToString("F0")));

            row2.Cells.Add(createSumValueCell(pedSummary.Queue_maxback_mean.ToString("F1"), TextAlignment.Center));
            row2.Cells.Add(createSumValueCell(pedSummary.Queue_dist_maxback_mean.ToString("F1"), TextAlignment.Center));

            tablerowgroupPeds.Rows.Add(row2);
            #endregion
            
            // Padding is applied last so it covers every row added above, including leg headings,
            // the diagonal block and the sum row.
            applyRowLeftRightPadding(tablerowgroupPeds);
        }

        #endregion
    }
}
