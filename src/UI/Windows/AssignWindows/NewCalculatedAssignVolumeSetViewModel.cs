/*
 * Builds new calculated volume sets from the sets of one AssignVolumeBin. Each set in the bin is
 * wrapped in a selectable item. Collection and item events keep SelectedVolumeSetDataItems, the
 * VolumeSetToCopy template and CanSave in step as the user ticks sets or edits options. Save runs
 * CalculateNewSiteVolumes once for each selected set and, when CombineODVolumes is on, once more
 * to sum all selected sets into one set shaped on the template. Each run adds a set to the bin,
 * fills its OD volumes rescaled to the new unit time, optionally grown and rounded, and copies
 * growth rates from the template.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using AlroVex.SI.Classes;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;

namespace AlroVex.SI.UI.Windows.AssignWindows
{
    public partial class NewCalculatedAssignVolumeSetViewModel : ObservableObject
    {
        #region Classes
        public partial class AssignVolumeSetDataItem : ObservableObject
        {
            /// <summary>
            /// Pairs a volume set with its tick state; the view model listens to IsSelected on
            /// every item to refresh the selection-dependent state.
            /// </summary>
            [ObservableProperty]
            AssignVolumeSet _volumeSet;
            [ObservableProperty]
            bool _isSelected;

            public AssignVolumeSetDataItem(AssignVolumeSet volumeSet)
            {
                _volumeSet = volumeSet;
            }
        }
        #endregion
        #region Observable properties
        [ObservableProperty]
        AssignVolumeBin _volumeBin;
        /// <summary>
        /// Template for the combined run: its unit time, hours per year, Furness settings, name and
        /// growth rates are copied. UpdateVolumeSetToCopy keeps it on a selected item or sets it to
        /// null.
        /// </summary>
        [ObservableProperty]
        AssignVolumeSetDataItem _volumeSetToCopy;
        [ObservableProperty]
        bool _canSave;
        [ObservableProperty]
        ObservableCollection<AssignVolumeSetDataItem> _volumeSetDataItems;
        [ObservableProperty]
        bool _applyGrowthRates;
        [ObservableProperty]
        bool _roundOff;
        /// <summary>
        /// Years passed to GetGrownTripMatrix when ApplyGrowthRates is on; the constructor starts
        /// it at 10.
        /// </summary>
        [ObservableProperty]
        int _numberOfYears;
        [ObservableProperty]
        bool _hasYearValidationError;
        [ObservableProperty]
        bool _combineODVolumes;
        /// <summary>
        /// Only Uniform versus any other value matters here: the comparison becomes the boolean
        /// first argument of GetGrownTripMatrix.
        /// </summary>
        [ObservableProperty]
        enumVolumeCalculatorGrowthModel _growthModel;

        /// <summary>
        /// Recomputed on each read, so the handlers raise its change notice by hand. Yields an
        /// empty sequence, not null, when there are no items.
        /// </summary>
        public IEnumerable<AssignVolumeSetDataItem> SelectedVolumeSetDataItems => VolumeSetDataItems?.Where(item => item.IsSelected) ?? Enumerable.Empty<AssignVolumeSetDataItem>();
        #endregion

        #region Constructors
        public NewCalculatedAssignVolumeSetViewModel(AssignVolumeBin volumeBin)
        {
            VolumeBin = volumeBin ?? throw new ArgumentNullException(nameof(volumeBin));
            VolumeSetDataItems = new ObservableCollection<AssignVolumeSetDataItem>(VolumeBin.SortedVolumeSetsCollection.Select(v => new AssignVolumeSetDataItem(v)));
            // Items added later get the same subscription in OnVolumeSetDataItemsChanged; the loop
            // below covers the items already present.
            VolumeSetDataItems.CollectionChanged += OnVolumeSetDataItemsChanged;
            foreach (var item in VolumeSetDataItems)
                item.PropertyChanged += OnItemPropertyChanged;

            NumberOfYears = 10;
            HasYearValidationError = false;
            UpdateCanSave();
        }

        #endregion

        #region Event handlers
        private void OnVolumeSetDataItemsChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (var item in e.NewItems.OfType<AssignVolumeSetDataItem>())
                    item.PropertyChanged += OnItemPropertyChanged;
            }

            if (e.OldItems != null)
            {
                foreach (var item in e.OldItems.OfType<AssignVolumeSetDataItem>())
                    item.PropertyChanged -= OnItemPropertyChanged;
            }

            // The template is settled before UpdateCanSave reads it.
            OnPropertyChanged(nameof(SelectedVolumeSetDataItems));
            UpdateVolumeSetToCopy();
            UpdateCanSave();
        }

        private void OnItemPropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            // Changes to any other item property, such as VolumeSet, are ignored.
            if (e.PropertyName == nameof(AssignVolumeSetDataItem.IsSelected))
            {
                OnPropertyChanged(nameof(SelectedVolumeSetDataItems));
                UpdateVolumeSetToCopy();
                UpdateCanSave();
            }
        }

        private void UpdateVolumeSetToCopy()
        {
            var selectedItems = SelectedVolumeSetDataItems.ToList();

            // Keeps the current template while it stays selected; e.g. with A and B ticked and B
            // as template, unticking A leaves B.
            if (VolumeSetToCopy is { } && selectedItems.Contains(VolumeSetToCopy))
                return;

            // Otherwise falls back to the first selected item in collection order, or to null when
            // nothing is selected.
            VolumeSetToCopy = selectedItems.Any()
                ? selectedItems.First()
                : null!;
        }

        private void UpdateCanSave()
        {
            // Needs at least one ticked set, a template when combining, and no year error.
            CanSave = SelectedVolumeSetDataItems.Any() && (!CombineODVolumes || VolumeSetToCopy is { }) && !HasYearValidationError;
        }
        #endregion
        #region Methods
        /// <summary>
        /// With a set given, builds a copy of that one set; with none, sums all selected sets into
        /// one, using VolumeSetToCopy as template. Shows a warning and returns false when the bin
        /// has no sets or nothing is selected.
        /// </summary>
        bool CalculateNewSiteVolumes(AssignVolumeSet? assignVolumeSetToCalculate = null)
        {
            SIResourceManager.GetModel(UserSettingsManager.UserOptions.Model_signature);

            if (VolumeBin.VolumeSets.IsNullOrEmpty())
            {
                showErrorMessage(Application.Current.TryFindResource("dialogtextAssignVolumeBinNoVolumesError") as string);
                return false;
            }

            var assignVolumeSet = assignVolumeSetToCalculate ?? VolumeSetToCopy.VolumeSet;
            _ = VolumeBin.VolumeBinFolder;

            var selectedVolumeSets = assignVolumeSetToCalculate is { }
                ? new List<AssignVolumeSet> { assignVolumeSetToCalculate }
                : SelectedVolumeSetDataItems.Select(v => v.VolumeSet).ToList();
            // Creates the target set in the bin; every later step fills it in place.
            var assignVolumeSetCalculated = VolumeBin.AddNewVolumeSetWithIDOption((enumSIIDSuffixOptions)(UserSettingsManager.UserOptions.ID_suffix_option));

            if (selectedVolumeSets.Count == 0)
            {
                showErrorMessage(Application.Current.TryFindResource("dialogtextAssignVolumeBinNoSelectedVolumesError") as string);
                return false;
            }

            // Zeroes every OD class volume so the loop below can accumulate with +=.
            foreach (var zmc in assignVolumeSetCalculated.TripMatrix.SortedZoneODs.SelectMany(zod => zod.SortedMatrixZoneODMCs))
                zmc.Volume = 0;

            // The target takes the template's unit time, which fixes the rescale factor used
            // below.
            assignVolumeSetCalculated.UnitTimeForVolumes = assignVolumeSet.UnitTimeForVolumes;
            assignVolumeSetCalculated.HoursPerYear = assignVolumeSet.HoursPerYear;

            assignVolumeSetCalculated.TripMatrix.FlowScaleGrowthRateApplyOption = assignVolumeSet.TripMatrix.FlowScaleGrowthRateApplyOption;
            assignVolumeSetCalculated.TripMatrix.FurnessMethodPercentageStoppingCondition = assignVolumeSet.TripMatrix.FurnessMethodPercentageStoppingCondition;
            assignVolumeSetCalculated.TripMatrix.FurnessMethodMaximumStoppingIterations = assignVolumeSet.TripMatrix.FurnessMethodMaximumStoppingIterations;

            foreach (var selectedSet in selectedVolumeSets)
            {
                var tripMatrix = selectedSet.TripMatrix;
                // Per-set and combined runs are grown only when ApplyGrowthRates is on.
                if (ApplyGrowthRates)
                    tripMatrix = tripMatrix.GetGrownTripMatrix(GrowthModel == enumVolumeCalculatorGrowthModel.Uniform, NumberOfYears);

                foreach (var zoneOD in tripMatrix.SortedZoneODs)
                {
                    // OD pairs are matched by origin and destination zone, and classes by MCClass.
                    // The null-forgiving lookups expect each source pair and class to exist in the
                    // target; a missing one throws, which Save catches.
                    var calculatedMatrixZoneOD = assignVolumeSetCalculated.TripMatrix.SortedZoneODs.FirstOrDefault(z => z.OriginZone == zoneOD.OriginZone && z.DestinationZone == zoneOD.DestinationZone);
                    foreach (var zoneODMC in zoneOD.SortedMatrixZoneODMCs)
                    {
                        var calculatedMovementODMC = calculatedMatrixZoneOD!.CurrentVersionMatrixZoneODMCs.FirstOrDefault(z => z.MCClass == zoneODMC.MCClass);
                        if (zoneODMC is null)
                            continue;
                        if (RoundOff)
                        {
                            // Each contribution is rescaled from the source set's unit time to the
                            // target's: volume 120 at unit time 60 into unit time 15 adds 120 / 60
                            // * 15 = 30. Rounding is applied to each contribution, with
                            // Math.Round's default to-even midpoints, so 2.5 adds 2.
                            calculatedMovementODMC!.Volume += (float)Math.Round(zoneODMC.Volume / selectedSet.UnitTimeForVolumes * assignVolumeSetCalculated.UnitTimeForVolumes);
                            calculatedMovementODMC.RouteVolume += (float)Math.Round(zoneODMC.RouteVolume / selectedSet.UnitTimeForVolumes * assignVolumeSetCalculated.UnitTimeForVolumes);
                            continue;
                        }
                        // In a per-set run, source and target share one unit time, so the factor
                        // is one and only growth changes the numbers.
                        calculatedMovementODMC!.Volume += zoneODMC.Volume / selectedSet.UnitTimeForVolumes * assignVolumeSetCalculated.UnitTimeForVolumes;
                        calculatedMovementODMC.RouteVolume += zoneODMC.RouteVolume / selectedSet.UnitTimeForVolumes * assignVolumeSetCalculated.UnitTimeForVolumes;
                    }
                }
            }

            if (assignVolumeSetCalculated is { })
            {
                // The name follows the template, e.g. "AM - Calculated", made unique against the
                // names of the sets in the bin.
                assignVolumeSetCalculated.Name = Project.GetNewUniqueName(string.Concat(assignVolumeSet.Name, " - Calculated"), VolumeBin.VolumeSets.Select(v => v.Name));
                assignVolumeSetCalculated.Title = SIResourceManager.GetStringResource("stringModelVolumeBinTitleDefault");
            }

            // Generation and attraction growth rates come from the template zone with the same
            // Zone and class. In a combined run, only the template's rates are kept.
            foreach (var zoneMC in assignVolumeSetCalculated!.TripMatrix.MatrixZones.SelectMany(mz => mz.CurrentVersionMatrixZoneMCs))
            {
                var growthMC = assignVolumeSet.TripMatrix.MatrixZones.FirstOrDefault(mz => mz.Zone == zoneMC.MatrixZone.Zone)!.CurrentVersionMatrixZoneMCs.FirstOrDefault(zmc => zmc.MCClass == zoneMC.MCClass);
                zoneMC.GenerationGrowthRate = growthMC!.GenerationGrowthRate;
                zoneMC.AttractionGrowthRate = growthMC.AttractionGrowthRate;
            }

            // Route volume growth rates are copied in the same way, per OD pair and class, from
            // the template.
            foreach (var zoneOD in assignVolumeSetCalculated.TripMatrix.SortedZoneODs)
            {
                var selectedMatrixZoneOD = assignVolumeSet.TripMatrix.SortedZoneODs.FirstOrDefault(z => z.OriginZone == zoneOD.OriginZone && z.DestinationZone == zoneOD.DestinationZone);
                foreach (var zoneODMC in zoneOD.SortedMatrixZoneODMCs)
                {
                    var selectedMovementODMC = selectedMatrixZoneOD!.CurrentVersionMatrixZoneODMCs.FirstOrDefault(z => z.MCClass == zoneODMC.MCClass);
                    if (zoneODMC is null)
                        continue;
                    zoneODMC.RouteVolumeGrowthRate = selectedMovementODMC!.RouteVolumeGrowthRate;
                }
            }

            return true;
        }

        /// <summary>
        /// Shows a warning with an OK button; the caption comes from the application resources.
        /// </summary>
        private void showErrorMessage(string? msg)
        {
            MessageBox.Show(msg, Application.Current.TryFindResource("msgboxtextAssignVolumeCalculatorErrorCaption") as string, MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        /// <summary>
        /// Returns false at once while CanSave is false. Per-set runs come first, then the combined
        /// run; the selection is copied to a list before the loop.
        /// </summary>
        public bool Save()
        {
            if (!CanSave)
                return false;

            try
            {
                foreach (var set in SelectedVolumeSetDataItems.Select(v => v.VolumeSet).ToList())
                    CalculateNewSiteVolumes(set);

                if (CombineODVolumes)
                    CalculateNewSiteVolumes();
            }
            catch (Exception)
            {
                // Any exception stops the remaining runs, blocks further saves and reports
                // failure. Sets created by earlier runs are not removed here.
                CanSave = false;
                return false;
            }

            return true;
        }
        #endregion
        /// <summary>
        /// The template is part of the CanSave rule when combining.
        /// </summary>
        partial void OnVolumeSetToCopyChanged(AssignVolumeSetDataItem value)
        {
            UpdateCanSave();
        }
        partial void OnNumberOfYearsChanged(int value)
        {
            // A value from 1 to 100, e.g. 10, clears HasYearValidationError. Outside that range,
            // e.g. 0, the flag keeps its current value and only CanSave is recomputed.
            if (value < 1 || value > 100)
            {
                UpdateCanSave();
                return;
            }
            HasYearValidationError = false;
            UpdateCanSave();
        }
        partial void OnHasYearValidationErrorChanged(bool value)
        {
            // Keeps CanSave in step whenever the year error flag changes.
            UpdateCanSave();
        }
    }
}
