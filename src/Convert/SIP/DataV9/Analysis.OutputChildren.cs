/*
 * Gives an Analysis lazily filled sets of output wrapper objects, one set for each kind of output
 * row held by its underlying ProjectDB entity. Each getter creates its backing HashSet on first
 * read and then runs the matching Load method. That method wraps every entity child not yet
 * represented in the set and points the wrapper's Analysis back at this object. The backing set
 * must exist before Load runs, because Load filters against it. The Add methods only link a
 * wrapper to this Analysis through that same Analysis property.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using AlroVex.SI.Entities.ProjectDB;

namespace AlroVex.SI.Convert.SIP.DataV9
{
    public partial class Analysis : INotifyPropertyChanging, INotifyPropertyChanged
    {
        #region Children

        /// <summary>
        /// Stays null until the first read of Output_analysis_design_lifes; nothing here resets it
        /// afterwards, so the getter's load step runs at most once per instance.
        /// </summary>
        private HashSet<Output_analysis_design_life> _Output_analysis_design_lifes;
        
        /// <summary>
        /// Order inside the getter matters: the set is assigned before
        /// LoadOutput_analysis_design_lifes runs, because that method's filter calls Any on the
        /// field and would throw NullReferenceException on a null set. Later reads return the same
        /// set without reloading, so entity children added afterwards do not appear through this
        /// getter.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public HashSet<Output_analysis_design_life> Output_analysis_design_lifes { get { if (_Output_analysis_design_lifes == null) { _Output_analysis_design_lifes = new HashSet<Output_analysis_design_life>(); LoadOutput_analysis_design_lifes(); } return _Output_analysis_design_lifes; } }

        /// <summary>
        /// Wraps only the entity children that have no wrapper in the set yet. Example: an entity
        /// holding three children with an empty set yields three new wrappers; if one wrapper with
        /// a matching Entity were already in the set, only two would be made.
        /// </summary>
        private void LoadOutput_analysis_design_lifes()
        {
            // With no entity there is nothing to wrap, so the set stays empty and, being non-null
            // now, is not loaded again by the getter.
            if (Entity == null) return;

            // Each candidate is compared with == against the Entity of every wrapper already in
            // the set, so the cost grows with the product of the two counts. ToList fixes the
            // candidate list before any wrapper is linked, so the deferred filter is not re-run
            // while the loop changes state.
            var currentEntities = Entity.Output_analysis_design_lifes.Where(e => !_Output_analysis_design_lifes.Any(o => o.Entity == e)).ToList();
            foreach (var e in currentEntities){
                var o = new Output_analysis_design_life(e);
                // The wrapper is linked back only through its Analysis property; this method makes
                // no direct Add call on the set.
                o.Analysis = this;
            }
        }

        /// <summary>
        /// Links obj to this Analysis by assigning its Analysis property and nothing else; a null
        /// obj throws NullReferenceException.
        /// </summary>
        public void AddOutput_analysis_design_life(Output_analysis_design_life obj)
        {
            obj.Analysis = this;
        }

        /// <summary>
        /// Follows the same lazy pattern as the design-life set: null until first read, then loaded
        /// once.
        /// </summary>
        private HashSet<Output_analysis_flow_scale> _Output_analysis_flow_scales;
        
        /// <summary>
        /// The set is created before loading, so the filter in LoadOutput_analysis_flow_scales
        /// never sees a null field.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public HashSet<Output_analysis_flow_scale> Output_analysis_flow_scales { get { if (_Output_analysis_flow_scales == null) { _Output_analysis_flow_scales = new HashSet<Output_analysis_flow_scale>(); LoadOutput_analysis_flow_scales(); } return _Output_analysis_flow_scales; } }

        private void LoadOutput_analysis_flow_scales()
        {
            if (Entity == null) return;

            // Skips entity rows already wrapped, matched by Entity with ==, and snapshots the rest
            // with ToList before linking.
            var currentEntities = Entity.Output_analysis_flow_scales.Where(e => !_Output_analysis_flow_scales.Any(o => o.Entity == e)).ToList();
            foreach (var e in currentEntities){
                var o = new Output_analysis_flow_scale(e);
                o.Analysis = this;
            }
        }

        public void AddOutput_analysis_flow_scale(Output_analysis_flow_scale obj)
        {
            obj.Analysis = this;
        }

        private HashSet<Output_analysis_sensitivity> _Output_analysis_sensitivities;
        
        /// <summary>
        /// Built lazily and loaded once, like the sets above.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public HashSet<Output_analysis_sensitivity> Output_analysis_sensitivities { get { if (_Output_analysis_sensitivities == null) { _Output_analysis_sensitivities = new HashSet<Output_analysis_sensitivity>(); LoadOutput_analysis_sensitivities(); } return _Output_analysis_sensitivities; } }

        private void LoadOutput_analysis_sensitivities()
        {
            if (Entity == null) return;

            // Only entity rows with no wrapper already in the set are wrapped here.
            var currentEntities = Entity.Output_analysis_sensitivities.Where(e => !_Output_analysis_sensitivities.Any(o => o.Entity == e)).ToList();
            foreach (var e in currentEntities){
                var o = new Output_analysis_sensitivity(e);
                o.Analysis = this;
            }
        }

        public void AddOutput_analysis_sensitivity(Output_analysis_sensitivity obj)
        {
            obj.Analysis = this;
        }

        private HashSet<Output_graph_tuple> _Output_graph_tuples;
        
        /// <summary>
        /// Unlike most sets in this part, this property carries no DataMember attribute; it is
        /// still created and loaded lazily on first read.
        /// </summary>
        public HashSet<Output_graph_tuple> Output_graph_tuples { get { if (_Output_graph_tuples == null) { _Output_graph_tuples = new HashSet<Output_graph_tuple>(); LoadOutput_graph_tuples(); } return _Output_graph_tuples; } }

        private void LoadOutput_graph_tuples()
        {
            if (Entity == null) return;

            // Same filter and snapshot as the other loaders; an entity row already wrapped is not
            // wrapped twice.
            var currentEntities = Entity.Output_graph_tuples.Where(e => !_Output_graph_tuples.Any(o => o.Entity == e)).ToList();
            foreach (var e in currentEntities){
                var o = new Output_graph_tuple(e);
                o.Analysis = this;
            }
        }

        /// <summary>
        /// Sets only obj.Analysis, so obj must not be null.
        /// </summary>
        public void AddOutput_graph_tuple(Output_graph_tuple obj)
        {
            obj.Analysis = this;
        }

        private HashSet<Output_sequence> _Output_sequences;
        
        [DataMember(EmitDefaultValue = false)]
        public HashSet<Output_sequence> Output_sequences { get { if (_Output_sequences == null) { _Output_sequences = new HashSet<Output_sequence>(); LoadOutput_sequences(); } return _Output_sequences; } }

        private void LoadOutput_sequences()
        {
            if (Entity == null) return;

            // Snapshot of unwrapped sequence rows, taken before any back reference is assigned.
            var currentEntities = Entity.Output_sequences.Where(e => !_Output_sequences.Any(o => o.Entity == e)).ToList();
            foreach (var e in currentEntities){
                var o = new Output_sequence(e);
                o.Analysis = this;
            }
        }

        public void AddOutput_sequence(Output_sequence obj)
        {
            obj.Analysis = this;
        }

        private HashSet<Output_phase_mov_timing_path> _Output_phase_mov_timing_paths;
        
        /// <summary>
        /// Also has no DataMember attribute, like Output_graph_tuples.
        /// </summary>
        public HashSet<Output_phase_mov_timing_path> Output_phase_mov_timing_paths { get { if (_Output_phase_mov_timing_paths == null) { _Output_phase_mov_timing_paths = new HashSet<Output_phase_mov_timing_path>(); LoadOutput_phase_mov_timing_paths(); } return _Output_phase_mov_timing_paths; } }

        private void LoadOutput_phase_mov_timing_paths()
        {
            if (Entity == null) return;

            var currentEntities = Entity.Output_phase_mov_timing_paths.Where(e => !_Output_phase_mov_timing_paths.Any(o => o.Entity == e)).ToList();
            foreach (var e in currentEntities){
                var o = new Output_phase_mov_timing_path(e);
                o.Analysis = this;
            }
        }

        public void AddOutput_phase_mov_timing_path(Output_phase_mov_timing_path obj)
        {
            obj.Analysis = this;
        }

        private HashSet<Output_leg> _Output_legs;
        
        [DataMember(EmitDefaultValue = false)]
        public HashSet<Output_leg> Output_legs { get { if (_Output_legs == null) { _Output_legs = new HashSet<Output_leg>(); LoadOutput_legs(); } return _Output_legs; } }

        private void LoadOutput_legs()
        {
            if (Entity == null) return;

            // Uses the same filter and snapshot as the other Load methods; with a null Entity, the
            // early return above leaves the set empty.
            var currentEntities = Entity.Output_legs.Where(e => !_Output_legs.Any(o => o.Entity == e)).ToList();
            foreach (var e in currentEntities){
                var o = new Output_leg(e);
                o.Analysis = this;
            }
        }

        public void AddOutput_leg(Output_leg obj)
        {
            obj.Analysis = this;
        }

        private HashSet<Output_leg_person> _Output_leg_persons;
        
        [DataMember(EmitDefaultValue = false)]
        public HashSet<Output_leg_person> Output_leg_persons { get { if (_Output_leg_persons == null) { _Output_leg_persons = new HashSet<Output_leg_person>(); LoadOutput_leg_persons(); } return _Output_leg_persons; } }

        private void LoadOutput_leg_persons()
        {
            if (Entity == null) return;

            // Wrapper matching is by Entity with ==, as elsewhere in this class.
            var currentEntities = Entity.Output_leg_persons.Where(e => !_Output_leg_persons.Any(o => o.Entity == e)).ToList();
            foreach (var e in currentEntities){
                var o = new Output_leg_person(e);
                o.Analysis = this;
            }
        }

        public void AddOutput_leg_person(Output_leg_person obj)
        {
            obj.Analysis = this;
        }

        private HashSet<Output_movement_ped> _Output_movement_peds;
        
        [DataMember(EmitDefaultValue = false)]
        public HashSet<Output_movement_ped> Output_movement_peds { get { if (_Output_movement_peds == null) { _Output_movement_peds = new HashSet<Output_movement_ped>(); LoadOutput_movement_peds(); } return _Output_movement_peds; } }

        private void LoadOutput_movement_peds()
        {
            if (Entity == null) return;

            // Rows already present in the set are filtered out before any new wrapper is made.
            var currentEntities = Entity.Output_movement_peds.Where(e => !_Output_movement_peds.Any(o => o.Entity == e)).ToList();
            foreach (var e in currentEntities){
                var o = new Output_movement_ped(e);
                o.Analysis = this;
            }
        }

        public void AddOutput_movement_ped(Output_movement_ped obj)
        {
            obj.Analysis = this;
        }

        private HashSet<Output_movement_person_od> _Output_movement_person_ods;
        
        [DataMember(EmitDefaultValue = false)]
        public HashSet<Output_movement_person_od> Output_movement_person_ods { get { if (_Output_movement_person_ods == null) { _Output_movement_person_ods = new HashSet<Output_movement_person_od>(); LoadOutput_movement_person_ods(); } return _Output_movement_person_ods; } }

        private void LoadOutput_movement_person_ods()
        {
            if (Entity == null) return;

            // Same one-time load rule: only unmatched entity rows are wrapped.
            var currentEntities = Entity.Output_movement_person_ods.Where(e => !_Output_movement_person_ods.Any(o => o.Entity == e)).ToList();
            foreach (var e in currentEntities){
                var o = new Output_movement_person_od(e);
                o.Analysis = this;
            }
        }

        public void AddOutput_movement_person_od(Output_movement_person_od obj)
        {
            obj.Analysis = this;
        }

        private HashSet<Output_movement_vehicle_od> _Output_movement_vehicle_ods;
        
        [DataMember(EmitDefaultValue = false)]
        public HashSet<Output_movement_vehicle_od> Output_movement_vehicle_ods { get { if (_Output_movement_vehicle_ods == null) { _Output_movement_vehicle_ods = new HashSet<Output_movement_vehicle_od>(); LoadOutput_movement_vehicle_ods(); } return _Output_movement_vehicle_ods; } }

        private void LoadOutput_movement_vehicle_ods()
        {
            if (Entity == null) return;

            // Last of the loaders, following the same rules: wrap only unmatched entity rows and
            // link each one through Analysis.
            var currentEntities = Entity.Output_movement_vehicle_ods.Where(e => !_Output_movement_vehicle_ods.Any(o => o.Entity == e)).ToList();
            foreach (var e in currentEntities){
                var o = new Output_movement_vehicle_od(e);
                o.Analysis = this;
            }
        }

        /// <summary>
        /// Like every Add method in this class, it only assigns the back reference.
        /// </summary>
        public void AddOutput_movement_vehicle_od(Output_movement_vehicle_od obj)
        {
            obj.Analysis = this;
        }

        #endregion
    }
}
