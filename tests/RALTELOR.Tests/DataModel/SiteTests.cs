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

        [Theory]
        [InlineData(enumSIVolumeDataMethods.Percentage, 93.75, 6.25)]
        [InlineData(enumSIVolumeDataMethods.TotalVeh, 300, 20)]
        public void ASiteAndAVolumeSetInEachTotalFormPassTheVolumesCheckAndProcessWithTheirVehicles(enumSIVolumeDataMethods method, double lightVehicles, double heavyVehicles)
        {
            // Each movement of the site and of the set: a total of 320 with 300 light and 20 heavy
            // vehicles, the classes given in the form's figures.
            Site site = AddSite();
            site.Volume_data_method = method;
            foreach (Movement_vehicle_od od in site.SortedExistingMovVehODs)
            {
                od.ExistingMovVehODMCs.Single(m => m.MC_class == 1).Volume = lightVehicles;
                od.ExistingMovVehODMCs.Single(m => m.MC_class == 2).Volume = heavyVehicles;
                od.Total_volume = 320;
            }
            SiteVolumeBinFolder folder = Project.AddNewSiteVolumeBinFolder("Counts");
            folder.AddNewVolumeBin(null);
            SiteVolumeBin bin = folder.SortedVolumeBins.Single();
            bin.VolumeDataMethod = method;
            foreach (SiteVolumeMovVehOD od in bin.VolumeMovVehODs)
            {
                od.SiteVolumeMovVehODMCs.Single(m => m.MCClass == 1).Volume = lightVehicles;
                od.SiteVolumeMovVehODMCs.Single(m => m.MCClass == 2).Volume = heavyVehicles;
                od.Total_volume = 320;
            }

            // The site's Volumes dialog checks the site, the set's the site it makes of the set;
            // the input report gives the heavy vehicles' share.
            foreach (Site checkedSite in new[] { site, new Site(0, site.Model, bin, false) })
                Assert.All(checkedSite.SortedExistingMovVehODs, od =>
                {
                    Assert.Equal(0, od.VolumeInputErrorCode);
                    Assert.Equal(320, od.VolumeTotalForSeparate, 3);
                    Assert.Equal(6.25, od.ExistingMovVehODMCs.Single(m => m.MC_class == 2).VolumeForPercentage, 3);
                });
            // The set's volume tables and Volumes displays read its classes in vehicles and as shares.
            Assert.All(bin.SortedExistingMovVehODs, od => Assert.Equal((320, 6.25), (od.ExistingMovVehODMCs.Sum(m => m.VolumeForSeparate), od.ExistingMovVehODMCs.Single(m => m.MCClass == 2).VolumeForPercentage)));

            site.Process();
            Assert.All(site.Outputset_Mostrecent.Output_movement_vehicle_ods, o => Assert.Equal(320f, o.Flow_total, 1));
            site.CreateSiteScenario(enumSISiteScenarioVolumeTypes.Bin, enumSIIDSuffixOptions.Increment).AddNewSiteScenarioVolumeBin(bin);
            foreach (SiteScenario scenario in site.Scenarios)
                scenario.Analyse = scenario.VolumeType == enumSISiteScenarioVolumeTypes.Bin;
            site.Process();
            Assert.All(site.Outputset_Mostrecent.Output_movement_vehicle_ods, o => Assert.Equal(320f, o.Flow_total, 1));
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
                    (light.Volume, od.Total_volume) = (100, 400);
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
    }
}
