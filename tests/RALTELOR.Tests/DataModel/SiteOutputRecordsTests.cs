using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using Xunit;

namespace RALTELOR.Tests.DataModel
{
    public partial class SiteTests
    {
        /// <summary>
        /// Under Use multiple sequences each sequence gets a record of its own run, found by the
        /// pages as the sequence at its position; the critical path holds the movement of the
        /// largest flow over the phases it runs in.
        /// </summary>
        [Fact]
        public void ProcessingSignalsWritesARunOfEachSequenceAndTheCriticalPath()
        {
            Site site = AddSite();
            Sequence sequence = site.SiteSequences.Single();
            sequence.Cycle_time_option = 2;
            sequence.Usergiven_cycle_time = 100;
            // The first phase runs the movements to the north and east, the second the one to the west.
            foreach ((int phase, enumSILegOrientations destination) in new[] { (0, enumSILegOrientations.North), (0, enumSILegOrientations.East), (1, enumSILegOrientations.West) })
                foreach (Phasemovement_vehicle movement in sequence.SortedPhases.ElementAt(phase).CurrentVersionPhaseMovementVehicles.Where(m => m.Movement_vehicle_origin == enumSILegOrientations.South && m.Movement_vehicle_destination == destination))
                    movement.Running = true;
            site.CloneSequence(sequence, 1, 1).Usergiven_cycle_time = 60;
            site.Is_multi_sequence_enabled = true;
            Movement_vehicle_od through = site.SortedExistingMovVehODs.Single(m => m.Origin == enumSILegOrientations.South && m.Destination == enumSILegOrientations.North);
            through.ExistingMovVehODMCs.Single(m => m.MC_class == 1).Volume = 700;
            through.CalculateTotalVolume();

            site.Process();

            Outputset outputset = site.Outputset_Mostrecent;
            Assert.Equal(new[] { (100f, 100f), (60f, 60f) }, outputset.Output_multisequence_analyses.OrderBy(r => r.Seq_position)
                .Select(r => (r.Cycle_time, site.SiteSequences.Single(s => s.Position == r.Seq_position).Usergiven_cycle_time)));
            Output_multisequence_analysis current = outputset.Output_multisequence_analyses.Single(r => r.Seq_position == outputset.CurrentOutputSequence.Position);
            Assert.Equal(outputset.OutputSiteVehicle.Delay_control_average, current.Delay_control_average, 3);
            Assert.Equal(outputset.OutputSiteVehicle.Deg_satn, current.Deg_satn, 3);

            // Each phase's movement of the largest flow, over the phase it runs in.
            List<Output_phase> phases = outputset.CurrentOutputSequence.SortedOutputPhases.ToList();
            Assert.Equal(new[] { (1, enumSILegOrientations.North, 0, 0, phases[0].Displayed_green_time), (1, enumSILegOrientations.West, 1, 1, phases[1].Displayed_green_time) },
                Assert.Single(outputset.Output_phase_mov_timing_paths).Output_phase_mov_timing_path_movs.OrderBy(m => m.Position)
                    .Select(m => (m.Mov_type, (enumSILegOrientations)m.Destination, m.Start_phase, m.End_phase, m.Green_time)));
            Assert.Equal(2, AlroVex.SI.UI.ReportFragments.CriticalMovementsHelper.GenerateCriticalMovementDisplay(outputset).Count);
            // The critical movement diagram and timing pages take the path's green periods as critical.
            Assert.Equal(outputset.Output_phase_mov_timing_paths.Single().Output_phase_mov_timing_path_movs.OrderBy(m => m.Start_phase).Select(m => m.Reqd_time),
                outputset.Output_movement_vehicle_ods.SelectMany(o => o.Output_movement_vehicle_od_mcs).SelectMany(c => c.Output_movement_vehicle_od_mc_gps).Where(g => g.Critical_mov).OrderBy(g => g.Start_phase).Select(g => g.Reqd_time));

            site.Is_multi_sequence_enabled = false;
            site.Process();
            Assert.Empty(site.Outputset_Mostrecent.Output_multisequence_analyses);
        }

        /// <summary>
        /// A metered roundabout's record holds the times of its metering signals at their cycle.
        /// </summary>
        [Fact]
        public void ProcessingAMeteredRoundaboutWritesTheRedAndBlankTimesOfItsMetering()
        {
            Project.AddNewSite(enumSIIntersectionTypes.MeteredRoundabout, SIResourceManager.StandardLeftModel, null, Project.SortedSiteFolders.First(), 4);
            Site site = Project.AllSites.Single();
            site.Rou_metered_start_loss = 3;
            site.Rou_metered_end_gain = 2;
            Sequence sequence = site.Rou_MeteredSequence;
            sequence.Cycle_time_option = 2;
            foreach (Phase phase in sequence.Phases)
            {
                phase.Yellow_time = 4;
                phase.All_red_time = 1;
            }
            foreach (int cycle in new[] { 60, 81 })
            {
                sequence.Usergiven_cycle_time = cycle;
                site.Process();

                Output_site_meteredroundabout metering = site.Outputset_Mostrecent.OutputMeteredRoundabout;
                int blank = cycle - cycle / 2 - 5;
                Assert.Equal((blank, cycle / 2 - 5, blank - 1, cycle - blank + 1), (metering.Metered_displayed_blank, metering.Metered_displayed_red, metering.Metered_effective_blank, metering.Metered_effective_red));
                Assert.Equal((blank - 1f) / cycle, metering.Blank_time_ratio, 4);
            }
        }
    }
}
