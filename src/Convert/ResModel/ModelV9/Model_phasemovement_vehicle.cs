/*
 * Wraps an entity object of the same name from the ResourcesDB namespace and exposes its fields as
 * data-contract properties, so the wrapped entity is the only store for the scalar values. Each
 * setter returns early on an equal value; otherwise it raises PropertyChanging, writes the entity,
 * then raises PropertyChanged with the property name. The Model property keeps two object graphs
 * in step, linking this wrapper to its parent wrapper and this entity to the parent's entity in
 * both directions. Construction and deserialization both pass through Initialize, so an entity
 * exists before any property is read or written.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace AlroVex.SI.Convert.ResModel.ModelV9
{
	[DataContract(IsReference = true)]
    public class Model_phasemovement_vehicle: INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// One shared instance is reused for every PropertyChanging raise, so listeners always
        /// receive String.Empty rather than the name of the property about to change.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private AlroVex.SI.Entities.ResourcesDB.Model_phasemovement_vehicle _entity;
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.ComponentModel.PropertyChangingEventHandler _propertyChanging;
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.ComponentModel.PropertyChangedEventHandler _propertyChanged;
        /// <summary>
        /// The parent wrapper is held here apart from Entity.Model, so the Model setter can compare
        /// and unlink at the wrapper level.
        /// </summary>
        private Model _Model;
    
        public Model_phasemovement_vehicle()
        {
            this.Initialize();		
        }
    
        /// <summary>
        /// The given entity is wrapped as is; a null argument falls through to Initialize, which
        /// creates a fresh entity.
        /// </summary>
        public Model_phasemovement_vehicle(AlroVex.SI.Entities.ResourcesDB.Model_phasemovement_vehicle entity) 
        {
            this.Initialize(entity);
        }

        /// <summary>
        /// Assigning here swaps the backing entity without raising any change event, so bound
        /// listeners are not told that every property value may have changed.
        /// </summary>
        internal AlroVex.SI.Entities.ResourcesDB.Model_phasemovement_vehicle Entity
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
                System.ComponentModel.PropertyChangingEventHandler oldHandler;
                System.ComponentModel.PropertyChangingEventHandler newHandler;
                do
                {
                    oldHandler = this._propertyChanging;
                    // The combined delegate is built from a snapshot, and CompareExchange stores
                    // it only if no other thread replaced the field meanwhile; otherwise the loop
                    // retries with the newer value.
                    newHandler = (System.ComponentModel.PropertyChangingEventHandler)System.Delegate.Combine(oldHandler, value);
                }
                while( System.Threading.Interlocked.CompareExchange(ref this._propertyChanging, newHandler, oldHandler) != oldHandler);
            }

            remove
            {
                System.ComponentModel.PropertyChangingEventHandler oldHandler;
                System.ComponentModel.PropertyChangingEventHandler newHandler;
                do
                {
                    oldHandler = this._propertyChanging;
                    // This is the same compare-and-swap loop with Delegate.Remove; removing a
                    // handler that was never added leaves the list as it was.
                    newHandler = (System.ComponentModel.PropertyChangingEventHandler)System.Delegate.Remove(oldHandler, value);
                }
                while(System.Threading.Interlocked.CompareExchange(ref this._propertyChanging, newHandler, oldHandler) != oldHandler);
            }
        }
    
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                System.ComponentModel.PropertyChangedEventHandler oldHandler;
                System.ComponentModel.PropertyChangedEventHandler newHandler;
                do
                {
                    oldHandler = this._propertyChanged;
                    newHandler = (System.ComponentModel.PropertyChangedEventHandler)System.Delegate.Combine(oldHandler, value);
                }
                while(System.Threading.Interlocked.CompareExchange(ref this._propertyChanged, newHandler, oldHandler) != oldHandler);
            }

            remove
            {
                System.ComponentModel.PropertyChangedEventHandler oldHandler;
                System.ComponentModel.PropertyChangedEventHandler newHandler;
                do
                {
                    oldHandler = this._propertyChanged;
                    newHandler = (System.ComponentModel.PropertyChangedEventHandler)System.Delegate.Remove(oldHandler, value);
                }
                while(System.Threading.Interlocked.CompareExchange(ref this._propertyChanged, newHandler, oldHandler) != oldHandler);
            }
        }

        /// <summary>
        /// This is raised before the entity is written, so listeners can still read the old value.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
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

        [DataMember]
		[Key]
		public int Model_phasemovement_vehicle_id
		{
            get 
            {
                return Entity.Model_phasemovement_vehicle_id;
            }
            set
            {
                // Equal writes raise no events; for example, setting the id to 5 when it is
                // already 5 returns here.
                if ((this.Entity.Model_phasemovement_vehicle_id == value))
                {
                    return;
                }
            
                this.SendPropertyChanging();
                this.Entity.Model_phasemovement_vehicle_id = value;
                this.SendPropertyChanged("Model_phasemovement_vehicle_id");
            }
		}
		
		[DataMember]
		public int Model_id
		{
            get 
            {
                return Entity.Model_id;
            }
            set
            {
                if ((this.Entity.Model_id == value))
                {
                    return;
                }
            
                this.SendPropertyChanging();
                this.Entity.Model_id = value;
                this.SendPropertyChanged("Model_id");
            }
		}
		
		[DataMember]
		public bool Is_red_arrow_drop_off_enabled
		{
            get 
            {
                return Entity.Is_red_arrow_drop_off_enabled;
            }
            set
            {
                if ((this.Entity.Is_red_arrow_drop_off_enabled == value))
                {
                    return;
                }
            
                this.SendPropertyChanging();
                this.Entity.Is_red_arrow_drop_off_enabled = value;
                this.SendPropertyChanged("Is_red_arrow_drop_off_enabled");
            }
		}
		
		[DataMember]
		public int Red_arrow_drop_off
		{
            get 
            {
                return Entity.Red_arrow_drop_off;
            }
            set
            {
                if ((this.Entity.Red_arrow_drop_off == value))
                {
                    return;
                }
            
                this.SendPropertyChanging();
                this.Entity.Red_arrow_drop_off = value;
                this.SendPropertyChanged("Red_arrow_drop_off");
            }
		}

        public Model Model
        {
            get 
            {
                return this._Model;
            }
            set
            {
                // Returning early on the same parent avoids adding this wrapper a second time to
                // the parent's collections.
                if ((_Model == value))
                {
                    return;
                }
    
                this.SendPropertyChanging();
                Model previousModel = this._Model;
                if ((previousModel != null))
                {
                    // The old links are cleared on the entity side first: the entity's parent
                    // reference, then its entry in the old parent entity's collection.
                    Entity.Model = null;
                    previousModel.Entity.Model_phasemovement_vehicles.Remove(this.Entity);
                    // _Model is cleared before this wrapper leaves the old parent's collection, so
                    // if that removal assigns Model = null back, the setter returns at the
                    // equality check.
                    this._Model = null;
                    previousModel.Model_phasemovement_vehicles.Remove(this);
                }
    
                // Storing the new parent before adding to its collection likewise makes a
                // re-entrant assignment with the same parent return early.
                this._Model = value;
                if ((value != null))
                {
                    value.Model_phasemovement_vehicles.Add(this);
                    // The entity link is written only when it differs, so an entity already
                    // pointing at value.Entity is not added again to that entity's collection.
                    if ((Entity.Model != value.Entity))
                    {
                        Entity.Model = value.Entity;
                        value.Entity.Model_phasemovement_vehicles.Add(this.Entity);
                    }
                }
    
                // This also fires when value is null, which signals a detach.
                this.SendPropertyChanged("Model");
            }
        }

        private void Initialize(AlroVex.SI.Entities.ResourcesDB.Model_phasemovement_vehicle entity=null)
        {
            // A null argument, including the default from the parameterless constructor and
            // OnDeserializing, produces a new empty entity.
            this.Entity = entity ?? new AlroVex.SI.Entities.ResourcesDB.Model_phasemovement_vehicle();
        }

		[EditorBrowsable(EditorBrowsableState.Never)]
		[OnDeserializing]
        public void OnDeserializing(StreamingContext context)
        {
            this.Initialize();
        }
    }
}
