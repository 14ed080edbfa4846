using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using Xunit;

namespace RALTELOR.Tests.Ribbon
{
    /// <summary>
    /// The site tab's New and Convert menus, read from their XAML: each item sends the [site type]
    /// array its handler reads, and the project makes (or converts to) a site of that type.
    /// </summary>
    public class SiteSetupRibbonTests : IDisposable
    {
        private static readonly XNamespace Xaml = "http://schemas.microsoft.com/winfx/2006/xaml";
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "raltelor-ribbon-" + Guid.NewGuid().ToString("N"));
        private SIProjectDB _db;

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

        /// <summary>
        /// The parameters the items of the command's menu send, in menu order.
        /// </summary>
        private static List<object[]> MenuParameters(string command)
        {
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "RALTELOR.sln"))) dir = dir.Parent;
            XDocument tab = XDocument.Load(Path.Combine(dir.FullName, "src", "UI", "Ribbon", "SiteSetupRibbonTab.xaml"));

            var items = tab.Descendants().Where(e => e.Name.LocalName == "RibbonMenuItem" && ((string)e.Attribute("Command")).Contains(command)).ToList();
            Assert.NotEmpty(items);
            // {StaticResource key} names an x:Array whose one element is the x:Static site type.
            return items.Select(item =>
            {
                string key = ((string)item.Attribute("CommandParameter")).Replace("{StaticResource ", "").TrimEnd('}');
                XElement array = tab.Descendants(Xaml + "Array").Single(a => (string)a.Attribute(Xaml + "Key") == key);
                return array.Elements(Xaml + "Static")
                    .Select(s => (object)Enum.Parse<enumSIIntersectionTypes>(((string)s.Attribute("Member")).Split('.').Last()))
                    .ToArray();
            }).ToList();
        }

        [Fact]
        public void EachNewItemMakesASiteOfItsType()
        {
            List<object[]> items = MenuParameters("SiteNewCommand");
            Project project = _db.CurrentProject;
            SiteFolder folder = project.SortedSiteFolders.First();
            foreach (object[] parameters in items)
            {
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

        [Fact]
        public void ConvertItemsTurnAGiveWaySiteIntoSignalsAndSignalsIntoARoundabout()
        {
            // As commandSiteConvert_Executed reads them: the type first, no orientation. Its case
            // labels name signals Traffic_signals.
            List<enumSIIntersectionTypes> types = MenuParameters("SiteConvertCommand").Select(p => (enumSIIntersectionTypes)p[0]).ToList();
            Assert.Contains(enumSIIntersectionTypes.Traffic_signals, types);
            Assert.Contains(enumSIIntersectionTypes.Roundabout, types);
            Project project = _db.CurrentProject;
            SiteFolder folder = project.SortedSiteFolders.First();
            var converted = new List<string>();
            foreach ((enumSIIntersectionTypes from, enumSIIntersectionTypes to) in new[] { (enumSIIntersectionTypes.GivewayYield, enumSIIntersectionTypes.Traffic_signals), (enumSIIntersectionTypes.Signalised, enumSIIntersectionTypes.Roundabout) })
            {
                project.AddNewSite(from, SIResourceManager.StandardLeftModel, null, folder, 4);
                Site site = project.AllSites.Last();
                site.SortedExistingMovVehODs.First().ExistingMovVehODMCs.Single(m => m.MC_class == 1).Volume = 400;
                List<Site> before = project.AllSites.ToList();
                project.ConvertSites(new List<Site> { site }, to, null, 1, 0, 1, enumSIIDSeparatorOptions.None);
                converted.Add(project.AllSites.Except(before).Single().Name);
            }
            _db.SaveChanges();
            string file = _db.DatabaseFileName;
            _db.Dispose();
            _db = SIProjectDB.OpenSIProjectDB(file);

            Site signals = _db.CurrentProject.AllSites.Single(s => s.Name == converted[0]);
            Site roundabout = _db.CurrentProject.AllSites.Single(s => s.Name == converted[1]);
            Assert.True(signals.IsSignals);
            Assert.Equal(2, signals.SelectedSequenceForEditing.Phases.Count);
            Assert.True(roundabout.IsRoundabout);
            foreach (Site site in new[] { signals, roundabout })
            {
                Assert.Equal(400f, site.SortedExistingMovVehODs.First().ExistingMovVehODMCs.Single(m => m.MC_class == 1).Volume);
                AsyncCompletedEventArgs completion = null;
                site.SIDRUNSiteProcessingComplete += (s, e) => completion = e;
                site.Process();
                Assert.Null(completion.Error);
            }
        }
    }
}
