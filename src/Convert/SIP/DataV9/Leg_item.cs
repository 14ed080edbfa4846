/*
 * Wraps a project-database leg item entity in a change-notifying object that can be serialized
 * with DataContract and that keeps the wrapper and entity object graphs in step. Scalar properties
 * read and write straight through to the entity and raise changing and changed events only when
 * the value really differs. Island and lane collections are filled lazily from the entity's
 * collections the first time they are read. The Leg setter detaches from the old parent and
 * attaches to the new one on both the wrapper side and the entity side. Type is worked out once
 * from the first lane or island and then cached.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using AlroVex.SI.Entities.ProjectDB;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Convert.SIP.DataV9
{
    [DataContract(IsReference = true)]
    public class Leg_item : INotifyPropertyChanging, INotifyPropertyChanged
    {
        #region Factory
        /// <summary>
        /// A single shared instance is used because the changing event is always raised without a
        /// property name.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

        private HashSet<Island> _Islands;
        private HashSet<Lane> _Lanes;
        private Leg _Leg;
        private enumSILegItemTypes? _Type;
        private Lane _Lane;
        private Island _Island;

        public Leg_item() { Initialize(); }

        public Leg_item(AlroVex.SI.Entities.ProjectDB.Leg_item entity) { Initialize(entity); }

        /// <summary>
        /// Never null after construction or deserialization, because Initialize supplies a new
        /// entity when none is given. Every entity-backed property depends on this.
        /// </summary>
        internal AlroVex.SI.Entities.ProjectDB.Leg_item Entity { get; set; }

        public event PropertyChangingEventHandler PropertyChanging;
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void SendPropertyChanging()
        {
            if ((PropertyChanging != null))
            {
                this.PropertyChanging((this), emptyChangingEventArgs);
            }
        }

        protected virtual void SendPropertyChanged(string propertyName)
        {
            if ((PropertyChanged != null))
            {
                this.PropertyChanged((this), new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        #region Entity Properties

        /// <summary>
        /// Reads and writes go straight to the entity. Events fire only on a real change, so
        /// setting the value it already has is silent.
        /// </summary>
        [System.Runtime.Serialization.DataMember()]
        [System.ComponentModel.DataAnnotations.Key]
        public int Leg_item_id
        {
            get { return (Entity.Leg_item_id); }
            set
            {
                if ((Entity.Leg_item_id != value))
                {
                    SendPropertyChanging();
                    Entity.Leg_item_id = value;
                    SendPropertyChanged("Leg_item_id");
                }
            }
        }

        [System.Runtime.Serialization.DataMember()]
        public int Leg_id
        {
            get { return Entity.Leg_id; }
            set
            {
                if ((Entity.Leg_id != value))
                {
                    SendPropertyChanging();
                    Entity.Leg_id = value;
                    SendPropertyChanged("Leg_id");
                }
            }
        }

        [System.Runtime.Serialization.DataMember()]
        public int Position
        {
            get { return Entity.Position; }
            set
            {
                if ((Entity.Position != value))
                {
                    SendPropertyChanging();
                    Entity.Position = value;
                    SendPropertyChanged("Position");
                }
            }
        }

        [System.Runtime.Serialization.DataMember(EmitDefaultValue = false)]
        public HashSet<Island> Islands
        {
            get
            {
                // A null field is the marker for "not loaded yet". The set is created before
                // LoadIslands runs, because LoadIslands reads it.
                if (_Islands == null)
                {
                    _Islands = new HashSet<Island>();
                    LoadIslands();
                }
                return _Islands;
            }
        }

        private void LoadIslands()
        {
            if ((this.Entity != null))
            {
                // Entities that already have a wrapper in the set are collected first, so only
                // entities without one get a new Island wrapper.
                List<AlroVex.SI.Entities.ProjectDB.Island> currentEntities = _Islands.Select(o => o.Entity).ToList<AlroVex.SI.Entities.ProjectDB.Island>();
                foreach (var e in Entity.Islands.Where(e => !currentEntities.Contains(e)).ToList<AlroVex.SI.Entities.ProjectDB.Island>())
                {
                    var island = new Island(e);
                    // The new wrapper is not added to _Islands here. The link back to this item is
                    // made only through its Leg_item assignment.
                    island.Leg_item = this;
                }
            }
        }

        public void AddIsland(Island obj)
        {
            obj.Leg_item = (this);
        }

        [System.Runtime.Serialization.DataMember(EmitDefaultValue = false)]
        public HashSet<Lane> Lanes
        {
            get
            {
                if (_Lanes == null)
                {
                    _Lanes = new HashSet<Lane>();
                    LoadLanes();
                }
                return _Lanes;
            }
        }

        private void LoadLanes()
        {
            if ((this.Entity != null))
            {
                // Same pattern as islands: skip lane entities that already have a wrapper, then
                // create wrappers for the rest.
                List<AlroVex.SI.Entities.ProjectDB.Lane> currentEntities = _Lanes.Select(o => o.Entity).ToList<AlroVex.SI.Entities.ProjectDB.Lane>();
                foreach (var e in Entity.Lanes.Where(e => !currentEntities.Contains(e)).ToList<AlroVex.SI.Entities.ProjectDB.Lane>())
                {
                    var lane = new Lane(e);
                    lane.Leg_item = this;
                }
            }
        }

        public void AddLane(Lane obj)
        {
            obj.Leg_item = (this);
        }

        public Leg Leg
        {
            get { return _Leg; }
            set
            {
                if ((_Leg != value))
                {
                    SendPropertyChanging();
                    // The previous parent is detached on both sides, entity and wrapper, before
                    // the new value is stored.
                    Leg previous = _Leg;
                    if ((previous != null))
                    {
                        Entity.Leg = null;
                        previous.Entity.Leg_items.Remove(Entity);
                        _Leg = null;
                        previous.Leg_items.Remove(this);
                    }
                    _Leg = value;
                    if ((value != null))
                    {
                        // Any other wrapper for the same entity is dropped from the new leg's set
                        // before this one is added. Each entity then has at most one wrapper
                        // there.
                        value.Leg_items.RemoveWhere(o => o.Entity == Entity);
                        value.Leg_items.Add(this);
                        // The entity link is written only when it differs, so the new leg's entity
                        // collection gets no repeat add when the entity was already attached.
                        if ((Entity.Leg != value.Entity))
                        {
                            Entity.Leg = value.Entity;
                            value.Entity.Leg_items.Add(Entity);
                        }
                    }
                    SendPropertyChanged("Leg");
                }
            }
        }

        private void Initialize(AlroVex.SI.Entities.ProjectDB.Leg_item entity = null)
        {
            Entity = entity ?? new AlroVex.SI.Entities.ProjectDB.Leg_item();
        }

        /// <summary>
        /// DataContract deserialization does not run constructors. Without this, Entity would be
        /// null while members are being populated.
        /// </summary>
        [OnDeserializing]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void OnDeserializing(StreamingContext context)
        {
            Initialize();
        }

        public enumSILegItemTypes Type
        {
            get
            {
                // Computed on first read and then cached in _Type. Later changes to the lanes or
                // islands do not change a value already returned.
                if (!this._Type.HasValue)
                {
                    // A lane takes precedence over an island. For example, a first lane with
                    // IsApproachLane false gives ExitLane even when islands also exist.
                    if ((this.Lane != null))
                    {
                        _Type = this.Lane.IsApproachLane ? enumSILegItemTypes.ApproachLane : enumSILegItemTypes.ExitLane;
                    }
                    else if ((this.Island != null))
                    {
                        switch ((enumSIIslandTypes)this.Island.Type)
                        {
                            case enumSIIslandTypes.Strip: _Type = enumSILegItemTypes.StripIsland; break;
                            case enumSIIslandTypes.Triangular: _Type = enumSILegItemTypes.TriangularIsland; break;
                            case enumSIIslandTypes.Seagull: _Type = enumSILegItemTypes.SeagullIsland; break;
                            // Any island type other than the three listed falls back to
                            // StripIsland.
                            default: _Type = enumSILegItemTypes.StripIsland; break;
                        }
                    }
                }
                if (!this._Type.HasValue)
                {
                    // Reached only when there is neither a first lane nor a first island.
                    throw new Exception("Leg_item does not have an appropriate sub item");
                }
                return _Type.Value;
            }
        }

        public Lane Lane // Returns the first lane within the collection
        {
            // Caches the first element of the lazily loaded Lanes set. While that is null, the
            // lookup runs again on every read.
            get { return (_Lane ?? (_Lane = Lanes.FirstOrDefault())); }
        }

        public Island Island // Returns the first island within the collection
        {
            get { return (_Island ?? (_Island = Islands.FirstOrDefault())); }
        }

        public Lane ApproachLane
        {
            // Gives the first lane only when it is an approach lane, otherwise null. ExitLane
            // below is its complement for the same lane.
            get { return (this.Lane == null ? null : this.Lane.IsApproachLane ? this.Lane : null); }
        }
        public Lane ExitLane
        {
            get { return (this.Lane == null ? null : this.Lane.IsApproachLane ? null : this.Lane); }
        }

        #endregion
    }
}
