namespace AlroVex.SI.UI.Windows
{
    public enum enumSIUIDataComparisonProjectSourceOptions
    {
        OtherProject,
        CurrentProject,
        ThisProject
    }

    public enum enumSIUIDataComparisonSelectFromOptions
    {
        IsolatedSites,
        NetworkSites,
        SiteFile,
        NotSelected
    }
}
