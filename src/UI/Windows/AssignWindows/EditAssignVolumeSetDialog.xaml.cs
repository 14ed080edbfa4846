using System.Windows;
using AlroVex.SI.Data;

namespace AlroVex.SI.UI.Windows.AssignWindows
{
    /// <summary>
    /// Edits the ID, name and unit time of an O-D volume set of a zone group (the O-D volumes
    /// window's Edit command); OK saves them through its view model when they are valid.
    /// </summary>
    public partial class EditAssignVolumeSetDialog : Window
    {
        public EditAssignVolumeSetDialog(AssignVolumeSet volumeSet, AssignVolumeBin volumeBin)
        {
            InitializeComponent();

            DataContext = new EditAssignVolumeSetViewModel(volumeSet, volumeBin);
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            if (DataContext is EditAssignVolumeSetViewModel vm && vm.Save())
            {
                DialogResult = true;
                Close();
            }
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }
    }
}
