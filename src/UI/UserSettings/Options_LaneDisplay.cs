/*
 * Holds one lane's display settings (id, position, visibility and four selection flags) as a
 * DataContract-serialized object that raises change notifications. Each setter acts only when the
 * value differs: it raises PropertyChanging, stores the value, then raises PropertyChanged. A
 * change to Visible also notifies UserSettingsManager and, if present, the current UserOptions,
 * unless DisableNotifyVisibleChanged is set. The name properties read from a resource entry that
 * is looked up by LaneDisplay_id in SIResourceManager.ResMovementDisplays and cached after the
 * first match.
 */
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;


namespace AlroVex.SI.UI.UserSettings
{
    //..............................................................................
    [DataContract]
    public class Options_LaneDisplay : INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// One static instance is shared by every object and every setter, so the PropertyChanging
        /// event never names the property that is about to change.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(string.Empty);

        #region Fields

        private int _LaneDisplay_id;
        private int _Position;
        private bool _Visible;
        private bool _IsSelected_Site;
        private bool _IsSelected_Network;
        private bool _IsSelected_Route;
        private bool _IsSelected_Assign;

        #endregion

        #region Events

        /// <summary>
        /// Runs after PropertyChanged for Visible, so listeners reached from here already see the
        /// new value.
        /// </summary>
        private void OnVisibleChanged()
        {
            // When the flag is true, both notifications below are skipped, but the Visible setter
            // still raises its property events.
            if (this.DisableNotifyVisibleChanged)
                return;

            UserSettingsManager.NotifyOptionsLaneDisplaysChanged();

            var options = UserSettingsManager.UserOptions;
            // If no UserOptions is loaded, only the manager-level notification is sent.
            if (options != null)
                options.NotifyAllLaneDisplayVisibleChanged();
        }

        #endregion

        #region Constructor

        public Options_LaneDisplay()
        {
            Initialize();
        }

        #endregion

        #region Columns


        [DataMember]
        public int LaneDisplay_id
        {
            get
            {
                return _LaneDisplay_id;
            }

            set
            {
                if (_LaneDisplay_id != value)
                {
                    SendPropertyChanging();
                    _LaneDisplay_id = value;
                    SendPropertyChanged("LaneDisplay_id");
                }
            }
        }

        [DataMember]
        public int Position
        {
            get
            {
                return _Position;
            }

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
        public bool Visible
        {
            get
            {
                return _Visible;
            }

            // DataContractSerializer assigns DataMember properties through their setters, so
            // loading an item whose Visible is true also reaches OnVisibleChanged unless the flag
            // is set first.
            set
            {
                if (_Visible != value)
                {
                    SendPropertyChanging();
                    _Visible = value;
                    SendPropertyChanged("Visible");
                    OnVisibleChanged();
                }
            }
        }

        [DataMember]
        public bool IsSelected_Site
        {
            get
            {
                return _IsSelected_Site;
            }

            set
            {
                if (_IsSelected_Site != value)
                {
                    SendPropertyChanging();
                    _IsSelected_Site = value;
                    SendPropertyChanged("IsSelected_Site");
                }
            }
        }

        [DataMember]
        public bool IsSelected_Network
        {
            get
            {
                return _IsSelected_Network;
            }

            set
            {
                if (_IsSelected_Network != value)
                {
                    SendPropertyChanging();
                    _IsSelected_Network = value;
                    SendPropertyChanged("IsSelected_Network");
                }
            }
        }

        [DataMember]
        public bool IsSelected_Route
        {
            get
            {
                return _IsSelected_Route;
            }

            set
            {
                if (_IsSelected_Route != value)
                {
                    SendPropertyChanging();
                    _IsSelected_Route = value;
                    SendPropertyChanged("IsSelected_Route");
                }
            }
        }

        [DataMember]
        public bool IsSelected_Assign
        {
            get
            {
                return _IsSelected_Assign;
            }

            set
            {
                if (_IsSelected_Assign != value)
                {
                    SendPropertyChanging();
                    _IsSelected_Assign = value;
                    SendPropertyChanged("IsSelected_Assign");
                }
            }
        }

        #endregion

        #region Events


        public event PropertyChangingEventHandler? PropertyChanging;

        public event PropertyChangedEventHandler? PropertyChanged;

        #endregion

        #region Derived properties

        #endregion
        #region Methods

        /// <summary>
        /// Virtual so a subclass can change how or whether the changing event is raised; the null
        /// check skips the call when nobody has subscribed.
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
        /// DataContractSerializer does not run the constructor, so this hook calls Initialize
        /// before the data members are filled in. It keeps both creation paths running the same
        /// setup.
        /// </summary>
        [OnDeserializing()]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void OnDeserializing(StreamingContext context)
        {
            Initialize();
        }

        #endregion
        Res_movementdisplay? _resMovDisplay;

        public Res_movementdisplay? ResMovDisplay
        {
            get
            {
                // A null result is not cached, so the lookup is retried on each read until a match
                // exists. Once a match is stored it is returned without searching again.
                if (_resMovDisplay == null)
                {
                    // FirstOrDefault returns null when no entry has this id; if several entries
                    // share the id, the first in the collection wins.
                    _resMovDisplay = SIResourceManager.ResMovementDisplays.FirstOrDefault(d => d.Movementdisplay_id == LaneDisplay_id);
                }

                return _resMovDisplay;
            }
        }

        /// <summary>
        /// Returns the entry's Name_Lane, or null when no resource entry matches LaneDisplay_id.
        /// </summary>
        public string? Name
        {
            get
            {
                if (ResMovDisplay == null)
                    return null;

                return ResMovDisplay.Name_Lane;
            }
        }


        /// <summary>
        /// Returns the entry's Name, which is separate from the Name_Lane value returned by Name;
        /// it is null when no entry matches.
        /// </summary>
        public string? Name_Movement
        {
            get
            {
                if (ResMovDisplay == null)
                    return null;

                return ResMovDisplay.Name;
            }
        }

        /// <summary>
        /// This is not a DataMember, so it is never saved or loaded. A new or deserialized object
        /// starts with it false, which means Visible changes send their notifications.
        /// </summary>
        internal bool DisableNotifyVisibleChanged = false;
    }//..............................................................................
}
