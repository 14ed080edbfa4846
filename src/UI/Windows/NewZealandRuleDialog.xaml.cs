/*
 * Modal dialog with two bindable flags, Nzrule (defaults to true) and IsAppliedToAll (defaults to
 * false). The OK and Cancel command handlers set DialogResult, so both flags can be read once the
 * dialog has closed.
 */
using AlroVex.SI.UI.Controls;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

namespace AlroVex.SI.UI.Windows
{
    public partial class NewZealandRuleDialog : GeneralPurposeModelDialog
    {
        #region Contructors

        public NewZealandRuleDialog()
        {
            InitializeComponent();
        }

        #endregion


        #region Properties

        /// <summary>
        /// The default of true comes from the metadata, so Nzrule starts checked unless the caller
        /// sets it before showing the dialog.
        /// </summary>
        public static readonly DependencyProperty NzruleProperty =
            DependencyProperty.Register(nameof(Nzrule), typeof(bool), typeof(NewZealandRuleDialog), new UIPropertyMetadata(true));

        public bool Nzrule
        {
            get { return (bool)GetValue(NzruleProperty); }
            set { SetValue(NzruleProperty, value); }
        }

        /// <summary>
        /// Defaults to false, so the choice covers only the current case unless the user opts in.
        /// </summary>
        public static readonly DependencyProperty IsAppliedToAllProperty =
            DependencyProperty.Register(nameof(IsAppliedToAll), typeof(bool), typeof(NewZealandRuleDialog), new UIPropertyMetadata(false));

        public bool IsAppliedToAll
        {
            get { return (bool)GetValue(IsAppliedToAllProperty); }
            set { SetValue(IsAppliedToAllProperty, value); }
        }

        #endregion


        #region Methods

        /// <summary>
        /// On a window opened with ShowDialog, setting DialogResult closes the window, and
        /// ShowDialog returns this value.
        /// </summary>
        private void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            DialogResult = true;
        }

        /// <summary>
        /// False tells the caller that the dialog was dismissed, so its flags can be ignored.
        /// </summary>
        private void commandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            DialogResult = false;
        }

        #endregion
    }
}
