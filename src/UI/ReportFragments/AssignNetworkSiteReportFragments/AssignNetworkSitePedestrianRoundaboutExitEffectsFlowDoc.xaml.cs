/*
 * Builds the report table of pedestrian effects at roundabout exits. For each exit leg with a
 * stage-2 pedestrian movement, it shows the stage-1 crossing's demand flows and opposing factor
 * next to the leg's exit conflict-zone length, gap, headway, capacity and exiting flow. The table
 * is rebuilt whenever the leg-order user setting changes, but only while a network is assigned,
 * because the handler is attached and detached as the network property changes. If the site is not
 * a roundabout with such movements, the whole pedestrian section is removed from the document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteReportFragments
{
    /// <summary>
    /// Interaction logic for AssignNetworkSitePedestrianRoundaboutExitEffectsFlowDoc.xaml
    /// </summary>
    public partial class AssignNetworkSitePedestrianRoundaboutExitEffectsFlowDoc : BaseNetworkSiteOutputFlowDocument
    {
        public AssignNetworkSitePedestrianRoundaboutExitEffectsFlowDoc()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Detaches the handler from the old network before the base handles the change, and
        /// attaches it only after, once a new network is present. This keeps at most one
        /// subscription alive, so one settings change triggers one rebuild.
        /// </summary>
        protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            if (args.OldValue != null)
            {
                UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Show_Road_Names_Changed;
            }

            base.NetworkPropertyChanged(args);

            if (args.NewValue != null)
            {
                UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Show_Road_Names_Changed;
            }
        }

        private void UserSettingsManager_Show_Road_Names_Changed(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        protected override void CreateDocumentContent()
        {
            TryFindResource("reportValueNAText");
            var keyValueList = new SortedDictionary<string, string>();

            if (NetworkSite.Site.IsRoundabout && NetworkSite.Site.HasRunningMovementPeds && SiteOutput != null
                && SiteOutput.Output_legs.Any(o => o.Leg.MovementPedStage2.Exists))
            {
                // Clears rows from any earlier build so that a rebuild replaces the table instead
                // of appending to it.
                tablerowgroupPeds.Rows.Clear();

                // Legs follow the user's report settings for leg order, starting leg and pairing,
                // so the table order matches the other reports.
                foreach (Output_leg ol in SiteOutput.SortedOutput_Legs_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, 
                    UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports))
                {
                    // Legs with no exit lanes are skipped; this also keeps the per-lane division
                    // below from dividing by zero.
                    if (ol.SortedOutputExitLanes.Count() < 1) continue;

                    if (ol.Leg.MovementPedStage2.Exists)
                    {
                        if (ol.Leg.SortedExistingMovementPeds.Any())
                        {
                            // Header row labelling the leg by its orientation text and name; it
                            // spans every column of the table.
                            var tableRow = new TableRow { Background = TryFindResource("outputReportBrushTableRowAlternBackground") as System.Windows.Media.Brush };

                            tableRow.Cells.Add(new TableCell(new Paragraph(new Run($"{TryFindResource("enumLegOrientation_" + ol.Orientation)}: {ol.Leg.Name}")) { Padding = new Thickness(0, 2, 0, 2) })
                            {
                                ColumnSpan = tablePedestrianRoundaboutEffects.Columns.Count
                            });


                            tablerowgroupPeds.Rows.Add(tableRow);

                            // Picks the first stage of the staged crossing that starts at this
                            // leg. The movement supplies the opposing factor, and its output
                            // record supplies the flows.
                            Movement_ped mp = SiteOutput.Site.SortedMovementPeds.FirstOrDefault(o => o.IsStagedCrossing && o.OriginLeg == ol.Leg && o.Stage_no == 1);
                            Output_movement_ped op = SiteOutput.CurrentVersionOutputMovementPeds.FirstOrDefault(o => o.Movement_ped.IsStagedCrossing && o.Movement_ped.OriginLeg == ol.Leg && o.Movement_ped.Stage_no == 1);

                            var tr = new TableRow();
                            tr.Cells.Add(createValueCell(op.Demand_flow_total.ToString("F0"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                            tr.Cells.Add(createValueCell(op.Demand_flow_total_adj.ToString("F0"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                            tr.Cells.Add(createValueCell(mp.Opposing_ped_factor.ToString("F2"), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                            tr.Cells.Add(createValueCell(ol.Rou_exit_peds_conflict_zone_len.ToString("F2"), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                            tr.Cells.Add(createValueCell(ol.Rou_exit_peds_crit_gap.ToString("F2"), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                            tr.Cells.Add(createValueCell(ol.Rou_exit_peds_followup_hdwy.ToString("F2"), TextAlignment.Center, enumSITableCellSuperscript.Superscript));

                            tr.Cells.Add(createValueCell(ol.Rou_exit_peds_lane_capacity.ToString("F0"), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                            tr.Cells.Add(createValueCell(ol.Exiting_flow_capconstr.ToString("F0"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                            // Exiting flow is spread evenly over the leg's exit lanes; for
                            // example, 900 over 2 exit lanes shows 450.
                            tr.Cells.Add(createValueCell((ol.Exiting_flow_capconstr / ol.SortedOutputExitLanes.Count()).ToString("F0"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));

                            tablerowgroupPeds.Rows.Add(tr);

                        }
                    }

                }

                // Padding is applied once all rows exist, so every generated row receives it.
                base.applyRowLeftRightPadding(tablerowgroupPeds);
            }
            else
            {
                this.Blocks.Remove(sectionPedestrian);
            }
        }

    }
}
