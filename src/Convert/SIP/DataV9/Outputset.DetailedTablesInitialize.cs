/*
 * Adds to Outputset lazy loaders for two child collections, an Initialize step that guarantees a
 * non-null ProjectDB entity, and a deserialization hook that calls it. Each loader wraps entity
 * children not yet in the matching set and links every new wrapper back through its Outputset
 * property.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using AlroVex.SI.Entities.ProjectDB;

namespace AlroVex.SI.Convert.SIP.DataV9
{
    public partial class Outputset : INotifyPropertyChanging, INotifyPropertyChanged
    {
        #region Children

        private void LoadOutput_multisequence_analyses()
        {
            if (Entity == null) return;

            // Entity children already wrapped, matched by Entity with ==, are skipped; ToList
            // snapshots the rest before any wrapper is linked.
            var currentEntities = Entity.Output_multisequence_analyses.Where(e => !_Output_multisequence_analyses.Any(o => o.Entity == e)).ToList();
            foreach (var e in currentEntities){
                var o = new Output_multisequence_analysis(e);
                o.Outputset = this;
            }
        }

        public void AddOutput_multisequence_analysis(Output_multisequence_analysis obj)
        {
            obj.Outputset = this;
        }

        /// <summary>
        /// Assigns the empty set before LoadOutput_detailedtables runs, so the loader's Any call
        /// never meets null; later reads skip loading.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public HashSet<Output_detailedtable> Output_detailedtables { get { if (_Output_detailedtables == null) { _Output_detailedtables = new HashSet<Output_detailedtable>(); LoadOutput_detailedtables(); } return _Output_detailedtables; } }

        private void LoadOutput_detailedtables()
        {
            if (Entity == null) return;

            var currentEntities = Entity.Output_detailedtables.Where(e => !_Output_detailedtables.Any(o => o.Entity == e)).ToList();
            foreach (var e in currentEntities){
                var o = new Output_detailedtable(e);
                o.Outputset = this;
            }
        }

        public void AddOutput_detailedtable(Output_detailedtable obj)
        {
            obj.Outputset = this;
        }

        #endregion

        /// <summary>
        /// With no argument a fresh ProjectDB Outputset is created, so Entity is non-null
        /// afterwards and the loaders' null guard does not trip.
        /// </summary>
        private void Initialize(AlroVex.SI.Entities.ProjectDB.Outputset entity = null)
        {
            Entity = entity ?? new AlroVex.SI.Entities.ProjectDB.Outputset();
        }

        #region Plumbing

        /// <summary>
        /// DataContractSerializer does not run constructors, so this callback calls Initialize
        /// before members are read to give the object an entity.
        /// </summary>
        [OnDeserializing, EditorBrowsable(EditorBrowsableState.Never)]
        public void OnDeserializing(StreamingContext context)
        {
            Initialize();
        }

        #endregion
    }
}
