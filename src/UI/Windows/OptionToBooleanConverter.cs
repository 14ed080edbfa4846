namespace AlroVex.SI.UI.Windows;
using System;
using System.Globalization;
using System.Windows.Data;


/// <summary>
/// Converts an option value to the checked state of the radio button standing for the option given as parameter
/// </summary>
public class OptionToBooleanConverter : IValueConverter {

  public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {

    if (value == null || parameter == null) return false;

    return System.Convert.ToInt32(value, culture) == System.Convert.ToInt32(parameter, culture);

  }


  public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {

    // Only a radio button that becomes checked writes its option back. Unchecking returns
    // DoNothing, so the other button in the group keeps the value it set. An enum option is
    // written back as its enum value, since the binding does not turn a number into an enum.
    if (value is bool b && b && parameter != null) return targetType.IsEnum ? Enum.ToObject(targetType, System.Convert.ToInt32(parameter, culture)) : System.Convert.ToInt32(parameter, culture);

    return Binding.DoNothing;

  }
}
