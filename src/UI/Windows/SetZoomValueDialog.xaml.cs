/*
 * Lets the user pick a zoom percentage, held in the ZoomValue dependency property, through three
 * preset radio buttons. Checking a preset writes 75, 100 or 200 into ZoomValue. Each change of
 * ZoomValue calls refreshRadioButtons, so the radios show the current value. The OK command closes
 * the dialog with a true result only after the input error check passes, and Cancel closes it with
 * false.
 */
using System.Windows;
using System.Windows.Input;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Windows
{
    /// <summary>
    /// Interaction logic for SetZoomValueDialog.xaml
    /// </summary>
    public partial class SetZoomValueDialog : GeneralPurposeModelDialog
    {
        public static DependencyProperty ZoomValueProperty =
            DependencyProperty.Register(
                nameof(ZoomValue),
                typeof(double),
                typeof(SetZoomValueDialog),
                new PropertyMetadata(new PropertyChangedCallback((s, e) => ((SetZoomValueDialog)s).ZoomValueChanged(e))));

        public double ZoomValue { get => (double)GetValue(ZoomValueProperty); set => SetValue(ZoomValueProperty, value); }

        private void ZoomValueChanged(DependencyPropertyChangedEventArgs e)
        {
            refreshRadioButtons();
        }

        public SetZoomValueDialog()
        {
            InitializeComponent();
        }

        private void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Returns early and leaves the dialog open while HasInputError reports an error for
            // this dialog.
            if (!DoValidateChanges()) return;
            // DialogResult is set only when the command's sender is this dialog; Close runs in
            // either case.
            if (sender is SetZoomValueDialog dialog) dialog.DialogResult = true;
            Close();
        }

        private void commandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (sender is SetZoomValueDialog dialog) dialog.DialogResult = false;
            Close();
        }

        private void radio200percent_Checked(object sender, RoutedEventArgs e)
        {
            // The equality check skips the write when the value already matches, so checking this
            // radio from refreshRadioButtons does not set ZoomValue again.
            if (ZoomValue != 200) ZoomValue = 200;
        }

        private void radio100percent_Checked(object sender, RoutedEventArgs e)
        {
            if (ZoomValue != 100) ZoomValue = 100;
        }

        private void radio75percent_Checked(object sender, RoutedEventArgs e)
        {
            if (ZoomValue != 75) ZoomValue = 75;
        }

        private void textboxPercent_IsKeyboardFocusedChanged(object sender, DependencyPropertyChangedEventArgs e)
        {

        }

        private void refreshRadioButtons()
        {
            switch (ZoomValue)
            {
                case 100:
                    radio200percent.IsChecked = false;
                    radio100percent.IsChecked = true;
                    radio75percent.IsChecked = false;
                    break;
                case 200:
                    radio200percent.IsChecked = true;
                    radio100percent.IsChecked = false;
                    radio75percent.IsChecked = false;
                    break;
                case 75:
                    radio200percent.IsChecked = false;
                    radio100percent.IsChecked = false;
                    radio75percent.IsChecked = true;
                    break;
                // Any value other than 75, 100 or 200, such as 150, clears all three radios so
                // none of them shows a preset.
                default:
                    radio200percent.IsChecked = false;
                    radio100percent.IsChecked = false;
                    radio75percent.IsChecked = false;
                    break;
            }
        }

        private bool DoValidateChanges()
        {
            return !HasInputError(this);
        }
    }
}
