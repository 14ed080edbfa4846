/*
 * Edits which approach displays and movement classes are selected for a set of sites, working in
 * place on the shared user settings while keeping a snapshot to revert to. On load the settings
 * are saved to a transitory temp file. Apply flags the settings as modified and takes a new
 * snapshot. Closing without OK reloads the snapshot if anything changed, and the temp file is
 * deleted on every close. DialogEdited tracks pending changes: checkbox clicks and binding source
 * updates set it, and accepting or rejecting clears it. Setting Sites rebuilds the movement class
 * list, and the select-all checkbox mirrors the approach display selections.
 */
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.UserSettings;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace AlroVex.SI.UI.Windows
{

  /// <summary>
  // Derived from GeneralPurposeModelDialog
  // because need two way binding of UserSettings
  // for dialog edited using Edit | Redo/Undo
  /// </summary>
  /// <remarks>
  /// V11.0 Sites / Approach Displays
  /// </remarks>
  public partial class SiteApproachDisplaysDialog : Controls.GeneralPurposeModelDialog
  {
    /// <summary>
    /// Defaults to false. True means settings changed since load, the last Apply or the last accept
    /// or reject. It enables Apply and lets RejectChanges skip the reload when nothing changed.
    /// </summary>
    public static readonly DependencyProperty DialogEditedProperty
      = DependencyProperty.Register("DialogEdited", typeof(bool), typeof(SiteApproachDisplaysDialog), null);

    public bool DialogEdited
    {
      get { return (bool)GetValue(DialogEditedProperty); }
      set { SetValue(DialogEditedProperty, value); }
    }


    #region Model object properties

    // These are 'local' versions of the model objects needed in this Dialog
    // Separate these objects from the main data model (&/or the copy of data
    // currently being edited) make it easier to implement Apply & Revert

    public static readonly DependencyProperty SitesProperty
      = DependencyProperty.Register("Sites", typeof(IEnumerable<Site>), typeof(SiteApproachDisplaysDialog),
        new UIPropertyMetadata(null, (s, e) => ((SiteApproachDisplaysDialog)s).SitesPropertyChanged(e)));

    public IEnumerable<Site> Sites
    {
      get { return (IEnumerable<Site>)GetValue(SitesProperty); }
      set { SetValue(SitesProperty, value); }
    }


    public static readonly DependencyProperty MovementClassSourceProperty
      = DependencyProperty.Register("MovementClassSource", typeof(ObservableCollection<Options_StandardReportMC>),
                                     typeof(SiteApproachDisplaysDialog), null);
    public ObservableCollection<Options_StandardReportMC> MovementClassSource
    {
      get { return (ObservableCollection<Options_StandardReportMC>)GetValue(MovementClassSourceProperty); }
      set { SetValue(MovementClassSourceProperty, value); }
    }

    public IEnumerable<Options_ApproachDisplay> ApproachDisplaySource
      => UserSettingsManager.SortedOptions_ApproachDisplays_visible;

    #endregion


    #region INITIALISE THE WINDOW


    public SiteApproachDisplaysDialog()
    {
      // Load xaml
      InitializeComponent();
    }


    /// <summary>
    /// Runs on each change of Sites. A null value leaves the previous movement class list in place.
    /// </summary>
    private void SitesPropertyChanged(DependencyPropertyChangedEventArgs e)
    {
      if (Sites != null)
      {
        CreateMCSource();
      }
    }


    private void CreateMCSource()
    {
      // Movement classes - multiple select list
      //
      // Movement class source:
      // Use the movement class list (standard report option)
      // restricted to movement classes used for all sites
      //
      // Code added for V11 ... Sites exported from
      // MIMEVIA INTERSECTION, through COM, may have different
      // included movement classes at different sites, including none.
      var includedSiteMovementClasses = Sites.SelectMany(s => s.IncludedMovementClassesWithAllMC.Select(mc => mc.MC_class)).Distinct().OrderBy(i => i); ;
      // The site set is the union of classes included at any site, not those shared by all sites:
      // sites with {a,b} and {b,c} give {a,b,c}. Only options with ReportID 130 are kept, and of
      // those only the ones whose class is in that set.
      var mcSource = UserSettingsManager.Options_StandardReportMCs.Where(mc => mc.ReportID == 130).Where(mc => includedSiteMovementClasses.Contains(mc.MC_class));
      MovementClassSource = new ObservableCollection<Options_StandardReportMC>(mcSource);
    }


    /// <summary>
    /// The snapshot is taken before any edit so RejectChanges can restore it. The select-all
    /// checkbox is synced to the loaded selections, and DialogEdited is cleared because loading is
    /// not an edit.
    /// </summary>
    private void dialog_Loaded(object sender, RoutedEventArgs e)
    {
      _tempXMLFilePath = TempFilesManager.AllocateTransitoryTempFile();
      UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);
      RefreshApproachDisplaySelection();
      DialogEdited = false;
    }

    private string _tempXMLFilePath;

    #endregion


    #region DIALOG RESULT


    /// <summary>
    /// OK closes with DialogResult true. Cancel, or closing the window any other way, goes through
    /// RejectChanges.
    /// </summary>
    private void dialog_Closed(object sender, EventArgs e)
    {
      if (DialogResult == true)
      {
        AcceptChanges();
      }
      else
      {
        RejectChanges();
      }
      TempFilesManager.DeleteTransitoryTempFile(_tempXMLFilePath);
    }

    private void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
    {
      if (ValidateChanges()) DialogResult = true;
    }

    private void commandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
    {
      DialogResult = false;
    }

    private void commandApply_Executed(object sender, ExecutedRoutedEventArgs e)
    {
      AcceptChanges();
      // Taking a new snapshot after Apply means a later Cancel reverts only to the applied state,
      // not to the state at load.
      UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);
    }


    private void commandApply_CanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = DialogEdited;
    }


    private void AcceptChanges()
    {
      // Selections are changed directly on the settings objects, so accepting only flags the
      // settings as modified when something was edited.
      if (DialogEdited) UserSettingsManager.UserSetting.IsModified = true;
      DialogEdited = false;
    }


    private void RejectChanges()
    {
      // The reload from the snapshot happens only if something was edited, so an unchanged dialog
      // costs no file read.
      if (DialogEdited) UserSettingsManager.LoadDataFromUserFile(_tempXMLFilePath);
      DialogEdited = false;
    }

    /// <summary>
    /// Selection source object for the Selection Order changed
    /// </summary>
    private void dialog_SourceUpdated(object sender, DataTransferEventArgs e)
    {
      DialogEdited = true; // So that ApproachDisplay list changed by drag & drop is shown
    }

    private bool ValidateChanges()
    {
      // Validation tests

      if (ApproachDisplaySource.All(md => md.IsSelected_Site == false)
          || MovementClassSource.All(mc => mc.IsSelected == false))
      {
        // Validation fails when no approach display or no movement class is selected. An empty
        // movement class list also fails, because All is true on an empty sequence.
        System.Windows.MessageBox.Show(
                TryFindResource("dialogOutputNoSelectionErrorText") as string,
                TryFindResource("dialogOutputNoSelectionErrorCaption") as string,
                MessageBoxButton.OK, MessageBoxImage.Error);

        return false;
      }

      return true;
    }


    #endregion


    #region Selecting Approach Displays & Movement Classes

    private void ChangeSelectAllCheckBoxIsChecked(CheckBox selectAllChkbox)
    {
      // Runs after the click: indeterminate becomes unchecked, unchecked becomes checked, and
      // checked is left as is. From a mixed state, a click therefore clears every item.
      switch (selectAllChkbox.IsChecked)
      {
        case null:
          selectAllChkbox.IsChecked = false;
          break;
        case false:
          selectAllChkbox.IsChecked = true;
          break;
      }
    }


    /// <summary>
    /// Checked when every display is selected, unchecked when none is, and indeterminate for a mix.
    /// With no displays at all, the first test is true, so the checkbox shows checked.
    /// </summary>
    private void RefreshApproachDisplaySelection()
    {
      if (ApproachDisplaySource.All(o => o.IsSelected_Site))
      {
        checkboxSelectAllApproachDisplays.IsChecked = true;
      }
      else if (ApproachDisplaySource.All(o => o.IsSelected_Site == false))
      {
        checkboxSelectAllApproachDisplays.IsChecked = false;
      }
      else
      {
        checkboxSelectAllApproachDisplays.IsChecked = null;
      }
    }


    private void ApproachDisplayCheckbox_Click(object sender, RoutedEventArgs e)
    {
      RefreshApproachDisplaySelection();
    }

    private void checkboxSelectAllApproachDisplays_Click(object sender, RoutedEventArgs e)
    {
      var checkbox = checkboxSelectAllApproachDisplays;
      ChangeSelectAllCheckBoxIsChecked(checkbox);
      // An indeterminate state never reaches the loop, because null was turned into false above,
      // so selectionState is a plain bool.
      bool selectionState = checkbox.IsChecked == true;

      foreach (var item in ApproachDisplaySource)
      {
        item.IsSelected_Site = selectionState;
      }

      DialogEdited = true;
    }


    #endregion


  }
}
