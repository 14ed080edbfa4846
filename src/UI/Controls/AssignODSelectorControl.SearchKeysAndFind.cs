/*
 * Lets the user search for and locate zones and origin-destination pairs in a selector that can
 * show a layout, a table or a matrix. Pressing Enter in a search box or its suggestion list, or
 * changing the pair list's selection, leads to FindZone or FindZoneOD. Those methods act according
 * to the current DisplayMode. AdjustSelections and UpdateSelections keep the shared ODSelection
 * and the IsSelected flags of the list and matrix items in step, and the view radio buttons switch
 * DisplayMode once the control has loaded.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Extension;

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// Interaction logic for AssignODSelectorControl.xaml
    /// </summary>
    public partial class AssignODSelectorControl : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// When ODList and ODSelection both exist, every OD item and the layout are given the same
        /// selection object. When ODList is null, InitialiseData runs instead and no selection is
        /// pushed in this call. A list with a null selection leaves everything unchanged.
        /// </summary>
        private void AdjustSelections()
        {
            if (ODList != null)
            {
                if (ODSelection != null)
                {
                    foreach (var od in ODList)
                    {
                        od.ODSelection = ODSelection;
                    }
                    Layout.ODSelection = ODSelection;
                }
            }
            else
            {
                InitialiseData();
            }
        }
        /// <summary>
        /// Wrapper over the dependency property, so bindings and styles that use
        /// AssignVolumeBinProperty see the same value.
        /// </summary>
        public AssignVolumeBin AssignVolumeBin
        {
            get { return (AssignVolumeBin)GetValue(AssignVolumeBinProperty); }
            set
            {
                SetValue(AssignVolumeBinProperty, value);
            }
        }
        public void RefreshDisplays()
        {
        }
        public AssignODSelectorControl()
        {
            InitializeComponent();

            // Set after InitializeComponent so the named elements exist; the control always starts
            // in the layout view.
            DisplayMode = enumSIODSelectorDisplayMode.Layout;
        }
        private void viewButton_Checked(object sender, RoutedEventArgs e)
        {
            // The IsLoaded check ignores Checked events that fire while the markup is still being
            // applied. An unknown button name leaves the mode as it is, but both trip filter
            // summaries are still refreshed.
            if (sender is RadioButton rb && ODSelectorControl.IsLoaded)
            {
                switch (rb.Name)
                {
                    case "layoutViewButton":
                        DisplayMode = enumSIODSelectorDisplayMode.Layout;
                        break;
                    case "tableViewButton":
                        DisplayMode = enumSIODSelectorDisplayMode.Table;
                        break;
                    case "gridViewButton":
                        DisplayMode = enumSIODSelectorDisplayMode.Matrix;
                        break;
                    default:
                        break;
                }
                cmbtripFilterOrigin.UpdateSummary();
                cmbtripFilterDest.UpdateSummary();
            }
        }
        /// <summary>
        /// A pair counts as selected when any selection item has the same origin and destination
        /// zones, not the same object. For example, a selection holding only (A,B) selects the
        /// A-to-B item but not the B-to-A item.
        /// </summary>
        public void UpdateSelections()
        {
            if (ODSelection != null)
            {
                foreach (var dataZoneOD in ODList)
                {
                    dataZoneOD.IsSelected = ODSelection.AssignZoneODSelectionItems.Any(od => od.OriginZone == dataZoneOD.OriginZone && od.DestinationZone == dataZoneOD.DestinationZone);
                }
                // The matrix rows are flattened into their cell items, so both the table list and
                // the matrix show the same selection state.
                foreach (var dataZoneOD in ODMatrix.SelectMany(od => od.DataZoneODs))
                {
                    dataZoneOD.IsSelected = ODSelection.AssignZoneODSelectionItems.Any(od => od.OriginZone == dataZoneOD.OriginZone && od.DestinationZone == dataZoneOD.DestinationZone);
                }
            }
        }
        /// <summary>
        /// Enter acts only when exactly one suggestion is left. With zero or several suggestions
        /// the key is still marked handled, so nothing else reacts to it.
        /// </summary>
        private void txtBoxSearch_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                if (lbSuggestion.Items.Count == 1)
                {
                    // If this changes the selection and the list has an ItemsSource,
                    // lbSuggestion_SelectionChanged also fires, filling the text, locating the
                    // pair and closing the popup.
                    lbSuggestion.SelectedItem = lbSuggestion.Items[0];
                    // The zone search box has its own list. The "as" cast skips any item that is
                    // not a pair.
                    DataItemZoneOD zone = lbSuggestion.SelectedItem as DataItemZoneOD;
                    if (zone != null)
                    {
                        FindZoneOD(zone);
                    }
                }
                e.Handled = true;
            }
        }
        /// <summary>
        /// Same rule as the pair search box: the sole remaining zone suggestion is located, and
        /// Enter is always consumed.
        /// </summary>
        private void txtBoxSearchZone_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                if (lbSuggestionZone.Items.Count == 1)
                {
                    lbSuggestionZone.SelectedItem = lbSuggestionZone.Items[0];
                    AssignZone zone = lbSuggestionZone.SelectedItem as AssignZone;
                    if (zone != null)
                    {
                        FindZone(zone);
                    }
                }
                e.Handled = true;
            }
        }

        /// <summary>
        /// Enter uses the item already highlighted in the list. The text becomes "origin to
        /// destination", for example "North to Port", before the pair is located.
        /// </summary>
        private void lbSuggestion_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Enter:
                    if (lbSuggestion.SelectedIndex != -1)
                    {
                        DataItemZoneOD zone = lbSuggestion.SelectedItem as DataItemZoneOD;
                        if (zone != null)
                        {
                            txtBoxSearch.Text = zone.OriginZoneName + " to " + zone.DestinationZoneName;
                            FindZoneOD(zone);
                        }
                    }
                    e.Handled = true;
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// The search box is set to the zone's Name and the zone is then located.
        /// </summary>
        private void lbSuggestionZone_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Enter:
                    if (lbSuggestionZone.SelectedIndex != -1)
                    {
                        AssignZone zone = lbSuggestionZone.SelectedItem as AssignZone;
                        if (zone != null)
                        {
                            txtBoxSearchZone.Text = zone.Name;
                            FindZone(zone);
                        }
                    }
                    e.Handled = true;
                    break;
                default:
                    break;
            }
        }

        //OD finding details
        private void FindZone(AssignZone zone)
        {
            switch (DisplayMode)
            {
                case enumSIODSelectorDisplayMode.Layout:
                    Layout.CurrentZoneControl = Layout.FindChildren<AlroVex.SI.Graphics.Layout.Network.FullZoneLayoutControl>().FirstOrDefault(z => z.ZoneStructure.Zone.ZoneId == zone.ZoneId);
                    Layout.ShowGeneration();
                    break;
                case enumSIODSelectorDisplayMode.Table:
                    break;
                case enumSIODSelectorDisplayMode.Matrix:
                    break;
                default:
                    break;
            }
        }
        private void FindZoneOD(DataItemZoneOD selectedZOD)
        {
            // The layout view has no handling for a single pair, so only Table and Matrix act.
            enumSIODSelectorDisplayMode displayMode = DisplayMode;
            switch (displayMode)
            {
                case enumSIODSelectorDisplayMode.Table:
                    // The row is scrolled into view before it is selected and given focus.
                    dataODTable.ScrollIntoView(selectedZOD);
                    dataODTable.SelectedItem = selectedZOD;
                    dataODTable.Focus();
                    break;
                case enumSIODSelectorDisplayMode.Matrix:
                    {
                        // Rows are matched by the item itself, while the column below is matched
                        // through its header.
                        var mrow = ODMatrix.FirstOrDefault(k => k.DataZoneODs.Any(z => z == selectedZOD));
                        // If no row holds this exact item, the matrix is left untouched.
                        if (mrow != null)
                        {
                            // Clearing first leaves the found cell as the only selected cell.
                            dataODMatrix.SelectedCells.Clear();
                            // The column is the one of the pair's destination zone (each zone
                            // column holds its zone). If no column matches, the cell has a null
                            // column.
                            DataGridCellInfo cell = new(mrow, dataODMatrix.Columns.FirstOrDefault(z => z is TaggedDataGridCheckBoxColumn t && t.DestZone == selectedZOD.DestinationZone));
                            dataODMatrix.SelectedCells.Add(cell);
                            // Making it the current cell as well moves keyboard navigation to the
                            // found pair.
                            dataODMatrix.CurrentCell = cell;
                            dataODMatrix.Focus();
                            dataODMatrix.Refresh();
                        }
                    }
                    break;
                default:
                    break;
            }
        }
        private void lbSuggestion_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Selection changes are ignored while the list has no source. A cleared selection
            // gives a null item, so it also does nothing.
            if (lbSuggestion.ItemsSource != null)
            {
                DataItemZoneOD zone = lbSuggestion.SelectedItem as DataItemZoneOD;
                if (zone != null)
                {
                    txtBoxSearch.Text = zone.OriginZoneName + " to " + zone.DestinationZoneName;
                    FindZoneOD(zone);
                    // The popup is closed only after a pair has been located.
                    popupSuggestion.IsOpen = false;
                }
            }
        }
    }

}
