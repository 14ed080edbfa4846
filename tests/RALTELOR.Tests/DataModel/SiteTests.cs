using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using AlroVex.SI.Data;
using AlroVex.SI.Data.SIDRUN;
using AlroVex.SI.Resources;
using RALTELOR.Tests.Resources;
using Xunit;

namespace RALTELOR.Tests.DataModel
{
    /// <summary>
    /// Sites of a project: a four-leg site built through the data model, saved and reopened; the
    /// rules of IDs, movements and volumes; processing a site.
    /// </summary>
    public partial class SiteTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "raltelor-site-" + Guid.NewGuid().ToString("N"));
        private SIProjectDB _db;

        public SiteTests()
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

        private Project Project => _db.CurrentProject;

        /// <summary>
        /// A new signalised four-leg site of the project, made as the site tab's New makes it (with
        /// the standard model), with 400 light vehicles (per hour) on each movement from the south leg.
        /// </summary>
        private Site AddSite()
        {
            Project.AddNewSite(enumSIIntersectionTypes.Signalised, SIResourceManager.StandardLeftModel, null, Project.SortedSiteFolders.First(), 4);
            Site site = Project.AllSites.Last();
            site.Unittimeforvolumes = 60;
            site.Peakflowperiod = 60;
            foreach (Movement_vehicle_od od in site.SortedExistingMovVehODs.Where(m => m.Origin == enumSILegOrientations.South))
            {
                od.ExistingMovVehODMCs.Single(m => m.MC_class == 1).Volume = 400;
                od.CalculateTotalVolume();
            }
            return site;
        }

        /// <summary>
        /// A site of the type made with New on each of the models, and the shipped template's site
        /// as the template dialog adds it.
        /// </summary>
        private void AddSitesAndTheTemplateSite(enumSIIntersectionTypes type, IEnumerable<Model> models)
        {
            foreach (Model model in models)
                Project.AddNewSite(type, model, null, Project.SortedSiteFolders.First(), 4);
            string template = Path.Combine(_folder, "template.sip");
            File.Copy(Path.Combine(SIResourceManager.ResourceDatabaseFolder, SIResourceManager.RepositorySites.First().File_path), template);
            using (SIProjectDB db = SIProjectDB.OpenSIProjectDB(template, false))
            {
                Site site = db.CurrentProject.AllSites.Single();
                Project.AddExternalSite(site.Clone(null), site.Model, 1, Project.SortedSiteFolders.First(), 1, enumSIIDSeparatorOptions.None);
            }
        }

        private void SaveAndReopen()
        {
            _db.SaveChanges();
            string file = _db.DatabaseFileName;
            _db.Dispose();
            _db = SIProjectDB.OpenSIProjectDB(file);
        }

        /// <summary>
        /// The Movement IDs pages list each leg's crossings by their IDs: a new site's full crossings
        /// take their leg's number, its diagonal crossing PD, and an ID typed in is kept.
        /// </summary>
        [Fact]
        public void ANewSitesCrossingsHaveTheIDsOfTheirLegsAndATypedIDIsKept()
        {
            Site site = AddSite();
            Assert.All(site.Legs, leg => Assert.All(site.Movement_peds.Where(p => p.Origin == leg.Orientation && p.Type == 1), p => Assert.Equal("P" + leg.LegNumber, p.Display_id)));
            Assert.Equal("PD", site.MovementPedDiagonalCrossing.Display_id);
            site.Movement_peds.First(p => p.Type == 1).Display_id = "X";
            site.ResetMovVehODMC();
            Assert.Equal("X", site.Movement_peds.First(p => p.Type == 1).Display_id);
        }

        [Fact]
        public void SiteBuiltThroughTheDataModelSurvivesSaveAndReopen()
        {
            Site site = AddSite();
            site.Name = "Main St / High St";
            int laneMovements = site.Legs.SelectMany(l => l.ApproachLanes).Sum(l => l.Lane_movements_as_SourceLane.Count);
            SaveAndReopen();

            Site reopened = Project.AllSites.Single();
            Assert.Equal("Main St / High St", reopened.Name);
            Assert.Equal(4, reopened.Legs.Count);
            Assert.All(reopened.Legs, l => Assert.True(l.IsTwoWay));
            Assert.Equal(4, reopened.Legs.Sum(l => l.NumApproachLanes));
            Assert.Equal(12, reopened.SortedExistingMovVehODs.Count());
            Assert.Equal(1200, reopened.SortedExistingMovVehODs.Where(m => m.Origin == enumSILegOrientations.South).Sum(m => m.Total_volume));
            Assert.NotNull(reopened.SelectedSiteScenario);
            Assert.True(reopened.AreLocalVolumesSelected);
            List<Lane_movement> reopenedLaneMovements = reopened.Legs.SelectMany(l => l.ApproachLanes).SelectMany(l => l.Lane_movements_as_SourceLane).ToList();
            Assert.NotEmpty(reopenedLaneMovements);
            Assert.Equal(laneMovements, reopenedLaneMovements.Count);
            Assert.All(reopenedLaneMovements, m => Assert.True(m.DestinationLane.IsExitLane));
        }

        [Fact]
        public void ANewSitesLegsAreLaidOutAsTheRotateLaysThemAndALayoutAngleDraggedOnTheDialogsCopyIsKeptOnlyWhenWrittenBack()
        {
            // The Intersection dialog's angle picker puts a marker for each leg at its layout angle:
            // on a new site each leg is at its angle turned half way round, as the dialog's rotate
            // sets it, so no two markers sit together.
            Site site = AddSite();
            Assert.All(site.Legs, l => Assert.Equal(l.Angle + 180.0, l.LayoutAngle));
            Assert.Equal(4, site.Legs.Select(l => l.LayoutAngle).Distinct().Count());

            // A drag moves the leg of the dialog's copy; Cancel leaves the site's angle.
            Leg north = site.Legs.Single(l => l.Orientation == enumSILegOrientations.North);
            site.Clone().Legs.Single(l => l.Orientation == enumSILegOrientations.North).LayoutAngle = 250.0;
            Assert.Equal(180.0, north.LayoutAngle);

            // OK writes the angle to the site's leg, and a leg the dialog adds keeps its own.
            north.LayoutAngle = 250.0;
            site.AddLegs(new List<Leg> { new Leg { Orientation = enumSILegOrientations.NorthWest, LegGeometry = 1, LayoutAngle = 300.0 } }, site.Legs.Select(l => l.Orientation).ToArray(), null, null);
            SaveAndReopen();
            Site reopened = Project.AllSites.Single();
            Assert.Equal(250.0, reopened.Legs.Single(l => l.Orientation == enumSILegOrientations.North).LayoutAngle);
            Assert.Equal(300.0, reopened.Legs.Single(l => l.Orientation == enumSILegOrientations.NorthWest).LayoutAngle);
        }

        [Fact]
        public void NewSitesAndTheTemplateSiteHaveAFullLaneUtilisationDistanceAboveTheMinimum()
        {
            // The advanced model settings' OK refuses a full lane utilisation distance not above the
            // minimum downstream distance: a site made with New of each standard model, and the
            // shipped template's site as the template dialog adds it, have one above.
            AddSitesAndTheTemplateSite(enumSIIntersectionTypes.TwoWayStop, SIResourceManager.Models.Where(m => !m.Usermodel));
            SaveAndReopen();

            Assert.Equal(7, Project.AllSites.Count());
            Assert.Empty(Project.AllSites.Where(s => s.SiteModelParameter.Down_SL_Full_Util <= s.SiteModelParameter.Down_SL_Min_Len).Select(s => s.Name));
        }

        [Fact]
        public void NewTemplateAndGeometryEditedSitesNumberTheirLanesFromZero()
        {
            // The reports and the input comparison look lanes up from 0 and print Laneno + 1; the
            // dialogs show Laneno_ForDisplay. A site made with New, the shipped template's site, and
            // the New site with lanes added and removed as the Geometry dialog does, saved and reopened.
            AddSitesAndTheTemplateSite(enumSIIntersectionTypes.Signalised, new[] { SIResourceManager.StandardLeftModel });
            Leg south = Project.AllSites.First().Legs.Single(l => l.Orientation == enumSILegOrientations.South);
            south.InsertCloneLane(south.SortedApproachLanes.First(), 0);
            south.AddApproachLane(0);
            south.AddExitLane(south.Leg_items.Count);
            south.DeleteLegItemTemporary(south.SortedApproachLanes.Last().Leg_item);
            SaveAndReopen();

            Assert.All(Project.AllSites.SelectMany(s => s.Legs), leg =>
            {
                Assert.Equal(Enumerable.Range(0, leg.NumApproachLanes).Select(n => (n, n + 1)), leg.SortedApproachLanes.Select(l => (l.Laneno, l.Laneno_ForDisplay)));
                Assert.Equal(Enumerable.Range(0, leg.NumExitLanes).Select(n => (n, n + 1)), leg.SortedExitLanes.Select(l => (l.Laneno, l.Laneno_ForDisplay)));
            });
            south = Project.AllSites.First().Legs.Single(l => l.Orientation == enumSILegOrientations.South);
            Assert.Equal((2, 2), (south.NumApproachLanes, south.NumExitLanes));
        }

        [Fact]
        public void AShortExitLaneKeepsTheMergeLaneItsGeometryComboPicks()
        {
            // The Lane Configuration tab's two merge lane combos (items, text and value read from
            // the view) pick exit lane 2 for a short exit lane; saved and reopened, the input report
            // prints the merge lane number + 1, and the merge analysis names the exit lane of that
            // Laneno.
            Leg south = AddSite().Legs.Single(l => l.Orientation == enumSILegOrientations.South);
            south.AddExitLane(south.Leg_items.Count);
            Lane shortLane = south.SortedExitLanes.First();
            shortLane.Configuration = Lane.Lane_configuration.SHORT;
            List<XElement> combos = XDocument.Load(Path.Combine(ResourceKeysTests.RepoRoot(), "src", "UI", "Windows", "GeometryDialog.xaml")).Descendants()
                .Where(e => ((string)e.Attribute("SelectedValue") ?? "").StartsWith("{Binding Segment1.Overflow_merge_lane_num_1,")).ToList();
            Assert.Equal(2, combos.Count);
            foreach (XElement combo in combos)
            {
                object Read(object item, string attribute) => item.GetType().GetProperty(Regex.Match((string)combo.Attribute(attribute) ?? "", @"^(?:\{Binding )?(\w+)").Groups[1].Value)?.GetValue(item);
                Lane picked = ((IEnumerable<Lane>)Read(shortLane, "ItemsSource")).Single(l => (int)Read(l, "DisplayMemberPath") == 2);
                shortLane.Segment1.Overflow_merge_lane_num_1 = (int)Read(picked, "SelectedValuePath");
            }
            SaveAndReopen();

            Leg reopened = Project.AllSites.Single().Legs.Single(l => l.Orientation == enumSILegOrientations.South);
            Lane reopenedShort = reopened.SortedExitLanes.Single(l => l.IsShortLane);
            Assert.Equal(2, reopenedShort.Segment1.Overflow_merge_lane_num_1 + 1);
            Lane mergeLane = reopened.SortedExitLanes.Single(e => e.Laneno == reopenedShort.Segment1.Overflow_merge_lane_num_1);
            Assert.Equal("2", mergeLane.Laneno_ForDisplay_Str);
            Assert.True(mergeLane.IsExitOverflowLane);
        }

        [Fact]
        public void AProcessedSiteHasTheMergeAnalysisOfAShortExitLaneIntoItsMergeLane()
        {
            // The merge analysis report looks up each exit lane's output by Laneno in its leg's
            // output, and the merge lane as the exit lane of the short lane's merge lane number.
            Site site = AddSite();
            Leg north = site.Legs.Single(l => l.Orientation == enumSILegOrientations.North);
            north.AddExitLane(north.Leg_items.Count);
            Lane shortLane = north.SortedExitLanes.First();
            shortLane.Configuration = Lane.Lane_configuration.SHORT;
            shortLane.Segment1.Overflow_merge_lane_num_1 = 1;
            shortLane.LaneExit.Is_merge_applied = true;
            shortLane.LaneExit.Merge_type = 2;
            site.Process();
            SaveAndReopen();

            Leg leg = Project.AllSites.Single().Legs.Single(l => l.Orientation == enumSILegOrientations.North);
            Output_leg output = Project.AllSites.Single().Outputset_Mostrecent.Output_legs.FirstOrDefault(o => o.Leg == leg);
            Assert.Equal(new[] { (0, true), (1, false) }, leg.SortedExitLanes.Select(lane => (lane.Laneno, output.Output_lane_exits.Single(l => l.Laneno == lane.Laneno).Merge_analysis_applied)));
            Lane reopenedShort = leg.SortedExitLanes.First();
            Assert.Equal("2", leg.SortedExitLanes.FirstOrDefault(e => e.Laneno == reopenedShort.Segment1.Overflow_merge_lane_num_1).Laneno_ForDisplay_Str);
        }

        [Fact]
        public void AProcessedRoundaboutHasTheFlowOfTheSecondStageOfAStagedCrossingTheExitEffectsReportLooksUp()
        {
            // The pedestrian exit effects report looks up, for each leg with a second stage, the
            // output of the leg's staged crossing whose pedestrian movement is of stage 1.
            Project.AddNewSite(enumSIIntersectionTypes.Roundabout, SIResourceManager.StandardLeftModel, null, Project.SortedSiteFolders.First(), 4);
            Site site = Project.AllSites.Single();
            site.Unittimeforvolumes = 15;
            Leg north = site.Legs.Single(l => l.Orientation == enumSILegOrientations.North);
            north.MovementPedStage1.Exists = north.MovementPedStage2.Exists = true;
            north.MovementPedStage1.Volume = 30;
            north.MovementPedStage2.Volume = 45;
            site.Process();
            SaveAndReopen();

            Outputset output = Project.AllSites.Single().Outputset_Mostrecent;
            Leg leg = output.Site.Legs.Single(l => l.Orientation == enumSILegOrientations.North);
            Output_movement_ped stage2 = output.CurrentVersionOutputMovementPeds.FirstOrDefault(o => o.Movement_ped.OriginLeg == leg && o.Movement_ped.IsStagedCrossing && o.Movement_ped.Stage_no == 1);
            Assert.Equal(45 * 60 / 15, stage2.Demand_flow_total);
        }

        [Fact]
        public void TheFuelAndEmissionsTabEditsTheRatesTheInputReportReads()
        {
            // A site made with New on each of the models and the shipped template's site, as the
            // template dialog adds it: the Fuel and Emissions tab's boxes edit the current class's
            // mass, CO2 to fuel ratio and the rates of its rows, which the input report reads back
            // by emission class and, as Site Input Comparison, prints only for a class that
            // includes fuel consumption and emissions.
            AddSitesAndTheTemplateSite(enumSIIntersectionTypes.Signalised, SIResourceManager.Models);
            foreach (Site s in Project.AllSites)
            {
                s.CurrentMC = s.IncludedMovementClasses.First();
                s.CurrentMC.Mass = 1400;
                s.CurrentMC.Co2_to_fuel_ratio = 2.5f;
                Mc_fuel_emission co = s.CurrentMC.SortedMCFuelEmissions.Single(e => e.Emission_class == 2);
                co.Idle = 0.5f;
                co.Beta2 = 0.02f;
            }
            SaveAndReopen();

            Assert.Equal(13, Project.AllSites.Count());
            foreach (Site s in Project.AllSites)
            {
                Movement_class mc = s.IncludedMovementClasses.First();
                Assert.Equal(new[] { 1, 2, 3, 4 }, mc.SortedMCFuelEmissions.Select(e => e.Emission_class));
                Assert.Equal((1400f, 2.5f), (mc.Mass, mc.Co2_to_fuel_ratio));
                Assert.All(s.Movement_classes, c => Assert.True(c.Is_fuel_consumption_included && c.Is_emissions_included, s.Model?.Name + " " + c.Name));
                Mc_fuel_emission co = mc.SortedMCFuelEmissions.Where(i => i.Emission_class == 2).Single();
                Assert.Equal((0.5f, 0.02f), (co.Idle, co.Beta2));
            }
        }

        [Theory]
        [InlineData("", new string[0], "1")]
        [InlineData("Site", new[] { "Site" }, "Site1")]
        [InlineData("O-D Volume1", new[] { "o-d volume1", "O-D Volume2" }, "O-D Volume3")]
        [InlineData("Fresh", new[] { "Other" }, "Fresh")]
        public void NewUniqueNamesAvoidTheNamesInUse(string baseName, string[] existing, string expected)
        {
            Assert.Equal(expected, Project.GetNewUniqueName(baseName, existing));
        }

        [Theory]
        [InlineData("3", new[] { "3", "4" }, enumSIIDSeparatorOptions.underscore, "5")]
        [InlineData("A", new[] { "A", "A_1" }, enumSIIDSeparatorOptions.underscore, "A_2")]
        [InlineData("A", new[] { "A" }, enumSIIDSeparatorOptions.Dash, "A-1")]
        public void ClonedIDsCountOnOrTakeASuffix(string id, string[] existing, enumSIIDSeparatorOptions separator, string expected)
        {
            Assert.Equal(expected, Project.GetClonedUniqueName(id, existing, separator));
        }

        [Fact]
        public void ASiteIDUsedByAnotherSiteIsRefused()
        {
            Site first = AddSite();
            Site second = AddSite();
            Assert.NotEqual(first.Intersectionid, second.Intersectionid);

            second.Intersectionid = first.Intersectionid.ToLowerInvariant();
            Assert.Throws<InvalidOperationException>(() => second.ValidateIntersectionid());
        }

        [Fact]
        public void MovementsRunBetweenLegsWithLanesAndAreNumberedInOrder()
        {
            Site site = AddSite();

            Assert.Equal(16, site.Movement_vehicle_ods.Count);
            Assert.All(site.Movement_vehicle_ods.Where(m => m.Origin == m.Destination), m => Assert.False(m.Exists));
            Assert.Equal(Enumerable.Range(1, 16).Select(n => n.ToString()), site.SortedMovVehODs.Select(m => m.Display_od_id));

            Leg west = site.Legs.Single(l => l.Orientation == enumSILegOrientations.West);
            west.RemoveExitLanes(null);
            Assert.True(west.IsOneWayApproach);
            Assert.DoesNotContain(site.SortedExistingMovVehODs, m => m.Destination == enumSILegOrientations.West);
        }

        [Theory]
        [InlineData(enumSILegOrientations.South, enumSILegOrientations.North, 4)]
        [InlineData(enumSILegOrientations.South, enumSILegOrientations.South, 0)]
        [InlineData(enumSILegOrientations.North, enumSILegOrientations.South, 4)]
        public void TheLocalTurnIsCountedFromTheOrigin(enumSILegOrientations origin, enumSILegOrientations destination, int turn)
        {
            Assert.Equal(turn, Movement_vehicle_od.CovertODToLocalTurn((int)origin, (int)destination));
        }

        [Theory]
        [InlineData(-5, 3)]
        [InlineData(0, 0)]
        [InlineData(250, 0)]
        public void ClassVolumesAddUpAndANegativeVolumeIsAnError(double heavyVehicles, int errorCode)
        {
            Site site = AddSite();
            Movement_vehicle_od od = site.SortedExistingMovVehODs.First(m => m.Origin == enumSILegOrientations.South);
            od.ExistingMovVehODMCs.Single(m => m.MC_class == 2).Volume = heavyVehicles;
            od.CalculateTotalVolume();

            Assert.Equal(400 + heavyVehicles, od.Total_volume);
            Assert.Equal(errorCode, od.VolumeInputErrorCode);
        }

        [Fact]
        public void MovementClassesAreNumberedFromOneAsTheCallersCountThem()
        {
            Project.AddNewSite(enumSIIntersectionTypes.Signalised, SIResourceManager.StandardLeftModel, null, Project.SortedSiteFolders.First(), 4);
            Site site = Project.AllSites.Last();

            Assert.Equal(Enum.GetValues(typeof(enumSIMovementClasses)).Cast<enumSIMovementClasses>(), site.Movement_classes.Select(m => (enumSIMovementClasses)m.MC_class).OrderBy(c => c));
            Assert.Equal(new[] { enumSIMovementClasses.LightVehicles, enumSIMovementClasses.HeavyVehicles }, site.IncludedMovementClasses.Select(m => (enumSIMovementClasses)m.MC_class));
            Assert.Equal("C", site.Movement_classes.Single(m => m.MC_class == (int)enumSIMovementClasses.Bicycles).Display_id);
        }

        [Fact]
        public void ProcessingASiteFillsItsOutputSetFromItsVolumes()
        {
            Site site = AddSite();
            AsyncCompletedEventArgs completion = null;
            site.SIDRUNSiteProcessingComplete += (s, e) => completion = e;

            site.Process();

            Assert.Null(completion.Error);
            Outputset outputset = site.Outputset_Mostrecent;
            Assert.NotNull(outputset);
            Output_movement_vehicle_od through = outputset.Output_movement_vehicle_ods.Single(o => o.Origin == enumSILegOrientations.South && o.Destination == enumSILegOrientations.North);
            // 400 vehicles in the 60 minute unit time with no peak flow factor: 400 veh/h.
            Assert.Equal(400f, through.Flow_total, 1);
            Assert.Equal(1200f, outputset.Output_site_vehicles.Single().Flow_total, 1);
        }

        [Fact]
        public void ASiteAnalysedWithAVolumeSetProcessesWithTheSetsClassVolumes()
        {
            // A set in vehicle units over 30 minutes, with class volumes typed on two legs; the
            // site's own 400 veh/h from the south are left out.
            Site site = AddSite();
            SiteVolumeBinFolder folder = Project.AddNewSiteVolumeBinFolder("Counts");
            folder.AddNewVolumeBin(null);
            SiteVolumeBin bin = folder.SortedVolumeBins.Single();
            bin.VolumeDataMethod = enumSIVolumeDataMethods.ValuesInVehicleUnits;
            bin.UnitTimeForVolumes = 30;
            SiteVolumeMovVehODMC Class(enumSILegOrientations origin, enumSILegOrientations destination, int mc) =>
                bin.VolumeMovVehODs.Single(m => m.Origin == origin && m.Destination == destination).SiteVolumeMovVehODMCs.Single(m => m.MCClass == mc);
            Class(enumSILegOrientations.South, enumSILegOrientations.North, 1).Volume = 300;
            Class(enumSILegOrientations.East, enumSILegOrientations.West, 2).Volume = 50;
            SiteScenario scenario = site.CreateSiteScenario(enumSISiteScenarioVolumeTypes.Bin, enumSIIDSuffixOptions.Increment);
            scenario.AddNewSiteScenarioVolumeBin(bin);
            foreach (SiteScenario s in site.Scenarios)
                s.Analyse = s == scenario;

            site.Process();

            Outputset outputset = site.Outputset_Mostrecent;
            Output_movement_vehicle_od Flow(enumSILegOrientations origin, enumSILegOrientations destination) =>
                outputset.Output_movement_vehicle_ods.Single(o => o.Origin == origin && o.Destination == destination);
            Assert.Equal(600f, Flow(enumSILegOrientations.South, enumSILegOrientations.North).Flow_total, 1);
            Assert.Equal(100f, Flow(enumSILegOrientations.East, enumSILegOrientations.West).Flow_total, 1);
            Assert.Equal(700f, outputset.Output_site_vehicles.Single().Flow_total, 1);
        }

        /// <summary>
        /// Site Scenarios and Volumes draw a scenario linked to a set on a copy of a stored site
        /// given the set's volumes, made before any save: its movements list their source's class
        /// records, with the set's volumes.
        /// </summary>
        [Fact]
        public void TheSiteCopyDrawnForASetsScenarioListsItsClassRecordsUnderItsMovements()
        {
            AddSite();
            SaveAndReopen();
            Site site = Project.AllSites.Single();
            SiteVolumeBinFolder folder = Project.AddNewSiteVolumeBinFolder("Counts");
            folder.AddNewVolumeBin(null);
            SiteVolumeBin bin = folder.SortedVolumeBins.Single();
            Class(bin.VolumeMovVehODs.Single(m => m.Origin == enumSILegOrientations.South && m.Destination == enumSILegOrientations.North), 1).Volume = 300;

            // As the dialogs make it.
            Site siteClone = site.Clone(Project.SiteVolumeBinFolders.SelectMany(o => o.VolumeBins).ToDictionary(b => b.SiteVolumeBin_id));
            Site.UpdateInternalSiteVolumesAndFactorsFromVolumeBin(siteClone, bin);

            Assert.Equal(site.SortedExistingMovVehODs.Select(od => od.ExistingMovVehODMCs.Select(m => m.MC_class).OrderBy(c => c)), siteClone.SortedExistingMovVehODs.Select(od => od.ExistingMovVehODMCs.Select(m => m.MC_class).OrderBy(c => c)));
            Assert.Equal(300, Class(siteClone.SortedExistingMovVehODs.Single(m => m.Origin == enumSILegOrientations.South && m.Destination == enumSILegOrientations.North), 1).Volume);
        }

        /// <summary>
        /// LV 300 / HV 20 entered in the volume form through the members the Volumes dialogs'
        /// cells bind in it (a set's through the set's own, as its Quick Input gives them): the two
        /// classes in the separate form, total 320 and HV 6.25 % in the percentage form, total 320
        /// and HV 20 in the total and vehicles form.
        /// </summary>
        private static void EnterInForm(enumSIVolumeDataMethods method, dynamic movement, dynamic lightVehicles, dynamic heavyVehicles)
        {
            if (method == enumSIVolumeDataMethods.Volume)
            {
                lightVehicles.VolumeForSeparate = 300.0;
                heavyVehicles.VolumeForSeparate = 20.0;
            }
            else if (method == enumSIVolumeDataMethods.Percentage)
            {
                movement.VolumeTotalForPercentage = 320.0;
                heavyVehicles.VolumeForPercentage = 6.25;
            }
            else
            {
                movement.VolumeTotalForTotalVeh = 320.0;
                heavyVehicles.VolumeForTotalVeh = 20.0;
            }
        }

        private static Movement_vehicle_od_mc Class(Movement_vehicle_od od, int mc) => od.ExistingMovVehODMCs.Single(m => m.MC_class == mc);

        private static SiteVolumeMovVehODMC Class(SiteVolumeMovVehOD od, int mc) => od.SiteVolumeMovVehODMCs.Single(m => m.MCClass == mc);

        /// <summary>
        /// New sets of a folder in the volume form.
        /// </summary>
        private SiteVolumeBin[] AddVolumeSets(enumSIVolumeDataMethods method, int count)
        {
            SiteVolumeBinFolder folder = Project.AddNewSiteVolumeBinFolder("Counts");
            for (int i = 0; i < count; i++)
                folder.AddNewVolumeBin(null);
            SiteVolumeBin[] bins = folder.SortedVolumeBins.ToArray();
            foreach (SiteVolumeBin bin in bins)
                bin.VolumeDataMethod = method;
            return bins;
        }

        /// <summary>
        /// Each form on a site and on a set: the classes hold 300 and 20 vehicles and the total
        /// 320 (the separate form's total cell told at once), light vehicles are 93.75 % of the
        /// movement, the Volumes check passes, and the site processes with 300 / 20 alone and with
        /// the set.
        /// </summary>
        [Theory]
        [InlineData(enumSIVolumeDataMethods.Volume)]
        [InlineData(enumSIVolumeDataMethods.Percentage)]
        [InlineData(enumSIVolumeDataMethods.TotalVeh)]
        public void ASiteAndAVolumeSetInEachFormHoldVehiclesWithTheirTotalAndProcessWithThem(enumSIVolumeDataMethods method)
        {
            Site site = AddSite();
            site.Volume_data_method = method;
            var told = new List<string>();
            foreach (Movement_vehicle_od od in site.SortedExistingMovVehODs)
            {
                od.PropertyChanged += (s, e) => told.Add(e.PropertyName);
                EnterInForm(method, od, Class(od, 1), Class(od, 2));
            }
            SiteVolumeBin bin = AddVolumeSets(method, 1).Single();
            foreach (SiteVolumeMovVehOD od in bin.VolumeMovVehODs)
                EnterInForm(method, od, Class(od, 1), Class(od, 2));

            // The site's Volumes dialog and displays, and the site the set's make of it.
            foreach (Site checkedSite in new[] { site, new Site(0, site.Model, bin, false) })
                Assert.All(checkedSite.SortedExistingMovVehODs, od =>
                {
                    Assert.Equal((300.0, 20.0, 320.0, 320.0), (Class(od, 1).Volume, Class(od, 2).Volume, od.Total_volume, od.VolumeTotalForSeparate));
                    Assert.Equal(93.75, Class(od, 1).VolumeForPercentage, 3);
                    Assert.Equal(0, od.VolumeInputErrorCode);
                });
            Assert.All(bin.SortedExistingMovVehODs, od => Assert.Equal((300.0, 20.0, 320.0), (Class(od, 1).VolumeForSeparate, Class(od, 2).VolumeForSeparate, od.Total_volume)));
            Assert.Contains(nameof(Movement_vehicle_od.VolumeTotalForSeparate), told);

            site.Process();
            void AssertClassFlows() => Assert.All(site.Outputset_Mostrecent.Output_movement_vehicle_ods, o => Assert.Equal((300f, 20f),
                (o.Output_movement_vehicle_od_mcs.Single(m => m.MC_class == 1).Flow, o.Output_movement_vehicle_od_mcs.Single(m => m.MC_class == 2).Flow)));
            AssertClassFlows();
            site.CreateSiteScenario(enumSISiteScenarioVolumeTypes.Bin, enumSIIDSuffixOptions.Increment).AddNewSiteScenarioVolumeBin(bin);
            foreach (SiteScenario scenario in site.Scenarios)
                scenario.Analyse = scenario.VolumeType == enumSISiteScenarioVolumeTypes.Bin;
            site.Process();
            AssertClassFlows();
        }

        [Fact]
        public void TheMovementDisplaysNameTheOutputsTheirPagesShowAndTheirArrowsThickenWithTheColourBand()
        {
            var displays = SIResourceManager.ResMovementDisplays.ToDictionary(d => (enumSIResourcesMovementDisplays)d.Movementdisplay_id);
            // The grids read the vehicle figure off the class and movement outputs, the pedestrian
            // figures beside them off the pedestrian outputs.
            var withPeds = new[] { enumSIResourcesMovementDisplays.ControlDelay, enumSIResourcesMovementDisplays.LevelOfService, enumSIResourcesMovementDisplays.Queue };
            foreach (Res_movementdisplay display in withPeds.Select(d => displays[d]).Concat(displays.Values.Where(d => d.Property_arrowtext_ped != null)))
            {
                Assert.NotNull(typeof(Output_movement_vehicle_od_mc).GetProperty(display.Property_arrowtext_vehicle));
                Assert.NotNull(typeof(Output_movement_vehicle_od).GetProperty(display.Property_arrowtext_vehicle));
                Assert.NotNull(typeof(Output_movement_ped).GetProperty(display.Property_arrowtext_ped));
            }
            // The arrows take each colour code and the line thickness named after it off the leg's
            // outputs, the network's also off the movement's (travel speed by its own methods).
            foreach (string colour in displays.Values.Select(d => d.Property_arrowcolor_vehicle).Where(c => c != null && c != "NoColorCode").Distinct())
                foreach (Type output in colour == "TravelSpeedColorCode" ? new[] { typeof(Output_leg) } : new[] { typeof(Output_leg), typeof(Output_movement_vehicle_od) })
                {
                    Assert.NotNull(output.GetProperty(colour));
                    Assert.Equal(typeof(int), output.GetProperty(colour.Replace("ColorCode", "LineThickness"))?.PropertyType);
                }

            Site site = AddSite();
            site.Process();
            Output_movement_vehicle_od movement = site.Outputset_Mostrecent.Output_movement_vehicle_ods_exists.First();
            var thickness = typeof(Output_movement_vehicle_od).GetProperty(displays[enumSIResourcesMovementDisplays.DegreeOfSaturation].Property_arrowcolor_vehicle.Replace("ColorCode", "LineThickness"));
            movement.Deg_satn = 0.65f;
            Assert.Equal(1, thickness.GetValue(movement));
            movement.Deg_satn = 1.1f;
            Assert.Equal(5, thickness.GetValue(movement));
        }

        [Fact]
        public void ANewSignalisedSiteRunsItsSequenceAndProcessingWritesWhatItsReportsRead()
        {
            Site site = AddSite();
            // The site is made with its model's sequence: two phases, each holding every movement,
            // the sequence the phasing dialog opens on and the one the site runs.
            Sequence sequence = site.SiteSequences.Single();
            Assert.Same(sequence, site.SelectedSequenceForEditing);
            Assert.True(sequence.Is_selected);
            Assert.Equal(2, sequence.Phases.Count);
            Assert.All(sequence.Phases, p => Assert.Equal(site.SortedExistingMovVehODs.Count(), p.SortedAllExistingPhasemovementVehicles_CurrentMC.Select(m => m.MovementVehOD).Distinct().Count()));
            sequence.Cycle_time_option = 2;
            sequence.Usergiven_cycle_time = 100;
            foreach (Phase phase in sequence.Phases)
            {
                phase.Yellow_time = 4;
                phase.All_red_time = 2;
            }

            site.Process();

            // The report headers read the cycle time and the sequence's phases, the phasing pages
            // each output phase's phase and times.
            Output_sequence output = site.Outputset_Mostrecent.CurrentOutputSequence;
            Assert.Same(sequence, output.Sequence);
            Assert.Equal(100, output.Cycle_time);
            Assert.Equal(sequence.SortedPhases, output.SortedOutputPhases.Select(p => p.Phase));
            Assert.Equal(100, output.Output_phases.Sum(p => p.Phase_time));
            Assert.All(output.Output_phases, p => Assert.Equal(p.Phase_time - 6, p.Displayed_green_time));

            // Signals with no sequence to run are refused.
            site.DeleteSequences(site.SiteSequences.ToList());
            AsyncCompletedEventArgs completion = null;
            site.SIDRUNSiteProcessingComplete += (s, e) => completion = e;
            site.Process();
            Assert.Equal(enumSIResourcesSIDRUNCompletionClass.ERROR, Assert.IsType<ESIDRUNProcessingCompletion>(completion.Error).CompletionClass);
        }

        [Fact]
        public void APhaseEditorClickTogglesTheMovementOfEachIncludedClassInThePhaseWhichCancelTakesBackAndOKKeeps()
        {
            // Under all classes the phase editor draws a movement as the aggregate of its class
            // phase movements; a click on its arrow writes the aggregate's Running.
            Site site = AddSite();
            _db.SaveChanges();
            Phase phase = site.SelectedSequenceForEditing.SortedPhases.First();
            Movement_vehicle_od od = site.SortedExistingMovVehODs.First(m => m.Origin == enumSILegOrientations.South && m.Destination == enumSILegOrientations.North);
            Phasemovement_vehicle[] classes = phase.CurrentVersionPhaseMovementVehicles.Where(m => m.MovementVehOD == od && m.IsMovODMCExisting).ToArray();
            Assert.True(classes.Length > 1);
            var arrow = new AlroVex.SI.UI.Classes.AggregatePhaseMovement_Vehicle(phase, od);
            bool running = arrow.Running;

            _db.BeginEdit();
            arrow.Running = !running;
            Assert.All(classes, m => Assert.Equal(!running, m.Running));
            Assert.Equal(!running, arrow.Running);
            _db.CancelEdit();
            Assert.All(classes, m => Assert.Equal(running, m.Running));
            Assert.Equal(running, arrow.Running);

            arrow.Running = !running;
            SaveAndReopen();
            phase = Project.AllSites.Single().SiteSequences.Single().SortedPhases.First();
            Assert.All(phase.CurrentVersionPhaseMovementVehicles.Where(m => m.Movement_vehicle_origin == od.Origin && m.Movement_vehicle_destination == od.Destination && m.IsMovODMCExisting),
                m => Assert.Equal(!running, m.Running));
        }

        /// <summary>
        /// The Phasing and Timing dialog takes the picked class's row of the Advanced tab's movement
        /// by origin, destination and class (a crossing's by origin, type and stage): in each phase of
        /// a new signalised site, and in one New Left adds, each movement has one row for each
        /// included class, and each crossing one row.
        /// </summary>
        [Fact]
        public void APhaseHoldsOneRowOfEachMovementForEachClassThePhasingDialogPicks()
        {
            Site site = AddSite();
            Sequence sequence = site.SelectedSequenceForEditing;
            sequence.AddEmptyPhaseTo(0, site.Model.ModelPhase);
            Assert.True(site.IncludedMovementClasses.Count() > 1);
            foreach (Phase phase in sequence.Phases)
                foreach (Movement_class mc in site.IncludedMovementClasses)
                    Assert.All(site.SortedExistingMovVehODs, od => Assert.Single(phase.CurrentVersionPhaseMovementVehicles,
                        pmv => pmv.Movement_vehicle_origin == od.Origin && pmv.Movement_vehicle_destination == od.Destination && pmv.MC_class == mc.MC_class));
            foreach (Phase phase in sequence.Phases)
                Assert.All(phase.CurrentVersionPhaseMovementPeds, p => Assert.Single(phase.CurrentVersionPhaseMovementPeds, q => q.Movement_ped_origin == p.Movement_ped_origin &&
                    q.Movement_ped_destination == p.Movement_ped_destination && q.Movement_ped_type == p.Movement_ped_type && q.Movement_ped_stage_no == p.Movement_ped_stage_no));
        }

        private static List<string> PhaseRows(Phase phase) => phase.CurrentVersionPhaseMovementVehicles.Select(m => $"{m.Movement_vehicle_origin}-{m.Movement_vehicle_destination}/{m.MC_class}")
            .Concat(phase.CurrentVersionPhaseMovementPeds.Select(m => $"P{m.Movement_ped_origin}/{m.Movement_ped_type}/{m.Movement_ped_stage_no}")).OrderBy(r => r).ToList();

        /// <summary>
        /// Phasing and Timing's Import (Copy Sequence Data's OK imports the picked sequences, the
        /// dialog then edits and selects the last): a T site importing a four-leg site's sequence, the
        /// four-leg site a T site's, and a four-leg site with a diagonal crossing and one without each
        /// other's give phases with one row of each of the target's movements and crossings (as its
        /// own phases hold) and none of others, running where the source's ran; the Site Input report
        /// reads them, and the imported sequence runs its movements, North's ticked in it too.
        /// </summary>
        [Fact]
        public void AnImportedSequencesPhasesHoldOneRowOfEachOfTheTargetsMovementsAndCrossingsAndRunThem()
        {
            var sites = new List<Site>();
            foreach (int legs in new[] { 4, 3, 4 })
            {
                Project.AddNewSite(enumSIIntersectionTypes.Signalised, SIResourceManager.StandardLeftModel, null, Project.SortedSiteFolders.First(), legs);
                Site site = Project.AllSites.Last();
                site.Unittimeforvolumes = 60;
                foreach (var (phase, leg) in site.SiteSequences.Single().SortedPhases.Zip(site.SortedLegs.Reverse()))
                {
                    phase.CurrentVersionPhaseMovementVehicles.Where(m => m.Movement_vehicle_origin == leg.Orientation).ToList().ForEach(m => m.Running = true);
                    phase.CurrentVersionPhaseMovementPeds.Where(m => m.Movement_ped_origin == leg.Orientation).ToList().ForEach(m => m.Running = true);
                }
                sites.Add(site);
            }
            Assert.NotNull(sites[0].MovementPedDiagonalCrossing);
            var imports = new[] { (sites[0], sites[1]), (sites[1], sites[0]), (sites[0], sites[2]), (sites[2], sites[0]) };
            var expected = new List<List<List<string>>>();
            foreach (var (source, target) in imports)
            {
                List<string> rows = PhaseRows(target.SiteSequences.First().SortedPhases.First());
                Sequence imported = target.ImportSequences(new[] { source.SiteSequences.First() }, 1).Single();
                target.SelectedSequenceForEditing = imported;
                target.SiteSequences.ToList().ForEach(s => s.Is_selected = s == imported);
                Assert.All(imported.SortedPhases, p => Assert.Equal(rows, PhaseRows(p)));
                expected.Add(source.SiteSequences.First().SortedPhases.Select(p => RunningRows(p).Intersect(rows).ToList()).ToList());
                Assert.Equal(expected.Last(), imported.SortedPhases.Select(p => RunningRows(p)).ToList());
            }
            // The site without a diagonal crossing makes its own (as its Pedestrian dialog does):
            // each phase, the imported ones too, gets one row of it.
            Assert.NotNull(sites[2].MovementPedDiagonalCrossing);
            Assert.All(sites[2].SiteSequences.SelectMany(s => s.Phases), p => Assert.Equal(PhaseRows(sites[2].SiteSequences.First().SortedPhases.First()), PhaseRows(p)));
            List<string> names = sites.Select(s => s.Name).ToList();
            SaveAndReopen();
            sites = names.Select(n => Project.AllSites.Single(s => s.Name == n)).ToList();
            for (int i = 0; i < imports.Length; i++)
            {
                Site target = sites[new[] { 1, 0, 2, 0 }[i]];
                Sequence imported = target.SiteSequences.ElementAt(new[] { 1, 1, 1, 2 }[i]);
                Assert.Equal(expected[i], imported.SortedPhases.Select(p => RunningRows(p)).ToList());
                AssertInputReportReads(target);
            }
            // The four-leg site runs the T site's sequence with North's movements ticked in its
            // first phase.
            Site four = sites[0];
            Assert.Same(four.SiteSequences.Last(), four.SelectedSequenceForEditing);
            Sequence fromT = four.SiteSequences.ElementAt(1);
            four.SelectedSequenceForEditing = fromT;
            four.SiteSequences.ToList().ForEach(s => s.Is_selected = s == fromT);
            fromT.SortedPhases.First().CurrentVersionPhaseMovementVehicles.Where(m => m.Movement_vehicle_origin == enumSILegOrientations.North).ToList().ForEach(m => m.Running = true);
            four.Process();
            Assert.Same(fromT, four.Outputset_Mostrecent.CurrentOutputSequence.Sequence);
            var north = four.Outputset_Mostrecent.Output_movement_vehicle_ods.Where(o => o.Origin == enumSILegOrientations.North).SelectMany(o => o.Output_movement_vehicle_od_mcs).Where(c => c.Calc_exists).ToList();
            Assert.NotEmpty(north);
            Assert.All(north, c => Assert.True(c.Green_periods > 0));
        }

        /// <summary>
        /// The phase commands of the Phasing and Timing dialog, run as its handlers run them on a new
        /// signalised site, tell its phase lists (which read the sequence's sorted phases and names)
        /// and its sequence list of each change: New Left makes the new phase current, Clone Right,
        /// Move and Delete close the positions up, and a new or deleted sequence renumbers the list.
        /// </summary>
        [Fact]
        public void ThePhasingDialogsPhaseAndSequenceCommandsAreToldToItsListsInOrder()
        {
            Site site = AddSite();
            Sequence sequence = site.SelectedSequenceForEditing;
            var told = new List<string>();
            sequence.PropertyChanged += (s, e) => told.Add(e.PropertyName);
            site.PropertyChanged += (s, e) => told.Add(e.PropertyName);
            Phase a = sequence.SortedPhases.First(), b = sequence.SortedPhases.Last();

            Phase c = sequence.AddEmptyPhaseTo(b.Position, site.Model.ModelPhase);
            Assert.Contains(nameof(Sequence.SortedPhases), told);
            Assert.Contains(nameof(Sequence.PhaseNamesString), told);
            Assert.Same(c, sequence.CurrentPhase);
            Assert.Equal(new[] { a, c, b }, sequence.SortedPhases);

            told.Clear();
            Phase clone = sequence.ClonePhaseTo(b.Position + 1, a);
            Assert.Contains(nameof(Sequence.SortedPhases), told);
            told.Clear();
            sequence.MovePhaseTo(clone, 0);
            Assert.Contains(nameof(Sequence.SortedPhases), told);
            Assert.Equal(new[] { clone, a, c, b }, sequence.SortedPhases);

            told.Clear();
            sequence.DeletePhaseTemporary(c);
            Assert.Contains(nameof(Sequence.SortedPhases), told);
            Assert.Equal(new[] { clone, a, b }, sequence.SortedPhases);
            Assert.Equal(new[] { 0, 1, 2 }, sequence.SortedPhases.Select(p => p.Position));
            Assert.Same(a, sequence.CurrentPhase);
            Assert.Equal(string.Join(", ", new[] { clone, a, b }.Select(p => p.Name)), sequence.PhaseNamesString);

            told.Clear();
            Sequence added = site.AddNewSequence(true);
            Assert.Contains(nameof(Site.SiteSequences), told);
            told.Clear();
            site.DeleteSequenceTemporary(sequence);
            Assert.Contains(nameof(Site.SiteSequences), told);
            Assert.Equal(0, Assert.Single(site.SiteSequences, s => s == added).Position);
        }

        /// <summary>
        /// A phase deleted in the phasing dialog leaves the phase before it current, the new first
        /// phase when it was the first, and the current phase as it was when another is deleted.
        /// </summary>
        [Fact]
        public void ADeletedCurrentPhaseLeavesThePhaseBeforeItOrTheFirstCurrent()
        {
            Sequence sequence = AddSite().SelectedSequenceForEditing;
            Phase a = sequence.SortedPhases.First(), b = sequence.SortedPhases.Last();
            Phase c = sequence.AddEmptyPhase(), d = sequence.AddEmptyPhase();

            sequence.CurrentPhase = a;
            sequence.DeletePhaseTemporary(a);
            Assert.Same(b, sequence.CurrentPhase);

            sequence.CurrentPhase = c;
            sequence.DeletePhaseTemporary(c);
            Assert.Same(b, sequence.CurrentPhase);

            sequence.DeletePhaseTemporary(d);
            Assert.Same(b, sequence.CurrentPhase);
            Assert.Equal(0, Assert.Single(sequence.SortedPhases).Position);
        }

        /// <summary>
        /// A sequence the phasing dialog is switched to whose phases were never edited (a clone, or
        /// one read from a file) has its first phase current for the phase editor to draw; one
        /// edited before keeps its own.
        /// </summary>
        [Fact]
        public void ASequenceTakenForEditingHasItsFirstPhaseCurrentUnlessItHasOne()
        {
            Site site = AddSite();
            Sequence first = site.SelectedSequenceForEditing;
            first.CurrentPhase = first.SortedPhases.Last();
            Sequence clone = site.CloneSequence(first, 1, 0);
            Assert.Null(clone.CurrentPhase);

            site.SelectedSequenceForEditing = clone;
            Assert.Same(clone.SortedPhases.First(), clone.CurrentPhase);
            site.SelectedSequenceForEditing = first;
            Assert.Same(first.SortedPhases.Last(), first.CurrentPhase);
        }

        /// <summary>
        /// Each cycle time option of the phasing dialog, processed, is the option of its output,
        /// printed under the radio's name. Network Input shows the rows of the practical, optimum,
        /// user-given and optimum maximum green options under those numbers; the output headers and
        /// graphs word 1 and 4 with the objective (4 with its maximum green line), the others plainly,
        /// and the timing pages mark the user-given phase times (3).
        /// </summary>
        [Fact]
        public void EachCycleTimeOptionOfThePhasingDialogIsProcessedAndNamedAsItsRadio()
        {
            XNamespace x = "http://schemas.microsoft.com/winfx/2006/xaml";
            Dictionary<string, int> radios = XDocument.Load(Path.Combine(Resources.ResourceKeysTests.RepoRoot(), "src", "UI/Windows/PhasingTimingDialog.xaml")).Descendants()
                .Where(e => ((string)e.Attribute(x + "Name") ?? "").StartsWith("radioBtnCycleTimeOption"))
                .ToDictionary(e => ((string)e.Attribute("Content")).ToLowerInvariant(), e => int.Parse(Regex.Match((string)e.Attribute("IsChecked"), @"ConverterParameter=(\d+)").Groups[1].Value));
            Site site = AddSite();
            foreach ((string name, int option) in radios)
            {
                site.SiteSequences.Single().Cycle_time_option = option;
                site.Process();
                Assert.Equal(name, Strings.GetString("dialogtextSequenceDataCycleTimeOption_" + site.Outputset_Mostrecent.CurrentOutputSequence.Cycle_time_option).ToLowerInvariant());
            }

            int practical = radios["practical cycle time"], optimum = radios["optimum cycle time"], maxGreen = radios["optimum maximum green settings"];
            Assert.Equal(new[] { practical, optimum, radios["user-given cycle time"], maxGreen },
                new[] { enumSequenceCycleTimeOption.FixedTime, enumSequenceCycleTimeOption.CalculateIntervalOptimum, enumSequenceCycleTimeOption.UserGiven, enumSequenceCycleTimeOption.CalculateMinimum }.Select(o => (int)o));
            string[] optimumNames = { "Optimum", "OPTIMUM", "OPTIMUM_CYCLE_TIME", "OptimalCycleTime", "SiteOptimum", "COMPUTECYCLETIME", "CALCULATED", "PRACTICAL",
                "OptimumMaxGreen", "MAX_GREEN", "MaxMinGreenTimes", "ApproachOptimum", "Optimum_with_Split_Constraints" };
            Assert.All(Enum.GetNames<enumSICycleTimeOptions>(), n => Assert.Equal(optimumNames.Contains(n), (int)Enum.Parse<enumSICycleTimeOptions>(n) is var o && (o == optimum || o == maxGreen)));
            Assert.All(new Enum[] { enumSICycleTimeOptions.MAX_GREEN, enumSICycleTimeOptions.MaxMinGreenTimes, enumSICycleTimeOptions.ApproachOptimum, enumSICycleTimeOptions.Optimum_with_Split_Constraints,
                enumSINACCalculationMode.NACalculationModeOptimumMaximumGreenSettings, enumSITrafficSignalDataCycleTimeOptions.OptimiseMaximumGreen }, o => Assert.Equal(maxGreen, Convert.ToInt32(o)));
            Assert.Equal(optimum, (int)enumSINACCalculationMode.NACalculationModeOptimumCycleTime);
            Assert.Equal(optimum, (int)enumSITrafficSignalDataCycleTimeOptions.OptimiseCyclingTimes);
            Assert.Equal(radios["user-given phase times"], (int)enumCCGCalculationMethod.MaxGreenPhaseGMinPriority);
            Assert.Equal(radios["user-given phase times"], (int)enumCycleTimeOption.CycleTimeIsOutput_LostTimeIsInput);
        }

        /// <summary>
        /// A leg given a full main crossing, and a roundabout leg given a staged one (its approach
        /// and exit crossings), as the pedestrian dialog's radios give them, are saved and read back
        /// as the crossing the movement displays draw.
        /// </summary>
        [Fact]
        public void AFullAndAStagedMainCrossingAreReadBackAsTheCrossingsTheDisplaysDraw()
        {
            AddSite().Legs.First().PedMainCrossingType = (int)enumSIPedMovMainCrossingTypes.FullCrossing;
            Project.AddNewSite(enumSIIntersectionTypes.Roundabout, SIResourceManager.StandardLeftModel, null, Project.SortedSiteFolders.First(), 4);
            Project.AllSites.Last().Legs.First().PedMainCrossingType = (int)enumSIPedMovMainCrossingTypes.Staged;
            SaveAndReopen();

            Assert.Equal(new[] { (int)enumSIPedMovMainCrossingTypes.Full, (int)enumSIPedMovMainCrossingTypes.Stage },
                Project.AllSites.Select(s => s.Legs.First().PedMainCrossingType));
        }

        [Fact]
        public void ProcessingRefusesASiteWithANegativeVolume()
        {
            Site site = AddSite();
            site.SortedExistingMovVehODs.First().ExistingMovVehODMCs.First().Volume = -1;
            AsyncCompletedEventArgs completion = null;
            site.SIDRUNSiteProcessingComplete += (s, e) => completion = e;

            site.Process();

            Assert.Equal(enumSIResourcesSIDRUNCompletionClass.ERROR, Assert.IsType<ESIDRUNProcessingCompletion>(completion.Error).CompletionClass);
            Assert.Null(site.Outputset_Mostrecent);
        }

        [Fact]
        public void ARunWithAnErrorIsSavedWithItsMessage()
        {
            Site site = AddSite();
            site.Name = "Refused";
            site.SortedExistingMovVehODs.First().ExistingMovVehODMCs.First().Volume = -1;
            site.Process();

            SaveAndReopen();

            SIDiagnostic message = Project.AllSites.Single(s => s.Name == "Refused").SortedSIDiagnostics.Single();
            Assert.Equal(3, message.Message_type); // an error
        }

        [Fact]
        public void ClonesAndVolumeStoreChangesAreSavedOnTheirEventsAndARunLeavesOnlyItsMessagesAndOutputs()
        {
            // The main window saves the project on each event these raise; nothing else saves here.
            var raised = new List<enumSIProjectEventType>();
            Project.ProjectEvent += (s, e) => { raised.Add(e.eventtype); _db.SaveChanges(); };
            Project.AddNewNetwork(null, null);
            // The ribbon's Clone.
            Project.CloneNetworks(Project.AllNetworks.ToList(), null, 1, 1, 1, enumSIIDSeparatorOptions.None, true);
            AssignVolumeBinFolder zones = Project.AddNewAssignVolumeBinFolder("Zones");
            AssignVolumeBin group = zones.AddNewVolumeBin(null);
            zones.CloneVolumeBin(group, enumSINamingSuffixOptions.Default, enumSIIDSuffixOptions.Increment, enumSINewItemPlacementOptions.End, enumSIIDSeparatorOptions.None, true);
            zones.DeleteVolumeBins(new List<AssignVolumeBin> { group });
            Project.AddNewSiteVolumeBinFolder("Counts");
            Project.MoveSiteVolumeBinFolder(Project.AddNewSiteVolumeBinFolder("Surveys"), true);
            Project.DeleteSiteVolumeBinFolder(Project.AddNewSiteVolumeBinFolder("Old"));
            Assert.Equal(new[] { enumSIProjectEventType.NetworkCopy, enumSIProjectEventType.VolumeBinFolderAdd, enumSIProjectEventType.VolumeBinAdd, enumSIProjectEventType.VolumeBinCopy,
                enumSIProjectEventType.VolumeBinDelete, enumSIProjectEventType.VolumeBinFolderAdd, enumSIProjectEventType.VolumeBinFolderAdd, enumSIProjectEventType.VolumeBinDataChange,
                enumSIProjectEventType.VolumeBinFolderAdd, enumSIProjectEventType.VolumeBinDelete, enumSIProjectEventType.VolumeBinFolderDelete }, raised.SkipWhile(t => t != enumSIProjectEventType.NetworkCopy));

            string file = _db.DatabaseFileName;
            _db.Dispose();
            _db = SIProjectDB.OpenSIProjectDB(file);
            Assert.Equal(2, Project.AllNetworks.Count());
            AssignVolumeBinFolder reopenedZones = Project.SortedAssignVolumeBinFolders.Single();
            Assert.NotEqual(group.Name, reopenedZones.VolumeBins.Single().Name);
            Assert.Equal(new[] { "Surveys", "Counts" }, Project.SortedSiteVolumeBinFolders.Select(f => f.Name));

            // Runs of a site as the batch runs them, each saved: two warn of no volumes, the last is refused.
            Project.AddNewSite(enumSIIntersectionTypes.Signalised, SIResourceManager.StandardLeftModel, null, Project.SortedSiteFolders.First(), 4);
            Site site = Project.AllSites.Single();
            site.RemoveOutputset(false, false, true);
            site.Process();
            _db.SaveChanges();
            site.RemoveOutputset(false, false, true);
            site.Process();
            SaveAndReopen();
            int outputset = _db.Set<AlroVex.SI.Entities.ProjectDB.Outputset>().Single().Outputset_id;
            Assert.All(_db.Set<AlroVex.SI.Entities.ProjectDB.Output_movement_vehicle_od>(), r => Assert.Equal(outputset, r.Outputset_id));
            site = Project.AllSites.Single();
            site.SortedExistingMovVehODs.First().ExistingMovVehODMCs.First().Volume = -1;
            site.RemoveOutputset(false, false, true);
            site.Process();
            SaveAndReopen();
            Assert.Equal(3, _db.Set<AlroVex.SI.Entities.ProjectDB.SIDiagnostic>().Single().Message_type);
        }

        [Fact]
        public void AVolumeBinLinkedToAScenarioTakesThePlaceOfItsLinksAndIsUnlinkedWhenDeleted()
        {
            Site site = AddSite();
            SiteVolumeBinFolder folder = Project.AddNewSiteVolumeBinFolder("Counts");
            var added = new List<object>();
            Project.ProjectEvent += (s, e) => { if (e.eventtype is enumSIProjectEventType.VolumeBinAdd or enumSIProjectEventType.VolumeBinDataChange) added.Add(e.eventdata2); };
            folder.AddNewVolumeBin(null);
            folder.AddNewVolumeBin(null);
            SiteVolumeBin[] bins = folder.SortedVolumeBins.ToArray();
            folder.MoveVolumeBinDown(bins[0]);
            // The main window saves each new bin and a moved bin on their events (unsaved, both new
            // bins kept the number 0 the site scenarios window keys the bins by).
            Assert.Equal(new[] { bins[0], bins[1], bins[0] }, added);
            SiteScenario scenario = site.CreateSiteScenario(enumSISiteScenarioVolumeTypes.Bin, enumSIIDSuffixOptions.Increment);
            scenario.AddNewSiteScenarioVolumeBin(bins[0]);

            // The link dialog's OK: the scenario's links come off it, then the chosen bin is linked.
            foreach (SiteScenarioVolumeBin link in scenario.ScenarioVolumeBins.ToList())
                link.Scenario = null;
            scenario.AddNewSiteScenarioVolumeBin(bins[1]);
            SaveAndReopen();
            scenario = Project.AllSites.Single().Scenarios.Single(s => s.VolumeType == enumSISiteScenarioVolumeTypes.Bin);
            Assert.Equal(new[] { bins[1].ID }, scenario.ScenarioVolumeBins.Select(l => l.VolumeBin.ID));

            folder = Project.SortedSiteVolumeBinFolders.Single(f => f.Name == "Counts");
            object deletedFrom = null;
            Project.ProjectEvent += (s, e) => { if (e.eventtype == enumSIProjectEventType.VolumeBinDelete) deletedFrom = e.eventdata2; };
            folder.DeleteVolumeBins(folder.SortedVolumeBins.Where(b => b.ID == bins[1].ID).ToList());
            Assert.Same(folder, deletedFrom);
            SaveAndReopen();
            Assert.Empty(Project.AllSites.Single().Scenarios.Single(s => s.VolumeType == enumSISiteScenarioVolumeTypes.Bin).ScenarioVolumeBins);
            Assert.Single(Project.SortedSiteVolumeBins);
        }

        /// <summary>
        /// The site a set's Volumes dialog edits the set through has the set's classes: with Bus
        /// included in the set and Heavy Vehicles left out, each movement's existing class records
        /// (those whose volumes and factors the dialog copies) are the set's included ones.
        /// </summary>
        [Fact]
        public void AVolumeSetsDialogSiteHasTheSetsIncludedClasses()
        {
            SiteVolumeBinFolder folder = Project.AddNewSiteVolumeBinFolder("Counts");
            folder.AddNewVolumeBin(SIResourceManager.StandardLeftModel);
            SiteVolumeBin bin = folder.SortedVolumeBins.Single();
            bin.VolumeMCs.Single(m => m.MCClass == 3).IsIncluded = true;
            bin.VolumeMCs.Single(m => m.MCClass == 2).IsIncluded = false;
            var site = new Site(0, SIResourceManager.StandardLeftModel, bin, false);
            Assert.NotEmpty(site.SortedExistingMovVehODs);
            Assert.All(site.SortedExistingMovVehODs, od => Assert.Equal(new[] { 1, 3 }, od.ExistingMovVehODMCs.Select(m => m.MC_class)));
            Assert.All(site.SortedExistingMovVehODs, od => Assert.Equal(new[] { 1, 3 }, bin.GetSiteVolumeMovVehOD(od).ExistingMovVehODMCs.Select(m => m.MCClass)));
        }

        /// <summary>
        /// Quick Input on a set's slip lane crossing check box (its record the current leg, its
        /// path MovementPedSlipLane.Exists) gives the leg's slip lane crossing to every leg of the
        /// set, of the sets of its folder, or of all sets.
        /// </summary>
        [Fact]
        public void SlipLaneQuickInputGivesTheCrossingToTheLegsOfItsScope()
        {
            SiteVolumeBinFolder counts = Project.AddNewSiteVolumeBinFolder("Counts"), surveys = Project.AddNewSiteVolumeBinFolder("Surveys");
            counts.AddNewVolumeBin(null);
            counts.AddNewVolumeBin(null);
            surveys.AddNewVolumeBin(null);
            SiteVolumeBin[] bins = counts.SortedVolumeBins.Concat(surveys.SortedVolumeBins).ToArray();
            SiteVolumeLeg leg = bins[0].CurrentLeg;
            leg.MovementPedSlipLane.Exists = true;
            bool[] Slips() => bins.Select(b => b.VolumeLegs.All(l => l.MovementPedSlipLane.Exists)).ToArray();
            leg.ApplyToSiteVolumeBinAllLegs("MovementPedSlipLane.Exists");
            Assert.Equal(new[] { true, false, false }, Slips());
            leg.ApplyToAllSiteVolumeBinsAllLegsCurrentFolder("MovementPedSlipLane.Exists");
            Assert.Equal(new[] { true, true, false }, Slips());
            leg.ApplyToAllSiteVolumeBinsAllLegs("MovementPedSlipLane.Exists");
            Assert.Equal(new[] { true, true, true }, Slips());
        }

        /// <summary>
        /// A sensitivity (of the saturation flow), a design life (10 % a year of linear growth)
        /// and a flow scale analysis, processed and reopened: the output set's method is the site's
        /// option; the Graphs and Variable Run pages have a run for each step, in order, at that
        /// step's flows or parameter; the report headers have the analysis record, whose step the site's outputs
        /// are at.
        /// </summary>
        [Theory]
        [InlineData(enumSIAnalysisOptions.Sensitivity, new float[] { 50, 75, 100, 125, 150 }, new float[] { 1200, 1200, 1200, 1200, 1200 })]
        [InlineData(enumSIAnalysisOptions.DesignLife, new float[] { 0, 1, 2, 3, 4, 5 }, new float[] { 1200, 1320, 1440, 1560, 1680, 1800 })]
        [InlineData(enumSIAnalysisOptions.FlowScale, new float[] { 100, 110, 120, 130, 140, 150, 160, 170, 180, 190, 200 }, new float[] { 1200, 1320, 1440, 1560, 1680, 1800, 1920, 2040, 2160, 2280, 2400 })]
        public void ADemandAndSensitivityAnalysisWritesItsRunsAndTheResultTheHeadersPrint(enumSIAnalysisOptions option, float[] steps, float[] flows)
        {
            Site site = AddSite();
            Analysis analysis = site.AnalysisData;
            analysis.Analysis_option = (int)option;
            (analysis.SelectedSensitivityGroup.Lower, analysis.SelectedSensitivityGroup.Upper, analysis.SelectedSensitivityGroup.Increment) = (50, 150, 25);
            analysis.DesignLife.Years = 5;
            (analysis.Flowscale.Lower, analysis.Flowscale.Upper) = (100, 200);
            foreach (Movement_vehicle_od od in site.SortedExistingMovVehODs)
                od.ExistingMovVehODMCs.Single(m => m.MC_class == 1).Growth_rate = 10;
            site.ResultTarget_DemandSensitivity.Option = 1;

            site.Process();
            SaveAndReopen();

            site = Project.AllSites.Single();
            Outputset outputset = site.Outputset_Mostrecent;
            Assert.Equal((int)option, outputset.Analysis_method);
            Assert.True(outputset.HasGraphOutput);
            List<Output_graph_tuple> runs = outputset.Output_graph_tuples.OrderBy(g => g.GetFieldByVariableIDForSite(0)).ToList();
            Assert.Equal(steps, runs.Select(g => g.X_value));
            Assert.Equal(flows, runs.Select(g => (float)Math.Round(g.Demand_flow_total)));
            Assert.Equal(steps.Length, runs.Select(g => (g.Deg_satn, g.Delay_control_average)).Distinct().Count());
            float selected = option == enumSIAnalysisOptions.Sensitivity ? outputset.OutputAnalysisSensitivity.Selected_parameter_scale
                : option == enumSIAnalysisOptions.DesignLife ? outputset.OutputAnalysisDesignLife.Selected_future_year
                : outputset.OutputAnalysisFlowScale.Largest_movement_flow_scale;
            Assert.Equal(runs.Single(g => g.X_value == selected).Demand_flow_total, outputset.OutputSiteVehicle.Flow_total, 1);
        }

        /// <summary>
        /// A short exit lane merging into the third exit lane of its leg, when an exit lane is
        /// added before it or one after it is deleted, keeps that lane under its new number, and
        /// takes the first other exit lane when its merge lane is deleted; processed and
        /// reopened, its merge analysis is applied and names that lane.
        /// </summary>
        [Theory]
        [InlineData("added before", 2, 3)]
        [InlineData("deleted after", 2, 1)]
        [InlineData("merge lane deleted", 1, 1)]
        public void AShortExitLaneKeepsItsMergeLaneWhenTheExitLanesAreRenumbered(string edit, int mergeLane, int mergeLaneNumber)
        {
            Site site = AddSite();
            Leg north = site.Legs.Single(l => l.Orientation == enumSILegOrientations.North);
            north.AddExitLane(north.Leg_items.Count);
            north.AddExitLane(north.Leg_items.Count);
            Lane[] exits = north.SortedExitLanes.ToArray();
            Lane shortLane = exits[0];
            shortLane.Configuration = Lane.Lane_configuration.SHORT;
            shortLane.Segment1.Overflow_merge_lane_num_1 = 2;
            shortLane.LaneExit.Is_merge_applied = true;
            shortLane.LaneExit.Merge_type = 2;
            if (edit == "added before")
                north.AddExitLane(shortLane.Leg_item.Position);
            else
                north.DeleteLegItems(new List<Leg_item> { exits[edit == "deleted after" ? 1 : 2].Leg_item });

            Assert.Equal((exits[mergeLane].Laneno, mergeLaneNumber), (shortLane.Segment1.Overflow_merge_lane_num_1, mergeLaneNumber));
            site.Process();
            SaveAndReopen();

            Leg leg = Project.AllSites.Single().Legs.Single(l => l.Orientation == enumSILegOrientations.North);
            Lane reopenedShort = leg.SortedExitLanes.Single(l => l.IsShortLane);
            Output_leg output = Project.AllSites.Single().Outputset_Mostrecent.Output_legs.FirstOrDefault(o => o.Leg == leg);
            Assert.True(output.Output_lane_exits.Single(l => l.Laneno == reopenedShort.Laneno).Merge_analysis_applied);
            Assert.Equal((mergeLaneNumber + 1).ToString(), leg.SortedExitLanes.Single(e => e.Laneno == reopenedShort.Segment1.Overflow_merge_lane_num_1).Laneno_ForDisplay_Str);
        }

        /// <summary>
        /// Copy Volume Data takes the source's class volumes and works out each total (as
        /// CopyVolumeDataDialog's CopyVehVolumes do): from a site or a set in each form it gives
        /// 300 / 20 / 320. The set calculator adds the class volumes of the sets it combines and
        /// works out the totals: two sets give the sum of their vehicles.
        /// </summary>
        [Theory]
        [InlineData(enumSIVolumeDataMethods.Volume)]
        [InlineData(enumSIVolumeDataMethods.Percentage)]
        [InlineData(enumSIVolumeDataMethods.TotalVeh)]
        public void CopiedAndCombinedVolumesInEachFormAreTheirVehicles(enumSIVolumeDataMethods method)
        {
            Site source = AddSite();
            source.Volume_data_method = method;
            foreach (Movement_vehicle_od od in source.SortedExistingMovVehODs)
                EnterInForm(method, od, Class(od, 1), Class(od, 2));
            SiteVolumeBin[] bins = AddVolumeSets(method, 3);
            foreach (SiteVolumeMovVehOD od in bins.Take(2).SelectMany(b => b.VolumeMovVehODs))
                EnterInForm(method, od, Class(od, 1), Class(od, 2));

            Site target = AddSite();
            foreach (Func<Movement_vehicle_od, int, double> sourceVolume in new Func<Movement_vehicle_od, int, double>[]
            {
                (od, mc) => Class(source.SortedExistingMovVehODs.Single(m => m.Origin == od.Origin && m.Destination == od.Destination), mc).Volume,
                (od, mc) => Class(bins[0].GetSiteVolumeMovVehOD(od), mc).Volume,
            })
            {
                target.Volume_data_method = method;
                foreach (Movement_vehicle_od od in target.SortedExistingMovVehODs)
                {
                    foreach (Movement_vehicle_od_mc mc in od.ExistingMovVehODMCs)
                        mc.Volume = sourceVolume(od, mc.MC_class);
                    od.CalculateTotalVolume();
                }
                Assert.All(target.SortedExistingMovVehODs, od => Assert.Equal((300.0, 20.0, 320.0, 0), (Class(od, 1).Volume, Class(od, 2).Volume, od.Total_volume, od.VolumeInputErrorCode)));
            }

            foreach (SiteVolumeMovVehOD od in bins[2].SortedExistingMovVehODs)
            {
                foreach (SiteVolumeMovVehODMC mc in od.ExistingMovVehODMCs)
                    mc.Volume += bins.Take(2).Sum(b => Class(b.SortedExistingMovVehODs.Single(m => m.Origin == od.Origin && m.Destination == od.Destination), mc.MCClass).Volume);
                od.CalculateTotalVolume();
            }
            Assert.All(bins[2].SortedExistingMovVehODs, od => Assert.Equal((600.0, 40.0, 640.0, 6.25), (Class(od, 1).Volume, Class(od, 2).Volume, od.Total_volume, Class(od, 2).VolumeForPercentage)));
        }

        /// <summary>
        /// Quick Input on a class cell (HV 20 vehicles, or 6.25 %) and then on a total cell (320)
        /// of the Volumes dialogs, by the paths the cells bind in each form: the movements of a
        /// site's leg, and of the sets of a set's folder, with 400 light vehicles take
        /// 300 / 20 / 320.
        /// </summary>
        [Theory]
        [InlineData(enumSIVolumeDataMethods.Volume, "VolumeForSeparate", "VolumeTotalForSeparate", 20)]
        [InlineData(enumSIVolumeDataMethods.Percentage, "VolumeForPercentage", "VolumeTotalForPercentage", 6.25)]
        [InlineData(enumSIVolumeDataMethods.TotalVeh, "VolumeForTotalVeh", "VolumeTotalForTotalVeh", 20)]
        public void QuickInputOnAClassAndATotalCellGivesTheirValuesInEachForm(enumSIVolumeDataMethods method, string classCell, string totalCell, double heavyVehicles)
        {
            Site site = AddSite();
            site.Volume_data_method = method;
            Movement_vehicle_od[] leg = site.SortedExistingMovVehODs.Where(m => m.Origin == enumSILegOrientations.South).ToArray();
            typeof(Movement_vehicle_od_mc).GetProperty(classCell).SetValue(Class(leg[0], 2), heavyVehicles);
            Class(leg[0], 2).ApplyToLegCurrentMC(classCell);
            typeof(Movement_vehicle_od).GetProperty(totalCell).SetValue(leg[0], 320.0);
            leg[0].ApplyToLeg(totalCell);
            Assert.Equal(3, leg.Length);
            Assert.All(leg, od => Assert.Equal((300.0, 20.0, 320.0), (Class(od, 1).Volume, Class(od, 2).Volume, od.Total_volume)));

            SiteVolumeBin[] bins = AddVolumeSets(method, 2);
            foreach (SiteVolumeMovVehOD od in bins.SelectMany(b => b.VolumeMovVehODs))
            {
                Class(od, 1).Volume = 400;
                od.CalculateTotalVolume();
            }
            SiteVolumeMovVehOD movement = bins[0].SortedExistingMovVehODs.First();
            typeof(SiteVolumeMovVehODMC).GetProperty(classCell).SetValue(Class(movement, 2), heavyVehicles);
            Class(movement, 2).ApplyToAllSiteVolumeBinsAllLegsCurrentFolderCurrentMC(classCell);
            typeof(SiteVolumeMovVehOD).GetProperty(totalCell).SetValue(movement, 320.0);
            movement.ApplyToAllSiteVolumeBinsAllLegsCurrentFolder(totalCell);
            Assert.All(bins.SelectMany(b => b.VolumeMovVehODs), od => Assert.Equal((300.0, 20.0, 320.0), (Class(od, 1).Volume, Class(od, 2).Volume, od.Total_volume)));
        }

        /// <summary>
        /// The Volumes view (App.xaml's VolumeSlidePanelViewLegTemplate) shows the figures of the
        /// site's form, each class read as its grid reads it (the member its DataPath names, in
        /// its format): LV 300 of 320 shows 300 in the vehicle forms, 93.8% in the percentage form.
        /// </summary>
        [Theory]
        [InlineData(enumSIVolumeDataMethods.Volume, "300")]
        [InlineData(enumSIVolumeDataMethods.Percentage, "93.8%")]
        [InlineData(enumSIVolumeDataMethods.TotalVeh, "300")]
        public void TheVolumesViewShowsTheFiguresOfTheSitesForm(enumSIVolumeDataMethods method, string shown)
        {
            XNamespace x = "http://schemas.microsoft.com/winfx/2006/xaml";
            XElement style = XDocument.Load(Path.Combine(ResourceKeysTests.RepoRoot(), "src", "EVMEVIK", "App.xaml")).Descendants()
                .Single(e => (string)e.Attribute(x + "Key") == "VolumeSlidePanelViewLegTemplate").Descendants().Single(e => e.Name.LocalName == "Style");
            var grid = style.Elements().Where(e => e.Name.LocalName == "Setter")
                .Concat(style.Descendants().Where(e => e.Name.LocalName == "DataTrigger" && (string)e.Attribute("Binding") == "{Binding Site.Volume_data_method}"
                    && (string)e.Attribute("Value") == method.ToString()).Elements())
                .GroupBy(s => (string)s.Attribute("Property")).ToDictionary(g => g.Key, g => (string)g.Last().Attribute("Value"));
            Site site = AddSite();
            site.Volume_data_method = method;
            Movement_vehicle_od_mc lightVehicles = Class(site.SortedExistingMovVehODs.First(), 1);
            EnterInForm(method, lightVehicles.Movement_vehicle_od, lightVehicles, Class(lightVehicles.Movement_vehicle_od, 2));

            Assert.Equal(shown, string.Format(System.Globalization.CultureInfo.InvariantCulture, grid["FormatString"].Substring(2), typeof(Movement_vehicle_od_mc).GetProperty(grid["DataPath"]).GetValue(lightVehicles)));
            Assert.Equal(320.0, typeof(Movement_vehicle_od).GetProperty(grid["TotalsDataPath"]).GetValue(lightVehicles.Movement_vehicle_od));
        }

        /// <summary>
        /// A new set's Input Volumes diagram (SiteDisplay2 under a set) lists the four legs of the
        /// set, none with a crossing ticked, each with its movements' volumes; its diagonal
        /// crossing box (bound to the set's diagonal crossing) is saved, and the site the
        /// displays make of the set has the crossing.
        /// </summary>
        [Fact]
        public void ANewSetsDiagramShowsItsLegsAndItsDiagonalCrossingBoxIsSavedAndShown()
        {
            string root = ResourceKeysTests.RepoRoot();
            string legs = Regex.Match(File.ReadAllText(Path.Combine(root, "src", "UI", "Controls", "SiteDisplay2.cs")),
                @"IsForVolumeBinSiteVolumeInputDisplay is true\)[^}]*new Binding\(""SiteVolumeBin\.(\w+)""").Groups[1].Value;
            XNamespace x = "http://schemas.microsoft.com/winfx/2006/xaml";
            XElement box = XDocument.Load(Path.Combine(root, "src", "UI", "Windows", "SiteVolumeStoreWindows", "SiteVolumeBinPedestrianMovementsDialog.xaml")).Descendants()
                .Single(e => (string)e.Attribute(x + "Name") == "checkboxShowDiagonalCrossingMovement");
            Assert.Equal("{Binding SiteVolumeBin.MovementPedDiagonalCrossing, ElementName=dialog}", (string)box.Attribute("DataContext"));
            Assert.Equal("{Binding Exists, NotifyOnSourceUpdated=True}", (string)box.Attribute("IsChecked"));

            SiteVolumeBin bin = AddVolumeSets(enumSIVolumeDataMethods.Volume, 1).Single();
            foreach (SiteVolumeMovVehOD od in bin.VolumeMovVehODs)
                EnterInForm(bin.VolumeDataMethod, od, Class(od, 1), Class(od, 2));
            var diagram = ((IEnumerable<SiteVolumeLeg>)typeof(SiteVolumeBin).GetProperty(legs).GetValue(bin)).ToList();
            Assert.Equal(new[] { enumSILegOrientations.South, enumSILegOrientations.East, enumSILegOrientations.North, enumSILegOrientations.West }.OrderBy(o => o), diagram.Select(l => l.Orientation));
            Assert.Empty(bin.SortedLegsWithExistingPeds);
            Assert.All(diagram, l => Assert.Equal(new[] { 320.0, 320.0, 320.0 }, l.SortedVisibleVolVehODs.Select(od => od.Total_volume)));

            bin.MovementPedDiagonalCrossing.Exists = true;
            SaveAndReopen();
            bin = Project.SortedSiteVolumeBins.Single();
            Assert.True(bin.MovementPedDiagonalCrossing.Exists);
            var site = new Site(0, SIResourceManager.StandardLeftModel, bin, false);
            site.AddPedestrianDataForVolumeDialogs(bin);
            Assert.True(site.HasRunningPedDiagonal);
        }

        /// <summary>
        /// Lane Summary and Lane Flows list each approach lane of a leg (SortedOutputApproachLanes,
        /// found by Laneno) and, under it, its flow to each destination of the leg (Output_lane_ods,
        /// in the order of the leg's movements); the figures follow the volumes.
        /// </summary>
        [Theory]
        [InlineData(enumSIIntersectionTypes.Signalised)]
        [InlineData(enumSIIntersectionTypes.Roundabout)]
        [InlineData(enumSIIntersectionTypes.TwoWayStop)]
        public void AProcessedSiteListsEachApproachLaneWithFlowsThatFollowTheVolumes(enumSIIntersectionTypes type)
        {
            Project.AddNewSite(type, SIResourceManager.StandardLeftModel, null, Project.SortedSiteFolders.First(), 4);
            Site site = Project.AllSites.Single();
            site.Unittimeforvolumes = 60;
            // A second approach lane from the south, for through traffic only.
            Leg southLeg = site.Legs.Single(l => l.Orientation == enumSILegOrientations.South);
            foreach (Lane_approach_movement movement in southLeg.AddApproachLane(southLeg.Leg_items.Count).Lane.LaneApproach.Lane_approach_movements)
                foreach (Lane_approach_movement_mc mc in movement.Lane_approach_movement_mcs)
                    mc.Exists = movement.Destination == enumSILegOrientations.North;
            List<Movement_vehicle_od> south = site.SortedExistingMovVehODs.Where(m => m.Origin == enumSILegOrientations.South).ToList();
            Output_lane[] Process(double volume)
            {
                foreach (Movement_vehicle_od od in south)
                {
                    od.ExistingMovVehODMCs.Single(m => m.MC_class == 1).Volume = volume;
                    od.CalculateTotalVolume();
                }
                site.Process();
                SaveAndReopen();
                site = Project.AllSites.Single();
                south = site.SortedExistingMovVehODs.Where(m => m.Origin == enumSILegOrientations.South).ToList();
                Outputset outputset = site.Outputset_Mostrecent;
                foreach (Output_leg leg in outputset.Output_legs)
                {
                    Assert.Equal(leg.Leg.SortedApproachLanes.Select(l => l.Laneno), leg.SortedOutputApproachLanes.Select(l => l.Lane.Laneno));
                    Assert.All(leg.SortedOutputApproachLanes, l => Assert.Equal(leg.Leg.SortedExistingMovVehODs.Select(m => m.Destination), l.Output_lane_ods.Select(o => o.Destination)));
                }
                Output_leg fromSouth = outputset.Output_legs.Single(l => l.Orientation == enumSILegOrientations.South);
                Assert.Equal(volume * south.Count, fromSouth.SortedOutputApproachLanes.Sum(l => l.Flow_total), 1);
                Assert.All(south, m => Assert.Equal(volume, fromSouth.SortedOutputApproachLanes.SelectMany(l => l.Output_lane_ods).Where(o => o.Destination == m.Destination).Sum(o => o.Flow), 1));
                Assert.Equal(new[] { 3, 1 }, fromSouth.SortedOutputApproachLanes.Select(l => l.Output_lane_ods.Count(o => o.Flow > 0)).OrderByDescending(n => n));
                return fromSouth.SortedOutputApproachLanes.ToArray();
            }

            Output_lane[] single = Process(200).Where(l => l.Flow_total > 0).ToArray();
            Output_lane[] doubled = Process(400).Where(l => l.Flow_total > 0).ToArray();
            Assert.NotEmpty(single);
            Assert.Equal(single.Select(l => 2 * l.Flow_total), doubled.Select(l => l.Flow_total));
            Assert.All(single.Zip(doubled), p => Assert.True(p.Second.Deg_satn > p.First.Deg_satn && p.Second.Delay_ctrl > p.First.Delay_ctrl && p.Second.Queue_maxback_percentile > p.First.Queue_maxback_percentile));
        }

        /// <summary>
        /// The pedestrian exit effects of a roundabout leg with a staged crossing: the conflict zone
        /// is the crossing's distance, the critical gap the time to walk it, and the exit lane
        /// capacity falls as the crossing's pedestrians grow.
        /// </summary>
        [Fact]
        public void AProcessedRoundaboutHasExitPedestrianEffectsComputedFromItsCrossing()
        {
            Project.AddNewSite(enumSIIntersectionTypes.Roundabout, SIResourceManager.StandardLeftModel, null, Project.SortedSiteFolders.First(), 4);
            Site site = Project.AllSites.Single();
            site.Unittimeforvolumes = 60;
            Leg north = site.Legs.Single(l => l.Orientation == enumSILegOrientations.North);
            north.MovementPedStage1.Exists = north.MovementPedStage2.Exists = true;
            north.MovementPedStage2.Crossing_distance = 7;
            north.MovementPedStage2.Walking_speed = 1.4f;
            Output_leg Effects(float pedestrians)
            {
                north.MovementPedStage2.Volume = pedestrians;
                site.Process();
                return site.Outputset_Mostrecent.Output_legs.Single(l => l.Orientation == enumSILegOrientations.North);
            }

            Output_leg few = Effects(100), many = Effects(400);
            Assert.Equal(7f, many.Rou_exit_peds_conflict_zone_len);
            Assert.Equal(5f, many.Rou_exit_peds_crit_gap, 3);
            Assert.True(many.Rou_exit_peds_followup_hdwy > 0);
            Assert.True(many.Rou_exit_peds_lane_capacity > 0 && many.Rou_exit_peds_lane_capacity < few.Rou_exit_peds_lane_capacity);
        }

        /// <summary>
        /// The message of the Geometry dialog OK's lane run checks (GeometryDialog.cs) that refuses
        /// the leg, each lane's Configuration compared with the members the checks name; null when
        /// the leg passes.
        /// </summary>
        private static string RefusedLaneRun(Leg leg)
        {
            var runs = new List<List<Lane>>();
            foreach (Lane lane in leg.SortedLegItems.Where(li => li.IsLane).Select(li => li.Lane))
            {
                if (runs.Count == 0 || runs[^1][0].IsApproachLane != lane.IsApproachLane)
                    runs.Add(new List<Lane>());
                runs[^1].Add(lane);
            }
            bool ShortOrSlip(Lane l) => l.Configuration == (int)enumSILaneConfigurations.Short || l.Configuration == (int)enumSILaneConfigurations.Slip;
            if (runs.Any(g => g.All(l => l.IsApproachLane && ShortOrSlip(l))))
                return "dialogtextLaneDisciplines_ErrorMessageAllShortLanes";
            if (runs.Any(g => g.All(l => !l.IsApproachLane && ShortOrSlip(l))))
                return "dialogtextLaneDisciplines_ErrorMessageAllShortLanes_exit";
            if (runs.Any(g => g.All(l => l.IsApproachLane && l.Configuration == (int)enumSILaneConfigurations.TwoSegment)))
                return "dialogtextLaneDisciplines_ErrorMessageAll2SegLanes";
            if (runs.Any(g => g.All(l => l.IsApproachLane && l.Configuration != (int)enumSILaneConfigurations.Normal)))
                return "dialogtextLaneDisciplines_ErrorMessageAllShortAnd2SegLanes";
            return null;
        }

        [Fact]
        public void TheGeometryOKPassesNewTemplateAndConvertedSitesAndRefusesAllShortOrAllTwoSegmentApproaches()
        {
            // A site made with New of each type, the shipped template's site and a site converted
            // to a two-way stop, saved and reopened, pass the OK's lane run checks; an approach of
            // short lanes only, or of two-segment lanes only, is refused with its own message.
            AddSitesAndTheTemplateSite(enumSIIntersectionTypes.Signalised, new[] { SIResourceManager.StandardLeftModel });
            foreach (enumSIIntersectionTypes type in Enum.GetValues<enumSIIntersectionTypes>().Where(t => t > enumSIIntersectionTypes.Signalised && t <= enumSIIntersectionTypes.SINGLELANEROUNDABOUT).Distinct())
                Project.AddNewSite(type, SIResourceManager.StandardLeftModel, null, Project.SortedSiteFolders.First(), 4);
            Project.ConvertSites(new List<Site> { Project.AllSites.First() }, enumSIIntersectionTypes.TwoWayStop, null, 1, 0, 1, enumSIIDSeparatorOptions.None);
            SaveAndReopen();

            Assert.Equal(16, Project.AllSites.Count());
            Assert.All(Project.AllSites.SelectMany(s => s.Legs), leg => Assert.Null(RefusedLaneRun(leg)));
            Leg south = Project.AllSites.First().Legs.Single(l => l.Orientation == enumSILegOrientations.South);
            south.AddApproachLane(0);
            var messages = new List<string>();
            foreach (int configuration in new[] { Lane.Lane_configuration.SHORT, Lane.Lane_configuration.TWO_SEGMENT })
            {
                foreach (Lane lane in south.ApproachLanes)
                    lane.Configuration = configuration;
                messages.Add(RefusedLaneRun(south));
            }
            Assert.Equal(new[] { "dialogtextLaneDisciplines_ErrorMessageAllShortLanes", "dialogtextLaneDisciplines_ErrorMessageAll2SegLanes" }, messages);
            Assert.NotEqual(Strings.GetString(messages[0]), Strings.GetString(messages[1]));
        }

        [Fact]
        public void EachLaneConfigurationAndTypePickedIsReadBackAsPicked()
        {
            // The Geometry combos' numbers 1 to 4 and 0 to 3 set on the approach lanes of the four
            // legs, saved and reopened: the lane is read back as the configuration picked, only the
            // two-segment lane prints its second segment in the input report, a slip type is a slip
            // lane and the normal type the approach lane the slip lane checks look for.
            Leg[] legs = AddSite().SortedLegs.ToArray();
            for (int i = 0; i < 4; i++)
            {
                legs[i].ApproachLanes.Single().Configuration = i + 1;
                legs[i].ApproachLanes.Single().Type = i;
            }
            SaveAndReopen();

            Lane[] lanes = Project.AllSites.Single().SortedLegs.Select(l => l.ApproachLanes.Single()).ToArray();
            Assert.Equal(new[] { enumSILaneConfigurations.Normal, enumSILaneConfigurations.TwoSegment, enumSILaneConfigurations.TwoSegmentContinuous, enumSILaneConfigurations.Short },
                lanes.Select(l => l.LaneConfiguration));
            Assert.Equal(new[] { false, true, false, false }, lanes.Select(l => l.Configuration == (int)AlroVex.SI.Data.enumLaneConfiguration.kTwoSegment));
            Assert.Equal(new[] { true, false, false, false }, lanes.Select(l => l.Type == (int)enumSILaneTypes.Approach));
            Assert.Equal(new[] { false, false, true, true }, lanes.Select(l => l.IsSlipLane));
        }

        [Fact]
        public void TwoWayAndAllWayStopSitesTakeTheirModelsSignControlRows()
        {
            // New two-way and all-way stop sites, and the shipped template's two-way stop site,
            // saved and reopened: the New sites take their model's merge parameters, Gap
            // Acceptance's Reset finds each site's model rows, and the sign control reports' TWSC
            // tests ("NA (TWSC)") and Gap Acceptance's sign control list take the two-way stop.
            AddSitesAndTheTemplateSite(enumSIIntersectionTypes.TwoWayStop, new[] { SIResourceManager.StandardLeftModel });
            Project.AddNewSite(enumSIIntersectionTypes.AllWayStop, SIResourceManager.StandardLeftModel, null, Project.SortedSiteFolders.First(), 4);
            SaveAndReopen();

            Site[] sites = Project.AllSites.ToArray();
            Assert.All(sites, site =>
            {
                Assert.Contains(site.Model.Model_movement_class_sitecontroltypes, m => m.Sitecontroltype == site.Sitecontroltype && m.MC_class == 1);
                Assert.Contains(site.Model.Model_MC_merge_param_sitecontroltypes, m => m.Sitecontroltype == site.Sitecontroltype && m.Merge_type == 1 && m.MC_class == 1);
                Assert.True(site.IsSignControlled);
            });
            Assert.All(new[] { sites[0], sites[2] }, site => Assert.Equal(2, site.Movement_classes.Single(m => m.MC_class == 1).Mc_merge_params.Count));
            Site twoWayStop = sites[0];
            Assert.Equal(enumSIIntersectionTypes.TWSC, twoWayStop.Sitetype);
            Assert.All(new[] { enumSISiteControlTypes.TWSC, enumSISiteControlTypes.combined_sign, enumSISiteControlTypes.TwoWay, enumSISiteControlTypes.TWSC_with_TWSC_MergeAnalyis, enumSISiteControlTypes.SignControlled },
                name => Assert.Equal(name, twoWayStop.Sitecontroltype));
        }

        [Theory]
        [InlineData(0)]
        [InlineData(1)]
        public void ImportedScenarioAndCopiedSiteIDsAreMadeUniqueUnderEachIDSuffix(int stored)
        {
            // Import Site Scenario's two branches under the Interface Options' stored suffix (0
            // number, 1 letter), and the template's site added twice under it.
            var option = (enumSIIDSuffixOptions)stored;
            string[] ids = { "S1" };
            string imported = option == enumSIIDSuffixOptions.Letter ? Project.GetClonedUniqueNameWithLetterSuffix("S1", ids, enumSIIDSeparatorOptions.None)
                : option == enumSIIDSuffixOptions.Number ? Project.GetClonedUniqueName("S1", ids, enumSIIDSeparatorOptions.None) : "S1";
            Assert.Equal(stored == 0 ? "S11" : "S1a", imported);

            string template = Path.Combine(_folder, "template.sip");
            File.Copy(Path.Combine(SIResourceManager.ResourceDatabaseFolder, SIResourceManager.RepositorySites.First().File_path), template);
            using (SIProjectDB db = SIProjectDB.OpenSIProjectDB(template, false))
            {
                Site site = db.CurrentProject.AllSites.Single();
                for (int i = 0; i < 2; i++)
                    Project.AddExternalSite(site.Clone(null), site.Model, 1, Project.SortedSiteFolders.First(), stored, enumSIIDSeparatorOptions.None);
            }
            string[] siteIds = Project.AllSites.Select(s => s.Intersectionid).ToArray();
            Assert.Equal(2, siteIds.Distinct().Count());
            Assert.Equal(stored == 0, char.IsDigit(siteIds[1][^1]));
        }

        [Fact]
        public void ASetsDiagonalCrossingTakesTheDiagonalsQuickInputAndItsScope()
        {
            // The set pedestrian dialog's Quick Input tells the diagonal crossing (type 4) from the
            // legs' crossings and gives its value to the diagonal crossing of every set.
            SiteVolumeBinFolder counts = Project.AddNewSiteVolumeBinFolder("Counts");
            counts.AddNewVolumeBin(null);
            counts.AddNewVolumeBin(null);
            SiteVolumeBin[] bins = counts.SortedVolumeBins.ToArray();
            SiteVolumeMovPed diagonal = bins[0].MovementPedDiagonalCrossing;
            Assert.Equal((int)enumSINodePedMovTypes.DiagonalCrossing, diagonal.Type);
            Assert.All(bins[0].VolumeLegs, l => Assert.NotEqual((int)enumSINodePedMovTypes.DiagonalCrossing, l.MovementPedFullCrossing.Type));
            diagonal.Volume = 120;
            ((IApplyToAllSiteVolumeBinsAllLegs)diagonal).ApplyToAllSiteVolumeBinsAllLegs(nameof(SiteVolumeMovPed.Volume));
            Assert.All(bins, b => Assert.Equal(120, b.MovementPedDiagonalCrossing.Volume));

            // The pedestrian summaries, fuel and cost pages and the Geometry dialog's OK name each
            // crossing by its stored type.
            SiteVolumeLeg leg = bins[0].CurrentLeg;
            var readers = new Dictionary<SiteVolumeMovPed, Enum[]>
            {
                [leg.MovementPedFullCrossing] = [enumPedestrianCrossingType.Full, enumSIPedestrianAtSignalsMovementType.FULL],
                [leg.MovementPedSlipLane] = [enumPedestrianCrossingType.Slip, enumSIPedestrianAtSignalsMovementType.SLIP, enumMovementPedTypes.Road],
                [leg.MovementPedStage1] = [enumPedestrianCrossingType.Staged, enumSIPedestrianAtSignalsMovementType.STAGED],
                [diagonal] = [enumPedestrianCrossingType.Diagonal, enumSIPedestrianAtSignalsMovementType.DIAGONAL, enumSIMovement_ped_type.Diagonal, enumMovementType.Restricted],
            };
            Assert.All(readers, r => Assert.All(r.Value, name => Assert.Equal(r.Key.Type, Convert.ToInt32(name))));
            Assert.True(diagonal.IsDiagonal);
        }

        /// <summary>
        /// The site processed alone and in a network gets the same hourly flows under a unit time
        /// of 15 minutes, a peak flow factor of 80 % and the percentage form (the 1200 vehicles from
        /// the south as flow rates), and the network's pedestrian total is the demand flow of the
        /// site's pedestrian outputs.
        /// </summary>
        [Theory]
        [InlineData(15, 100, enumSIVolumeDataMethods.ValuesInVehicleUnits)]
        [InlineData(60, 80, enumSIVolumeDataMethods.ValuesInVehicleUnits)]
        [InlineData(60, 100, enumSIVolumeDataMethods.Percentage)]
        public void ASiteInANetworkGetsTheFlowsAndPedestrianTotalsItGetsAlone(int unitTime, float peakFlowFactor, enumSIVolumeDataMethods method)
        {
            Site site = AddSite();
            site.Unittimeforvolumes = unitTime;
            site.Volume_data_method = method;
            foreach (Movement_vehicle_od od in site.SortedExistingMovVehODs.Where(m => m.Origin == enumSILegOrientations.South))
            {
                Movement_vehicle_od_mc light = od.ExistingMovVehODMCs.Single(m => m.MC_class == 1);
                light.Peak_flow_factor = peakFlowFactor;
                if (method == enumSIVolumeDataMethods.Percentage)
                    (od.VolumeTotalForPercentage, light.VolumeForPercentage) = (light.Volume, 100);
            }
            Movement_ped crossing = site.Legs.Single(l => l.Orientation == enumSILegOrientations.North).MovementPedFullCrossing;
            (crossing.Exists, crossing.Volume, crossing.Peak_flow_factor) = (true, 50, peakFlowFactor);
            site.Process();
            Network network = new Network { Name = "Corridor", NetworkID = "N1" };
            Project.NetworkFolders.First().AddNetwork(network);
            NetworkSite networkSite = new NetworkSite(site, null);
            network.AddNetworkSite(networkSite);
            new AlroVex.SI.SIDNET.NetworkEngine().Process(network);

            float[] Flows(Outputset o) => o.Output_movement_vehicle_ods.OrderBy(m => m.Origin).ThenBy(m => m.Destination).Select(m => m.Flow_total).ToArray();
            Assert.Equal(Flows(site.Outputset_Mostrecent), Flows(networkSite.SiteOutputset));
            Assert.Equal(1200f * 60 / unitTime * 100 / peakFlowFactor, networkSite.SiteOutputset.Output_site_vehicles.Single().Flow_total, 1);
            Assert.Equal(50f * 60 / unitTime * 100 / peakFlowFactor, network.NetworkOutput.OutputNetworkPedestrian.DemandFlowTotal, 1);
            Assert.Equal(networkSite.SiteOutputset.Output_movement_peds.Sum(p => p.Demand_flow_total), network.NetworkOutput.OutputNetworkPedestrian.DemandFlowTotal, 1);
        }

        /// <summary>
        /// The practical (0), optimum (1) and optimum maximum green (4) options run a cycle within
        /// the limits given in the phasing dialog, and option 4 writes a maximum green percent within
        /// its range, which its headers print.
        /// </summary>
        [Theory]
        [InlineData(0, 40, 70)]
        [InlineData(1, 40, 70)]
        [InlineData(4, 40, 70)]
        [InlineData(0, 100, 150)]
        [InlineData(1, 100, 150)]
        [InlineData(4, 100, 150)]
        public void EachCalculatedCycleTimeOptionRunsWithinItsLimits(int option, int lower, int upper)
        {
            Site site = AddSite();
            Sequence sequence = site.SiteSequences.Single();
            sequence.Cycle_time_option = option;
            (sequence.Practical_min_cycle_time_user, sequence.Practical_min_cycle_time, sequence.Practical_max_cycle_time, sequence.Practical_cycle_rounding) = (true, lower, upper, 10);
            (sequence.Optimum_cycle_time_lower_user, sequence.Optimum_cycle_time_lower, sequence.Optimum_cycle_time_upper, sequence.Optimum_cycle_time_increment) = (true, lower, upper, 5);
            (sequence.Optimum_max_green_percent_lower, sequence.Optimum_max_green_percent_upper, sequence.Optimum_max_green_percent_increment) = (80, 120, 10);
            foreach (Phase phase in sequence.Phases)
                (phase.Yellow_time, phase.All_red_time) = (4, 2);

            site.Process();

            Output_sequence output = site.Outputset_Mostrecent.CurrentOutputSequence;
            Assert.InRange(output.Cycle_time, lower, upper);
            Assert.Equal(output.Cycle_time, output.Output_phases.Sum(p => p.Phase_time));
            if (option == 4)
                Assert.InRange(output.Max_green_percent, 80, 120);
        }

        /// <summary>
        /// A site analysed with a volume set gives its crossing the set's pedestrian volume over
        /// the set's unit time: 60 in 30 minutes is 120 an hour, where the site's own 10 in 60
        /// minutes would be 10.
        /// </summary>
        [Fact]
        public void ASiteAnalysedWithAVolumeSetHasTheSetsPedestrianDemand()
        {
            Site site = AddSite();
            Movement_ped crossing = site.Legs.Single(l => l.Orientation == enumSILegOrientations.North).MovementPedFullCrossing;
            (crossing.Exists, crossing.Volume) = (true, 10);
            SiteVolumeBinFolder folder = Project.AddNewSiteVolumeBinFolder("Counts");
            folder.AddNewVolumeBin(null);
            SiteVolumeBin bin = folder.SortedVolumeBins.Single();
            bin.UnitTimeForVolumes = 30;
            SiteVolumeMovPed setCrossing = bin.VolumeLegs.Single(l => l.Orientation == enumSILegOrientations.North).MovementPedFullCrossing;
            (setCrossing.Exists, setCrossing.Volume) = (true, 60);
            SiteScenario scenario = site.CreateSiteScenario(enumSISiteScenarioVolumeTypes.Bin, enumSIIDSuffixOptions.Increment);
            scenario.AddNewSiteScenarioVolumeBin(bin);
            foreach (SiteScenario s in site.Scenarios)
                s.Analyse = s == scenario;

            site.Process();

            Assert.Equal(120f, site.Outputset_Mostrecent.Output_movement_peds.Single().Demand_flow_total, 1);
        }

        /// <summary>
        /// The pedestrian Movement Summary's total row reads the site's pedestrian record: the sum
        /// of its rows' demand flows and their flow-weighted travel time.
        /// </summary>
        [Fact]
        public void TheSitePedestrianRecordSumsItsPedestrianMovements()
        {
            Site site = AddSite();
            foreach ((enumSILegOrientations orientation, float volume) in new[] { (enumSILegOrientations.North, 30f), (enumSILegOrientations.East, 90f) })
            {
                Movement_ped crossing = site.Legs.Single(l => l.Orientation == orientation).MovementPedFullCrossing;
                (crossing.Exists, crossing.Volume, crossing.Crossing_distance) = (true, volume, orientation == enumSILegOrientations.North ? 12 : 24);
            }

            site.Process();

            List<Output_movement_ped> rows = site.Outputset_Mostrecent.Output_movement_peds.ToList();
            Output_site_pedestrian total = site.Outputset_Mostrecent.Output_site_pedestrians.Single();
            Assert.Equal(120f, total.Demand_flow_total, 1);
            Assert.Equal(rows.Sum(r => r.Demand_flow_total * r.Travel_time_average) / 120f, total.Travel_time_average, 2);
        }

        /// <summary>
        /// Quick Input on a class cell (HV 20) reaches the sites or sets of the folder entered in
        /// another form under that form's rule: in the separate form the other classes stay and
        /// the total is their sum (LV 300, total 320), in the total and vehicles form the total
        /// stays and the light vehicles are the remainder (LV 290, total 310).
        /// </summary>
        [Theory]
        [InlineData(true, enumSIVolumeDataMethods.TotalVeh, enumSIVolumeDataMethods.Volume, "VolumeForTotalVeh", 300, 320)]
        [InlineData(true, enumSIVolumeDataMethods.Volume, enumSIVolumeDataMethods.TotalVeh, "VolumeForSeparate", 290, 310)]
        [InlineData(false, enumSIVolumeDataMethods.Volume, enumSIVolumeDataMethods.TotalVeh, "VolumeForSeparate", 290, 310)]
        public void QuickInputOnAClassCellGivesTheSitesAndSetsOfTheFolderTheValueUnderTheirForm(bool sets, enumSIVolumeDataMethods source, enumSIVolumeDataMethods target, string classCell, double lightVehicles, double total)
        {
            if (sets)
            {
                SiteVolumeBin[] bins = AddVolumeSets(source, 2);
                bins[1].VolumeDataMethod = target;
                foreach (SiteVolumeMovVehOD od in bins[1].VolumeMovVehODs)
                    (Class(od, 1).Volume, Class(od, 2).Volume, od.Total_volume) = (300, 10, 310);
                SiteVolumeMovVehODMC heavyVehicles = Class(bins[0].SortedExistingMovVehODs.First(), 2);
                typeof(SiteVolumeMovVehODMC).GetProperty(classCell).SetValue(heavyVehicles, 20.0);
                heavyVehicles.ApplyToAllSiteVolumeBinsAllLegsCurrentFolderCurrentMC(classCell);
                Assert.All(bins[1].SortedExistingMovVehODs, od => Assert.Equal((lightVehicles, 20.0, total), (Class(od, 1).Volume, Class(od, 2).Volume, od.Total_volume)));
            }
            else
            {
                Site[] sites = { AddSite(), AddSite() };
                (sites[0].Volume_data_method, sites[1].Volume_data_method) = (source, target);
                foreach (Movement_vehicle_od od in sites[1].SortedExistingMovVehODs)
                    (Class(od, 1).Volume, Class(od, 2).Volume, od.Total_volume) = (300, 10, 310);
                Movement_vehicle_od_mc heavyVehicles = Class(sites[0].SortedExistingMovVehODs.First(), 2);
                typeof(Movement_vehicle_od_mc).GetProperty(classCell).SetValue(heavyVehicles, 20.0);
                heavyVehicles.ApplyToAllSitesAllLegsCurrentFolderCurrentMC(classCell);
                Assert.All(sites[1].SortedExistingMovVehODs, od => Assert.Equal((lightVehicles, 20.0, total, 0), (Class(od, 1).Volume, Class(od, 2).Volume, od.Total_volume, od.VolumeInputErrorCode)));
            }
        }

        /// <summary>
        /// A set's Volumes dialog's Quick Input on a class cell (HV 20, or 6.25 %) for the folder's
        /// sets and then all sets, by its data path: the dialog's site of the set gives it to that
        /// class of its movements, and the set's record of the cell's movement and class (the one
        /// the click picks) to that class of the sets of the scope. Each set of the scope takes
        /// HV 20 alone under its form, the other folder's set only with all sets, and the set OK
        /// saves holds what the dialog shows.
        /// </summary>
        [Theory]
        [InlineData(enumSIVolumeDataMethods.Volume, "VolumeForSeparate", 20, 310, 330)]
        [InlineData(enumSIVolumeDataMethods.Percentage, "VolumeForPercentage", 6.25, 300, 320)]
        [InlineData(enumSIVolumeDataMethods.TotalVeh, "VolumeForTotalVeh", 20, 300, 320)]
        public void ASetsClassQuickInputGivesTheClassAloneToTheSetsOfItsScope(enumSIVolumeDataMethods method, string classCell, double heavyVehicles, double lightVehicles, double total)
        {
            SiteVolumeBin[] counts = AddVolumeSets(method, 2), bins = counts.Concat(AddVolumeSets(method, 1)).ToArray();
            foreach (SiteVolumeMovVehOD od in bins.SelectMany(b => b.VolumeMovVehODs))
                (Class(od, 1).Volume, Class(od, 2).Volume, od.Total_volume) = (310, 10, 320);
            var dialogSite = new Site(0, SIResourceManager.StandardLeftModel, counts[0], false);
            Movement_vehicle_od_mc cell = Class(dialogSite.SortedExistingMovVehODs.First(), 2);
            SiteVolumeMovVehODMC record = cell.RetrieveSiteVolumeMovVehODMCFromVolumeBin(counts[0]);
            // The volumes as the form shows them: the classes' vehicles and the total the total cell binds.
            (double, double, double) Shown(object od, double lv, double hv) => (lv, hv, (double)od.GetType().GetProperty(classCell.Replace("VolumeFor", "VolumeTotalFor")).GetValue(od));
            foreach (bool folder in new[] { true, false })
            {
                // The cell typed, and copied by the dialog into the set's record.
                typeof(Movement_vehicle_od_mc).GetProperty(classCell).SetValue(cell, heavyVehicles);
                typeof(SiteVolumeMovVehODMC).GetProperty(classCell).SetValue(record, heavyVehicles);
                cell.ApplyToIntersectionCurrentMC(classCell);
                if (folder)
                    record.ApplyToAllSiteVolumeBinsAllLegsCurrentFolderCurrentMC(classCell);
                else
                    record.ApplyToAllSiteVolumeBinsAllLegsCurrentMC(classCell);
                foreach (SiteVolumeBin bin in bins)
                    Assert.All(bin.SortedExistingMovVehODs, od => Assert.Equal(folder && bin == bins[2] ? (310.0, 10.0, 320.0) : (lightVehicles, 20.0, total), Shown(od, Class(od, 1).Volume, Class(od, 2).Volume)));
                Assert.All(dialogSite.SortedExistingMovVehODs, od =>
                {
                    SiteVolumeMovVehOD saved = counts[0].GetSiteVolumeMovVehOD(od);
                    Assert.Equal(Shown(saved, Class(saved, 1).Volume, Class(saved, 2).Volume), Shown(od, Class(od, 1).Volume, Class(od, 2).Volume));
                });
            }
        }

        /// <summary>
        /// A sensitivity of the demand flow scale, the parameter entered where Demand &amp;
        /// Sensitivity binds it (the selected group's Selected_parameter): its runs are at the
        /// scaled flows, and the site reopened keeps the parameter the reports name.
        /// </summary>
        [Fact]
        public void ASensitivityOfTheDemandFlowScaleEnteredInTheDialogRunsAtTheScaledFlows()
        {
            Site site = AddSite();
            Analysis analysis = site.AnalysisData;
            analysis.Analysis_option = (int)enumSIAnalysisOptions.Sensitivity;
            (analysis.SelectedSensitivityGroup.Selected_parameter, analysis.SelectedSensitivityGroup.Lower, analysis.SelectedSensitivityGroup.Upper, analysis.SelectedSensitivityGroup.Increment)
                = ((int)enumTreeCollectionDataItem.Sensitivity_Demand_flow_scale, 50, 150, 50);

            site.Process();
            SaveAndReopen();

            site = Project.AllSites.Single();
            Assert.Equal((int)enumTreeCollectionDataItem.Sensitivity_Demand_flow_scale, site.AnalysisData.SelectedSensitivityParameter);
            Assert.Equal(new float[] { 600, 1200, 1800 }, site.Outputset_Mostrecent.Output_graph_tuples.OrderBy(g => g.X_value).Select(g => (float)Math.Round(g.Demand_flow_total)));
        }

        [Fact]
        public void GiveWayAndTwoWayStopSitesAreReadUnderTheNamesTheirReadersGive()
        {
            // New give-way and two-way stop sites, saved and reopened: the pedestrian crossing
            // pages, the route and movement displays, the default lanes and the lane summary's
            // intersection LOS name each site's stored type.
            foreach (enumSIIntersectionTypes type in new[] { enumSIIntersectionTypes.GivewayYield, enumSIIntersectionTypes.TwoWayStop })
                Project.AddNewSite(type, SIResourceManager.StandardLeftModel, null, Project.SortedSiteFolders.First(), 4);
            SaveAndReopen();

            Site[] sites = Project.AllSites.ToArray();
            Assert.All(new[] { enumSIIntersectionTypes.GiveWay, enumSIIntersectionTypes.GiveWaySign, enumSIIntersectionTypes.Give_Way_control, enumSIIntersectionTypes.TwoWayGive, enumSIIntersectionTypes.siGIVEWAY },
                name => Assert.Equal(name, sites[0].Sitetype));
            Assert.All(new[] { enumSIIntersectionTypes.TwoWaySign, enumSIIntersectionTypes.StopSign, enumSIIntersectionTypes.Stop_control, enumSIIntersectionTypes.TwoWayStopControl, enumSIIntersectionTypes.SignControlled },
                name => Assert.Equal(name, sites[1].Sitetype));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void QuickInputOnASetsDiagonalCrossingCellReachesTheDiagonalCrossingsOfTheFoldersSetsAndNoLegCrossing(bool allSets)
        {
            // With the diagonal crossing selected, the set pedestrian dialog's grid lists its own
            // record; Quick Input on its cell, or on the diagonal of the set Volumes dialog, all
            // sets of the folder or all sets (setting 35), applies the value through that record alone.
            SiteVolumeBinFolder counts = Project.AddNewSiteVolumeBinFolder("Counts");
            SiteVolumeBinFolder surveys = Project.AddNewSiteVolumeBinFolder("Surveys");
            counts.AddNewVolumeBin(null);
            counts.AddNewVolumeBin(null);
            surveys.AddNewVolumeBin(null);
            SiteVolumeBin[] bins = counts.SortedVolumeBins.Concat(surveys.SortedVolumeBins).ToArray();
            bins[0].CurrentLegForPed = bins[0].MovementPedDiagonalCrossing;
            SiteVolumeMovPed cell = ((SiteVolumeMovPed)bins[0].CurrentLegForPed).SortedPossibleVolPeds.Single();
            Assert.Same(bins[0].MovementPedDiagonalCrossing, cell);

            cell.Volume = 120;
            if (allSets)
                ((IApplyToAllSiteVolumeBinsAllLegs)cell).ApplyToAllSiteVolumeBinsAllLegs(nameof(SiteVolumeMovPed.Volume));
            else
                ((IApplyToAllSiteVolumeBinsAllLegsCurrentFolder)cell).ApplyToAllSiteVolumeBinsAllLegsCurrentFolder(nameof(SiteVolumeMovPed.Volume));

            Assert.Equal(new[] { 120f, 120f }, bins.Take(2).Select(b => b.MovementPedDiagonalCrossing.Volume));
            Assert.Equal(allSets, bins[2].MovementPedDiagonalCrossing.Volume == 120f);
            Assert.DoesNotContain(bins.SelectMany(b => b.CurrentVersionVolumeMovPeds), m => !m.IsDiagonal && m.Volume == 120f);
            Assert.DoesNotContain(bins.SelectMany(b => b.VolumeLegs), l => l.PedMainCrossingVolume == 120f);
        }

        [Fact]
        public void QuickInputOnASitesDiagonalCrossingCellForTheCurrentLegTouchesNoLegCrossing()
        {
            // The site pedestrian dialog's Quick Input offers the diagonal crossing's record the
            // scopes it implements; "Current leg" (no class) calls its ApplyToLeg.
            Site site = AddSite();
            Movement_ped diagonal = site.MovementPedDiagonalCrossing;
            Assert.NotNull(diagonal.OriginLeg);
            diagonal.Crossing_distance = 31;

            ((IApplyToLeg)diagonal).ApplyToLeg(nameof(Movement_ped.Crossing_distance));

            Assert.Equal(31f, diagonal.Crossing_distance);
            Assert.DoesNotContain(site.Movement_peds, m => m != diagonal && m.Crossing_distance == 31f);
        }

        /// <summary>
        /// The sign-control and roundabout gap acceptance pages and the roundabout entry
        /// pedestrian effects read each lane movement (Output_lane_ods, with a lane movement to
        /// its destination): its critical gap and follow-up headway are those given in the Gap
        /// Acceptance dialog, its opposing flow doubles with the opposing volumes, its opposing
        /// pedestrians are the crossing's, and the lane's capacity falls with a longer gap or more
        /// opposing flow; its gap acceptance cycle splits into blocked and unblocked time by its
        /// unblocked time ratio, which falls as the opposing flow doubles (the lane's no higher).
        /// </summary>
        [Theory]
        [InlineData(enumSIIntersectionTypes.TwoWayStop)]
        [InlineData(enumSIIntersectionTypes.Roundabout)]
        public void AProcessedSiteGivesEachOpposedLaneMovementItsGapAcceptanceFromTheInput(enumSIIntersectionTypes type)
        {
            Project.AddNewSite(type, SIResourceManager.StandardLeftModel, null, Project.SortedSiteFolders.First(), 4);
            Site site = Project.AllSites.Single();
            site.Unittimeforvolumes = 60;
            site.ResetSitePrioritiesData();
            Movement_vehicle_od movement = site.SortedExistingMovVehODs.First(m => m.Origin == enumSILegOrientations.South && m.LocalDestination != enumSILocalTurns.Through && (site.IsRoundabout || m.IsOpposed));
            Movement_ped crossing = site.IsRoundabout ? movement.OriginLeg.MovementPedStage1 : movement.DestinationLeg.MovementPedFullCrossing;
            (crossing.Exists, crossing.Volume) = (true, 100);
            site.ResetSitePrioritiesData();
            Output_lane_od Process(float criticalGap, double opposingVolume)
            {
                (movement.Is_gap_acceptance_usergiven, movement.Critical_gap, movement.Followup_headway) = (true, criticalGap, 2.5f);
                foreach (Movement_vehicle_od od in site.SortedExistingMovVehODs)
                {
                    Class(od, 1).Volume = od.Origin == enumSILegOrientations.South ? 200 : opposingVolume;
                    od.CalculateTotalVolume();
                }
                site.Process();
                return site.Outputset_Mostrecent.Output_legs.Single(l => l.Orientation == enumSILegOrientations.South).SortedOutputApproachLanes.SelectMany(l => l.Output_lane_ods)
                    .Single(o => o.Calc_exists && o.Destination == movement.Destination && o.Output_lane.Lane.Lane_movements_as_SourceLane.Any(i => i.Exists && i.DestinationLane.Leg.Orientation == o.Destination));
            }

            Output_lane_od first = Process(4, 200), longerGap = Process(6, 200), doubled = Process(4, 400);
            Assert.Equal(new[] { 4f, 6f, 4f }, new[] { first, longerGap, doubled }.Select(o => o.Crit_gap));
            Assert.Equal(2.5f, first.Foll_up_hdwy);
            Assert.True(first.Opposing_flow > 0 && first.Opposing_flow_pcu >= first.Opposing_flow);
            Assert.Equal(2 * first.Opposing_flow, doubled.Opposing_flow, 1);
            Assert.True(longerGap.Output_lane.Capacity < first.Output_lane.Capacity && doubled.Output_lane.Capacity < first.Output_lane.Capacity);
            Assert.Equal(100f, first.Opposing_flow_ped, 1);
            Assert.Equal(site.IsRoundabout ? 1 : 0, first.Lane_output_type);
            Assert.InRange(first.Rou_ped_entry_adj_factor, site.IsRoundabout ? 0.5f : 1f, site.IsRoundabout ? 0.999f : 1f);
            Assert.All(new[] { first, doubled }, o =>
            {
                Assert.True(o.Gap_accept_cycle_time > 0 && o.Output_lane.Gap_accept_cycle_time > 0 && o.Output_lane.Unblocked_time_ratio <= o.Unblocked_time_ratio);
                Assert.Equal(o.Gap_accept_cycle_time, o.Gap_accept_blocked_time + o.Gap_accept_unblocked_time, 3);
                Assert.Equal(o.Gap_accept_cycle_time * o.Unblocked_time_ratio, o.Gap_accept_unblocked_time, 3);
            });
            Assert.True(doubled.Unblocked_time_ratio < first.Unblocked_time_ratio && doubled.Gap_accept_blocked_time > first.Gap_accept_blocked_time);
        }

        /// <summary>
        /// The unsignalised pedestrian crossings page lists a slip lane whose movement gives way
        /// to the slip lane's zebra crossing (OutputLaneUnsignalPed): its pedestrians, conflict
        /// zone and walking speed are the crossing's, the critical gap the time to walk it, and the
        /// capacity falls as the pedestrians grow.
        /// </summary>
        [Fact]
        public void AProcessedSlipLaneHasTheUnsignalisedCrossingOfItsZebraCrossing()
        {
            Project.AddNewSite(enumSIIntersectionTypes.TwoWayStop, SIResourceManager.StandardLeftModel, null, Project.SortedSiteFolders.First(), 4);
            Site site = Project.AllSites.Single();
            site.Unittimeforvolumes = 60;
            Leg south = site.Legs.Single(l => l.Orientation == enumSILegOrientations.South);
            Lane slip = south.AddApproachLane(south.Leg_items.Count).Lane;
            slip.Type = 2;
            foreach (Lane_approach_movement movement in slip.LaneApproach.Lane_approach_movements)
                foreach (Lane_approach_movement_mc mc in movement.Lane_approach_movement_mcs)
                    mc.Exists = movement.Destination == enumSILegOrientations.West;
            Movement_vehicle_od left = site.SortedExistingMovVehODs.Single(m => m.Origin == enumSILegOrientations.South && m.Destination == enumSILegOrientations.West);
            Class(left, 1).Volume = 200;
            left.CalculateTotalVolume();
            Movement_ped zebra = south.MovementPedSlipLane;
            (zebra.SlipLaneZebraCrossingExists, zebra.Crossing_distance, zebra.Walking_speed) = (true, 4, 1);
            Output_lane_od Crossing(float pedestrians)
            {
                zebra.Volume = pedestrians;
                site.Process();
                return site.Outputset_Mostrecent.Output_legs.Single(l => l.Orientation == enumSILegOrientations.South).SortedOutputApproachLanes
                    .Where(l => l.OutputLaneUnsignalPed != null).Single().OutputLaneUnsignalPed;
            }

            Output_lane_od few = Crossing(100), many = Crossing(200);
            Assert.True(few.Output_lane.Lane.IsSlipLane);
            Assert.Equal(new[] { 100f, 4f, 1f, 4f }, new[] { few.Opng_pedvol, few.Conflict_zone_length, few.Walking_speed, few.Critical_gap });
            Assert.True(few.Followup_headway > 0 && few.Gap_acc_factor < 1 && many.Capacity < few.Capacity);
        }
    }
}
