/*
 * Holds five on/off choices in a settings object that data-contract serialization can save and
 * load, and reports each change through the standard change-notification events. Each property
 * setter compares the new value with its backing field. Only when they differ does it raise
 * PropertyChanging, store the value, then raise PropertyChanged with the property's name.
 * Initialize is the shared setup step, run by the constructor and again before deserialization,
 * because the data-contract serializer fills members without calling a constructor.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace AlroVex.SI.UI.UserSettings;

[DataContract]
public class Options_AssignBinODVolumes : System.ComponentModel.INotifyPropertyChanging, System.ComponentModel.INotifyPropertyChanged{
    // These fields hold the values for the public properties.
    private static System.ComponentModel.PropertyChangingEventArgs emptyChangingEventArgs;
    private bool _IsSelected_SquareMatrix;
    private bool _IsSelected_ColumnMatrixOD;
    private bool _IsSelected_ColumnMatrixDO;
    private bool _IsSelected_AssignRoutes;
    private bool _IsSelected_FixedRoutes;

    /// <summary>
    /// Create a new Options_AssignBinODVolumes object.
    /// </summary>
    public Options_AssignBinODVolumes() {
        Initialize();
    }


    [DataMember()]
    public bool IsSelected_SquareMatrix {
        get {
            return _IsSelected_SquareMatrix;
        }
        set {
            // Assigning the current value again raises no events, so a binding that writes back an
            // unchanged value causes no round of notifications.
            if ((_IsSelected_SquareMatrix != value)) {
                this.SendPropertyChanging();
                this._IsSelected_SquareMatrix = value;
                this.SendPropertyChanged("IsSelected_SquareMatrix");
            }
        }
    }


    [DataMember()]
    public bool IsSelected_ColumnMatrixOD {
        get {
            return _IsSelected_ColumnMatrixOD;
        }
        set {
            if ((_IsSelected_ColumnMatrixOD != value)) {
                this.SendPropertyChanging();
                this._IsSelected_ColumnMatrixOD = value;
                this.SendPropertyChanged("IsSelected_ColumnMatrixOD");
            }
        }
    }


    [DataMember()]
    public bool IsSelected_ColumnMatrixDO {
        get {
            return _IsSelected_ColumnMatrixDO;
        }
        set {
            if ((_IsSelected_ColumnMatrixDO != value)) {
                this.SendPropertyChanging();
                this._IsSelected_ColumnMatrixDO = value;
                this.SendPropertyChanged("IsSelected_ColumnMatrixDO");
            }
        }
    }


    [DataMember()]
    public bool IsSelected_AssignRoutes {
        get {
            return _IsSelected_AssignRoutes;
        }
        set {
            if ((_IsSelected_AssignRoutes != value)) {
                this.SendPropertyChanging();
                this._IsSelected_AssignRoutes = value;
                this.SendPropertyChanged("IsSelected_AssignRoutes");
            }
        }
    }


    [DataMember()]
    public bool IsSelected_FixedRoutes {
        get {
            return _IsSelected_FixedRoutes;
        }
        set {
            if ((_IsSelected_FixedRoutes != value)) {
                this.SendPropertyChanging();
                this._IsSelected_FixedRoutes = value;
                this.SendPropertyChanged("IsSelected_FixedRoutes");
            }
        }
    }

    public event System.ComponentModel.PropertyChangingEventHandler? PropertyChanging;

    public event System.ComponentModel.PropertyChangedEventHandler? PropertyChanged;

    /// <summary>
    /// Raises the PropertyChanging event to indicate that a property is changing.
    /// </summary>
    protected virtual void SendPropertyChanging() {
        // The event is null when nobody has subscribed, and the check avoids invoking a missing
        // handler.
        if ((this.PropertyChanging != null)) {
            this.PropertyChanging(this, emptyChangingEventArgs);
        }
    }

    /// <summary>
    /// Raises the PropertyChanged event to indicate that a property has changed.
    /// </summary>
    /// <param name="propertyName">Name of the property that has changed.</param>
    protected virtual void SendPropertyChanged(String propertyName) {
        if ((this.PropertyChanged != null)) {
            // A new args object is built on each raise so that the name passed by the setter
            // reaches the listeners.
            this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }


    private void Initialize() {
    }

    /// <summary>
    /// This runs before the serializer fills the data members, so Initialize can set up what the
    /// skipped constructor would have set; the values read from the stream then overwrite the
    /// backing fields.
    /// </summary>
    [global::System.Runtime.Serialization.OnDeserializingAttribute()]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
    public void OnDeserializing(global::System.Runtime.Serialization.StreamingContext context) {
        Initialize();
    }

    /// <summary>
    /// This runs once before the first instance is created, so the shared changing args exist
    /// before any setter can raise the event.
    /// </summary>
    static Options_AssignBinODVolumes() {
        emptyChangingEventArgs = new System.ComponentModel.PropertyChangingEventArgs(String.Empty);
    }
}
