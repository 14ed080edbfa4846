namespace AlroVex.SI.Convert.SIP.DataV9
{
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Runtime.Serialization;

    public partial class Outputset : INotifyPropertyChanging, INotifyPropertyChanged
    {
        #region Conversion Layer Wrapper

        [DataMember] 
        public int NwSiteOffset
        {
            get { return Entity.NwSiteOffset; }
            set
            {
                // Equal values return before any notification, so re-assigning the current value
                // raises neither PropertyChanging nor PropertyChanged.
                if (Entity.NwSiteOffset == value) return;
                // PropertyChanging is raised before the entity is written, so listeners still see
                // the old value.
                SendPropertyChanging();
                Entity.NwSiteOffset = value;
                SendPropertyChanged("NwSiteOffset");
            }
        }

        [DataMember]
        public int NwSite_SignalPlatoonMode
        {
            get { return Entity.NwSite_SignalPlatoonMode; }
            set
            {
                // Same early return as the offset: no events fire when the mode is unchanged.
                if (Entity.NwSite_SignalPlatoonMode == value) return;
                SendPropertyChanging();
                Entity.NwSite_SignalPlatoonMode = value;
                SendPropertyChanged("NwSite_SignalPlatoonMode");
            }
        }

        public Network DBNetwork
        {
            get { return _DBNetwork; }
            set
            {
                // Reference comparison; assigning the same wrapper again does nothing and raises
                // no events.
                if (_DBNetwork != value)
                {
                    SendPropertyChanging();
                    var previous = _DBNetwork;
                    // The old network is detached first so this entity is never listed in two
                    // networks' Outputsets at once.
                    if (previous != null)
                    {
                        // The entity link is cleared before removal, so a null assignment leaves
                        // Entity.DBNetwork null and the old network's collection without this
                        // entity.
                        Entity.DBNetwork = null;
                        previous.Entity.Outputsets.Remove(Entity);
                    }
                    _DBNetwork = value;
                    var loaded = value != null;
                    if (loaded)
                    {
                        // The guard stops a second Add when the entity already points at the new
                        // network's entity, which would otherwise put a duplicate in Outputsets.
                        if (Entity.DBNetwork != value.Entity)
                        {
                            Entity.DBNetwork = value.Entity;
                            value.Entity.Outputsets.Add(Entity);
                        }
                    }
                    // PropertyChanged fires only after both sides of the link have been updated.
                    SendPropertyChanged("DBNetwork");
                }
            }
        }

        #endregion

        #region Associations

        /// <summary>
        /// This property always acts as a surrogate and the actual implementation of this
        /// navigation property resides in the inner Entity framework object(s). 
        /// Reason: Comparison operations in generated code fail always because they are
        /// always comparing same object types. (Of type X, Of type X) not (Of type X, Of type Y)
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public HashSet<Output_site_meteredroundabout> Output_site_meteredroundabouts
        {
            get
            {
                // The set is created before loading because the loader reads it to find which
                // entities are already wrapped; loading runs only on first access.
                if (_Output_site_meteredroundabouts == null)
                {
                    _Output_site_meteredroundabouts = new HashSet<Output_site_meteredroundabout>();
                    LoadOutput_site_meteredroundabouts();
                }
                return _Output_site_meteredroundabouts;
            }
        }

        /// <summary>
        /// This method performs the mapping in-memory for the entity collection
        /// </summary>
        private void LoadOutput_site_meteredroundabouts()
        {
            // With no Entity the set stays empty, and because it is no longer null it will not be
            // loaded again on later reads.
            if (Entity != null)
            {
                var currentEntities = _Output_site_meteredroundabouts.Select(o => o.Entity).ToList();
                // Entities marked for deletion are skipped, and entities already wrapped are
                // excluded so a second load adds no duplicates.
                var tmp = Entity.Output_site_meteredroundabouts.Where(o => !(o.IsMarkedForDeletion) && !currentEntities.Contains(o)).ToList();
                // ToList takes a snapshot first, since setting Outputset on each new wrapper is
                // expected to add it to this set while looping.
                foreach (var item in tmp)
                {
                    var newItem = new Output_site_meteredroundabout(item);
                    // Nothing is added here directly; the item must reach the set through its
                    // Outputset assignment.
                    newItem.Outputset = this;
                }
            }
        }

        public void AddOutput_site_meteredroundabout(Output_site_meteredroundabout obj)
        {
            // Adding works only through the item's Outputset setter, the same path the loader
            // uses.
            obj.Outputset = this;
        }

        /// <summary>
        /// This property always acts as a surrogate and the actual implementation of this
        /// navigation property resides in the inner Entity framework object(s). 
        /// Reason: Comparison operations in generated code fail always because they are
        /// always comparing same object types. (Of type X, Of type X) not (Of type X, Of type Y)
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public HashSet<Output_site_pedestrian> Output_site_pedestrians
        {
            get
            {
                // Same lazy pattern as the metered roundabout set: create the set, then fill it
                // once.
                if (_Output_site_pedestrians == null)
                {
                    _Output_site_pedestrians = new HashSet<Output_site_pedestrian>();
                    LoadOutput_site_pedestrians();
                }
                return _Output_site_pedestrians;
            }
        }

        /// <summary>
        /// This method performs the mapping in-memory for the entity collection
        /// </summary>
        private void LoadOutput_site_pedestrians()
        {
            if (Entity != null)
            {
                var currentEntities = _Output_site_pedestrians.Select(o => o.Entity).ToList();
                // Deleted and already-wrapped pedestrian entities are skipped, as in the metered
                // roundabout loader.
                var tmp = Entity.Output_site_pedestrians.Where(o => !(o.IsMarkedForDeletion) && !currentEntities.Contains(o)).ToList();
                foreach (var item in tmp)
                {
                    var newItem = new Output_site_pedestrian(item);
                    newItem.Outputset = this;
                }
            }
        }

        public void AddOutput_site_pedestrian(Output_site_pedestrian obj)
        {
            obj.Outputset = this;
        }

        /// <summary>
        /// This property always acts as a surrogate and the actual implementation of this
        /// navigation property resides in the inner Entity framework object(s). 
        /// Reason: Comparison operations in generated code fail always because they are
        /// always comparing same object types. (Of type X, Of type X) not (Of type X, Of type Y)
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public HashSet<Output_site_pedestrian_annual> Output_site_pedestrian_annuals
        {
            get
            {
                // Same lazy pattern; the empty set must exist before the loader reads it.
                if (_Output_site_pedestrian_annuals == null)
                {
                    _Output_site_pedestrian_annuals = new HashSet<Output_site_pedestrian_annual>();
                    LoadOutput_site_pedestrian_annuals();
                }
                return _Output_site_pedestrian_annuals;
            }
        }

        /// <summary>
        /// This method performs the mapping in-memory for the entity collection
        /// </summary>
        private void LoadOutput_site_pedestrian_annuals()
        {
            if (Entity != null)
            {
                var currentEntities = _Output_site_pedestrian_annuals.Select(o => o.Entity).ToList();
                // Deleted and already-wrapped annual entities are skipped to avoid duplicates.
                var tmp = Entity.Output_site_pedestrian_annuals.Where(o => !(o.IsMarkedForDeletion) && !currentEntities.Contains(o)).ToList();
                foreach (var item in tmp)
                {
                    var newItem = new Output_site_pedestrian_annual(item);
                    newItem.Outputset = this;
                }
            }
        }

        public void AddOutput_site_pedestrian_annual(Output_site_pedestrian_annual obj)
        {
            obj.Outputset = this;
        }

        /// <summary>
        /// This property always acts as a surrogate and the actual implementation of this
        /// navigation property resides in the inner Entity framework object(s). 
        /// Reason: Comparison operations in generated code fail always because they are
        /// always comparing same object types. (Of type X, Of type X) not (Of type X, Of type Y)
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public HashSet<Output_site_person> Output_site_persons
        {
            get
            {
                // Same lazy pattern: the empty set is created, then loaded on first read.
                if (_Output_site_persons == null)
                {
                    _Output_site_persons = new HashSet<Output_site_person>();
                    LoadOutput_site_persons();
                }
                return _Output_site_persons;
            }
        }
        #endregion

    }
}
