using System.Linq;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.SIDNET;
using Xunit;

namespace RALTELOR.Tests.DataModel
{
    /// <summary>
    /// An assignment scheme on the corridor network: a zone group of three zones with a trip
    /// matrix, its zones placed at the ends of the route, and the assignment of its trips.
    /// </summary>
    public partial class NetworkTests
    {
        private static AssignVolumeBin ZoneGroup(Project project)
        {
            AssignVolumeBin bin = project.AddNewAssignVolumeBinFolder("Zones").AddNewVolumeBin(null);
            new AssignVolumeMC { MCClass = 1, IsIncluded = true }.VolumeBin = bin;
            for (int i = 0; i < 3; i++)
                bin.AddNewZoneWithIDOption(enumSIIDSuffixOptions.Increment);
            bin.AddNewVolumeSetWithIDOption(enumSIIDSuffixOptions.Increment);
            return bin;
        }

        /// <summary>
        /// A scheme of the network on the zone group, its demand from the volume set, with the
        /// group's first zone at the approach of the route's first site and its second at the exit
        /// of the route's last site.
        /// </summary>
        private static AssignScheme LinkScheme(Network network, AssignVolumeBin bin, AssignVolumeSet volumeSet)
        {
            AssignScheme scheme = new AssignScheme("Scheme 1", "1", "New Scheme") { VolumeBin = bin };
            scheme.SchemeFolder = network.AddNewAssignSchemeFolder();
            scheme.PopulateSchemeZones();
            scheme.AddNewSchemeDemandScenario(enumSIAssignScenarioVolumeTypes.Default, enumSIIDSuffixOptions.Increment, volumeSet).Analyse = true;
            Route route = network.Routes.Single();
            new AssignSchemeZoneConnection { NetworkLeg = route.SortedRouteNwSites.First().Approach }.SchemeZone = scheme.SortedSchemeZones.ElementAt(0);
            new AssignSchemeZoneConnection { NetworkLeg = route.SortedRouteNwSites.Last().Exit }.SchemeZone = scheme.SortedSchemeZones.ElementAt(1);
            return scheme;
        }

        private static AssignTripMatrixZoneODMC Cell(AssignTripMatrix matrix, AssignZone origin, AssignZone destination)
        {
            return matrix.MatrixZoneODs.Single(o => o.OriginZone == origin && o.DestinationZone == destination).CurrentVersionMatrixZoneODMCs.Single();
        }

        [Fact]
        public void TheTripMatrixKeepsARowAndAColumnForEachZoneOfTheGroup()
        {
            AssignVolumeBin bin = ZoneGroup(_db.CurrentProject);
            AssignTripMatrix matrix = bin.SortedVolumeSets.Single().TripMatrix;
            AssignZone[] zones = bin.SortedZones.ToArray();
            Assert.Equal(9, matrix.MatrixZoneODs.Count);
            Cell(matrix, zones[0], zones[1]).Volume = 100;
            Cell(matrix, zones[0], zones[2]).Volume = 50;
            Cell(matrix, zones[2], zones[0]).Volume = 20;

            bin.DeleteZones(new[] { zones[2] }.ToList());

            // The callers total a row (the trips a zone generates) over the cells of the matrix.
            Assert.Equal(4, matrix.MatrixZoneODs.Count);
            Assert.Equal(100f, matrix.MatrixZoneODs.Where(o => o.OriginZone == zones[0]).SelectMany(o => o.CurrentVersionMatrixZoneODMCs).Sum(m => m.Volume));
            Assert.Equal(new[] { 0, 1 }, bin.SortedZones.Select(z => z.Position));
        }

        [Fact]
        public void TheTripsOfTheSchemeAreAssignedToTheRouteBetweenTheirZones()
        {
            Network network = BuildCorridor();
            AssignVolumeBin bin = ZoneGroup(_db.CurrentProject);
            AssignVolumeSet volumeSet = bin.SortedVolumeSets.Single();
            AssignZone[] zones = bin.SortedZones.ToArray();
            Cell(volumeSet.TripMatrix, zones[0], zones[1]).Volume = 300;

            AssignScheme scheme = LinkScheme(network, bin, volumeSet);

            new NetworkEngine().Process(network);

            OutputAssignOD od = scheme.OutputAssignScheme.OutputAssignODs.Single();
            Assert.Equal(zones[0], od.OriginSchemeZone.Zone);
            Assert.Equal(300f, od.OutputAssignODPerformance.Flow_total);
            foreach (NetworkSite networkSite in network.NetworkSites)
            {
                Output_leg west = scheme.GetNetworkSiteOutputset(networkSite).Output_legs.Single(l => l.Orientation == enumSILegOrientations.West);
                Assert.Equal(300f, west.Flow_total, 3);
            }
        }

        [Fact]
        public void AClassChangeInTheZoneGroupDialogRemovesTheOutputsOfEachSchemeOnTheGroup()
        {
            // The schemes of a network and of its clone on the zone group, each processed.
            AssignVolumeBin bin = LinkedCorridorAndItsClone(out _);
            AssignScheme[] schemes = _db.CurrentProject.SortedNetworks.SelectMany(n => n.AssignSchemeFolders).SelectMany(f => f.AssignSchemes).Where(a => a.VolumeBin == bin).ToArray();
            foreach (AssignScheme scheme in schemes)
                new NetworkEngine().Process(scheme.Network);
            Assert.Equal(2, schemes.Count(s => s.HasOutputAssignScheme && s.HasNetworkOutput));

            // The group's class unticked, then OK: the dialog's accept (MasterVolumeStoreBasedDialog).
            bin.SortedVolumeMCs.Single().IsIncluded = false;
            foreach (var sa in schemes.Where(a => a.Network.IsOutputDataCompatible))
            {
                sa.Network.RemoveOutput(true, true);
                sa.Network.RemoveSchemeOutputs(sa);
            }

            Assert.All(schemes, s => Assert.False(s.HasOutputAssignScheme || s.HasNetworkOutput || s.Network.HasNetworkOutput
                || s.Network.NetworkSites.Any(ns => s.GetNetworkSiteOutputset(ns) != null)));
        }

        [Fact]
        public void TheWizardsCopyOfTheNetworkIsProcessedThroughTheSchemeItsCreatorHolds()
        {
            // The wizard's steps: the copy becomes an assignment network with a scheme in a new
            // folder (the project pane reads the copy's scheme as soon as it is set), its zones are
            // connected, and at the finish the demand scenario is added through the wizard's scheme.
            Network copy = BuildCorridor().Clone();
            copy.NetworkType = enumSINetworkTypes.Assign;
            AssignVolumeBin bin = ZoneGroup(_db.CurrentProject);
            AssignZone[] zones = bin.SortedZones.ToArray();
            AssignScheme scheme = new AssignScheme("Scheme 1", "1", "New Scheme") { VolumeBin = bin };
            scheme.PopulateSchemeZones();
            scheme.SchemeFolder = copy.AddNewAssignSchemeFolder();
            Assert.Same(scheme, copy.AssignScheme);
            Route route = copy.Routes.Single();
            new AssignSchemeZoneConnection { NetworkLeg = route.SortedRouteNwSites.First().Approach }.SchemeZone = scheme.SortedSchemeZones.ElementAt(0);
            new AssignSchemeZoneConnection { NetworkLeg = route.SortedRouteNwSites.Last().Exit }.SchemeZone = scheme.SortedSchemeZones.ElementAt(1);
            Cell(bin.SortedVolumeSets.Single().TripMatrix, zones[0], zones[1]).Volume = 300;
            scheme.AddNewSchemeDemandScenario(enumSIAssignScenarioVolumeTypes.InitialDemand, enumSIIDSuffixOptions.Enabled, bin.SortedVolumeSets.Single()).Analyse = true;

            new NetworkEngine().Process(copy);

            Assert.Equal(300f, copy.AssignScheme.OutputAssignScheme.OutputAssignODs.Single().OutputAssignODPerformance.Flow_total);
        }

        [Fact]
        public void TheAssignedFlowsAnExportedNetworkTakesAreItsSitesClassVolumesWithTheirTotals()
        {
            // Export Assign Network Flows gives the copy of each site the flows the scheme assigned
            // at the site (here the network's own sites, in the total and vehicles form): each
            // movement's total is the sum of its class volumes, so the sites process again.
            Network network = BuildCorridor();
            foreach (NetworkSite networkSite in network.NetworkSites)
            {
                networkSite.Site.Volume_data_method = enumSIVolumeDataMethods.TotalVeh;
                networkSite.Site.SortedExistingMovVehODs.Single().CalculateTotalVolume();
            }
            AssignVolumeBin bin = ZoneGroup(_db.CurrentProject);
            AssignZone[] zones = bin.SortedZones.ToArray();
            Cell(bin.SortedVolumeSets.Single().TripMatrix, zones[0], zones[1]).Volume = 300;
            AssignScheme scheme = LinkScheme(network, bin, bin.SortedVolumeSets.Single());
            new NetworkEngine().Process(network);

            network.TakeAssignFlowsFrom(network, scheme);

            Assert.All(network.NetworkSites.SelectMany(ns => ns.Site.SortedExistingMovVehODs), od => Assert.Equal((300.0, 300.0, 0), (od.ExistingMovVehODMCs.Single().Volume, od.Total_volume, od.VolumeInputErrorCode)));
        }
    }
}
