/*
 * Maps a boxed int template type to a fixed English label for site, network or route user report
 * templates. Any other input leaves the binding target unchanged.
 */
using System;
using System.Globalization;
using System.Windows.Data;

using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.Classes
{
    public class UserReportTemplateTypeConverter : IValueConverter
    {
        // Converts from bound parameter to UI control
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            enumSIUserReportTemplateTypes type;
            if (value == null) return Binding.DoNothing;
            // The check lets only boxed ints through, so the unboxing cast to the enum on the next
            // line applies to an int value.
            if (value is not int) return Binding.DoNothing;
            type = (enumSIUserReportTemplateTypes)value;
            switch (type)
            {
                case enumSIUserReportTemplateTypes.SiteUserReportTemplate:
                    return "Site User Report Template";
                case enumSIUserReportTemplateTypes.NetworkUserReportTemplate:
                    return "Network User Report Template";
                case enumSIUserReportTemplateTypes.RouteUserReportTemplate:
                    return "Route User Report Template";
            }
            // An int that matches none of the three types also returns DoNothing, not a label.
            return Binding.DoNothing;
        }

        // Converts from UI control to bound parameter
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
