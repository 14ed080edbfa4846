using System.Linq;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.SIDNET;
using Xunit;

namespace RALTELOR.Tests.DataModel
{
    /// <summary>
    /// What the assignment report fragments read of the scheme outputs: the paths the OD path
    /// display draws.
    /// </summary>
    public partial class NetworkTests
    {
        [Fact]
        public void TheODPathDisplayDrawsAnAssignedPathOfItsOwnThroughItsSitesInOrder()
        {
            Network network = BuildCorridor();
            NetworkSite first = network.NetworkSites.Single(s => s.Site.Name == "First St");
            NetworkSite second = network.NetworkSites.Single(s => s.Site.Name == "Second St");
            first.NetworkSite_id = 7;
            second.NetworkSite_id = 9;
            AssignVolumeBin bin = ZoneGroup(_db.CurrentProject);
            AssignVolumeSet volumeSet = bin.SortedVolumeSets.Single();
            AssignZone[] zones = bin.SortedZones.ToArray();
            Cell(volumeSet.TripMatrix, zones[0], zones[1]).Volume = 300;
            AssignScheme scheme = LinkScheme(network, bin, volumeSet);
            Route route = network.Routes.Single();
            new NetworkEngine().Process(network);
            OutputAssignOD od = scheme.OutputAssignScheme.OutputAssignODs.Single();

            // A path of its own (the site IDs it passes, back from the second site to the first)
            // is drawn as a route through those sites that the network does not keep.
            OutputAssignODRoute assigned = new OutputAssignODRoute { Name = "Assigned", Path = "9, 7" };
            assigned.OutputAssignOD = od;
            Route path = assigned.GetRoutePath();
            Assert.Equal(new[] { second, first }, path.SortedRouteNwSites.Select(r => r.NetworkSite));
            Assert.Same(route, network.Routes.Single());

            // A fixed path is the network's route itself.
            Assert.Same(route, od.OutputAssignODRoutes.Single(r => r.Route != null).GetRoutePath());
        }
    }

    /// <summary>
    /// The metering settings page of a metered roundabout of a scheme: the blank and red signal
    /// phases of its output sequence.
    /// </summary>
    public class AssignMeteringSettingsTests
    {
        [Fact]
        public void TheMeteringSettingsPageReadsTheBlankAndRedPhasesAtThePositionsTheOutputsGive()
        {
            Output_sequence sequence = new Output_sequence(new AlroVex.SI.Entities.ProjectDB.Output_sequence { RoundaboutMeteringBlankPhase = 1, RoundaboutMeteringRedPhase = 0 });
            Output_phase first = new Output_phase { Position = 0, Phase_time = 30 };
            Output_phase second = new Output_phase { Position = 1, Phase_time = 50 };
            first.Output_sequence = sequence;
            second.Output_sequence = sequence;

            Assert.Same(second, sequence.RoundaboutMeteringBlankPhase);
            Assert.Same(first, sequence.RoundaboutMeteringRedPhase);
        }
    }
}
