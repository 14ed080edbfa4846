/*
 * Shows a dialog while several items are processed and exposes two flags for callers:
 * IsProcessCancelled, set when the OK command runs, and IsClosed, set once the window starts
 * closing. Both flags are reset to false when the dialog loads. The mouse enter and leave handlers
 * swap the application-wide override cursor, so the pointer looks normal over the dialog and shows
 * the wait cursor elsewhere until the dialog closes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Win32;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Windows
{
    public partial class ProcessingMultipleItemsDialog : GeneralPurposeModelDialog
    {
        public bool IsProcessCancelled { get; private set; }

        public bool IsClosed { get; private set; }

        public ProcessingMultipleItemsDialog()
        {
            InitializeComponent();
        }

        private void dialog_Loaded(object sender, RoutedEventArgs e)
        {
            IsProcessCancelled = false;
            IsClosed = false;
        }

        private void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // The OK command acts only when it is raised on this dialog type and the dialog is
            // loaded; in any other case it does nothing.
            if (sender is ProcessingMultipleItemsDialog dialog)
            {
                if (dialog != null && dialog.IsLoaded)
                {
                    IsProcessCancelled = true;
                    dialog.Close();
                }
            }
        }

        private void dialog_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                Close();
                IsClosed = false;
            }
        }

        private void dialog_MouseEnter(object sender, MouseEventArgs e)
        {
            Mouse.OverrideCursor = null;
        }

        private void dialog_MouseLeave(object sender, MouseEventArgs e)
        {
            if (!IsClosed)
            {
                // Mouse.OverrideCursor applies to the whole application, and the IsClosed check
                // stops a closing dialog from setting the wait cursor again.
                Mouse.OverrideCursor = Cursors.Wait;
            }
        }

        private void dialog_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            IsClosed = true;
        }
    }
}
