/*
 * Maps an integer source option to a radio-button checked state and back, comparing it with the
 * option number given as a string converter parameter.
 */
using System;
using System.Globalization;
using System.Windows.Data;

#nullable disable
namespace AlroVex.SI.UI.Windows.NetworkWindows;

public class SourceOptionToBoolConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return value is int option && int.TryParse(parameter as string, out int expected) && option == expected;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // An unchecked button returns Binding.DoNothing, so only the button being checked writes
        // its option.
        if (value is bool isChecked && isChecked && int.TryParse(parameter as string, out int option))
            return option;
        return Binding.DoNothing;
    }
}
