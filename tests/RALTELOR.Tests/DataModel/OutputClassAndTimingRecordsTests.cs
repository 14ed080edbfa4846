using System.Collections.Generic;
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
        /// The Approach Displays take each leg's first class row (all classes) or its row of the
        /// class picked, the class movement displays and report 107 the site's row of the class:
        /// one for each included class, summed from the movement class rows of that class.
        /// </summary>
        [Fact]
        public void AProcessedSiteHasARowOfEachIncludedClassForEachLegAndTheSite()
        {
            Site site = AddSite();
            Movement_vehicle_od through = site.SortedExistingMovVehODs.Single(m => m.Origin == enumSILegOrientations.South && m.Destination == enumSILegOrientations.North);
            Class(through, 2).Volume = 50;
            int[] classes = site.IncludedMovementClasses.Select(c => c.MC_class).ToArray();
            Assert.Equal(new[] { 1, 2 }, classes);
            float[] carDelays = new[] { 200.0, 400.0 }.Select(volume =>
            {
                foreach (Movement_vehicle_od od in site.SortedExistingMovVehODs.Where(m => m.Origin == enumSILegOrientations.South))
                {
                    Class(od, 1).Volume = volume;
                    od.CalculateTotalVolume();
                }
                site.Process();
                Outputset outputset = site.Outputset_Mostrecent;
                Assert.All(outputset.Output_legs, l => Assert.Equal(classes, l.CurrentVersionOutputLegMCs.Select(c => c.MC_class)));
                Output_leg_mc cars = outputset.Output_legs.Single(l => l.Orientation == enumSILegOrientations.South).CurrentVersionOutputLegMCs.First();
                Assert.Equal(3 * volume, cars.Flow, 1);
                Assert.Equal(volume, outputset.Output_legs.Single(l => l.Orientation == enumSILegOrientations.North).CurrentVersionOutputLegMCs.First().Exiting_flow, 1);
                // The class Approach Displays and movement tables read these by name off the leg's
                // class rows: the classes' totals make up the leg's, their averages by their flows.
                Output_leg south = outputset.Output_legs.Single(l => l.Orientation == enumSILegOrientations.South);
                float Figures(string name, string legName, bool average) => (float)typeof(Output_leg).GetProperty(legName).GetValue(south) * (average ? south.Flow_total : 1)
                    - south.CurrentVersionOutputLegMCs.Sum(c => (float)typeof(Output_leg_mc).GetProperty(name).GetValue(c) * (average ? c.Flow : 1));
                foreach (string total in new[] { "Stops", "Operating_cost", "Fuel_consumption", "Carbon_dioxide", "Carbon_monoxide", "Hydrocarbons", "Nox", "Travel_distance", "Travel_time" })
                    Assert.Equal(0, Figures(string.Concat(total.Split('_').Select(w => char.ToUpper(w[0]) + w.Substring(1))) + "Total", total + "_total", false), 3);
                Assert.Equal(0, Figures("TravelDistanceAverage", "Travel_distance_average", true), 1);
                Assert.Equal(0, Figures("TravelTimeAverage", "Travel_time_average", true), 1);
                Assert.Equal(0, Figures("SpeedEfficiencyRatioSiteOrNetwork", "SpeedEfficiencyRatioSiteOrNetwork", true), 1);
                Assert.NotNull(typeof(Output_leg_mc).GetProperty("LOS"));

                Output_site_vehicle vehicles = outputset.OutputSiteVehicle;
                Assert.Equal(new[] { 3 * volume, 50 }, vehicles.CurrentVersionOutputSiteVehicleMCs.Select(c => (double)c.Flow_total).Select(f => System.Math.Round(f, 1)));
                Assert.Equal(vehicles.Travel_time_total, vehicles.CurrentVersionOutputSiteVehicleMCs.Sum(c => c.Travel_time_total), 3);
                Assert.Equal(vehicles.Delay_control_total, vehicles.CurrentVersionOutputSiteVehicleMCs.Sum(c => c.Delay_control_total), 3);
                return cars.Delay_control_average;
            }).ToArray();
            Assert.True(carDelays[1] > carDelays[0]);
        }

        /// <summary>
        /// Movement Timing, pedestrian timing and Saturation Flows read a green period for each run
        /// of phases a movement class or crossing runs in, numbered from 1 up to Green_periods.
        /// </summary>
        [Fact]
        public void AProcessedSignalisedSiteHasAGreenPeriodForEachRunOfPhasesOfEachMovementClassAndCrossing()
        {
            Site site = AddSite();
            Sequence sequence = site.SelectedSequenceForEditing;
            (sequence.Cycle_time_option, sequence.Usergiven_cycle_time) = (2, 100);
            sequence.ClonePhaseTo(2, sequence.SortedPhases.First());
            sequence.ClonePhaseTo(3, sequence.SortedPhases.ElementAt(1));
            Movement_ped crossing = site.Legs.Single(l => l.Orientation == enumSILegOrientations.North).MovementPedFullCrossing;
            (crossing.Exists, crossing.Volume) = (true, 90);
            List<Phase> phases = sequence.SortedPhases.ToList();
            for (int i = 0; i < phases.Count; i++)
            {
                // The south through movement runs in the first and third phases, its east turn in
                // all, the crossing in the second and third.
                foreach (Phasemovement_vehicle m in phases[i].CurrentVersionPhaseMovementVehicles.Where(m => m.Movement_vehicle_origin == enumSILegOrientations.South))
                    m.Running = m.Movement_vehicle_destination == enumSILegOrientations.East || (m.Movement_vehicle_destination == enumSILegOrientations.North && i % 2 == 0);
                Assert.Single(phases[i].CurrentVersionPhaseMovementPeds, m => m.MovementPed == crossing).Running = i == 1 || i == 2;
            }

            site.Process();

            Outputset outputset = site.Outputset_Mostrecent;
            List<Output_phase> outputPhases = outputset.CurrentOutputSequence.SortedOutputPhases.ToList();
            Output_movement_vehicle_od_mc cars = outputset.Output_movement_vehicle_ods.Single(o => o.Origin == enumSILegOrientations.South && o.Destination == enumSILegOrientations.North)
                .CurrentVersionOutputMovementVehicleODMCs.Single(c => c.MC_class == 1);
            Assert.Equal(2, cars.Green_periods);
            List<Output_movement_vehicle_od_mc_gp> periods = cars.Output_movement_vehicle_od_mc_gps.OrderBy(g => g.Greenperiod).ToList();
            Assert.Equal(new[] { 1, 2 }, periods.Select(g => g.Greenperiod));
            Assert.Equal(new[] { outputPhases[0], outputPhases[2] }, cars.RunningOnOutputPhases);
            Assert.Equal(new[] { outputPhases[0].Green_start, outputPhases[2].Green_start }, periods.Select(g => g.Displayed_start_time));
            Assert.Equal(new[] { outputPhases[0].Green_end, outputPhases[2].Green_end }, periods.Select(g => g.Displayed_end_time));
            Assert.All(periods, g => Assert.Equal(cars.Flow, g.Flow_ratio * g.Satn_flow, 1));
            Output_movement_vehicle_od_mc turn = outputset.Output_movement_vehicle_ods.Single(o => o.Origin == enumSILegOrientations.South && o.Destination == enumSILegOrientations.East)
                .CurrentVersionOutputMovementVehicleODMCs.Single(c => c.MC_class == 1);
            Output_movement_vehicle_od_mc_gp all = Assert.Single(turn.Output_movement_vehicle_od_mc_gps);
            Assert.Equal((1, 0, 3, 100 - outputPhases[0].Green_start), (turn.Green_periods, all.Start_phase, all.End_phase, all.Displayed_green_time));

            Output_movement_ped pedestrians = outputset.Output_movement_peds.Single();
            Output_movement_ped_gp walk = Assert.Single(pedestrians.Output_movement_ped_gps);
            Assert.Equal((1, 1, 2, outputPhases[1].Green_start, outputPhases[2].Green_end - outputPhases[1].Green_start), (pedestrians.Green_periods, walk.Start_phase, walk.End_phase, walk.Displayed_start_time, walk.Total_walk_time));
            Assert.Equal(pedestrians.Demand_flow_total, walk.Flow_ratio * walk.Satn_flow, 1);
        }
    }

    public partial class NetworkTests
    {
        /// <summary>
        /// Signal Offsets lists each signalised site of the route with a record of the route in the
        /// site's network (or scheme) outputs, the stop-line travel of the route's movement there
        /// and its green period the coordination runs in; a run again replaces the records, and
        /// the sites have their class rows in the network too.
        /// </summary>
        [Fact]
        public void EachSiteOfARouteHasARecordOfTheRouteInItsNetworkAndSchemeOutputs()
        {
            Network network = BuildCorridor();
            AssignVolumeBin bin = ZoneGroup(_db.CurrentProject);
            AssignVolumeSet volumeSet = bin.SortedVolumeSets.Single();
            Cell(volumeSet.TripMatrix, bin.SortedZones.ElementAt(0), bin.SortedZones.ElementAt(1)).Volume = 300;
            AssignScheme scheme = LinkScheme(network, bin, volumeSet);
            foreach (Phase phase in network.NetworkSites.SelectMany(ns => ns.Site.AddNewSequence(true).Phases))
                Assert.Single(phase.CurrentVersionPhaseMovementVehicles).Running = phase.Position == 0;
            _db.SaveChanges();
            Route route = network.Routes.Single();

            new NetworkEngine().Process(network);
            new NetworkEngine().Process(route, null);
            _db.SaveChanges();

            List<float> times = new List<float>();
            foreach (NetworkSite networkSite in network.SortedNetworkSites)
            {
                foreach (Outputset outputset in new[] { networkSite.SiteOutputset, scheme.GetNetworkSiteOutputset(networkSite) })
                {
                    Assert.Equal(route.Route_id, Assert.Single(outputset.Output_site_routes).Route_id);
                    Output_movement_vehicle_od movement = outputset.Output_movement_vehicle_ods.Single();
                    Output_movement_vehicle_od_mc cars = movement.CurrentVersionOutputMovementVehicleODMCs.Single();
                    Assert.Equal(200f, cars.Travel_distance_stopline_total);
                    Assert.Equal(movement.Travel_time_average, cars.Travel_time_stopline_total);
                    Assert.Equal(0, Assert.Single(cars.Output_movement_vehicle_od_mc_gps, g => g.Coord_mov_runs).Start_phase);
                    Assert.All(outputset.Output_legs, l => Assert.Equal(1, Assert.Single(l.CurrentVersionOutputLegMCs).MC_class));
                    Assert.Equal(movement.Flow_total, Assert.Single(outputset.OutputSiteVehicle.CurrentVersionOutputSiteVehicleMCs).Flow_total);
                }
                times.Add(networkSite.SiteOutputset.Output_movement_vehicle_ods.Single().CurrentVersionOutputMovementVehicleODMCs.Single().Travel_time_stopline_total);
            }
            Assert.NotEqual(times[0], times[1]);

            // A site whose signals run no movement of the route has no record of it (Signal Offsets skips it).
            foreach (Phasemovement_vehicle running in SiteNamed("Second St").SiteSequences.SelectMany(s => s.Phases).SelectMany(p => p.CurrentVersionPhaseMovementVehicles))
                running.Running = false;
            new NetworkEngine().Process(network);
            Assert.Equal(new[] { 1, 0 }, network.SortedNetworkSites.Select(ns => ns.SiteOutputset.Output_site_routes.Count));
        }
    }
}
