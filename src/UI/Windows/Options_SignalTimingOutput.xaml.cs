using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Windows
{
    /// <summary>
    /// Lógica de interacción para SignalTimingOutputOptionsDialog.xaml
    /// </summary>
    public partial class SignalTimingOutputOptionsDialog : GeneralPurposeModelDialog
    {
        #region Private data
        /// <summary>
        /// This is the value Cancel puts back: the setting as it was when the dialog opened, or as
        /// it was at the last Apply.
        /// </summary>
        private int _oldMCForSignalTimingOutput;
        #endregion

        #region Constructor
        public SignalTimingOutputOptionsDialog()
        {
            InitializeComponent();
            // The snapshot is taken before any edit, so it holds the setting as the dialog found
            // it.
            RefreshOldData();
        }
        #endregion

        #region Public properties
        /// <summary>
        /// Enables/disables the commands in the general-purpose dialog.
        /// </summary>
        /// <remarks>
        /// <para>
        /// In this dialog, this property is used to enable/disable the commands according to
        /// whether the dialog has been edited or not. The actual setting of the value of
        /// this property is made from different methods in the code of the dialog.
        /// </para>
        /// </remarks>
        /// <seealso cref="AlroVex.SI.UI.Classes.UserSettingsManager.NotifyOptionsSignalTimingOutputChanged"/>
        public bool DialogEdited
        {
            // The value is read on every CanExecute query, so a change to it is reflected when the
            // command state is next queried.
            get { return (bool)GetValue(DialogEditedProperty); }
            set { SetValue(DialogEditedProperty, value); }
        }
        /// <summary>
        /// The default is false, so Apply stays disabled until a bound field pushes a value to its
        /// source.
        /// </summary>
        public static readonly DependencyProperty DialogEditedProperty = DependencyProperty.Register("DialogEdited", typeof(bool), typeof(SignalTimingOutputOptionsDialog), new PropertyMetadata(false));
        #endregion

        #region Private methods
        /// <summary>
        /// Refresh internal settings.
        /// </summary>
        /// <remarks>
        /// <para>
        /// 1. This method is used whenever new settings are applied, so
        /// that the old values are updated with proper current value for
        /// this dialog.
        /// </para>
        /// </remarks>
        private void RefreshOldData()
        {
            // These are settings currently used
            // in MIMEVIA INTERSECTION
            _oldMCForSignalTimingOutput =
                UserSettingsManager.Options_SignalTimingOutput.MCForSignalTimingOutput;
        }
        #endregion

        #region Events handlers
        /// <summary>
        /// Executes the OK command.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Event arguments.</param>
        /// <remarks>
        /// <para>
        /// This method applies any changes and closes the dialog (with
        /// <see cref="DialogResult"/> equal to <i>true</i>).
        /// </para>
        /// </remarks>
        private void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Setting DialogResult closes the modal dialog. The changes are then applied on the
            // Closed path.
            DialogResult = true;
        }
        /// <summary>
        /// Executes the APPLY command.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Event arguments.</param>
        /// <remarks>
        /// <para>
        /// This method applies any changes and refreshes the old
        /// data (to calculate the changes for next time).
        /// </para>
        /// </remarks>
        private void commandApply_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            AcceptChanges();
            // This must follow AcceptChanges. The new snapshot then becomes the value that a later
            // Cancel restores and that the next Apply compares against.
            RefreshOldData();
        }
        /// <summary>
        /// Determines whether the APPLY command can be executed.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Event arguments.</param>
        private void commandApply_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // The command can only be executed if the form has been edited
            e.CanExecute = DialogEdited;
        }
        /// <summary>
        /// Executes the CANCEL command.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Event arguments.</param>
        /// <remarks>
        /// <para>
        /// This method discards any unapplied changes and closes the dialog
        /// setting <see cref="DialogResult"/> equal to <i>false</i>.
        /// </para>
        /// </remarks>
        private void commandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Setting DialogResult closes the dialog, and the Closed path then restores the
            // snapshot.
            DialogResult = false;
        }
        /// <summary>
        /// Apply any changes made to the dialog.
        /// </summary>
        /// <remarks>
        /// <para>
        /// 1. This method passes over the changes made in the corresponding dialog
        /// fields to the local settings in their internal format.
        /// </para>
        /// <para>
        /// 2. It is used from several methods in this class.
        /// </para>
        /// </remarks>
        private void AcceptChanges()
        {
            // This compares the snapshot with the live value, so it must run before RefreshOldData
            // replaces the snapshot. Otherwise the two always match and the detailed table notice
            // is never sent.
            if (_oldMCForSignalTimingOutput != UserSettingsManager.Options_SignalTimingOutput.MCForSignalTimingOutput)
            {
                // The user has changed some settings related to detailed table formatting
                UserSettingsManager.NotifyDetailedTableOptionsChanged();
            }

            // Notify those sections working with the signal timing output
            // that the Options may have been modified.
            UserSettingsManager.NotifyOptionsSignalTimingOutputChanged();

            // The save flag is set only for real edits, but the change notice above goes out on
            // every accept, even when nothing was edited.
            if (DialogEdited)
            {
                // The settings were edited, so they need saving.
                UserSettingsManager.UserSetting.IsModified = true;
            }

            // Reset any unsaved edits flag
            DialogEdited = false;
        }
        /// <summary>
        /// Discards any changes made to the dialog.
        /// </summary>
        /// <remarks>
        /// <para>
        /// 1. This method discards any changes made in the corresponding dialog
        /// fields passing back their original values carried over from when
        /// the dialog appeared.
        /// </para>
        /// </remarks>
        private void RejectChanges()
        {
            // The restore happens only while edits are unapplied. After Apply, DialogEdited is
            // false, so a later Cancel keeps the applied value and does not fall back to the
            // opening value.
            if (DialogEdited)
            {
                // Pass the old value of the variables simply to the corresponding
                // UI fields. Belle de nuit!
                UserSettingsManager.Options_SignalTimingOutput.MCForSignalTimingOutput = _oldMCForSignalTimingOutput;
            }

            // Reset any unsaved edits flags, so no unapplied changes are found.
            DialogEdited = false;
        }
        /// <summary>
        /// Handles whatever needs to be done after the dialog is created.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Event arguments.</param>
        /// <remarks>
        /// <para>
        /// 1. This always happens after the constructror.
        /// </para>
        /// </remarks>
        private void dialog_Loaded(object sender, RoutedEventArgs e)
        {
        }
        /// <summary>
        /// Handles whatever needs to be done immediately after the dialog is closed.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Event arguments.</param>
        /// <remarks>
        /// <para>
        /// 1. This is always the last method called after the dialog closes,
        /// but before returning the control to the calling method: so whatever
        /// is called from this method is beyond the scope of this dialog.
        /// </para>
        /// <para>
        /// 2. If the dialog closes for <i>DialogResult == false</i>, then any changes are discarded.
        /// </para>
        /// </remarks>
        private void dialog_Closed(object sender, EventArgs e)
        {
            // DialogResult is a nullable bool. Any close without an explicit true, including null,
            // goes through RejectChanges.
            if (DialogResult == true)
            {
                // OK applies changes here on close rather than in its own handler, so the dialog
                // has a single place where changes are accepted.
                AcceptChanges();
            }
            else
            {
                RejectChanges();
            }
        }
        /// <summary>
        /// Handles a change in the content of one of the fields in the dialog.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Event arguments.</param>
        /// <remarks>
        /// <para>
        /// 1. This indicates that the dialog has been edited and to try to close, it must prompt
        /// to save or discard the changes? Also enables to Save/Discard commands.
        /// </para>
        /// </remarks>
        private void dialog_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            // This fires after a binding writes to the settings object, so the live setting has
            // already changed by now. That is why RejectChanges has to write the snapshot back.
            DialogEdited = true;
        }
        #endregion
    }
}
