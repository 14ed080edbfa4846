/*
 * Presents all movement-class phase movements of one vehicle origin–destination pair in one phase
 * as a single bindable object, so one row or dialog can read and edit them together. Most getters
 * re-query the phase's current phase movements that match the OD's origin and destination, and
 * combine them with Any, All or a first-match rule. Setters write the value to each match, and
 * some write only to those whose OD movement-class record exists and is included. The *_forDialog
 * properties are tri-state: they give the single shared value, or null when values differ. Change
 * events from the OD and from the phase movements are relayed when their name matches a property
 * here, and RemoveEventHandlers detaches those relays.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace AlroVex.SI.UI.Classes
{
    /// <summary>
    /// Holds no per-class values of its own apart from the few fields set in the constructor; every
    /// aggregate value is computed from, or pushed into, the underlying Phasemovement_vehicle
    /// objects on each access.
    /// </summary>
    internal class AggregatePhaseMovement_Vehicle : INotifyPropertyChanged, IPhaseMovement_Vehicle
    {
        /// <summary>
        /// Names of every public instance property of this class, gathered once by reflection. The
        /// relay handlers use it to forward only change notifications whose name also exists here,
        /// so a binding to this object never sees names it cannot resolve.
        /// </summary>
        private static string[] aggregatePropertyNames;

        /// <summary>
        /// Set only while Undetected_forDialog writes to many phase movements, so the relayed
        /// Undetected events do not each raise Undetected_forDialog part-way through the bulk
        /// change.
        /// </summary>
        private bool allMCPropertiesChanging;


        static AggregatePhaseMovement_Vehicle()
        {
            aggregatePropertyNames = typeof(AggregatePhaseMovement_Vehicle).GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Select(p => p.Name)
                .ToArray();
        }

        /// <summary>
        /// Phase and MovementVehOD must be assigned before PhaseMovements is enumerated below,
        /// because that query reads both of them.
        /// </summary>
        internal AggregatePhaseMovement_Vehicle(Phase phase, Movement_vehicle_od od)
        {
            Phase = phase;
            MovementVehOD = od;

            if (od is not null)
            {
                OriginLeg = od.OriginLeg;
            }

            // Read once here, so a later change to the site's drive side is not reflected in this
            // aggregate.
            DriveOnLeft = phase.Sequence.Site.Driveonleft;

            Movement_vehicle_origin = od.Origin;
            Movement_vehicle_destination = od.Destination;

            LocalDestination = od.LocalDestination;

            // Relays OD-level changes such as the effective control, which the Running and
            // Selected getters depend on.
            MovementVehOD.PropertyChanged += MovementVehOD_PropertyChanged;

            // Subscribes to the phase movements that match at construction time; a phase movement
            // added to the phase later is not relayed by this instance.
            foreach (var pm in PhaseMovements)
            {
                pm.PropertyChanged += phaseMovement_PropertyChanged;
            }
        }

        /// <summary>
        /// Lets a caller force bound views to re-read IsOpposed, which is computed from the phase
        /// movements on every get.
        /// </summary>
        public void UpdateOpposed()
        {
            OnPropertyChanged("IsOpposed");
        }

        /// <summary>
        /// Undoes the subscriptions made in the constructor. PhaseMovements is queried again here,
        /// so the detach covers the phase movements that match when this runs.
        /// </summary>
        public void RemoveEventHandlers()
        {
            if (MovementVehOD is not null)
            {
                MovementVehOD.PropertyChanged -= MovementVehOD_PropertyChanged;
            }

            foreach (var pm in PhaseMovements)
            {
                pm.PropertyChanged -= phaseMovement_PropertyChanged;
            }
        }

        /// <summary>
        /// Forwards the change under the same name; OnPropertyChanged may then add dependent names
        /// such as Selected or Undetected_forDialog.
        /// </summary>
        private void MovementVehOD_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (aggregatePropertyNames.Contains(e.PropertyName))
            {
                OnPropertyChanged(e.PropertyName);
            }
        }

        private void phaseMovement_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (aggregatePropertyNames.Contains(e.PropertyName))
            {
                OnPropertyChanged(e.PropertyName);
            }
        }

        public bool DriveOnLeft { get; private set; }

        public Movement_vehicle_od MovementVehOD { get; private set; }

        /// <summary>
        /// The aggregate stands for the phase movements of all movement classes of its movement.
        /// </summary>
        public Movement_class Movement_class => Movement_class.All;

        public Leg OriginLeg { get; private set; }

        /// <summary>
        /// Deferred LINQ query: each enumeration re-reads the phase's current-version collection
        /// and matches on origin and destination only, so it includes every movement class, even
        /// one whose OD record does not exist.
        /// </summary>
        private IEnumerable<Phasemovement_vehicle> PhaseMovements
        {
            get
            {
                return Phase.CurrentVersionPhaseMovementVehicles.Where(m => m.Movement_vehicle_origin == MovementVehOD.Origin &&
                                                                            m.Movement_vehicle_destination == MovementVehOD.Destination);
            }
        }

        /// <summary>
        /// Narrows PhaseMovements to the movement classes whose OD-level MC record exists and whose
        /// class is included. Setters use it when switching a flag on, so the flag is not set on
        /// classes the OD does not have.
        /// </summary>
        private IEnumerable<Phasemovement_vehicle> PhaseMovements_ODMCExisting
        {
            get
            {
                // Materialised once per access, so the Contains test below does not re-run this
                // query for every phase movement.
                var mcClasses = (from o in MovementVehOD.CurrentVersionMovementVehicleODMCs
                                 where o.Exists && o.Movement_class.Is_included
                                 select o.MC_class).ToList();

                return Phase.CurrentVersionPhaseMovementVehicles.Where(m => m.Movement_vehicle_origin == MovementVehOD.Origin &&
                                                                            m.Movement_vehicle_destination == MovementVehOD.Destination &&
                                                                            mcClasses.Contains(m.MC_class));
            }
        }

        public enumSILegOrientations Movement_vehicle_origin { get; private set; }

        public enumSILegOrientations Movement_vehicle_destination { get; private set; }

        public enumSILocalTurns LocalDestination { get; private set; }

        public bool Exists
        {
            get
            {
                return PhaseMovements.Any(pm => pm.MovementVehOD?.Exists ?? false);
            }
        }

        public bool MCExists
        {
            get
            {
                return PhaseMovements.Any(pm => pm.MovementVehOD_MC?.Exists ?? false);
            }
        }

        /// <summary>
        /// The result depends on the OD's effective control. Only Permitted reads the running state
        /// of the individual phase movements; the other control types derive it from slip lanes and
        /// U-turns alone.
        /// </summary>
        public bool Running
        {
            get
            {
                switch (MovementVehOD.EffectiveControl)
                {
                    case enumSIMovementControlTypes.Permitted:
                        // A non-signalled slip counts as running even when the phase movement
                        // itself is not set to run.
                        return PhaseMovements.Any(pm => pm.ExistsAndRunning || pm.IsMovODMC_NonSignalsSlip);
                    case enumSIMovementControlTypes.Protected:
                    case enumSIMovementControlTypes.Opposed:
                        if (MovementVehOD.HasLowAngleSlip) { return true; }
                        if (MovementVehOD.HasHighAngleSlip) { return true; }
                        // Without a slip, a protected or opposed movement runs only when it is a
                        // U-turn (origin equals destination) on a leg whose U-turn lies before the
                        // intersection. For example, origin North and destination East returns
                        // false here.
                        if (MovementVehOD.Origin != MovementVehOD.Destination) { return false; }
                        if (OriginLeg.Is_uturn_before_intersection == false) { return false; }
                        return true;
                    // An inherited movement takes its running state from elsewhere, so here only a
                    // slip lane makes it run.
                    case enumSIMovementControlTypes.Inherited:
                        if (MovementVehOD.HasLowAngleSlip) { return true; }
                        if (MovementVehOD.HasHighAngleSlip) { return true; }
                        return false;
                    default: return false;
                }
            }

            // The aggregate's own effective control is not checked; only phase movements whose
            // movement-class record has Permitted control are changed.
            set
            {
                if (value)
                {
                    //set running

                    //get movements that have a MC
                    var da = PhaseMovements_ODMCExisting.Where(pm => pm.MovementVehOD_MC?.EffectiveControl == enumSIMovementControlTypes.Permitted);

                    // Starting affects only the classes the OD actually has, so running is never
                    // switched on for a missing class.
                    foreach (var pm in da)
                    {
                        pm.Running = value;
                    }
                }
                else
                {
                    //set stopped
                    var da = PhaseMovements.Where(pm => pm.MovementVehOD_MC?.EffectiveControl == enumSIMovementControlTypes.Permitted);

                    // Stopping uses the wider PhaseMovements set, so a leftover running flag on a
                    // class without an OD record is cleared too.
                    foreach (var pm in da)
                    {
                        pm.Running = value;
                    }
                }

                // Raising Running also raises Selected and AllStopped in OnPropertyChanged,
                // because both are derived from the same phase movements.
                OnPropertyChanged("Running");
            }
        }

        /// <summary>
        /// Looks only at phase movements whose OD movement-class record exists. With none of them,
        /// All returns true, so AllRunning and AllStopped are then both true.
        /// </summary>
        public bool AllRunning
        {
            get
            {
                return PhaseMovements.Where(pm => pm.IsMovODMCExisting).All(pm => pm.ExistsAndRunning || pm.IsMovODMC_NonSignalsSlip);
            }
        }

        public bool AllStopped
        {
            get
            {
                return !PhaseMovements.Where(pm => pm.IsMovODMCExisting).Any(pm => pm.ExistsAndRunning || pm.IsMovODMC_NonSignalsSlip);
            }
        }

        /// <summary>
        /// A checkbox-style view of Running that applies only when the OD's effective control is
        /// Permitted; under any other control it reads false and ignores writes.
        /// </summary>
        public bool Selected

        {
            get
            {
                if (MovementVehOD.EffectiveControl != enumSIMovementControlTypes.Permitted) { return false; }
                return Running;
            }

            // The assigned value is not read, so each write toggles. All stopped starts the
            // movements, all running stops them, and a mixed state starts them. With no existing
            // classes AllStopped is true, so the write sets Running to true.
            set
            {
                if (MovementVehOD.EffectiveControl != enumSIMovementControlTypes.Permitted) { return; }

                if (AllStopped) { Running = true; }
                else if (AllRunning) { Running = false; }
                else { Running = true; }
            }
        }

        public bool IsOpposed
        {
            get
            {
                return PhaseMovements.Any(pm => pm.IsOpposed);
            }
        }

        /// <summary>
        /// The getter counts only classes with an existing OD record, but the setter writes to
        /// every matching phase movement.
        /// </summary>
        public bool Undetected
        {
            get
            {
                return PhaseMovements.Any(pm => pm.Undetected && pm.IsMovODMCExisting);
            }

            set
            {
                foreach (var da in PhaseMovements)
                {
                    da.Undetected = value;
                }
            }
        }

        /// <summary>
        /// Tri-state view for a dialog based on the distinct Undetected values of the existing
        /// classes. An empty list gives false, one value such as [true] gives true, and [false,
        /// true] gives null to show a mixed state.
        /// </summary>
        public bool? Undetected_forDialog
        {
            get
            {
                List<bool> list;

                list = PhaseMovements.Where(o => o.IsMovODMCExisting)
                                     .Select(o => o.Undetected)
                                     .Distinct()
                                     .ToList();

                return list.Count is 0 ? false :
                       list.Count is 1 ? list.First() :
                       default(bool?);
            }

            // A null value comes from a mixed checkbox and is ignored. True is applied only to
            // existing classes, while false is cleared on all matching phase movements.
            set
            {
                if (value is not null)
                {
                    // Each assignment below may come back through phaseMovement_PropertyChanged as
                    // an Undetected change. The flag makes OnPropertyChanged skip the derived
                    // Undetected_forDialog event until the loop finishes.
                    allMCPropertiesChanging = true;

                    var movements = value.Value ? PhaseMovements_ODMCExisting : PhaseMovements;

                    foreach (var da in movements)
                    {
                        da.Undetected = value.Value;
                    }

                    allMCPropertiesChanging = false;

                    // The one dialog notification that stands in for the ones suppressed during
                    // the loop.
                    OnPropertyChanged("Undetected_forDialog");
                }
            }
        }

        public bool Terminates
        {
            get
            {
                return PhaseMovements.Any(pm => pm.Terminates);
            }

            set
            {
                foreach (var da in PhaseMovements)
                {
                    da.Terminates = value;
                }
            }
        }

        /// <summary>
        /// Same tri-state rule as Undetected_forDialog, but with no suppression flag while the
        /// setter runs.
        /// </summary>
        public bool? Terminates_forDialog
        {
            get
            {
                List<bool> list;

                list = PhaseMovements.Where(o => o.IsMovODMCExisting)
                                     .Select(o => o.Terminates)
                                     .Distinct()
                                     .ToList();

                return list.Count is 0 ? false :
                       list.Count is 1 ? list.First() :
                       default(bool?);
            }

            set
            {
                if (value is not null)
                {
                    var movements = value.Value ? PhaseMovements_ODMCExisting : PhaseMovements;

                    foreach (var da in movements)
                    {
                        da.Terminates = value.Value;
                    }

                    OnPropertyChanged("Terminates_forDialog");
                }
            }
        }

        /// <summary>
        /// The OD-level check decides first. After that, only phase movements with an existing OD
        /// movement-class record count, and their value comes from the MC record's Turn_on_red, not
        /// from the phase movement.
        /// </summary>
        public bool Turn_on_red
        {
            get
            {
                if (MovementVehOD.IsTurnOnRedPossible == false) { return false; }

                return PhaseMovements.Any(pm =>
                {
                    if (pm.IsMovODMCExisting) { return pm.MovementVehOD_MC?.Turn_on_red ?? false; }

                    return false;
                });
            }
        }

        /// <summary>
        /// Returns the value of the first existing class that has the drop-off enabled. If there is
        /// none, it returns the first matching phase movement's value, whether or not that one is
        /// enabled.
        /// </summary>
        public float Red_arrow_drop_off
        {
            get
            {
                var da = PhaseMovements.FirstOrDefault(o =>
                {
                    if (o.Is_red_arrow_drop_off_enabled)
                    {
                        return o.IsMovODMCExisting;
                    }

                    return false;
                });

                if (da is not null) { return da.Red_arrow_drop_off; }

                return PhaseMovements.FirstOrDefault().Red_arrow_drop_off;
            }

            // Writes the value to every matching phase movement, whether or not the drop-off is
            // enabled on it.
            set
            {
                foreach (var da in PhaseMovements)
                {
                    da.Red_arrow_drop_off = value;
                }
            }
        }

        public bool Is_red_arrow_drop_off_enabled
        {
            get
            {
                //default value is false
                return PhaseMovements.Any(pm => pm.Is_red_arrow_drop_off_enabled);
            }

            set
            {
                foreach (var da in PhaseMovements)
                {
                    da.Is_red_arrow_drop_off_enabled = value;
                }
            }
        }

        /// <summary>
        /// Only enabled, existing classes contribute. Exactly one distinct value, such as [2.5], is
        /// returned; none or several, such as [2.5, 3], give null so the dialog field shows blank.
        /// </summary>
        public float? Red_arrow_drop_off_forDialog
        {
            get
            {
                float? result;

                var list = PhaseMovements.Where(o =>
                                                {
                                                    if (o.Is_red_arrow_drop_off_enabled)
                                                    {
                                                        return o.IsMovODMCExisting;
                                                    }

                                                    return false;
                                                })
                                         .Select(o => o.Red_arrow_drop_off)
                                         .Distinct()
                                         .ToList();
                switch (list.Count)
                {
                    case 1: result = list.First(); break;
                    default: result = default; break; //none or multiple values
                }
                return result;
            }

            // Null means the dialog field was left blank or mixed, so nothing is written. A value
            // is written only to phase movements that are enabled and existing, the same set the
            // getter reads.
            set
            {
                if (value is not null)
                {
                    foreach (var da in PhaseMovements.Where(o =>
                    {
                        if (o.Is_red_arrow_drop_off_enabled)
                        {
                            return o.IsMovODMCExisting;
                        }

                        return false;
                    }))
                    {
                        da.Red_arrow_drop_off = value.Value;
                    }

                    OnPropertyChanged("Red_arrow_drop_off_forDialog");
                }
            }
        }

        /// <summary>
        /// Unlike the float dialog properties, an empty list here gives false rather than null.
        /// </summary>
        public bool? Is_red_arrow_drop_off_enabled_forDialog
        {
            get
            {
                List<bool> list;

                list = PhaseMovements.Where(o => o.IsMovODMCExisting)
                                     .Select(o => o.Is_red_arrow_drop_off_enabled)
                                     .Distinct()
                                     .ToList();
                switch (list.Count)
                {
                    case 0: return false;
                    case 1: return list.First();
                    default: return default; //multiple values
                }
            }

            set
            {
                if (value is not null)
                {
                    // Enabling touches only existing classes; disabling clears the flag on every
                    // matching phase movement.
                    var movements = value.Value ? PhaseMovements_ODMCExisting : PhaseMovements;

                    foreach (var da in movements)
                    {
                        da.Is_red_arrow_drop_off_enabled = value.Value;
                    }

                    // Red_arrow_drop_off_forDialog is raised too, because changing which movements
                    // are enabled changes the set of values it reads.
                    OnPropertyChanged("Is_red_arrow_drop_off_enabled_forDialog");
                    OnPropertyChanged("Red_arrow_drop_off_forDialog");
                }
            }
        }

        /// <summary>
        /// Same first-match rule as Red_arrow_drop_off, keyed on Is_late_start.
        /// </summary>
        public float Late_start
        {
            get
            {
                //use the first availabe non-null value
                var da = PhaseMovements.FirstOrDefault(o =>
                {
                    if (o.Is_late_start == false)
                    {
                        //ignore these ones
                        return false;
                    }
                    return o.IsMovODMCExisting;
                });

                if (da is not null) { return da.Late_start; }

                // Fallback when no existing class has late start enabled: the first matching phase
                // movement's value, enabled or not.
                return PhaseMovements.FirstOrDefault().Late_start;
            }

            set
            {
                foreach (var da in PhaseMovements)
                {
                    da.Late_start = value;
                }
            }
        }

        public bool Is_late_start
        {
            get
            {
                return PhaseMovements.Any(pm => pm.Is_late_start);
            }

            set
            {
                foreach (var pm in PhaseMovements)
                {
                    pm.Is_late_start = value;
                }
            }
        }

        /// <summary>
        /// Example: two existing classes with late start enabled at 2 and 3 give the distinct list
        /// [2, 3], so null is returned; if both are 2 the result is 2.
        /// </summary>
        public float? Late_start_forDialog
        {
            get
            {
                float? result;

                var list = PhaseMovements.Where(o =>
                                                {
                                                    if (o.Is_late_start == true)
                                                    {
                                                        return o.IsMovODMCExisting;
                                                    }

                                                    return false;
                                                })
                                         .Select(o => o.Late_start)
                                         .Distinct()
                                         .ToList();

                switch (list.Count)
                {
                    case 1: result = list.First(); break;
                    default: result = default; break; //none or multiple values
                }

                return result;
            }

            // Writes only to phase movements with late start enabled and an existing class,
            // matching the set the getter reads.
            set
            {
                if (value is not null)
                {
                    foreach (var da in PhaseMovements.Where(o =>
                    {
                        if (o.Is_late_start == true)
                        {
                            return o.IsMovODMCExisting;
                        }

                        return false;
                    }))
                    {
                        da.Late_start = value.Value;
                    }

                    OnPropertyChanged("Late_start_forDialog");
                }
            }
        }

        public bool? Is_late_start_enabled_forDialog
        {
            get
            {
                List<bool> list;

                list = PhaseMovements.Where(o => o.IsMovODMCExisting)
                                     .Select(o => o.Is_late_start)
                                     .Distinct()
                                     .ToList();

                switch (list.Count)
                {
                    case 0: return false;
                    case 1: return list.First();
                    default: return default; //multiple values
                }
            }

            // After toggling, Late_start_forDialog is raised as well, because its source set
            // depends on Is_late_start.
            set
            {
                if (value is not null)
                {
                    var movements = value.Value ? PhaseMovements_ODMCExisting : PhaseMovements;

                    foreach (var da in movements)
                    {
                        da.Is_late_start = value.Value;
                    }

                    OnPropertyChanged("Is_late_start_enabled_forDialog");
                    OnPropertyChanged("Late_start_forDialog");
                }
            }
        }

        /// <summary>
        /// Same first-match and fallback rule as Late_start, keyed on Is_early_cutoff.
        /// </summary>
        public float Early_cutoff
        {
            get
            {
                var da = PhaseMovements.FirstOrDefault(o =>
                {
                    if (o.Is_early_cutoff == false)
                    {
                        //ignore these ones
                        return false;
                    }
                    return o.IsMovODMCExisting;
                });

                if (da is not null) { return da.Early_cutoff; }

                return PhaseMovements.FirstOrDefault().Early_cutoff;
            }

            set
            {
                foreach (var da in PhaseMovements)
                {
                    da.Early_cutoff = value;
                }
            }
        }

        public bool Is_early_cutoff
        {
            get
            {
                return PhaseMovements.Any(pm => pm.Is_early_cutoff);
            }

            set
            {
                foreach (var pm in PhaseMovements)
                {
                    pm.Is_early_cutoff = value;
                }
            }
        }

        /// <summary>
        /// One distinct cutoff among enabled, existing classes gives that value; none or several
        /// give null.
        /// </summary>
        public float? Early_cutoff_forDialog
        {
            get
            {
                float? result;

                var list = PhaseMovements.Where(o =>
                {
                    if (o.Is_early_cutoff == true)
                    {
                        return o.IsMovODMCExisting;
                    }

                    return false;
                })
                                         .Select(o => o.Early_cutoff)
                                         .Distinct()
                                         .ToList();

                switch (list.Count)
                {
                    case 1: result = list.First(); break;
                    default: result = default; break; //none or multiple values
                }

                return result;
            }

            // Writes only to phase movements with early cutoff enabled and an existing class; a
            // null value is ignored.
            set
            {
                if (value is not null)
                {
                    foreach (var da in PhaseMovements.Where(o =>
                    {
                        if (o.Is_early_cutoff == true) { return o.IsMovODMCExisting; }
                        return false;
                    }))
                    {
                        da.Early_cutoff = value.Value;
                    }

                    OnPropertyChanged("Early_cutoff_forDialog");
                }
            }
        }


        /// <summary>
        /// Same tri-state rule as the other enabled flags: an empty list gives false, one value is
        /// returned, and several give null.
        /// </summary>
        public bool? Is_early_cutoff_enabled_forDialog
        {
            get
            {
                List<bool> list;

                list = PhaseMovements.Where(o => o.IsMovODMCExisting)
                                     .Select(o => o.Is_early_cutoff)
                                     .Distinct()
                                     .ToList();

                switch (list.Count)
                {
                    case 0: return false;
                    case 1: return list.First();
                    default: return default; //multiple values
                }
            }

            set
            {
                if (value is not null)
                {
                    var movements = value.Value ? PhaseMovements_ODMCExisting : PhaseMovements;

                    foreach (var da in movements)
                    {
                        da.Is_early_cutoff = value.Value;
                    }

                    OnPropertyChanged("Is_early_cutoff_enabled_forDialog");
                    // Early_cutoff_forDialog is raised as well, because enabling or disabling
                    // changes which values it reads.
                    OnPropertyChanged("Early_cutoff_forDialog");
                }
            }
        }

        /// <summary>
        /// Central notifier for both direct and relayed changes. It also raises names derived from
        /// the one given, so views bound to those dependents refresh without each setter listing
        /// them.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            // Reads the delegate once, so the null check and the calls below use the same
            // subscriber list.
            var invoker = PropertyChanged;

            if (invoker == null) { return; }

            invoker(this, new PropertyChangedEventArgs(propertyName));

            // Selected and AllStopped are computed from the running state, so they are refreshed
            // with it. AllRunning is not raised here.
            if (propertyName == "Running")
            {
                invoker(this, new PropertyChangedEventArgs("Selected"));
                invoker(this, new PropertyChangedEventArgs("AllStopped"));
                return;
            }

            // The Undetected event itself has already been raised above; only the derived dialog
            // event is held back during a bulk change.
            if (propertyName == "Undetected")
            {
                //Suppress event until all MC-level properties are changed
                if (allMCPropertiesChanging) { return; }

                invoker(this, new PropertyChangedEventArgs("Undetected_forDialog"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Has a public setter, but the phase-movement subscriptions were made against the phase
        /// given to the constructor. A new phase changes what the getters read, not which phase
        /// movements are relayed.
        /// </summary>
        public Phase Phase { get; set; }
    }
}
