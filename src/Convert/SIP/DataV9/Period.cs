/*
 * Defines Period, a data-contract wrapper around a ProjectDB Period entity, with lazily filled
 * sets of output wrappers attached to a period. Each getter creates its set on first read, then
 * runs a Load method that wraps entity children not yet represented and sets each wrapper's Period
 * to this object. Initialize guarantees an entity, and the OnDeserializing hook calls it because
 * deserialization skips constructors. The Add methods only assign the Period back reference.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using AlroVex.SI.Entities.ProjectDB;

namespace AlroVex.SI.Convert.SIP.DataV9
{
    [DataContract(IsReference = true)]
    public partial class Period : INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// One static instance shared by every Period, created once when the type is initialized.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

        /// <summary>
        /// Holds the source of all child rows the loaders wrap; it is internal and has no
        /// DataMember, so it is not part of the serialized contract.
        /// </summary>
        internal AlroVex.SI.Entities.ProjectDB.Period Entity { get; set; }

        #region Children

        /// <summary>
        /// Null until Output_sequences is first read; the getter then fills it once and never
        /// resets it.
        /// </summary>
        private HashSet<Output_sequence> _Output_sequences;
        
        /// <summary>
        /// Assigning the empty set before calling LoadOutput_sequences is required, because the
        /// load filter calls Any on this field. Example: an entity with two sequence rows and
        /// nothing wrapped yields two new wrappers on the first read, and a second read returns the
        /// same set without loading.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public HashSet<Output_sequence> Output_sequences { get { if (_Output_sequences == null) { _Output_sequences = new HashSet<Output_sequence>(); LoadOutput_sequences(); } return _Output_sequences; } }

        private void LoadOutput_sequences()
        {
            // Without an entity the set stays empty; it is non-null now, so later reads do not
            // retry the load.
            if (Entity == null) return;

            // ToList fixes the list of unwrapped rows before the loop assigns Period on each new
            // wrapper, so the filter is not re-evaluated mid-loop.
            var currentEntities = Entity.Output_sequences.Where(e => !_Output_sequences.Any(o => o.Entity == e)).ToList();
            foreach (var e in currentEntities){
                var o = new Output_sequence(e);
                // Only the back reference is set here; this method does not call Add on the set
                // itself.
                o.Period = this;
            }
        }

        /// <summary>
        /// Sets obj.Period and nothing else; a null obj throws NullReferenceException.
        /// </summary>
        public void AddOutput_sequence(Output_sequence obj)
        {
            obj.Period = this;
        }

        private HashSet<Output_phase_mov_timing_path> _Output_phase_mov_timing_paths;
        
        /// <summary>
        /// This set has no DataMember attribute and the class is a DataContract, so it is not
        /// serialized; it is still built lazily when read.
        /// </summary>
        public HashSet<Output_phase_mov_timing_path> Output_phase_mov_timing_paths { get { if (_Output_phase_mov_timing_paths == null) { _Output_phase_mov_timing_paths = new HashSet<Output_phase_mov_timing_path>(); LoadOutput_phase_mov_timing_paths(); } return _Output_phase_mov_timing_paths; } }

        private void LoadOutput_phase_mov_timing_paths()
        {
            if (Entity == null) return;

            // Matches existing wrappers by Entity with ==, so each entity row is wrapped at most
            // once per load.
            var currentEntities = Entity.Output_phase_mov_timing_paths.Where(e => !_Output_phase_mov_timing_paths.Any(o => o.Entity == e)).ToList();
            foreach (var e in currentEntities){
                var o = new Output_phase_mov_timing_path(e);
                o.Period = this;
            }
        }

        public void AddOutput_phase_mov_timing_path(Output_phase_mov_timing_path obj)
        {
            obj.Period = this;
        }

        private HashSet<Output_leg> _Output_legs;
        
        [DataMember(EmitDefaultValue = false)]
        public HashSet<Output_leg> Output_legs { get { if (_Output_legs == null) { _Output_legs = new HashSet<Output_leg>(); LoadOutput_legs(); } return _Output_legs; } }

        private void LoadOutput_legs()
        {
            if (Entity == null) return;

            // Same filter and snapshot as the other loaders.
            var currentEntities = Entity.Output_legs.Where(e => !_Output_legs.Any(o => o.Entity == e)).ToList();
            foreach (var e in currentEntities){
                var o = new Output_leg(e);
                o.Period = this;
            }
        }

        public void AddOutput_leg(Output_leg obj)
        {
            obj.Period = this;
        }

        private HashSet<Output_leg_person> _Output_leg_persons;
        
        [DataMember(EmitDefaultValue = false)]
        public HashSet<Output_leg_person> Output_leg_persons { get { if (_Output_leg_persons == null) { _Output_leg_persons = new HashSet<Output_leg_person>(); LoadOutput_leg_persons(); } return _Output_leg_persons; } }

        private void LoadOutput_leg_persons()
        {
            if (Entity == null) return;

            // Only person-leg rows without a matching wrapper are wrapped.
            var currentEntities = Entity.Output_leg_persons.Where(e => !_Output_leg_persons.Any(o => o.Entity == e)).ToList();
            foreach (var e in currentEntities){
                var o = new Output_leg_person(e);
                o.Period = this;
            }
        }

        public void AddOutput_leg_person(Output_leg_person obj)
        {
            obj.Period = this;
        }

        private HashSet<Output_movement_ped> _Output_movement_peds;
        
        [DataMember(EmitDefaultValue = false)]
        public HashSet<Output_movement_ped> Output_movement_peds { get { if (_Output_movement_peds == null) { _Output_movement_peds = new HashSet<Output_movement_ped>(); LoadOutput_movement_peds(); } return _Output_movement_peds; } }

        private void LoadOutput_movement_peds()
        {
            if (Entity == null) return;

            // Already-wrapped rows are skipped; the rest are snapshotted before linking.
            var currentEntities = Entity.Output_movement_peds.Where(e => !_Output_movement_peds.Any(o => o.Entity == e)).ToList();
            foreach (var e in currentEntities){
                var o = new Output_movement_ped(e);
                o.Period = this;
            }
        }

        public void AddOutput_movement_ped(Output_movement_ped obj)
        {
            obj.Period = this;
        }

        private HashSet<Output_movement_person_od> _Output_movement_person_ods;
        
        [DataMember(EmitDefaultValue = false)]
        public HashSet<Output_movement_person_od> Output_movement_person_ods { get { if (_Output_movement_person_ods == null) { _Output_movement_person_ods = new HashSet<Output_movement_person_od>(); LoadOutput_movement_person_ods(); } return _Output_movement_person_ods; } }

        private void LoadOutput_movement_person_ods()
        {
            if (Entity == null) return;

            // Same one-time, unmatched-only wrapping as the sets above.
            var currentEntities = Entity.Output_movement_person_ods.Where(e => !_Output_movement_person_ods.Any(o => o.Entity == e)).ToList();
            foreach (var e in currentEntities){
                var o = new Output_movement_person_od(e);
                o.Period = this;
            }
        }

        public void AddOutput_movement_person_od(Output_movement_person_od obj)
        {
            obj.Period = this;
        }

        private HashSet<Output_movement_vehicle_od> _Output_movement_vehicle_ods;
        
        [DataMember(EmitDefaultValue = false)]
        public HashSet<Output_movement_vehicle_od> Output_movement_vehicle_ods { get { if (_Output_movement_vehicle_ods == null) { _Output_movement_vehicle_ods = new HashSet<Output_movement_vehicle_od>(); LoadOutput_movement_vehicle_ods(); } return _Output_movement_vehicle_ods; } }

        private void LoadOutput_movement_vehicle_ods()
        {
            if (Entity == null) return;

            // Last loader in this class, following identical filtering and linking rules.
            var currentEntities = Entity.Output_movement_vehicle_ods.Where(e => !_Output_movement_vehicle_ods.Any(o => o.Entity == e)).ToList();
            foreach (var e in currentEntities){
                var o = new Output_movement_vehicle_od(e);
                o.Period = this;
            }
        }

        public void AddOutput_movement_vehicle_od(Output_movement_vehicle_od obj)
        {
            obj.Period = this;
        }

        #endregion

        /// <summary>
        /// A null or missing argument gives a brand new ProjectDB Period, so Entity is never null
        /// after this runs.
        /// </summary>
        private void Initialize(AlroVex.SI.Entities.ProjectDB.Period entity = null)
        {
            Entity = entity ?? new AlroVex.SI.Entities.ProjectDB.Period();
        }

        #region Plumbing

        /// <summary>
        /// DataContractSerializer creates the object without running a constructor, so this hook
        /// calls Initialize before members are read. The resulting entity is a freshly constructed
        /// one.
        /// </summary>
        [OnDeserializing, EditorBrowsable(EditorBrowsableState.Never)]
        public void OnDeserializing(StreamingContext context)
        {
            Initialize();
        }

        #endregion
    }
}
