/*
 * Wraps a ResourcesDB lane-exit entity in a serializable object that raises change notifications.
 * Each scalar property reads and writes straight through to the wrapped entity. A real change
 * raises PropertyChanging before the write and PropertyChanged after it. The Model reference keeps
 * the parent link and the child collections in step on both the wrapper layer and the entity
 * layer. Every property needs Entity to be non-null, so the constructors and the deserialization
 * hook create it through Initialize.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;
using System.Runtime.Serialization;

using AlroVex.SI.Entities.ResourcesDB;

using System.ComponentModel.DataAnnotations;

namespace AlroVex.SI.Convert.ResModel.ModelV9
{
	[DataContract(IsReference = true)]
	public class Model_lane_exit : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// One shared instance with an empty name is sent for every changing event, so listeners
		/// cannot tell which property is about to change.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private AlroVex.SI.Entities.ResourcesDB.Model_lane_exit _entity;
		
		public Model_lane_exit()
		{
            this.Initialize();
		}

        /// <summary>
        /// Passing null here gives a fresh blank entity, because Initialize falls back to new.
        /// </summary>
        public Model_lane_exit(AlroVex.SI.Entities.ResourcesDB.Model_lane_exit entity)
        {
            this.Initialize(entity);
        }

        internal AlroVex.SI.Entities.ResourcesDB.Model_lane_exit Entity
        {
            get { return this._entity; }
            set { this._entity = value; }
        }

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
        [Key]
        [DataMember]
        public int Model_lane_exit_id
        {
            get { return Entity.Model_lane_exit_id; }
            set
            {
                // Assigning the current value raises no events and leaves the entity untouched.
                // The other scalar setters below follow the same pattern.
                if ((Entity.Model_lane_exit_id != value))
                {
                    SendPropertyChanging();
                    Entity.Model_lane_exit_id = value;
                    SendPropertyChanged("Model_lane_exit_id");
                }
            }
        }
        [DataMember]
        public int Model_id
        {
            get { return Entity.Model_id; }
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
        [DataMember]
        public bool Is_merge_applied
        {
            get { return Entity.Is_merge_applied; }
            set
            {
                if ((Entity.Is_merge_applied != value))
                {
                    SendPropertyChanging();
                    Entity.Is_merge_applied = value;
                    SendPropertyChanged("Is_merge_applied");
                }
            }
        }

        [DataMember]
        public int Merge_type
        {
            get { return Entity.Merge_type; }
            set
            {
                if ((Entity.Merge_type != value))
                {
                    SendPropertyChanging();
                    Entity.Merge_type = value;
                    SendPropertyChanged("Merge_type");
                }
            }
        }

        /// <summary>
        /// The wrapper-level parent is kept here, separate from Entity.Model, so the setter below
        /// has to update both layers together.
        /// </summary>
        private Model _Model;
        public Model Model
        {
            get { return this._Model; }
            set
            {
                if ((this._Model != value))
                {
                    SendPropertyChanging();
                    // The old parent is fully detached first: its entity link and entity
                    // collection, then the wrapper field and the wrapper collection. Only after
                    // that is the new parent attached.
                    Model previousValue = this._Model;
                    if ((previousValue != null))
                    {
                        Entity.Model = null;
                        previousValue.Entity.Model_lane_exits.Remove(Entity);
                        this._Model = null;
                        previousValue.Model_lane_exits.Remove(this);
                    }
                    this._Model = value;
                    if ((value != null))
                    {
                        value.Model_lane_exits.Add(this);
                        // If Entity.Model already points at value.Entity, nothing more is written,
                        // so value.Entity.Model_lane_exits does not receive this entity a second
                        // time.
                        if ((Entity.Model != value.Entity))
                        {
                            Entity.Model = value.Entity;
                            value.Entity.Model_lane_exits.Add(Entity);
                        }
                    }
                    // Only the name-specific changed event is raised, and it is raised once even
                    // when the parent is cleared by assigning null.
                    this.SendPropertyChanged("Model");
                }
            }
        }



        private void Initialize(AlroVex.SI.Entities.ResourcesDB.Model_lane_exit entity = null)
        {
            // For example, new Model_lane_exit() and OnDeserializing both reach this line with
            // null and get a new empty entity, while the entity constructor keeps the instance it
            // is given.
            this.Entity = entity ?? new AlroVex.SI.Entities.ResourcesDB.Model_lane_exit();
        }


        /// <summary>
        /// DataContract deserialization does not run constructors, so without this hook Entity
        /// would be null and each DataMember setter would throw when the serializer assigns values.
        /// </summary>
        [OnDeserializing]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void OnDeserializing(StreamingContext context)
        {
            Initialize();
        }

    }
}
