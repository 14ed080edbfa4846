/*
 * Holds one report setting row, made of a report ID, an MC_class value and a selection flag, as a
 * data-contract type that raises change notifications. Each setter compares the new value, raises
 * PropertyChanging, stores the value, then raises PropertyChanged with its own name.
 * Deserialization runs the same Initialize hook as the constructor.
 */
namespace AlroVex.SI.UI.UserSettings;

using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

[DataContract()]
public class Options_StandardReportMC : INotifyPropertyChanging, INotifyPropertyChanged
{
    /// <summary>
    /// Shared by every instance and every setter, so PropertyChanging allocates nothing and never
    /// carries the property name.
    /// </summary>
    private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
    private int _ReportID;

    private int _MC_class;

    private bool _IsSelected;

    public Options_StandardReportMC() => Initialize();

    [DataMember()]
    public int ReportID
    {
        get => _ReportID;
        set
        {
            // Equal values return early, so assigning 5 over 5 raises neither event.
            if (_ReportID != value)
            {
                SendPropertyChanging();
                _ReportID = value;
                SendPropertyChanged("ReportID");
            }
        }
    }

    [DataMember()]
    public int MC_class
    {
        get => _MC_class;
        set
        {
            if (_MC_class != value)
            {
                SendPropertyChanging();
                _MC_class = value;
                SendPropertyChanged("MC_class");
            }
        }
    }

    [DataMember()]
    public bool IsSelected
    {
        get => _IsSelected;
        set
        {
            if (_IsSelected != value)
            {
                SendPropertyChanging();
                _IsSelected = value;
                SendPropertyChanged("IsSelected");
            }
        }
    }

    public event PropertyChangingEventHandler? PropertyChanging;

    public event PropertyChangedEventHandler? PropertyChanged;

    protected virtual void SendPropertyChanging() => PropertyChanging?.Invoke(this, emptyChangingEventArgs);

    /// <summary>
    /// Unlike SendPropertyChanging, this builds new args on each call so listeners learn which
    /// property changed.
    /// </summary>
    protected virtual void SendPropertyChanged(String propertyName)
    {
        if (PropertyChanged is not null)
        {
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    private void Initialize()
    {

    }

    /// <summary>
    /// Data-contract deserialization skips constructors, so this callback runs Initialize before
    /// the members are filled in.
    /// </summary>
    [OnDeserializing()]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [SuppressMessage("CodeQuality", "IDE0051:Add unused private method", Justification = "<Pending>")]
    public void OnDeserializing(StreamingContext context) => Initialize();
}
