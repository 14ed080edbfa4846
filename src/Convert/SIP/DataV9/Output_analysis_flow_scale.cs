/*
 * Wraps a ProjectDB entity row and exposes its columns as properties that read and write straight
 * through to the wrapped Entity. Setters raise change notifications only when the new value
 * differs from the stored one. The Outputset property keeps two links in step: the wrapper-level
 * collections on Outputset objects, and the entity-level reference and collections. Constructors
 * and deserialization both go through Initialize, so an entity exists before any property is
 * touched.
 */
#pragma warning disable CS1591, CS0612, CS8019

namespace AlroVex.SI.Convert.SIP.DataV9
{
    #region Using Directives

    using AlroVex.SI.Entities.ProjectDB;
    using System;
    using System.ComponentModel;
    using System.ComponentModel.DataAnnotations;
    using System.Runtime.Serialization;
    using System.Collections.Generic;

    #endregion

    [DataContract(IsReference = true)]
    public partial class Output_analysis_flow_scale :
        INotifyPropertyChanging,
        INotifyPropertyChanged
    {
        #region Fields
        /// <summary>
        /// PropertyChanging is raised without a property name, so one shared instance serves every
        /// call.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
        // The following are convenience members that are 
        // not actual database columns.

        private Outputset _Outputset;

        /// <summary>
        /// Every scalar property reads and writes this object, so the getters throw if it is null.
        /// </summary>
        internal Entities.ProjectDB.Output_analysis_flow_scale Entity { get; set; }
        #endregion

        #region Constructors
        public Output_analysis_flow_scale()
        {
            Initialize();
        }

        /// <summary>
        /// Passing null here gives the same result as the parameterless constructor: a fresh entity
        /// is created.
        /// </summary>
        public Output_analysis_flow_scale(Entities.ProjectDB.Output_analysis_flow_scale entity)
        {
            Initialize(entity);
        }
        #endregion

        #region INotifyPropertyChanging event
        public event PropertyChangingEventHandler PropertyChanging;

        /// <summary>
        /// Raised before the value changes and carries an empty property name, so handlers cannot
        /// tell which property is about to change.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            if (PropertyChanging != null) PropertyChanging(this, emptyChangingEventArgs);
        }
        #endregion

        #region INotifyPropertyChanged event
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void SendPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        #region Properties
        [Key()]
        [DataMember()]
        public int Output_analysis_flow_scale_id
        {
            get
            {
                return Entity.Output_analysis_flow_scale_id;
            }
            set
            {
                // Assigning the value already stored, for example 5 when the id is 5, raises no
                // events at all.
                if (Entity.Output_analysis_flow_scale_id != value)
                {
                    SendPropertyChanging();
                    Entity.Output_analysis_flow_scale_id = value;
                    SendPropertyChanged("Output_analysis_flow_scale_id");
                }
            }
        }

        [DataMember()]
        public System.Int32 Outputset_id
        {
            get
            {
                return Entity.Outputset_id;
            }
            set
            {
                if (Entity.Outputset_id != value)
                {
                    SendPropertyChanging();
                    Entity.Outputset_id = value;
                    SendPropertyChanged("Outputset_id");
                }
            }
        }

        [DataMember()]
        public System.Single Largest_movement_flow_scale
        {
            get
            {
                return Entity.Largest_movement_flow_scale;
            }
            set
            {
                // This is a float comparison, so assigning NaN when the stored value is already
                // NaN still counts as a change and raises both events.
                if (Entity.Largest_movement_flow_scale != value)
                {
                    SendPropertyChanging();
                    Entity.Largest_movement_flow_scale = value;
                    SendPropertyChanged("Largest_movement_flow_scale");
                }
            }
        }

        [DataMember()]
        public System.Int32 Analysis_status
        {
            get
            {
                return Entity.Analysis_status;
            }
            set
            {
                if (Entity.Analysis_status != value)
                {
                    SendPropertyChanging();
                    Entity.Analysis_status = value;
                    SendPropertyChanged("Analysis_status");
                }
            }
        }

        public Outputset Outputset
        {
            get { return _Outputset; }
            set
            {
                if (_Outputset != value)
                {
                    SendPropertyChanging();
                    Outputset previousValue = _Outputset;

                    // The old parent is detached first, on both the entity side and the wrapper
                    // side. Without this, the item would remain listed under two Outputsets.
                    if (previousValue != null)
                    {
                        Entity.Outputset = null;
                        previousValue.Entity.Output_analysis_flow_scales.Remove(Entity);
                        _Outputset = null;
                        previousValue.Output_analysis_flow_scales.Remove(this);
                    }

                    _Outputset = value;

                    if (value != null)
                    {
                        // Any other wrapper around the same entity is dropped before this one is
                        // added, so the parent lists each entity through a single wrapper.
                        value.Output_analysis_flow_scales.RemoveWhere(o => o.Entity == Entity);
                        value.Output_analysis_flow_scales.Add(this);
                        // The entity-level link is added only when missing. This keeps an entity
                        // that already points at the parent from being added to its collection a
                        // second time.
                        if (Entity.Outputset != value.Entity)
                        {
                            Entity.Outputset = value.Entity;
                            value.Entity.Output_analysis_flow_scales.Add(Entity);
                        }
                    }

                    // Raised only after both levels of the link have been updated.
                    SendPropertyChanged("Outputset");
                }
            }
        }
        #endregion

        #region Initialization Routines
        private void Initialize(Entities.ProjectDB.Output_analysis_flow_scale entity = null)
        {
            // Reuses the given entity, or creates an empty one when none is given.
            Entity = entity ?? new Entities.ProjectDB.Output_analysis_flow_scale();
        }

        /// <summary>
        /// Data contract deserialization does not run constructors, so this hook supplies a fresh
        /// Entity before the DataMember setters write into it.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never)]
        [OnDeserializing]
        public void OnDeserializing(StreamingContext context)
        {
            Initialize();
        }
        #endregion
    }
}
#pragma warning restore 1591
