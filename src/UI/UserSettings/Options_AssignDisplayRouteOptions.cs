/*
 * A serializable settings record holding a position, a trip type and five independent selection
 * flags, with change notification on every property. Each setter compares the new value with the
 * stored field and returns without effect when they are equal; otherwise it raises
 * PropertyChanging, stores the value, then raises PropertyChanged with that property's name. Both
 * the constructor and the deserialization hook call Initialize, which currently does nothing, so
 * fields start at their defaults.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using AlroVex.SI.Resources;
namespace AlroVex.SI.UI.UserSettings;
    [DataContract]
public class Options_AssignDisplayRouteOptions : INotifyPropertyChanging, INotifyPropertyChanged
{
    [DataMember]
    public int Position
    {
        get
        {
            return _Position;
        }

        set
        {
            // Assigning the value already held raises neither event; setting Position to 3 when it
            // is already 3 leaves listeners silent.
            if (_Position != value)
            {
                // PropertyChanging fires before the field is written, so handlers still read the
                // old value.
                SendPropertyChanging();
                _Position = value;
                SendPropertyChanged("Position");
            }
        }
    }

    [DataMember]
    public enumSIAssignTripTypes Type
    {
        get
        {
            return _Type;
        }

        set
        {
            if (_Type != value)
            {
                SendPropertyChanging();
                _Type = value;
                SendPropertyChanged("Type");
            }
        }
    }

    [DataMember]
    public bool IsSelected_Approach
    {
        get
        {
            return _IsSelected_Approach;
        }

        set
        {
            if (_IsSelected_Approach != value)
            {
                SendPropertyChanging();
                _IsSelected_Approach = value;
                SendPropertyChanged("IsSelected_Approach");
            }
        }
    }

    [DataMember]
    public bool IsSelected_Lane
    {
        get
        {
            return _IsSelected_Lane;
        }

        set
        {
            if (_IsSelected_Lane != value)
            {
                SendPropertyChanging();
                _IsSelected_Lane = value;
                SendPropertyChanged("IsSelected_Lane");
            }
        }
    }

    [DataMember]
    public bool IsSelected_Movement
    {
        get
        {
            return _IsSelected_Movement;
        }

        set
        {
            if (_IsSelected_Movement != value)
            {
                SendPropertyChanging();
                _IsSelected_Movement = value;
                SendPropertyChanged("IsSelected_Movement");
            }
        }
    }

    [DataMember]
    public bool IsSelected_Flow
    {
        get
        {
            return _IsSelected_Flow;
        }

        set
        {
            if (_IsSelected_Flow != value)
            {
                SendPropertyChanging();
                _IsSelected_Flow = value;
                SendPropertyChanged("IsSelected_Flow");
            }
        }
    }

    [DataMember]
    public bool IsSelected_Demand
    {
        get
        {
            return _IsSelected_Demand;
        }

        set
        {
            if (_IsSelected_Demand != value)
            {
                SendPropertyChanging();
                _IsSelected_Demand = value;
                SendPropertyChanged("IsSelected_Demand");
            }
        }
    }

    /// <summary>
    /// One shared instance serves every property, so PropertyChanging listeners always receive an
    /// empty name and cannot tell which property is about to change.
    /// </summary>
    private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

    public event PropertyChangingEventHandler PropertyChanging;
    public event PropertyChangedEventHandler PropertyChanged;

    protected virtual void SendPropertyChanging()
    {
        // With no subscribers the event field is null and nothing is raised.
        if ((PropertyChanging != null))
        {
            PropertyChanging(this, emptyChangingEventArgs);
        }
    }

    protected virtual void SendPropertyChanged(String propertyName)
    {
        if ((PropertyChanged != null))
        {
            // A new PropertyChangedEventArgs is built per call because, unlike the changing event,
            // each notification carries the specific property name.
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    private void Initialize()
    {
    }

    /// <summary>
    /// The data contract serializer creates instances without running the constructor, so this hook
    /// is the path by which Initialize reaches deserialized objects, before any member values are
    /// assigned.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never)]
    [OnDeserializing()]
    public void OnDeserializing(StreamingContext context)
    {
            Initialize();
    }

    public Options_AssignDisplayRouteOptions()
    {
        Initialize();
    }

    /// <summary>
    /// Deserialized values are written through the property setters, since DataMember is on the
    /// properties rather than these fields.
    /// </summary>
    private int _Position;

    private enumSIAssignTripTypes _Type;

    private bool _IsSelected_Approach;

    private bool _IsSelected_Lane;

    private bool _IsSelected_Movement;

    private bool _IsSelected_Flow;

    private bool _IsSelected_Demand;
}
