/*
 * Wraps a database entity of the same type name and exposes its four numeric fields with change
 * notifications. Every scalar property reads and writes straight through to Entity. The parent
 * property keeps the wrapper links and the entity links matching in both directions. The child set
 * is filled lazily from Entity's children. Deserialization first gives the object a fresh Entity,
 * so the write-through setters have something to write to.
 */
namespace AlroVex.SI.Convert.SIP.DataV9
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Runtime.Serialization;
    using System.Linq;

    public partial class Output_movement_vehicle_od_mc : INotifyPropertyChanging, INotifyPropertyChanged
    {
        [DataMember]
        public int Effective_control
        {
            get
            {
                return this.Entity.Effective_control;
            }
            set
            {
                // Setting the value it already holds raises neither notification.
                if ((this.Entity.Effective_control != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Effective_control = value;
                    this.SendPropertyChanged("Effective_control");
                }
            }
        }

        [DataMember]
        public int DesiredSpeedMethod
        {
            get
            {
                return this.Entity.DesiredSpeedMethod;
            }
            set
            {
                if ((this.Entity.DesiredSpeedMethod != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.DesiredSpeedMethod = value;
                    this.SendPropertyChanged("DesiredSpeedMethod");
                }
            }
        }

        [DataMember]
        public float DesiredSpeed
        {
            get
            {
                return this.Entity.DesiredSpeed;
            }
            set
            {
                // Float comparison is exact, so writing NaN over NaN still counts as a change and
                // raises both notifications.
                if ((this.Entity.DesiredSpeed != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.DesiredSpeed = value;
                    this.SendPropertyChanged("DesiredSpeed");
                }
            }
        }

        [DataMember]
        public float DesiredSpeedProgram
        {
            get
            {
                return this.Entity.DesiredSpeedProgram;
            }
            set
            {
                if ((this.Entity.DesiredSpeedProgram != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.DesiredSpeedProgram = value;
                    this.SendPropertyChanged("DesiredSpeedProgram");
                }
            }
        }

        public Output_movement_vehicle_od Output_movement_vehicle_od
        {
            get
            {
                return this._Output_movement_vehicle_od;
            }
            set
            {
                if ((this._Output_movement_vehicle_od != value))
                {
                    // The old parent is kept here because the field is cleared before this object
                    // is removed from that parent's set.
                    Output_movement_vehicle_od previousValue = this._Output_movement_vehicle_od;
                    this.SendPropertyChanging();
                    if ((previousValue != null))
                    {
                        // The entity-level link is broken before the wrapper-level one, mirroring
                        // the attach order below.
                        this.Entity.Output_movement_vehicle_od = null;
                        previousValue.Entity.Output_movement_vehicle_od_mcs.Remove(Entity);
                        this._Output_movement_vehicle_od = null;
                        previousValue.Output_movement_vehicle_od_mcs.Remove(this);
                    }
                    this._Output_movement_vehicle_od = value;
                    bool hasValue = (value != null);
                    if ((hasValue == true))
                    {
                        // Drops any wrapper already in the new parent's set for this same entity,
                        // so re-attaching a fresh wrapper replaces the old one rather than sitting
                        // beside it.
                        value.Output_movement_vehicle_od_mcs.RemoveWhere(o => o.Entity == Entity);
                        value.Output_movement_vehicle_od_mcs.Add(this);
                        // When the entities are already linked, the entity is not added again to
                        // the parent entity's collection.
                        if ((this.Entity.Output_movement_vehicle_od != value.Entity))
                        {
                            this.Entity.Output_movement_vehicle_od = value.Entity;
                            value.Entity.Output_movement_vehicle_od_mcs.Add(Entity);
                        }
                    }
                    this.SendPropertyChanged("Output_movement_vehicle_od");
                }
            }
        }

        [DataMember(EmitDefaultValue=false)]
        public HashSet<Output_movement_vehicle_od_mc_gp> Output_movement_vehicle_od_mc_gps
        {
            get
            {
                // The field is assigned before loading because the loader reads it to learn which
                // child entities are already wrapped.
                if ((this._Output_movement_vehicle_od_mc_gps == null))
                {
                    this._Output_movement_vehicle_od_mc_gps = new HashSet<Output_movement_vehicle_od_mc_gp>();
                    this.LoadOutput_movement_vehicle_od_mc_gps();
                }
                return this._Output_movement_vehicle_od_mc_gps;
            }
        }

        private void LoadOutput_movement_vehicle_od_mc_gps()
        {
            // With no Entity the set simply stays empty.
            if ((this.Entity != null))
            {
                List<AlroVex.SI.Entities.ProjectDB.Output_movement_vehicle_od_mc_gp> currentEntities = this._Output_movement_vehicle_od_mc_gps.Select(o => o.Entity).ToList();
                // The filtered children are copied to a list before the loop. The loop then does
                // not enumerate the entity collection while each new wrapper's parent assignment
                // runs.
                foreach (AlroVex.SI.Entities.ProjectDB.Output_movement_vehicle_od_mc_gp e in this.Entity.Output_movement_vehicle_od_mc_gps.Where(e => !currentEntities.Contains(e)).ToList())
                {
                    Output_movement_vehicle_od_mc_gp obj = new Output_movement_vehicle_od_mc_gp(e);
                    // A child joins by having its parent link set to this object, not by a direct
                    // insert into the set.
                    obj.Output_movement_vehicle_od_mc = this;
                }
            }
        }

        public void AddOutput_movement_vehicle_od_mc_gp(Output_movement_vehicle_od_mc_gp obj)
        {
            // Attaches through the child's parent property, so both wrapper and entity links are
            // set the same way as elsewhere.
            obj.Output_movement_vehicle_od_mc = this;
        }

        private void Initialize(AlroVex.SI.Entities.ProjectDB.Output_movement_vehicle_od_mc entity = null)
        {
            // When no entity is passed, a new empty one is created, so Entity is never left null.
            this.Entity = (entity ?? new AlroVex.SI.Entities.ProjectDB.Output_movement_vehicle_od_mc());
        }

        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        [OnDeserializing]
        public void OnDeserializing(StreamingContext context)
        {
            // The data-contract serializer does not run constructors, so without this call Entity
            // would be null when the DataMember setters run.
            Initialize();
        }
    }
}
