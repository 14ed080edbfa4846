namespace AlroVex.SI.Convert.SIP.DataV9
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Runtime.Serialization;

    #pragma warning disable SA1204
    // DataContracts are generated in a specific format that violates SA1204
    #pragma warning restore SA1204

    /// <summary>
    /// Serialization class Output data for a sip model.
    /// </summary>
    #pragma warning disable SA1600
    // serialization classes do not benefit from element documentation
    public partial class Outputset : INotifyPropertyChanging, INotifyPropertyChanged
    #pragma warning restore SA1600
    {
        /// <summary>Sets the current object as the parent of the provided child object(s).</summary>
        private void LoadOutput_leg_persons()
        {
            // With no Entity, nothing is loaded and the set stays empty. The getter will not retry
            // later, because the field is no longer null.
            if (Entity != null)
            {
                // Existing wrappers are matched by their Entity, not by reference, so an entity
                // that already has a wrapper is skipped. List.Contains is a linear scan, so the
                // cost grows as current count times stored count.
                var currentEntities = _Output_leg_persons.Select(o => o.Entity).ToList();
                // ToList takes a snapshot before the loop, so wrapping does not enumerate the
                // stored collection while it may change. The same stored entity listed twice gets
                // two wrappers, because the snapshot of current entities is taken only once.
                var newEntities = Entity.Output_leg_persons.Where(o => !currentEntities.Contains(o)).ToList();

                foreach (var current in newEntities)
                {
                    // Each new wrapper is tied to this object only through its Outputset
                    // assignment below; it is never added to the set here.
                    var s = new Output_leg_person(current);
                    s.Outputset = this;
                }
            }
        }

        /// <summary>Adds a child reference to the current object.</summary>
        public void AddOutput_leg_person(Output_leg_person obj)
        {
            // There is no null check, so passing null throws NullReferenceException.
            obj.Outputset = this;
        }

        /// <summary>Gets or sets _Output_movement_peds.</summary>
        [DataMember(EmitDefaultValue = false)]
        public System.Collections.Generic.HashSet<Output_movement_ped> Output_movement_peds
        {
            get
            {
                if (_Output_movement_peds == null)
                {
                    // The set is assigned before loading because the loader reads this field and
                    // would throw on null. Any call to the getter during the load then sees a
                    // non-null field and does not start a second load.
                    _Output_movement_peds = new System.Collections.Generic.HashSet<Output_movement_ped>();
                    LoadOutput_movement_peds();
                }

                return _Output_movement_peds;
            }
        }

        /// <summary>Sets the current object as the parent of the provided child object(s).</summary>
        private void LoadOutput_movement_peds()
        {
            if (Entity != null)
            {
                // Same rule as above: only stored entities without a wrapper already in the set
                // get one.
                var currentEntities = _Output_movement_peds.Select(o => o.Entity).ToList();
                var newEntities = Entity.Output_movement_peds.Where(o => !currentEntities.Contains(o)).ToList();

                foreach (var current in newEntities)
                {
                    var s = new Output_movement_ped(current);
                    s.Outputset = this;
                }
            }
        }

        /// <summary>Adds a child reference to the current object.</summary>
        public void AddOutput_movement_ped(Output_movement_ped obj)
        {
            obj.Outputset = this;
        }

        /// <summary>Gets or sets _Output_movement_person_ods.</summary>
        [DataMember(EmitDefaultValue = false)]
        public System.Collections.Generic.HashSet<Output_movement_person_od> Output_movement_person_ods
        {
            get
            {
                if (_Output_movement_person_ods == null)
                {
                    // Assigned before loading for the same reason as above.
                    _Output_movement_person_ods = new System.Collections.Generic.HashSet<Output_movement_person_od>();
                    LoadOutput_movement_person_ods();
                }

                return _Output_movement_person_ods;
            }
        }

        /// <summary>Sets the current object as the parent of the provided child object(s).</summary>
        private void LoadOutput_movement_person_ods()
        {
            if (Entity != null)
            {
                // Duplicates are found by Entity; the cost is linear for each stored item.
                var currentEntities = _Output_movement_person_ods.Select(o => o.Entity).ToList();
                var newEntities = Entity.Output_movement_person_ods.Where(o => !currentEntities.Contains(o)).ToList();

                foreach (var current in newEntities)
                {
                    var s = new Output_movement_person_od(current);
                    s.Outputset = this;
                }
            }
        }

        /// <summary>Adds a child reference to the current object.</summary>
        public void AddOutput_movement_person_od(Output_movement_person_od obj)
        {
            obj.Outputset = this;
        }

        /// <summary>Gets or sets _Output_movement_vehicle_ods.</summary>
        [DataMember(EmitDefaultValue = false)]
        public System.Collections.Generic.HashSet<Output_movement_vehicle_od> Output_movement_vehicle_ods
        {
            get
            {
                if (_Output_movement_vehicle_ods == null)
                {
                    // Assigned first so the loader can read the field.
                    _Output_movement_vehicle_ods = new System.Collections.Generic.HashSet<Output_movement_vehicle_od>();
                    LoadOutput_movement_vehicle_ods();
                }

                return _Output_movement_vehicle_ods;
            }
        }

        /// <summary>Sets the current object as the parent of the provided child object(s).</summary>
        private void LoadOutput_movement_vehicle_ods()
        {
            if (Entity != null)
            {
                // Only unmatched stored entities are wrapped; without an Entity, the set stays
                // empty for good.
                var currentEntities = _Output_movement_vehicle_ods.Select(o => o.Entity).ToList();
                var newEntities = Entity.Output_movement_vehicle_ods.Where(o => !currentEntities.Contains(o)).ToList();

                foreach (var current in newEntities)
                {
                    var s = new Output_movement_vehicle_od(current);
                    s.Outputset = this;
                }
            }
        }

        /// <summary>Adds a child reference to the current object.</summary>
        public void AddOutput_movement_vehicle_od(Output_movement_vehicle_od obj)
        {
            obj.Outputset = this;
        }

        /// <summary>Gets or sets _Output_multisequence_analyses.</summary>
        [DataMember(EmitDefaultValue = false)]
        public System.Collections.Generic.HashSet<Output_multisequence_analysis> Output_multisequence_analyses
        {
            get
            {
                if (_Output_multisequence_analyses == null)
                {
                    // The empty set is assigned before loading so the loader has a non-null field
                    // to read.
                    _Output_multisequence_analyses = new System.Collections.Generic.HashSet<Output_multisequence_analysis>();
                    LoadOutput_multisequence_analyses();
                }

                return _Output_multisequence_analyses;
            }
        }
    }
}
