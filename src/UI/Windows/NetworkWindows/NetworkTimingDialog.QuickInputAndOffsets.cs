/*
 * Keeps the dialog's interactive-offsets notice in step with the network's offsets flag, and
 * manages the quick-input button. The button is enabled only while the control focused just before
 * it sits in the same tab. Whenever the previously focused control changes, the binding path of
 * the property that holds that control's value is looked up.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Extension;
using Selector = System.Windows.Controls.Primitives.Selector;

namespace AlroVex.SI.UI.Windows.NetworkWindows
{
   public partial class NetworkTimingDialog
   {
      private void RefreshInteractiveOffsetsMessage()
      {
         // Hidden rather than Collapsed, so the message keeps its layout space.
         InteractiveOffsetsMessage.Visibility = Network.OffsetsFromInteractiveOffsets ? Visibility.Visible : Visibility.Hidden;
      }

      protected override void DialogSourceUpdated(object sender, DataTransferEventArgs e)
      {
         base.DialogSourceUpdated(sender, e);

         // Any edit pushed from a bound control clears the flag, so the notice is hidden from then
         // on.
         Network.OffsetsFromInteractiveOffsets = false;

         InteractiveOffsetsMessage.Visibility = Network.OffsetsFromInteractiveOffsets ? Visibility.Visible : Visibility.Hidden;
      }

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
         // Both controls are compared by their nearest TabItem ancestor, which blocks quick input
         // into a field on another tab.
         IsQuickInputEnabled = PreviousFocusedControl is not null && PreviousFocusedControl.FindAncestor<TabItem>() == (sender as Button).FindAncestor<TabItem>();
      }

      private void QuickInputButton_LostFocus(object sender, RoutedEventArgs e)
      {
         IsQuickInputEnabled = false;
         // Clearing the target means the next button focus stays disabled until another field is
         // focused.
         PreviousFocusedControl = null;
      }

      protected override void PreviousFocusedControlPropertyChanged(DependencyPropertyChangedEventArgs args)
      {
         base.PreviousFocusedControlPropertyChanged(args);

         refreshQuickInputButton();
      }

      private void refreshQuickInputButton()
      {
         // Cases are tested top to bottom and the first match wins; a null control matches none.
         switch (PreviousFocusedControl)
         {
            case CheckBox :
               _ = BindingOperations.GetBinding(PreviousFocusedControl, ToggleButton.IsCheckedProperty).Path.Path;
               break;

            case ValidatedNumericBox :
               _ = BindingOperations.GetBinding(PreviousFocusedControl, TextBox.TextProperty).Path.Path;
               break;

            case ComboBox :
               _ = BindingOperations.GetBinding(PreviousFocusedControl, Selector.SelectedValueProperty).Path.Path;
               break;

            case TextBox :
               _ = BindingOperations.GetBinding(PreviousFocusedControl, TextBox.TextProperty).Path.Path;
               break;

            case RadioButton :
               _ = BindingOperations.GetBinding(PreviousFocusedControl, ToggleButton.IsCheckedProperty).Path.Path;
               break;
         }
      }
   }
}
