/*
 * Decides whether the quick input button is enabled, based on the control that had focus before
 * the button. When the button gains focus, it is enabled only if that earlier control sits in the
 * same tab item as the button. When the button loses focus, it is disabled and the remembered
 * control is cleared. Each change to the remembered control goes through the base handler first,
 * then the refresh step.
 */
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Extension;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using TextBox = System.Windows.Controls.TextBox;

namespace AlroVex.SI.UI.Windows.NetworkWindows;

public partial class NetworkDataWindow : MasterNetworkBasedDialog
{
    private void QuickInputButton_GotFocus(object sender, RoutedEventArgs e)
    {
        // A null remembered control falls to the else branch, so focusing the button with no
        // earlier control leaves quick input disabled.
        if (PreviousFocusedControl is not null && PreviousFocusedControl.FindAncestor<TabItem>() == (sender as Button).FindAncestor<TabItem>())
        {
            IsQuickInputEnabled = true;
        }
        else
        {
            IsQuickInputEnabled = false;
        }
    }

    private void QuickInputButton_LostFocus(object sender, System.Windows.RoutedEventArgs e)
    {
        IsQuickInputEnabled = false;
        // Clearing here means the next focus on the button starts disabled until another control
        // is focused first.
        PreviousFocusedControl = null;
    }

    protected override void PreviousFocusedControlPropertyChanged(DependencyPropertyChangedEventArgs args)
    {
        // The base handler runs first, so its handling of the change is finished before the
        // refresh.
        base.PreviousFocusedControlPropertyChanged(args);
        refreshQuickInputButton();
    }

    private void refreshQuickInputButton()
    {
        switch (PreviousFocusedControl)
        {
            case null:
                break;
            case CheckBox checkBox:
                string checkBoxPropert = BindingOperations.GetBinding(checkBox, CheckBox.IsCheckedProperty)?.Path?.Path;
                break;
            case ValidatedNumericBox numericBox:
                string ValidatedNumericBoxPropert = BindingOperations.GetBinding(numericBox, TextBox.TextProperty)?.Path?.Path;
                break;
            case ComboBox comboBox1:
                string comboBoxPropert = BindingOperations.GetBinding(comboBox1, ComboBox.SelectedValueProperty)?.Path?.Path;
                break;
            case TextBox textBox:
                string textBoxPropert = BindingOperations.GetBinding(textBox, TextBox.TextProperty)?.Path?.Path;
                break;
            case RadioButton radioButton:
                string radioButtonPropert = BindingOperations.GetBinding(radioButton, RadioButton.IsCheckedProperty)?.Path?.Path;
                break;
            default:
                break;
        }
    }

}
