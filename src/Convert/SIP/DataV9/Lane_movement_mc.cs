/*
 * A serializable wrapper around a project-database entity: its four scalar data members read and
 * write straight through to the wrapped entity object. Every effective change raises a changing
 * event, then a changed event. The two navigation properties keep the links consistent at both
 * levels, on the wrappers and on the entities underneath. Both constructors and the
 * deserialization hook go through Initialize, so an entity always exists before any property is
 * read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Diagnostics;
using AlroVex.SI.Entities;
using AlroVex.SI.Entities.ProjectDB;
using Lane_movement_mc_Entity = AlroVex.SI.Entities.ProjectDB.Lane_movement_mc;

namespace AlroVex.SI.Convert.SIP.DataV9
{
    [DataContract(IsReference=true)]
    public class Lane_movement_mc: INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// One shared argument object with an empty property name serves every changing
        /// notification, so a PropertyChanging handler cannot learn from it which property is about
        /// to change.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Lane_movement_mc_Entity _entity;

        /// <summary>
        /// The wrapper-level parent reference exists only here; the entity keeps its own link,
        /// which the setter below keeps in step.
        /// </summary>
        private Lane_movement _Lane_movement;

        private Movement_class _Movement_class;

        public Lane_movement_mc() { this.Initialize(); }

        public Lane_movement_mc(Lane_movement_mc_Entity entity) { this.Initialize(entity); }

        /// <summary>
        /// Replacing the entity through this setter raises no notifications, even though every
        /// scalar property then reports different values.
        /// </summary>
        internal Lane_movement_mc_Entity Entity { get => this._entity; set => this._entity = value; }

        public event PropertyChangingEventHandler PropertyChanging;

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void SendPropertyChanging()
        {
            // Raising with no subscribers does nothing.
            if (this.PropertyChanging != null)
            {
                this.PropertyChanging(this, emptyChangingEventArgs);
            }
        }

        protected virtual void SendPropertyChanged(String propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        [DataMember()]
        [System.ComponentModel.DataAnnotations.Key()]
        public int Lane_movement_mc_id
        {
            get => this.Entity.Lane_movement_mc_id;
            set
            {
                // The guard means that assigning the current value raises no events.
                if ((this.Entity.Lane_movement_mc_id != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Lane_movement_mc_id = value;
                    this.SendPropertyChanged("Lane_movement_mc_id");
                }
            }
        }

        [DataMember()]
        public int Lane_movement_id
        {
            get => this.Entity.Lane_movement_id;
            set
            {
                if ((this.Entity.Lane_movement_id != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Lane_movement_id = value;
                    this.SendPropertyChanged("Lane_movement_id");
                }
            }
        }

        [DataMember()]
        public Nullable<int> Movement_class_id
        {
            get => this.Entity.Movement_class_id;
            set
            {
                // Nullable comparison treats two nulls as equal, so null to null is silent, while
                // null to 5 raises both events.
                if ((this.Entity.Movement_class_id != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Movement_class_id = value;
                    this.SendPropertyChanged("Movement_class_id");
                }
            }
        }

        [DataMember()]
        public float Flow_proportion
        {
            get => this.Entity.Flow_proportion;
            set
            {
                // Float inequality is true for NaN against NaN, so assigning NaN over an existing
                // NaN raises events every time.
                if ((this.Entity.Flow_proportion != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Flow_proportion = value;
                    this.SendPropertyChanged("Flow_proportion");
                }
            }
        }

        public Lane_movement Lane_movement
        {
            get => this._Lane_movement;
            set
            {
                if ((this._Lane_movement != value))
                {
                    this.SendPropertyChanging();
                    // The old parent is detached at both levels first: the entity link is cleared
                    // and this entity is taken out of the old parent entity's collection, then
                    // this wrapper is taken out of the old parent wrapper's collection.
                    var __entity = this._Lane_movement;
                    if ((__entity != null))
                    {
                        this.Entity.Lane_movement = null;
                        __entity.Entity.Lane_movement_mcs.Remove(this.Entity);
                        this._Lane_movement = null;
                        __entity.Lane_movement_mcs.Remove(this);
                    }
                    this._Lane_movement = value;
                    if ((value != null))
                    {
                        // Any other wrapper of the same entity is dropped before this one is
                        // added, so the parent's wrapper collection holds at most one wrapper per
                        // entity.
                        value.Lane_movement_mcs.RemoveWhere(o => o.Entity == Entity);
                        value.Lane_movement_mcs.Add(this);
                        // The entity link is set only when it differs, so the entity is not added
                        // twice to the parent entity's collection.
                        if ((this.Entity.Lane_movement != value.Entity))
                        {
                            this.Entity.Lane_movement = value.Entity;
                            value.Entity.Lane_movement_mcs.Add(this.Entity);
                        }
                    }
                    this.SendPropertyChanged("Lane_movement");
                }
            }
        }

        public Movement_class Movement_class
        {
            get => this._Movement_class;
            set
            {
                if ((this._Movement_class != value))
                {
                    this.SendPropertyChanging();
                    // Unlike Lane_movement, this setter updates only the entity-level collection;
                    // no collection on the Movement_class wrapper is touched.
                    var __entity = this._Movement_class;
                    if ((__entity != null))
                    {
                        this.Entity.Movement_class = null;
                        __entity.Entity.Lane_movement_mcs.Remove(this.Entity);
                    }
                    this._Movement_class = value;
                    if ((value != null))
                    {
                        if ((this.Entity.Movement_class != value.Entity))
                        {
                            this.Entity.Movement_class = value.Entity;
                            value.Entity.Lane_movement_mcs.Add(this.Entity);
                        }
                    }
                    this.SendPropertyChanged("Movement_class");
                }
            }
        }

        private void Initialize(Lane_movement_mc_Entity entity = default)
        {
            // When the argument is null or omitted, a fresh empty entity is created.
            this.Entity = entity ?? new Lane_movement_mc_Entity();
        }

        /// <exclude/>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [OnDeserializing()]
        public void OnDeserializing(StreamingContext context)
        {
            // The data contract serializer does not run constructors, so this hook creates the
            // entity before the deserialized members are written through to it.
            this.Initialize();
        }
    }
}
