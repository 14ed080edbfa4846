/*
 * Lets the user pick which Gap Acceptance data groups to reset to defaults, using three
 * checkboxes, and reports the choice through DialogResult. On load it takes the icon of an owning
 * MasterDialog. On OK with nothing ticked it warns and returns false; otherwise it marks the owner
 * as edited and returns true.
 */
using AlroVex.SI.UI.Controls;
using System.Windows;
using System.Windows.Input;


namespace AlroVex.SI.UI.Windows
{
    /// <summary>
    /// Interaction logic for ResetToDefaultsGapAcceptanceDialog.xaml
    /// </summary>

    public partial class ResetToDefaultsGapAcceptanceDialog : GeneralPurposeModelDialog
    {
        /// <summary>
        /// Registered with a null default, so Message reads null until it is set or bound.
        /// </summary>
        public static readonly DependencyProperty MessageProperty = DependencyProperty.Register(
            "Message",
            typeof(string),
            typeof(ResetToDefaultsGapAcceptanceDialog),
            new UIPropertyMetadata(null));


        /// <summary>
        /// The wrapper only forwards to GetValue and SetValue, because XAML and bindings write
        /// through MessageProperty without calling this setter.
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
        public ResetToDefaultsGapAcceptanceDialog()
        {
            InitializeComponent();
        }


        private void dialog_Loaded(object sender, RoutedEventArgs e)
        {
            // Make icon same as Owner window:
            var owner = (Owner as MasterDialog);

            // If Owner is not a MasterDialog, the dialog keeps its own icon.
            if (owner is not null) Icon = owner.Icon;
        }


        private void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // IsChecked is a nullable bool, so an indeterminate (null) checkbox counts as unticked
            // here.
            if (checkboxResetGapAccepData.IsChecked != true
            &&  checkboxReset2WaySignControl.IsChecked != true
            &&  checkboxResetGapAccepSettings.IsChecked != true)

            {
                // The caption is null if msgboxtextWarningCaption is not found as a string
                // resource.
                MessageBox.Show(Application.Current.MainWindow,
                        "Defaults will not be reset for any data in the Gap Acceptance dialog since there is no option selected.",
                        TryFindResource("msgboxtextWarningCaption") as string,
                        MessageBoxButton.OK,
                        MessageBoxImage.Warning);

                DialogResult = false;

                Close();

                return;
            }

            // Inform parent window that dialog is edited so Apply button will
            // be enabled:
            if (checkboxResetGapAccepData.IsChecked == true
            ||  checkboxReset2WaySignControl.IsChecked == true
            ||  checkboxResetGapAccepSettings.IsChecked == true)
            {
                if (Owner is MasterDialog owner) owner.DialogEdited = true;
            }

            DialogResult = true;

            Close();
        }


        /// <summary>
        /// Closing without setting DialogResult makes ShowDialog return false, the same result as
        /// OK with nothing ticked.
        /// </summary>
        private void commandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            Close();
        }

    }
}
