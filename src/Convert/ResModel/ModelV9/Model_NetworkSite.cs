/*
 * Wraps a ResourcesDB Model_NetworkSite entity in a data-contract object that raises change
 * notifications. Each scalar property reads and writes straight through to the wrapped entity,
 * raising PropertyChanging before and PropertyChanged after a write, but only when the value
 * actually differs. The Model property keeps two object graphs in step, the wrapper graph and the
 * underlying entity graph. Both constructors and deserialization go through Initialize, so an
 * entity exists before any property is touched.
 */
using System;
using System.Collections.Generic;
using AlroVex.SI.Entities.ResourcesDB;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel;
                    
namespace AlroVex.SI.Convert.ResModel.ModelV9 {
    [DataContract(IsReference=true)]
    public class Model_NetworkSite :  INotifyPropertyChanging, INotifyPropertyChanged {
		/// <summary>
		/// One shared instance with an empty name, so PropertyChanging handlers are never told
		/// which property is about to change.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
    	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private AlroVex.SI.Entities.ResourcesDB.Model_NetworkSite entity;

		#region Constructors
        public Model_NetworkSite() {
        	Initialize();
		}
		
        public Model_NetworkSite(AlroVex.SI.Entities.ResourcesDB.Model_NetworkSite entity) {
        	Initialize(entity);
		}
		#endregion

        /// <summary>
        /// Replacing the entity here raises no events. The property getters and setters dereference
        /// it, so it must be non-null.
        /// </summary>
        internal AlroVex.SI.Entities.ResourcesDB.Model_NetworkSite Entity {
            get {
				return this.entity;
			} 
			set {
            	this.entity = value;
            } 
        }
         
        public event PropertyChangingEventHandler PropertyChanging;
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void SendPropertyChanging() 
		{
        	if ((this.PropertyChanging != null)) {
            	this.PropertyChanging(this, emptyChangingEventArgs);
        	}
        }
		
        protected virtual void SendPropertyChanged(String propertyName) 
		{
        	if ((PropertyChanged != null)) {
            	PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        	}
        }
        
                         
        [System.Runtime.Serialization.DataMember]
        [global::System.ComponentModel.DataAnnotations.Key]
        public int Model_NetworkSite_id {
            get {
				return Entity.Model_NetworkSite_id;
			}
			set {
 
				// The equality check keeps no-op writes from raising either event. For example,
				// setting 5 when the entity already holds 5 does nothing.
				if ((Entity.Model_NetworkSite_id != value))
				{

					SendPropertyChanging();
 					Entity.Model_NetworkSite_id = value;
					SendPropertyChanged("Model_NetworkSite_id");
				}
            }
        }

        [System.Runtime.Serialization.DataMember]
        public int Model_id {
            get {
				return Entity.Model_id;
			}
			set {
 
				if ((Entity.Model_id != value))
				{

					SendPropertyChanging();
 					Entity.Model_id = value;
					SendPropertyChanged("Model_id");
				}
            }
        }

        [System.Runtime.Serialization.DataMember]
        public int Offset {
            get {
				return Entity.Offset;
			}
			set {
 
				if ((Entity.Offset != value))
				{

					SendPropertyChanging();
 					Entity.Offset = value;
					SendPropertyChanged("Offset");
				}
            }
        }

        [System.Runtime.Serialization.DataMember]
        public int CoordinatedOption {
            get {
				return Entity.CoordinatedOption;
			}
			set {
 
				if ((Entity.CoordinatedOption != value))
				{

					SendPropertyChanging();
 					Entity.CoordinatedOption = value;
					SendPropertyChanged("CoordinatedOption");
				}
            }
        }
                 		
		private Model _Model;
		public Model Model {
			get {
				return this._Model;
			}
			set {
				// Assigning the same Model again skips the whole relinking below.
				if ((this._Model != value)) {
					SendPropertyChanging();
					Model previousModel = this._Model;
					// Detaches from the previous owner on both levels: the entity back-reference
					// and collection, then the wrapper field and collection.
					if ((previousModel != null)) {
						Entity.Model = null;
						previousModel.Entity.Model_NetworkSites.Remove(Entity);
						this._Model = null;
						previousModel.Model_NetworkSites.Remove(this);
					}
					this._Model = value;
					if ((value != null)) {
						// The wrapper is added to the new owner's collection unconditionally. Only
						// the entity-level link is guarded.
						value.Model_NetworkSites.Add(this);
						// This guard prevents adding the entity a second time when it already
						// points at the new owner's entity.
						if ((Entity.Model != value.Entity)) {
							Entity.Model = value.Entity;
							value.Entity.Model_NetworkSites.Add(Entity);
						}
					}
					SendPropertyChanged("Model");
            	}
			}
		}

		#region Initialization		
        private void Initialize(AlroVex.SI.Entities.ResourcesDB.Model_NetworkSite entity = null) 
		{
            // When no entity is passed, as with the default constructor and deserialization, a
            // fresh empty entity is created.
            Entity = entity ?? new AlroVex.SI.Entities.ResourcesDB.Model_NetworkSite();
        }
		#endregion

		#region Serialization
		
		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		[OnDeserializing]
		public void OnDeserializing(StreamingContext context) {
			this.Initialize();
		} 
		#endregion
	}
}
