using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using AlroVex.SI.Data;

#nullable disable
namespace AlroVex.SI.UI.Windows.NetworkWindows;

/// <summary>
/// The choices of a site's group combo in Define CCGs: no group (null, shown blank) first, then
/// the network's groups, so a site can be taken out of its group.
/// </summary>
public class NoCCGFirstConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return new NetworkCCG[] { null }.Concat((value as IEnumerable<NetworkCCG>) ?? Enumerable.Empty<NetworkCCG>()).ToList();
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
