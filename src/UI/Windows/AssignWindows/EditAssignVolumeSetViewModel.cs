/*
 * Edits a working copy of an AssignVolumeSet's ID, name and unit time and writes them back to the
 * original set only when Save is called. Each change to the ID or unit time reruns validation,
 * which fills ValidationErrors and sets HasValidationErrors. That flag's change handler recomputes
 * CanSave, which Save checks first. The bin supplies the other sets for the duplicate-ID check.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using CommunityToolkit.Mvvm.ComponentModel;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.Windows.AssignWindows
{
    public partial class EditAssignVolumeSetViewModel : ObservableObject
    {
        /// <summary>
        /// The set being edited; only Save changes it, and the duplicate check skips it by
        /// reference.
        /// </summary>
        private readonly AssignVolumeSet _originalVolumeSet;
        private readonly AssignVolumeBin _volumeBin;

        [ObservableProperty]
        private string _volumeSetID;

        [ObservableProperty]
        private string _volumeSetName;

        [ObservableProperty]
        private bool _unitTimeForVolumesChanged;

        [ObservableProperty]
        private int _unitTimeForVolumes;

        [ObservableProperty]
        private bool _hasValidationErrors;

        [ObservableProperty]
        private ObservableCollection<string> _validationErrors;

        [ObservableProperty]
        private bool _canSave;

        public EditAssignVolumeSetViewModel(AssignVolumeSet volumeSet, AssignVolumeBin volumeBin)
        {
            _originalVolumeSet = volumeSet ?? throw new ArgumentNullException(nameof(volumeSet));
            _volumeBin = volumeBin ?? throw new ArgumentNullException(nameof(volumeBin));

            // Assigning backing fields directly skips the generated change handlers, so no
            // validation runs and CanSave starts true until a property is edited.
            _volumeSetID = volumeSet.ID;
            _volumeSetName = volumeSet.Name;
            _unitTimeForVolumes = volumeSet.UnitTimeForVolumes;
            _unitTimeForVolumesChanged = false;

            _validationErrors = new ObservableCollection<string>();
            _hasValidationErrors = false;
            _canSave = true;
        }

        partial void OnVolumeSetIDChanged(string value)
        {
            Validate();
        }

        partial void OnUnitTimeForVolumesChanged(int value)
        {
            // Stays true even if the unit time is later set back to its starting value.
            UnitTimeForVolumesChanged = true;
            Validate();
        }

        partial void OnHasValidationErrorsChanged(bool value)
        {
            UpdateCanSave();
        }

        private void Validate()
        {
            ValidationErrors.Clear();

            // IDs are compared ignoring case against every other set in the bin, so editing "A1"
            // to "a1" passes unless another set already holds "A1".
            if (string.IsNullOrEmpty(VolumeSetID))
            {
                ValidationErrors.Add("ID cannot be empty");
            }
            else if (_volumeBin.VolumeSets.Any(s => s != _originalVolumeSet && string.Equals(VolumeSetID, s.ID, StringComparison.OrdinalIgnoreCase)))
            {
                ValidationErrors.Add("New ID is a duplicate of existing ID");
            }

            // The accepted range is 5 to 1080 inclusive; 4 and 1081 each add one error.
            if (UnitTimeForVolumes < 5)
            {
                ValidationErrors.Add("Unit Time is invalid");
            }
            if (UnitTimeForVolumes > 1080)
            {
                ValidationErrors.Add("Unit Time is invalid");
            }

            HasValidationErrors = !ValidationErrors.IsNullOrEmpty();
        }

        private void UpdateCanSave()
        {
            CanSave = !HasValidationErrors;
        }

        /// <summary>
        /// Saves changes and returns True if successful
        /// </summary>
        public bool Save()
        {
            if (!CanSave)
            {
                return false;
            }

            try
            {
                _originalVolumeSet.ID = VolumeSetID;
                _originalVolumeSet.Name = VolumeSetName;
                _originalVolumeSet.UnitTimeForVolumes = UnitTimeForVolumes;
                return true;
            }
            catch (Exception e)
            {
                // A failing setter is reported in the same error list and blocks saving until a
                // later edit passes validation and sets CanSave back to true.
                ValidationErrors.Add("Error saving: " + e.Message);
                HasValidationErrors = true;
                CanSave = false;
                return false;
            }
        }
    }
}
