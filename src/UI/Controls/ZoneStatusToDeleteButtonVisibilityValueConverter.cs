using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// Shows the delete button of a configuration list item only while the item is in the network.
    /// </summary>
    public class ZoneStatusToDeleteButtonVisibilityValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool isInNetwork && isInNetwork ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
