/*
 * Wraps a database entity and exposes its columns as data-contract properties that raise change
 * notifications. Each column property reads and writes straight through to Entity, raising
 * PropertyChanging, then writing, then raising PropertyChanged, and only when the new value
 * differs. The Model property keeps both sides of the parent link in step by detaching this
 * wrapper and its entity from the old parent's collections before attaching them to the new one.
 * Entity is assigned by a constructor or by OnDeserializing, so it exists before any property is
 * read or written.
 */
namespace AlroVex.SI.Convert.ResModel.ModelV9
{
using System.ComponentModel;
using System.Runtime.Serialization;

public partial class Model_Network_mc : INotifyPropertyChanging, INotifyPropertyChanged
{
    /// <summary>
    /// Wrapper-level parent; the entity holds its own parent reference in Entity.Model, which the
    /// Model setter keeps matched to this field.
    /// </summary>
    private Model _Model;
    
    public Model_Network_mc()
    {
        this.Initialize();
    }
    
    public Model_Network_mc(AlroVex.SI.Entities.ResourcesDB.Model_Network_mc entity)
    {
        // A null entity falls through Initialize to a new empty one.
        this.Initialize(entity);
    }
    
    /// <summary>
    /// Backing store for every column property; the getters dereference it, so it must be assigned
    /// before any property is used.
    /// </summary>
    internal AlroVex.SI.Entities.ResourcesDB.Model_Network_mc Entity { get; set; }
    
    public event System.ComponentModel.PropertyChangingEventHandler PropertyChanging;
    
    public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
    
    protected virtual void SendPropertyChanging()
    {
        if ((this.PropertyChanging != null))
        {
            // Reuses one shared args instance whose property name is empty, so listeners are not
            // told which property is about to change.
            this.PropertyChanging(this, emptyChangingEventArgs);
        }
    }
    
    protected virtual void SendPropertyChanged(string propertyName)
    {
        if ((this.PropertyChanged != null))
        {
            this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
    
    [global::System.ComponentModel.DataAnnotations.Key]
    [global::System.Runtime.Serialization.DataMember]
    public int Model_Network_mc_id
    {
        get
        {
            return this.Entity.Model_Network_mc_id;
        }
        set
        {
            // An equal value raises neither event and leaves the entity untouched.
            if ((this.Entity.Model_Network_mc_id != value))
            {
                this.SendPropertyChanging();
                this.Entity.Model_Network_mc_id = value;
                this.SendPropertyChanged("Model_Network_mc_id");
            }
        }
    }
    
    [global::System.Runtime.Serialization.DataMember]
    public int Model_id
    {
        get
        {
            return this.Entity.Model_id;
        }
        set
        {
            if ((this.Entity.Model_id != value))
            {
                this.SendPropertyChanging();
                this.Entity.Model_id = value;
                this.SendPropertyChanged("Model_id");
            }
        }
    }
    
    [global::System.Runtime.Serialization.DataMember]
    public int MC_class
    {
        get
        {
            return this.Entity.MC_class;
        }
        set
        {
            if ((this.Entity.MC_class != value))
            {
                this.SendPropertyChanging();
                this.Entity.MC_class = value;
                this.SendPropertyChanged("MC_class");
            }
        }
    }
    
    [global::System.Runtime.Serialization.DataMember]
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
    
    [global::System.Runtime.Serialization.DataMember]
    public float DesiredSpeed
    {
        get
        {
            return this.Entity.DesiredSpeed;
        }
        set
        {
            // The comparison is exact, so assigning NaN always counts as a change, because NaN
            // never equals itself.
            if ((this.Entity.DesiredSpeed != value))
            {
                this.SendPropertyChanging();
                this.Entity.DesiredSpeed = value;
                this.SendPropertyChanged("DesiredSpeed");
            }
        }
    }
    
    [global::System.Runtime.Serialization.DataMember]
    public float LowerLimitOfSpeedEfficiency
    {
        get
        {
            return this.Entity.LowerLimitOfSpeedEfficiency;
        }
        set
        {
            if ((this.Entity.LowerLimitOfSpeedEfficiency != value))
            {
                this.SendPropertyChanging();
                this.Entity.LowerLimitOfSpeedEfficiency = value;
                this.SendPropertyChanged("LowerLimitOfSpeedEfficiency");
            }
        }
    }
    
    public Model Model
    {
        get
        {
            return this._Model;
        }
        set
        {
            if ((this._Model != value))
            {
                this.SendPropertyChanging();
                // The old parent is captured first because _Model is cleared before the wrapper is
                // removed from the old parent's collection.
                Model previousModel = this._Model;
                if ((previousModel != null))
                {
                    // Detaches the entity side first, clearing its parent and removing it from the
                    // old parent entity's collection, and then detaches the wrapper side.
                    this.Entity.Model = null;
                    previousModel.Entity.Model_Network_mcs.Remove(this.Entity);
                    this._Model = null;
                    previousModel.Model_Network_mcs.Remove(this);
                }
                this._Model = value;
                if ((value != null))
                {
                    // The wrapper is added to the new parent's collection every time the parent
                    // changes.
                    value.Model_Network_mcs.Add(this);
                    // Only rewrites the entity link when it differs, so an entity already pointing
                    // at the new parent's entity is not added to that collection a second time.
                    if ((Entity.Model != value.Entity))
                    {
                        this.Entity.Model = value.Entity;
                        value.Entity.Model_Network_mcs.Add(this.Entity);
                    }
                }
                this.SendPropertyChanged("Model");
            }
        }
    }
    
    private void Initialize(AlroVex.SI.Entities.ResourcesDB.Model_Network_mc entity = null)
    {
        if ((entity == null))
        {
            this.Entity = new AlroVex.SI.Entities.ResourcesDB.Model_Network_mc();
        }
        else
        {
            this.Entity = entity;
        }
    }
    
    [global::System.Runtime.Serialization.OnDeserializing()]
    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    public void OnDeserializing(global::System.Runtime.Serialization.StreamingContext context)
    {
        // Deserialization runs no constructor, so this gives the instance a fresh entity before
        // the DataMember setters write the incoming values into it.
        this.Initialize();
    }
}
}
