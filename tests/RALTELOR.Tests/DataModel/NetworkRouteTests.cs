using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using Xunit;

namespace RALTELOR.Tests.DataModel
{
    /// <summary>
    /// Routes made and deleted as the route commands do.
    /// </summary>
    public partial class NetworkTests
    {
        [Fact]
        public void ANewRouteIsAnnouncedForSelectionAndADeletedOneNamesTheRouteThatTakesItsPlace()
        {
            Network network = BuildCorridor();
            List<ProjectEventArgs> events = new List<ProjectEventArgs>();
            _db.CurrentProject.ProjectEvent += (s, e) => events.Add(e);
            List<string> changed = new List<string>();
            network.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            Route added = network.AddNewRoute(enumSIRouteTypes.G);
            Assert.Equal(enumSIProjectEventType.RouteAdd, events.Last().eventtype);
            Assert.Same(added, events.Last().eventdata2);
            Assert.Contains(nameof(Network.SortedRoutes), changed);

            network.DeleteRoutes(new[] { network.SortedRoutes.First() }, true, true);
            Assert.Equal(enumSIProjectEventType.RouteDelete, events.Last().eventtype);
            Assert.Equal(0, events.Last().eventdata1);
            Assert.Same(network, events.Last().eventdata2);
            Assert.Same(added, network.SortedRoutes.ElementAt(0));
        }
    }
}
