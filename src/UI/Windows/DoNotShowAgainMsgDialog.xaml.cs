/*
 * Shows a message as plain text or as runs that each carry their own typeface, with a checkbox the
 * caller can read after the dialog closes. Each command handler stores the chosen answer in
 * buttonClicked and then closes the window, so callers read the answer and the checkbox state
 * after it returns.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Windows
{
    /// <summary>
    /// Interaction logic for DoNotShowAgainMsgDialog.xaml
    /// </summary>
    public partial class DoNotShowAgainMsgDialog : GeneralPurposeModelDialog
    {
        /// <summary>
        /// The dependency property <c>IconVisibility</c> registers the member <c>IconVisibility</c> with the Windows Presentation
        /// Foundation (WPF).
        /// </summary>
        public static readonly DependencyProperty IconVisibilityProperty =
            DependencyProperty.Register("IconVisibility", typeof(System.Windows.Visibility), typeof(DoNotShowAgainMsgDialog),
                new UIPropertyMetadata(Visibility.Visible));

        /// <summary>
        /// Gets or sets the visibility of the dialog icon.
        /// </summary>
        public Visibility IconVisibility
        {
            get { return (Visibility)GetValue(IconVisibilityProperty); }
            set { SetValue(IconVisibilityProperty, value); }
        }


        #region Constructor


        public DoNotShowAgainMsgDialog(string message)
        {
            InitializeComponent();
            // Plain text replaces the whole content of the text block, so no separate clear is
            // needed here.
            textblockConfirmMsg.Text = message;
        }

#pragma warning disable CA1416 // Validate platform compatibility
        public DoNotShowAgainMsgDialog(System.Collections.Generic.List<Tuple<string, System.Windows.Media.Typeface>> formattedText)
#pragma warning restore CA1416 // Validate platform compatibility
        {
            InitializeComponent();

            // Any inline content from the markup is removed first, so only the runs built from the
            // list below are shown.
            textblockConfirmMsg.Inlines.Clear();

            foreach (Tuple<string, System.Windows.Media.Typeface> s in formattedText)
            {
                // Each tuple becomes one run in list order. Only weight, family, style and stretch
                // come from the Typeface, so size and colour follow the text block. An empty list
                // leaves the text block empty.
                Run run = new Run(s.Item1);

                run.FontWeight = s.Item2.Weight;
                run.FontFamily = s.Item2.FontFamily;
                run.FontStyle = s.Item2.Style;
                run.FontStretch = s.Item2.Stretch;

                textblockConfirmMsg.Inlines.Add(run);
            }
        }

#pragma warning disable CA1416 // Validate platform compatibility
        public DoNotShowAgainMsgDialog(System.Collections.Generic.List<Tuple<string, System.Windows.Media.Typeface>> formattedText, bool useButton)
#pragma warning restore CA1416 // Validate platform compatibility
        {
            InitializeComponent();

            // Builds the same runs as the constructor above; useButton is not read here.
            textblockConfirmMsg.Inlines.Clear();

            foreach (Tuple<string, System.Windows.Media.Typeface> s in formattedText)
            {
                Run run = new Run(s.Item1);

                run.FontWeight = s.Item2.Weight;
                run.FontFamily = s.Item2.FontFamily;
                run.FontStyle = s.Item2.Style;
                run.FontStretch = s.Item2.Stretch;

                textblockConfirmMsg.Inlines.Add(run);
            }
        }



        /// <summary>
        /// Gets whether the message should be shown again.
        /// </summary>
        public Boolean ShowConfirmationMsg
        {
            get
            {
                // IsChecked is a nullable bool, and an indeterminate (null) box counts as
                // unchecked. A checked box gives false here, meaning the message should not be
                // shown again; unchecked or null gives true.
                return !checkboxDoNotShowAgain.IsChecked.GetValueOrDefault();
            }
        }


        /// <summary>
        /// The OK command has been executed.
        /// </summary>
        private void commandOK_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // OK is stored as the same result as Yes, so a caller cannot tell the two buttons
            // apart.
            buttonClicked = DlgResults.YES;
            // buttonClicked is set before Close so the answer is already in place when the
            // caller's wait for the dialog ends.
            Close();
        }
        /// <summary>
        /// The Cancel command has been executed.
        /// </summary>
        private void commandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Cancel gets its own result, separate from No.
            buttonClicked = DlgResults.CANCEL;
            Close();
        }

        /// <summary>
        /// The Yes command has been executed.
        /// </summary>
        private void commandYes_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            buttonClicked = DlgResults.YES;
            Close();
        }

        /// <summary>
        /// The No command has been executed.
        /// </summary>
        private void commandNo_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            buttonClicked = DlgResults.NO;
            Close();
        }
        #endregion
    }
}
