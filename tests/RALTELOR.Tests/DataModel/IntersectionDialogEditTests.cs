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
