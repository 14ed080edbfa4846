using System.IO;
using System.Linq;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using Xunit;

namespace RALTELOR.Tests.DataModel
{
    /// <summary>
    /// A sub-network cut as the network tab's Sub-Network dialog cuts it: a copy of the network
    /// from which the sites not selected are taken off with the routes through them (and, for
    /// Sub-Section Sites, the copy's clone with sites in its place), saved as the main window saves
    /// on the project's events, then reopened.
    /// </summary>
    public partial class NetworkTests
    {
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ASubNetworkOfTheSelectedSitesLeavesTheRoutesOfTheOthersAndIsInTheReopenedFile(bool withSites)
        {
            Project project = _db.CurrentProject;
            // The main window saves the project on the events; nothing else saves here.
            project.ProjectEvent += (s, e) => _db.SaveChanges();
            Network network = BuildCorridor();
            Site first = SiteNamed("First St");

            Network sub = project.CreateNewNetworkFromSelectedSites(network, null, 2, 1, 1);
            NetworkSite other = sub.NetworkSites.Single(ns => ns.Site != first);
            // The dialog queues the routes through the site it takes off; the layout's save deletes
            // them, drops the connection to that site and takes it off.
            sub.DeleteRoutes(other.RouteNwSites.Select(rs => rs.Route).Distinct().ToList(), true, true);
            NetworkLegConnection connection = sub.NetworkSites.SelectMany(ns => ns.NetworkLegs).SelectMany(l => l.NetworkLegConnection1s).Single();
            connection.NetworkLeg1 = null;
            connection.NetworkLeg2 = null;
            other.Network = null;
            sub.Name = "Network1";
            project.NotifySubNetworkAdded(sub);
            if (withSites)
            {
                project.NotifySubNetworkAdded(project.CloneNetworkWithSites(sub, null, 1, 0, 1, default(enumSIIDSeparatorOptions), false));
                project.DeleteNetwork(sub, enumSIProjectEventType.NetworkDeleted);
            }

            string file = Path.Combine(_folder, "reopened.sip");
            Assert.True(SIProjectDB.BackupSIProjectDB(file, _db));
            using (SIProjectDB reopened = SIProjectDB.OpenSIProjectDB(file))
            {
                Network[] networks = reopened.CurrentProject.AllNetworks.OrderBy(n => n.Position).ToArray();
                Assert.Equal(2, networks.Length);
                Assert.Equal(2, networks[0].NetworkSites.Count);
                Assert.Single(networks[0].Routes);
                Network cut = networks[1];
                Assert.Equal(withSites ? "First St1" : "First St", cut.NetworkSites.Single().Site.Name);
                Assert.Empty(cut.Routes);
                Assert.Empty(cut.NetworkSites.Single().NetworkLegs.SelectMany(l => l.NetworkLegConnections));
            }
        }
    }
}
