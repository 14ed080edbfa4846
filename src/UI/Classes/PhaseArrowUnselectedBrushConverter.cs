using System;
using System.Globalization;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using System.Linq;

using System.Windows;
using System.Windows.Data;
using System.Windows.Media;


namespace AlroVex.SI.UI.Classes
{
    /// <summary>
    /// Converter to specify formatting depending on the state of the intersection phase
    /// </summary>
    public class PhaseArrowUnselectedBrushConverter : IMultiValueConverter
    {
        /// <summary>
        /// Convert binding to a specific format
        /// </summary>
        public object Convert( object[] values, Type targetType, object parameter, CultureInfo culture )
        {
            // Exactly seven bindings are expected in the order read below; any other count leaves
            // the brush unchanged.
            if( values.Length != 7 )
                return Binding.DoNothing;

            // An unset entry means a binding has not resolved yet, and the casts below would throw
            // on it.
            if( values.Any( v => v == DependencyProperty.UnsetValue ) )
                return Binding.DoNothing;

            var curPhaseMvt = ( Phasemovement_vehicle )values[ 0 ];
            bool enabled = ( bool )values[ 1 ];
            bool running = ( bool )values[ 2 ];
            bool runningRed = ( bool )values[ 3 ];
            bool otherMCRunning = ( bool )values[ 4 ];
            bool turnOnRed = ( bool )values[ 5 ];
            bool opposed = ( bool )values[ 6 ];

            // A movement that is not enabled gets a neutral colour before its
            // control type is read. Another movement control running takes priority over not
            // enabled.
            if( !enabled )
            {
                if( otherMCRunning )
                    return ( Brush )Application.Current.MainWindow.TryFindResource( "brushPhaseOtherMCRunning" );

                return ( Brush )Application.Current.MainWindow.TryFindResource( "brushPhaseNotEnabled" );
            }

            // Only reached for enabled movements, so the control type decides the colour
            // from here on.
            enumSIMovementControlTypes curMCType = curPhaseMvt.MovementVehOD_MC.EffectiveControl;

            switch( curMCType )
            {
                case enumSIMovementControlTypes.GIVE_WAY:
                case enumSIMovementControlTypes.STOP: // Slip lane arrows
                    // Give-way and stop movements share the slip brushes, split only by whether
                    // the movement is opposed.
                    return Application.Current.MainWindow.TryFindResource(
                        opposed ?
                        "brushMovementVehicleSlipOpposed" :
                        "brushMovementVehicleSlip" );
                case enumSIMovementControlTypes.CONTINUOUS:
                    return Application.Current.MainWindow.TryFindResource( "brushMovementVehicleContinuous" );
                default:
                    // The turn-on-red brush needs both the running-red state and turn on red.
                    if( runningRed && turnOnRed )
                        return ( Brush )Application.Current.MainWindow.TryFindResource( "brushPhaseNotRunningTurnOnRed" );

                    return ( Brush )Application.Current.MainWindow.TryFindResource( "brushPhaseNotRunning" );
            }
        }

        public object[] ConvertBack( object value, Type[] targetTypes, object parameter, CultureInfo culture )
        {
            throw new NotSupportedException();
        }
    }
}
