/*
 * Wraps a ProjectDB Repository_model_custom entity so it can be data-contract serialized and can
 * raise change notifications. Each scalar property reads and writes straight through to the
 * wrapped Entity, and a setter raises PropertyChanging and PropertyChanged only when the new value
 * differs. The Project property keeps two parallel graphs consistent: the wrapper-level Project
 * and Repository_model_customs links, and the same links between the underlying entities. Entity
 * must be non-null before any property is touched, so the constructors and the deserialization
 * hook create one first.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using AlroVex.SI.Entities.ProjectDB;

namespace AlroVex.SI.Convert.SIP.DataV9
{
    /// <summary>
    /// IsReference=true makes the serializer keep object identity, so a wrapper reached twice in a
    /// graph is written once and referenced afterwards.
    /// </summary>
    [DataContract (IsReference=true)]
    public class Repository_model_custom : INotifyPropertyChanging, INotifyPropertyChanged
    {
		/// <summary>
		/// One shared instance is passed for every PropertyChanging event, so no object is
		/// allocated per change, but handlers are not told which property is about to change.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new System.ComponentModel.PropertyChangingEventArgs(String.Empty);
		
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private AlroVex.SI.Entities.ProjectDB.Repository_model_custom _entity;
		
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PropertyChangingEventHandler _propertyChanging;
		
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PropertyChangedEventHandler _propertyChanged;
		
		#region Properties
		
		/// <summary>
		/// Like every scalar property here, the value lives only in Entity; this wrapper holds no
		/// copy of its own.
		/// </summary>
		[DataMember(Name = "Repository_model_custom_id")]
		[Key]
		public int Repository_model_custom_id
		{
			get { return Entity.Repository_model_custom_id; }
			
			set { 
				if((Entity.Repository_model_custom_id != value))
				{
					this.SendPropertyChanging();
					Entity.Repository_model_custom_id = value;
					this.SendPropertyChanged("Repository_model_custom_id");
				}
			}
		}
		
		[DataMember(Name = "Project_id")]
		public int Project_id
		{
			get { return Entity.Project_id; }
			
			set { 
				if((Entity.Project_id != value))
				{
					this.SendPropertyChanging();
					Entity.Project_id = value;
					this.SendPropertyChanged("Project_id");
				}
			}
		}
		
		[DataMember(Name = "Modelsignature")]
		public string Modelsignature
		{
			get { return Entity.Modelsignature; }
			
			set { 
				if((Entity.Modelsignature != value))
				{
					this.SendPropertyChanging();
					Entity.Modelsignature = value;
					this.SendPropertyChanged("Modelsignature");
				}
			}
		}
		
		[DataMember(Name = "Base_model_id")]
		public int Base_model_id
		{
			get { return Entity.Base_model_id; }
			
			set { 
				if((Entity.Base_model_id != value))
				{
					this.SendPropertyChanging();
					Entity.Base_model_id = value;
					this.SendPropertyChanged("Base_model_id");
				}
			}
		}
		
		/// <summary>
		/// The inequality check compares array references, not contents, so assigning a new array
		/// with the same bytes still raises both events.
		/// </summary>
		[DataMember(Name = "Model_stream")]
		public byte[] Model_stream
		{
			get { return Entity.Model_stream; }
			
			set { 
				if((Entity.Model_stream != value))
				{
					this.SendPropertyChanging();
					Entity.Model_stream = value;
					this.SendPropertyChanged("Model_stream");
				}
			}
		}
		
		[DataMember(Name = "Displayname")]
		public string Displayname
		{
			get { return Entity.Displayname; }
			
			set { 
				if((Entity.Displayname != value))
				{
					this.SendPropertyChanging();
					Entity.Displayname = value;
					this.SendPropertyChanged("Displayname");
				}
			}
		}
		
		public Project Project
		{
			get
			{
				return _Project;
			}
			
			set
			{
				// Casting to object forces a reference comparison, so any user-defined equality
				// operator on Project is ignored.
				if (((object)_Project != (object)value))
				{
					this.SendPropertyChanging();
					Project previousValue = _Project;
					// The old links on both levels are cut before the new owner is set, so this
					// object never sits in two projects' collections at once.
					if ((previousValue != null))
					{
						Entity.Project = null;
						previousValue.Entity.Repository_model_customs.Remove(Entity);
						_Project = null;
						previousValue.Repository_model_customs.Remove(this);
					}
					_Project = value;
					if ((value != null))
					{
						// Any wrapper already in the collection that holds this same entity is
						// removed first, so re-wrapping one entity does not leave a duplicate
						// beside this instance.
						value.Repository_model_customs.RemoveWhere(o => o.Entity == Entity);
						value.Repository_model_customs.Add(this);
						// The entity link and the entity collection are updated only when the
						// entity does not already point to this project, which avoids adding
						// Entity to that collection a second time.
						if ((Entity.Project != value.Entity))
						{
							Entity.Project = value.Entity;
							value.Entity.Repository_model_customs.Add(Entity);
						}
					}
					this.SendPropertyChanged("Project");
				}
			}
		}
		#endregion
		
		#region Entity
		
		/// <summary>
		/// The setter accepts null, but every property getter and setter dereferences Entity, so a
		/// null here makes later property access throw.
		/// </summary>
		internal AlroVex.SI.Entities.ProjectDB.Repository_model_custom Entity
		{
			get
			{
				return this._entity;
			}
			
			set
			{
				this._entity = value;
			}
		}
		#endregion
		
		#region Constructors
		
		public Repository_model_custom()
		{
			this.Initialize();
		}
		
		public Repository_model_custom(AlroVex.SI.Entities.ProjectDB.Repository_model_custom entity)
		{
			this.Initialize(entity);
		}
		
		private void Initialize(AlroVex.SI.Entities.ProjectDB.Repository_model_custom entity = null)
		{
			// With no entity given, a fresh empty entity is created, so a wrapper built with the
			// parameterless constructor is always usable.
			Entity = entity ?? new AlroVex.SI.Entities.ProjectDB.Repository_model_custom();
		}
		
		[EditorBrowsable(EditorBrowsableState.Never)]
		[OnDeserializing]
		public void OnDeserializing(StreamingContext context)
		{
			this.Initialize();
		}
		#endregion
		
		#region Change Tracking
		
		public event PropertyChangingEventHandler PropertyChanging {
            add {
                PropertyChangingEventHandler existingHandlers;
                PropertyChangingEventHandler desiredHandlers;

                // Lock-free add: the combined delegate is stored only if the field still holds the
                // list read at the start of this pass; if another thread changed it in between,
                // the loop reads again and retries.
                do {
                    existingHandlers = this._propertyChanging;
                    desiredHandlers = (PropertyChangingEventHandler)Delegate.Combine(existingHandlers, value);
                }
                while (existingHandlers != System.Threading.Interlocked.CompareExchange(ref this._propertyChanging, desiredHandlers, existingHandlers));
            }
            remove {
                PropertyChangingEventHandler existingHandlers;
                PropertyChangingEventHandler desiredHandlers;

                do {
                    existingHandlers = this._propertyChanging;
                    desiredHandlers = (PropertyChangingEventHandler)Delegate.Remove(existingHandlers, value);
                }
                while (existingHandlers != System.Threading.Interlocked.CompareExchange(ref this._propertyChanging, desiredHandlers, existingHandlers));
            }
        }
		
		public event PropertyChangedEventHandler PropertyChanged {
            add {
                PropertyChangedEventHandler existingHandlers;
                PropertyChangedEventHandler desiredHandlers;

                do {
                    existingHandlers = this._propertyChanged;
                    desiredHandlers = (PropertyChangedEventHandler)Delegate.Combine(existingHandlers, value);
                }
                while (existingHandlers != System.Threading.Interlocked.CompareExchange(ref this._propertyChanged, desiredHandlers, existingHandlers));
            }
            remove {
                PropertyChangedEventHandler existingHandlers;
                PropertyChangedEventHandler desiredHandlers;

                do {
                    existingHandlers = this._propertyChanged;
                    desiredHandlers = (PropertyChangedEventHandler)Delegate.Remove(existingHandlers, value);
                }
                while (existingHandlers != System.Threading.Interlocked.CompareExchange(ref this._propertyChanged, desiredHandlers, existingHandlers));
            }
        }
		
		protected virtual void SendPropertyChanging()
		{
			// Both notifiers do nothing when no handler is attached; property setters call
			// SendPropertyChanging before writing and SendPropertyChanged after.
			if ((this._propertyChanging != null))
			{
				this._propertyChanging((this), emptyChangingEventArgs);
			}
		}
		
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this._propertyChanged != null))
			{
				this._propertyChanged((this), new PropertyChangedEventArgs(propertyName));
			}
		}
		
		#endregion
		#region Foreign keys
		
		/// <summary>
		/// Backing field for Project; it has no DataMember, so the project link is not written when
		/// this object is serialized.
		/// </summary>
		private Project _Project;

		#endregion
    }
}
