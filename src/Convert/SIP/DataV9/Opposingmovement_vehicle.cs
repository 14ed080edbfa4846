/*
 * Wraps a ProjectDB Opposingmovement_vehicle entity so it can be data-contract serialized and can
 * raise change notifications. The scalar properties read and write straight through to the wrapped
 * entity. On a write that changes the value, they raise PropertyChanging before it and
 * PropertyChanged after it. The Movement_vehicle_od parent link lives in this wrapper and is
 * mirrored onto the entity, and each reassignment detaches from the old parent's wrapper and
 * entity collections before attaching to the new ones. Every getter and setter dereferences
 * Entity, so Initialize must run first, which both constructors and the deserialization callback
 * do.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Data.Common;
using System.Data.SqlTypes;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Threading;
using System.Xml.Schema;
using System.Xml.Serialization;

#endregion

namespace AlroVex.SI.Convert.SIP.DataV9
{
    /// <summary>
    /// IsReference = true makes the serializer keep object identity, so an instance reached more
    /// than once is written once and then referenced.
    /// </summary>
    [DataContract(IsReference = true)]
    public class Opposingmovement_vehicle : INotifyPropertyChanging, INotifyPropertyChanged
    {
        
        /// <summary>
        /// One shared instance is reused for every PropertyChanging raise, and it carries no
        /// property name, so listeners cannot tell which property is about to change.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private AlroVex.SI.Entities.ProjectDB.Opposingmovement_vehicle entity;
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private PropertyChangingEventHandler propertyChanging;
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private PropertyChangedEventHandler propertyChanged;
        
        /// <summary>
        /// This parent link is kept here rather than read back from Entity, and it is not a
        /// DataMember, so it is null after deserialization.
        /// </summary>
        private Movement_vehicle_od _Movement_vehicle_od;
        
        public Opposingmovement_vehicle()
        {
            Initialize(null);
        }
        
        public Opposingmovement_vehicle(AlroVex.SI.Entities.ProjectDB.Opposingmovement_vehicle entity)
        {
            Initialize(entity);
        }
        
        /// <summary>
        /// The setter swaps the backing entity without raising any change events and without
        /// touching the parent link.
        /// </summary>
        internal AlroVex.SI.Entities.ProjectDB.Opposingmovement_vehicle Entity
        {
            get
            {
                return entity;
            }
            set
            {
                entity = value;
            }
        }
        
        public event PropertyChangingEventHandler PropertyChanging
        {
            add
            {
                PropertyChangingEventHandler eventHandler, compareEventHandler;
                // Lock-free subscribe: take a snapshot and combine it with the new handler, and
                // CompareExchange stores the result only if the field still holds the snapshot. If
                // another thread changed the field in between, the loop retries with the fresh
                // value.
                do
                {
                    eventHandler = propertyChanging;
                    compareEventHandler = eventHandler;
                    eventHandler = Interlocked.CompareExchange(ref propertyChanging, compareEventHandler+value, compareEventHandler);
                }
                while ((object)eventHandler != (object)compareEventHandler);
            }
            remove
            {
                PropertyChangingEventHandler eventHandler, compareEventHandler;
                do
                {
                    eventHandler = propertyChanging;
                    compareEventHandler = eventHandler;
                    // Same retry loop for unsubscribe. Removing a handler that was never added
                    // yields the same delegate, and the exchange still succeeds on the first pass.
                    eventHandler = Interlocked.CompareExchange(ref propertyChanging, compareEventHandler-value, compareEventHandler);
                }
                while ((object)eventHandler != (object)compareEventHandler);
            }
        }
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                PropertyChangedEventHandler eventHandler, compareEventHandler;
                do
                {
                    eventHandler = propertyChanged;
                    compareEventHandler = eventHandler;
                    eventHandler = Interlocked.CompareExchange(ref propertyChanged, compareEventHandler+value, compareEventHandler);
                }
                while ((object)eventHandler != (object)compareEventHandler);
            }
            remove
            {
                PropertyChangedEventHandler eventHandler, compareEventHandler;
                do
                {
                    eventHandler = propertyChanged;
                    compareEventHandler = eventHandler;
                    eventHandler = Interlocked.CompareExchange(ref propertyChanged, compareEventHandler-value, compareEventHandler);
                }
                while ((object)eventHandler != (object)compareEventHandler);
            }
        }
        
        protected virtual void SendPropertyChanging()
        {
            if ((propertyChanging != null))
            {
                propertyChanging(this, emptyChangingEventArgs);
            }
        }
        
        /// <summary>
        /// A new args object is built for each raise because, unlike the changing event, this one
        /// names the property.
        /// </summary>
        protected virtual void SendPropertyChanged(String propertyName)
        {
            if ((propertyChanged != null))
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        
        /// <summary>
        /// Marked as the key. Like every scalar here, its value lives only in Entity, so replacing
        /// Entity changes what this property returns.
        /// </summary>
        [Key]
        [DataMember()]
        public int Opposingmovement_vehicle_id
        {
            get
            {
                return Entity.Opposingmovement_vehicle_id;
            }
            set
            {
                // The inequality check suppresses both events for a no-op write. For example,
                // assigning 5 when the entity already holds 5 raises nothing.
                if ((Entity.Opposingmovement_vehicle_id != value))
                {
                    // Changing is raised before the entity is written, so listeners can still read
                    // the old value, and Changed is raised only after the new value is stored.
                    SendPropertyChanging();
                    Entity.Opposingmovement_vehicle_id = value;
                    SendPropertyChanged("Opposingmovement_vehicle_id");
                }
            }
        }
        
        [DataMember()]
        public int Opposed_movement_vehicle_od_id
        {
            get
            {
                return Entity.Opposed_movement_vehicle_od_id;
            }
            set
            {
                if ((Entity.Opposed_movement_vehicle_od_id != value))
                {
                    SendPropertyChanging();
                    Entity.Opposed_movement_vehicle_od_id = value;
                    SendPropertyChanged("Opposed_movement_vehicle_od_id");
                }
            }
        }
        
        [DataMember()]
        public int Opposingmovement_vehicle_origin
        {
            get
            {
                return Entity.Opposingmovement_vehicle_origin;
            }
            set
            {
                if ((Entity.Opposingmovement_vehicle_origin != value))
                {
                    SendPropertyChanging();
                    Entity.Opposingmovement_vehicle_origin = value;
                    SendPropertyChanged("Opposingmovement_vehicle_origin");
                }
            }
        }
        
        [DataMember()]
        public int Opposingmovement_vehicle_destination
        {
            get
            {
                return Entity.Opposingmovement_vehicle_destination;
            }
            set
            {
                if ((Entity.Opposingmovement_vehicle_destination != value))
                {
                    SendPropertyChanging();
                    Entity.Opposingmovement_vehicle_destination = value;
                    SendPropertyChanged("Opposingmovement_vehicle_destination");
                }
            }
        }
        
        [DataMember()]
        public bool Opposing
        {
            get
            {
                return Entity.Opposing;
            }
            set
            {
                if ((Entity.Opposing != value))
                {
                    SendPropertyChanging();
                    Entity.Opposing = value;
                    SendPropertyChanged("Opposing");
                }
            }
        }
        
        [DataMember()]
        public float Proportionopposing
        {
            get
            {
                return Entity.Proportionopposing;
            }
            set
            {
                // Float comparison: NaN != NaN is true, so assigning NaN over a stored NaN writes
                // again and raises both events every time.
                if ((Entity.Proportionopposing != value))
                {
                    SendPropertyChanging();
                    Entity.Proportionopposing = value;
                    SendPropertyChanged("Proportionopposing");
                }
            }
        }
        
        public Movement_vehicle_od Movement_vehicle_od
        {
            get
            {
                return _Movement_vehicle_od;
            }
            set
            {
                // Reassigning the same parent is a no-op. Null is allowed and simply detaches this
                // wrapper from its current parent.
                if ((_Movement_vehicle_od != value))
                {
                    SendPropertyChanging();
                    if ((_Movement_vehicle_od != null))
                    {
                        // The old parent is kept in tem so that both links on this side can be
                        // cleared first and its two collections trimmed afterwards.
                        Movement_vehicle_od tem = _Movement_vehicle_od;
                        _Movement_vehicle_od = null;
                        Entity.Movement_vehicle_od = null;
                        // The old parent loses this object on both layers: the entity collection
                        // drops this entity and the wrapper collection drops this wrapper.
                        tem.Entity.Opposingmovement_vehicles.Remove(this.Entity);
                        tem.Opposingmovement_vehicles.Remove(this);
                    }
                    _Movement_vehicle_od = value;
                    if ((value != null))
                    {
                        // Any wrapper already attached to the new parent for the same entity is
                        // removed before this one is added, so re-attaching does not leave a stale
                        // second wrapper for one entity.
                        value.Opposingmovement_vehicles.RemoveWhere(o => o.Entity == Entity);
                        value.Opposingmovement_vehicles.Add(this);
                        // The entity-level link is written only when it does not already point at
                        // the new parent's entity. This keeps the entity collection from gaining
                        // this entity a second time, for example when wrapping an entity that is
                        // already linked.
                        if ((Entity.Movement_vehicle_od != value.Entity))
                        {
                            Entity.Movement_vehicle_od = value.Entity;
                            value.Entity.Opposingmovement_vehicles.Add(Entity);
                        }
                    }
                    SendPropertyChanged("Movement_vehicle_od");
                }
            }
        }
        
        private void Initialize(AlroVex.SI.Entities.ProjectDB.Opposingmovement_vehicle entity = null)
        {
            // A null argument yields a fresh entity, so Entity is non-null after this call and the
            // property accessors can dereference it.
            Entity = entity ?? new AlroVex.SI.Entities.ProjectDB.Opposingmovement_vehicle();
        }
        
        [OnDeserializing]
        [System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never)]
        public void OnDeserializing(StreamingContext context)
        {
            // The data-contract serializer creates the object without running a constructor, so
            // without this call Entity would be null and the first DataMember setter would fail.
            Initialize();
        }
    }
}
