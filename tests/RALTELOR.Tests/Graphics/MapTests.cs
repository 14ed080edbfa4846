using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AlroVex.SI.Data;
using AlroVex.SI.Mapping;
using AlroVex.SI.Mapping.Geo;
using AlroVex.SI.Mapping.Layout;
using AlroVex.SI.Mapping.NetworkGraph;
using AlroVex.SI.Resources;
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

        /// <summary>
        /// The road graph of a hand-written map file.
        /// </summary>
        private static NetworkMap ReadGraph(string osm)
        {
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".osm");
            File.WriteAllText(path, osm);
            try
            {
                var graph = new NetworkMap(new Map(null));
                using (FileStream stream = File.OpenRead(path))
                {
                    foreach (CompleteWay way in new XmlOsmStreamSource(stream).ToComplete().OfType<CompleteWay>())
                        graph.AddWay(way);
                }
                return graph;
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void SiteFromAJunctionHasALegForEachRoadWithLanesTheWayTrafficRuns()
        {
            // Junction 1 at the lights: High Street north and south, Mill Lane east (one-way out of
            // the junction), Church Road north-east and an unnamed road west; each road's first node
            // lies within 30 m, as the junction's region takes them.
            NetworkMap graph = ReadGraph("""
                <?xml version="1.0" encoding="UTF-8"?>
                <osm version="0.6">
                  <node id="1" lat="51.5000" lon="-0.1000" version="1"><tag k="highway" v="traffic_signals"/></node>
                  <node id="2" lat="51.5002" lon="-0.1000" version="1"/>
                  <node id="3" lat="51.5010" lon="-0.1000" version="1"/>
                  <node id="4" lat="51.4998" lon="-0.1000" version="1"/>
                  <node id="5" lat="51.4990" lon="-0.1000" version="1"/>
                  <node id="6" lat="51.5000" lon="-0.0997" version="1"/>
                  <node id="7" lat="51.5000" lon="-0.0990" version="1"/>
                  <node id="8" lat="51.50015" lon="-0.09975" version="1"/>
                  <node id="9" lat="51.5010" lon="-0.0985" version="1"/>
                  <node id="10" lat="51.5000" lon="-0.1003" version="1"/>
                  <node id="11" lat="51.5000" lon="-0.1010" version="1"/>
                  <way id="20" version="1"><nd ref="5"/><nd ref="4"/><nd ref="1"/><nd ref="2"/><nd ref="3"/><tag k="highway" v="primary"/><tag k="name" v="High Street"/></way>
                  <way id="21" version="1"><nd ref="1"/><nd ref="6"/><nd ref="7"/><tag k="highway" v="residential"/><tag k="name" v="Mill Lane"/><tag k="oneway" v="yes"/></way>
                  <way id="22" version="1"><nd ref="1"/><nd ref="8"/><nd ref="9"/><tag k="highway" v="residential"/><tag k="name" v="Church Road"/></way>
                  <way id="23" version="1"><nd ref="11"/><nd ref="10"/><nd ref="1"/><tag k="highway" v="service"/></way>
                </osm>
                """);
            Assert.Equal(string.Empty, graph.Links[23].Name);
            List<NetworkNode> region = new long[] { 1, 2, 4, 6, 8, 10 }.Select(id => graph.Nodes[id]).ToList();
            var moved = new Dictionary<double, int>();

            Site site = AtGrade.CreateAtGrade(graph.Map, region, null, 0, null, moved);

            Assert.Equal(enumSIIntersectionTypes.Signalised, site.Sitetype);
            Assert.Equal("1 (From Map)", site.Intersectionid);
            Assert.Equal(51.5, site.MapCoordinate.Latitude, 3);
            Assert.Equal(-0.1, site.MapCoordinate.Longitude, 3);
            // Set Coordinates shows the site's text, and reads it back as it is on leaving the box.
            var typed = AlroVex.SI.UI.Classes.CoordinateHelper.ParseCoordinateString(site.MapCoordinate.CoordinateInputData, false);
            Assert.Equal((site.MapCoordinate.Latitude, site.MapCoordinate.Longitude), (typed.Latitude, typed.Longitude));
            Assert.Equal(new[] { enumSILegOrientations.North, enumSILegOrientations.NorthEast, enumSILegOrientations.East, enumSILegOrientations.South, enumSILegOrientations.West },
                site.SortedLegs.Select(l => l.Orientation));
            Assert.Equal(new[] { "High Street", "Church Road", "Mill Lane", "High Street", "West" },
                site.SortedLegs.Select(l => l.Name));
            // Each leg is laid out on its road, in the layout angle's own terms (from the centre to
            // the leg, as the Intersection dialog's rotate sets it); these roads run at their legs'
            // orientations within a few degrees.
            Assert.All(site.Legs.Where(l => l.Orientation != enumSILegOrientations.NorthEast),
                l => Assert.InRange(Math.IEEERemainder(l.LayoutAngle - l.Angle - 180.0, 360.0), -5.0, 5.0));
            Leg east = site.Legs.Single(l => l.Orientation == enumSILegOrientations.East);
            Assert.True(east.IsOneWayExit);
            Assert.All(site.Legs.Where(l => l != east), l => Assert.True(l.IsTwoWay));

            // A movement from each leg with approach lanes to each other leg, none from the exit.
            var expected = site.Legs.Where(l => l != east).SelectMany(o => site.Legs.Where(d => d != o).Select(d => (o.Orientation, d.Orientation)));
            Assert.Equal(expected.OrderBy(m => m), site.SortedExistingMovVehODs.Select(m => (m.Origin, m.Destination)).OrderBy(m => m));

            // A leg moved to a free orientation in the preview is made there again; the site comes
            // with its priorities.
            double millLane = moved.Single(m => m.Value == (int)enumSILegOrientations.East).Key;
            moved[millLane] = (int)enumSILegOrientations.SouthEast;
            Site again = AtGrade.CreateAtGrade(graph.Map, region, null, 0, (int)enumSIIntersectionTypes.GivewayYield, moved);
            Assert.Equal(enumSIIntersectionTypes.GivewayYield, again.Sitetype);
            Assert.True(again.IsMovControlDataInitiated && again.SortedExistingMovVehODs.Any(m => m.IsOpposed));
            Assert.True(again.Legs.Single(l => l.Orientation == enumSILegOrientations.SouthEast).IsOneWayExit);
            Assert.DoesNotContain(again.Legs, l => l.Orientation == enumSILegOrientations.East);
        }

        [Fact]
        public void CoordinatesInDegreesMinutesAndSecondsWithTheDoublePrimeSignAreRead()
        {
            // The DMS example the parser documents.
            var typed = AlroVex.SI.UI.Classes.CoordinateHelper.ParseCoordinateString("41° 26′ 37.572″ N, 2° 11′ 45.217″ E", true);

            Assert.True(typed.IsSuccess, typed.ErrorMessage);
            Assert.Equal(41 + 26 / 60.0 + 37.572 / 3600, typed.Latitude, 9);
            Assert.Equal(2 + 11 / 60.0 + 45.217 / 3600, typed.Longitude, 9);
        }

        [Fact]
        public void AProjectKeepsItsSiteLocationsAndFindsItsMapBesideItsFile()
        {
            string folder = Path.Combine(Path.GetTempPath(), "raltelor-map-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            SIProjectDB db = SIProjectDB.CreateAndOpenSIProjectDB(Path.Combine(folder, "working.sip"));
            try
            {
                db.CreateSIProject("Town centre");
                db.CurrentProject.AddNewSite(enumSIIntersectionTypes.Signalised, null, null, null, 3);
                Site site = db.CurrentProject.AllSites.Single();
                // A new site and its legs have locations, not given yet, for the map and the
                // coordinates dialog to fill.
                Assert.False(site.MapCoordinate.IsDefined);
                Assert.All(site.Legs, l => Assert.False(l.Approach_end_point.IsDefined));
                site.MapCoordinate.Latitude = 51.5;
                site.MapCoordinate.Longitude = -0.1;
                db.CurrentProject.CurrentSIMap.Map_file_path = Path.Combine("maps", "town.osm");
                db.SaveChanges();
                string file = db.DatabaseFileName;
                db.Dispose();

                // Reopened from another folder, named as the main window names the project's file.
                db = SIProjectDB.OpenSIProjectDB(file);
                db.CurrentProject.OriginalProjectFileFullPath = Path.Combine(folder, "copy", "Town centre.sip");
                Assert.True(db.CurrentProject.AllSites.Single().MapCoordinate.HasLatLonValues);
                Assert.Equal(Path.Combine(folder, "copy", "maps", "town.osm"), db.CurrentProject.CurrentSIMap.Map_file_full_path);

                // The map closed and another opened, the project reopened has the other map only.
                db.CurrentProject.RemoveSIMaps();
                db.CurrentProject.CurrentSIMap.Map_file_path = "other.osm";
                db.SaveChanges();
                db.Dispose();
                db = SIProjectDB.OpenSIProjectDB(file);
                Assert.Equal("other.osm", db.CurrentProject.SIMaps.Single().Map_file_path);
            }
            finally
            {
                db.Dispose();
                Directory.Delete(folder, true);
            }
        }
    }
}
