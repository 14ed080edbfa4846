using System.Windows;

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// The help topic of a window or control: the help command of a dialog shows the topic its
    /// window holds.
    /// </summary>
    public static class HelpProvider
    {
        public static readonly DependencyProperty HelpStringProperty =
            DependencyProperty.RegisterAttached("HelpString", typeof(string), typeof(HelpProvider));

        public static void SetHelpString(DependencyObject element, string value)
        {
            element.SetValue(HelpStringProperty, value);
        }
    }
}
