/*
 * Builds the roundabout pedestrian-effects table in a report flow document. For each leg with a
 * first-stage pedestrian crossing, it adds a heading row for the leg, then one row per calculated
 * lane destination with demand flows, the opposing pedestrian factor, opposing flows and the entry
 * adjustment factor. The table is rebuilt when the leg-order option changes; that subscription
 * follows the Site property. Sites that fail the conditions lose the pedestrian section entirely.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.ReportFragments.SiteReportFragments
{

    /// <summary>
    /// Interaction logic for SitePedestrianRoundaboutEffectsFlowDoc.xaml
    /// </summary>
    public partial class SitePedestrianRoundaboutEffectsFlowDoc : BaseSiteOutputFlowDocument
    {
        #region Initialisation and other event handling

        public SitePedestrianRoundaboutEffectsFlowDoc()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Moves the leg-order subscription from the old site to the new one, so handlers do not
        /// pile up across site changes and trigger repeated rebuilds.
        /// </summary>
        protected override void SitePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            if (args.OldValue != null)
            {
                UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Show_Road_Names_Changed;
            }

            base.SitePropertyChanged(args);

            if (args.NewValue != null)
            {
                UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Show_Road_Names_Changed;
            }
        }
        /// <summary>
        /// Handle situations where user switches between show road names or, for example, legs 1 2 3 4 or legs 4 3 2 1.
        /// </summary>
        private void UserSettingsManager_Show_Road_Names_Changed(object sender, System.EventArgs e)
        {
            // A full rebuild is needed because leg order and leg labels appear in every heading
            // row.
            CreateDocumentContent();
        }

        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, System.EventArgs e)
        {
            CreateDocumentContent();
        }

        #endregion

        protected override void CreateDocumentContent()
        {
            string naText = TryFindResource("reportValueNAText") as string;

            TableRow tablerow;
            TableCell tablecell;

            SortedDictionary<string, string> sd = new SortedDictionary<string, string>();

            // The table is filled only when all of these hold: the site is a roundabout, it has
            // running pedestrian movements, output exists, and at least one output leg has an
            // existing first-stage pedestrian crossing.
            if (Site.IsRoundabout && Site.HasRunningMovementPeds && Outputset != null &&
                Outputset.Output_legs.Any(ol => ol.Leg.MovementPedStage1.Exists))
            {
                // Existing rows are cleared first because this method runs again on each settings
                // change, and rows would otherwise be appended twice.
                this.tablerowgroupPeds.Rows.Clear();

                // Legs follow the user's report ordering, starting leg and pairing options, not
                // their stored order.
                foreach (Output_leg outputleg in Outputset.SortedOutput_Legs_User_Settings(
                    UserSettingsManager.Options_Interface.LegOrderInReports,
                    UserSettingsManager.Options_Interface.StartingLegInReports,
                    UserSettingsManager.Options_Interface.PairLegsTogetherInReports))
                {
                    // Legs with no approach lanes get no heading and no rows.
                    if (outputleg.SortedOutputApproachLanes.Count() < 1) continue;

                    if (outputleg.Leg.SortedExistingMovementPeds.Any() && outputleg.Leg.MovementPedStage1.Exists)
                    {
                        tablerow = new TableRow();
                        tablerow.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;

                        // The heading reads "orientation: leg name". The orientation text is
                        // looked up by a resource key built from the enum value.
                        tablecell = new TableCell(new Paragraph(new Run(string.Format("{0}: {1}",
                                TryFindResource("enumLegOrientation_" + outputleg.Orientation.ToString()),
                                outputleg.Leg.Name)))
                            { Padding = new Thickness(0, 2, 0, 2) });
                        // The heading cell spans every column of the table, so it sits as a
                        // full-width separator above the leg's lane rows.
                        tablecell.ColumnSpan = this.tablePedestrianRoundaboutEffects.Columns.Count;
                        tablerow.Cells.Add(tablecell);
                        this.tablerowgroupPeds.Rows.Add(tablerow);

                        // The first staged crossing from this leg with stage number 0 supplies the
                        // opposing pedestrian factor. The same factor is shown on every lane row
                        // of the leg.
                        Movement_ped ped = Outputset.Site.SortedMovementPeds
                            .FirstOrDefault(o => 
                                o.OriginLeg == outputleg.Leg && 
                                o.IsStagedCrossing &&
                                o.Stage_no == 0);

                        // This is the output for that same stage-0 crossing. Its total and
                        // adjusted demand flows are repeated on each lane row of the leg.
                        Output_movement_ped opp1 = Outputset.CurrentVersionOutputMovementPeds
                            .FirstOrDefault(o => 
                                o.Movement_ped.OriginLeg == outputleg.Leg &&
                                o.Movement_ped.IsStagedCrossing &&
                                o.Movement_ped.Stage_no == 0);

                        // Lanes are ordered by their zero-based number. The label adds one, so
                        // lane 0 shows as "1".
                        foreach (Output_lane outputlane in outputleg.SortedOutputApproachLanes.OrderBy(l => l.Laneno))
                        { 
                            foreach (Output_lane_od outputLaneOD in outputlane.Output_lane_ods)
                            {
                                // Destinations without calculated results are skipped, so a lane
                                // can contribute zero rows or several.
                                if (!outputLaneOD.Calc_exists) continue;

                                tablerow = new TableRow();
                                int laneNo = outputlane.Laneno + 1;
                                tablerow.Cells.Add(createValueCell(laneNo.ToString(), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                // The movement name comes from the first existing vehicle movement
                                // on this leg that goes to the same destination as the lane row.
                                var movement = outputleg.Leg.SortedExistingMovVehODs
                                    .FirstOrDefault(i => 
                                        i.Destination == outputLaneOD.Destination ) ;
                                
                                tablerow.Cells.Add(createValueCell(movement.ODMovName, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                // The format strings set precision: F0 rounds flows to whole
                                // numbers (e.g. 412.6 becomes "413"), F2 is used for the
                                // pedestrian factor, and F3 for the entry adjustment factor (e.g.
                                // 0.8765 becomes "0.877").
                                tablerow.Cells.Add(createValueCell(opp1.Demand_flow_total.ToString("F0"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                tablerow.Cells.Add(createValueCell(opp1.Demand_flow_total_adj.ToString("F0"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                tablerow.Cells.Add(createValueCell(ped.Opposing_ped_factor.ToString("F2"), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                tablerow.Cells.Add(createValueCell(outputLaneOD.Opposing_flow.ToString("F0"), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                tablerow.Cells.Add(createValueCell(outputLaneOD.Opposing_flow_pcu.ToString("F0"), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                tablerow.Cells.Add(createValueCell(outputLaneOD.Rou_ped_entry_adj_factor.ToString("F3"), TextAlignment.Center, enumSITableCellSuperscript.Superscript));

                                this.tablerowgroupPeds.Rows.Add(tablerow);
                            }
                        }
                    }
                }

                // Padding is applied once, after every row exists, so heading rows and lane rows
                // are all covered.
                applyRowLeftRightPadding(this.tablerowgroupPeds);
            }
            else
                // No pedestrian effects
                Blocks.Remove(sectionPedestrian);
        }
    }
}
