using System.IO;
using System.Linq;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.SIDNET;
using Xunit;

namespace RALTELOR.Tests.DataModel
{
    public partial class NetworkTests
    {
        /// <summary>
        /// A site added (as the layout's save adds it) after a new scenario is cloned and the clone
        /// chosen for analysis, as the Network Scenarios dialog does, joins every scenario with its
        /// site's scenario, so after save and reopen the network displays find each site's volume
        /// set under the clone once it is processed.
        /// </summary>
        [Fact]
        public void ASiteAddedAfterAScenarioIsClonedJoinsEveryScenario()
        {
            Project project = _db.CurrentProject;
            Site first = SiteNamed("First St"), second = SiteNamed("Second St");
            first.CreateDefaultScenario();
            second.CreateDefaultScenario();
            project.AddNewNetwork(null, null);
            Network network = project.AllNetworks.Single();
            network.AddNetworkSite(new NetworkSite(first, null));
            NetworkScenario created = network.CreateNetworkScenario(null, enumSIIDSuffixOptions.Increment);
            NetworkScenario clone = network.CloneNetworkScenario(created, enumSINamingSuffixOptions.Default, enumSIIDSuffixOptions.Increment, enumSINewItemPlacementOptions.End, enumSIIDSeparatorOptions.None);
            foreach (NetworkScenario scenario in network.Scenarios)
                scenario.Analyse = scenario == clone;
            network.AddNetworkSite(new NetworkSite(second, null));
            string projectFile = Path.Combine(_folder, "project.sip");
            _db.Save(projectFile);

            using (SIProjectDB reopened = SIProjectDB.OpenSIProjectDB(projectFile, true))
            {
                Network each = reopened.CurrentProject.AllNetworks.Single();
                Assert.Equal(3, each.Scenarios.Count);
                Assert.All(each.Scenarios, scenario => Assert.All(each.NetworkSites, ns => Assert.Same(Assert.IsType<SiteScenario>(ns.Site.SelectedSiteScenario), scenario.GetSiteScenarioByNetworkSite(ns))));
                new NetworkEngine().Process(each);
                Assert.Equal(clone.ID, each.SelectedNetworkScenario.ID);
                Assert.All(each.NetworkSites, ns => Assert.Null(ns.SiteOutputset.Network.SelectedNetworkScenario.GetSiteScenarioByNetworkSite(ns).SelectedVolumeBin));
            }
        }
    }
}
