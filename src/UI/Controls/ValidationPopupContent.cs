/*
 * A content control whose string Text property is registered as attached, so GetText and SetText
 * can place it on any element and the instance Text wrapper reads the same property. The static
 * constructor makes default style lookup use a style keyed by this type.
 */
using System.Windows;
using System.Windows.Controls;

namespace AlroVex.SI.UI.Controls
{
    public class ValidationPopupContent : ContentControl
    {
        /// <summary>
        /// The default is an empty string, so elements that never set the property read "" rather
        /// than null.
        /// </summary>
        public static readonly DependencyProperty TextProperty = DependencyProperty.RegisterAttached("Text", typeof(string), typeof(ValidationPopupContent), new UIPropertyMetadata(string.Empty));

        public static string GetText(DependencyObject obj)
        {
            return (string)obj.GetValue(TextProperty);
        }

        public static void SetText(DependencyObject obj, string value)
        {
            obj.SetValue(TextProperty, value);
        }

        static ValidationPopupContent()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ValidationPopupContent), new FrameworkPropertyMetadata(typeof(ValidationPopupContent)));
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }
    }
}
