using System;
using System.Globalization;
using AlroVex.SI.Data;

using System.Windows;
using System.Windows.Data;

using AlroVex.SI.Resources;


namespace AlroVex.SI.UI.Classes
{
    /// <summary>
    /// Converter to determine if an intersection phase indicator arrow is selectable (with a toggle button style)
    /// </summary>
    public class PhaseArrowSelectableConverter : IValueConverter
    {
        /// <summary>
        /// Convert binding to a specific format
        /// </summary>
        public object Convert( object value, Type targetType, object parameter, CultureInfo culture )
        {
            Phasemovement_vehicle pmv = value as Phasemovement_vehicle;

            // Also skips when the movement control is missing, since its properties are read
            // below.
            if( pmv == null || pmv.MovementVehOD_MC == null ) // Mvt control was undefined - leave the binding as it is
            {
                return Binding.DoNothing;
            }

            // Only a possible and existing movement control can make the arrow a toggle.
            if( pmv.MovementVehOD_MC.IsPossibleAndExisting ) // Mvt control is possible and exists - selectable when it is an extension
            {
                // Among those, only extension control is selectable; every other control type
                // returns false.
                return pmv.MovementVehOD_MC.EffectiveControl == enumSIMovementControlTypes.EXTENSION;
            }

            // A movement control that is not possible or does not exist is never selectable.
            return false;
        }

        public object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture )
        {
            throw new NotSupportedException();
        }
    }
}
