#nullable disable
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using AlroVex.SI.Entities.ProjectDB;

#pragma warning disable IDE0079, IDE1006  

namespace AlroVex.SI.Convert.SIP.DataV9
{
    /// <summary>
    /// Intersection site defined within a network
    /// </summary>
	[DataContract(IsReference = true)]
	public class NetworkSite : INotifyPropertyChanging, INotifyPropertyChanged
    {
		/// <summary>
		/// This single shared instance is sent with every changing notification. So
		/// PropertyChanging never names the property; only PropertyChanged does.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal AlroVex.SI.Entities.ProjectDB.NetworkSite Entity { get; set; }

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PropertyChangingEventHandler PropertyChangingEvent;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PropertyChangedEventHandler PropertyChangedEvent;

		/// <summary>
		/// The navigation fields carry no DataMember. Of the links, only NetworkLegs is serialized,
		/// and the other links are empty after deserializing.
		/// </summary>
		private Network _Network;
		private NetworkCCG _NetworkCCG;
		private HashSet<NetworkLeg> _NetworkLegs;
		private Site _Site;

		#region Constructors
        /// <summary>
        /// Default empty constructor
        /// </summary>
		public NetworkSite()
		{
			// Every data member reads and writes through Entity, so it must exist before any
			// property is touched.
			Initialize();
		}

		public NetworkSite(AlroVex.SI.Entities.ProjectDB.NetworkSite entity)
		{
			// The wrapper shares the given record rather than copying it. Edits here change that
			// record.
			Initialize(entity);
		}
		#endregion Constructors
		
		#region INotifyPropertyChanging/INotifyPropertyChanged Members

        /// <summary> Triggered when property is being changed</summary>
		public event PropertyChangingEventHandler PropertyChanging
		{
			// This is a lock-free add. It reads the handler, combines, and swaps only if the field
			// still holds what was read. If another thread changed it in between, it loops with
			// the newer value, so no subscription is lost.
			add
			{
				PropertyChangingEventHandler currentEventHandler;
				PropertyChangingEventHandler newEventHandler = PropertyChangingEvent;
				do
				{
					currentEventHandler = newEventHandler;
					PropertyChangingEventHandler newValue = (PropertyChangingEventHandler)Delegate.Combine(currentEventHandler, value);
					newEventHandler = Interlocked.CompareExchange(ref PropertyChangingEvent, newValue, currentEventHandler);
				}
				while (currentEventHandler != newEventHandler);
			}

			// This is the same compare-and-swap loop as add, using Delegate.Remove. Removing a
			// handler that was never added leaves the list unchanged.
			remove
			{
				PropertyChangingEventHandler currentEventHandler;
				PropertyChangingEventHandler newEventHandler = PropertyChangingEvent;
				do
				{
					currentEventHandler = newEventHandler;
					PropertyChangingEventHandler newValue = (PropertyChangingEventHandler)Delegate.Remove(currentEventHandler, value);
					newEventHandler = Interlocked.CompareExchange(ref PropertyChangingEvent, newValue, currentEventHandler);
				}
				while (currentEventHandler != newEventHandler);
			}
		}

		/// <summary> Triggered when property was changed</summary>
		public event PropertyChangedEventHandler PropertyChanged
		{
			add
			{
				PropertyChangedEventHandler currentEventHandler;
				PropertyChangedEventHandler newEventHandler = PropertyChangedEvent;
				do
				{
					currentEventHandler = newEventHandler;
					PropertyChangedEventHandler newValue = (PropertyChangedEventHandler)Delegate.Combine(currentEventHandler, value);
					newEventHandler = Interlocked.CompareExchange(ref PropertyChangedEvent, newValue, currentEventHandler);
				}
				while (currentEventHandler != newEventHandler);
			}

			// The variable roles are swapped compared with the other accessors, but the loop is
			// equivalent. It retries until the swap sees the value it started from.
			remove
			{
				PropertyChangedEventHandler currentEventHandler = PropertyChangedEvent;
				PropertyChangedEventHandler newEventHandler;
				do
				{
					newEventHandler = currentEventHandler;
					PropertyChangedEventHandler newValue = (PropertyChangedEventHandler)Delegate.Remove(newEventHandler, value);
					currentEventHandler = Interlocked.CompareExchange(ref PropertyChangedEvent, newValue, newEventHandler);
				}
				while (currentEventHandler != newEventHandler);
			}
		}

		/// <summary> Called when property is being changed </summary>
		protected virtual void SendPropertyChanging()
		{
			if (PropertyChangingEvent != null)
				PropertyChangingEvent(this, emptyChangingEventArgs);
		}

		/// <summary> Called when property was changed </summary>
		protected virtual void SendPropertyChanged(String propertyName)
		{
			// A new args object is made per call. The name string must match the property's own
			// name for bindings to pick it up.
			if (PropertyChangedEvent != null)
				PropertyChangedEvent(this, new PropertyChangedEventArgs(propertyName));
		}
		#endregion INotifyPropertyChanging/INotifyPropertyChanged Members

		#region Data Members
        /// <summary>
        /// Primary key of this network site
        /// </summary>
        [Key, DataMember]
		public int NetworkSite_id
    	{
			get
			{
				return Entity.NetworkSite_id;
			}
			set
			{
				// Notifications are raised only when the value really differs. Assigning the
				// current value is a no-op with no events.
				if (Entity.NetworkSite_id != value)
				{
                    SendPropertyChanging();
					Entity.NetworkSite_id = value;
					SendPropertyChanged("NetworkSite_id");
				}
			}
		}

        /// <summary>
        /// Foreign key reference to Network table
        /// </summary>
        [DataMember]
		public int Network_id
    	{
			get
			{
				return Entity.Network_id;
			}
			set
			{
				if (Entity.Network_id != value)
				{
                    SendPropertyChanging();
					Entity.Network_id = value;
					SendPropertyChanged("Network_id");
				}
			}
		}

        /// <summary>
        /// Optional foreign key reference to an intersection (null if not linked to a database intersection)
        /// </summary>
        [DataMember]
		public Int32? Site_id
    	{
			get
			{
				return Entity.Site_id;
			}
			set
			{
				if (Entity.Site_id != value)
				{
                    SendPropertyChanging();
					Entity.Site_id = value;
					SendPropertyChanged("Site_id");
				}
			}
		}

        /// <summary>
        /// Optional foreign key reference to the NetworkCCG (null if intersection not coordinated with any other)
        /// </summary>
        [DataMember]
		public Int32? NetworkCCG_id
    	{
			get
			{
				return Entity.NetworkCCG_id;
			}
			set
			{
				if (Entity.NetworkCCG_id != value)
				{
                    SendPropertyChanging();
					Entity.NetworkCCG_id = value;
					SendPropertyChanged("NetworkCCG_id");
				}
			}
		}

        /// <summary>
        /// True if this is the reference site for coordination
        /// </summary>
        [DataMember]
		public Boolean IsReference
    	{
			get
			{
				return Entity.IsReference;
			}
			set
			{
				if (Entity.IsReference != value)
				{
                    SendPropertyChanging();
					Entity.IsReference = value;
					SendPropertyChanged("IsReference");
				}
			}
		}

        /// <summary>
        /// Offset of this site in coordination scheme - parameter value
        /// </summary>
        [DataMember]
		public Int32 Offset
    	{
			get
			{
				return Entity.Offset;
			}
			set
			{
				if (Entity.Offset != value)
				{
                    SendPropertyChanging();
					Entity.Offset = value;
					SendPropertyChanged("Offset");
				}
			}
		}

        /// <summary>
        /// Which calculated coordination option to use
        /// </summary>
        [DataMember]
		public Int32 CoordinatedOption
    	{
			get
			{
				return Entity.CoordinatedOption;
			}
			set
			{
				if (Entity.CoordinatedOption != value)
				{
                    SendPropertyChanging();
					Entity.CoordinatedOption = value;
					SendPropertyChanged("CoordinatedOption");
				}
			}
		}

        /// <summary>
        /// X Coordinate for network layout
        /// </summary>
        [DataMember]
		public Single LayoutX
    	{
			get
			{
				return Entity.LayoutX;
			}
			set
			{
				// Single values are compared exactly. Since NaN never equals itself, assigning NaN
				// raises both events every time.
				if (Entity.LayoutX != value)
				{
                    SendPropertyChanging();
					Entity.LayoutX = value;
					SendPropertyChanged("LayoutX");
				}
			}
		}

        /// <summary>
        /// Y Coordinate for network layout
        /// </summary>
        [DataMember]
		public Single LayoutY
    	{
			get
			{
				return Entity.LayoutY;
			}
			set
			{
				if (Entity.LayoutY != value)
				{
                    SendPropertyChanging();
					Entity.LayoutY = value;
					SendPropertyChanged("LayoutY");
				}
			}
		}

        /// <summary>
        /// Diagnostic status value when the diagnostic was last saved
        /// </summary>
        [DataMember]
		public Int32 DiagnosticStatus
    	{
			get
			{
				return Entity.DiagnosticStatus;
			}
			set
			{
				if (Entity.DiagnosticStatus != value)
				{
                    SendPropertyChanging();
					Entity.DiagnosticStatus = value;
					SendPropertyChanged("DiagnosticStatus");
				}
			}
		}

        /// <summary>
        /// Whether to include this site in the project summary
        /// </summary>
        [DataMember]
		public Boolean IsIncludedInProjectSummary
    	{
			get
			{
				return Entity.IsIncludedInProjectSummary;
			}
			set
			{
				if (Entity.IsIncludedInProjectSummary != value)
				{
                    SendPropertyChanging();
					Entity.IsIncludedInProjectSummary = value;
					SendPropertyChanged("IsIncludedInProjectSummary");
				}
			}
		}

        /// <summary>
        /// Spare integer 1
        /// </summary>
        [DataMember]
		public Int32 Spare_int_1
    	{
			get
			{
				return Entity.Spare_int_1;
			}
			set
			{
				if (Entity.Spare_int_1 != value)
				{
                    SendPropertyChanging();
					Entity.Spare_int_1 = value;
					SendPropertyChanged("Spare_int_1");
				}
			}
		}

        /// <summary>
        /// Spare integer 2
        /// </summary>
        [DataMember]
		public Int32 Spare_int_2
    	{
			get
			{
				return Entity.Spare_int_2;
			}
			set
			{
				if (Entity.Spare_int_2 != value)
				{
                    SendPropertyChanging();
					Entity.Spare_int_2 = value;
					SendPropertyChanged("Spare_int_2");
				}
			}
		}

        /// <summary>
        /// Spare integer 3
        /// </summary>
        [DataMember]
		public Int32 Spare_int_3
    	{
			get
			{
				return Entity.Spare_int_3;
			}
			set
			{
				if (Entity.Spare_int_3 != value)
				{
                    SendPropertyChanging();
					Entity.Spare_int_3 = value;
					SendPropertyChanged("Spare_int_3");
				}
			}
		}

        /// <summary>
        /// Spare integer 4
        /// </summary>
        [DataMember]
		public Int32 Spare_int_4
    	{
			get
			{
				return Entity.Spare_int_4;
			}
			set
			{
				if (Entity.Spare_int_4 != value)
				{
                    SendPropertyChanging();
					Entity.Spare_int_4 = value;
					SendPropertyChanged("Spare_int_4");
				}
			}
		}

        /// <summary>
        /// Spare integer 5
        /// </summary>
        [DataMember]
		public Int32 Spare_int_5
    	{
			get
			{
				return Entity.Spare_int_5;
			}
			set
			{
				if (Entity.Spare_int_5 != value)
				{
                    SendPropertyChanging();
					Entity.Spare_int_5 = value;
					SendPropertyChanged("Spare_int_5");
				}
			}
		}

        /// <summary>
        /// Spare real 1
        /// </summary>
        [DataMember]
		public Single Spare_real_1
    	{
			get
			{
				return Entity.Spare_real_1;
			}
			set
			{
				if (Entity.Spare_real_1 != value)
				{
                    SendPropertyChanging();
					Entity.Spare_real_1 = value;
					SendPropertyChanged("Spare_real_1");
				}
			}
		}

        /// <summary>
        /// Spare real 2
        /// </summary>
        [DataMember]
		public Single Spare_real_2
    	{
			get
			{
				return Entity.Spare_real_2;
			}
			set
			{
				if (Entity.Spare_real_2 != value)
				{
                    SendPropertyChanging();
					Entity.Spare_real_2 = value;
					SendPropertyChanged("Spare_real_2");
				}
			}
		}

        /// <summary>
        /// Spare real 3
        /// </summary>
        [DataMember]
		public Single Spare_real_3
    	{
			get
			{
				return Entity.Spare_real_3;
			}
			set
			{
				if (Entity.Spare_real_3 != value)
				{
                    SendPropertyChanging();
					Entity.Spare_real_3 = value;
					SendPropertyChanged("Spare_real_3");
				}
			}
		}

        /// <summary>
        /// Spare real 4
        /// </summary>
        [DataMember]
		public Single Spare_real_4
    	{
			get
			{
				return Entity.Spare_real_4;
			}
			set
			{
				if (Entity.Spare_real_4 != value)
				{
                    SendPropertyChanging();
					Entity.Spare_real_4 = value;
					SendPropertyChanged("Spare_real_4");
				}
			}
		}

        /// <summary>
        /// Spare real 5
        /// </summary>
        [DataMember]
		public Single Spare_real_5
    	{
			get
			{
				return Entity.Spare_real_5;
			}
			set
			{
				if (Entity.Spare_real_5 != value)
				{
                    SendPropertyChanging();
					Entity.Spare_real_5 = value;
					SendPropertyChanged("Spare_real_5");
				}
			}
		}
		#endregion Data Members
		#region Navigation Properties

		/// <summary>
		/// The Network object that relates to this NetworkSite
		/// </summary>
        public Network Network
        {
		    get
		    {
		        return _Network;
		    }
			set
			{
				// If current and new value are the same, there is no need to do anything
				if (_Network == value)
					return;

				// Changing fires before either side of the old link is touched, so listeners still
				// see the old state.
				SendPropertyChanging();

				// If current entity is not null, it will no longer relate to this NetworkSite
				var oldEntity = _Network;
				if (oldEntity != null)
				{
					Entity.Network = null;
					oldEntity.Entity.NetworkSites.Remove(Entity);
					// The field is cleared before the old network's collection is updated. If that
					// removal calls back into this setter with null, the equality check at the top
					// returns at once.
					_Network = null;
					oldEntity.NetworkSites.Remove(this);
				}

				// Set the actual value
				_Network = value;

				// If new entity is not null, it should get connected to this NetworkSite
				if (value != null)
				{
					// The wrapper collection is joined first, then the record link. The guard
					// keeps the record from being added twice when the record already points at
					// the new network.
					value.NetworkSites.RemoveWhere(o => o.Entity == Entity);
					value.NetworkSites.Add(this);
				    if (Entity.Network != value.Entity)
					{
						Entity.Network = value.Entity;
						value.Entity.NetworkSites.Add(Entity);
					}
				}

				SendPropertyChanged("Network");
			}
		}

		/// <summary>
		/// The NetworkCCG object that relates to this NetworkSite
		/// </summary>
        public NetworkCCG NetworkCCG
        {
		    get
		    {
		        return _NetworkCCG;
		    }
			set
			{
				// If current and new value are the same, there is no need to do anything
				if (_NetworkCCG == value)
					return;

				SendPropertyChanging();

				// If current entity is not null, it will no longer relate to this NetworkSite
				var oldEntity = _NetworkCCG;
				// Only the record-level link is undone here. No wrapper-side collection on the old
				// NetworkCCG is changed by this setter.
				if (oldEntity != null)
				{
					Entity.NetworkCCG = null;
					oldEntity.Entity.NetworkSites.Remove(Entity);
				}

				// Set the actual value
				_NetworkCCG = value;

				// If new entity is not null, it should get connected to this NetworkSite
				if (value != null)
				{
				    // The guard prevents a duplicate add to the group's record collection when the
				    // record is already linked to it.
				    if (Entity.NetworkCCG != value.Entity)
					{
						Entity.NetworkCCG = value.Entity;
						value.Entity.NetworkSites.Add(Entity);
					}
				}

				SendPropertyChanged("NetworkCCG");
			}
		}

		/// <summary>
		/// Entities of type NetworkLeg that relate to this NetworkSite
		/// </summary>
		[DataMember(EmitDefaultValue=false)]
        public HashSet<NetworkLeg> NetworkLegs
		{
			// Legs are built lazily on first read and cached. Later changes to Entity.NetworkLegs
			// are not picked up unless LoadNetworkLegs runs again.
			get 
			{
			    if (_NetworkLegs == null)
			    {
			        _NetworkLegs = new HashSet<NetworkLeg>();
			        LoadNetworkLegs();
			    }
					
				return _NetworkLegs;
			}
		}

	    private void LoadNetworkLegs()
	    {
	        // With no record or no leg records, the set stays empty.
	        if (Entity == null || !Entity.NetworkLegs.Any())
	            return;

	        // When Site is null, legs stay null and no child gets its Leg link set.
	        var legs = Site == null ? null : Site.Legs.ToList();
	        var currentEntities = _NetworkLegs.Select(o => o.Entity).ToList();
            // Records already wrapped in the set are skipped, so a second load creates no
            // duplicates.
            var entities = Entity.NetworkLegs.Where(e => !currentEntities.Contains(e)).ToList();
            foreach (var childEntity in entities)
			{
		        // Nothing here adds the child to _NetworkLegs directly. Assigning NetworkSite is
		        // the only link this code makes.
		        var child = new NetworkLeg(childEntity) {NetworkSite = this};
		        // FirstOrDefault leaves Leg null when no leg of the site wraps the matching
		        // record.
		        if (childEntity.Leg != null && legs != null)
		            child.Leg = legs.FirstOrDefault(s => s.Entity == childEntity.Leg);
			}
	    }

	    public void AddNetworkLeg(NetworkLeg obj)
	    {
	        // Attaching goes only through the leg's NetworkSite setter. This method adds nothing
	        // to the set itself.
	        obj.NetworkSite = this;
	    }

		/// <summary>
		/// The Site object that this NetworkSite is linked to
		/// </summary>
        public Site Site
        {
		    get
		    {
		        return _Site;
		    }
			set
			{
				// If current and new value are the same, there is no need to do anything
				if (_Site == value)
					return;

				SendPropertyChanging();

				// If current entity is not null, it will no longer relate to this NetworkSite
				var oldEntity = _Site;
				// As with NetworkCCG, only the record links change. The Site wrapper's own
				// collections are left as they are.
				if (oldEntity != null)
				{
					Entity.Site = null;
					oldEntity.Entity.NetworkSites.Remove(Entity);
				}

				// Set the actual value
				_Site = value;

				// If new entity is not null, it should get connected to this NetworkSite
				if (value != null)
				{
				    // This skips re-adding when the record already points at this site's record.
				    if (Entity.Site != value.Entity)
					{
						Entity.Site = value.Entity;
						value.Entity.NetworkSites.Add(Entity);
					}
				}

				SendPropertyChanged("Site");
			}
		}
		#endregion Navigation Properties

		#region Initializing Constructor
		/// <summary>
		/// Object initializing constructor. Used internally by the framework.
		/// </summary>
		/// <param name="entity">Entity to initialize this object with.</param>
		private void Initialize(AlroVex.SI.Entities.ProjectDB.NetworkSite entity = null)
		{
		    // A null entity gets an empty new record, so Entity is never null after construction.
		    Entity = entity ?? new AlroVex.SI.Entities.ProjectDB.NetworkSite();
		}

        /// <summary>
        /// Ensures proper initialization when the object is being deserialized. Used internally by the framework.
        /// </summary>
        /// <param name="context"><seealso cref="StreamingContext"/>.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [OnDeserializing]
		public void OnDeserializing(StreamingContext context)
		{
			// The data contract serializer builds this object without running a constructor, so
			// Entity would stay null. This hook runs before any member is assigned and gives the
			// setters a fresh record to write into. Without it, the first data member setter would
			// dereference null.
			Initialize();
		}
		#endregion Initializing Constructor
    }
}

#pragma warning restore IDE1006 // Naming Styles
#pragma warning restore IDE0079 // Remove unnecessary suppression
