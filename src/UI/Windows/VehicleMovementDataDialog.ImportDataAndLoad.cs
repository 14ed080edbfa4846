/*
 * Handles the import button and the window's Loaded event. The import handler chooses a copy
 * dialog from the selected tab's name, shows it modally with this window as owner and the same
 * Site, and sets DialogEditedProperty only when that dialog returns true. On load, phase-sequence
 * menu items are collapsed for sites without signals, then focus is reset.
 */
using AlroVex.SI.UI.Controls;
using System.Windows;
using System.Windows.Controls;

namespace AlroVex.SI.UI.Windows
{
    /// <summary>
    ///     The View component of the MVVM pattern.
    /// </summary>
    public partial class VehicleMovementDataDialog : MasterSiteBasedDialog
    {
        /// <summary>
        /// Opens the dialog that copies the data of the currently selected tab.
        /// </summary>
        private void buttonImportData_Click(object sender, RoutedEventArgs e)
        {
            BaseImportSiteDataDialog importDialog = null;
            var currentTab = ((TabItem)tabcontrol.SelectedItem).Name;

            // Matches the selected tab's Name; any other tab returns early, so no dialog opens.
            switch (currentTab)
            {
                case "tabitemPathData":
                    importDialog = new CopyVehicleMovementDataPathDataTabDialog();
                    break;
                case "tabitemMovementDataSignals":
                    importDialog = new CopyVehicleMovementDataSignalsTabDialog();
                    break;
                case "tabitemMovementDataCalibration":
                    importDialog = new CopyVehicleMovementDataCalibrationTabDialog();
                    break;
                default:
                    return;
            }

            importDialog.Owner = this;
            // Passes this dialog's Site so the copy dialog works on the same site.
            importDialog.Site = Site;

            importDialog.ShowDialog();

            bool? dialogResult = importDialog.DialogResult;

            // DialogResult is nullable, so a false or null result leaves the edited flag
            // unchanged.
            if (dialogResult == true)
            {
                this.SetValue(MasterDialog.DialogEditedProperty, true);
            }
        }

        private void dialog_Loaded(object sender, RoutedEventArgs e)
        {
            if (!Site.IsSignals)
            {
                MenuItemPhaseSequence.Visibility = Visibility.Collapsed;
                MenuItemPhaseSequence1.Visibility = Visibility.Collapsed;
                MenuItemPhaseSequence2.Visibility = Visibility.Collapsed;
            }

            // Runs after the visibility changes, once the window has loaded.
            ResetFocusAfterUsingF2();
        }
    }
}
