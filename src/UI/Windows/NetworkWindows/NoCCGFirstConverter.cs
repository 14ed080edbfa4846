using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using AlroVex.SI.Data;

#nullable disable
namespace AlroVex.SI.UI.Windows.NetworkWindows;

/// <summary>
/// The choices of a site's group combo in Define CCGs: no group (NoCCG, shown blank) first, then
/// the network's groups, so a site can be taken out of its group.
/// </summary>
public class NoCCGFirstConverter : IValueConverter
{
    /// <summary>
    /// The blank no group choice. It is not null, since a ComboBox selects a clicked item only when
    /// it is not null.
    /// </summary>
    public static readonly NetworkCCG NoCCG = new NetworkCCG();

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return new NetworkCCG[] { NoCCG }.Concat((value as IEnumerable<NetworkCCG>) ?? Enumerable.Empty<NetworkCCG>()).ToList();
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}

/// <summary>
/// A site's group in Define CCGs' combo: no group (null) reads as the NoCCG choice, and that
/// choice writes no group.
/// </summary>
public class NoCCGChoiceConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return value ?? NoCCGFirstConverter.NoCCG;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return value == NoCCGFirstConverter.NoCCG ? null : value;
    }
}
