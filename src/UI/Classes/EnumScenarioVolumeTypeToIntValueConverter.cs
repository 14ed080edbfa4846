/*
 * Maps the assign scenario volume type to 0 for AssignmentPeriod and 1 for every other value, and
 * parses "0" or "1" back to the enum.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.Classes;
public class EnumScenarioVolumeTypeToIntValueConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) 
        => (enumSIAssignScenarioVolumeTypes)value == enumSIAssignScenarioVolumeTypes.AssignmentPeriod ? 0 : 1; // AssignmentPeriod or EqualToPeak

    /// <summary>
    /// Non-string input or any other number leaves the source unchanged; a string that is not an
    /// integer makes int.Parse throw.
    /// </summary>
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) 
        => value switch
    {
        string _ => int.Parse(value as string) switch
        {
            0 => enumSIAssignScenarioVolumeTypes.AssignmentPeriod,
            1 => enumSIAssignScenarioVolumeTypes.EqualToPeak,
            _ => Binding.DoNothing,
        },
        _ => Binding.DoNothing,
    };
}
