using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using AlroVex.SI.Convert.SIP;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using Xunit;

namespace RALTELOR.Tests.DataModel
{
    /// <summary>
    /// The Intersection dialog's No Leg and Rotate, a converted old project's legs in the dialog, and
    /// a leg added to a roundabout.
    /// </summary>
    public partial class SiteTests
    {
        /// <summary>
        /// What the Site Input report reads of the phase and priority rows: each names a movement
        /// or crossing of the site (with its leg); the report remakes no priorities.
        /// </summary>
        private static void AssertInputReportReads(Site site)
        {
            Assert.True(site.IsMovControlDataInitiated);
            Assert.All(site.SortedSequences.SelectMany(s => s.Phases), phase =>
            {
                Assert.All(phase.CurrentVersionPhaseMovementVehicles, m => Assert.NotNull(m.MovementVehOD?.OriginLeg));
                Assert.All(phase.CurrentVersionPhaseMovementPeds, m => Assert.NotNull(m.MovementPed));
            });
            Assert.All(site.SortedLegs.SelectMany(l => l.SortedExistingMovVehODs), od =>
            {
                Assert.All(od.OpposingMovementVehs, o => Assert.NotNull(o.OpposingMovementVehOD?.OriginLeg));
                Assert.All(od.CurrentVersionOpposingMovementPeds, o => Assert.NotNull(o.OpposingMovementPed?.OriginLeg));
            });
        }

        private static List<string> PriorityRows(Site site, int angle = 0) => site.Movement_vehicle_ods
            .SelectMany(od => od.OpposingMovementVehs.Select(o => $"{Site.LegRemap(od.Origin, angle)}-{Site.LegRemap(od.Destination, angle)}:{Site.LegRemap(o.Opposingmovement_vehicle_origin, angle)}-{Site.LegRemap(o.Opposingmovement_vehicle_destination, angle)}={o.Opposing}")
                .Concat(od.CurrentVersionOpposingMovementPeds.Select(o => $"{Site.LegRemap(od.Origin, angle)}-{Site.LegRemap(od.Destination, angle)}:P{Site.LegRemap(o.Opposingmovement_ped_origin, angle)}/{o.Opposingmovement_ped_type}/{o.Opposingmovement_ped_stage_no}={o.Opposing}")))
            .OrderBy(s => s).ToList();

        private static List<string> RunningRows(Phase phase, int angle = 0) => phase.CurrentVersionPhaseMovementVehicles.Where(m => m.Running).Select(m => $"{Site.LegRemap(m.Movement_vehicle_origin, angle)}-{Site.LegRemap(m.Movement_vehicle_destination, angle)}/{m.MC_class}")
            .Concat(phase.CurrentVersionPhaseMovementPeds.Where(m => m.Running).Select(m => $"P{Site.LegRemap(m.Movement_ped_origin, angle)}/{m.Movement_ped_type}/{m.Movement_ped_stage_no}"))
            .OrderBy(s => s).ToList();

        [Fact]
        public void NoLegOnASignalisedRoundaboutOrGiveWaySiteLeavesNoPriorityRowNamingItsMovementsAndTheSiteProcesses()
        {
            // No Leg on the west leg of each site, then OK: with only a leg deleted the dialog's
            // ModifySiteGeometry deletes it and resets the lane movements, not the priorities.
            foreach (enumSIIntersectionTypes type in new[] { enumSIIntersectionTypes.Signalised, enumSIIntersectionTypes.Roundabout, enumSIIntersectionTypes.GivewayYield })
            {
                Project.AddNewSite(type, SIResourceManager.StandardLeftModel, null, Project.SortedSiteFolders.First(), 4);
                Site site = Project.AllSites.Last();
                List<string> kept = PriorityRows(site).Where(p => !p.Contains("West")).ToList();
                Assert.NotEqual(kept.Count, PriorityRows(site).Count);
                HashSet<EffectedOD> effectedods = EffectedODFactory.CreateEffectedODHashSet();
                site.DeleteLeg(site.Legs.Single(l => l.Orientation == enumSILegOrientations.West), effectedods);
                site.ResetMovVehODMC();
                site.CheckLaneMovementData();
                site.ResetLaneMovementFlowProportions(effectedods, null);
                Assert.Equal(kept, PriorityRows(site));
                AssertInputReportReads(site);
                AsyncCompletedEventArgs completion = null;
                site.SIDRUNSiteProcessingComplete += (s, e) => completion = e;
                site.Process();
                Assert.Null(completion.Error);
            }
            SaveAndReopen();
            Assert.All(Project.AllSites, site => { Assert.DoesNotContain(PriorityRows(site), p => p.Contains("West")); AssertInputReportReads(site); });
        }

        [Fact]
        public void RotateTurnsThePhaseAndPriorityRowsWithTheirMovements()
        {
            // Rotate by 90 and by 45 degrees on a four-leg and a T signalised site, then OK (the
            // dialog's ModifySiteGeometry rotates the site and checks the lane movements).
            var cases = new[] { (4, 90), (4, 45), (3, 90), (3, 45) };
            var expected = new List<(List<List<string>> phases, List<string> priorities)>();
            foreach (var (legs, angle) in cases)
            {
                Project.AddNewSite(enumSIIntersectionTypes.Signalised, SIResourceManager.StandardLeftModel, null, Project.SortedSiteFolders.First(), legs);
                Site site = Project.AllSites.Last();
                // Each phase runs the movements and crossings of one leg.
                foreach (var (phase, leg) in site.SortedSequences.SelectMany(s => s.SortedPhases).Zip(site.SortedLegs))
                {
                    phase.CurrentVersionPhaseMovementVehicles.Where(m => m.Movement_vehicle_origin == leg.Orientation).ToList().ForEach(m => m.Running = true);
                    phase.CurrentVersionPhaseMovementPeds.Where(m => m.Movement_ped_origin == leg.Orientation).ToList().ForEach(m => m.Running = true);
                }
                expected.Add((site.SortedSequences.SelectMany(s => s.SortedPhases).Select(p => RunningRows(p, angle)).ToList(), PriorityRows(site, angle)));
                Assert.All(expected.Last().phases, rows => Assert.NotEmpty(rows));
                site.Rotate(angle);
                site.CheckLaneMovementData();
            }
            SaveAndReopen();
            for (int i = 0; i < cases.Length; i++)
            {
                Site site = Project.AllSites.ElementAt(i);
                Assert.Equal(expected[i].phases, site.SortedSequences.SelectMany(s => s.SortedPhases).Select(p => RunningRows(p)).ToList());
                Assert.Equal(expected[i].priorities, PriorityRows(site));
                AssertInputReportReads(site);
            }
        }

        /// <summary>
        /// A network of a new signalised T site (south, east and north legs) and a four-leg site, the
        /// T site's east leg joined to the four-leg site's west leg, with route R1 from the T site's
        /// south leg through both to the four-leg site's east leg and R2 from its north leg turning
        /// south at the four-leg site.
        /// </summary>
        private Network AddNetworkOfATAndAFourLegSite()
        {
            var sites = new List<NetworkSite>();
            foreach (int legs in new[] { 3, 4 })
            {
                Project.AddNewSite(enumSIIntersectionTypes.Signalised, SIResourceManager.StandardLeftModel, null, Project.SortedSiteFolders.First(), legs);
                sites.Add(new NetworkSite(Project.AllSites.Last(), null) { LayoutX = 100 * sites.Count });
            }
            string id = "N" + (Project.AllNetworks.Count() + 1);
            var network = new Network { Name = id, NetworkID = id };
            Project.NetworkFolders.First().AddNetwork(network);
            sites.ForEach(network.AddNetworkSite);
            new NetworkLegConnection { NetworkLeg1 = sites[0].NetworkLegs.Single(l => l.Orientation == enumSILegOrientations.East), NetworkLeg2 = sites[1].NetworkLegs.Single(l => l.Orientation == enumSILegOrientations.West) };
            foreach (var (name, origin, destination) in new[] { ("R1", enumSILegOrientations.South, enumSILegOrientations.East), ("R2", enumSILegOrientations.North, enumSILegOrientations.South) })
            {
                var route = new Route { Name = name, RouteID = name };
                network.AddRoute(route);
                route.AddRouteNwSite(new RouteNwSite { NetworkSite = sites[0], Origin = origin, Destination = enumSILegOrientations.East, Position = 0 });
                route.AddRouteNwSite(new RouteNwSite { NetworkSite = sites[1], Origin = enumSILegOrientations.West, Destination = destination, Position = 1 });
            }
            return network;
        }

        /// <summary>
        /// The legs and turn of each site of each route of the network, by route.
        /// </summary>
        private static List<string> RouteLegs(Network network) => network.Routes.OrderBy(r => r.Name)
            .Select(r => r.Name + ": " + string.Join(", ", r.SortedRouteNwSites.Select(rs => $"{rs.Approach?.Leg.Name}-{rs.Exit?.Leg.Name} {rs.TurnName}"))).ToList();

        /// <summary>
        /// Each route of the processed network runs through each of its sites: Route Configuration
        /// draws the site's approach connector at the route's origin and its exit connector at its
        /// destination, Interactive Offsets finds the site's output of the route's movement, and the
        /// route's travel time is that of those movements.
        /// </summary>
        private static void AssertRoutesRun(Network network)
        {
            new AlroVex.SI.SIDNET.NetworkEngine().Process(network);
            Assert.All(network.Routes, route =>
            {
                Assert.True(route.IsValidAssignRoute);
                Assert.All(route.RouteNwSites, rs => Assert.True(rs.Approach.Leg.HasApproachLane && rs.Exit.Leg.HasExitLane));
                float time = route.RouteNwSites.Sum(rs => rs.NetworkSite.SiteOutputset.Output_movement_vehicle_ods.Single(o => o.Origin == rs.Origin && o.Destination == rs.Destination).Travel_time_average);
                Assert.Equal(time, route.RouteOutput.OutputRouteMovementBasedVehicle.TravelTimeAverage, 3);
            });
        }

        [Fact]
        public void RotateTurnsTheRoutesThroughANetworkSiteWithItsLegs()
        {
            // Rotate by 90 degrees on the T site and 180 on the four-leg site of one network, the
            // other way round on another, then OK (the dialog's network check passes a rotation).
            var expected = new List<List<string>>();
            foreach (var (tAngle, fourAngle) in new[] { (90, 180), (180, 90) })
            {
                Network network = AddNetworkOfATAndAFourLegSite();
                expected.Add(RouteLegs(network));
                Assert.DoesNotContain(expected.Last(), r => r.Contains("--"));
                foreach (Site site in network.NetworkSites.Select(ns => ns.Site))
                {
                    site.Rotate(site.Legs.Count() == 3 ? tAngle : fourAngle);
                    site.CheckLaneMovementData();
                }
                Assert.Equal(expected.Last(), RouteLegs(network));
            }
            SaveAndReopen();
            Assert.Equal(expected, Project.AllNetworks.OrderBy(n => n.Name).Select(RouteLegs).ToList());
            Assert.All(Project.AllNetworks, AssertRoutesRun);
        }

        [Fact]
        public void ANetworkSitesLegMadeOneWayLeavesNoRouteThroughAMovementItEnded()
        {
            // The four-leg site's east leg made approach only, then OK: ModifyLegGeometry removes its
            // exit lanes, and ModifySiteGeometry deletes the routes through the movements that ended.
            Network network = AddNetworkOfATAndAFourLegSite();
            Site four = network.NetworkSites.Single(ns => ns.Site.Legs.Count() == 4).Site;
            HashSet<EffectedOD> effectedods = EffectedODFactory.CreateEffectedODHashSet();
            four.Legs.Single(l => l.Orientation == enumSILegOrientations.East).RemoveExitLanes(effectedods);
            // ModifySiteGeometry submits the changes once the legs are edited.
            _db.SaveChanges();
            four.ResetMovVehODMC();
            foreach (var routes in four.RoutesThroughImpossibleMovements.ToList().GroupBy(r => r.Network))
                routes.Key.DeleteRoutes(routes, true, true);
            four.CheckLaneMovementData();
            four.ResetLaneMovementFlowProportions(effectedods, null);
            four.ResetSitePrioritiesData();
            SaveAndReopen();
            network = Project.AllNetworks.Single();
            Assert.Equal("R2", Assert.Single(network.Routes).Name);
            AssertRoutesRun(network);
        }

        [Fact]
        public void AConvertedOldProjectsOneWayAndTwoWayLegsKeepTheirGeometryAndOKKeepsThem()
        {
            var geometries = new List<(enumSILegOrientations, int)>
            {
                (enumSILegOrientations.South, 1), (enumSILegOrientations.East, 2), (enumSILegOrientations.North, 1), (enumSILegOrientations.West, 3)
            };
            var site = new Site(enumSIIntersectionTypes.Signalised, SIResourceManager.StandardLeftModel, geometries);
            Project.AddExternalSite(site, site.Model, 1, Project.SortedSiteFolders.First(), 1, enumSIIDSeparatorOptions.None);
            // An old project's approach lanes each hold a lane movement to every exit lane.
            foreach (Lane approach in site.Legs.SelectMany(l => l.ApproachLanes))
                foreach (Lane exit in site.Legs.SelectMany(l => l.ExitLanes).Where(e => !approach.Lane_movements_as_SourceLane.Any(m => m.DestinationLane == e)).ToList())
                    new Lane_movement { SourceLane = approach, DestinationLane = exit };
            _db.SaveChanges();
            var importer = new SIPImporter { SourceFilename = _db.DatabaseFileName, ConvertedFilename = Path.Combine(_folder, "converted.sip") };
            AsyncCompletedEventArgs error = null;
            importer.ConversionError += (s, e) => error = e;
            importer.StartConversionV9();
            Assert.Null(error?.Error);
            using (SIProjectDB converted = SIProjectDB.OpenSIProjectDB(importer.ConvertedFilename, false))
            {
                Site old = converted.CurrentProject.AllSites.Single();
                Assert.Equal(geometries.OrderBy(g => g.Item1), old.SortedLegs.Select(l => (l.Orientation, l.LegGeometry)));
                // The dialog's copy shows each leg with its geometry, so OK after only a rename
                // (no geometry changed) keeps them.
                AcceptLegChanges(old, old.CloneWithAllOrientations());
                Assert.Equal(geometries.OrderBy(g => g.Item1), old.SortedLegs.Select(l => (l.Orientation, l.LegGeometry)));
            }
        }

        [Fact]
        public void ALegAddedToARoundaboutHasTheModelsRoundaboutData()
        {
            Project.AddNewSite(enumSIIntersectionTypes.Roundabout, SIResourceManager.StandardLeftModel, null, Project.SortedSiteFolders.First(), 3);
            Site site = Project.AllSites.Last();
            Site copy = site.CloneWithAllOrientations();
            copy.Legs.Single(l => l.Orientation == enumSILegOrientations.West).LegGeometry = (int)enumEditLegGeometry.EditTwoWayLeg;
            AcceptLegChanges(site, copy);
            SaveAndReopen();
            site = Project.AllSites.Single();
            Model_leg_roundabout model = site.Model.ModelLegRoundabout_OneLane;
            // What the Roundabouts dialog lists for each leg.
            Assert.All(site.SortedLegs, leg => Assert.Equal((model.Environment_factor, model.Num_circulating_lanes), (leg.LegRoundabout.Environment_factor, leg.LegRoundabout.Num_circulating_lanes)));
            Assert.Equal(4, site.Legs.Count);
        }
    }
}
