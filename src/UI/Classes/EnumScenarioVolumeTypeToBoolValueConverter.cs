/*
 * Gives true only for AssignmentPeriod; the cast throws for a value that is not a boxed member of
 * this enum, and converting back is not supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.Classes;
public class EnumScenarioVolumeTypeToBoolValueConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        => (enumSIAssignScenarioVolumeTypes)value == enumSIAssignScenarioVolumeTypes.AssignmentPeriod;

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        => throw new NotImplementedException();
}
