using System.Linq;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.SIDNET;
using AlroVex.SI.UI.Reports;
using Xunit;

namespace RALTELOR.Tests.DataModel
{
    /// <summary>
    /// The path tables of the assignment reports: an OD's paths along a valid route of the network
    /// are its fixed paths, those with no route its assigned paths.
    /// </summary>
    public partial class NetworkTests
    {
        [Fact]
        public void TheAssignmentReportListsTheRouteOfAnODAsItsFixedPath()
        {
            Network network = BuildCorridor();
            AssignVolumeBin bin = ZoneGroup(_db.CurrentProject);
            AssignVolumeSet volumeSet = bin.SortedVolumeSets.Single();
            AssignZone[] zones = bin.SortedZones.ToArray();
            Cell(volumeSet.TripMatrix, zones[0], zones[1]).Volume = 300;
            AssignScheme scheme = new AssignScheme("Scheme 1", "1", "New Scheme") { VolumeBin = bin };
            scheme.SchemeFolder = network.AddNewAssignSchemeFolder();
            scheme.PopulateSchemeZones();
            scheme.AddNewSchemeDemandScenario(enumSIAssignScenarioVolumeTypes.Default, enumSIIDSuffixOptions.Increment, volumeSet).Analyse = true;
            Route route = network.Routes.Single();
            AssignSchemeZone origin = scheme.SortedSchemeZones.ElementAt(0), destination = scheme.SortedSchemeZones.ElementAt(1);
            new AssignSchemeZoneConnection { NetworkLeg = route.SortedRouteNwSites.First().Approach }.SchemeZone = origin;
            new AssignSchemeZoneConnection { NetworkLeg = route.SortedRouteNwSites.Last().Exit }.SchemeZone = destination;

            new NetworkEngine().Process(network);

            Assert.True(ReportCommon.CheckExistsFixedPaths(scheme, origin, destination));
            Assert.False(ReportCommon.CheckExistsAssignedPaths(scheme, origin, destination));

            // A path of the OD that follows no route of the network is an assigned path.
            new OutputAssignODRoute { Name = "Assigned" }.OutputAssignOD = scheme.OutputAssignScheme.OutputAssignODs.Single();
            Assert.True(ReportCommon.CheckExistsAssignedPaths(scheme, origin, destination));
            Assert.True(ReportCommon.CheckExistsFixedPaths(scheme, origin, destination));
        }
    }
}
