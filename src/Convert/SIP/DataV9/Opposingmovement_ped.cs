/*
 * Wraps a ProjectDB Opposingmovement_ped entity so it can be serialized and bound through
 * change-notifying properties. Each scalar property reads and writes the wrapped entity directly,
 * raising PropertyChanging before and PropertyChanged after a real change. The Movement_vehicle_od
 * reference keeps the wrapper graph and the entity graph in step by unlinking the old parent on
 * both levels before linking the new one. Entity must exist before any property is touched, which
 * the constructors and OnDeserializing ensure through Initialize.
 */
#pragma warning disable 1591

namespace AlroVex.SI.Convert.SIP.DataV9
{
	using System;
	using System.ComponentModel;
	using System.Runtime.Serialization;
	using System.Collections.Generic;

	[DataContract(IsReference = true)]
	public partial class Opposingmovement_ped : INotifyPropertyChanging, INotifyPropertyChanged
	{
		/// <summary>
		/// One shared instance with an empty property name, so PropertyChanging listeners are not
		/// told which property is about to change.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(string.Empty);
		/// <summary>
		/// Holds every scalar value; the wrapper keeps no copies of its own.
		/// </summary>
		private AlroVex.SI.Entities.ProjectDB.Opposingmovement_ped _Opposingmovement_ped;
		/// <summary>
		/// Parent at wrapper level, tracked apart from Entity.Movement_vehicle_od, which is the
		/// parent at entity level.
		/// </summary>
		private Movement_vehicle_od _Movement_vehicle_od;

		public Opposingmovement_ped()
		{
			Initialize();
		}

		/// <summary>
		/// Create an entity for the table: Opposingmovement_ped
		/// </summary>
		public Opposingmovement_ped(AlroVex.SI.Entities.ProjectDB.Opposingmovement_ped entity)
		{
			Initialize(entity);
		}

		internal AlroVex.SI.Entities.ProjectDB.Opposingmovement_ped Entity
		{
			get
			{
				return this._Opposingmovement_ped;
			}
			set
			{
				this._Opposingmovement_ped = value;
			}
		}

		//---------------------------------------------------------
		// Events
		//---------------------------------------------------------
		#region Event handling code
		public event PropertyChangingEventHandler PropertyChanging;
		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void SendPropertyChanging()
		{
			if ((PropertyChanging != null))
			{
				PropertyChanging(this, emptyChangingEventArgs);
			}
		}

		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((PropertyChanged != null))
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		#endregion

		[DataMember]
		[global::System.ComponentModel.DataAnnotations.Key]
		public int Opposingmovement_ped_id
		{
			get { return Entity.Opposingmovement_ped_id; }
			set
			{
				// Assigning an equal value raises no events.
				if ((Entity.Opposingmovement_ped_id != value))
				{
					this.SendPropertyChanging();
					Entity.Opposingmovement_ped_id = value;
					this.SendPropertyChanged("Opposingmovement_ped_id");
				}
			}
		}

		[DataMember]
		public int Opposed_movement_vehicle_od_id
		{
			get { return Entity.Opposed_movement_vehicle_od_id; }
			set
			{
				if ((Entity.Opposed_movement_vehicle_od_id != value))
				{
					this.SendPropertyChanging();
					Entity.Opposed_movement_vehicle_od_id = value;
					this.SendPropertyChanged("Opposed_movement_vehicle_od_id");
				}
			}
		}

		[DataMember]
		public int Opposingmovement_ped_origin
		{
			get { return Entity.Opposingmovement_ped_origin; }
			set
			{
				if ((Entity.Opposingmovement_ped_origin != value))
				{
					this.SendPropertyChanging();
					Entity.Opposingmovement_ped_origin = value;
					this.SendPropertyChanged("Opposingmovement_ped_origin");
				}
			}
		}

		[DataMember]
		public int Opposingmovement_ped_type
		{
			get { return Entity.Opposingmovement_ped_type; }
			set
			{
				if ((Entity.Opposingmovement_ped_type != value))
				{
					this.SendPropertyChanging();
					Entity.Opposingmovement_ped_type = value;
					this.SendPropertyChanged("Opposingmovement_ped_type");
				}
			}
		}

		[DataMember]
		public int Opposingmovement_ped_stage_no
		{
			get { return Entity.Opposingmovement_ped_stage_no; }
			set
			{
				if ((Entity.Opposingmovement_ped_stage_no != value))
				{
					this.SendPropertyChanging();
					Entity.Opposingmovement_ped_stage_no = value;
					this.SendPropertyChanged("Opposingmovement_ped_stage_no");
				}
			}
		}

		[DataMember]
		public bool Opposing
		{
			get { return Entity.Opposing; }
			set
			{
				if ((Entity.Opposing != value))
				{
					this.SendPropertyChanging();
					Entity.Opposing = value;
					this.SendPropertyChanged("Opposing");
				}
			}
		}

		[DataMember]
		public float Proportionopposing
		{
			get { return Entity.Proportionopposing; }
			set
			{
				// NaN never equals itself, so assigning NaN raises both events every time.
				if ((Entity.Proportionopposing != value))
				{
					this.SendPropertyChanging();
					Entity.Proportionopposing = value;
					this.SendPropertyChanged("Proportionopposing");
				}
			}
		}

		public Movement_vehicle_od Movement_vehicle_od
		{
			get
			{
				return this._Movement_vehicle_od;
			}
			set
			{
				if ((_Movement_vehicle_od != value))
				{
					this.SendPropertyChanging();
					Movement_vehicle_od previousValue = this._Movement_vehicle_od;

					// Unlinks the old parent on both levels before the new one is attached, so the
					// row is never listed under two parents.
					if ((previousValue != null))
					{
						Entity.Movement_vehicle_od = null;
						previousValue.Entity.Opposingmovement_peds.Remove(Entity);
						this._Movement_vehicle_od = null;
						previousValue.Opposingmovement_peds.Remove(this);
					}

					this._Movement_vehicle_od = value;

					if ((value != null))
					{
						// Drops any other wrapper over this same entity first, so the parent's set
						// never holds two wrappers for one row.
						value.Opposingmovement_peds.RemoveWhere(o => o.Entity == Entity);
						value.Opposingmovement_peds.Add(this);

						// Links the entities only when they are not already linked, so the entity
						// is not added to the parent's entity collection a second time.
						if ((Entity.Movement_vehicle_od != value.Entity))
						{
							Entity.Movement_vehicle_od = value.Entity;
							value.Entity.Opposingmovement_peds.Add(Entity);
						}
					}

					this.SendPropertyChanged("Movement_vehicle_od");
				}
			}
		}

		private void Initialize(AlroVex.SI.Entities.ProjectDB.Opposingmovement_ped entity = null)
		{
			// A null argument, as from the parameterless constructor, gets a fresh empty entity.
			Entity = entity == null ? new AlroVex.SI.Entities.ProjectDB.Opposingmovement_ped() : entity;
		}

		/// <summary>
		/// DataContractSerializer does not run constructors, so this creates the entity before any
		/// DataMember setter is called; without it the first setter would throw a
		/// NullReferenceException.
		/// </summary>
		[OnDeserializing]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void OnDeserializing(StreamingContext context)
		{
			Initialize();
		}
	}
}
#pragma warning restore 1591
