using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.SIDNET;
using Xunit;

namespace RALTELOR.Tests.DataModel
{
    public partial class SiteTests
    {
        /// <summary>
        /// Each figure a movement display of the resource database names, read by name as the
        /// displays read it off the movements, their class rows, the approaches, their class rows and
        /// the crossings, is written; the lanes' blockage and storage ratios follow the volumes and
        /// the lane's length, and the site rows and each sequence's run have their figures.
        /// </summary>
        [Fact]
        public void TheStandInWritesEachFigureTheDisplaysNameAndTheyFollowTheVolumesAndTheStorage()
        {
            Site site = AddSite();
            Movement_ped crossing = site.Legs.Single(l => l.Orientation == enumSILegOrientations.North).MovementPedFullCrossing;
            (crossing.Exists, crossing.Volume, crossing.Crossing_distance) = (true, 90, 12);
            Lane lane = site.Legs.Single(l => l.Orientation == enumSILegOrientations.South).SortedApproachLanes.Single();
            site.AddNewSequence(true);
            site.Is_multi_sequence_enabled = true;
            Output_lane Run(double cars, float length)
            {
                foreach (Movement_vehicle_od od in site.SortedExistingMovVehODs.Where(m => m.Origin == enumSILegOrientations.South))
                {
                    od.ExistingMovVehODMCs.Single(m => m.MC_class == 1).Volume = cars;
                    od.ExistingMovVehODMCs.Single(m => m.MC_class == 2).Volume = 20;
                    od.CalculateTotalVolume();
                }
                lane.Segment0.Length = length;
                site.Process();
                return site.Outputset_Mostrecent.Output_legs.SelectMany(l => l.Output_lanes).Single(l => l.Flow_total > 0);
            }

            Output_lane south = Run(120, 60);
            Outputset outputset = site.Outputset_Mostrecent;
            List<Output_movement_vehicle_od> movements = outputset.Output_movement_vehicle_ods.Where(m => m.Flow_total > 0).ToList();
            IEnumerable<object> rows = movements.Concat<object>(movements.SelectMany(m => m.Output_movement_vehicle_od_mcs)).Append(south.Output_leg)
                .Concat(south.Output_leg.Output_leg_mcs);
            double Figure(object row, string name) => row.GetType().GetProperty(name).GetValue(row) is string text ? text.Length : Convert.ToDouble(row.GetType().GetProperty(name).GetValue(row));
            foreach (Res_movementdisplay display in SIResourceManager.ResMovementDisplays.Where(d => d.Property_arrowtext_vehicle != null))
            {
                // The network's inflows, the capacity adjustment (none made) and the coordination code aside.
                string vehicle = display.Property_arrowtext_vehicle, ped = display.Property_arrowtext_ped;
                if (new[] { "Net_inflow", "Capacity_adj", "Signal_coordination" }.Contains(vehicle))
                    continue;
                Assert.All(rows.Where(r => r.GetType().GetProperty(vehicle) != null), row => Assert.True(Figure(row, vehicle) > 0, vehicle + " of " + row.GetType().Name));
                if (ped != null)
                    Assert.True(Figure(outputset.Output_movement_peds.Single(), ped) > 0, ped);
            }
            Output_site_vehicle vehicles = outputset.OutputSiteVehicle;
            Assert.All(vehicles.Output_site_vehicle_mcs.Append<object>(vehicles), row => Assert.All(new[] { "Queue_maxback_percentile", "Queue_storage_ratio_avg", "Stop_rate", "Travel_speed", "Stops_total", "Operating_cost_total", "Nox_total", "Performance_index" },
                name => Assert.True((float)row.GetType().GetProperty(name).GetValue(row) > 0, name)));
            Assert.Equal(vehicles.Performance_index, outputset.Output_multisequence_analyses.Single(r => r.Seq_position == outputset.CurrentOutputSequence.Position).Performance_index, 3);

            // More cars or a shorter lane: more of its storage taken, a likelier blockage.
            var figures = (south.Queue_storage_ratio_avg, south.Prob_blockage, vehicles.Queue_maxback_mean, vehicles.Stops_total);
            Output_lane busier = Run(160, 60);
            Assert.True(busier.Queue_storage_ratio_avg > figures.Queue_storage_ratio_avg && busier.Prob_blockage > figures.Prob_blockage);
            Assert.True(site.Outputset_Mostrecent.OutputSiteVehicle.Queue_maxback_mean > figures.Queue_maxback_mean && site.Outputset_Mostrecent.OutputSiteVehicle.Stops_total > figures.Stops_total);
            Output_lane shorter = Run(160, 30);
            Assert.Equal(2 * busier.Queue_storage_ratio_avg, shorter.Queue_storage_ratio_avg, 3);
            Assert.True(shorter.Output_leg.Prob_blockage > busier.Prob_blockage);
        }

        /// <summary>
        /// The Roundabout Metering report's settings read the metering signals' output sequence:
        /// its cycle and its blank and red phases' times.
        /// </summary>
        [Fact]
        public void AMeteredRoundaboutsSignalsHaveTheirCycleAndPhaseTimes()
        {
            Project.AddNewSite(enumSIIntersectionTypes.MeteredRoundabout, SIResourceManager.StandardLeftModel, null, Project.SortedSiteFolders.First(), 4);
            Site site = Project.AllSites.Single();
            Sequence sequence = site.Rou_MeteredSequence;
            (sequence.Cycle_time_option, sequence.Usergiven_cycle_time) = (2, 81);
            foreach (Phase phase in sequence.Phases)
                (phase.Yellow_time, phase.All_red_time) = (4, 1);

            site.Process();

            Output_site_meteredroundabout metering = site.Outputset_Mostrecent.OutputMeteredRoundabout;
            Output_sequence signals = site.Outputset_Mostrecent.CurrentOutputSequence;
            Assert.Equal(81, signals.Cycle_time);
            Assert.Equal((metering.Metered_displayed_blank, metering.Metered_displayed_red),
                (signals.RoundaboutMeteringBlankPhase.Phase_time - 5, signals.RoundaboutMeteringRedPhase.Phase_time - 5));
        }

        /// <summary>
        /// Saturation Flows' combined row of a movement sums its classes' saturation flows and
        /// averages their flow ratios: the lane's saturation flow and the movement's flow ratio,
        /// for a movement of two classes' volumes and for one of no volume alike.
        /// </summary>
        [Fact]
        public void EachClassTakesItsShareOfTheLanesSaturationFlow()
        {
            Site site = AddSite();
            Movement_vehicle_od through = site.SortedExistingMovVehODs.Single(m => m.Origin == enumSILegOrientations.South && m.Destination == enumSILegOrientations.North);
            through.ExistingMovVehODMCs.Single(m => m.MC_class == 2).Volume = 100;
            through.CalculateTotalVolume();
            foreach (Phasemovement_vehicle running in site.SelectedSequenceForEditing.SortedPhases.First().CurrentVersionPhaseMovementVehicles)
                running.Running = true;

            site.Process();

            List<Output_movement_vehicle_od> movements = site.Outputset_Mostrecent.Output_movement_vehicle_ods.ToList();
            Assert.Contains(movements, m => m.Flow_total == 0);
            Assert.All(movements, movement =>
            {
                List<Output_movement_vehicle_od_mc_gp> periods = movement.CurrentVersionOutputMovementVehicleODMCs.Where(c => c.Calc_exists).Select(c => c.Output_movement_vehicle_od_mc_gps.Single(g => g.Greenperiod == 1)).ToList();
                Assert.Equal(2, periods.Count);
                float satnFlow = movement.SortedOutputApproachLanes.Sum(l => l.Satn_flow);
                Assert.Equal(satnFlow, periods.Sum(g => g.Satn_flow), 1);
                Assert.Equal(movement.Flow_total / satnFlow, periods.Average(g => g.Flow_ratio), 4);
            });
        }
    }

    public partial class NetworkTests
    {
        /// <summary>
        /// The Midblock display, its popup, Lane Changes and Signal Coordination read a connected
        /// approach's net inflow: the flow arriving at it less the flow the upstream site sends
        /// into the link (600 leave First St east, 400 arrive at Second St west), its class's
        /// likewise; a connected leg with no approach has none arriving.
        /// </summary>
        [Fact]
        public void ALinkedApproachHasItsArrivalLessTheUpstreamSitesFlowIntoTheLink()
        {
            Network network = BuildCorridor();
            Output_leg Leg(string site, enumSILegOrientations orientation) => network.NetworkSites.Single(ns => ns.Site == SiteNamed(site)).SiteOutputset.Output_legs.Single(l => l.Orientation == orientation);
            new NetworkEngine().Process(network);

            Output_leg west = Leg("Second St", enumSILegOrientations.West);
            Assert.Equal((-200f, -200f, -200f), (west.Net_inflow, west.Net_inflow_capconstr, west.Output_leg_mcs.Single(c => c.MC_class == 1).Net_inflow_capconstr));
            Assert.Equal(0, Leg("First St", enumSILegOrientations.East).Net_inflow_capconstr);

            SiteNamed("Second St").SortedExistingMovVehODs.Single().ExistingMovVehODMCs.Single().Volume = 750;
            new NetworkEngine().Process(network);
            Assert.Equal(150, Leg("Second St", enumSILegOrientations.West).Net_inflow_capconstr, 1);
        }

        /// <summary>
        /// Lane Changes' rows for a connected approach: each lane and its class row give the flow
        /// entering the link upstream for it, which with its net inflow is its stop-line flow, and
        /// the approach row (the lanes' upstream flows and the approach's net inflow) likewise.
        /// </summary>
        [Fact]
        public void AConnectedLanesUpstreamFlowAndNetInflowAddUpToItsStopLineFlow()
        {
            Network network = BuildCorridor();
            Output_leg West(Network n) => n.NetworkSites.Single(ns => ns.Site.Name == "Second St").SiteOutputset.Output_legs.Single(l => l.Orientation == enumSILegOrientations.West);
            void Rows(Output_leg west, float stopLine)
            {
                Output_lane lane = west.SortedOutputApproachLanes.Single();
                Output_lane_mc car = lane.CurrentVersionOutputLaneMCs.Single(c => c.MC_class == 1);
                Assert.Equal((600f, stopLine - 600f, stopLine), (west.SortedOutputApproachLanes.Sum(l => l.Upstr_flow_after_exit_sl), west.Net_inflow_capconstr, west.Flow_total_capconstr));
                Assert.Equal((600f, stopLine - 600f, stopLine), (lane.Upstr_flow_after_exit_sl, lane.Net_inflow_capconstr, lane.Flow_total_capconstr));
                Assert.Equal((600f, stopLine - 600f, stopLine), (car.Upstr_flow_after_exit_sl, car.Net_inflow_capconstr, car.Flow_total_capconstr));
            }

            new NetworkEngine().Process(network);
            Rows(West(network), 400);
            string projectFile = Path.Combine(_folder, "project.sip");
            _db.Save(projectFile);
            using (SIProjectDB reopened = SIProjectDB.OpenSIProjectDB(projectFile, true))
                Rows(West(reopened.CurrentProject.AllNetworks.Single()), 400);

            SiteNamed("Second St").SortedExistingMovVehODs.Single().ExistingMovVehODMCs.Single().Volume = 750;
            new NetworkEngine().Process(network);
            Rows(West(network), 750);
        }
    }
}
