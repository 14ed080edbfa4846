using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using Xunit;

namespace RALTELOR.Tests.DataModel
{
    /// <summary>
    /// The Intersection dialog's legs: the copy it edits and what its OK writes to the site.
    /// </summary>
    public partial class SiteTests
    {
        /// <summary>
        /// The data side of the Intersection dialog's OK (ModifySiteGeometry) without a rotation, as
        /// it joins the data model: a site leg whose position the copy holds at no leg is deleted,
        /// a position given a geometry where the site has no leg is added (AddLegs, with the
        /// movements of its new origins and destinations), then the movements are reset.
        /// </summary>
        private static void AcceptLegChanges(Site site, Site copy)
        {
            HashSet<EffectedOD> effectedods = EffectedODFactory.CreateEffectedODHashSet();
            List<Leg> existingLegs = copy.SortedLegs.ToList();
            foreach (Leg dbLeg in site.Legs.ToArray().Where(d => existingLegs.Single(l => l.Orientation == d.Orientation).LegGeometry == 0))
                site.DeleteLeg(dbLeg, effectedods);
            List<Leg> newLegs = existingLegs.Where(l => l.LegGeometry != 0 && !site.Legs.Any(d => d.Orientation == l.Orientation)).ToList();
            if (newLegs.Count != 0)
            {
                site.AddLegs(newLegs, existingLegs.Where(l => l.LegGeometry == 1 || l.LegGeometry == 3).Select(l => l.Orientation).ToArray(), null, null);
                foreach (Leg leg in newLegs)
                {
                    effectedods.UnionWith(existingLegs.Where(l => l.LegGeometry == 1 || l.LegGeometry == 3).Select(l => new EffectedOD { Origin = leg.Orientation, Destination = l.Orientation }));
                    effectedods.UnionWith(existingLegs.Where(l => l.LegGeometry == 1 || l.LegGeometry == 2).Select(l => new EffectedOD { Origin = l.Orientation, Destination = leg.Orientation }));
                }
            }
            site.ResetMovVehODMC();
            site.CheckLaneMovementData();
            site.ResetLaneMovementFlowProportions(effectedods, null);
            site.ResetSitePrioritiesData();
            site.InvalidateSiteGeometry();
        }

        [Fact]
        public void TheIntersectionDialogsCopyHoldsNoLegWhereTheSiteHasNoneSoOKAddsALegSetThereAndRemovesOneSetToNoLeg()
        {
            // A new signalised T site of east, south and west legs.
            var site = new Site(enumSIIntersectionTypes.Signalised, SIResourceManager.StandardLeftModel, new List<(enumSILegOrientations, int)>
            {
                (enumSILegOrientations.East, 1), (enumSILegOrientations.South, 1), (enumSILegOrientations.West, 1)
            });
            Project.AddExternalSite(site, site.Model, 1, Project.SortedSiteFolders.First(), 1, enumSIIDSeparatorOptions.None);

            // The dialog's copy holds a leg at each orientation in orientation order (the selector's
            // index), so the dialog opens on the east leg; the north position is no leg, laid out as
            // a new leg. Setting it leaves the site as it was until OK.
            Site copy = site.CloneWithAllOrientations();
            List<Leg> positions = copy.SortedLegs.ToList();
            Assert.Equal(Enumerable.Range(0, 8), positions.Select(l => (int)l.Orientation));
            Assert.Equal((int)enumSILegOrientations.East, positions.IndexOf(positions.First(l => l.LegGeometry != 0)));
            Leg north = positions[(int)enumSILegOrientations.North];
            Assert.Equal(0, north.LegGeometry);
            Assert.Equal(180.0, north.LayoutAngle);
            north.LegGeometry = (int)enumEditLegGeometry.EditTwoWayLeg;
            Assert.Equal(3, site.Legs.Count);

            // OK gives the site a north leg of its own with lanes both ways and the movements to and
            // from the other legs, which processing takes.
            AcceptLegChanges(site, copy);
            Leg added = site.Legs.Single(l => l.Orientation == enumSILegOrientations.North);
            Assert.NotSame(north, added);
            Assert.True(added.IsTwoWay);
            Assert.Equal(180.0, added.LayoutAngle);
            Assert.Equal(new[] { enumSILegOrientations.East, enumSILegOrientations.South, enumSILegOrientations.West },
                site.SortedExistingMovVehODs.Where(m => m.Origin == enumSILegOrientations.North).Select(m => m.Destination).OrderBy(d => d));
            Assert.Equal(3, site.SortedExistingMovVehODs.Count(m => m.Destination == enumSILegOrientations.North));
            Assert.All(site.Legs.SelectMany(l => l.ApproachLanes), lane => Assert.Equal(lane.Leg != added, lane.Lane_movements_as_SourceLane.Any(m => m.DestinationLane.Leg == added)));
            Movement_vehicle_od northSouth = site.SortedExistingMovVehODs.Single(m => m.Origin == enumSILegOrientations.North && m.Destination == enumSILegOrientations.South);
            northSouth.ExistingMovVehODMCs.Single(m => m.MC_class == 1).Volume = 300;
            northSouth.CalculateTotalVolume();
            // Each phase holds a row of each included class of the north leg's movements (as the
            // Phasing dialog lists them), and one made to run gives the movement its green.
            Assert.All(site.SortedSequences.SelectMany(s => s.Phases), phase => Assert.Equal(site.IncludedMovementClasses.Count(), phase.SortedAllExistingPhasemovementVehicles_CurrentMC.Count(m => m.MovementVehOD == northSouth)));
            site.SortedSequences.First().SortedPhases.First().SortedAllExistingPhasemovementVehicles_CurrentMC.Single(m => m.MovementVehOD == northSouth && m.MC_class == 1).Running = true;
            AsyncCompletedEventArgs completion = null;
            site.SIDRUNSiteProcessingComplete += (s, e) => completion = e;
            site.Process();
            Assert.Null(completion.Error);
            Output_movement_vehicle_od northSouthOutput = site.Outputset_Mostrecent.Output_movement_vehicle_ods.Single(o => o.Origin == enumSILegOrientations.North && o.Destination == enumSILegOrientations.South);
            Assert.True(northSouthOutput.Flow_total > 0);
            Assert.Equal(1, northSouthOutput.Output_movement_vehicle_od_mcs.Single(c => c.MC_class == 1).Green_periods);

            // No Leg at the west position and OK takes the west leg and its movements off the site.
            copy = site.CloneWithAllOrientations();
            copy.Legs.Single(l => l.Orientation == enumSILegOrientations.West).LegGeometry = (int)enumEditLegGeometry.EditNoLeg;
            AcceptLegChanges(site, copy);
            Assert.Equal(new[] { enumSILegOrientations.North, enumSILegOrientations.East, enumSILegOrientations.South }, site.SortedLegs.Select(l => l.Orientation));
            Assert.DoesNotContain(site.SortedExistingMovVehODs, m => m.Origin == enumSILegOrientations.West || m.Destination == enumSILegOrientations.West);
            // The phases keep no row of a movement the site no longer has (the input report names each row's movement).
            Assert.DoesNotContain(site.SortedSequences.SelectMany(s => s.Phases).SelectMany(p => p.CurrentVersionPhaseMovementVehicles), m => m.MovementVehOD == null);
            Assert.DoesNotContain(site.SortedSequences.SelectMany(s => s.Phases).SelectMany(p => p.CurrentVersionPhaseMovementPeds), m => m.MovementPed == null);
            completion = null;
            site.Process();
            Assert.Null(completion.Error);
        }
    }
}
