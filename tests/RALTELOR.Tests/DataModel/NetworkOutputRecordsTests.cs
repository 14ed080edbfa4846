using System.Linq;
using AlroVex.SI.Data;
using AlroVex.SI.SIDNET;
using Xunit;

namespace RALTELOR.Tests.DataModel
{
    public partial class NetworkTests
    {
        /// <summary>
        /// A route's persons travel as its vehicles, their totals by the occupancy of the class at
        /// the route's entry; a network site under Use multiple sequences gets a run of each of its
        /// sequences in its output set, as the network site pages read it.
        /// </summary>
        [Fact]
        public void ProcessingANetworkWritesTheRoutesPersonsAndTheRunsOfASitesSequences()
        {
            Network network = BuildCorridor();
            Site first = SiteNamed("First St");
            first.Is_multi_sequence_enabled = true;
            foreach (int cycle in new[] { 70, 50 })
            {
                Sequence sequence = first.AddNewSequence(true);
                sequence.Cycle_time_option = 2;
                sequence.Usergiven_cycle_time = cycle;
            }
            Movement_vehicle_od_mc entering = first.SortedExistingMovVehODs.Single().ExistingMovVehODMCs.Single();

            foreach (float occupancy in new[] { 1.5f, 2f })
            {
                entering.Occupancy = occupancy;
                new NetworkEngine().Process(network);

                NetworkOutput output = network.Routes.Single().RouteOutput;
                Output_route_movement_based_vehicle_mc cars = output.OutputRouteMovementBasedVehicle.Output_route_movement_based_vehicle_mcs.Single();
                Output_route_movement_based_person persons = output.OutputRouteMovementBasedPerson;
                Assert.Equal(output.OutputRouteMovementBasedVehicle.TravelTimeAverage, persons.TravelTimeAverage, 3);
                Assert.Equal(cars.TravelTimeTotal * occupancy, persons.TravelTimeTotal, 3);
                Assert.Equal(cars.TravelDistanceTotal * occupancy, persons.TravelDistanceTotal, 3);
            }
            Outputset siteOutput = network.NetworkSites.Single(ns => ns.Site == first).SiteOutputset;
            Assert.Equal(new[] { 70f, 50f }, siteOutput.Output_multisequence_analyses.OrderBy(r => r.Seq_position).Select(r => r.Cycle_time));
        }
    }
}
