/*
 * Lets the user pick movement classes, movement displays, route options and zone OD pairs for a
 * set of assignment schemes. Bindings and click handlers write these choices straight into the
 * shared user settings. On load the current settings are saved to a transitory temp file, which
 * serves as the undo point. Cancel, or closing without OK, reloads that file if anything was
 * edited; OK marks the settings modified and raises a change notification, and Apply does the same
 * and then saves a new snapshot. Setting AssignSchemes fills the movement class list and picks the
 * volume bin whose OD selections back the OD pair list, while each group's select-all checkbox is
 * kept checked, unchecked or indeterminate by a Refresh method that runs after item clicks.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.Windows.AssignWindows;

public partial class AssignMovementDisplayDialog : GeneralPurposeModelDialog
{
  /// <summary>
  /// Set by any edit and cleared on load and by AcceptChanges or RejectChanges; it enables Apply
  /// and decides whether accepting or rejecting does anything.
  /// </summary>
  public static readonly DependencyProperty DialogEditedProperty;

  public static readonly DependencyProperty AssignSchemesProperty;


  #region Dependency Properties

  public static readonly DependencyProperty ListOfODDictsProperty;

  public List<Dictionary<OutputAssignOD, bool>> ListOfODDicts
  {
    get => (List<Dictionary<OutputAssignOD, bool>>) GetValue(ListOfODDictsProperty);
    set => SetValue(ListOfODDictsProperty, value);
  }

  public IEnumerable<AssignScheme> AssignSchemes
  {
    get => (IEnumerable<AssignScheme>) GetValue(AssignSchemesProperty);
    set => SetValue(AssignSchemesProperty, value);
  }

  public bool DialogEdited
  {
    get => (bool) GetValue(DialogEditedProperty);
    set => SetValue(DialogEditedProperty, value);
  }


  public static readonly DependencyProperty VolumeBinProperty;

  public AssignVolumeBin VolumeBin
  {
    get => (AssignVolumeBin) GetValue(VolumeBinProperty);
    set => SetValue(VolumeBinProperty, value);
  }



  public static readonly DependencyProperty MovementClassSourceProperty;

  public ObservableCollection<Options_StandardReportMC> MovementClassSource
  {
    get => (ObservableCollection<Options_StandardReportMC>) GetValue(MovementClassSourceProperty);
    set => SetValue(MovementClassSourceProperty, value);
  }

  public static DependencyProperty ZoneODPairsProperty;

  public IList<OutputAssignOD> ZoneODPairs
  {
    get => (IList<OutputAssignOD>) GetValue(ZoneODPairsProperty);
    set => SetValue(ZoneODPairsProperty, value);
  }

  public static DependencyProperty AssignTripMatrixZoneODsProperty;

  public IList<AssignTripMatrixZoneOD> AssignTripMatrixZoneODs
  {
    get => (IList<AssignTripMatrixZoneOD>) GetValue(AssignTripMatrixZoneODsProperty);
    set => SetValue(AssignTripMatrixZoneODsProperty, value);
  }

  public static DependencyProperty AssignTripMatrixZoneODDictProperty;

  public Dictionary<AssignTripMatrixZoneOD, bool> AssignTripMatrixZoneODDict
  {
    get => (Dictionary<AssignTripMatrixZoneOD, bool>) GetValue(AssignTripMatrixZoneODDictProperty);
    set => SetValue(AssignTripMatrixZoneODDictProperty, value);
  }

  /// <summary>
  /// Read straight from user settings rather than held by the dialog, so selections made here
  /// change the shared settings and only the temp file snapshot can undo them.
  /// </summary>
  public IEnumerable<Options_MovementDisplay> MovementDisplaySource =>
    Classes.UserSettingsManager.SortedOptions_MovementDisplays_visible;

  public IEnumerable<Options_AssignDisplayRouteOptions> AssignDisplayRouteOptionsSource =>
    Classes.UserSettingsManager.SortedOptions_AssignDisplayRouteOptions;

  #endregion



  #region Dependency Property Changed Callbacks

  /// <summary>
  /// Runs from the AssignSchemes registration callback. A null value fails the type test, so
  /// clearing the property leaves MovementClassSource and VolumeBin as they were.
  /// </summary>
  private void AssignSchemesPropertyChanged(DependencyPropertyChangedEventArgs e)
  {
    if (e.NewValue is IEnumerable<AssignScheme>)
    {
      CreateMCSource();

      // Only the first scheme's volume bin drives the OD pair list; an empty scheme sequence gives
      // a null VolumeBin, which the OD refresh and select-all handlers treat as nothing to show.
      VolumeBin = AssignSchemes.FirstOrDefault()?.VolumeBin;     
    }
  }

  #endregion



  private void UpdateDialogTitle()
  {
    _ = (string) FindResource("dialogtextDesireLinesTitle");
  }

  /// <summary>
  /// Registers every dependency property before any instance exists, under names matching the CLR
  /// wrappers above. Only AssignSchemes gets a change callback, which forwards to the instance
  /// method.
  /// </summary>
  static AssignMovementDisplayDialog()
  {
    DialogEditedProperty = DependencyProperty.Register("DialogEdited", typeof(bool), typeof(AssignMovementDisplayDialog), null);
    AssignSchemesProperty = DependencyProperty.Register("AssignSchemes", typeof(IEnumerable<AssignScheme>), typeof(AssignMovementDisplayDialog),
      new UIPropertyMetadata(null, (s, e) => ((AssignMovementDisplayDialog) s).AssignSchemesPropertyChanged(e)));
    ListOfODDictsProperty = DependencyProperty.Register("ListOfODDicts", typeof(List<Dictionary<OutputAssignOD, bool>>), typeof(AssignMovementDisplayDialog), null);
    VolumeBinProperty = DependencyProperty.Register("VolumeBin", typeof(AssignVolumeBin), typeof(AssignMovementDisplayDialog), null);
    MovementClassSourceProperty = DependencyProperty.Register("MovementClassSource", typeof(ObservableCollection<Options_StandardReportMC>), typeof(AssignMovementDisplayDialog), null);
    ZoneODPairsProperty = DependencyProperty.Register("ZoneODPairs", typeof(IList<OutputAssignOD>), typeof(AssignMovementDisplayDialog), null);
    AssignTripMatrixZoneODsProperty = DependencyProperty.Register("AssignTripMatrixZoneODs", typeof(IList<AssignTripMatrixZoneOD>), typeof(AssignMovementDisplayDialog), null);
    AssignTripMatrixZoneODDictProperty = DependencyProperty.Register("AssignTripMatrixZoneODDict", typeof(Dictionary<AssignTripMatrixZoneOD, bool>), typeof(AssignMovementDisplayDialog), null);
  }

  public AssignMovementDisplayDialog()
  {
    InitializeComponent();
  }

  #region Event Handlers



  /// <summary>
  /// Builds the movement class list offered for selection: classes found both in a scheme's volume
  /// bin and in its network, plus class 0.
  /// </summary>
  private void CreateMCSource()
  {
    // Keeps entries whose ReportID is 409; ordering here by MC_class fixes the final display
    // order, because the intersect list below is used only for membership.
    IEnumerable<Options_StandardReportMC> sortedMCs =
      Classes.UserSettingsManager.Options_StandardReportMCs.Where(mc => mc.ReportID == 409).OrderBy(mc => mc.MC_class);

    var scenarioMCs =  AssignSchemes.SelectMany(s => s.VolumeBin.IncludedVolumeMCs).Select(m => m.MCClass).Distinct().ToList();
    var modelMCs      = AssignSchemes.SelectMany(s => s.Network.IncludedMCClasses).Distinct().ToList();

    // Example: volume bin classes {1, 2, 3} and network classes {2, 3, 4} give {2, 3}; after
    // adding 0 the result keeps the report entries for classes 0, 2 and 3, in that order.
    // Intersect also drops duplicates.
    var intersect = scenarioMCs.Intersect(modelMCs).ToList();

    intersect.Add(0); // Add an 'All vehicles' option

    intersect.OrderBy(m => m);
    MovementClassSource = new ObservableCollection<Options_StandardReportMC>(sortedMCs.Where(mc => intersect.Contains(mc.MC_class)).ToList());
  }

  private void dialog_loaded(object sender, RoutedEventArgs e)
  {
    // Taken before any edits, so RejectChanges can restore the settings as they were when the
    // dialog opened.
    _tempXMLFilePath = TempFilesManager.AllocateTransitoryTempFile();
    UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);

    RefreshAllZoneODPairsCheckBoxSelection();

    RefreshMovementClassesSelection();

    RefreshMovementDisplaySelection();

    // Cleared after the initial refreshes so the dialog opens as unedited and Apply starts
    // disabled.
    DialogEdited = false;
  }

  private string _tempXMLFilePath;

  private void dialog_Closed(object sender, System.EventArgs e)
  {
    // A null DialogResult, as when the window is closed without OK or Cancel, takes the reject
    // path.
    switch (DialogResult ?? false)
    {
      case true:
        AcceptChanges();
        break;
      case false:
      default:
        RejectChanges();
        break;
    }
    // Deleted only after accepting or rejecting, because RejectChanges reads this file.
    TempFilesManager.DeleteTransitoryTempFile(_tempXMLFilePath);
  }

  private void commandOk_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
  {
    if (ValidateChanges())
      DialogResult = true;
  }

  private void commandCancel_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
  {
    DialogResult = false;
  }

  /// <summary>
  /// Commits the current edits and then overwrites the snapshot, so a later Cancel reverts only to
  /// the state at the last Apply, not to the state at load.
  /// </summary>
  private void commandApply_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
  {
    AcceptChanges();
    Classes.UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);
  }

  /// <summary>
  /// AcceptChanges clears DialogEdited, so Apply turns off after use until the next edit.
  /// </summary>
  private void commandApply_CanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
  {
    e.CanExecute = DialogEdited;
  }

  /// <summary>
  /// The settings objects have already been changed in place; this only flags them as modified and
  /// notifies listeners of the movement class options, and only when something was edited.
  /// </summary>
  private void AcceptChanges()
  {
    if (DialogEdited)
    {
      UserSettingsManager.UserSetting.IsModified = true;
      UserSettingsManager.NotifyOptions_StandardReportMCsChanged();
    }
    DialogEdited = false;
  }

  /// <summary>
  /// Without edits the reload is skipped, so closing an untouched dialog leaves the in-memory
  /// settings alone.
  /// </summary>
  private void RejectChanges()
  {
    if (DialogEdited)
    {
      Classes.UserSettingsManager.LoadDataFromUserFile(_tempXMLFilePath);
    }

    DialogEdited = false;
  }

  /// <summary>
  /// Any binding that writes a value back to its source counts as an edit.
  /// </summary>
  private void dialog_SourceUpdated(object sender, System.Windows.Data.DataTransferEventArgs e)
  {
    DialogEdited = true;
  }


  /// <summary>
  /// Each of the four groups needs at least one selection. The negated All is true only when some
  /// item is selected, so an empty source fails. For OD pairs the select-all checkbox stands in,
  /// and any state other than unchecked passes. On failure an error box is shown and the dialog
  /// stays open.
  /// </summary>
  private bool ValidateChanges()
  {
    if (!MovementClassSource.All(m => !m.IsSelected) &&
        !MovementDisplaySource.All(mc => !mc.IsSelected_Assign) &&
        checkboxSelectAllODPairs.IsChecked != false &&
        !AssignDisplayRouteOptionsSource.All(mc => !mc.IsSelected_Movement))
      return true;

    MessageBox.Show(TryFindResource("dialogOutputNoSelectionErrorText") as string,
                    TryFindResource("dialogOutputNoSelectionErrorCaption") as string,
                    MessageBoxButton.OK, MessageBoxImage.Error);
    return false;
  }

  /// <summary>
  /// Normalises the select-all checkbox after a click: unchecked becomes checked, indeterminate
  /// becomes unchecked, and checked stays checked. The result is never null, so the click handlers
  /// always apply a definite true or false to every item.
  /// </summary>
  private void ChangeSelectAllCheckBoxIsChecked(CheckBox selectAllChkbox)
  {
    switch (selectAllChkbox.IsChecked)
    {
      case false:
        selectAllChkbox.IsChecked = true;
        break;
      case true:
        break;
      case null:
        selectAllChkbox.IsChecked = false;
        break;
    }
  }

  #region Movement Displays
  /// <summary>
  /// Mirrors item states onto the select-all checkbox: all selected gives checked, none gives
  /// unchecked, and a mix gives indeterminate. An empty source counts as all selected, because that
  /// test comes first.
  /// </summary>
  private void RefreshMovementDisplaySelection()
  {
    if (MovementDisplaySource.All(o => o.IsSelected_Assign))
    {      
        checkboxSelectAllMovementDisplays.IsChecked = true;
      return;
    }

    if (MovementDisplaySource.All(o => !o.IsSelected_Assign))
    {
      checkboxSelectAllMovementDisplays.IsChecked = false;
      return;
    }

    checkboxSelectAllMovementDisplays.IsChecked = null;

  }

  private void MovementDisplayCheckbox_Click(object sender, RoutedEventArgs e)
  {
    RefreshMovementDisplaySelection();
  }

  private void checkboxSelectAllMovementDisplays_Click(object sender, RoutedEventArgs e)
  {
    CheckBox selectAllChkbox = checkboxSelectAllMovementDisplays;
    ChangeSelectAllCheckBoxIsChecked(selectAllChkbox);

    // ChangeSelectAllCheckBoxIsChecked never leaves the checkbox null, so one of the two cases
    // below always sets this.
    bool is_checked = false;

    switch (selectAllChkbox.IsChecked)
    {
      case true:
        is_checked = true;
        break;
      case false:
        is_checked = false;
        break;
    }
    foreach (Options_MovementDisplay MovementDisplay in MovementDisplaySource)
      MovementDisplay.IsSelected_Assign = is_checked;

    DialogEdited = true;
  }
  #endregion

  #endregion

  #region Movement Classes
  /// <summary>
  /// Uses the same three-state rule as RefreshMovementDisplaySelection, but returns early while no
  /// schemes have been set and the list is still null.
  /// </summary>
  private void RefreshMovementClassesSelection()
  {
    if (MovementClassSource == null)
    {
      return;
    }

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

  private void MovementClassCheckbox_Click(object sender, RoutedEventArgs e)
  {
    RefreshMovementClassesSelection();
  }

  private void checkboxSelectAllMovementClasses_Click(object sender, RoutedEventArgs e)
  {
    CheckBox selectAllChkbox = checkboxSelectAllMovementClasses;
    ChangeSelectAllCheckBoxIsChecked(selectAllChkbox);

    bool is_checked = false;

    switch (selectAllChkbox.IsChecked)
    {
      case true:
        is_checked = true;
        break;
      case false:
        is_checked = false;
        break;
    }
    foreach (Options_StandardReportMC mc in MovementClassSource)
      mc.IsSelected = is_checked;

    DialogEdited = true;
  }
  #endregion

  #region Zone / OD pairs

  private void ZoneODPairCheckbox_Click(object sender, RoutedEventArgs e)
  {
    RefreshAllZoneODPairsCheckBoxSelection();
  }


  /// <summary>
  /// Counts the selected OD selections in the current volume bin and maps the count onto the
  /// select-all checkbox. Example: 5 of 5 gives checked, 0 of 5 unchecked, and 2 of 5
  /// indeterminate. An empty list matches 0 == 0 on the full-count test first, so it reads as
  /// checked.
  /// </summary>
  private void RefreshAllZoneODPairsCheckBoxSelection()
  {
  
    int countSelectedODPairs = 0;
    switch(VolumeBin)
    {
      case null:
        // With no volume bin the checkbox keeps its previous state.
        return;
      default:
        foreach (AssignZoneODSelection oDSelection in VolumeBin.SortedODSelectionsWithAllZones)
        {
          if (oDSelection.IsSelected)
          {
            countSelectedODPairs += 1;
            continue;
          }
        }
        break;
    }
    if (countSelectedODPairs == VolumeBin.SortedODSelectionsWithAllZones.Count())
    {
      checkboxSelectAllODPairs.IsChecked = true;
      return;
    }
    if (countSelectedODPairs == 0)
    {
      checkboxSelectAllODPairs.IsChecked = false;
      return;
    }
    checkboxSelectAllODPairs.IsChecked = null;

  }

  /// <summary>
  /// Applies the normalised select-all state to every entry in the volume bin's OD selection list;
  /// with no volume bin only the checkbox and the edited flag change.
  /// </summary>
  private void checkboxSelectAllODPairs_Click(object sender, RoutedEventArgs e)
  {
    CheckBox selectAllChkbox = checkboxSelectAllODPairs;
    ChangeSelectAllCheckBoxIsChecked(selectAllChkbox);

    bool is_checked = false;

    switch (selectAllChkbox.IsChecked)
    {
      case true:
        is_checked = true;
        break;
      case false:
        is_checked = false;
        break;
    }
    if (VolumeBin != null)
    {
      foreach (AssignZoneODSelection mc in VolumeBin.SortedODSelectionsWithAllZones)
        mc.IsSelected = is_checked;
    }

    DialogEdited = true;
  }

  /// <summary>
  /// Unlike the per-item checkbox click, a click on the list also marks the dialog as edited.
  /// </summary>
  private void lbZoneODPairs_Click(object sender, RoutedEventArgs e)
  {
    RefreshAllZoneODPairsCheckBoxSelection();
    DialogEdited = true;
  }


  #endregion

}
