/*
 * Tells a multi-binding whether the second bound item is in the first, a site volume bin list;
 * anything else leaves the target unchanged.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using AlroVex.SI.Data;

namespace AlroVex.SI.UI.Classes;

public class ItemInListConverter : IMultiValueConverter
{
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        if (values[0] is List<SiteVolumeBin> list && values[1] is object item)
        {
            // The object-typed LINQ Contains compares items with each bin's Equals.
            return
                list.Contains<object>(item);
        }
        else
        {
            return Binding.DoNothing;
        }
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
