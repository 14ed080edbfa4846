/*
 * Asks which Layout Options data groups to reset to defaults, through five checkboxes, and hands
 * the answer to the caller through DialogResult. When loaded it copies the icon of an owning
 * MasterDialog. OK with no box ticked shows a warning and ends with false. OK with at least one
 * box ticked sets the owner's DialogEdited and ends with true. Cancel closes without setting a
 * result.
 */
using AlroVex.SI.UI.Controls;
using System.Windows;
using System.Windows.Input;


namespace AlroVex.SI.UI.Windows
{
    /// <summary>
    /// Interaction logic for ResetToDefaultsLayoutOptionsDialog.xaml
    /// </summary>

    public partial class ResetToDefaultsLayoutOptionsDialog : GeneralPurposeModelDialog
    {
        /// <summary>
        /// The default is null, so an unset, unbound Message reads null.
        /// </summary>
        public static readonly DependencyProperty MessageProperty = DependencyProperty.Register(
            "Message",
            typeof(string),
            typeof(ResetToDefaultsLayoutOptionsDialog),
            new UIPropertyMetadata(null));


        /// <summary>
        /// Keep this wrapper limited to GetValue and SetValue, because bindings write through
        /// MessageProperty and skip the setter.
        /// </summary>
        public string Message
        {
            get
            {
                return (string)GetValue(MessageProperty);
            }

            set
            {
                SetValue(MessageProperty, value);
            }
        }


        /// <summary>
        /// Constructor.
        /// </summary>
        public ResetToDefaultsLayoutOptionsDialog()
        {
            InitializeComponent();
        }


        private void dialog_Loaded(object sender, RoutedEventArgs e)
        {
            // Make icon same as Owner window:
            var owner = (Owner as MasterDialog);

            if (owner is not null) Icon = owner.Icon;
        }


        private void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // A null from an indeterminate checkbox also fails the true test, so such a box counts
            // as not selected. For example, with all five boxes unticked or indeterminate, the
            // user sees the warning and gets DialogResult false.
            if (checkboxResetShortLaneLengths.IsChecked != true
            &&  checkboxResetRoadNames.IsChecked        != true
            &&  checkboxResetRouteLayout.IsChecked      != true
            &&  checkboxResetIslandOther.IsChecked      != true
            &&  checkboxResetPedestrian.IsChecked       != true)
            {
                MessageBox.Show(Application.Current.MainWindow,
                        "Defaults will not be reset for any data in the Layout Options dialog since there is no option selected.",
                        TryFindResource("msgboxtextWarningCaption") as string,
                        MessageBoxButton.OK,
                        MessageBoxImage.Warning);

                DialogResult = false;

                Close();

                return;
            }

            // Inform parent window that dialog is edited so Apply button will
            // be enabled:
            if (checkboxResetShortLaneLengths.IsChecked == true
            ||  checkboxResetRoadNames.IsChecked        == true
            ||  checkboxResetRouteLayout.IsChecked      == true
            ||  checkboxResetIslandOther.IsChecked      == true
            ||  checkboxResetPedestrian.IsChecked       == true)
            {
                // The flag is set only when Owner is a MasterDialog. Any other owner is left
                // untouched.
                if (Owner is MasterDialog owner) owner.DialogEdited = true;
            }

            // DialogResult can only be set while the dialog was opened with ShowDialog.
            DialogResult = true;

            Close();
        }


        private void commandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            Close();
        }

    }
}
