using System.Collections.Generic;
using System.IO;
using System.Linq;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using Xunit;

namespace RALTELOR.Tests.DataModel
{
    /// <summary>
    /// A network with a coordination group merged into another as the Merged Network dialog merges
    /// it and then deleted without its sites, and a site taken off in Network Configuration after
    /// the route through it was edited and deleted, saved as the main window saves on the
    /// project's events, then reopened.
    /// </summary>
    public partial class NetworkTests
    {
        [Fact]
        public void AMergedGroupStaysWholeARemovedNetworkIsGoneAndASiteOfADeletedRouteComesOff()
        {
            Project project = _db.CurrentProject;
            // The main window saves the project on the events; nothing else saves here.
            project.ProjectEvent += (s, e) => _db.SaveChanges();
            Network corridor = BuildCorridor();
            project.CloneNetworks(new List<Network> { corridor }, null, 1, 1, 1, enumSIIDSeparatorOptions.None, true);
            Network group = project.AllNetworks.Single(n => n != corridor);
            NetworkCCG ccg = group.AddNetworkCCG();
            foreach (NetworkSite networkSite in group.NetworkSites)
                networkSite.NetworkCCG = ccg;
            Network main = new Network { Name = "Main", NetworkID = "N2" };
            project.NetworkFolders.First().AddNetwork(main);
            _db.SaveChanges();

            // Merged Network on Main with the group dropped in: the dialog's placed copy of the
            // group gives Main its CCGs, sites and routes, then the copy is deleted.
            Network merge = project.MergeClonedSubnetworkIntoOriginalNetwork(group);
            foreach (NetworkSite networkSite in merge.SortedNetworkSites.ToList())
            {
                if (networkSite.Network.HasValidCCGs)
                {
                    foreach (NetworkCCG networkCCG in networkSite.Network.NetworkCCGs.ToList())
                    {
                        networkCCG.Position = main.NetworkCCGs.Count();
                        networkCCG.Network = main;
                    }
                }
                networkSite.Network = main;
            }
            foreach (Route route in merge.Routes.ToList())
                route.Network = main;
            _db.SaveChanges();
            project.DeleteNetwork(merge, enumSIProjectEventType.NetworkDeleted);
            // Network tab Delete of the group with "Delete with sites" left unticked.
            project.DeleteNetwork(group, enumSIProjectEventType.NetworkRemoved);

            // The route dialog takes the corridor route's stop at Second St off, Route tab Delete
            // deletes the route; Network Configuration's site removal reads the routes of the
            // site's stops, and its OK takes the site off with its connection.
            Route eastbound = corridor.Routes.Single();
            NetworkSite first = corridor.NetworkSites.Single(ns => ns.Site.Name == "First St");
            NetworkSite second = corridor.NetworkSites.Single(ns => ns != first);
            eastbound.RemoveRouteNwSites(eastbound.RouteNwSites.Where(r => r.NetworkSite == second).ToList());
            Assert.Empty(second.RouteNwSites);
            corridor.DeleteRoutes(new[] { eastbound }, true, true);
            Assert.Empty(first.RouteNwSites);
            NetworkLegConnection connection = first.NetworkLegs.SelectMany(l => l.NetworkLegConnection1s).Single();
            connection.NetworkLeg1 = null;
            connection.NetworkLeg2 = null;
            second.Network = null;
            _db.SaveChanges();

            string file = Path.Combine(_folder, "reopened.sip");
            Assert.True(SIProjectDB.BackupSIProjectDB(file, _db));
            using (SIProjectDB reopened = SIProjectDB.OpenSIProjectDB(file))
            {
                Network[] networks = reopened.CurrentProject.AllNetworks.OrderBy(n => n.Name).ToArray();
                Assert.Equal(new[] { "Corridor", "Main" }, networks.Select(n => n.Name));
                Assert.Equal("First St", networks[0].NetworkSites.Single().Site.Name);
                Assert.Empty(networks[0].Routes);
                NetworkCCG merged = Assert.Single(networks[1].NetworkCCGs);
                Assert.Equal(2, networks[1].NetworkSites.Count(ns => ns.NetworkCCG == merged));
                Assert.Single(networks[1].Routes);
            }
        }
    }
}
