/*
 * Wraps a ProjectDB entity record of the same name, exposing its fields as data-contract
 * properties that raise change notifications, and keeps a link to a parent Output_circulating_lane
 * wrapper in step with the link between the entities. Each scalar property reads and writes
 * straight through to the wrapped entity. A setter does nothing when the value is unchanged;
 * otherwise it raises PropertyChanging, writes the value, then raises PropertyChanged with the
 * property name. The parent link lives in the wrapper itself, and setting it updates both the
 * wrapper sets and the entity collections. Deserialization gives the wrapper a fresh entity before
 * its members are filled in.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using AlroVex.SI.Entities.ProjectDB;

namespace AlroVex.SI.Convert.SIP.DataV9
{
    [DataContract(IsReference = true)]
    public class Output_circulating_lane_mc : INotifyPropertyChanged, INotifyPropertyChanging
    {
        /// <summary>
        /// One shared instance with an empty name, so PropertyChanging never says which property is
        /// about to change.
        /// </summary>
        static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
        /// <summary>
        /// Every scalar property reads and writes this entity, so it must not be null; the
        /// constructors and OnDeserializing always set it.
        /// </summary>
        global::AlroVex.SI.Entities.ProjectDB.Output_circulating_lane_mc entity;

        public Output_circulating_lane_mc() { Initialize(); }
        /// <summary>
        /// Passing null here gives a new empty entity, the same as the parameterless constructor.
        /// </summary>
        public Output_circulating_lane_mc(global::AlroVex.SI.Entities.ProjectDB.Output_circulating_lane_mc entity) { Initialize(entity); }

        /// <summary>
        /// Internal so that wrappers can reach each other's entities when linking, as the parent
        /// setter does with p.Entity and value.Entity.
        /// </summary>
        internal global::AlroVex.SI.Entities.ProjectDB.Output_circulating_lane_mc Entity { get { return entity; } set { entity = value; } }

        public event PropertyChangingEventHandler PropertyChanging;
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void SendPropertyChanging()
        {
            // With no handler attached, nothing is raised.
            if ((PropertyChanging != null) == true)
            {
                PropertyChanging(this, emptyChangingEventArgs);
            }
        }

        protected virtual void SendPropertyChanged(String propertyName)
        {
            if ((PropertyChanged != null) == true)
            {
                // Builds new event args on each call, carrying the name given by the setter.
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }


        /// <summary>
        /// Key marks this id as the record key for data annotations.
        /// </summary>
        [global::System.ComponentModel.DataAnnotations.Key]
        [global::System.Runtime.Serialization.DataMember]
        public int Output_circulating_lane_mc_id
        {
            get { return Entity.Output_circulating_lane_mc_id; }
            set
            {
                // Writing an equal value raises no events and leaves the entity untouched.
                if (Entity.Output_circulating_lane_mc_id != value)
                {
                    SendPropertyChanging();
                    Entity.Output_circulating_lane_mc_id = value;
                    SendPropertyChanged("Output_circulating_lane_mc_id");
                }
            }
        }
        [global::System.Runtime.Serialization.DataMember]
        public int Output_circulating_lane_id
        {
            get { return Entity.Output_circulating_lane_id; }
            set
            {
                if (Entity.Output_circulating_lane_id != value)
                {
                    SendPropertyChanging();
                    Entity.Output_circulating_lane_id = value;
                    SendPropertyChanged("Output_circulating_lane_id");
                }
            }
        }
        [DataMember]
        public int MC_class
        {
            get { return Entity.MC_class; }
            set
            {
                if (Entity.MC_class != value)
                {
                    SendPropertyChanging();
                    Entity.MC_class = value;
                    SendPropertyChanged("MC_class");
                }
            }
        }
        [DataMember]
        public float Roucircf_veh
        {
            get { return Entity.Roucircf_veh; }
            set
            {
                // Comparison is exact, and NaN never equals itself, so assigning NaN when the
                // field already holds NaN still writes the value and raises both events.
                if (Entity.Roucircf_veh != value)
                {
                    SendPropertyChanging();
                    Entity.Roucircf_veh = value;
                    SendPropertyChanged("Roucircf_veh");
                }
            }
        }
        [DataMember]
        public float Roucircf_pcu
        {
            get { return Entity.Roucircf_pcu; }
            set
            {
                if (Entity.Roucircf_pcu != value)
                {
                    SendPropertyChanging();
                    Entity.Roucircf_pcu = value;
                    SendPropertyChanged("Roucircf_pcu");
                }
            }
        }
        [DataMember]
        public float Roucircf_percent
        {
            get { return Entity.Roucircf_percent; }
            set
            {
                if (Entity.Roucircf_percent != value)
                {
                    SendPropertyChanging();
                    Entity.Roucircf_percent = value;
                    SendPropertyChanged("Roucircf_percent");
                }
            }
        }
        /// <summary>
        /// The getter returns only this field, so a parent assigned directly on the entity does not
        /// show up here.
        /// </summary>
        private Output_circulating_lane _Output_circulating_lane;
        public global::AlroVex.SI.Convert.SIP.DataV9.Output_circulating_lane Output_circulating_lane
        {
            get { return _Output_circulating_lane; }
            set
            {
                if (_Output_circulating_lane != value)
                {
                    SendPropertyChanging();
                    Output_circulating_lane p = _Output_circulating_lane;
                    // Detaches from the old parent on both levels: the entity link and the old
                    // parent entity's set first, then this wrapper from the old parent's wrapper
                    // set.
                    if (p != null == true)
                    {
                        Entity.Output_circulating_lane = null;
                        p.Entity.Output_circulating_lane_mcs.Remove(Entity);
                        _Output_circulating_lane = null;
                        p.Output_circulating_lane_mcs.Remove(this);
                    }
                    _Output_circulating_lane = value;
                    if (value != null == true)
                    {
                        // Reading a set not read before wraps its records anew, this one's too, so
                        // that second wrapper is taken out before this one goes in.
                        value.Output_circulating_lane_mcs.RemoveWhere(o => o.Entity == Entity);
                        value.Output_circulating_lane_mcs.Add(this);
                        // The entity is added to the new parent's collection only when it is not
                        // already linked to that entity, so a repeat assignment does not add it
                        // twice.
                        if (Entity.Output_circulating_lane != value.Entity)
                        {
                            Entity.Output_circulating_lane = value.Entity;
                            value.Entity.Output_circulating_lane_mcs.Add(Entity);
                        }
                    }
                    // Raised only after both the old and the new sides are updated; assigning null
                    // just detaches.
                    SendPropertyChanged("Output_circulating_lane");
                }
            }
        }

        /// <summary>
        /// The optional argument lets one method serve both constructors and deserialization.
        /// </summary>
        void Initialize(global::AlroVex.SI.Entities.ProjectDB.Output_circulating_lane_mc entity = null)
        {
            Entity = entity ?? new global::AlroVex.SI.Entities.ProjectDB.Output_circulating_lane_mc();
        }

        /// <summary>
        /// DataContractSerializer does not run constructors, so without this Entity would be null
        /// and the first property write during deserialization would throw. EditorBrowsable Never
        /// hides the method from editor completion lists.
        /// </summary>
        [OnDeserializing, EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public void OnDeserializing(StreamingContext context)
        {
            Initialize();
        }
    }
}
