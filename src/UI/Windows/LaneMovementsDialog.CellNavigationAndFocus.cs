/*
 * Drives keyboard movement and focus-linked highlighting in the lane movements table, whose cells
 * are built by CreateCell inside a Grid. Enter and Shift+Enter in a cell move focus down or up the
 * same column, wrapping around and skipping rows with nothing focusable. Focus entering a cell
 * narrows the site's highlighted lane movements to that cell's movement. Focus leaving restores
 * the current lane's active movements through RefreshLaneMovementsForHighlight. The remaining
 * handlers show or hide the tip panels and toggle quick input by tab.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Extension;

namespace AlroVex.SI.UI.Windows
{
    public partial class LaneMovementsDialog : MasterSiteBasedDialog
    {
        /// <summary>
        /// Highlights the current lane's existing movements that have a flow proportion above zero,
        /// for any class when the current class is All and only for that class otherwise. Nothing
        /// changes when there is no site or lane.
        /// </summary>
        private void RefreshLaneMovementsForHighlight()
        {
            if (Site == null) return;
            Lane lane = Site.CurrentLeg.CurrentLegItem.Lane;
            if (lane == null) return;
            if (Site.CurrentMC == Movement_class.All)
                Site.CurrentLaneMovements_ForHighlight = lane.Lane_movements_as_SourceLane.Where(lm => lm.Exists && lm.ExistingLaneMovMCs.Any(lm_mc => lm_mc.Flow_proportion > 0)).ToArray();
            else
                Site.CurrentLaneMovements_ForHighlight = lane.Lane_movements_as_SourceLane.Where(lm => lm.Exists && lm.ExistingLaneMovMCs.Any(lm_mc => lm_mc.Movement_class == Site.CurrentMC && lm_mc.Flow_proportion > 0)).ToArray();
        }

        private void tableCell_KeyDown(object sender, KeyEventArgs e)
        {
            ModifierKeys modifiers = Keyboard.Modifiers;
            // Shift+Enter moves backwards. Other modifier combinations fall through unhandled.
            if (e.Key == Key.Enter && (modifiers == ModifierKeys.None || modifiers == ModifierKeys.Shift))
            {
                if (sender is ContentControl contentControl)
                {
                    if (VisualTreeHelper.GetParent(contentControl) is Grid grid)
                    {
                        ChangeGridFocusedChildTo(grid, (int)contentControl.GetValue(Grid.ColumnProperty), (int)contentControl.GetValue(Grid.RowProperty), modifiers == ModifierKeys.None);
                        // Marked handled only when a move was attempted, so Enter outside a Grid
                        // keeps its default behaviour.
                        e.Handled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Row 0 is never a target. Rows 1 to lastRow are indexed from zero as current, and the
        /// steps visit every other data row once. With five row definitions, lastRow is 4. From row
        /// 4 forward: current 3, step 1 gives 4 % 4 = 0, which is row 1. From row 1 backward:
        /// current 0, step 1 gives -1 % 4 = -1, plus 4 = 3, which is row 4.
        /// </summary>
        private void ChangeGridFocusedChildTo(Grid grid, int col, int row, bool isToNext)
        {
            int lastRow = grid.RowDefinitions.Count - 1;
            int current = row - 1;
            for (int step = 1; step < lastRow; step++)
            {
                int next;
                if (isToNext) next = (current + step) % lastRow;
                else
                {
                    next = (current - step) % lastRow;
                    // C# remainder keeps the sign of the dividend, so negative results are wrapped
                    // here.
                    if (next < 0) next += lastRow;
                }
                bool isFocusWithinGrid = false;
                foreach (UIElement child in grid.Children)
                {
                    if (next + 1 != (int)child.GetValue(Grid.RowProperty)) continue;
                    if (col != (int)child.GetValue(Grid.ColumnProperty)) continue;
                    Control firstTabStopControl = GetFirstTabStopControl(child);
                    // A cell with nothing focusable is skipped, and the search tries the following
                    // step.
                    if (firstTabStopControl == null) continue;
                    isFocusWithinGrid = true;
                    firstTabStopControl.Focus();
                    break;
                }
                if (isFocusWithinGrid) return;
            }
        }

        /// <summary>
        /// Checks all direct visual children first, then recurses into each child in order. It
        /// looks at most maxDepth levels below the starting depth, so deeply nested controls are
        /// not found.
        /// </summary>
        private Control GetFirstTabStopControl(DependencyObject depObj, int currentDepth = 0, int maxDepth = 6)
        {
            if (depObj == null) return null;
            int childCount = VisualTreeHelper.GetChildrenCount(depObj);
            for (int i = 0; i < childCount; i++)
            {
                if (!(VisualTreeHelper.GetChild(depObj, i) is Control control)) continue;
                if (control.Visibility == Visibility.Visible && control.IsTabStop) return control;
            }
            if (currentDepth >= maxDepth) return null;
            for (int i = 0; i < childCount; i++)
            {
                Control subControl = GetFirstTabStopControl(VisualTreeHelper.GetChild(depObj, i), currentDepth + 1, maxDepth);
                if (subControl != null) return subControl;
            }
            return null;
        }
        
        private ContentControl CreateCell(object item, DataTemplate template, int col, int row)
        {
            ContentControl contentControl;
            // The cell itself is not a tab stop, so focus goes to a control inside its template.
            contentControl = new ContentControl { Content = item, ContentTemplate = template, IsTabStop = false };
            contentControl.SetValue(Grid.ColumnProperty, col);
            contentControl.SetValue(Grid.RowProperty, row);
            contentControl.KeyDown += tableCell_KeyDown;
            return contentControl;
        }

        private void togglebuttontips1_Checked(object sender, RoutedEventArgs e) { dialogtips1_bd.Visibility = Visibility.Visible; }

        /// <summary>
        /// Hidden keeps the tip's layout space reserved, unlike Collapsed.
        /// </summary>
        private void togglebuttontips1_Unchecked(object sender, RoutedEventArgs e) { dialogtips1_bd.Visibility = Visibility.Hidden; }

        private void togglebuttontips2_Checked(object sender, RoutedEventArgs e) { dialogtips2_bd.Visibility = Visibility.Visible; }

        private void togglebuttontips2_Unchecked(object sender, RoutedEventArgs e) { dialogtips2_bd.Visibility = Visibility.Hidden; }

        private void dataComboboxProgInput_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only reacts while keyboard focus is inside the combo box, so selections changed from
            // code do not move focus.
            if (!(sender as ComboBox).IsKeyboardFocusWithin) return;
            if ((sender as ComboBox).SelectedIndex == 1)
                (sender as ComboBox).MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
        }

        protected override void QuickInputTarget_GotFocus(object sender, RoutedEventArgs e)
        {
            if (((DependencyObject)sender).FindAncestor<ContentControl>() is ContentControl cc)
            {
                Lane_movement laneMovement = null;
                switch (cc.Content)
                {
                    case Lane_movement lm: laneMovement = lm; break;
                    // Class-level rows resolve to their parent movement, so both kinds of cell
                    // highlight the same movement.
                    case Lane_movement_mc lm_mc: laneMovement = lm_mc.Lane_movement; break;
                }
                if (laneMovement != null) Site.CurrentLaneMovements_ForHighlight = new Lane_movement[] { laneMovement };
            }

            base.QuickInputTarget_GotFocus(sender, e);
        }

        protected override void QuickInputTarget_LostFocus(object sender, RoutedEventArgs e)
        {
            // Only cells holding a Lane_movement restore the lane-wide highlight; Lane_movement_mc
            // cells leave the single highlight in place.
            if (((DependencyObject)sender).FindAncestor<ContentControl>() is ContentControl cc) { if (cc.Content is Lane_movement) RefreshLaneMovementsForHighlight(); }

            base.QuickInputTarget_LostFocus(sender, e);
        }

        private void QuickInputButton_GotFocus(object sender, RoutedEventArgs e)
        {
            // Quick input is enabled only when focus arrives from a control in the same TabItem as
            // the button.
            if (PreviousFocusedControl != null && PreviousFocusedControl.FindAncestor<TabItem>() == (sender as Button).FindAncestor<TabItem>()) IsQuickInputEnabled = true; // Enables the progressive entry / visualisation elements
            else IsQuickInputEnabled = false;
        }
    }
}
