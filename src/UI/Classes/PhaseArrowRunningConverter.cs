using AlroVex.SI.Resources;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace AlroVex.SI.UI.Classes
{
    //Used in the PhaseView.PARedGreenUC Content Presenter to control the default Red-Green Head when the Phasemovement has a control (Yellow-Red vehicle) which is inconsistent with it (set to not show in .xaml) 
    public class PhaseArrowRunningConverter : IMultiValueConverter
    {
        #region IMultiValueConverter implementation
        /// <summary>
        /// Expects five bound values in order: the movement, then four bools for the decless chart
        /// running, showing decless, membership of the current phase and the discincentivised flag.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            SI.Data.Phasemovement_vehicle pmv;

            //Only the expected set of bound values can be interpreted.
            if (values.Length != 5)
            {
                // Any other count shows nothing rather than risking an index or cast failure
                // below.
                return false;
            }

            //Nothing to show while any of the bound values is still unset.
            if (values.Any(v => v == DependencyProperty.UnsetValue))
            {
                // UnsetValue appears while bindings resolve; returning before the casts avoids an
                // invalid cast.
                return false;
            }

            //Retrieve the first item in the array of values passed from the PhaseView to the converter.
            pmv = values[0] as SI.Data.Phasemovement_vehicle;

            //Unpack the bools into meaningful variables (e.g. this decles chart is running [ -767 ]).
            bool runningDecLessChart = (bool)values[1];
            // These casts throw if a bound value is not a bool, so the bindings must supply bools.
            bool showingDecLess = (bool)values[2];
            bool movementPartOfCurrentLdPhase = (bool)values[3];
            bool isDiscincentivised = (bool)values[4];

            //If the user hasn't selected a model movement for which to build a phase diagram, return nothing.
            if (pmv == null) return null;

            //Is the movement part of the phasediagram control phase to show?
            if (showingDecLess & movementPartOfCurrentLdPhase)
            {
                //A running movement follows the decles chart, any other control shows the decless head.
                if (pmv.MovementVehOD_MC.EffectiveControl == enumSIMovementControlTypes.Running)
                {
                    // Only a running movement in the shown phase follows the decless chart flag.
                    return runningDecLessChart;
                }

                // Every other control in the shown phase always shows the head.
                return true;
            }

            else
            {
                // Outside the shown phase, visibility depends only on the discincentivised flag.
                return isDiscincentivised;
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
