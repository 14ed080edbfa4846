/*
 * Wraps a database entity of the same name as a change-notifying object that the data contract
 * serializer can handle. Each scalar property reads and writes straight through to the wrapped
 * Entity. A setter fires PropertyChanging before the write and PropertyChanged after it, and only
 * when the value actually differs. The Model navigation property keeps two links in step: the link
 * between wrappers and the link between the underlying entities, in both directions. The
 * constructors and the deserialization hook all go through Initialize, so Entity is set before any
 * property is touched.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using AlroVex.SI.Entities.ResourcesDB;
namespace AlroVex.SI.Convert.ResModel
{
namespace ModelV9
{
/// <summary>
/// IsReference makes the serializer write an instance that appears more than once in a graph a
/// single time, and refer to it by id after that.
/// </summary>
[DataContract(IsReference = true)]
public class Model_movement_vehicle_od_signalised : INotifyPropertyChanging, INotifyPropertyChanged
{
    #region Private Fields
    
    /// <summary>
    /// One shared instance with an empty property name is used for every PropertyChanging event, so
    /// handlers cannot tell which property is about to change.
    /// </summary>
    private static System.ComponentModel.PropertyChangingEventArgs emptyChangingEventArgs = new System.ComponentModel.PropertyChangingEventArgs(String.Empty);
    /// <summary>
    /// Holds the parent at the wrapper level, kept apart from Entity.Model, which holds the parent
    /// at the entity level.
    /// </summary>
    private Model _Model;

    
    #endregion

    #region Constructors
    public Model_movement_vehicle_od_signalised()
    {
        // Creates a fresh, empty entity to wrap.
        Initialize();
    }
    public Model_movement_vehicle_od_signalised(AlroVex.SI.Entities.ResourcesDB.Model_movement_vehicle_od_signalised entity)
    {
        // Wraps the given entity as is, so changes made through this object show up on that
        // entity. Passing null gives a fresh entity instead.
        Initialize(entity);
    }
    #endregion
    

    #region Public Properties
    

    
    /// <summary>
    /// The backing store for every DataMember property. Initialize always sets it, so the getters
    /// never dereference null.
    /// </summary>
    internal AlroVex.SI.Entities.ResourcesDB.Model_movement_vehicle_od_signalised Entity { get; set; }

    
    #region Model_movement_vehicle_od_signalised_id

    [DataMember]
    [System.ComponentModel.DataAnnotations.Key]
    public int Model_movement_vehicle_od_signalised_id
    {
        get { return Entity.Model_movement_vehicle_od_signalised_id; }
        set
        {
            // Skipping equal values means a no-op assignment raises no events.
            if (Entity.Model_movement_vehicle_od_signalised_id != value)
            {
                // The order matters: the changing notice goes out before the entity is written,
                // and the changed notice with the name goes out after.
                SendPropertyChanging();
                Entity.Model_movement_vehicle_od_signalised_id = value;
                SendPropertyChanged("Model_movement_vehicle_od_signalised_id");
            }
        }
    }
    #endregion
    
    
    #region Model_id

    [DataMember]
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
    #endregion
    
    
    #region Mov_type

    [DataMember]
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
    #endregion

    #region Local_dest

    [DataMember]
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
    #endregion

    #region Turn_on_red

    [DataMember]
    public bool Turn_on_red
    {
        get { return Entity.Turn_on_red; }
        set
        {
            if (Entity.Turn_on_red != value)
            {
                SendPropertyChanging();
                Entity.Turn_on_red = value;
                SendPropertyChanged("Turn_on_red");
            }
        }
    }
    #endregion

    #region Practical_degree_of_saturation_user

    [DataMember]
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
    #endregion

    #region Practical_degree_of_saturation

    [DataMember]
    public float Practical_degree_of_saturation
    {
        get { return Entity.Practical_degree_of_saturation; }
        set
        {
            // The float comparison is exact, and NaN never equals itself, so assigning NaN raises
            // both events every time, even when the value is already NaN.
            if (Entity.Practical_degree_of_saturation != value)
            {
                SendPropertyChanging();
                Entity.Practical_degree_of_saturation = value;
                SendPropertyChanged("Practical_degree_of_saturation");
            }
        }
    }
    #endregion

    #region Critical_gap

    [DataMember]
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
    #endregion
    
    
    #region Followup_headway

    [DataMember]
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
    #endregion
    
    
    #region End_departures

    [DataMember]
    public float End_departures
    {
        get { return Entity.End_departures; }
        set
        {
            if (Entity.End_departures != value)
            {
                SendPropertyChanging();
                Entity.End_departures = value;
                SendPropertyChanged("End_departures");
            }
        }
    }
    #endregion

    #region Exit_flow_effect

    [DataMember]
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
    #endregion

    #region Percent_opposed_by_nearest

    [DataMember]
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

    #endregion

    #endregion

    #region Navigation Properties

    #region Model

    public Model Model
    {
        get { return _Model; }
        set
        {
            // Re-assigning the current parent does nothing and raises no events.
            if (_Model != value)
            {
                SendPropertyChanging();
                Model previousValue = _Model;
                if (previousValue != null)
                {
                    // Detaches from the old parent on both layers: the entity back-reference and
                    // the old entity's child list, then the wrapper field and the old wrapper's
                    // child list.
                    Entity.Model = null;
                    previousValue.Entity.Model_movement_vehicle_od_signaliseds.Remove(Entity);
                    // The field is cleared before the removal from the old wrapper's list, so
                    // during that removal this object already reports no parent.
                    _Model = null;
                    previousValue.Model_movement_vehicle_od_signaliseds.Remove(this);
                }
                _Model = value;
                if (value != null)
                {
                    value.Model_movement_vehicle_od_signaliseds.Add(this);
                    // The entity link is only written when it differs. For example, if this
                    // wrapper was built around an entity already linked to value.Entity, just the
                    // wrapper list gains an entry, and the entity list does not get a duplicate.
                    if (Entity.Model != value.Entity)
                    {
                        Entity.Model = value.Entity;
                        value.Entity.Model_movement_vehicle_od_signaliseds.Add(Entity);
                    }
                }
                // Detaching and attaching raise one changing and one changed event between them.
                SendPropertyChanged("Model");
            }
        }
    }

    #endregion

    #endregion

    #region INotifyPropertyChanging

    /// <summary>
    /// The event's backing field is excluded from serialization, so subscribers are not carried
    /// into a copy that is deserialized.
    /// </summary>
    [field: NonSerialized()]
    public event System.ComponentModel.PropertyChangingEventHandler PropertyChanging;
    protected virtual void SendPropertyChanging()
    {
        if (PropertyChanging != null)
        {
            PropertyChanging(this, emptyChangingEventArgs);
        }
    }
    #endregion

    #region INotifyPropertyChanged

    [field: NonSerialized()]
    public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
    protected virtual void SendPropertyChanged(String propertyName)
    {
        if (PropertyChanged != null)
        {
            // Each call allocates new args that carry the property name, unlike the shared
            // changing args.
            PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }
    #endregion

    #region TestConvert

    /// <summary>
    /// The data contract serializer does not run constructors. This hook creates Entity before the
    /// DataMember setters run, and without it they would dereference null. Those setters compare
    /// against the new entity's default values.
    /// </summary>
    [OnDeserializing]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public void OnDeserializing(StreamingContext context)
    {
        Initialize();
    }
    #endregion

    private void Initialize(AlroVex.SI.Entities.ResourcesDB.Model_movement_vehicle_od_signalised entity = null)
    {
        // A supplied entity is kept by reference and not copied. Null gets a fresh default entity.
        Entity = entity ?? new AlroVex.SI.Entities.ResourcesDB.Model_movement_vehicle_od_signalised();
    }
}
}
}
