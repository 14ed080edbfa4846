/*
 * A WPF dialog whose code-behind shows or hides a tips border as a toggle button is checked or
 * unchecked, and on load resizes the first two columns of the template's root grid.
 */
using AlroVex.SI.UI.Controls;
using System.Windows;

namespace AlroVex.SI.UI.Windows.NetworkWindows
{
    /// <summary>
    /// Interaction logic for NetworkPropertiesDialog.xaml
    /// </summary>
    public partial class NetworkPropertiesDialog : MasterNetworkBasedDialog
    {
        public NetworkPropertiesDialog()
        {
            InitializeComponent();
        }

        private void togglebuttontips1_Checked(object sender, RoutedEventArgs e)
        {
            dialogtips1_bd.Visibility = System.Windows.Visibility.Visible;
        }

        private void togglebuttontips1_Unchecked(object sender, RoutedEventArgs e)
        {
            // Collapsed rather than Hidden, so the tips border gives up its layout space.
            dialogtips1_bd.Visibility = System.Windows.Visibility.Collapsed;
        }

        private void dialog_Loaded(object sender, RoutedEventArgs e)
        {

            // The template is applied by the time Loaded fires, so FindName can find the grid
            // here.
            var grid = (System.Windows.Controls.Grid)(Template.FindName("rootGrid", this));

            // The first column takes all leftover width, and the second is fixed at 5
            // device-independent pixels.
            grid.ColumnDefinitions[0].Width = new GridLength(1, System.Windows.GridUnitType.Star);
            grid.ColumnDefinitions[1].Width = new GridLength(5);
        }
    }
}
