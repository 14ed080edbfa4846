using System.Windows.Controls;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.ReportFragments.SiteReportFragments
{
    /// <summary>
    /// Interaction logic for IntersectionMovementDisplayFlowDoc.xaml
    /// </summary>
    public partial class SiteMovementDisplayFlowDoc : BaseSiteOutputFlowDocument
    {
    }

    /// <summary>
    /// This is a short table that is used to configure the columns that are to be displayed for  each movement display. It provides an
    /// association between the display name, the column nme, the title (via a key) and the column specific format.
    /// 
    /// NOTE: The column names are the actual column names in the Output_movement_vehicle_od table and should not be changed.
    /// </summary>
    internal class MovementDisplayDefinition
    {
        /// <summary>
        /// Stores the four values as given, with no checks: null or empty strings are kept as they
        /// are, and nothing stops two definitions sharing a display or column.
        /// </summary>
        internal MovementDisplayDefinition(enumSIResourcesMovementDisplays display, string columnName, string titleKey, string numberFormat)
        {
            Display = display;
            ColumnName = columnName;
            TitleKey = titleKey;
            NumberFormat = numberFormat;
        }

        internal enumSIResourcesMovementDisplays Display { get; private set; }

        /// <summary>
        /// Used as a column name to look up results, so it must match a column in that table
        /// exactly, including case where the lookup is case-sensitive.
        /// </summary>
        internal string ColumnName { get; private set; }

        internal string TitleKey { get; private set; }

        /// <summary>
        /// Standard .NET numeric format string; an invalid one fails only when a value is
        /// formatted.
        /// </summary>
        internal string NumberFormat { get; private set; }
    }
}
