/*
 * Wraps a ProjectDB NetworkFolder entity as a serializable object that reports its own changes.
 * Each scalar property reads and writes straight through to the wrapped entity. A write raises
 * PropertyChanging before it and PropertyChanged after it, and only when the value actually
 * differs. The Project property keeps four collections in step: this wrapper's link, the project
 * wrapper's folder set, the entity's link and the project entity's folder collection. Networks are
 * not stored here; they are found by filtering the owning project's networks.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;

namespace AlroVex.SI.Convert.SIP.DataV9
{
    using entities = Entities.ProjectDB;

    /// <summary>
    /// IsReference preserves object identity in the serialized graph, so the folder and project can
    /// refer to each other without being duplicated.
    /// </summary>
    [DataContract(IsReference = true)]
    public class NetworkFolder : INotifyPropertyChanged, INotifyPropertyChanging
    {
        #region Constructors

        public NetworkFolder()
        {
            Initialize();
        }

        public NetworkFolder(entities.NetworkFolder entity)
        {
            Initialize(entity);
        }

        #endregion

        #region Management
        internal entities.NetworkFolder Entity { get; set; }

        #region Property change notification event
        public event PropertyChangingEventHandler PropertyChanging;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// A single shared instance is reused for every PropertyChanging event, so listeners always
        /// receive an empty property name rather than the one being changed.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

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

        #endregion

        #region Properties

        [DataMember]
        [System.ComponentModel.DataAnnotations.Key]
        public int NetworkFolder_id
        {
            get { return Entity.NetworkFolder_id; }
            set
            {
                if (Entity.NetworkFolder_id != value)
                {
                    SendPropertyChanging();
                    Entity.NetworkFolder_id = value;
                    SendPropertyChanged("NetworkFolder_id");
                }
            }
        }

        [DataMember]
        public int Project_id
        {
            get { return Entity.Project_id; }
            set
            {
                if (Entity.Project_id != value)
                {
                    SendPropertyChanging();
                    Entity.Project_id = value;
                    SendPropertyChanged("Project_id");
                }
            }
        }

        [DataMember]
        public string Name
        {
            get { return Entity.Name; }
            set
            {
                if (Entity.Name != value)
                {
                    SendPropertyChanging();
                    Entity.Name = value;
                    SendPropertyChanged("Name");
                }
            }
        }

        [DataMember]
        public int Position
        {
            get { return Entity.Position; }
            set
            {
                if (Entity.Position != value)
                {
                    SendPropertyChanging();
                    Entity.Position = value;
                    SendPropertyChanged("Position");
                }
            }
        }

        [DataMember]
        public bool IsExpanded
        {
            get { return Entity.IsExpanded; }
            set
            {
                if (Entity.IsExpanded != value)
                {
                    SendPropertyChanging();
                    Entity.IsExpanded = value;
                    SendPropertyChanged("IsExpanded");
                }
            }
        }

        public Project Project
        {
            get { return _Project; }
            // Setting null only detaches the folder, while assigning the current project does
            // nothing.
            set
            {
                if (_Project != value)
                {
                    SendPropertyChanging();
                    Project oldValue = _Project;
                    // The old project is unlinked on both the entity side and the wrapper side
                    // before the new one is attached. _Project is cleared before the folder leaves
                    // the old wrapper set.
                    if (oldValue != null)
                    {
                        Entity.Project = null;
                        oldValue.Entity.NetworkFolders.Remove(Entity);
                        _Project = null;
                        oldValue.NetworkFolders.Remove(this); 
                    }
                    _Project = value;
                    if (value != null)
                    {
                        // Any other wrapper for the same entity is dropped first, so the project's
                        // set holds only one wrapper per entity.
                        value.NetworkFolders.RemoveWhere(o => o.Entity == Entity);
                        value.NetworkFolders.Add(this);

                        // The entity link is written only when it differs, so the entity is not
                        // added twice to the project entity's collection when it already belonged
                        // there.
                        if (Entity.Project != value.Entity)
                        {
                            Entity.Project = value.Entity;
                            value.Entity.NetworkFolders.Add(Entity);
                        }
                    }
                    SendPropertyChanged("Project");
                }
            }
        }

        private Project _Project;

        #endregion
        
        #region Object construction

        /// <summary>
        /// The data contract serializer does not run constructors, so without this Entity would be
        /// null when the property setters run during deserialization.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never), OnDeserializing]
        public void OnDeserializing(StreamingContext context) =>
            Initialize();

        private void Initialize(entities.NetworkFolder entity = null)
        {
            // With no entity given, the wrapper starts with a new empty one.
            Entity = entity ?? new entities.NetworkFolder();
        }

        #endregion

        public IEnumerable<Network> Networks
        {
            get
            {
                IEnumerable<Network> result;
                // With no project, an empty list is returned. Otherwise the filter is lazy and is
                // re-run against the project's current networks on each enumeration.
                if (Project == null)
                    result = new List<Network>();
                else
                    result = Project.Networks.Where(n => n.NetworkFolder == this);

                return result;
            }
        }

        /// <summary>
        /// Networks are sorted by ascending Position; networks with equal positions keep the
        /// project's order.
        /// </summary>
        public IEnumerable<Network> SortedNetworks => Networks.OrderBy(n => n.Position);
    }
}
