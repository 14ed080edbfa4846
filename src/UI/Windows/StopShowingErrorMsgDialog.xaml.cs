/*
 * Shows a modal message dialog whose text comes either from a plain string or from a list of text
 * pieces, each with its own typeface. The dialog records which command the user chose before it
 * closes. Each constructor loads the XAML with InitializeComponent before it touches
 * textblockConfirmMsg. Each of the four command handlers stores a DlgResults value in
 * buttonClicked and then closes the window; OK and Yes both store YES.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

using Microsoft.Win32;

using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Windows
    {
    /// <summary>
    /// Interaction logic for StopShowingErrorMsgDialog.xaml
    /// </summary>
    public partial class StopShowingErrorMsgDialog : GeneralPurposeModelDialog
        {
        #region Bindable properties
        public System.Windows.Visibility IconVisibility
            {
            get { return (System.Windows.Visibility)GetValue(IconVisibilityProperty); }
            set { SetValue(IconVisibilityProperty, value); }
            }

        /// <summary>
        /// Registered with a default of Visible, so the icon shows unless a caller or binding sets
        /// IconVisibility to another value.
        /// </summary>
        public static readonly DependencyProperty IconVisibilityProperty = DependencyProperty.Register(
            "IconVisibility", typeof(Visibility), typeof(StopShowingErrorMsgDialog), new UIPropertyMetadata(Visibility.Visible));


        #endregion Bindable properties

        #region Constructor
        /// <summary>
        /// Constructor that takes the text to be displayed as a string
        /// </summary>
        /// <param name="message"></param>
        public StopShowingErrorMsgDialog(string message)
            {
            // Must run first, because textblockConfirmMsg only exists once the XAML has been
            // loaded.
            InitializeComponent();
            textblockConfirmMsg.Text = message;
            }


        /// <summary>
        /// Constructor that takes the text to be displayed as a list formatted text
        /// </summary>
        /// <param name="formattedText"></param>
        public StopShowingErrorMsgDialog(List<Tuple<string, Typeface>> formattedText)
            {
            InitializeComponent();
            // Clears any inline content set in the XAML so that only the supplied runs remain; an
            // empty list leaves the text block empty.
            textblockConfirmMsg.Inlines.Clear();

            foreach (Tuple<string, Typeface> tr in formattedText)
                {
                // Each tuple becomes one Run: Item1 is the text, and weight, family, style and
                // stretch are copied from the Typeface in Item2. For example, ("Error: ", bold
                // typeface) followed by ("file missing", normal typeface) renders a bold prefix
                // followed by normal text.
                Run r = new Run(tr.Item1);
                r.FontWeight = tr.Item2.Weight;
                r.FontFamily = tr.Item2.FontFamily;
                r.FontStyle = tr.Item2.Style;
                r.FontStretch = tr.Item2.Stretch;
                textblockConfirmMsg.Inlines.Add(r);
                }
            }


        /// <summary>
        /// Constructor that takes the text to be displayed as a list formatted text, and specifies whether the stop showing messages button is needed
        /// </summary>
        /// <param name="formattedText"></param>
        /// <param name="useButton"></param>
        public StopShowingErrorMsgDialog(List<Tuple<string, Typeface>> formattedText, bool useButton)
            {
            // Builds the message the same way as the constructor that takes only the formatted
            // list.
            InitializeComponent();
            textblockConfirmMsg.Inlines.Clear();

            foreach (Tuple<string, Typeface> tr in formattedText)
                {
                Run r = new Run(tr.Item1);
                r.FontWeight = tr.Item2.Weight;
                r.FontFamily = tr.Item2.FontFamily;
                r.FontStyle = tr.Item2.Style;
                r.FontStretch = tr.Item2.Stretch;
                textblockConfirmMsg.Inlines.Add(r);
                }
            }

        #endregion Constructor


        #region Command Handlers
        private void commandOK_Executed(object sender, ExecutedRoutedEventArgs e)
            {
            // OK is recorded as YES, the same result as the Yes command.
            this.buttonClicked = DlgResults.YES;
            this.Close();
            }


        private void commandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
            {
            // The result is stored before Close so that it is already set when the window closes.
            this.buttonClicked = DlgResults.CANCEL;
            this.Close();
            }


        private void commandYes_Executed(object sender, ExecutedRoutedEventArgs e)
            {
            this.buttonClicked = DlgResults.YES;
            this.Close();
            }


        private void commandNo_Executed(object sender, ExecutedRoutedEventArgs e)
            {
            this.buttonClicked = DlgResults.NO;
            this.Close();
            }
        #endregion Command Handlers
        }
    }
