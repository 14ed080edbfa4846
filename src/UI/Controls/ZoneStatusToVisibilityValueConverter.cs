using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// Shows the selection box of a configuration list item (a zone, network or subnetwork) only
    /// while the item is in the network and is selected or under the mouse. The values are, in
    /// order: IsInNetwork, IsSelected, IsMouseOver.
    /// </summary>
    public class ZoneStatusToVisibilityValueConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            bool[] flags = values.Select(v => v is bool b && b).ToArray();
            bool isInNetwork = flags.Length > 0 && flags[0];
            bool isSelected = flags.Length > 1 && flags[1];
            bool isMouseOver = flags.Length > 2 && flags[2];
            return isInNetwork && (isSelected || isMouseOver) ? Visibility.Visible : Visibility.Collapsed;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
