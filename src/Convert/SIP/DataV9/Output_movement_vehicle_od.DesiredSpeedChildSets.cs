/*
 * Wraps a project-database entity in a domain object that raises change notifications. Each scalar
 * property reads and writes straight through to Entity, and it notifies only when the new value
 * differs from the stored one. The Outputset setter keeps the links between domain objects and
 * between entities in step: it first unhooks this object from the old parent, then hooks it to the
 * new one. The two child sets are created on first read and filled by wrapping each child entity
 * that has no wrapper yet. Before deserializing, Initialize runs so that Entity is never null
 * while members are restored.
 */
namespace AlroVex.SI.Convert.SIP.DataV9
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    using AlroVex.SI.Entities.ProjectDB;

    public partial class Output_movement_vehicle_od : INotifyPropertyChanging, INotifyPropertyChanged
    {
        [DataMember]
        public bool Has_giveway_control
        {
            get
            {
                return Entity.Has_giveway_control;
            }
            set
            {
                // Comparing first means that writing the current value again raises neither
                // notification.
                if (Entity.Has_giveway_control != value)
                {
                    // The changing event is sent before the write, so listeners that run then
                    // still read the old value through the getter.
                    SendPropertyChanging();
                    Entity.Has_giveway_control = value;
                    SendPropertyChanged("Has_giveway_control");
                }
            }
        }
       
        [DataMember]
        public bool Has_continuous_control
        {
            get
            {
                return Entity.Has_continuous_control;
            }
            set
            {
                if (Entity.Has_continuous_control != value)
                {
                    SendPropertyChanging();
                    Entity.Has_continuous_control = value;
                    SendPropertyChanged("Has_continuous_control");
                }
            }
        }
       
        [DataMember]
        public int Effective_control
        {
            get
            {
                return Entity.Effective_control;
            }
            set
            {
                if (Entity.Effective_control != value)
                {
                    SendPropertyChanging();
                    Entity.Effective_control = value;
                    SendPropertyChanged("Effective_control");
                }
            }
        }
       
        [DataMember]
        public int DesiredSpeedMethod
        {
            get
            {
                return Entity.DesiredSpeedMethod;
            }
            set
            {
                if (Entity.DesiredSpeedMethod != value)
                {
                    SendPropertyChanging();
                    Entity.DesiredSpeedMethod = value;
                    SendPropertyChanged("DesiredSpeedMethod");
                }
            }
        }
       
        [DataMember]
        public float DesiredSpeed
        {
            get
            {
                return Entity.DesiredSpeed;
            }
            set
            {
                if (Entity.DesiredSpeed != value)
                {
                    SendPropertyChanging();
                    Entity.DesiredSpeed = value;
                    SendPropertyChanged("DesiredSpeed");
                }
            }
        }
       
        [DataMember]
        public float DesiredSpeedProgram
        {
            get
            {
                return Entity.DesiredSpeedProgram;
            }
            set
            {
                if (Entity.DesiredSpeedProgram != value)
                {
                    SendPropertyChanging();
                    Entity.DesiredSpeedProgram = value;
                    SendPropertyChanged("DesiredSpeedProgram");
                }
            }
        }
       

        #region Parent: Outputset ********************************************************************

        // Parent property using forward scalar
        public Outputset Outputset
        {
            #region get
            get
            {
                return _Outputset;
            }
            #endregion get

            #region set
            set
            {
                var previousValue = _Outputset;
                // If the same parent is assigned again, the setter does nothing and sends no
                // notifications.
                var hasChanged = (_Outputset != value);
 
               if (hasChanged)
               {
                    SendPropertyChanging();
                    // The old parent is detached at both levels: the entity link and the old
                    // parent entity's child collection, then the domain wrapper from the old
                    // parent's wrapper set.
                    if ((previousValue != null))
                    {
                        // Detach entity and update forward scalar ID
                        Entity.Outputset = null;
                        previousValue.Entity.Output_movement_vehicle_ods.Remove(this.Entity);
                        _Outputset = null;

                        // Detach domain object
                        previousValue.Output_movement_vehicle_ods.Remove(this);
                    }
                    // The backing field is set before the new parent's sets are touched, so code
                    // that runs during the attach already sees the new parent.
                    _Outputset = value;
                    if ((value != null))
                    {
                        // Attach domain object
                        value.Output_movement_vehicle_ods.RemoveWhere(o => o.Entity == Entity);
                        value.Output_movement_vehicle_ods.Add(this);

                        // Attach entity and update forward scalar ID
                        if (Entity.Outputset != value.Entity)
                        {
                            Entity.Outputset = value.Entity;
                            value.Entity.Output_movement_vehicle_ods.Add(this.Entity);
                        }
                    }
                    SendPropertyChanged("Outputset");
                }
            }
            #endregion set
        }
        #endregion Parent: Outputset


        #region Child: Output_movement_vehicle_od_mcs ************************************************

        [DataMember(EmitDefaultValue = false)]
        public HashSet<Output_movement_vehicle_od_mc> Output_movement_vehicle_od_mcs
        {
            #region get
            get
            {
                // The set is built once, on first access. After that, the same instance is
                // returned and is not reloaded from Entity.
                if (_Output_movement_vehicle_od_mcs == null)
                {
                    // The empty set is stored before loading because the load reads this field to
                    // find entities that already have wrappers.
                    _Output_movement_vehicle_od_mcs = new HashSet<Output_movement_vehicle_od_mc>();
                    LoadOutput_movement_vehicle_od_mcs();
                }
                return _Output_movement_vehicle_od_mcs;
            }
            #endregion get
        }


        /// <summary>
        /// If Entity is null, the set is left empty. Otherwise, every child entity that no wrapper
        /// in the set holds yet gets a new wrapper and is given this object as its parent. For
        /// example, 3 child entities with 1 already wrapped yield 2 new wrappers.
        /// </summary>
        private void LoadOutput_movement_vehicle_od_mcs()
        {
            // Do nothing unless connected to MIMEVIA INTERSECTION
            if (Entity != null)
            {
                // Entities already held by Domain Helpers
                var currentEntities = _Output_movement_vehicle_od_mcs.Select(o => o.Entity).ToList();

                // Load remaining child entities and populate Domain Helpers
                foreach (var entity in Entity.Output_movement_vehicle_od_mcs.Where(o => !currentEntities.Contains(o)).ToList()) 
                {
                    var childObject = new Output_movement_vehicle_od_mc(entity);
                    childObject.Output_movement_vehicle_od = this;
                }
            }
        }

        /// <summary>
        /// Adding works only by assigning this object as the child's parent, so any linking between
        /// sets is done by the child's parent setter.
        /// </summary>
        public void AddOutput_movement_vehicle_od_mc(Output_movement_vehicle_od_mc obj)
        {
            obj.Output_movement_vehicle_od = this;
        }
        #endregion Child: Output_movement_vehicle_od_mcs


        #region Child: Output_movement_vehicle_od_platoons ************************************************

        [DataMember(EmitDefaultValue = false)]
        public HashSet<Output_movement_vehicle_od_platoon> Output_movement_vehicle_od_platoons
        {
            #region get
            get
            {
                if (_Output_movement_vehicle_od_platoons == null)
                {
                    _Output_movement_vehicle_od_platoons = new HashSet<Output_movement_vehicle_od_platoon>();
                    LoadOutput_movement_vehicle_od_platoons();
                }
                return _Output_movement_vehicle_od_platoons;
            }
            #endregion get
        }


        /// <summary>
        /// This mirrors LoadOutput_movement_vehicle_od_mcs for platoon children: only entities
        /// without a wrapper are wrapped and parented here.
        /// </summary>
        private void LoadOutput_movement_vehicle_od_platoons()
        {
            // Do nothing unless connected to MIMEVIA INTERSECTION
            if (Entity != null)
            {
                // Entities already held by Domain Helpers
                var currentEntities = _Output_movement_vehicle_od_platoons.Select(o => o.Entity).ToList();

                // Load remaining child entities and populate Domain Helpers
                foreach (var entity in Entity.Output_movement_vehicle_od_platoons.Where(o => !currentEntities.Contains(o)).ToList()) 
                {
                    var childObject = new Output_movement_vehicle_od_platoon(entity);
                    childObject.Output_movement_vehicle_od = this;
                }
            }
        }

        /// <summary>
        /// Like AddOutput_movement_vehicle_od_mc, this only assigns the parent.
        /// </summary>
        public void AddOutput_movement_vehicle_od_platoon(Output_movement_vehicle_od_platoon obj)
        {
            obj.Output_movement_vehicle_od = this;
        }
        #endregion Child: Output_movement_vehicle_od_platoons
        /// <summary>
        /// If no entity is passed, a new empty entity is created, so Entity is never null after
        /// this call.
        /// </summary>
        private void Initialize(AlroVex.SI.Entities.ProjectDB.Output_movement_vehicle_od entity = null)
        {
            Entity = entity ?? new AlroVex.SI.Entities.ProjectDB.Output_movement_vehicle_od();
        }

        /// <summary>
        /// The serializer calls this before it fills in members, because deserialization skips
        /// constructors. Without it, the first property setter would run with a null Entity.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [OnDeserializing] 
        public void OnDeserializing(StreamingContext context) 
        { 
            Initialize();
        }

    }
}
