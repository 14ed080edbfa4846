using System;
using System.IO;
using System.Drawing.Printing;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout.Site;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Windows.SlidePanels.Site;
using Selector = System.Windows.Controls.Primitives.Selector;

namespace AlroVex.SI.UI.Windows;

/// <summary>
/// Interaction logic for GeometryDialog.xaml.
/// </summary>
public partial class GeometryDialog
{
    /// <summary>
    /// Handles the GotFocus event for a control that can be reset to its defaults.
    /// </summary>
    /// <param name="sender">Identifier of the object sending the event.</param>
    /// <param name="e">Event arguments.</param>
    protected override void ResetToDefaultsTarget_GotFocus(object sender, RoutedEventArgs e)
    {
        base.ResetToDefaultsTarget_GotFocus(sender, e);
    }

    /// <summary>
    /// Handles the LostFocus event for a control that can be reset to its defaults.
    /// </summary>
    /// <param name="sender">Identifier of the object sending the event.</param>
    /// <param name="e">Event arguments.</param>
    protected override void ResetToDefaultsTarget_LostFocus(object sender, RoutedEventArgs e)
    {
        base.ResetToDefaultsTarget_LostFocus(sender, e);
    }

    private void ResetToDefaultsButton_Click(object sender, RoutedEventArgs e)
    {
        var path = "";

        if (PreviousFocusedControl == null) return;

        // The order of these type tests matters: a ValidatedNumericBox is tested before the
        // general TextBox case so its Text binding is read first, and each branch reads the
        // property that control type binds its value through.
        if (PreviousFocusedControl is CheckBox)
            path = BindingOperations.GetBinding(PreviousFocusedControl, ToggleButton.IsCheckedProperty).Path.Path;
        else if (PreviousFocusedControl is ValidatedNumericBox)
            path = BindingOperations.GetBinding(PreviousFocusedControl, TextBox.TextProperty).Path.Path;
        else if (PreviousFocusedControl is ComboBox)
            path = BindingOperations.GetBinding(PreviousFocusedControl, Selector.SelectedValueProperty).Path.Path;
        else if (PreviousFocusedControl is TextBox)
            path = BindingOperations.GetBinding(PreviousFocusedControl, TextBox.TextProperty).Path.Path;
        else if (PreviousFocusedControl is RadioButton)
            path = BindingOperations.GetBinding(PreviousFocusedControl, ToggleButton.IsCheckedProperty).Path.Path;

        // Only the overflow/merge lane number and proportion bindings of Segment1 open the reset
        // dialog; a focused control bound to any other path, or of a type not matched above,
        // leaves path empty and returns here.
        if (!path.Equals("Segment1.Overflow_merge_lane_num_1") && !path.Equals("Segment1.Overflow_merge_lane_proportion_1")
                                                               && !path.Equals("Segment1.Overflow_merge_lane_num_2") && !path.Equals("Segment1.Overflow_merge_lane_proportion_2"))
            return;

        string headerText;
        string message;
        // The wording depends on the lane currently being edited: approach lanes reset their
        // overflow setting, all other lanes reset their merge setting.
        if (Site.CurrentLeg.CurrentLegItem.Lane.IsApproachLane)
        {
            headerText = "Overflow Direction";
            message = "Reset Overflow setting of all Approach Lanes to defaults for the following selection";
        }
        else
        {
            headerText = "Merge Direction";
            message = "Reset Merge setting of all Exit Lanes to defaults for the following selection";
        }

        var inputDialog = new QuickInputDialog
        {
          Site = Site,
          TargetSetting = 1,      // 1 is the Reset option
          ParaName_ForDisplay = headerText,
          Message = message
        };
        inputDialog.Title = TryFindResource("dialogtextResetToDefaults") as string;
        inputDialog.Owner = this;
        HelpProvider.SetHelpString(inputDialog, "about_inputdata_resetdefaults");
        inputDialog.ShowDialog();
    }

    private void UpdateSlidePanels()
    {
      siteLayoutSlidePanel.Refresh();
    }

    /// <summary>
    /// While the layout is being edited, on right-clicking a lane in the site layout panel, sets the layout's context menu
    /// to that named <c>contextmenuLaneConfiguration</c>, using the lane as the menu's data context.
    /// </summary>
    /// <param name="sender">The object on which the right-click occurred.</param>
    /// <param name="e">The parameters of the context menu event.</param>
    private void Layout_ContextMenuOpening(object sender, ContextMenuEventArgs e)
    {
      // The event stays handled so no other menu opens; only the lane branch below opens the lane
      // menu, itself, since WPF opens only a menu the layout already had when the event began.
      e.Handled = true;

      if (!IsLayoutEditing)
        return;

      if (e.OriginalSource is not FrameworkElement element)
        return;

      switch(element.Tag)
      {
        case SiteLegItem selected:
          // The lane right-clicked becomes the one edited, which the lane commands act on.
          Layout_LegItemClicked(sender, new LegItemClickedEventArgs((Leg_item)selected.LegItem));
          // The shared menu resource is reassigned on every opening so its data context always
          // names the lane that was just right-clicked.
          siteLayoutSlidePanel.Layout.ContextMenu = (System.Windows.Controls.ContextMenu)FindResource("contextmenuLaneConfiguration");
          siteLayoutSlidePanel.Layout.ContextMenu.DataContext = selected;
          // Pointing each item's command at this dialog makes the menu commands reach the dialog's
          // handlers even though the menu is attached to the layout.
          foreach (var item in siteLayoutSlidePanel.Layout.ContextMenu.Items)
            if (item is MenuItem menu)
              menu.CommandTarget = this;
          siteLayoutSlidePanel.Layout.ContextMenu.IsOpen = true;
          break;
      }
    }

    /// <summary>
    /// Marks the dialog as edited and reports a property updated through the layout to the data model.
    /// </summary>
    /// <param name="sender">Identifier of the object sending the event.</param>
    /// <param name="e">The parameters of the data transfer event.</param>
    private void LayoutDisciplineArrow_SourceUpdated(object sender, DataTransferEventArgs e)
    {
      if (!DialogEdited)
        DialogEdited = true;

      // ResolvedSource is the object actually holding the bound property, which may be nested
      // below the element's own data context.
      BindingExpression expression = BindingOperations.GetBindingExpression(e.TargetObject, e.Property);
      object source = expression.ResolvedSource;
      string propertyName = expression.ResolvedSourcePropertyName;
      Type sourceType = source.GetType();

      // Only sources from the data namespace or types named Aggregate are reported to the data
      // model; updates from other bound objects still mark the dialog as edited but are otherwise
      // ignored.
      if (sourceType.Namespace.StartsWith("AlroVex.SI.Data") || sourceType.Name.StartsWith("Aggregate"))
        DataPropertyUpdated(sourceType.Name, source, propertyName);
    }

    /// <summary>
    /// On selection of a lane in the site layout panel, sets it as the selected Leg and currently edited lane of that Leg.
    /// </summary>
    /// <param name="sender">The slide panel on which the user selected a lane.</param>
    /// <param name="e">The parameters of the selection event.</param>
    private void Layout_LegItemClicked(object sender, LegItemClickedEventArgs e)
    {
      // Clicks arriving before a site is attached are ignored.
      if (Site != null)
      {
        // The leg is set before its current item so the item is assigned on the leg that owns the
        // clicked lane.
        Site.CurrentLeg = e.LegItem.Leg;
        Site.CurrentLeg.CurrentLegItem = e.LegItem;
      }
    }

    #region Color selector

    // Changes the selected lane when the mouse wheel is turned.
    private void selectorLane_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
    {
      // Switching lanes while a field holds invalid input would leave that value unresolved, so
      // the wheel does nothing until the error is cleared.
      if (HasInputError(this)) return;
      if (e.Delta == 0) return;

      // A positive delta (wheel turned away from the user) passes true and a negative delta passes
      // false; a zero delta was already skipped above.
      ChangeLaneSelection(e.Delta > 0);
    }

    /// <summary>
    /// Handles the Unchecked event for the exists checkboxes.
    /// </summary>
    /// <param name="sender">Identifier of the object sending the event.</param>
    /// <param name="e">Event arguments.</param>
    private void checkboxExists_Unchecked(object sender, RoutedEventArgs e)
    {
    }

    /// <summary>
    /// Handles the Checked event for the exists checkboxes.
    /// </summary>
    /// <param name="sender">Identifier of the object sending the event.</param>
    /// <param name="e">Event arguments.</param>
    private void checkboxExists_Checked(object sender, RoutedEventArgs e)
    {
    }

    /// <summary>
    /// Handles the Unchecked event for the saturation flow checkboxes in the geometry input tabs.
    /// </summary>
    /// <param name="sender">Identifier of the object sending the event.</param>
    /// <param name="e">Event arguments.</param>
    private void checkbox_Unchecked(object sender, RoutedEventArgs e)
    {
      // Both handlers pass the same second argument and differ only in the checked state.
      processSatEstCheckBoxes(false, false);
    }

    /// <summary>
    /// Handles the Checked event for the saturation flow checkboxes in the geometry input tabs.
    /// </summary>
    /// <param name="sender">Identifier of the object sending the event.</param>
    /// <param name="e">Event arguments.</param>
    private void checkbox_Checked(object sender, RoutedEventArgs e)
    {
      processSatEstCheckBoxes(true, false);
    }
    #endregion
}
