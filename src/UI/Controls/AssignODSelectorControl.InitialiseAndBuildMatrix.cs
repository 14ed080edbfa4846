/*
 * Builds the origin–destination selection grid and the network view for this control.
 * InitialiseData resets the zone filters and creates one DataItemZoneOD for each ordered pair of
 * the bin's sorted zones. Each pair is flagged when its summed volume across the scheme's volume
 * sets is zero. BuildODMatrix then turns that flat list into grid rows and checkbox columns, and
 * InitialiseData replaces the old network layout with a new one hosted in the zoom control.
 * AdjustTripFlows pushes a changed trip matrix and movement class into the existing items, or runs
 * InitialiseData when no list exists yet.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout.Network;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// Interaction logic for AssignODSelectorControl.xaml
    /// </summary>
    public partial class AssignODSelectorControl : UserControl
    {
        /*********************************************************************************/

        private void InitialiseData()
        {
            // If any of the four inputs is missing, the previous filters, lists, grid and layout
            // are all left as they were.
            if (AssignVolumeBin is null || TripMatrix is null || ODSelection is null || Network is null) return;

            // ===============================#
            // Initialise collection and data #
            // ===============================#

            DestZoneFilter = [];
            OriginZoneFilter = [];
            InitialiseZoneSelectionWrappers();

            ODList = [];

            // ------------------- #
            // Prepare data to use #
            // ------------------- #

            // Create a lookup table to determine if OD's consistently have zero volumes across all volume sets
            var serviceClassZeroVols = Network.AssignScheme.SelectedSchemeDemandScenario.SchemeVolumeSets.Select(vs => vs.VolumeSet.TripMatrix).SelectMany(tm => tm.SortedZoneODs).GroupBy(zod => new { zod.OriginZone, zod.DestinationZone }).Select(g => new { g.Key.OriginZone, g.Key.DestinationZone, Volume = g.Sum(s => s.SortedMatrixZoneODMCs.Sum(odmc => odmc.Volume)) }).ToList();

            // Items are added origin-major and include intra-zone pairs: zones A and B give AA,
            // AB, BA, BB. A pair found in no trip matrix gets IsAlwaysZeroVolume false, because
            // Any only matches groups whose summed volume is exactly zero.
            foreach (var originZone in AssignVolumeBin.SortedZones)
                foreach (var destZone in AssignVolumeBin.SortedZones)
                    ODList.Add(new DataItemZoneOD()
                    {
                        OriginZone = originZone,
                        DestinationZone = destZone,
                        ODSelection = ODSelection,
                        TripMatrix = TripMatrix,
                        MovementClass = MovementClass,
                        IsAlwaysZeroVolume = serviceClassZeroVols.Any(x => x.OriginZone == originZone && x.DestinationZone == destZone && x.Volume == 0),
                    });

            // BuildODMatrix depends on ODList being complete and AssignVolumeBin being non-null,
            // which the guard above ensures.
            BuildODMatrix();

            // ==============#
            // Build network #
            // ==============#

            DisposeLayout();

            // Build new layout
            Layout = new NetworkLayoutODSelector()
            {
                FocusVisualStyle = null,
                IsAssignDisplay = true,
                ODSelection = ODSelection,
                ShowZeroVolumes = ShowZeroVolumes,
                AssignScheme = Network.AssignScheme,
                Network = Network
            };

            // Update layout
            Layout.ReadOnlyShowEntireNetwork = ODSelection == AssignVolumeBin?.AllZoneODSelection;
            // When the selection is the bin's all-zones selection, the layout shows the entire
            // network read-only and is disabled. Any other selection leaves it enabled for
            // picking.
            Layout.IsEnabled = !(ODSelection == AssignVolumeBin?.AllZoneODSelection);

            ZoomControl = zoomAndPanControl;

            // Update zoom control if it is in the visual tree
            if (ZoomControl is not null)
            {
                // ScaleToFit runs before the new layout becomes the content.
                ZoomControl.ScaleToFit();
                ZoomControl.Content = Layout;
            }
        }

        /*********************************************************************************/

        private void DisposeLayout()
        {
            // The layout is detached from the zoom control before disposal. Any exception from
            // Dispose is swallowed, and the finally block still clears the field, so a new layout
            // can always be built afterwards.
            if (Layout is not null)
            {
                if (ZoomControl is not null)
                    ZoomControl.Content = null;
                try
                {
                    Layout.Dispose();
                }
                catch
                {
                }
                finally
                {
                    Layout = null;
                }
            }
        }

        /*********************************************************************************/

        private void BuildODMatrix()
        {
            // This is a base unit rather than an actual column width: the header height floor is
            // 5*6=30 and the row header width floor is 5*12=60.
            const int minColumnWidth = 5;

            // ===============================#
            // Initialise collection and data #
            // ===============================#

            ODMatrix = [];

            // ===========#
            // Clear old? #
            // ===========#

            dataODMatrix.Columns.Clear();

            // ============#
            // Build data? #
            // ============#

            // Loop through rows
            foreach (var originZone in AssignVolumeBin.SortedZones)
            {
                var dataRow = new ObservableCollection<DataItemZoneOD>();

                // Rows match items by reference to the origin zone. Each row therefore holds that
                // origin's items in the destination order they were added, which is the same order
                // as the columns built below.
                foreach (var item in ODList.Where(item => ReferenceEquals(item.OriginZone, originZone)))
                    dataRow.Add(item);

                // Save column data
                ODMatrix.Add(new MatrixRowItem(dataRow, originZone.ID));
            }

            // ===================#
            // Build column names #
            // ===================#

            // Get maximum width required
            var header = 0d;

            // TextBlock whose style matches text in header
            TextBlock acon = new();

            // Create column headers
            int columnIndex = 0;

            // Column i binds to DataZoneODs[i].IsSelected of every row, with the (0) in the path
            // replaced by columnIndex. This only lines up because each row's items follow the same
            // sorted zone order. The two-way PropertyChanged binding writes a tick to the item
            // immediately.
            foreach (var destZone in AssignVolumeBin.SortedZones)
            {
                // Create new column
                var newColumn = new TaggedDataGridCheckBoxColumn()
                {
                    Header = destZone.ID,
                    DestZone = destZone,
                    IsThreeState = false,
                    HeaderTemplate = Resources["TemplateMatrixHeader"] as DataTemplate,

                    // Ensure updates to data in the grid okay
                    Binding = new Binding()
                    {
                        Path = new PropertyPath("DataZoneODs[(0)].IsSelected", columnIndex),
                        NotifyOnSourceUpdated = true,
                        NotifyOnTargetUpdated = true,
                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                        Mode = BindingMode.TwoWay
                    }
                };

                // Dynamic style to set specific attributes
                var nameStyle = Resources["styleSIMatrixCheckbox"] as Style;

                // If the style resource is not found, the columns keep the default checkbox
                // styles.
                if (nameStyle is not null)
                {
                    newColumn.EditingElementStyle = nameStyle;
                    newColumn.ElementStyle = nameStyle;
                }

                // Add column headers
                dataODMatrix.Columns.Add(newColumn);
                columnIndex++;

                // Determine max width for column
                var formattedText = new FormattedText(
                    destZone.ID, System.Globalization.CultureInfo.CurrentCulture,
                    System.Windows.FlowDirection.LeftToRight,
                    new Typeface(acon.FontFamily, acon.FontStyle, acon.FontWeight, acon.FontStretch),
                    acon.FontSize, Brushes.Black, new NumberSubstitution(),
                    VisualTreeHelper.GetDpi(acon).PixelsPerDip);

                // The measurement uses a default TextBlock's font, so header holds the widest
                // destination ID as drawn in that font.
                header = Math.Max(header, formattedText.Width);
            }

            // Width of columns and rows
            dataODMatrix.ColumnHeaderHeight = Math.Max(header, minColumnWidth * 6);
            // For example, if the widest ID measures 42, the header height becomes max(42,30)=42
            // and the row header width becomes max(42,60)=60.
            dataODMatrix.RowHeaderWidth = Math.Max(header, minColumnWidth * 12);
        }

        /*********************************************************************************/

        private void AdjustTripFlows()
        {
            // Update trip flows and rebuild datatable
            if (ODList is not null)
            {
                // When a list exists but TripMatrix is null, nothing is changed and the grid is
                // not rebuilt.
                if (TripMatrix is not null)
                    foreach (var item in ODList)
                    {
                        item.TripMatrix = TripMatrix;
                        item.MovementClass = MovementClass;
                    }
            }
            else
                InitialiseData();
        }
    }
}
