/*
 * Handles the events of an assignment control: two type-ahead search boxes that open popups of
 * matching suggestions, a custom column sort for the OD grid, a filter for its collection view,
 * and a one-time zoom fit. The OD search matches rows of dataODTable by the start of their origin
 * zone name. The zone search matches AssignVolumeBin.SortedZones by the start of their name.
 * Picking a zone suggestion writes its name into the box, calls FindZone and closes the popup. The
 * custom sort only takes effect once control_Loaded has hooked SortHandler to the grid's Sorting
 * event, and the filter reads ShowZeroVolumes and the two zone filter sets kept elsewhere in the
 * class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.Data;
using AlroVex.GUIResources.Controls;
using System.Windows.Media.Media3D;
using System.Windows.Data;

namespace AlroVex.SI.UI.Controls
{
    public partial class AssignODSelectorControl : UserControl, INotifyPropertyChanged
    {
        #region Events

        private void lbSuggestionZone_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (lbSuggestionZone.ItemsSource is null) return;
            // Setting SelectedIndex to -1 when the list is refilled raises this event with no
            // selected item, and the pattern check makes that a no-op.
            if (lbSuggestionZone.SelectedItem is not AssignZone c) return;

            txtBoxSearchZone.Text = c.Name;
            FindZone(c);
            popupSuggestionZone.IsOpen = false;
        }

        private void txtBoxSearch_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (dataODTable.ItemsSource is null) return;

            // Blank or whitespace text empties and hides the popup rather than matching every row.
            if (string.IsNullOrWhiteSpace(txtBoxSearch.Text))
            {
                lbSuggestion.ItemsSource = null;
                popupSuggestion.IsOpen = false;
                return;
            }

            string search = txtBoxSearch.Text;
            var suggestionList = new List<DataItemZoneOD>();
            suggestionList.Clear();

            // Both sides are upper-cased, so the match ignores case: typing "ab" matches an origin
            // named "Abbey".
            foreach (DataItemZoneOD d in dataODTable.ItemsSource)
                if (d.OriginZoneName.ToUpper().StartsWith(search.ToUpper()))
                {
                    if (string.IsNullOrEmpty(txtBoxSearch.Text) || string.IsNullOrWhiteSpace(txtBoxSearch.Text)) continue;
                    suggestionList.Add(d);
                }

            if (suggestionList.Count > 0)
            {
                // The query is deferred and runs when the list box enumerates it, so suggestions
                // come out ordered by origin name, then destination name.
                lbSuggestion.ItemsSource = from i in suggestionList
                                           orderby
                                               i.OriginZoneName,
                                               i.DestinationZoneName
                                            select i;
                // Clearing the selection means the freshly filled popup opens with nothing picked.
                lbSuggestion.SelectedIndex = -1;
                popupSuggestion.IsOpen = true;
            }
            else
            {
                lbSuggestion.ItemsSource = null;
                popupSuggestion.IsOpen = false;
            }
        }

        private void txtBoxSearch_LostFocus(object sender, RoutedEventArgs e)
        {
            popupSuggestion.IsOpen = false;
        }

        private void txtBoxSearchZone_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (AssignVolumeBin.SortedZones is null) return;
            
            if (string.IsNullOrWhiteSpace(txtBoxSearchZone.Text))
            {
                lbSuggestionZone.ItemsSource = null;
                popupSuggestionZone.IsOpen = false;
                return;
            }

            string search = txtBoxSearchZone.Text;
            var suggestionListZone = new List<AssignZone>();
            suggestionListZone.Clear();

            // Same prefix match as the OD search, but over the zone list and ordered by name only.
            foreach (AssignZone d in AssignVolumeBin.SortedZones)
                if (d.Name.ToUpper().StartsWith(search.ToUpper()))
                {
                    if (string.IsNullOrEmpty(txtBoxSearchZone.Text) || string.IsNullOrWhiteSpace(txtBoxSearchZone.Text)) continue;
                    suggestionListZone.Add(d);
                }

            if (suggestionListZone.Count > 0)
            {
                lbSuggestionZone.ItemsSource = from i in suggestionListZone
                                               orderby i.Name
                                               select i;
                lbSuggestionZone.SelectedIndex = -1;
                popupSuggestionZone.IsOpen = true;
            }
            else
            {
                lbSuggestionZone.ItemsSource = null;
                popupSuggestionZone.IsOpen = false;
            }
        }

        private void txtBoxSearchZone_LostFocus(object sender, RoutedEventArgs e)
        {
            popupSuggestionZone.IsOpen = false;
        }

        private void layoutContainer_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Acts only when the previous size was 0 by 0, i.e. the first layout pass, so later
            // resizes leave the zoom unchanged.
            if (e.PreviousSize.Height != 0 || e.PreviousSize.Width != 0) return;
            if (ZoomControl is not null) ZoomControl.ScaleToFit();
        }

        private void control_Loaded(object sender, RoutedEventArgs e)
        {
            dataODTable.Sorting += new DataGridSortingEventHandler(SortHandler);
        }

        private void SortHandler(object sender, DataGridSortingEventArgs e)
        {
            // A column with no sort direction yet becomes Ascending, because null is not
            // Ascending; each further click flips the direction.
            var column = e.Column;
            // Prevent the built-in sort from sorting ODs
            e.Handled = true;

            // If OD list, then perform multi-sort
            ListCollectionView lcv = CollectionViewSource.GetDefaultView(((DataGrid)sender).ItemsSource) as ListCollectionView;
            // If the view is not a ListCollectionView, nothing sorts at all, since Handled is
            // already true.
            if (lcv is not null)
            {
                // Toggle the column's sort direction:
                column.SortDirection = e.Column.SortDirection == ListSortDirection.Ascending ? ListSortDirection.Descending : ListSortDirection.Ascending;

                var sortDirAsc = column.SortDirection == System.ComponentModel.ListSortDirection.Ascending;

                // Then perform the extended sort:
                var sortPaths = new List<string>(){column.SortMemberPath};
                // All keys share the clicked column's direction. Clicking a column "X" sorts by X,
                // OriginZoneID, DestinationZoneID; clicking OriginZoneID sorts by OriginZoneID,
                // DestinationZoneID.
                var sortDirs = new List<bool>(){sortDirAsc};

                // Second & third sort criteria: for non-zone columns, sort by zone
                if (!sortPaths.Contains("OriginZoneID")) { sortPaths.Add("OriginZoneID"); sortDirs.Add(sortDirAsc); }
                if (!sortPaths.Contains("DestinationZoneID")) { sortPaths.Add("DestinationZoneID"); sortDirs.Add(sortDirAsc); }

                // Sort using these the sort flags:
                lcv.CustomSort = new Classes.AlphanumericComparer(sortPaths.ToArray(), sortDirs.ToArray());
            }
        }

        private void cvsODList_Filter(object sender, FilterEventArgs e)
        {
            var include = true;
            // Items that are not rows return without touching Accepted, so they keep its default
            // of true.
            if (e.Item is not DataItemZoneOD row) return;

            // Filter out zero volumes if requested
            if (!ShowZeroVolumes && row.TripVolume <= 0.01) include = false;

            // Filter out origin zones not specified by user, if any
            if (OriginZoneFilter is not null && OriginZoneFilter.Count > 0 && !OriginZoneFilter.Contains(row.OriginZone)) include = false;

            // Filter out destination zones not specified by user, if any
            if (DestZoneFilter is not null && DestZoneFilter.Count > 0 && !DestZoneFilter.Contains(row.DestinationZone)) include = false;

            // The tests combine as AND: failing any one excludes the row. Volumes up to 0.01 count
            // as zero, so 0.005 is hidden too. A null or empty zone filter set puts no limit on
            // that side.
            e.Accepted = include;
        }

        #endregion
    }
}
