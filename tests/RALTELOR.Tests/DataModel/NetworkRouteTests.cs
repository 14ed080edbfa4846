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

        /// <summary>
        /// A couplet as Network Setup joins it, in either link order: site A's two-way east leg linked
        /// to Second St's west leg (approach only) and to site C's west leg (exit only). A's east leg
        /// leads into Second St and is fed by C, so routes made as the route windows' clicks make
        /// them (an arrow into a leg adds the site of its approach connected leg, the route goes on
        /// at its exit connected leg) run A west, A east, Second St and C, A east to west, and are
        /// kept and processed after reopen.
        /// </summary>
        [Fact]
        public void ACoupletsTwoWayLegLeadsIntoItsApproachOnlyLinkAndIsFedByItsExitOnlyLinkInEitherLinkOrder()
        {
            Project project = _db.CurrentProject;
            foreach ((string name, int west, int east) in new[] { ("A", 1, 1), ("C", 3, 2) })
            {
                Site site = new Site(enumSIIntersectionTypes.Signalised, SIResourceManager.StandardLeftModel,
                    new List<(enumSILegOrientations, int)> { (enumSILegOrientations.West, west), (enumSILegOrientations.East, east) }) { Name = name };
                project.AddExternalSite(site, site.Model, 1, null, 1, enumSIIDSeparatorOptions.None);
            }
            foreach (string id in new[] { "N1", "N2" })
            {
                Network network = new Network { Name = id, NetworkID = id };
                project.NetworkFolders.First().AddNetwork(network);
                List<NetworkSite> sites = new[] { "A", "Second St", "C" }.Select(n => new NetworkSite(SiteNamed(n), null)).ToList();
                sites.ForEach(network.AddNetworkSite);
                NetworkLeg aEast = LegOf(sites[0], enumSILegOrientations.East);
                foreach (NetworkSite linked in id == "N1" ? new[] { sites[1], sites[2] } : new[] { sites[2], sites[1] })
                    new NetworkLegConnection { NetworkLeg1 = aEast, NetworkLeg2 = LegOf(linked, enumSILegOrientations.West) };

                foreach ((string routeID, NetworkLeg arrowInto, enumSILegOrientations origin, enumSILegOrientations destination) in new[] {
                    ("R1", LegOf(sites[1], enumSILegOrientations.West), enumSILegOrientations.West, enumSILegOrientations.East),
                    ("R2", aEast, enumSILegOrientations.East, enumSILegOrientations.West) })
                {
                    NetworkLeg exit = arrowInto.ApproachConnectedLeg, next = exit.ExitConnectedLeg;
                    Route route = new Route { Name = routeID, RouteID = routeID };
                    network.AddRoute(route);
                    route.AddRouteNwSite(new RouteNwSite { NetworkSite = exit.NetworkSite, Origin = origin, Destination = exit.Orientation, Position = 0 });
                    route.AddRouteNwSite(new RouteNwSite { NetworkSite = next.NetworkSite, Origin = next.Orientation, Destination = destination, Position = 1 });
                }
            }

            string projectFile = System.IO.Path.Combine(_folder, "project.sip");
            _db.Save(projectFile);
            using (SIProjectDB reopened = SIProjectDB.OpenSIProjectDB(projectFile, true))
            {
                foreach (Network network in reopened.CurrentProject.AllNetworks)
                {
                    NetworkLeg aEast = LegOf(network.NetworkSites.Single(ns => ns.Site.Name == "A"), enumSILegOrientations.East);
                    Assert.Equal(("Second St", "C"), (aEast.ExitConnectedLeg.NetworkSite.Site.Name, aEast.ApproachConnectedLeg.NetworkSite.Site.Name));
                    new NetworkEngine().Process(network);
                    Assert.Equal(new[] { "A Second St", "C A" }, network.Routes.OrderBy(r => r.RouteID).Select(r => string.Join(" ", r.SortedRouteNwSites.Select(rs => rs.NetworkSite.Site.Name))));
                    Assert.All(network.Routes, route =>
                    {
                        Assert.True(route.IsValidAssignRoute);
                        Assert.All(route.RouteNwSites, rs => Assert.True(rs.Approach.Leg.HasApproachLane && rs.Exit.Leg.HasExitLane));
                        Assert.True(route.RouteOutput.OutputRouteMovementBasedVehicle.TravelTimeAverage > 0);
                    });
                }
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
