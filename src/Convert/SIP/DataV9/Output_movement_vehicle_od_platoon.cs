using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Data.Common;
using System.Runtime.Serialization;

using AlroVex.SI.Convert.SIP.DataV9;


namespace AlroVex.SI.Convert.SIP.DataV9
{
	/// <summary>
	/// There are no comments for Output_movement_vehicle_od_platoon in the schema.
	/// </summary>
	[DataContract(IsReference=true)]
	public class Output_movement_vehicle_od_platoon : INotifyPropertyChanging, INotifyPropertyChanged
	{
		/// <summary>
		/// There are no comments for the AlroVex.SI.Convert.SIP.DataV9.Output_movement_vehicle_od_platoon class in the schema.
		/// </summary>
		public Output_movement_vehicle_od_platoon()
		{
			
			Initialize();
			
		}
		
		/// <summary>
		/// There are no comments for the Output_movement_vehicle_od_platoon class in the schema.
		/// </summary>
		public Output_movement_vehicle_od_platoon(AlroVex.SI.Entities.ProjectDB.Output_movement_vehicle_od_platoon entity)
		{
			
			Initialize(entity);
			
		}
		
		#region Entity
		
		internal AlroVex.SI.Entities.ProjectDB.Output_movement_vehicle_od_platoon Entity
		{
			get;			
			set;
			
		}
		
		#endregion
		
		#region INotifyPropertyChanging
				
		/// <summary>
		/// Occurs when a property value is changing.
		/// </summary>
		public event PropertyChangingEventHandler PropertyChanging;
		
		
		/// <summary>
		/// Occurs when a property value has changed.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;
		
		
		/// <summary>
		/// Called when a property values is changing.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			
			if (PropertyChanging != null)
			{
				PropertyChanging(this, emptyChangingEventArgs);
			}
			
		}
		
		
		/// <summary>
		/// Called when a property has changed.
		/// </summary>
		protected virtual void SendPropertyChanged(string propertyName) 
		{
				
			if (PropertyChanged != null) 
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
			
		}
		
		/// <summary>
		/// One shared instance with an empty name serves every changing notification, which tells
		/// listeners that any property may be about to change.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
				
		#endregion
		
		#region Properties
				
		/// <summary>
		/// There are no comments for Output_movement_vehicle_od_platoon_id in the schema.
		/// </summary>		
		[DataMember]
		[global::System.ComponentModel.DataAnnotations.Key]
		public int Output_movement_vehicle_od_platoon_id
		{
			get
			{
				return Entity.Output_movement_vehicle_od_platoon_id;
				
			}			
			set
			{
				
				// Setters raise events only when the value really differs; assigning the same
				// value is silent.
				if (Entity.Output_movement_vehicle_od_platoon_id != value)
				{
					
					SendPropertyChanging();
					Entity.Output_movement_vehicle_od_platoon_id = value;
					SendPropertyChanged("Output_movement_vehicle_od_platoon_id");
					
				}
				
			}					
			
		}
		
		/// <summary>
		/// There are no comments for Output_movement_vehicle_od_id in the schema.
		/// </summary>		
		[DataMember]
		public int Output_movement_vehicle_od_id
		{
			get
			{
				return Entity.Output_movement_vehicle_od_id;
				
			}			
			set
			{
				
				if (Entity.Output_movement_vehicle_od_id != value)
				{
					
					SendPropertyChanging();
					Entity.Output_movement_vehicle_od_id = value;
					SendPropertyChanged("Output_movement_vehicle_od_id");
					
				}
				
			}					
			
		}
		
		/// <summary>
		/// There are no comments for Step in the schema.
		/// </summary>		
		[DataMember]
		public int Step
		{
			get
			{
				return Entity.Step;
				
			}			
			set
			{
				
				if (Entity.Step != value)
				{
					
					SendPropertyChanging();
					Entity.Step = value;
					SendPropertyChanged("Step");
					
				}
				
			}					
			
		}
		
		/// <summary>
		/// There are no comments for Arrival_flow in the schema.
		/// </summary>		
		[DataMember]
		public float Arrival_flow
		{
			get
			{
				return Entity.Arrival_flow;
				
			}			
			set
			{
				
				// Float comparison is exact, so a value differing only in the last bit still
				// counts as a change and raises both events.
				if (Entity.Arrival_flow != value)
				{
					
					SendPropertyChanging();
					Entity.Arrival_flow = value;
					SendPropertyChanged("Arrival_flow");
					
				}
				
			}					
			
		}
		
		/// <summary>
		/// There are no comments for Departure_flow in the schema.
		/// </summary>		
		[DataMember]
		public float Departure_flow
		{
			get
			{
				return Entity.Departure_flow;
				
			}			
			set
			{
				
				if (Entity.Departure_flow != value)
				{
					
					SendPropertyChanging();
					Entity.Departure_flow = value;
					SendPropertyChanged("Departure_flow");
					
				}
				
			}					
			
		}
		
		#endregion
		
		#region Extensions
				
		/// <summary>
		/// Backing field for the parent link; it is not a DataMember, so after deserialization the
		/// parent must be set again by whoever rebuilds the graph.
		/// </summary>
		private Output_movement_vehicle_od _Output_movement_vehicle_od;		
		public Output_movement_vehicle_od Output_movement_vehicle_od
		{
			get
			{
				return _Output_movement_vehicle_od;
			}			
			set
			{
				
				// The reference check stops a repeated assignment of the same parent from raising
				// events or adding this record to the parent's list twice.
				if (_Output_movement_vehicle_od != value)
				{
					
					var current = _Output_movement_vehicle_od;					
					SendPropertyChanging();
					
					// Detaching runs before attaching, so a record moved to a new parent ends up
					// in exactly one parent's list on both the wrapper and the entity side.
					if (current != null)
					{
						
						Entity.Output_movement_vehicle_od = null;
						current.Entity.Output_movement_vehicle_od_platoons.Remove(Entity);
						// Clearing the field before removing this from the old parent's list means
						// any code that list calls back into already sees no parent.
						_Output_movement_vehicle_od = null;												
						current.Output_movement_vehicle_od_platoons.Remove(this);
					}
					
					if (value != null)
					{
						
						_Output_movement_vehicle_od = value;
						value.Output_movement_vehicle_od_platoons.RemoveWhere(o => o.Entity == Entity);
						value.Output_movement_vehicle_od_platoons.Add(this);
						
						// Skips the entity side when it already points at the new parent's entity,
						// for example a wrapper built around a loaded entity, so the entity is not
						// added to that parent's collection a second time.
						if ((Entity.Output_movement_vehicle_od == value.Entity) == false)
						{
							Entity.Output_movement_vehicle_od = value.Entity;
							
							value.Entity.Output_movement_vehicle_od_platoons.Add(Entity);
							
							
						} 
						
					}
					
					SendPropertyChanged("Output_movement_vehicle_od");					
				}
				
			}
		}
		
		#endregion
		
		#region Initialize
		
		/// <summary>
		/// With no argument a fresh entity is created, so Entity is never null after construction.
		/// </summary>
		void Initialize(AlroVex.SI.Entities.ProjectDB.Output_movement_vehicle_od_platoon entity = null)
		{
			
			Entity = (entity == null ? new AlroVex.SI.Entities.ProjectDB.Output_movement_vehicle_od_platoon() : entity);
			
			
		}
		
		#endregion
		
		#region Deserialization
		
		/// <summary>
		/// The serializer does not run constructors, so without this Entity would be null and the
		/// first property read or write would throw.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never), OnDeserializing]
		public void OnDeserializing(System.Runtime.Serialization.StreamingContext context) 
		{
			
			Initialize();
			
		}
		
		#endregion
		
	}

}
