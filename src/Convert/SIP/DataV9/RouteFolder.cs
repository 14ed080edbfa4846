/*
 * Wraps a project database route-folder entity in a data-contract object that raises change
 * notifications. Scalar properties read and write straight through to the wrapped entity, raising
 * changing before and changed after a write that alters the value. The Network property keeps the
 * folder-network link in step on both the wrapper and the entity level. Deserialization swaps in a
 * fresh entity before members are filled.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace AlroVex.SI.Convert.SIP.DataV9;

/// <summary>Represents a folder that contains routes.</summary>
[DataContract(IsReference = true)]
public class RouteFolder : INotifyPropertyChanging, INotifyPropertyChanged
{
    private AlroVex.SI.Entities.ProjectDB.RouteFolder _Entity;
    public event PropertyChangingEventHandler PropertyChanging;
    public event PropertyChangedEventHandler PropertyChanged;
    /// <summary>
    /// Built once in the static constructor and shared by every instance, so PropertyChanging
    /// always reports an empty property name.
    /// </summary>
    private static PropertyChangingEventArgs emptyChangingEventArgs;
    private Network _Network;
    public Network Network
    {
        get
        {
            return this._Network;
        }
        set
        {
            // Assigning the current network again does nothing and raises no events.
            if (!(_Network == value))
            {
                this.SendPropertyChanging();
                Network previousValue = this._Network;
                // The old network is detached on both levels before the new one is attached, so
                // the folder never sits in two networks' collections.
                if (previousValue != null)
                {
                    this.Entity.Network = null;
                    previousValue.Entity.RouteFolders.Remove(this.Entity);
                    this._Network = null;
                    previousValue.RouteFolders.Remove(this);
                }
                this._Network = value;
                if (value != null)
                {
                    // Drops any wrapper for the same entity first, so the network holds one
                    // wrapper per entity.
                    value.RouteFolders.RemoveWhere(o => o.Entity == Entity);
                    value.RouteFolders.Add(this);
                    // Skips the entity update when the entity already points at this network, so
                    // its collection does not gain a duplicate.
                    if (!(Entity.Network == value.Entity))
                    {
                        this.Entity.Network = value.Entity;
                        value.Entity.RouteFolders.Add(this.Entity);
                    }
                }
                this.SendPropertyChanged("Network");
            }
        }
    }
    public RouteFolder() => this.Initialize(null);
    public RouteFolder(AlroVex.SI.Entities.ProjectDB.RouteFolder entity) => this.Initialize(entity);
    internal AlroVex.SI.Entities.ProjectDB.RouteFolder Entity
    {
        get => this._Entity;
        set => this._Entity = value;
    }
    protected virtual void SendPropertyChanging() => PropertyChanging?.Invoke(this, RouteFolder.emptyChangingEventArgs);
    protected virtual void SendPropertyChanged(string propertyName) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    [DataMember, Key]
    public int RouteFolder_id
    {
        // Every scalar property reads through Entity, which Initialize makes non-null.
        get => this.Entity.RouteFolder_id;
        set
        {
            if (this.Entity.RouteFolder_id != value)
            {
                this.SendPropertyChanging();
                this.Entity.RouteFolder_id = value;
                this.SendPropertyChanged("RouteFolder_id");
            }
        }
    }
    [DataMember]
    public int Network_id
    {
        get => this.Entity.Network_id;
        set
        {
            if (this.Entity.Network_id != value)
            {
                this.SendPropertyChanging();
                this.Entity.Network_id = value;
                this.SendPropertyChanged("Network_id");
            }
        }
    }
    [DataMember]
    public string Name
    {
        get => this.Entity.Name;
        set
        {
            if (this.Entity.Name != value)
            {
                this.SendPropertyChanging();
                this.Entity.Name = value;
                this.SendPropertyChanged("Name");
            }
        }
    }
    [DataMember]
    public int Position
    {
        get => this.Entity.Position;
        set
        {
            if (this.Entity.Position != value)
            {
                this.SendPropertyChanging();
                this.Entity.Position = value;
                this.SendPropertyChanged("Position");
            }
        }
    }
    [DataMember]
    public bool IsExpanded
    {
        get => this.Entity.IsExpanded;
        set
        {
            if (this.Entity.IsExpanded != value)
            {
                this.SendPropertyChanging();
                this.Entity.IsExpanded = value;
                this.SendPropertyChanged("IsExpanded");
            }
        }
    }
    /// <summary>
    /// A null entity yields a new empty one, so the wrapper always has something to read and write.
    /// </summary>
    private void Initialize(AlroVex.SI.Entities.ProjectDB.RouteFolder entity = null)
    {
        this.Entity = entity ?? new AlroVex.SI.Entities.ProjectDB.RouteFolder();
    }
    [OnDeserializing, EditorBrowsable(EditorBrowsableState.Never)]
    public void OnDeserializing(StreamingContext context) => Initialize(null);
    static RouteFolder()
    {
        RouteFolder.emptyChangingEventArgs = new PropertyChangingEventArgs(string.Empty);
    }
}
