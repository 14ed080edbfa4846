namespace AlroVex.SI.Data
{
    public partial class SIProjectDB
    {
        /// <summary>
        /// Adds the project of this database (one per file), with its first site folder and
        /// network folder, and saves it.
        /// </summary>
        public void CreateSIProject(string name)
        {
            var record = new AlroVex.SI.Entities.ProjectDB.Project { Name = name };
            record.SiteFolders.Add(new AlroVex.SI.Entities.ProjectDB.SiteFolder { Position = 0, Project = record });
            record.NetworkFolders.Add(new AlroVex.SI.Entities.ProjectDB.NetworkFolder { Position = 0, Project = record });
            Add(record);
            _currentProject = null;

            SaveChanges();
        }
    }
}
