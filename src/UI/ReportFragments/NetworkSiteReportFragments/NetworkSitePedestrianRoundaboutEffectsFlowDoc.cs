/*
 * Builds a report table of pedestrian effects at roundabout entries, or removes the pedestrian
 * section when the site does not qualify. Each qualifying leg gets a heading row, followed by one
 * row per existing lane destination on its approach lanes. Those rows combine per-lane destination
 * output with figures from the leg's first staged-crossing pedestrian movement and its output.
 * While a network is set, the content is rebuilt whenever the leg-order setting changes, so the
 * rows follow the user's chosen leg order.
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

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteReportFragments
{
    public partial class NetworkSitePedestrianRoundaboutEffectsFlowDoc : BaseNetworkSiteOutputFlowDocument
    {
        public NetworkSitePedestrianRoundaboutEffectsFlowDoc()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Detaches the handler for the old network before attaching it for the new one, so
        /// replacing one network with another leaves a single subscription and each leg-order
        /// change triggers one rebuild.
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

        private void UserSettingsManager_Show_Road_Names_Changed(object sender, System.EventArgs e)
        {
            CreateDocumentContent();
        }

        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, System.EventArgs e)
        {
            CreateDocumentContent();
        }

        protected override void CreateDocumentContent()
        {
            // The table is built only if site output exists, the site is a roundabout with running
            // pedestrian movements, and at least one output leg has a stage-one pedestrian
            // movement. If any of these fails, the else branch runs instead.
            if (SiteOutput != null &&
                NetworkSite.Site.HasRunningMovementPeds &&
                NetworkSite.Site.IsRoundabout &&
                SiteOutput.Output_legs.Any(ol => ol.Leg.MovementPedStage1.Exists))
            {
                // Rows are cleared first because this method runs again on every leg-order change;
                // without this, each rebuild would append a duplicate set of rows.
                tablerowgroupPeds.Rows.Clear();

                // Leg sequence comes from the user's report options: the leg order, the starting
                // leg, and whether legs are paired together.
                foreach (Output_leg outputleg in SiteOutput.SortedOutput_Legs_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports))
                {

                    // Legs without a stage-one pedestrian movement or without approach lanes
                    // produce neither a heading nor data rows.
                    if (outputleg.Leg.MovementPedStage1.Exists && outputleg.SortedOutputApproachLanes.Count() >= 1)
                    {
                        // Leg heading
                        TableRow tableRowNameLeg = new TableRow();
                        //Heading row
                        tableRowNameLeg.Background =
                            TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
                        // The orientation label is looked up through a resource key built from the
                        // enum value. If the key is missing, TryFindResource returns null and the
                        // interpolation leaves the text before the colon empty.
                        tableRowNameLeg.Cells.Add(new TableCell(new Paragraph(new Run($"{TryFindResource($"enumLegOrientation_{outputleg.Orientation}")}: {outputleg.Leg.Name}"))
                        {
                            Padding = new Thickness(0, 2.0, 0, 2.0),
                        })
                        {
                            // The heading cell spans every column so the leg name reads as a band
                            // across the table.
                            ColumnSpan = tablePedestrianRoundaboutEffects.Columns.Count
                        });
                        tablerowgroupPeds.Rows.Add(tableRowNameLeg);

                        // The staged-crossing movement with stage number 0 that starts at this leg
                        // is looked up once per leg. Its opposing pedestrian factor is then
                        // repeated on every lane row of that leg.
                        Movement_ped moveOD = SiteOutput.Site.SortedMovementPeds
                           .FirstOrDefault(o => o.IsStagedCrossing && o.Stage_no == 0 && o.OriginLeg == outputleg.Leg);

                        // This is the output counterpart of the same movement, also looked up once
                        // per leg. Its demand totals are repeated on each lane row below.
                        Output_movement_ped outputMovementLeg = this.SiteOutput.CurrentVersionOutputMovementPeds
                            .FirstOrDefault(o => o.Movement_ped.IsStagedCrossing && o.Movement_ped.Stage_no == 0 && o.Movement_ped.OriginLeg == outputleg.Leg);

                        if (outputleg.Leg.SortedExistingMovementPeds.Any())
                        {
                            foreach (Output_lane outputLane in outputleg.SortedOutputApproachLanes
                                .OrderBy(l => l.Laneno))
                            {
                                foreach (Output_lane_od outputLaneOD in outputLane.Output_lane_ods)
                                {
                                    if (outputLaneOD.Calc_exists)
                                    {
                                        TableRow tr = new TableRow();
                                        // Lane numbers are stored from zero but shown from one, so
                                        // Laneno 0 appears as "1".
                                        tr.Cells.Add(this.createValueCell(
                                            (outputLane.Laneno + 1).ToString(),
                                            TextAlignment.Left,
                                            enumSITableCellSuperscript.Superscript));
                                        // The movement name is taken from the leg's vehicle
                                        // origin-destination movement whose destination matches
                                        // this lane's destination.
                                        tr.Cells.Add(this.createValueCell(
                                              outputleg.Leg.SortedExistingMovVehODs.FirstOrDefault(i => i.Destination == outputLaneOD.Destination).ODMovName,
                                              TextAlignment.Left,
                                              enumSITableCellSuperscript.Superscript));
                                        // Flows are rounded to whole numbers, so a total of 123.6
                                        // is shown as "124".
                                        tr.Cells.Add(this.createValueCell(outputMovementLeg
                                                .Demand_flow_total.ToString("F0"),
                                            TextAlignment.Right,
                                            enumSITableCellSuperscript.Superscript));
                                        tr.Cells.Add(this.createValueCell(outputMovementLeg.Demand_flow_total_adj.ToString("F0"),
                                            TextAlignment.Right,
                                            enumSITableCellSuperscript.Superscript));
                                        // The factor is shown with two decimals, so 0.8 appears as
                                        // "0.80".
                                        tr.Cells.Add(
                                            this.createValueCell(moveOD.Opposing_ped_factor.ToString("F2"),
                                                TextAlignment.Center,
                                                enumSITableCellSuperscript.Superscript));
                                        tr.Cells.Add(
                                            this.createValueCell(outputLaneOD.Opposing_flow.ToString("F0"),
                                                TextAlignment.Center,
                                                enumSITableCellSuperscript.Superscript));
                                        tr.Cells.Add(
                                            this.createValueCell(outputLaneOD.Opposing_flow_pcu.ToString("F0"),
                                                TextAlignment.Center,
                                                enumSITableCellSuperscript.Superscript));
                                        // The entry adjustment factor is shown with three
                                        // decimals, so 0.95 appears as "0.950".
                                        tr.Cells.Add(
                                            this.createValueCell(
                                                outputLaneOD.Rou_ped_entry_adj_factor.ToString("F3"),
                                                TextAlignment.Center,
                                                enumSITableCellSuperscript.Superscript));

                                        tablerowgroupPeds.Rows.Add(tr);
                                    }
                                }
                            }
                        }
                    }
                }

                // Left and right padding is applied once, after every row has been added, so it
                // covers the heading rows and the data rows alike.
                applyRowLeftRightPadding(tablerowgroupPeds);
            }
            else
            {
                // When the site does not qualify, the whole pedestrian section is taken out of the
                // document's blocks rather than left as an empty table.
                Blocks.Remove(this.sectionPedestrian);
            }
        }
    }
}
