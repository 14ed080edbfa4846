using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;


namespace AlroVex.SI.UI.Classes
{

    /// <summary>
    /// Checks run in order: not enabled, then not running, then not all running, then control type;
    /// the first that matches decides the brush.
    /// </summary>
    public class AggregatePriorityArrowBrushConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {

            // Return the appropriate brush for given state of the priority arrows.
            // Priority arrows show the priority (or right of way, or having way) of
            // each movement. 


            // Set up the return value
            object riv = null;

            // Early exit - Not a value update we want (probably unselecting an element)
            if (values.Length != 5) return Binding.DoNothing;

            // Early exit - not all values have been set yet (this can happen when a whole intersection has just been loaded, 
            // for example, while not all data has set) 
            if (values.Any(v => v == DependencyProperty.UnsetValue)) return Binding.DoNothing;

            // Move parameter values to local variables              
            var movementVehOD = values[0] as AggregatePhaseMovement_Vehicle;
            // The casts assume indexes 1 to 4 are bools; another type in any of them throws here
            // rather than falling through to DoNothing.
            var isNotRunning = (bool)values[1];
            bool isEnabled = (bool)values[2];
            bool sits = (bool)values[3];
            bool isOpp = (bool)values[4];

            // Not enabled? Show as such
            if (!isEnabled) return (Brush)Application.Current.MainWindow.TryFindResource("brushPhaseNotEnabled");

            // Not running? Show turn-on indicators if requested
            if (isNotRunning) return Application.Current.MainWindow.TryFindResource(sits ? "brushPhaseNotRunningTurnOnRed" : "brushPhaseNotRunning");

            // Not all running?
            if (movementVehOD == null) return Binding.DoNothing;
            if (!movementVehOD.AllRunning)
                return Application.Current.MainWindow.TryFindResource(isOpp ? "brushPhaseNotAllRunningOpposed" : "brushPhaseNotAllRunning");

            // Return appropriate brush for the effective control
            AlroVex.SI.Resources.enumSIMovementControlTypes mc = movementVehOD.MovementVehOD.EffectiveControl;
            // Give way, stop and no control return null when there is no slip, so the arrow shows
            // no priority brush; every other control type shows as running.
            switch (mc)
            {
                case AlroVex.SI.Resources.enumSIMovementControlTypes.enumGiveWay:
                case AlroVex.SI.Resources.enumSIMovementControlTypes.enumStop:
                    // A U-turn counts as a slip when origin equals destination and the origin leg
                    // turns before the intersection; otherwise a give way or stop movement gets no
                    // brush.
                    if (movementVehOD.MovementVehOD.HasLowAngleSlip || movementVehOD.MovementVehOD.HasHighAngleSlip
                        || (movementVehOD.Movement_vehicle_origin == movementVehOD.Movement_vehicle_destination && movementVehOD.OriginLeg.Is_uturn_before_intersection))
                        return Application.Current.MainWindow.TryFindResource(isOpp ? "brushMovementVehicleSlipOpposed" : "brushMovementVehicleSlip");
                    else
                        return riv;

                // A continuous movement shows no opposed variant, so isOpp is ignored here.
                case AlroVex.SI.Resources.enumSIMovementControlTypes.enumNoControl:
                    if (movementVehOD.MovementVehOD.HasLowAngleSlip || movementVehOD.MovementVehOD.HasHighAngleSlip)
                        return Application.Current.MainWindow.TryFindResource("brushMovementVehicleContinuous");
                    else
                        return riv;

                default:
                    return Application.Current.MainWindow.TryFindResource(isOpp ? "brushPhaseRunningOpposed" : "brushPhaseRunning");
            }

        }
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture) => throw new NotImplementedException();
    }

    public class MovementArrowEffectBrushConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Returns the brush to be used in the movement arrow texture when it is being drawn to show its cirrent effective signal indication or control type. 

            // Set up the riv
            object riv = null;

            // Another class checking the UI state of this property adds one to this converter call for some reason. We don't want that reason, just this one
            if (values.Length != 8) return Binding.DoNothing;

            // Early exit - not all values have been set yet (this can happen when a whole intersection has just been loaded, 
            // for example, while not all data has set) 
            if (values.Any(v => v == DependencyProperty.UnsetValue)) return Binding.DoNothing;

            // Unpack parameters
            var movementODVehicle = values[0] as Movement_vehicle_od;
            // Index 1 and index 6 are never read, but the length check still needs eight values.
            var RunningOpposed = (bool)values[2];
            var movementIsVeh = (bool)values[3];
            // A null or missing value at index 4 counts as true, so an unset option shows the
            // effective control in green opposed arrows.
            var SITSshowEffectiveMCinGreenOpposedArrow = ((Nullable<bool>)values[4]).GetValueOrDefault(true);
            var showOtherMC = (bool)values[5];
            var movementIsOpposed = (bool)values[7];

            // Only a vehicle movement that runs opposed, with the option on, shows its signal-free
            // control; every other case falls to the other-control check below.
            if (RunningOpposed && movementIsVeh && SITSshowEffectiveMCinGreenOpposedArrow)
            {
                var EffectiveControl = movementODVehicle.EffectiveControl;

                // Return the signal-free control type
                switch (EffectiveControl)
                {
                    case AlroVex.SI.Resources.enumSIMovementControlTypes.enumGiveWay:
                    case AlroVex.SI.Resources.enumSIMovementControlTypes.enumStop:
                        // Here only a high-angle slip gives a slip brush, and only a low-angle
                        // slip gives the continuous brush, unlike the aggregate converter, which
                        // accepts either slip for both.
                        if (movementODVehicle.HasHighAngleSlip)
                            return Application.Current.MainWindow.TryFindResource(movementIsOpposed ? "brushMovementVehicleSlipOpposed" : "brushMovementVehicleSlip");
                        else
                            return riv;
                    case AlroVex.SI.Resources.enumSIMovementControlTypes.enumNoControl:
                        if (movementODVehicle.HasLowAngleSlip)
                            return Application.Current.MainWindow.TryFindResource("brushMovementVehicleContinuous");
                        else
                            return riv;
                    default:
                        return riv;
                }
            }

            if (showOtherMC)
                return (Brush)Application.Current.MainWindow.TryFindResource("brushPhaseOtherMCRunning");
            else
                return riv;
        }
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture) => throw new NotImplementedException();
    }




    public class AggregateRunningOpposedBrushConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                // Only the first value is checked for UnsetValue; an UnsetValue in the second
                // makes the cast throw and ends in the catch.
                if (values[0] == DependencyProperty.UnsetValue) return null;

                bool isOpp = (bool)values[0];
                var movementVehOD = (AggregatePhaseMovement_Vehicle)values[1];

                object riv = null;

                // A null movement returns null, so the element is drawn with no brush rather than
                // the not-enabled one.
                switch (movementVehOD)
                {
                    case null:
                        riv = null;
                        break;
                    default:
                        if (!movementVehOD.Exists)
                            riv = (Brush)Application.Current.MainWindow.TryFindResource("brushPhaseNotEnabled");
                        else if (!isOpp)
                            riv = Application.Current.MainWindow.TryFindResource("brushPhaseRunning");
                        else
                            riv = Application.Current.MainWindow.TryFindResource("brushPhaseRunningOpposed");
                        break;

                }
                return riv;
            }
            catch
            {
                // Not worthy of reporting
                return Application.Current.MainWindow.TryFindResource("brushUnSelectableElement");
            }
        }
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture) => throw new NotImplementedException();
    }

    public class UndetectedGlowConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The glow only passes through the first value when the movement's underlying item
            // exists; a missing one forces false, so no glow shows.
            if (!(values[0] is bool)) return Binding.DoNothing;
            if (values[1] is Phasemovement_vehicle)
            {
                if (!((Phasemovement_vehicle)values[1]).IsMovODMCExisting) return false;
            }
            else if (values[1] is AggregatePhaseMovement_Vehicle)
            {
                if (!((AggregatePhaseMovement_Vehicle)values[1]).MCExists) return false;

            }
            else if (values[1] is Phasemovement_ped)
            {
                if (!((Phasemovement_ped)values[1]).IsMovementPedExisting) return false;
            }
            else return Binding.DoNothing;

            return (bool)values[0];
        }
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture) => throw new NotImplementedException();
    }

    public class SelectionToBorderBrushConverter : IValueConverter
    {
        /// <summary>
        /// Throws if value is not a bool, and a null value throws too; false gives a transparent
        /// border, so the element keeps its layout space.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) => (bool)value ? Application.Current.MainWindow.TryFindResource("brushPhaseSelected") : Brushes.Transparent;
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) => throw new NotImplementedException();
    }

    public class RunningToDiagonalImageConverter : IValueConverter
    {
        /// <summary>
        /// True shows the green diagonal crossing image and false the red one; the result is a
        /// relative pack path string, so the target must accept a string source.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) => (bool)value ? "/images/DiagonalCrossing_Green22.png" : "/images/DiagonalCrossing_Red22.png";
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) => throw new NotImplementedException();
    }


}
