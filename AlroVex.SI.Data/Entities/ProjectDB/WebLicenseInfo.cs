namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a web licence checked out while the project is open.
    /// </summary>
    public partial class WebLicenseInfo
    {
        public int WebLicenseInfo_id { get; set; }
    }
}
