/*
 * Chooses the brush for an aggregate phase arrow from a two-value binding: the aggregate vehicle
 * movement and a flag saying whether it is opposed. Give-way and stop controls (slip lanes) use a
 * slip brush, continuous control has its own brush, and every other control type is coloured by
 * existence and turn on red. Brushes are looked up by key on the main window, so a missing key
 * yields null. Only one-way binding is supported.
 */
using System;
using System.Globalization;
using AlroVex.SI.Resources;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows;

namespace AlroVex.SI.UI.Classes
{
    /// <summary>
    /// Converter to specify formatting for aggregate phases depending on the state of the intersection
    /// </summary>
    public class AggregatePhaseArrowEnabledColourConverter : IMultiValueConverter
    {
        /// <summary>
        /// Convert binding to a specific format
        /// </summary>
        public object Convert( object[] values, Type targetType, object parameter, CultureInfo culture )
        {
            // Element 1 is read before the null check; a non-bool there counts as not opposed.
            AggregatePhaseMovement_Vehicle aPhaseMvt = values[ 0 ] as AggregatePhaseMovement_Vehicle;
            // The values array needs at least two elements; a shorter array throws here, before
            // the movement is checked.
            bool opposed = values[ 1 ] is bool && ( bool )values[ 1 ];

            if( aPhaseMvt == null )
            {
                // Unlike the selected and selectable converters, a missing movement clears the
                // brush instead of returning Binding.DoNothing.
                return null;
            }

            switch( aPhaseMvt.MovementVehOD.EffectiveControl )
            {
                case enumSIMovementControlTypes.GIVE_WAY:
                case enumSIMovementControlTypes.STOP: // Colour for slip lanes
                    // The opposed flag matters only on this branch.
                    if( opposed )
                    {
                        return Application.Current.MainWindow.TryFindResource( "brushMovementVehicleSlipOpposed" );
                    }
                    else
                    {
                        return Application.Current.MainWindow.TryFindResource( "brushMovementVehicleSlip" );
                    }
                case enumSIMovementControlTypes.CONTINUOUS:
                    return Application.Current.MainWindow.TryFindResource( "brushMovementVehicleContinuous" );
                default:
                    // Existence is checked only on this branch, so a slip or continuous movement
                    // that does not exist still gets its control colour.
                    if( !aPhaseMvt.Exists )
                    {
                        return ( Brush )Application.Current.MainWindow.TryFindResource( "brushPhaseNotEnabled" );
                    }

                    // Turn on red alone picks this brush here, with no running-red check as in
                    // PhaseArrowUnselectedBrushConverter.
                    if( aPhaseMvt.Turn_on_red )
                    {
                        return ( Brush )Application.Current.MainWindow.TryFindResource( "brushPhaseNotRunningTurnOnRed" );
                    }
                    else
                    {
                        return ( Brush )Application.Current.MainWindow.TryFindResource( "brushPhaseNotRunning" );
                    }
            }
        }

        public object[] ConvertBack( object value, Type[] targetTypes, object parameter, CultureInfo culture )
        {
            throw new NotSupportedException();
        }
    }
}
