using System.IO;
using System.Linq;
using System.Xml.Linq;
using RALTELOR.Tests.Resources;
using Xunit;

namespace RALTELOR.Tests.Controls
{
    /// <summary>
    /// An assignment network's zone connection draws its two lines between the points the layout
    /// gives it (the zone's approach and exit points and its leg's), as a network link draws its
    /// lines between its two legs' points.
    /// </summary>
    public class ZoneConnectionMarkupTests
    {
        private static readonly string Controls = Path.Combine(ResourceKeysTests.RepoRoot(), "src", "UI", "Controls");

        private static string[] LineEnds(string file, string line)
        {
            XNamespace x = "http://schemas.microsoft.com/winfx/2006/xaml";
            XElement element = XDocument.Load(Path.Combine(Controls, file)).Descendants().Single(e => (string)e.Attribute(x + "Name") == line);
            return new[] { "X1", "Y1", "X2", "Y2" }.Select(a => (string)element.Attribute(a)).ToArray();
        }

        [Fact]
        public void EachZoneConnectionLineRunsBetweenItsZoneAndLegPointsAsALinksLinesDo()
        {
            Assert.Equal(new[] { "{Binding EndExit.X, ElementName=control}", "{Binding EndExit.Y, ElementName=control}", "{Binding StartApproach.X, ElementName=control}", "{Binding StartApproach.Y, ElementName=control}" },
                LineEnds("AssignNetworkZoneConnection.xaml", "approachLine"));
            foreach (string line in new[] { "approachLine", "exitLine" })
                Assert.Equal(LineEnds("NetworkLink.xaml", line), LineEnds("AssignNetworkZoneConnection.xaml", line));
        }
    }
}
