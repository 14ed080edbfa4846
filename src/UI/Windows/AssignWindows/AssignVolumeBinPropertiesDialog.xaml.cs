/*
 * Code-behind for a WPF dialog derived from MasterVolumeStoreBasedDialog, with its layout declared
 * in paired XAML.
 */
using System.Windows;
using System.Windows.Controls;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Windows.AssignWindows;

public partial class AssignVolumeBinPropertiesDialog : MasterVolumeStoreBasedDialog
{
    public AssignVolumeBinPropertiesDialog()
    {
        // Builds the XAML-declared controls; named elements are unusable before this runs.
        InitializeComponent();
    }

    private void dialog_Loaded(object sender, RoutedEventArgs e)
    {
    }
}
