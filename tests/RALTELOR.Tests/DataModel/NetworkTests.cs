using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.SIDNET;
using RALTELOR.Tests.Resources;
using Xunit;
using Records = AlroVex.SI.Entities.ProjectDB;

namespace RALTELOR.Tests.DataModel
{
    /// <summary>
    /// Networks of sites: two sites joined by a leg connection, a route through them, saving and
    /// reopening, the rules of connections and routes, and processing.
    /// </summary>
    public partial class NetworkTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "raltelor-net-" + Guid.NewGuid().ToString("N"));
        private readonly SIProjectDB _db;

        public NetworkTests()
        {
            Directory.CreateDirectory(_folder);
            string file = Path.Combine(_folder, "working.sip");
            // The two sites are written as records, then the file is opened afresh so that the
            // project reads them as it reads any project file.
            using (SIProjectDB seed = SIProjectDB.CreateAndOpenSIProjectDB(file))
            {
                seed.CreateSIProject("Corridor");
                Records.Project project = seed.Set<Records.Project>().Local.Single();
                AddSite(project, "First St", 600);
                AddSite(project, "Second St", 400);
                seed.SaveChanges();
            }
            _db = SIProjectDB.OpenSIProjectDB(file);
        }

        public void Dispose()
        {
            _db.Dispose();
            Directory.Delete(_folder, true);
        }

        /// <summary>
        /// A signalised site with a west leg of one approach lane and an east leg of one exit lane,
        /// and a west-to-east movement of cars (volumes per hour).
        /// </summary>
        private static void AddSite(Records.Project project, string name, double volume)
        {
            Records.SiteFolder folder = project.SiteFolders.First();
            Records.Site site = new Records.Site { Name = name, Project = project, SiteFolder = folder, Sitecontroltype = (int)enumSISiteControlTypes.Signalised, Unittimeforvolumes = 60 };
            Records.Movement_class car = new Records.Movement_class { MC_class = 1, Is_included = true, Site = site };
            site.Movement_classes.Add(car);
            foreach (enumSILegOrientations orientation in new[] { enumSILegOrientations.West, enumSILegOrientations.East })
            {
                Records.Leg leg = new Records.Leg { Orientation = (int)orientation, Approach_distance = 200, Site = site };
                Records.Lane lane = new Records.Lane();
                if (orientation == enumSILegOrientations.West)
                    lane.Lane_approaches.Add(new Records.Lane_approach { Lane = lane });
                else
                    lane.Lane_exits.Add(new Records.Lane_exit { Lane = lane });
                leg.Leg_items.Add(new Records.Leg_item { Leg = leg, Lanes = { lane } });
                site.Legs.Add(leg);
            }
            Records.Movement_vehicle_od through = new Records.Movement_vehicle_od { Origin = (int)enumSILegOrientations.West, Destination = (int)enumSILegOrientations.East, Site = site, Exists = true };
            through.Movement_vehicle_od_mcs.Add(new Records.Movement_vehicle_od_mc { Movement_class = car, Exists = true, Volume = volume, Movement_vehicle_od = through });
            site.Movement_vehicle_ods.Add(through);
            project.Sites.Add(site);
            folder.Sites.Add(site);
        }

        private Site SiteNamed(string name)
        {
            return _db.CurrentProject.AllSites.Single(s => s.Name == name);
        }

        private static NetworkLeg LegOf(NetworkSite networkSite, enumSILegOrientations orientation)
        {
            return networkSite.NetworkLegs.Single(l => l.Orientation == orientation);
        }

        /// <summary>
        /// The network of the two sites, the east leg of the first joined to the west leg of the
        /// second, and a route running west to east through both.
        /// </summary>
        internal Network BuildCorridor()
        {
            Network network = new Network { Name = "Corridor", NetworkID = "N1" };
            _db.CurrentProject.NetworkFolders.First().AddNetwork(network);
            NetworkSite first = new NetworkSite(SiteNamed("First St"), null);
            NetworkSite second = new NetworkSite(SiteNamed("Second St"), null) { LayoutX = 100 };
            network.AddNetworkSite(first);
            network.AddNetworkSite(second);
            new NetworkLegConnection { NetworkLeg1 = LegOf(first, enumSILegOrientations.East), NetworkLeg2 = LegOf(second, enumSILegOrientations.West) };

            Route route = new Route { Name = "Eastbound", RouteID = "R1" };
            network.AddRoute(route);
            route.AddRouteNwSite(new RouteNwSite { NetworkSite = first, Origin = enumSILegOrientations.West, Destination = enumSILegOrientations.East, Position = 0 });
            route.AddRouteNwSite(new RouteNwSite { NetworkSite = second, Origin = enumSILegOrientations.West, Destination = enumSILegOrientations.East, Position = 1 });
            return network;
        }

        /// <summary>
        /// A network made with New and the shipped template's network, added as the template
        /// dialog adds it, analyse their default scenario, which gives each network site (also one
        /// added afterwards) its site's scenario after save and reopen, so the network site
        /// movement display reads its volume set off it once the network is processed.
        /// </summary>
        [Fact]
        public void ANewAndTheTemplateNetworkGiveEachSiteItsSitesScenarioThroughTheirDefaultScenario()
        {
            Project project = _db.CurrentProject;
            Site first = SiteNamed("First St"), second = SiteNamed("Second St");
            first.CreateDefaultScenario();
            second.CreateDefaultScenario();
            project.AddNewNetwork(null, null);
            Network network = project.AllNetworks.Single();
            network.AddNetworkSite(new NetworkSite(first, null));
            string template = Path.Combine(_folder, "template.sip");
            File.Copy(Path.Combine(SIResourceManager.ResourceDatabaseFolder, SIResourceManager.RepositoryNetworks.First().File_path), template);
            using (SIProjectDB db = SIProjectDB.OpenSIProjectDB(template, false))
            {
                Network source = db.CurrentProject.AllNetworks.Single();
                Site site = source.NetworkSites.Single().Site, clone = site.Clone(null);
                project.AddExternalSite(clone, site.Model, 1, project.SortedSiteFolders.First(), 1, enumSIIDSeparatorOptions.None);
                project.AddExternalNetwork(source.CloneWithSites(new Dictionary<Site, Site> { [site] = clone }, false, false, false, null), source.Model, 1, null, 1);
            }
            foreach (Network each in project.AllNetworks)
                each.AddNetworkSite(new NetworkSite(second, null));
            string projectFile = Path.Combine(_folder, "project.sip");
            _db.Save(projectFile);

            using (SIProjectDB reopened = SIProjectDB.OpenSIProjectDB(projectFile, true))
            {
                Assert.Equal(2, reopened.CurrentProject.AllNetworks.Count());
                foreach (Network each in reopened.CurrentProject.AllNetworks)
                {
                    NetworkScenario scenario = each.SelectedNetworkScenario;
                    Assert.Equal((0, true, enumSINetworkScenarioVolumeTypes.Calculated), (scenario.Position, scenario.Analyse, scenario.VolumeType));
                    Assert.All(each.NetworkSites, ns => Assert.Same(Assert.IsType<SiteScenario>(ns.Site.SelectedSiteScenario), scenario.GetSiteScenarioByNetworkSite(ns)));
                    new NetworkEngine().Process(each);
                    Assert.All(each.NetworkSites, ns => Assert.Null(ns.SiteOutputset.Network.SelectedNetworkScenario.GetSiteScenarioByNetworkSite(ns).SelectedVolumeBin));
                }
            }
        }

        [Fact]
        public void ANetworkWithAConnectionAndARouteIsReadBackOnReopen()
        {
            BuildCorridor();
            string projectFile = Path.Combine(_folder, "project.sip");
            _db.Save(projectFile);

            using (SIProjectDB reopened = SIProjectDB.OpenSIProjectDB(projectFile, true))
            {
                Network network = reopened.CurrentProject.AllNetworks.Single();
                Assert.Equal("N1", network.NetworkID);
                NetworkSite first = network.NetworkSites.Single(ns => ns.Site.Name == "First St");
                NetworkLeg east = LegOf(first, enumSILegOrientations.East);
                NetworkLeg joined = Assert.Single(east.ConnectedLegs);
                Assert.Equal("Second St", joined.NetworkSite.Site.Name);
                Assert.Equal(enumSILegOrientations.West, joined.Orientation);

                Route route = network.Routes.Single();
                Assert.Equal(new[] { "First St", "Second St" }, route.SortedRouteNwSites.Select(r => r.NetworkSite.Site.Name));
                Assert.True(route.IsValidAssignRoute);
            }
        }

        [Fact]
        public void ARemovedLegMovementOfASiteIsFoundOnTheRouteThatMakesItAtThatRank()
        {
            Network network = BuildCorridor();
            Route route = network.Routes.Single();
            Site second = SiteNamed("Second St");

            Assert.True(route.GetIsPartOfAnyRouteForLegODRoute(enumSILegOrientations.West, enumSILegOrientations.East, 1, second)
                && route.GetIsPartOfAnyRouteForLegODRemainderRoute(enumSILegOrientations.West, enumSILegOrientations.East, 1, second));
            Assert.False(route.GetIsPartOfAnyRouteForLegODRoute(enumSILegOrientations.East, enumSILegOrientations.West, 1, second));
            Assert.False(route.GetIsPartOfAnyRouteForLegODRoute(enumSILegOrientations.West, enumSILegOrientations.East, 0, second));
        }

        [Theory]
        [InlineData(false, false, true)]
        [InlineData(true, false, false)]
        [InlineData(false, true, false)]
        public void AConnectionIsValidOnlyBetweenTwoSitesWithOneConnectionPerLeg(bool sameSite, bool secondConnection, bool valid)
        {
            Network network = BuildCorridor();
            NetworkSite first = network.NetworkSites.Single(ns => ns.Site.Name == "First St");
            NetworkSite second = network.NetworkSites.Single(ns => ns.Site.Name == "Second St");
            NetworkLegConnection connection = LegOf(first, enumSILegOrientations.East).NetworkLegConnections.Single();
            if (sameSite)
                connection.NetworkLeg2 = LegOf(first, enumSILegOrientations.West);
            if (secondConnection)
                new NetworkLegConnection { NetworkLeg1 = LegOf(second, enumSILegOrientations.West), NetworkLeg2 = LegOf(first, enumSILegOrientations.West) };

            Assert.Equal(valid, connection.IsValid);
        }

        [Theory]
        [InlineData(0, 1, true)]
        [InlineData(1, 0, false)]
        public void ARouteMustRunAlongTheConnectionsInItsOrder(int firstPosition, int secondPosition, bool continuous)
        {
            Network network = BuildCorridor();
            Route route = network.Routes.Single();
            route.SortedRouteNwSites.First().Position = firstPosition;
            route.SortedRouteNwSites.Last().Position = secondPosition;

            Assert.Equal(continuous, route.IsValidAssignRoute);
        }

        [Fact]
        public void ProcessingTheNetworkFillsTheOutputsOfItsSites()
        {
            Network network = BuildCorridor();

            new NetworkEngine().Process(network);

            Assert.True(network.HasNetworkOutput);
            foreach (NetworkSite networkSite in network.NetworkSites)
            {
                Output_leg west = networkSite.SiteOutputset.Output_legs.Single(l => l.Orientation == enumSILegOrientations.West);
                double input = networkSite.Site.Movement_vehicle_ods.Single().Movement_vehicle_od_mcs.Single().Volume;
                Assert.Equal(input, west.Flow_total, 3);
            }
            Assert.Equal(1000f, network.NetworkOutput.OutputNetworkVehicle.DemandFlowTotal, 3);
        }

        [Fact]
        public void TheLaneDisplaysFindTheOutputOfEachApproachLaneAloneAndInTheNetworkAndColourItByAPropertyOfIt()
        {
            // Each lane display the options list finds its display record and names a colour code
            // of the lane outputs, which the pages read off each approach lane's output.
            foreach (int id in File.ReadAllLines(Path.Combine(ResourceKeysTests.RepoRoot(), "src", "UI", "UserSettings", "CsvFiles", "Options_LaneDisplay.csv")).Skip(1).Select(l => int.Parse(l.Split(',')[0])))
            {
                Res_movementdisplay display = SIResourceManager.ResMovementDisplays.Single(d => d.Movementdisplay_id == id);
                Assert.Equal(id, display.Lanedisplay_id);
                Assert.NotNull(typeof(Output_lane).GetProperty(display.Property_arrowcolor_vehicle));
            }

            // As the site layout looks a drawn lane's output up: the approach lane's holds its flow,
            // the exit lane (its flow in its exit output) has none.
            void AssertLaneOutputs(Site site, Outputset outputset)
            {
                foreach (Lane lane in site.Legs.SelectMany(l => l.Leg_items).Select(i => i.Lane))
                {
                    Output_lane output = outputset.Output_legs.SelectMany(l => l.Output_lanes).FirstOrDefault(ol => ol.Lane == lane);
                    Assert.Equal(lane.IsApproachLane, output != null);
                    Assert.Equal(site.Movement_vehicle_ods.Single().Movement_vehicle_od_mcs.Single().Volume, lane.IsApproachLane ? output.Flow_total : outputset.Output_legs.SelectMany(l => l.Output_lane_exits).Single().Flow, 3);
                }
            }
            SiteNamed("First St").AddNewSequence(true).Is_selected = true;
            SiteNamed("First St").Process();
            AssertLaneOutputs(SiteNamed("First St"), SiteNamed("First St").Outputset_Mostrecent);
            Network network = BuildCorridor();
            new NetworkEngine().Process(network);
            Assert.All(network.NetworkSites, ns => AssertLaneOutputs(ns.Site, ns.SiteOutputset));
        }

        [Fact]
        public void ANetworksDisplaysFindTheFiguresTheyPrintOnTheOutputsOfItsLinks()
        {
            Network network = BuildCorridor();
            new NetworkEngine().Process(network);

            // The Speed Efficiency display prints the ratio off each leg's output, by name as the
            // display's converters read it (its route form given the route), and on a class page
            // off the leg's class record.
            foreach (Output_leg leg in network.NetworkSites.SelectMany(ns => ns.SiteOutputset.Output_legs))
            {
                Assert.Equal(leg.SpeedEfficiency, typeof(Output_leg).GetProperty("SpeedEfficiencyRatioSiteOrNetwork").GetValue(leg));
                Assert.Equal(leg.SpeedEfficiency, typeof(Output_leg).GetMethod("SpeedEfficiencyRatioRoute").Invoke(leg, new object[] { new object[] { leg, "SpeedEfficiencyRatioRoute", network.Routes.Single() } }));
                foreach (Output_leg_mc mc in leg.CurrentVersionOutputLegMCs)
                    Assert.Equal(mc.SpeedEfficiency, typeof(Output_leg_mc).GetMethod("SpeedEfficiencyRatioRoute").Invoke(mc, new object[] { new object[] { mc, "SpeedEfficiencyRatioRoute", network.Routes.Single() } }));
            }
            // The Midblock, Lane Changes, Lane Flows and Network Flows pages name the figure of
            // their link arrows.
            Assert.All(new[] { 29, 31, 33, 34 }, id => Assert.NotNull(SIResourceManager.ResMovementDisplays.Single(d => d.Movementdisplay_id == id).Property_arrowtext_vehicle));
        }

        [Fact]
        public void ASiteAndAGroupSetToNoInNetworkTimingStayNoAfterReopenAndRunUncoordinated()
        {
            // Network Timing's two Coordinated combos store the Tag of the item picked; the dialog
            // opens with InitiateCoordinatedOption and CheckReferenceSiteOrCCG.
            List<XElement> noItems = XDocument.Load(Path.Combine(ResourceKeysTests.RepoRoot(), "src", "UI", "Windows", "NetworkWindows", "NetworkTimingDialog.xaml"))
                .Descendants().Where(e => e.Name.LocalName == "ComboBoxItem" && (string)e.Attribute("Content") == "No").ToList();
            Assert.Equal(2, noItems.Count);
            Assert.All(noItems, item => Assert.Equal("Tag", (string)item.Parent.Attribute("SelectedValuePath")));
            int no = int.Parse((string)noItems[0].Attribute("Tag"));
            Network network = BuildCorridor();
            NetworkCCG ccg = network.AddNetworkCCG();
            network.NetworkSites.Single(ns => ns.Site.Name == "Second St").NetworkCCG = ccg;
            network.NetworkSites.Single(ns => ns.Site.Name == "First St").CoordinatedOption = no;
            ccg.CoordinatedOption = no;
            string projectFile = Path.Combine(_folder, "project.sip");
            _db.Save(projectFile);

            using (SIProjectDB reopened = SIProjectDB.OpenSIProjectDB(projectFile, true))
            {
                network = reopened.CurrentProject.AllNetworks.Single();
                network.InitiateCoordinatedOption();
                network.CheckReferenceSiteOrCCG();

                Assert.Equal(new[] { 2, 2 }, network.NetworkSites.Where(ns => ns.NetworkCCG == null).Select(ns => ns.CoordinatedOption).Concat(network.NetworkCCGs.Select(c => c.CoordinatedOption)));
                Assert.All(network.NetworkSites, ns => Assert.False(ns.IsEffectiveCoordinated));
                Assert.True(network.HasNoCoordinatedSiteorCCG);
            }
        }

        /// <summary>
        /// Network Timing's "No" on the reference, a site or a coordinated group (which is the
        /// reference before the sites), asks the network to move the role before it clears the
        /// flag: the role goes to the other coordinated site or group, through which the route for
        /// the offsets still passes.
        /// </summary>
        [Theory]
        [InlineData(false, "Second St")]
        [InlineData(true, "First St")]
        public void NoOnTheReferenceMovesTheRoleToTheNextCoordinatedSiteOrGroup(bool secondInGroup, string reference)
        {
            Network network = BuildCorridor();
            network.Routes.Single().IsIncludedInSignalOffsetCal = true;
            if (secondInGroup)
                network.NetworkSites.Single(ns => ns.Site.Name == "Second St").NetworkCCG = network.AddNetworkCCG();
            network.InitiateCoordinatedOption();
            network.CheckReferenceSiteOrCCG();

            if (secondInGroup)
            {
                NetworkCCG ccg = network.NetworkCCGs.Single(c => c.IsReference);
                ccg.CoordinatedOption = 2;
                network.ChangeReferenceSiteOrCCG(ccg);
                ccg.IsReference = false;
            }
            else
            {
                NetworkSite first = network.NetworkSites.Single(ns => ns.IsReference);
                first.CoordinatedOption = 2;
                network.ChangeReferenceSiteOrCCG(first);
                first.IsReference = false;
            }

            Assert.Equal(reference, network.NetworkSites.Single(ns => ns.IsReference_active).Site.Name);
            Assert.True(network.ValidateSignalOffsetPrimaryRouteRefSite());
        }

        /// <summary>
        /// A network run under an analysis (here a flow scale) sets its sites' flag to 3, for which
        /// the Network Output tab's Variable Run and Graphs open, and a run under none sets it to
        /// 0; the flags of the sites' output sets and of the network output, which the Network Site
        /// tab's Graphs and Variable Run and the network pages need at 0, stay 0.
        /// </summary>
        [Fact]
        public void ANetworkRunUnderAnAnalysisMarksItsSitesForTheNetworkVariableRun()
        {
            Network network = BuildCorridor();
            network.SetDefaultValuesFromModel();
            network.AnalysisData.Analysis_option = (int)enumSIAnalysisOptions.FlowScale;

            new NetworkEngine().Process(network);

            Assert.All(network.NetworkSites, ns => Assert.Equal((3, 0), (ns.Site.Analysis_method_flag, ns.SiteOutputset.Analysis_method_flag)));
            Assert.Equal(0, network.NetworkOutput.Analysis_method_flag);
            network.AnalysisData.Analysis_option = (int)enumSIAnalysisOptions.None;
            new NetworkEngine().Process(network);
            Assert.All(network.NetworkSites, ns => Assert.Equal(0, ns.Site.Analysis_method_flag));
        }

        /// <summary>
        /// A network run on a reopened project deletes the sets of the network's earlier run: a
        /// site's output tabs then read its own latest run (First St), or none (Second St, never
        /// run on its own), not a deleted set.
        /// </summary>
        [Fact]
        public void ASiteReadsItsOwnRunAfterItsNetworkRunsAgainOnAReopenedProject()
        {
            BuildCorridor();
            SiteNamed("First St").AddNewSequence(true).Is_selected = true;
            SiteNamed("First St").Process();
            new NetworkEngine().Process(_db.CurrentProject.AllNetworks.Single());
            string projectFile = Path.Combine(_folder, "project.sip");
            _db.Save(projectFile);

            using (SIProjectDB reopened = SIProjectDB.OpenSIProjectDB(projectFile, true))
            {
                Site first = reopened.CurrentProject.AllSites.Single(s => s.Name == "First St");
                Site second = reopened.CurrentProject.AllSites.Single(s => s.Name == "Second St");
                int own = first.Outputset_Mostrecent.Outputset_id;
                Assert.False(second.HasOutputset);
                new NetworkEngine().Process(reopened.CurrentProject.AllNetworks.Single());
                Assert.Equal(own, first.Outputset_Mostrecent.Outputset_id);
                Assert.False(second.HasOutputset);
            }
        }

        /// <summary>
        /// A deleted network takes its site output sets out of the saved file, so its sites read
        /// their own runs on reopen.
        /// </summary>
        [Fact]
        public void ADeletedNetworkLeavesNoSiteOutputSetInTheSavedFile()
        {
            Network network = BuildCorridor();
            SiteNamed("First St").AddNewSequence(true).Is_selected = true;
            SiteNamed("First St").Process();
            new NetworkEngine().Process(network);
            // The program saves the run into the working file, as it does after each processing.
            _db.SaveChanges();
            _db.CurrentProject.DeleteNetwork(network, enumSIProjectEventType.NetworkRemoved);
            string projectFile = Path.Combine(_folder, "project.sip");
            _db.Save(projectFile);

            using (SIProjectDB reopened = SIProjectDB.OpenSIProjectDB(projectFile, true))
            {
                Records.Outputset own = Assert.Single(reopened.Set<Records.Outputset>().ToList());
                Assert.Equal(own.Outputset_id, reopened.CurrentProject.AllSites.Single(s => s.Name == "First St").Outputset_Mostrecent.Outputset_id);
                Assert.False(reopened.CurrentProject.AllSites.Single(s => s.Name == "Second St").HasOutputset);
            }
        }

        /// <summary>
        /// A network processed under an analysis (here a sensitivity), saved and reopened, marks
        /// its sites for the Network Output tab's Graphs and Variable Run again (3).
        /// </summary>
        [Fact]
        public void ANetworkRunUnderAnAnalysisMarksItsSitesAgainOnReopen()
        {
            Network network = BuildCorridor();
            network.SetDefaultValuesFromModel();
            network.AnalysisData.Analysis_option = (int)enumSIAnalysisOptions.Sensitivity;
            new NetworkEngine().Process(network);
            string projectFile = Path.Combine(_folder, "project.sip");
            _db.Save(projectFile);

            using (SIProjectDB reopened = SIProjectDB.OpenSIProjectDB(projectFile, true))
                Assert.All(reopened.CurrentProject.AllNetworks.Single().NetworkSites, ns => Assert.Equal(3, ns.Site.Analysis_method_flag));
        }

        /// <summary>
        /// A network processed under its sensitivity (saturation flow 50-150 % by 25), design life
        /// (5 years at 10 % growth) or flow scale (100-200 %) analysis writes its option as the
        /// output's method, a network graph tuple per step (its flow the sum of the sites' tuples,
        /// which the network-site Graphs page reads), the selected step the headers print (the
        /// last where First St's 600 veh/h stay within 0.9 of its 810) and its outputs at it.
        /// </summary>
        [Theory]
        [InlineData(enumSIAnalysisOptions.Sensitivity, new float[] { 50, 75, 100, 125, 150 }, new float[] { 1000, 1000, 1000, 1000, 1000 }, 150)]
        [InlineData(enumSIAnalysisOptions.DesignLife, new float[] { 0, 1, 2, 3, 4, 5 }, new float[] { 1000, 1100, 1200, 1300, 1400, 1500 }, 2)]
        [InlineData(enumSIAnalysisOptions.FlowScale, new float[] { 100, 110, 120, 130, 140, 150, 160, 170, 180, 190, 200 }, new float[] { 1000, 1100, 1200, 1300, 1400, 1500, 1600, 1700, 1800, 1900, 2000 }, 120)]
        public void ANetworkDemandAndSensitivityAnalysisWritesItsRunsAndTheStepTheHeadersPrint(enumSIAnalysisOptions option, float[] steps, float[] flows, float selected)
        {
            Network network = BuildCorridor();
            network.SetDefaultValuesFromModel();
            network.NetworkResultTarget_DemandSensitivity.Option = 1;
            Analysis analysis = network.AnalysisData;
            analysis.Analysis_option = (int)option;
            (analysis.SelectedSensitivityGroup.Lower, analysis.SelectedSensitivityGroup.Upper, analysis.SelectedSensitivityGroup.Increment) = (50, 150, 25);
            analysis.DesignLife.Years = 5;
            (analysis.Flowscale.Lower, analysis.Flowscale.Upper) = (100, 200);
            foreach (NetworkSite networkSite in network.NetworkSites)
                networkSite.Site.SortedExistingMovVehODs.Single().ExistingMovVehODMCs.Single().Growth_rate = 10;

            new NetworkEngine().Process(network);
            string projectFile = Path.Combine(_folder, "project.sip");
            _db.Save(projectFile);

            using (SIProjectDB reopened = SIProjectDB.OpenSIProjectDB(projectFile, true))
            {
                network = reopened.CurrentProject.AllNetworks.Single();
                NetworkOutput output = network.NetworkOutput;
                Assert.Equal((int)option, output.Analysis_method);
                List<Output_network_graph_tuple> runs = output.Output_network_graph_tuples.OrderBy(t => t.X_value).ToList();
                Assert.Equal(steps, runs.Select(t => t.X_value));
                Assert.Equal(flows, runs.Select(t => (float)Math.Round(t.Demand_flow_total)));
                Assert.Equal(steps.Length, runs.Select(t => (t.Deg_satn, t.Delay_control_average)).Distinct().Count());
                Assert.Equal(runs.Select(t => t.Demand_flow_total), runs.Select(t => network.NetworkSites.Sum(ns => ns.SiteOutputset.Output_graph_tuples.Single(g => g.X_value == t.X_value).Demand_flow_total)));
                Assert.Equal(selected, option == enumSIAnalysisOptions.Sensitivity ? output.Selected_parameter_scale
                    : option == enumSIAnalysisOptions.DesignLife ? output.Selected_future_year : output.Largest_movement_flow_scale);
                Assert.Equal(runs.Single(t => t.X_value == selected).Demand_flow_total, output.OutputNetworkVehicle.DemandFlowTotal, 1);
            }
        }
    }
}
