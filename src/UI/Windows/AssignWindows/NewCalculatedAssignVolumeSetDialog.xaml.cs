/*
 * Shows a modal dialog whose view model, built from the given bin, saves the input; OK closes only
 * after a successful save, and the year box's validation state is copied into the view model.
 */
using System.Windows;
using System.Windows.Controls;

namespace AlroVex.SI.UI.Windows.AssignWindows
{
    /// <summary>
    /// Interaction logic for NewCalculatedAssignVolumeSetDialog.xaml
    /// </summary>
    public partial class NewCalculatedAssignVolumeSetDialog : Window
    {
        public NewCalculatedAssignVolumeSetDialog(AlroVex.SI.Data.AssignVolumeBin volumeBin)
        {
            InitializeComponent();

            DataContext = new NewCalculatedAssignVolumeSetViewModel(volumeBin) ;
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            // If Save returns false, the dialog stays open so the user can correct the input.
            if ( DataContext is NewCalculatedAssignVolumeSetViewModel vm && vm.Save() )
            {
                DialogResult = true;
                Close();
            }
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false ;
            Close();
        }

        private void validatedNumericBoxGrowthYears_Error(
            object sender, 
            ValidationErrorEventArgs e)
        {
            if ( DataContext is NewCalculatedAssignVolumeSetViewModel vm && e.OriginalSource is DependencyObject source )
            {
                // Reads the source's current error state rather than the event's action, so
                // removing an error also clears the flag.
                vm.HasYearValidationError = Validation.GetHasError(source);
            }
        }
    }
}
