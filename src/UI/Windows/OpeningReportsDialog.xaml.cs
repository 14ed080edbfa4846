/*
 * Modal dialog that runs a caller-supplied action after its content first renders, then closes
 * itself. While the action runs, the cursor shows busy only when it is outside the dialog.
 */
using System;
using System.Threading;
using AlroVex.SI.UI.Controls;
using System.Windows;
using System.Windows.Input;

namespace AlroVex.SI.UI.Windows
{
    public partial class OpeningReportsDialog : GeneralPurposeModelDialog
    {
        #region Readonly properties

        private readonly Action action;

        #endregion
        

        #region Constructors

        public OpeningReportsDialog(Action actionToExecute)
        {
            action = actionToExecute;
            InitializeComponent();
        }

        #endregion


        #region Methods

        private void dialog_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void dialog_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Inside the dialog, the override is cleared so the normal cursor shows.
            Mouse.OverrideCursor = null;
        }

        private void dialog_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Mouse.OverrideCursor = Cursors.Wait;
        }

        private void dialog_ContentRendered(object sender, EventArgs e)
        {
            // The handler already runs on the UI thread, so Invoke runs the action synchronously,
            // and the dialog stays open until the action finishes.
            Dispatcher.Invoke(action, System.Windows.Threading.DispatcherPriority.Normal);

            // Blocks the UI thread for one second before the cursor reset and Close run.
            Thread.Sleep(1000);
            // Clears any wait cursor left by MouseLeave so it doesn't outlast the dialog.
            Mouse.OverrideCursor = null;
            Close();
        }
        #endregion
    }
}
