using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using Xunit;

namespace RALTELOR.Tests.DataModel
{
    /// <summary>
    /// The priorities of sign-controlled sites as they are made and as their signs set them, the
    /// Gap Acceptance dialog's Reset, and the heavy vehicle shares of the Lane Summary.
    /// </summary>
    public partial class SiteTests
    {
        /// <summary>
        /// Each movement's opposing movements, as the Priorities dialog lists them.
        /// </summary>
        private static List<(enumSILegOrientations, enumSILegOrientations, enumSILegOrientations, enumSILegOrientations, bool)> Priorities(Site site)
        {
            return site.SortedExistingMovVehODs.SelectMany(m => m.OpposingMovementVehs.Select(o => (m.Origin, m.Destination, o.Opposingmovement_vehicle_origin, o.Opposingmovement_vehicle_destination, o.Opposing)))
                .OrderBy(p => p).ToList();
        }

        [Fact]
        public void NewAndConvertedSitesHaveThePrioritiesTheIntersectionDialogsOKGives()
        {
            // New give-way, two-way and all-way stop sites, a signalised site converted to two-way stop, the
            // shipped template's two-way stop site as the template dialog adds it and a site of a
            // model's defaults (Site Input Comparison), saved and reopened where stored.
            Project.AddNewSite(enumSIIntersectionTypes.GivewayYield, SIResourceManager.StandardLeftModel, null, Project.SortedSiteFolders.First(), 4);
            Project.AddNewSite(enumSIIntersectionTypes.TwoWayStop, SIResourceManager.StandardLeftModel, null, Project.SortedSiteFolders.First(), 4);
            Project.AddNewSite(enumSIIntersectionTypes.AllWayStop, SIResourceManager.StandardLeftModel, null, Project.SortedSiteFolders.First(), 4);
            // As made, the north-south road is the major road and the others give way or stop; all stop at an all-way stop.
            Assert.All(Project.AllSites, s => Assert.All(s.Legs, l => Assert.Equal(s.IsAWS ? 3 : l.Orientation is enumSILegOrientations.North or enumSILegOrientations.South ? 1 : s.isTwoWayStop ? 3 : 2, l.Approach_control)));
            Project.AddNewSite(enumSIIntersectionTypes.Signalised, SIResourceManager.StandardLeftModel, null, Project.SortedSiteFolders.First(), 4);
            Project.ConvertSites(new List<Site> { Project.AllSites.Last() }, enumSIIntersectionTypes.TwoWayStop, null, 1, 0, 1, enumSIIDSeparatorOptions.None);
            AddSitesAndTheTemplateSite(enumSIIntersectionTypes.TwoWayStop, new Model[0]);
            SaveAndReopen();
            // The template's site has the signs of a New two-way stop site.
            Assert.All(Project.AllSites.Single(s => s.Name == "Two-Way Stop").Legs, l => Assert.Equal(l.Orientation is enumSILegOrientations.North or enumSILegOrientations.South ? 1 : 3, l.Approach_control));
            List<Site> sites = Project.AllSites.Where(s => s.Sitecontroltype == enumSISiteControlTypes.SignControl).ToList();
            sites.Add(new Site("Defaults", enumSIIntersectionTypes.TwoWayStop, SIResourceManager.StandardLeftModel, sites[0]));

            Assert.Equal(6, sites.Count);
            foreach (Site site in sites)
            {
                var made = Priorities(site);
                Assert.True(site.IsMovControlDataInitiated);
                Assert.Contains(made, p => p.Item5);
                if (site.Legs.Any(l => l.Approach_control == (int)enumSIApproachControl.Uncontrolled))
                    Assert.Contains((enumSILegOrientations.East, enumSILegOrientations.West, enumSILegOrientations.South, enumSILegOrientations.North, true), made);
                site.ResetSitePrioritiesData();
                Assert.Equal(Priorities(site), made);
            }
        }

        /// <summary>
        /// Signs set on one road in the Intersection dialog (whose OK makes the priorities anew):
        /// that road's movements give way to the other road's, through movements and a turn
        /// merging with a through movement included, and the signs moved to the other road move
        /// the priorities; with no signs, through movements have priority over turns and the road
        /// of more approach lanes between through movements (equal roads none), as at a roundabout
        /// whatever its legs' control.
        /// </summary>
        [Theory]
        [InlineData(enumSIIntersectionTypes.TwoWayStop, enumSIApproachControl.Stop, 0, true, false, true)]
        [InlineData(enumSIIntersectionTypes.TwoWayStop, enumSIApproachControl.GiveWay, 0, true, false, true)]
        [InlineData(enumSIIntersectionTypes.TwoWayStop, enumSIApproachControl.Uncontrolled, 1, false, true, false)]
        [InlineData(enumSIIntersectionTypes.TwoWayStop, enumSIApproachControl.Uncontrolled, 0, false, false, false)]
        [InlineData(enumSIIntersectionTypes.Roundabout, enumSIApproachControl.GiveWay, 0, false, false, false)]
        public void TheMovementsOfALegWithSignsGiveWayToThoseOfTheOtherLegsAndTheLaneCountSettlesTheRest(enumSIIntersectionTypes type, enumSIApproachControl control, int extraSouthLanes, bool southYields, bool eastYields, bool southYieldsToTurn)
        {
            Project.AddNewSite(type, SIResourceManager.StandardLeftModel, null, Project.SortedSiteFolders.First(), 4);
            Site site = Project.AllSites.Single();
            Leg southLeg = site.Legs.Single(l => l.Orientation == enumSILegOrientations.South);
            for (int i = 0; i < extraSouthLanes; i++)
                southLeg.AddApproachLane(southLeg.Leg_items.Count);
            Movement_vehicle_od Movement(enumSILegOrientations origin, enumSILegOrientations destination) => site.SortedExistingMovVehODs.Single(m => m.Origin == origin && m.Destination == destination);
            Movement_vehicle_od south = Movement(enumSILegOrientations.South, enumSILegOrientations.North), east = Movement(enumSILegOrientations.East, enumSILegOrientations.West);
            Movement_vehicle_od eastIntoNorth = Movement(enumSILegOrientations.East, enumSILegOrientations.North);
            bool Opposes(Movement_vehicle_od by, Movement_vehicle_od of) => of.OpposingMovementVehs.Single(o => o.Opposingmovement_vehicle_origin == by.Origin && o.Opposingmovement_vehicle_destination == by.Destination).Opposing;
            void Signs(params enumSILegOrientations[] signed)
            {
                foreach (Leg leg in site.Legs)
                    leg.Approach_control = (int)(signed.Contains(leg.Orientation) ? control : enumSIApproachControl.Uncontrolled);
                site.ResetSitePrioritiesData();
            }

            Signs(enumSILegOrientations.North, enumSILegOrientations.South);
            Assert.Equal((southYields, eastYields), (Opposes(east, south), Opposes(south, east)));
            Assert.Equal((southYieldsToTurn, !southYieldsToTurn), (Opposes(eastIntoNorth, south), Opposes(south, eastIntoNorth)));
            Signs(enumSILegOrientations.East, enumSILegOrientations.West);
            Assert.Equal(control == enumSIApproachControl.Uncontrolled ? (southYields, eastYields) : (eastYields, southYields), (Opposes(east, south), Opposes(south, east)));
        }

        /// <summary>
        /// The values typed in a sign-controlled site's Gap Acceptance list (which has no user-given
        /// box) count; Reset takes them back, minimum departures too, and the site processes as it
        /// did when new.
        /// </summary>
        [Fact]
        public void AfterTheGapAcceptanceResetASiteProcessesAsANewSiteDoes()
        {
            Project.AddNewSite(enumSIIntersectionTypes.TwoWayStop, SIResourceManager.StandardLeftModel, null, Project.SortedSiteFolders.First(), 4);
            Site site = Project.AllSites.Single();
            site.Unittimeforvolumes = 60;
            foreach (Movement_vehicle_od od in site.SortedExistingMovVehODs)
            {
                Class(od, 1).Volume = 300;
                od.CalculateTotalVolume();
            }
            Leg southLeg = site.Legs.Single(l => l.Orientation == enumSILegOrientations.South);
            float[] Capacities()
            {
                site.Process();
                return site.Outputset_Mostrecent.Output_legs.Single(l => l.Orientation == enumSILegOrientations.South).SortedOutputApproachLanes.Select(l => l.Capacity).ToArray();
            }

            float[] asMade = Capacities();
            foreach (Movement_vehicle_od od in southLeg.MovementVehicleODsByOriginLeg)
                (od.Critical_gap, od.Followup_headway) = (6, 3);
            float[] given = Capacities();
            southLeg.ResetGapAcceptanceData();
            float[] reset = Capacities();
            foreach (Movement_vehicle_od od in southLeg.MovementVehicleODsByOriginLeg)
                od.Minimum_departures = 30;
            float[] minimum = Capacities();
            southLeg.ResetGapAcceptanceData();

            Assert.True(given.Zip(asMade).All(p => p.First < p.Second));
            Assert.Equal(asMade, reset);
            Assert.NotEqual(asMade, minimum);
            Assert.Equal(asMade, Capacities());
        }

        /// <summary>
        /// On a new two-way stop site the stop lanes of the east-west road's 100 veh/h through
        /// movements, which give way to the north-south road's, get less capacity than that road's
        /// uncontrolled lanes, and less again as its flow grows from 400 to 800 veh/h, or as their
        /// typed follow-up headway grows from 2 to 3 s at a critical gap of 4 s.
        /// </summary>
        [Fact]
        public void AStopLaneHasLessCapacityThanAnUncontrolledOneAndLessAsTheOpposingFlowGrows()
        {
            Project.AddNewSite(enumSIIntersectionTypes.TwoWayStop, SIResourceManager.StandardLeftModel, null, Project.SortedSiteFolders.First(), 4);
            Site site = Project.AllSites.Single();
            site.Unittimeforvolumes = 60;
            bool Major(enumSILegOrientations leg) => leg is enumSILegOrientations.North or enumSILegOrientations.South;
            (float[] Stop, float[] Uncontrolled) Capacities(double major)
            {
                foreach (Movement_vehicle_od od in site.SortedExistingMovVehODs)
                {
                    Class(od, 1).Volume = ((int)od.Destination - (int)od.Origin + 8) % 8 != 4 ? 0 : Major(od.Origin) ? major : 100;
                    od.CalculateTotalVolume();
                }
                site.Process();
                List<Output_lane> lanes = site.Outputset_Mostrecent.Output_legs.SelectMany(l => l.SortedOutputApproachLanes).ToList();
                return (lanes.Where(l => !Major(l.Output_leg.Orientation)).Select(l => l.Capacity).ToArray(), lanes.Where(l => Major(l.Output_leg.Orientation)).Select(l => l.Capacity).ToArray());
            }

            var at400 = Capacities(400);
            var at800 = Capacities(800);
            float[] Typed(float followup)
            {
                foreach (Movement_vehicle_od od in site.SortedExistingMovVehODs.Where(m => !Major(m.Origin)))
                    (od.Critical_gap, od.Followup_headway) = (4, followup);
                return Capacities(400).Stop;
            }

            Assert.Equal(2, at400.Stop.Length);
            Assert.All(at400.Stop, c => Assert.True(c < at400.Uncontrolled.Min()));
            Assert.All(at800.Stop.Zip(at400.Stop), p => Assert.True(p.First < p.Second));
            Assert.All(Typed(3).Zip(Typed(2)), p => Assert.True(p.First < p.Second));
        }

        /// <summary>
        /// The Lane Summary's approach and site heavy vehicle percentages are the heavy vehicles'
        /// share of their flows, as the lanes' are of theirs.
        /// </summary>
        [Fact]
        public void TheApproachAndSiteHeavyVehiclePercentagesAreTheShareOfHeavyVehiclesInTheirFlows()
        {
            Site site = AddSite();
            Movement_vehicle_od southRight = site.SortedExistingMovVehODs.First(m => m.Origin == enumSILegOrientations.South);
            Class(southRight, 2).Volume = 100;
            southRight.CalculateTotalVolume();
            Movement_vehicle_od east = site.SortedExistingMovVehODs.First(m => m.Origin == enumSILegOrientations.East);
            Class(east, 1).Volume = 400;
            east.CalculateTotalVolume();
            site.Process();

            Outputset outputset = site.Outputset_Mostrecent;
            Output_leg fromSouth = outputset.Output_legs.Single(l => l.Orientation == enumSILegOrientations.South);
            float southTotal = 400 * site.SortedExistingMovVehODs.Count(m => m.Origin == enumSILegOrientations.South) + 100;
            Assert.Equal(100 / southTotal * 100, fromSouth.Flow_HV_pct, 3);
            Assert.Equal(fromSouth.SortedOutputApproachLanes.Sum(l => l.Flow_HV) / fromSouth.SortedOutputApproachLanes.Sum(l => l.Flow_total) * 100, fromSouth.Flow_HV_pct, 3);
            Assert.Equal(0f, outputset.Output_legs.Single(l => l.Orientation == enumSILegOrientations.East).Flow_HV_pct);
            Assert.Equal(100 / (southTotal + 400) * 100, outputset.Output_site_vehicles.Single().Flow_HV_pct, 3);
        }
    }
}
