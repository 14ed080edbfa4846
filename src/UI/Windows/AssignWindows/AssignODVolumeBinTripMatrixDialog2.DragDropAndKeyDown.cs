using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using System.Windows.Media.Effects;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Extension;
using AlroVex.SI.UI.Controls;
using System.Data;
using System.Linq;
using GongSolutions.Wpf.DragDrop;
using System.Collections.ObjectModel;

namespace AlroVex.SI.UI.Windows.AssignWindows
{
    /// <summary>
    /// Interaction logic for AssignODVolumeBinTripMatrixDialog2.xaml
    /// </summary>
    public partial class AssignODVolumeBinTripMatrixDialog2 : MasterVolumeStoreBasedDialog, IDropTarget
    {
        #region Commands

        /// <summary>
        /// This method is invoked when the Edit button in the master volume store panel is clicked
        /// </summary>
        private void commandEditVolumeSet_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            AssignVolumeSet assignVolumeSet = e.Parameter as AssignVolumeSet;

            // Check that selected volume set does exist
            if (assignVolumeSet != null && AssignVolumeBin != null)
            {
                // Open dialog to ask for name and description and request validation of volume set from control class
                EditAssignVolumeSetDialog editAssignVolumeSetDialog = new EditAssignVolumeSetDialog(assignVolumeSet, AssignVolumeBin)
                {
                    Owner = this
                };

                // Darken the main window
                Opacity = 0.3;
                // The blur and dimming are always reverted below, whatever the dialog result.
                Effect = new BlurEffect();

                // Show dialog
                bool? editAssignVolumeSetDialogResult = editAssignVolumeSetDialog.ShowDialog();

                // A null result (dialog closed without a result) is treated like Cancel, and
                // nothing is updated.
                if (editAssignVolumeSetDialogResult != null && editAssignVolumeSetDialogResult.Value)
                {
                    // Retrieve the dialog data context
                    EditAssignVolumeSetViewModel editAssignVolumeSetViewModel = editAssignVolumeSetDialog.DataContext as EditAssignVolumeSetViewModel;

                    // Verify if the unit time was changed and the link state is different then the actual state
                    if (editAssignVolumeSetViewModel != null && editAssignVolumeSetViewModel.UnitTimeForVolumesChanged && IsCurrentODVolumeUnlinked())
                        DialogEdited = true;
                    else
                        DialogEdited_Minor = true;

                    // Update the trip matrix with respect to the new unit time
                    UpdateTripMatrix(null);

                    // Update the factors with respect to the new unit time
                    UpdateTripFactors(null);

                    // Update the assign route table with respect to the new unit time
                    UpdateAssignRouteTable(null);

                    // Update the assign growth rates table with respect to the new unit time
                    UpdateAssignGrowthRateTable();
                }

                // Return to the default view
                Opacity = 1;
                Effect = null;
            }
        }

        #endregion

        #region Drag and Drop Methods

        void IDropTarget.DragOver(IDropInfo dropInfo)
        {
            // Every drag over the list is accepted as a move with an insertion marker; no
            // filtering by data type is done here, so Drop assumes the data is an AssignVolumeSet
            // in an ObservableCollection.
            dropInfo.Effects = System.Windows.DragDropEffects.Move;
            dropInfo.DropTargetAdorner = DropTargetAdorners.Insert;
        }

        void IDropTarget.Drop(IDropInfo dropInfo)
        {
            AssignVolumeSet movedItem = (AssignVolumeSet)dropInfo.Data;
            ObservableCollection<AssignVolumeSet> collection = (ObservableCollection<AssignVolumeSet>)dropInfo.TargetCollection;

            int insertIndex = dropInfo.InsertIndex;

            // A negative or out-of-range insert index is treated as a drop at the end of the list.
            if (insertIndex < 0 || insertIndex > collection.Count)
                insertIndex = collection.Count;

            int oldIndex = collection.IndexOf(movedItem);

            // An item not yet in the target collection is inserted rather than moved.
            if (oldIndex == -1)
                collection.Insert(insertIndex, movedItem);
            else if (oldIndex != insertIndex && oldIndex + 1 != insertIndex)
                collection.Move(oldIndex, insertIndex > oldIndex ? insertIndex - 1 : insertIndex);

            // Positions are rewritten after every drop, including a drop that moved nothing, so
            // they always run 0..Count-1 in collection order.
            UpdatePositions(collection);
        }

        private void UpdatePositions(ObservableCollection<AssignVolumeSet> collection)
        {
            // Sort all volume sets in order
            for (int i = 0; i < collection.Count; i++) collection[i].Position = i;

            // Reorder the lbVolume items
            AssignVolumeBin.NotifyVolumeSetsUpdated();

            // Set dialog as modified for alert
            DialogEdited_Minor = true;
        }
        #endregion

        #region DataGrid Methods

        /// <summary>
        /// Checks the pressed keys on the data grids.
        /// Supports some commands like: Paste (Control + V), Clear (Delete), and SelectAll (Control + A).
        /// In the numeric boxes, Escape cancels the edit, Tab commits it, and Enter moves the focus back to the current cell of the matrix.
        /// </summary>
        private void dataGridTripMatrix_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            DataGrid grid = sender as DataGrid;

            if (grid == null)
            {
                // Events from anything other than a DataGrid pass through unhandled.
                e.Handled = false;
                return;
            }

            // Retrieve the focused object
            var validatednumericbox = e.OriginalSource as ValidatedNumericBox;

            // Keys from a numeric box inside a cell are handled here and never reach the Paste,
            // Delete and Select All handling below.
            if (validatednumericbox != null)
            {
                // Ignore the keys of a disabled box
                if (!validatednumericbox.IsEnabled) return;

                // Verify if the Esc was pressed to cancel the current edit
                if (e.Key == Key.Escape)
                {
                    grid.CancelEdit();
                    e.Handled = true;
                    return;
                }

                // Verify if the Tab was pressed to commit the changes in the grid and start in the current cell again
                if (e.Key == Key.Tab)
                {
                    // Commit changes
                    grid.CommitEdit();

                    // Deferred to ContextIdle so the commit and the grid's own Tab handling finish
                    // before focus is moved; focusing synchronously would be overridden by the
                    // grid's navigation.
                    Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new Action(() =>
                    {
                        var cell = dataGridTripMatrix.CurrentCell;
                        var row = dataGridTripMatrix.ItemContainerGenerator.ContainerFromItem(cell.Item) as DataGridRow;
                        if (row != null)
                        {
                            // The cells presenter is searched only to a limited depth in the row's
                            // visual tree; if it is not found, focus is left where it is.
                            DataGridCellsPresenter dataGridCellsPresenter = row.FindChildren<DataGridCellsPresenter>(5, 0).FirstOrDefault<DataGridCellsPresenter>();
                            if (dataGridCellsPresenter != null)
                            {
                                (dataGridCellsPresenter.ItemContainerGenerator.ContainerFromIndex(cell.Column.DisplayIndex) as DataGridCell).Focus();
                            }
                        }
                    }));

                    return;
                }

                // Keys other than Escape, Tab and Enter are left to the numeric box itself.
                if (e.Key != Key.Enter) return;

                // Return the focus to the current cell of the trip matrix
                if ((string)comboboxMatrixType.SelectedValue == "0")
                {
                    Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new Action(() =>
                    {
                        var cell = dataGridTripMatrix.CurrentCell;
                        var row = dataGridTripMatrix.ItemContainerGenerator.ContainerFromItem(cell.Item) as DataGridRow;
                        if (row != null)
                        {
                            DataGridCellsPresenter dataGridCellsPresenter = row.FindChildren<DataGridCellsPresenter>(5, 0).FirstOrDefault<DataGridCellsPresenter>();
                            if (dataGridCellsPresenter != null)
                            {
                                (dataGridCellsPresenter.ItemContainerGenerator.ContainerFromIndex(cell.Column.DisplayIndex) as DataGridCell).Focus();
                            }
                        }
                    }));

                    return;
                }

                // Return the focus to the current cell of the second trip matrix
                if ((string)comboboxMatrixType.SelectedValue == "1" || (string)comboboxMatrixType.SelectedValue == "2")
                {
                    Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new Action(() =>
                    {
                        var cell = dataGridTripMatrix2.CurrentCell;
                        var row = dataGridTripMatrix2.ItemContainerGenerator.ContainerFromItem(cell.Item) as DataGridRow;
                        if (row != null)
                        {
                            DataGridCellsPresenter dataGridCellsPresenter = row.FindChildren<DataGridCellsPresenter>(5, 0).FirstOrDefault<DataGridCellsPresenter>();
                            if (dataGridCellsPresenter != null)
                            {
                                (dataGridCellsPresenter.ItemContainerGenerator.ContainerFromIndex(cell.Column.DisplayIndex) as DataGridCell).Focus();
                            }
                        }
                    }));
                }

                return;
            }

            // Verify if the Control + V was pressed to paste in the current cells.
            if (e.Key == Key.V && Keyboard.Modifiers == ModifierKeys.Control)
            {
                PasteIntoCurrentCell(grid);
                e.Handled = true;
                return;
            }

            // Verify if the Del was pressed to clean all cells
            if (e.Key == Key.Delete && grid.CurrentCell.Item is DataRowView && !((DataRowView)grid.CurrentCell.Item).IsEdit)
            {
                ClearMatrixCells(grid);
                e.Handled = true;
                return;
            }

            // Verify if the Control + A was pressed to select all cells
            if (e.Key == Key.A && Keyboard.Modifiers == ModifierKeys.Control)
            {
                var cell = grid.CurrentCell;
                var row = cell.Item as DataRowView;
                // Select All is skipped during a row edit, but the key is still marked handled so
                // the grid's own Select All does not run.
                if (row != null && !row.IsEdit) grid.SelectAllCells();
                e.Handled = true;
            }
        }
        #endregion
    }
}
