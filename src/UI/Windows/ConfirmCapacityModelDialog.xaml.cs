/*
 * Shows a confirmation for switching the roundabout capacity model, filling its text runs from
 * resources chosen by the model number, and records the "do not show again" choice. Yes and No
 * save that choice and set buttonClicked before closing; Cancel closes without saving it.
 */
namespace AlroVex.SI.UI.Windows {
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using AlroVex.SI.Data;
    using AlroVex.SI.Resources;
    using AlroVex.SI.UI.Controls;
    using AlroVex.SI.UI.Classes;

    public partial class ConfirmCapacityModelDialog : GeneralPurposeModelDialog {
        public ConfirmCapacityModelDialog(int capacityModel) {
            InitializeComponent();
            // The resource key ends in the model number, e.g. 1 gives "..._1"; a missing key or a
            // non-string resource leaves null.
            runCapacityModelName.Text = TryFindResource($"dialogtextAMSRoundaboutCapacityMethod_{capacityModel}") as string;
            // Model 0 maps to LOS method 1 and any other value to method 2; the next two lines use
            // the same test to pick unchecked or checked text.
            runLOSMethodRoundabout.Text = (capacityModel == 0) ? TryFindResource($"enumSIRoundaboutLOSMethods_1") as string : TryFindResource($"enumSIRoundaboutLOSMethods_2") as string;
            runHCMDelayFormula.Text = (capacityModel == 0) ? TryFindResource($"confirmtextUnchecked") as string : TryFindResource($"confirmtextChecked") as string;
            runExclGeomDelay.Text = (capacityModel == 0) ? TryFindResource($"confirmtextUnchecked") as string : TryFindResource($"confirmtextChecked") as string;
        }

        /// <summary>
        /// True unless the box is ticked; a null (indeterminate) state counts as unticked, so the
        /// message keeps showing.
        /// </summary>
        public bool ShowConfirmationMsg => (!checkboxDoNotShowAgain.IsChecked.GetValueOrDefault());
        private void commandYes_Executed(object sender, ExecutedRoutedEventArgs e) {
            UserSettingsManager.UserOptions.Show_capacity_model_confirmation = ShowConfirmationMsg;
            buttonClicked = DlgResults.YES;
            Close();
        }

        private void commandNo_Executed(object sender, ExecutedRoutedEventArgs e) {
            UserSettingsManager.UserOptions.Show_capacity_model_confirmation = ShowConfirmationMsg;
            buttonClicked = DlgResults.NO;
            Close();
        }

        /// <summary>
        /// Cancel leaves the saved preference unchanged.
        /// </summary>
        private void commandCancel_Executed(object sender, ExecutedRoutedEventArgs e) {
            buttonClicked = DlgResults.CANCEL;
            Close();
        }
    }
}
