/*
 * Handles the fixed-route part of the dialog: the movement-class checkboxes record inclusion flags
 * in FixedRouteDatasetIncludedMovementClasses and then refresh the route table, while
 * routed-command handlers cover moving, cloning, deleting, importing and adding routes. Each
 * handler that works on routes gets the selected rows by passing the grid's ItemsSource, as a
 * DataView, to GetSelectedFixedRoutesList. The move and delete handlers finish by refreshing the
 * route table and setting DialogEdited. Each CanExecute handler here either sets CanExecute to
 * false or leaves it unset.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.Utilities;

namespace AlroVex.SI.UI.Windows
{
  /// <summary>
  /// Interaction logic for AssignFixedRouteVolumeBinDialog.xaml.
  /// </summary>
  public partial class AssignFixedRouteVolumeBinDialog : MasterVolumeStoreBasedDialog
  {
    #region Set route options

    /// <summary>
    /// Shared Checked handler for the movement-class checkboxes; the box's Tag picks which flag it
    /// updates.
    /// </summary>
    private void checkboxMCIncluded_Checked(object sender, RoutedEventArgs e)
    {
      // If the sender is not a CheckBox, the method still runs to the end with value false and mc
      // 1.
      CheckBox   cb    = sender as CheckBox;
      bool       value = false;
      int        mc    = 1;

      if (cb != null)
      {
        // Reading .Value requires IsChecked to be non-null, so this assumes a two-state checkbox.
        value = cb.IsChecked.Value;

        // The cases are boxed-int constant patterns, so a Tag of 1 to 12 matches only when it is
        // stored as an int. A string such as "3" matches no case, which leaves the array untouched
        // and mc at 1.
        switch (cb.Tag)
        {
          // Tag n writes index n-1. For example, a box with Tag 5 that becomes checked sets index
          // 4 to true and mc to 5.
          case 1:
            mc = 1;
            FixedRouteDatasetIncludedMovementClasses[0] = value;
            break;
          case 2:
            mc = 2;
            FixedRouteDatasetIncludedMovementClasses[1] = value;
            break;
          case 3:
            mc = 3;
            FixedRouteDatasetIncludedMovementClasses[2] = value;
            break;
          case 4:
            mc = 4;
            FixedRouteDatasetIncludedMovementClasses[3] = value;
            break;
          case 5:
            mc = 5;
            FixedRouteDatasetIncludedMovementClasses[4] = value;
            break;
          case 6:
            mc = 6;
            FixedRouteDatasetIncludedMovementClasses[5] = value;
            break;
          case 7:
            mc = 7;
            FixedRouteDatasetIncludedMovementClasses[6] = value;
            break;
          case 8:
            mc = 8;
            FixedRouteDatasetIncludedMovementClasses[7] = value;
            break;
          case 9:
            mc = 9;
            FixedRouteDatasetIncludedMovementClasses[8] = value;
            break;
          case 10:
            mc = 10;
            FixedRouteDatasetIncludedMovementClasses[9] = value;
            break;
          case 11:
            mc = 11;
            FixedRouteDatasetIncludedMovementClasses[10] = value;
            break;
          case 12:
            mc = 12;
            FixedRouteDatasetIncludedMovementClasses[11] = value;
            break;
        }
      }

      SetRouteMCsIncluded(value, mc);

      UpdateFixedRouteTable();
    }

    /// <summary>
    /// Receives the checkbox state and its 1-based movement-class number; the body is empty.
    /// </summary>
    private void SetRouteMCsIncluded(bool value, int mc)
    {
    }

    #endregion

    #region Routes Manager

    /// <summary>
    /// Returns false straight away when the grid or its ItemsSource is null. Otherwise it gathers
    /// the selection and discards the result, so CanExecute is false on every path.
    /// </summary>
    private void commandMoveFixedRouteDown_CanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      switch (dataGridFixedRoutes)
      {
        case null:
        case not null when dataGridFixedRoutes.ItemsSource == null:
          e.CanExecute = false;
          return;
        default:
          GetSelectedFixedRoutesList(dataGridFixedRoutes.ItemsSource as System.Data.DataView);
          e.CanExecute = false;
          return;
      }
    }

    private void commandMoveFixedRouteDown_Executed(object sender, ExecutedRoutedEventArgs e)
    {
      // Uses direction 2, while the up handler uses 1. Routes are moved one at a time in selection
      // order before a single table refresh.
      foreach (object selectedRoute in GetSelectedFixedRoutesList(dataGridFixedRoutes.ItemsSource as System.Data.DataView))
      {
        MoveRoute(2, selectedRoute);
      }

      UpdateFixedRouteTable();
      DialogEdited = true;
    }

    private void commandMoveFixedRouteUp_CanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      switch (dataGridFixedRoutes)
      {
        case null:
        case not null when dataGridFixedRoutes.ItemsSource == null:
          e.CanExecute = false;
          return;
        default:
          GetSelectedFixedRoutesList(dataGridFixedRoutes.ItemsSource as System.Data.DataView);
          e.CanExecute = false;
          return;
      }
    }

    private void commandMoveFixedRouteUp_Executed(object sender, ExecutedRoutedEventArgs e)
    {
      foreach (object selectedRoute in GetSelectedFixedRoutesList(dataGridFixedRoutes.ItemsSource as System.Data.DataView))
      {
        MoveRoute(1, selectedRoute);
      }

      UpdateFixedRouteTable();
      DialogEdited = true;
    }

    /// <summary>
    /// Takes the direction code (1 from the up handler, 2 from the down handler) and the route row;
    /// the body is empty.
    /// </summary>
    private void MoveRoute(System.Int32 direction, object selectedRoute)
    {
    }

    private void commandImportFixedRoutesFromNetwork_CanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
    }

    private void commandImportFixedRoutesFromNetwork_Executed(object sender, ExecutedRoutedEventArgs e)
    {
    }

    /// <summary>
    /// Reports the command as unavailable in every case.
    /// </summary>
    private void commandCloneFixedRoute_CanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = false;
    }

    private void commandCloneFixedRoute_Executed(object sender, ExecutedRoutedEventArgs e)
    {
      foreach (object clonedRoute in GetSelectedFixedRoutesList(dataGridFixedRoutes.ItemsSource as DataView))
      {
      }
    }

    private void commandDeleteFixedRoute_CanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = false;
    }

    private void commandDeleteFixedRoute_Executed(object sender, ExecutedRoutedEventArgs e)
    {
      DeleteFixedRoutes();
      // Refreshes the table after deletion and passes along the command's sender, unlike the move
      // handlers.
      UpdateFixedRouteTable(sender);
      UpdateRoutesAndSlidePanelDisplay();
      DialogEdited = true;
    }

    /// <summary>
    /// When no list is given, the current grid selection is deleted.
    /// </summary>
    private void DeleteFixedRoutes(BindingList<object> fixedRoutes = null)
    {
      List<object> deleteRoutes;

      switch (fixedRoutes)
      {
        case null:
          // Copies the selection into a separate list so the deletion loop walks a fixed snapshot
          // rather than the live selection.
          deleteRoutes = [];
          foreach (object val in GetSelectedFixedRoutesList(dataGridFixedRoutes.ItemsSource as System.Data.DataView))
          {
            deleteRoutes.Add(val);
          }

          break;

        default:
          // Copies the given list for the same reason, so the caller's binding list is not
          // iterated directly.
          deleteRoutes = [.. fixedRoutes];
          break;
      }

      foreach (object route in deleteRoutes)
      {
      }
    }

    private void commandNewFixedRoute_CanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = false;
    }


    #endregion


  }
}
