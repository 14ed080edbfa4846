using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using AlroVex.SI.Data;

namespace AlroVex.SI.UI.Classes
{
    /// <summary>
    /// The movements a phase leg template draws at its leg. Expects the display's selection and
    /// data (between them the phase shown: the aggregate phase under all classes, the phase under
    /// one), the leg and the movement class of the display's leg template selector. Gives the
    /// existing pedestrian movements from the leg, then its vehicle movements: the aggregate ones
    /// under all classes (as AggregatePhase_LegConverter orders them), else the phase movements of
    /// the class.
    /// </summary>
    public class PhaseLegMovementsConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            Leg leg = values[2] as Leg;
            Movement_class mc = values[3] as Movement_class;
            AggregatePhase aggregatePhase = values.OfType<AggregatePhase>().FirstOrDefault();
            Phase phase = values.OfType<Phase>().FirstOrDefault();
            if (leg == null)
                return null;

            // The phase's own, when it is given: an editor keeps an older phase's aggregate under one class.
            IEnumerable<Phasemovement_ped> peds = phase != null ? phase.CurrentVersionPhaseMovementPeds : aggregatePhase?.CurrentVersionPhaseMovementPeds;
            List<object> movements = (peds ?? Enumerable.Empty<Phasemovement_ped>()).Where(p => p.Movement_ped_origin == leg.Orientation && p.IsMovementPedExisting).Cast<object>().ToList();

            if (mc == null || mc.IsAllClass)
            {
                IEnumerable vehicles = new AggregatePhase_LegConverter().Convert(new object[] { aggregatePhase, (int)leg.Orientation }, targetType, null, culture) as IEnumerable;
                if (vehicles != null)
                    movements.AddRange(vehicles.Cast<object>());
            }
            else if (phase != null)
            {
                // In the aggregate's order: by destination, reversed for orientations 2 to 5.
                IEnumerable<Phasemovement_vehicle> vehicles = phase.CurrentVersionPhaseMovementVehicles
                    .Where(pm => pm.Movement_vehicle_origin == leg.Orientation && pm.MC_class == mc.MC_class && pm.IsMovODMCExisting)
                    .OrderBy(pm => pm.LocalDestinationForSorting);
                int orientation = (int)leg.Orientation;
                movements.AddRange(orientation < 2 || orientation > 5 ? vehicles : vehicles.Reverse());
            }
            return movements;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
