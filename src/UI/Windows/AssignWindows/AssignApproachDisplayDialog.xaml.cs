using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.Windows.AssignWindows
{
    /// <summary>
    /// Interaction logic for AssignApproachDisplayDialog.xaml
    /// </summary>
    public partial class AssignApproachDisplayDialog
    {
        private string _tempXMLFilePath;

        // List of OD Selection Dictionaries
        public List<Dictionary<OutputAssignOD, bool>> ListOfODDicts
        {
            get { return (List<Dictionary<OutputAssignOD, bool>>)GetValue(ListOfODDictsProperty); }
            set { SetValue(ListOfODDictsProperty, value); }
        }

        public static readonly DependencyProperty ListOfODDictsProperty =
            DependencyProperty.Register("ListOfODDicts", typeof(List<Dictionary<OutputAssignOD, bool>>), typeof(AssignApproachDisplayDialog));




        /// <summary>
        /// A collection of sources of AssignSchemes
        /// </summary>
        public IEnumerable<AssignScheme> AssignSchemes
        {
            get { return (IEnumerable<AssignScheme>)GetValue(AssignSchemesProperty); }
            set { SetValue(AssignSchemesProperty, value); }
        }

        /// <summary>
        /// A dependancy property for the sources of AssignSchemes property
        /// </summary>
        public static readonly DependencyProperty AssignSchemesProperty =
            DependencyProperty.Register("AssignSchemes", typeof(IEnumerable<AssignScheme>), typeof(AssignApproachDisplayDialog),
            new UIPropertyMetadata(null, new PropertyChangedCallback((s, e) => ((AssignApproachDisplayDialog)s).AssignSchemesPropertyChanged(e))));

        /// <summary>
        /// Method invoked when the AssignSchemes property is changed.
        /// </summary>
        /// <param name="e"></param>
        private void AssignSchemesPropertyChanged(System.Windows.DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is IEnumerable<AssignScheme>)
            {
                CreateMCSource();
                // FirstOrDefault returns null on an empty sequence, so an empty AssignSchemes
                // collection makes this line throw. Only the first scheme's VolumeBin drives the
                // OD list.
                VolumeBin = AssignSchemes.FirstOrDefault().VolumeBin;
            }
        }



        public AssignVolumeBin VolumeBin
        {
            get { return (AssignVolumeBin)GetValue(VolumeBinProperty); }
            set { SetValue(VolumeBinProperty, value); }
        }

        public static readonly DependencyProperty VolumeBinProperty =
            DependencyProperty.Register("VolumeBin", typeof(AssignVolumeBin), typeof(AssignApproachDisplayDialog));


        public bool DialogEdited
        {
            get { return (bool)GetValue(DialogEditedProperty); }
            set { SetValue(DialogEditedProperty, value); }
        }

        public static readonly DependencyProperty DialogEditedProperty =
            DependencyProperty.Register("DialogEdited", typeof(bool), typeof(AssignApproachDisplayDialog), null);



        /// <summary>
        /// Movement class source.
        /// Note: Selected Items is not supported for multi-selection listboxes.
        /// </summary>
        public ObservableCollection<Options_StandardReportMC> MovementClassSource
        {
            get { return (ObservableCollection<Options_StandardReportMC>)GetValue(MovementClassSourceProperty); }
            set { SetValue(MovementClassSourceProperty, value); }
        }

        public static readonly DependencyProperty MovementClassSourceProperty =
            DependencyProperty.Register("MovementClassSource", typeof(ObservableCollection<Options_StandardReportMC>),
            typeof(AssignApproachDisplayDialog), null);

        public IEnumerable<Options_ApproachDisplay> ApproachDisplaySource
        {
            get { return UserSettingsManager.SortedOptions_ApproachDisplays_visible; }
        }

        public IEnumerable<Options_AssignDisplayRouteOptions> AssignDisplayRouteOptionsSource
        {
            get { return UserSettingsManager.SortedOptions_AssignDisplayRouteOptions; }
        }


        /// <summary>
        /// Zone OD collection that represnts the default selection
        /// </summary>
        public IList<OutputAssignOD> ZoneODPairs
        {
            get { return (IList<OutputAssignOD>)GetValue(ZoneODPairsProperty); }
            set { SetValue(ZoneODPairsProperty, value); }
        }

        public static DependencyProperty ZoneODPairsProperty = DependencyProperty.Register("ZoneODPairs", typeof(IList<OutputAssignOD>), typeof(AssignApproachDisplayDialog), null);


        /// <summary>
        /// Zone OD collection from Trip Matrix for Demand
        /// </summary>
        public IList<AssignTripMatrixZoneOD> AssignTripMatrixZoneODs
        {
            get { return (IList<AssignTripMatrixZoneOD>)GetValue(AssignTripMatrixZoneODsProperty); }
            set { SetValue(AssignTripMatrixZoneODsProperty, value); }
        }
        public static DependencyProperty AssignTripMatrixZoneODsProperty = DependencyProperty.Register("AssignTripMatrixZoneODs", typeof(IList<AssignTripMatrixZoneOD>), typeof(AssignApproachDisplayDialog), null);


        /// <summary>
        /// Zone OD selection dictionary from Trip Matrix
        /// </summary>
        public Dictionary<AssignTripMatrixZoneOD, bool> AssignTripMatrixZoneODDict
        {
            get { return (Dictionary<AssignTripMatrixZoneOD, bool>)GetValue(AssignTripMatrixZoneODDictProperty); }
            set { SetValue(AssignTripMatrixZoneODDictProperty, value); }
        }
        public static DependencyProperty AssignTripMatrixZoneODDictProperty = DependencyProperty.Register("AssignTripMatrixZoneODDict", typeof(Dictionary<AssignTripMatrixZoneOD, bool>), typeof(AssignApproachDisplayDialog), null);






        private void UpdateDialogTitle()
        {
            string str = (string)this.FindResource("dialogtextDesireLinesTitle");
        }


        public AssignApproachDisplayDialog()
        {
            InitializeComponent();
        }

        private void CreateMCSource()
        {
            IEnumerable<Options_StandardReportMC> mcs = UserSettingsManager.Options_StandardReportMCs
                .Where(mc => mc.ReportID == 407);

            // Find matching classes by intersection
            List<int> volMCs = this.AssignSchemes
                .SelectMany(s => s.VolumeBin.SortedIncludedVolumeMCs)
                .Select(m => m.MCClass)
                .Distinct()
                .ToList();
            List<int> intMCs = this.AssignSchemes
                .SelectMany(s => s.Network.IncludedMCClasses)
                .Distinct()
                .ToList();
            // Only classes that appear in both the volume bins and the networks of all schemes are
            // offered.
            List<int> intersect = volMCs.Intersect(intMCs).ToList();
            // Class 0 is added so that "All" is always offered, even when no class is shared by
            // the volume and network sets.
            intersect.Add(0); // Add Movement Class All

            // Trim and sort source
            intersect.OrderBy(m => m);
            // The result is only filtered, not ordered, so items keep the order of
            // Options_StandardReportMCs.
            IEnumerable<Options_StandardReportMC> source = mcs.Where(mc => intersect.Contains(mc.MC_class)).ToList();

            MovementClassSource = new ObservableCollection<Options_StandardReportMC>(source);
        }

        #region Form Opening and Closing

        /// <summary>
        /// Invoked when the form is first loaded.
        /// Saves the current settings to a temporary file.
        /// Checks if "All" boxes need checking.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dialog_loaded(object sender, RoutedEventArgs e)
        {
            // The snapshot has to be written before any checkbox can change a setting, otherwise
            // Cancel would have nothing to roll back to.
            _tempXMLFilePath = TempFilesManager.AllocateTransitoryTempFile();

            UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);

            RefreshAllZoneODPairsCheckBoxSelection();

            RefreshApproachDisplaySelection();

            // The two refresh calls above only set the "All" boxes. That does not edit any data,
            // so the dialog starts out unedited and Apply starts out disabled.
            DialogEdited = false;
        }

        /// <summary>
        /// Invoked when the form is closed.
        /// Reverts back to original options if Cancel button is pressed,
        /// otherwise save changes from the dialog.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dialog_Closed(object sender, EventArgs e)
        {
            //Determine if OK was pressed
            switch (this.DialogResult)
            {
                // A null result means the window was closed some other way than OK or Cancel
                // (title-bar close, Escape). It is treated as Cancel, so the saved settings are
                // restored.
                case null:
                case false: // Cancel button pressed
                    RejectChanges();
                    break;

                case true: // OK button pressed
                    AcceptChanges();
                    break;
            }

            // The temp file is deleted only after RejectChanges has had the chance to read it
            // back.
            TempFilesManager.DeleteTransitoryTempFile(_tempXMLFilePath);
        }

        /// <summary>
        /// Invoked when OK button is pressed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!ValidateChanges())
            {
                // stay on the dialog if any changes are invalid
                return;
            }

            this.DialogResult = true;
        }

        /// <summary>
        /// Invoked when Cancel button of the form is pressed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void commandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        /// <summary>
        /// Invoked when Apply button of the form is pressed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void commandApply_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            AcceptChanges();

            // The snapshot is saved again after accepting, so a later Cancel only rolls back edits
            // made after this Apply.
            UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);
        }

        private void commandApply_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = this.DialogEdited;
        }

        #endregion

        #region Changes in Data

        /// <summary>
        /// Method to update the unique setting for DialogEdited, validation happens when accept the changes
        /// </summary>
        private void AcceptChanges()
        {
            if (DialogEdited)
            {
                UserSettingsManager.UserSetting.IsModified = true;
            }

            DialogEdited = false;
        }

        /// <summary>
        /// Method to reset all edited data
        /// </summary>
        private void RejectChanges()
        {
            if (DialogEdited)
            {
                // This restores the settings that were saved to the temp file when the dialog
                // loaded, or at the last Apply. Changes made before an Apply are kept.
                UserSettingsManager.LoadDataFromUserFile(_tempXMLFilePath);
            }

            DialogEdited = false;
        }

        /// <summary>
        /// Check Changes when gets an update
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void dialog_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            // This runs for every binding that has NotifyOnSourceUpdated set, which covers every
            // item checkbox in the templates. It is how item-level edits mark the dialog as
            // edited.
            DialogEdited = true;
        }
        #endregion


        #region Validations

        /// <summary>
        /// Perform all validation and show an error when nothing is selected.
        /// </summary>
        /// <returns></returns>
        private bool ValidateChanges()
        {

            // The approach check looks at IsSelected_Assign, the same flag the approach item
            // checkboxes bind to. All() is true on an empty source, so an empty list also fails
            // validation.
            if (this.ApproachDisplaySource.All(mc => !mc.IsSelected_Assign))
            {
                MessageBox.Show(this.TryFindResource("dialogOutputNoSelectionErrorText") as string,
                                this.TryFindResource("dialogOutputNoSelectionErrorCaption") as string,
                                MessageBoxButton.OK, MessageBoxImage.Error);

                return false;
            }


            // This relies on the "All" box reflecting the OD selections. False means no OD pair is
            // selected, while null (some selected) still passes. If VolumeBin is null the box is
            // never refreshed, so this check depends on whatever state it was left in.
            if (checkboxSelectAllODPairs.IsChecked == false)
            {
                MessageBox.Show(this.TryFindResource("dialogOutputNoSelectionErrorText") as string,
                                this.TryFindResource("dialogOutputNoSelectionErrorCaption") as string,
                                MessageBoxButton.OK, MessageBoxImage.Error);

                return false;
            }

            // The route options bind IsSelected_Approach, so this is the flag checked here.
            if (this.AssignDisplayRouteOptionsSource.All(mc => !mc.IsSelected_Approach))
            {
                MessageBox.Show(this.TryFindResource("dialogOutputNoSelectionErrorText") as string,
                                this.TryFindResource("dialogOutputNoSelectionErrorCaption") as string,
                                MessageBoxButton.OK, MessageBoxImage.Error);

                return false;
            }


            return true;
        }

        #endregion

        #region Select All Checkbox globle events
        /// <summary>
        /// Handles select all checkbox selection
        /// </summary>
        /// <param name="selectAllChkbox"></param>
        private void ChangeSelectAllCheckBoxIsChecked(CheckBox selectAllChkbox)
        {
            // change to all unchecked
            if (selectAllChkbox.IsChecked == null)
            {
                // A click on a three-state box has already advanced its state, from unchecked to
                // checked to indeterminate. This turns that cycle into a two-state toggle: if a
                // click left the box indeterminate, it came from checked, so it goes to unchecked.
                selectAllChkbox.IsChecked = false;
            }
            // change to all checked
            else if (selectAllChkbox.IsChecked == false)
            {
                // A click that left the box unchecked came from indeterminate, meaning a partial
                // selection. It goes to checked, so a partial selection becomes all selected.
                selectAllChkbox.IsChecked = true;
            }
        }
        #endregion
        #region Select All Assign DisplayList
        /// <summary>
        /// Handles the display checkbox interacting with the select all checkbox
        /// </summary>
        private void RefreshApproachDisplaySelection()
        {
            while (true)
            {
                // With an empty source, the first test is true, so the "All" box shows checked.
                if (ApproachDisplaySource.All(o => o.IsSelected_Assign == true))
                {
                    // change to all checked
                    checkboxSelectAllApproachDisplays.IsChecked = true;
                    break;
                }


                if (ApproachDisplaySource.All(o => o.IsSelected_Assign == false))
                {
                    // change to all unchecked
                    checkboxSelectAllApproachDisplays.IsChecked = false;
                    break;
                }

                // change to indeterminate
                checkboxSelectAllApproachDisplays.IsChecked = null;
                break;
            }
        }

        /// <summary>
        /// Invoked when check box of approach display is checked or unchecked.
        /// It is used to update the select all check box for approach display.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ApproachDisplayCheckbox_Click(object sender, RoutedEventArgs e)
        {
            RefreshApproachDisplaySelection();
        }

        /// <summary>
        /// Handles the select all approach display checkbox interacting with the display checkboxes
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void checkboxSelectAllApproachDisplays_Click(object sender, RoutedEventArgs e)
        {
            ChangeSelectAllCheckBoxIsChecked(checkboxSelectAllApproachDisplays);

            // make all checked or all unchecked
            bool isSelected = checkboxSelectAllApproachDisplays.IsChecked.GetValueOrDefault();

            foreach (Options_ApproachDisplay mc in ApproachDisplaySource)
            {
                mc.IsSelected_Assign = isSelected;
            }

            // The items are set in code, which does not raise SourceUpdated, so the edit flag has
            // to be set here explicitly.
            DialogEdited = true;
        }
        #endregion
        #region Select All Zone OD Pairs
        /// <summary>
        /// Invoked when check box of zone od pair is checked or unchecked.
        /// It is used to update the select all check box for zone od pairs.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ZoneODPairCheckbox_Click(object sender, RoutedEventArgs e)
        {
            RefreshAllZoneODPairsCheckBoxSelection();
        }

        /// <summary>
        /// Gets all  zone od pairs from ZoneODSelectionCollection and checks if any of them are selected or not.
        /// Then updates the select all od pairs checkbox accordingly.
        /// </summary>
        private void RefreshAllZoneODPairsCheckBoxSelection()
        {
            while (true)
            {
                if (VolumeBin != null == true)
                {
                    int selectedODPairCheckBoxCount = 0;
                    foreach (AssignZoneODSelection selection in VolumeBin.SortedODSelectionsWithAllZones)
                    {
                        if (selection.IsSelected)
                        {
                            selectedODPairCheckBoxCount++;
                        }
                    }

                    //all od pair checkboxes selected case
                    if (selectedODPairCheckBoxCount == VolumeBin.SortedODSelectionsWithAllZones.Count())
                    {
                        checkboxSelectAllODPairs.IsChecked = true;
                        break;
                    }

                    if (selectedODPairCheckBoxCount == 0)
                    {
                        checkboxSelectAllODPairs.IsChecked = false;
                        break;
                    }

                    // Some but not all are selected, so the box goes indeterminate. A null
                    // VolumeBin leaves the box unchanged.
                    checkboxSelectAllODPairs.IsChecked = null;

                }
                break;
            }
        }

        /// <summary>
        /// Invoked when check box of select check box for zone od pairs is checked or unchecked.
        /// It updates zone od pairs selections.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void checkboxSelectAllODPairs_Click(object sender, RoutedEventArgs e)
        {
            ChangeSelectAllCheckBoxIsChecked(checkboxSelectAllODPairs);

            // make all checked or all unchecked
            bool isSelected = checkboxSelectAllODPairs.IsChecked.GetValueOrDefault();

            if (VolumeBin != null)
            {
                foreach (AssignZoneODSelection mc in VolumeBin.SortedODSelectionsWithAllZones)
                {
                    mc.IsSelected = isSelected;
                }
            }

            // This is set explicitly for the same reason, because changes made in code do not
            // raise SourceUpdated.
            DialogEdited = true;
        }
        #endregion

        #region Zone OD Pairs
        /// <summary>
        /// Invoked when an item from the list box of od pairs is clicked.
        /// It is used to update the select all check box for od pairs and
        /// marks the dialog as edited.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lbZoneODPairs_Click(object sender, RoutedEventArgs e)
        {
            // The item click bubbles up here as ButtonBase.Click, after the item's own handler has
            // run. The edit flag is set here as well, alongside the binding's SourceUpdated.
            RefreshAllZoneODPairsCheckBoxSelection();
            DialogEdited = true;
        }

        #endregion
    }

}
