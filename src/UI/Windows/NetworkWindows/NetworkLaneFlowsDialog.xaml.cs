/*
 * Lets the user choose which lane-flow display types and which movement classes are selected,
 * editing shared user-settings objects in place and undoing those edits on cancel. On load the
 * whole user-settings store is saved to a temp file. OK validates and accepts, while Cancel or any
 * close without a true result reloads that file if something was edited. Apply accepts and
 * overwrites the temp file. DialogEdited records pending edits, and each list has a tri-state
 * Select All checkbox kept in step with its items.
 */
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace AlroVex.SI.UI.Windows.NetworkWindows;

public partial class NetworkLaneFlowsDialog : GeneralPurposeModelDialog
{
    public bool DialogEdited
    {
        get => (bool)GetValue(DialogEditedProperty);
        set => SetValue(DialogEditedProperty, value);
    }

    /// <summary>
    /// DialogEdited is set by binding source updates and Select All clicks, and cleared on load and
    /// after accepting or rejecting; it enables Apply and decides whether AcceptChanges or
    /// RejectChanges do anything.
    /// </summary>
    public static readonly DependencyProperty DialogEditedProperty = DependencyProperty.Register("DialogEdited", typeof(bool), typeof(NetworkLaneFlowsDialog));

    public IEnumerable<Network> Networks
    {
        get => (IEnumerable<Network>)GetValue(NetworksProperty);
        set => SetValue(NetworksProperty, value);
    }

    /// <summary>
    /// Each non-null assignment of Networks rebuilds MovementClassSource; assigning null keeps the
    /// previous collection.
    /// </summary>
    public static readonly DependencyProperty NetworksProperty = DependencyProperty.Register("Networks", typeof(IEnumerable<Network>), typeof(NetworkLaneFlowsDialog), new UIPropertyMetadata(null, (s, e) => ((NetworkLaneFlowsDialog)s).NetworksPropertyChanged(e)));

    void CreateMCSource()
    {
        // Gathers the movement classes of every network without duplicates; the query is lazy and
        // is re-run by each Contains test below.
        var includedNetworkMovementClasses = Networks.SelectMany(s => s.IncludedMCClassesWithAllMC).Distinct().OrderBy(i => i);

        // Keeps only ReportID 206 options whose MC_class occurs in some network; the new
        // collection holds these same option objects, so ticking one changes the user settings
        // directly.
        var source = UserSettingsManager.Options_StandardReportMCs.Where(mc => mc.ReportID == 206).Where(mc => includedNetworkMovementClasses.Contains(mc.MC_class));

        MovementClassSource = new ObservableCollection<Options_StandardReportMC>(source);
    }

    private void NetworksPropertyChanged(DependencyPropertyChangedEventArgs e)
    {
        if (Networks == null)
        {
            return;
        }

        CreateMCSource();
    }

    public ObservableCollection<Options_StandardReportMC> MovementClassSource
    {
        get => (ObservableCollection<Options_StandardReportMC>)GetValue(MovementClassSourceProperty);
        set => SetValue(MovementClassSourceProperty, value);
    }

    public static readonly DependencyProperty MovementClassSourceProperty = DependencyProperty.Register("MovementClassSource", typeof(ObservableCollection<Options_StandardReportMC>), typeof(NetworkLaneFlowsDialog));


    // connecting for the NetworkdisplayType listbox
    public List<Options_StandardReport> NetworkDisplaySource => _NetworkDisplaySource ??= UserSettingsManager.SortedNetworkLaneFlowsDisplayTypeOptions.ToList();

    /// <summary>
    /// Filled from the sorted display-type options on first access and kept for the dialog's
    /// lifetime.
    /// </summary>
    private List<Options_StandardReport> _NetworkDisplaySource;

    /// <summary>
    /// RejectChanges restores from this file, and Apply rewrites it, so Cancel reverts only to the
    /// last Apply.
    /// </summary>
    private string _tempXMLFilePath;

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0030:Use coalesce expression", Justification = "<Pending>")]
    public NetworkLaneFlowsDialog()
    {
        InitializeComponent();
    }

    private void dialog_Loaded(object sender, RoutedEventArgs e)
    {
        // Save a temp file with the original settings, in case the user decides to cancel their changes
        _tempXMLFilePath = TempFilesManager.AllocateTransitoryTempFile();

        // The snapshot is taken before any edit can happen, so it holds the settings as they were
        // when the dialog opened.
        UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);

        RefreshCheckboxSelectAllNetworkDisplay();
        RefreshMovementClassesSelection();

        // Clears any edit flag raised by bindings while the dialog was loading.
        DialogEdited = false;
    }

    private void dialog_Closed(object sender, EventArgs e)
    {
        // Only OK sets DialogResult to true; Cancel sets false and any other close leaves null,
        // and both take the reject path.
        switch (DialogResult)
        {
            case true:
                AcceptChanges();
                break;

            default:
                RejectChanges();
                break;
        }

        // The file is deleted only after RejectChanges has had the chance to read it.
        TempFilesManager.DeleteTransitoryTempFile(_tempXMLFilePath);
    }

    private void commandOk_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
    {
        // When validation fails, DialogResult stays unset and the dialog stays open.
        if (ValidateChanges())
        {
            DialogResult = true;
        }
    }

    private void commandCancel_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
    {
        DialogResult = false;
    }

    private void commandApply_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
    {
        AcceptChanges();

        // AcceptChanges has already cleared DialogEdited, which disables Apply until the next
        // edit.
        UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);
    }

    private void commandApply_CanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
    {
        e.CanExecute = DialogEdited;
    }

    void AcceptChanges()
    {
        if (!DialogEdited)
        {
            return;
        }

        // Bindings have already written the values; this step only marks the settings as modified
        // and notifies listeners.
        UserSettingsManager.UserSetting.IsModified = true;
        UserSettingsManager.NotifyOptions_StandardReportMCsChanged();

        DialogEdited = false;
    }

    void RejectChanges()
    {
        if (!DialogEdited)
        {
            return;
        }

        // Reloads the whole user-settings store, not just this dialog's options.
        UserSettingsManager.LoadDataFromUserFile(_tempXMLFilePath);

        DialogEdited = false;
    }

    private void dialog_SourceUpdated(object sender, DataTransferEventArgs e)
    {
        DialogEdited = true;
    }

    bool ValidateChanges()
    {
        // OK needs at least one movement class and one display type selected; an empty list also
        // counts as having none selected.
        if (MovementClassSource.All(mc => !mc.IsSelected))
        {
            System.Windows.MessageBox.Show(TryFindResource("dialogOutputNoSelectionErrorText") as string, TryFindResource("dialogOutputNoSelectionErrorCaption") as string, MessageBoxButton.OK, MessageBoxImage.Error);
            return false;
        }

        if (NetworkDisplaySource.All(n => !n.IsSelected))
        {
            System.Windows.MessageBox.Show(TryFindResource("dialogOutputNoSelectionErrorText") as string, TryFindResource("dialogOutputNoSelectionErrorCaption") as string, MessageBoxButton.OK, MessageBoxImage.Error);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Called after a click has changed the box: indeterminate becomes unchecked, unchecked becomes
    /// checked and checked is left as is, so the caller then reads the final state.
    /// </summary>
    void ChangeSelectAllCheckBoxIsChecked(CheckBox selectAllChkbox)
    {
        // if indeterminate set to unchecked
        if (!selectAllChkbox.IsChecked.HasValue)
        {
            selectAllChkbox.IsChecked = false;
            return;
        }

        // if unchecked go to checked, a checked box stays checked
        if (selectAllChkbox.IsChecked.Value == false)
        {
            selectAllChkbox.IsChecked = true;
        }
    }

    // determine if partial or no selection
    void RefreshCheckboxSelectAllNetworkDisplay()
    {
        // Example: with three display types and one selected, neither check holds, so the box
        // becomes null and shows as indeterminate; an empty list shows as checked.
        if (NetworkDisplaySource.All(o => o.IsSelected))
        {
            checkboxSelectAllNetworkDisplay.IsChecked = true;
            return;
        }

        if (NetworkDisplaySource.All(o => !o.IsSelected))
        {
            checkboxSelectAllNetworkDisplay.IsChecked = false;
            return;
        }

        checkboxSelectAllNetworkDisplay.IsChecked = null;
    }

    // determine if partial or no selection
    private void NetworkDisplayCheckbox_Click(object sender, RoutedEventArgs e)
    {
        RefreshCheckboxSelectAllNetworkDisplay();
    }

    // Select All checkbox for networkdisplay
    private void checkboxSelectAllNetworkDisplay_Click(object sender, RoutedEventArgs e)
    {
        var selectAllChkbox = checkboxSelectAllNetworkDisplay;

        ChangeSelectAllCheckBoxIsChecked(selectAllChkbox);

        var newValue = false;

        // IsChecked is a nullable bool, so only an explicit true selects all; any other state
        // deselects all.
        if (selectAllChkbox.IsChecked == true)
        {
            newValue = true;
        }

        foreach (var network in NetworkDisplaySource)
        {
            network.IsSelected = newValue;
        }

        // Edits made through Select All are flagged here directly.
        DialogEdited = true;
    }

    // determine if partial or no selection
    void RefreshMovementClassesSelection()
    {
        // Same three-way rule as the display-type box: all selected, none selected, otherwise
        // indeterminate.
        if (MovementClassSource.All(o => o.IsSelected))
        {
            checkboxSelectAllMovementClasses.IsChecked = true;
            return;
        }

        if (MovementClassSource.All(o => !o.IsSelected))
        {
            checkboxSelectAllMovementClasses.IsChecked = false;
            return;
        }

        checkboxSelectAllMovementClasses.IsChecked = null;
    }

    // determine if partial or no selection
    private void MovementClassCheckbox_Click(object sender, RoutedEventArgs e)
    {
        RefreshMovementClassesSelection();
    }

    // Select All checkbox for MovementClasses in Report
    private void checkboxSelectAllMovementClasses_Click(object sender, RoutedEventArgs e)
    {
        var selectAllChkbox = checkboxSelectAllMovementClasses;

        ChangeSelectAllCheckBoxIsChecked(selectAllChkbox);

        var newValue = false;

        if (selectAllChkbox.IsChecked == true)
        {
            newValue = true;
        }

        foreach (var MovementClass in MovementClassSource)
        {
            // This changes the shared option objects, so a later Cancel reverts it through the
            // snapshot.
            MovementClass.IsSelected = newValue;
        }

        DialogEdited = true;
    }
}
