using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace AlroVex.SI.UI.Classes
{
    /// <summary>
    /// Shows an element while the bound option equals Expectation and hides it (keeping its place)
    /// otherwise.
    /// </summary>
    public class OptionVisibilityConverter : IValueConverter
    {
        public bool Expectation { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool b && b == Expectation ? Visibility.Visible : Visibility.Hidden;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
