using System;
using System.IO;
using System.Linq;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Windows;
using Xunit;

namespace RALTELOR.Tests.Windows
{
    /// <summary>
    /// The data rules the site input windows rest on: the flow of the movements a geometry,
    /// intersection or movement definition edit changed is spread over the exit lanes again, the
    /// site scenarios window places a cloned scenario by the placement option, and the quick input
    /// offers and applies only the scopes the record behind the control implements.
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

        [Fact]
        public void TheQuickInputOffersAndAppliesOnlyTheScopesTheRecordTakes()
        {
            Site site = AddSite();
            Leg south = site.Legs.Single(l => l.Orientation == enumSILegOrientations.South);
            Lane lane = south.ApproachLanes.First();
            var offered = QuickInputScopes.OfferedBy(lane).ToList();

            Assert.Contains(offered, s => s.Target == enumSIQuickInputTargetOptions.CurrentLeg);
            Assert.DoesNotContain(offered, s => s.Target == enumSIQuickInputTargetOptions.CurrentApproachLane
                || s.MC != enumSIQuickInputTargetMCOptions.None || s.Sequence != enumSIQuickInputTargetSequenceOptions.None);

            // A scope the lane does not take changes nothing (where it was cast to it before).
            lane.Width = 4.2f;
            Assert.False(QuickInputScopes.Apply(lane, nameof(Lane.Width), enumSIQuickInputTargetOptions.CurrentApproachLane,
                enumSIQuickInputTargetMCOptions.None, enumSIQuickInputTargetSequenceOptions.None));
            Assert.DoesNotContain(site.Legs.SelectMany(l => l.ApproachLanes), l => l != lane && l.Width == 4.2f);

            Assert.True(QuickInputScopes.Apply(lane, nameof(Lane.Width), enumSIQuickInputTargetOptions.CurrentSiteAllLegs,
                enumSIQuickInputTargetMCOptions.None, enumSIQuickInputTargetSequenceOptions.None));
            Assert.All(site.Legs.SelectMany(l => l.ApproachLanes), l => Assert.Equal(4.2f, l.Width));

            // A class record takes a class scope: the same class of every movement of the site.
            Movement_vehicle_od_mc light = site.Movement_vehicle_ods.First(m => m.Exists).CurrentVersionMovementVehicleODMCs.First(m => m.MC_class == 1);
            light.Peak_flow_factor = 0.8f;
            Assert.True(QuickInputScopes.Apply(light, nameof(Movement_vehicle_od_mc.Peak_flow_factor), enumSIQuickInputTargetOptions.CurrentSiteAllLegs,
                enumSIQuickInputTargetMCOptions.CurrentMC, enumSIQuickInputTargetSequenceOptions.None));
            var classes = site.Movement_vehicle_ods.SelectMany(m => m.CurrentVersionMovementVehicleODMCs).ToList();
            Assert.All(classes.Where(m => m.MC_class == 1), m => Assert.Equal(0.8f, m.Peak_flow_factor));
            Assert.Contains(classes, m => m.MC_class != 1 && m.Peak_flow_factor != 0.8f);
        }
    }
}
