using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using AlroVex.GUIResources;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.Classes
{
    /// <summary>
    /// The bound value must be a boxed int; a null or any other type throws on the cast.
    /// </summary>
    public class PerfMeasureIntToStrConverter : IValueConverter
    {
        // Converts from bound parameter to UI control
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // For example, measure 3 looks up the resource key
            // "dialogtextPhasingTimingPerfMeasure_3"; a missing key gives an empty string.
            var res = Application.Current.TryFindResource(string.Format("dialogtextPhasingTimingPerfMeasure_{0}", (int)value));
            return res != null ? res.ToString() : "";
        }

        // Converts from UI control to bound parameter
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public class MovDisplayGroupIntToStrConverter : IValueConverter
    {
        // Converts from bound parameter to UI control
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var id = (int)value;
            // First throws when no group has this id, so the id must exist in the sorted options;
            // "N/A" covers only a group whose name is null.
            var res = UserSettingsManager.SortedOptions_MovementDisplayGroups.First(grp => grp.MovementDisplayGroup_id == id).Name;
            return res != null ? res.ToString() : "N/A";
        }

        // Converts from UI control to bound parameter
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public class DetailedOutputGroupIntToStrConverter : IValueConverter
    {
        // Converts from bound parameter to UI control
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var id = (int)value;
            // First throws when no group has this id; "N/A" only replaces a null group name.
            var res = UserSettingsManager.SortedOptions_DetailedTablesGroups.First(grp => grp.GroupID == id).GroupName;
            return res != null ? res.ToString() : "N/A";
        }

        // Converts from UI control to bound parameter
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public class ReportIDIntToStrConverter : IValueConverter
    {
        // Converts from bound parameter to UI control
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var id = (int)value;
            // For example, id 12 looks up "reportStandardTabHeaderFullTitle_12"; a missing key or
            // a non-string resource gives "N/A".
            var res = Application.Current.TryFindResource("reportStandardTabHeaderFullTitle_"+id.ToString()) as string;
            return res != null ? res.ToString() : "N/A";
        }

        // Converts from UI control to bound parameter
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
