namespace AlroVex.SI.Data
{
    /// <summary>
    /// Writes project files.
    /// </summary>
    public static class ProjectFileManager
    {
        /// <summary>
        /// Saves the project database and writes it to the project file filename.
        /// </summary>
        public static SaveResult SaveProjectFile(SIProjectDB projectDB, string filename)
        {
            return projectDB.TrySave(filename);
        }
    }
}
