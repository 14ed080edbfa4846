/*
 * Wraps a project-database site model parameter row of the same name so it can be data-contract
 * serialized and can raise property-change notifications. Every scalar property reads and writes
 * straight through to the wrapped entity and raises changing and changed events only when the
 * value really differs. The parent link keeps two levels in step, this wrapper with the parent
 * wrapper's collection and the wrapped entity with the parent entity's collection. Construction
 * and deserialization both run Initialize, so the entity exists before any property is touched.
 */
using System;
using AlroVex.SI.Entities.ProjectDB;

#pragma warning disable 501, 1591


namespace AlroVex.SI.Convert.SIP.DataV9
{
    /// <summary>
    /// IsReference makes the serializer keep object identity, so a wrapper reachable twice in a
    /// graph is written once and referenced afterwards.
    /// </summary>
    [System.Runtime.Serialization.DataContract(IsReference=true)]
    public class Sitemodelparameter_awsc : System.ComponentModel.INotifyPropertyChanging, System.ComponentModel.INotifyPropertyChanged
    {

        /// <summary>
        /// One shared instance with an empty property name serves every changing notification, so
        /// listeners learn that something will change but not which property.
        /// </summary>
        private static System.ComponentModel.PropertyChangingEventArgs emptyChangingEventArgs = new System.ComponentModel.PropertyChangingEventArgs(String.Empty);


        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private AlroVex.SI.Entities.ProjectDB.Sitemodelparameter_awsc _entity;

        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.ComponentModel.PropertyChangingEventHandler _propertyChanging;

        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.ComponentModel.PropertyChangedEventHandler _propertyChanged;

        /// <summary>
        /// This field has no DataMember, so the parent link is not serialized and stays null after
        /// deserialization until set again.
        /// </summary>
        private Sitemodelparameter _Sitemodelparameter;
        
        public Sitemodelparameter_awsc()
        {
            this.Initialize();
        }
        
        /// <summary>
        /// A null entity is accepted and replaced by a fresh one in Initialize.
        /// </summary>
        public Sitemodelparameter_awsc(AlroVex.SI.Entities.ProjectDB.Sitemodelparameter_awsc entity)
        {
            this.Initialize(entity);
        }

        internal AlroVex.SI.Entities.ProjectDB.Sitemodelparameter_awsc Entity
        {
            get
            {
                return this._entity;
            }
            set
            {
                this._entity = value;
            }
        }

        public event System.ComponentModel.PropertyChangingEventHandler PropertyChanging
        {
            add
            {
                // Lock-free subscribe: the combined delegate is stored only if the field still
                // holds the snapshot read, otherwise the loop retries with the newer value, so
                // concurrent adds are not lost.
                System.ComponentModel.PropertyChangingEventHandler handler;
                System.ComponentModel.PropertyChangingEventHandler tmp = this._propertyChanging;
                do
                {
                    handler = tmp;
                    tmp = System.Threading.Interlocked.CompareExchange<System.ComponentModel.PropertyChangingEventHandler>(ref this._propertyChanging, ((System.ComponentModel.PropertyChangingEventHandler)(System.Delegate.Combine(handler, value))), handler);
                }
                while ((tmp != handler));
            }
            remove
            {
                // Same retry loop as add, using Delegate.Remove; removing a handler that was never
                // added leaves the list unchanged.
                System.ComponentModel.PropertyChangingEventHandler handler;
                System.ComponentModel.PropertyChangingEventHandler tmp = this._propertyChanging;
                do
                {
                    handler = tmp;
                    tmp = System.Threading.Interlocked.CompareExchange<System.ComponentModel.PropertyChangingEventHandler>(ref this._propertyChanging, ((System.ComponentModel.PropertyChangingEventHandler)(System.Delegate.Remove(handler, value))), handler);
                }
                while ((tmp != handler));
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                System.ComponentModel.PropertyChangedEventHandler handler;
                System.ComponentModel.PropertyChangedEventHandler tmp = this._propertyChanged;
                do
                {
                    handler = tmp;
                    tmp = System.Threading.Interlocked.CompareExchange<System.ComponentModel.PropertyChangedEventHandler>(ref this._propertyChanged, ((System.ComponentModel.PropertyChangedEventHandler)(System.Delegate.Combine(handler, value))), handler);
                }
                while ((tmp != handler));
            }
            remove
            {
                System.ComponentModel.PropertyChangedEventHandler handler;
                System.ComponentModel.PropertyChangedEventHandler tmp = this._propertyChanged;
                do
                {
                    handler = tmp;
                    tmp = System.Threading.Interlocked.CompareExchange<System.ComponentModel.PropertyChangedEventHandler>(ref this._propertyChanged, ((System.ComponentModel.PropertyChangedEventHandler)(System.Delegate.Remove(handler, value))), handler);
                }
                while ((tmp != handler));
            }
        }

        protected virtual void SendPropertyChanging()
        {
            // Handlers are invoked through the field, so with no subscribers nothing is allocated
            // or called.
            if ((this._propertyChanging != null))
            {
                this._propertyChanging(this, emptyChangingEventArgs);
            }
        }
        
        protected virtual void SendPropertyChanged(String propertyName)
        {
            if ((this._propertyChanged != null))
            {
                this._propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
        
        [System.Runtime.Serialization.DataMember]
        [System.ComponentModel.DataAnnotations.Key]
        public int Sitemodelparameter_awsc_id
        {
            get
            {
                return this.Entity.Sitemodelparameter_awsc_id;
            }
            set
            {
                // Writes of an equal value are ignored, so no events fire; otherwise the order is
                // changing, write, changed, and listeners on changing still see the old value.
                if ((this.Entity.Sitemodelparameter_awsc_id != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Sitemodelparameter_awsc_id = value;
                    this.SendPropertyChanged("Sitemodelparameter_awsc_id");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMember()]
        public int Sitemodelparameter_id
        {
            get
            {
                return this.Entity.Sitemodelparameter_id;
            }
            set
            {
                if ((this.Entity.Sitemodelparameter_id != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Sitemodelparameter_id = value;
                    this.SendPropertyChanged("Sitemodelparameter_id");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMember()]
        public float Def_lane_width
        {
            get
            {
                return this.Entity.Def_lane_width;
            }
            set
            {
                if ((this.Entity.Def_lane_width != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Def_lane_width = value;
                    this.SendPropertyChanged("Def_lane_width");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMember()]
        public float Xp
        {
            get
            {
                return this.Entity.Xp;
            }
            set
            {
                if ((this.Entity.Xp != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Xp = value;
                    this.SendPropertyChanged("Xp");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMember()]
        public float Xp_uninterrupted
        {
            get
            {
                return this.Entity.Xp_uninterrupted;
            }
            set
            {
                if ((this.Entity.Xp_uninterrupted != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Xp_uninterrupted = value;
                    this.SendPropertyChanged("Xp_uninterrupted");
                }
            }
        }
        
        /// <summary>
        /// Setting this moves the row between parents; assigning the current parent again does
        /// nothing.
        /// </summary>
        public Sitemodelparameter Sitemodelparameter
        {
            get
            {
                return this._Sitemodelparameter;
            }
            set
            {
                if ((this._Sitemodelparameter != value))
                {
                    this.SendPropertyChanging();
                    Sitemodelparameter oldValue = this._Sitemodelparameter;
                    // The old parent is detached on both levels before the new one is attached, so
                    // the row never sits in two parents' collections at once.
                    if ((oldValue != null))
                    {
                        // Clearing the entity's own parent reference first keeps both sides
                        // consistent even if removal from the old collection finds nothing.
                        Entity.Sitemodelparameter = null;
                        oldValue.Entity.Sitemodelparameter_awscs.Remove(Entity);
                        this._Sitemodelparameter = null;
                        oldValue.Sitemodelparameter_awscs.Remove(this);
                    }
                    this._Sitemodelparameter = value;
                    if ((value != null))
                    {
                        // Any wrapper already listed for this same entity is dropped before this
                        // one is added, so the parent collection never holds two wrappers for one
                        // row.
                        value.Sitemodelparameter_awscs.RemoveWhere(o => o.Entity == Entity);
                        value.Sitemodelparameter_awscs.Add(this);
                        // This check skips the entity-level add when the entity already points at
                        // the new parent, which is the case when the wrapper was built over an
                        // already linked entity, so the entity is not added a second time.
                        if ((Entity.Sitemodelparameter != value.Entity))
                        {
                            Entity.Sitemodelparameter = value.Entity;
                            value.Entity.Sitemodelparameter_awscs.Add(Entity);
                        }
                    }
                    this.SendPropertyChanged("Sitemodelparameter");
                }
            }
        }
      
        private void Initialize(AlroVex.SI.Entities.ProjectDB.Sitemodelparameter_awsc entity = null)
        {
            // With no argument, as from the parameterless constructor and OnDeserializing, a new
            // blank entity is created, so Entity is never null after this runs.
            Entity = entity ?? new AlroVex.SI.Entities.ProjectDB.Sitemodelparameter_awsc();
        }

        
        /// <summary>
        /// The data-contract serializer creates objects without running constructors, so this hook
        /// must create the entity before DataMember values are written, since every property setter
        /// reads Entity first.
        /// </summary>
        [System.Runtime.Serialization.OnDeserializing()]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        public void OnDeserializing(System.Runtime.Serialization.StreamingContext context)
        {
            Initialize();
        }
    }
}
