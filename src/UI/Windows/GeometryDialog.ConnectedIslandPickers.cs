/*
 * Handles the geometry dialog's events for choosing which island the current one is connected to,
 * plus a few related controls. Four combo boxes show the same choice. A change in any of the three
 * tab copies is forwarded to cboBoxConnectedIsland, whose handler copies it to the others,
 * connects the islands temporarily, marks the dialog edited and refreshes the slide panels.
 * Focusing the main picker adds the connected island's leg item to the site's highlight list, and
 * leaving it resets that list.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Windows;

public partial class GeometryDialog : MasterSiteBasedDialog
{
  private void cboBoxConnectedIsland_GotFocus(object sender, RoutedEventArgs e)
  {
      if (Site?.CurrentLeg?.CurrentLegItem?.Island is { } island)
      {
          var connectedIsland = island.ConnectedIsland;
          if (connectedIsland is not null)
          {
              // Concat builds a new array with the connected island's leg item added at the end,
              // so the existing highlights stay and the property is given a new array.
              Site.CurrentLegItems_ForHighlight = Site.CurrentLegItems_ForHighlight.Concat(new[]{connectedIsland.Leg_item}).ToArray();
          }
      }
  }

  private void cboBoxConnectedIsland_LostFocus(object sender, RoutedEventArgs e)
  {
    // Replaces the whole highlight list with a one-item array, which drops any entry added on
    // focus.
    Site.CurrentLegItems_ForHighlight = new[] { Site.CurrentLeg.CurrentLegItem };
  }

  private void cboBoxConnectedIsland_SelectionChanged(object sender, SelectionChangedEventArgs e)
  {
    // Both lists are non-empty only when one item replaces another. A first selection (nothing
    // removed) or a clear (nothing added) is ignored.
    if (e.RemovedItems.Count > 0 && e.AddedItems.Count > 0)
    {
        // The handler acts only while the current leg item's island is the same instance as
        // _currentIsland.
        if (Site?.CurrentLeg?.CurrentLegItem?.Island is { } island && ReferenceEquals(island, _currentIsland))
        {
            // These copies are set to the item they already hold when the change came from one of
            // them, so no further SelectionChanged is raised and the forwarding does not loop.
            cboBoxConnectedIslandInLaneDisciplines.SelectedItem = cboBoxConnectedIsland.SelectedItem;
            cboBoxConnectedIslandInLaneData.SelectedItem = cboBoxConnectedIsland.SelectedItem;
            cboBoxConnectedIslandForByMC.SelectedItem = cboBoxConnectedIsland.SelectedItem;
            if (cboBoxConnectedIsland.SelectedItem is Island selectedIsland)
            {
                ConnectIslandsTemporary(_currentIsland, selectedIsland);
            }
            DialogEdited = true;
            UpdateSlidePanels();
        }
    }
  }

  private void cboBoxConnectedIslandInLaneDisciplines_SelectionChanged(object sender, SelectionChangedEventArgs e)
  {
    if (e.RemovedItems.Count > 0 && e.AddedItems.Count > 0)
    {
        if (Site?.CurrentLeg?.CurrentLegItem?.Island is { } island && ReferenceEquals(island, _currentIsland))
        {
            // Setting the main picker runs its handler, which copies the choice to the other
            // pickers and connects the islands.
            cboBoxConnectedIsland.SelectedItem = cboBoxConnectedIslandInLaneDisciplines.SelectedItem;
        }
    }
  }

  private void cboBoxConnectedIslandInLaneData_SelectionChanged(object sender, SelectionChangedEventArgs e)
  {
    if (e.RemovedItems.Count > 0 && e.AddedItems.Count > 0)
    {
        if (Site?.CurrentLeg?.CurrentLegItem?.Island is { } island && ReferenceEquals(island, _currentIsland))
        {
            cboBoxConnectedIsland.SelectedItem = cboBoxConnectedIslandInLaneData.SelectedItem;
        }
    }
  }

  private void cboBoxConnectedIslandForByMC_SelectionChanged(object sender, SelectionChangedEventArgs e)
  {
    if (e.RemovedItems.Count > 0 && e.AddedItems.Count > 0)
    {
        if (Site?.CurrentLeg?.CurrentLegItem?.Island is { } island && ReferenceEquals(island, _currentIsland))
        {
            cboBoxConnectedIsland.SelectedItem = cboBoxConnectedIslandForByMC.SelectedItem;
        }
    }
  }

  private void ValidatedNumericBox_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
  {
    ((ValidatedNumericBox)sender).RefreshValueText(((ValidatedNumericBox)sender).Units);
  }

  private void buttonImportInitialDemandData_Click(object sender, RoutedEventArgs e)
  {
    var dialog = new ImportInitialDemandDialog { Owner = this, Site = Site };
    // ShowDialog returns a nullable bool. Only true marks the dialog edited; false or null leaves
    // it unchanged.
    if (dialog.ShowDialog() == true)
    {
      SetValue(DialogEditedProperty, true);
    }
  }

  private void QuickInputButtonLaneConfig_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
  {
    // Only a change to disabled matters here. If keyboard focus is inside the tab's quick-input
    // button at that moment, quick input is switched on.
    if (!(bool)e.NewValue)
    {
        if (quickInputButtonTabLaneConfig is not null)
        {
            if (quickInputButtonTabLaneConfig.IsKeyboardFocusWithin)
            {
                IsQuickInputEnabled = true;
            }
        }
    }
  }

  private void QuickInputButtonLaneDis_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
  {
    if (!(bool)e.NewValue)
    {
        if (quickInputButtonTabLaneDis is not null)
        {
            if (quickInputButtonTabLaneDis.IsKeyboardFocusWithin)
            {
                IsQuickInputEnabled = true;
            }
        }
    }
  }

  private void QuickInputButtonLaneData_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
  {
    if (!(bool)e.NewValue)
    {
        if (quickInputButtonTabLaneData is not null)
        {
            if (quickInputButtonTabLaneData.IsKeyboardFocusWithin)
            {
                IsQuickInputEnabled = true;
            }
        }
    }
  }

  private void SelectorOverflowArrow_PreviewKeyDown(object sender, KeyEventArgs e)
  {
    // Marking the tunnelling event handled keeps every key press from reaching the arrow's own key
    // handling.
    e.Handled = true;
  }
}
