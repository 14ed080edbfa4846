using System.IO;
using System.Linq;
using System.Xml.Linq;
using RALTELOR.Tests.Resources;
using Xunit;

namespace RALTELOR.Tests.Windows
{
    /// <summary>
    /// A dialog's slide panels sit in its content, from where MasterDialog moves them into the
    /// slide control (taking each out of the panel element holding it); the slide control shows a
    /// panel by its title and sizes the dialog by its content; the Geometry dialog's lane menu
    /// offers its lane commands.
    /// </summary>
    public class SlidePanelMarkupTests
    {
        private static readonly string Src = Path.Combine(ResourceKeysTests.RepoRoot(), "src");

        private static bool IsSlidePanel(XElement e) => e.Name.LocalName.EndsWith("SlidePanel") && !e.Name.LocalName.Contains('.');

        [Fact]
        public void EachDialogsSlidePanelsSitInAPanelOfItsContentAndEachPanelHasATitleAndContent()
        {
            var held = Directory.EnumerateFiles(Path.Combine(Src, "UI", "Windows"), "*.xaml", SearchOption.AllDirectories)
                .Where(f => !f.Contains("SlidePanels"))
                .SelectMany(f => XDocument.Load(f).Descendants().Where(IsSlidePanel).Select(p => (file: Path.GetFileName(f), parent: p.Parent.Name.LocalName)))
                .ToList();
            Assert.Equal(16, held.Select(p => p.file).Distinct().Count());
            Assert.All(held, p => Assert.Contains(p.parent, new[] { "Grid", "StackPanel", "DockPanel", "WrapPanel", "Canvas" }));

            foreach (string file in new[] { "Site", "CCG" }.SelectMany(d => Directory.EnumerateFiles(Path.Combine(Src, "UI", "Windows", "SlidePanels", d), "*.xaml")))
            {
                XElement root = XDocument.Load(file).Root;
                Assert.False(string.IsNullOrEmpty((string)root.Attribute("Title")), file + " has no title");
                Assert.True(root.Elements().Any(e => !e.Name.LocalName.Contains('.')), file + " has no content");
            }
        }

        [Fact]
        public void TheGeometryLaneMenuOffersEachLaneCommandTheDialogBinds()
        {
            XDocument dialog = XDocument.Load(Path.Combine(Src, "UI", "Windows", "GeometryDialog.xaml"));
            XNamespace x = "http://schemas.microsoft.com/winfx/2006/xaml";
            var bound = dialog.Descendants().Where(e => e.Name.LocalName == "CommandBinding").Select(e => (string)e.Attribute("Command"));
            var menu = dialog.Descendants().Single(e => (string)e.Attribute(x + "Key") == "contextmenuLaneConfiguration")
                .Elements().Where(e => e.Name.LocalName == "MenuItem").Select(e => (string)e.Attribute("Command"));
            Assert.Equal(bound.OrderBy(c => c), menu.OrderBy(c => c));

            // The panel leaves its content's routed events in the slide control, so the layout's own event brings the right-click.
            XElement layout = dialog.Descendants().Single(e => e.Name.LocalName == "SiteLayoutSlidePanel");
            Assert.Equal("True", (string)layout.Attribute("ShowContextMenu"));
            Assert.Equal("Layout_ContextMenuOpening", (string)layout.Attribute("LayoutContextMenuOpening"));
        }
    }
}
