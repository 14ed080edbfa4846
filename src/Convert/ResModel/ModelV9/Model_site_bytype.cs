/*
 * Wraps a ResourcesDB Model_site_bytype entity so it can be data-contract serialized and observed.
 * Each scalar property reads and writes straight through to the wrapped entity and raises
 * PropertyChanging and PropertyChanged only when the value actually differs. The Model property
 * links this wrapper to a parent Model and keeps four sides in step: its own field, the entity's
 * Model, the parent entity's collection and the parent wrapper's collection. Every path that
 * creates an instance, including deserialization, must supply an entity first, because all
 * property accessors dereference Entity.
 */
namespace AlroVex.SI.Convert.ResModel.ModelV9
{
    using System;
    using System.Runtime.Serialization;
    using System.ComponentModel;
    using System.ComponentModel.DataAnnotations;
    using System.Collections.Generic;


    /// <summary>
    /// IsReference=true makes the serializer keep object identity, so repeated references to one
    /// instance are written once and restored as one object.
    /// </summary>
    [DataContract(IsReference=true)]
    public class Model_site_bytype : INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// This single shared instance is passed on every PropertyChanging raise, so handlers
        /// always receive an empty property name whichever property is changing.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(string.Empty);
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private AlroVex.SI.Entities.ResourcesDB.Model_site_bytype _entity;
        /// <summary>
        /// Parent wrapper reference, held apart from Entity.Model and not a DataMember, so it is
        /// not serialized.
        /// </summary>
        private Model _Model;

        public Model_site_bytype()
        {
            this.Initialize();
        }

        public Model_site_bytype(AlroVex.SI.Entities.ResourcesDB.Model_site_bytype entity)
        {
            // A null entity falls back to a fresh one in Initialize, so Entity is never left null.
            this.Initialize(entity);
        }

        /// <summary>
        /// Replacing the entity here raises no change events, even though every property value
        /// effectively changes.
        /// </summary>
        internal AlroVex.SI.Entities.ResourcesDB.Model_site_bytype Entity
        {
            get { return this._entity; }
            set { this._entity = value; }
        }

        [field: System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public event PropertyChangingEventHandler PropertyChanging;

        [field: System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void SendPropertyChanging()
        {
            if (PropertyChanging != null)
            {
                PropertyChanging(this, emptyChangingEventArgs);
            }
        }

        protected virtual void SendPropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Key marks this id as the identity for data annotations; the setter follows the same
        /// compare, raise-changing, write, raise-changed order as every scalar property below.
        /// </summary>
        [Key]
        [DataMember]
        public int Model_site_bytype_id
        {
            get
            {
                return this.Entity.Model_site_bytype_id;
            }

            set
            {
                // Equal values are ignored, e.g. setting 5 when Entity already holds 5 raises
                // neither event.
                if (Entity.Model_site_bytype_id != value)
                {
                    SendPropertyChanging();
                    Entity.Model_site_bytype_id = value;
                    SendPropertyChanged("Model_site_bytype_id");
                }
            }
        }

        [DataMember]
        public int Model_id
        {
            get
            {
                return this.Entity.Model_id;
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
        public int Sitetype
        {
            get
            {
                return this.Entity.Sitetype;
            }

            set
            {
                if (Entity.Sitetype != value)
                {
                    SendPropertyChanging();
                    Entity.Sitetype = value;
                    SendPropertyChanged("Sitetype");
                }
            }
        }

        [DataMember]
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
        
        [DataMember]
        public string Resource_name
        {
            get
            {
                return this.Entity.Resource_name;
            }

            set
            {
                // String != compares contents, so assigning an equal string raises nothing, while
                // null and an empty string count as different.
                if (Entity.Resource_name != value)
                {
                    SendPropertyChanging();
                    Entity.Resource_name = value;
                    SendPropertyChanged("Resource_name");
                }
            }
        }

        [DataMember]
        public string Resource_title
        {
            get
            {
                return this.Entity.Resource_title;
            }

            set
            {
                if (Entity.Resource_title != value)
                {
                    SendPropertyChanging();
                    Entity.Resource_title = value;
                    SendPropertyChanged("Resource_title");
                }
            }
        }

        [DataMember]
        public string Resource_description
        {
            get
            {
                return this.Entity.Resource_description;
            }

            set
            {
                if (Entity.Resource_description != value)
                {
                    SendPropertyChanging();
                    Entity.Resource_description = value;
                    SendPropertyChanged("Resource_description");
                }
            }
        }
        
        [DataMember]
        public bool Is_ped_in_volume_display
        {
            get
            {
                return this.Entity.Is_ped_in_volume_display;
            }

            set
            {
                if (Entity.Is_ped_in_volume_display != value)
                {
                    SendPropertyChanging();
                    Entity.Is_ped_in_volume_display = value;
                    SendPropertyChanged("Is_ped_in_volume_display");
                }
            }
        }

        [DataMember]
        public bool Is_walk_time_extended
        {
            get
            {
                return this.Entity.Is_walk_time_extended;
            }

            set
            {
                if (Entity.Is_walk_time_extended != value)
                {
                    SendPropertyChanging();
                    Entity.Is_walk_time_extended = value;
                    SendPropertyChanged("Is_walk_time_extended");
                }
            }
        }
        
        public Model Model
        {
            get { return _Model; }

            set
            {
                // Reference comparison: re-assigning the same Model does nothing, and assigning
                // null when already null does nothing.
                if (_Model != value)
                {
                    Model oldValue = _Model;

                    SendPropertyChanging();

                    if (oldValue != null)
                    {
                        // The old link is cut on the entity side first: the entity loses its
                        // parent, then the old parent entity drops it from its collection.
                        Entity.Model = null;
                        oldValue.Entity.Model_site_bytypes.Remove(Entity);
                        // _Model is cleared before removing this wrapper from the old parent's
                        // collection, so if that removal led to setting Model to null again, the
                        // setter would see no change and return at once.
                        _Model = null;
                        oldValue.Model_site_bytypes.Remove(this);
                    }

                    _Model = value;

                    if (value != null)
                    {
                        // The wrapper is added to the new parent's collection unconditionally, so
                        // a duplicate entry there depends on how that collection handles a second
                        // add.
                        value.Model_site_bytypes.Add(this);

                        // The entity-side link is added only when it is missing, e.g. when this
                        // entity already points to value.Entity, it is not added to the parent
                        // entity's collection a second time.
                        if (Entity.Model != value.Entity)
                        {
                            Entity.Model = value.Entity;

                            value.Entity.Model_site_bytypes.Add(Entity);
                        }
                    }
                    SendPropertyChanged("Model");
                }
            }
        }

        /// <summary>
        /// Shared by both constructors and by OnDeserializing; passing nothing creates an empty
        /// entity.
        /// </summary>
        private void Initialize(AlroVex.SI.Entities.ResourcesDB.Model_site_bytype entity = null)
        {
            this.Entity = entity ?? new AlroVex.SI.Entities.ResourcesDB.Model_site_bytype();
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        [global::System.Runtime.Serialization.OnDeserializing()]
        public void OnDeserializing(global::System.Runtime.Serialization.StreamingContext context)
        {
            // DataContractSerializer does not run constructors, so without this _entity would be
            // null and the first member setter during deserialization would throw
            // NullReferenceException.
            this.Initialize();
        }
    }
}
