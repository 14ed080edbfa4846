/*
 * Wraps a project-database roundabout parameter entity and exposes its columns as data-contract
 * properties that raise change notifications. Each scalar property reads and writes straight
 * through to Entity, so the wrapper keeps no copy of those values. A setter raises
 * PropertyChanging before the write and PropertyChanged after it, and does neither when the value
 * is unchanged. The Sitemodelparameter navigation keeps the wrapper-level collections and the
 * entity-level links in step on both the old and the new parent. Entity is assigned by either
 * constructor or by OnDeserializing, and every property depends on it being set first.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using AlroVex.SI.Entities.ProjectDB;

namespace AlroVex.SI.Convert.SIP.DataV9;

// ReSharper disable once InconsistentNaming
[DataContract(IsReference = true)]
public class Sitemodelparameter_roundabout : INotifyPropertyChanging, INotifyPropertyChanged
{
    #region Initialization
    /// <summary>
    /// Starts with a new, empty entity, so the properties can be read and written at once.
    /// </summary>
    public Sitemodelparameter_roundabout()
    {
        Initialize();
    }

    /// <summary>
    /// Wraps the given entity itself, so every setter writes into that same object. If it is null,
    /// Initialize creates a fresh entity instead.
    /// </summary>
    public Sitemodelparameter_roundabout(Entities.ProjectDB.Sitemodelparameter_roundabout entity)
    {
        Initialize(entity);
    }

    /// <summary>
    /// Backing store for every DataMember property. None of the accessors check it for null, so it
    /// must be assigned before any property is touched.
    /// </summary>
    internal Entities.ProjectDB.Sitemodelparameter_roundabout Entity { get; set; }
    #endregion
    
    #region Notify property change
    public event PropertyChangingEventHandler? PropertyChanging;
    public event PropertyChangedEventHandler? PropertyChanged;
    /// <summary>
    /// One shared instance is reused, so PropertyChanging always carries an empty property name and
    /// a listener cannot tell which property is about to change.
    /// </summary>
    private static readonly PropertyChangingEventArgs emptyChangingEventArgs = new(string.Empty);

    protected virtual void SendPropertyChanging()
    {
        if ((PropertyChanging != null))
        {
            PropertyChanging(this, emptyChangingEventArgs);
        }
    }
    
    /// <summary>
    /// The setters pass the name as a string literal, so renaming a property also means editing its
    /// literal here or listeners will see a stale name.
    /// </summary>
    protected virtual void SendPropertyChanged(string propertyName)
    {
        if ((PropertyChanged != null))
        {
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
    #endregion
    
    #region Properties

    //----------------------------------------------------------------
    //     Primary column
    //----------------------------------------------------------------
    [Key]
    [DataMember]
    // ReSharper disable once InconsistentNaming
    public int Sitemodelparameter_roundabout_id
    {
        get => Entity.Sitemodelparameter_roundabout_id;
        set
        {
            // An assignment with the same value returns early without raising either event. Every
            // setter below follows this pattern.
            if (Entity.Sitemodelparameter_roundabout_id != value)
            {
                SendPropertyChanging();
                Entity.Sitemodelparameter_roundabout_id = value;
                SendPropertyChanged("Sitemodelparameter_roundabout_id");
            }
        }
    }

    //----------------------------------------------------------------
    //     Foreign Key
    //----------------------------------------------------------------
    [DataMember]
    // ReSharper disable once InconsistentNaming
    public int Sitemodelparameter_id
    {
        get => Entity.Sitemodelparameter_id;
        set
        {
            if (Entity.Sitemodelparameter_id != value)
            {
                SendPropertyChanging();
                Entity.Sitemodelparameter_id = value;
                SendPropertyChanged("Sitemodelparameter_id");
            }
        }
    }

    //----------------------------------------------------------------
    //     Other properties
    //----------------------------------------------------------------
    
    [DataMember]
    public float ALPMIN
    {
        get => Entity.ALPMIN;
        set
        {
            // For floats, != treats NaN as unequal to itself. Assigning NaN over a stored NaN
            // therefore writes the value again and raises both events each time.
            if (Entity.ALPMIN != value)
            {
                SendPropertyChanging();
                Entity.ALPMIN = value;
                SendPropertyChanged("ALPMIN");
            }
        }
    }
    
    [DataMember]
    public float ALPMAX
    {
        get => Entity.ALPMAX;
        set
        {
            if (Entity.ALPMAX != value)
            {
                SendPropertyChanging();
                Entity.ALPMAX = value;
                SendPropertyChanged("ALPMAX");
            }
        }
    }
    
    [DataMember]
    public float BETMIN
    {
        get => Entity.BETMIN;
        set
        {
            if (Entity.BETMIN != value)
            {
                SendPropertyChanging();
                Entity.BETMIN = value;
                SendPropertyChanged("BETMIN");
            }
        }
    }
    
    [DataMember]
    public float BETMAX
    {
        get => Entity.BETMAX;
        set
        {
            if (Entity.BETMAX != value)
            {
                SendPropertyChanging();
                Entity.BETMAX = value;
                SendPropertyChanged("BETMAX");
            }
        }
    }
    
    [DataMember]
    public float ALPMIN_single_lane
    {
        get => Entity.ALPMIN_single_lane;
        set
        {
            if (Entity.ALPMIN_single_lane != value)
            {
                SendPropertyChanging();
                Entity.ALPMIN_single_lane = value;
                SendPropertyChanged("ALPMIN_single_lane");
            }
        }
    }
    
    [DataMember]
    public float ALPMIN_multi_lane
    {
        get => Entity.ALPMIN_multi_lane;
        set
        {
            if (Entity.ALPMIN_multi_lane != value)
            {
                SendPropertyChanging();
                Entity.ALPMIN_multi_lane = value;
                SendPropertyChanged("ALPMIN_multi_lane");
            }
        }
    }
    
    [DataMember]
    public float Def_lane_width
    {
        get => Entity.Def_lane_width;
        set
        {
            if (Entity.Def_lane_width != value)
            {
                SendPropertyChanging();
                Entity.Def_lane_width = value;
                SendPropertyChanged("Def_lane_width");
            }
        }
    }
    
    [DataMember]
    public float Xp
    {
        get => Entity.Xp;
        set
        {
            if (Entity.Xp != value)
            {
                SendPropertyChanging();
                Entity.Xp = value;
                SendPropertyChanged("Xp");
            }
        }
    }
    
    [DataMember]
    public float Xp_uninterrupted
    {
        get => Entity.Xp_uninterrupted;
        set
        {
            if (Entity.Xp_uninterrupted != value)
            {
                SendPropertyChanging();
                Entity.Xp_uninterrupted = value;
                SendPropertyChanged("Xp_uninterrupted");
            }
        }
    }
    
    [DataMember]
    public float ABMAX
    {
        get => Entity.ABMAX;
        set
        {
            if (Entity.ABMAX != value)
            {
                SendPropertyChanging();
                Entity.ABMAX = value;
                SendPropertyChanged("ABMAX");
            }
        }
    }
    
    [DataMember]
    public float ABMIN
    {
        get => Entity.ABMIN;
        set
        {
            if (Entity.ABMIN != value)
            {
                SendPropertyChanging();
                Entity.ABMIN = value;
                SendPropertyChanged("ABMIN");
            }
        }
    }
    
    [DataMember]
    public float Rou_max_neg_spd
    {
        get => Entity.Rou_max_neg_spd;
        set
        {
            if (Entity.Rou_max_neg_spd != value)
            {
                SendPropertyChanging();
                Entity.Rou_max_neg_spd = value;
                SendPropertyChanged("Rou_max_neg_spd");
            }
        }
    }

    //----------------------------------------------------------------
    //     Locally tracked related object
    //----------------------------------------------------------------
    private Sitemodelparameter? _Sitemodelparameter;
    
    /// <summary>
    /// Not a DataMember, so this link is not serialized and stays null after deserialization until
    /// it is set again.
    /// </summary>
    public Sitemodelparameter? Sitemodelparameter {
        get => _Sitemodelparameter;
        set {
            // Compares references, so assigning the wrapper that is already held does nothing,
            // even though a different wrapper over the same entity would go through the full
            // relink.
            if (!ReferenceEquals(_Sitemodelparameter, value))
            {
                SendPropertyChanging();
                var previousValue = _Sitemodelparameter;
                    
                // Detaches from the old parent on both levels. The entity link is cleared and the
                // entity is removed from the parent's entity collection. Then the field is nulled
                // before this wrapper is removed from the parent's wrapper collection, so anything
                // reacting to that removal sees this object already detached.
                if ((previousValue != null))
                {
                    Entity.Sitemodelparameter = null;
                    previousValue.Entity.Sitemodelparameter_roundabouts.Remove(Entity);
                    _Sitemodelparameter = null;
                    previousValue.Sitemodelparameter_roundabouts.Remove(this);
                }
                    
                _Sitemodelparameter = value;

                // Assigning null stops after the detach, leaving both levels unlinked.
                if ((value != null))
                {
                    // Keeps at most one wrapper per entity in the parent's collection. If the
                    // parent held wrapper A over entity E and this is wrapper B over E, A is
                    // dropped and B is added.
                    value.Sitemodelparameter_roundabouts.RemoveWhere(o => o.Entity == Entity);
                    value.Sitemodelparameter_roundabouts.Add(this);

                    // When the entity already points at the parent's entity, for example in a
                    // graph built from loaded entities, the link is left alone and the entity is
                    // not added to the parent's entity collection a second time.
                    if (!ReferenceEquals(Entity.Sitemodelparameter, value.Entity))
                    {
                        Entity.Sitemodelparameter = value.Entity;
                        value.Entity.Sitemodelparameter_roundabouts.Add(Entity);
                    }
                }
                    
                SendPropertyChanged("Sitemodelparameter");
            }
        }
    }

    #endregion
    
    #region Initialization
    /// <summary>
    /// The optional parameter lets the parameterless constructor and OnDeserializing share this
    /// path, each getting a new entity.
    /// </summary>
    private void Initialize(Entities.ProjectDB.Sitemodelparameter_roundabout? entity = null) =>
        Entity = entity ?? new Entities.ProjectDB.Sitemodelparameter_roundabout();

    /// <summary>
    /// Hidden from editors and called by the serializer before members are read. It installs a
    /// blank entity so the DataMember setters that follow have a target to write into.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [OnDeserializing]
    public void OnDeserializing(StreamingContext context)
    {
        Initialize();
    }
    #endregion
}
