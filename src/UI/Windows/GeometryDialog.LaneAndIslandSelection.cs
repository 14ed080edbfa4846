/*
 * Event handlers for the geometry dialog keep the lane and island selectors, the connected-island
 * combo boxes and a few site settings in step with user input. Choosing a lane or an island
 * updates the _currentIsland field, and for a new island it repopulates four parallel sets of
 * connected-leg and connected-island combo boxes. Their SelectionChanged handlers are detached
 * while the boxes are filled and reattached afterwards. Other handlers refresh selector views
 * after lane type, lane configuration or toggle changes, move keyboard focus after certain combo
 * box choices, and reset pedestrian crossing types for slip-only legs when the dialog closes.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Resources;
using StrRes = AlroVex.SI.Resources.Strings;
using SystemFonts = System.Windows.SystemFonts;

namespace AlroVex.SI.UI.Windows;

/// <summary>
/// Class for Geometry Dialog
/// </summary>
public partial class GeometryDialog
{
    #region Controls commands

    /// <summary>
    /// Any change of the picked colour, including a change to no colour, recolours the whole site.
    /// </summary>
    private void ColorPicker_SelectedColorChanged(object sender,
        RoutedPropertyChangedEventArgs<Color?> e)
    {
        UpdateSiteColours();
    }

    /// <summary>
    /// When the selected item is a lane, island tracking stops. When it is a different island, the
    /// connect boxes are rebuilt. Either way, the leg change is reported and the arrows are marked
    /// as not updated.
    /// </summary>
    private void selectorLane_SelectionChanged(object sender,
            System.Windows.Controls.SelectionChangedEventArgs e)
    {
        if (Site?.CurrentLeg?.CurrentLegItem == null)
        {
            return;
        }

        // For a lane, the connected-island handlers are detached so that the island boxes no
        // longer react. This happens only once, while an island is still being tracked.
        if (Site.CurrentLeg.CurrentLegItem.Lane != null)
        {
            if (_currentIsland != null)
            {
                RemoveIslandConnectSelectionChanged();
                _currentIsland = null;
            }
        }
        else
        {
            var island = Site.CurrentLeg.CurrentLegItem.Island;

            // The reference comparison skips rebuilding when the same island object is selected
            // again, so the user's current combo box state is kept.
            if (island != null && !ReferenceEquals(_currentIsland, island))
            {
                RefreshIslandConnectBoxes();
                _currentIsland = island;
            }
        }

        // This runs on every selection that has a current item, not only when the island changed.
        DataPropertyUpdated(nameof(Leg), Site.CurrentLeg, nameof(Leg.CurrentLegItem));
        _areArrowsUpdated = false;
    }

    /// <summary>
    /// Detaches all eight connected-island handlers. Each removal is harmless if the handler is not
    /// attached, so this can be called repeatedly.
    /// </summary>
    private void RemoveIslandConnectSelectionChanged()
    {
        cboBoxConnectedIslandLeg.SelectionChanged -= cboBoxConnectedIslandLeg_SelectionChanged;
        cboBoxConnectedIsland.SelectionChanged -= cboBoxConnectedIsland_SelectionChanged;
        cboBoxConnectedIslandLegInLaneDisciplines.SelectionChanged -= cboBoxConnectedIslandLegInLaneDisciplines_SelectionChanged;
        cboBoxConnectedIslandInLaneDisciplines.SelectionChanged -= cboBoxConnectedIslandInLaneDisciplines_SelectionChanged;
        cboBoxConnectedIslandLegInLaneData.SelectionChanged -= cboBoxConnectedIslandLegInLaneData_SelectionChanged;
        cboBoxConnectedIslandInLaneData.SelectionChanged -= cboBoxConnectedIslandInLaneData_SelectionChanged;
        cboBoxConnectedIslandLegForByMC.SelectionChanged -= cboBoxConnectedIslandLegForByMC_SelectionChanged;
        cboBoxConnectedIslandForByMC.SelectionChanged -= cboBoxConnectedIslandForByMC_SelectionChanged;
    }

    /// <summary>
    /// Fills all four copies of the leg box and the island box from the current island. The four
    /// copies of each box always share the same source and selection.
    /// </summary>
    private void RefreshIslandConnectBoxes()
    {
        if (Site != null && Site.CurrentLeg != null && Site.CurrentLeg.CurrentLegItem != null)
        {
            var currentIsland = Site.CurrentLeg.CurrentLegItem.Island;

            if (currentIsland == null)
            {
                return;
            }

            // Setting ItemsSource and SelectedItem below raises SelectionChanged. Detaching first
            // keeps these programmatic changes from running the user handlers.
            RemoveIslandConnectSelectionChanged();

            // The list is materialised once so the four leg boxes share one instance rather than
            // re-enumerating the source.
            var possibleLegs = currentIsland.PossibleLegs_ForConnection.ToList();
            cboBoxConnectedIslandLeg.ItemsSource = possibleLegs;
            cboBoxConnectedIslandLegInLaneDisciplines.ItemsSource = possibleLegs;
            cboBoxConnectedIslandLegInLaneData.ItemsSource = possibleLegs;
            cboBoxConnectedIslandLegForByMC.ItemsSource = possibleLegs;

            // If a connection exists, the leg boxes show its leg and the island boxes list that
            // leg's islands with the connected one selected. The island handlers are reattached
            // only in this branch.
            var connectedIsland = currentIsland.ConnectedIsland;
            if (connectedIsland != null)
            {
                cboBoxConnectedIslandLeg.SelectedItem = connectedIsland.Leg;
                cboBoxConnectedIslandLegInLaneDisciplines.SelectedItem = connectedIsland.Leg;
                cboBoxConnectedIslandLegInLaneData.SelectedItem = connectedIsland.Leg;
                cboBoxConnectedIslandLegForByMC.SelectedItem = connectedIsland.Leg;

                var islands = connectedIsland.Leg.SortedIslands.ToList();
                cboBoxConnectedIsland.ItemsSource = islands;
                cboBoxConnectedIslandInLaneDisciplines.ItemsSource = islands;
                cboBoxConnectedIslandInLaneData.ItemsSource = islands;
                cboBoxConnectedIslandForByMC.ItemsSource = islands;

                cboBoxConnectedIsland.SelectedItem = connectedIsland;
                cboBoxConnectedIslandInLaneDisciplines.SelectedItem = connectedIsland;
                cboBoxConnectedIslandInLaneData.SelectedItem = connectedIsland;
                cboBoxConnectedIslandForByMC.SelectedItem = connectedIsland;

                cboBoxConnectedIsland.Visibility = Visibility.Visible;
                cboBoxConnectedIslandInLaneDisciplines.Visibility = Visibility.Visible;
                cboBoxConnectedIslandInLaneData.Visibility = Visibility.Visible;
                cboBoxConnectedIslandForByMC.Visibility = Visibility.Visible;

                cboBoxConnectedIsland.SelectionChanged += cboBoxConnectedIsland_SelectionChanged;
                cboBoxConnectedIslandInLaneDisciplines.SelectionChanged += cboBoxConnectedIslandInLaneDisciplines_SelectionChanged;
                cboBoxConnectedIslandInLaneData.SelectionChanged += cboBoxConnectedIslandInLaneData_SelectionChanged;
                cboBoxConnectedIslandForByMC.SelectionChanged += cboBoxConnectedIslandForByMC_SelectionChanged;
            }
            else
            {
                // With no connection, the first possible leg is preselected and the island boxes
                // are emptied. Their handlers stay detached until a later rebuild finds a
                // connected island.
                cboBoxConnectedIslandLeg.SelectedIndex = 0;
                cboBoxConnectedIslandLegInLaneDisciplines.SelectedIndex = 0;
                cboBoxConnectedIslandLegInLaneData.SelectedIndex = 0;
                cboBoxConnectedIslandLegForByMC.SelectedIndex = 0;

                cboBoxConnectedIsland.ItemsSource = null;
                cboBoxConnectedIslandInLaneDisciplines.ItemsSource = null;
                cboBoxConnectedIslandInLaneData.ItemsSource = null;
                cboBoxConnectedIslandForByMC.ItemsSource = null;

                cboBoxConnectedIsland.SelectedItem =null;
                cboBoxConnectedIslandInLaneDisciplines.SelectedItem = null;
                cboBoxConnectedIslandInLaneData.SelectedItem = null;
                cboBoxConnectedIslandForByMC.SelectedItem = null;


                // Hidden rather than Collapsed keeps the layout space, so the surrounding controls
                // do not shift.
                cboBoxConnectedIsland.Visibility = Visibility.Hidden;
                cboBoxConnectedIslandInLaneDisciplines.Visibility = Visibility.Hidden;
                cboBoxConnectedIslandInLaneData.Visibility = Visibility.Hidden;
                cboBoxConnectedIslandForByMC.Visibility = Visibility.Hidden;
            }

            // Restore event handlers
            cboBoxConnectedIslandLeg.SelectionChanged += cboBoxConnectedIslandLeg_SelectionChanged;
            // The leg handlers are restored in both branches, after all programmatic selection
            // changes have been made.
            cboBoxConnectedIslandLegInLaneDisciplines.SelectionChanged += cboBoxConnectedIslandLegInLaneDisciplines_SelectionChanged;
            cboBoxConnectedIslandLegInLaneData.SelectionChanged += cboBoxConnectedIslandLegInLaneData_SelectionChanged;
            cboBoxConnectedIslandLegForByMC.SelectionChanged += cboBoxConnectedIslandLegForByMC_SelectionChanged;
        }
    }

    /// <summary>
    /// Only choosing index 1 moves focus onward. For example, choosing index 0 returns at once and
    /// focus stays in the box.
    /// </summary>
    private void dataComboboxProgInput_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
    {
        if ((sender as System.Windows.Controls.ComboBox).SelectedIndex != 1)
        {
            return;
        }

        // handles the scenario where the user has changed the selection for combobox
        // and we need to move focus out from this combobox
        if ((sender as System.Windows.Controls.ComboBox).IsKeyboardFocusWithin)
        {
            (sender as System.Windows.Controls.ComboBox).MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
        }
    }

    /// <summary>
    /// Same focus handling as the input box, but triggered only by index 2.
    /// </summary>
    private void dataComboboxProgFactor_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
    {
        if ((sender as System.Windows.Controls.ComboBox).SelectedIndex != 2)
        {
            return;
        }

        // handles the scenario where the user has changed the selection for combobox
        // and we need to move focus out from this combobox
        if ((sender as System.Windows.Controls.ComboBox).IsKeyboardFocusWithin)
        {
            (sender as System.Windows.Controls.ComboBox).MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
        }
    }

    /// <summary>
    /// On close, crossing settings that a slip-only leg cannot keep are reset on every leg of the
    /// site.
    /// </summary>
    private void dialog_Closed(object sender, EventArgs e)
    {
        foreach (AlroVex.SI.Data.Leg leg in Site.SortedLegs)
        {
            // One-way approach with slip lanes only: no pedestrian crossing
            if (leg.IsOneWayApproach && leg.AllLanesAreSlip)
            {
                // The check avoids assigning when the value is already None. The continue then
                // skips the two-way rule for this leg.
                if (leg.PedMainCrossingType != (int)enumSIPedMainCrossingTypes.None)
                {
                    leg.PedMainCrossingType = (int)enumSIPedMainCrossingTypes.None;
                }

                continue;
            }

            // Two-way leg with slip lanes only: clear the crossing type 2 setting
            if (leg.IsTwoWay && leg.AllLanesAreSlip && leg.PedMainCrossingType == 2)
            {
                // Only the value 2 is cleared. For example, a two-way slip-only leg with crossing
                // type 1 keeps it.
                leg.PedMainCrossingType = (int)enumSIPedMainCrossingTypes.None;
            }
        }
    }

    /// <summary>
    /// Requiring both added and removed items skips the first selection, which has nothing removed,
    /// so refreshes happen only on real changes from one lane type to another. Items.Refresh makes
    /// each selector re-read its items and re-apply its templates.
    /// </summary>
    private void comboboxLaneType_SelectionChanged(object sender,
        SelectionChangedEventArgs e)
    {
        if (e.AddedItems.Count >= 1 && e.RemovedItems.Count >= 1)
        {
            // Refresh views for comboboxes

            // These calls must correspond to the ItemsSource properties for the
            // corresponding comboboxes

            // Lane naming
            selectorLane.Items.Refresh();

            // Lane composition
            selectorLaneDisc.Items.Refresh();

            // Lane input
            selectorLaneData.Items.Refresh();

            // Lane control by Movement Classe
            selectorLaneDataByMC.Items.Refresh();

            // Overflow Arrows
            selectorOverflowArrow.Items.Refresh();
            selectorOverflowArrow2.Items.Refresh();
            selectorOverflowArrow3.Items.Refresh();
            selectorOverflowArrow4.Items.Refresh();
        }
    }

    /// <summary>
    /// A lane configuration change uses the same real-change check but refreshes only the four
    /// overflow arrow selectors.
    /// </summary>
    private void comboboxLaneConfig_SelectionChanged(object sender,
        SelectionChangedEventArgs e)
    {
        if (e.AddedItems.Count >= 1 && e.RemovedItems.Count >= 1)
        {
            // Refresh views for comboboxes

            // These calls must correspond to the ItemsSource properties for the
            // corresponding comboboxes
            selectorOverflowArrow.Items.Refresh();
            selectorOverflowArrow2.Items.Refresh();
            selectorOverflowArrow3.Items.Refresh();
            selectorOverflowArrow4.Items.Refresh();
        }
    }

    /// <summary>
    /// Toggling movement classes changes what the lane composition selector shows, so only that
    /// selector is refreshed.
    /// </summary>
    private void togglebuttonMC_Click(object sender, RoutedEventArgs e)
    {
        // Refresh views for comboboxes

        // These calls must correspond to the ItemsSource properties for the
        // corresponding comboboxes

        // Lane composition
        selectorLaneDisc.Items.Refresh();
    }

    /// <summary>
    /// Refreshes the same single selector as the movement class toggle.
    /// </summary>
    private void togglebuttonMovOD_Click(object sender, RoutedEventArgs e)
    {
        // Refresh views for comboboxes

        // These calls must correspond to the ItemsSource properties for the
        // corresponding comboboxes

        // Lane composition
        selectorLaneDisc.Items.Refresh();
    }

    /// <summary>
    /// The reset flag is true only while the reset button has focus. Losing focus clears it in the
    /// handler below.
    /// </summary>
    private void ResetToDefaultsButton_GotFocus(object sender, RoutedEventArgs e)
    {
        IsResetToDefaultsEnabled = true;
    }

    private void ResetToDefaultsButton_LostFocus(object sender, RoutedEventArgs e)
    {
        IsResetToDefaultsEnabled = false;
    }

    #endregion
}
