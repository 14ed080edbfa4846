/*
 * Exposes an output set's child collections as sets of wrapper objects that are built lazily. Each
 * property getter creates its backing set on first read and then calls its matching load method.
 * That method wraps every child of the underlying Entity that is not yet wrapped, and links each
 * wrapper by assigning its Outputset to this instance. The Add methods link a wrapper supplied by
 * the caller in the same way. Neither the load methods nor the Add methods insert into the set
 * themselves, so membership depends on what the Outputset assignment does.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace AlroVex.SI.Convert.SIP.DataV9
{
    public partial class Outputset : INotifyPropertyChanging, INotifyPropertyChanged
    {
        #region Collections

        #region Output_graph_tuple

        /// <summary>
        /// Reading this property, including a read by a serializer, triggers the one-time load.
        /// Later reads return the same set without reloading, so children added to Entity afterward
        /// are not picked up.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public HashSet<Output_graph_tuple> Output_graph_tuples
        {
            get 
            {
                // The set is assigned before loading, so any read of this property during the load
                // returns that set instead of starting a second load.
                if (_Output_graph_tuples == null)
                {
                    _Output_graph_tuples = new HashSet<Output_graph_tuple>();
                    LoadOutput_graph_tuples();
                }
                return _Output_graph_tuples; 
            }
        }
        
        private void LoadOutput_graph_tuples()
        {
            // Without an Entity nothing is loaded and the set stays empty.
            if (Entity != null)
            {
                // Both queries are materialized with ToList, so the filter and the loop run over
                // fixed snapshots. Linking wrappers inside the loop may then change the set
                // without disturbing the enumeration.
                var currentEntities = _Output_graph_tuples
                    .Select(o => o.Entity)
                    .ToList();

                // Children whose wrapper is already present are skipped, so each child is wrapped
                // at most once per load. For example, with three children and one already wrapped,
                // two new wrappers are created.
                var newEntities = Entity.Output_graph_tuples
                    .Where(o => !currentEntities.Contains(o))
                    .ToList();
                
                foreach (var obj in newEntities)
                {
                    var newObj = new Output_graph_tuple(obj);
                    // Assigning Outputset is the only linking step, and the set is not added to
                    // directly here.
                    newObj.Outputset = this;
                }
            }
        }

        /// <summary>
        /// The method links obj only by setting its Outputset. A null obj makes the assignment
        /// throw.
        /// </summary>
        public void AddOutput_graph_tuple(Output_graph_tuple obj)
        {            
            obj.Outputset = this;
        }

        #endregion

        #region Output_sequence

        [DataMember(EmitDefaultValue = false)]
        public HashSet<Output_sequence> Output_sequences
        {
            get 
            {
                if (_Output_sequences == null)
                {
                    _Output_sequences = new HashSet<Output_sequence>();
                    LoadOutput_sequences();
                }
                return _Output_sequences; 
            }
        }
        
        private void LoadOutput_sequences()
        {
            // This follows the same snapshot-and-skip pattern as the graph tuples, applied to the
            // Entity's sequences.
            if (Entity != null)
            {
                var currentEntities = _Output_sequences
                    .Select(o => o.Entity)
                    .ToList();

                var newEntities = Entity.Output_sequences
                    .Where(o => !currentEntities.Contains(o))
                    .ToList();
                
                foreach (var obj in newEntities)
                {
                    var newObj = new Output_sequence(obj);
                    newObj.Outputset = this;
                }
            }
        }

        public void AddOutput_sequence(Output_sequence obj)
        {            
            obj.Outputset = this;
        }

        #endregion

        #region Output_phase_mov_timing_path

        [DataMember(EmitDefaultValue = false)]
        public HashSet<Output_phase_mov_timing_path> Output_phase_mov_timing_paths
        {
            get 
            {
                if (_Output_phase_mov_timing_paths == null)
                {
                    _Output_phase_mov_timing_paths = new HashSet<Output_phase_mov_timing_path>();
                    LoadOutput_phase_mov_timing_paths();
                }
                return _Output_phase_mov_timing_paths; 
            }
        }
        
        private void LoadOutput_phase_mov_timing_paths()
        {
            // Each timing path on the Entity without a wrapper gets one, linked through Outputset.
            if (Entity != null)
            {
                var currentEntities = _Output_phase_mov_timing_paths
                    .Select(o => o.Entity)
                    .ToList();

                var newEntities = Entity.Output_phase_mov_timing_paths
                    .Where(o => !currentEntities.Contains(o))
                    .ToList();
                
                foreach (var obj in newEntities)
                {
                    var newObj = new Output_phase_mov_timing_path(obj);
                    newObj.Outputset = this;
                }
            }
        }

        public void AddOutput_phase_mov_timing_path(Output_phase_mov_timing_path obj)
        {            
            obj.Outputset = this;
        }

        #endregion

        #region Output_leg

        [DataMember(EmitDefaultValue = false)]
        public HashSet<Output_leg> Output_legs
        {
            get 
            {
                if (_Output_legs == null)
                {
                    _Output_legs = new HashSet<Output_leg>();
                    LoadOutput_legs();
                }
                return _Output_legs; 
            }
        }
        
        private void LoadOutput_legs()
        {
            // This uses the same pattern for legs. A leg already wrapped in the set is never
            // wrapped twice.
            if (Entity != null)
            {
                var currentEntities = _Output_legs
                    .Select(o => o.Entity)
                    .ToList();

                var newEntities = Entity.Output_legs
                    .Where(o => !currentEntities.Contains(o))
                    .ToList();
                
                foreach (var obj in newEntities)
                {
                    var newObj = new Output_leg(obj);
                    newObj.Outputset = this;
                }
            }
        }

        /// <summary>
        /// Like the other Add methods, this does not check whether obj already belongs to another
        /// output set.
        /// </summary>
        public void AddOutput_leg(Output_leg obj)
        {            
            obj.Outputset = this;
        }

        #endregion

        #region Output_leg_person

        [DataMember(EmitDefaultValue = false)]
        public HashSet<Output_leg_person> Output_leg_persons
        {
            get 
            {
                // Leg persons are created and loaded on first read in the same order as the other
                // collections.
                if (_Output_leg_persons == null)
                {
                    _Output_leg_persons = new HashSet<Output_leg_person>();
                    LoadOutput_leg_persons();
                }
                return _Output_leg_persons; 
            }
        }
        #endregion
        #endregion
    }
}
