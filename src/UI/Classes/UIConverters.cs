/*
 * Converters for WPF bindings that turn booleans, integer codes and an enum into visibility values
 * or display text. Most build a resource key from numeric codes and look it up with
 * TryFindResource on the running application, so the text comes from whatever resource
 * dictionaries are loaded. Unmatched codes fall back to an empty string. The multi-value
 * converters read their inputs by position, so the binding must supply the values in the order
 * each Convert expects. Only the visibility converter supports ConvertBack; the others throw
 * NotSupportedException when a binding writes back.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Data;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.Classes
{
    /// <summary>
    /// Hides the target when the bound value is true. Any other value, including false, null or a
    /// non-bool, leaves it visible.
    /// </summary>
    public class BooleanToVisibilityConverterInverted_Collapsed : IValueConverter
    {
        // convert the Bool to Visibility   
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The `as bool?` cast yields null for null or non-bool input, and null never equals
            // true, so those cases fall to Visible.
            return (value as bool?) == true ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Returns true only for Visibility.Visible. Hidden, Collapsed or any non-Visibility
            // value gives false.
            return value is System.Windows.Visibility && ((System.Windows.Visibility)value) == System.Windows.Visibility.Visible;
        }
    }

    public class SiteTypeIntToStrConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            object enumVal = string.Empty;

            // The code becomes part of the key, so a value of 3 looks up "enumIntersectionType_3".
            // TryFindResource returns null when no resource has that key, which the check below
            // turns into an empty string.
            enumVal = System.Windows.Application.Current.TryFindResource(string.Format("enumIntersectionType_{0}", (int)value));

            if (enumVal != null)
                return enumVal.ToString();

            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Not used, but required in IValueConverter object
            throw new NotSupportedException();
        }
    }

    public class SiteTypeIntToStrMultiConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Both type checks must pass before either value is cast. If values[0] is not the
            // intersection enum or values[1] is not a bool, the result is an empty string.
            if ((values[0] is AlroVex.SI.Resources.enumSIIntersectionTypes) && (values[1] is bool))
            {
                object res;

                // HCM variant of site type 2
                if (((bool)values[1]) == true && (int)values[0] == 2)
                {
                    res = System.Windows.Application.Current.TryFindResource(string.Format("enumIntersectionType_{0}_HCM", (int)values[0]));
                }

                else
                {
                    res = System.Windows.Application.Current.TryFindResource(string.Format("enumIntersectionType_{0}", (int)values[0]));
                }

                if (res != null)
                    return res.ToString();
            }
            return string.Empty;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // Not used, but required in IValueConverter object
            throw new NotSupportedException();
        }
    }
    
    public class MovTypeNameMultiConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Both values are unboxed straight to int, so each binding must deliver a boxed int.
            // Anything else throws here.
            int movType = (int)values[0];
            int signType = (int)values[1];

            // Type 0 picks text by sign code 0, 2, 4 or 6, and any other sign code breaks out to
            // the empty string. Type 1 ignores the sign code. Unlike the site type converters, the
            // resource object is returned as found, so a missing key yields null rather than an
            // empty string.
            switch (movType)
            {
                case 0:
                    switch (signType)
                    {
                        case 0: return System.Windows.Application.Current.TryFindResource("dialogtextModelDefaultsGapAcceptanceMovementUTurn");
                        case 2: return System.Windows.Application.Current.TryFindResource("dialogtextModelDefaultsGapAcceptanceMovementLeftTurn");
                        case 4: return System.Windows.Application.Current.TryFindResource("dialogtextModelDefaultsGapAcceptanceMovementThrough");
                        case 6: return System.Windows.Application.Current.TryFindResource("dialogtextModelDefaultsGapAcceptanceMovementRightTurn");
                    }
                    break;
                case 1:
                    return System.Windows.Application.Current.TryFindResource("dialogtextModelDefaultsGapAcceptanceMovementSlip");
            }
            return string.Empty;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // Not used, but required in IValueConverter object
            throw new NotSupportedException();
        }
    }

    public class MovTypeNameTWSCMultiConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            int movGroupType = (int)values[0];
            int movType = (int)values[1];

            // Groups 0 and 2 choose text by movement code, while groups 1 and 3 return one fixed
            // text whatever the code. Group 2 has no case for code 4, so group 2 with code 4 falls
            // through to the empty string, as do unknown groups.
            switch (movGroupType)
            {
                case 0:
                    switch (movType)
                    {
                        case 0: return System.Windows.Application.Current.TryFindResource("dialogtextModelDefaultsGapAcceptanceMovementMinorUTurn");
                        case 2: return System.Windows.Application.Current.TryFindResource("dialogtextModelDefaultsGapAcceptanceMovementMinorLeftTurn");
                        case 4: return System.Windows.Application.Current.TryFindResource("dialogtextModelDefaultsGapAcceptanceMovementMinorThrough");
                        case 6: return System.Windows.Application.Current.TryFindResource("dialogtextModelDefaultsGapAcceptanceMovementMinorRight");
                    }
                    break;
                case 1:
                    return System.Windows.Application.Current.TryFindResource("dialogtextModelDefaultsGapAcceptanceMovementMinorSlip");
                case 2:
                    switch (movType)
                    {
                        case 0: return System.Windows.Application.Current.TryFindResource("dialogtextModelDefaultsGapAcceptanceMovementMajorUTurn");
                        case 2: return System.Windows.Application.Current.TryFindResource("dialogtextModelDefaultsGapAcceptanceMovementMajorLeft");
                        case 6: return System.Windows.Application.Current.TryFindResource("dialogtextModelDefaultsGapAcceptanceMovementMajorRight");
                    }
                    break;
                case 3:
                    return System.Windows.Application.Current.TryFindResource("dialogtextModelDefaultsGapAcceptanceMovementMajorSlip");
            }

            // no match found, so empty return
            return string.Empty;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // Not used, but required in IValueConverter object
            throw new NotSupportedException();
        } 
    }

    /// <summary>
    /// Returns fixed English text rather than a resource lookup. The value is unboxed to bool, so a
    /// null or non-bool binding value throws.
    /// </summary>
    public class PedestrianArrowTooltipConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            StringBuilder sbTT;

            bool isPedestrianMov = (bool)value;
            sbTT = new StringBuilder();

            if (isPedestrianMov == true)
            {
                sbTT.Append("Pedestrian Movement");
            }
            else
            {
                sbTT.Append("Stopped Pedestrian Movement");
            }

            return sbTT.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Not used, but required in IValueConverter object
            throw new NotSupportedException();
        }
    }

    public class PriorityPedestrianArrowTooltipConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            StringBuilder sbTT;

            // Unboxing requires a bool here; null or any other type throws before any text is
            // built.
            bool isPriorityPedMov = (bool)value;
            sbTT = new StringBuilder();

            // The prefix is the only difference between the two outcomes. True gives "Opposing
            // Pedestrian Movement" and false gives "Pedestrian Movement".
            if (isPriorityPedMov == true)
            {
                sbTT.Append("Opposing ");
            }

            sbTT.Append("Pedestrian Movement");
            return sbTT.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Not used, but required in IValueConverter object
            throw new NotSupportedException();
        }
    }
}
