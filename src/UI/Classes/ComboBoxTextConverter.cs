/*
 * WPF value converters that turn settings objects and integers into display values for bindings. A
 * report option yields a short name, either read from the option object or looked up as an
 * application resource keyed by its movement class. A PDF naming item number is looked up as a
 * resource in the same way. A page size is cast between int and PdfSharp.PageSize in both
 * directions, which is the only reverse conversion these converters support.
 */
using System;
using System.Windows.Data;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.Classes
{
    public class ReportOptionToShortNameConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            switch (value)
            {
                case Options_MovementDisplay ResMovDisplay:
                    // The movement display option keeps its short name one level deeper, on its
                    // own ResMovDisplay member, unlike the trip display option.
                    return ResMovDisplay.ResMovDisplay.DisplayShortName;
                case Options_AssignODTripDisplay AssignODTripDisplay:
                    return AssignODTripDisplay.DisplayShortName;
                case Options_StandardReportMC MovementClass:
                    // For example, MC_class 2 looks up key "mc_shortname_assign_2".
                    // TryFindResource returns null for a missing key, so the binding gets null
                    // rather than "-".
                    return System.Windows.Application.Current.TryFindResource($"mc_shortname_assign_{MovementClass.MC_class}");
                default:
                    // Null and any unrecognised option type show a dash.
                    return "-";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }


    public class OutputPDFNamingItemIntToStrConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The value must unbox as int; null or another boxed type throws here.
            return System.Windows.Application.Current.TryFindResource($"enumSIUserSettingOutputPDFNamingItems_{(int)value}");
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }


    public class IntToPageSizeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return (PdfSharp.PageSize)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return (int)value;
        }
    }
}
