/*
 * Builds a report table for roundabout legs that have a second-stage pedestrian crossing. For each
 * such leg it shows the stage-one pedestrian demand, the opposing pedestrian factor, the exit-side
 * gap values, the lane capacity and the capacity-constrained exiting flow. Rows are rebuilt from
 * scratch on every CreateDocumentContent call. Changing the Site property ties the rebuild to the
 * leg-order setting event, so the table follows the user's chosen leg order. When the site does
 * not qualify, the whole pedestrian section is dropped instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;

using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.ReportFragments.SiteReportFragments
{
    /// <summary>
    /// Interaction logic for SitePedestrianRoundaboutExitEffectsFlowDoc.xaml
    /// </summary>
    public partial class SitePedestrianRoundaboutExitEffectsFlowDoc : BaseSiteOutputFlowDocument
    {
        public SitePedestrianRoundaboutExitEffectsFlowDoc()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The handler is unhooked when a previous site is replaced and hooked when a new one is
        /// set. This keeps a single subscription per attached site and stops a detached document
        /// from rebuilding itself.
        /// </summary>
        protected override void SitePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SitePropertyChanged(args);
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
        /// This handler is attached to the leg-order change event and simply rebuilds the whole
        /// table.
        /// </summary>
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
            // Output is produced only for a roundabout that has running pedestrian movements and
            // an output set, and only when at least one leg has a second-stage pedestrian
            // crossing.
            if (Site.HasRunningMovementPeds && Outputset != null && Site.IsRoundabout
                && Outputset.Output_legs.Any(ol => ol.Leg.MovementPedStage2.Exists))
            {
                // Clearing first makes each rebuild replace the rows rather than append a second
                // copy.
                tablerowgroupPeds.Rows.Clear();
                // Leg order, starting leg and pairing all come from the interface options, so a
                // setting change reorders the rows on the next rebuild.
                foreach (var outputleg in Outputset.SortedOutput_Legs_User_Settings(
                    UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports))
                {
                    if (outputleg.Leg.SortedExistingMovementPeds.Any())
                    {
                        // A leg with no exit lanes is skipped. This also keeps the per-lane
                        // division further down from dividing by a zero lane count.
                        if (outputleg.SortedOutputExitLanes.Count() < 1)
                        { continue; }

                        if (outputleg.Leg.MovementPedStage2.Exists)
                        {
                            // Each leg gets a header row that spans every table column and is
                            // labelled as the orientation resource text, then a colon, then the
                            // leg name.
                            var tableRow1 = new TableRow();
                            tableRow1.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as System.Windows.Media.Brush;
                            tableRow1.Cells.Add(new TableCell(new System.Windows.Documents.Paragraph(
                                    new System.Windows.Documents.Run(
                                        string.Format("{0}: {1}",TryFindResource("enumLegOrientation_" + outputleg.Orientation.ToString()), outputleg.Leg.Name)))
                                {
                                    Padding = new System.Windows.Thickness(0, 2, 0, 2)
                                })
                            { ColumnSpan = tablePedestrianRoundaboutEffects.Columns.Count });
                            tablerowgroupPeds.Rows.Add(tableRow1);

                            // Both lookups pick stage 1 of this leg's staged crossing. The site
                            // movement supplies the opposing factor, and the output movement
                            // supplies the demand flows.
                            var pedMovement = Outputset.Site.SortedMovementPeds.FirstOrDefault(o => o.IsStagedCrossing && o.OriginLeg == outputleg.Leg && o.Stage_no == 1);
                            var outputPedMovement = Outputset.CurrentVersionOutputMovementPeds.FirstOrDefault(o => o.Movement_ped.OriginLeg == outputleg.Leg && o.Movement_ped.IsStagedCrossing && o.Movement_ped.Stage_no == 1);

                            var tableRow2 = new TableRow();
                            tableRow2.Cells.Add(createValueCell(outputPedMovement.Demand_flow_total.ToString("F0"), System.Windows.TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                            tableRow2.Cells.Add(createValueCell(outputPedMovement.Demand_flow_total_adj.ToString("F0"), System.Windows.TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                            tableRow2.Cells.Add(createValueCell(pedMovement.Opposing_ped_factor.ToString("F2"), System.Windows.TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            tableRow2.Cells.Add(createValueCell(outputleg.Rou_exit_peds_conflict_zone_len.ToString("F2"), System.Windows.TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            tableRow2.Cells.Add(createValueCell(outputleg.Rou_exit_peds_crit_gap.ToString("F2"), System.Windows.TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            tableRow2.Cells.Add(createValueCell(outputleg.Rou_exit_peds_followup_hdwy.ToString("F2"), System.Windows.TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            tableRow2.Cells.Add(createValueCell(outputleg.Rou_exit_peds_lane_capacity.ToString("F0"), System.Windows.TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            tableRow2.Cells.Add(createValueCell((outputleg.Exiting_flow_capconstr).ToString("F0"), System.Windows.TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                            // Per-lane exiting flow is the leg total split evenly across its exit
                            // lanes, so 900 over 2 lanes shows 450.
                            tableRow2.Cells.Add(createValueCell((outputleg.Exiting_flow_capconstr/ outputleg.SortedOutputExitLanes.Count()).ToString("F0"), System.Windows.TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                            tablerowgroupPeds.Rows.Add(tableRow2);

                        }
                    }
                }
                // Padding is applied only after all rows are added, so every generated cell
                // receives it.
                applyRowLeftRightPadding(tablerowgroupPeds);
            }
            else
            {
                // When the conditions fail, the pedestrian section is taken out of the document
                // rather than left empty.
                this.Blocks.Remove(sectionPedestrian);
            }
        }
    }
}
