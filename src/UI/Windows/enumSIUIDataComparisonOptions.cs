namespace AlroVex.SI.UI.Windows
{
    public enum enumSIUIDataComparisonProjectSourceOptions
    {
        CurrentProject = 0,
        OtherProject = 1,
        ThisProject = CurrentProject
    }

    public enum enumSIUIDataComparisonSelectFromOptions
    {
        IsolatedSites,
        NetworkSites,
        SiteFile,
        NotSelected
    }
}
