/*
 * Lets the user choose a new volume bin for an assign scheme. The constructor wraps the scheme and
 * current bin in an AssignModifyNetworkChangeBinModel and makes it the DataContext, which both the
 * OK button and a double-clicked list item then read. Both paths accept only when the model
 * reports CanSave and the optional warning is confirmed, then close with DialogResult true; Cancel
 * closes with false.
 */
using AlroVex.GUIResources.Classes;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace AlroVex.SI.UI.Windows.AssignWindows
{
    public partial class AssignModifyNetworkChangeBinDialog : Window
    {
        public AssignModifyNetworkChangeBinDialog(AssignScheme scheme, AssignVolumeBin currentVolumeBin)
        {
            InitializeComponent();
            // The handlers below find the model through DataContext, so if anything else is there,
            // OK and double-click do nothing.
            DataContext = new AssignModifyNetworkChangeBinModel(scheme, currentVolumeBin);
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            if (DataContext is AssignModifyNetworkChangeBinModel model)
            {
                // When CanSave is false the click is ignored and the dialog stays open.
                if (model.CanSave)
                {
                    if (ConfirmVolumeBinChange())
                    {
                        if (model.HasChanged)
                        {
                            DialogResult = true;
                            Close();
                        }
                        else
                        {
                            DialogResult = true;
                            Close();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Asks for confirmation only while the user option allows it, then saves the user's
        /// don't-show-again choice back to that option.
        /// </summary>
        private bool ConfirmVolumeBinChange()
        {
            // show the dialog what asks for confirmation that we want to do this
            if (UserSettingsManager.UserOptions.Show_select_new_volume_bin_warning_message)
            {               
                // No format arguments are passed, so the resource text is used as the message.
                string strMsg = string.Format((Application.Current.TryFindResource("dialogtextAssignSelectNewBinWarning") as string)!);
                var msgDlg = new DoNotShowAgainMsgDialog(strMsg);

                // Owner ties the message box to this window so that it shows above it while modal.
                msgDlg.Owner = this;
                msgDlg.ShowCancelButton = true;
                msgDlg.ShowApplyButton = false;
                msgDlg.ShowOKButton = true;
                msgDlg.ShowYesButton = false;
                msgDlg.ShowNoButton = false;

                // set the title text,etc
                msgDlg.Title = TryFindResource("dialogtextAssignSelectNewBinWarningHeader") as string;
                msgDlg.iconConfirm.Source = SvgHelper.LoadSvgImage(@"pack://application:,,,/AlroVex.GUIResources;component/Vectors/Common/COMMON_Info 32.svg");

                // display the Custom Dialog object
                msgDlg.ShowDialog();

                // persist the "don't show" setting
                UserSettingsManager.UserOptions.Show_select_new_volume_bin_warning_message = msgDlg.ShowConfirmationMsg;

                // Only a YES result confirms the change; any other result leaves this dialog open.
                return msgDlg.ButtonClicked == GeneralPurposeModelDialog.DlgResults.YES;
            }

            // With the warning turned off, the change counts as confirmed without asking.
            return true;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        /// <summary>
        /// A double-click follows the same steps as OK, so choosing and confirming a bin takes one
        /// gesture.
        /// </summary>
        private void ListBoxItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (DataContext is AssignModifyNetworkChangeBinModel model)
            {
                if (model.CanSave)
                {
                    if (ConfirmVolumeBinChange())
                    {
                        if (model.HasChanged)
                        {
                            DialogResult = true;
                            Close();
                        }
                        else
                        {
                            DialogResult = true;
                            Close();
                        }
                    }
                }
            }
        }
    }
}
