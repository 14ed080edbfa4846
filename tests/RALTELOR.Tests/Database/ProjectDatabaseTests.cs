using System;
using System.IO;
using System.Linq;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using Microsoft.Data.Sqlite;
using Xunit;
using Records = AlroVex.SI.Entities.ProjectDB;

namespace RALTELOR.Tests.Database
{
    public class ProjectDatabaseTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "raltelor-db-" + Guid.NewGuid().ToString("N"));

        public ProjectDatabaseTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        private string FilePath(string name)
        {
            return Path.Combine(_folder, name);
        }

        [Fact]
        public void ASiteSavedIntoTheProjectFileIsReadBackOnReopen()
        {
            string working = FilePath("working.sip");
            string projectFile = FilePath("project.sip");

            using (SIProjectDB db = SIProjectDB.CreateAndOpenSIProjectDB(working))
            {
                db.CreateSIProject("Junctions");
                var project = db.Set<Records.Project>().Single();
                var folder = project.SiteFolders.Single();
                var site = new Records.Site { Name = "Main St", Project = project, SiteFolder = folder };
                project.Sites.Add(site);
                folder.Sites.Add(site);

                db.Save(projectFile);
                Assert.True(db.IsModified);
            }

            using (SIProjectDB reopened = SIProjectDB.OpenSIProjectDB(projectFile, true))
            {
                Assert.NotNull(reopened.CurrentProject);
                var project = reopened.Set<Records.Project>().Local.Single();
                Assert.Equal("Junctions", project.Name);
                // The loaded records are joined up: the site is found through its folder.
                Assert.Equal("Main St", project.SiteFolders.Single().Sites.Single().Name);
                Assert.Single(project.NetworkFolders);
            }
        }

        [Fact]
        public void CancelEditUndoesTheChangesSinceTheLastSave()
        {
            using (SIProjectDB db = SIProjectDB.CreateAndOpenSIProjectDB(FilePath("edit.sip")))
            {
                db.CreateSIProject("Before");
                var project = db.Set<Records.Project>().Local.Single();

                db.BeginEdit();
                project.Name = "After";
                project.Sites.Add(new Records.Site { Name = "New", Project = project });
                db.CancelEdit();

                Assert.Equal("Before", project.Name);
                db.SaveChanges();
                Assert.Empty(db.Set<Records.Site>().AsEnumerable());
            }
        }

        [Theory]
        [InlineData("missing", typeof(FileNotFoundException))]
        [InlineData("damaged", typeof(SqliteException))]
        [InlineData("foreign", typeof(SIIncompatibleException))]
        public void OpeningAFileThatIsNoProjectFails(string kind, Type expected)
        {
            string file = FilePath(kind + ".sip");
            if (kind == "damaged")
            {
                File.WriteAllText(file, "This is not a database file, though it is long enough to look like one to a reader.");
            }
            else if (kind == "foreign")
            {
                using (var connection = new SqliteConnection("Data Source=" + file + ";Pooling=False"))
                {
                    connection.Open();
                    using (var command = connection.CreateCommand())
                    {
                        command.CommandText = "CREATE TABLE Other (Other_id INTEGER PRIMARY KEY)";
                        command.ExecuteNonQuery();
                    }
                }
            }

            Exception error = Record.Exception(() => SIProjectDB.OpenSIProjectDB(file, true));

            Assert.IsType(expected, error);
        }

        [Fact]
        public void AModelFileHoldsTheModelWithItsRecords()
        {
            var record = new AlroVex.SI.Entities.ResourcesDB.Model { Name = "Standard", Signature = "S-1" };
            record.Model_legs.Add(new AlroVex.SI.Entities.ResourcesDB.Model_leg { Approach_distance = 500f, Model = record });
            string file = FilePath("model.db");

            SIResourceManager.WriteModelToFile(new Model(record), file);
            Model loaded = SIResourceManager.LoadModelFromFile(file);

            Assert.Equal("S-1", loaded.Signature);
            Assert.Equal(500f, loaded.Model_legs.Single().Approach_distance);
            Assert.Same(loaded, loaded.Model_legs.Single().Model);
        }

        [Fact]
        public void StoredDatesReadBackAsTheSameUtcTime()
        {
            var local = new DateTime(2024, 3, 5, 14, 30, 15, DateTimeKind.Local);

            DateTime read = SIResourcesDB.ParseStringToUtcDateTime(SIResourcesDB.ConvertDateTimeToString(local));

            Assert.Equal(DateTimeKind.Utc, read.Kind);
            Assert.Equal(local.ToUniversalTime(), read);
        }

        [Theory]
        [InlineData(nameof(SIResourceManager.StandardLeftModel), true, 0, false)]
        [InlineData(nameof(SIResourceManager.NewSouthWalesModel), true, 0, false)]
        [InlineData(nameof(SIResourceManager.NewZealandModel), true, 0, false)]
        [InlineData(nameof(SIResourceManager.StandardRightModel), false, 0, false)]
        [InlineData(nameof(SIResourceManager.USHCMMetricModel), false, 0, true)]
        [InlineData(nameof(SIResourceManager.USHCMUSUnitsModel), false, 1, true)]
        public void TheResourceDatabaseHoldsTheStandardModelsASiteIsMadeFrom(string name, bool driveOnLeft, int units, bool hcm)
        {
            var model = (Model)typeof(SIResourceManager).GetProperty(name).GetValue(null);

            Assert.Same(model, SIResourceManager.GetModel(model.Signature));
            Assert.False(model.Usermodel);
            Assert.Equal(driveOnLeft, model.ModelSite.Driveonleft);
            Assert.Equal(units, model.ModelSite.Units);
            Assert.Equal(hcm, model.ModelSite.Hcm);
            Assert.NotNull(model.ModelSiteModelSetting);
            Assert.NotNull(model.ModelSiteParameter);
            Assert.Contains(model.SortedModelMovementClasses, m => m.MC_class == 2 && m.Is_included);
            Assert.Contains(model.SortedModelMovementClasses, m => m.MC_class == 1 && m.Is_included);
        }

        [Fact]
        public void TheResourceDatabaseHoldsAUserModelOfEachStandardModelAndTemplatesWhoseFileHoldsTheirSiteAndNetwork()
        {
            // The Manage tab's model commands work on user models: one is made from each standard model.
            var standard = SIResourceManager.Models.Where(m => !m.Usermodel).ToList();
            Assert.Equal(standard.Select(m => m.Model_id), SIResourceManager.Models.Where(m => m.Usermodel).Select(m => m.Base_model_id));

            // The template dialogs list, for the model of the first start, the templates of their
            // default type and group, and import by name the site and network of the file the
            // template names in the resource folder.
            string signature = standard.First().Signature;
            Repository_site site = SIResourceManager.RepositorySites.Single(t => t.Type == (int)enumSITemplateTypes.SITE_BLANK && t.Model_signature == signature);
            Repository_network network = SIResourceManager.RepositoryNetworks.Single(t => t.Repository_network_networkgroups.Any(g => g.Networkgroup_id == (int)enumSINetworkTemplateGroups.MimeviaMainNetworksTemplates) && t.ModelSignature == signature);
            Assert.Equal(site.File_path, network.File_path);
            string file = FilePath("template.sip");
            File.Copy(Path.Combine(SIResourceManager.ResourceDatabaseFolder, site.File_path), file);
            using (SIProjectDB db = SIProjectDB.OpenSIProjectDB(file, false))
            {
                Site templateSite = db.CurrentProject.AllSites.Single(s => s.Name == site.Name);
                Assert.Equal(signature, templateSite.Model.Signature);
                Assert.Contains(db.CurrentProject.AllNetworks.Single(n => n.Name == network.Name).SortedNetworkSites, ns => ns.Site == templateSite);
            }
        }
    }
}
