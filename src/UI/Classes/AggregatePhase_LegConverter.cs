using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Globalization;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.Classes
{
    public class AggregatePhase_LegConverter : IMultiValueConverter
    {
        /// <summary>
        /// Expects the aggregate phase first and an int leg orientation second.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            AggregatePhase ap;   //binding from diagram canvas control
            IEnumerable<AggregatePhaseMovement_Vehicle> apmvs;


            // DoNothing keeps the current target value while bindings are incomplete.
            if (values.Any(v => v == DependencyProperty.UnsetValue))
                return Binding.DoNothing;

            //Unpack the first value into phasemoements. i.e. Filter only Phasemovements for this leg.
            ap = values[0] as AggregatePhase;
            // Throws if the second value is not a boxed int.
            int orientation = (int)values[1];

            if (ap == null)
                return null;

            //Filter Aggregate phase movements for this leg.
            apmvs = ap.CurrentVersionPhaseMovementVehicles.Where(pm => ((int)pm.Movement_vehicle_origin == orientation));

            // Where never returns null, so this only guards against later changes.
            if (apmvs == null)
                return null;

            //Orientations outside 2 to 5 keep their order.
            if (orientation < 2 || orientation > 5)
                return apmvs;

            //Orientations 2 to 5 are shown in reverse order.
            else
            {
                // Reverse is deferred, so the filter runs again each time the result is
                // enumerated.
                return apmvs.Reverse();
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter,
              System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
