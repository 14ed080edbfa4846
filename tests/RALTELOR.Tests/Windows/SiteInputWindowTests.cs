using System;
using System.IO;
using System.Linq;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using Xunit;

namespace RALTELOR.Tests.Windows
{
    /// <summary>
    /// The data rules the site input windows rest on: the flow of the movements a geometry,
    /// intersection or movement definition edit changed is spread over the exit lanes again, and
    /// the site scenarios window places a cloned scenario by the placement option.
    /// </summary>
    public class SiteInputWindowTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "raltelor-windows-" + Guid.NewGuid().ToString("N"));
        private readonly SIProjectDB _db;

        public SiteInputWindowTests()
        {
            Directory.CreateDirectory(_folder);
            _db = SIProjectDB.CreateAndOpenSIProjectDB(Path.Combine(_folder, "working.sip"));
            _db.CreateSIProject("Town centre");
        }

        public void Dispose()
        {
            _db.Dispose();
            Directory.Delete(_folder, true);
        }

        private Site AddSite()
        {
            Project project = _db.CurrentProject;
            project.AddNewSite(enumSIIntersectionTypes.Signalised, null, null, project.SortedSiteFolders.First(), 4);
            return project.AllSites.Last();
        }

        private static Lane_movement_mc LightVehicleShare(Lane lane, enumSILegOrientations destination)
        {
            Lane_movement movement = lane.Lane_movements_as_SourceLane.First(m => m.DestinationLane.Leg.Orientation == destination);
            return movement.CurrentVersionLaneMovementMCs.Single(m => m.Movement_class.MC_class == 1);
        }

        [Fact]
        public void AnEditSpreadsTheFlowOfOnlyTheMovementsItChangedOverTheExitLanes()
        {
            Site site = AddSite();
            Lane lane = site.Legs.Single(l => l.Orientation == enumSILegOrientations.South).ApproachLanes.First();
            LightVehicleShare(lane, enumSILegOrientations.East).Flow_proportion = 0.25f;
            LightVehicleShare(lane, enumSILegOrientations.North).Flow_proportion = 0.25f;

            site.ResetLaneMovementFlowProportions(new[] { new EffectedOD { Origin = enumSILegOrientations.South, Destination = enumSILegOrientations.East } }, null);

            int eastExitLanes = site.Legs.Single(l => l.Orientation == enumSILegOrientations.East).SortedExitLanes.Count();
            Assert.Equal(1f / eastExitLanes, LightVehicleShare(lane, enumSILegOrientations.East).Flow_proportion, 3);
            Assert.Equal(0.25f, LightVehicleShare(lane, enumSILegOrientations.North).Flow_proportion, 3);
        }

        [Fact]
        public void AClonedScenarioFollowsItsTemplateOrGoesToTheEnd()
        {
            Site site = AddSite();
            SiteScenario first = site.CreateSiteScenario(enumSISiteScenarioVolumeTypes.NominatedLocations, enumSIIDSuffixOptions.Number);
            SiteScenario last = site.CreateSiteScenario(enumSISiteScenarioVolumeTypes.NominatedLocations, enumSIIDSuffixOptions.Number);

            SiteScenario next = site.CloneSiteScenario(first, enumSINamingSuffixOptions.Default, enumSIIDSuffixOptions.Number, enumSINewItemPlacementOptions.FollowClonedTemplate);
            SiteScenario atEnd = site.CloneSiteScenario(first, enumSINamingSuffixOptions.Default, enumSIIDSuffixOptions.Number, enumSINewItemPlacementOptions.End);

            Assert.Equal(new[] { first, next, last, atEnd }, site.SortedSiteScenarios.Where(s => !s.IsLocal).ToArray());
            Assert.NotEqual(first.ID, next.ID);
            Assert.False(next.Analyse);
        }

        [Fact]
        public void TheLaneMovementsDialogListsOnlyTheMovementsTheCurrentClassUses()
        {
            Site site = AddSite();
            Movement_class lightVehicles = site.Movement_classes.First(m => m.MC_class == 1);
            site.CurrentMC = lightVehicles;
            Lane_approach approach = site.Legs.SelectMany(l => l.ApproachLanes).Select(l => l.LaneApproach)
                .First(a => a.SortedPossibleLaneApproachMovements_CurrentMC.Count() > 1);
            var listed = approach.SortedPossibleLaneApproachMovements_CurrentMC.ToList();

            listed[0].Lane_approach_movement_mcs.Single(m => m.Movement_class == lightVehicles).Exists = false;

            Assert.Equal(listed.Skip(1), approach.SortedPossibleLaneApproachMovements_CurrentMC);
            Assert.Contains(listed[0], approach.SortedPossibleLaneApproachMovements);
        }
    }
}
