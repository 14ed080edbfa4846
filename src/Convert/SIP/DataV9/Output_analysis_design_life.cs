/*
 * Wraps a ProjectDB design-life entity as a data-contract object that raises change notifications.
 * Each scalar property reads and writes straight through to the wrapped entity. A write fires
 * PropertyChanging before and PropertyChanged after, but only when the value actually differs. The
 * Outputset property keeps both sides of the parent link in step, in the wrapper collections and
 * in the entity collections alike. Entity must be set by a constructor or by OnDeserializing
 * before any property is used, because every getter dereferences it.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Threading;
using AlroVex.SI.Entities.ProjectDB;

namespace AlroVex.SI.Convert.SIP.DataV9;

[DataContract(IsReference = true)]
public partial class Output_analysis_design_life : INotifyPropertyChanging, INotifyPropertyChanged
{
    // Implement the INotifyPropertyChanging interface
    private static PropertyChangingEventArgs emptyChangingEventArgs = new(String.Empty);

    /// <summary>
    /// Backing store for the wrapped entity; all data properties read and write through it.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private AlroVex.SI.Entities.ProjectDB.Output_analysis_design_life _entity;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PropertyChangingEventHandler _propertyChanging;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PropertyChangedEventHandler _propertyChanged;

    // Implement the Outputset object, using field members
    private Outputset _Outputset;

    // Constructor without parameters

    public Output_analysis_design_life()
    {
        
        // With no argument, Initialize creates a fresh entity, so the property getters never
        // dereference null.
        Initialize();
    }

    // Constructor with parameter

    public Output_analysis_design_life(AlroVex.SI.Entities.ProjectDB.Output_analysis_design_life entity)
    {
        
        // A null argument also falls back to a new entity inside Initialize.
        Initialize(entity);
    }

    // Facade

    internal AlroVex.SI.Entities.ProjectDB.Output_analysis_design_life Entity {
        get => _entity;
        set => _entity = value;
    }
    // Expose EventHandlers

    public event PropertyChangingEventHandler PropertyChanging {
        add {
            var currentHandler = _propertyChanging;
            PropertyChangingEventHandler oldHandler;
            // Lock-free add: Combine builds a new delegate, and CompareExchange stores it only if
            // the field still holds oldHandler. If another thread changed the field meanwhile,
            // currentHandler receives that newer value and the loop retries on it.
            do {
                oldHandler = currentHandler;
                var newHandler = (PropertyChangingEventHandler)Delegate.Combine(oldHandler, value);
                currentHandler = Interlocked.CompareExchange(ref _propertyChanging, newHandler, oldHandler);
            } while ((object)currentHandler != oldHandler);
        }
        remove {
            var currentHandler = _propertyChanging;
            PropertyChangingEventHandler oldHandler;
            do {
                oldHandler = currentHandler;
                // Same retry loop for removal; removing a handler that was never added leaves the
                // list as it was.
                var newHandler = (PropertyChangingEventHandler)Delegate.Remove(oldHandler, value);
                currentHandler = Interlocked.CompareExchange(ref _propertyChanging, newHandler, oldHandler);
            } while ((object)currentHandler != oldHandler);
        }
    }

    /// <summary>
    /// Uses the same compare-and-swap pattern as PropertyChanging, on its own field.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged {
        add {
            var currentHandler = _propertyChanged;
            PropertyChangedEventHandler oldHandler;
            do {
                oldHandler = currentHandler;
                var newHandler = (PropertyChangedEventHandler)Delegate.Combine(oldHandler, value);
                currentHandler = Interlocked.CompareExchange(ref _propertyChanged, newHandler, oldHandler);
            } while ((object)currentHandler != oldHandler);
        }
        remove {
            var currentHandler = _propertyChanged;
            PropertyChangedEventHandler oldHandler;
            do {
                oldHandler = currentHandler;
                var newHandler = (PropertyChangedEventHandler)Delegate.Remove(oldHandler, value);
                currentHandler = Interlocked.CompareExchange(ref _propertyChanged, newHandler, oldHandler);
            } while ((object)currentHandler != oldHandler);
        }
    }

    // Send EventHandlers

    protected virtual void SendPropertyChanging()
    {
        // The changing event always carries an empty property name, so listeners cannot tell which
        // property is about to change.
        if (_propertyChanging != null) {
            _propertyChanging(this, emptyChangingEventArgs);
        }
    }

    protected virtual void SendPropertyChanged(String propertyName)
    {
        if (_propertyChanged != null) {
            // Unlike the changing event, this builds new args naming the property on each call.
            _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
    // Implement properties

    [DataMember]
    [System.ComponentModel.DataAnnotations.Key]
    public int Output_analysis_design_life_id {
        get => Entity.Output_analysis_design_life_id;
        set {
            // The inequality check means assigning the current value raises no events; the other
            // scalar setters follow the same rule.
            if (Entity.Output_analysis_design_life_id != value) {
                SendPropertyChanging();
                Entity.Output_analysis_design_life_id = value;
                SendPropertyChanged("Output_analysis_design_life_id");
            }
        }
    }

    [DataMember]
    public int Outputset_id {
        get => Entity.Outputset_id;
        set {
            if (Entity.Outputset_id != value) {
                SendPropertyChanging();
                Entity.Outputset_id = value;
                SendPropertyChanged("Outputset_id");
            }
        }
    }

    [DataMember]
    public int Selected_future_year {
        get => Entity.Selected_future_year;
        set {
            if (Entity.Selected_future_year != value) {
                SendPropertyChanging();
                Entity.Selected_future_year = value;
                SendPropertyChanged("Selected_future_year");
            }
        }
    }

    [DataMember]
    public int Analysis_status {
        get => Entity.Analysis_status;
        set {
            if (Entity.Analysis_status != value) {
                SendPropertyChanging();
                Entity.Analysis_status = value;
                SendPropertyChanged("Analysis_status");
            }
        }
    }

    public Outputset Outputset {
        get => _Outputset;
        set {
            // Comparison is by reference, so reassigning the same instance does nothing and raises
            // no events.
            if (!ReferenceEquals(_Outputset, value)) {
                SendPropertyChanging();
                var previousOutputset = _Outputset;
                // Detaching from the old parent clears the entity's link and removes the entity
                // from the old parent's entity collection. It then removes this wrapper from the
                // old parent's wrapper collection.
                if (previousOutputset != null) {
                    Entity.Outputset = null;
                    previousOutputset.Entity.Output_analysis_design_lifes.Remove(Entity);
                    _Outputset = null;
                    previousOutputset.Output_analysis_design_lifes.Remove(this);
                }
                _Outputset = value;
                if (value != null) {
                    // Drops any other wrapper around the same entity before adding this one, so
                    // the new parent holds one wrapper per entity.
                    value.Output_analysis_design_lifes.RemoveWhere(o => o.Entity == Entity);
                    value.Output_analysis_design_lifes.Add(this);
                    // The entity link is touched only when it does not already point at the new
                    // parent's entity. For example, if the entity was loaded with Outputset
                    // already equal to P.Entity, assigning wrapper P fixes only the wrapper
                    // collections and does not add the entity to P.Entity's collection a second
                    // time.
                    if (!ReferenceEquals(Entity.Outputset, value.Entity)) {
                        Entity.Outputset = value.Entity;
                        value.Entity.Output_analysis_design_lifes.Add(Entity);
                    }
                }
                SendPropertyChanged("Outputset");
            }
        }
    }
// Initialize entity, inject entity provided as parameter

private void Initialize(AlroVex.SI.Entities.ProjectDB.Output_analysis_design_life entity = null)
{
    Entity = entity ?? new AlroVex.SI.Entities.ProjectDB.Output_analysis_design_life();
}
/// <summary>
/// DataContractSerializer does not run constructors, so this creates an empty entity before the
/// DataMember setters write into it; without it those setters would dereference a null Entity.
/// </summary>
[EditorBrowsable(EditorBrowsableState.Never)]
[System.Runtime.Serialization.OnDeserializing]
public void OnDeserializing(StreamingContext context)
{
    Initialize();
}
}
