/*
 * Builds the pedestrian queue table of a network-site report as a flow document: each leg with
 * signalised pedestrian movements gets a shaded heading row and one row per pedestrian movement,
 * followed by an optional diagonal-crossing group and a shaded site total row.
 * CreateDocumentContent clears tablerowgroupPeds and refills it on every run, and it is rerun from
 * the leg-order settings event hooked in NetworkPropertyChanged. SiteOutputOptionPropertyChanged
 * only restyles the pedestrian row and paragraph. The distance unit label follows the site's unit
 * setting, and the section is taken out of the document when the site does not qualify for
 * pedestrian output.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteReportFragments
{
	public partial class NetworkSiteQueueAnalysisPedestrianFlowDoc : BaseNetworkSiteOutputFlowDocument
    {
		public NetworkSiteQueueAnalysisPedestrianFlowDoc()
		{
			InitializeComponent();
		}

        #region methods

        /// <summary>
        /// Keeps the leg-order subscription in step with the assigned network: the handler is
        /// removed when an old network is replaced and added when a new one is set, so reassigning
        /// networks leaves a single handler and setting the network to null removes it. The base
        /// handling runs first.
        /// </summary>
        protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.NetworkPropertyChanged(args);

            if (args.OldValue != null)
            {
                UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Show_Road_Names_Changed;
            }

            if (args.NewValue != null)
            {
                UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Show_Road_Names_Changed;
            }
        }

        /// <summary>
        /// Rebuilds the whole table when the leg order option changes, so the leg groups follow the
        /// new sequence.
        /// </summary>
        void UserSettingsManager_Show_Road_Names_Changed(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        #endregion


        #region methods

        /// <summary>
        /// Responds to changes in a site output option property, such as OutputOption_LOS
        /// </summary>
        /// <param name="args">Event args - contains the property name etc.</param>
        protected override void SiteOutputOptionPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SiteOutputOptionPropertyChanged(args);

            // Re-applies the brush and paragraph style picked from the current site output option;
            // no rows are rebuilt here.
            trPedestrian.Background = GetSiteOutputOptionBrush();
            paraPedestrian.Style = GetSiteOutputOptionParaStyle();
        }

        #endregion

        #region methods

        protected override void CreateDocumentContent()
        {
            // Nothing is built until both the network site and its output set exist, and the table
            // then keeps whatever rows it already had.
            if (NetworkSite == null || NetworkSite.SiteOutputset == null) //Fail safe.
            {
                return;
            }

            // Units is stored as an int, so it is compared with the cast enum value; any value
            // other than Feet shows the metre label over the queue distance column.
            if (NetworkSite.Site.Units == (int)enumDistanceUnits.Feet)
            {
                runPedPercentileBackQueueDistanceUnit.Text = TryFindResource("unitstring_Ft") as string;
            }
            else
            {
                runPedPercentileBackQueueDistanceUnit.Text = TryFindResource("unitstring_M") as string;
            }

            // Pedestrian output applies only to signalised sites with running pedestrian
            // movements, and a site whose pedestrian movements are all zebra crossings is excluded
            // as well; the section is removed from Blocks before any row is built.
            if (!NetworkSite.Site.IsSignals || !NetworkSite.Site.HasRunningMovementPeds || NetworkSite.Site.HasZebraMovementPedsOnly)
            {
                Blocks.Remove(sectionPedestrian);
                return;
            }

            // Clearing first lets this method run again on every settings change without
            // duplicating rows.
            tablerowgroupPeds.Rows.Clear();

            // Legs follow the leg order, starting leg and pairing chosen in the interface options,
            // and legs without a signalised pedestrian movement are dropped so no empty heading
            // row appears.
            var legs = NetworkSite.Site.SortedLegs_Sort_By_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports).Where(l => l.HasSignalisedPedMov);

            foreach (var leg in legs)
            {
                var groupRow = new TableRow
                {
                    Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush
                };
                // The heading reads the orientation text, a colon, then the leg name; the
                // orientation text comes from a resource key made of enumLegOrientation_ followed
                // by the enum member name, and the cell spans every column of the table.
                groupRow.Cells.Add(new TableCell(new Paragraph(new Run(string.Format("{0}: {1}", TryFindResource("enumLegOrientation_" + leg.Orientation.ToString()), leg.Name))))
                {
                    ColumnSpan = tablePedestrianQueues.Columns.Count,
                    Padding = new Thickness(0, 3, 0, 3)
                });

                tablerowgroupPeds.Rows.Add(groupRow);

                // Output movements keep the output set's sorted order; a movement is listed under
                // a leg when that leg's possible and existing signalised pedestrian movements
                // contain it, so the leg order sets the groups and the output order sets the rows
                // within each group.
                foreach (var siteOutpedestrian in NetworkSite.SiteOutputset.SortedOutputMovementPeds
                             .Where(m => leg.SortedPossibleAndExistingMovementPeds_ForSignalised.Contains(m.Movement_ped)))
                {
                    var row = new TableRow();
                    // The movement display id fills the first column; the crossing type text fills
                    // the second.
                    row.Cells.Add(createValueCell(siteOutpedestrian.Movement_ped.Display_id, TextAlignment.Left,
                                                enumSITableCellSuperscript.Superscript));

                    // The crossing-type label is chosen from the movement's classification, with
                    // staged crossings labelled by their stage number.
                    if (siteOutpedestrian.Type == enumSIMovementPedestrianMovementTypeClassification.FullCrossing)
                    {
                        row.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeFull") as string, TextAlignment.Left,
                                                    enumSITableCellSuperscript.Superscript));
                    }
                    else if (siteOutpedestrian.Type == enumSIMovementPedestrianMovementTypeClassification.Slip)
                    {
                        row.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeSlip") as string, TextAlignment.Left,
                                                    enumSITableCellSuperscript.Superscript));
                    }
                    else if (siteOutpedestrian.Type == enumSIMovementPedestrianMovementTypeClassification.Staged)
                    {
                        if (siteOutpedestrian.Stage_no == 0) //Stage1
                        {
                            row.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeStage1") as string, TextAlignment.Left,
                                                        enumSITableCellSuperscript.Superscript));
                        }
                        else if (siteOutpedestrian.Stage_no == 1) //Stage2
                        {
                            row.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeStage2") as string, TextAlignment.Left,
                                                        enumSITableCellSuperscript.Superscript));
                        }
                    }
                    else if (siteOutpedestrian.Type == enumSIMovementPedestrianMovementTypeClassification.Diagonal)
                    {
                        row.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeDiagonal") as string, TextAlignment.Left,
                                                    enumSITableCellSuperscript.Superscript));
                    }

                    // Flow is rounded to a whole number with F0, so 123.6 shows as 124, while the
                    // back-of-queue count and distance keep one decimal with F1, so 2.46 shows as
                    // 2.5; the flow cell uses the overload that takes no alignment.
                    row.Cells.Add(createValueCell(siteOutpedestrian.Demand_flow_total.ToString("F0"), enumSITableCellSuperscript.Superscript));
                    row.Cells.Add(createValueCell(siteOutpedestrian.Queue_maxback_mean.ToString("F1"), TextAlignment.Right,
                                                  enumSITableCellSuperscript.Superscript));
                    row.Cells.Add(createValueCell(siteOutpedestrian.Queue_dist_maxback_mean.ToString("F1"), TextAlignment.Right,
                                                  enumSITableCellSuperscript.Superscript));

                    tablerowgroupPeds.Rows.Add(row);
                }
            }

            // The diagonal crossing output is not tied to a leg, so it gets its own heading row
            // and one movement row after all the leg groups, with the same columns as the leg
            // rows.
            var diagonalPedestrian = NetworkSite.SiteOutputset.OutputMovementPed_DiagonalCrossing;

            if (diagonalPedestrian != null)
            {
                var diagonalRow = new TableRow
                {
                    Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush
                };

                // This heading spans every column like the leg headings but sets no vertical
                // padding.
                TableCell tc = new TableCell(new Paragraph(new Run(TryFindResource("reportTimingAnalysisPedMovementsDiagonal") as string)));
                tc.ColumnSpan = tablePedestrianQueues.Columns.Count;

                diagonalRow.Cells.Add(tc);

                tablerowgroupPeds.Rows.Add(diagonalRow);

                var row = new TableRow();
                row.Cells.Add(createValueCell(diagonalPedestrian.Movement_ped.Display_id, TextAlignment.Left,
                                            enumSITableCellSuperscript.Superscript));

                // Same crossing-type lookup as the leg rows, applied to the diagonal output.
                if (diagonalPedestrian.Type == enumSIMovementPedestrianMovementTypeClassification.FullCrossing)
                {
                    row.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeFull") as string, TextAlignment.Left,
                                                enumSITableCellSuperscript.Superscript));
                }
                else if (diagonalPedestrian.Type == enumSIMovementPedestrianMovementTypeClassification.Slip)
                {
                    row.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeSlip") as string, TextAlignment.Left,
                                                enumSITableCellSuperscript.Superscript));
                }
                else if (diagonalPedestrian.Type == enumSIMovementPedestrianMovementTypeClassification.Staged)
                {
                    if (diagonalPedestrian.Stage_no == 0) //Stage1
                    {
                        row.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeStage1") as string, TextAlignment.Left,
                                                    enumSITableCellSuperscript.Superscript));
                    }
                    else if (diagonalPedestrian.Stage_no == 1) //Stage2
                    {
                        row.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeStage2") as string, TextAlignment.Left,
                                                    enumSITableCellSuperscript.Superscript));
                    }
                }
                else if (diagonalPedestrian.Type == enumSIMovementPedestrianMovementTypeClassification.Diagonal)
                {
                    row.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeDiagonal") as string, TextAlignment.Left,
                                                enumSITableCellSuperscript.Superscript));
                }

                // Same number formats as the leg rows: whole-number flow, one decimal for queue
                // count and distance.
                row.Cells.Add(createValueCell(diagonalPedestrian.Demand_flow_total.ToString("F0"), enumSITableCellSuperscript.Superscript));
                row.Cells.Add(createValueCell(diagonalPedestrian.Queue_maxback_mean.ToString("F1"), TextAlignment.Right,
                                              enumSITableCellSuperscript.Superscript));
                row.Cells.Add(createValueCell(diagonalPedestrian.Queue_dist_maxback_mean.ToString("F1"), TextAlignment.Right,
                                              enumSITableCellSuperscript.Superscript));

                tablerowgroupPeds.Rows.Add(row);
            }

            var totalRow = new TableRow
            {
                Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush
            };

            // Site totals come from the first entry of Output_site_pedestrians; First throws
            // InvalidOperationException on an empty sequence, so that collection must hold at
            // least one entry when this runs.
            var sitePedestrian = NetworkSite.SiteOutputset.Output_site_pedestrians.First();

            // The label spans two columns, covering the movement id and crossing type columns, so
            // the three totals line up under flow, queue and distance.
            TableCell totalCell = createSumValueCell(TryFindResource("reportMovementSummaryAllPedestrians") as string, TextAlignment.Left);
            totalCell.ColumnSpan = 2;

            totalRow.Cells.Add(totalCell);
            totalRow.Cells.Add(createSumValueCell(sitePedestrian.Demand_flow_total.ToString("F0")));
            totalRow.Cells.Add(createSumValueCell(sitePedestrian.Queue_maxback_mean.ToString("F1"), TextAlignment.Right));
            totalRow.Cells.Add(createSumValueCell(sitePedestrian.Queue_dist_maxback_mean.ToString("F1"), TextAlignment.Right));

            tablerowgroupPeds.Rows.Add(totalRow);

            // Called last so that every row added above, the total row included, is already in the
            // row group when the padding is applied.
            applyRowLeftRightPadding(tablerowgroupPeds);
        }
        #endregion
    }
}
