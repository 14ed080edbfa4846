namespace AlroVex.SI.Entities.ResourcesDB
{
    /// <summary>
    /// Stored record of the resource database: a site template (a site of a template project file
    /// in the resource folder).
    /// </summary>
    public partial class Repository_site
    {
        public string File_path { get; set; }
        public string Model_signature { get; set; }
        public string Name { get; set; }
        public int Repository_site_id { get; set; }
        public string Title { get; set; }
        public int Type { get; set; }
    }
}
