/*
 * Holds the user's display settings for one detailed table: its group and table IDs, position, the
 * resource key for its name, and the Visible and Editvisible flags. These are serialized through
 * DataContract. Each setter raises PropertyChanging and then PropertyChanged, but only when the
 * new value differs from the old one. A change to Visible also notifies UserSettingsManager and
 * the current user options. The group property keeps the group's Options_DetailedTables collection
 * and GroupID in step with the group reference; it is not a DataMember, so it is not serialized.
 */
namespace AlroVex.SI.UI.UserSettings
{
    #region Using, etc.

    using AlroVex.SI.UI.Classes;
    using System;
    using System.ComponentModel;
    using System.Runtime.Serialization;
    using System.Windows;

    #endregion

    [DataContract]
    public class Options_DetailedTable:
    INotifyPropertyChanging,
    INotifyPropertyChanged
    {
        #region Attributes

        /// <summary>
        /// One static instance with an empty property name is shared by every setter, so
        /// PropertyChanging listeners are never told which property is about to change.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

        private int _GroupID;
        private int _TableID;
        private int _Position;
        private string _Name_resourcekey;
        private bool _Editvisible;
        private bool _Visible;
        private Options_DetailedTableGroup _Options_DetailedTableGroup;

        #endregion


        #region Change notification

        public event PropertyChangingEventHandler PropertyChanging;
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void SendPropertyChanging()
        {
            if (PropertyChanging != null)
            {
                PropertyChanging(this, emptyChangingEventArgs);
            }
        }

        protected virtual void SendPropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }


        #endregion

        
        /// <summary>
        /// When true, OnVisibleChanged does nothing, so a Visible change reaches only
        /// PropertyChanged listeners and not the settings manager or user options.
        /// </summary>
        internal bool DisableNotifyVisibleChanged = false;

        private void OnVisibleChanged()
        {
            if (!DisableNotifyVisibleChanged)
            {
                // The manager is notified first, then every detailed table's visibility listeners
                // through UserOptions; when UserOptions is null, only the manager call happens.
                UserSettingsManager.NotifyDetailedTableOptionsChanged();
                var userOptions = UserSettingsManager.UserOptions;
                if (userOptions != null)
                {
                    userOptions.NotifyAllDetailedTableVisibleChanged();
                }
            }
        }

        #region Constructor

        public Options_DetailedTable()
        {
            Initialize();
        }

        #endregion

        #region Properties

        [DataMember]
        public int GroupID
        {
            get { return _GroupID; }
            set
            {
                if (_GroupID != value)
                {
                    SendPropertyChanging();
                    _GroupID = value;
                    SendPropertyChanged("GroupID");
                }
            }
        }

        [DataMember]
        public int TableID
        {
            get { return _TableID; }
            set
            {
                if (_TableID != value)
                {
                    SendPropertyChanging();
                    _TableID = value;
                    SendPropertyChanged("TableID");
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
        public string Name_resourcekey
        {
            get { return _Name_resourcekey; }
            set
            {
                // String inequality compares by value, so assigning an equal string built
                // elsewhere raises no events.
                if (_Name_resourcekey != value)
                {
                    SendPropertyChanging();
                    _Name_resourcekey = value;
                    SendPropertyChanged("Name_resourcekey");
                }
            }
        } 

        [DataMember]
        public bool Editvisible
        {
            get { return _Editvisible; }
            set
            {
                if (_Editvisible != value)
                {
                    SendPropertyChanging();
                    _Editvisible = value;
                    SendPropertyChanged("Editvisible");
                }
            }
        }

        /// <summary>
        /// DataContractSerializer fills DataMember properties through their setters, so a stored
        /// true here raises the events and runs OnVisibleChanged during deserialization unless
        /// DisableNotifyVisibleChanged is set.
        /// </summary>
        [DataMember]
        public bool Visible
        {
            get { return _Visible; }
            set
            {
                if (_Visible != value)
                {
                    SendPropertyChanging();
                    _Visible = value;
                    SendPropertyChanged("Visible");
                    // Runs after PropertyChanged, so the manager and user options see the new
                    // value already stored.
                    OnVisibleChanged();
                }
            }
        }

        public Options_DetailedTableGroup Options_DetailedTableGroup
        {
            get { return _Options_DetailedTableGroup; }
            set
            {
                if (_Options_DetailedTableGroup != value)
                {
                    SendPropertyChanging();
                    Options_DetailedTableGroup previous = _Options_DetailedTableGroup;

                    if (previous != null)
                    {
                        // The field is cleared before Remove, so while the old collection is being
                        // changed this entry already reports no group.
                        _Options_DetailedTableGroup = null;
                        previous.Options_DetailedTables.Remove(this);
                    }

                    _Options_DetailedTableGroup = value;

                    if (value != null)
                    {
                        value.Options_DetailedTables.Add(this);
                        // Written to the field directly, so the GroupID setter's events do not
                        // fire. For example, assigning a group whose GroupID is 5 makes GroupID 5,
                        // and assigning null sets it to 0.
                        _GroupID = value.GroupID;
                    }
                    else
                    {
                        _GroupID = 0;
                    }

                    SendPropertyChanged("Options_DetailedTableGroup");
                }
            }
        }

        #endregion


        #region Initialization

        /// <summary>
        /// Called from both the constructor and OnDeserializing, because DataContractSerializer
        /// does not run constructors. Any per-instance setup placed here runs on both paths.
        /// </summary>
        private void Initialize()
        {

        }

        #endregion

        #region Deserialization

        [EditorBrowsable(EditorBrowsableState.Never)]
        [OnDeserializing]
        public void OnDeserializing(StreamingContext context)
        {
            Initialize();
        }

        #endregion

        public string TableName
        {
            get
            {
                // Looks the key up in the application's resources. The result is null when no
                // resource is found or when the resource is not a string.
                return Application.Current.TryFindResource(Name_resourcekey) as string;
            }
        }
    }
}
