namespace AlroVex.SI.UI.TabItems
{
    #region Namespaces

    using System.Windows;
    using AlroVex.SI.Data;
    using AlroVex.SI.UI.Controls;

    #endregion Namespaces

    public partial class ProjectSummaryTabItem : ProjectBasedTabItem
    {
    }
}
