/*
 * Wraps a project-database Phasemovement_ped entity as a serializable data-contract object that
 * raises change notifications. Each scalar property reads from and writes to the wrapped Entity. A
 * write raises PropertyChanging before and PropertyChanged after, and only when the value actually
 * differs. The Phase property keeps two links in step: this wrapper within its Phase wrapper's
 * Phasemovement_peds set, and the underlying entity within the Phase entity's collection. Every
 * constructor, and deserialization, calls Initialize first, so Entity is set before any property
 * touches it.
 */
namespace AlroVex.SI.Convert.SIP.DataV9;
using System.Runtime.Serialization;
using System.ComponentModel;
using AlroVex.SI.Entities.ProjectDB;

[DataContract(IsReference = true)]
public partial class Phasemovement_ped : INotifyPropertyChanging, INotifyPropertyChanged
{
    /// <summary>
    /// Created once in the static constructor with an empty name, so PropertyChanging handlers are
    /// never told which property is about to change.
    /// </summary>
    private static PropertyChangingEventArgs emptyChangingEventArgs;

    /// <summary>
    /// Wrapper-level link to the owning phase, kept apart from Entity.Phase. The Phase setter
    /// updates both together.
    /// </summary>
    private Phase _Phase;

    public event PropertyChangingEventHandler PropertyChanging;

    public event PropertyChangedEventHandler PropertyChanged;

    protected virtual void SendPropertyChanging()
    {
        if (PropertyChanging != null)
        {
            PropertyChanging(this, emptyChangingEventArgs);
        }
    }

    protected virtual void SendPropertyChanged(string propertyName)
    {
        if (PropertyChanged != null)
        {
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// Like every scalar setter here, writing the value it already holds raises no events. For
    /// example, setting 5 when the id is already 5 does nothing.
    /// </summary>
    [DataMember]
    [System.ComponentModel.DataAnnotations.Key]
    public int Phasemovement_ped_id
    {
        get
        {
            var entity = Entity;
            return entity.Phasemovement_ped_id;
        }
        set
        {
            if (Entity.Phasemovement_ped_id != value)
            {
                SendPropertyChanging();
                Entity.Phasemovement_ped_id = value;
                SendPropertyChanged("Phasemovement_ped_id");
            }
        }
    }
        
    /// <summary>
    /// Writes only the id on the entity. It does not change the Phase navigation property below.
    /// </summary>
    [DataMember]
    public int Phase_id
    {
        get
        {
            var entity = Entity;
            return entity.Phase_id;
        }
        set
        {
            if (Entity.Phase_id != value)
            {
                SendPropertyChanging();
                Entity.Phase_id = value;
                SendPropertyChanged("Phase_id");
            }
        }
    }
        
    [DataMember]
    public int Movement_ped_origin
    {
        get
        {
            var entity = Entity;
            return entity.Movement_ped_origin;
        }
        set
        {
            if (Entity.Movement_ped_origin != value)
            {
                SendPropertyChanging();
                Entity.Movement_ped_origin = value;
                SendPropertyChanged("Movement_ped_origin");
            }
        }
    }
        
    [DataMember]
    public int Movement_ped_type
    {
        get
        {
            var entity = Entity;
            return entity.Movement_ped_type;
        }
        set
        {
            if (Entity.Movement_ped_type != value)
            {
                SendPropertyChanging();
                Entity.Movement_ped_type = value;
                SendPropertyChanged("Movement_ped_type");
            }
        }
    }
        
    [DataMember]
    public int Movement_ped_stage_no
    {
        get
        {
            var entity = Entity;
            return entity.Movement_ped_stage_no;
        }
        set
        {
            if (Entity.Movement_ped_stage_no != value)
            {
                SendPropertyChanging();
                Entity.Movement_ped_stage_no = value;
                SendPropertyChanged("Movement_ped_stage_no");
            }
        }
    }
        
    [DataMember]
    public bool Running
    {
        get
        {
            var entity = Entity;
            return entity.Running;
        }
        set
        {
            if (Entity.Running != value)
            {
                SendPropertyChanging();
                Entity.Running = value;
                SendPropertyChanged("Running");
            }
        }
    }
        
    [DataMember]
    public bool Terminates
    {
        get
        {
            var entity = Entity;
            return entity.Terminates;
        }
        set
        {
            if (Entity.Terminates != value)
            {
                SendPropertyChanging();
                Entity.Terminates = value;
                SendPropertyChanged("Terminates");
            }
        }
    }
        
    [DataMember]
    public bool Undetected
    {
        get
        {
            var entity = Entity;
            return entity.Undetected;
        }
        set
        {
            if (Entity.Undetected != value)
            {
                SendPropertyChanging();
                Entity.Undetected = value;
                SendPropertyChanged("Undetected");
            }
        }
    }
    
    public Phase Phase
    {
        get => _Phase;
        set
        {
            if (_Phase != value)
            {
                SendPropertyChanging();
                // The old phase is saved before _Phase is cleared, so it can still be detached
                // afterwards.
                var phase = _Phase;
                if (phase != null)
                {
                    // The old phase is detached at the entity level first, then at the wrapper
                    // level.
                    Entity.Phase = null;
                    phase.Entity.Phasemovement_peds.Remove(Entity);
                    _Phase = null;
                    phase.Phasemovement_peds.Remove(this);
                }
                _Phase = value;
                if (value != null)
                {
                    // Drops any other wrapper over this same entity before adding this one, so the
                    // new phase's set holds one wrapper per entity. For example, a second wrapper
                    // built over the same entity would be replaced by this one.
                    value.Phasemovement_peds.RemoveWhere(o => o.Entity == Entity);
                    value.Phasemovement_peds.Add(this);
                    // If the entity is already linked to this phase entity, it is not added to
                    // that collection a second time.
                    if (Entity.Phase != value.Entity)
                    {
                        Entity.Phase = value.Entity;
                        value.Entity.Phasemovement_peds.Add(Entity);
                    }
                }
                SendPropertyChanged("Phase");
            }
        }
    }

    private void Initialize(Entities.ProjectDB.Phasemovement_ped entity = null)
    {
        // With no entity passed in, the wrapper gets a fresh empty entity to write into.
        Entity = entity ?? new();
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    [OnDeserializing]
    public void OnDeserializing(StreamingContext context)
    {
        // Runs before the DataMember values are populated. The serializer does not run the
        // constructors, so without this the setters would write through a null Entity.
        Initialize(null);
    }

    public Phasemovement_ped()
    {
        Initialize(null);
    }

    static Phasemovement_ped()
    {
        emptyChangingEventArgs = new PropertyChangingEventArgs(string.Empty);
    }

    /// <summary>
    /// Assigns the given entity directly rather than copying it, so property writes through this
    /// wrapper change that entity.
    /// </summary>
    public Phasemovement_ped(Entities.ProjectDB.Phasemovement_ped entity)
    {
        Initialize(entity);
    }

    /// <summary>
    /// The backing store that every DataMember property reads and writes.
    /// </summary>
    internal Entities.ProjectDB.Phasemovement_ped Entity { get; set; }
}
