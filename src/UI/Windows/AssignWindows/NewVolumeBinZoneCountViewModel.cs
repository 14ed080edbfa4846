using System.ComponentModel;
using System.Windows;
using AlroVex.SI.UI.Classes;
namespace AlroVex.SI.UI.Windows.AssignWindows
{
    /// <summary>
    /// The view model of the new volume bin zone count dialog.
    /// </summary>
    public class NewVolumeBinZoneCountViewModel : INotifyPropertyChanged
    {
        private int _zoneCount;
        /// <summary>
        /// Occurs when a property is changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Initializes the view model of the zone count dialog.
        /// </summary>
        public NewVolumeBinZoneCountViewModel()
        {
            // Get previous configuration or default to 4 zones
            _zoneCount = UserSettingsManager.UserOptions.New_volume_bin_zone_count;
            // Zero means no count was stored yet, so four is offered; any other stored value is
            // used as is and checked only on OK.
            if (_zoneCount == 0) _zoneCount = 4;
        }
        /// <summary>
        /// Gets or sets the number of zones in the new volume bin.
        /// </summary>
        public int ZoneCount
        {
            get
            {
                return _zoneCount;
            }
            set
            {
                // Skipping equal values avoids raising PropertyChanged and a needless binding
                // update on every keystroke that keeps the same number.
                if (_zoneCount == value) return;
                _zoneCount = value;
                OnPropertyChanged("ZoneCount");
            }
        }
        /// <summary>
        /// Validates the zone count value.
        /// </summary>
        /// <returns>True if valid, false otherwise.</returns>
        public bool ValidateZoneCount()
        {
            // Both bounds are inclusive: 1 and 50 pass, 0 and 51 fail and the dialog stays open.
            if (_zoneCount < 1 || _zoneCount > 50)
            {
                MessageBox.Show("The number of zones must be between 1 and 50.",
                    "Invalid Zone Count",
                    MessageBoxButton.OK,
                    MessageBoxImage.Warning);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Raises the <see cref="PropertyChanged"/> event.
        /// </summary>
        /// <param name="propertyName">The name of the property being changed.</param>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the handler through ?. avoids a null call when no binding is attached.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
