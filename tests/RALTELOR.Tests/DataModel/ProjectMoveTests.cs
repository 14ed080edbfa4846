using System.Collections.Generic;
using System.IO;
using System.Linq;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using Xunit;

namespace RALTELOR.Tests.DataModel
{
    /// <summary>
    /// The moves a drop in the site pane makes: Move To another folder, then Move Up to its place.
    /// </summary>
    public partial class NetworkTests
    {
        [Fact]
        public void ASiteMovedToAnotherFolderAndUpShowsThereAndIsReadBackThere()
        {
            Project project = _db.CurrentProject;
            SiteFolder first = project.SortedSiteFolders.Single();
            SiteFolder other = project.AddNewSiteFolder("Other");
            var notices = new List<string>();
            first.PropertyChanged += (s, e) => notices.Add("first " + e.PropertyName);
            other.PropertyChanged += (s, e) => notices.Add("other " + e.PropertyName);
            project.ProjectEvent += (s, e) => notices.Add(e.eventtype.ToString());

            project.MoveSitesToFolder(new[] { SiteNamed("Second St") }, other);
            project.MoveSitesToFolder(new[] { SiteNamed("First St") }, other);
            Assert.Contains("first SortedSites", notices);
            Assert.Empty(first.SortedSites);
            notices.Clear();
            // The Move Up commands and the drop pass true to move up.
            project.MoveSite(SiteNamed("First St"), true);
            // The main window saves on the folder move event a site move raises.
            Assert.Contains(enumSIProjectEventType.SiteFolderMove.ToString(), notices);
            project.MoveSiteFolder(other, true);

            Assert.Equal(new[] { "First St", "Second St" }, other.SortedSites.Select(s => s.Name));
            Assert.Equal(new[] { other, first }, project.SortedSiteFolders);
            Assert.Contains("other SortedSites", notices);

            string projectFile = Path.Combine(_folder, "project.sip");
            _db.Save(projectFile);
            using (SIProjectDB reopened = SIProjectDB.OpenSIProjectDB(projectFile, true))
            {
                SiteFolder top = reopened.CurrentProject.SortedSiteFolders.First();
                Assert.Equal("Other", top.Name);
                Assert.Equal(new[] { "First St", "Second St" }, top.SortedSites.Select(s => s.Name));
            }
        }
    }
}
