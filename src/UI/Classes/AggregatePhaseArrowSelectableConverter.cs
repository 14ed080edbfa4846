using System;
using System.Globalization;
using AlroVex.SI.Resources;
using System.Windows;
using System.Windows.Data;

namespace AlroVex.SI.UI.Classes
{
    /// <summary>
    /// Converter to determine if an intersection aggregate phase indicator arrow is selectable (with a toggle button style)
    /// </summary>
    public class AggregatePhaseArrowSelectableConverter : IValueConverter
    {
        /// <summary>
        /// Convert binding to a specific format
        /// </summary>
        public object Convert( object value, Type targetType, object parameter, CultureInfo culture )
        {
            AggregatePhaseMovement_Vehicle aPhaseMvt = value as AggregatePhaseMovement_Vehicle;

            // A value of any other type is treated the same as null.
            if( aPhaseMvt == null ) // Aggregate Phase was undefined - leave the binding as it is
            {
                return Binding.DoNothing;
            }

            if( !aPhaseMvt.Exists ) // Phase movement does not exist - it cannot be selected
            {
                return false;
            }

            // Extension is the only control type that gives a toggle, matching the single-phase
            // selectable converter.
            return aPhaseMvt.MovementVehOD.EffectiveControl == enumSIMovementControlTypes.EXTENSION;
        }

        public object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture )
        {
            throw new NotSupportedException();
        }
    }
}
