/*
 * Wraps a project-database Lane_segment_mc entity in a bindable object whose scalar properties
 * read and write straight through to that entity. Each setter runs only when the new value
 * differs, raising PropertyChanging before the write and PropertyChanged after it. The
 * Lane_segment and Movement_class properties keep their wrappers in private fields and also update
 * the entity-level link and collections. Initialize sets Entity from a constructor or before
 * deserialization, so Entity is non-null whenever a property is used. Subscriptions to both events
 * are updated with lock-free compare-and-swap loops.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using AlroVex.SI.Entities.ProjectDB;

namespace AlroVex.SI.Convert.SIP.DataV9
{
    [DataContract(IsReference = true)]
    public class Lane_segment_mc : INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// One shared instance is reused by every SendPropertyChanging call, so listeners receive
        /// an empty property name and cannot tell which property is about to change.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
        
		[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private AlroVex.SI.Entities.ProjectDB.Lane_segment_mc _entity;

        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.ComponentModel.PropertyChangingEventHandler _propertyChanging;

        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.ComponentModel.PropertyChangedEventHandler _propertyChanged;

        /// <summary>
        /// Wrapper-level parent, compared by reference in the setter; it is kept apart from
        /// Entity.Lane_segment, which holds the entity-level parent.
        /// </summary>
        private Lane_segment _Lane_segment;
        private Movement_class _Movement_class;

        public Lane_segment_mc() 
		{ 
			this.Initialize(); 
		}
		
        /// <summary>
        /// Passing null behaves like the parameterless constructor, because Initialize then creates
        /// a fresh entity.
        /// </summary>
        public Lane_segment_mc(AlroVex.SI.Entities.ProjectDB.Lane_segment_mc entity) 
		{
			this.Initialize(entity);
		}
		
        /// <summary>
        /// Replacing the entity here raises no events and leaves _Lane_segment and _Movement_class
        /// pointing at whatever they held before.
        /// </summary>
        internal AlroVex.SI.Entities.ProjectDB.Lane_segment_mc Entity
        {
            get { return this._entity; }
            set { this._entity = value; }
        }

        #region [Change Events]
        
		public event System.ComponentModel.PropertyChangingEventHandler PropertyChanging 
		{
            add
            {
                // Combine with the observed delegate, then swap it in only if the field still
                // holds that delegate; if another thread changed it meanwhile, CompareExchange
                // returns the newer value and the loop retries from it.
                System.ComponentModel.PropertyChangingEventHandler current = this._propertyChanging;
                System.ComponentModel.PropertyChangingEventHandler previous;
                do
                {
                    previous = current;
                    System.ComponentModel.PropertyChangingEventHandler combined = (System.ComponentModel.PropertyChangingEventHandler)Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this._propertyChanging, combined, previous);
                }
                while (current != previous);
            }
            remove
            {
                // Same retry loop as add; removing a handler that was never added leaves the
                // delegate unchanged, so the first swap succeeds.
                System.ComponentModel.PropertyChangingEventHandler current = this._propertyChanging;
                System.ComponentModel.PropertyChangingEventHandler previous;
                do
                {
                    previous = current;
                    System.ComponentModel.PropertyChangingEventHandler reduced = (System.ComponentModel.PropertyChangingEventHandler)Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this._propertyChanging, reduced, previous);
                }
                while (current != previous);
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged 
		{
            add
            {
                // Same compare-and-swap pattern as PropertyChanging, applied to the
                // PropertyChanged delegate.
                System.ComponentModel.PropertyChangedEventHandler current = this._propertyChanged;
                System.ComponentModel.PropertyChangedEventHandler previous;
                do
                {
                    previous = current;
                    System.ComponentModel.PropertyChangedEventHandler combined = (System.ComponentModel.PropertyChangedEventHandler)Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this._propertyChanged, combined, previous);
                }
                while (current != previous);
            }
            remove
            {
                System.ComponentModel.PropertyChangedEventHandler current = this._propertyChanged;
                System.ComponentModel.PropertyChangedEventHandler previous;
                do
                {
                    previous = current;
                    System.ComponentModel.PropertyChangedEventHandler reduced = (System.ComponentModel.PropertyChangedEventHandler)Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this._propertyChanged, reduced, previous);
                }
                while (current != previous);
            }
        }
		
        protected virtual void SendPropertyChanging()
        {
            // With no subscribers the call does nothing, so setters may call it unconditionally.
            if ((this._propertyChanging != null))
            {
                this._propertyChanging(this, emptyChangingEventArgs);
            }
        }

        protected virtual void SendPropertyChanged(System.String propertyName)
        {
            if ((this._propertyChanged != null))
            {
                // A new args object is created per call to carry the name of the property that
                // changed.
                this._propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
		#endregion
		
		[global::System.ComponentModel.DataAnnotations.KeyAttribute()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Lane_segment_mc_id
		{
 			get
			{
				return this.Entity.Lane_segment_mc_id;
			}
			set
			{
				// The equality check suppresses events for no-op writes: setting 7 over 7 raises
				// nothing, while setting 8 over 7 raises both events around the write.
				if ((this.Entity.Lane_segment_mc_id != value))
				{
					this.SendPropertyChanging();
					this.Entity.Lane_segment_mc_id = value;
					this.SendPropertyChanged("Lane_segment_mc_id");
				}
			}
		}
		
		[global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Lane_segment_id
		{
 			get
			{
				return this.Entity.Lane_segment_id;
			}
			set
			{
				if ((this.Entity.Lane_segment_id != value))
				{
					this.SendPropertyChanging();
					this.Entity.Lane_segment_id = value;
					this.SendPropertyChanged("Lane_segment_id");
				}
			}
		}
		
		[global::System.Runtime.Serialization.DataMemberAttribute()]
        public Nullable<int> Movement_class_id
		{
 			get
			{
				return this.Entity.Movement_class_id;
			}
			set
			{
				// Nullable comparison treats null and null as equal, so no events are raised; null
				// against 5 counts as a change.
				if ((this.Entity.Movement_class_id != value))
				{
					this.SendPropertyChanging();
					this.Entity.Movement_class_id = value;
					this.SendPropertyChanged("Movement_class_id");
				}
			}
		}
		
		[global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool Exists
		{
 			get
			{
				return this.Entity.Exists;
			}
			set
			{
				if ((this.Entity.Exists != value))
				{
					this.SendPropertyChanging();
					this.Entity.Exists = value;
					this.SendPropertyChanged("Exists");
				}
			}
		}
		
		[global::System.Runtime.Serialization.DataMemberAttribute()]
        public float Percent_change_to_left
		{
 			get
			{
				return this.Entity.Percent_change_to_left;
			}
			set
			{
				// Float inequality is true for NaN against NaN, so assigning NaN over NaN raises
				// both events every time.
				if ((this.Entity.Percent_change_to_left != value))
				{
					this.SendPropertyChanging();
					this.Entity.Percent_change_to_left = value;
					this.SendPropertyChanged("Percent_change_to_left");
				}
			}
		}
		
		[global::System.Runtime.Serialization.DataMemberAttribute()]
        public float Percent_change_to_right
		{
 			get
			{
				return this.Entity.Percent_change_to_right;
			}
			set
			{
				if ((this.Entity.Percent_change_to_right != value))
				{
					this.SendPropertyChanging();
					this.Entity.Percent_change_to_right = value;
					this.SendPropertyChanged("Percent_change_to_right");
				}
			}
		}
		

		public Lane_segment Lane_segment
        {
            get
            {
                return this._Lane_segment;
            }
            set
            {
                // Reference comparison, so assigning the same wrapper again does nothing and
                // raises no events.
                if ((this._Lane_segment != value))
                {
					this.SendPropertyChanging();
                    Lane_segment previousValue = this._Lane_segment;
					
                    // Detach from the old parent first: clear the entity link, drop this entity
                    // from the old parent entity's collection, then clear the field before
                    // removing this wrapper from the old parent's wrapper collection.
                    if ((previousValue != null))
                    {
                        this.Entity.Lane_segment = null;
                        previousValue.Entity.Lane_segment_mcs.Remove(this.Entity);
                        this._Lane_segment = null;
                        previousValue.Lane_segment_mcs.Remove(this);
                    }
                    this._Lane_segment = value;
					
                    if ((value != null))
                    {
                        // Dropping any other wrapper around the same entity before adding this one
                        // leaves the new parent's wrapper collection with one wrapper per entity.
                        value.Lane_segment_mcs.RemoveWhere(o => o.Entity == Entity);
                        value.Lane_segment_mcs.Add(this);
                        // The entity link is set only when it differs, so an entity already linked
                        // to this parent is not added to its collection a second time.
                        if ((this.Entity.Lane_segment != value.Entity))
                        {
                            this.Entity.Lane_segment = value.Entity;
                            value.Entity.Lane_segment_mcs.Add(this.Entity);
                        }
                    }
					
                    this.SendPropertyChanged("Lane_segment");
                }
            }
        }

		public Movement_class Movement_class
        {
            get
            {
                return this._Movement_class;
            }
            set
            {
                if ((this._Movement_class != value))
                {
					this.SendPropertyChanging();
                    Movement_class previousValue = this._Movement_class;
					
                    // Only the entity-level link and collection are cleared here; no wrapper
                    // collection on the previous Movement_class is changed.
                    if ((previousValue != null))
                    {
                        this.Entity.Movement_class = null;
                        previousValue.Entity.Lane_segment_mcs.Remove(this.Entity);
                    }
                    this._Movement_class = value;
					
                    if ((value != null))
                    {
                        // As with Lane_segment, the entity is added to the new parent's collection
                        // only when its link actually changes.
                        if ((this.Entity.Movement_class != value.Entity))
                        {
                            this.Entity.Movement_class = value.Entity;
                            value.Entity.Lane_segment_mcs.Add(this.Entity);
                        }
                    }
					
                    this.SendPropertyChanged("Movement_class");
                }
            }
        }

        /// <summary>
        /// Called with no argument it creates a fresh entity, which is how both the parameterless
        /// constructor and deserialization get a usable store.
        /// </summary>
        private void Initialize(AlroVex.SI.Entities.ProjectDB.Lane_segment_mc entity = null)
        {
            this.Entity = entity != null ? entity : new AlroVex.SI.Entities.ProjectDB.Lane_segment_mc();
        }
		
		/// <summary>
		/// DataContractSerializer does not run constructors, so this hook creates the entity before
		/// the serializer assigns data members through the setters that write into it.
		/// </summary>
		[OnDeserializing]
		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public void OnDeserializing(StreamingContext context)
        {
            this.Initialize();
        }		
    }
}
