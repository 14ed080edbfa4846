/*
 * Code-behind for a WPF dialog built on MasterVolumeStoreBasedDialog; its constructor loads the
 * dialog's XAML layout.
 */
using System.Windows.Controls;
using System.Windows;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Windows.SiteVolumeStoreWindows
{
    /// <summary>
    /// Interaction logic for SiteVolumeBinPropertiesDialog.xaml
    /// </summary>
    public partial class SiteVolumeBinPropertiesDialog : MasterVolumeStoreBasedDialog
    {
        public SiteVolumeBinPropertiesDialog()
        {
            // This must run before anything else in the dialog touches its named elements, because
            // it creates the elements defined in the XAML.
            InitializeComponent();
        }

        private void dialog_Loaded(object sender, RoutedEventArgs e)
        {
        }

    }
}
