/*
 * Wraps a ResourcesDB entity of the same name and exposes its columns as change-notifying
 * properties that serialize as a data contract. Each scalar property reads and writes straight
 * through to the inner entity. A setter that gets a different value raises PropertyChanging,
 * writes the entity, then raises PropertyChanged with the property's name. The Model property
 * keeps the wrapper-level owner and the entity-level owner in step, and updates the collections on
 * both the old and the new owner. Initialize creates the entity from both constructors and again
 * before deserialization, so Entity starts non-null before any property is used.
 */
namespace AlroVex.SI.Convert.ResModel.ModelV9
{
	/// <summary>
	/// IsReference makes the serializer keep object identity, so an instance reached from several
	/// places is written once and later references point back to it.
	/// </summary>
	[global::System.Runtime.Serialization.DataContract(IsReference=true)]
	public class Model_MC_merge_param_sitecontroltype : global::System.ComponentModel.INotifyPropertyChanging, global::System.ComponentModel.INotifyPropertyChanged
	{
		/// <summary>
		/// Shared by every PropertyChanging raise, so handlers get an empty property name and
		/// cannot tell which property is about to change.
		/// </summary>
		private static global::System.ComponentModel.PropertyChangingEventArgs emptyChangingEventArgs = new global::System.ComponentModel.PropertyChangingEventArgs(string.Empty);
		#region Private Fields
		[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		private global::AlroVex.SI.Entities.ResourcesDB.Model_MC_merge_param_sitecontroltype _entity;
		[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		private global::System.ComponentModel.PropertyChangingEventHandler _propertyChanging;
		[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		private global::System.ComponentModel.PropertyChangedEventHandler _propertyChanged;
		/// <summary>
		/// Wrapper-level owner; it has no DataMember, so it is not serialized, and only the Model
		/// setter keeps it aligned with Entity.Model.
		/// </summary>
		private global::AlroVex.SI.Convert.ResModel.ModelV9.Model _Model;
		#endregion Private Fields
		#region Construction
		public Model_MC_merge_param_sitecontroltype()
		{
			Initialize();
		}
		/// <summary>
		/// A null entity falls through to Initialize, which then creates a fresh one.
		/// </summary>
		public Model_MC_merge_param_sitecontroltype(global::AlroVex.SI.Entities.ResourcesDB.Model_MC_merge_param_sitecontroltype entity)
		{
			Initialize(entity);
		}
		/// <summary>
		/// Gets or sets the inner entity.
		/// </summary>
		/// <value>The entity.</value>
		[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		internal global::AlroVex.SI.Entities.ResourcesDB.Model_MC_merge_param_sitecontroltype Entity
		{
			get
			{
				return this._entity;
			}
			set
			{
				// Replaces the wrapped entity without raising either event, so bound listeners are
				// not told that every property value may have changed.
				this._entity = value;
			}
		}
		#endregion Construction
		#region ObjectChanged
		/// <summary>
		/// Occurs when the value of any property is changing.
		/// </summary>
		public event global::System.ComponentModel.PropertyChangingEventHandler PropertyChanging
		{
			add
			{
				global::System.ComponentModel.PropertyChangingEventHandler prevHandler;
				global::System.ComponentModel.PropertyChangingEventHandler newHandler;
				// Lock-free subscribe: it builds the combined delegate from a snapshot and
				// publishes it only if no other thread replaced the field in the meantime;
				// otherwise it retries, so concurrent subscriptions do not lose a handler.
				do
				{
					prevHandler = this._propertyChanging;
					newHandler = (global::System.ComponentModel.PropertyChangingEventHandler)global::System.Delegate.Combine(prevHandler, value);
				} while (global::System.Threading.Interlocked.CompareExchange(ref this._propertyChanging, newHandler, prevHandler) != prevHandler);
			}
			remove
			{
				global::System.ComponentModel.PropertyChangingEventHandler prevHandler;
				global::System.ComponentModel.PropertyChangingEventHandler newHandler;
				// Same retry loop for unsubscribing; removing a handler that is not in the list
				// leaves the delegate unchanged.
				do
				{
					prevHandler = this._propertyChanging;
					newHandler = (global::System.ComponentModel.PropertyChangingEventHandler)global::System.Delegate.Remove(prevHandler, value);
				} while (global::System.Threading.Interlocked.CompareExchange(ref this._propertyChanging, newHandler, prevHandler) != prevHandler);
			}
		}
		/// <summary>
		/// Occurs when the value of a property has changed.
		/// </summary>
		public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged
		{
			add
			{
				global::System.ComponentModel.PropertyChangedEventHandler prevHandler;
				global::System.ComponentModel.PropertyChangedEventHandler newHandler;
				do
				{
					prevHandler = this._propertyChanged;
					newHandler = (global::System.ComponentModel.PropertyChangedEventHandler)global::System.Delegate.Combine(prevHandler, value);
				} while (global::System.Threading.Interlocked.CompareExchange(ref this._propertyChanged, newHandler, prevHandler) != prevHandler);
			}
			remove
			{
				global::System.ComponentModel.PropertyChangedEventHandler prevHandler;
				global::System.ComponentModel.PropertyChangedEventHandler newHandler;
				do
				{
					prevHandler = this._propertyChanged;
					newHandler = (global::System.ComponentModel.PropertyChangedEventHandler)global::System.Delegate.Remove(prevHandler, value);
				} while (global::System.Threading.Interlocked.CompareExchange(ref this._propertyChanged, newHandler, prevHandler) != prevHandler);
			}
		}
		/// <summary>
		/// Raises the PropertyChanging event.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			// With no subscribers the field is null and nothing is raised.
			if ((this._propertyChanging != null))
			{
				this._propertyChanging(this, emptyChangingEventArgs);
			}
		}
		/// <summary>
		/// Raises the PropertyChanged event.
		/// </summary>
		/// <param name="propertyName">Name of the property.</param>
		protected virtual void SendPropertyChanged(string propertyName)
		{
			if ((this._propertyChanged != null))
			{
				// Unlike the changing event, each call allocates args carrying the actual property
				// name.
				this._propertyChanged(this, new global::System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}
		#endregion ObjectChanged
		#region T4 partial methods
		/// <summary>
		/// Called without an argument from the default constructor and from deserialization, which
		/// always yields a new empty entity.
		/// </summary>
		private void Initialize(global::AlroVex.SI.Entities.ResourcesDB.Model_MC_merge_param_sitecontroltype entity = null)
		{
			
			
			this.Entity = ((entity != null) ? entity : new global::AlroVex.SI.Entities.ResourcesDB.Model_MC_merge_param_sitecontroltype());
		}
		#endregion T4 partial methods
		#region OnDeserializing
		[global::System.Runtime.Serialization.OnDeserializing()]
		[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
		public void OnDeserializing(global::System.Runtime.Serialization.StreamingContext context)
		{
			// DataContractSerializer does not run constructors, so without this step Entity would
			// be null and the first DataMember setter would throw a NullReferenceException.
			this.Initialize();
		}
		#endregion OnDeserializing
		#region ComplexProperty - Properties with complex types
		#endregion ComplexProperty - Properties with complex types
		#region ScalarProperty - Properties with scalar types
		/// <summary>
		/// Marks this id as the key column for data-annotation consumers.
		/// </summary>
		[global::System.ComponentModel.DataAnnotations.Key()]
		[global::System.Runtime.Serialization.DataMember()]
		public int Model_MC_merge_param_sitecontroltype_id
		{
			get
			{
				return this.Entity.Model_MC_merge_param_sitecontroltype_id;
			}
			set
			{
				// Assigning the value already stored raises no events; for example, setting 5 when
				// the entity holds 5 leaves subscribers untouched.
				if (this.Entity.Model_MC_merge_param_sitecontroltype_id != value)
				{
					this.SendPropertyChanging();
					this.Entity.Model_MC_merge_param_sitecontroltype_id = value;
					this.SendPropertyChanged("Model_MC_merge_param_sitecontroltype_id");
				}
			}
		}
		[global::System.Runtime.Serialization.DataMember()]
		public int Model_id
		{
			get
			{
				return this.Entity.Model_id;
			}
			set
			{
				if (this.Entity.Model_id != value)
				{
					this.SendPropertyChanging();
					this.Entity.Model_id = value;
					this.SendPropertyChanged("Model_id");
				}
			}
		}
		[global::System.Runtime.Serialization.DataMember()]
		public int Sitecontroltype
		{
			get
			{
				return this.Entity.Sitecontroltype;
			}
			set
			{
				if (Entity.Sitecontroltype != value)
				{
					SendPropertyChanging();
					Entity.Sitecontroltype = value;
					SendPropertyChanged("Sitecontroltype");
				}
			}
		}
		[global::System.Runtime.Serialization.DataMember()]
		public int MC_class
		{
			get
			{
				return this.Entity.MC_class;
			}
			set
			{
				// Early-return form of the same guard: equal values skip both events.
				if (Entity.MC_class == value) return;
				SendPropertyChanging();
				Entity.MC_class = value;
				SendPropertyChanged("MC_class");
			}
		}
		[global::System.Runtime.Serialization.DataMember()]
		public int Merge_type
		{
			get
			{
				return this.Entity.Merge_type;
			}
			set
			{
				if (Entity.Merge_type != value)
				{
					SendPropertyChanging();
					Entity.Merge_type = value;
					SendPropertyChanged("Merge_type");
				}
			}
		}
		[global::System.Runtime.Serialization.DataMember()]
		public float Gap_acceptance_factor_shortlane
		{
			get
			{
				return this.Entity.Gap_acceptance_factor_shortlane;
			}
			set
			{
				// Exact float comparison: 0.1f versus 0.10000001f counts as a change, and because
				// NaN never equals NaN, assigning NaN over a stored NaN raises both events every
				// time.
				if (Entity.Gap_acceptance_factor_shortlane != value)
				{
					SendPropertyChanging();
					Entity.Gap_acceptance_factor_shortlane = value;
					SendPropertyChanged("Gap_acceptance_factor_shortlane");
				}
			}
		}
		[global::System.Runtime.Serialization.DataMember()]
		public float Opposing_veh_factor_shortlane
		{
			get
			{
				return this.Entity.Opposing_veh_factor_shortlane;
			}
			set
			{
				if (Entity.Opposing_veh_factor_shortlane != value)
				{
					SendPropertyChanging();
					Entity.Opposing_veh_factor_shortlane = value;
					SendPropertyChanged("Opposing_veh_factor_shortlane");
				}
			}
		}
		[global::System.Runtime.Serialization.DataMember()]
		public float Contlane_cap_shortlane
		{
			get
			{
				return this.Entity.Contlane_cap_shortlane;
			}
			set
			{
				// Same exact-equality guard as the other float properties, written as an early
				// return.
				if (Entity.Contlane_cap_shortlane == value) return;
				SendPropertyChanging();
				Entity.Contlane_cap_shortlane = value;
				SendPropertyChanged("Contlane_cap_shortlane");
			}
		}
		[global::System.Runtime.Serialization.DataMember()]
		public float Gap_acceptance_factor_mergelane
		{
			get
			{
				return this.Entity.Gap_acceptance_factor_mergelane;
			}
			set
			{
				if (Entity.Gap_acceptance_factor_mergelane != value)
				{
					SendPropertyChanging();
					Entity.Gap_acceptance_factor_mergelane = value;
					SendPropertyChanged("Gap_acceptance_factor_mergelane");
				}
			}
		}
		[global::System.Runtime.Serialization.DataMember()]
		public float Opposing_veh_factor_mergelane
		{
			get
			{
				return this.Entity.Opposing_veh_factor_mergelane;
			}
			set
			{
				if (Entity.Opposing_veh_factor_mergelane != value)
				{
					SendPropertyChanging();
					Entity.Opposing_veh_factor_mergelane = value;
					SendPropertyChanged("Opposing_veh_factor_mergelane");
				}
			}
		}
		[global::System.Runtime.Serialization.DataMember()]
		public float Contlane_cap_mergelane
		{
			get
			{
				return this.Entity.Contlane_cap_mergelane;
			}
			set
			{
				if (Entity.Contlane_cap_mergelane == value) return;
				SendPropertyChanging();
				Entity.Contlane_cap_mergelane = value;
				SendPropertyChanged("Contlane_cap_mergelane");
			}
		}
		#endregion ScalarProperty - Properties with scalar types
		#region NavigationProperty - Properties which hold relationships
		/// <summary>
		/// Navigation to the owning Model, kept consistent on both the wrapper graph and the entity
		/// graph.
		/// </summary>
		public global::AlroVex.SI.Convert.ResModel.ModelV9.Model Model
		{
			get
			{
				return this._Model;
			}
			set
			{
				// Reassigning the current owner does nothing and raises no events.
				if ((this._Model != value))
				{
					this.SendPropertyChanging();
					global::AlroVex.SI.Convert.ResModel.ModelV9.Model previousValue = this._Model;
					// Detaches from the old owner first: it clears the entity link, removes the
					// entity from the old owner's entity collection, and clears _Model before
					// removing this wrapper from the old owner's wrapper collection, so Model
					// already reads null while that collection changes.
					if ((previousValue != null))
					{
						this.Entity.Model = null;
						previousValue.Entity.Model_MC_merge_param_sitecontroltypes.Remove(this.Entity);
						this._Model = null;
						previousValue.Model_MC_merge_param_sitecontroltypes.Remove(this);
					}
					this._Model = value;
					if ((value != null))
					{
						// Adds this wrapper to the new owner's wrapper collection before the
						// entity side is checked.
						value.Model_MC_merge_param_sitecontroltypes.Add(this);
						// True when the entity does not yet point at the new owner's entity; only
						// then are the link and the entity collection updated, which stops the
						// entity being added twice when it was already linked.
						bool afterRelationshipAssigned = (this.Entity.Model != value.Entity);
						if (afterRelationshipAssigned)
						{
							this.Entity.Model = value.Entity;
							value.Entity.Model_MC_merge_param_sitecontroltypes.Add(this.Entity);
						}
					}
					// Raised only after both the old and the new owner have been updated, so
					// listeners see a consistent relationship.
					this.SendPropertyChanged("Model");
				}
			}
		}
		#endregion NavigationProperty - Properties which hold relationships
	}
}
