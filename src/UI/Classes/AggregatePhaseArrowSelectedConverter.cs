using System;
using System.Globalization;
using AlroVex.SI.Resources;
using System.Windows;
using System.Windows.Data;

namespace AlroVex.SI.UI.Classes
{
    /// <summary>
    /// Converter to determine if an intersection aggregate phase indicator arrow is toggled on
    /// </summary>
    public class AggregatePhaseArrowSelectedConverter : IMultiValueConverter
    {
        /// <summary>
        /// Convert binding to a specific format
        /// </summary>
        public object Convert( object[] values, Type targetType, object parameter, CultureInfo culture )
        {
            AggregatePhaseMovement_Vehicle aPhaseMvt = values[ 0 ] as AggregatePhaseMovement_Vehicle;
            // The cast runs before the null check, so a non-bool mode value throws even when the
            // movement is missing.
            bool inExistenceMode = ( bool )values[ 1 ];

            if( aPhaseMvt == null ) // Aggregate Phase was undefined - leave the binding as it is
            {
                return Binding.DoNothing;
            }

            // Outside existence mode the arrow is never shown as selected, even for an existing
            // extension movement.
            if( inExistenceMode && aPhaseMvt.Exists ) // Phase movement exists - it's selected when it is an extension
            {
                return aPhaseMvt.MovementVehOD.EffectiveControl == enumSIMovementControlTypes.EXTENSION;
            }

            return false;
        }

        public object[] ConvertBack( object value, Type[] targetTypes, object parameter, CultureInfo culture )
        {
            throw new NotSupportedException();
        }
    }
}
