/*
 * Handles this dialog's UI events for tab switching, route selection and loading. Opening the
 * signal offsets tab revalidates every sorted route, raises the route-list change notifications
 * and falls back to option 1 when no route is valid. The select-all checkbox and the per-route
 * include boxes are kept in step through RefreshRouteSelection. DialogEdited is set by the
 * select-all and combobox handlers and cleared at the end of dialog_Loaded.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Windows.NetworkWindows
{
    public partial class NetworkTimingDialog : MasterNetworkBasedDialog
    {
        #region Event handling

        private void MoveRouteUpCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // CanExecute stays at its default false here, so the command is disabled without a
            // network or a selected Route.
            if (Network is null || listboxRoutesForOffsets.SelectedItem is not Route) return;
            e.CanExecute = listboxRoutesForOffsets.SelectedIndex > 0;
        }

        private void gridRoute_GotFocus(object sender, RoutedEventArgs e)
        {
            // Focusing anything inside a route's row selects that row's route, so selection-based
            // commands act on it.
            listboxRoutesForOffsets.SelectedItem = (sender as Grid).DataContext;
        }

        private void dialogTabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0 && e.AddedItems[0] == tabitemSignalOffsets && Network is not null)
            {
                // Routes are revalidated before the notifications fire, so bound lists read
                // current validity.
                foreach (var route in Network.SortedRoutes) route.CheckIsValidForSignalOffsetCalc();

                Network.NotifySortedSignalOffsetRoutesChanged();
                Network.NotifyHasValidSignalOffsetRoutesChanged();
                Network.NotifyHasSignalOffsetRoutesChanged();

                if (!Network.HasValidSignalOffsetRoutes)
                    Network.SignalOffsetOption = 1;
            }

            // Only the coordination tab needs further work, so the other two tabs return early.
            if (dialogTabControl.SelectedItem == tabitemNetworkTimingDataTimingOptions ||
                dialogTabControl.SelectedItem == tabitemSignalOffsets
               ) return;

            if (dialogTabControl.SelectedItem == tabitemNetworkTimingDataCoordination)
            {
                RefreshNetworkTimingSpecificationSummary();
            }
        }

        private void checkboxSelectAllRoutes_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool, so an indeterminate state takes the unselect branch.
            if (checkboxSelectAllRoutes.IsChecked == true)
                /// select all routes
                foreach (var route in Network.SortedSignalOffsetRoutes) route.IsIncludedInSignalOffsetCal = true;
            else
                /// unselect all routes
                foreach (var route in Network.SortedSignalOffsetRoutes) route.IsIncludedInSignalOffsetCal = false;

            if (!DialogEdited)
                DialogEdited = true;
        }

        private void RefreshRouteSelection()
        {
            /// Sets the state of the Select All/None checkbox, depending on the status of the route selection
            if (Network.SortedSignalOffsetRoutes.All(r => r.IsIncludedInSignalOffsetCal)) 
                checkboxSelectAllRoutes.IsChecked = true;
            else
                checkboxSelectAllRoutes.IsChecked = false;
        }

        private void IncludeXbox_Click(object sender, RoutedEventArgs e)
        {
            RefreshRouteSelection();
        }


        private void dialog_Loaded(object sender, RoutedEventArgs e)
        {
            var rootGrid = (Grid)Template.FindName("rootGrid", this);
            rootGrid.ColumnDefinitions[0].Width = new GridLength(1, GridUnitType.Star);
            rootGrid.ColumnDefinitions[1].Width = new GridLength(5, GridUnitType.Pixel);

            checkandSetCoordComboBoxes();

            // Cleared after the combobox setup so changes made while loading don't count as user
            // edits.
            DialogEdited = false;
        }

        private void dataComboboxProgInput_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // An initial selection has no removed item, so only a change from one item to another
            // marks the dialog edited.
            if (!DialogEdited && e.RemovedItems.Count > 0 && e.AddedItems.Count > 0)
                DialogEdited = true;

            if (!(sender as ComboBox).IsKeyboardFocusWithin) // Apply following code only if the combobox had focus
                return;

            // When index 1 is picked by keyboard, focus moves on to the next control.
            if ((sender as ComboBox).SelectedIndex != 1)
                return;

            (sender as ComboBox).MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
        }

        #endregion
    }
}
