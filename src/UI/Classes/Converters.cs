/*
 * Holds WPF binding converters that turn view-model values into tooltip text, visibility, image
 * sources, lane numbers and match flags for the UI. The classes are independent of one another and
 * keep no state, so one instance can serve many bindings. The tooltip multi-value converters
 * return null when any input is still DependencyProperty.UnsetValue, while the other converters
 * cast or test their inputs in their own ways. Every ConvertBack throws NotImplementedException,
 * so these converters only suit one-way bindings.
 */
using System;
using System.Linq;
using System.Text;
using System.Diagnostics;
using System.Windows;
using System.Windows.Data;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using System.Globalization;
using System.Diagnostics.CodeAnalysis;

namespace AlroVex.SI.UI.Classes
{
    /// <summary>
    /// Builds the tooltip for a vehicle movement arrow from seven flags and an optional ordinal.
    /// For example, highlighted, running, opposed, undetected and phase-transition all true with
    /// ordinal "2" give "Opposed Running Movement (Undetected, Phase Transition) (2)".
    /// </summary>
    public class VehicleArrowTooltipConverter : System.Windows.Data.IMultiValueConverter
    {
        [SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "Follows IValueConverter signature")]
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // values contains: [0] highlighted, [1] running, [2] opposed, [3] TurnONRedInd,
            // [4] undetected, [5] PhaseTransition, [6] OtherMCsRunning,
            // [7] operatingOrdinal (optional)

            if (values.Any((v) => { return v == DependencyProperty.UnsetValue; }))
                return null;

            // The casts need at least seven values with bool in slots 0 to 6; a shorter array
            // throws IndexOutOfRangeException and a non-bool value throws InvalidCastException.
            bool highlighted = (bool)values[0];
            bool isRunning = (bool)values[1];
            bool isOpposed = (bool)values[2];
            bool TurnOnRedInd = (bool)values[3];
            bool undetectedInd = (bool)values[4];
            bool phaseTransitionInd = (bool)values[5];
            bool otherMCsRunning = (bool)values[6];
            string operatingOrdinal = "";
            // The ordinal is read only when there are exactly eight values, so an array of nine or
            // more gets no ordinal.
            if (values.Length == 8)
                operatingOrdinal = " (" + (string)values[7] + ")";

            // A non-highlighted arrow only reports whether other MCs are running, and all its own
            // movement flags are ignored.
            if (!highlighted)
            {
                if (otherMCsRunning)
                    return "Other MCs Running" + operatingOrdinal;

                return "Other MCs Stopped" + operatingOrdinal;
            }

            var type = new StringBuilder();

            // Running takes precedence over Turn On Red, and the opposed flag only matters while
            // running.
            if (isRunning)
            {
                if (isOpposed)
                    type.Append("Opposed ");

                type.Append("Running");
            }
            else if (TurnOnRedInd)
                type.Append("Turn On Red ");
            else
                type.Append("Stopped");

            // " Movement" is appended in every highlighted case, whichever state word came before
            // it.
            type.Append(" Movement");

            // The parenthesised suffix appears only when at least one of the two indicators is
            // set.
            if (undetectedInd || phaseTransitionInd)
            {
                type.Append(" (");

                if (undetectedInd)
                    type.Append("Undetected");

                // The separator is added only when both indicators are set, which gives
                // "(Undetected, Phase Transition)".
                if (undetectedInd && phaseTransitionInd)
                    type.Append(", ");

                if (phaseTransitionInd)
                    type.Append("Phase Transition");

                type.Append(")");
            }

            type.Append(operatingOrdinal);

            return type.ToString();
        }

        [SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "Follows IValueConverter signature")]
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Builds the tooltip for a priority-vehicle arrow by comparing the arrow's own movement with
    /// the opposing movement of a priority-vehicle entry.
    /// </summary>
    public class PriorityVehicleArrowTooltipConverter : System.Windows.Data.IMultiValueConverter
    {
        [SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "Required.  Follows IValueConverter signature")]
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // values contains: [0] highlighted, [1] MovementVehOD, [2] opposingmovement_vehicle from priorityvehicles

            if (values.Any((v) => { return v == DependencyProperty.UnsetValue; }))
                return null;

            bool highlighted = (bool)values[0];

            // A null in slot 2 passes this cast but makes the property access on the next line
            // throw NullReferenceException.
            Movement_vehicle_od movementVehOD = (Movement_vehicle_od)values[1];
            Opposingmovement_vehicle opposingmovement_vehicle = (Opposingmovement_vehicle)values[2];

            var type = new StringBuilder();

            // This is a reference-identity test, so a separate object holding the same data counts
            // as not opposed.
            if (ReferenceEquals(movementVehOD, opposingmovement_vehicle.OpposingMovementVehOD))
                type.Append("Opposed ");
            else
            {
                // The highlight flag only affects the non-opposed wording, for example "Not
                // Opposing Movement (id)" when not highlighted.
                if (!highlighted)
                    type.Append("Not ");

                type.Append("Opposing ");
            }

            type.Append("Movement");
            // The id shown is always that of the opposing movement, not of the movement passed in
            // slot 1.
            type.Append(" (" + opposingmovement_vehicle.OpposingMovementVehOD.Display_od_id + ")");
            return type.ToString();
        }

        [SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "Required.  Follows IValueConverter signature")]
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Labels a dummy movement arrow by whether the bound flag says it exists.
    /// </summary>
    public class DummyArrowTooltipConverter : System.Windows.Data.IValueConverter
    {
        [SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "Required.  Follows IValueConverter signature")]
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value must be a boxed bool; null throws NullReferenceException and other types
            // throw InvalidCastException.
            if (!(bool)value)
                return "Dummy Movement (does not exist)";
            else
                return "Dummy Movement (exists)";
        }

        [SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "Required.  Follows IValueConverter signature")]
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Maps a graph number to a display name through an application resource keyed "graph_name_"
    /// plus the number, so 3 looks up "graph_name_3".
    /// </summary>
    public class GraphIdToNameConverter : System.Windows.Data.IValueConverter
    {
        [SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "Required.  Follows IValueConverter signature")]
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value must be a boxed int, or the cast throws.
            object getNameResult = Application.Current.TryFindResource("graph_name_" + (int)value);
            // A missing resource gives an empty string instead of null, so the target shows blank
            // text.
            if (getNameResult == null)
                return "";

            return getNameResult.ToString();
        }

        [SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "Required.  Follows IValueConverter signature")]
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Shows a zero-based index as one-based, so 0 displays as 1.
    /// </summary>
    public class IntegerIncreaseOneConverter : System.Windows.Data.IValueConverter
    {
        [SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "Required.  Follows IValueConverter signature")]
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Binding.DoNothing leaves the target's current value in place for anything other than
            // an int, including null.
            if (!(value is int))
                return Binding.DoNothing;

            return (int)value + 1;
        }

        [SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "Required.  Follows IValueConverter signature")]
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Wraps a System.Drawing.Icon as a WPF BitmapSource so that an Image can display it.
    /// </summary>
    public class IconToImageSourceConverter : System.Windows.Data.IValueConverter
    {
        [SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "Required.  Follows IValueConverter signature")]
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var icon = value as System.Drawing.Icon;

            // A null or non-Icon value is logged as a trace warning and gives a null image instead
            // of an exception.
            if (icon == null)
            {
                Trace.TraceWarning("Attempted to convert {0} instead of Icon object in IconToImageSourceConverter", value);
                return null;
            }

            // Int32Rect.Empty takes the whole icon and the empty size options keep its own size.
            return Imaging.CreateBitmapSourceFromHIcon(icon.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
        }

        [SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "Required.  Follows IValueConverter signature")]
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Maps a flag to Visible or Collapsed by its text form.
    /// </summary>
    public class LegendsVisibleConverter : System.Windows.Data.IValueConverter
    {
        [SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "Required.  Follows IValueConverter signature")]
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Comparing ToString() with "True" makes both bool true and the string "True" visible,
            // while "true" in lower case collapses; a null value throws NullReferenceException.
            if ((value.ToString() == "True"))
                return Visibility.Visible;

            return Visibility.Collapsed;
        }

        [SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "Required.  Follows IValueConverter signature")]
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Gives the intersection type of the site that owns a bound leg.
    /// </summary>
    public class SiteTypeConverter : System.Windows.Data.IValueConverter
    {
        [SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "Required.  Follows IValueConverter signature")]
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Leg leg = null; Site site = null;

            leg = value as Leg;
            // Anything that is not a Leg leaves the target unchanged.
            if (leg == null)
                return Binding.DoNothing;

            // The leg's Site must be non-null, or the flag checks below throw.
            site = leg.Site;

            // The checks run in this order, so a site with several flags set takes the first
            // match: signals give value 0, and roundabout or metered roundabout give value 1.
            if (site.IsSignals)
                return (enumSIIntersectionTypes)0;

            if (site.IsRoundabout)
                return (enumSIIntersectionTypes)1;

            if (site.IsRoundaboutMetered)
                return (enumSIIntersectionTypes)1;

            // An all-way-stop site returns a resource lookup result instead of an enum value, and
            // this is null if the resource is missing.
            if (site.IsAWS)
                return Application.Current.TryFindResource("dialogtextLTRMovementSignControl_2");

            // Sites matching none of the flags get an empty string.
            return "";
        }

        [SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "Required.  Follows IValueConverter signature")]
        public object ConvertBack(object value, Type targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

    }

    /// <summary>
    /// Returns an empty string for any input.
    /// </summary>
    public class FreewayApproachCompassConverter : System.Windows.Data.IMultiValueConverter
    {
        [SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "Follows IValueConverter signature")]
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            return "";
        }

        [SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "Follows IValueConverter signature")]
        public object[] ConvertBack(object value, Type[] targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Passes a lane number through only when the second value is a Leg.
    /// </summary>
    public class LaneNumberConverter : System.Windows.Data.IMultiValueConverter
    {
        [SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "Follows IValueConverter signature")]
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            int laneNo = 0;

            // A failed cast, for example on UnsetValue or a string, is swallowed and leaves laneNo
            // at 0.
            try { laneNo = (int)values[0]; } catch { }

            // So [3, leg] gives 3, ["x", leg] gives 0, and [3, null] leaves the target unchanged;
            // fewer than two values throws here, outside the try.
            if (values[1] is Leg && values[0] != null)
                return laneNo;

            return Binding.DoNothing;
        }

        [SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "Follows IValueConverter signature")]
        public object[] ConvertBack(object value, Type[] targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Returns an empty string for any input.
    /// </summary>
    public class FreewayLaneNumberConverter : System.Windows.Data.IMultiValueConverter
    {
        [SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "Follows IValueConverter signature")]
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            return "";
        }

        [SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "Follows IValueConverter signature")]
        public object[] ConvertBack(object value, Type[] targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Gives true when the first two values are equal boxed ints.
    /// </summary>
    public class IntegerMatchConverter : System.Windows.Data.IMultiValueConverter
    {
        [SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "Follows IValueConverter signature")]
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            object result;

            try
            {
                // Unboxing needs exact int values, so [2, 2] gives true, while a long, a string,
                // null, UnsetValue or fewer than two values throw inside the try.
                result = (int)values[0] == (int)values[1];
            }
            catch
            {
                // Every failure in the try becomes false rather than an error, so [2, "2"] gives
                // false.
                result = false;
            }

            return result;
        }

        [SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "Follows IValueConverter signature")]
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
