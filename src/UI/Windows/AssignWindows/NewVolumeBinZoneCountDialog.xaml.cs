using System.Windows;
using AlroVex.SI.UI.Classes;
namespace AlroVex.SI.UI.Windows.AssignWindows
{
    /// <summary>
    /// Dialog for configuring the number of zones in volume bin at creation time.
    /// </summary>
    public partial class NewVolumeBinZoneCountDialog : Window
    {
        /// <summary>
        /// The view model holds the current count; the dialog reads it back through ZoneCount once
        /// it has closed.
        /// </summary>
        private NewVolumeBinZoneCountViewModel _viewModel;
        /// <summary>
        /// Initializes the zone count dialog.
        /// </summary>
        public NewVolumeBinZoneCountDialog()
        {
            InitializeComponent();
            _viewModel = new NewVolumeBinZoneCountViewModel();
            DataContext = _viewModel;
        }
        /// <summary>
        /// Gets the selected number of zones.
        /// </summary>
        public int ZoneCount => _viewModel.ZoneCount;
        /// <summary>
        /// Selecting the whole number lets the user type over the suggested count at once.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Focus on the zone count box and select all text
            validatedNumericBoxZoneCount.Focus();
            validatedNumericBoxZoneCount.SelectAll();
        }
        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            // Validate zone count
            if (_viewModel.ValidateZoneCount())
            {
                // Save the zone count for future use
                UserSettingsManager.UserOptions.New_volume_bin_zone_count = _viewModel.ZoneCount;
                // Marks the settings as changed so the stored count is written out and offered
                // again next time.
                UserSettingsManager.UserSetting.IsModified = true;

                // Setting DialogResult tells the caller of ShowDialog that the count was
                // confirmed; cancel leaves the stored setting untouched.
                DialogResult = true;
                Close();
            }
            // If validation fails, ValidateZoneCount already shows error message
        }
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }
    }
}
