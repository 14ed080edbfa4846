/*
 * Wraps a ResourcesDB entity of the same name in a data-contract object that raises change
 * notifications. Every scalar property reads and writes straight through to that wrapped entity,
 * and a write raises PropertyChanging before and PropertyChanged after only when the value
 * actually differs. The Model property keeps two parallel links in step: this wrapper's parent and
 * its wrapper collection, and the wrapped entity's parent and its entity collection. Initialize
 * guarantees an entity exists, whether the object comes from a constructor or from
 * deserialization, which does not run constructors.
 */
namespace AlroVex.SI.Convert.ResModel.ModelV9;

using System.Runtime.Serialization;
using System.ComponentModel;
using System.Collections.Generic;
using AlroVex.SI.Entities.ResourcesDB;

/// <summary>
/// IsReference makes the serializer write a shared instance once and restore references to it, so
/// repeated or cyclic references round-trip as one object.
/// </summary>
[DataContract(IsReference = true)]
public class Model_sitemodelparameter_roundabout : INotifyPropertyChanging, INotifyPropertyChanged
{
    /// <summary>
    /// One shared instance with an empty property name is reused for every PropertyChanging event,
    /// so listeners of that event cannot tell which property is about to change.
    /// </summary>
    private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(string.Empty);
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private global::AlroVex.SI.Entities.ResourcesDB.Model_sitemodelparameter_roundabout entity;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private PropertyChangingEventHandler propertyChanging;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private PropertyChangedEventHandler propertyChanged;
    
    /// <summary>
    /// Wrapper-level parent; it is not a DataMember, so it is not serialized and reads as null
    /// after deserialization.
    /// </summary>
    private Model _Model;
    public Model_sitemodelparameter_roundabout()
    {
        this.Initialize();
    }
    
    /// <summary>
    /// A null argument falls back to a fresh entity inside Initialize.
    /// </summary>
    public Model_sitemodelparameter_roundabout(global::AlroVex.SI.Entities.ResourcesDB.Model_sitemodelparameter_roundabout entity)
    {
        this.Initialize(entity);
    }
    
    /// <summary>
    /// The setter swaps the backing store without raising any change events, so bound listeners
    /// only see the new values when they next read them.
    /// </summary>
    internal global::AlroVex.SI.Entities.ResourcesDB.Model_sitemodelparameter_roundabout Entity
    {
        get
        {
            return this.entity;
        }
        set
        {
            this.entity = value;
        }
    }
    
    public event PropertyChangingEventHandler PropertyChanging
    {
        add
        {
            // Lock-free add: read the current list, combine the new handler into it, and publish
            // it only if the field still holds what was read.
            PropertyChangingEventHandler h = this.propertyChanging;
            PropertyChangingEventHandler wh;
            do
            {
                wh = h;
                // CompareExchange returns the field's value before the swap; if another thread
                // replaced the list meanwhile, h differs from wh and the loop retries with that
                // newer list.
                h = System.Threading.Interlocked.CompareExchange(ref this.propertyChanging, (PropertyChangingEventHandler)System.Delegate.Combine(wh, value), wh);
            }
            while((object)h != (object)wh);
        }
        remove
        {
            PropertyChangingEventHandler h = this.propertyChanging;
            PropertyChangingEventHandler wh;
            do
            {
                wh = h;
                // Same retry loop as add; Delegate.Remove returns the list unchanged when the
                // handler was never subscribed, so the swap then writes back the same value.
                h = System.Threading.Interlocked.CompareExchange(ref this.propertyChanging, (PropertyChangingEventHandler)System.Delegate.Remove(wh, value), wh);
            }
            while((object)h != (object)wh);
        }
    }
    
    public event PropertyChangedEventHandler PropertyChanged
    {
        add
        {
            PropertyChangedEventHandler h = this.propertyChanged;
            PropertyChangedEventHandler wh;
            do
            {
                wh = h;
                h = System.Threading.Interlocked.CompareExchange(ref this.propertyChanged, (PropertyChangedEventHandler)System.Delegate.Combine(wh, value), wh);
            }
            while ((object)h != (object)wh);
        }
        remove
        {
            PropertyChangedEventHandler h = this.propertyChanged;
            PropertyChangedEventHandler wh;
            do
            {
                wh = h;
                h = System.Threading.Interlocked.CompareExchange(ref this.propertyChanged, (PropertyChangedEventHandler)System.Delegate.Remove(wh, value), wh);
            }
            while((object)h != (object)wh);
        }
    }

    /// <summary>
    /// Sends the shared empty-name args, not a property name.
    /// </summary>
    protected virtual void SendPropertyChanging()
    {
        if (propertyChanging != null)
        {
            propertyChanging(this, emptyChangingEventArgs);
        }
    }
    
    protected virtual void SendPropertyChanged(string propertyName)
    {
        if (propertyChanged != null)
        {
            propertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
    
    /// <summary>
    /// Key marks this as the identifying member for DataAnnotations-based consumers.
    /// </summary>
    [DataMember]
    [System.ComponentModel.DataAnnotations.Key]
    public int Model_sitemodelparameter_roundabout_id
    {
        get { return entity.Model_sitemodelparameter_roundabout_id; }
        set
        {
            // Equal values skip both events, so assigning the current value is silent; for the
            // float properties below, NaN never equals itself, so assigning NaN always raises
            // events.
            if (entity.Model_sitemodelparameter_roundabout_id != value)
            {
                this.SendPropertyChanging();
                entity.Model_sitemodelparameter_roundabout_id = value;
                this.SendPropertyChanged("Model_sitemodelparameter_roundabout_id");
            }
        }
    }
    
    [DataMember]
    public int Model_id
    {
        get { return entity.Model_id; }
        set
        {
            if (entity.Model_id != value)
            {
                this.SendPropertyChanging();
                entity.Model_id = value;
                this.SendPropertyChanged("Model_id");
            }
        }
    }
    
    [DataMember]
    public float ALPMIN
    {
        get { return entity.ALPMIN; }
        set
        {
            if (entity.ALPMIN != value)
            {
                this.SendPropertyChanging();
                entity.ALPMIN = value;
                this.SendPropertyChanged("ALPMIN");
            }
        }
    }
    
    [DataMember]
    public float ALPMAX
    {
        get { return entity.ALPMAX; }
        set
        {
            if (entity.ALPMAX != value)
            {
                this.SendPropertyChanging();
                entity.ALPMAX = value;
                this.SendPropertyChanged("ALPMAX");
            }
        }
    }
    
    [DataMember]
    public float BETMIN
    {
        get { return entity.BETMIN; }
        set
        {
            if (entity.BETMIN != value)
            {
                this.SendPropertyChanging();
                entity.BETMIN = value;
                this.SendPropertyChanged("BETMIN");
            }
        }
    }
    
    [DataMember]
    public float BETMAX
    {
        get { return entity.BETMAX; }
        set
        {
            if (entity.BETMAX != value)
            {
                this.SendPropertyChanging();
                entity.BETMAX = value;
                this.SendPropertyChanged("BETMAX");
            }
        }
    }
    
    [DataMember]
    public float ALPMIN_single_lane
    {
        get { return entity.ALPMIN_single_lane; }
        set
        {
            if (entity.ALPMIN_single_lane != value)
            {
                this.SendPropertyChanging();
                entity.ALPMIN_single_lane = value;
                this.SendPropertyChanged("ALPMIN_single_lane");
            }
        }
    }
    
    [DataMember]
    public float ALPMIN_multi_lane
    {
        get { return entity.ALPMIN_multi_lane; }
        set
        {
            if (entity.ALPMIN_multi_lane != value)
            {
                this.SendPropertyChanging();
                entity.ALPMIN_multi_lane = value;
                this.SendPropertyChanged("ALPMIN_multi_lane");
            }
        }
    }
    
    [DataMember]
    public float Def_lane_width
    {
        get { return entity.Def_lane_width; }
        set
        {
            if (entity.Def_lane_width != value)
            {
                this.SendPropertyChanging();
                entity.Def_lane_width = value;
                this.SendPropertyChanged("Def_lane_width");
            }
        }
    }
    
    [DataMember]
    public float Xp
    {
        get { return entity.Xp; }
        set
        {
            if (entity.Xp != value)
            {
                this.SendPropertyChanging();
                entity.Xp = value;
                this.SendPropertyChanged("Xp");
            }
        }
    }
    
    [DataMember]
    public float Xp_uninterrupted
    {
        get { return entity.Xp_uninterrupted; }
        set
        {
            if (entity.Xp_uninterrupted != value)
            {
                this.SendPropertyChanging();
                entity.Xp_uninterrupted = value;
                this.SendPropertyChanged("Xp_uninterrupted");
            }
        }
    }
    
    [DataMember]
    public float ABMAX
    {
        get { return entity.ABMAX; }
        set
        {
            if (entity.ABMAX != value)
            {
                this.SendPropertyChanging();
                entity.ABMAX = value;
                this.SendPropertyChanged("ABMAX");
            }
        }
    }
    
    [DataMember]
    public float ABMIN
    {
        get { return entity.ABMIN; }
        set
        {
            if (entity.ABMIN != value)
            {
                this.SendPropertyChanging();
                entity.ABMIN = value;
                this.SendPropertyChanged("ABMIN");
            }
        }
    }
    
    [DataMember]
    public float Rou_max_neg_spd
    {
        get { return entity.Rou_max_neg_spd; }
        set
        {
            if (entity.Rou_max_neg_spd != value)
            {
                this.SendPropertyChanging();
                entity.Rou_max_neg_spd = value;
                this.SendPropertyChanged("Rou_max_neg_spd");
            }
        }
    }
    
    /// <summary>
    /// Assigning a new parent first detaches from the old one on both levels, then attaches to the
    /// new one on both levels, with one Changing and one Changed event around the whole move.
    /// </summary>
    public Model Model
    {
        get { return _Model; }
        set
        {
            if (_Model != value)
            {
                this.SendPropertyChanging();
                Model __oldValue = _Model;
                // Detach order: clear the entity's parent link, drop the entity from the old
                // parent entity's collection, then clear the wrapper link before dropping this
                // wrapper from the old parent's wrapper collection.
                if ((__oldValue != null))
                {                    
                    entity.Model = null;
                    __oldValue.Entity.Model_sitemodelparameter_roundabouts.Remove(this.entity);
                    _Model = null;
                    __oldValue.Model_sitemodelparameter_roundabouts.Remove(this);
                }
                _Model = value;
                if ((value != null))
                {
                    // The wrapper is always added to the new parent's collection, even when the
                    // entity side is already linked.
                    value.Model_sitemodelparameter_roundabouts.Add(this);
                    // This guard stops the entity from being added twice, for example when this
                    // wrapper was built over an entity whose Model already is value.Entity; then
                    // only the wrapper collection grows.
                    if (entity.Model != value.Entity)
                    {
                        entity.Model = value.Entity;
                        value.Entity.Model_sitemodelparameter_roundabouts.Add(this.entity);
                    }
                }
                this.SendPropertyChanged("Model");
            }
        }
    }
    
    /// <summary>
    /// Reuses a passed-in entity as the backing store, so edits through this wrapper change that
    /// same entity object.
    /// </summary>
    private void Initialize(global::AlroVex.SI.Entities.ResourcesDB.Model_sitemodelparameter_roundabout entity = null)
    {
        this.entity = entity ?? new global::AlroVex.SI.Entities.ResourcesDB.Model_sitemodelparameter_roundabout();
    }
    
    /// <summary>
    /// The serializer calls this before it assigns any DataMember, so the setters find an entity to
    /// write into; the event fields are not serialized, so those setters raise no events while the
    /// object is being read.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [OnDeserializing()]
    public void OnDeserializing(StreamingContext context)
    {            
        this.Initialize();
    }
}
