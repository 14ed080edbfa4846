using System.IO;
using System.Linq;
using AlroVex.SI.Mapping;
using AlroVex.SI.Mapping.Geo;
using AlroVex.SI.Mapping.NetworkGraph;
using OsmSharp.Complete;
using OsmSharp.Streams;
using Xunit;

namespace RALTELOR.Tests.Graphics
{
    public class MapTests
    {
        [Theory]
        [InlineData(0.0, 0.0, 0.0, 0.0)]
        [InlineData(180.0, 0.0, 20037508.34, 0.0)]
        [InlineData(-0.1276, 51.5072, -14204.37, 6711506.71)]
        public void GeographicAndMercatorConvertBothWays(double longitude, double latitude, double x, double y)
        {
            var geographic = new Coordinate(longitude, latitude, Projection.Geographic);

            Coordinate mercator = geographic.To(Projection.Mercator);
            Coordinate back = mercator.To(Projection.Geographic);

            Assert.Equal(x, mercator.X, 0);
            Assert.Equal(y, mercator.Y, 0);
            Assert.Equal(longitude, back.X, 9);
            Assert.Equal(latitude, back.Y, 9);
        }

        [Fact]
        public void DistanceBetweenIsTheGreatCircleDistanceInMetres()
        {
            // One degree of longitude on the equator of the projection's sphere.
            var a = new Coordinate(10.0, 0.0, Projection.Geographic);
            var b = new Coordinate(11.0, 0.0, Projection.Geographic).To(Projection.Mercator);

            Assert.Equal(111319.49, Coordinate.DistanceBetween(a, b), 1);
        }

        [Fact]
        public void NetworkGraphFromOsmFileJoinsWaysAtSharedNodes()
        {
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".osm");
            File.WriteAllText(path, """
                <?xml version="1.0" encoding="UTF-8"?>
                <osm version="0.6">
                  <node id="1" lat="51.500" lon="-0.100" version="1"/>
                  <node id="2" lat="51.501" lon="-0.100" version="1"/>
                  <node id="3" lat="51.502" lon="-0.100" version="1"/>
                  <node id="4" lat="51.501" lon="-0.101" version="1"/>
                  <node id="5" lat="51.501" lon="-0.099" version="1"/>
                  <way id="10" version="1"><nd ref="1"/><nd ref="2"/><nd ref="3"/><tag k="highway" v="primary"/><tag k="name" v="High Street"/></way>
                  <way id="11" version="1"><nd ref="4"/><nd ref="2"/><tag k="highway" v="residential"/><tag k="name" v="Mill Lane"/></way>
                  <way id="12" version="1"><nd ref="2"/><nd ref="5"/><tag k="highway" v="primary_link"/></way>
                </osm>
                """);
            try
            {
                var graph = new NetworkMap(null);
                using (FileStream stream = File.OpenRead(path))
                {
                    foreach (CompleteWay way in new XmlOsmStreamSource(stream).ToComplete().OfType<CompleteWay>())
                        graph.AddWay(way);
                }

                Assert.Equal(5, graph.Nodes.Count);
                Assert.Equal(3, graph.Links.Count);
                NetworkNode junction = graph.Nodes[2];
                Assert.Equal(new long[] { 10, 11, 12 }, junction.Links.Select(l => l.Way.Id).OrderBy(id => id));
                Assert.Single(graph.Nodes[1].Links);
                Assert.Equal("High Street", graph.Links[10].Name);
                Assert.Same(junction, graph.Links[11].Nodes.Last());
                Assert.Equal(new long[] { 11, 12 }, graph.Links[10].ConnectedLinks().Select(l => l.Way.Id).OrderBy(id => id));
                Assert.True(graph.Links[12].Way.IsLink());
                Assert.Null(graph.AddWay(graph.Links[10].Way));
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
