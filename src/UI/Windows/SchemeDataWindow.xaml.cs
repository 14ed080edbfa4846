/*
 * Edit dialog for an assign scheme that validates the scheme ID before changes are accepted and
 * tracks the last focused control so the Quick Input button can act on it. For that control it
 * reads the data context and the binding path of its value. It also shows or hides a tips panel
 * and runs a project-wide unique-ID pass through a confirmation dialog. Typing in the bin ID box
 * and finishing the unique-ID pass both mark or refresh state and re-evaluate the visibility
 * binding of the scheme ID note.
 */
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using Selector = System.Windows.Controls.Primitives.Selector;

namespace AlroVex.SI.UI.Windows
{
    public partial class SchemeDataWindow : MasterAssignBasedDialog
    {
        public SchemeDataWindow()
        {
            InitializeComponent();
        }

        protected override bool DoValidateChanges()
        {
            // Bound controls with input errors fail first, so the message box below is only
            // reached when the form has no input errors.
            if (HasInputError(this))
            {
                return false;
            }
            // Existence Check.
            else if (AssignScheme.ID == string.Empty)
            {
                // Only an exactly empty ID is rejected here, so an ID made only of spaces passes
                // this check.
                ShowErrorMessage("Blank Assign Bin ID is not allowed.");
                return false;
            }

            return true;
        }

        // Quick Input covering all scenarios.
        protected override void QuickInputTarget_GotFocus(object sender, RoutedEventArgs e)
        {
            base.QuickInputTarget_GotFocus(sender, e);
        }

        protected override void QuickInputTarget_LostFocus(object sender, RoutedEventArgs e)
        {
            base.QuickInputTarget_LostFocus(sender, e);
        }

        // Before Quick Input button is clicked.
        private void QuickInputButton_GotFocus(object sender, RoutedEventArgs e)
        {
            // The flag is true only while this button holds focus, which covers the moment its
            // Click handler runs.
            IsQuickInputEnabled = true;
        }

        private void QuickInputButton_LostFocus(object sender, RoutedEventArgs e)
        {
            IsQuickInputEnabled = false;
        }

        protected override void PreviousFocusedControlPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.PreviousFocusedControlPropertyChanged(args);
            // Runs on every change of PreviousFocusedControl, after the base handler has processed
            // the change.
            refreshQuickInputButton();
        }

        private void refreshQuickInputButton()
        {
            // Cases are tested top to bottom, so a control matching more than one type takes the
            // first matching case, and a null control touches no binding.
            switch (PreviousFocusedControl)
            {
                case CheckBox checkBox:
                    _ = BindingOperations.GetBinding(checkBox, ToggleButton.IsCheckedProperty).Path.Path;
                    break;
                case ValidatedNumericBox validatedNumericBox:
                    _ = BindingOperations.GetBinding(validatedNumericBox, TextBox.TextProperty).Path.Path;
                    break;
                case ComboBox comboBox:
                    _ = BindingOperations.GetBinding(comboBox, Selector.SelectedValueProperty).Path.Path;
                    break;
                case TextBox textBox:
                    // Not using Data.BindingExpression.ResolvedSource and Data.BindingExpression.ResolvedSourcePropertyName or Data.BindingExpression.UpdateTarget, as we need to capture the temporary state
                    _ = BindingOperations.GetBinding(textBox, TextBox.TextProperty).Path.Path;
                    break;
                case RadioButton radioButton:
                    _ = BindingOperations.GetBinding(radioButton, ToggleButton.IsCheckedProperty).Path.Path;
                    break;
                case null:
                    break;
            }
        }

        private void QuickInputButton_Click(object sender, RoutedEventArgs e)
        {
            // A collection data context is resolved to the item that its shared default collection
            // view marks as current.
            if (PreviousFocusedControl.DataContext is IEnumerable items)
            {
                _ = CollectionViewSource.GetDefaultView(items).CurrentItem;
            }
            else
            {
                _ = PreviousFocusedControl.DataContext;
            }

            // Each control type is read through the dependency property that carries its value
            // binding: IsChecked for check and radio buttons, SelectedValue for combo boxes, and
            // Text for text inputs.
            switch (PreviousFocusedControl)
            {
                case CheckBox checkBox:
                    _ = BindingOperations.GetBinding(checkBox, ToggleButton.IsCheckedProperty).Path.Path;
                    break;
                case ValidatedNumericBox validatedNumericBox:
                    _ = BindingOperations.GetBinding(validatedNumericBox, TextBox.TextProperty).Path.Path;
                    break;
                case ComboBox comboBox:
                    _ = BindingOperations.GetBinding(comboBox, Selector.SelectedValueProperty).Path.Path;
                    break;
                case TextBox textBox:
                    _ = BindingOperations.GetBinding(textBox, TextBox.TextProperty).Path.Path;
                    break;
                case RadioButton radioButton:
                    _ = BindingOperations.GetBinding(radioButton, ToggleButton.IsCheckedProperty).Path.Path;
                    break;
                case null:
                    break;
            }
        }

        // Show/hide info tab.
        private void togglebuttontips_Checked(object sender, RoutedEventArgs e)
        {
            dialogtips_bd.Visibility = Visibility.Visible;
        }

        private void togglebuttontips_Unchecked(object sender, RoutedEventArgs e)
        {
            // Hidden keeps the panel's layout space reserved, unlike Collapsed, so the surrounding
            // layout does not shift when toggling.
            dialogtips_bd.Visibility = Visibility.Hidden;
        }

        private void UniqueIDButton_Click(object sender, RoutedEventArgs e)
        {
            ChangeDuplicateIDsDialog dialog;

            // Generation runs before the dialog is constructed from the same project, so the
            // dialog sees the project state after generation.
            AssignScheme.SchemeFolder.Network.Project.GenerateUniqueIDs(true);

            dialog = new ChangeDuplicateIDsDialog(AssignScheme.SchemeFolder.Network.Project)
            {
                Title = "Unique IDs",
                IconVisibility = Visibility.Collapsed
            };

            dialog.ShowDialog();

            // The dialog's AllIDs are written back to the project only when ButtonClicked still
            // holds its type's default value.
            if (dialog.ButtonClicked == default)
            {
                AssignScheme.SchemeFolder.Network.Project.ChangeUniqueIDs(dialog.AllIDs);
            }

            // Refresh binding UI.
            textBlockSchemeIDNote.GetBindingExpression(VisibilityProperty).UpdateTarget();
        }
        private void textboxBinID_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The flag is only ever raised here and never cleared, so after any text change the
            // dialog stays marked as edited.
            if (!DialogEdited)
            {
                DialogEdited = true;
            }

            // Refresh the notification.
            textBlockSchemeIDNote.GetBindingExpression(VisibilityProperty).UpdateTarget();
        }

        private void ShowErrorMessage(string msg)
        {
            // The as cast yields null when the caption resource is missing or is not a string.
            _ = MessageBox.Show(this, msg, TryFindResource("msgboxtextErrorCaption") as string, MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }
}
