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
            Route reverse = network.ReverseRoutes(new List<Route> { added }, 1, 1, 1, enumSIIDSeparatorOptions.None).Single();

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

        [Fact]
        public void ARoutesBlockageProbabilityDisplayReadsItsFigureOffTheRoutesMovementAtEachSite()
        {
            // A route's display, by the model's summary option of a new route, labels each leg of a
            // route site with the route's movement there, found by its origin and destination, and
            // reads the figure off it by the display's name.
            Network network = BuildCorridor();
            Route route = network.Routes.Single();
            route.RouteSummaryOption = 1;
            new NetworkEngine().Process(network);
            string name = SIResourceManager.ResMovementDisplays.Single(d => d.Movementdisplay_id == (int)enumSIResourcesMovementDisplays.BlockageProb).Property_arrowtext_vehicle;
            foreach (RouteNwSite routeSite in route.RouteNwSites)
            {
                Output_movement_vehicle_od movement = routeSite.NetworkSite.SiteOutputset.Output_movement_vehicle_ods.Single(o => o.Origin == routeSite.Origin && o.Destination == routeSite.Destination);
                movement.Output_leg1.Prob_blockage = 0.25f;
                Assert.Equal(0.25f, typeof(Output_movement_vehicle_od).GetProperty(name).GetValue(movement));
            }
        }

        [Fact]
        public void CloneAndReverseNameIdentifyAndPlaceARouteAsACloneOfASiteAndARenamedRouteIsKeptOnReopen()
        {
            Network network = BuildCorridor();
            Route route = network.Routes.Single();
            network.AddNewRoute(enumSIRouteTypes.G);
            Site site = SiteNamed("First St");
            // Renamed as the route window's OK writes it: its new name and its own ID.
            site.Intersectionid = "A7";
            route.Name = site.Name;
            route.RouteID = site.Intersectionid;

            foreach ((int naming, int placement, enumSIIDSuffixOptions idSuffix, enumSIIDSeparatorOptions separator) in new[] {
                (1, 0, enumSIIDSuffixOptions.Number, enumSIIDSeparatorOptions.Dash), (2, 1, enumSIIDSuffixOptions.Letter, enumSIIDSeparatorOptions.underscore) })
            {
                foreach (bool reverse in new[] { false, true })
                {
                    List<Site> sites = _db.CurrentProject.AllSites.ToList();
                    _db.CurrentProject.CloneSites(new List<Site> { site }, null, naming, placement, (int)idSuffix, separator);
                    Site siteCopy = _db.CurrentProject.AllSites.Except(sites).Single();
                    Route copy = (reverse ? network.ReverseRoutes(new List<Route> { route }, naming, placement, (int)idSuffix, separator)
                        : network.CloneRoutes(new[] { route }, naming, placement, (int)idSuffix, separator)).Single();

                    Assert.Equal(siteCopy.Name, copy.Name);
                    Assert.Equal(siteCopy.Intersectionid, copy.RouteID);
                    Assert.Equal(site.SiteFolder.SortedSites.ToList().IndexOf(siteCopy), network.SortedRoutes.ToList().IndexOf(copy));
                    Assert.Equal(reverse ? "Second St" : "First St", copy.SortedRouteNwSites.First().NetworkSite.Site.Name);
                }
            }

            var routes = network.SortedRoutes.Select(r => (r.Name, r.RouteID)).ToList();
            string projectFile = System.IO.Path.Combine(_folder, "project.sip");
            _db.Save(projectFile);
            using (SIProjectDB reopened = SIProjectDB.OpenSIProjectDB(projectFile, true))
            {
                Network read = reopened.CurrentProject.AllNetworks.Single();
                Assert.Equal(routes, read.SortedRoutes.Select(r => (r.Name, r.RouteID)));
                Assert.Equal(new[] { "First St", "Second St" }, read.SortedRoutes.First().SortedRouteNwSites.Select(r => r.NetworkSite.Site.Name));
            }
        }
    }
}
