/*
 * Wraps a ProjectDB NetworkOutput entity so that it can raise change notifications and take part
 * in data-contract serialization. Every plain property reads and writes the wrapped Entity
 * directly, and it raises PropertyChanging before and PropertyChanged after a real change. The
 * DBNetwork and DBRoute setters keep the wrapper-side parent field and the entity-side links in
 * step when a parent is reassigned. Each child HashSet is created on first read and then filled by
 * a Load method, which wraps every entity child not yet wrapped and points it back at this object.
 * Entity must be set before any property is touched, and the constructors and OnDeserializing hook
 * do this through Initialize.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using System.Windows;

namespace AlroVex.SI.Convert.SIP.DataV9
{
    /// <summary>
    /// IsReference makes the serializer preserve object identity, so an object reached twice, as
    /// through parent and child links, is written once and then referenced.
    /// </summary>
    [DataContract(IsReference = true)]
    public class NetworkOutput : INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// One shared args instance with an empty name is reused for every PropertyChanging raise,
        /// so a listener to that event cannot tell which property is about to change.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
        
        /// <summary>
        /// Starts with a fresh, empty entity, so every property getter is usable at once.
        /// </summary>
        public NetworkOutput()
        {
            Initialize();
        }
        
        /// <summary>
        /// Wraps the given entity rather than copying its values, so writes through this wrapper
        /// land on that entity object; a null argument falls back to a new empty entity in
        /// Initialize.
        /// </summary>
        public NetworkOutput(AlroVex.SI.Entities.ProjectDB.NetworkOutput entity)
                {
            Initialize(entity);
        }
        
        /// <summary>
        /// Backing store for every plain property, whose getters and setters dereference it, so a
        /// null Entity makes any property access throw NullReferenceException.
        /// </summary>
        internal AlroVex.SI.Entities.ProjectDB.NetworkOutput Entity { get; set; }
        
        #region INotifyPropertyChanged Members
        /// <summary>
        /// The field-targeted attribute hides the compiler-generated delegate field from the
        /// debugger's variable views, not the event itself.
        /// </summary>
        [field: System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]public event PropertyChangingEventHandler PropertyChanging;
        [field: System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]public event PropertyChangedEventHandler PropertyChanged;
        
        /// <summary>
        /// Called by every setter before the entity is written, always with the shared empty-name
        /// args.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            if ((this.PropertyChanging != null))
            {
                this.PropertyChanging(this, emptyChangingEventArgs);
            }
        }
        
        /// <summary>
        /// Unlike the changing event, this builds new args each time and names the property that
        /// changed.
        /// </summary>
        protected virtual void SendPropertyChanged(String propertyName)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
                
        #region Plain Properties
   	 
   		
   		/// <summary>
   		/// Every plain setter below follows one pattern: compare with the current entity value and
   		/// return silently when equal, otherwise raise changing, write to Entity, then raise
   		/// changed. Assigning the same value therefore raises no events.
   		/// </summary>
   		[DataMember]
   		[Key]
    	public int NetworkOutput_id
    	{
    		get
    		{
    			return this.Entity.NetworkOutput_id;
    		}
    		set
    		{
    			if ((this.Entity.NetworkOutput_id != value)) 
    			{
    				this.SendPropertyChanging();
    				this.Entity.NetworkOutput_id = value;
    				this.SendPropertyChanged("NetworkOutput_id");
    			}
    		}
    	}
   	 
   		
   		[DataMember]
    	public int Network_id
    	{
    		get
    		{
    			return this.Entity.Network_id;
    		}
    		set
    		{
    			if ((this.Entity.Network_id != value)) 
    			{
    				this.SendPropertyChanging();
    				this.Entity.Network_id = value;
    				this.SendPropertyChanged("Network_id");
    			}
    		}
    	}
   	 
   		
   		/// <summary>
   		/// The static Nullable&lt;int&gt;.Equals call resolves to object.Equals on two boxed
   		/// values: null and null count as equal, so no events fire, while null against 5 counts as
   		/// a change.
   		/// </summary>
   		[DataMember]
    	public Nullable<int> Route_id
    	{
    		get
    		{
    			return this.Entity.Route_id;
    		}
    		set
    		{
    			if ((Nullable<int>.Equals(this.Entity.Route_id, value) == false)) 
    			{
    				this.SendPropertyChanging();
    				this.Entity.Route_id = value;
    				this.SendPropertyChanged("Route_id");
    			}
    		}
    	}
   	 
   		[DataMember]
    	public int NetworkSummaryType
    	{
    		get
    		{
    			return this.Entity.NetworkSummaryType;
    		}
    		set
    		{
    			if ((this.Entity.NetworkSummaryType != value)) 
    			{
    				this.SendPropertyChanging();
    				this.Entity.NetworkSummaryType = value;
    				this.SendPropertyChanged("NetworkSummaryType");
    			}
    		}
    	}
   	 
   		/// <summary>
   		/// String != compares by value, so "a" replaced by a different "a" instance is no change,
   		/// but null against an empty string is a change.
   		/// </summary>
   		[DataMember]
    	public string GeneratedTime_string
    	{
    		get
    		{
    			return this.Entity.GeneratedTime_string;
    		}
    		set
    		{
    			if ((this.Entity.GeneratedTime_string != value)) 
    			{
    				this.SendPropertyChanging();
    				this.Entity.GeneratedTime_string = value;
    				this.SendPropertyChanged("GeneratedTime_string");
    			}
    		}
    	}
   	 
   		
   		[DataMember]
    	public string GeneratedByVersion
    	{
    		get
    		{
    			return this.Entity.GeneratedByVersion;
    		}
    		set
    		{
    			if ((this.Entity.GeneratedByVersion != value)) 
    			{
    				this.SendPropertyChanging();
    				this.Entity.GeneratedByVersion = value;
    				this.SendPropertyChanged("GeneratedByVersion");
    			}
    		}
    	}
   	 
   		
   		[DataMember]
    	public int IterationsCount
    	{
    		get
    		{
    			return this.Entity.IterationsCount;
    		}
    		set
    		{
    			if ((this.Entity.IterationsCount != value)) 
    			{
    				this.SendPropertyChanging();
    				this.Entity.IterationsCount = value;
    				this.SendPropertyChanged("IterationsCount");
    			}
    		}
    	}
   	 
   		
   		[DataMember]
    	public int NetworkCycleTime
    	{
    		get
    		{
    			return this.Entity.NetworkCycleTime;
    		}
    		set
    		{
    			if ((this.Entity.NetworkCycleTime != value)) 
    			{
    				this.SendPropertyChanging();
    				this.Entity.NetworkCycleTime = value;
    				this.SendPropertyChanged("NetworkCycleTime");
    			}
    		}
    	}
   	 
   		
   		[DataMember]
    	public int Analysis_method_flag
    	{
    		get
    		{
    			return this.Entity.Analysis_method_flag;
    		}
    		set
    		{
    			if ((this.Entity.Analysis_method_flag != value)) 
    			{
    				this.SendPropertyChanging();
    				this.Entity.Analysis_method_flag = value;
    				this.SendPropertyChanged("Analysis_method_flag");
    			}
    		}
    	}
   	 
   		/// <summary>
   		/// Analysis method, an amalgastion of the combined data in flags 1/3/5.
   		/// </summary>
   		[DataMember]
    	public int Analysis_method
    	{
    		get
    		{
    			return this.Entity.Analysis_method;
    		}
    		set
    		{
    			if ((this.Entity.Analysis_method != value)) 
    			{
    				this.SendPropertyChanging();
    				this.Entity.Analysis_method = value;
    				this.SendPropertyChanged("Analysis_method");
    			}
    		}
    	}
   	 
   		/// <summary>
   		/// Analysis status
   		/// </summary>
   		[DataMember]
    	public int Analysis_status
    	{
    		get
    		{
    			return this.Entity.Analysis_status;
    		}
    		set
    		{
    			if ((this.Entity.Analysis_status != value)) 
    			{
    				this.SendPropertyChanging();
    				this.Entity.Analysis_status = value;
    				this.SendPropertyChanged("Analysis_status");
    			}
    		}
    	}
   	 
   		/// <summary>
   		/// Selected future year for which the results are generated
   		/// </summary>
   		[DataMember]
    	public int Selected_future_year
    	{
    		get
    		{
    			return this.Entity.Selected_future_year;
    		}
    		set
    		{
    			if ((this.Entity.Selected_future_year != value)) 
    			{
    				this.SendPropertyChanging();
    				this.Entity.Selected_future_year = value;
    				this.SendPropertyChanged("Selected_future_year");
    			}
    		}
    	}
   	 
   		/// <summary>
   		/// Movement based results only (vehicles and persons). The largest movement flow. Used for arc width calculation in network graph
   		/// </summary>
   		[DataMember]
    	public float Largest_movement_flow_scale
    	{
    		get
    		{
    			return this.Entity.Largest_movement_flow_scale;
    		}
    		set
    		{
    			// With float !=, a NaN value never equals itself, so assigning NaN when the value
    			// is already NaN raises both events and rewrites the entity every time.
    			if ((this.Entity.Largest_movement_flow_scale != value)) 
    			{
    				this.SendPropertyChanging();
    				this.Entity.Largest_movement_flow_scale = value;
    				this.SendPropertyChanged("Largest_movement_flow_scale");
    			}
    		}
    	}
   	 
   		[DataMember]
    	public float Selected_parameter_scale
    	{
    		get
    		{
    			return this.Entity.Selected_parameter_scale;
    		}
    		set
    		{
    			if ((this.Entity.Selected_parameter_scale != value)) 
    			{
    				this.SendPropertyChanging();
    				this.Entity.Selected_parameter_scale = value;
    				this.SendPropertyChanged("Selected_parameter_scale");
    			}
    		}
    	}
   	 
   		/// <summary>
   		/// Flag file that distinguishes that the analysis is a single cycle time network sign only approach
   		/// </summary>
   		[DataMember]
    	public int Single_ccg
    	{
    		get
    		{
    			return this.Entity.Single_ccg;
    		}
    		set
    		{
    			if ((this.Entity.Single_ccg != value)) 
    			{
    				this.SendPropertyChanging();
    				this.Entity.Single_ccg = value;
    				this.SendPropertyChanged("Single_ccg");
    			}
    		}
    	}
   	 
   		/// <summary>
   		/// The network cycle time mode used for the analysis
   		/// </summary>
   		[DataMember]
    	public int Cycle_time_option
    	{
    		get
    		{
    			return this.Entity.Cycle_time_option;
    		}
    		set
    		{
    			if ((this.Entity.Cycle_time_option != value)) 
    			{
    				this.SendPropertyChanging();
    				this.Entity.Cycle_time_option = value;
    				this.SendPropertyChanged("Cycle_time_option");
    			}
    		}
    	}
    	#endregion
    	#region Parent Properties
   		
   		/// <summary>
   		/// Wrapper-side parent, kept apart from Entity.DBNetwork; the DBNetwork setter updates
   		/// both.
   		/// </summary>
   		private Network _DBNetwork;
   		
   		public Network DBNetwork
    	{
    		get
    		{
    			return _DBNetwork;
    		}
    		set
    		{
    			// Passes only when the new parent differs from the stored one; assigning the
    			// current parent again raises no events.
    			if ((this._DBNetwork != value)) 
    			{
    				this.SendPropertyChanging();
    				// Detaching from the old parent runs on both sides: it clears the entity link
    				// and removes the entity from the old parent entity's collection. It then
    				// nulls the field before removing this wrapper from the old parent wrapper's
    				// set.
    				Network oldDBNetwork = _DBNetwork;
    				if ((oldDBNetwork != null)) 
    				{
    					Entity.DBNetwork = null;
    					oldDBNetwork.Entity.NetworkOutputs.Remove(Entity);
    					this._DBNetwork = null;
    					oldDBNetwork.NetworkOutputs.Remove(this);
    				}
    				this._DBNetwork = value;
    				if ((value != null)) 
    				{
    					// Drops any other wrapper around the same entity before adding this one,
    					// so the new parent's set holds one wrapper per entity. For example, if
    					// stale wrapper B for this entity is already there, B is removed and this
    					// is added.
    					value.NetworkOutputs.RemoveWhere(o => o.Entity == Entity);
    					value.NetworkOutputs.Add(this);
    					// The entity side is changed only when it does not already point at the
    					// new parent's entity, so the entity is not added a second time to that
    					// parent's entity collection.
    					if ((Entity.DBNetwork != value.Entity)) 
    					{
    						Entity.DBNetwork = value.Entity;
    						value.Entity.NetworkOutputs.Add(Entity);
    					}
    				}
    				this.SendPropertyChanged("DBNetwork");
    			}
    		}
    	}
   		
   		private Route _DBRoute;
   		
   		/// <summary>
   		/// Unlike DBNetwork, only the entity-side link and collection are maintained here. No Route
   		/// wrapper collection is touched, and Route_id is not assigned by this setter.
   		/// </summary>
   		public Route DBRoute
    	{
    		get
    		{
    			return _DBRoute;
    		}
    		set
    		{
    			if ((this._DBRoute != value)) 
    			{
    				this.SendPropertyChanging();
    				Route oldDBRoute = _DBRoute;
    				if ((oldDBRoute != null)) 
    				{
    					Entity.DBRoute = null;
    					oldDBRoute.Entity.NetworkOutputs.Remove(Entity);
    				}
    				this._DBRoute = value;
    				if ((value != null)) 
    				{
    					if ((Entity.DBRoute != value.Entity)) 
    					{
    						Entity.DBRoute = value.Entity;
    						value.Entity.NetworkOutputs.Add(Entity);
    					}
    				}
    				this.SendPropertyChanged("DBRoute");
    			}
    		}
    	}
    	#endregion
    	#region Children Properties
   		/// <summary>
   		/// Null until first read; the getter below creates and fills it.
   		/// </summary>
   		private System.Collections.Generic.HashSet<Output_network_graph_tuple> _Output_network_graph_tuples;
   		
   		[DataMember(EmitDefaultValue=false)]
   		public System.Collections.Generic.HashSet<Output_network_graph_tuple> Output_network_graph_tuples
    	{
    		get
    		{
    			// The set is assigned before Load runs, so Load starts from an empty set, and any
    			// read of this property during loading returns the same set instead of starting a
    			// second load.
    			if ((this._Output_network_graph_tuples == null)) 
    			{
    				this._Output_network_graph_tuples = new System.Collections.Generic.HashSet<Output_network_graph_tuple>();
    				this.LoadOutput_network_graph_tuples();
    			}
    			return this._Output_network_graph_tuples;
    		}
    	}
    	
   		// associations
   		public void AddOutput_network_graph_tuple(Output_network_graph_tuple obj)
    	{
    		// Adding works only through the child's NetworkOutput property; this method touches no
    		// collection itself.
    		obj.NetworkOutput = this;
    	}
   		private System.Collections.Generic.HashSet<Output_network_pedestrian> _Output_network_pedestrians;
   		
   		[DataMember(EmitDefaultValue=false)]
   		public System.Collections.Generic.HashSet<Output_network_pedestrian> Output_network_pedestrians
    	{
    		get
    		{
    			if ((this._Output_network_pedestrians == null)) 
    			{
    				this._Output_network_pedestrians = new System.Collections.Generic.HashSet<Output_network_pedestrian>();
    				this.LoadOutput_network_pedestrians();
    			}
    			return this._Output_network_pedestrians;
    		}
    	}
    	
   		// associations
   		public void AddOutput_network_pedestrian(Output_network_pedestrian obj)
    	{
    		obj.NetworkOutput = this;
    	}
   		private System.Collections.Generic.HashSet<Output_network_person> _Output_network_persons;
   		
   		[DataMember(EmitDefaultValue=false)]
   		public System.Collections.Generic.HashSet<Output_network_person> Output_network_persons
    	{
    		get
    		{
    			if ((this._Output_network_persons == null)) 
    			{
    				this._Output_network_persons = new System.Collections.Generic.HashSet<Output_network_person>();
    				this.LoadOutput_network_persons();
    			}
    			return this._Output_network_persons;
    		}
    	}
    	
   		// associations
   		public void AddOutput_network_person(Output_network_person obj)
    	{
    		obj.NetworkOutput = this;
    	}
   		private System.Collections.Generic.HashSet<Output_network_vehicle> _Output_network_vehicles;
   		
   		[DataMember(EmitDefaultValue=false)]
   		public System.Collections.Generic.HashSet<Output_network_vehicle> Output_network_vehicles
    	{
    		get
    		{
    			if ((this._Output_network_vehicles == null)) 
    			{
    				this._Output_network_vehicles = new System.Collections.Generic.HashSet<Output_network_vehicle>();
    				this.LoadOutput_network_vehicles();
    			}
    			return this._Output_network_vehicles;
    		}
    	}
    	
   		// associations
   		public void AddOutput_network_vehicle(Output_network_vehicle obj)
    	{
    		obj.NetworkOutput = this;
    	}
   		private System.Collections.Generic.HashSet<Output_route_movement_based_person> _Output_route_movement_based_persons;
   		
   		[DataMember(EmitDefaultValue=false)]
   		public System.Collections.Generic.HashSet<Output_route_movement_based_person> Output_route_movement_based_persons
    	{
    		get
    		{
    			if ((this._Output_route_movement_based_persons == null)) 
    			{
    				this._Output_route_movement_based_persons = new System.Collections.Generic.HashSet<Output_route_movement_based_person>();
    				this.LoadOutput_route_movement_based_persons();
    			}
    			return this._Output_route_movement_based_persons;
    		}
    	}
    	
   		// associations
   		public void AddOutput_route_movement_based_person(Output_route_movement_based_person obj)
    	{
    		obj.NetworkOutput = this;
    	}
   		private System.Collections.Generic.HashSet<Output_route_movement_based_vehicle> _Output_route_movement_based_vehicles;
   		
   		[DataMember(EmitDefaultValue=false)]
   		public System.Collections.Generic.HashSet<Output_route_movement_based_vehicle> Output_route_movement_based_vehicles
    	{
    		get
    		{
    			if ((this._Output_route_movement_based_vehicles == null)) 
    			{
    				this._Output_route_movement_based_vehicles = new System.Collections.Generic.HashSet<Output_route_movement_based_vehicle>();
    				this.LoadOutput_route_movement_based_vehicles();
    			}
    			return this._Output_route_movement_based_vehicles;
    		}
    	}
    	
   		// associations
   		public void AddOutput_route_movement_based_vehicle(Output_route_movement_based_vehicle obj)
    	{
    		obj.NetworkOutput = this;
    	}
    	#endregion
    	#region Load Methods
    	/// <summary>
    	/// When Entity is null, the set is left empty. Otherwise the entities already wrapped are
    	/// listed, and a wrapper is made for each entity child not in that list. For example, with
    	/// entity children A, B, C and B already wrapped, wrappers are created for A and C.
    	/// </summary>
    	private void LoadOutput_network_graph_tuples()
    	{
    		if ((this.Entity == null)) 
    		{
    			return ;
    		}
    		// The list of already-wrapped entities uses reference membership via Contains, checked
    		// once per entity child.
    		var currentEntities = this._Output_network_graph_tuples.Select((o => o.Entity)).ToList();
    		// ToList takes a snapshot of the filtered entity children before the loop, so
    		// collection changes made while each new wrapper's NetworkOutput is set do not disturb
    		// the enumeration.
    		foreach (var entity in (from e in this.Entity.Output_network_graph_tuples
    		                        where !currentEntities.Contains(e)
    		                        select e).ToList())
    		{
    			var o = new Output_network_graph_tuple(entity);
    			// The new wrapper is not added to the set here; this assignment is the only link
    			// made to this object.
    			o.NetworkOutput = this;
    		}
    	}
    	
    	/// <summary>
    	/// Same steps as LoadOutput_network_graph_tuples, applied to pedestrian children.
    	/// </summary>
    	private void LoadOutput_network_pedestrians()
    	{
    		if ((this.Entity == null)) 
    		{
    			return ;
    		}
    		var currentEntities = this._Output_network_pedestrians.Select((o => o.Entity)).ToList();
    		foreach (var entity in (from e in this.Entity.Output_network_pedestrians
    		                        where !currentEntities.Contains(e)
    		                        select e).ToList())
    		{
    			var o = new Output_network_pedestrian(entity);
    			o.NetworkOutput = this;
    		}
    	}
    	
    	/// <summary>
    	/// Same steps as LoadOutput_network_graph_tuples, applied to person children.
    	/// </summary>
    	private void LoadOutput_network_persons()
    	{
    		if ((this.Entity == null)) 
    		{
    			return ;
    		}
    		var currentEntities = this._Output_network_persons.Select((o => o.Entity)).ToList();
    		foreach (var entity in (from e in this.Entity.Output_network_persons
    		                        where !currentEntities.Contains(e)
    		                        select e).ToList())
    		{
    			var o = new Output_network_person(entity);
    			o.NetworkOutput = this;
    		}
    	}
    	
    	/// <summary>
    	/// Same steps as LoadOutput_network_graph_tuples, applied to vehicle children.
    	/// </summary>
    	private void LoadOutput_network_vehicles()
    	{
    		if ((this.Entity == null)) 
    		{
    			return ;
    		}
    		var currentEntities = this._Output_network_vehicles.Select((o => o.Entity)).ToList();
    		foreach (var entity in (from e in this.Entity.Output_network_vehicles
    		                        where !currentEntities.Contains(e)
    		                        select e).ToList())
    		{
    			var o = new Output_network_vehicle(entity);
    			o.NetworkOutput = this;
    		}
    	}
    	
    	/// <summary>
    	/// Same steps as LoadOutput_network_graph_tuples, applied to route movement-based person
    	/// children.
    	/// </summary>
    	private void LoadOutput_route_movement_based_persons()
    	{
    		if ((this.Entity == null)) 
    		{
    			return ;
    		}
    		var currentEntities = this._Output_route_movement_based_persons.Select((o => o.Entity)).ToList();
    		foreach (var entity in (from e in this.Entity.Output_route_movement_based_persons
    		                        where !currentEntities.Contains(e)
    		                        select e).ToList())
    		{
    			var o = new Output_route_movement_based_person(entity);
    			o.NetworkOutput = this;
    		}
    	}
    	
    	/// <summary>
    	/// Same steps as LoadOutput_network_graph_tuples, applied to route movement-based vehicle
    	/// children.
    	/// </summary>
    	private void LoadOutput_route_movement_based_vehicles()
    	{
    		if ((this.Entity == null)) 
    		{
    			return ;
    		}
    		var currentEntities = this._Output_route_movement_based_vehicles.Select((o => o.Entity)).ToList();
    		foreach (var entity in (from e in this.Entity.Output_route_movement_based_vehicles
    		                        where !currentEntities.Contains(e)
    		                        select e).ToList())
    		{
    			var o = new Output_route_movement_based_vehicle(entity);
    			o.NetworkOutput = this;
    		}
    	}
    	#endregion
    	#region Initialize
        /// <summary>
        /// The single place Entity is assigned apart from its internal setter; a null or omitted
        /// argument yields a new empty entity.
        /// </summary>
        private void Initialize(Entities.ProjectDB.NetworkOutput entity = null)
        {
            Entity = entity ?? new Entities.ProjectDB.NetworkOutput();
        }
        #endregion
        #region event handling methods
        
        /// <summary>
        /// DataContractSerializer creates the object without running a constructor and calls this
        /// method before it sets any member. Without it, Entity would be null and the first
        /// DataMember setter, which reads Entity, would throw.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        [OnDeserializing]
        public void OnDeserializing(StreamingContext context)
        {
            Initialize();
        }
        #endregion



    }
}
