/*
 * Decides whether a bound movement class counts as user-added, answering true only when its class
 * number is above 8.
 */
using AlroVex.SI.Data;
using System;
using System.Windows;
using System.Windows.Data;

namespace AlroVex.SI.UI.Classes;

public class IsNewUserClassConverter : IValueConverter
{
    #region code
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        Movement_class value1;
        // Any value that is not a Movement_class, null included, returns Binding.DoNothing, so the
        // binding leaves its target as it was.
        if (value is Movement_class)
        {
            value1 = value as Movement_class;
        }
        else
        {
            return Binding.DoNothing;
        }

        if (value1.MC_class > 8)
        {
            return true;
        }
        else
        {
            // Every number up to 8 ends as false, 1 and 2 included; e.g. 9 gives true, 8 gives
            // false.
            switch (value1.MC_class)
            {
                case 1:
                case 2 :
                    return false;
                default:
                    break;
            }
        }
        return false;
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        throw new NotImplementedException();
    }
    #endregion code
}
