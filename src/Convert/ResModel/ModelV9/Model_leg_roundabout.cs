/*
 * Wraps a ResourcesDB.Model_leg_roundabout entity and exposes each of its columns as a
 * data-contract property that reads and writes directly through to that entity. Each setter
 * compares the new value with the stored one, and only on a real change raises PropertyChanging,
 * writes the value, then raises PropertyChanged. The Model property keeps the parent link
 * consistent on two layers at once: the wrapper collections and the underlying entity collections.
 * A backing entity is created by the constructors and again before data-contract deserialization,
 * so property accessors can assume Entity is set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using ResourcesDB = AlroVex.SI.Entities.ResourcesDB;

namespace AlroVex.SI.Convert.ResModel.ModelV9
{
	/// <summary>
	/// Entity Type: Model_leg_roundabout
	/// </summary>
	[DataContract(IsReference = true)]
	public class Model_leg_roundabout : INotifyPropertyChanging, INotifyPropertyChanged
	{
		#region Static Fields
		/// <summary>
		/// One instance is reused for every PropertyChanging raise, which avoids an allocation per
		/// set. Because of this, handlers are not told which property is about to change, unlike
		/// PropertyChanged, which names the property.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		#endregion
		#region Fields
		/// <summary>
		/// Backing store for every scalar property, so it must be non-null before any of them is
		/// read or written. The attribute hides the field from debugger variable views.
		/// </summary>
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private ResourcesDB.Model_leg_roundabout _entity;
		#endregion

		#region Events
		/// <summary>
		/// Invocation list for PropertyChanging. It is replaced only through the compare-and-swap
		/// accessors below and is null when nobody is subscribed.
		/// </summary>
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private PropertyChangingEventHandler _propertyChanging;

		/// <summary>
		/// Invocation list for PropertyChanged, managed the same way as the PropertyChanging field.
		/// </summary>
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private PropertyChangedEventHandler _propertyChanged;
		#endregion
		#region Constructors
		/// <summary>
		/// Starts with a fresh, empty backing entity through Initialize.
		/// </summary>
		public Model_leg_roundabout()
		{ 
			Initialize();
		}

		/// <summary>
		/// Wraps an existing entity without copying it, so writes through this wrapper change that
		/// entity. Passing null falls back to a new entity through Initialize.
		/// </summary>
		public Model_leg_roundabout(ResourcesDB.Model_leg_roundabout entity)
		{ 
			Initialize(entity);
		}
		#endregion
		#region Entity
		/// <summary>
		/// Internal so related wrappers can reach the backing entity, as the Model setter does
		/// through value.Entity. Assigning it swaps the whole backing store without raising any
		/// change events. Assigning null makes every property accessor throw
		/// NullReferenceException.
		/// </summary>
		internal ResourcesDB.Model_leg_roundabout Entity
		{
			get 
			{ 
				return _entity;
			}
			set
			{ 
				_entity = value;
			}
		}
		#endregion

		#region PropertyChanging Event
		public event PropertyChangingEventHandler PropertyChanging
		{
			add 
			{
				// Lock-free subscribe: take a snapshot, build a new combined delegate from it, and
				// publish only if the field still holds the snapshot. If another thread changed
				// the field in between, CompareExchange returns that newer list and the loop
				// retries with it, so a concurrent subscription is not lost.
				PropertyChangingEventHandler current = _propertyChanging;
				PropertyChangingEventHandler original;
				do
				{
					original = current;
					PropertyChangingEventHandler v = (PropertyChangingEventHandler)Delegate.Combine(original, value);
					current = System.Threading.Interlocked.CompareExchange(ref _propertyChanging, v, original);
				}
				while (current != original);
			}
			remove 
			{
				// Same compare-and-swap loop for unsubscribe. Delegate.Remove yields null once the
				// last handler is gone, so the field returns to its "no subscribers" state.
				PropertyChangingEventHandler current = _propertyChanging;
				PropertyChangingEventHandler original;
				do
				{
					original = current;
					PropertyChangingEventHandler v = (PropertyChangingEventHandler)Delegate.Remove(original, value);
					current = System.Threading.Interlocked.CompareExchange(ref _propertyChanging, v, original);
				}
				while (current != original);
			}
		}
		#endregion
		#region SendPropertyChanging Method
		protected virtual void SendPropertyChanging()
		{
			// Skips raising when there are no handlers, which also avoids invoking a null
			// delegate.
			if ((_propertyChanging != null))
			{
				_propertyChanging(this, emptyChangingEventArgs);
			}
		}
		#endregion

		#region PropertyChanged Event
		public event PropertyChangedEventHandler PropertyChanged
		{
			add 
			{
				// Mirrors the PropertyChanging add accessor for the PropertyChanged list.
				PropertyChangedEventHandler current = _propertyChanged;
				PropertyChangedEventHandler original;
				do
				{
					original = current;
					PropertyChangedEventHandler v = (PropertyChangedEventHandler)Delegate.Combine(original, value);
					current = System.Threading.Interlocked.CompareExchange(ref _propertyChanged, v, original);
				}
				while (current != original);
			}
			remove 
			{
				// Mirrors the PropertyChanging remove accessor for the PropertyChanged list.
				PropertyChangedEventHandler current = _propertyChanged;
				PropertyChangedEventHandler original;
				do
				{
					original = current;
					PropertyChangedEventHandler v = (PropertyChangedEventHandler)Delegate.Remove(original, value);
					current = System.Threading.Interlocked.CompareExchange(ref _propertyChanged, v, original);
				}
				while (current != original);
			}
		}
		#endregion
		#region SendPropertyChanged Method
		/// <summary>
		/// Allocates new event args on each call so that each notification carries the name of the
		/// property that changed.
		/// </summary>
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((_propertyChanged != null))
			{
				_propertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		#endregion

		#region Model_leg_roundabout_id
		/// <summary>
		/// Marked as the key. Like every scalar property here, its setter raises both events around
		/// the write only when the value actually differs.
		/// </summary>
		[global::System.ComponentModel.DataAnnotations.Key()]
		[global::System.Runtime.Serialization.DataMember]
		public int Model_leg_roundabout_id
		{
			get 
			{ 
				return Entity.Model_leg_roundabout_id;
			}
			set
			{ 
				// Example: if the entity already holds 7, assigning 7 raises nothing and writes
				// nothing. Assigning 8 raises PropertyChanging, stores 8, then raises
				// PropertyChanged with "Model_leg_roundabout_id".
				if ((Entity.Model_leg_roundabout_id != value))
				{ 
					SendPropertyChanging();
					Entity.Model_leg_roundabout_id = value;
					SendPropertyChanged("Model_leg_roundabout_id");
				}
			}
		}
		#endregion

		#region Model_id
		/// <summary>
		/// Plain int column stored independently of the Model navigation property below. The Model
		/// setter changes Entity.Model, not this value.
		/// </summary>
		[global::System.Runtime.Serialization.DataMember]
		public int Model_id
		{
			get 
			{ 
				return Entity.Model_id;
			}
			set
			{ 
				if ((Entity.Model_id != value))
				{ 
												SendPropertyChanging();
					Entity.Model_id = value;
					SendPropertyChanged("Model_id");
				}
			}
		}
		#endregion

		#region Num_entry_lanes
		[global::System.Runtime.Serialization.DataMember]
		public int Num_entry_lanes
		{
			get 
			{ 
				return Entity.Num_entry_lanes;
			}
			set
			{ 
				if ((Entity.Num_entry_lanes != value))
				{ 
					SendPropertyChanging();
					Entity.Num_entry_lanes = value;
					SendPropertyChanged("Num_entry_lanes");
				}
			}
		}
		#endregion

		#region Num_circulating_lanes
		[global::System.Runtime.Serialization.DataMember]
		public int Num_circulating_lanes
		{
			get 
			{ 
				return Entity.Num_circulating_lanes;
			}
			set
			{ 
				if ((Entity.Num_circulating_lanes != value))
				{ 
					SendPropertyChanging();
					Entity.Num_circulating_lanes = value;
					SendPropertyChanged("Num_circulating_lanes");
				}
			}
		}
		#endregion

		#region Num_downstream_circulating_lanes_user
		/// <summary>
		/// The _user flags in this class are separate columns from the values they sit beside.
		/// Nothing in this wrapper updates a flag when its paired value changes, or the reverse.
		/// </summary>
		[global::System.Runtime.Serialization.DataMember]
		public bool Num_downstream_circulating_lanes_user
		{
			get 
			{ 
				return Entity.Num_downstream_circulating_lanes_user;
			}
			set
			{ 
				if ((Entity.Num_downstream_circulating_lanes_user != value))
				{ 
					SendPropertyChanging();
					Entity.Num_downstream_circulating_lanes_user = value;
					SendPropertyChanged("Num_downstream_circulating_lanes_user");
				}
			}
		}
		#endregion

		#region Num_downstream_circulating_lanes
		[global::System.Runtime.Serialization.DataMember]
		public int Num_downstream_circulating_lanes
		{
			get 
			{ 
				return Entity.Num_downstream_circulating_lanes;
			}
			set
			{ 
				if ((Entity.Num_downstream_circulating_lanes != value))
				{ 
					SendPropertyChanging();
					Entity.Num_downstream_circulating_lanes = value;
					SendPropertyChanged("Num_downstream_circulating_lanes");
				}
			}
		}
		#endregion

		#region Circulating_width
		/// <summary>
		/// Float setters use !=, so a stored NaN never equals an incoming NaN. Assigning NaN over
		/// NaN therefore still raises both events and rewrites the value, while 0.0 and -0.0
		/// compare equal and raise nothing.
		/// </summary>
		[global::System.Runtime.Serialization.DataMember]
		public float Circulating_width
		{
			get 
			{ 
				return Entity.Circulating_width;
			}
			set
			{ 
				if ((Entity.Circulating_width != value))
				{ 
					SendPropertyChanging();
					Entity.Circulating_width = value;
					SendPropertyChanged("Circulating_width");
				}
			}
		}
		#endregion

		#region Island_diameter
		[global::System.Runtime.Serialization.DataMember]
		public float Island_diameter
		{
			get 
			{ 
				return Entity.Island_diameter;
			}
			set
			{ 
				if ((Entity.Island_diameter != value))
				{ 
					SendPropertyChanging();
					Entity.Island_diameter = value;
					SendPropertyChanged("Island_diameter");
				}
			}
		}
		#endregion

		#region Inscribed_diameter_user
		[global::System.Runtime.Serialization.DataMember]
		public bool Inscribed_diameter_user
		{
			get 
			{ 
				return Entity.Inscribed_diameter_user;
			}
			set
			{ 
				if ((Entity.Inscribed_diameter_user != value))
				{ 
					SendPropertyChanging();
					Entity.Inscribed_diameter_user = value;
					SendPropertyChanged("Inscribed_diameter_user");
				}
			}
		}
		#endregion

		#region Inscribed_diameter
		[global::System.Runtime.Serialization.DataMember]
		public float Inscribed_diameter
		{
			get 
			{ 
				return Entity.Inscribed_diameter;
			}
			set
			{ 
				if ((Entity.Inscribed_diameter != value))
				{ 
					SendPropertyChanging();
					Entity.Inscribed_diameter = value;
					SendPropertyChanged("Inscribed_diameter");
				}
			}
		}
		#endregion

		#region Entry_radius_user
		[global::System.Runtime.Serialization.DataMember]
		public bool Entry_radius_user
		{
			get 
			{ 
				return Entity.Entry_radius_user;
			}
			set
			{ 
				if ((Entity.Entry_radius_user != value))
				{ 
										SendPropertyChanging();
					Entity.Entry_radius_user = value;
					SendPropertyChanged("Entry_radius_user");
				}
			}
		}
		#endregion

		#region Entry_radius
		[global::System.Runtime.Serialization.DataMember]
		public float Entry_radius
		{
			get 
			{ 
				return Entity.Entry_radius;
			}
			set
			{ 
				if ((Entity.Entry_radius != value))
				{ 
					SendPropertyChanging();
					Entity.Entry_radius = value;
					SendPropertyChanged("Entry_radius");
				}
			}
		}
		#endregion

		#region Entry_angle
		[global::System.Runtime.Serialization.DataMember]
		public float Entry_angle
		{
			get 
			{ 
				return Entity.Entry_angle;
			}
			set
			{ 
				if ((Entity.Entry_angle != value))
				{ 
					SendPropertyChanging();
					Entity.Entry_angle = value;
					SendPropertyChanged("Entry_angle");
				}
			}
		}
		#endregion

		#region Is_giveway_to_nearest_only
		[global::System.Runtime.Serialization.DataMember]
		public bool Is_giveway_to_nearest_only
		{
			get 
			{ 
				return Entity.Is_giveway_to_nearest_only;
			}
			set
			{ 
				if ((Entity.Is_giveway_to_nearest_only != value))
				{ 
					SendPropertyChanging();
					Entity.Is_giveway_to_nearest_only = value;
					SendPropertyChanged("Is_giveway_to_nearest_only");
				}
			}
		}
		#endregion

		#region Is_raindrop_design
		[global::System.Runtime.Serialization.DataMember]
		public bool Is_raindrop_design
		{
			get 
			{ 
				return Entity.Is_raindrop_design;
			}
			set
			{ 
				if ((Entity.Is_raindrop_design != value))
				{ 
					SendPropertyChanging();
					Entity.Is_raindrop_design = value;
					SendPropertyChanged("Is_raindrop_design");
				}
			}
		}
		#endregion

		#region Is_turbo_island
		[global::System.Runtime.Serialization.DataMember]
		public bool Is_turbo_island
		{
			get 
			{ 
				return Entity.Is_turbo_island;
			}
			set
			{ 
				if ((Entity.Is_turbo_island != value))
				{ 
					SendPropertyChanging();
					Entity.Is_turbo_island = value;
					SendPropertyChanged("Is_turbo_island");
				}
			}
		}
		#endregion

		#region Circulating_transition_line
		[global::System.Runtime.Serialization.DataMember]
		public bool Circulating_transition_line
		{
			get 
			{ 
				return Entity.Circulating_transition_line;
			}
			set
			{ 
				if ((Entity.Circulating_transition_line != value))
				{ 
					SendPropertyChanging();
					Entity.Circulating_transition_line = value;
					SendPropertyChanged("Circulating_transition_line");
				}
			}
		}
		#endregion

		#region Environment_factor_user
		[global::System.Runtime.Serialization.DataMember]
		public bool Environment_factor_user
		{
			get 
			{ 
				return Entity.Environment_factor_user;
			}
			set
			{ 
				if ((Entity.Environment_factor_user != value))
				{ 
					SendPropertyChanging();
					Entity.Environment_factor_user = value;
					SendPropertyChanged("Environment_factor_user");
				}
			}
		}
		#endregion

		#region Environment_factor
		[global::System.Runtime.Serialization.DataMember]
		public float Environment_factor
		{
			get 
			{ 
				return Entity.Environment_factor;
			}
			set
			{ 
				if ((Entity.Environment_factor != value))
				{ 
					SendPropertyChanging();
					Entity.Environment_factor = value;
					SendPropertyChanged("Environment_factor");
				}
			}
		}
		#endregion

		#region Entry_circ_adj_user
		[global::System.Runtime.Serialization.DataMember]
		public bool Entry_circ_adj_user
		{
			get 
			{ 
				return Entity.Entry_circ_adj_user;
			}
			set
			{ 
				if ((Entity.Entry_circ_adj_user != value))
				{ 
					SendPropertyChanging();
					Entity.Entry_circ_adj_user = value;
					SendPropertyChanged("Entry_circ_adj_user");
				}
			}
		}
		#endregion

		#region Entry_circ_adj
		/// <summary>
		/// Unlike most of the other non-flag values paired with a _user flag, this one is an int,
		/// so it compares exactly.
		/// </summary>
		[global::System.Runtime.Serialization.DataMember]
		public int Entry_circ_adj
		{
			get 
			{ 
				return Entity.Entry_circ_adj;
			}
			set
			{ 
				if ((Entity.Entry_circ_adj != value))
				{ 
					SendPropertyChanging();
					Entity.Entry_circ_adj = value;
					SendPropertyChanged("Entry_circ_adj");
				}
			}
		}
		#endregion

		#region App_half_width
		[global::System.Runtime.Serialization.DataMember]
		public float App_half_width
		{
			get 
			{ 
								return Entity.App_half_width;
			}
			set
			{ 
				if ((Entity.App_half_width != value))
				{ 
					SendPropertyChanging();
					Entity.App_half_width = value;
					SendPropertyChanged("App_half_width");
				}
			}
		}
		#endregion

		#region Flare_length
		[global::System.Runtime.Serialization.DataMember]
		public float Flare_length
		{
			get 
			{ 
				return Entity.Flare_length;
			}
			set
			{ 
				if ((Entity.Flare_length != value))
				{ 
					SendPropertyChanging();
					Entity.Flare_length = value;
					SendPropertyChanged("Flare_length");
				}
			}
		}
		#endregion

		#region Capacity_at_zero_flow_user
		[global::System.Runtime.Serialization.DataMember]
		public bool Capacity_at_zero_flow_user
		{
			get 
			{ 
				return Entity.Capacity_at_zero_flow_user;
			}
			set
			{ 
				if ((Entity.Capacity_at_zero_flow_user != value))
				{ 
					SendPropertyChanging();
					Entity.Capacity_at_zero_flow_user = value;
					SendPropertyChanged("Capacity_at_zero_flow_user");
				}
			}
		}
		#endregion

		#region Capacity_at_zero_flow
		[global::System.Runtime.Serialization.DataMember]
		public float Capacity_at_zero_flow
		{
			get 
			{ 
				return Entity.Capacity_at_zero_flow;
			}
			set
			{ 
				if ((Entity.Capacity_at_zero_flow != value))
				{ 
					SendPropertyChanging();
					Entity.Capacity_at_zero_flow = value;
					SendPropertyChanged("Capacity_at_zero_flow");
				}
			}
		}
		#endregion

		#region Grade_separated
		[global::System.Runtime.Serialization.DataMember]
		public bool Grade_separated
		{
			get 
			{ 
				return Entity.Grade_separated;
			}
			set
			{ 
								if ((Entity.Grade_separated != value))
				{ 
					SendPropertyChanging();
					Entity.Grade_separated = value;
					SendPropertyChanged("Grade_separated");
				}
			}
		}
		#endregion

		#region Dominantlane_totalvolume_percent_twolanes_user
		[global::System.Runtime.Serialization.DataMember]
		public bool Dominantlane_totalvolume_percent_twolanes_user
		{
			get 
			{ 
				return Entity.Dominantlane_totalvolume_percent_twolanes_user;
			}
			set
			{ 
				if ((Entity.Dominantlane_totalvolume_percent_twolanes_user != value))
				{ 
					SendPropertyChanging();
					Entity.Dominantlane_totalvolume_percent_twolanes_user = value;
					SendPropertyChanged("Dominantlane_totalvolume_percent_twolanes_user");
				}
			}
		}
		#endregion

		#region Dominantlane_totalvolume_percent_twolanes
		[global::System.Runtime.Serialization.DataMember]
		public float Dominantlane_totalvolume_percent_twolanes
		{
			get 
			{ 
				return Entity.Dominantlane_totalvolume_percent_twolanes;
			}
			set
			{ 
				if ((Entity.Dominantlane_totalvolume_percent_twolanes != value))
				{ 
					SendPropertyChanging();
					Entity.Dominantlane_totalvolume_percent_twolanes = value;
					SendPropertyChanged("Dominantlane_totalvolume_percent_twolanes");
				}
			}
		}
		#endregion

		#region Dominantlane_totalvolume_percent_greatertwolanes_user
		[global::System.Runtime.Serialization.DataMember]
		public bool Dominantlane_totalvolume_percent_greatertwolanes_user
		{
			get 
			{ 
				return Entity.Dominantlane_totalvolume_percent_greatertwolanes_user;
			}
			set
			{ 
				if ((Entity.Dominantlane_totalvolume_percent_greatertwolanes_user != value))
				{ 
					SendPropertyChanging();
					Entity.Dominantlane_totalvolume_percent_greatertwolanes_user = value;
					SendPropertyChanged("Dominantlane_totalvolume_percent_greatertwolanes_user");
				}
			}
		}
		#endregion

		#region Dominantlane_totalvolume_percent_greatertwolanes
		[global::System.Runtime.Serialization.DataMember]
		public float Dominantlane_totalvolume_percent_greatertwolanes
		{
			get 
			{ 
				return Entity.Dominantlane_totalvolume_percent_greatertwolanes;
			}
			set
			{ 
				if ((Entity.Dominantlane_totalvolume_percent_greatertwolanes != value))
				{ 
					SendPropertyChanging();
					Entity.Dominantlane_totalvolume_percent_greatertwolanes = value;
					SendPropertyChanged("Dominantlane_totalvolume_percent_greatertwolanes");
				}
			}
		}
		#endregion

		#region Model
		/// <summary>
		/// Wrapper-level parent reference, kept separately from Entity.Model. The Model setter
		/// updates both together.
		/// </summary>
		private Model _Model;

		public Model Model
		{
			get 
			{ 
				return _Model;
			}
			set
			{ 
				if ((_Model != value))
				{ 
					SendPropertyChanging();
					// Detaches from the old parent first: clear the entity's parent, remove the
					// entity from the old parent entity's collection, clear _Model, then remove
					// this wrapper from the old parent wrapper's collection. Because _Model is
					// cleared before that last removal, if the removal sets Model to null again,
					// the inequality guard finds nothing to change.
					Model tempModel = _Model;
					if ((tempModel != null))
					{ 
						Entity.Model = null;
						tempModel.Entity.Model_leg_roundabouts.Remove(Entity);
						_Model = null;
						tempModel.Model_leg_roundabouts.Remove(this);
					}
					// Stored before the collection Add below, so code reacting to that Add already
					// sees the new parent here.
					_Model = value;
					// A null value stops after detaching, leaving both the wrapper and the entity
					// with no parent.
					if ((value != null))
					{ 
						value.Model_leg_roundabouts.Add(this);
						// Skips the entity-level link when the entity already points at the new
						// parent's entity, for example an entity that arrived with its parent set.
						// This keeps the entity from being added to that parent's collection a
						// second time.
						if ((Entity.Model != value.Entity))
						{ 
							Entity.Model = value.Entity;
							value.Entity.Model_leg_roundabouts.Add(Entity);
						}
					}
					// Raised only after both layers are updated, so PropertyChanged handlers see a
					// consistent parent on both the wrapper and the entity.
					SendPropertyChanged("Model");
				}
			}
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// The optional parameter lets the constructor, the parameterless path and deserialization
		/// share one routine. The ?? operator replaces null with a brand-new entity.
		/// </summary>
		private void Initialize(ResourcesDB.Model_leg_roundabout entity = null)
		{ 
			this.Entity = entity ?? new ResourcesDB.Model_leg_roundabout();
		}
		#endregion

		#region OnDeserializing
		/// <summary>
		/// DataContractSerializer does not run constructors, so without this hook Entity would
		/// still be null when the first DataMember setter runs during deserialization, and that
		/// setter would throw. The hook runs before members are populated, and it is hidden from
		/// editor completion.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[OnDeserializing()]
		public void OnDeserializing(StreamingContext context)
		{
			Initialize();
		}
		#endregion
	}
}
