/*
 * Wraps one database entity for a roundabout vehicle movement and exposes its columns as
 * properties that raise change notifications. Each scalar property reads and writes straight
 * through to the wrapped Entity. A setter that receives a different value raises PropertyChanging,
 * writes the entity, then raises PropertyChanged with the property's name. The constructors and
 * the deserialization hook all route through Initialize, so Entity is set before any property is
 * used. The Model property keeps two links in step, the wrapper-level collections and the
 * entity-level relationship, on both the old and the new owner.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Xml.Serialization;


namespace AlroVex.SI.Convert.ResModel.ModelV9
{
    /// <summary>
    /// IsReference = true makes the data contract serializer keep object identity, so an instance
    /// reached twice, as through Model and its child collection, is written once and referenced by
    /// id instead of being serialized repeatedly.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(IsReference = true)]
    public class Model_movement_vehicle_od_roundabout : System.ComponentModel.INotifyPropertyChanging, global::System.ComponentModel.INotifyPropertyChanged
    {


        /// <SUMMARY>
        /// Default constructor.
        /// </SUMMARY>
        public Model_movement_vehicle_od_roundabout()
        {
            // Initialize with no argument creates a fresh, empty entity to back the properties.
            Initialize();
        }

        /// <SUMMARY>
        /// Initializes a new instance of the <see cref="Model_movement_vehicle_od_roundabout" /> class.
        /// </SUMMARY>
        /// <PARAM name="entity">The entity object this new object wraps.</PARAM>
        public Model_movement_vehicle_od_roundabout(AlroVex.SI.Entities.ResourcesDB.Model_movement_vehicle_od_roundabout entity)
        {
            // A null entity argument is not rejected; Initialize falls back to a new empty entity,
            // just as the default constructor does.
            Initialize(entity);
        }

        /// <SUMMARY>
        /// Gets or sets the encapsulated entity.
        /// </SUMMARY>
        /// <VALUE>The entity.</VALUE>
        internal AlroVex.SI.Entities.ResourcesDB.Model_movement_vehicle_od_roundabout Entity { get; set; }

        #region Extensibility Method Definitions

        /// <SUMMARY>
        /// Called when this object is deserializing.
        /// </SUMMARY>
        [System.Runtime.Serialization.OnDeserializing]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        public void OnDeserializing(System.Runtime.Serialization.StreamingContext context)
        {
            // The data contract serializer does not run constructors, so without this hook Entity
            // would be null and the first DataMember setter would throw a NullReferenceException;
            // it runs before member values are assigned.
            Initialize();
        }

        #endregion



        #region INotifyPropertyChanging and INotifyPropertyChanged Members

        /// <summary>
        /// A single static instance is shared by all objects and reused on every change; its empty
        /// property name is the conventional signal that the change is not tied to one named
        /// property.
        /// </summary>
        private static System.ComponentModel.PropertyChangingEventArgs emptyChangingEventArgs = new System.ComponentModel.PropertyChangingEventArgs(String.Empty);

        /// <summary>
        /// Occurs when a property value is changing.
        /// </summary>
        public event System.ComponentModel.PropertyChangingEventHandler PropertyChanging;

        /// <summary>
        /// Occurs when a property value has changed.
        /// </summary>
        public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Called when a property value is changing.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            // With no subscribers the call does nothing, so changing properties on an unobserved
            // object costs only the field write.
            if ((this.PropertyChanging != null))
            {
                this.PropertyChanging(this, emptyChangingEventArgs);
            }
        }

        /// <summary>
        /// Called when a property value has changed.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        protected virtual void SendPropertyChanged(String propertyName)
        {
            if ((this.PropertyChanged != null))
            {
                // Unlike the changing event, each call allocates new arguments carrying the
                // specific property name.
                this.PropertyChanged(this, new global::System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        /// <SUMMARY>
        /// Primary key.
        /// </SUMMARY>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.ComponentModel.DataAnnotations.Key]
        public int Model_movement_vehicle_od_roundabout_id
        {
            // The value is not cached; it is always whatever the wrapped entity currently holds.
            get { return Entity.Model_movement_vehicle_od_roundabout_id; }
            set
            {
                // Assigning the value already stored raises no events; for example, setting 7 when
                // the key is already 7 leaves both events silent.
                if (Entity.Model_movement_vehicle_od_roundabout_id != value)
                {
                    // PropertyChanging fires before the write so handlers still see the old value,
                    // and PropertyChanged fires after it.
                    SendPropertyChanging();
                    Entity.Model_movement_vehicle_od_roundabout_id = value;
                    SendPropertyChanged("Model_movement_vehicle_od_roundabout_id");
                }
            }
        }

        /// <SUMMARY>
        /// ID of model.
        /// </SUMMARY>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Model_id
        {
            get { return Entity.Model_id; }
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

        /// <SUMMARY>
        /// Movement type.
        /// </SUMMARY>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Mov_type
        {
            get { return Entity.Mov_type; }
            set
            {
                if (Entity.Mov_type != value)
                {
                    SendPropertyChanging();
                    Entity.Mov_type = value;
                    SendPropertyChanged("Mov_type");
                }
            }
        }

        /// <SUMMARY>
        /// Outmovement local destination.
        /// </SUMMARY>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Local_dest
        {
            get { return Entity.Local_dest; }
            set
            {
                if (Entity.Local_dest != value)
                {
                    SendPropertyChanging();
                    Entity.Local_dest = value;
                    SendPropertyChanged("Local_dest");
                }
            }
        }

        /// <SUMMARY>
        /// Flag to specify if the practical degree of saturation over-ride should be modified.
        /// </SUMMARY>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Practical_degree_of_saturation_user
        {
            get { return Entity.Practical_degree_of_saturation_user; }
            set
            {
                if (Entity.Practical_degree_of_saturation_user != value)
                {
                    SendPropertyChanging();
                    Entity.Practical_degree_of_saturation_user = value;
                    SendPropertyChanged("Practical_degree_of_saturation_user");
                }
            }
        }

        /// <SUMMARY>
        /// Practical degree of saturation over-ride.
        /// </SUMMARY>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public float Practical_degree_of_saturation
        {
            get { return Entity.Practical_degree_of_saturation; }
            set
            {
                // Float comparison uses !=, so assigning NaN counts as a change every time,
                // because NaN never equals itself.
                if (Entity.Practical_degree_of_saturation != value)
                {
                    SendPropertyChanging();
                    Entity.Practical_degree_of_saturation = value;
                    SendPropertyChanged("Practical_degree_of_saturation");
                }
            }
        }

        /// <SUMMARY>
        /// Flag to indicate if the gap acceptance parameters have been over-ridden by the user.
        /// </SUMMARY>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Is_gap_acceptance_usergiven
        {
            get { return Entity.Is_gap_acceptance_usergiven; }
            set
            {
                if (Entity.Is_gap_acceptance_usergiven != value)
                {
                    SendPropertyChanging();
                    Entity.Is_gap_acceptance_usergiven = value;
                    SendPropertyChanged("Is_gap_acceptance_usergiven");
                }
            }
        }

        /// <SUMMARY>
        /// User's critical gap (s).
        /// </SUMMARY>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public float Critical_gap
        {
            get { return Entity.Critical_gap; }
            set
            {
                if (Entity.Critical_gap != value)
                {
                    SendPropertyChanging();
                    Entity.Critical_gap = value;
                    SendPropertyChanged("Critical_gap");
                }
            }
        }

        /// <SUMMARY>
        /// User's followup headway (s).
        /// </SUMMARY>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public float Followup_headway
        {
            get { return Entity.Followup_headway; }
            set
            {
                if (Entity.Followup_headway != value)
                {
                    SendPropertyChanging();
                    Entity.Followup_headway = value;
                    SendPropertyChanged("Followup_headway");
                }
            }
        }

        /// <SUMMARY>
        /// Minimum departures.
        /// </SUMMARY>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public float Minimum_departures
        {
            get { return Entity.Minimum_departures; }
            set
            {
                if (Entity.Minimum_departures != value)
                {
                    SendPropertyChanging();
                    Entity.Minimum_departures = value;
                    SendPropertyChanged("Minimum_departures");
                }
            }
        }

        /// <SUMMARY>
        /// Exit flow effect.
        /// </SUMMARY>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public float Exit_flow_effect
        {
            get { return Entity.Exit_flow_effect; }
            set
            {
                if (Entity.Exit_flow_effect != value)
                {
                    SendPropertyChanging();
                    Entity.Exit_flow_effect = value;
                    SendPropertyChanged("Exit_flow_effect");
                }
            }
        }

        /// <SUMMARY>
        /// Percent of traffic that is opposed by the nearest stream (%).
        /// </SUMMARY>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public float Percent_opposed_by_nearest
        {
            get { return Entity.Percent_opposed_by_nearest; }
            set
            {
                if (Entity.Percent_opposed_by_nearest != value)
                {
                    SendPropertyChanging();
                    Entity.Percent_opposed_by_nearest = value;
                    SendPropertyChanged("Percent_opposed_by_nearest");
                }
            }
        }

        /// <summary>
        /// This is the wrapper-level owner, kept separately from Entity.Model; Initialize does not
        /// set it, so a wrapper built around an entity that already has a model reports null here
        /// until Model is assigned.
        /// </summary>
        private global::AlroVex.SI.Convert.ResModel.ModelV9.Model _Model;

        /// <SUMMARY>
        /// The model that this Model_movement_vehicle_od_roundabout belongs to.
        /// </SUMMARY>
        public global::AlroVex.SI.Convert.ResModel.ModelV9.Model Model
        {
            get
            {
                return _Model;
            }
            set
            {
                // The comparison is by reference, so only the very same Model instance
                // short-circuits; this early return also ends any nested call that assigns the
                // value already stored.
                if (ReferenceEquals(_Model, value))
                    return;

                // One PropertyChanging is raised for the whole move, before any detaching starts.
                SendPropertyChanging();
                global::AlroVex.SI.Convert.ResModel.ModelV9.Model oldValue = _Model;

                if (oldValue != null)
                {
                    // The entity-side link is cleared and the entity is taken out of the old
                    // owner's entity collection before the wrapper-level removal below.
                    Entity.Model = null;
                    oldValue.Entity.Model_movement_vehicle_od_roundabouts.Remove(Entity);
                    _Model = null;
                    // Guards against endless recursion.
                    // Must be done after _Model is set to null.
                    oldValue.Model_movement_vehicle_od_roundabouts.Remove(this);
                }

                // _Model is assigned before the wrapper is added to the new owner's collection, so
                // a nested assignment of the same owner during that Add returns at the reference
                // check instead of repeating the attach.
                _Model = value;
                if (value != null)
                {
                    value.Model_movement_vehicle_od_roundabouts.Add(this);
                    // This check prevents adding the entity to value.Entity's collection a second
                    // time when it already points at that entity, for example when a nested call
                    // has already completed the link.
                    if (Entity.Model != value.Entity)
                    {
                        Entity.Model = value.Entity;
                        value.Entity.Model_movement_vehicle_od_roundabouts.Add(Entity);
                    }
                }
                // PropertyChanged fires once after both the detach and the attach, including when
                // Model is set to null.
                SendPropertyChanged("Model");
            }
        }

        /// <summary>
        /// Both constructors and OnDeserializing call this one method; the optional parameter lets
        /// the parameterless callers share the same null fallback.
        /// </summary>
        private void Initialize(AlroVex.SI.Entities.ResourcesDB.Model_movement_vehicle_od_roundabout entity = null)
        {
            // Entity is internally settable, so replacing it later switches every property to the
            // new entity's values without raising any change events.
            Entity = entity ?? new AlroVex.SI.Entities.ResourcesDB.Model_movement_vehicle_od_roundabout();
        }
    }
}
