using System;
using System.IO;
using System.Linq;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using Xunit;

namespace RALTELOR.Tests.NetworkWindows
{
    /// <summary>
    /// The quick input of the network, route, site volume bin and site input windows: the setting
    /// of the focused control goes to the networks (routes, volume bins, classes, sites, legs) of
    /// the scope chosen in the quick input dialog, through the "apply to" scope the bound record
    /// implements.
    /// </summary>
    public class QuickInputTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "raltelor-qi-" + Guid.NewGuid().ToString("N"));
        private readonly SIProjectDB _db;

        public QuickInputTests()
        {
            Directory.CreateDirectory(_folder);
            string file = Path.Combine(_folder, "working.sip");
            using (SIProjectDB seed = SIProjectDB.CreateAndOpenSIProjectDB(file))
            {
                seed.CreateSIProject("Quick input");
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
        /// Two networks in a first folder and one in a second, in that order.
        /// </summary>
        private Network[] TwoNetworksInAFolderAndOneInAnother()
        {
            Project project = _db.CurrentProject;
            NetworkFolder first = project.AddNewNetworkFolder("First");
            NetworkFolder second = project.AddNewNetworkFolder("Second");
            project.AddNewNetwork(null, first);
            project.AddNewNetwork(null, first);
            project.AddNewNetwork(null, second);
            return first.SortedNetworks.Concat(second.SortedNetworks).ToArray();
        }

        [Fact]
        public void ANetworkSettingGoesToTheNetworksOfItsFolderOrOfTheProject()
        {
            Network[] networks = TwoNetworksInAFolderAndOneInAnother();

            networks[0].Category = "Arterial";
            ((IAllNetworksCurrentFolder)networks[0]).ApplyToAllNetworksCurrentFolder(nameof(Network.Category));

            Assert.Equal("Arterial", networks[1].Category);
            Assert.NotEqual("Arterial", networks[2].Category);

            ((IAllNetworks)networks[0]).ApplyToAllNetworks(nameof(Network.Category));

            Assert.Equal("Arterial", networks[2].Category);
        }

        [Fact]
        public void AVolumeBinSettingGoesToTheBinsOfItsFolderOrOfEveryFolder()
        {
            Project project = _db.CurrentProject;
            SiteVolumeBinFolder first = project.AddNewSiteVolumeBinFolder("First");
            SiteVolumeBinFolder second = project.AddNewSiteVolumeBinFolder("Second");
            first.AddNewVolumeBin(null);
            first.AddNewVolumeBin(null);
            second.AddNewVolumeBin(null);
            SiteVolumeBin[] bins = first.SortedVolumeBins.Concat(second.SortedVolumeBins).ToArray();

            bins[0].UnitTimeForVolumes = 15;
            ((IAllSiteVolumeBinsCurrentFolder)bins[0]).ApplyToAllSitevolumeBinsCurrentFolder(nameof(SiteVolumeBin.UnitTimeForVolumes));

            Assert.Equal(15, bins[1].UnitTimeForVolumes);
            Assert.NotEqual(15, bins[2].UnitTimeForVolumes);

            ((IAllSiteVolumeBinsAllFolders)bins[0]).ApplyToAllSiteVolumeBinsAllFolders(nameof(SiteVolumeBin.UnitTimeForVolumes));

            Assert.Equal(15, bins[2].UnitTimeForVolumes);
        }

        [Fact]
        public void ALaneBlockageFactorGoesToTheLaneMovementsOfItsSiteOrOfTheSitesOfItsFolder()
        {
            Project project = _db.CurrentProject;
            SiteFolder first = project.AddNewSiteFolder("First");
            SiteFolder second = project.AddNewSiteFolder("Second");
            project.AddNewSite(enumSIIntersectionTypes.Signalised, null, null, first, 4);
            project.AddNewSite(enumSIIntersectionTypes.Signalised, null, null, first, 4);
            project.AddNewSite(enumSIIntersectionTypes.Signalised, null, null, second, 4);
            Site[] sites = first.SortedSites.Concat(second.SortedSites).ToArray();
            Lane_movement[][] laneMovements = sites
                .Select(s => s.Legs.SelectMany(l => l.ApproachLanes).SelectMany(l => l.Lane_movements_as_SourceLane).ToArray()).ToArray();
            Lane_movement source = laneMovements[0][0];

            // The lane movements dialog's quick input: current site, all legs.
            source.Lane_blockage_calib_factor = 0.5f;
            ((IApplyToIntersection)source).ApplyToIntersection(nameof(Lane_movement.Lane_blockage_calib_factor));

            Assert.True(laneMovements[0].Length > 1);
            Assert.All(laneMovements[0], m => Assert.Equal(0.5f, m.Lane_blockage_calib_factor));
            Assert.DoesNotContain(laneMovements[1], m => m.Lane_blockage_calib_factor == 0.5f);

            ((IApplyToAllSitesAllLegsCurrentFolder)source).ApplyToAllSitesAllLegsCurrentFolder(nameof(Lane_movement.Lane_blockage_calib_factor));

            Assert.All(laneMovements[1], m => Assert.Equal(0.5f, m.Lane_blockage_calib_factor));
            Assert.DoesNotContain(laneMovements[2], m => m.Lane_blockage_calib_factor == 0.5f);
        }

        [Fact]
        public void NetworkDemandAndSensitivityQuickInputGivesTheMethodToTheNetworksOfItsFolderOrOfTheProject()
        {
            // The dialog's group holds the network's analysis record, which its Quick Input casts
            // to each network scope and applies Analysis_option through.
            Network[] networks = TwoNetworksInAFolderAndOneInAnother();
            object groupDataContext = networks[0].AnalysisData;

            networks[0].AnalysisData.Analysis_option = 2;
            ((IAllNetworksCurrentFolderAnalysi)groupDataContext).ApplyToAllNetworksCurrentFolderAnalysi("Analysis_option");

            Assert.Equal(new[] { 2, 2 }, networks.Take(2).Select(n => n.AnalysisData.Analysis_option));
            Assert.NotEqual(2, networks[2].AnalysisData.Analysis_option);

            ((IAllNetworksAnalysi)groupDataContext).ApplyToAllNetworksAnalysi("Analysis_option");

            Assert.Equal(2, networks[2].AnalysisData.Analysis_option);
        }
    }
}
