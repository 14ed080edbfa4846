/*
 * Shows the label for a volume data method number by fetching the matching application resource.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace AlroVex.SI.UI.Classes;

public class VolumeDataMethodConverter : IValueConverter
{
    #region code

    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        int value1 = (int)value;
        // Unlike TryFindResource, FindResource throws when no key matches, e.g. for an unknown
        // method number.
        return Application.Current.FindResource($"dialogtextVolDataMethod_{value1}");
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        throw new NotImplementedException();
    }
    #endregion code
}
