/*
 * Two one-way converters take a model signature string and look up the matching model through
 * SIResourceManager.GetModel. The first returns the Hcm value of that model's site. The second
 * returns true when the site's Units equals the Metric enum value. A null or non-string value
 * returns Binding.DoNothing, and ConvertBack is not supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.Classes
{
    public class ModelSignatureToModelSiteHCMConverter : IValueConverter
    {
        // Converts from bound parameter to UI control
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null) return Binding.DoNothing;

            var model = value as string;
            if (model == null) return Binding.DoNothing;

            var md = SIResourceManager.GetModel(model);
            // The value is passed to the binding as it is, with no formatting.
            return md.ModelSite.Hcm;
        }

        // Converts from UI control to bound parameter
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public class ModelSignatureIsMetricUnitsConverter : IValueConverter
    {
        // Converts from bound parameter to UI control
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null) return Binding.DoNothing;

            var model = value as string;

            if (model == null) return Binding.DoNothing;

            var md = SIResourceManager.GetModel(model);
            // Units is stored as an int, so it is compared with the enum cast to int.
            return md.ModelSite.Units == (int)enumUnits.Metric;
        }

        // Converts from UI control to bound parameter
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
