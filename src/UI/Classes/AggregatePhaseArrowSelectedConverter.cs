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
            // A mode value that is not yet a bool (unset or null) leaves the binding as it is.
            if( !( values[ 1 ] is bool ) )
            {
                return Binding.DoNothing;
            }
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
