using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.SIDNET;
using AlroVex.SI.UI.Windows.NetworkWindows;
using Xunit;

namespace RALTELOR.Tests.DataModel
{
    /// <summary>
    /// Routes made and deleted as the route commands do, and the outputs of a processed network
    /// that its summaries and its routes' reports read.
    /// </summary>
    public partial class NetworkTests
    {
        [Fact]
        public void ANewRouteIsAnnouncedForSelectionAndADeletedOneNamesTheRouteThatTakesItsPlace()
        {
            Network network = BuildCorridor();
            List<ProjectEventArgs> events = new List<ProjectEventArgs>();
            _db.CurrentProject.ProjectEvent += (s, e) => events.Add(e);
            List<string> changed = new List<string>();
            network.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            Route added = network.AddNewRoute(enumSIRouteTypes.G);
            Assert.Equal(enumSIProjectEventType.RouteAdd, events.Last().eventtype);
            Assert.Same(added, events.Last().eventdata2);
            Assert.Contains(nameof(Network.SortedRoutes), changed);

            network.DeleteRoutes(new[] { network.SortedRoutes.First() }, true, true);
            Assert.Equal(enumSIProjectEventType.RouteDelete, events.Last().eventtype);
            Assert.Equal(0, events.Last().eventdata1);
            Assert.Same(network, events.Last().eventdata2);
            Assert.Same(added, network.SortedRoutes.ElementAt(0));
        }

        [Fact]
        public void ARouteMadeByNewAndItsCloneAndReverseHoldASummaryOptionThatRouteDataReads()
        {
            Network network = BuildCorridor();
            // As Network > New, the network is made with a standard model.
            network.Model = SIResourceManager.StandardLeftModel;

            Route added = network.AddNewRoute(enumSIRouteTypes.G);
            Route clone = network.CloneRoutes(new[] { added }, 1, 1, 1, enumSIIDSeparatorOptions.None).Single();
            Route reverse = network.ReverseRoutes(new List<Route> { added }, 1, 1, 1, null).Single();

            // Route Data's OK reads the route's classes by summary option 1, 2 or 3 only.
            foreach (Route route in new[] { added, clone, reverse })
                Assert.Equal(SummaryOption.RouteMovementOnly, route.RouteSummaryOption);
        }

        [Fact]
        public void MoveUpTakesTrueAsTheRouteCommandsPassItAndANewScenarioJoinsTheNetwork()
        {
            Network network = BuildCorridor();
            Route first = network.SortedRoutes.Single();
            Route second = network.AddNewRoute(enumSIRouteTypes.G);

            network.MoveRoute(second, true);
            Assert.Equal(new[] { second, first }, network.SortedRoutes);
            network.MoveRoute(second, moveDown: false);
            Assert.Equal(new[] { first, second }, network.SortedRoutes);

            NetworkScenario scenario = network.CreateNetworkScenario(null, enumSIIDSuffixOptions.Increment);
            Assert.Contains(scenario, network.SortedNetworkScenarios);
        }

        [Fact]
        public void ProcessingWritesTheClassAndPersonTotalsAndTheTravelOfEachRoute()
        {
            Network network = BuildCorridor();

            new NetworkEngine().Process(network);

            Output_network_vehicle vehicles = network.NetworkOutput.OutputNetworkVehicle;
            Output_network_vehicle_mc cars = Assert.Single(vehicles.CurrentVersionOutputNetworkVehicleMCs);
            Assert.Equal(1, cars.MC_class);
            Assert.Equal(vehicles.DemandFlowTotal, cars.DemandFlowTotal, 3);
            Assert.Equal(vehicles.TravelTimeTotal, cars.TravelTimeTotal, 3);
            Assert.Equal(vehicles.DelayControlAverage, cars.DelayControlAverage, 3);
            Assert.Equal(vehicles.TravelDistanceTotal, network.NetworkOutput.OutputNetworkPerson.TravelDistanceTotal, 3);

            Route route = network.Routes.Single();
            Output_route_movement_based_vehicle travel = route.RouteOutput.OutputRouteMovementBasedVehicle;
            Output_route_movement_based_vehicle_mc carTravel = Assert.Single(travel.CurrentVersionOutputRouteMovementBasedVehicleMCs);
            Assert.Equal(travel.TravelTimeAverage, carTravel.TravelTimeAverage, 3);
            // Cars enter the route with the 600 veh/h of the first site's through movement.
            Assert.Equal(600f * travel.TravelTimeAverage / 3600f, carTravel.TravelTimeTotal, 3);
        }
    }
}
