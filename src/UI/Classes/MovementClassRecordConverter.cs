using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using AlroVex.SI.Data;

namespace AlroVex.SI.UI.Classes
{
    /// <summary>
    /// The class record of a vehicle movement for a movement class number (the volumes dialog's
    /// class columns: the movement of the row, and the class number its column holds in Tag).
    /// </summary>
    public class MovementClassRecordConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values[0] is not Movement_vehicle_od movement || !int.TryParse(values[1]?.ToString(), out int mcClass))
                return null;
            return movement.CurrentVersionMovementVehicleODMCs.FirstOrDefault(m => m.MC_class == mcClass);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
