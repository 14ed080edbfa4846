namespace AlroVex.SI.UI.TabItems
{
    /// <summary>
    /// A standard report tab of a scenario's outputs: its header is refreshed with the custom
    /// report headers when a site or network is renamed.
    /// </summary>
    public class ScenarioReportTabItem : StandardReportTabItem
    {
    }
}
