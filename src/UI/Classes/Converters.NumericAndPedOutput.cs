using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;

namespace AlroVex.SI.UI.Classes
{
    #region Item visibility

    public class Movement_peds_OutputConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var leg = value as Leg ;
            // Returns null when there is no leg or no most recent output set, so the bound list
            // shows nothing.
            if (leg == null || leg.Site.Outputset_Mostrecent == null)
            {
                return null;
            }

            // LX movements are never listed; only movements whose origin is this leg are kept, in
            // the order of SortedOutputMovementPeds.
            var items = leg.Site.Outputset_Mostrecent.SortedOutputMovementPeds.Where(omp => omp.Origin == leg.Orientation && omp.Type != EnumMovementType.LX).ToList();

            // SingleOrDefault throws if a leg has more than one flare crossing movement; zero
            // gives null and skips the reordering below.
            Output_movement_ped flaredItem = items.SingleOrDefault(po => po.Type == EnumMovementType.FlareCrossing);
            // For drive-on-left sites the flare crossing is moved to the front of the list before
            // any reversal, so on Left1..Left4 legs it ends up last.
            if (leg.Site.Driveonleft && flaredItem != null)
            {
                items.Remove(flaredItem);
                items.Insert(0, flaredItem);
            }

            // This range test relies on Left1 through Left4 being declared consecutively in
            // EnumMovementLocation; legs outside that range keep the sorted order.
            if (leg.Orientation < EnumMovementLocation.Left1 || leg.Orientation > EnumMovementLocation.Left4)
            {
                return items.ToArray();
            }

            // Legs from Left1 to Left4 show their pedestrian movements in the opposite order to
            // the source sorting.
            items.Reverse();

            return items.ToArray();
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
    #endregion

    #region Numeric converters

    /// <summary>
    /// Converts a numeric value into the result of subtracting a parameter value from it. Both values are read as doubles and a double value is returned.
    /// </summary>
    public class SubtractConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            double initialValue ;
            double paramValue ;
            // A null value or parameter throws on ToString before TryParse runs. TryParse uses the
            // current thread culture, not the culture argument, so "1,5" and "1.5" parse
            // differently by locale.
            if (double.TryParse(value.ToString(), out initialValue) && double.TryParse(parameter.ToString(), out paramValue))
            {
                return initialValue - paramValue;
            }
            // DoNothing leaves the target unchanged instead of showing an error value when either
            // side does not parse.
            return Binding.DoNothing;
        }

        /// <summary>
        ///  Converts a value. 
        /// </summary>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        /// <param name="value">The value that is produced by the binding target.</param><param name="targetType">The type to convert to.</param><param name="parameter">The converter parameter to use.</param><param name="culture">The culture to use in the converter.</param>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            double initialValue ;
            double paramValue ;
            if (double.TryParse(value.ToString(), out initialValue) && double.TryParse(parameter.ToString(),out paramValue))
            {
                // ConvertBack adds the parameter back, so a value of 7 with parameter 2 shows as 5
                // and is written back as 7.
                return initialValue + paramValue;
            }
            return Binding.DoNothing;
        }
    }

    /// <summary>
    /// Takes in two numeric values in the form of a MultiBinding and returns -1 if the first value is LESS THAN the second, returns 0 if the two are EQUAL and returns 1 if the first value is GREATER THAN the second
    /// </summary>
    public class NumericComparisonConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            switch (values.Count())
            {
                case 2:
                    object value1 = values[0];
                    // Both values must have the same boxed type; an int paired with a double falls
                    // through every branch and returns DoNothing.
                    if (value1 is int)
                    {
                        var i1 = (int)value1;
                        var value2 = values[1];
                        if (value2 is int)
                        {
                            var i2 = (int)value2;

                            if (i1 == i2)
                            {
                                return 0;
                            }
                            if (i1 > i2)
                            {
                                return 1;
                            }
                            return -1;
                        }
                    }

                    object value3 = values[0];
                    if (value3 is float)
                    {
                        var f1 = (float)value3;
                        var value4 = values[1];
                        if (value4 is float)
                        {
                            var f2 = (float)value4;

                            // Values closer than 0.00001 count as equal, so 1.000001f and
                            // 1.000005f compare as 0.
                            if (f1 == f2 || Math.Abs(f1 - f2) < 0.00001f)
                            {
                                return 0;
                            }
                            if (f1 > f2)
                            {
                                return 1;
                            }
                            return -1;
                        }
                    }

                    object value5 = values[0];
                    if (value5 is double)
                    {
                        var d1 = (double)value5;
                        var value6 = values[1];
                        if (value6 is double)
                        {
                            var d2 = (double)value6;

                            // Same tolerance for doubles: 2.0 and 2.000009 return 0, while 2.0 and
                            // 2.00002 return -1.
                            if (d1 == d2 || Math.Abs(d1 - d2) < 0.00001)
                            {
                                return 0;
                            }
                            if (d1 > d2)
                            {
                                return 1;
                            }
                            return -1;
                        }
                    }

                    // Parameters are not numeric or not of the same type
                    return Binding.DoNothing;

                default:
                    return Binding.DoNothing;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Round a numeric value to the specified number of decimals 
    /// </summary>
    public class RoundingConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            int decimalplaces = 0;

            // Only a boxed int parameter sets the decimal places; a string parameter from XAML
            // stays 0, so values are rounded to whole numbers.
            if (parameter is int)
            {
                decimalplaces = (int)parameter;
            }

            try
            {
                // Math.Round uses banker's rounding by default: 2.5 gives 2 and 3.5 gives 4.
                // Math.Round throws for decimal places outside 0..15, and that is caught here too.
                return Math.Round(System.Convert.ToDouble(value), decimalplaces);
            }
            catch
            {
                return Binding.DoNothing;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    #endregion

    #region Visibility converters

    /// <summary>
    /// Determines whether the user can select this movement "as opposed" ie. as the basis for a given results display, eg.conflict analysis results
    /// </summary>
    public class AllowSelectionAsOpposedMovementConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var m = value as Movement_vehicle_od;

            if (m == null)
            {
                return Binding.DoNothing;
            }

            // The checks run in order and the first true result wins; sign-controlled sites that
            // are not all-way stop always allow selection.
            if (m.Site.IsSignControlled && !m.Site.IsAWS)
            {
                return true;
            }

            if (m.HasNonContinuousControl)
            {
                return true;
            }

            // Movements with neither kind of control are selectable; only purely
            // continuous-control movements depend on the site being a segment.
            if (!m.HasContinuousControl)
            {
                return true;
            }

            return m.Site.IsSegment;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Converts the movement display column order setting into a bool value for use in TOD movements control visibility 
    /// </summary>
    public class BooleanToMovementDisplayColumnOrderConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            switch (value)
            {
                case null:
                    return Binding.DoNothing;
                case enumSIMovementDisplayColumnOrder movementDisplayOrder:
                    switch (movementDisplayOrder)
                    {
                        // Flip maps to false and NoFlip to true; ConvertBack uses the same pairing
                        // so the round trip keeps the setting.
                        case enumSIMovementDisplayColumnOrder.Flip:
                            return false;
                        case enumSIMovementDisplayColumnOrder.NoFlip:
                            return true;

                        default:
                            return Binding.DoNothing;
                    }

                default:
                    return Binding.DoNothing;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Non-bool input, including null, leaves the bound setting unchanged.
            if (!(value is bool)) return Binding.DoNothing;

            if ((bool)value)
            {
                return enumSIMovementDisplayColumnOrder.NoFlip;
            }

            return enumSIMovementDisplayColumnOrder.Flip;
        }
    }
    #endregion
}
