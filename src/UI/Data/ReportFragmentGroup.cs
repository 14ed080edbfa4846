/*
 * Holds a report fragment group's ID, name, name resource string and position as a data contract
 * whose members serialize in Order 1 to 4. Each setter raises events only when the value differs.
 * It raises PropertyChanging, stores the field, then raises PropertyChanged with the property
 * name, so listeners observe the old state and then the new one.
 */
namespace AlroVex.SI.UI.Data;
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

[DataContract]
public class ReportFragmentGroup : INotifyPropertyChanging, INotifyPropertyChanged {
    private int _ReportFragmentGroupID;
    private string _Name;
    private string _NameResourceString;
    private int _Position;

    [DataMember(Order = 1)]
    public int ReportFragmentGroupID {
        get => _ReportFragmentGroupID;
        set {
            // Assigning the current value again raises no events.
            if (_ReportFragmentGroupID != value) {
                SendPropertyChanging();
                _ReportFragmentGroupID = value;
                SendPropertyChanged("ReportFragmentGroupID");
            }
        }
    }

    [DataMember(Order = 2)]
    public string Name {
        get => _Name;
        set {
            // String != compares content, so an equal string or null-to-null assignment stays
            // silent.
            if (_Name != value) {
                SendPropertyChanging();
                _Name = value;
                SendPropertyChanged(nameof(Name));
            }
        }
    }

    [DataMember(Order = 3)]
    public string NameResourceString {
        get => _NameResourceString;
        set {
            if (_NameResourceString != value) {
                SendPropertyChanging();
                _NameResourceString = value;
                SendPropertyChanged(nameof(NameResourceString));
            }
        }
    }

    [DataMember(Order = 4)]
    public int Position {
        get => _Position;
        set {
            if (_Position != value) {
                SendPropertyChanging();
                _Position = value;
                SendPropertyChanged(nameof(Position));
            }
        }
    }

    public event PropertyChangingEventHandler? PropertyChanging;

    /// <summary>
    /// Virtual, so subclasses can redirect or suppress change notifications.
    /// </summary>
    protected virtual void SendPropertyChanging() => PropertyChanging?.Invoke(this, emptyChangingEventArgs);

    public event PropertyChangedEventHandler? PropertyChanged;

    protected virtual void SendPropertyChanged(String propertyName)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    /// <summary>
    /// One shared instance serves every PropertyChanging call, so each notification carries the
    /// same property name regardless of which property changes.
    /// </summary>
    private static PropertyChangingEventArgs emptyChangingEventArgs = new(String.Empty);
}
