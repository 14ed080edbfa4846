namespace AlroVex.SI.Data
{
    public partial class SIProjectDB
    {
        /// <summary>
        /// Adds the project of this database (one per file) and saves it.
        /// </summary>
        public void CreateSIProject(string name)
        {
            var record = new AlroVex.SI.Entities.ProjectDB.Project();
            Add(record);
            _currentProject = null;

            Project project = CurrentProject;
            project.Name = name;
            project.UpdateModifiedInfo();
            project.AddNewSiteFolder();
            project.AddNewNetworkFolder(null);

            SaveChanges();
        }

    }
}
