/*
 * Handles pasting into the dialog's origin-destination trip and route volume grids, keeps their
 * row, column, group and grand totals up to date, and works out the pixel sizes and cell counts of
 * the square and column matrix layouts. PasteIntoCurrentCell raises _BatchOperationInProgress, so
 * ZoneDataPropertyChanged, which fires as each pasted zone value changes, only records the changed
 * row, column and group numbers instead of recomputing totals cell by cell. A dispatcher action
 * queued at ContextIdle then recomputes totals from those recorded numbers and clears them.
 * DialogSourceUpdated decides whether a binding update counts as a full edit or only a minor one.
 * The Initialise methods derive widths, heights and sizes from the zone count of AssignVolumeBin.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.Resources;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace AlroVex.SI.UI.Windows.AssignWindows
{
    /// <summary>
    /// Interaction logic for AssignODVolumeBinTripMatrixDialog2.xaml
    /// </summary>
    public partial class AssignODVolumeBinTripMatrixDialog2 : MasterVolumeStoreBasedDialog
    {
        /// <summary>
        /// Picks the grid by reference comparison against the dialog's five grids; a grid matching
        /// none of them is not pasted into, but the deferred action below still runs. Each
        /// ExecutePaste call passes the layout (square or column) and the bound property name
        /// ("RouteVolumeGrowthRate", "RouteVolume" or "Volume").
        /// </summary>
        private void PasteIntoCurrentCell(DataGrid targetGrid)
        {
            // While this flag is true, ZoneDataPropertyChanged adds row, column and group numbers
            // to the three collections below rather than recalculating totals for each pasted
            // cell.
            _BatchOperationInProgress = true;

            // Cleared first so the collections hold only numbers recorded during this paste.
            _changedCols.Clear();
            _changedRows.Clear();
            _changedRowGroups.Clear();

            // These flags go to RecalculateTotals: the square route grid skips row totals, the
            // column route grid skips both, and the column trip grid skips column totals.
            bool recalcTotalsForRows = true;
            bool recalcTotalsForCols = true;
            bool pasteVisualChangesFirst = true;

            // Every tuple starts with Item1 true, and only the grid that was pasted into replaces
            // its tuple with the ExecutePaste result; so in the deferred action a block is skipped
            // only when an ExecutePaste result for its grid has Item1 false.
            Tuple<bool, string> tupleMatrixRoutesGR = new(true , "");
            Tuple<bool, string> tupleMatrixRoutes   = new (true , "");
            Tuple<bool, string> tupleMatrixRoutes2  = new (true , "");
            Tuple<bool, string> tupleMatrixTrips    = new (true , "");
            Tuple<bool, string> tupleMatrixTrips2   = new (true , "");

            if (targetGrid == dataGridAssignRouteGrowthRates)
            {
                tupleMatrixRoutesGR = dataGridAssignRouteGrowthRates.ExecutePaste(enumSITripMatrixDataGridType.DataGridTripMatrixSquare, "RouteVolumeGrowthRate");

                // A growth-rate paste queues no deferred action and skips RecalculateTotals; the
                // recorded numbers are discarded further down.
                pasteVisualChangesFirst = false;
            }
            else if (targetGrid == dataGridAssignRouteMatrix)
            {
                tupleMatrixRoutes = dataGridAssignRouteMatrix.ExecutePaste(enumSITripMatrixDataGridType.DataGridTripMatrixSquare, "RouteVolume");

                recalcTotalsForRows = false;
            }
            else if (targetGrid == dataGridAssignRouteMatrix2)
            {
                tupleMatrixRoutes2 = dataGridAssignRouteMatrix2.ExecutePaste(enumSITripMatrixDataGridType.DataGridTripMatrixColumn, "RouteVolume");
                recalcTotalsForRows = false; 
                recalcTotalsForCols = false;
            }
            else if (targetGrid == dataGridTripMatrix2)
            {
                tupleMatrixTrips2 = dataGridTripMatrix2.ExecutePaste(enumSITripMatrixDataGridType.DataGridTripMatrixColumn, "Volume");
                recalcTotalsForCols = false;
            }
            else if (targetGrid == dataGridTripMatrix)
            {
                tupleMatrixTrips = dataGridTripMatrix.ExecutePaste(enumSITripMatrixDataGridType.DataGridTripMatrixSquare, "Volume");
            }

            // BeginInvoke only queues the action, so RecalculateTotals and the reset of
            // _BatchOperationInProgress below run before it. Totals calls made inside the action
            // therefore meet the flag as false, and the change events they raise recalculate
            // directly rather than being recorded.
            if (pasteVisualChangesFirst)
            {
                //Desincronized calls Rebinding datagrids
                base.Dispatcher.BeginInvoke(
                    System.Windows.Threading.DispatcherPriority.ContextIdle,
                    new Action(() =>
                    {
                        if (tupleMatrixRoutesGR.Item1)
                        {
                            if (tupleMatrixRoutesGR.Item1)
                            {
                                if (_changedRowGroups != null)
                                    {
                                        foreach (int tableGroupNumber in _changedRowGroups)
                                        {
                                            // The zones of a group carry the group's number, so
                                            // the group is recalculated by that number.
                                            calculateColumnTripMatrixTotalForOriginOrDestinationGroup(tableGroupNumber, false);
                                        }
                                    }

                                    _changedRowGroups.Clear();

                                // Selects every zone cell of the square route grid, skipping index
                                // 0 on both axes; with 3 zones this adds 9 cells, rows 1 to 3 by
                                // columns 1 to 3.
                                for (int c_ = 1; c_ <= SquareMatrixSize; c_++)
                                {
                                    for (int r_ = 1; r_ <= SquareMatrixSize; r_++)
                                    {
                                        dataGridAssignRouteMatrix.SelectedCells.Add(new(dataGridAssignRouteMatrix.Items[r_], dataGridAssignRouteMatrix.Columns[c_]));
                                    }
                                }
                                calculateTotal(false);

                            }
                        }

                        if (tupleMatrixRoutes.Item1 || tupleMatrixRoutes2.Item1)
                        {
                            if (_changedCols != null)
                            {
                                // Each changed column is marked through its cell in row 0 of the
                                // trip grid, and each changed row through its cell in column 1.
                                foreach (int columnNumber in _changedCols )
                                {
                                    dataGridTripMatrix.SelectedCells.Add(new(dataGridTripMatrix.Items[0], dataGridTripMatrix.Columns[columnNumber]));
                                }
                            }
                            if (_changedRows != null)
                            {
                                foreach (int rowNumber in _changedRows)
                                {
                                    dataGridTripMatrix.SelectedCells.Add(new(dataGridTripMatrix.Items[rowNumber], dataGridTripMatrix.Columns[1]));
                                }
                            }

                            // Cleared here so the column and row numbers from this paste are not
                            // reused by a later one.
                            _changedRows.Clear();
                            _changedCols.Clear();

                            // The first group and the first row (groups and rows are numbered
                            // from 1 by the totals methods): its origin and destination totals.
                            calculateColumnTripMatrixTotalForOriginOrDestinationGroup(1, true);
                            calculateTotalGenerationForEachOriginZoneData(1);
                            calculateTotalAttractionForEachDestinationZoneData(1);
                            if (_changedRowGroups != null)
                            {
                                foreach (int tableGroupNumber in _changedRowGroups)
                                {
                                    calculateColumnTripMatrixTotalForOriginOrDestinationGroup(tableGroupNumber, false);
                                }
                            }

                            _changedRowGroups.Clear();

                            calculateTotal(false);
                        }

                        if (tupleMatrixTrips.Item1 || tupleMatrixTrips2.Item1) {
                            if (tupleMatrixTrips.Item1)
                            { recalcTotalsForCols = false; }
                            // Desincronizes after calling the clipboard method.  Calls binding in the datagrids

                            if (_changedRowGroups != null)
                            {
                                // Each recorded group gets its column-layout total recomputed with
                                // true, the argument the trip-volume paths pass, whereas the route
                                // paths pass false.
                                foreach (int tableGroupNumber in _changedRowGroups) {
                                    calculateColumnTripMatrixTotalForOriginOrDestinationGroup(tableGroupNumber, false);
                                }
                            }

                            _changedRowGroups.Clear();

                            // This covers rows 1 to SquareMatrixSize of dataGridTripMatrix2, across
                            // its columns from index 1 to its last column.
                            for (int c_=1; c_ < dataGridTripMatrix2.Columns.Count; c_++)
                            {
                                for (int r_=1; r_ <= SquareMatrixSize; r_++)
                                {
                                    dataGridTripMatrix2.SelectedCells.Add(
                                        new(
                                            dataGridTripMatrix2.Items[r_],
                                            dataGridTripMatrix2.Columns[c_]
                                        )
                                    );
                                }
                            }

                            calculateTotal(false);

                        }
                    }));
            }

            // Runs synchronously with the flags chosen above, before the queued action.
            if (pasteVisualChangesFirst) { RecalculateTotals(recalcTotalsForRows, recalcTotalsForCols); }
            else
            {
                // Growth-rate pastes drop whatever zone changes were recorded, since no totals
                // pass uses them.
                _changedCols.Clear();
                _changedRows.Clear();
                _changedRowGroups.Clear();
            }

            // Reset here, and not in the queued action, so zone edits made after the paste returns
            // recompute their totals at once.
            _BatchOperationInProgress = false;
        }

        /// <summary>
        /// Keeps DialogEdited as set by the base handler only for a Volume or RouteVolume edit
        /// while the current OD volume is linked; every other update restores the earlier
        /// DialogEdited and sets DialogEdited_Minor. For example, editing a non-volume property
        /// leaves DialogEdited as it was and marks a minor edit.
        /// </summary>
        protected override void DialogSourceUpdated(object sender, System.Windows.Data.DataTransferEventArgs e)
        {
            // Saved before the base call so it can be restored afterwards.
            Boolean originalValue = DialogEdited;

            base.DialogSourceUpdated(sender, e);

            // GetBindingExpression yields null when the target property has no binding; property
            // then stays "" and volumeEdited stays false, so the update is treated as minor.
            BindingExpression bindingExpression = BindingOperations.GetBindingExpression(e.TargetObject, e.Property);
            string          property    = "";
            object          source      = null;
            bool            volumeEdited = false;

            if (bindingExpression != null)
            {
                source = bindingExpression.ResolvedSource;

                if (source != null)
                {
                    property = bindingExpression.ResolvedSourcePropertyName;

                    if (property == "Volume" || property == "RouteVolume") { volumeEdited = true; }
                }
            }

            if (!IsCurrentODVolumeUnlinked() && volumeEdited) { return; }

            DialogEdited = originalValue;
            DialogEdited_Minor = true;
        }

        /// <summary>
        /// Only DataItemZone senders are handled. Trip-volume branches pass true to the totals
        /// methods and route-volume branches pass false. In the square layouts, cells whose row or
        /// column number equals the zone's max row or column number trigger no recalculation.
        /// </summary>
        private void ZoneDataPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender is DataItemZone dataItemZone)
            {
                if (dataGridTripMatrix.IsVisible &&
                    e.PropertyName == "Volume" &&
                    dataItemZone.ZoneRowNumber != dataItemZone.ZoneMaxRowNumber &&
                    dataItemZone.ZoneColumnNumber != dataItemZone.ZoneMaxColumnNumber)
                {
                    // During a paste only the row and column numbers are recorded; the deferred
                    // action in PasteIntoCurrentCell recomputes totals for them.
                    if (_BatchOperationInProgress)
                    {
                        _changedRows.Add(dataItemZone.ZoneRowNumber);
                        _changedCols.Add(dataItemZone.ZoneColumnNumber);
                    }
                    else
                    {
                        // Recomputes the origin total for this row, the destination total for this
                        // column, then the grand total, in that order.
                        calculateTotalGenerationForEachOriginZoneData(dataItemZone.ZoneRowNumber, true);
                        calculateTotalAttractionForEachDestinationZoneData(dataItemZone.ZoneColumnNumber, true);
                        calculateTotal(true);
                    }
                }
                else if (dataGridTripMatrix2.IsVisible &&
                         e.PropertyName == "Volume" &&
                         dataItemZone.IsEnabled)
                {
                    if (_BatchOperationInProgress)
                    {
                        // The column layout groups zones by TableGroupNumber, so a change is
                        // recorded by group rather than by row and column.
                        _changedRowGroups.Add(dataItemZone.TableGroupNumber);
                    }
                    else
                    {
                        calculateColumnTripMatrixTotalForOriginOrDestinationGroup(dataItemZone.TableGroupNumber, true);
                        calculateTotal(true);
                    }
                }

                // A separate if rather than else-if, so a change can reach both a trip branch and
                // a route branch when those grids are visible.
                if (dataGridAssignRouteMatrix.IsVisible &&
                    e.PropertyName == "RouteVolume" &&
                    dataItemZone.ZoneRowNumber != dataItemZone.ZoneMaxRowNumber &&
                    dataItemZone.ZoneColumnNumber != dataItemZone.ZoneMaxColumnNumber)
                {
                    if (_BatchOperationInProgress)
                    {
                        _changedRows.Add(dataItemZone.ZoneRowNumber);
                        _changedCols.Add(dataItemZone.ZoneColumnNumber);
                    }
                    else
                    {
                        calculateTotalGenerationForEachOriginZoneData(dataItemZone.ZoneRowNumber, false);
                        calculateTotalAttractionForEachDestinationZoneData(dataItemZone.ZoneColumnNumber, false);
                        calculateTotal(false);
                    }
                    // Returning here skips the column-layout route check below for this change.
                    return;
                }

                if (dataGridAssignRouteMatrix2.IsVisible &&
                    e.PropertyName == "RouteVolume" &&
                    dataItemZone.IsEnabled)
                {
                    if (_BatchOperationInProgress)
                    {
                        _changedRowGroups.Add(dataItemZone.TableGroupNumber);
                    }
                    else
                    {
                        calculateColumnTripMatrixTotalForOriginOrDestinationGroup(dataItemZone.TableGroupNumber, false);
                        calculateTotal(false);
                    }
                }
            }
        }

        /// <summary>
        /// Sets MatrixWidth, MatrixHeight and SquareMatrixSize from the current zones of
        /// AssignVolumeBin.
        /// </summary>
        private void InitialiseSquareMatrixProperties()
        {
            InitialiseSquareMatrixWidth();
            InitialiseSquareMatrixHeight();
            InitialiseSquareMatrixSize();
        }

        private void InitialiseSquareMatrixHeight()
        {
            // The total height of the ZoneMatrix
            double SquareMatrixHeight = 0;
            // Adds 20 per zone, one row height each; with 5 zones the result is 5 × 20 + 20 = 120.
            foreach (AssignZone zone in this.AssignVolumeBin.Zones)
            {
                SquareMatrixHeight += 20;
            }

            // Allow space for Summary Rows
            SquareMatrixHeight += 20;

            this.MatrixHeight = SquareMatrixHeight;
        }

        private void InitialiseSquareMatrixWidth()
        {
            // The total width of the ZoneMatrix including the Header/Total of Destinations
            double SquareMatrixWidth = 0;
            // With 5 zones and column width w, the total is 5w + 2w = 7w.
            foreach (AssignZone zone in AssignVolumeBin.Zones)
            {
                SquareMatrixWidth += DataItemZone.DataGridZonesColumnWidth;
            }

            // Allow space for Summary Columns
            SquareMatrixWidth += DataItemZone.DataGridZonesColumnWidth * 2;

            this.MatrixWidth = SquareMatrixWidth;
        }
        private void InitialiseSquareMatrixSize()
        {
            // SquareMatrixSize is the upper bound the paste loops use for square-grid row and
            // column indices, which start at 1.
            this.SquareMatrixSize = AssignVolumeBin.ZonesCount;
        }

        private void InitialiseColumnMatrixProperties()
        {

            InitialiseColumnMatrixWidth();
            InitialiseColumnMatrixHeight();
            InitialiseColumnMatrixSize();
        }
        private void InitialiseColumnMatrixWidth()
        {
            // A fixed width that does not depend on the zone count.
            double MatrixWidth = 360;

            this.ColumnMatrixWidth = MatrixWidth;
        }
        private void InitialiseColumnMatrixHeight()
        {
            double MatrixRowHeight = 20;

            double MatrixHeight = 0;
            // Each zone adds (ZonesCount + 1) × 20, so the loop totals ZonesCount × (ZonesCount +
            // 1) × 20; with 3 zones that is 240, and adding 20 for the header and 20 for padding
            // gives 280.
            foreach (AssignZone zone in AssignVolumeBin.Zones)
            {
                MatrixHeight += (AssignVolumeBin.ZonesCount + 1) * MatrixRowHeight;
            }

            //Header (Matrix single line text Header) and padding
            double MatrixColumnHeaderHeight = 20;
            double MatrixPaddingHeight = 2 * 10;

            MatrixHeight += MatrixColumnHeaderHeight + MatrixPaddingHeight;

            this.ColumnMatrixHeight = MatrixHeight;
        }
        private void InitialiseColumnMatrixSize()
        {
            // ZonesCount squared plus ZonesCount plus 2, computed as a double by Math.Pow and
            // truncated to int; with 3 zones this is 9 + 3 + 2 = 14.
            this.ColumnMatrixSize = (int)Math.Pow(AssignVolumeBin.ZonesCount, 2) + AssignVolumeBin.ZonesCount + 2;
        }
    }
}
