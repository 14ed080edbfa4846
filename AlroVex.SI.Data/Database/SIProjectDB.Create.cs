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
            Add(new AlroVex.SI.Entities.ProjectDB.Project { Name = name });
            _currentProject = null;

            Project project = CurrentProject;
            project.UpdateModifiedInfo();
            project.AddNewSiteFolder();
            project.AddNewNetworkFolder();
            SaveChanges();
        }
    }
}
