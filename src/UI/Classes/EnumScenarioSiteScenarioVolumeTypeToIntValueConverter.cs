/*
 * Maps the site scenario volume type to an index from 0 to 2 and parses an index string back to
 * the enum; numbers outside 0 to 2 leave the source unchanged.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.Classes;
public class EnumScenarioSiteScenarioVolumeTypeToIntValueConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        var VolumeType = (enumSISiteScenarioVolumeTypes)value;

        // Any value other than the first two gives 2, so a further enum member would also show as
        // index 2.
        return VolumeType switch
        {
            enumSISiteScenarioVolumeTypes.HourlyProfile => 0,
            enumSISiteScenarioVolumeTypes.EvenlySplitToPeak => 1,
            _ => 2, // enumSISiteScenarioVolumeTypes.CellVolumesInPCUs
        };
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Only strings are parsed: "3" gives Binding.DoNothing, but text that is not an integer
        // makes int.Parse throw.
        return value switch
        {
            string _ => int.Parse(value as string) switch
            {
                0 => enumSISiteScenarioVolumeTypes.HourlyProfile,
                1 => enumSISiteScenarioVolumeTypes.EvenlySplitToPeak,
                2 => enumSISiteScenarioVolumeTypes.CellVolumesInPCUs,
                _ => Binding.DoNothing,
            },
            _ => Binding.DoNothing,
        };
    }
}
