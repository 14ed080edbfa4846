/*
 * Wraps a ProjectDB NetworkCCG entity and exposes its columns as properties that raise change
 * notifications, storing every scalar value directly on the wrapped entity. Each scalar setter
 * compares the new value with the entity's, and only on a difference raises PropertyChanging,
 * writes the entity, then raises PropertyChanged with the property name. The Network property
 * keeps two parallel links in step: the wrapper-level parent and its NetworkCCGs set, and the
 * entity-level Network reference and its NetworkCCGs collection. NetworkSites is derived on each
 * read by filtering the parent network's sites down to those that point back at this instance.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;

namespace AlroVex.SI.Convert.SIP.DataV9;

[DataContract(IsReference = true)]
public partial class NetworkCCG : INotifyPropertyChanging, INotifyPropertyChanged {

    /// <summary>
    /// One shared instance with an empty property name is reused for every PropertyChanging raise,
    /// so listeners cannot tell from the arguments which property is about to change.
    /// </summary>
    private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

    /// <summary>
    /// Backing storage for all scalar properties; the constructors and OnDeserializing put an
    /// entity here before any property can be read.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private AlroVex.SI.Entities.ProjectDB.NetworkCCG _entity;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PropertyChangingEventHandler _propertyChanging;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PropertyChangedEventHandler _propertyChanged;

    /// <summary>
    /// Wrapper-level parent link, held apart from Entity.Network; the Network setter updates both.
    /// </summary>
    private Network _Network;

    /// <summary>
    /// Starts with a new, empty entity.
    /// </summary>
    public NetworkCCG() {
        Initialize();
    }

    /// <summary>
    /// Wraps the given entity so that its existing values are exposed; a null argument falls back
    /// to a new entity through Initialize.
    /// </summary>
    public NetworkCCG(AlroVex.SI.Entities.ProjectDB.NetworkCCG entity) {
        Initialize(entity);
    }

    /// <summary>
    /// Assigning here swaps the whole storage without raising any change events.
    /// </summary>
    internal AlroVex.SI.Entities.ProjectDB.NetworkCCG Entity { get => _entity; set => _entity = value; }

    #region INotifyPropertyChanging/Ed

    /// <summary>
    /// Lock-free subscription: the loop builds the combined delegate from a snapshot and publishes
    /// it with CompareExchange, and it retries from the returned value if another thread changed
    /// the field in between, so concurrent add or remove calls are not lost.
    /// </summary>
    public event PropertyChangingEventHandler PropertyChanging {
        add {
            PropertyChangingEventHandler expected;
            var current = _propertyChanging;
            do {
                expected = current;
                var combined = (PropertyChangingEventHandler)Delegate.Combine(expected, value);
                current = Interlocked.CompareExchange(ref _propertyChanging, combined, expected);
            } while (current != expected);
        }
        remove {
            PropertyChangingEventHandler expected;
            var current = _propertyChanging;
            do {
                expected = current;
                var reduced = (PropertyChangingEventHandler)Delegate.Remove(expected, value);
                current = Interlocked.CompareExchange(ref _propertyChanging, reduced, expected);
            } while (current != expected);
        }
    }

    /// <summary>
    /// Uses the same compare-and-swap retry loop as PropertyChanging.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged {
        add {
            PropertyChangedEventHandler expected;
            var current = _propertyChanged;
            do {
                expected = current;
                var combined = (PropertyChangedEventHandler)Delegate.Combine(expected, value);
                current = Interlocked.CompareExchange(ref _propertyChanged, combined, expected);
            } while (current != expected);
        }
        remove {
            PropertyChangedEventHandler expected;
            var current = _propertyChanged;
            do {
                expected = current;
                var reduced = (PropertyChangedEventHandler)Delegate.Remove(expected, value);
                current = Interlocked.CompareExchange(ref _propertyChanged, reduced, expected);
            } while (current != expected);
        }
    }

    /// <summary>
    /// Does nothing when there are no subscribers; otherwise passes the shared empty-name
    /// arguments.
    /// </summary>
    protected virtual void SendPropertyChanging() {
        if (_propertyChanging != null)
        {
            _propertyChanging(this, emptyChangingEventArgs);
        }
    }

    /// <summary>
    /// Creates new arguments on every raise so that each one carries the specific property name.
    /// </summary>
    protected virtual void SendPropertyChanged(String propertyName) {
        if (_propertyChanged != null)
        {
            _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    #endregion

    /// <summary>
    /// Key column; like every scalar property it reads and writes the entity, and writing an equal
    /// value raises no events. For example, setting Position from 3 to 3 is silent, while 3 to 4
    /// raises PropertyChanging and then PropertyChanged("Position").
    /// </summary>
    [Key]
    [DataMember]
    public int NetworkCCG_id {
        get => Entity.NetworkCCG_id;
        set {
            if (Entity.NetworkCCG_id != value)
            {
                SendPropertyChanging();
                Entity.NetworkCCG_id = value;
                SendPropertyChanged("NetworkCCG_id");
            }
        }
    }

    [DataMember]
    public int Network_id {
        get => Entity.Network_id;
        set {
            if (Entity.Network_id != value)
            {
                SendPropertyChanging();
                Entity.Network_id = value;
                SendPropertyChanged("Network_id");
            }
        }
    }

    [DataMember]
    public int Position {
        get => Entity.Position;
        set {
            if (Entity.Position != value)
            {
                SendPropertyChanging();
                Entity.Position = value;
                SendPropertyChanged("Position");
            }
        }
    }

    /// <summary>
    /// String != compares contents, so assigning an equal string held in a different instance
    /// raises no events.
    /// </summary>
    [DataMember]
    public String NetworkCCGID {
        get => Entity.NetworkCCGID;
        set {
            if (Entity.NetworkCCGID != value)
            {
                SendPropertyChanging();
                Entity.NetworkCCGID = value;
                SendPropertyChanged("NetworkCCGID");
            }
        }
    }

    [DataMember]
    public String Name {
        get => Entity.Name;
        set {
            if (Entity.Name != value)
            {
                SendPropertyChanging();
                Entity.Name = value;
                SendPropertyChanged("Name");
            }
        }
    }

    [DataMember]
    public bool IsReference {
        get => Entity.IsReference;
        set {
            if (Entity.IsReference != value)
            {
                SendPropertyChanging();
                Entity.IsReference = value;
                SendPropertyChanged("IsReference");
            }
        }
    }

    [DataMember]
    public int Offset {
        get => Entity.Offset;
        set {
            if (Entity.Offset != value)
            {
                SendPropertyChanging();
                Entity.Offset = value;
                SendPropertyChanged("Offset");
            }
        }
    }

    [DataMember]
    public int CoordinatedOption {
        get => Entity.CoordinatedOption;
        set {
            if (Entity.CoordinatedOption != value)
            {
                SendPropertyChanging();
                Entity.CoordinatedOption = value;
                SendPropertyChanged("CoordinatedOption");
            }
        }
    }

    [DataMember]
    public int Signal_analysis_method {
        get => Entity.Signal_analysis_method;
        set {
            if (Entity.Signal_analysis_method != value)
            {
                SendPropertyChanging();
                Entity.Signal_analysis_method = value;
                SendPropertyChanged("Signal_analysis_method");
            }
        }
    }

    [DataMember]
    public int Variable_seq_perf_measure_1 {
        get => Entity.Variable_seq_perf_measure_1;
        set {
            if (Entity.Variable_seq_perf_measure_1 != value)
            {
                SendPropertyChanging();
                Entity.Variable_seq_perf_measure_1 = value;
                SendPropertyChanged("Variable_seq_perf_measure_1");
            }
        }
    }

    [DataMember]
    public int Variable_seq_perf_measure_2 {
        get => Entity.Variable_seq_perf_measure_2;
        set {
            if (Entity.Variable_seq_perf_measure_2 != value)
            {
                SendPropertyChanging();
                Entity.Variable_seq_perf_measure_2 = value;
                SendPropertyChanged("Variable_seq_perf_measure_2");
            }
        }
    }

    [DataMember]
    public int Variable_seq_perf_measure_3 {
        get => Entity.Variable_seq_perf_measure_3;
        set {
            if (Entity.Variable_seq_perf_measure_3 != value)
            {
                SendPropertyChanging();
                Entity.Variable_seq_perf_measure_3 = value;
                SendPropertyChanged("Variable_seq_perf_measure_3");
            }
        }
    }

    [DataMember]
    public int Variable_seq_perf_measure_4 {
        get => Entity.Variable_seq_perf_measure_4;
        set {
            if (Entity.Variable_seq_perf_measure_4 != value)
            {
                SendPropertyChanging();
                Entity.Variable_seq_perf_measure_4 = value;
                SendPropertyChanged("Variable_seq_perf_measure_4");
            }
        }
    }

    [DataMember]
    public int Variable_seq_perf_measure_5 {
        get => Entity.Variable_seq_perf_measure_5;
        set {
            if (Entity.Variable_seq_perf_measure_5 != value)
            {
                SendPropertyChanging();
                Entity.Variable_seq_perf_measure_5 = value;
                SendPropertyChanged("Variable_seq_perf_measure_5");
            }
        }
    }

    [DataMember]
    public bool Is_multi_sequence_enabled {
        get => Entity.Is_multi_sequence_enabled;
        set {
            if (Entity.Is_multi_sequence_enabled != value)
            {
                SendPropertyChanging();
                Entity.Is_multi_sequence_enabled = value;
                SendPropertyChanged("Is_multi_sequence_enabled");
            }
        }
    }
    /// <summary>
    /// This DataMember attribute belongs to IsSelected; the blank line below it does not separate
    /// them.
    /// </summary>
    [DataMember]

    public bool IsSelected {
        get => Entity.IsSelected;
        set {
            if (Entity.IsSelected != value)
            {
                SendPropertyChanging();
                Entity.IsSelected = value;
                SendPropertyChanged("IsSelected");
            }
        }
    }

    /// <summary>
    /// Reassigning detaches both links from the old parent, then attaches both to the new one, all
    /// between one PropertyChanging and one PropertyChanged raise; assigning the current value does
    /// nothing.
    /// </summary>
    public Network Network {
        get => _Network;
        set {
            if (_Network != value)
            {
                SendPropertyChanging();
                Network previous = _Network;
                if (previous != null)
                {
                    // Breaks the entity-side link first, clearing the reference and removing the
                    // entity from the old parent entity's collection.
                    Entity.Network = null;
                    previous.Entity.NetworkCCGs.Remove(Entity);
                    // Clears the wrapper field before this instance leaves the old parent's
                    // wrapper set.
                    _Network = null;
                    previous.NetworkCCGs.Remove(this);
                }
                _Network = value;
                if (value != null)
                {
                    // Removes any other wrapper around the same entity before adding this one, so
                    // the new parent's set holds one wrapper per entity.
                    value.NetworkCCGs.RemoveWhere(o => o.Entity == Entity);
                    value.NetworkCCGs.Add(this);
                    // The entity is linked only when it does not already point at the new parent's
                    // entity, which keeps it from being added twice to that entity's collection,
                    // as happens when wrapping an entity already loaded with its parent.
                    if (!Object.ReferenceEquals(Entity.Network, value.Entity))
                    {
                        Entity.Network = value.Entity;
                        value.Entity.NetworkCCGs.Add(Entity);
                    }
                }
                // Raised after both links are complete, so handlers see a consistent pair.
                SendPropertyChanged("Network");
            }
        }
    }

    /// <summary>
    /// Shared by both constructors and deserialization; a null argument yields a fresh entity.
    /// </summary>
    private void Initialize(AlroVex.SI.Entities.ProjectDB.NetworkCCG entity = null) {
        Entity = entity ?? new AlroVex.SI.Entities.ProjectDB.NetworkCCG();
    }

    /// <summary>
    /// DataContract deserialization creates objects without running constructors, so Entity would
    /// be null and the DataMember setters would fail; this hook supplies a fresh entity before the
    /// members are assigned.
    /// </summary>
    [OnDeserializing]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void OnDeserializing(StreamingContext context) {
        Initialize();
    }

    /// <summary>
    /// Filters by reference equality, since no == operator is defined for this class. The Where
    /// query is lazy, so each enumeration reflects the parent's current sites. With no parent an
    /// empty list is returned instead of null.
    /// </summary>
    public IEnumerable<NetworkSite> NetworkSites {
        get {
            IEnumerable<NetworkSite> sites;
            if (Network != null)
            {
                // Sites whose NetworkCCG is a different wrapper around the same entity are not
                // matched.
                sites = Network.NetworkSites.Where(ns => ns.NetworkCCG == this);
            }
            else
            {
                sites = new List<NetworkSite>();
            }
            return sites;
        }
    }

    /// <summary>
    /// Orders by each site's Site.Position in ascending order, and OrderBy keeps ties in their
    /// original order. A site whose Site is null throws during enumeration.
    /// </summary>
    public IEnumerable<NetworkSite> SortedNetworkSites =>
        NetworkSites.OrderBy(nws => nws.Site.Position);

}
