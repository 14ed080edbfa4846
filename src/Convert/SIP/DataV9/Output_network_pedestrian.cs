/*
 * Exposes one stored pedestrian output record as serializable properties that raise change events;
 * every property reads and writes straight through the wrapped Entity, so Entity must exist before
 * any property is touched, which both constructors and OnDeserializing ensure. Each setter
 * compares the stored value with the new one and, only when they differ, raises PropertyChanging,
 * writes the entity, then raises PropertyChanged with the property name. The NetworkOutput
 * property keeps the wrapper-level parent link and the entity-level parent link in step on both
 * sides.
 */
#nullable disable
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace AlroVex.SI.Convert.SIP.DataV9;

/// <summary>
/// IsReference makes the data contract serializer write each instance once and refer back to it, so
/// object graphs that reach this object more than once keep a single shared instance.
/// </summary>
[DataContract(IsReference = true)]
public class Output_network_pedestrian : INotifyPropertyChanging, INotifyPropertyChanged
{
    /// <summary>
    /// One shared instance with an empty name is reused for every changing event, so
    /// PropertyChanging never tells listeners which property is about to change; only
    /// PropertyChanged carries the name.
    /// </summary>
    private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(string.Empty);

    /// <summary>
    /// Not a DataMember, so it is never serialized itself; the DataMember properties below carry
    /// its values in and out.
    /// </summary>
    internal global::AlroVex.SI.Entities.ProjectDB.Output_network_pedestrian Entity { get; set; }

    #region INotifyPropertyChanged

    public event PropertyChangingEventHandler PropertyChanging;
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// The null-conditional call makes this a no-op when nothing is subscribed.
    /// </summary>
    protected virtual void SendPropertyChanging() => PropertyChanging?.Invoke(this, emptyChangingEventArgs);

    protected virtual void SendPropertyChanged(String propertyName) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

    #endregion INotifyPropertyChanged
    public Output_network_pedestrian()
    {
        Initialize();
    }

    /// <summary>
    /// The entity passed in is used as is, so later setters change that same entity object.
    /// </summary>
    public Output_network_pedestrian(global::AlroVex.SI.Entities.ProjectDB.Output_network_pedestrian entity)
    {
        Initialize(entity);
    }

    /// <summary>
    /// Marked as the key; like every setter here, writing the value already stored raises no
    /// events.
    /// </summary>
    [DataMember]
    [System.ComponentModel.DataAnnotations.Key]
    public int Output_network_pedestrian_id
    {
        get => Entity.Output_network_pedestrian_id;

        set
        {
            if (Entity.Output_network_pedestrian_id != value)
            {
                SendPropertyChanging();
                Entity.Output_network_pedestrian_id = value;
                SendPropertyChanged(nameof(Output_network_pedestrian_id));
            }
        }
    }

    /// <summary>
    /// A plain scalar: setting it does not change the NetworkOutput property below, and assigning
    /// NetworkOutput does not write this id in this class.
    /// </summary>
    [DataMember]
    public int NetworkOutput_id
    {
        get => Entity.NetworkOutput_id;

        set
        {
            if (Entity.NetworkOutput_id != value)
            {
                SendPropertyChanging();
                Entity.NetworkOutput_id = value;
                SendPropertyChanged(nameof(NetworkOutput_id));
            }
        }
    }

    /// <summary>
    /// For float properties, NaN never equals NaN, so assigning NaN over a stored NaN still counts
    /// as a change and raises both events.
    /// </summary>
    [DataMember]
    public float ArrivalFlowTotal
    {
        get => Entity.ArrivalFlowTotal;

        set
        {
            if (Entity.ArrivalFlowTotal != value)
            {
                SendPropertyChanging();
                Entity.ArrivalFlowTotal = value;
                SendPropertyChanged(nameof(ArrivalFlowTotal));
            }
        }
    }

    [DataMember]
    public float DemandFlowTotal
    {
        get => Entity.DemandFlowTotal;

        set
        {
            if (Entity.DemandFlowTotal != value)
            {
                SendPropertyChanging();
                Entity.DemandFlowTotal = value;
                SendPropertyChanged(nameof(DemandFlowTotal));
            }
        }
    }

    [DataMember]
    public float DelayControlTotal
    {
        get => Entity.DelayControlTotal;

        set
        {
            if (Entity.DelayControlTotal != value)
            {
                SendPropertyChanging();
                Entity.DelayControlTotal = value;
                SendPropertyChanged(nameof(DelayControlTotal));
            }
        }
    }

    [DataMember]
    public float DelayControlAverage
    {
        get => Entity.DelayControlAverage;

        set
        {
            if (Entity.DelayControlAverage != value)
            {
                SendPropertyChanging();
                Entity.DelayControlAverage = value;
                SendPropertyChanged(nameof(DelayControlAverage));
            }
        }
    }

    [DataMember]
    public float DelayControlAverageWorstMovement
    {
        get => Entity.DelayControlAverageWorstMovement;

        set
        {
            if (Entity.DelayControlAverageWorstMovement != value)
            {
                SendPropertyChanging();
                Entity.DelayControlAverageWorstMovement = value;
                SendPropertyChanged(nameof(DelayControlAverageWorstMovement));
            }
        }
    }

    [DataMember]
    public float StopsTotal
    {
        get => Entity.StopsTotal;

        set
        {
            if (Entity.StopsTotal != value)
            {
                SendPropertyChanging();
                Entity.StopsTotal = value;
                SendPropertyChanged(nameof(StopsTotal));
            }
        }
    }

    [DataMember]
    public float StopRate
    {
        get => Entity.StopRate;

        set
        {
            if (Entity.StopRate != value)
            {
                SendPropertyChanging();
                Entity.StopRate = value;
                SendPropertyChanged(nameof(StopRate));
            }
        }
    }

    [DataMember]
    public float ProportionQueued
    {
        get => Entity.ProportionQueued;

        set
        {
            if (Entity.ProportionQueued != value)
            {
                SendPropertyChanging();
                Entity.ProportionQueued = value;
                SendPropertyChanged(nameof(ProportionQueued));
            }
        }
    }

    [DataMember]
    public float PerformanceIndex
    {
        get => Entity.PerformanceIndex;

        set
        {
            if (Entity.PerformanceIndex != value)
            {
                SendPropertyChanging();
                Entity.PerformanceIndex = value;
                SendPropertyChanged(nameof(PerformanceIndex));
            }
        }
    }

    [DataMember]
    public float TravelDistanceTotal
    {
        get => Entity.TravelDistanceTotal;

        set
        {
            if (Entity.TravelDistanceTotal != value)
            {
                SendPropertyChanging();
                Entity.TravelDistanceTotal = value;
                SendPropertyChanged(nameof(TravelDistanceTotal));
            }
        }
    }

    [DataMember]
    public float TravelDistanceAverage
    {
        get => Entity.TravelDistanceAverage;

        set
        {
            if (Entity.TravelDistanceAverage != value)
            {
                SendPropertyChanging();
                Entity.TravelDistanceAverage = value;
                SendPropertyChanged(nameof(TravelDistanceAverage));
            }
        }
    }

    [DataMember]
    public float TravelTimeTotal
    {
        get => Entity.TravelTimeTotal;

        set
        {
            if (Entity.TravelTimeTotal != value)
            {
                SendPropertyChanging();
                Entity.TravelTimeTotal = value;
                SendPropertyChanged(nameof(TravelTimeTotal));
            }
        }
    }

    [DataMember]
    public float TravelTimeAverage
    {
        get => Entity.TravelTimeAverage;

        set
        {
            if (Entity.TravelTimeAverage != value)
            {
                SendPropertyChanging();
                Entity.TravelTimeAverage = value;
                SendPropertyChanged(nameof(TravelTimeAverage));
            }
        }
    }

    [DataMember]
    public float TravelSpeed
    {
        get => Entity.TravelSpeed;

        set
        {
            if (Entity.TravelSpeed != value)
            {
                SendPropertyChanging();
                Entity.TravelSpeed = value;
                SendPropertyChanged(nameof(TravelSpeed));
            }
        }
    }

    [DataMember]
    public float OperatingCostTotal
    {
        get => Entity.OperatingCostTotal;

        set
        {
            if (Entity.OperatingCostTotal != value)
            {
                SendPropertyChanging();
                Entity.OperatingCostTotal = value;
                SendPropertyChanged(nameof(OperatingCostTotal));
            }
        }
    }
    /// <summary>
    /// Wrapper-side parent reference, kept apart from Entity.NetworkOutput and not a DataMember, so
    /// it is lost on serialization.
    /// </summary>
    private NetworkOutput _NetworkOutput;
    public NetworkOutput NetworkOutput
    {
        get => _NetworkOutput;

        set
        {
            if (_NetworkOutput != value)
            {
                SendPropertyChanging();
                // Detaching from the old parent happens in four steps: the entity link, the old
                // parent's entity collection, this field, then the old parent's wrapper
                // collection.
                NetworkOutput previousValue = _NetworkOutput;
                if (previousValue != null)
                {
                    Entity.NetworkOutput = null;
                    previousValue.Entity.Output_network_pedestrians.Remove(this.Entity);
                    // The field is cleared before the wrapper collection removal, so any re-entry
                    // into this setter with null during that removal finds no change and returns
                    // at once.
                    _NetworkOutput = null;
                    previousValue.Output_network_pedestrians.Remove(this);
                }

                // Stored before the new parent's collections are touched, so re-entry with the
                // same value during the Add below is also a no-op.
                _NetworkOutput = value;
                if (value != null)
                {
                    // Drops any other wrapper of this same entity from the new parent first; for
                    // example, if wrapper B of this entity is already there, B is removed and this
                    // one added, leaving a single wrapper per entity.
                    value.Output_network_pedestrians.RemoveWhere(o => o.Entity == Entity);
                    value.Output_network_pedestrians.Add(this);
                    // The entity side is written only when the entity does not already point at
                    // the new parent's entity, so an entity graph that is already linked (such as
                    // one passed to the constructor) is not added to the collection a second time.
                    if (!object.ReferenceEquals(Entity.NetworkOutput, value.Entity))
                    {
                        Entity.NetworkOutput = value.Entity;
                        value.Entity.Output_network_pedestrians.Add(Entity);
                    }
                }

                // Raised after both sides are linked, so handlers see the finished state.
                SendPropertyChanged(nameof(NetworkOutput));
            }
        }

    }

    /// <summary>
    /// A null argument, including the default, gives a freshly created entity instead of leaving
    /// Entity null.
    /// </summary>
    void Initialize(global::AlroVex.SI.Entities.ProjectDB.Output_network_pedestrian entity = null)
    {
        Entity = entity ?? new global::AlroVex.SI.Entities.ProjectDB.Output_network_pedestrian();
    }

    /// <summary>
    /// The data contract serializer does not run constructors, so without this callback Entity
    /// would be null when the DataMember setters run and they would throw; it supplies an entity
    /// before the members are assigned.
    /// </summary>
    [OnDeserializing]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void OnDeserializing(StreamingContext context)
    {
        Initialize();
    }
}
