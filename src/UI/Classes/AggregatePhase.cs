/*
 * Wraps a Phase for WPF binding. The constructor binds two dependency properties to the phase's
 * Has_dummy and CurrentVersionPhaseMovementPeds values. It also builds one
 * AggregatePhaseMovement_Vehicle per qualifying vehicle movement of the phase's site.
 * RemoveEventHandlers passes the detach call on to each of those vehicle wrappers, so call it
 * before discarding the object.
 */
using AlroVex.SI.Data;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace AlroVex.SI.UI.Classes
{
    public class AggregatePhase : DependencyObject
    {
        public static DependencyProperty CurrentVersionPhaseMovementPedsProperty =
            DependencyProperty.Register("CurrentVersionPhaseMovementPeds", typeof(IEnumerable<Phasemovement_ped>), typeof(AggregatePhase), null);

        private ObservableCollection<AggregatePhaseMovement_Vehicle> _aggregatePhaseMovement_Vehicles;

        internal AggregatePhase(Phase phase)
        {
            // These bindings are set before any null check, so they exist even when the vehicle
            // list below stays empty.
            System.Windows.Data.BindingOperations.SetBinding(this, Has_dummyProperty, new System.Windows.Data.Binding("Has_dummy") { Source = phase });
            System.Windows.Data.BindingOperations.SetBinding(this, AggregatePhase.CurrentVersionPhaseMovementPedsProperty, new System.Windows.Data.Binding("CurrentVersionPhaseMovementPeds") { Source = phase });

            // The collection is created before the null checks, so it is never null; it stays
            // empty when the phase, its sequence or its site is null.
            CurrentVersionPhaseMovementVehicles = new ObservableCollection<AggregatePhaseMovement_Vehicle>();

            if (phase != null && phase.Sequence != null && phase.Sequence.Site != null)
            {
                // Only movements that are possible, existing and have MovMC are kept, ordered by
                // origin and then by destination sort key; for example, origins 2 and 1 yield the
                // origin 1 entries first.
                foreach (var m in phase.Sequence.Site.Movement_vehicle_ods.Where(m => m.IsPossibleAndExisting && m.HasMovMC).OrderBy(m => m.Origin).ThenBy(m => m.LocalDestinationForSorting))
                {
                    CurrentVersionPhaseMovementVehicles.Add(new AggregatePhaseMovement_Vehicle(phase, m));
                }
            }
        }

        public IEnumerable<Phasemovement_ped> CurrentVersionPhaseMovementPeds
        {
            get => (IEnumerable<Phasemovement_ped>)GetValue(AggregatePhase.CurrentVersionPhaseMovementPedsProperty);
            set => SetValue(AggregatePhase.CurrentVersionPhaseMovementPedsProperty, value);
        }
        /// <summary>
        /// This is a plain field rather than a dependency property, so replacing it would not
        /// notify bindings; only the constructor assigns it.
        /// </summary>
        internal ObservableCollection<AggregatePhaseMovement_Vehicle> CurrentVersionPhaseMovementVehicles { get => _aggregatePhaseMovement_Vehicles; private set => _aggregatePhaseMovement_Vehicles = value; }


        public static DependencyProperty Has_dummyProperty =
            DependencyProperty.Register("Has_dummy", typeof(bool), typeof(AggregatePhase), null);

        public bool Has_dummy
        {
            get
            {
                return (bool)GetValue(Has_dummyProperty);
            }
            set
            {
                SetValue(Has_dummyProperty, value);
            }
        }

        /// <summary>
        /// Loops over the vehicle wrappers built in the constructor and has each one detach its own
        /// handlers.
        /// </summary>
        public void RemoveEventHandlers()
        {
            foreach (var p in CurrentVersionPhaseMovementVehicles)
            {
                p.RemoveEventHandlers();
            }
        }
    }
}
