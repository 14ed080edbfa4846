/*
 * A settings dialog for choosing movement classes and volume options, which edits user settings in
 * place and can roll them back. Setting AssignScheme rebuilds MovementClassSource: the report 404
 * movement class options are filtered to the classes the scheme's network includes. On load, the
 * current user settings are saved to a temporary file. Cancel or close reloads that file if
 * anything was edited, and it is then deleted. The select-all checkbox and the per-class
 * checkboxes keep each other in sync. Binding updates and select-all clicks set DialogEdited,
 * which enables Apply and decides whether accepting or rejecting does anything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.Windows.AssignWindows
{
    /// <summary>
    /// Interaction logic for GATripsSettingsDialog.xaml
    /// </summary>
    public partial class GATripsSettingsDialog : GeneralPurposeModelDialog
    {
        #region Dependency Properties
        /// <summary>
        /// DialogEdited has no metadata, so it defaults to false. It turns true on any binding
        /// source update or select-all click, and is cleared on load, accept and reject.
        /// </summary>
        public static readonly DependencyProperty DialogEditedProperty = DependencyProperty.Register
            (
                "DialogEdited",
                typeof(bool),
                typeof(GATripsSettingsDialog),
                null
            );

        public static readonly DependencyProperty SitesProperty = DependencyProperty.Register
            (
                "Sites",
                typeof(IEnumerable<Site>),
                typeof(GATripsSettingsDialog),
                new UIPropertyMetadata(null, (s, e) => ((GATripsSettingsDialog) s).SitesPropertyChanged(e))
            );

        /// <summary>
        /// Each change of scheme runs SelectedAssignSchemePropertyChanged, which rebuilds the
        /// movement class list.
        /// </summary>
        public static readonly DependencyProperty AssignSchemeProperty = DependencyProperty.Register
            (
                "AssignScheme",
                typeof(AssignScheme),
                typeof(GATripsSettingsDialog),
                new FrameworkPropertyMetadata(
                    (s, e) => ((GATripsSettingsDialog)s).SelectedAssignSchemePropertyChanged(e)
                    )
            );

        public static readonly DependencyProperty MovementClassSourceProperty = DependencyProperty.Register
            (
                "MovementClassSource",
                typeof(System.Collections.ObjectModel.ObservableCollection<Options_StandardReportMC>),
                typeof(GATripsSettingsDialog),
                null
            );


        /// <summary>
        /// Holds the settings snapshot taken on load. Apply overwrites it, so a later Cancel rolls
        /// back only to the last applied state.
        /// </summary>
        string _tempXMLFilePath;

        #endregion dependency properties
        #region Properties

        public IEnumerable<Site> Sites
        {
            get
            {
                return (IEnumerable<Site>)GetValue(SitesProperty);
            }
            set
            {
                SetValue(SitesProperty, value);
            }
        }

        public AssignScheme AssignScheme
        {
            get
            {
                return (AssignScheme)GetValue(AssignSchemeProperty);
            }
            set
            {
                SetValue(AssignSchemeProperty, value);
            }
        }

        public bool DialogEdited
        {
            get
            {
                return (bool)GetValue(DialogEditedProperty);
            }
            set
            {
                SetValue(DialogEditedProperty, value);
            }
        }

        public System.Collections.ObjectModel.ObservableCollection<Options_StandardReportMC> MovementClassSource
        {
            get
            {
                return (System.Collections.ObjectModel.ObservableCollection<Options_StandardReportMC>)GetValue(MovementClassSourceProperty);
            }
            set
            {
                SetValue(MovementClassSourceProperty, value);
            }
        }

        #endregion Properties
        #region Event Handlers

        void SelectedAssignSchemePropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            // A null new value fails the type test, so clearing the scheme keeps the previous
            // MovementClassSource.
            if (e.NewValue is AssignScheme)
            {
                CreateMCSource();
            }
        }

        void UpdateDialogTitle()
        {
            // Names longer than 30 characters are cut. A 45-character name keeps only its first 30
            // after " - ". With no scheme, the title is reset only if it differs.
            var title = (string)FindResource("dialogtextDesireLinesTitle");
            if (AssignScheme != null)
            {
                Title = title + " - " +
                    (AssignScheme.Name.Length > 30
                        ? AssignScheme.Name.Remove(30)
                        : AssignScheme.Name);
            }
            else if (Title != title)
                Title = title;
        }
        #endregion Event Handlers

        #region Constructor

        public GATripsSettingsDialog()
        {
            InitializeComponent();
        }
     
        #endregion constructor

        #region Methods

        void CreateMCSource()
        {
            if (AssignScheme == null)
                return;

            // Only options for report 404 are used, ordered by class.
            var source = Classes.UserSettingsManager.Options_StandardReportMCs
                .Where(mc => mc.ReportID == 404)
                .OrderBy(mc => mc.MC_class);

            // The network's classes are listed once, so the Contains in the filter below does not
            // enumerate them again for each option.
            var includedSchemeMovementClasses = AssignScheme.Network.IncludedMCClassesIntersectBinPlusAllMC.ToList();
            var filteredSource = source.Where(mc => includedSchemeMovementClasses.Contains(mc.MC_class)).ToList();

            // A new collection replaces the old one, so bindings see a new instance, not item
            // changes.
            MovementClassSource = new System.Collections.ObjectModel.ObservableCollection<Options_StandardReportMC>(filteredSource);
        }

        void SitesPropertyChanged(DependencyPropertyChangedEventArgs e) { }

        void dialog_loaded(object sender, RoutedEventArgs e)
        {
            // for undo changes
            _tempXMLFilePath = TempFilesManager.AllocateTransitoryTempFile();
            // The snapshot is taken before any edit, so RejectChanges can reload it.
            UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);

            // Sets the select-all checkbox to match the loaded selections.
            RefreshMovementClassesSelection();

            // The dialog starts unedited, so Apply stays disabled until the user changes
            // something.
            DialogEdited = false;
        }

        void dialog_Closed(object sender, EventArgs e)
        {
            // DialogResult is null when the window is closed without OK or Cancel, and that case
            // is treated like Cancel.
            switch (DialogResult)
            {
                case true: AcceptChanges(); break;     // commandok_Executed
                case false:                            // commandCancel_Execute
                case null: RejectChanges(); break;
            }

            // This runs after the switch because RejectChanges still reads the file.
            TempFilesManager.DeleteTransitoryTempFile(_tempXMLFilePath);
        }

        void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // If validation fails, DialogResult stays unset and the dialog stays open.
            if (!ValidateChanges())
                return;
            DialogResult = true;
        }

        void commandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            DialogResult = false;
        }

        void commandApply_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            AcceptChanges();
            // The snapshot is refreshed after applying, so a later Cancel keeps the applied
            // changes.
            AlroVex.SI.UI.Classes.UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);

        }
        void commandApply_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DialogEdited;
        }

        // Assumes all reasonable validation has occurred
        void AcceptChanges()
        {
            // Nothing is copied here. It only marks the user settings as modified and clears the
            // edited flag, so a later Cancel does not reload.
            if (DialogEdited)
            {
                UserSettingsManager.UserSetting.IsModified = true;
                DialogEdited = false;
            }
        }

        void RejectChanges()
        {
            if (DialogEdited)
            {
                // Reloading the snapshot brings back the settings as they were at load or at the
                // last Apply.
                UserSettingsManager.LoadDataFromUserFile(_tempXMLFilePath);
                DialogEdited = false;
            }
        }

        void dialog_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            // Fires when a binding pushes a value to its source, marking the dialog edited.
            DialogEdited = true;
        }
        #endregion Methods

        /// <summary>
        /// Both checks show the same message resources. An empty class list counts as nothing
        /// selected, because All is true on an empty sequence.
        /// </summary>
        bool ValidateChanges()
        {
            // Check that at least one vehicle class is selected
            if (MovementClassSource.All(o => o.IsSelected == false))
            {
                System.Windows.MessageBox.Show(
                    TryFindResource("dialogOutputNoSelectionErrorText") as string,
                    TryFindResource("dialogOutputNoSelectionErrorCaption") as string,
                    MessageBoxButton.OK,
                    MessageBoxImage.Error);
                return false;
            }

            // At least one of assigned volumes or fixed volumes must be included.
            if (!UserSettingsManager.Options_GATripsDisplay.Include_Assign_Volumes &&
                !UserSettingsManager.Options_GATripsDisplay.Include_Fixed_Volumes)
            {
                System.Windows.MessageBox.Show(
                    TryFindResource("dialogOutputNoSelectionErrorText") as string,
                    TryFindResource("dialogOutputNoSelectionErrorCaption") as string,
                    MessageBoxButton.OK,
                    MessageBoxImage.Error);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Maps the checkbox state after its click: null becomes false, false becomes true, and
        /// true stays true.
        /// </summary>
        void ChangeSelectAllCheckBoxIsChecked(CheckBox selectAllChkbox)
        {
            if (selectAllChkbox.IsChecked == null)
                selectAllChkbox.IsChecked = false;
            else if (selectAllChkbox.IsChecked == false)
                selectAllChkbox.IsChecked = true;
        }

        void RefreshMovementClassesSelection()
        {
            if (MovementClassSource == null)
                return;

            // All selected checks the box, none selected clears it, and a mix shows indeterminate
            // (null). An empty list hits the first branch and shows checked.
            if (MovementClassSource.All(o => o.IsSelected == true))
            {
                checkboxSelectAllMovementClasses.IsChecked = true;
            }
            else if (MovementClassSource.All(o => o.IsSelected == false))
            {
                checkboxSelectAllMovementClasses.IsChecked = false;
            }
            else
            {
                checkboxSelectAllMovementClasses.IsChecked = null;
            }
        }

        void MovementClassCheckbox_Click(object sender, RoutedEventArgs e)
        {
            RefreshMovementClassesSelection();
        }

        // Select All movement classes
        void checkboxSelectAllMovementClasses_Click(object sender, RoutedEventArgs e)
        {
            var selectAllChkbox = checkboxSelectAllMovementClasses;

            ChangeSelectAllCheckBoxIsChecked(selectAllChkbox);

            // Any state other than true, after the mapping above, deselects every class.
            bool state = false;    // Default selection is "None" for == false 

            if (selectAllChkbox.IsChecked == true)
                state = true; // All selected

            // Each item gets the same state, so a partial selection is replaced by all or none.
            foreach (var item in MovementClassSource)
            {
                item.IsSelected = state;
            }
            // Set directly because this change is made in code, not through a binding.
            DialogEdited = true;
        }
    }
}
