/*
 * Gives the nested CellSortInfo helper of ProjectSummaryTabItem a sort direction, declared in a
 * separate partial part.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Classes;
using AlroVex.GUIResources.Classes;
using AlroVex.GUIResources.Controls;

namespace AlroVex.SI.UI.TabItems
{
    public partial class ProjectSummaryTabItem : ProjectBasedTabItem
    {
        private partial class CellSortInfo
        {
            /// <summary>
            /// Holds either ascending or descending order.
            /// </summary>
            public ListSortDirection direction;
        }
    }
}
