/*
 * A dialog that records which kinds of site flows the user checked, exposed as six boolean
 * dependency properties that all start false. The OK command copies checked boxes into those
 * properties, marks a MasterDialog owner as edited, and closes with a true dialog result. Cancel
 * closes without touching any of them. A caller reads the properties after ShowDialog returns
 * true.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Windows.NetworkWindows
{
    public partial class NetworkSiteFlowsDialog : GeneralPurposeModelDialog
    {
        /// <summary>
        /// Each flag defaults to false, and this class only ever raises a flag to true. A fresh
        /// instance therefore reports nothing selected until OK is pressed with boxes checked.
        /// </summary>
        public static readonly DependencyProperty IsODDemandFlowsSelectedProperty =
            DependencyProperty.Register("IsODDemandFlowsSelected", typeof(bool), typeof(NetworkSiteFlowsDialog), new UIPropertyMetadata(false));
        public static readonly DependencyProperty IsApproachExitDemandFlowsSelectedProperty =
            DependencyProperty.Register("IsApproachExitDemandFlowsSelected", typeof(bool), typeof(NetworkSiteFlowsDialog), new UIPropertyMetadata(false));
        public static readonly DependencyProperty IsRouCirculatingDemandFlowsSelectedProperty =
            DependencyProperty.Register("IsRouCirculatingDemandFlowsSelected", typeof(bool), typeof(NetworkSiteFlowsDialog), new UIPropertyMetadata(false));

        public static readonly DependencyProperty IsODArrivalFlowsSelectedProperty =
            DependencyProperty.Register("IsODArrivalFlowsSelected", typeof(bool), typeof(NetworkSiteFlowsDialog), new UIPropertyMetadata(false));
        public static readonly DependencyProperty IsApproachExitArrivalFlowsSelectedProperty =
            DependencyProperty.Register("IsApproachExitArrivalFlowsSelected", typeof(bool), typeof(NetworkSiteFlowsDialog), new UIPropertyMetadata(false));
        public static readonly DependencyProperty IsRouCirculatingArrivalFlowsSelectedProperty =
            DependencyProperty.Register("IsRouCirculatingArrivalFlowsSelected", typeof(bool), typeof(NetworkSiteFlowsDialog), new UIPropertyMetadata(false));

        
        public NetworkSiteFlowsDialog()
        {
            InitializeComponent();
        }

        public bool IsODDemandFlowsSelected
        {
            get { return (bool)GetValue(IsODDemandFlowsSelectedProperty); }
            set { SetValue(IsODDemandFlowsSelectedProperty, value); }
        }

        public bool IsApproachExitDemandFlowsSelected
        {
            get { return (bool)GetValue(IsApproachExitDemandFlowsSelectedProperty); }
            set { SetValue(IsApproachExitDemandFlowsSelectedProperty, value); }
        }

        public bool IsRouCirculatingDemandFlowsSelected
        {
            get { return (bool)GetValue(IsRouCirculatingDemandFlowsSelectedProperty); }
            set { SetValue(IsRouCirculatingDemandFlowsSelectedProperty, value); }
        }

        public bool IsODArrivalFlowsSelected
        {
            get { return (bool)GetValue(IsODArrivalFlowsSelectedProperty); }
            set { SetValue(IsODArrivalFlowsSelectedProperty, value); }
        }

        public bool IsApproachExitArrivalFlowsSelected
        {
            get { return (bool)GetValue(IsApproachExitArrivalFlowsSelectedProperty); }
            set { SetValue(IsApproachExitArrivalFlowsSelectedProperty, value); }
        }

        public bool IsRouCirculatingArrivalFlowsSelected
        {
            get { return (bool)GetValue(IsRouCirculatingArrivalFlowsSelectedProperty); }
            set { SetValue(IsRouCirculatingArrivalFlowsSelectedProperty, value); }
        }

        /// <summary>
        /// Runs for the OK command and reads only the four check boxes named in the outer test. A
        /// flag is set to true when its box is checked and is never cleared, so a flag already true
        /// on this instance stays true even if its box is now unchecked. With no boxes checked,
        /// every flag keeps its value and the dialog still closes with a true result.
        /// </summary>
        private void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (checkBoxODArrivalFlows.IsChecked == true ||
                checkBoxApproachExitArrivalFlows.IsChecked == true ||
                checkBoxRouCirculatingArrivalFlows.IsChecked == true ||
                checkBoxODDemandFlows.IsChecked == true)
            {
                if (checkBoxODDemandFlows.IsChecked == true)
                {
                    IsODDemandFlowsSelected = true;
                }

                if (checkBoxODArrivalFlows.IsChecked == true)
                {
                    IsODArrivalFlowsSelected = true;
                }

                if (checkBoxApproachExitArrivalFlows.IsChecked == true)
                {
                    IsApproachExitArrivalFlowsSelected = true;
                }

                if (checkBoxRouCirculatingArrivalFlows.IsChecked == true)
                {
                    IsRouCirculatingArrivalFlowsSelected = true;
                }
            }

            // The cast yields null when there is no owner or the owner is not a MasterDialog, and
            // only in that case is the edited mark skipped.
            MasterDialog owner = Owner as MasterDialog;
            if (owner != null)
            {
                owner.DialogEdited = true;
            }

            // Setting DialogResult requires the window to have been opened with ShowDialog,
            // otherwise WPF throws InvalidOperationException.
            DialogResult = true;

            Close();
        }

        /// <summary>
        /// Closes without setting DialogResult, so ShowDialog returns false and the flags and the
        /// owner's edited state are left unchanged.
        /// </summary>
        private void commandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Shows a modal warning over the application's main window. The caption is null when the
        /// resource key is missing or does not hold a string.
        /// </summary>
        private void ShowWarningMessage(string msg)
        {
            MessageBox.Show(Application.Current.MainWindow, msg, TryFindResource("msgboxtextWarningCaption") as string, MessageBoxButton.OK, MessageBoxImage.Warning);
        }

    }
}
