/*
 * Partial class part of the roundabouts dialog that covers the quick-input button, load-time
 * wiring, the tip panels and the HCM parameter imports. The quick-input handlers share two pieces
 * of state: PreviousFocusedControl, the input last focused before the button, and
 * IsQuickInputEnabled. The button's GotFocus handler enables quick input only when that input
 * belongs to the same tab, and its LostFocus handler clears both values. Each import handler opens
 * a modal import dialog on the current Site and flags the dialog as edited only when the import is
 * confirmed.
 */
using CommunityToolkit.Mvvm.Messaging;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Extension;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using Selector = System.Windows.Controls.Primitives.Selector;

namespace AlroVex.SI.UI.Windows
{
    public partial class RoundaboutsDialog : MasterSiteBasedDialog
    {

        /// <summary>
        /// Applies the value of the last focused input (the roundabout model settings, site quick input as the advanced model settings give it) to the scope chosen.
        /// </summary>
        private void QuickInputButton_Click(object sender, RoutedEventArgs e)
        {
            ShowQuickInputForPreviousFocusedControl(24);
        }

        private void QuickInputButton_GotFocus(object sender, RoutedEventArgs e)
        {
            // Quick input is enabled only when the remembered input and the button share the
            // nearest TabItem ancestor, so a field focused on another tab leaves it off. A null
            // PreviousFocusedControl short-circuits the check before any ancestor lookup runs.
            if (PreviousFocusedControl != null && PreviousFocusedControl.FindAncestor<TabItem>() == (sender as Button).FindAncestor<TabItem>())
            {
                IsQuickInputEnabled = true;
            }
            else
                IsQuickInputEnabled = false;
        }

        private void QuickInputButton_LostFocus(object sender, RoutedEventArgs e)
        {
            // Clearing PreviousFocusedControl means the next time the button gets focus it sees
            // null and stays disabled until another input has been focused.
            IsQuickInputEnabled = false;
            PreviousFocusedControl = null;
        }

        protected override void PreviousFocusedControlPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // Base handling runs first, and the quick-input state is refreshed after it.
            base.PreviousFocusedControlPropertyChanged(args);
            refreshQuickInputButton();
        }
        private void refreshQuickInputButton()
        {
            if (PreviousFocusedControl != null)
            {
                // The binding is read from whichever property carries the control's value: Text
                // for the numeric and text boxes, SelectedValue for combo boxes, and IsChecked for
                // radio buttons and check boxes.
                switch (PreviousFocusedControl)
                {
                    case ValidatedNumericBox vnb:
                        _ = BindingOperations.GetBinding(PreviousFocusedControl, TextBox.TextProperty).Path.Path;
                        break;
                    case TextBox tb:
                        _ = BindingOperations.GetBinding(PreviousFocusedControl, TextBox.TextProperty).Path.Path;
                        break;
                    case ComboBox cb:
                        _ = BindingOperations.GetBinding(PreviousFocusedControl, Selector.SelectedValueProperty).Path.Path;
                        break;
                    case RadioButton rb:
                        _ = BindingOperations.GetBinding(PreviousFocusedControl, ToggleButton.IsCheckedProperty).Path.Path;
                        break;
                    case CheckBox cb:
                        _ = BindingOperations.GetBinding(PreviousFocusedControl, ToggleButton.IsCheckedProperty).Path.Path;
                        break;
                }
            }
        }

        private void dialog_Loaded(object sender, RoutedEventArgs e)
        {
            // Focus starts on the data tab when the dialog opens.
            tabitemData.Focus();
            if (siteLayoutSlidePanel != null)
            {
                // The panel is null-checked before subscribing, so the dialog still loads without
                // it; once subscribed, clicking a leg in the layout panel refreshes the list and
                // leg selection.
                siteLayoutSlidePanel.LegItemClicked += RefreshListBoxSelectionAndLayoutLegSelection;
            }
        }

        private void tabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
        private void togglebuttontips_Checked(object sender, RoutedEventArgs e)
        {
            // Each tips toggle shows its own tips border when checked and collapses it when
            // unchecked. Collapsed, unlike Hidden, also frees the layout space the border took.
            dialogtips_bd.Visibility = Visibility.Visible;
        }

        private void togglebuttontips_Unchecked(object sender, RoutedEventArgs e)
        {
            dialogtips_bd.Visibility = Visibility.Collapsed;
        }


        private void togglebuttontips1_Checked(object sender, RoutedEventArgs e)
        {
            dialogtips1_bd.Visibility = Visibility.Visible;
        }

        private void togglebuttontips1_Unchecked(object sender, RoutedEventArgs e)
        {
            dialogtips1_bd.Visibility = Visibility.Collapsed;
        }

        private void togglebuttontips2_Checked(object sender, RoutedEventArgs e)
        {
            dialogtips2_bd.Visibility = Visibility.Visible;
        }

        private void togglebuttontips2_Unchecked(object sender, RoutedEventArgs e)
        {
            dialogtips2_bd.Visibility = Visibility.Collapsed;
        }

        private void togglebuttontips3_Checked(object sender, RoutedEventArgs e)
        {
            dialogtips3_bd.Visibility = Visibility.Visible;
        }

        private void togglebuttontips3_Unchecked(object sender, RoutedEventArgs e)
        {
            dialogtips3_bd.Visibility = Visibility.Collapsed;
        }
        private void togglebuttontips4_Checked(object sender, RoutedEventArgs e)
        {
            dialogtips4_bd.Visibility = Visibility.Visible;
        }

        private void togglebuttontips4_Unchecked(object sender, RoutedEventArgs e)
        {
            dialogtips4_bd.Visibility = Visibility.Collapsed;
        }

        private void showErrorMessage(string msg)
        {
            // The caption comes from a resource lookup; if the key is not found, TryFindResource
            // returns null and the box shows no caption.
            System.Windows.MessageBox.Show(msg, TryFindResource("msgboxtextInputErrorCaption") as string, MessageBoxButton.OK, MessageBoxImage.Warning);
        }
        private void buttonImportHCM2010Params_Click(object sender, RoutedEventArgs e)
        {
            // The import dialog is owned by this window, so it stays on top of it, and it receives
            // the dialog's current Site to import into.
            ImportHCMParamsDialog dlgcs = new(ImportHCMParamsDialog.EnumHCMModel.HCM2010)
            {
                Owner = this,
                Site = Site
            };

            _ = dlgcs.ShowDialog();
            // Only an explicit true result marks the dialog as edited; a cancel gives false or
            // null, and the edited flag is then left unchanged.
            if (dlgcs.DialogResult == true)
            {
                SetValue(DialogEditedProperty, true);
            }
        }

        private void buttonImportHCM2015Params_Click(object sender, RoutedEventArgs e)
        {
            // Same flow as the HCM 2010 import, with the HCM6 model value passed to the import
            // dialog.
            ImportHCMParamsDialog dlgcs = new(ImportHCMParamsDialog.EnumHCMModel.HCM6)
            {
                Owner = this,
                Site = Site
            };

            _ = dlgcs.ShowDialog();
            if (dlgcs.DialogResult == true)
            {
                SetValue(DialogEditedProperty, true);
            }
        }

        private void buttonImportHCM6xParams_Click(object sender, RoutedEventArgs e)
        {
            // Same flow again, with the HCM6x model value; a confirmed import likewise sets
            // DialogEditedProperty.
            ImportHCMParamsDialog dlgcs = new(ImportHCMParamsDialog.EnumHCMModel.HCM6x)
            {
                Owner = this,
                Site = Site
            };

            _ = dlgcs.ShowDialog();
            if (dlgcs.DialogResult == true)
            {
                SetValue(DialogEditedProperty, true);
            }
        }
    }
}
