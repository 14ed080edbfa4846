/*
 * Holds four on/off display toggles that are saved as a data contract, and tells listeners when
 * any of them changes. Each setter compares the new value with the stored one. Only on a real
 * change does it raise PropertyChanging, store the value, and then raise PropertyChanged with the
 * property's name. Both the constructor and deserialization go through Initialize, so objects
 * built either way start from the same steps.
 */
using System.ComponentModel;
using System.Runtime.Serialization;

namespace AlroVex.SI.UI.UserSettings;

[DataContract]
public class Options_AssignODDisplays : INotifyPropertyChanging, INotifyPropertyChanged
{
    /// <summary>
    /// Created once in the static constructor and reused by every changing notification. Its empty
    /// name means no single property is named.
    /// </summary>
    private static PropertyChangingEventArgs emptyChangingEventArgs;

    private bool _Show_OD_Fixed_Paths;

    private bool _Show_OD_Assigned_Paths;

    private bool _Show_OD_Demand_Fixed_Paths;

    private bool _Show_OD_Demand_Assigned_Paths;

    static Options_AssignODDisplays()
    {
        emptyChangingEventArgs = new PropertyChangingEventArgs(string.Empty);
    }

    public Options_AssignODDisplays()
    {
        Initialize();
    }

    public event PropertyChangingEventHandler? PropertyChanging;

    public event PropertyChangedEventHandler? PropertyChanged;

    [DataMember]
    public bool Show_OD_Fixed_Paths
    {
        get
        {
            return _Show_OD_Fixed_Paths;
        }

        set
        {
            // Assigning the value already held does nothing and fires no events. For example,
            // setting true when the field is already true leaves listeners untouched.
            if (_Show_OD_Fixed_Paths != value)
            {
                // Raised before the field is written, so handlers can still read the old value.
                SendPropertyChanging();
                _Show_OD_Fixed_Paths = value;
                SendPropertyChanged("Show_OD_Fixed_Paths");
            }
        }
    }

    [DataMember]
    public bool Show_OD_Assigned_Paths
    {
        get
        {
            return _Show_OD_Assigned_Paths;
        }

        set
        {
            if (_Show_OD_Assigned_Paths != value)
            {
                SendPropertyChanging();
                _Show_OD_Assigned_Paths = value;
                SendPropertyChanged("Show_OD_Assigned_Paths");
            }
        }
    }

    [DataMember]
    public bool Show_OD_Demand_Fixed_Paths
    {
        get
        {
            return _Show_OD_Demand_Fixed_Paths;
        }

        set
        {
            if (_Show_OD_Demand_Fixed_Paths != value)
            {
                SendPropertyChanging();
                _Show_OD_Demand_Fixed_Paths = value;
                SendPropertyChanged("Show_OD_Demand_Fixed_Paths");
            }
        }
    }

    [DataMember]
    public bool Show_OD_Demand_Assigned_Paths
    {
        get
        {
            return _Show_OD_Demand_Assigned_Paths;
        }

        set
        {
            if (_Show_OD_Demand_Assigned_Paths != value)
            {
                SendPropertyChanging();
                _Show_OD_Demand_Assigned_Paths = value;
                SendPropertyChanged("Show_OD_Demand_Assigned_Paths");
            }
        }
    }

    /// <summary>
    /// Virtual so a subclass can change how notifications are raised. The null check skips raising
    /// when nothing is subscribed.
    /// </summary>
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

    private void Initialize()
    {
    }

    /// <summary>
    /// The data contract serializer does not run constructors, so this hook calls Initialize before
    /// members are filled in. It is hidden from the editor because only the serializer calls it.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [OnDeserializing]
    public void OnDeserializing(StreamingContext context)
    {
        Initialize();
    }
}
