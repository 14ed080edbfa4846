using System;
using System.IO;
using System.Linq;
using AlroVex.SI.Data;
using Xunit;

namespace RALTELOR.Tests.NetworkWindows
{
    /// <summary>
    /// The quick input of the network and route data windows: the setting of the focused control
    /// goes to the networks (or routes, or classes) of the scope chosen in the quick input dialog,
    /// through the "apply to" scope the bound record implements.
    /// </summary>
    public class NetworkQuickInputTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "raltelor-qi-" + Guid.NewGuid().ToString("N"));
        private readonly SIProjectDB _db;

        public NetworkQuickInputTests()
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

        [Fact]
        public void ANetworkSettingGoesToTheNetworksOfItsFolderOrOfTheProject()
        {
            Project project = _db.CurrentProject;
            NetworkFolder first = project.AddNewNetworkFolder("First");
            NetworkFolder second = project.AddNewNetworkFolder("Second");
            project.AddNewNetwork(null, first);
            project.AddNewNetwork(null, first);
            project.AddNewNetwork(null, second);
            Network[] networks = first.SortedNetworks.Concat(second.SortedNetworks).ToArray();

            networks[0].Category = "Arterial";
            ((IAllNetworksCurrentFolder)networks[0]).ApplyToAllNetworksCurrentFolder(nameof(Network.Category));

            Assert.Equal("Arterial", networks[1].Category);
            Assert.NotEqual("Arterial", networks[2].Category);

            ((IAllNetworks)networks[0]).ApplyToAllNetworks(nameof(Network.Category));

            Assert.Equal("Arterial", networks[2].Category);
        }
    }
}
