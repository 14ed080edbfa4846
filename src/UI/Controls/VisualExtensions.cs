using System.Windows;
using System.Windows.Markup;

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// Copies of shared visual resources, so one resource can be placed on a canvas more than once.
    /// </summary>
    public static class VisualExtensions
    {
        /// <summary>
        /// A deep copy of the element, written out as XAML and read back.
        /// </summary>
        public static T Clone<T>(this T element) where T : UIElement
        {
            if (element == null) return null;
            return (T)XamlReader.Parse(XamlWriter.Save(element));
        }
    }
}
