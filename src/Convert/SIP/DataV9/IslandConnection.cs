/*
 * Wraps a ProjectDB IslandConnection entity so that its key and two island ids can be serialized
 * as data-contract members and raise change events. Every scalar getter and setter reads or writes
 * the wrapped entity directly. The two navigation setters keep the wrapper's island link and the
 * entity's island link in step, along with each island's collections of connections.
 */
using AlroVex.SI.Entities.ProjectDB;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;

namespace AlroVex.SI.Convert.SIP.DataV9
{
	[DataContract(IsReference = true)]
	public class IslandConnection : INotifyPropertyChanging, INotifyPropertyChanged
	{
		/// <summary>
		/// One shared instance with an empty property name is sent for every changing event, so
		/// handlers cannot tell which property is about to change.
		/// </summary>
		static readonly PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
    
	    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal AlroVex.SI.Entities.ProjectDB.IslandConnection Entity{ get; set; }
	
		#region INotifyPropertyChanging

		public event PropertyChangingEventHandler PropertyChanging;

		protected virtual void SendPropertyChanging() 
		{
			if ((PropertyChanging != null))
			{
				PropertyChanging(this, emptyChangingEventArgs);
			}
		}

		#endregion
    
		#region INotifyPropertyChanged

		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((PropertyChanged != null))
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		#endregion

		#region Default ctor, initialize and property change handling

		public IslandConnection()
		{	
			Initialize();
		}
		
		public IslandConnection(AlroVex.SI.Entities.ProjectDB.IslandConnection entity)
		{
			Initialize(entity);
		}
		
		private void Initialize(AlroVex.SI.Entities.ProjectDB.IslandConnection entity = null)
		{
			// A null argument creates a new entity, so Entity is never null after construction;
			// all property accessors depend on that.
			Entity = entity ?? new AlroVex.SI.Entities.ProjectDB.IslandConnection();
		}
	
		[EditorBrowsable(EditorBrowsableState.Never)]
		[OnDeserializing]
		public void OnDeserializing(StreamingContext context)
		{
			// Deserialization does not run the constructors, so Entity must be created here before
			// the DataMember setters write into it.
			Initialize(null);
		}

		#endregion

		#region Scalar properties
		
		[DataMember]
		[Key]
		public int IslandConnection_id
		{
			get
			{
				return (Entity.IslandConnection_id);
			}	
			
			set
			{
				// Assigning the current value does nothing and raises no events.
				if(Entity.IslandConnection_id != value)
				{
					SendPropertyChanging();
					Entity.IslandConnection_id = value;
					SendPropertyChanged("IslandConnection_id");

				}
			}
		}
  	
		[DataMember]
		public int Island1_id
		{
			get
			{
				return (Entity.Island1_id);
			}	
			
			set
			{
				if(Entity.Island1_id != value)
				{
					SendPropertyChanging();
					Entity.Island1_id = value;
					SendPropertyChanged("Island1_id");

				}
			}
		}
  	
		[DataMember]
		public Nullable<int> Island2_id
		{
			get
			{
				return (Entity.Island2_id);
			}	
			
			set
			{
				// Lifted comparison: null against null counts as equal, so setting null twice
				// raises no events.
				if(Entity.Island2_id != value)
				{
					SendPropertyChanging();
					Entity.Island2_id = value;
					SendPropertyChanged("Island2_id");

				}
			}
		}
  
		#endregion
		
		#region Navigation Properties
	    
		private Island _Island2;
		
		public Island Island2
		{
			get
			{
				return _Island2;
			}
			set
			{
				if (!object.ReferenceEquals(_Island2, value))
				{
					SendPropertyChanging();
					// Only the entity-side IslandConnection2s collection of the previous island is
					// updated; no wrapper-level collection is changed.
					if (_Island2 != null)
					{
						Entity.Island2 = null;
						_Island2.Entity.IslandConnection2s.Remove(Entity);
					}

					_Island2 = value;
					if (value != null)
					{
						// If the entity already points at the new island's entity, the add is
						// skipped, so IslandConnection2s gets no duplicate.
						if (!object.ReferenceEquals(Entity.Island2, value.Entity))
						{
							Entity.Island2 = value.Entity;
							value.Entity.IslandConnection2s.Add(Entity);
						}
					}

					SendPropertyChanged("Island2");
				}
			}
		}
    
		private Island _Island1;
		
		public Island Island1
		{
			get
			{
				return _Island1;
			}
			set
			{
				if (!object.ReferenceEquals(_Island1, value))
				{
					SendPropertyChanging();
					Island previousIsland1 = _Island1;
					if (previousIsland1 != null)
					{
						Entity.Island1 = null;
						previousIsland1.Entity.IslandConnection1s.Remove(Entity);
						_Island1 = null;
						previousIsland1.IslandConnection1s.Remove(this);
					}
			
					_Island1 = value;
					if (value != null)
					{
						// Drops any other wrapper around the same entity first. For example, if
						// wrappers A and B share entity E and B.Island1 is set to X, A is removed
						// from X.IslandConnection1s before B is added.
						value.IslandConnection1s.RemoveWhere(o => o.Entity == Entity);
						value.IslandConnection1s.Add(this);
						if (!object.ReferenceEquals(Entity.Island1, value.Entity))
						{
							Entity.Island1 = value.Entity;
							value.Entity.IslandConnection1s.Add(Entity);
						}

					}

					SendPropertyChanged("Island1");
				}
			}
		}
  		
		#endregion

	}
}
