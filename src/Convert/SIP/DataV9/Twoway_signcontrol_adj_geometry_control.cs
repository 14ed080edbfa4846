/*
 * Wraps a project-database entity in a data-contract object that raises change notifications. Each
 * data property reads and writes straight through to the wrapped entity. It raises
 * PropertyChanging before a write and PropertyChanged after it, but only when the value actually
 * differs. The Site property keeps two links in step: the Site wrapper's collection and the Site
 * entity's collection. The constructors and the deserialization hook all go through Initialize, so
 * Entity is set before any property is used.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using AlroVex.SI.Entities.ProjectDB;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Convert.SIP.DataV9
{
    /// <summary>
    /// A DataObject class that implements data storage for a DataContract implementation
    /// of the DataSource class.
    /// </summary>
    [DataContract(IsReference = true)]
    public class Twoway_signcontrol_adj_geometry_control : INotifyPropertyChanging, INotifyPropertyChanged
    {

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the Twoway_signcontrol_adj_geometry_control class.
        /// </summary>
        public Twoway_signcontrol_adj_geometry_control()
        {
            Initialize();
        }

        /// <summary>
        /// Initializes a new instance of the Twoway_signcontrol_adj_geometry_control class.
        /// </summary>
        /// <param name="entity"></param>
        public Twoway_signcontrol_adj_geometry_control(Entities.ProjectDB.Twoway_signcontrol_adj_geometry_control entity)
        {
            // A null entity is allowed here; Initialize then creates a fresh entity instead.
            Initialize(entity);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Every data property reads and writes through this object, so it must be non-null before
        /// any of them is accessed.
        /// </summary>
        internal Entities.ProjectDB.Twoway_signcontrol_adj_geometry_control Entity { get; set; }

        #endregion

        #region Notify Property changes

        /// <summary>
        /// One shared instance serves every changing notification, so PropertyChanging handlers are
        /// not told which property is about to change.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
        public event PropertyChangingEventHandler PropertyChanging;
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void SendPropertyChanging()
        {
            // With no subscribers the notification is skipped entirely.
            if ((this.PropertyChanging != null))
            {
                this.PropertyChanging(this, emptyChangingEventArgs);
            }
        }

        protected virtual void SendPropertyChanged(String propertyName)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        #region Data Properties

        /// <summary>
        /// The setter compares before writing, so assigning the current value raises no events; for
        /// example, setting Site_id to 5 when the entity already holds 5 does nothing.
        /// </summary>
        [DataMember, Key]
        public int Twoway_signcontrol_adj_geometry_control_id { get { return Entity.Twoway_signcontrol_adj_geometry_control_id; } set { if (Entity.Twoway_signcontrol_adj_geometry_control_id != value) { SendPropertyChanging(); Entity.Twoway_signcontrol_adj_geometry_control_id = value; SendPropertyChanged("Twoway_signcontrol_adj_geometry_control_id");} } }
        [DataMember]
        public int Site_id { get { return Entity.Site_id; } set { if (Entity.Site_id != value) { SendPropertyChanging(); Entity.Site_id = value; SendPropertyChanged("Site_id");} } }
        [DataMember]
        public int Type { get { return Entity.Type; } set { if (Entity.Type != value) { SendPropertyChanging(); Entity.Type = value; SendPropertyChanged("Type");} } }
        /// <summary>
        /// The float comparison is exact, so any difference at all, however small, counts as a
        /// change and raises both events.
        /// </summary>
        [DataMember]
        public float Critical_gap_adj { get { return Entity.Critical_gap_adj; } set { if (Entity.Critical_gap_adj != value) { SendPropertyChanging(); Entity.Critical_gap_adj = value; SendPropertyChanged("Critical_gap_adj");} } }
        [DataMember]
        public float Followup_headway_adj { get { return Entity.Followup_headway_adj; } set { if (Entity.Followup_headway_adj != value) { SendPropertyChanging(); Entity.Followup_headway_adj = value; SendPropertyChanged("Followup_headway_adj");} } }

        #endregion

        #region Source Properties

        private Site _Site;

        /// <summary>
        /// Gets or sets the Site source and updates the Entity
        /// </summary>
        public Site Site
        {
            get { return _Site; }
            set
            {
                        // Assigning the same Site instance again changes no collections and raises
                        // no events.
                        if (!Object.ReferenceEquals(this._Site, value))
                        {
                            Site previousValue = this._Site;
                            this.SendPropertyChanging();
                            // Detaching from the old site clears both levels: the entity link and
                            // entity collection, then the wrapper field and wrapper collection.
                            if (previousValue != null)
                            {
                                this.Entity.Site = null;
                                previousValue.Entity.Twoway_signcontrol_adj_geometry_controls.Remove(this.Entity);
                                this._Site = null;
                                previousValue.Twoway_signcontrol_adj_geometry_controls.Remove(this);
                            }
                            this._Site = value;
                            if ((value != null))
                            {
                                // Any other wrapper of this same entity is removed first, so the
                                // new site's collection holds only this wrapper for the entity.
                                value.Twoway_signcontrol_adj_geometry_controls.RemoveWhere(o => o.Entity == Entity);
                                value.Twoway_signcontrol_adj_geometry_controls.Add(this);
                                // The entity link is written only when it does not already point
                                // at the new site's entity, which avoids adding the entity to that
                                // collection a second time.
                                if (!Object.ReferenceEquals(this.Entity.Site, value.Entity))
                                {
                                    this.Entity.Site = value.Entity;
                                    value.Entity.Twoway_signcontrol_adj_geometry_controls.Add(this.Entity);
                                }
                            }
                            // The changed event is raised only after both the wrapper and entity
                            // levels are updated.
                            this.SendPropertyChanged("Site");
                        }
            }
        }

        #endregion

        #region Constructor Logic

        /// <summary>
        /// The optional parameter lets one method serve both constructors and the deserialization
        /// hook.
        /// </summary>
        private void Initialize(Entities.ProjectDB.Twoway_signcontrol_adj_geometry_control entity = null)
        {
            this.Entity = entity ?? new Entities.ProjectDB.Twoway_signcontrol_adj_geometry_control();
        }

        /// <summary>
        /// The data-contract serializer does not run constructors, so this hook creates the entity
        /// before the DataMember setters write through Entity.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never), System.Runtime.Serialization.OnDeserializing]
        public void OnDeserializing(StreamingContext context)
        {
            Initialize();
        }

        #endregion
    }
}
