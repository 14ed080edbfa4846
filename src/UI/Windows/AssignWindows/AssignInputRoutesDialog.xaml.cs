/*
 * A dialog for choosing which movement classes and route display options to use, with rollback of
 * user settings. On load it saves all user settings to a temporary file. Any binding source
 * update, or a select-all click, sets DialogEdited. On close, a true DialogResult marks the
 * settings as modified; any other close reloads the temporary file if something was edited, and
 * then the file is deleted. Apply commits the edits and saves the file again, so a later cancel
 * rolls back only to the applied state. Setting AssignSchemes rebuilds the movement class list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.UserSettings;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Windows.AssignWindows
{
    /// <summary>
    /// Interaction logic for AssignInputRoutesDialog.xaml
    /// </summary>
    public partial class AssignInputRoutesDialog : GeneralPurposeModelDialog
    {
        //
        //  Define dependency properties
        //

        public static readonly DependencyProperty DialogEditedProperty =
            DependencyProperty.Register("DialogEdited", typeof(bool), typeof(AssignInputRoutesDialog), null);
        
        /// <summary>
        /// The change callback sends each new value to the instance method
        /// AssignSchemesPropertyChanged, which rebuilds MovementClassSource from the schemes.
        /// </summary>
        public static readonly DependencyProperty AssignSchemesProperty =
            DependencyProperty.Register("AssignSchemes", typeof(IEnumerable<AssignScheme>), typeof(AssignInputRoutesDialog),
            new UIPropertyMetadata(null, delegate(DependencyObject s, DependencyPropertyChangedEventArgs e) {
                ((AssignInputRoutesDialog)s).AssignSchemesPropertyChanged(e);
            })
            );

        public static readonly DependencyProperty ListOfODDictsProperty =
            DependencyProperty.Register("ListOfODDicts", typeof(List<Dictionary<AssignTripMatrixZoneOD, bool>>), typeof(AssignInputRoutesDialog), null);

        public static readonly DependencyProperty MovementClassSourceProperty =
            DependencyProperty.Register("MovementClassSource", typeof(ObservableCollection<UserSettings.Options_StandardReportMC>), typeof(AssignInputRoutesDialog), null);


        //
        //  Properties
        //

        public List<Dictionary<AssignTripMatrixZoneOD, bool>> ListOfODDicts
        {
            get { return (List<Dictionary<AssignTripMatrixZoneOD, bool>>)GetValue(ListOfODDictsProperty); }
            set { SetValue(ListOfODDictsProperty, value); }
        }

        public IEnumerable<AssignScheme> AssignSchemes
        {
            get { return (IEnumerable<AssignScheme>)GetValue(AssignSchemesProperty); }
            set { SetValue(AssignSchemesProperty, value); }
        }

        public bool DialogEdited
        {
            get { return (bool)GetValue(DialogEditedProperty); }
            set { SetValue(DialogEditedProperty, value); }
        }

        public ObservableCollection<UserSettings.Options_StandardReportMC> MovementClassSource
        {
            get { return (ObservableCollection<UserSettings.Options_StandardReportMC>)GetValue(MovementClassSourceProperty); }
            set { SetValue(MovementClassSourceProperty, value); }
        }

        /// <summary>
        /// This is a plain property, not a dependency property, so it raises no change
        /// notification. ValidateChanges reads each option's IsSelected_Demand flag from it.
        /// </summary>
        public IEnumerable<UserSettings.Options_AssignDisplayRouteOptions> AssignDisplayRouteOptionsSource
        {
            get
            {
                return UserSettingsManager.SortedOptions_AssignDisplayRouteOptions;
            }
        }

        //
        //  Define property changed callbacks
        //
        private void AssignSchemesPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            //  Check that we are setting a new value
            if (e.NewValue is IEnumerable<AssignScheme>)
            {
                // Only a non-null sequence rebuilds the list. Setting null leaves the previous
                // MovementClassSource in place, which also keeps CreateMCSource from running on a
                // null AssignSchemes.
                CreateMCSource();
            }
        }

        private void UpdateDialogTitle()
        {
            _ = (string)FindResource("dialogtextDesireLinesTitle");
        }

        //
        //  Constructor
        //
        public AssignInputRoutesDialog()
        {
            InitializeComponent();
        }

        private void CreateMCSource()
        {
            // Keeps the report 410 entries that belong to a class in any scheme's network, ordered
            // by class. For example, schemes with classes {1,2} and {2,3} give {1,2,3}, so report
            // entries for classes 1 to 5 shrink to 1, 2 and 3.
            var movementClasses = UserSettingsManager.Options_StandardReportMCs.Where(mc => mc.ReportID == 410).OrderBy(mc => mc.MC_class);
            var includedSchemeMovementClasses = AssignSchemes.Select(sch => sch.Network).SelectMany(n => n.IncludedMCClassesIntersectBin).Distinct().ToList();
            var mcs = movementClasses.Where(mc => includedSchemeMovementClasses.Contains(mc.MC_class)).ToList();
            MovementClassSource = new ObservableCollection<UserSettings.Options_StandardReportMC>(mcs);
        }

        private void dialog_loaded(object sender, RoutedEventArgs e)
        {
            // The settings are saved before any edit, so RejectChanges can restore them. The file
            // must stay until dialog_Closed deletes it.
            _tempXMLFilePath = TempFilesManager.AllocateTransitoryTempFile();
            UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);
            // Matches the select-all checkbox to the loaded selection. DialogEdited is then reset,
            // so edits are counted only from here.
            RefreshMovementClassesSelection();
            DialogEdited = false;
        }

        private string _tempXMLFilePath;

        //
        //  Dialog closed
        //
        private void dialog_Closed(object sender, EventArgs e)
        {
            // A null DialogResult, as when the window is closed without a command, counts as
            // cancel.
            if (DialogResult ?? false)
            {
                AcceptChanges();
            }
            else
            {
                RejectChanges();
            }

            // The file is deleted only after RejectChanges, because RejectChanges may need to
            // reload from it.
            TempFilesManager.DeleteTransitoryTempFile(_tempXMLFilePath);
        }

        //
        //  Commands
        //
        private void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // The loop runs at most once. If validation fails, the method returns and the dialog
            // stays open. If it passes, setting DialogResult closes the dialog, and dialog_Closed
            // then calls AcceptChanges.
            while (true)
            {
                if (ValidateChanges())
                {
                    break;
                }

                return;
            }

            DialogResult = true;
        }

        private void commandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void commandApply_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            AcceptChanges();
            // Saving again after AcceptChanges moves the rollback point, so a later cancel
            // restores the applied state and not the state at opening. AcceptChanges has also
            // cleared DialogEdited, which disables Apply.
            UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);
        }

        private void commandApply_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Apply is enabled only while there are edits that have not been accepted.
            e.CanExecute = DialogEdited;
        }

        //
        //  Undo and Redo (user data source classes)
        //

        private void AcceptChanges()
        {
            while (true)
            {
                if (!DialogEdited)
                {
                    break;
                }

                // The edits already live in the bound settings objects. Accepting only flags the
                // user settings as modified.
                UserSettingsManager.UserSetting.IsModified = true;
                break;
            }

            DialogEdited = false;
        }

        private void RejectChanges()
        {
            while (true)
            {
                if (!DialogEdited)
                {
                    break;
                }

                // Restores the settings saved at load or at the last Apply. When nothing was
                // edited, the reload is skipped.
                UserSettingsManager.LoadDataFromUserFile(_tempXMLFilePath);
                break;
            }

            DialogEdited = false;
        }

        //
        //  Keep track of whether the user has edited anything
        //
        private void dialog_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            // Any binding source update that bubbles up to the dialog counts as an edit.
            DialogEdited = true;
        }

        //
        //  Validate the changes made in the dialog before accepting them
        //
        private bool ValidateChanges()
        {
            while (true)
            {
                // Validation passes only if at least one movement class is selected and at least
                // one route option has IsSelected_Demand set. An empty MovementClassSource makes
                // All return true, so it fails with the error box.
                if (MovementClassSource.All(mc => mc.IsSelected == false))
                {
                    break;
                }

                while (true)
                {
                    if (AssignDisplayRouteOptionsSource.All(mc => mc.IsSelected_Demand == false))
                    {
                        break;
                    }

                    return true;
                }

                break;
            }

            MessageBox.Show(TryFindResource("dialogOutputNoSelectionErrorText") as String, TryFindResource("dialogOutputNoSelectionErrorCaption") as String, MessageBoxButton.OK, MessageBoxImage.Error);
            return false;
        }
        
        //
        //  Update "Select All" CheckBox for movement classes
        //
        #region CheckBoxes for Movement Classes

        private void ChangeSelectAllCheckBoxIsChecked(CheckBox selectAllChkbox)
        {
            // Indeterminate becomes unchecked, unchecked becomes checked, and checked is left
            // alone. The result is never null, so the caller always gets a definite value to
            // apply.
            if (selectAllChkbox.IsChecked == null)
            {
                selectAllChkbox.IsChecked = false;
            }
            else if (selectAllChkbox.IsChecked == false)
            {
                selectAllChkbox.IsChecked = true;
            }
        }

        private void RefreshMovementClassesSelection()
        {
            //
            //  Set the "Select All" checkbox value
            // 
            if (MovementClassSource != null)
            {
                // All selected gives checked, none selected gives unchecked, and a mix gives
                // indeterminate. An empty collection satisfies the first test, so it shows as
                // checked.
                if (MovementClassSource.All(o => o.IsSelected))
                {
                    checkboxSelectAllMovementClasses.IsChecked = true;
                }
                else if (MovementClassSource.All(o => !o.IsSelected))
                {
                    checkboxSelectAllMovementClasses.IsChecked = false;
                }
                else
                {
                    checkboxSelectAllMovementClasses.IsChecked = null;
                }
            }
        }

        private void MovementClassCheckbox_Click(object sender, RoutedEventArgs e)
        {
            // After a single class is toggled, the select-all checkbox is worked out again from
            // the whole collection.
            RefreshMovementClassesSelection();
        }

        private void checkboxSelectAllMovementClasses_Click(object sender, RoutedEventArgs e)
        {
            CheckBox selectAll = checkboxSelectAllMovementClasses;
            ChangeSelectAllCheckBoxIsChecked(selectAll);

            // The value is written straight to each source item, not through a binding, so no
            // SourceUpdated event fires. DialogEdited is therefore set by hand below.
            bool newValue = selectAll.IsChecked ?? false;
            int lvMovementClassesCount = MovementClassSource.Count;
            for (int i = 0; i < lvMovementClassesCount; i++)
            {
                MovementClassSource[i].IsSelected = newValue;
            }

            DialogEdited = true;
        }
        #endregion

    }
}
