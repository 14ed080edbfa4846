using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using AlroVex.SI.Convert.SIP;
using V9 = AlroVex.SI.Convert.SIP.DataV9;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using RALTELOR.Tests.Resources;
using Xunit;

namespace RALTELOR.Tests.DataModel
{
    /// <summary>
    /// Site control types and continuous lanes as the first commit's readers number them: the V9
    /// project reader and importer (signals 0, roundabout 1) and the lane control 4.
    /// </summary>
    public partial class SiteTests
    {
        [Fact]
        public void NewSitesHoldTheControlTypesOfTheV9ReaderAndConvertedKeepTheirControlAndProcess()
        {
            // New signalised, roundabout, two-way and all-way stop sites, saved: the V9 reader, as
            // the conversion of an old project runs it, reads signals as control type 0 (the
            // importer's phase timing, the route display's signalised test) and the roundabout as
            // 1; converted, each keeps its control and the signals and roundabout process.
            AddSite();
            foreach (enumSIIntersectionTypes type in new[] { enumSIIntersectionTypes.Roundabout, enumSIIntersectionTypes.TwoWayStop, enumSIIntersectionTypes.AllWayStop })
                Project.AddNewSite(type, SIResourceManager.StandardLeftModel, null, Project.SortedSiteFolders.First(), 4);
            // An old project's approach lanes each hold a lane movement to every exit lane.
            foreach (Leg[] legs in Project.AllSites.Select(s => s.Legs.ToArray()))
                foreach (Lane approach in legs.SelectMany(l => l.ApproachLanes))
                    foreach (Lane exit in legs.SelectMany(l => l.ExitLanes).Where(e => !approach.Lane_movements_as_SourceLane.Any(m => m.DestinationLane == e)).ToList())
                        new Lane_movement { SourceLane = approach, DestinationLane = exit };
            _db.SaveChanges();
            using (V9.SIP9DB old = V9.SIP9DB.OpenSIProjectDB(_db.DatabaseFileName))
                Assert.Equal(new[] { (true, false), (false, true), (false, false), (false, false) },
                    old.CurrentProject.SortedSites.Select(s => (s.Sitecontroltype == 0, s.IsRoundabout)));

            var importer = new SIPImporter { SourceFilename = _db.DatabaseFileName, ConvertedFilename = Path.Combine(_folder, "converted.sip") };
            AsyncCompletedEventArgs error = null;
            importer.ConversionError += (s, e) => error = e;
            importer.StartConversionV9();
            Assert.Null(error?.Error);
            using (SIProjectDB converted = SIProjectDB.OpenSIProjectDB(importer.ConvertedFilename, false))
            {
                Site[] sites = converted.CurrentProject.SortedSiteFolders.SelectMany(f => f.SortedSites).ToArray();
                Assert.Equal(new[] { (true, false, false), (false, true, false), (false, false, true), (false, false, true) },
                    sites.Select(s => (s.IsSignals, s.IsRoundabout, s.IsSignControlled)));
                Assert.All(sites.Take(2), site =>
                {
                    AsyncCompletedEventArgs completion = null;
                    site.SIDRUNSiteProcessingComplete += (s, e) => completion = e;
                    site.Process();
                    Assert.Null(completion.Error);
                });
            }
        }

        [Fact]
        public void ALaneSetToContinuousInTheGeometryDialogIsContinuousToItsReaders()
        {
            // The Geometry dialog's lane control item named Continuous, set on the south approach
            // lane: the leg and the lane's movements are continuous to the data model (the staged
            // crossing, the Priorities dialog, the coordination pages), and the V9 reader the
            // conversion runs finds the continuous lane; the site pages test the same number.
            XElement item = XDocument.Load(Path.Combine(ResourceKeysTests.RepoRoot(), "src", "UI", "Windows", "GeometryDialog.xaml")).Descendants()
                .First(e => ((string)e.Attribute("SelectedValue") ?? "").StartsWith("{Binding Control_type,")).Elements()
                .Single(i => Strings.GetString(Regex.Match((string)i.Attribute("Content"), @"\{DynamicResource (\w+)\}").Groups[1].Value) == "Continuous");
            int continuous = (int)item.Descendants().Single(t => t.Name.LocalName == "Int32");
            Site site = AddSite();
            Leg south = site.Legs.Single(l => l.Orientation == enumSILegOrientations.South);
            south.SortedApproachLanes.Single().Control_type = continuous;

            Assert.True(south.HasNonSlipContinuous);
            Assert.All(site.SortedExistingMovVehODs.Where(m => m.Origin == enumSILegOrientations.South), m => Assert.True(m.HasContinuousControl && !m.HasNonContinuousControl));
            string page = File.ReadAllText(Path.Combine(ResourceKeysTests.RepoRoot(), "src", "UI", "ReportFragments", "SiteReportFragments", "SiteUninterruptedFlowStatsFlowDoc.xaml.cs"));
            Assert.Equal(int.Parse(Regex.Match(page, @"Any\(l => l\.Control_type == (\d+)\)").Groups[1].Value), continuous);
            _db.SaveChanges();
            using (V9.SIP9DB old = V9.SIP9DB.OpenSIProjectDB(_db.DatabaseFileName))
                Assert.Equal(new[] { (int)enumSILegOrientations.South }, old.CurrentProject.SortedSites.Single().SortedLegs.Where(l => l.HasNonSlipContinuous).Select(l => l.Orientation));
        }
    }
}
