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
    }
}
