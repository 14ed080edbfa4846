using System.Windows;
using System.Windows.Controls;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.Graphics;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Windows;

namespace AlroVex.SI.UI.TabItems
{
    public partial class ProjectSummaryTabItem
    {
        /// <summary>
        /// Class to store detail of cell names 
        /// </summary>
        private partial class CellSortInfo
        {
            /// <summary>
            /// Reads and writes sortingMode directly with no conversion, so a null assigned here comes
            /// back unchanged.
            /// </summary>
            public string sortingName
            {
                get { return sortingMode; }
                set { sortingMode = value; }
            }
        }

        /// <summary>
        /// class to store information on how to sort the datagrid
        /// </summary>
        private class SortingSetting
        {
            /// <summary>
            /// Starts at 0 until set, and nothing here checks the value, so it can hold an index
            /// with no matching column.
            /// </summary>
            int selectedField;
            /// <summary>
            /// Starts false, so a new SortingSetting sorts in descending order until isAscending is
            /// set.
            /// </summary>
            bool ascending;


            /// <summary>
            /// Passes straight through to selectedField, so negative or out-of-range values are
            /// stored as given.
            /// </summary>
            public int sortingField
            {
                get
                {
                    return selectedField;
                }
                set
                {
                    selectedField = value;
                }
            }

            public bool isAscending
            {
                get
                {
                    return ascending;
                }
                set
                {
                    ascending = value;
                }
            }
        }
    }
}
