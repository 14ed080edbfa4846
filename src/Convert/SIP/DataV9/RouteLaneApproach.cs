/*
 * Wraps a ProjectDB RouteLaneApproach entity in a data-contract object that can be serialized and
 * that raises change notifications. Each scalar property reads and writes straight through to the
 * wrapped entity. Its setter raises PropertyChanging and then PropertyChanged only when the new
 * value differs from the current one. Initialize supplies the entity, from either constructor or
 * before deserialization fills the data members, so a wrapper built either way has an entity
 * before any property is touched. The RouteNwSite property keeps three things in step: the
 * wrapper's parent, the entity's own parent link and the parent entity's RouteLaneApproaches
 * collection.
 */
namespace AlroVex.SI.Convert.SIP.DataV9
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.Serialization;

    /// <summary>
    /// IsReference makes the serializer keep object identity in the graph, writing a shared
    /// instance once and referring back to it rather than copying it.
    /// </summary>
    [DataContract(IsReference=true)]
    public class RouteLaneApproach : INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// One shared instance with an empty property name is passed for every PropertyChanging
        /// event, so listeners cannot tell from the arguments which property is about to change.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private AlroVex.SI.Entities.ProjectDB.RouteLaneApproach _entity;
        
        #region Initialization Code

        /// <summary>
        /// Wrapper-level parent, held apart from the entity's own RouteNwSite link; it carries no
        /// DataMember attribute, so it is not serialized.
        /// </summary>
        private RouteNwSite _RouteNwSite;

        /// <summary>
        /// With no entity given, a new empty entity is created, so the wrapper always starts with
        /// something to read from and write to.
        /// </summary>
        private void Initialize(AlroVex.SI.Entities.ProjectDB.RouteLaneApproach entity = null)
        {
            
            this.Entity = entity ?? new AlroVex.SI.Entities.ProjectDB.RouteLaneApproach();
        }

        #endregion
        
        #region Deserialization Members

        /// <summary>
        /// Recreates the underlying entity.  This method is called before
        /// the contract object graph is deserialized.
        /// </summary>
        [OnDeserializing]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void OnDeserializing(StreamingContext context)
        {
            // The data contract serializer does not run constructors, so without this call Entity
            // would be null and the first DataMember setter would throw when it reads this.Entity.
            Initialize();
        }

        #endregion
        
        #region Constructors

        public RouteLaneApproach()
        {
			Initialize();
        }
        
        public RouteLaneApproach(AlroVex.SI.Entities.ProjectDB.RouteLaneApproach entity)
        {
			Initialize(entity);
        }

        #endregion

        #region Entity Property

        /// <summary>
        /// Assigning the entity directly raises no notifications and leaves _RouteNwSite unchanged,
        /// so every value can change without listeners hearing of it.
        /// </summary>
        internal AlroVex.SI.Entities.ProjectDB.RouteLaneApproach Entity
        {
            get { return this._entity; }
            set { this._entity = value; }
        }

        #endregion

        #region INotifyPropertyChanging and INotifyPropertyChanged Members

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PropertyChangingEventHandler _propertyChanging;
        
        public event PropertyChangingEventHandler PropertyChanging
        {
            add
            {
                // Lock-free add: the combined delegate is stored only if the field still holds the
                // value read; otherwise the loop retries, so a concurrent add or remove is not
                // lost.
                PropertyChangingEventHandler current, previous, combined;
                current = this._propertyChanging;
                do
                {
                    previous = current;
                    combined = (PropertyChangingEventHandler)Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this._propertyChanging, combined, previous);
                }
                while (current != previous);
            }
            remove
            {
                // Same retry loop as add, with Delegate.Remove building the new list.
                PropertyChangingEventHandler current, previous, combined;
                current = this._propertyChanging;
                do
                {
                    previous = current;
                    combined = (PropertyChangingEventHandler)Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this._propertyChanging, combined, previous);
                }
                while (current != previous);
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PropertyChangedEventHandler _propertyChanged;
        
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                // Same compare-and-swap retry as for PropertyChanging, applied to the
                // PropertyChanged list.
                PropertyChangedEventHandler current, previous, combined;
                current = this._propertyChanged;
                do
                {
                    previous = current;
                    combined = (PropertyChangedEventHandler)Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this._propertyChanged, combined, previous);
                }
                while (current != previous);
            }
            remove
            {
                PropertyChangedEventHandler current, previous, combined;
                current = this._propertyChanged;
                do
                {
                    previous = current;
                    combined = (PropertyChangedEventHandler)Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this._propertyChanged, combined, previous);
                }
                while (current != previous);
            }
        }
        
        /// <summary>
        /// Called before the entity is written, with the shared empty-name arguments.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            if ((this._propertyChanging != null))
            {
                this._propertyChanging(this, emptyChangingEventArgs);
            }
        }
        
        /// <summary>
        /// Called after the entity is written, with fresh arguments carrying the property name.
        /// </summary>
        protected virtual void SendPropertyChanged(String propertyName)
        {
            if ((this._propertyChanged != null))
            {
                this._propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        [global::System.ComponentModel.DataAnnotations.Key]
        [DataMember]
        public int RouteLaneApproach_id
        {
            get { return this.Entity.RouteLaneApproach_id; }
            set
            {
				// Assigning the current value again raises no events and leaves the entity
				// untouched.
				if (this.Entity.RouteLaneApproach_id != value)
				{
					this.SendPropertyChanging();
					this.Entity.RouteLaneApproach_id = value;
					this.SendPropertyChanged("RouteLaneApproach_id");
				}
            }
        }
        
        [DataMember]
        public int RouteNwSite_id
        {
            get { return this.Entity.RouteNwSite_id; }
            set
            {
				if (this.Entity.RouteNwSite_id != value)
				{
					this.SendPropertyChanging();
					this.Entity.RouteNwSite_id = value;
					this.SendPropertyChanged("RouteNwSite_id");
				}
            }
        }
        
        [DataMember]
        public int MC_class
        {
            get { return this.Entity.MC_class; }
            set
            {
				if (this.Entity.MC_class != value)
					{
						this.SendPropertyChanging();
						this.Entity.MC_class = value;
						this.SendPropertyChanged("MC_class");
					}
            }
        }
        
        [DataMember]
        public int Laneno
        {
            get { return this.Entity.Laneno; }
            set
            {
				if (this.Entity.Laneno != value)
				{
					this.SendPropertyChanging();
					this.Entity.Laneno = value;
					this.SendPropertyChanged("Laneno");
				}
            }
        }
        
        public RouteNwSite RouteNwSite
        {
            get { return this._RouteNwSite; }
            set
            {
				// Identity comparison of wrappers, so reassigning the same site does nothing.
				if (this._RouteNwSite != value)
				{
					var previousValue = this._RouteNwSite;
					this.SendPropertyChanging();
					// Detach from the old site: clear the entity's link and take the entity out of
					// the old parent's collection.
					if (previousValue != null)
					{
						this.Entity.RouteNwSite = null;
						previousValue.Entity.RouteLaneApproaches.Remove(this.Entity);
					}
					this._RouteNwSite = value;
					// Skipping when the entity already points at the new site's entity avoids
					// adding it twice to RouteLaneApproaches. Moving from site A to site B removes
					// the entity from A's collection, sets its link to B.Entity and adds it to
					// B's. Setting null only detaches.
					if (value != null && this.Entity.RouteNwSite != value.Entity)
					{
						this.Entity.RouteNwSite = value.Entity;
						value.Entity.RouteLaneApproaches.Add(this.Entity);
					}
					this.SendPropertyChanged("RouteNwSite");
				}
            }
        }
    }
}
