/*
 * Holds an item id, a position and a selection flag as a data-contract object that raises change
 * notifications. Each setter does nothing when the value is unchanged; otherwise it raises
 * PropertyChanging with a shared empty-name argument, stores the value, then raises
 * PropertyChanged with the property's name. Deserialization runs the same Initialize hook as the
 * constructor.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace AlroVex.SI.UI.UserSettings;
[DataContract]
public class Options_OutputPDFNaming : INotifyPropertyChanging, INotifyPropertyChanged
{
    /// <summary>
    /// Created once in the static constructor and shared by every instance; its empty name does not
    /// identify which property is changing.
    /// </summary>
    private static PropertyChangingEventArgs emptyChangingEventArgs;
    private int _ItemID;
    private int _Position;
    private bool _IsSelected;
    public Options_OutputPDFNaming() : base()
    {
        Initialize();
    }
    [DataMember]
    public int ItemID
    {
        get { return _ItemID; }
        set
        {
            if (_ItemID != value)
            {
                // Raised before the field is written, so listeners still read the old value.
                SendPropertyChanging();
                _ItemID = value;
                SendPropertyChanged("ItemID");
            }
        }
    }
    [DataMember]
    public int Position
    {
        get { return _Position; }
        set
        {
            if (_Position != value)
            {
                SendPropertyChanging();
                _Position = value;
                SendPropertyChanged("Position");
            }
        }
    }
    [DataMember]
    public bool IsSelected
    {
        get { return _IsSelected; }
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
    protected virtual void SendPropertyChanging()
    {
        // Null when no handler is subscribed, in which case nothing is raised.
        if ((PropertyChanging != null))
            PropertyChanging(this, emptyChangingEventArgs);
    }
    protected virtual void SendPropertyChanged(string propertyName)
    {
        if ((PropertyChanged != null))
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
    }
    private void Initialize()
    {
    }
    #region Serialization Handling
    [EditorBrowsable(EditorBrowsableState.Never)]
    [OnDeserializing]
    public void OnDeserializing(StreamingContext context)
    {
        // Data contract deserialization does not call the constructor, so this hook runs
        // Initialize in its place.
        Initialize();
    }
    #endregion
    static Options_OutputPDFNaming()
    {
        emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
    }
}
