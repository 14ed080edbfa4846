using System.Windows;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Windows
{
    public partial class MainWindow
    {
        /// <summary>
        /// Reports the outcome of a background job to the user: the title goes to the status text
        /// and the message is shown over the window.
        /// </summary>
        internal void addQATAlertMessage(string title, string message)
        {
            ApplicationStatusText = title;
            MessageBox.Show(this, message, title, MessageBoxButton.OK, MessageBoxImage.Information);
        }

        /// <summary>
        /// Asks a yes/no question that the user may choose not to be asked again; showMsg returns
        /// that choice.
        /// </summary>
        private GeneralPurposeModelDialog.DlgResults showConfirmMessage(string msg, out bool showMsg)
        {
            var dialog = new DoNotShowAgainMsgDialog(Application.Current.TryFindResource(msg) as string)
            {
                Owner = this,
                ShowCancelButton = false,
                ShowApplyButton = false,
                ShowOKButton = false,
                ShowYesButton = true,
                ShowNoButton = true
            };
            _ = dialog.ShowDialog();
            showMsg = dialog.ShowConfirmationMsg;
            return dialog.ButtonClicked;
        }
    }
}
