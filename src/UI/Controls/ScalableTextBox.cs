/*
 * Widens a TextBox caret by scaling the caret's drawn element horizontally by CaretWidth. After
 * each layout pass, while focus is inside, it walks the visual tree down to the caret. It looks,
 * within limited depth, for the adorner layer, the inner TextBoxView, that view's CaretElement
 * adorner and the CaretSubElement. These parts are matched by runtime type name, and if any step
 * finds nothing it stops without changes.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.UI.Extension;

namespace AlroVex.SI.UI.Controls
{
    public class ScalableTextBox : TextBox
    {
        public ScalableTextBox()
        {
            // The scaling runs on every layout pass and is not set just once.
            LayoutUpdated += new(ScalableTextBox_LayoutUpdated);
        }

        public static DependencyProperty CaretWidthProperty = DependencyProperty.Register("CaretWidth", typeof(double), typeof(ScalableTextBox), new FrameworkPropertyMetadata(1.0, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public double CaretWidth { get => (double)GetValue(CaretWidthProperty); set => SetValue(CaretWidthProperty, value); }

        private void ScalableTextBox_LayoutUpdated(object sender, System.EventArgs e)
        {
            if (!IsKeyboardFocusWithin) return;

            if (this.FindChildren<AdornerLayer>(10).FirstOrDefault() is not AdornerLayer adl) return;

            if (this.FindChildren<FrameworkElement>(fe => fe.GetType().Name == "TextBoxView", 10).FirstOrDefault() is not FrameworkElement fe0) return;

            if (adl.GetAdorners(fe0) is not Adorner[] ads) return;

            if (ads.FirstOrDefault(ce => ce.GetType().Name == "CaretElement") is not Adorner ad) return;

            if (ad.FindChildren<UIElement>(el => el.GetType().Name == "CaretSubElement", 3).FirstOrDefault() is not UIElement ue) return;

            // At the default width of 1, no transform is set, and any earlier transform stays. For
            // example, a width of 2 scales the caret to twice its width.
            if (CaretWidth == 1) return;
            ue.RenderTransform = new ScaleTransform(CaretWidth, 1);
        }
    }
}
