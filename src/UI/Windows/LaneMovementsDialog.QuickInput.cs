/*
 * Lets the user copy the lane blockage calibration factor from the current lane movement row to a
 * wider scope. Focus handlers track the last focused input and switch the quick-input and
 * reset-to-defaults flags. When the quick-input button is clicked, the handler finds the row
 * behind the remembered control and the binding path of its bound property. It then opens a modal
 * QuickInputDialog and calls the scope method the user picked on that row. The four all-sites
 * scopes also record the row in a static table on MasterSiteBasedDialog, keyed by the path.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Collections.Generic;
using System.Collections;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using Selector = System.Windows.Controls.Primitives.Selector;


namespace AlroVex.SI.UI.Windows
{
  /// <summary>
  /// Interaction logic for LaneMovementsDialog.xaml
  /// </summary>
  public partial class LaneMovementsDialog: MasterSiteBasedDialog
  {
    /// <summary>
    /// Leaving the quick-input button turns quick input off and forgets the remembered control, so
    /// the click handler returns early until PreviousFocusedControl is set again.
    /// </summary>
    private void QuickInputButton_LostFocus(object sender, RoutedEventArgs e)
    {
      IsQuickInputEnabled = false;
      PreviousFocusedControl = null;
    }


    protected override void ResetToDefaultsTarget_GotFocus(object sender, RoutedEventArgs e)
    {
      base.ResetToDefaultsTarget_GotFocus(sender, e);
    }


    protected override void ResetToDefaultsTarget_LostFocus(object sender, RoutedEventArgs e)
    {
      base.ResetToDefaultsTarget_LostFocus(sender, e);
    }


    /// <summary>
    /// IsResetToDefaultsEnabled follows the reset button's own focus: true while the button has
    /// focus, false once focus leaves it.
    /// </summary>
    private void ResetToDefaultsButton_GotFocus(object sender, RoutedEventArgs e)
    {
      IsResetToDefaultsEnabled = true;
    }


    private void ResetToDefaultsButton_LostFocus(object sender, RoutedEventArgs e)
    {
      IsResetToDefaultsEnabled = false;
    }


    /// <summary>
    /// Runs the base handling first, then refreshes the quick-input button for the newly remembered
    /// control.
    /// </summary>
    protected override void PreviousFocusedControlPropertyChanged(DependencyPropertyChangedEventArgs args)
    {
      base.PreviousFocusedControlPropertyChanged(args);

      refreshQuickInputButton();
    }


    /// <summary>
    /// Reads the binding path of the previously focused control
    /// </summary>
    private void refreshQuickInputButton()
    {
      if (this.PreviousFocusedControl == null)
      {
        //No control has focus yet; that's ok
        return;
      }

      if (PreviousFocusedControl is CheckBox)
      {
        string pathToCheckBox = BindingOperations.GetBinding(PreviousFocusedControl, ToggleButton.IsCheckedProperty).Path.Path;
      }
      else if (PreviousFocusedControl is ValidatedNumericBox)
      {
        string pathToValidatedNumericBox = BindingOperations.GetBinding(PreviousFocusedControl, ValidatedNumericBox.TextProperty).Path.Path;
      }
      else if (PreviousFocusedControl is ComboBox)
      {
        string pathToComboBox = BindingOperations.GetBinding(PreviousFocusedControl, Selector.SelectedValueProperty).Path.Path;
      }
      else if (PreviousFocusedControl is TextBox)
      {
        string pathToTextBox = BindingOperations.GetBinding(PreviousFocusedControl, TextBox.TextProperty).Path.Path;
      }
      else if (PreviousFocusedControl is RadioButton)
      {
        string pathToRadioButton = BindingOperations.GetBinding(PreviousFocusedControl, ToggleButton.IsCheckedProperty).Path.Path;
      }
    }


    /// <summary>
    /// Acts on PreviousFocusedControl, the field remembered before focus moved, not on the clicked
    /// button passed as sender.
    /// </summary>
    private void QuickInputButton_Click(object sender, RoutedEventArgs e)
    {
      string path = "";
      object row_current;

      if (this.PreviousFocusedControl == null)
      {
        //No control has focus yet; that's ok
        return;
      }

      // A control inside a list keeps the whole collection as its DataContext, so the row is the
      // current item of that collection's default view. A control bound to a single record uses
      // the DataContext itself as the row.
      if (PreviousFocusedControl.DataContext is IEnumerable)
      {
        row_current = CollectionViewSource.GetDefaultView(PreviousFocusedControl.DataContext).CurrentItem;
      }
      else
      {
        row_current = PreviousFocusedControl.DataContext;
      }

      // The first matching type decides which property's binding gives the path. CheckBox and
      // RadioButton read IsChecked, ComboBox reads SelectedValue, and the two text inputs read
      // Text. If no type matches, path keeps its initial value and fails the check below.
      if (PreviousFocusedControl is CheckBox)
      {
        path = BindingOperations.GetBinding(PreviousFocusedControl, ToggleButton.IsCheckedProperty).Path.Path;
      }
      else if (PreviousFocusedControl is ValidatedNumericBox)
      {
        path = BindingOperations.GetBinding(PreviousFocusedControl, ValidatedNumericBox.TextProperty).Path.Path;
      }
      else if (PreviousFocusedControl is ComboBox)
      {
        path = BindingOperations.GetBinding(PreviousFocusedControl, Selector.SelectedValueProperty).Path.Path;
      }
      else if (PreviousFocusedControl is TextBox)
      {
        path = BindingOperations.GetBinding(PreviousFocusedControl, TextBox.TextProperty).Path.Path;
      }
      else if (PreviousFocusedControl is RadioButton)
      {
        path = BindingOperations.GetBinding(PreviousFocusedControl, ToggleButton.IsCheckedProperty).Path.Path;
      }

      // Only the lane blockage calibration factor takes quick input here. Any other bound field
      // ends the click without opening the dialog.
      if (!path.Equals("Lane_blockage_calib_factor"))
      {
        return;
      }

      // The dialog gets the site, the row to copy from and a display name for the setting.
      // TryFindResource returns null when the resource is missing, and the "as string" cast also
      // yields null for a non-string resource.
      QuickInputDialog quickInputDialog = new QuickInputDialog()
      {
        Site = base.Site,
        Record = row_current,
        TargetSetting = 22,
        ParaName_ForDisplay = "Lane Blockage Calibration Factor",
        Message = TryFindResource("dialogtextQuickInput_ApplyCurrentValueToAllLaneMovements") as string,
      };

      quickInputDialog.Owner = this;
      // ShowDialog blocks until the dialog closes, so TargetOption and TargetMCOption are read
      // only after the user has chosen.
      quickInputDialog.ShowDialog();

      //Apply to all relevant rows
      switch (quickInputDialog.TargetOption)
      {
        // Each scope casts the row to its own interface, so the row type must implement every
        // interface the dialog can offer, or the cast throws InvalidCastException. Changes are
        // applied only when TargetMCOption is None (no class chosen); any other value applies nothing.
        case enumSIQuickInputTargetOptions.CurrentApproachLane:
          if (quickInputDialog.TargetMCOption == enumSIQuickInputTargetMCOptions.None)
          {
            ((IApplyToCurrentApproachLane)row_current).ApplyToCurrentApproachLane(path);
          }
          break;

        case enumSIQuickInputTargetOptions.CurrentLeg:
          if (quickInputDialog.TargetMCOption == enumSIQuickInputTargetMCOptions.None)
          {
            ((IApplyToLeg)row_current).ApplyToLeg(path);
          }
          break;

        case enumSIQuickInputTargetOptions.CurrentSiteAllLegs:
          if (quickInputDialog.TargetMCOption == enumSIQuickInputTargetMCOptions.None)
          {
            ((IApplyToIntersection)row_current).ApplyToIntersection(path);
          }
          break;

        case enumSIQuickInputTargetOptions.AllSitesAllLegs:
          if (quickInputDialog.TargetMCOption == enumSIQuickInputTargetMCOptions.None)
          {
            ((IApplyToAllSitesAllLegs)row_current).ApplyToAllSitesAllLegs(path);
            // Besides applying the value, the row is stored under its path in the static
            // list_AllSitesAllLegs. It is reached through the base type, so it is shared beyond
            // this dialog instance. The narrower scopes above store nothing.
            MasterSiteBasedDialog.list_AllSitesAllLegs[path] = row_current;
          }
          break;

        case enumSIQuickInputTargetOptions.AllSitesAllLegsAllNetworks:
          if (quickInputDialog.TargetMCOption == enumSIQuickInputTargetMCOptions.None)
          {
            ((IAllSitesAllLegsAllNetworks)row_current).ApplyToAllSitesAllLegsAllNetworks(path);
            MasterSiteBasedDialog.list_AllSitesAllLegs[path] = row_current;
          }
          break;

        case enumSIQuickInputTargetOptions.AllSitesAllLegsAllSelectedNetworks:
          if (quickInputDialog.TargetMCOption == enumSIQuickInputTargetMCOptions.None)
          {
            ((IApplyToAllNetworkSitesAllLegs)row_current).ApplyToAllNetworkSitesAllLegs(path);
            MasterSiteBasedDialog.list_AllSitesAllLegs[path] = row_current;
          }
          break;

        // Last scope handled. A TargetOption that matches no case leaves the switch without
        // applying anything.
        case enumSIQuickInputTargetOptions.AllSitesAllLegsCurrentFolder:
          if (quickInputDialog.TargetMCOption == enumSIQuickInputTargetMCOptions.None)
          {
            ((IApplyToAllSitesAllLegsCurrentFolder)row_current).ApplyToAllSitesAllLegsCurrentFolder(path);
            MasterSiteBasedDialog.list_AllSitesAllLegs[path] = row_current;
          }
          break;
      }
    }

  }
}
