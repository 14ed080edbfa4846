/*
 * Edits the trip matrix output options in UserSettingsManager for one AssignScheme. Setting
 * AssignScheme builds the movement class list and two zone lists that the dialog binds to. On load
 * the current user settings are saved to a temporary file. Binding updates and select-all clicks
 * set DialogEdited. On close, an accepted dialog marks the settings modified, and any other close
 * reloads that saved file before the file is deleted. Apply commits the edits and saves the file
 * again, so a later cancel only reverts to the applied state.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Collections;

namespace AlroVex.SI.UI.Windows.AssignWindows
{
    /// <summary>
    /// Interaction logic for TripMatrixDialog.xaml
    /// </summary>
    public partial class TripMatrixDialog
    {
        #region Constructors
        public TripMatrixDialog()
        {
            InitializeComponent();
        }
        #endregion

        #region Public Dependency Properties
        /// <summary>
        /// DependancyProperty declaration for DialogEdited
        /// </summary>
        public static readonly DependencyProperty DialogEditedProperty =
            DependencyProperty.Register("DialogEdited", typeof(bool), typeof(TripMatrixDialog), null);

        /// <summary>
        /// DependancyProperty declaration for Sites
        /// </summary>
        public static readonly DependencyProperty SitesProperty =
            DependencyProperty.Register("Sites", typeof(IEnumerable<Site>),
                typeof(TripMatrixDialog),
                new UIPropertyMetadata(null, (s, e) => ((TripMatrixDialog)s).SitesPropertyChanged(e)));

        /// <summary>
        /// DependancyProperty declaration for AssignScheme
        /// </summary>
        public static readonly DependencyProperty AssignSchemeProperty =
            DependencyProperty.Register("AssignScheme", typeof(AssignScheme), typeof(TripMatrixDialog),
            new FrameworkPropertyMetadata(((s, e) => ((TripMatrixDialog)s).SelectedAssignSchemePropertyChanged(e)))
            );

        /// <summary>
        /// Gets or sets the sites
        /// </summary>
        public IEnumerable<Site> Sites
        {
            get { return (IEnumerable<Site>)GetValue(SitesProperty); }
            set { SetValue(SitesProperty, value); }
        }

        public AssignScheme AssignScheme
        {
            get { return (AssignScheme)GetValue(AssignSchemeProperty); }
            set { SetValue(AssignSchemeProperty, value); }
        }

        public bool DialogEdited
        {
            get { return (bool)GetValue(DialogEditedProperty); }
            set { SetValue(DialogEditedProperty, value); }
        }

        public static readonly DependencyProperty MovementClassSourceProperty =
            DependencyProperty.Register("MovementClassSource", typeof(ObservableCollection<Options_StandardReportMC>), typeof(TripMatrixDialog), null);

        /// <summary>
        /// Gets or sets the movement classes shown in the dialog
        /// </summary>
        public ObservableCollection<Options_StandardReportMC> MovementClassSource
        {
            get { return (ObservableCollection<Options_StandardReportMC>)GetValue(MovementClassSourceProperty); }
            set { SetValue(MovementClassSourceProperty, value); }
        }

        public static DependencyProperty GeneratingZonesSourceProperty =
            DependencyProperty.Register("GeneratingZonesSource", typeof(IList<AssignZone>), typeof(TripMatrixDialog), null);

        public IList<AssignZone> GeneratingZonesSource
        {
            get { return (IList<AssignZone>)GetValue(GeneratingZonesSourceProperty); }
            set { SetValue(GeneratingZonesSourceProperty, value); }
        }

        public static DependencyProperty AttractingZonesSourceProperty =
            DependencyProperty.Register("AttractingZonesSource", typeof(IList<AssignZone>), typeof(TripMatrixDialog), null);

        public IList<AssignZone> AttractingZonesSource
        {
            get { return (IList<AssignZone>)GetValue(AttractingZonesSourceProperty); }
            set { SetValue(AttractingZonesSourceProperty, value); }
        }
        #endregion

        #region Private Dependency Properties Callback
        /// <summary>
        /// Handles property changes
        /// </summary>
        /// <param name="e">event args</param>
        private void SelectedAssignSchemePropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            // Only a non-null scheme rebuilds the sources, so setting AssignScheme to null leaves
            // the previous lists in place.
            if (e.NewValue is AssignScheme)
            {
                CreateMCSource();
                CreateGenAttZonesSource();
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Builds the title from the resource text plus the scheme name cut to 30 characters; a
        /// 45-character name keeps only its first 30 characters. Title is assigned only when the
        /// computed text differs from the current one.
        /// </summary>
        private void UpdateDialogTitle()
        {

            //find name
            string strSitesTitle = (string)this.FindResource("dialogtextDesireLinesTitle");

            //update dialog title
            if (AssignScheme != null && Title != (strSitesTitle + " - " +
                                                (AssignScheme.Name.Length > 30
                                                    ? AssignScheme.Name.Remove(30)
                                                    : AssignScheme.Name))
                )
            {
                Title = strSitesTitle + " - " +
                        (AssignScheme.Name.Length > 30 ? AssignScheme.Name.Remove(30) : AssignScheme.Name);
            }
        }

        private void CreateMCSource()
        {
            if (AssignScheme == null)
                return;

            // Keeps only the option entries for the OD matrix report, ordered by class number.
            var statsReportMCs = UserSettingsManager.Options_StandardReportMCs.Where(mc => mc.ReportID == StandardReportType.OD_Matrix).OrderBy(mc => mc.MC_class);

            // Materialized once so the Contains check below does not enumerate the network's
            // property again for every option entry.
            var includedSchemeMovementClasses = AssignScheme.Network.IncludedMCClassesIntersectBinPlusAllMC.ToList();

            // The result keeps the option order, not the network's order: options for classes 1,
            // 2, 3 and a network including 3 and 1 give 1, 3.
            var resultMovClassSource = statsReportMCs.Where(mc => includedSchemeMovementClasses.Contains(mc.MC_class)).ToList();

            // The collection holds the same option objects as UserSettingsManager, so ticking
            // IsSelected changes the settings directly, which is why cancelling must reload the
            // saved file.
            MovementClassSource = new ObservableCollection<Options_StandardReportMC>(resultMovClassSource);
        }

        private void CreateGenAttZonesSource()
        {
            if (AssignScheme == null)
                return;

            // Each list gets its own collection so the two lists are distinct instances, although
            // both hold the same zone objects.
            AttractingZonesSource = new ObservableCollection<AssignZone>(AssignScheme.VolumeBin.Zones);
            GeneratingZonesSource = new ObservableCollection<AssignZone>(AssignScheme.VolumeBin.Zones);
        }

        /// <summary>
        /// Handles Site property value changes
        /// </summary>
        /// <param name="e">event args</param>
        private void SitesPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
        }
        #endregion

        #region Accept Cancel buttons

        /// <summary>
        /// Path of the settings snapshot; allocated when the dialog loads and deleted when it
        /// closes.
        /// </summary>
        private string _tempXMLFilePath;

        private void dialog_loaded(object sender, RoutedEventArgs e)
        {
            _tempXMLFilePath = TempFilesManager.AllocateTransitoryTempFile();

            // This snapshot is what RejectChanges restores if the dialog is not accepted.
            UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);

            // Sets the select-all box from the loaded selections before the user interacts with
            // it.
            RefreshMovementClassesSelection();

            // Clears the flag so that loading itself does not count as an edit.
            DialogEdited = false;
        }

        private void dialog_Closed(object sender, EventArgs e)
        {
            // DialogResult is true only after OK passes validation; Cancel sets it to false and
            // closing the window leaves it null, and both of those paths revert.
            if (DialogResult == true)
                AcceptChanges();
            else
                RejectChanges();

            TempFilesManager.DeleteTransitoryTempFile(_tempXMLFilePath);
        }

        private void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // When validation fails, DialogResult is not set and the dialog stays open.
            if (ValidateChanges())
            {
                DialogResult = true;
            }
        }

        private void commandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Setting DialogResult also closes a window shown with ShowDialog, which then runs
            // dialog_Closed.
            DialogResult = false;
        }

        private void commandApply_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            AcceptChanges();

            // Saving again after committing makes the applied state the new revert point, so a
            // later cancel keeps the applied edits.
            UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);
        }

        private void commandApply_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Apply is enabled only while there are uncommitted edits.
            e.CanExecute = DialogEdited;
        }

        private void AcceptChanges()
        {
            //mark dialog as Modified
            if (DialogEdited)
                UserSettingsManager.UserSetting.IsModified = true;
            // The edits already live in the settings objects, so accepting only marks the settings
            // modified and clears the flag.
            DialogEdited = false;
        }

        private void RejectChanges()
        {
            // The file is reloaded only when something changed, because the settings then differ
            // from the snapshot.
            if (DialogEdited)
                UserSettingsManager.LoadDataFromUserFile(_tempXMLFilePath);

            DialogEdited = false;
        }

        private void dialog_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            // A binding source update routed to the dialog counts as an edit.
            DialogEdited = true;
        }

        private bool ValidateChanges()
        {
            // All returns true for an empty list, so a scheme with no matching movement classes
            // can never be accepted.
            if (MovementClassSource.All(mc => mc.IsSelected == false))
            {
                MessageBox.Show(TryFindResource("dialogOutputNoSelectionErrorText") as string, TryFindResource("dialogOutputNoSelectionErrorCaption") as string, MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }

            // At least one volume kind must be included; this check shows the same message as the
            // movement class check.
            if (UserSettingsManager.Options_TripMatrix.Include_Fixed_Volumes == false && UserSettingsManager.Options_TripMatrix.Include_Assign_Volumes == false)
            {
                MessageBox.Show(TryFindResource("dialogOutputNoSelectionErrorText") as string, TryFindResource("dialogOutputNoSelectionErrorCaption") as string, MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }

            return true;
        }

        #endregion

        /// <summary>
        /// Maps the state left by the click: null becomes false and false becomes true, while true
        /// stays. The select-all box therefore ends either checked or unchecked, never
        /// indeterminate.
        /// </summary>
        private void ChangeSelectAllCheckBoxIsChecked(CheckBox selectAllChkbox)
        {
            if (selectAllChkbox.IsChecked == null)
            {
                selectAllChkbox.IsChecked = false;
                return;
            }

            if (selectAllChkbox.IsChecked == false)
            {
                selectAllChkbox.IsChecked = true;
                return;
            }
        }

        /// <summary>
        /// Three-state summary: all selected gives checked, none gives unchecked, and a mix gives
        /// null (indeterminate). An empty list counts as all selected.
        /// </summary>
        private void RefreshMovementClassesSelection()
        {
            if (MovementClassSource == null)
                return;

            if (MovementClassSource.All(o => o.IsSelected))
            {
                checkboxSelectAllMovementClasses.IsChecked = true;
                return;
            }
            checkboxSelectAllMovementClasses.IsChecked = MovementClassSource.All(o => o.IsSelected == false)
                                                         ? false : default(bool?);
        }

        #region MovementClassSelection
        private void MovementClassCheckbox_Click(object sender, RoutedEventArgs e)
        {
            RefreshMovementClassesSelection();
        }

        private void checkboxSelectAllMovementClasses_Click(object sender, RoutedEventArgs e)
        {
            var chkbox = checkboxSelectAllMovementClasses;
            ChangeSelectAllCheckBoxIsChecked(chkbox);

            bool selectAllMovementClasses = false;

            // After ChangeSelectAllCheckBoxIsChecked the box is true or false, so this decides
            // between selecting and clearing every class.
            if (checkboxSelectAllMovementClasses.IsChecked == true)
                selectAllMovementClasses = true;

            // Setting IsSelected in code does not raise SourceUpdated, so the edit flag is set
            // explicitly below.
            foreach (var movementClass in MovementClassSource)
                movementClass.IsSelected = selectAllMovementClasses;
            DialogEdited = true;
        }

        #endregion

        /// <summary>
        /// Clears the two layout flags that the clicked button does not own, then pushes the
        /// button's IsChecked to its source. This leaves only the clicked layout set among the
        /// three. A sender that is none of the three buttons only pushes its own binding.
        /// </summary>
        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            var radiobutton = sender as RadioButton;
            var bindingExpression = radiobutton.GetBindingExpression(ToggleButton.IsCheckedProperty);

            if (radiobutton == radioButtonSquareMatrix)
            {
                UserSettingsManager.Options_TripMatrix.IsSelected_ColumnMatrixOD = false;
                UserSettingsManager.Options_TripMatrix.IsSelected_ColumnMatrixDO = false;
            }
            else if (radiobutton == radioButtonColumnmatrixOD)
            {
                UserSettingsManager.Options_TripMatrix.IsSelected_ColumnMatrixDO = false;
                UserSettingsManager.Options_TripMatrix.IsSelected_SquareMatrix = false;
            }
            else if (radiobutton == radioButtonColumnmatrixDO)
            {
                UserSettingsManager.Options_TripMatrix.IsSelected_ColumnMatrixOD = false;
                UserSettingsManager.Options_TripMatrix.IsSelected_SquareMatrix = false;
            }
            bindingExpression.UpdateSource();
        }
    }
}
