using AlroVex.SI.Resources;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace AlroVex.SI.UI.Classes
{
    /// <summary>
    /// Used in the PhaseBuilderView.xaml to control the Running-RedGreen vehicle of an Aggregate Phase Movement.
    /// </summary>
    public class AggregatePhaseArrowRunningConverter : IMultiValueConverter
    {
        #region IMultiValueConverter implementation
        /// <summary>
        /// Only the second bound value is read; the others only gate on UnsetValue.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            AggregatePhaseMovement_Vehicle apmv;

            //Nothing to show while any of the bound values is still unset.
            if (values.Any(v => v == DependencyProperty.UnsetValue))
                return false;

            //Retrieve the second item in the array of values passed from the PhaseView to the converter.
            apmv = values[1] as AggregatePhaseMovement_Vehicle;

            //If the user hasn't selected a model movement for which to build a phase diagram, don't show anything.
            if (apmv == null)
            {
                // Null, rather than false, is passed on when the value is not an aggregate vehicle
                // movement.
                return null;
            }

            //Otherwise select whether to show the red or green heads based on the control 
            else
            {
                // Any control other than running always shows the head, whatever the running flag
                // says.
                if (apmv.MovementVehOD.EffectiveControl != enumSIMovementControlTypes.Running)
                    return true;

                // For running control, the movement's own running flag decides.
                return apmv.Running;
            }
        }
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter,
           System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
        #endregion IMultiValueConverter implementation
    }
}
