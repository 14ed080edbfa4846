/*
 * Picks the brush for each phase-diagram arrow from bound movement state, for WPF bindings. Each
 * converter first checks that it got the expected number of values and that none is
 * DependencyProperty.UnsetValue; otherwise it returns Binding.DoNothing, so the target keeps its
 * current brush. It then walks a fixed order of rules: the disabled checks first, then the
 * movement's effective control type, then a running or not-running brush. Brushes are looked up by
 * key, mostly from the main window's resources. No converter converts back, so all bindings must
 * be one-way.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;


namespace AlroVex.SI.UI.Classes
{
    /// <summary>
    /// Expects four values in order: the movement, the user-defined-control flag, the
    /// signal-installed flag and the opposed flag. Each value is cast directly, so a value of the
    /// wrong type throws instead of being skipped.
    /// </summary>
    public class PhaseArrowSelectedBrushConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values.Length == 4)
            {
                if (values.Any(v => v == System.Windows.DependencyProperty.UnsetValue))
                {
                    return Binding.DoNothing;
                }

                var cpm = (Phasemovement_vehicle)values[0];
                bool movementControlUserDefined = (bool)values[1];
                bool signalInstalled = (bool)values[2];
                bool opposedMovements = (bool)values[3];

                // The non-short-circuit & evaluates both flags, but the result is the same as &&.
                // The arrow is shown as not enabled unless both are true; for example, a signal
                // installed without user-defined control gives brushPhaseNotEnabled.
                if (!(movementControlUserDefined & signalInstalled))
                {
                    return (Brush)Application.Current.MainWindow.TryFindResource("brushPhaseNotEnabled");
                }

                // Runs only after the disabled check, so the movement is dereferenced only for
                // enabled arrows; a null movement throws here.
                enumSIMovementControlTypes controlType = cpm.MovementVehOD_MC.EffectiveControl;

                switch (controlType)
                {
                    case enumSIMovementControlTypes.Stop:
                    case enumSIMovementControlTypes.GiveWay:
                        // Stop and GiveWay share the slip brush; the opposed flag only picks its
                        // variant.
                        return Application.Current.MainWindow.TryFindResource(opposedMovements ? "brushMovementVehicleSlipOpposed" : "brushMovementVehicleSlip");
                    case enumSIMovementControlTypes.Continuous:
                        return Application.Current.MainWindow.TryFindResource("brushMovementVehicleContinuous");
                }

                // Every other control type, Signals included, falls through to the running brush.
                return Application.Current.MainWindow.TryFindResource(opposedMovements ? "brushPhaseRunningOpposed" : "brushPhaseRunning");
            }

            return Binding.DoNothing;
        }

        /// <summary>
        /// Throws for any reverse conversion, so TwoWay or OneWayToSource bindings to this
        /// converter fail.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Unboxes the bound value as bool, so a null or non-bool value throws. False gives the
    /// not-running brush and true gives the running brush.
    /// </summary>
    public class PedestrianArrowBrushConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return (bool)value == false ? (Brush)Application.Current.MainWindow.TryFindResource("brushPhaseNotRunning") : Application.Current.MainWindow.TryFindResource("brushPhaseRunning");
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Expects eight values in order: the movement, then the inverted, user-defined,
    /// signal-installed, turn-on-red, opposed, locked and conflict flags.
    /// </summary>
    public class PhaseArrowBrushConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values.Length == 8)
            {
                if (values.Any(v => v == System.Windows.DependencyProperty.UnsetValue))
                {
                    return Binding.DoNothing;
                }

                // The 'as' cast gives null for a non-movement value. The result is dereferenced
                // only after the disabled branch, so null still returns a brush when the arrow is
                // disabled.
                var cpm = values[0] as Phasemovement_vehicle;
                bool isInverted = (bool)values[1];
                bool movementControlUserDefined = (bool)values[2];
                bool signalInstalled = (bool)values[3];
                bool controlIsToR = (bool)values[4];
                bool opposedMovements = (bool)values[5];
                bool isLocked = (bool)values[6];
                bool hasConflict = (bool)values[7];

                if (!(movementControlUserDefined & signalInstalled))
                {
                    // Unlike the selected converter, a disabled arrow with opposed movements gets
                    // brushPhaseOtherMCRunning instead of brushPhaseNotEnabled.
                    if (opposedMovements)
                    {
                        return (Brush)Application.Current.MainWindow.TryFindResource("brushPhaseOtherMCRunning");
                    }
                    else
                    {
                        return (Brush)Application.Current.MainWindow.TryFindResource("brushPhaseNotEnabled");
                    }
                }

                // Inverted signal-controlled arrows show as running. From here on, the conflict
                // flag rather than the opposed flag picks the opposed variant.
                if (isInverted && cpm.MovementVehOD_MC.EffectiveControl == enumSIMovementControlTypes.Signals)
                {
                    return Application.Current.MainWindow.TryFindResource(hasConflict ? "brushPhaseRunningOpposed" : "brushPhaseRunning");
                }

                enumSIMovementControlTypes controlType = cpm.MovementVehOD_MC.EffectiveControl;

                switch (controlType)
                {
                    case enumSIMovementControlTypes.Stop:
                    case enumSIMovementControlTypes.GiveWay:
                        // Any low-angle or high-angle slip on the movement gives the slip brush,
                        // whatever its origin and destination.
                        if (cpm.MovementVehOD.HasLowAngleSlip || cpm.MovementVehOD.HasHighAngleSlip)
                        {
                            return Application.Current.MainWindow.TryFindResource(hasConflict ? "brushMovementVehicleSlipOpposed" : "brushMovementVehicleSlip");
                        }

                        // A non-slip Stop or GiveWay movement returns null, so no brush is drawn,
                        // unless it is a U-turn before the intersection. For example, origin A to
                        // destination B gives null, while origin A to A with
                        // Is_uturn_before_intersection set gives the slip brush.
                        if (cpm.Movement_vehicle_origin != cpm.Movement_vehicle_destination || !cpm.OriginLeg.Is_uturn_before_intersection)
                        {
                            return null;
                        }

                        return Application.Current.MainWindow.TryFindResource(hasConflict ? "brushMovementVehicleSlipOpposed" : "brushMovementVehicleSlip");
                    case enumSIMovementControlTypes.Continuous:
                        return Application.Current.MainWindow.TryFindResource("brushMovementVehicleContinuous");
                }

                // Reached by Signals arrows that are not inverted and by any unlisted control
                // type. Only turn-on-red together with locked gives the turn-on-red brush;
                // turn-on-red while unlocked gives the plain not-running brush.
                if (controlIsToR & isLocked)
                {
                    return (Brush)Application.Current.MainWindow.TryFindResource("brushPhaseNotRunningTurnOnRed");
                }

                return (Brush)Application.Current.MainWindow.TryFindResource("brushPhaseNotRunning");
            }

            return Binding.DoNothing;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Expects five values in order: the aggregate movement, then the user-defined,
    /// signal-installed, opposed and lane-exclusion flags.
    /// </summary>
    public class AggregatePhaseArrowBrushConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values.Length == 5)
            {
                if (values.Any(v => v == System.Windows.DependencyProperty.UnsetValue))
                {
                    return Binding.DoNothing;
                }

                var cpm = values[0] as AggregatePhaseMovement_Vehicle;
                bool movementControlUserDefined = (bool)values[1];
                bool signalInstalled = (bool)values[2];
                bool opposedMovements = (bool)values[3];
                bool hasLaneExclusions = (bool)values[4];

                // The signal flag is checked on its own and comes first, so a missing signal gives
                // brushPhaseNotEnabled whatever the user-defined flag says.
                if (!signalInstalled)
                {
                    return (Brush)Application.Current.MainWindow.TryFindResource("brushPhaseNotEnabled");
                }

                if (!movementControlUserDefined)
                {
                    if (opposedMovements)
                    {
                        // These two lookups use the application-level dictionary rather than the
                        // main window's resource tree.
                        return Application.Current.Resources["brushPhaseNotRunningTurnOnRed"];
                    }

                    return Application.Current.Resources["brushPhaseNotRunning"];
                }

                // When not all grouped movements are running, this brush wins before the control
                // type is looked at. Lane exclusions pick the opposed variant here and in every
                // later branch.
                if (!cpm.AllRunning)
                {
                    return Application.Current.MainWindow.TryFindResource(hasLaneExclusions ? "brushPhaseNotAllRunningOpposed" : "brushPhaseNotAllRunning");
                }

                enumSIMovementControlTypes controlType = cpm.MovementVehOD.EffectiveControl;

                switch (controlType)
                {
                    case enumSIMovementControlTypes.Stop:
                    case enumSIMovementControlTypes.GiveWay:
                        if (cpm.MovementVehOD.HasLowAngleSlip || cpm.MovementVehOD.HasHighAngleSlip)
                        {
                            return Application.Current.MainWindow.TryFindResource(hasLaneExclusions ? "brushMovementVehicleSlipOpposed" : "brushMovementVehicleSlip");
                        }

                        // Same rule as the single-movement converter: a non-slip Stop or GiveWay
                        // movement gives null unless it is a U-turn before the intersection.
                        if (cpm.Movement_vehicle_origin != cpm.Movement_vehicle_destination || !cpm.OriginLeg.Is_uturn_before_intersection)
                        {
                            return null;
                        }

                        return Application.Current.MainWindow.TryFindResource(hasLaneExclusions ? "brushMovementVehicleSlipOpposed" : "brushMovementVehicleSlip");
                    case enumSIMovementControlTypes.Continuous:
                        return Application.Current.MainWindow.TryFindResource("brushMovementVehicleContinuous");
                    default:

                        break;
                }

                // Signals and any other unlisted control type reach this fallback through the
                // empty default case.
                return Application.Current.MainWindow.TryFindResource(hasLaneExclusions ? "brushPhaseRunningOpposed" : "brushPhaseRunning");
            }

            return Binding.DoNothing;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
