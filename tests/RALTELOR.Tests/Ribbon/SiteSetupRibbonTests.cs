using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using Xunit;

namespace RALTELOR.Tests.Ribbon
{
    /// <summary>
    /// The site tab's New menu, read from its XAML: each item sends the [site type] array the New
    /// handler reads, and the project makes a site of that type in the current folder.
    /// </summary>
    public class SiteSetupRibbonTests : IDisposable
    {
        private static readonly XNamespace Xaml = "http://schemas.microsoft.com/winfx/2006/xaml";
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "raltelor-ribbon-" + Guid.NewGuid().ToString("N"));
        private readonly SIProjectDB _db;

        public SiteSetupRibbonTests()
        {
            Directory.CreateDirectory(_folder);
            _db = SIProjectDB.CreateAndOpenSIProjectDB(Path.Combine(_folder, "working.sip"));
            _db.CreateSIProject("Ribbon");
        }

        public void Dispose()
        {
            _db.Dispose();
            Directory.Delete(_folder, true);
        }

        [Fact]
        public void EachNewItemMakesASiteOfItsType()
        {
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "RALTELOR.sln"))) dir = dir.Parent;
            XDocument tab = XDocument.Load(Path.Combine(dir.FullName, "src", "UI", "Ribbon", "SiteSetupRibbonTab.xaml"));

            var items = tab.Descendants().Where(e => e.Name.LocalName == "RibbonMenuItem" && ((string)e.Attribute("Command")).Contains("SiteNewCommand")).ToList();
            Assert.NotEmpty(items);
            Project project = _db.CurrentProject;
            SiteFolder folder = project.SortedSiteFolders.First();
            foreach (XElement item in items)
            {
                // {StaticResource key} names an x:Array whose one element is the x:Static site type.
                string key = ((string)item.Attribute("CommandParameter")).Replace("{StaticResource ", "").TrimEnd('}');
                XElement array = tab.Descendants(Xaml + "Array").Single(a => (string)a.Attribute(Xaml + "Key") == key);
                object[] parameters = array.Elements(Xaml + "Static")
                    .Select(s => (object)Enum.Parse<enumSIIntersectionTypes>(((string)s.Attribute("Member")).Split('.').Last()))
                    .ToArray();

                // As commandSiteNew_Executed reads them: the type first, no orientation or leg count.
                var siteType = (enumSIIntersectionTypes)parameters[0];
                project.AddNewSite(siteType, null, null, folder, null);

                Site site = project.AllSites.Last();
                Assert.Equal(siteType, site.Sitetype);
                Assert.Same(folder, site.SiteFolder);
                Assert.NotEmpty(site.Legs);
                // Signals start with a sequence that has phases, which the phasing dialog opens on.
                if (site.IsSignals)
                    Assert.NotEmpty(site.SelectedSequenceForEditing.Phases);
            }
            Assert.Equal(items.Count, project.AllSites.Count());
        }
    }
}
