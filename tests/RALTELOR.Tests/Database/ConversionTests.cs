using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.Serialization;
using AlroVex.SI.Convert.ResModel;
using AlroVex.SI.Convert.SIP;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using Xunit;
using ModelV9 = AlroVex.SI.Convert.ResModel.ModelV9;
using Records = AlroVex.SI.Entities.ProjectDB;
using SIP9 = AlroVex.SI.Convert.SIP.DataV9;
using ResourceRecords = AlroVex.SI.Entities.ResourcesDB;

namespace RALTELOR.Tests.Database
{
    public class ConversionTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "raltelor-conv-" + Guid.NewGuid().ToString("N"));

        public ConversionTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        [WindowsFact]
        public void AnOldModelFileBecomesAUserModelOnItsBaseModel()
        {
            Model baseModel = SIResourceManager.StandardRightModel;
            string modelFile = Path.Combine(_folder, "base.srm");
            SIResourceManager.WriteModelToFile(baseModel, modelFile);

            var stream = new MemoryStream();
            using (var db = new SIResourcesDB(modelFile))
            {
                // The old file: the base model's records as a user model with its own values.
                ResourceRecords.Model record = db.Set<ResourceRecords.Model>().Local.Single();
                record.Signature = "old-user-model";
                record.Name = "Old model";
                record.Base_model_id = baseModel.Model_id;
                record.Model_sites.Single().Peakflowperiod = 30;
                new DataContractSerializer(typeof(ModelV9.Model)).WriteObject(stream, new ModelV9.Model(record));
            }
            stream.Position = 0;

            Model converted = Model9Importer.ConvertFromStream(stream, false);

            Assert.True(converted.Usermodel);
            Assert.Equal("old-user-model", converted.Signature);
            Assert.Equal("Old model", converted.Name);
            Assert.Equal(baseModel.Base_model_id, converted.Base_model_id);
            Assert.Equal(30, converted.ModelSite.Peakflowperiod);
            Assert.Equal(baseModel.ModelSite.Driveonleft, converted.ModelSite.Driveonleft);
        }

        /// <summary>
        /// Writes an old project: signalised four-leg sites of the standard model, each with 400
        /// light vehicles going south to north, a critical gap of 7.5 s and a sequence of two
        /// phases, the first running them, and, with two sites or more, a network of them, the east leg of each joined to
        /// the west leg of the next, a route running east through them and a common control group
        /// of them all. The old program kept a lane movement from each approach lane to every exit
        /// lane; sites listed in incompleteLaneMovements keep only those the data model makes.
        /// </summary>
        private string WriteOldProject(string[] siteNames, params string[] incompleteLaneMovements)
        {
            string file = Path.Combine(_folder, "old.sip");
            using (SIProjectDB db = SIProjectDB.CreateAndOpenSIProjectDB(Path.Combine(_folder, "working.sip")))
            {
                db.CreateSIProject("Old project");
                Project project = db.CurrentProject;
                var sites = new List<Site>();
                foreach (string name in siteNames)
                {
                    project.AddNewSite(enumSIIntersectionTypes.Signalised, SIResourceManager.StandardRightModel, null, project.SortedSiteFolders.First(), 4);
                    Site site = project.AllSites.Single(s => !sites.Contains(s));
                    site.Name = name;
                    site.Gapacceptance_specific_apps.Single().Critical_gap = 7.5f;
                    Phase firstPhase = site.SiteSequences.Single().SortedPhases.First();
                    firstPhase.CurrentVersionPhaseMovementVehicles.Single(m => m.Movement_vehicle_origin == enumSILegOrientations.South && m.Movement_vehicle_destination == enumSILegOrientations.North && m.MC_class == 1).Running = true;
                    Movement_vehicle_od southToNorth = site.Movement_vehicle_ods.Single(m => m.Origin == enumSILegOrientations.South && m.Destination == enumSILegOrientations.North);
                    southToNorth.ExistingMovVehODMCs.Single(m => m.MC_class == 1).Volume = 400;
                    if (!incompleteLaneMovements.Contains(name))
                    {
                        foreach (Lane lane in site.Legs.SelectMany(l => l.ApproachLanes))
                            foreach (Lane exit in site.Legs.SelectMany(l => l.ExitLanes).Where(e => !lane.Lane_movements_as_SourceLane.Any(m => m.DestinationLane == e)))
                                lane.AddLane_movement(new Lane_movement { DestinationLane = exit });
                    }
                    sites.Add(site);
                }
                if (sites.Count > 1)
                {
                    project.AddNewNetwork(SIResourceManager.StandardRightModel, null);
                    Network network = project.AllNetworks.Single();
                    network.Name = "Corridor";
                    List<NetworkSite> networkSites = sites.Select(s => new NetworkSite(s, null)).ToList();
                    networkSites.ForEach(network.AddNetworkSite);
                    var route = new Route { Name = "Eastbound", RouteID = "R1" };
                    network.AddRoute(route);
                    for (int i = 0; i < networkSites.Count; i++)
                    {
                        if (i > 0)
                            new NetworkLegConnection { NetworkLeg1 = networkSites[i - 1].NetworkLegs.Single(l => l.Orientation == enumSILegOrientations.East), NetworkLeg2 = networkSites[i].NetworkLegs.Single(l => l.Orientation == enumSILegOrientations.West) };
                        route.AddRouteNwSite(new RouteNwSite { NetworkSite = networkSites[i], Origin = enumSILegOrientations.West, Destination = enumSILegOrientations.East, Position = i });
                    }
                    NetworkCCG ccg = network.AddNetworkCCG();
                    networkSites.ForEach(ns => ns.NetworkCCG = ccg);
                    ccg.AddDefaultSequence();
                }
                db.Save(file);
            }
            return file;
        }

        /// <summary>
        /// Whether the completion of the last conversion said an error was met.
        /// </summary>
        private bool _completedWithError;

        /// <summary>
        /// Converts the old project file with the program's importer; the errors it reports and
        /// the message of its completion.
        /// </summary>
        private (string converted, List<string> errors, string message) ConvertOldProject(string oldFile, bool keepNewDefaults = false)
        {
            var importer = new SIPImporter { SourceFilename = oldFile, ConvertedFilename = Path.Combine(_folder, "converted.sip") };
            var errors = new List<string>();
            string message = null;
            importer.ConversionError += (sender, e) => errors.Add(e.Error.Message);
            importer.ConversionComplete += (sender, e) => (message, _completedWithError) = (e.Message, e.Error);
            importer.StartConversionV9(keepNewDefaults);
            return (importer.ConvertedFilename, errors, message);
        }

        [Fact]
        public void AnOldProjectsSiteConvertsWithItsLegsLanesMovementsAndPhases()
        {
            var (converted, errors, _) = ConvertOldProject(WriteOldProject(new[] { "Main St" }));

            Assert.Empty(errors);
            Assert.False(_completedWithError);
            using (SIProjectDB db = SIProjectDB.OpenSIProjectDB(converted, true))
            {
                Site site = db.CurrentProject.AllSites.Single();
                Assert.Equal("Main St", site.Name);
                Assert.Equal(new[] { enumSILegOrientations.South, enumSILegOrientations.East, enumSILegOrientations.North, enumSILegOrientations.West }.OrderBy(o => o), site.SortedLegs.Select(l => l.Orientation));
                Assert.All(site.Legs, l => Assert.Equal((1, 1), (l.NumApproachLanes, l.NumExitLanes)));
                Movement_vehicle_od southToNorth = site.Movement_vehicle_ods.Single(m => m.Origin == enumSILegOrientations.South && m.Destination == enumSILegOrientations.North);
                Assert.Equal(400, southToNorth.Movement_vehicle_od_mcs.Single(m => m.MC_class == 1).Volume);
                Lane southApproach = site.Legs.Single(l => l.Orientation == enumSILegOrientations.South).ApproachLanes.Single();
                Assert.Equal(4, southApproach.Lane_movements_as_SourceLane.Count);
                Phase firstPhase = site.SiteSequences.Single().SortedPhases.First();
                Assert.Equal(2, site.SiteSequences.Single().Phases.Count);
                Assert.Equal(new[] { (enumSILegOrientations.South, enumSILegOrientations.North) }, firstPhase.CurrentVersionPhaseMovementVehicles.Where(m => m.MC_class == 1 && m.Running).Select(m => (m.Movement_vehicle_origin, m.Movement_vehicle_destination)));
                Assert.Equal((1, 7.5f), (site.Gapacceptance_specific_apps.Single().Type, site.Gapacceptance_specific_apps.Single().Critical_gap));
            }
        }

        [Fact]
        public void AnOldLateReleaseGoesOnlyToThePhaseMovementsOfItsMovementClass()
        {
            string oldFile = WriteOldProject(new[] { "Main St" });
            using (SIProjectDB db = SIProjectDB.OpenSIProjectDB(oldFile, true))
            {
                // The old program kept the late release on the class of the movement.
                Records.Movement_vehicle_od_mc record = db.Set<Records.Movement_vehicle_od_mc>().Local.Single(m => m.Movement_vehicle_od.Origin == (int)enumSILegOrientations.South && m.Movement_vehicle_od.Destination == (int)enumSILegOrientations.North && m.Movement_class.MC_class == 1);
                record.Is_late_release = true;
                record.Late_release = 5;
                db.Save(oldFile);
            }

            var (converted, errors, _) = ConvertOldProject(oldFile);

            Assert.Empty(errors);
            using (SIProjectDB db = SIProjectDB.OpenSIProjectDB(converted, true))
            {
                List<Phasemovement_vehicle> phaseMovements = db.CurrentProject.AllSites.Single().Sequences.SelectMany(s => s.Phases).SelectMany(p => p.CurrentVersionPhaseMovementVehicles).ToList();
                Assert.Equal(phaseMovements.Count(m => m.Movement_vehicle_origin == enumSILegOrientations.South && m.Movement_vehicle_destination == enumSILegOrientations.North && m.MC_class == 1), phaseMovements.Count(m => m.Is_late_start && m.Late_start == 5));
                Assert.All(phaseMovements.Where(m => m.Is_late_start), m => Assert.Equal((enumSILegOrientations.South, enumSILegOrientations.North, 1), (m.Movement_vehicle_origin, m.Movement_vehicle_destination, m.MC_class)));
            }
        }

        [Fact]
        public void AnOldRowWrappedOnItsOwnJoinsItsParentsUnreadSetOnce()
        {
            var lane = new Records.Output_circulating_lane();
            var row = new Records.Output_circulating_lane_mc { Output_circulating_lane = lane };
            lane.Output_circulating_lane_mcs.Add(row);
            var parent = new SIP9.Output_circulating_lane(lane);
            var wrapper = new SIP9.Output_circulating_lane_mc(row);

            wrapper.Output_circulating_lane = parent;

            Assert.Same(wrapper, Assert.Single(parent.Output_circulating_lane_mcs));
        }

        [Fact]
        public void KeepingTheNewDefaultsLeavesTheOldGapAcceptanceDataOut()
        {
            var (converted, errors, _) = ConvertOldProject(WriteOldProject(new[] { "Main St" }), true);

            Assert.Empty(errors);
            using (SIProjectDB db = SIProjectDB.OpenSIProjectDB(converted, true))
            {
                Gapacceptance_specific_app data = db.CurrentProject.AllSites.Single().Gapacceptance_specific_apps.Single();
                Assert.Equal(SIResourceManager.StandardRightModel.Model_gapacceptance_specific_apps.Single(m => m.Type == 1).Critical_gap, data.Critical_gap);
            }
        }

        [Fact]
        public void AnOldNetworkConvertsWithItsSitesLegConnectionsAndRoute()
        {
            var (converted, errors, _) = ConvertOldProject(WriteOldProject(new[] { "First St", "Second St" }));

            Assert.Empty(errors);
            using (SIProjectDB db = SIProjectDB.OpenSIProjectDB(converted, true))
            {
                Network network = db.CurrentProject.AllNetworks.Single();
                Assert.Equal("Corridor", network.Name);
                NetworkSite first = network.NetworkSites.Single(ns => ns.Site.Name == "First St");
                NetworkLeg joined = first.NetworkLegs.Single(l => l.Orientation == enumSILegOrientations.East).ConnectedLegs.Single();
                Assert.Equal(("Second St", enumSILegOrientations.West), (joined.NetworkSite.Site.Name, joined.Orientation));
                Assert.Equal(new[] { "First St", "Second St" }, network.Routes.Single().SortedRouteNwSites.Select(r => r.NetworkSite.Site.Name));
                NetworkCCG ccg = network.NetworkCCGs.Single();
                Assert.Equal(new[] { "First St", "Second St" }, ccg.NetworkSites.Select(ns => ns.Site.Name).OrderBy(n => n));
                Assert.Contains(first.Site.Sequences, s => s.NetworkCCG == ccg);
            }
        }

        [WindowsFact]
        public void ASiteOfAnOldUserModelConvertsWithTheModelTakenIntoTheProject()
        {
            Model baseModel = SIResourceManager.StandardRightModel;
            string modelFile = Path.Combine(_folder, "base.srm");
            SIResourceManager.WriteModelToFile(baseModel, modelFile);
            var stream = new MemoryStream();
            using (var db = new SIResourcesDB(modelFile))
            using (var deflate = new DeflateStream(stream, CompressionMode.Compress, true))
            {
                // The old project kept its user model as the old model file, deflated.
                ResourceRecords.Model record = db.Set<ResourceRecords.Model>().Local.Single();
                record.Signature = "old-user-model";
                record.Name = "Old model";
                record.Base_model_id = baseModel.Model_id;
                new DataContractSerializer(typeof(ModelV9.Model)).WriteObject(deflate, new ModelV9.Model(record));
            }
            string oldFile = WriteOldProject(new[] { "Main St" });
            using (SIProjectDB db = SIProjectDB.OpenSIProjectDB(oldFile, true))
            {
                Records.Project project = db.Set<Records.Project>().Local.Single();
                project.Repository_model_customs.Add(new Records.Repository_model_custom { Modelsignature = "old-user-model", Displayname = "Old model", Model_stream = stream.ToArray(), Project = project });
                Records.Site site = db.Set<Records.Site>().Local.Single();
                site.Modelsignature = "old-user-model";
                site.Isusermodel = true;
                db.Save(oldFile);
            }

            var (converted, errors, _) = ConvertOldProject(oldFile);

            Assert.Empty(errors);
            using (SIProjectDB db = SIProjectDB.OpenSIProjectDB(converted, true))
            {
                Site site = db.CurrentProject.AllSites.Single();
                Assert.Equal("old-user-model", site.Modelsignature);
                Assert.Equal("Old model", site.Model.Name);
                Assert.Equal("old-user-model", db.CurrentProject.Repository_model_customs.Single().Modelsignature);
            }
        }

        [Fact]
        public void AnOldSegmentSiteIsSetAsideWithTheNetworksThatHoldItAndTheCompletionSaysSo()
        {
            string oldFile = WriteOldProject(new[] { "First St", "Second St" });
            using (SIProjectDB db = SIProjectDB.OpenSIProjectDB(oldFile, true))
            {
                // The old program kept a segment as a give-way site marked in its second spare number.
                Records.Site segment = db.Set<Records.Site>().Local.Single(s => s.Name == "Second St");
                segment.Sitetype = (int)enumSIIntersectionTypes.GivewayYield;
                segment.Spare_int_2 = 1;
                db.Save(oldFile);
            }

            var (converted, errors, message) = ConvertOldProject(oldFile);

            Assert.Empty(errors);
            Assert.Equal("SIP conversion of segment sites", message);
            using (SIProjectDB db = SIProjectDB.OpenSIProjectDB(converted, true))
            {
                Assert.Equal("First St", db.CurrentProject.AllSites.Single().Name);
                Assert.Empty(db.CurrentProject.AllNetworks);
            }
        }

        [Fact]
        public void ASiteThatFailsToConvertIsReportedAndLeftOutWithTheNetworksThatHoldIt()
        {
            var (converted, errors, _) = ConvertOldProject(WriteOldProject(new[] { "First St", "Second St" }, "Second St"));

            Assert.Equal(2, errors.Count);
            // The completion tells the failure, so the window does not report a success.
            Assert.True(_completedWithError);
            Assert.StartsWith("Fail to convert Site \"Second St\"", errors[0]);
            Assert.Contains("Site \"Second St\" has not been converted.", errors[1]);
            using (SIProjectDB db = SIProjectDB.OpenSIProjectDB(converted, true))
            {
                Assert.Equal("First St", db.CurrentProject.AllSites.Single().Name);
                Assert.Empty(db.CurrentProject.AllNetworks);
            }
        }
    }
}
