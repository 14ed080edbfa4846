/*
 * Wraps a resources-database entity so its fields can be data-contract serialized and observed
 * through change events. Every scalar property reads and writes straight through to the wrapped
 * entity, raising a changing event before the write and a changed event after it. The Model
 * property links this wrapper to a parent Model, keeping the wrapper collections and the entity
 * collections in step. A new blank entity is supplied by the parameterless constructor and before
 * deserialization, so Entity is set before any property is used.
 */
using AlroVex.SI.Convert.ResModel.ModelV9;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Model_movement_vehicle_od_awscEntity = AlroVex.SI.Entities.ResourcesDB.Model_movement_vehicle_od_awsc;
using AlroVex.SI.Entities.ResourcesDB;
namespace AlroVex.SI.Convert.ResModel.ModelV9
{
	/// <summary>
	/// IsReference=true makes the serializer keep object identity, so an object reached twice in
	/// the graph is written once and restored as the same instance.
	/// </summary>
	[DataContract(IsReference=true)]
	public class Model_movement_vehicle_od_awsc : INotifyPropertyChanging, INotifyPropertyChanged
	{
		/// <summary>
		/// One shared instance with an empty property name, created in the static constructor;
		/// every changing notification passes it, so listeners are not told which property is about
		/// to change.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs;

		/// <summary>
		/// Parent wrapper; it has no DataMember, so it is not serialized and starts null after
		/// deserialization.
		/// </summary>
		private Model _Model;

		[Key]
		[DataMember]
		public int Model_movement_vehicle_od_awsc_id
		{
			get
			{
				return Entity.Model_movement_vehicle_od_awsc_id;
			}
			set
			{
				// Assigning an equal value raises no events; otherwise the changing event fires
				// before the entity is written and the changed event after.
				if (Entity.Model_movement_vehicle_od_awsc_id != value)
				{
					SendPropertyChanging();
					Entity.Model_movement_vehicle_od_awsc_id = value;
					SendPropertyChanged("Model_movement_vehicle_od_awsc_id");
				}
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
				if (Entity.Model_id != value)
				{
					SendPropertyChanging();
					Entity.Model_id = value;
					SendPropertyChanged("Model_id");
				}
			}
		}

		[DataMember]
		public int Local_dest
		{
			get
			{
				return Entity.Local_dest;
			}
			set
			{
				if (Entity.Local_dest != value)
				{
					SendPropertyChanging();
					Entity.Local_dest = value;
					SendPropertyChanged("Local_dest");
				}
			}
		}

		[DataMember]
		public bool Practical_degree_of_saturation_user
		{
			get
			{
				return Entity.Practical_degree_of_saturation_user;
			}
			set
			{
				if (Entity.Practical_degree_of_saturation_user != value)
				{
					SendPropertyChanging();
					Entity.Practical_degree_of_saturation_user = value;
					SendPropertyChanged("Practical_degree_of_saturation_user");
				}
			}
		}

		[DataMember]
		public float Practical_degree_of_saturation
		{
			get
			{
				return Entity.Practical_degree_of_saturation;
			}
			set
			{
				// Exact float equality: any difference counts as a change, and NaN never equals
				// itself, so assigning NaN raises both events every time.
				if (!(Entity.Practical_degree_of_saturation == value))
				{
					SendPropertyChanging();
					Entity.Practical_degree_of_saturation = value;
					SendPropertyChanged("Practical_degree_of_saturation");
				}
			}
		}

		public Model Model
		{
			get
			{
				return _Model;
			}
			set
			{
				// Casting to object forces a reference comparison, so only a different instance,
				// or null versus non-null, counts as a change.
				if ((object)_Model != (object)value)
				{
					SendPropertyChanging();
					Model previousValue = _Model;
					if (previousValue != null)
					{
						// Detaches from the old parent on both layers, entity and wrapper, before
						// the new parent is attached, so neither old collection keeps this item.
						Entity.Model = null;
						previousValue.Entity.Model_movement_vehicle_od_awscs.Remove(Entity);
						_Model = null;
						previousValue.Model_movement_vehicle_od_awscs.Remove(this);
					}
					_Model = value;
					if (value != null)
					{
						value.Model_movement_vehicle_od_awscs.Add(this);
						// Skipping an entity that already points at the new parent's entity avoids
						// adding it to that entity collection twice.
						if (Entity.Model != value.Entity)
						{
							Entity.Model = value.Entity;
							value.Entity.Model_movement_vehicle_od_awscs.Add(Entity);
						}
					}
					SendPropertyChanged("Model");
				}
			}
		}

		internal Model_movement_vehicle_od_awscEntity Entity
		{
			get;
			set;
		}

		public event PropertyChangingEventHandler PropertyChanging;
		public event PropertyChangedEventHandler PropertyChanged;

		public Model_movement_vehicle_od_awsc()
		{
			Initialize(null);
		}

		public Model_movement_vehicle_od_awsc(Model_movement_vehicle_od_awscEntity entity)
		{
			Initialize(entity);
		}

		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}

		protected virtual void SendPropertyChanged(string propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		private void Initialize(Model_movement_vehicle_od_awscEntity entity = null)
		{
			// A null argument gives a fresh entity, so Entity is never null after construction.
			Entity = entity ?? (new Model_movement_vehicle_od_awscEntity());
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		[OnDeserializing]
		public void OnDeserializing(StreamingContext context)
		{
			// Deserialization does not run constructors, so without this the data members would be
			// written into a null Entity.
			Initialize(null);
		}

		static Model_movement_vehicle_od_awsc()
		{
			emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		}
	}
}
