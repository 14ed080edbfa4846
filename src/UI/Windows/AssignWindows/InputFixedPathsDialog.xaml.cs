/*
 * A WPF dialog for choosing fixed paths (routes) and movement classes for a set of assign schemes.
 * Setting AssignSchemes rebuilds the movement-class list shown to the user. Loading the dialog
 * snapshots the user settings into a temporary file, and every later edit raises the DialogEdited
 * flag. Closing either keeps the changes or restores the snapshot, then deletes the file. Apply
 * keeps the changes and takes a new snapshot, so a later Cancel returns to the applied state
 * rather than the opening one.
 */
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace AlroVex.SI.UI.Windows.AssignWindows
{
    public partial class InputFixedPathsDialog : GeneralPurposeModelDialog
    {
        #region --- Dependency properties

        /// <summary>
        /// True while there are edits not yet accepted or rejected; it enables Apply and decides
        /// whether closing marks the settings modified or reloads the snapshot.
        /// </summary>
        public static readonly DependencyProperty DialogEditedProperty = DependencyProperty.Register("DialogEdited", typeof(Boolean), typeof(InputFixedPathsDialog));

        /// <summary>
        /// The change callback rebuilds the movement-class and fixed-path lists each time a new
        /// scheme collection is assigned, and clears the paths when it is set to null.
        /// </summary>
        public static readonly DependencyProperty AssignSchemesProperty = DependencyProperty.Register(
            "AssignSchemes", typeof(IEnumerable<AssignScheme>), typeof(InputFixedPathsDialog),
        new UIPropertyMetadata(null, (s, e) => ((InputFixedPathsDialog)s).AssignSchemesPropertyChanged(e)));

        public IEnumerable<AssignScheme> AssignSchemes
        {
            get { return (IEnumerable<AssignScheme>)GetValue(AssignSchemesProperty); }

            set { SetValue(AssignSchemesProperty, value); }
        }

        public Boolean DialogEdited
        {
            get { return (Boolean)GetValue(DialogEditedProperty); }

            set { SetValue(DialogEditedProperty, value); }
        }

        private void AssignSchemesPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            IEnumerable<AssignScheme> newSchemes = e.NewValue as IEnumerable<AssignScheme>;

            if (newSchemes is null)
            {
                FixedPaths.Clear();
            }
            else
            {
                CreateMCSource();

                CreateFixedPaths();
            }
        }
        
        #endregion ----------------------

        #region --- helper functions

        private void UpdateDialogTitle()
        {       
            _ = (String)FindResource("dialogtextDesireLinesTitle");
        }

        #endregion ------------------

        #region --- Constructor

        public InputFixedPathsDialog()
        {
            InitializeComponent();
        }

        #endregion ------------

        private void CreateMCSource()
        {
            // Keeps only the report entries whose ReportID is 410, ordered by class, so the list
            // order comes from the report settings and not from the schemes.
            var distinctMCs = UserSettingsManager.Options_StandardReportMCs.Where(mc => mc.ReportID == 410).OrderBy(mc => mc.MC_class).ToList();
            var includedSchemeMovementClasses = AssignSchemes.SelectMany(s => s.VolumeBin.SortedIncludedVolumeMCs).Select(m => m.MCClass).Distinct().ToList();
            // Adds class 0 so that entry stays in the list even when no scheme includes it; for
            // example, schemes with classes 3 and 5 give [0,3,5], and report entries 0,1,3,5
            // become 0,3,5.
            includedSchemeMovementClasses.Insert(0, 0);

            var mcs = distinctMCs.Where(mc => includedSchemeMovementClasses.Contains(mc.MC_class)).ToList();

            MovementClassSource = new ObservableCollection<Options_StandardReportMC>(mcs);
        }

        private void CreateFixedPaths()
        {
        }

        public static readonly DependencyProperty MovementClassSourceProperty = DependencyProperty.Register("MovementClassSource",
            typeof(ObservableCollection<Options_StandardReportMC>), typeof(InputFixedPathsDialog));
        public ObservableCollection<Options_StandardReportMC> MovementClassSource
        {
            get { return (ObservableCollection<Options_StandardReportMC>)GetValue(MovementClassSourceProperty); }
            set { SetValue(MovementClassSourceProperty, value); }
        }

        public static DependencyProperty FixedPathsProperty = DependencyProperty.Register("FixedPaths", typeof(IList<Route>), typeof(InputFixedPathsDialog));
        public IList<Route> FixedPaths
        {
            get { return (IList<Route>)GetValue(FixedPathsProperty); }
            set { SetValue(FixedPathsProperty, value); }
        }

        #region --- Temporal file handling

        /// <summary>
        /// Path of the settings snapshot, allocated in dialog_loaded and deleted in dialog_Closed.
        /// </summary>
        String _tempXMLFilePath;

        #endregion -------------------

        private void dialog_loaded(object sender, RoutedEventArgs e)
        {
            _tempXMLFilePath = TempFilesManager.AllocateTransitoryTempFile();

            // Save user file to allow cancelling changes later
            UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);

            // Sets the select-all box from the current class selections before any clicks, then
            // clears the flag so the setup itself does not count as an edit.
            RefreshMovementClassesSelection();

            DialogEdited = false;
        }

        private void dialog_Closed(object sender, EventArgs e)
        {
            // DialogResult is true only through OK after validation passes; Cancel or closing the
            // window any other way rejects.
            if (DialogResult == true)
                AcceptChanges();
            else
                RejectChanges();

            // The file is deleted only after RejectChanges has had the chance to reload from it.
            TempFilesManager.DeleteTransitoryTempFile(_tempXMLFilePath);
        }

        private void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
        {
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
            // Overwrites the snapshot with the accepted state, so a later Cancel rolls back only
            // changes made after this Apply.
            UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);
        }

        private void commandApply_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DialogEdited;
        }

        private void AcceptChanges()
        {
            if (DialogEdited)
            {
                UserSettingsManager.UserSetting.IsModified = true;
            }
            // The route selection is written to the schemes even when DialogEdited is false; only
            // the modified mark depends on the flag.
            SaveFixedPathsSelection();
            DialogEdited = false;
        }

        private void RejectChanges()
        {
            if (DialogEdited)
            {
                // Reloading happens only when something was edited, which avoids reading the file
                // when there is nothing to undo.
                UserSettingsManager.LoadDataFromUserFile(_tempXMLFilePath);
            }           
            DialogEdited = false;
        }

        private void dialog_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            DialogEdited = true;
        }

        private Boolean ValidateChanges()
        {
            // Fails when no class or no route is selected; an empty collection also fails, because
            // All on an empty sequence returns true.
            if (MovementClassSource.All(mc => !mc.IsSelected) || FixedPaths.All(r => !r.IsSelected))
            {
                MessageBox.Show(TryFindResource("dialogOutputNoSelectionErrorText") as String, TryFindResource("dialogOutputNoSelectionErrorCaption") as String,
                    MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }
            return true;
        }

        private void ChangeSelectAllCheckBoxIsChecked(CheckBox selectAllChkbox)
        {
            // Maps the state after the click: indeterminate becomes unchecked, unchecked becomes
            // checked, and checked stays. This makes the later cast to Boolean never see null.
            if (selectAllChkbox.IsChecked == null)
                selectAllChkbox.IsChecked = false;
            else if (selectAllChkbox.IsChecked == false)
                selectAllChkbox.IsChecked = true;
        }        

        private void checkboxSelectAllFixedPaths_Click(object sender, RoutedEventArgs e)
        {
            // A sender that is not a CheckBox, or a box that is not checked, deselects every
            // route.
            Boolean all = (sender as CheckBox)?.IsChecked == true;

            foreach (Route route in FixedPaths)
                route.IsSelected = all;

            DialogEdited = true;
        }

        private void SaveFixedPathsSelection()
        {
            foreach (AssignScheme scheme in AssignSchemes)
                scheme.AssignFixedPathIDsSelectedForFixedPathsReport = string.Join(",", FixedPaths.Where(r => r.IsSelected).Select(r => r.RouteID));
        }

        private void RefreshMovementClassesSelection()
        {
            // A null source means the classes have not been built yet, so the select-all box is
            // left alone.
            switch (MovementClassSource?.Select(m => m.IsSelected))
            {
                case null:
                    break;
                // An empty class list also lands here and shows as checked, since All is true for
                // no elements.
                case var some when some.All(s => s):
                    checkboxSelectAllMovementClasses.IsChecked = true;
                    break;
                case var some when some.All(s => !s):
                    checkboxSelectAllMovementClasses.IsChecked = false;
                    break;
                default:
                    // A mix of selected and unselected classes shows the select-all box as
                    // indeterminate.
                    checkboxSelectAllMovementClasses.IsChecked = null;
                    break;
            }
        }

        private void MovementClassCheckbox_Click(Object sender, RoutedEventArgs e)
        {
            RefreshMovementClassesSelection();
        }
        
        private void checkboxSelectAllMovementClasses_Click(object sender, RoutedEventArgs e)
        {
            CheckBox selectAllMCChkbox = sender as CheckBox;
            ChangeSelectAllCheckBoxIsChecked(selectAllMCChkbox);

            Boolean all = (Boolean)selectAllMCChkbox.IsChecked;

            // Setting the same value on every class keeps the select-all box consistent without
            // calling RefreshMovementClassesSelection.
            foreach (Options_StandardReportMC mc in MovementClassSource)
                mc.IsSelected = all;

            dialog.DialogEdited = true;
        }
    }
}
