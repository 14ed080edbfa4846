/*
 * Builds the DataTable-backed grids for the dialog's trip and assign-route matrices in two
 * layouts: a square zone-by-zone matrix and a single-direction column matrix. Each initialiser
 * first detaches ZoneDataPropertyChanged from the zone items in both grids of the same pair. It
 * then resets the layout properties, builds the columns, the zone item list and the rows, binds
 * the table's DefaultView to the grid and stores that view in a field. The paste handler is
 * removed and then re-added, so repeated setup keeps a single registration.
 */
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using GongSolutions.Wpf.DragDrop;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Windows.AssignWindows;

/// <summary>
/// Interaction logic for AssignODVolumeBinTripMatrixDialog2.xaml
/// </summary>
public partial class AssignODVolumeBinTripMatrixDialog2 : MasterVolumeStoreBasedDialog, IDropTarget
{
    /// <summary>
    /// A null argument selects the trip grid, so a call with no argument rebuilds the square trip
    /// matrix.
    /// </summary>
    private void InitialiseDataGridSquareMatrix(DataGrid volumeMatrix = null)
    {
        volumeMatrix ??= dataGridTripMatrix;
        // This is a reference comparison, so any grid other than dataGridTripMatrix, including
        // null-safe assign-route grids, takes the assign-route branch.
        bool isTripMatrix = volumeMatrix == dataGridTripMatrix;

        // Clear previous
        if (isTripMatrix)
        {
            // Both grids of the pair are unhooked, not only the one being rebuilt.
            if (dataGridTripMatrix?.ItemsSource is DataView dv)
                ClearZoneDataItemsHandlers(dv);
            if (dataGridTripMatrix2.ItemsSource is DataView dv1)
                ClearZoneDataItemsHandlers(dv1);
        }
        else
        {
            if (dataGridAssignRouteMatrix?.ItemsSource is DataView dv2)
                ClearZoneDataItemsHandlers(dv2);
            if (dataGridAssignRouteMatrix2.ItemsSource is DataView dv3)
                ClearZoneDataItemsHandlers(dv3);
        }

        // Initialise 
        InitialiseSquareMatrixProperties();
        DataTable volumeMatrixGrid = new();

        // Generate grid columns
        for (int i = 1; i <= SquareMatrixSize; i++)
            PopulateDataGridSquareMatrixColumns(volumeMatrixGrid, AssignVolumeBin.SortedZones.ToList()[i - 1].ID);
        PopulateDataGridSquareMatrixColumnGeneration(volumeMatrixGrid);

        // Populate zone data items in list
        PopulateZoneDataItemsList(true, isTripMatrix);
        // For the square layout, the zone item list is always built with origin-to-destination set
        // to true before the rows are populated.
        PopulateDataGridSquareMatrixRows(volumeMatrixGrid, isTripMatrix);

        // Copy and paste is enabled for tripmatrices and assignRoutes
        volumeMatrix.CanUserAddRows = false;
        volumeMatrix.HeadersVisibility = DataGridHeadersVisibility.All;
        volumeMatrix.AutoGenerateColumns = true;
        // The handler is chosen by the same trip-or-route test that picked the grids to clear.
        volumeMatrix.AutoGeneratingColumn += isTripMatrix ? DataGridTripMatrix1_AutoGeneratingColumn : DataGridAssignRoute1_AutoGeneratingColumn;

        // With virtualisation off, a container is created for every row and column, not only the
        // visible ones.
        volumeMatrix.EnableColumnVirtualization = false;
        volumeMatrix.EnableRowVirtualization = false;

        volumeMatrix.ItemsSource = volumeMatrixGrid.DefaultView;

        // The stored view gives the rest of the dialog access to the table now bound to this grid.
        if (isTripMatrix)
            dataViewTripMatrix1 = volumeMatrixGrid.DefaultView;
        else
            dataViewAssignRoute1 = volumeMatrixGrid.DefaultView;

        // Removing the handler before adding it means that calling this setup again does not stack
        // a second OnPaste handler.
        DataObject.RemovePastingHandler(volumeMatrix, OnPaste);
        DataObject.AddPastingHandler(volumeMatrix, OnPaste);
    }

    /// <summary>
    /// isOriginToDestination is passed to column building, zone list building and row building, so
    /// all three describe the same direction.
    /// </summary>
    private void InitialiseDataGridColumnMatrix(bool isOriginToDestination, DataGrid volumeMatrix = null)
    {
        volumeMatrix ??= dataGridTripMatrix2;
        bool isTripMatrix = volumeMatrix == dataGridTripMatrix2;

        // Clear previous
        if (isTripMatrix)
        {
            if (dataGridTripMatrix?.ItemsSource is DataView dv)
                ClearZoneDataItemsHandlers(dv);
            if (dataGridTripMatrix2.ItemsSource is DataView dv1)
                ClearZoneDataItemsHandlers(dv1);
        }
        else
        {
            if (dataGridAssignRouteMatrix?.ItemsSource is DataView dv2)
                ClearZoneDataItemsHandlers(dv2);
            if (dataGridAssignRouteMatrix2.ItemsSource is DataView dv3)
                ClearZoneDataItemsHandlers(dv3);
        }

        // Initialise 
        InitialiseColumnMatrixProperties();
        DataTable volumeMatrixGrid = new();
        PopulateDataGridColumnMatrixColumns(volumeMatrixGrid, isOriginToDestination);
        PopulateZoneDataItemsList(isOriginToDestination, isTripMatrix);
        PopulateDataGridColumnMatrixRows(volumeMatrixGrid, isOriginToDestination, isTripMatrix);

        volumeMatrix.CanUserAddRows = false;
        // Only column headers are shown here, while the square layout shows both row and column
        // headers.
        volumeMatrix.HeadersVisibility = DataGridHeadersVisibility.Column;
        volumeMatrix.GridLinesVisibility = DataGridGridLinesVisibility.Vertical;
        volumeMatrix.AutoGenerateColumns = true;
        volumeMatrix.AutoGeneratingColumn += isTripMatrix ? DataGridTripMatrix2_AutoGeneratingColumn : DataGridAssignRoute2_AutoGeneratingColumn;

        volumeMatrix.ItemsSource = volumeMatrixGrid.DefaultView;
        volumeMatrix.EnableColumnVirtualization = false;
        volumeMatrix.EnableRowVirtualization = false;

        if (isTripMatrix)
            dataViewTripMatrix2 = volumeMatrixGrid.DefaultView;
        else
            dataViewAssignRoute2 = volumeMatrixGrid.DefaultView;

        DataObject.RemovePastingHandler(volumeMatrix, OnPaste);
        DataObject.AddPastingHandler(volumeMatrix, OnPaste);
    }

    /// <summary>
    /// Walks every row of the view's underlying table, ignoring any filter on the view, and
    /// unsubscribes only cells holding an enabled DataItemZone.
    /// </summary>
    private void ClearZoneDataItemsHandlers(DataView dataView)
    {
        foreach (DataRow row in dataView.Table.Rows)
        {
            // Get zone ID of current tile
            object[] rowArray = row.ItemArray;
            for (var i = 0; i < rowArray.Length; i++)
            {
                // Cells that are not zone items, such as plain values, are skipped.
                if (rowArray[i] is not DataItemZone dataItemZone)
                    continue;
                if (!dataItemZone.IsEnabled)
                    continue;

                // Clear previous
                dataItemZone.PropertyChanged -= ZoneDataPropertyChanged;
            }
        }
    }
}
