/*
 * Builds a report table of pedestrian queue results for the sites of a network and rebuilds it
 * whenever the scheme, the report template fragment or the leg-order setting changes.
 * CreateDocumentContent clears the row group and walks the sorted network sites. For each site it
 * adds a name row, a header row per leg with one row per pedestrian movement, an optional
 * diagonal-crossing section and an all-pedestrians summary row. The leg-order handler is moved
 * from the old scheme to the new one around the base call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteCCGReportFragments {
    public partial class AssignNetworkSiteCCGQueueAnalysisPedestrianFlowDoc : BaseNetworkCCGOutputFlowDocument {

        public AssignNetworkSiteCCGQueueAnalysisPedestrianFlowDoc() : base() {
            InitializeComponent();
        }

        /// <summary>
        /// Detaches the leg-order handler before the base call when there was an old scheme, and
        /// attaches it after when there is a new one. Without the detach, each scheme change would
        /// add another subscription and the table would be rebuilt several times per setting
        /// change. The handler is attached to the leg-order event despite its name.
        /// </summary>
        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args) {

            if (args.OldValue != null) {
                UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Show_Road_Names_Changed;
            }

            base.AssignSchemePropertyChanged(args);

            if (args.NewValue != null) {
                UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Show_Road_Names_Changed;
            }

        }

        /// <summary>
        /// The base handles the template change first, so the rebuild sees the new fragment.
        /// </summary>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args) {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            CreateDocumentContent();
        }

        private void UserSettingsManager_Show_Road_Names_Changed(object sender, EventArgs e) {
            CreateDocumentContent();
        }

        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e) {
            CreateDocumentContent();
        }

        /// <summary>
        /// Nothing is built until a scheme with network output exists, so the table keeps its
        /// previous rows in that case.
        /// </summary>
        protected override void CreateDocumentContent() {

            if (AssignScheme == null) return;
            if (AssignScheme.NetworkOutput == null) return;

            // A Units value of 1 selects the feet unit string for the distance column header; any
            // other value selects metres.
            if (NetworkCCG.Network.Units == 1) {
                runPedPercentileBackQueueDistanceUnit.Text = TryFindResource("unitstring_Ft") as string;
            } else {
                runPedPercentileBackQueueDistanceUnit.Text = TryFindResource("unitstring_M") as string;
            }

            // Clearing first keeps repeated rebuilds from stacking duplicate rows.
            tablerowgroupPeds.Rows.Clear();

            IEnumerable<NetworkSite> sortedNetworkSites = NetworkCCG.SortedNetworkSites;
            foreach (var networkSite in sortedNetworkSites) {
                TableRow tr = new TableRow();

                // The site name row is added before the site is checked and spans every column of
                // the table.
                TableCell namecell = createSiteNameCell(networkSite.Site);
                namecell.ColumnSpan = tablePedestrianQueues.Columns.Count;
                namecell.Padding = new Thickness(0, 3, 0, 3);
                tr.Cells.Add(namecell);
                tablerowgroupPeds.Rows.Add(tr);

                var outputset = AssignScheme.GetNetworkSiteOutputset(networkSite);
                // When there is no output set, the name row stays in the table with no data rows
                // under it.
                if (networkSite == null || outputset == null) continue;

                // Sites that are not signalised, have no running pedestrian movements, or have
                // only zebra movements are dropped, and the name row added above is removed again.
                if (!networkSite.Site.IsSignals || !networkSite.Site.HasRunningMovementPeds || networkSite.Site.HasZebraMovementPedsOnly) {
                    tablerowgroupPeds.Rows.Remove(tr);
                    continue;
                }

                var sortedPMs = outputset.SortedOutputMovementPeds;

                // Legs follow the user's report ordering settings, and only legs with a signalised
                // pedestrian movement get a section. The header text comes from the resource keyed
                // by "enumLegOrientation_" plus the orientation, followed by the leg name.
                foreach (var leg in networkSite.Site.SortedLegs_Sort_By_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports).Where(leg => leg.HasSignalisedPedMov)) {
                    var TrLink0 = new TableRow();
                    TrLink0.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
                    TrLink0.Cells.Add(new TableCell(new Paragraph(new Run(string.Format("{0}: {1}", TryFindResource("enumLegOrientation_" + leg.Orientation), leg.Name)))) {
                        Padding = new Thickness(0, 3, 0, 3),
                        ColumnSpan = tablePedestrianQueues.Columns.Count
                    });
                    tablerowgroupPeds.Rows.Add(TrLink0);
                    // Movements keep the output set's sort order and are filtered to those the leg
                    // lists. A movement listed by two legs would appear under both.
                    foreach (var item in sortedPMs.Where(m => leg.SortedPossibleAndExistingMovementPeds_ForSignalised.Contains(m.Movement_ped))) {
                        var TrLink1 = new TableRow();
                        TrLink1.Cells.Add(createValueCell(item.Movement_ped.Display_id, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        // Crossing type maps 1 to full, 2 to slip and 4 to diagonal. Type 3 is
                        // split by stage number, where 0 gives stage 1 and 1 gives stage 2. For
                        // any other type, or a type 3 with another stage number, no cell is added,
                        // so the later value cells shift one column left.
                        if ((int)item.Type == 1) {
                            TrLink1.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeFull") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        } else if ((int)item.Type == 2) {
                            TrLink1.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeSlip") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        } else if ((int)item.Type == 3) {
                            if (item.Stage_no == 0) {
                                TrLink1.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeStage1") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            } else if (item.Stage_no == 1) {
                                TrLink1.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeStage2") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            }
                        } else if ((int)item.Type == 4) {
                            TrLink1.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeDiagonal") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        }
                        // Demand is shown with no decimals, and queue and distance with one
                        // decimal, right-aligned. For example, 12.46 is shown as "12.5" and 80.6
                        // as "81".
                        TrLink1.Cells.Add(createValueCell(item.Demand_flow_total.ToString("F0"), enumSITableCellSuperscript.Superscript));
                        TrLink1.Cells.Add(createValueCell(item.Queue_maxback_mean.ToString("F1"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        TrLink1.Cells.Add(createValueCell(item.Queue_dist_maxback_mean.ToString("F1"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        tablerowgroupPeds.Rows.Add(TrLink1);
                    }
                }

                // The diagonal crossing is reported once per site, after all legs, under its own
                // header row, with the same type mapping and number formats as the leg rows.
                Output_movement_ped coutput_movement_ped = outputset.OutputMovementPed_DiagonalCrossing;
                if (coutput_movement_ped != null) {
                    var trDiagonalHeader = new TableRow();
                    trDiagonalHeader.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
                    TableCell diagonalHeaderCell = new TableCell(new Paragraph(new Run(TryFindResource("reportTimingAnalysisPedMovementsDiagonal") as string)));
                    diagonalHeaderCell.ColumnSpan = tablePedestrianQueues.Columns.Count;
                    trDiagonalHeader.Cells.Add(diagonalHeaderCell);
                    tablerowgroupPeds.Rows.Add(trDiagonalHeader);

                    var trDiagonal = new TableRow();
                    trDiagonal.Cells.Add(createValueCell(coutput_movement_ped.Movement_ped.Display_id, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                    if ((int)coutput_movement_ped.Type == 1) {
                        trDiagonal.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeFull") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                    } else if ((int)coutput_movement_ped.Type == 2) {
                        trDiagonal.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeSlip") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                    } else if ((int)coutput_movement_ped.Type == 3) {
                        if (coutput_movement_ped.Stage_no == 0) {
                            trDiagonal.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeStage1") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        } else if (coutput_movement_ped.Stage_no == 1) {
                            trDiagonal.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeStage2") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        }
                    } else if ((int)coutput_movement_ped.Type == 4) {
                        trDiagonal.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeDiagonal") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                    }
                    trDiagonal.Cells.Add(createValueCell(coutput_movement_ped.Demand_flow_total.ToString("F0"), enumSITableCellSuperscript.Superscript));
                    trDiagonal.Cells.Add(createValueCell(coutput_movement_ped.Queue_maxback_mean.ToString("F1"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    trDiagonal.Cells.Add(createValueCell(coutput_movement_ped.Queue_dist_maxback_mean.ToString("F1"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    tablerowgroupPeds.Rows.Add(trDiagonal);
                }

                // The tr variable is reused for the summary row, since the name row has already
                // been added or removed.
                tr = new TableRow();
                tr.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
                // First() throws when the site has no pedestrian summary entries, which stops the
                // whole rebuild.
                var outputsiteped = outputset.Output_site_pedestrians.First();
                TableCell label = createSumValueCell(TryFindResource("reportMovementSummaryAllPedestrians") as string, TextAlignment.Left);
                // The label spans the movement and type columns, so the three totals line up under
                // demand, queue and distance.
                label.ColumnSpan = 2;
                tr.Cells.Add(label);
                tr.Cells.Add(createSumValueCell(outputsiteped.Demand_flow_total.ToString("F0")));
                tr.Cells.Add(createSumValueCell(outputsiteped.Queue_maxback_mean.ToString("F1"), TextAlignment.Right));
                tr.Cells.Add(createSumValueCell(outputsiteped.Queue_dist_maxback_mean.ToString("F1"), TextAlignment.Right));
                tablerowgroupPeds.Rows.Add(tr);
            }
            // Left and right padding is applied once, after all sites, to every row in the group.
            applyRowLeftRightPadding(tablerowgroupPeds);

        }
    }
}
