/*
 * Wraps a ProjectDB entity of the same name in a serializable data contract that raises
 * property-change notifications. The scalar properties read and write straight through to the
 * wrapped entity. Each real change fires PropertyChanging before the write and PropertyChanged
 * after it. The Outputset property keeps two links in step: this wrapper's link to an Outputset
 * wrapper and its collection, and the matching link and collection between the underlying
 * entities. Entity must be set, by a constructor or by OnDeserializing, before any property is
 * read or written.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace AlroVex.SI.Convert.SIP.DataV9 {
    [DataContract(IsReference = true)]
    public partial class Output_analysis_sensitivity : INotifyPropertyChanging, INotifyPropertyChanged {

        /// <summary>
        /// One shared instance with an empty property name is reused for every changing event, so
        /// listeners are not told which property is about to change.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private AlroVex.SI.Entities.ProjectDB.Output_analysis_sensitivity _Entity;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PropertyChangingEventHandler _PropertyChanging;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PropertyChangedEventHandler _PropertyChanged;

        /// <summary>
        /// Wrapper-level parent link, held apart from Entity.Outputset and not marked as a data
        /// member, so it is not part of the serialized contract.
        /// </summary>
        private Outputset _Outputset;

        public Output_analysis_sensitivity() {
            this.Initialize();
        }

        public Output_analysis_sensitivity(AlroVex.SI.Entities.ProjectDB.Output_analysis_sensitivity entity) {
            this.Initialize(entity);
        }

        internal AlroVex.SI.Entities.ProjectDB.Output_analysis_sensitivity Entity { get => _Entity; set => _Entity = value; }

        public event PropertyChangingEventHandler PropertyChanging { add { _PropertyChanging += value; } remove { _PropertyChanging -= value; } }

        public event PropertyChangedEventHandler PropertyChanged { add { _PropertyChanged += value; } remove { _PropertyChanged -= value; } }

        protected virtual void SendPropertyChanging() {
            if ((_PropertyChanging != null)) {
                _PropertyChanging(this, emptyChangingEventArgs);
            }
        }

        protected virtual void SendPropertyChanged(String propertyName) {
            if ((_PropertyChanged != null)) {
                _PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Setters compare with the stored value first, so assigning the same value raises neither
        /// event.
        /// </summary>
        [Key]
        [DataMember]
        public int Output_analysis_sensitivity_id { get { return Entity.Output_analysis_sensitivity_id; } set { if ((Entity.Output_analysis_sensitivity_id != value)) { SendPropertyChanging(); Entity.Output_analysis_sensitivity_id = value; SendPropertyChanged("Output_analysis_sensitivity_id"); } } }

        [DataMember]
        public int Outputset_id { get { return Entity.Outputset_id; } set { if ((Entity.Outputset_id != value)) { SendPropertyChanging(); Entity.Outputset_id = value; SendPropertyChanged("Outputset_id"); } } }

        [DataMember]
        public float Selected_parameter_scale { get { return Entity.Selected_parameter_scale; } set { if ((Entity.Selected_parameter_scale != value)) { SendPropertyChanging(); Entity.Selected_parameter_scale = value; SendPropertyChanged("Selected_parameter_scale"); } } }

        [DataMember]
        public int Analysis_status { get { return Entity.Analysis_status; } set { if ((Entity.Analysis_status != value)) { SendPropertyChanging(); Entity.Analysis_status = value; SendPropertyChanged("Analysis_status"); } } }

        public Outputset Outputset {
            get {
                return _Outputset;
            }

            set {
                if ((_Outputset != value)) {
                    SendPropertyChanging();
                    // Detaching from the old parent clears the entity link and removes the entity
                    // from the old parent's entity collection. It then removes this wrapper from
                    // the old parent's wrapper collection.
                    Outputset previousValue = _Outputset;
                    if ((previousValue != null)) {
                        Entity.Outputset = null;
                        previousValue.Entity.Output_analysis_sensitivities.Remove(this.Entity);
                        _Outputset = null;
                        previousValue.Output_analysis_sensitivities.Remove(this);
                    }
                    _Outputset = value;
                    if ((value != null)) {
                        // Drops any other wrapper around the same entity before adding this one,
                        // so the parent holds only one wrapper per entity.
                        value.Output_analysis_sensitivities.RemoveWhere(o => o.Entity == Entity);
                        value.Output_analysis_sensitivities.Add(this);
                        // The entity side is rewired only when it does not already point at the
                        // new parent's entity, so an already-linked entity is not added to that
                        // collection a second time.
                        if ((Entity.Outputset != value.Entity)) {
                            Entity.Outputset = value.Entity;
                            value.Entity.Output_analysis_sensitivities.Add(this.Entity);
                        }
                    }
                    SendPropertyChanged("Outputset");
                }
            }
        }

        private void Initialize(AlroVex.SI.Entities.ProjectDB.Output_analysis_sensitivity entity = null) {
            // With no entity supplied, a new empty entity is created, so Entity is never null
            // after initialization.
            this.Entity = entity ?? new AlroVex.SI.Entities.ProjectDB.Output_analysis_sensitivity();
        }

        /// <summary>
        /// DataContractSerializer does not run constructors, so without this hook Entity would be
        /// null and the first data-member setter would throw.
        /// </summary>
        [OnDeserializing]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void OnDeserializing(StreamingContext context) {
            Initialize();
        }

    }
}
