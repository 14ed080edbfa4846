/*
 * Edits a network's demand and sensitivity analysis settings. When a network is assigned, its
 * analysis record becomes the data context of the settings group, and validation rejects the
 * changes while any input shows an error. Quick Input is enabled only when focus moves to its
 * button from a field on the same tab. Its click opens a dialog whose chosen target decides
 * whether the current record is applied to the networks in the current folder or to all networks,
 * and the record is also stored in list_AllNetworks. Changing the result selection re-evaluates a
 * message that is shown only for one result option, and only when neither HasRunningPedsOnLeg nor
 * HasRunningPedDiagonal holds.
 */
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using ComboBox = System.Windows.Controls.ComboBox;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Extension;
using AlroVex.SI.UI.Controls;
using Selector = System.Windows.Controls.Primitives.Selector;
// ReSharper disable MissingFormAttribute

namespace AlroVex.SI.UI.Windows.NetworkWindows
{
    /// <summary>
    /// NetworkDemandAndSensitivityAnalysisDialog.xaml 的交互逻辑
    /// </summary>
    public partial class NetworkDemandAndSensitivityAnalysisDialog : MasterNetworkBasedDialog
    {
        #region Constructor

        public NetworkDemandAndSensitivityAnalysisDialog()
        {
            InitializeComponent();
        }

        #endregion

        #region DependencyProperty

        protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.NetworkPropertyChanged(args);

            // A null network leaves the group bound to the previous record, because only a
            // non-null network rebinds it.
            if (Network != null)
            {
                Analysis n = Network.AnalysisData;
                // The Quick Input click applies the settings of its group's record.
                Demand_Sensitivity_Group.DataContext = n;
                // Cleared after rebinding so that a freshly loaded network starts out unedited.
                DialogEdited = false;
            }
        }

        #endregion

        #region Validation

        protected override bool DoValidateChanges()
        {
            // HasInputError is given the whole dialog, so an error in any field rejects the
            // changes.
            if (HasInputError(this))
            {
                return false;
            }
            return true;
        }

        #endregion

        #region Quick Input

        protected override void QuickInputTarget_GotFocus(object sender, RoutedEventArgs e)
        {
            base.QuickInputTarget_GotFocus(sender, e);
        }

        protected override void QuickInputTarget_LostFocus(object sender, RoutedEventArgs e)
        {
            base.QuickInputTarget_LostFocus(sender, e);
        }

        private void QuickInputButton_GotFocus(object sender, RoutedEventArgs e)
        {
            // Quick Input is enabled only if the field focused before the button sits in the same
            // TabItem as the button. With no previous field, it stays disabled.
            if (PreviousFocusedControl != null &&
                PreviousFocusedControl.FindAncestor<TabItem>() ==
                (sender as Button).FindAncestor<TabItem>())
            {
                IsQuickInputEnabled = true;
            }
            else
            {
                IsQuickInputEnabled = false;
            }
        }

        private void QuickInputButton_LostFocus(object sender, RoutedEventArgs e)
        {
            // Both are cleared so that focusing the button again without first focusing a field
            // leaves Quick Input disabled.
            IsQuickInputEnabled = false;
            PreviousFocusedControl = null;
        }

        protected override void PreviousFocusedControlPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.PreviousFocusedControlPropertyChanged(args);

            // Runs on every change of PreviousFocusedControl, including the reset to null when the
            // Quick Input button loses focus.
            refreshQuickInputButton();
        }

        /// <summary>
        /// Picks the bound property by control type: IsChecked for check boxes and radio buttons,
        /// SelectedValue for combo boxes, and Text for numeric and text boxes. The focused control
        /// must carry a binding on that property, or reading Path fails on the null binding.
        /// </summary>
        private void refreshQuickInputButton()
        {
            if (PreviousFocusedControl is CheckBox)
            {
                var str = BindingOperations.GetBinding((CheckBox)PreviousFocusedControl, ToggleButton.IsCheckedProperty).Path.Path;
            }
            else if (PreviousFocusedControl is ValidatedNumericBox)
            {
                var str = BindingOperations.GetBinding((ValidatedNumericBox)PreviousFocusedControl, TextBox.TextProperty).Path.Path;
            }
            else if (PreviousFocusedControl is ComboBox)
            {
                var str = BindingOperations.GetBinding((ComboBox)PreviousFocusedControl, Selector.SelectedValueProperty).Path.Path;
            }
            else if (PreviousFocusedControl is TextBox)
            {
                var str = BindingOperations.GetBinding((TextBox)PreviousFocusedControl, TextBox.TextProperty).Path.Path;
            }
            else if (PreviousFocusedControl is RadioButton)
            {
                var str = BindingOperations.GetBinding((RadioButton)PreviousFocusedControl, ToggleButton.IsCheckedProperty).Path.Path;
            }
        }


        private void BtnQuickInput_Click(object sender, RoutedEventArgs e)
        {
            object analysisUserSetting = null;

            // A collection context resolves to its default view's CurrentItem, the record
            // currently selected. A single object, such as the Analysis set in
            // NetworkPropertyChanged, is used directly.
            if (Demand_Sensitivity_Group.DataContext is IEnumerable)
            {
                analysisUserSetting = CollectionViewSource.GetDefaultView(Demand_Sensitivity_Group.DataContext).CurrentItem;
            }
            else
            {
                analysisUserSetting = Demand_Sensitivity_Group.DataContext;
            }

            QuickInputDialog quickInput = new QuickInputDialog()
            {
                TargetSetting = 14,
                ParaName_ForDisplay = "Network Demand & Sensitivity",
                Message = "Apply current settings to",
                Owner = this
            };

            // ShowDialog blocks until the dialog closes, so TargetOption below holds the final
            // choice. Any option other than the two cases below changes nothing.
            quickInput.ShowDialog();

            switch (quickInput.TargetOption)
            {
                case enumSIQuickInputTargetOptions.AllNetworksCurrentFolder:
                    // The folder-wide copy runs only for this TargetMCOption value; any other
                    // value leaves settings and list_AllNetworks unchanged. It is None, not the
                    // first commit's TargetPedForCurrentNetwork: the Quick Input dialog has no
                    // such option (its enum declares None, CurrentMC and AllMCs, and its OK sets
                    // only the two class options), so for this setting, which has no class, it
                    // gives None.
                    if (quickInput.TargetMCOption == enumSIQuickInputTargetMCOptions.None)
                    {
                        ((IAllNetworksCurrentFolderAnalysi)analysisUserSetting).ApplyToAllNetworksCurrentFolderAnalysi("Analysis_option");
                        // The record is kept under the same key that was passed to the apply call.
                        list_AllNetworks["Analysis_option"] = analysisUserSetting;
                    }
                    break;
                case enumSIQuickInputTargetOptions.AllNetworks:
                    // Same None check as the folder case. Here the record must implement
                    // IAllNetworksAnalysi, or the cast throws.
                    if (quickInput.TargetMCOption == enumSIQuickInputTargetMCOptions.None)
                    {
                        ((IAllNetworksAnalysi)analysisUserSetting).ApplyToAllNetworksAnalysi("Analysis_option");
                        list_AllNetworks["Analysis_option"] = analysisUserSetting;
                    }
                    break;
            }

        }

        private void dialog_Loaded(object sender, RoutedEventArgs e)
        {
            //Resize the middle splitter (from dialog style settings)
            Grid mainGrid = (Grid)Template.FindName("rootGrid", this);
            // The template must contain a Grid named rootGrid with at least two columns. The first
            // column takes all remaining width, and the second is fixed at 5 units.
            mainGrid.ColumnDefinitions[0].Width = new GridLength(1, GridUnitType.Star);
            mainGrid.ColumnDefinitions[1].Width = new GridLength(5);
        }

        #endregion

        #region Events

        private void ComboBox_ResultFor_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdateBlueTextMessage();
        }

        #endregion

        #region UpdateBlueTextMessage

        private void UpdateBlueTextMessage()
        {
            if (Network == null)
            {
                return;
            }

            if (Network.NetworkResultTarget_DemandSensitivity == null)
            {
                return;
            }

            // Hidden and cleared before the remaining checks, so each later early return leaves no
            // stale message. The two returns above instead keep whatever was shown.
            MessageTxtBlock.Visibility = Visibility.Collapsed;
            MessageTxtBlock.Text = "";

            // Example: Option 1 ends here with the message hidden. Option 2, on a network where
            // both HasRunningPedsOnLeg and HasRunningPedDiagonal are false, goes on to show it.
            if (Network.NetworkResultTarget_DemandSensitivity.Option != 2)
            {
                return;
            }

            if (Network.HasRunningPedsOnLeg || Network.HasRunningPedDiagonal)
            {
                return;
            }

            MessageTxtBlock.Visibility = Visibility.Visible;
            // If the resource is missing, TryFindResource yields null and the block stays visible
            // but shows no text.
            MessageTxtBlock.Text = TryFindResource("dialogtextNetworkDemandAndSensitivity_NoPedsMessageNetwork") as string;
        }

        #endregion
    }
}
