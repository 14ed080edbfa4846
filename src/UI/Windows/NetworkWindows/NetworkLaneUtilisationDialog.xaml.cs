/*
 * Lets the user choose which lane-utilisation display options are selected, with a way to undo
 * those choices. On load the current user settings are saved to a temporary file and the edited
 * flag is cleared. Bindings writing back and the select-all box set DialogEdited, which enables
 * Apply. Apply and a true DialogResult commit through AcceptChanges, while any other close reloads
 * the saved copy if edits are pending, and the temporary file is deleted on close. A three-state
 * select-all box is kept in step with the individual option selections.
 */
namespace AlroVex.SI.UI.Windows.NetworkWindows
{
  #region Namespaces

  using System;
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.Linq;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Data;
  using System.Windows.Input;

  using AlroVex.SI.Data;
  using AlroVex.SI.Resources;
  using AlroVex.SI.UI.Classes;
  using AlroVex.SI.UI.Controls;
  using AlroVex.SI.UI.UserSettings;

  #endregion

  public partial class NetworkLaneUtilisationDialog :
                       GeneralPurposeModelDialog
  {
    #region Dependency properties

    /// <summary>
    /// Defaults to false because no metadata is given; true means settings changed since load or
    /// the last Apply, and it decides whether Apply can run.
    /// </summary>
    public static readonly DependencyProperty DialogEditedProperty =
                                                DependencyProperty.Register(
                                                  nameof(DialogEdited),
                                                  typeof(bool),
                                                  typeof(NetworkLaneUtilisationDialog),
                                                  null
                                                  );

    public bool DialogEdited
    {
      get { return (bool)GetValue(DialogEditedProperty); }
      set { SetValue(DialogEditedProperty, value); }
    }

    public static readonly DependencyProperty NetworksProperty =
                                                DependencyProperty.Register(
                                                  nameof(Networks),
                                                  typeof(IEnumerable<Network>),
                                                  typeof(NetworkLaneUtilisationDialog),
                                                  new UIPropertyMetadata(
                                                    null,
                                                    (s, e) => ((NetworkLaneUtilisationDialog)s).NetworksPropertyChanged(e)
                                                    )
                                                  );

    public IEnumerable<Network> Networks
    {
      get { return (IEnumerable<Network>)GetValue(NetworksProperty); }
      set { SetValue(NetworksProperty, value); }
    }

    public static readonly DependencyProperty MovementClassSourceProperty =
                                                DependencyProperty.Register(
                                                  "MovementClassSource",
                                                  typeof(ObservableCollection<Options_StandardReportMC>),
                                                  typeof(NetworkLaneUtilisationDialog),
                                                  null
                                                  );

    #endregion Dependency properties

    #region Private fields

    private List<Options_StandardReport> _NetworkDisplaySource;
    /// <summary>
    /// Path of the saved settings copy used to undo edits; allocated in dialog_Loaded, rewritten by
    /// Apply and deleted in dialog_Closed.
    /// </summary>
    private string _tempXMLFilePath;

    #endregion Private fields

    #region Properties

    public List<Options_StandardReport> NetworkDisplaySource
    {
      // Built once on first read and cached, so the checkboxes, validation and select-all code all
      // work on the same list.
      get
      {
        if (_NetworkDisplaySource == null)
          _NetworkDisplaySource = UserSettingsManager.SortedNetworkLaneUtilisationDisplayTypeOptions.ToList();

        return _NetworkDisplaySource;
      }
    }

    #endregion Properties

    #region Constructors and initialisation

    public NetworkLaneUtilisationDialog()
    {
      InitializeComponent();
    }

    #endregion Constructors and initialisation

    #region Dependability property methods

    private void NetworksPropertyChanged(DependencyPropertyChangedEventArgs e)
    {
      var networks = Networks;
    }

    #endregion Dependability property methods

    #region Event handlers

    private void dialog_Loaded(object sender, RoutedEventArgs e)
    {
      // Create temporary file with current settings
      _tempXMLFilePath = TempFilesManager.AllocateTransitoryTempFile();
      UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);

      // Sets the select-all box from the options' stored selection before the user changes
      // anything.
      RefreshCheckboxSelectAllNetworkDisplay();

      // Initalise all edits as non-edited
      DialogEdited = false;
    }

    private void dialog_Closed(object sender, EventArgs e)
    {
      // DialogResult is a nullable bool, so both false and null (closed without OK or Cancel) take
      // the reject path.
      switch (base.DialogResult)
      {
        case true:
          AcceptChanges();
          break;
        default:
          RejectChanges();
          break;
      }

      // Delete backup file
      TempFilesManager.DeleteTransitoryTempFile(_tempXMLFilePath);
    }

    private void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
    {
      // On failure the result stays unset and the dialog stays open so the user can correct the
      // selection.
      if (!ValidateChanges())
        return;

      // Without this, async changes to DialogEdited, which is bound to
      // the Save button, can disable the buttons while the click event
      // is processing
      base.DialogResult = true;
    }

    private void commandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
    {
      base.DialogResult = false;
    }

    private void commandApply_Executed(object sender, ExecutedRoutedEventArgs e)
    {
      // Saving again afterwards puts the applied edits into the saved copy. After Apply then
      // Cancel, only edits made after Apply are lost, and with none, RejectChanges returns without
      // reloading.
      AcceptChanges();

      // Update the backup file
      UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);
    }

    private void commandApply_CanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = DialogEdited;
    }

    /// <summary>
    /// Acts only when edits are pending: it marks the user settings as modified, raises the change
    /// notification and clears the flag. OK after Apply with no further edits therefore commits
    /// nothing a second time.
    /// </summary>
    private void AcceptChanges()
    {
      // Reset edited property
      if (DialogEdited)
      {
        UserSettingsManager.UserSetting.IsModified = true;

        UserSettingsManager.NotifyOptions_StandardReportMCsChanged();

        DialogEdited = false;
      }
    }

    private void RejectChanges()
    {
      // With no edits the live settings already match the saved copy, so the reload is skipped.
      if (!DialogEdited)
        return;

      // Overwrite modified settings with original data
      UserSettingsManager.LoadDataFromUserFile(_tempXMLFilePath);

      // Reset edited property
      DialogEdited = false;
    }

    /// <summary>
    /// Raised when a binding writes a value back to its source, which marks the dialog as edited.
    /// </summary>
    private void dialog_SourceUpdated(object sender, DataTransferEventArgs e)
    {
      DialogEdited = true;
    }

    /// <summary>
    /// All returns true for an empty list, so having no display options at all also fails this
    /// check.
    /// </summary>
    private bool ValidateChanges()
    {
      // Check that at least one display option is selected
      if (NetworkDisplaySource.All(n => !n.IsSelected))
      {
        MessageBox.Show(
          TryFindResource("dialogOutputNoSelectionErrorText") as string,
          TryFindResource("dialogOutputNoSelectionErrorCaption") as string,
          MessageBoxButton.OK,
          MessageBoxImage.Error
        );

        return false;
      }

      return true;
    }

    /// <summary>
    /// Adjusts whatever state a click left on the select-all box: unchecked becomes checked,
    /// indeterminate becomes unchecked and checked is kept. A user click therefore never leaves the
    /// box indeterminate.
    /// </summary>
    private void ChangeSelectAllCheckBoxIsChecked(CheckBox selectAllChkbox)
    {
      switch (selectAllChkbox.IsChecked)
      {
        case false:
          selectAllChkbox.IsChecked = true;
          break;
        case true:
          return;
        case null:
          selectAllChkbox.IsChecked = false;
          break;
      }
    }

    private void RefreshCheckboxSelectAllNetworkDisplay()
    {
      // Maps the options to three states: all selected gives checked, none selected gives
      // unchecked, and a mix gives indeterminate. An empty list makes the first All true, giving
      // checked.
      if (NetworkDisplaySource.All(o => o.IsSelected))
        checkboxSelectAllNetworkDisplay.IsChecked = true;
      else if (NetworkDisplaySource.All(o => !o.IsSelected))
        checkboxSelectAllNetworkDisplay.IsChecked = false;
      else
        checkboxSelectAllNetworkDisplay.IsChecked = null;
    }

    private void NetworkDisplayCheckbox_Click(object sender, RoutedEventArgs e)
    {
      RefreshCheckboxSelectAllNetworkDisplay();
    }

    private void checkboxSelectAllNetworkDisplay_Click(object sender, RoutedEventArgs e)
    {
      var selectAllChkbox = checkboxSelectAllNetworkDisplay;
      ChangeSelectAllCheckBoxIsChecked(selectAllChkbox);

      bool selectAll = false;
      if (selectAllChkbox.IsChecked == true)
        selectAll = true;

      // Example: if the box ended checked, every option becomes selected; if it ended unchecked,
      // every option is cleared.
      foreach (var item in NetworkDisplaySource)
        item.IsSelected = selectAll;

      // Set here directly because the items are changed in code rather than through bindings, so
      // no SourceUpdated event records the edit.
      DialogEdited = true;
    }

    #endregion Event handlers
  }
}
