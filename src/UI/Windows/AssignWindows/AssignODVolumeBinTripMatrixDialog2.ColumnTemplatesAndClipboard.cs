/*
 * Builds the columns that three of the dialog's DataGrids generate on their own, and moves
 * trip-matrix values between those grids and the clipboard. Each AutoGeneratingColumn handler runs
 * once per bound property. It swaps zone-volume and zone-label properties for fixed-width template
 * columns taken from resources and leaves every other property's default column as is. The copy
 * method reads the dialog's shared SelectedODVolume, SelectedMovementClass and combobox selections
 * and writes tab- or newline-separated text. OnPaste sends separated clipboard text to
 * PasteIntoCurrentCell instead of the grid's own paste.
 */
using System;
using StringResources = AlroVex.SI.Resources.StringResources;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;

using Serilog;

using GongSolutions.Wpf.DragDrop;

using AlroVex.SI;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.Graphics;

using GongSolutions.Wpf.DragDrop.Utilities;

namespace AlroVex.SI.UI.Windows.AssignWindows
{
    public partial class AssignODVolumeBinTripMatrixDialog2 : MasterVolumeStoreBasedDialog, IDropTarget
    {
        private void DataGridAssignRoute2_AutoGeneratingColumn(object sender, DataGridAutoGeneratingColumnEventArgs e)
        {
            DataTemplate cellDataTemplate = null;
            DataTemplate cellEditingTemplate = null;
            Style dataGridCellStyle = null;

            // Volume cells use the style keyed "dataGridCellStyleDisableIfTotal". Label cells use
            // one template for display and editing, and the style keyed
            // "dataGridCellStyleDisabled".
            if (e.PropertyType == typeof(DataItemZone))
            {
                cellDataTemplate = TryFindResource("datatemplateAssignRouteDataGridColumnVolume") as DataTemplate;
                cellEditingTemplate = TryFindResource("datatemplateAssignRouteDataGridColumnVolumeView") as DataTemplate;
                dataGridCellStyle = TryFindResource("dataGridCellStyleDisableIfTotal") as Style;;
            }
            else if (e.PropertyType == typeof(DataItemZoneLabel))
            {
                cellDataTemplate = TryFindResource("datatemplateTripMatrixDataGrid2ColumnLabel") as DataTemplate;
                cellEditingTemplate = TryFindResource("datatemplateTripMatrixDataGrid2ColumnLabel") as DataTemplate;
                dataGridCellStyle = TryFindResource("dataGridCellStyleDisabled") as Style;;
            }

            // Properties of any other type, or a resource key that TryFindResource cannot resolve,
            // leave cellDataTemplate null, so the default generated column stays.
            if (cellDataTemplate!=null)
                e.Column = new DataGridTemplateColumn()
                {
                    CellEditingTemplate = cellDataTemplate,
                    CellTemplate = cellEditingTemplate,
                    CellStyle = dataGridCellStyle,
                    Header = e.Column.Header,
                    HeaderTemplate = e.Column.HeaderTemplate,
                    HeaderStringFormat = e.Column.HeaderStringFormat,
                    SortMemberPath = e.PropertyName,
                    MaxWidth = 100,
                    MinWidth = 100,
                    Width = 100
                };
        }

        /// <summary>
        /// Works the same way as the assign-route handler, with the trip-matrix volume templates.
        /// Label columns share the same label template and disabled style.
        /// </summary>
        private void DataGridTripMatrix2_AutoGeneratingColumn(object sender, DataGridAutoGeneratingColumnEventArgs e)
        {
            DataTemplate cellDataTemplate = null;
            DataTemplate cellEditingTemplate = null;
            Style dataGridCellStyle = null;

            if (e.PropertyType == typeof(DataItemZone))
            {
                cellDataTemplate = TryFindResource("datatemplateTripMatrixDataGridColumnVolume") as DataTemplate;
                cellEditingTemplate = TryFindResource("datatemplateTripMatrixDataGridColumnVolumeView") as DataTemplate;
                dataGridCellStyle = TryFindResource("dataGridCellStyleDisableIfTotal") as Style;;
            }
            else if (e.PropertyType == typeof(DataItemZoneLabel))
            {
                cellDataTemplate = TryFindResource("datatemplateTripMatrixDataGrid2ColumnLabel") as DataTemplate;
                cellEditingTemplate = TryFindResource("datatemplateTripMatrixDataGrid2ColumnLabel") as DataTemplate;
                dataGridCellStyle = TryFindResource("dataGridCellStyleDisabled") as Style;;
            }

            if (cellDataTemplate!=null)
                e.Column = new DataGridTemplateColumn()
                {
                    CellEditingTemplate = cellDataTemplate,
                    CellTemplate = cellEditingTemplate,
                    CellStyle = dataGridCellStyle,
                    Header = e.Column.Header,
                    HeaderTemplate = e.Column.HeaderTemplate,
                    HeaderStringFormat = e.Column.HeaderStringFormat,
                    SortMemberPath = e.PropertyName,
                    MaxWidth = 100,
                    MinWidth = 100,
                    Width = 100
                };
        }

        /// <summary>
        /// Builds 50-wide columns from the growth-rate volume templates. No CellStyle is set, so
        /// these cells keep the grid's default style.
        /// </summary>
        private void DataGridRouteGrowthRate_AutoGeneratingColumn(object sender, DataGridAutoGeneratingColumnEventArgs e)
        {
            DataTemplate cellDataTemplate = null;
            DataTemplate cellEditingTemplate = null;

            if (e.PropertyType == typeof(DataItemZone))
            {
                cellDataTemplate = TryFindResource("datatemplateAssignRouteGrowthRateDataGridColumnVolume") as DataTemplate;
                cellEditingTemplate = TryFindResource("datatemplateAssignRouteGrowthRateDataGridColumnVolumeView") as DataTemplate;
            }
            else if (e.PropertyType == typeof(DataItemZoneLabel))
            {
                cellDataTemplate = TryFindResource("datatemplateTripMatrixDataGrid2ColumnLabel") as DataTemplate;
                cellEditingTemplate = TryFindResource("datatemplateTripMatrixDataGrid2ColumnLabel") as DataTemplate;
            }

            if (cellDataTemplate != null)
                e.Column = new DataGridTemplateColumn()
                {
                    CellEditingTemplate = cellDataTemplate,
                    CellTemplate = cellEditingTemplate,
                    Header = e.Column.Header,
                    HeaderTemplate = e.Column.HeaderTemplate,
                    HeaderStringFormat = e.Column.HeaderStringFormat,
                    SortMemberPath = e.PropertyName,
                    MaxWidth = 50,
                    MinWidth = 50,
                    Width = 50
                };
        }

        /// <summary>
        /// Writes the selected OD volume's cells to the clipboard as text. sourceGrid chooses the
        /// value copied: "TripMatrix" copies Volume, "RouteVolumeGrowthRate" copies
        /// RouteVolumeGrowthRate, and any other value copies RouteVolume.
        /// </summary>
        private void CopyAndPasteTripMatrixToClipboard(string sourceGrid = "TripMatrix")
        {
            // The cells of the movement class the grids show are copied, whatever the source grid.
            var zones = SelectedODVolume.VolumeBin.SortedZones.ToList();
            var sb = new StringBuilder();

            // The query is lazy, so each zone's Where below runs SelectMany over all MatrixZoneODs
            // again.
            IEnumerable<AssignTripMatrixZoneODMC> matrixZoneODMCs = SelectedODVolume.TripMatrix.MatrixZoneODs
                .SelectMany(m => m.CurrentVersionMatrixZoneODMCs)
                .Where(c => c.MCClass == SelectedMovementClass.MCClass);

            // The layout code comes from the combobox that belongs to the source grid. A code
            // other than "0", "1" or "2" writes nothing, so the clipboard gets an empty string.
            var matrixType = sourceGrid == "TripMatrix"
                ? (string)comboboxMatrixType.SelectedValue
                : (string)comboboxAssignRouteType.SelectedValue;

            // Growth rates always use this layout. Each zone gives one line, made of the cells
            // whose Column equals its position, tab-joined in enumeration order. For example, with
            // cells a(1,1), b(1,2), c(2,1), d(2,2), the output is "a\tc" then "b\td". Each text
            // line is therefore one matrix column.
            if (matrixType == "0" || sourceGrid == "RouteVolumeGrowthRate") {
                foreach (var zone in zones)
                {
                    if (sourceGrid == "RouteVolumeGrowthRate") {
                        var values = matrixZoneODMCs.Where(m => m.Column == zone.Position).ToArray();
                        sb.AppendLine(string.Join("\t", values.Select(m => m.RouteVolumeGrowthRate)));
                    }
                    else {
                        var values = matrixZoneODMCs.Where(m => m.Column == zone.Position).ToArray();
                        sb.AppendLine(string.Join("\t", values.Select(m => sourceGrid == "TripMatrix" ? m.Volume : m.RouteVolume)));
                    }
                }
            }

            else if (matrixType == "1") {
                foreach (var zone in zones)
                {
                    // Cells are picked by Row and joined with "\n". With AppendLine's terminator,
                    // every value lands on its own line, so the whole matrix becomes one column of
                    // values, row after row in zone order.
                    var values = matrixZoneODMCs.Where(m => m.Row == zone.Position).ToArray();
                    sb.AppendLine(string.Join("\n", values.Select(m => sourceGrid == "TripMatrix" ? m.Volume : m.RouteVolume)));
                }
            }

            else if (matrixType == "2") {
                // Uses the same row-wise single-column output as code "1".
                foreach (var zone in zones)
                {
                    var values = matrixZoneODMCs.Where(m => m.Row == zone.Position).ToArray();
                    sb.AppendLine(string.Join("\n", values.Select(m => sourceGrid == "TripMatrix" ? m.Volume : m.RouteVolume)));
                }
            }

            // Replaces whatever text the clipboard held before.
            System.Windows.Clipboard.SetText(sb.ToString());
        }

        /// <summary>
        /// Handles a paste into any DataGrid this is attached to. Other senders are ignored.
        /// </summary>
        private void OnPaste(object sender, DataObjectPastingEventArgs e)
        {
            var dataGrid = sender as DataGrid;
            if (dataGrid == null)
                return;

            // Text holding a carriage return, line feed or tab is treated as several values. It
            // goes to PasteIntoCurrentCell, and the default paste is cancelled so it cannot also
            // insert the raw text. Text with none of these separators falls through to the normal
            // paste.
            if (Clipboard.GetText().Contains("\r"))
            {
                PasteIntoCurrentCell(dataGrid);
                e.Handled = true;
                e.CancelCommand();
            }
            else if (Clipboard.GetText().Contains("\n"))
            {
                PasteIntoCurrentCell(dataGrid);
                e.Handled = true;
                e.CancelCommand();
            }
            else if (Clipboard.GetText().Contains("\t"))
            {
                PasteIntoCurrentCell(dataGrid);
                e.Handled = true;
                e.CancelCommand();
            }
        }
    }
}
