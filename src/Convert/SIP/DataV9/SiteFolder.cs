/*
 * Wraps a ProjectDB SiteFolder entity in a data-contract object that raises change notifications.
 * Each scalar property reads and writes straight through to the wrapped entity, raising
 * PropertyChanging before and PropertyChanged after a real change. The Project setter keeps two
 * links in step: this wrapper in the project wrapper's SiteFolders, and this entity in the project
 * entity's SiteFolders. Sites and SortedSites are worked out from the owning project's Sites each
 * time they are enumerated.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;

namespace AlroVex.SI.Convert.SIP.DataV9 {
    [DataContract(IsReference=true)]
    public class SiteFolder : INotifyPropertyChanging, INotifyPropertyChanged {
        /// <summary>
        /// Shared arguments with an empty property name, so listeners to PropertyChanging are not
        /// told which property is about to change.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

        /// <summary>
        /// Backing entity that every scalar property reads and writes; it is set by Initialize.
        /// </summary>
        private AlroVex.SI.Entities.ProjectDB.SiteFolder _Entity;
        /// <summary>
        /// Owning project wrapper, held apart from Entity.Project; only the Project setter keeps
        /// the two in step.
        /// </summary>
        private Project _Project;
        
        public SiteFolder() {
			Initialize();
        }
		
	    public SiteFolder(AlroVex.SI.Entities.ProjectDB.SiteFolder entity) {
			Initialize(entity);
		}

	    internal AlroVex.SI.Entities.ProjectDB.SiteFolder Entity {
		    get { return _Entity; }
		    set { _Entity = value; }
	    }

        public event PropertyChangingEventHandler PropertyChanging;
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void SendPropertyChanging() {
            if ((PropertyChanging != null)) {
                PropertyChanging(this, emptyChangingEventArgs);
            }
        }

        protected virtual void SendPropertyChanged(String propertyName) {
            if ((PropertyChanged != null)) {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        [System.Runtime.Serialization.DataMember()]
        [System.ComponentModel.DataAnnotations.Key()]
        public int SiteFolder_id {
            get { return Entity.SiteFolder_id; }
            set {
                // Assigning an equal value changes nothing and raises no events.
                if ((Entity.SiteFolder_id != value)) {
                    SendPropertyChanging();
                    Entity.SiteFolder_id = value;
                    SendPropertyChanged("SiteFolder_id");
                }
            }
        }

        [System.Runtime.Serialization.DataMember()]
        public int Project_id {
            get { return Entity.Project_id; }
            set { 
                if ((Entity.Project_id != value))
				{
                    SendPropertyChanging();
                    Entity.Project_id = value;
                    SendPropertyChanged("Project_id");
				}
            }
        }
        
        [System.Runtime.Serialization.DataMember()]
        public string Name {
            get { return Entity.Name; }
            set {
                // For strings, != compares by value, so assigning an equal string raises no
                // events.
                if ((Entity.Name != value))
				{
					SendPropertyChanging();
                    Entity.Name = value;
                    SendPropertyChanged("Name");
				}
            }
        }

        [System.Runtime.Serialization.DataMember()]
        public int Position {
            get { return Entity.Position; }
            set {
                if ((Entity.Position != value))
				{
                    SendPropertyChanging();
                    Entity.Position = value;
                    SendPropertyChanged("Position");
				}
            }
        }

        [System.Runtime.Serialization.DataMember()]
        public bool IsExpanded {
            get { return Entity.IsExpanded; }
            set {
                if ((Entity.IsExpanded != value))
				{
                    SendPropertyChanging();
                    Entity.IsExpanded = value;
                    SendPropertyChanged("IsExpanded");
				}
            }
        }
        
        public Project Project {
            get { return _Project; }
            set {
                if ((_Project != value))
				{
					SendPropertyChanging();
					// Detaches from the old project first. Both the entity link and the wrapper
					// link are cleared, and _Project is already null when this wrapper is removed
					// from the old SiteFolders.
					Project previousProject = _Project;
                    if ((previousProject != null))
						{
						Entity.Project = null;
						previousProject.Entity.SiteFolders.Remove(this.Entity);
						_Project = null;
						previousProject.SiteFolders.Remove(this);
					}
					_Project = value;
                    if ((value != null))
						{
						// Removes any other wrapper around the same entity, so the new project
						// holds a single wrapper per entity.
						value.SiteFolders.RemoveWhere(o => o.Entity == Entity);
						value.SiteFolders.Add(this);
						// Skipped when the entity already points at this project's entity, so it
						// is not added twice to the entity collection.
						if ((Entity.Project != value.Entity))
							{
							Entity.Project = value.Entity;
							value.Entity.SiteFolders.Add(this.Entity);
						}
    					}
                    SendPropertyChanged("Project");
                }
			}
		}
        
		#region Additional Methods
		// Return all Sites assigned to this SiteFolder
		public IEnumerable<Site> Sites {
			get { 
				// Lazy query: it runs again on each enumeration and matches sites by reference to
				// this wrapper. It is empty while there is no project.
				var l = Project==null ? new List<Site>() : Project.Sites.Where(s => s.SiteFolder == this);
				return l; 
			}
		}

		// Return all Sites assigned to this SiteFolder, sorted by position
		public IEnumerable<Site> SortedSites {
			get { 
				// OrderBy is stable, so sites with the same Position keep their order from
				// Project.Sites.
				var l = Sites.OrderBy(s=>s.Position);
				return l; 
			}
		}
		#endregion
		
		/// <summary>
		/// With no argument, creates a new empty entity. This is used by the parameterless
		/// constructor and by deserialization.
		/// </summary>
		private void Initialize(AlroVex.SI.Entities.ProjectDB.SiteFolder entity = null) {
			Entity = entity != null ? entity : new AlroVex.SI.Entities.ProjectDB.SiteFolder();
		}

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		[System.Runtime.Serialization.OnDeserializing]
		public void OnDeserializing(StreamingContext context) {
			Initialize();
		}
	}
}
