using System;
using System.Globalization;
using System.Windows.Data;
using AlroVex.GUIResources.Classes;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.Classes
{
    /// <summary>
    /// The icon of a site from its type and subtype (in that order); the parameter 0 asks for the
    /// icon of a site volume bin instead. A first value that is no site type gives no icon.
    /// </summary>
    public class SitetypeToImageSourceConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (parameter is int p && p == 0)
                return SvgHelper.GetSiteVolumeBinIcon();
            if (values == null || values.Length == 0 || values[0] == null)
                return null;
            if (values[0] is enumSIIntersectionTypes siteType)
                return SvgHelper.GetSiteTypeIcon(siteType);
            if (values[0] is int siteTypeNumber)
                return SvgHelper.GetSiteTypeIcon((enumSIIntersectionTypes)siteTypeNumber);
            return null;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
