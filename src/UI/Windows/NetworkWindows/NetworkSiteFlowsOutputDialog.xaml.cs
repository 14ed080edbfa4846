/*
 * Lets the user choose which network site flow display options are selected, grouped in a list box
 * and driven by a tri-state "select all" checkbox. On load, the current user settings are saved to
 * a temporary file as a backup. Bindings and checkbox clicks set DialogEdited. When the window
 * closes, OK marks the settings modified, while any other result reloads the backup if edits were
 * made. The temporary file is deleted after either path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.Windows.NetworkWindows;

/// <summary>
/// Interaction logic for NetworkSiteFlowsOutputDialog.xaml
/// </summary>
public partial class NetworkSiteFlowsOutputDialog : GeneralPurposeModelDialog
{
    #region Dependency Properties

    /// <summary>
    /// Tracks unsaved edits. It enables Apply and decides whether closing should mark the settings
    /// modified or reload the backup.
    /// </summary>
    public static readonly DependencyProperty DialogEditedProperty =
        DependencyProperty.Register("DialogEdited", typeof(bool), typeof(NetworkSiteFlowsOutputDialog), null);

    public bool DialogEdited
    {
        get => (bool)GetValue(DialogEditedProperty);
        set => SetValue(DialogEditedProperty, value);
    }

    #endregion Dependency Properties

    #region Fields

    private List<Options_StandardReport> _DisplayOptionSource;

    private string _tempXMLFilePath;

    #endregion Fields

    #region Properties

    /// <summary>
    /// Built on first read and cached, so the list box, validation and select-all logic all work on
    /// the same list.
    /// </summary>
    public List<Options_StandardReport> DisplayOptionSource
    {
        get
        {
            if (_DisplayOptionSource == null)
                _DisplayOptionSource =
                    UserSettingsManager.SortedNetworkSiteFlowsDisplayOptions.ToList();

            return _DisplayOptionSource;
        }
    }

    #endregion Properties

    #region Constructor

    public NetworkSiteFlowsOutputDialog() => InitializeComponent();

    #endregion Constructor

    #region Window event handling methods

    private void dialog_Loaded(object sender, RoutedEventArgs e)
    {
        // make XML backup so that changes can be reset if cancel button clicked
        _tempXMLFilePath = TempFilesManager.AllocateTransitoryTempFile();
        // This must run before any edit, because RejectChanges restores from this file.
        UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);
        RefreshDisplayOptionSelection();
        ApplyListboxGroupings();
        // The setup above can raise binding updates, so the flag is cleared last to start from an
        // unedited state.
        DialogEdited = false;
    }

    private void ApplyListboxGroupings()
    {
        var view = (CollectionView)CollectionViewSource.GetDefaultView(lbDisplayOption.ItemsSource);
        // Groups items by their Option value through the converter. This is called only from
        // Loaded, so one description is added.
        var groupDescription = new PropertyGroupDescription("Option", new NetworkSiteFlowsDisplayOptionGroupingConverter());
        view.GroupDescriptions.Add(groupDescription);
    }

    private void dialog_Closed(object sender, EventArgs e)
    {
        switch (DialogResult)
        {
            case true:
                AcceptChanges();
                break;
            default:
                RejectChanges();
                break;
        }
        // The backup is removed whatever the result, so it cannot be reloaded after closing.
        TempFilesManager.DeleteTransitoryTempFile(_tempXMLFilePath);
    }

    #endregion Window event handling methods

    #region Button event handling methods

    private void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
    {
        // On failure DialogResult stays unset and the dialog remains open.
        if (!ValidateChanges())
            return;

        DialogResult = true;
    }

    private void commandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
    {
        DialogResult = false;
    }

    private void commandApply_Executed(object sender, ExecutedRoutedEventArgs e)
    {
        AcceptChanges();

        // Overwrites the backup with the applied state, so a later Cancel only undoes edits made
        // after Apply.
        UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);
    }

    private void commandApply_CanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
        e.CanExecute = DialogEdited;
    }

    #endregion Button event handling methods

    #region Support methods

    private void AcceptChanges()
    {
        // IsModified is only set to true here and is never cleared.
        if (DialogEdited)
        {
            UserSettingsManager.UserSetting.IsModified = true;
        }

        DialogEdited = false;
    }

    private void RejectChanges()
    {
        // Skipped when nothing changed since load or the last Apply, so Cancel after Apply with no
        // further edits keeps the applied settings.
        if (DialogEdited)
        {
            UserSettingsManager.LoadDataFromUserFile(_tempXMLFilePath);
        }

        DialogEdited = false;
    }

    /// <summary>
    /// Raised by bindings that push a value back to the source. This is how per-item edits become
    /// DialogEdited.
    /// </summary>
    private void dialog_SourceUpdated(object sender, DataTransferEventArgs e)
    {
        DialogEdited = true;
    }

    private bool ValidateChanges()
    {
        // All on an empty list is true, so an empty option list also fails validation.
        if (DisplayOptionSource.All(d => !d.IsSelected))
        {
            MessageBox.Show(TryFindResource("dialogOutputNoSelectionErrorText") as string,
                          TryFindResource("dialogOutputNoSelectionErrorCaption") as string,
                          MessageBoxButton.OK, MessageBoxImage.Error);

            return false; // don't close dialog
        }

        return true;
    }

    private void ChangeSelectAllCheckBoxIsChecked(CheckBox selectAllChkbox)
    {
        // indeterminate >> unchecked
        // unchecked >> checked
        // checked >> stays checked

        switch (selectAllChkbox.IsChecked)
        {
            // Maps the box's current value. A true value is left alone, so the box is never left
            // indeterminate by this method.
            case true:
                break;
            case null:
                selectAllChkbox.IsChecked = false;
                break;
            case false:
                selectAllChkbox.IsChecked = true;
                break;
        }
    }

    private void RefreshDisplayOptionSelection()
    {
        // With an empty list the first test is true, so the box shows checked.
        if (DisplayOptionSource.All(o => o.IsSelected))
        {
            // all selected
            checkboxSelectAllDisplayOption.IsChecked = true;
        }
        else if (DisplayOptionSource.All(o => !o.IsSelected))
        {
            // none selected
            checkboxSelectAllDisplayOption.IsChecked = false;
        }
        else // some selected, others not
        {
            // The null value shows the indeterminate state for a mixed selection.
            checkboxSelectAllDisplayOption.IsChecked = null;
        }
    }

    private void DisplayOptionCheckbox_Click(object sender, RoutedEventArgs e)
    {
        RefreshDisplayOptionSelection();
    }

    private void checkboxSelectAllDisplayOption_Click(object sender, RoutedEventArgs e)
    {
        // After this call the box is true or false. Null never reaches the switch from here, which
        // is why null shares the false arm.
        ChangeSelectAllCheckBoxIsChecked(checkboxSelectAllDisplayOption);
        switch (checkboxSelectAllDisplayOption.IsChecked)
        {
            case true:
                foreach (var elementOption in DisplayOptionSource)
                    elementOption.IsSelected = true;
                // Bulk changes to IsSelected are flagged here directly rather than through a
                // binding update.
                DialogEdited = true;
                break;
            case null: // doesn't go to null >> go into unchecked
            case false:
                foreach (var elementOption in DisplayOptionSource)
                    elementOption.IsSelected = false;
                DialogEdited = true;
                break;
        }
    }

    #endregion Support methods
}
