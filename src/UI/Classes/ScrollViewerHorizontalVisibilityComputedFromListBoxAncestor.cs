using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using AlroVex.SI.UI.Extension;

namespace AlroVex.SI.UI.Classes
{
    /// <summary>
    /// Tells whether the horizontal scroll bar of a list box is shown: the value is the list box
    /// or an element inside it; the scroll viewer of that list box (the element itself or its
    /// nearest list box ancestor) gives true when its computed horizontal scroll bar visibility is
    /// Visible, the way the overflow arrow converters test the lane selector's scroll viewer.
    /// </summary>
    public class ScrollViewerHorizontalVisibilityComputedFromListBoxAncestor : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            DependencyObject element = value as DependencyObject;
            while (element != null && !(element is ListBox))
                element = VisualTreeHelper.GetParent(element);

            if (element == null)
                return false;

            ScrollViewer scrollViewer = element.FindChildren<ScrollViewer>(3, 0).FirstOrDefault();
            return scrollViewer != null && scrollViewer.ComputedHorizontalScrollBarVisibility == Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
