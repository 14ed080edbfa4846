/*
 * Converters that turn a leg orientation, passed as a boxed int, into layout values for a WPF user
 * control. The two single-value size-group converters split the values between them: 2 and 6 get a
 * column size-group name, and every other value gets a row size-group name. The two multi-value
 * converters also read a leg whose site's drive-on-left flag mirrors the alignment they pick. The
 * first converter maps the orientation enum to a bool that the Invert property can flip. All
 * converters work one way only, and their ConvertBack throws.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Globalization;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.Controls
{

    #region Converters for user controls

    /// <summary>
    /// This Converter is used for the InOutFLow control, IN and OUT columns
    /// </summary>

    class OrientationToReverseConverter_InOutFlow : DependencyObject, IValueConverter
    {
        /// <summary>
        /// Registered with null metadata, so Invert defaults to false.
        /// </summary>
        public static DependencyProperty InvertProperty = DependencyProperty.Register("Invert",
                                                                                  typeof(bool),
                                                                                  typeof(OrientationToReverseConverter_InOutFlow),
                                                                                  null);
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value is unboxed to int before the enum cast, so a boxed value of any other type
            // throws InvalidCastException. Orientations in neither group fall through and return
            // false whatever Invert is.
            switch (((enumSILegOrientations)((int)value)))
            {
                case enumSILegOrientations.NS_East:
                case enumSILegOrientations.NS_West:
                case enumSILegOrientations.EW_North:
                case enumSILegOrientations.EW_South:
                    return !Invert;

                case enumSILegOrientations.EW_West:
                case enumSILegOrientations.EW_East:
                case enumSILegOrientations.NS_North:
                case enumSILegOrientations.NS_South:
                    // This yields the Invert value itself, so the two groups always give opposite
                    // results.
                    return Invert ? true : false;
            }
            return false;
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
        /// <summary>
        /// Backed by the dependency property so that XAML can set or bind it.
        /// </summary>
        public bool Invert
        {
            get { return (bool)GetValue(InvertProperty); }
            set { SetValue(InvertProperty, value); }
        }
    }

    internal class OrientationToRowSizeGroupConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            int result = (int)value;

            // For example, 3 with parameter "Leg" gives "LegRowSizeGroup", and a null parameter
            // gives just "RowSizeGroup".
            if (result == 2 || result == 6)
                return null;

            return (parameter ?? "").ToString() + "RowSizeGroup";

        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

    }

    internal class OrientationToColumnSizeGroupConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            int result = (int)value;
            // This is the mirror of the row converter, so each orientation value gets exactly one
            // of the two group names.
            if (result == 2 || result == 6)
                return (parameter ?? "").ToString() + "ColumnSizeGroup";
            return null;
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    internal class OrientationToStackPanelVerticalAlignmentConverter : System.Windows.Data.IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // values[0] is the leg and values[1] the orientation; with a null leg, driveonleft
            // stays false and the right-hand layout applies.
            var leg = (SI.Data.Leg)values[0];
            int result = (int)values[1];
            bool driveonleft = false;

            if (leg != null)
            {
                driveonleft = leg.Site.Driveonleft;
            }

            // Values 2 and 6 mirror each other, and drive-on-left swaps them: 2 gives Top normally
            // but Bottom on a drive-on-left site.
            if (result == 2)
            {
                if (driveonleft)
                {
                    return VerticalAlignment.Bottom;
                }
                else
                {
                    return VerticalAlignment.Top;
                }
            }
            else
                if (result == 6)
                {
                    if (driveonleft)
                    {
                        return VerticalAlignment.Top;
                    }
                    else
                    {
                        return VerticalAlignment.Bottom;
                    }
                }
                else
                {
                    // Every value other than 2 and 6 is centred vertically.
                    return VerticalAlignment.Center;
                }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    internal class OrientationToStackPanelHorizontalAlignmentConverter : System.Windows.Data.IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var leg = (SI.Data.Leg)values[0];
            int result = (int)values[1];
            bool driveonleft = false;

            if (leg != null)
            {
                driveonleft = leg.Site.Driveonleft;
            }

            // Values 0, 1 and 7 align Right when driving on the right; 3, 4 and 5 take the
            // opposite side. Drive-on-left swaps both groups, so with drive-on-left 0 gives Left.
            switch (result)
            {
                case 0:
                case 1:
                case 7:
                    return driveonleft ? HorizontalAlignment.Left : HorizontalAlignment.Right;
                case 3:
                case 4:
                case 5:
                    return driveonleft ? HorizontalAlignment.Right : HorizontalAlignment.Left;
                default:
                    // This covers 2 and 6 among others, which the vertical converter places at Top
                    // or Bottom instead.
                    return HorizontalAlignment.Center;
            }

        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
    #endregion //Converters for user controls
}
