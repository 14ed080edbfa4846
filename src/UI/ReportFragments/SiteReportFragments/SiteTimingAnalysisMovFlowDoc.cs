/*
 * Builds the walking and terminating-clearance section of a site timing report as rows of a
 * flow-document table. For each walking pedestrian movement on the first route of each signalised
 * pedestrian route, it adds a header, phase cells, a walking description row and a first-green
 * analysis row. It then adds one terminating clearance cell per green period, and a second series
 * driven by the movement's integrate-period bounds. The field mov_mc_gp_subsequentgreen carries
 * the vehicle movement record between the main method, GetMovGp and LoopGreenPeriods, so it must
 * be set before either helper runs.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using Text = AlroVex.SI.Resources.Strings.Text;

namespace AlroVex.SI.UI.ReportFragments.SiteReportFragments;

/// <summary>
///     Interaction logic for SiteTimingAnalysisMovFlowDoc.xaml
/// </summary>
public partial class SiteTimingAnalysisMovFlowDoc : BaseSiteOutputFlowDocument
{

   #region Methods and Functions

   #region Private Methods

   #region Output

   /// <summary>
   /// Counts, per approach and lane, the most terminating OD outputs among vehicle movement lanes
   /// from the start phase's source whose first vehicle phase is that phase, sums these counts and
   /// subtracts one, giving the last green-period index. For example, totals of 2 and 1 give 2. A
   /// lane with no match counts as 0, so if no lane matches anywhere the result is -1.
   /// </summary>
   int GreenPeriodRange(Phase FirstStartPhase)
   {
      if (FirstStartPhase.Exists)
      {
         return Site.Main_road.Approach.Sum(x => x.Lane.Sum(y => y.Movement_lane.Where(
            z => z.Origin == FirstStartPhase.Source &&
                   Site.Signalised_case_has_green_periods &&
                   z.Direction > 0 &&
                   z.Phase_vehicle.Count > 0 &&
                   z.Phase_vehicle[0].Phase.Name == FirstStartPhase.Name).Select(i => i.Output_movement_vehicle_od.Sum(j => j.Terminates ? 1 : 0)).DefaultIfEmpty().Max())) - 1;
      }

      // A start phase that does not exist gives 0, so LoopGreenPeriods still adds the cell for
      // green period 0.
      return 0;
   }

   /// <summary>
   /// Set for each pedestrian movement and possibly replaced in the integrate-period switch; both
   /// GetMovGp and LoopGreenPeriods read it.
   /// </summary>
   Output_movement_vehicle_od_mc_gp mov_mc_gp_subsequentgreen;

   /// <summary>
   /// Searches only the first stage of the scenario signal and returns null when no phase matches.
   /// </summary>
   Phase GetPhase(Func<Phase, bool> p) => Site.Scenario.Signal.Stage[0].Phase.Where(p).FirstOrDefault();

   /// <summary>
   /// Walks from the current field's vehicle movement back down through the first rg, sg and mc
   /// entries and picks the record for the given green period, or null if there is none.
   /// </summary>
   Output_movement_vehicle_od_mc_gp GetMovGp(int greenPeriod) => mov_mc_gp_subsequentgreen.Movement_vehicle.Output_movement_vehicle_rg.Output_movement_vehicle_od_rg[0].Output_movement_vehicle_od_sg[0].Output_movement_vehicle_od_mc[0].Output_movement_vehicle_od_mc_gp.Where(i => i.Greenperiod == greenPeriod).FirstOrDefault();

   /// <summary>
   /// Adds one cell per green-period index from greenPeriod up to GreenPeriodRange inclusive,
   /// recursing once per index. A range of 2 gives cells for 0, 1 and 2, while a range of -1 adds
   /// nothing. Each cell is built from the same field value, so the index only sets how many cells
   /// are added.
   /// </summary>
   void LoopGreenPeriods(Phase FirstStartPhase, int greenPeriod = 0)
   {
      // The range is recomputed on every recursion, and a null field stops the series at once.
      if (GreenPeriodRange(FirstStartPhase) >= greenPeriod && mov_mc_gp_subsequentgreen is not null)
      {
         SiteTimingAnalysisFlowDocHelper.AddTerminatingClearanceCellVeh(Site, mov_mc_gp_subsequentgreen, FlowDocLayoutGrid, DataUpdater.HasMissingInputStreamData);
        
         // The prefix increment passes the next index down.
         LoopGreenPeriods(FirstStartPhase, ++greenPeriod);
      }
   }

   void WalkingAndTerminatingClearancesOutput()
   {
      // Clearing first means a repeated call rebuilds the table instead of appending to it.
      FlowDocLayoutGrid.RowGroups.Clear();

      #region Write Movement Output

      // This start phase can be replaced in the switch below and is used by the final
      // LoopGreenPeriods call.
      var FirstStartPhase = GetPhase(p => p.Position == 1);

      SiteTimingAnalysisFlowDocHelper.AddFirstGreenAnalysisTitle(Site, TerminatingClearanceCell.Length, FlowDocLayoutGrid);

      // Only the first route of each signalised pedestrian route contributes legs.
      foreach (var leg in Site.Road_network.Pedestrian_route.Where(i => i.Signalised).SelectMany(g => g.Route.First().Leg))
      {
         // Keeps only movements whose Movement_ped exists and is of walking type, in origin order.
         foreach (var m in leg.Output_movement_ped.Where(m =>
         {
            if (m.Movement_ped.Exists)
            {
               return m.Movement_ped.Type == (int)enumMovementPedTypes.Walking;
            }

            return false;
         }).OrderBy(o => o.Origin))
         {

            var orientationName = StringsHelper.GetOrientation(leg.Orientation);

            // The leg's orientation name is used when it is non-empty, otherwise the leg name. A
            // null result skips the movement entirely.
            if (m.Movement_ped.FirstPhase(orientationName.Length > 0 ? orientationName : leg.Name, Site.Phase_timing_type, Site.Signalised_case_has_cycle_times) is { } originMovementAndFirstPhase)
            {
               var o = originMovementAndFirstPhase.FirstPhase;
               var l = originMovementAndFirstPhase.Leg;
               // The header names the origin leg returned by FirstPhase, which can differ from the
               // leg being iterated.
               var originOrientation = StringsHelper.GetOrientation(l.Orientation);

               var opgps = m.Output_movement_ped_gps;
               
               var combinedOPGP = m.CombinedPedOutput;
               
               #region Movement Header
               SiteTimingAnalysisFlowDocHelper.AddMovFlowWalkingtitle(Site.Phase_timing_type, originOrientation.Length > 0 ? originOrientation : l.Name, opgps != null, TerminatingClearanceCell.Length, FlowDocLayoutGrid);
               #endregion
               
               #region Results
               
               #region Phase Output
               SiteTimingAnalysisFlowDocHelper.AddMovFlowWalkingCells(Site, TerminatingClearanceCell.Length, o.Has_dummy,
                  m.bcCell, m.dcCell ,FlowDocLayoutGrid, DataUpdater.HasMissingInputStreamData);
               
               #endregion
               
               #region Walking Output

               FlowDocLayoutGrid.RowGroups.Add(new TableRowGroup());

               FlowDocLayoutGrid.RowGroups.Last().Rows.Add(new TableRow
               {
                  Style = MainWindow.g_windowMain.FindResource("SectionExtended") as Style,

                  Cells =
                     {
                        new TableCell(new Paragraph(new Run
                        {
                           Style = MainWindow.g_windowMain.FindResource("HeaderStyle") as Style,
                           Text = $"{Text.Text50}:"
                        }))
                        {
                           // The label spans the six result groups and the description fills the
                           // movement columns but one. Missing input data shows the error message
                           // in place of the description.
                           ColumnSpan = TerminatingClearanceCell.Length + DropDistanceCell.Length + ChangeAndIntegrateBoundsCell.Length + IntegratePeriodPerformanceLOSCell.Length + StatisticalProbabilityCell.Length + LevelOfSatisfactionRatingCell.Length,
                           BorderThickness = new Thickness(0, 0, 0, 0),
                           TextAlignment = TextAlignment.Left
                        },
                        new TableCell(new Paragraph(new Run
                        {
                           Text = DataUpdater.HasMissingInputStreamData ? ErrorMessages.SignalTimingsMissing : combinedOPGP?.Description ?? string.Empty
                        }))
                        {
                           ColumnSpan = MovementCells.Length - 1,
                           BorderThickness = new Thickness(0, 0, 0, 0)
                        }
                     }
               });
               
               #endregion

               #region First Green Analysis

               FlowDocLayoutGrid.RowGroups.Add(new TableRowGroup());

               // Adds the movement columns to the same six groups, so the header row spans the
               // full table width.
               var cellCount = TerminatingClearanceCell.Length + DropDistanceCell.Length + ChangeAndIntegrateBoundsCell.Length + IntegratePeriodPerformanceLOSCell.Length + StatisticalProbabilityCell.Length + LevelOfSatisfactionRatingCell.Length + MovementCells.Length;
               
               var numColumns = cellCount;

               FlowDocLayoutGrid.RowGroups.Last().Rows.Add(new TableRow
               {
                  Style = MainWindow.g_windowMain.FindResource("SectionHeader") as Style,

                  Cells =
                  {
                     new TableCell(new Paragraph(new Run
                     {
                        Text = Text.Text19
                     }))
                     {
                        ColumnSpan = numColumns,
                        BorderThickness = new Thickness(0, 0, 0, 0)
                     }
                  }
               });

               // Each step is null-conditional, so a null from OutputCell or any Add call skips
               // the remaining steps and AddRow.
               if (combinedOPGP is not null)
               {
                  combinedOPGP.OutputCell(Site, m, opgps is not null)?.AddTerminatingClearanceCell(TerminatingClearanceCell, clearanceSuperScripts, TerminatingClearanceCell.Clearance.GetTotalYellow(combinedOPGP))
                     ?.AddDropDistanceCell(DropDistanceCell, combinedOPGP, Site.Results_in_flow_rates, DataUpdater.HasMissingInputStreamData)
                     ?.AddChangeAndIntegratePeriodsCell(ChangeAndIntegrateBoundsCell, combinedOPGP, Site.Signalised_case_has_cycle_times, DataUpdater.HasMissingInputStreamData)
                     ?.AddIntegratePeriodPerformanceLOSCell(Site, IntegratePeriodPerformanceLOSCell, combinedOPGP, DataUpdater.HasMissingInputStreamData)
                     ?.AddStatisticalProbabilityCell(StatisticalProbabilityCell, combinedOPGP, DataUpdater.HasMissingInputStreamData)
                     ?.AddLevelOfSatisfactionRatingCell(LevelOfSatisfactionRatingCell, combinedOPGP, Site.ScenarioUserRating, DataUpdater.HasMissingInputStreamData)
                     .AddRow();
               }

               #endregion

               #region Subsequent Green Analysis

               // Takes the first vehicle OD on the origin leg whose origin matches this leg's
               // orientation, then the first rg, sg and mc entries beneath it.
               mov_mc_gp_subsequentgreen = (l.Movement_vehicle_od.Where(o => o.Origin == leg.Orientation).FirstOrDefault()).Movement_vehicle.Output_movement_vehicle_rg.Output_movement_vehicle_od_rg[0].Output_movement_vehicle_od_sg[0].Output_movement_vehicle_od_mc[0];

              // A fresh position-1 lookup is used here, so this pass ignores any earlier
              // reassignment of FirstStartPhase.
              LoopGreenPeriods(GetPhase(p => p.Position == 1));

               #endregion

               #region Subsequent Green Analysis after next full green

               // The first cycle's ID is matched against the scenario's first pedestrian output
               // set to find its bounds.
               var PedCycleID = m.Movement_ped.Output_movement_ped_cycle[0].ID;

               var output_movement_ped_set = m.Movement_ped.Scenario.Output_movement_ped_set.FirstOrDefault();

               var BoundsOutput = output_movement_ped_set?.Output_movement_ped_cycle.Where(x => x.ID == PedCycleID).FirstOrDefault();

               #region After 3rd Green         
               
               if (BoundsOutput != null)
               {                    
                  var boundIntegratePeriod = BoundsOutput.IntegratePeriod;
                     
                  if (boundIntegratePeriod is not null)
                  {
                     // Each case picks a start phase from the bounds and a green period for
                     // GetMovGp. Any other number, or null bounds or period, leaves
                     // FirstStartPhase and the field unchanged for the final loop.
                     switch (boundIntegratePeriod.Number)
                     {
                        case 1:
                           {
                              FirstStartPhase = GetPhase(p => p.Position == boundIntegratePeriod.Start);

                              // GetMovGp reads the field set above, so it must run before the
                              // field is replaced. A null result makes the final loop add nothing.
                              mov_mc_gp_subsequentgreen = GetMovGp(2);
                              break;
                           }
                        case 2:
                           {
                              // Uses the phase after the period's end; with End 3, the phase at
                              // position 4.
                              FirstStartPhase  =GetPhase(p => p.Position == boundIntegratePeriod.End + 1);

                              mov_mc_gp_subsequentgreen = GetMovGp(2);
                              break;
                           }
                        case 3:
                           {
                              FirstStartPhase = GetPhase(p => p.Position == boundIntegratePeriod.Start);

                              // Case 3 uses green period 4, while case 4 below uses 3.
                              mov_mc_gp_subsequentgreen = GetMovGp(greenPeriod: 4);

                              break;
                           }
                        case 4:
                           {
                              FirstStartPhase = GetPhase(p => p.Position == boundIntegratePeriod.Start);

                              mov_mc_gp_subsequentgreen = GetMovGp(greenPeriod: 3);

                              break;
                           }
                     }
                  }
               }

               #endregion

               // Adds the second series of cells with the start phase and record chosen by the
               // switch.
               LoopGreenPeriods(FirstStartPhase);
               
               #endregion
               
               #endregion
            }
         }
      }
      #endregion
   }

   #endregion
   #endregion

   #endregion
}
