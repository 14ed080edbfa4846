/*
 * Builds new site volume bins from existing ones, either as one bin that combines all the selected
 * bins or as one calculated copy of each selected bin. Setting Project fills the list of
 * input-compatible bins, takes a per-folder snapshot of existing bins and writes a proposed name,
 * ID and title into InternalVolumeBin. DoValidateChanges, CalculateNewBin and
 * btnCalculateNew_Click all lead to CalculateNewSiteVolumes. That method clones VolumeToCopy,
 * zeroes the clone's volumes and adds each source bin's volumes after applying growth, flow scale,
 * peak flow factor and time-unit conversion. After a calculation the project is notified, the new
 * bin becomes the selection handed to the project and the defaults are regenerated;
 * ValidateBinSelection keeps the three error texts in step with the checked options and the
 * listbox selection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Extension;

namespace AlroVex.SI.UI.Windows.SiteVolumeStoreWindows {
    public partial class SiteVolumeBinCalculatorDialog : MasterVolumeStoreBasedDialog {

        /// <summary>
        /// Maps each folder of the current Project to the bins it held when Project was last set;
        /// ProjectPropertyChanged rebuilds it.
        /// </summary>
        private Dictionary<SiteVolumeBinFolder, List<SiteVolumeBin>> _initialVolumeBins = new Dictionary<SiteVolumeBinFolder, List<SiteVolumeBin>>();
        /// <summary>
        /// Holds the bin most recently created by CalculateNewSiteVolumes; it is passed to
        /// SetOriginalSelectionVolumeBinsOrFolders after each calculation and reset to null when
        /// Project becomes null.
        /// </summary>
        private SiteVolumeBin _selectedVolumeBin;

        #region Dependencies

        /// <summary>
        /// Number of years of growth to apply; dialog_Loaded sets it to 10. The linear model
        /// multiplies by it and the compound model uses it as the exponent.
        /// </summary>
        public static readonly DependencyProperty NumberOfYearsProperty =
            DependencyProperty.Register("NumberOfYears", typeof(int), typeof(SiteVolumeBinCalculatorDialog), new UIPropertyMetadata(null));

        /// <summary>
        /// Template bin that is cloned for each result; every source bin must share its
        /// PeakFlowPeriod. In separate mode it is overwritten by each bin being calculated, so it
        /// ends up as the last one.
        /// </summary>
        public static readonly DependencyProperty VolumeToCopyProperty =
            DependencyProperty.Register("VolumeToCopy", typeof(SiteVolumeBin), typeof(SiteVolumeBinCalculatorDialog), new UIPropertyMetadata(null));

        /// <summary>
        /// Holds the Name, ID and Title that GenerateNewBinDefaults proposes and that a combined
        /// result copies; it is created once and reused across Project changes.
        /// </summary>
        public static readonly DependencyProperty InternalVolumeBinProperty =
            DependencyProperty.Register("InternalVolumeBin", typeof(SiteVolumeBin), typeof(SiteVolumeBinCalculatorDialog), new UIPropertyMetadata(null));

        /// <summary>
        /// Flat list of every bin in folder order, filled in step with _initialVolumeBins.
        /// </summary>
        public static readonly DependencyProperty InitialVolumesProperty =
            DependencyProperty.Register("InitialVolumes", typeof(List<SiteVolumeBin>), typeof(SiteVolumeBinCalculatorDialog), new UIPropertyMetadata(null));

        /// <summary>
        /// Project.SortedSiteVolumeBins filtered to bins whose IsInputDataCompatible is true.
        /// </summary>
        public static readonly DependencyProperty SortedVolumeBinCollectionProperty =
            DependencyProperty.Register("SortedVolumeBinCollection", typeof(ObservableCollection<SiteVolumeBin>), typeof(SiteVolumeBinCalculatorDialog), new UIPropertyMetadata(null));

        /// <summary>
        /// True when any bin in Project.AllSiteVolumeBins has IsInputDataCompatible equal to false.
        /// </summary>
        public static readonly DependencyProperty HasIncompatibleVolumeBinsProperty =
            DependencyProperty.Register("HasIncompatibleVolumeBins", typeof(bool), typeof(SiteVolumeBinCalculatorDialog));

        public List<SiteVolumeBin> InitialVolumes {
            get { return (List<SiteVolumeBin>)GetValue(InitialVolumesProperty); }
            set { SetValue(InitialVolumesProperty,  value); }
        }

        public ObservableCollection<SiteVolumeBin> SortedVolumeBinCollection {
            get { return (ObservableCollection<SiteVolumeBin>)GetValue(SortedVolumeBinCollectionProperty); }
            set { SetValue(SortedVolumeBinCollectionProperty,  value); }
        }

        public bool HasIncompatibleVolumeBins {
            get { return (bool)GetValue(HasIncompatibleVolumeBinsProperty); }
            set { SetValue(HasIncompatibleVolumeBinsProperty,  value); }
        }

        public int NumberOfYears {
            get { return (int)GetValue(NumberOfYearsProperty); }
            set { SetValue(NumberOfYearsProperty,  value); }
        }

        public SiteVolumeBin VolumeToCopy {
            get { return (SiteVolumeBin)GetValue(VolumeToCopyProperty); }
            set { SetValue(VolumeToCopyProperty,  value); }
        }

        public SiteVolumeBin InternalVolumeBin {
            get { return (SiteVolumeBin)GetValue(InternalVolumeBinProperty); }
            set { SetValue(InternalVolumeBinProperty,  value); }
        }

        #endregion

        public SiteVolumeBinCalculatorDialog() {
            InitializeComponent();
        }

        protected override void OnContentRendered(EventArgs e) {

        }

        private void RefreshSortedVolumeBinCollection() {
            // A new collection is assigned rather than the old one edited, so the dependency
            // property changes and bound controls re-read it; CalculateNewSiteVolumes calls this
            // so each new bin is listed.
            SortedVolumeBinCollection = new ObservableCollection<SiteVolumeBin>(from b in Project.SortedSiteVolumeBins where b.IsInputDataCompatible == true select b);
        }

        protected override void ProjectPropertyChanged(DependencyPropertyChangedEventArgs args) {

            // With no project only the remembered bin is dropped; the lists and InternalVolumeBin
            // keep their previous contents.
            if (Project == null) {
                _selectedVolumeBin = null;
                return;
            }

            RefreshSortedVolumeBinCollection();

            HasIncompatibleVolumeBins = (from b in Project.AllSiteVolumeBins where b.IsInputDataCompatible == false select b).Any();

            // InternalVolumeBin must exist before GenerateNewBinDefaults writes its Name, ID and
            // Title.
            if (InternalVolumeBin == null)
                InternalVolumeBin = new SiteVolumeBin();

            GenerateNewBinDefaults();

            InitialVolumes = new List<SiteVolumeBin>();

            // The lists from the previous Project are emptied and the map cleared before the
            // rebuild, so no folder of an earlier project remains as a key.
            foreach (List<SiteVolumeBin> item in _initialVolumeBins.Values)
                item.Clear();

            _initialVolumeBins.Clear();

            foreach (SiteVolumeBinFolder bf in Project.SiteVolumeBinFolders) {
                _initialVolumeBins.Add(bf,new List<SiteVolumeBin>());
                foreach (SiteVolumeBin bin in bf.VolumeBins) {
                    _initialVolumeBins[bf].Add(bin);
                    InitialVolumes.Add(bin);
                }
            }
        }

        /// <summary>
        /// Proposes the next default name by finding the highest number after the resource prefix.
        /// For example, with prefix P and bins "P3", "p7 - Calculated" and "Pabc", the tails parse
        /// to 3, 7 and 0, so the name becomes "P8 - Calculated". The prefix match ignores case.
        /// </summary>
        private void GenerateNewBinDefaults() {
            string namePrefix = SIResourceManager.GetStringResource("stringNewVolumeBinSiteNamePrefix");
            int binNumber = 0;
            IEnumerable<string> binNumbers = from bf in Project.SiteVolumeBinFolders from b in bf.VolumeBins where b != null && b.Name.StartsWith(namePrefix, StringComparison.OrdinalIgnoreCase) select b.Name.Substring(namePrefix.Length);

            foreach (string name in binNumbers) {
                // The " - Calculated" suffix is cut off before parsing, so names this method
                // produced earlier still count toward the highest number.
                int iPos = name.IndexOf(" - Calculated");
                int num = 0;

                if (iPos == -1) {
                    // A failed TryParse leaves num at 0, so tails that are not numbers never raise
                    // the maximum.
                    int.TryParse(name, out num);
                }
                else {
                    int.TryParse(name.Substring(0, iPos), out num);
                }

                if (num > binNumber)
                    binNumber = num;
            }

            // When no bin matches the prefix, binNumber stays 0 and the first default is the
            // prefix followed by "1 - Calculated".
            InternalVolumeBin.Name = namePrefix + (binNumber + 1) + " - Calculated";
            // The ID is taken from Project.GetNewUniqueName with an empty base and the IDs of
            // every bin in every folder.
            InternalVolumeBin.ID = Project.GetNewUniqueName("", from bf in Project.SiteVolumeBinFolders from b in bf.VolumeBins select b.ID);
            InternalVolumeBin.Title = SIResourceManager.GetStringResource("stringModelVolumeBinTitleDefault");
        }

        protected override void DoRejectChanges() {

        }
        
        /// <summary>
        /// When DialogEdited is false nothing is calculated and true is returned. In combined mode
        /// a single calculation result is returned. In separate mode one bin is produced per
        /// selected bin and true is returned whatever each call reports.
        /// </summary>
        protected override bool DoValidateChanges() {

            if (!DialogEdited)
                return true;

            // The selection is captured before calculating so it can be re-applied after the
            // project notification.
            List<SiteVolumeBin> selectedVolumeBins = (from SiteVolumeBin b in listboxVolumeBinSelector.SelectedItems select b).ToList();

            //Combined volume calculation
            if (radioCalculatorOption_Combined.IsChecked == true) {

                // Combined mode needs at least two selected bins; zero or one is rejected before
                // any calculation.
                if (listboxVolumeBinSelector.SelectedItems.Count <= 1) {
                    showErrorMessage(TryFindResource("dialogtextSiteVolumeBinCombinedInsufficientVolumesError") as string);
                    return false;
                }

                // Validation.GetHasError reads the WPF binding validation state of the ID and name
                // textboxes; either error stops the calculation with a not-unique message.
                if (Validation.GetHasError(textboxBinID)) {
                    showErrorMessage(TryFindResource("dialogtextSiteVolumeBinCombinedIDNotUnique") as string);
                    return false;
                }

                if (Validation.GetHasError(textboxBinName)) {
                    showErrorMessage(TryFindResource("dialogtextSiteVolumeBinCombinedNameNotUnique") as string);
                    return false;
                }

                bool calculated = CalculateNewSiteVolumes();

                // Only on success is the listbox selection restored, the next default name and ID
                // generated and the error texts refreshed; on failure the dialog is left as it
                // was.
                if (calculated) {
                    Project.NotifySortedSiteVolumeBinFoldersChanged();
                    SetOriginalSelectionVolumeBinsOrFolders(_selectedVolumeBin);

                    listboxVolumeBinSelector.SelectedItems.Clear();

                    foreach (SiteVolumeBin bin in selectedVolumeBins)
                        listboxVolumeBinSelector.SelectedItems.Add(bin);

                    GenerateNewBinDefaults();

                    ValidateBinSelection();
                }

                return calculated;
            }
            //Separate volume calculation
            else {
                // SelectedIndex is -1 only when nothing is selected.
                if (listboxVolumeBinSelector.SelectedIndex == -1) {
                    showErrorMessage(TryFindResource("dialogtextSiteVolumeBinNoVolumesError") as string);
                    return false;
                }

                // Each selected bin becomes its own template and source, so the results are
                // independent of one another and of the VolumeToCopy choice.
                List<SiteVolumeBin> newBins = (from SiteVolumeBin b in listboxVolumeBinSelector.SelectedItems select b).ToList();

                foreach (SiteVolumeBin bin in newBins) {
                    CalculateNewSiteVolumes(bin);
                }
                
                Project.NotifySortedSiteVolumeBinFoldersChanged();
                SetOriginalSelectionVolumeBinsOrFolders(_selectedVolumeBin);

                listboxVolumeBinSelector.SelectedItems.Clear();

                foreach (SiteVolumeBin bin in selectedVolumeBins)
                    listboxVolumeBinSelector.SelectedItems.Add(bin);

                GenerateNewBinDefaults();

                ValidateBinSelection();

                return true;
            }
        }

        /// <summary>
        /// Runs the same calculation as DoValidateChanges but skips the DialogEdited check and, in
        /// combined mode, the selection-count and textbox checks. A single selected bin is
        /// therefore accepted here, while an empty selection is still rejected inside
        /// CalculateNewSiteVolumes. The listbox selection is not restored afterwards.
        /// </summary>
        private bool CalculateNewBin() {

            if (radioCalculatorOption_Combined.IsChecked == true) {
                bool returnVal = CalculateNewSiteVolumes();
                if (returnVal) {
                    Project.NotifySortedSiteVolumeBinFoldersChanged();
                    SetOriginalSelectionVolumeBinsOrFolders(_selectedVolumeBin);
                }
                return returnVal;
            }
            else if (listboxVolumeBinSelector.SelectedIndex == -1) {
                showErrorMessage(TryFindResource("dialogtextSiteVolumeBinNoVolumesError") as string);
                return false;
            }
            else {
                List<SiteVolumeBin> calcBins = (from SiteVolumeBin b in listboxVolumeBinSelector.SelectedItems select b).ToList();
                foreach (SiteVolumeBin bin in calcBins)
                    CalculateNewSiteVolumes(bin);

                Project.NotifySortedSiteVolumeBinFoldersChanged();
                SetOriginalSelectionVolumeBinsOrFolders(_selectedVolumeBin);

                return true;
            }
        }

        private void dialog_Loaded(object sender, RoutedEventArgs e) {
            // Defaults: ten years of growth, with the project's first site volume bin as the
            // template.
            NumberOfYears = 10;

            VolumeToCopy = Project.FirstSiteVolumeBinInProject;

            // The ID list is created on first use and cleared on later loads, then refilled with
            // the ID of every existing bin; CalculateNewSiteVolumes adds each new bin's ID to keep
            // it current.
            if (ValidatedIDBox.VolumeBinIDsCollection == null) {
                ValidatedIDBox.VolumeBinIDsCollection = new List<string> { };
            }
            else {
                ValidatedIDBox.VolumeBinIDsCollection.Clear();
            }

            if (Project != null) {
                // The Any check only skips the loops when no folder holds bins.
                if (Project.SiteVolumeBinFolders.Any(f => f.HasVolumeBins)) {
                    foreach (SiteVolumeBinFolder folder in Project.SiteVolumeBinFolders) {
                        foreach (SiteVolumeBin bin in folder.VolumeBins) {
                            ValidatedIDBox.VolumeBinIDsCollection.Add(bin.ID);
                        }
                    }
                }
            }

            listboxVolumeBinSelector.Refresh();

            // Relabels the dialog's apply button, found by name, as Calculate; the null check
            // covers a dialog that has no such button.
            Button buttonCalculate = this.FindChild<Button>("buttonApply");

            if (buttonCalculate != null) {
                buttonCalculate.Content = "Calculate";
                buttonCalculate.ToolTip = "The Calculate button is disabled because no changes have been made to data in the dialog.";
            }
        }

        private void dialog_KeyDown(object sender, KeyEventArgs e) {
            
        }

        /// <summary>
        /// Shows at most one of three error texts and returns false for a peak-flow mismatch or a
        /// missing template. The insufficient-bins case shows its text but still returns true. For
        /// example, with a template PeakFlowPeriod of 15 and selected bins with 15 and 60, the
        /// peak-flow text is shown and false returned.
        /// </summary>
        private bool ValidateBinSelection() {
            List<SiteVolumeBin> selectedSiteVolumeBins = (from SiteVolumeBin b in listboxVolumeBinSelector.SelectedItems select b).ToList();

            // Combined mode checks both the selection count and that every selected bin shares the
            // template's PeakFlowPeriod.
            if (VolumeToCopy != null && radioCalculatorOption_Combined.IsChecked == true) {
                //Insufficient bins selected
                if (selectedSiteVolumeBins.Count <= 1) {
                    txtErrorInsufficientVolumes.Visibility = Visibility.Visible;
                    txtErrorNoVolumes.Visibility = Visibility.Collapsed;
                    txtErrorPeakFlow.Visibility = Visibility.Collapsed;

                    return true;
                }
                //All selected bins share the peak flow period
                else if (selectedSiteVolumeBins.All(b => b.PeakFlowPeriod == VolumeToCopy.PeakFlowPeriod)) {
                    txtErrorInsufficientVolumes.Visibility = Visibility.Collapsed;
                    txtErrorNoVolumes.Visibility = Visibility.Collapsed;
                    txtErrorPeakFlow.Visibility = Visibility.Collapsed;

                    return true;
                }
                else {
                    txtErrorInsufficientVolumes.Visibility = Visibility.Collapsed;
                    txtErrorNoVolumes.Visibility = Visibility.Collapsed;
                    txtErrorPeakFlow.Visibility = Visibility.Visible;

                    return false;
                }
            }
            else if (VolumeToCopy != null) {
                // In separate mode any set template clears all errors, whatever is selected,
                // because each bin serves as its own template.
                txtErrorInsufficientVolumes.Visibility = Visibility.Collapsed;
                txtErrorNoVolumes.Visibility = Visibility.Collapsed;
                txtErrorPeakFlow.Visibility = Visibility.Collapsed;

                return true;
            }
            else {
                txtErrorInsufficientVolumes.Visibility = Visibility.Collapsed;
                txtErrorNoVolumes.Visibility = Visibility.Visible;
                txtErrorPeakFlow.Visibility = Visibility.Collapsed;

                return false;
            }
        }
        
        /// <summary>
        /// Creates a new site volume bin and calculates its volumes from the specified volume bins
        /// </summary>
        /// <param name="volumeToCalculate">Bin to calculate on its own, or null to combine the selected bins</param>
        /// <returns> : bool, returns true if new volumes are successfully calculated</returns>
        private bool CalculateNewSiteVolumes(SiteVolumeBin volumeToCalculate = null) {

            //Copy based on the selected bin.
            if (volumeToCalculate != null)
                VolumeToCopy = volumeToCalculate;

            // A null template can only reach here in combined mode, since separate mode has just
            // set it.
            if (VolumeToCopy == null) {
                showErrorMessage(TryFindResource("dialogtextSiteVolumeBinNoVolumesError") as string);
                return false;
            }

            List<SiteVolumeBin> volumeBins;
            // Combined mode takes every selected bin as a source; separate mode uses only the bin
            // passed in, which is also the template.
            if (volumeToCalculate == null)
                volumeBins = (from SiteVolumeBin b in listboxVolumeBinSelector.SelectedItems select b).ToList();
            else
                volumeBins = new List<SiteVolumeBin>(new[] { volumeToCalculate });

            int peakFlowPeriod = VolumeToCopy.PeakFlowPeriod;

            // An empty source list is also rejected here, with the peak-flow message; mixing peak
            // flow periods is never allowed in one result.
            if (volumeBins.Count == 0 || !volumeBins.All(b => b.PeakFlowPeriod == peakFlowPeriod)) {
                showErrorMessage(TryFindResource("dialogtextSiteVolumeBinPeakFlowError") as string);
                return false;
            }

            // The clone follows the user's naming-suffix, ID-suffix, placement and separator
            // options. Every volume is reset below so the clone keeps only the template's
            // structure and settings.
            SiteVolumeBin newBin = VolumeToCopy.VolumeBinFolder.CloneVolumeBin(VolumeToCopy, (enumSINamingSuffixOptions)UserSettingsManager.UserOptions.Naming_suffix_option, (enumSIIDSuffixOptions)UserSettingsManager.UserOptions.ID_suffix_option, (enumSINewItemPlacementOptions)UserSettingsManager.UserOptions.New_item_placement_option, UserSettingsManager.UserOptions.ID_separator_option);

            //Reset main crossing volumes
            foreach (SiteVolumeLeg leg in newBin.SortedVolumeLegs) {
                // Main-crossing settings come from the template leg of the same Orientation, and
                // the volume starts at zero so the sources can be summed into it.
                SiteVolumeLeg oriLeg = VolumeToCopy.SortedVolumeLegs.FirstOrDefault(l => l.Orientation == leg.Orientation);

                leg.PedMainCrossingVolume = 0;
                leg.PedMainCrossingVolumeOption = oriLeg.PedMainCrossingVolumeOption;
                leg.PedMainCrossingPeakFlowFactor = oriLeg.PedMainCrossingPeakFlowFactor;
                leg.PedMainCrossingFlowScale = oriLeg.PedMainCrossingFlowScale;
                leg.PedMainCrossingGrowthRate = oriLeg.PedMainCrossingGrowthRate;
            }

            //Reset vehicle volumes
            foreach (SiteVolumeMovVehOD movVeh in newBin.SortedMovVehODs) {
                // Totals and per-class volumes are zeroed before accumulation. With the
                // peak-volume option, each class factor becomes 100, which the ratio below divides
                // by the source factor.
                movVeh.Total_volume = 0;

                foreach (SiteVolumeMovVehODMC movMC in movVeh.CurrentVersionVolumeMovVehODMCs) {
                    movMC.VolumeForSeparate = 0;

                    if (checkboxPeakVolume.IsChecked == true)
                        movMC.PeakFlowFactor = 100;
                }
            }

            //Reset pedestrian volumes
            foreach (SiteVolumeMovPed movPed in newBin.CurrentVersionVolumeMovPeds) {
                movPed.Volume = 0;

                if (checkboxPeakVolume.IsChecked == true)
                    movPed.PeakFlowFactor = 100;
            }

            //Vehicle volumes
            foreach (SiteVolumeBin bin in volumeBins) {
                // Converts source volumes to the new bin's time unit; for example 60 over 15 gives
                // 4. The float cast makes the division floating-point, so 15 over 60 gives 0.25
                // rather than 0 when both units are integers.
                float timeConversionFactor = newBin.UnitTimeForVolumes / (float)bin.UnitTimeForVolumes;

                foreach (SiteVolumeMovVehODMC movMC in bin.SortedExistingMovVehODs.SelectMany(mov => mov.ExistingMovVehODMCs)) {

                    // Source classes are matched to the new bin by Origin, Destination and
                    // MCClass; a class with no counterpart adds nothing.
                    SiteVolumeMovVehOD matchingMov = newBin.SortedExistingMovVehODs.FirstOrDefault(mov => mov.Destination == movMC.VolumeMovVehOD.Destination && mov.Origin == movMC.VolumeMovVehOD.Origin);
                    SiteVolumeMovVehODMC matchingMC = matchingMov == null ? null : matchingMov.ExistingMovVehODMCs.FirstOrDefault(mc => mc.MCClass == movMC.MCClass);

                    if (matchingMC != null) {
                        float flowScale;
                        if (checkboxFlowScales.IsChecked == true) {
                            // FlowScale is a percentage, so 80 becomes a multiplier of 0.8.
                            flowScale = movMC.FlowScale / 100f;
                        }
                        else {
                            flowScale = 1;
                        }

                        float growthRate;
                        if (checkboxGrowthRates.IsChecked == true) {
                            // A selected value of "0" means linear growth, 1 + years × rate / 100;
                            // any other value, or none, means compound growth. With rate 2 and 10
                            // years, linear gives 1.2 and compound gives 1.02^10, about 1.219.
                            if (comboboxGrowthModel.SelectedValue != null && comboboxGrowthModel.SelectedValue.Equals("0")) {
                                growthRate = 1 + NumberOfYears * movMC.GrowthRate / 100f;
                            }
                            else {
                                growthRate = MathF.Pow(1 + movMC.GrowthRate / 100f, NumberOfYears);
                            }
                        }
                        else {
                            growthRate = 1;
                        }

                        // The target factor is divided by the source factor, for example 100 / 80
                        // = 1.25. A source volume of 100 with growth 1.2, scale 1 and time factor
                        // 4 then adds 1.2 × 1 × 100 × 1.25 × 4 = 600.
                        float peakFlowFactor = matchingMC.PeakFlowFactor / movMC.PeakFlowFactor;
                        matchingMC.Volume += growthRate * flowScale * movMC.Volume * peakFlowFactor * timeConversionFactor;
                        // Each matching source overwrites Occupancy, so the last source bin in
                        // selection order decides it.
                        matchingMC.Occupancy = movMC.Occupancy;
                    }
                }
            }

            //Round off and update vehicle totals
            foreach (SiteVolumeMovVehOD movVeh in newBin.SortedExistingMovVehODs) {
                if (checkboxRoundOff.IsChecked == true) {
                    foreach (SiteVolumeMovVehODMC movMC in movVeh.ExistingMovVehODMCs) {
                        // AwayFromZero rounds 12.5 to 13 instead of the default banker's 12.
                        // Rounding happens before CalculateTotalVolume, so the totals equal the
                        // sum of the rounded class volumes.
                        movMC.Volume = Math.Round(movMC.Volume, MidpointRounding.AwayFromZero);
                    }
                }

                movVeh.CalculateTotalVolume();
            }

            //Pedestrian volumes
            foreach (SiteVolumeBin bin in volumeBins) {
                float timeConversionFactor = newBin.UnitTimeForVolumes / (float)bin.UnitTimeForVolumes;

                foreach (SiteVolumeLeg movPedLeg in bin.ExistingVolumeLegs) {

                    // Legs are matched by Orientation; a source leg with no counterpart is skipped
                    // together with its pedestrian movements.
                    SiteVolumeLeg leg = newBin.VolumeLegs.FirstOrDefault(vol => vol.Orientation == movPedLeg.Orientation);

                    if (leg == null)
                        continue;

                    //Main crossing
                    if (checkboxPeakVolume.IsChecked == true)
                        leg.PedMainCrossingPeakFlowFactor = 100;

                    float mainFlowScale;
                    if (checkboxFlowScales.IsChecked == true) {
                        mainFlowScale = movPedLeg.PedMainCrossingFlowScale / 100f;
                    }
                    else {
                        mainFlowScale = 1;
                    }

                    float mainGrowthRate;
                    if (checkboxGrowthRates.IsChecked == true) {
                        if (comboboxGrowthModel.SelectedValue != null && comboboxGrowthModel.SelectedValue.Equals("0")) {
                            mainGrowthRate = 1 + NumberOfYears * movPedLeg.PedMainCrossingGrowthRate / 100f;
                        }
                        else {
                            mainGrowthRate = MathF.Pow(1 + movPedLeg.PedMainCrossingGrowthRate / 100f, NumberOfYears);
                        }
                    }
                    else {
                        mainGrowthRate = 1;
                    }

                    float mainPeakFlowFactor = leg.PedMainCrossingPeakFlowFactor / movPedLeg.PedMainCrossingPeakFlowFactor;
                    leg.PedMainCrossingVolume += mainGrowthRate * mainFlowScale * movPedLeg.PedMainCrossingVolume * mainPeakFlowFactor * timeConversionFactor;

                    //Pedestrian movements of the leg
                    foreach (SiteVolumeMovPed movPed in movPedLeg.VolumeBin.CurrentVersionVolumeMovPeds.Where(p => p.SiteVolumeLeg.Orientation == movPedLeg.Orientation && !p.IsDiagonal)) {

                        SiteVolumeMovPed matchingPed = newBin.CurrentVersionVolumeMovPeds.FirstOrDefault(vmp => vmp.Origin == movPed.Origin && vmp.Type == movPed.Type && vmp.StageNo == movPed.StageNo);

                        if (matchingPed != null) {
                            float pedFlowScale;
                            if (checkboxFlowScales.IsChecked == true) {
                                pedFlowScale = movPed.FlowScale / 100f;
                            }
                            else {
                                pedFlowScale = 1;
                            }

                            float pedGrowthRate;
                            if (checkboxGrowthRates.IsChecked == true) {
                                if (comboboxGrowthModel.SelectedValue != null && comboboxGrowthModel.SelectedValue.Equals("0")) {
                                    pedGrowthRate = 1 + NumberOfYears * movPed.GrowthRate / 100f;
                                }
                                else {
                                    pedGrowthRate = MathF.Pow(1 + movPed.GrowthRate / 100f, NumberOfYears);
                                }
                            }
                            else {
                                pedGrowthRate = 1;
                            }

                            float pedPeakFlowFactor = matchingPed.PeakFlowFactor / movPed.PeakFlowFactor;
                            matchingPed.Volume += pedGrowthRate * pedFlowScale * movPed.Volume * pedPeakFlowFactor * timeConversionFactor;
                        }
                    }
                }

                //Diagonal
                float diagonalFlowScale;
                if (checkboxFlowScales.IsChecked == true) {
                    diagonalFlowScale = bin.MovementPedDiagonalCrossing.FlowScale / 100f;
                }
                else {
                    diagonalFlowScale = 1;
                }

                float diagonalGrowthRate;
                if (checkboxGrowthRates.IsChecked == true) {
                    if (comboboxGrowthModel.SelectedValue != null && comboboxGrowthModel.SelectedValue.Equals("0")) {
                        diagonalGrowthRate = 1 + NumberOfYears * bin.MovementPedDiagonalCrossing.GrowthRate / 100f;
                    }
                    else {
                        diagonalGrowthRate = MathF.Pow(1 + bin.MovementPedDiagonalCrossing.GrowthRate / 100f, NumberOfYears);
                    }
                }
                else {
                    diagonalGrowthRate = 1;
                }

                // Uses the same peak-factor ratio, time conversion, flow scale and growth as the
                // other pedestrian volumes.
                float diagonalPeakFlowFactor = newBin.MovementPedDiagonalCrossing.PeakFlowFactor / bin.MovementPedDiagonalCrossing.PeakFlowFactor;

                newBin.MovementPedDiagonalCrossing.Volume += bin.MovementPedDiagonalCrossing.Volume * timeConversionFactor * diagonalFlowScale * diagonalGrowthRate * diagonalPeakFlowFactor;
            }

            //Round off pedestrian volumes
            if (checkboxRoundOff.IsChecked == true) {
                foreach (SiteVolumeLeg leg in newBin.VolumeLegs) {
                    leg.PedMainCrossingVolume = MathF.Round(leg.PedMainCrossingVolume, MidpointRounding.AwayFromZero);
                }

                foreach (SiteVolumeMovPed movPed in newBin.CurrentVersionVolumeMovPeds) {
                    movPed.Volume = MathF.Round(movPed.Volume, MidpointRounding.AwayFromZero);
                }
            }

            //Name the new bin
            if (volumeToCalculate == null) {
                newBin.Name = InternalVolumeBin.Name;

                if (!InternalVolumeBin.ID.Equals(newBin.ID))
                    newBin.ID = Project.GetNewUniqueName(InternalVolumeBin.ID, from bf in Project.SiteVolumeBinFolders from b in bf.VolumeBins select b.ID);

                newBin.Title = InternalVolumeBin.Title;
                newBin.Description = "Bin was created by the Volume Calculator.";
            }
            else if (UserSettingsManager.UserOptions.Naming_suffix_option == 1) {
                newBin.Name = Project.GetNewUniqueName(volumeToCalculate.Name + " - Calculated", from bf in Project.SiteVolumeBinFolders from b in bf.VolumeBins select b.Name);
            }

            // Lists the new bin, registers its ID for uniqueness checks and remembers it as the
            // bin to select.
            RefreshSortedVolumeBinCollection();
            ValidatedIDBox.VolumeBinIDsCollection.Add(newBin.ID);
            _selectedVolumeBin = newBin;

            return true;
        }

        private void checkBoxSelectedBin_Checked(object sender, RoutedEventArgs e) {
            ValidateBinSelection();
        }

        private void listboxVolumeBinSelector_SelectionChanged(object sender, SelectionChangedEventArgs e) {

            // Keeps the template if it is among the selected bins; otherwise it switches to the
            // first combobox item, then re-checks the selection.
            comboboxVolumeToCopy.Refresh();

            if (listboxVolumeBinSelector.SelectedItems.Contains(VolumeToCopy)) {
                comboboxVolumeToCopy.SelectedItem = VolumeToCopy;
            }
            else if (comboboxVolumeToCopy.Items.Count > 0)
                comboboxVolumeToCopy.SelectedItem = comboboxVolumeToCopy.Items.GetItemAt(0);

            ValidateBinSelection();
        }

        private void bdListBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e) {
            // Keyboard focus on a bin row's border re-runs the validation; focus on other borders
            // is ignored.
            if ((sender as Border).DataContext is SiteVolumeBin) {
                ValidateBinSelection();
            }
        }

        private void showErrorMessage(string msg) {
            // All calculator errors appear as an OK-only warning box with a caption from
            // resources.
            MessageBox.Show(msg, TryFindResource("msgboxtextSiteVolumeCalculatorErrorCaption") as string, MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        private void CalculatorOption_Click(object sender, RoutedEventArgs e) {
            // Switching the calculator option counts as an edit, so DoValidateChanges no longer
            // skips the calculation.
            DialogEdited = true;
            ValidateBinSelection();
        }

        private void btnCalculateNew_Click(object sender, RoutedEventArgs e) {
            // The defaults are regenerated whether or not the calculation succeeded.
            CalculateNewBin();
            GenerateNewBinDefaults();
        }

        private void ValidatedIDBox_GotFocus(object sender, RoutedEventArgs e) {

        }

        private void textbox_TextChanged(object sender, TextChangedEventArgs e) {
            // Any text edit marks the dialog as edited so validation runs the calculation.
            DialogEdited = true;
        }

        private void checkboxRoundOff_Click(object sender, RoutedEventArgs e) {

        }

        private void checkboxSetting_Click(object sender, RoutedEventArgs e) {
            // Setting checkboxes count as edits for the same reason.
            DialogEdited = true;
        }

        private void comboboxGrowthModel_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            // Changing the growth model also counts as an edit.
            DialogEdited = true;
        }

        private void SetOriginalSelectionVolumeBinsOrFolders(SiteVolumeBin bin) {
            // Hands the given bin to the project as its selection; callers pass the bin created
            // most recently, or null if none was created.
            Project.SetOriginalSelectedSiteVolumeBinsOrFolders(bin);
        }
    }
}
