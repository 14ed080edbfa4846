using System.Threading.Tasks;
using System.Windows;

namespace EVMEVIK
{
    /// <summary>
    /// Messages the main window shows on behalf of the program at its start and end.
    /// </summary>
    internal static class SIAppHelper
    {
        /// <summary>
        /// A message box over the window that holds the given element.
        /// </summary>
        internal static Task<MessageBoxResult> ShowSoftwareWindowedMessageBoxAsync(DependencyObject owner, string message, string caption, MessageBoxButton buttons)
        {
            Window window = owner == null ? null : Window.GetWindow(owner);
            MessageBoxResult result = window == null ? MessageBox.Show(message, caption, buttons) : MessageBox.Show(window, message, caption, buttons);
            return Task.FromResult(result);
        }

        /// <summary>
        /// Tells the user when the settings file is held by another copy of the program, so the
        /// changes of this session can't be saved to it.
        /// </summary>
        internal static void ChangeSettingFileLocation(Window owner)
        {
            if (!SIApp.IsAnotherInstanceRunning())
                return;

            MessageBox.Show(owner,
                Application.Current.TryFindResource("msgboxtextUserSettingsDBCannotSave") as string,
                Application.Current.TryFindResource("msgboxtextWarningCaption") as string,
                MessageBoxButton.OK, MessageBoxImage.Warning);
        }
    }
}
