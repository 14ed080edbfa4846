/*
 * Holds the dialog's OD volume commands, its dependency-property wrappers for matrix sizing and
 * the two selection properties, and the handlers that style matrix cells and build matrix columns.
 * Changing the selected volume set or movement class rebuilds the trip matrix, trip factors, route
 * table and growth-rate table in one fixed order. The cell loader picks styles and alignment from
 * each cell's row and column position, while the two column generators swap default columns for
 * fixed-width template columns.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using GongSolutions.Wpf.DragDrop;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Extension;
using System;
using System.Windows;
using System.Windows.Controls;
using AlroVex.SI.Data;
using Serilog;

namespace AlroVex.SI.UI.Windows.AssignWindows
{
    /// <summary>
    /// Interaction logic for AssignODVolumeBinTripMatrixDialog2.xaml
    /// </summary>
    public partial class AssignODVolumeBinTripMatrixDialog2 : MasterVolumeStoreBasedDialog, IDropTarget
    {
        #region Instance properties

        /// <summary>
        /// Backing fields for the four command properties; the setters are private, so only this
        /// class assigns the commands.
        /// </summary>
        private RelayCommand newODVolumeCommand, newCalculatedODVolumeCommand, cloneODVolumeCommand, deleteODVolumeCommand;

        public RelayCommand NewODVolumeCommand
        {
            get => newODVolumeCommand;
            private set => newODVolumeCommand = value;
        }

        public RelayCommand NewCalculatedODVolumeCommand
        {
            get => newCalculatedODVolumeCommand;
            private set => newCalculatedODVolumeCommand = value;
        }

        public RelayCommand CloneODVolumeCommand
        {
            get => cloneODVolumeCommand;
            private set => cloneODVolumeCommand = value;
        }

        public RelayCommand DeleteODVolumeCommand
        {
            get => deleteODVolumeCommand;
            private set => deleteODVolumeCommand = value;
        }

        /// <summary>
        /// Like the other sizing properties below, this is a plain wrapper over a dependency
        /// property; WPF bindings call GetValue/SetValue directly and skip the wrapper, so any
        /// extra logic placed here would not run for bound updates.
        /// </summary>
        public double MatrixHeight
        {
            get { return (double)GetValue(MatrixHeightProperty); }

            set { SetValue(MatrixHeightProperty, value); }
        }

        public double MatrixWidth
        {
            get { return (double)GetValue(MatrixWidthProperty); }

            set { SetValue(MatrixWidthProperty, value); }
        }

        public int SquareMatrixSize
        {
            get { return (int)GetValue(SquareMatrixSizeProperty); }

            set { SetValue(SquareMatrixSizeProperty, value); }
        }

        public double ColumnMatrixHeight
        {
            get { return (double)GetValue(ColumnMatrixHeightProperty); }

            set { SetValue(ColumnMatrixHeightProperty, value); }
        }

        public double ColumnMatrixWidth
        {
            get { return (double)GetValue(ColumnMatrixWidthProperty); }

            set { SetValue(ColumnMatrixWidthProperty, value); }
        }

        public int ColumnMatrixSize
        {
            get { return (int)GetValue(ColumnMatrixSizeProperty); }

            set { SetValue(ColumnMatrixSizeProperty, value); }
        }

        public AssignVolumeSet SelectedODVolume
        {
            get => (AssignVolumeSet)GetValue(SelectedODVolumeProperty);
            set => SetValue(SelectedODVolumeProperty, value);
        }
        /// <summary>
        /// Raises CanExecuteChanged for the OD volume commands first, so their enabled state
        /// follows the new selection, and then refreshes the four dependent tables in sequence.
        /// </summary>
        private void SelectedODVolumeChanged(DependencyPropertyChangedEventArgs e)
        {
            NotifyCanExecuteChangedForODVolumeCommands();
            UpdateTripMatrix();
            UpdateTripFactors();
            UpdateAssignRouteTable();
            UpdateAssignGrowthRateTable();
        }

        public AssignVolumeMC SelectedMovementClass
        {
            get => (AssignVolumeMC)GetValue(SelectedMovementClassProperty);
            set => SetValue(SelectedMovementClassProperty, value);
        }

        /// <summary>
        /// Runs the same table refresh as SelectedODVolumeChanged but does not re-raise
        /// CanExecuteChanged for the OD volume commands.
        /// </summary>
        private void SelectedMovementClassChanged(DependencyPropertyChangedEventArgs e)
        {
            UpdateTripMatrix();
            UpdateTripFactors();
            UpdateAssignRouteTable();
            UpdateAssignGrowthRateTable();
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// Despite its name, this expects the sender to be a TextBox hosted inside a DataGridCell
        /// that belongs to a DataGridRow, because both lookups below are dereferenced without
        /// checks.
        /// </summary>
        private void TextBlock_Loaded(object sender, RoutedEventArgs e)
        {
            var tb = sender as TextBox;
            var dataGridCell = tb.FindAncestor<DataGridCell>();

            // get corresponding grid row index / group identifier  
            var rowIndex = DataGridRow.GetRowContainingElement(dataGridCell).GetIndex();

            // get column index 
            var colIndex = dataGridCell.Column.DisplayIndex;

            // obtain zoneCount
            int zoneCount = AssignVolumeBin.ZonesCount;

            // obtain rowIndex where diagonal starts
            var diagStart = zoneCount + 1;

            // obtain rowIndex where diagonal ends
            var diagEnd = Math.Pow(zoneCount, 2) + zoneCount + 1;

            // Marks the rows where the diagonal falls. For example, with zoneCount 3, diagStart is
            // 4 and diagEnd is 3²+3+1 = 13, so rowIndex 3, 7 and 11 match the modulo test, and
            // rowIndex 12 matches diagEnd even though 13 is not a multiple of 4.
            bool isDiagonalRow = (rowIndex + 1) % diagStart == 0 || rowIndex + 1 == diagEnd;

            // format row header column
            if (colIndex == 0 && isDiagonalRow)
            {
                // The row-header cell of a diagonal row is right-aligned and gets
                // DataGridCellStyle2, while other cells in columns 0 and 1 get DataGridCellStyle3;
                // columns from index 2 on keep their existing style.
                tb.HorizontalContentAlignment = HorizontalAlignment.Right;
                dataGridCell.Style = TryFindResource("DataGridCellStyle2") as Style;
            }
            else if (colIndex == 0 || colIndex == 1)
            {
                dataGridCell.Style = TryFindResource("DataGridCellStyle3") as Style;
            }

            // cells are not focusable
            dataGridCell.Focusable = false;
            // Removing focus and tab stops applies to every cell that reaches this handler,
            // whatever its column.
            dataGridCell.IsTabStop = false;

            // A column-1 cell on a diagonal row has already received DataGridCellStyle3 from the
            // else-if branch above and is additionally left-aligned here.
            if (colIndex == 1 && isDiagonalRow)
            {
                tb.HorizontalContentAlignment = HorizontalAlignment.Left;
            }
        }

        private void DataGridTripMatrix1_AutoGeneratingColumn(object sender, DataGridAutoGeneratingColumnEventArgs e)
        {
            DataTemplate cellEditingTemplate = null;
            switch (e.PropertyType)
            {
                case Type type when type == typeof(AssignODVolumeBinTripMatrixDialog2.DataItemZone):
                    cellEditingTemplate = TryFindResource("datatemplateTripMatrixDataGridColumnVolume") as DataTemplate;
                    break;
            }
            DataTemplate cellViewTemplate = null;
            switch (e.PropertyType)
            {
                case Type type when type == typeof(AssignODVolumeBinTripMatrixDialog2.DataItemZone):
                    cellViewTemplate = TryFindResource("datatemplateTripMatrixDataGridColumnVolumeView") as DataTemplate;
                    break;
            }
            if (cellEditingTemplate != null)
            {
                DataGridTemplateColumn column = new DataGridTemplateColumn()
                {
                    CellEditingTemplate = cellEditingTemplate,
                    CellTemplate = cellViewTemplate
                };
                // Header settings are copied from the generated column, and SortMemberPath is set
                // to the property name so that sorting still works on the template column, which
                // has no binding of its own.
                column.Header = e.Column.Header;
                column.HeaderTemplate = e.Column.HeaderTemplate;
                column.HeaderStringFormat = e.Column.HeaderStringFormat;
                column.SortMemberPath = e.PropertyName;
                column.MaxWidth = 50;
                column.MinWidth = 50;
                column.Width = 50;
                // Header is an object, so this case only matches when it is the string
                // "Generation", which widens the column to 70 and applies the disabled cell style.
                switch (e.Column.Header)
                {
                    case "Generation":
                        column.MaxWidth = 70;
                        column.MinWidth = 70;
                        column.Width = 70;
                        column.CellStyle = TryFindResource("dataGridCellStyleDisabled") as Style;
                        break;
                }
                // Assigning e.Column makes the DataGrid use the template column in place of the
                // generated one.
                e.Column = column;
            }
        }

        /// <summary>
        /// Mirrors the trip-matrix column generator with the AssignRoute resource keys; any change
        /// to widths or the Generation rule must be made in both handlers to keep the grids
        /// consistent.
        /// </summary>
        private void DataGridAssignRoute1_AutoGeneratingColumn(object sender, DataGridAutoGeneratingColumnEventArgs e)
        {
            DataTemplate cellEditingTemplate = null;
            switch (e.PropertyType)
            {
                case Type type when type == typeof(AssignODVolumeBinTripMatrixDialog2.DataItemZone):
                    cellEditingTemplate = TryFindResource("datatemplateAssignRouteDataGridColumnVolume") as DataTemplate;
                    break;
            }
            DataTemplate cellViewTemplate = null;
            switch (e.PropertyType)
            {
                case Type type when type == typeof(AssignODVolumeBinTripMatrixDialog2.DataItemZone):
                    cellViewTemplate = TryFindResource("datatemplateAssignRouteDataGridColumnVolumeView") as DataTemplate;
                    break;
            }
            if (cellEditingTemplate != null)
            {
                DataGridTemplateColumn column = new DataGridTemplateColumn()
                {
                    CellEditingTemplate = cellEditingTemplate,
                    CellTemplate = cellViewTemplate
                };
                column.Header = e.Column.Header;
                column.HeaderTemplate = e.Column.HeaderTemplate;
                column.HeaderStringFormat = e.Column.HeaderStringFormat;
                column.SortMemberPath = e.PropertyName;
                column.MaxWidth = 50;
                column.MinWidth = 50;
                column.Width = 50;
                switch (e.Column.Header)
                {
                    case "Generation":
                        column.MaxWidth = 70;
                        column.MinWidth = 70;
                        column.Width = 70;
                        column.CellStyle = TryFindResource("dataGridCellStyleDisabled") as Style;
                        break;
                }
                e.Column = column;
            }
        }
        #endregion
    }
}
