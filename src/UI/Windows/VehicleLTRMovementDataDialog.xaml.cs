using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Windows
{
    /// <summary>
    /// Interaction logic for VehicleLTRMovementDataDialog.xaml
    /// </summary>
    public partial class VehicleLTRMovementDataDialog : MasterSiteBasedDialog
    {
        #region --- Member Variables ---

        /// <summary>
        /// Needed for ApplyToAll Sites and Lanes feature.
        /// </summary>
        private Dictionary<string, object> allSitesAllLanesList;

        /// <summary>
        /// Needed for ApplyToAll Sites and Lanes feature.
        /// </summary>
        private Dictionary<string, object> comboBoxallSitesAllLanesList;

        #endregion --- Member Variables ---


        #region --- Constructors ---

        /// <summary>
        /// Constructor.
        /// </summary>
        public VehicleLTRMovementDataDialog()
        {
            // The two lists are shared static registries on ApplyToButton and ApplyToComboBox, so
            // this dialog sees entries added by controls in any open dialog, not only its own.
            allSitesAllLanesList = ApplyToButton.list_AllSitesAllLanes;
            comboBoxallSitesAllLanesList = ApplyToComboBox.list_AllSitesAllLanes;

            InitializeComponent();
        }

        #endregion --- Constructors ---

        #region --- Event Handling Methods ---

        /// <summary>
        /// Handles the KeyDown event of the dialog control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="KeyEventArgs"/> instance containing the event data.</param>
        private void dialog_KeyDown(object sender, KeyEventArgs e)
        {
            // Shift+F2 moves to the next movement and plain F2 to the previous; the Shift test
            // must come first or plain F2 would catch both.
            if (Keyboard.Modifiers == ModifierKeys.Shift && e.Key == Key.F2)
            {
                // Stay on the current movement while any field has an input error, so invalid
                // values are never carried past.
                if (HasInputError(this)) return;

                selectorLTRMovements.MoveToNext();
            }
            else if (e.Key == Key.F2)
            {
                if (HasInputError(this)) return;

                selectorLTRMovements.MoveToPrevious();
            }
        }

        /// <summary>
        ///  Show error message.
        /// </summary>
        /// <param name="msg"> Error message. </param>
        private void showErrorMessage(string msg)
        {
            MessageBox.Show(msg, TryFindResource("msgboxtextInputErrorCaption") as string, MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        /// <summary>
        /// Does the validate.
        /// </summary>
        /// <returns>
        /// Returns <c>true</c> if OK to close dialog, <c>false</c> otherwise.
        /// </returns>
        protected override bool DoValidateChanges()
        {
            if (HasInputError(this))
                return false;

            // Apply-to-all requests are only carried out on accept, after the error check has
            // passed, so a rejected edit never spreads to other sites and lanes.
            if (allSitesAllLanesList is not null)
                foreach (var textboxkey in allSitesAllLanesList.Keys)
                {
                    (allSitesAllLanesList[textboxkey] as IApplyToAllSitesAllLanes).ApplyToAllSitesAllLanes(textboxkey);
                }

            if (comboBoxallSitesAllLanesList is not null)
                foreach (var comboBoxkey in comboBoxallSitesAllLanesList.Keys)
                {
                    (comboBoxallSitesAllLanesList[comboBoxkey] as IApplyToAllSitesAllLanes).ApplyToAllSitesAllLanes(comboBoxkey);
                }

            // Clearing the shared lists stops the same requests being applied again by the next
            // dialog that uses them.
            comboBoxallSitesAllLanesList.Clear();
            allSitesAllLanesList.Clear();

            return true;
        }

        /// <summary>
        /// Called when the user has cancelled.
        /// </summary>
        protected override void DoRejectChanges()
        {
            base.DoRejectChanges();

            // Only the text box list is cleared on cancel; combo box entries stay in the shared
            // list until a later accept applies them.
            allSitesAllLanesList.Clear();
        }

        #endregion --- Event Handling Methods ---
    }
}
