using System.Windows;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Windows
{
    public partial class MainWindow
    {
        /// <summary>
        /// The parts of the network project a report belongs to, as the standard report options
        /// number them (3 a route report).
        /// </summary>
        public enum enumNetworkProjParts
        {
            RouteReport = 3
        }

        /// <summary>
        /// The report of a network project part, as the standard report IDs number them (301 the
        /// route layout).
        /// </summary>
        public enum enumNetworkProjChildren
        {
            RouteLayout = 301
        }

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
