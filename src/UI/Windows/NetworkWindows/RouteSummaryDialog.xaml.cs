using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace AlroVex.SI.UI.Windows.NetworkWindows
{
    /// <summary>
    /// Interaction logic for RouteSummaryDialog.xaml
    /// </summary>
    public partial class RouteSummaryDialog : AlroVex.SI.UI.Controls.GeneralPurposeModelDialog
    {
        #region Dependency properties

        public static readonly DependencyProperty DialogEditedProperty = DependencyProperty.Register
            ("DialogEdited", typeof(bool), typeof(RouteSummaryDialog));

        /// <summary>
        /// Gets or sets the value indicating whether the dialog is edited or not.
        /// </summary>
        public bool DialogEdited
        {
            set { SetValue(DialogEditedProperty, value); }
            get { return (bool)GetValue(DialogEditedProperty); }
        }

        public static readonly DependencyProperty RoutesProperty = DependencyProperty.Register
            ("Routes", typeof(IEnumerable<Route>), typeof(RouteSummaryDialog),
            new UIPropertyMetadata
            ((s, e) =>
                ((RouteSummaryDialog)s).RoutesPropertyChanged(e)
            )
        );

        public IEnumerable<Route> Routes
        {
            set { SetValue(RoutesProperty, value); }
            get { return (IEnumerable<Route>)GetValue(RoutesProperty); }
        }

        public static readonly DependencyProperty MovementClassSourceProperty = DependencyProperty.Register
            ("MovementClassSource", typeof(ObservableCollection<UserSettings.Options_StandardReportMC>),
            typeof(RouteSummaryDialog));

        public ObservableCollection<UserSettings.Options_StandardReportMC> MovementClassSource
        {
            set { SetValue(MovementClassSourceProperty, value); }
            get { return (ObservableCollection<UserSettings.Options_StandardReportMC>)GetValue(MovementClassSourceProperty); }
        }

        #endregion

        private string _tempXMLFilePath;

        #region Event handlers

        public RouteSummaryDialog()
        {
            InitializeComponent();
        }

        private void CreateMCSource()
        {
            // Get a collection of all available MC
            var mcs = UserSettingsManager.Options_StandardReportMCs.Where(mc => mc.ReportID == 302);

            var includedRouteMovementClasses = default(IEnumerable<int>);

            foreach (var route in Routes)
            {
                var routeMovementClasses = default(IEnumerable<int>);

                switch (route.RouteSummaryOption)
                {
                    case 1:
                        routeMovementClasses = route.IncludedMCClassesWithAllMC;
                        break;

                    case 2:
                        routeMovementClasses = route.IncludedMCClassesWithAllMC_OutputOptionApproach;
                        break;

                    case 3:
                        routeMovementClasses = route.IncludedMCClassesWithAllMC_OutputOptionSite;
                        break;

                    default:
                        break;
                }

                // The first route seeds the set and every later route is merged into it, so a
                // class used by any route is offered.
                if (includedRouteMovementClasses == null)
                {
                    includedRouteMovementClasses = routeMovementClasses;
                }
                else
                {
                    // Union drops duplicates, so route A with {0, 2} and route B with {2, 5} give
                    // {0, 2, 5}.
                    includedRouteMovementClasses = includedRouteMovementClasses.Union(routeMovementClasses);
                }
            }

            // This query is deferred, so the Union chain is re-evaluated for each Contains call in
            // the filter below.
            includedRouteMovementClasses = includedRouteMovementClasses.Distinct().OrderBy(i => i);

            this.MovementClassSource = new ObservableCollection<UserSettings.Options_StandardReportMC>
                (mcs.Where(m => includedRouteMovementClasses.Contains(m.MC_class)));            

            //Select Base movement class by default
            this.MovementClassSource.FirstOrDefault(m => m.MC_class == 0).IsSelected = true;
        }

        private void RoutesPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            // Clearing Routes to null leaves the previous MovementClassSource in place.
            if (this.Routes != null)
            {
                CreateMCSource();
            }
        }

        /// <summary>
        /// This is executed when the dialog is loaded, <i>i.e.</i> after it has been rendered and is
        /// a suitable place to set the keyboard focus etc.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dialog_Loaded(object sender, RoutedEventArgs e)
        {
            // We keep a temp file in which we store the user settings at this point to help us 
            // implement the facility where we can undo within this dialog. If the user hits OK we
            // just carry on, but if they hit cancel we use this file to restore the user settings.
            _tempXMLFilePath = TempFilesManager.AllocateTransitoryTempFile();
            // This snapshots the settings as they are on opening, and Cancel reloads this file
            // when anything was edited.
            UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);

            // Select movement classes according to the existing data
            RefreshMovementClassesSelection();
            
            // The state just loaded counts as unedited, which keeps Apply disabled until the user
            // changes something.
            this.DialogEdited = false;
        }

        /// <summary>
        /// Remove the temp file.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dialog_Closed(object sender, EventArgs e)
        {
            // DialogResult stays null when the window is closed without OK, so that path is
            // treated as a cancel.
            if (this.DialogResult != true)
            {
                RejectChanges();
            }
            else
            {
                AcceptChanges();
            }

            // The file is deleted only after RejectChanges, because RejectChanges may still read
            // it.
            TempFilesManager.DeleteTransitoryTempFile(_tempXMLFilePath);
        }

        /// <summary>
        /// This is executed when the user clicks OK.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // OK is refused while no class is selected, and the dialog stays open.
            if (!ValidateChanges())
            {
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

            // After Apply the snapshot is retaken, so a later Cancel only reverts edits made since
            // the last Apply.
            UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);
        }
        #endregion

        private void commandApply_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Apply is enabled only while there are unsaved edits.
            e.CanExecute = this.DialogEdited;
        }

        #region Edit commands

        private void AcceptChanges()
        {
            if (this.DialogEdited)
            {
                // Settings are marked modified and listeners notified only when something was
                // edited, so an unedited OK leaves them untouched.
                UserSettingsManager.UserSetting.IsModified = true;
                UserSettingsManager.NotifyOptions_StandardReportMCsChanged();
            }

            this.DialogEdited = false;
        }

        private void RejectChanges()
        {
            switch (this.DialogEdited)
            {
                case true:
                    // The snapshot is reloaded only when edits were made; otherwise the live
                    // settings already equal it.
                    UserSettingsManager.LoadDataFromUserFile(_tempXMLFilePath);
                    break;
                default:
                    break;
            }

            this.DialogEdited = false;
        }

        private void dialog_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            // This fires for item checkboxes because their IsChecked binding sets
            // NotifyOnSourceUpdated.
            this.DialogEdited = true;
        }

        private bool ValidateChanges()
        {
            // Make sure at least one checkbox was selected.
            if (this.MovementClassSource.All(mc => mc.IsSelected == false))
            {
                MessageBox.Show(TryFindResource("dialogOutputNoSelectionErrorText") as string,
                        TryFindResource("dialogOutputNoSelectionErrorCaption") as string,
                        MessageBoxButton.OK,
                        MessageBoxImage.Stop);
                return false;
            }

            return true;
        }

        #endregion End edit commands

        private void ChangeSelectAllCheckBoxIsChecked(CheckBox selectAllChkbox)
        {
            // If all checkbox are checked, selectAll Checkbox must be checked
            // If any checkbox is checked and the others unchecked, the selectAll must have a grey background
            // If all checkbox are not checked, the selectAll must be unchecked
            switch (selectAllChkbox.IsChecked)
            {
                case false:
                    // A click from the mixed state leaves the three-state box unchecked, which
                    // becomes checked; a click from checked leaves it null, which becomes unchecked.
                    selectAllChkbox.IsChecked = true;
                    break;
                case null:
                    selectAllChkbox.IsChecked = false;
                    break;
                default:
                    break;
            }
        }

        private void RefreshMovementClassesSelection()
        {
            // All selected maps to true, none to false, and a mix to null (indeterminate); an
            // empty list counts as all selected, because All is true on empty input.
            if(this.MovementClassSource.All(o => o.IsSelected))
            {
                this.checkboxSelectAllMovementClasses.IsChecked = true;
            } 
            else if(this.MovementClassSource.All(o => !o.IsSelected))
            {
                this.checkboxSelectAllMovementClasses.IsChecked = false;
            }
            else
            {
                this.checkboxSelectAllMovementClasses.IsChecked = null;
            }
        }

        private void MovementClassCheckbox_Click(object sender, RoutedEventArgs e)
        {
            // This keeps the select-all checkbox's three-state display in step with the individual
            // items.
            RefreshMovementClassesSelection();
        }

        private void checkboxSelectAllMovementClasses_Click(object sender, RoutedEventArgs e)
        {            
            CheckBox selectAllChkbox = this.checkboxSelectAllMovementClasses;
            ChangeSelectAllCheckBoxIsChecked(selectAllChkbox);
            var isChecked = false;

            if (selectAllChkbox.IsChecked == true)
            {
                isChecked = true;
            }

            foreach (var MClass in this.MovementClassSource)
            {
                // The base class (MC_class 0) is never changed by select-all and keeps its current
                // selection.
                if (MClass.MC_class == 0)
                {
                    continue;
                }

                MClass.IsSelected = isChecked;
            }

            // Setting IsSelected from code does not raise SourceUpdated, so the edit flag is set
            // here explicitly.
            this.DialogEdited = true;
        }
    }
}
