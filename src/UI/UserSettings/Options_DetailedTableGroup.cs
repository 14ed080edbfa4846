/*
 * Holds one persisted group of detailed tables for the WPF settings UI: an ID, a position, a
 * resource key for its name, two visibility flags and a set of child tables. Each setter acts only
 * when the value differs. It raises PropertyChanging before the write and PropertyChanged with the
 * property name after it. The child set is created both in the constructor and before
 * data-contract deserialization, so it exists however the object was made. GroupName turns the
 * resource key into display text each time it is read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Windows;

namespace AlroVex.SI.UI.UserSettings
{
    [DataContract]
    public class Options_DetailedTableGroup : INotifyPropertyChanged, INotifyPropertyChanging
    {
        #region Private Fields

        int _GroupID;
        int _Position;
        string _Name_resourcekey;
        bool _Editvisible;
        bool _Visible;
        HashSet<Options_DetailedTable> _Options_DetailedTables;

        /// <summary>
        /// One shared instance with an empty property name is reused for every PropertyChanging
        /// event, so listeners cannot tell which property is about to change.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
        #endregion

        #region Constructor
        public Options_DetailedTableGroup() => Initialize();
        #endregion

        #region Persistent properties
        [DataMember]
        public int GroupID
        {
            get => _GroupID;
            set
            {
                // Assigning the current value returns early, so neither event fires.
                if (_GroupID != value)
                {
                    SendPropertyChanging();
                    _GroupID = value;
                    SendPropertyChanged("GroupID");
                }
            }
        }

        [DataMember]
        public int Position
        {
            get => _Position;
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
            get => _Name_resourcekey;
            set
            {
                // String inequality compares contents, so assigning an equal string raises no
                // events.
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
            get => _Editvisible;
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

        [DataMember]
        public bool Visible
        {
            get => _Visible;
            set
            {
                if (_Visible != value)
                {
                    SendPropertyChanging();
                    _Visible = value;
                    SendPropertyChanged("Visible");
                }
            }
        }

        #endregion
        #region Child tables
        /// <summary>
        /// EmitDefaultValue = false drops the member from output only when the set is null;
        /// Initialize always creates it, so an empty set is still written.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public HashSet<Options_DetailedTable> Options_DetailedTables
        {
            get => _Options_DetailedTables;
        }
        #endregion
        #region Notify property changed & property changing events
        public event PropertyChangingEventHandler PropertyChanging;

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void SendPropertyChanging()
        {
            // The event is raised only when it has subscribers.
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
        #region Initialize ANY EntityCollections
        /// <summary>
        /// Replaces the set with a new empty one, so any earlier contents are discarded.
        /// </summary>
        void Initialize()
        {
            _Options_DetailedTables = new HashSet<Options_DetailedTable>();
        }
        #endregion
        #region Initialize collections after deserialization
        /// <summary>
        /// Needed because DataContractSerializer does not call constructors; without this hook the
        /// child set would be null while members are read.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        [OnDeserializing]
        public void OnDeserializing(StreamingContext context) => Initialize();
        #endregion
        /// <summary>
        /// Looked up on every read, so it follows the current resources. TryFindResource and the
        /// as-cast return null when the key is not found or the resource is not a string.
        /// </summary>
        public string GroupName { get => Application.Current.TryFindResource(Name_resourcekey) as string; }
    }
}
