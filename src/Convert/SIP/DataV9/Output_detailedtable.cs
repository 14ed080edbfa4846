/*
 * Wraps a project database entity in a data-contract object that raises change notifications. Each
 * scalar property reads and writes straight through to the wrapped entity. A setter raises
 * PropertyChanging, stores the value, then raises PropertyChanged, and it does so only when the
 * value actually differs. The Outputset property keeps both layers of the parent link in step:
 * this wrapper and its entity leave the old parent's collections and join the new parent's.
 * Initialize runs from every constructor and before deserialization, so Entity is set before any
 * property is used.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;

namespace AlroVex.SI.Convert.SIP.DataV9;

[System.Runtime.Serialization.DataContract(IsReference = true)]
public class Output_detailedtable : INotifyPropertyChanging, INotifyPropertyChanged
{
    #region Selection State

    /// <summary>
    /// One shared instance with an empty property name is reused for every PropertyChanging event,
    /// so handlers cannot tell which property is about to change.
    /// </summary>
    private static readonly PropertyChangingEventArgs emptyChangingEventArgs = new(String.Empty);

    #endregion

    #region Entity and Entity Change Tracking

    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    private AlroVex.SI.Entities.ProjectDB.Output_detailedtable output_detailedtable;

    /// <summary>
    /// Constructs a simple object.
    /// </summary>
    public Output_detailedtable()
        : this(null)
    {
    }

    /// <summary>
    /// Constructs an object with values taken from a LINQ entity object.
    /// </summary>
    /// <param name="entity">The LINQ entity object.</param>
    public Output_detailedtable(AlroVex.SI.Entities.ProjectDB.Output_detailedtable entity)
    {
        // The parameterless constructor passes null here, and Initialize then creates a fresh
        // entity, so property getters have an object to read from.
        Initialize(entity);
    }

    /// <summary>
    /// Gets or sets the entity object.
    /// </summary>
    /// <value>The entity.</value>
    internal AlroVex.SI.Entities.ProjectDB.Output_detailedtable Entity
    {
        get
        {
            return output_detailedtable;
        }
        set
        {
            output_detailedtable = value;
        }
    }

    #endregion

    #region Change Handling

    /// <summary>
    /// Occurs before a property value changes.
    /// </summary>
    public event PropertyChangingEventHandler PropertyChanging;

    /// <summary>
    /// Occurs after a property value changes.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Called before a property value changes.
    /// </summary>
    protected virtual void SendPropertyChanging()
    {
        if (PropertyChanging != null) PropertyChanging(this, emptyChangingEventArgs);
    }

    /// <summary>
    /// Called after a property value changes.
    /// </summary>
    /// <param name="propertyName">Name of the property.</param>
    protected virtual void SendPropertyChanged(String propertyName)
    {
        if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
    }

    #endregion

    #region Primitive Properties

    [System.Runtime.Serialization.DataMemberAttribute()]
    [System.ComponentModel.DataAnnotations.KeyAttribute()]
    public int Output_detailedtable_id
    {
        get
        {
            return Entity.Output_detailedtable_id;
        }
        set
        {
            // Equal values skip the write and both events. For example, setting 5 when the entity
            // already holds 5 raises nothing.
            if (Entity.Output_detailedtable_id != value)
            {
                SendPropertyChanging();
                Entity.Output_detailedtable_id = value;
                SendPropertyChanged("Output_detailedtable_id");
            }
        }
    }

    [System.Runtime.Serialization.DataMemberAttribute()]
    public int Outputset_id
    {
        get
        {
            return Entity.Outputset_id;
        }
        set
        {
            if (Entity.Outputset_id != value)
            {
                SendPropertyChanging();
                Entity.Outputset_id = value;
                SendPropertyChanged("Outputset_id");
            }
        }
    }

    [System.Runtime.Serialization.DataMemberAttribute()]
    public string Content
    {
        get
        {
            return Entity.Content;
        }
        set
        {
            // String inequality compares content, so assigning an equal string raises no events.
            // Null and the empty string count as different values.
            if (Entity.Content != value)
            {
                SendPropertyChanging();
                Entity.Content = value;
                SendPropertyChanged("Content");
            }
        }
    }

    [System.Runtime.Serialization.DataMemberAttribute()]
    public int Tableid
    {
        get
        {
            return Entity.Tableid;
        }
        set
        {
            if (Entity.Tableid != value)
            {
                SendPropertyChanging();
                Entity.Tableid = value;
                SendPropertyChanged("Tableid");
            }
        }
    }

    [System.Runtime.Serialization.DataMemberAttribute()]
    public int Groupid
    {
        get
        {
            return Entity.Groupid;
        }
        set
        {
            if (Entity.Groupid != value)
            {
                SendPropertyChanging();
                Entity.Groupid = value;
                SendPropertyChanged("Groupid");
            }
        }
    }

    #endregion

    #region Parent Properties

    public Outputset Outputset
    {
        get
        {
            return _Outputset;
        }
        set
        {
            // Reassigning the same parent instance does nothing and raises no events.
            if (!ReferenceEquals(_Outputset, value))
            {
                SendPropertyChanging();
                Outputset previousValue = _Outputset;
                // Detaching from the old parent clears the entity link and removes the entity from
                // the old parent entity's collection. It then clears the wrapper field and removes
                // this wrapper from the old parent's wrapper collection.
                if (previousValue != null)
                {
                    Entity.Outputset = null;
                    previousValue.Entity.Output_detailedtables.Remove(Entity);
                    _Outputset = null;
                    previousValue.Output_detailedtables.Remove(this);
                }
                _Outputset = value;
                if (value != null)
                {
                    // Any wrapper for this same entity object is dropped from the new parent's
                    // collection before this one is added. As a result, the parent holds one
                    // wrapper per entity.
                    value.Output_detailedtables.RemoveWhere(o => o.Entity == Entity);
                    value.Output_detailedtables.Add(this);
                    // The entity-level link is written only when it does not already point at the
                    // new parent's entity, which keeps the entity from being added to that
                    // collection twice.
                    if (!ReferenceEquals(Entity.Outputset, value.Entity))
                    {
                        Entity.Outputset = value.Entity;
                        value.Entity.Output_detailedtables.Add(Entity);
                    }
                }
                SendPropertyChanged("Outputset");
            }
        }
    }

    /// <summary>
    /// This field has no DataMember attribute, so the parent link is not part of the serialized
    /// data.
    /// </summary>
    private Outputset _Outputset;

    #endregion

    private void Initialize(AlroVex.SI.Entities.ProjectDB.Output_detailedtable entity = null)
    {
        Entity = entity ?? new AlroVex.SI.Entities.ProjectDB.Output_detailedtable();
    }

    /// <summary>
    /// The data contract serializer does not run constructors. This hook creates the entity before
    /// deserialized values reach the property setters, which would otherwise dereference a null
    /// Entity.
    /// </summary>
    [System.Runtime.Serialization.OnDeserializing]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public void OnDeserializing(System.Runtime.Serialization.StreamingContext context)
    {
        Initialize();
    }
}
