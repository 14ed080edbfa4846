/*
 * WPF binding converters that turn a scenario enum, booleans, sites and zone or origin-destination
 * models into radio-button state, chosen objects, border thickness or display text. Each converter
 * is stateless and independent; only the enum converter supports ConvertBack, and the others throw
 * NotSupportedException there. The zone-text converters share one pattern: a value of the wrong
 * type returns Binding.DoNothing so the target keeps its current value, and an empty zone name is
 * shown as "NA".
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.Classes;

/// <summary>
/// Binds enum options to radio buttons, using the converter parameter as an index: "0" pairs with
/// Road1, "1" with Road2; the parameter must be a numeric string for int.Parse.
/// </summary>
public class EnumScenarioPedOptionForMainCrossingToBoolValueConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        enumSIPedMovMainCrossingVolumeOptions option = (enumSIPedMovMainCrossingVolumeOptions)value;
        // For example, Road2 with parameter "1" gives true and with "0" gives false; any other
        // enum member gives false for both buttons.
        return ((option == enumSIPedMovMainCrossingVolumeOptions.Road1 && int.Parse(parameter as string) == 0) ||
                (option == enumSIPedMovMainCrossingVolumeOptions.Road2 && int.Parse(parameter as string) == 1));
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Only a checked button writes back, so unchecking one leaves the source for the newly
        // checked button to set; a parameter other than 0 or 1 also falls through to DoNothing.
        if (value is bool && (bool)value)
        {
            if (int.Parse(parameter as string) == 0)
            {
                return enumSIPedMovMainCrossingVolumeOptions.Road1;
            }
            else if (int.Parse(parameter as string) == 1)
            {
                return enumSIPedMovMainCrossingVolumeOptions.Road2;
            }
        }

        return Binding.DoNothing;
    }
}
/// <summary>
/// Picks between two bound objects by a flag: values[0] is the bool, values[1] the result for true,
/// values[2] the result for false.
/// </summary>
public class BooleanToObjectConverter : IMultiValueConverter
{
    public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        // Any other number of bound values yields null.
        if (values.Count() == 3)
        {
            bool boolValue = (bool)values[0];
            object valTrue = values[1];
            object valFalse = values[2];

            if (boolValue)
            {
                // The chosen value is returned only if it fits targetType; a mismatch or a null
                // value gives null rather than the other value.
                if (targetType.IsInstanceOfType(valTrue))
                {
                    return valTrue;
                }
            }
            else
            {
                if (targetType.IsInstanceOfType(valFalse))
                {
                    return valFalse;
                }
            }
        }
        return null;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
/// <summary>
/// The first bound value that is a site, else null: a site dialog's SiteInternal while it sets
/// one, else its Site.
/// </summary>
public class FirstSiteConverter : IMultiValueConverter
{
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        // OfType skips nulls and non-Site values, so the binding order decides which site wins.
        return values.OfType<Site>().FirstOrDefault();
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
public class BooleanToBorderThicknessConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // The value must be a bool, or the cast throws; true gives a one-unit border on all four
        // sides.
        return (bool)value ? new Thickness(1.0) : new Thickness(0);
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
public class ZoneOutputToNameConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Null also fails the type test, so it returns DoNothing too.
        if (value is not AssignSchemeZone zone || zone is null)
        {
            return Binding.DoNothing;
        }

        // For example, ID 12 with an empty Name gives "12 (NA)"; only an empty string is replaced,
        // so a null name concatenates as empty, giving "12 ()".
        return zone.Zone.ID + " (" + (zone.Zone.Name == "" ? "NA" : zone.Zone.Name) + ")";
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
public class ZoneOutputODToNameConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is not OutputAssignOD OD || OD is null)
        {
            return Binding.DoNothing;
        }

        // For example, origin 3 named North and destination 7 with no name gives "3 (North) - 7
        // (NA)".
        return OD.OriginSchemeZone.Zone.ID + " (" + (OD.OriginSchemeZone.Zone.Name == "" ? "NA" : OD.OriginSchemeZone.Zone.Name) + ") - "
             + OD.DestinationSchemeZone.Zone.ID + " (" + (OD.DestinationSchemeZone.Zone.Name == "" ? "NA" : OD.DestinationSchemeZone.Zone.Name) + ")";
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
public class ZoneOutputODToOriginNameConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is not OutputAssignOD OD || OD is null)
        {
            return Binding.DoNothing;
        }

        // Uses square brackets and a prefix, e.g. "From: 3 [North]", unlike the parenthesised pair
        // text.
        return "From: " + OD.OriginSchemeZone.Zone.ID + " [" + (OD.OriginSchemeZone.Zone.Name == "" ? "NA" : OD.OriginSchemeZone.Zone.Name) + "]";
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
public class ZoneOutputODToDestinationNameConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is not OutputAssignOD OD || OD is null)
        {
            return Binding.DoNothing;
        }

        return "To: " + OD.DestinationSchemeZone.Zone.ID + " [" + (OD.DestinationSchemeZone.Zone.Name == "" ? "NA" : OD.DestinationSchemeZone.Zone.Name) + "]";
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
public class RouteMCToODPairConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // The check tests the zone IDs, but the text is built from the zone names, so a route with
        // IDs and empty names yields " to ".
        if (value is not Route_mc route_mc || route_mc is null ||
            route_mc.OriginZoneID.IsNullOrEmpty() || route_mc.DestinationZoneID.IsNullOrEmpty())
        {
            return Binding.DoNothing;
        }

        // For example, names North and South give "North to South".
        return route_mc.OriginZoneName + " to " + route_mc.DestinationZoneName;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
public class ZoneTripMatrixODToOriginNameConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is not AssignTripMatrixZoneOD OD || OD is null)
        {
            return Binding.DoNothing;
        }

        // Same format as the scheme-zone origin text, but reads the zone straight from the
        // trip-matrix OD.
        return "From: " + OD.OriginZone.ID + " [" + (OD.OriginZone.Name == "" ? "NA" : OD.OriginZone.Name) + "]";
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
public class ZoneTripMatrixODToDestinationNameConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is not AssignTripMatrixZoneOD OD || OD is null)
        {
            return Binding.DoNothing;
        }

        // For example, destination 7 with an empty name gives "To: 7 [NA]".
        return "To: " + OD.DestinationZone.ID + " [" + (OD.DestinationZone.Name == "" ? "NA" : OD.DestinationZone.Name) + "]";
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
