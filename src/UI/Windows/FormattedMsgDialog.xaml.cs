/*
 * Shows a message built from text pieces that each carry their own typeface, and stores which
 * button closed it in buttonClicked before closing. IconVisibility lets a caller hide the icon,
 * which is visible by default.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Windows
{
    /// <summary>
    /// Interaction logic for FormattedMsgDialog.xaml
    /// </summary>
    public partial class FormattedMsgDialog : GeneralPurposeModelDialog
    {
        public static readonly DependencyProperty IconVisibilityProperty =
            DependencyProperty.Register("IconVisibility", typeof(Visibility), typeof(FormattedMsgDialog),
            new UIPropertyMetadata(Visibility.Visible));
        public Visibility IconVisibility
        {
            get { return (Visibility)GetValue(IconVisibilityProperty); }
            set { SetValue(IconVisibilityProperty, value); }
        }

        // Constructor with formatted text.
        public FormattedMsgDialog(List<Tuple<string, Typeface>> formattedText, String title)
        {
            InitializeComponent();

            // Check if title argument is null.
            if (title != null)
            {
                // A null title leaves the title set in markup unchanged.
                Title = title;
            }

            textblockConfirmMsg.Inlines.Clear();
            // The inlines are cleared first so only the given pieces appear, one Run per tuple in
            // list order; weight, family, style and stretch come from the Typeface, while size and
            // color stay those of the text block.
            foreach (var text in formattedText)
            {
                var temp = new Run(text.Item1);
                temp.FontWeight = text.Item2.Weight;
                temp.FontFamily = text.Item2.FontFamily;
                temp.FontStyle = text.Item2.Style;
                temp.FontStretch = text.Item2.Stretch;

                textblockConfirmMsg.Inlines.Add(temp);
            }
        }

        private void commandOK_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // OK stores the same YES result as the Yes button, so a caller cannot tell the two
            // apart.
            buttonClicked = DlgResults.YES;
            Close();
        }

        private void commandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            buttonClicked = DlgResults.CANCEL;
            Close();
        }

        private void commandYes_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            buttonClicked = DlgResults.YES;
            Close();
        }

        private void commandNo_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            buttonClicked = DlgResults.NO;
            Close();
        }
    }
}
