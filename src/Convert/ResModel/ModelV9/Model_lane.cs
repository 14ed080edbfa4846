/*
 * Wraps a ResourcesDB Model_lane entity as a data-contract object that raises change
 * notifications. Each scalar property reads and writes straight through to the wrapped entity,
 * firing PropertyChanging before and PropertyChanged after a write, and only when the value
 * differs. The Model property keeps two parallel links in step: the wrapper lists and the entity
 * collections. Initialize supplies a fresh entity when none is given, including before
 * deserialization fills the data members.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;
using System.Diagnostics;
using System.Linq.Expressions;
using System.Runtime.Serialization;

namespace AlroVex.SI.Convert.ResModel.ModelV9
{
	/// <summary>
	/// IsReference keeps object identity, so one instance referenced twice in a graph deserializes
	/// as one instance.
	/// </summary>
	[global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
	public class Model_lane : global::System.ComponentModel.INotifyPropertyChanging, global::System.ComponentModel.INotifyPropertyChanged
	{
		[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		private global::AlroVex.SI.Entities.ResourcesDB.Model_lane _Entity;
		
		/// <summary>
		/// One shared instance with an empty property name, built in the static constructor and
		/// reused for every PropertyChanging event.
		/// </summary>
		private static global::System.ComponentModel.PropertyChangingEventArgs emptyChangingEventArgs;
		
		private Model _Model;
		
		public Model_lane()
		{
			this.Initialize();
		}
		
		public Model_lane(global::AlroVex.SI.Entities.ResourcesDB.Model_lane entity)
		{
			this.Initialize(entity);
		}
		
		internal global::AlroVex.SI.Entities.ResourcesDB.Model_lane Entity
		{
			get
			{
				return _Entity;
			}
			set
			{
				_Entity = value;
			}
		}
		
		public event global::System.ComponentModel.PropertyChangingEventHandler PropertyChanging;
		public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		
		protected virtual void SendPropertyChanging()
		{
			if (this.PropertyChanging != null)
			{
				// Listeners get the shared empty-name args, so they cannot tell which property is
				// about to change; only PropertyChanged carries the name.
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		protected virtual void SendPropertyChanged(string propertyName)
		{
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new global::System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}
		
		#region Properties
		[global::System.Runtime.Serialization.DataMemberAttribute()]
		[global::System.ComponentModel.DataAnnotations.KeyAttribute()]
		public int Model_lane_id
		{
			get
			{
				return this.Entity.Model_lane_id;
			}
			set
			{
				// Assigning the current value raises neither event.
				if ((this.Entity.Model_lane_id != value))
				{
					this.SendPropertyChanging();
					this.Entity.Model_lane_id = value;
					this.SendPropertyChanged("Model_lane_id");
				}
			}
		}
		
		[global::System.Runtime.Serialization.DataMemberAttribute()]
		public int Model_id
		{
			get
			{
				return this.Entity.Model_id;
			}
			set
			{
				if ((this.Entity.Model_id != value))
				{
					this.SendPropertyChanging();
					this.Entity.Model_id = value;
					this.SendPropertyChanged("Model_id");
				}
			}
		}
		
		[global::System.Runtime.Serialization.DataMemberAttribute()]
		public float Grade
		{
			get
			{
				return this.Entity.Grade;
			}
			set
			{
				// The float comparison is exact, and NaN never equals itself, so assigning NaN
				// over NaN still raises both events.
				if ((this.Entity.Grade != value))
				{
					this.SendPropertyChanging();
					this.Entity.Grade = value;
					this.SendPropertyChanged("Grade");
				}
			}
		}
		
		[global::System.Runtime.Serialization.DataMemberAttribute()]
		public int Curved_lane_type
		{
			get
			{
				return this.Entity.Curved_lane_type;
			}
			set
			{
				if ((this.Entity.Curved_lane_type != value))
				{
					this.SendPropertyChanging();
					this.Entity.Curved_lane_type = value;
					this.SendPropertyChanged("Curved_lane_type");
				}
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
				if ((_Model != value))
				{
					this.SendPropertyChanging();
					Model previousValue = this._Model;
					// Detaches from the old model on both sides: the entity link, the old entity
					// collection and the old wrapper list.
					if ((previousValue != null))
					{
						this.Entity.Model = null;
						previousValue.Entity.Model_lanes.Remove(this.Entity);
						this._Model = null;
						previousValue.Model_lanes.Remove(this);
					}
					this._Model = value;
					if ((value != null))
					{
						value.Model_lanes.Add(this);
						// Skips the entity-side link when the entity already points at the new
						// model's entity, so that collection does not get a duplicate.
						if ((Entity.Model != value.Entity))
						{
							this.Entity.Model = value.Entity;
							value.Entity.Model_lanes.Add(this.Entity);
						}
					}
					this.SendPropertyChanged("Model");
				}
			}
		}
		#endregion
		
		#region Initialize Method
		private void Initialize(global::AlroVex.SI.Entities.ResourcesDB.Model_lane entity= null)
		{
			// A null argument yields a new empty entity, so property access after construction has
			// an entity to read.
			this.Entity = (entity ?? new global::AlroVex.SI.Entities.ResourcesDB.Model_lane());
		}
		#endregion
		
		#region Serialization Handling
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
		[global::System.Runtime.Serialization.OnDeserializingAttribute()]
		public void OnDeserializing(global::System.Runtime.Serialization.StreamingContext context)
		{
			// DataContractSerializer does not run constructors, so this creates the entity before
			// the data member setters write through to it.
			this.Initialize();
		}
		#endregion
		
		static Model_lane()
		{
			emptyChangingEventArgs = new global::System.ComponentModel.PropertyChangingEventArgs(String.Empty);
		}
	}
}
