/*
 * Builds new O-D volume sets in the current assign volume bin from the volume sets chosen in a
 * list. With the combined option it makes one new set that sums all chosen sets; otherwise it
 * makes one new set per chosen set. When the Apply button (relabelled Calculate on load) is
 * pressed, DoValidateChanges checks the selection and the name and ID fields, then calls
 * CalculateNewODVolumes. That method adds a set, zeroes it, copies timing, Furness and growth-rate
 * settings from VolumeToCopy, and adds each source's volumes rescaled to the new unit time,
 * optionally grown and rounded. After each run the selection is restored and fresh default names
 * are generated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Extension;


namespace AlroVex.SI.UI.Windows.AssignWindows
{
    /// <summary>
    /// Interaction logic for AssignVolumeBinCalculatorDialog.xaml
    /// </summary>
    public partial class AssignVolumeBinCalculatorDialog : MasterVolumeStoreBasedDialog
    {

        #region Dependency Properties

        /// <summary>
        /// Year count passed to GetGrownTripMatrix when the growth-rates checkbox is ticked;
        /// dialog_Loaded sets it to 10.
        /// </summary>
        public int NumberOfYears
        {
            get { return (int)GetValue(NumberOfYearsProperty); }
            set { SetValue(NumberOfYearsProperty, value); }
        }

        public static readonly DependencyProperty NumberOfYearsProperty =
            DependencyProperty.Register("NumberOfYears", typeof(int), typeof(AssignVolumeBinCalculatorDialog), new UIPropertyMetadata(null));

        /// <summary>
        /// Volume set whose unit time, hours per year, Furness stopping settings, flow-scale option
        /// and zone growth rates are copied into each new set. It starts as the bin's first set
        /// and, in per-set mode, is overwritten with each set being calculated.
        /// </summary>
        public AssignVolumeSet VolumeToCopy
        {
            get { return (AssignVolumeSet)GetValue(VolumeToCopyProperty); }
            set { SetValue(VolumeToCopyProperty, value); }
        }

        public static readonly DependencyProperty VolumeToCopyProperty =
            DependencyProperty.Register("VolumeToCopy", typeof(AssignVolumeSet), typeof(AssignVolumeBinCalculatorDialog), new UIPropertyMetadata(null));

        #endregion


        public AssignVolumeBinCalculatorDialog()
        {
            InitializeComponent();
        }

        #region Events

        /// <summary>
        /// This handler and AssignVolumeBinPropertyChanged both regenerate the defaults, so
        /// whichever of Project and AssignVolumeBin is set second fills the fields.
        /// </summary>
        protected override void ProjectPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            if (AssignVolumeBin == null || Project == null) return;

            GenerateNewODVolumeDefaults();
        }

        private void GenerateNewODVolumeDefaults()
        {
            // The " - Calculated" suffix is appended after the unique-name call, so
            // CalculateNewODVolumes passes the text through GetNewUniqueName again before using
            // it.
            textboxVolumeName.Text = Project.GetNewUniqueName("O-D Volume1",
                AssignVolumeBin.VolumeSets.Select(v => v.Name)) + " - Calculated";
            // The ID default is built from an empty base, with the bin's existing IDs passed in.
            textboxVolumeID.Text = Project.GetNewUniqueName("",
                AssignVolumeBin.VolumeSets.Select(v => v.ID));
            textboxVolumeTitle.Text = SIResourceManager.GetStringResource("stringModelVolumeBinTitleDefault");

        }

        protected override void AssignVolumeBinPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            if (AssignVolumeBin == null || Project == null) return;

            GenerateNewODVolumeDefaults();
        }

        protected override bool DoValidateChanges()
        {
            List<AssignVolumeSet> volumesToCalculateFrom;
            var success = false;

            // Nothing was edited, so the dialog accepts without calculating.
            if (!DialogEdited)
                return true;

            // The selection is captured before any calculation so it can be put back afterwards.
            volumesToCalculateFrom = listboxVolumeSelector.SelectedItems.Cast<AssignVolumeSet>().ToList();

            if (radioCalculatorOption_Combined.IsChecked == true)
            {
                // Combining needs at least two sets; a single selection is rejected here even
                // though ValidateVolumeSelection only shows a warning for it.
                if (listboxVolumeSelector.SelectedItems.Count <= 1)
                {
                    showErrorMessage(
                        TryFindResource("dialogtextSiteVolumeBinCombinedInsufficientVolumesError") as string);
                    return false;
                }

                // These checks read the validation error state of the textboxes, so the binding
                // rules on the name and ID fields decide uniqueness.
                if (Validation.GetHasError(textboxVolumeID))
                {
                    showErrorMessage(TryFindResource("dialogtextSiteVolumeBinCombinedIDNotUnique") as string);
                    return false;
                }

                if (Validation.GetHasError(textboxVolumeName))
                {
                    showErrorMessage(TryFindResource("dialogtextSiteVolumeBinCombinedNameNotUnique") as string);
                    return false;
                }

                success = CalculateNewODVolumes();

                if (!success)
                    return success;

                // The captured selection is cleared and re-added so the listbox ends with the same
                // sets selected as before the calculation.
                listboxVolumeSelector.SelectedItems.Clear();

                foreach (var v in volumesToCalculateFrom)
                {
                    listboxVolumeSelector.SelectedItems.Add(v);
                }

                // The bin now holds the new set, so regenerating gives a name and ID that differ
                // from it for the next run.
                GenerateNewODVolumeDefaults();

                return success;
            }

            // SelectedIndex is -1 only when nothing is selected.
            if (listboxVolumeSelector.SelectedIndex == -1)
            {
                showErrorMessage(TryFindResource("dialogtextSiteVolumeBinNoVolumesError") as string);
                return false;
            }

            foreach (var v in listboxVolumeSelector.SelectedItems.Cast<AssignVolumeSet>().ToList())
            {
                // Each call adds its own new set and makes v the VolumeToCopy, so every result
                // copies settings from its own source. The returned flag is not checked here.
                CalculateNewODVolumes(v);
            }

            listboxVolumeSelector.SelectedItems.Clear();

            foreach (var v in volumesToCalculateFrom)
            {
                listboxVolumeSelector.SelectedItems.Add(v);
            }

            GenerateNewODVolumeDefaults();

            return true;
        }

        private void dialog_Loaded(object sender, RoutedEventArgs e)
        {
            // Default growth period shown when the dialog opens.
            NumberOfYears = 10;

            if (AssignVolumeBin != null && AssignVolumeBin.VolumeSetsCount > 0)
            {
                VolumeToCopy = AssignVolumeBin.VolumeSets.FirstOrDefault();
            }

            // The Apply button is found by name inside the templated dialog and relabelled; if it
            // is absent, the label stays as it is.
            var okButton = this.FindChild<Button>("buttonApply");
            if (okButton != null)
                okButton.Content = "Calculate";
        }

        private void dialog_KeyDown(object sender, KeyEventArgs e)
        {
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Shows or hides the inline warnings to match the current selection and option. It returns
        /// false only when VolumeToCopy is null. A combined selection of fewer than two sets shows
        /// the insufficient-volumes warning but still returns true.
        /// </summary>
        private bool ValidateVolumeSelection()
        {
            var volumesToCalculateFrom = listboxVolumeSelector.SelectedItems.Cast<AssignVolumeSet>().ToList();

            if (VolumeToCopy != null && radioCalculatorOption_Combined.IsChecked == true)
            {
                if (volumesToCalculateFrom.Count > 1)
                {
                    txtErrorInsufficientVolumes.Visibility = Visibility.Collapsed;
                    txtErrorNoVolumes.Visibility = Visibility.Collapsed;
                    return true;
                }

                txtErrorInsufficientVolumes.Visibility = Visibility.Visible;
                txtErrorNoVolumes.Visibility = Visibility.Collapsed;
                return true;
            }

            if (VolumeToCopy != null)
            {
                txtErrorInsufficientVolumes.Visibility = Visibility.Collapsed;
                txtErrorNoVolumes.Visibility = Visibility.Collapsed;
                return true;
            }

            txtErrorInsufficientVolumes.Visibility = Visibility.Collapsed;
            txtErrorNoVolumes.Visibility = Visibility.Visible;
            return false;
        }

        /// <summary>
        /// With no argument it combines every selected set into one new set; with a set it builds a
        /// new set from that set alone. Example of rescaling: a source volume of 120 with a source
        /// unit time of 60 and a target unit time of 15 adds 120 / 60 × 15 = 30.
        /// </summary>
        private bool CalculateNewODVolumes(AssignVolumeSet? assignVolumeSetToCalculate = null)
        {
            List<AssignVolumeSet> volumesToCalculateFrom;

            // A volume set to calculate from also becomes the set whose settings are copied
            if (assignVolumeSetToCalculate != null)
                VolumeToCopy = assignVolumeSetToCalculate;

            // Check that the bin holds volumes
            if (AssignVolumeBin.VolumeSets.IsNullOrEmpty())
            {
                showErrorMessage(TryFindResource("dialogtextAssignVolumeBinNoVolumesError") as string);
                return false;
            }

            // If volume set to calculate isn't specified, calculate from all volume sets selected in the list
            volumesToCalculateFrom = assignVolumeSetToCalculate == null
                ? listboxVolumeSelector.SelectedItems.Cast<AssignVolumeSet>().ToList()
                : new List<AssignVolumeSet> { assignVolumeSetToCalculate };

            // The new set is added to the bin here, before the selection count is checked, and
            // gets its ID suffix style from the user options.
            var newVolumeSet = AssignVolumeBin.AddNewVolumeSetWithIDOption(
                (enumSIIDSuffixOptions)UserSettingsManager.UserOptions.ID_suffix_option);

            if (volumesToCalculateFrom.Count == 0)
            {
                showErrorMessage(TryFindResource("dialogtextAssignVolumeBinNoSelectedVolumesError") as string);
                return false;
            }

            //Initialise
            foreach (var zone in newVolumeSet.TripMatrix.SortedZoneODs
                .SelectMany(zod => zod.SortedMatrixZoneODMCs))
            {
                // Zeroing is needed because the loops below add into these volumes with +=.
                zone.Volume = 0;
            }

            // The unit time is copied first, because the rescaling below divides by each source's
            // unit time and multiplies by this one.
            newVolumeSet.UnitTimeForVolumes = VolumeToCopy.UnitTimeForVolumes;
            newVolumeSet.HoursPerYear = VolumeToCopy.HoursPerYear;

            newVolumeSet.TripMatrix.FlowScaleGrowthRateApplyOption = VolumeToCopy.TripMatrix.FlowScaleGrowthRateApplyOption;
            newVolumeSet.TripMatrix.FurnessMethodPercentageStoppingCondition = VolumeToCopy.TripMatrix.FurnessMethodPercentageStoppingCondition;
            newVolumeSet.TripMatrix.FurnessMethodMaximumStoppingIterations = VolumeToCopy.TripMatrix.FurnessMethodMaximumStoppingIterations;

            foreach (var volSet in volumesToCalculateFrom)
            {
                var vs = volSet.TripMatrix;

                if (checkboxGrowthRates.IsChecked == true)
                {
                    // The first argument is true only when the growth model combobox's selected
                    // value is the string "0".
                    vs = vs.GetGrownTripMatrix(
                        comboboxGrowthModel.SelectedValue != null &&
                        comboboxGrowthModel.SelectedValue.Equals("0"),
                        NumberOfYears);
                }

                foreach (var ownOD in vs.SortedZoneODs)
                {
                    // The new matrix is searched for the O-D pair with the same origin and
                    // destination zones as the source pair.
                    var thisOD = newVolumeSet.TripMatrix.SortedZoneODs
                        .FirstOrDefault(z => z.OriginZone == ownOD.OriginZone
                        && z.DestinationZone == ownOD.DestinationZone);

                    foreach (var ownODMC in ownOD.SortedMatrixZoneODMCs)
                    {
                        // Source classes come from SortedMatrixZoneODMCs, but the target is looked
                        // up in CurrentVersionMatrixZoneODMCs by MC class.
                        var thisODMC = thisOD.CurrentVersionMatrixZoneODMCs
                            .FirstOrDefault(z => z.MCClass == ownODMC.MCClass);

                        if (ownODMC == null)
                            continue;

                        if (checkboxRoundOff.IsChecked == true)
                        {
                            // Math.Round uses banker's rounding by default, so a rescaled 2.5 adds
                            // 2 and 3.5 adds 4. In combined mode each source is rounded separately
                            // before summing: 10.4 and 20.4 give 10 + 20 = 30, not 31.
                            thisODMC.Volume += (float)Math.Round((ownODMC.Volume / volSet.UnitTimeForVolumes) * newVolumeSet.UnitTimeForVolumes);
                            thisODMC.RouteVolume += (float)Math.Round((ownODMC.RouteVolume / volSet.UnitTimeForVolumes) * newVolumeSet.UnitTimeForVolumes);
                        }
                        else
                        {
                            // Without rounding, two sources of 10.4 and 20.4 at equal unit times
                            // accumulate 30.8.
                            thisODMC.Volume += (ownODMC.Volume / volSet.UnitTimeForVolumes) * newVolumeSet.UnitTimeForVolumes;
                            thisODMC.RouteVolume += (float)Math.Round((ownODMC.RouteVolume / volSet.UnitTimeForVolumes) * newVolumeSet.UnitTimeForVolumes);
                        }
                    }
                }
            }

            if (newVolumeSet != null)
            {
                // The name and ID are resolved against the bin's sets, which now include the new
                // set itself.
                newVolumeSet.Name = Project.GetNewUniqueName(textboxVolumeName.Text,
                    AssignVolumeBin.VolumeSets.Select(v => v.Name));

                newVolumeSet.ID = Project.GetNewUniqueName(textboxVolumeID.Text,
                    AssignVolumeBin.VolumeSets.Select(v => v.ID));

                newVolumeSet.Title = textboxVolumeTitle.Text;
            }

            // Growth rates are taken from the volume set whose settings are copied
            foreach (var zoneMC in newVolumeSet.TripMatrix.MatrixZones.SelectMany(mz => mz.CurrentVersionMatrixZoneMCs))
            {
                // Each zone and MC class of the new matrix is expected to exist in VolumeToCopy's
                // matrix, since the FirstOrDefault results are dereferenced directly.
                var copiedZoneMC = VolumeToCopy.TripMatrix.MatrixZones
                    .FirstOrDefault(mz => mz.Zone == zoneMC.MatrixZone.Zone)
                    .CurrentVersionMatrixZoneMCs
                    .FirstOrDefault(zmc => zmc.MCClass == zoneMC.MCClass);

                zoneMC.GenerationGrowthRate = copiedZoneMC.GenerationGrowthRate;
                zoneMC.AttractionGrowthRate = copiedZoneMC.AttractionGrowthRate;
            }

            return true;
        }

        private void checkBoxSelectedBin_Checked(object sender, RoutedEventArgs e)
        {
            ValidateVolumeSelection();
        }

        /// <summary>
        /// Switching between combined and per-set modes marks the dialog as edited, so
        /// DoValidateChanges will calculate.
        /// </summary>
        private void CalculatorOption_Click(object sender, RoutedEventArgs e)
        {
            DialogEdited = true;

            ValidateVolumeSelection();
        }

        private void listboxVolumeSelector_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The combobox keeps VolumeToCopy if that set is still selected. Otherwise it takes
            // the first item, and it is disabled when it has no items.
            comboboxVolumeToCopy.IsEnabled = true;
            comboboxVolumeToCopy.Refresh();

            if (listboxVolumeSelector.SelectedItems.Contains(this.VolumeToCopy))
                comboboxVolumeToCopy.SelectedItem = this.VolumeToCopy;
            else if (comboboxVolumeToCopy.Items.Count > 0)
                comboboxVolumeToCopy.SelectedItem = comboboxVolumeToCopy.Items.GetItemAt(0);
            else
                comboboxVolumeToCopy.IsEnabled = false;

            ValidateVolumeSelection();
        }

        private void bdListBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Only list entries whose data context is a volume set trigger revalidation.
            if ((sender as Border)!.DataContext is not AssignVolumeSet) return;

            ValidateVolumeSelection();
        }

        private void showErrorMessage(string msg)
        {
            // All calculation errors are shown as a warning box with one shared caption resource.
            MessageBox.Show(
                msg,
                TryFindResource("msgboxtextAssignVolumeCalculatorErrorCaption") as string,
                MessageBoxButton.OK, MessageBoxImage.Warning
                );
        }

        #endregion


    }
}
