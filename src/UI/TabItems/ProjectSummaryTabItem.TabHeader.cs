/*
 * Supplies fixed header and tooltip text for the project summary tab as two read-only string
 * properties.
 */
using System.Diagnostics.CodeAnalysis;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;
using System.Windows;
using System.Windows.Controls;


namespace AlroVex.SI.UI.TabItems
{
    /// <summary>
    /// Interaction logic for ProjectSummaryTabItem.xaml
    /// </summary>
    [ExcludeFromCodeCoverage]
    public partial class ProjectSummaryTabItem : ProjectBasedTabItem
    {
        /// <summary>
        /// Has no setter and returns the same literal on every read, so the header can't change at
        /// runtime.
        /// </summary>
        public string TabHeader => "Project summary";
        public string TabToolTip => "View aggregate outputs for the project";
    }
}
