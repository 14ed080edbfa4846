using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using AlroVex.SI.Data;

namespace AlroVex.SI.UI.Classes;

/// <summary>
/// Gives the leg of the site (the second value) with the orientation of the volume set's leg (the
/// first value), whose movements a set's volume display shows the set's volumes of.
/// </summary>
public class SiteVolumeLegToLegConverter : IMultiValueConverter
{
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        return values[0] is SiteVolumeLeg leg && values[1] is Site site ? site.SortedLegs.FirstOrDefault(l => l.Orientation == leg.Orientation) : null;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
