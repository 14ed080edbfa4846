/*
 * Holds one user-configurable movement display setting: ids, position, visibility and four
 * selection flags. Each setter raises change events only when the value actually differs. A
 * Visible change also notifies the settings manager and the user options, unless a caller has
 * suppressed that to batch a group-wide change. The group reference keeps both sides of the
 * relation in step by moving this item between group collections and copying the group id. Display
 * names are read lazily from a resource list matched on MovementDisplay_id.
 */
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;

namespace AlroVex.SI.UI.UserSettings
{
    [DataContract]
    public class Options_MovementDisplay : INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// Shared changing-args with an empty property name, meaning "some property", reused for
        /// every change so no new args object is created per call.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(string.Empty);
        private int _MovementDisplay_id;
        private int _MovementDisplayGroup_id;
        private int _Position;
        private bool _Visible;
        private bool _IsSelected_Site;
        private bool _IsSelected_Network;
        private bool _IsSelected_Route;
        private bool _IsSelected_Assign;
        private Options_MovementDisplayGroup _Options_MovementDisplayGroup;
        private Res_movementdisplay _resMovDisplay;

        // === Setting DisableNotifyVisibleChanged to true allows turning of Visible in the whole group, and setting notifications changed at the end (to
        // === avoid repeated notifications).
        internal bool DisableNotifyVisibleChanged;

        /// <summary>
        /// Runs only after Visible has really changed. It tells the settings manager first, then
        /// the user options if they exist; when suppressed, the caller that set the flag must
        /// notify once itself.
        /// </summary>
        private void OnVisibleChanged()
        {
            if (DisableNotifyVisibleChanged)
                return;
            UserSettingsManager.NotifyOptionsMovementDisplaysChanged();
            Option options = UserSettingsManager.UserOptions;
            if (options != null)
                options.NotifyAllMovementDisplayVisibleChanged();
        }

        public Options_MovementDisplay()
        {
            Initialize();
        }

        /// <summary>
        /// Only DataMember properties are serialized, so the group reference and the cached
        /// resource are not; after deserialization only MovementDisplayGroup_id survives.
        /// </summary>
        [DataMember]
        public int MovementDisplay_id
        {
            get
            {
                return _MovementDisplay_id;
            }
            set
            {
                // ==== Avoid setting the same value
                if (_MovementDisplay_id != value)
                {
                    SendPropertyChanging();
                    _MovementDisplay_id = value;
                    SendPropertyChanged("MovementDisplay_id");
                }
            }
        }

        [DataMember]
        public int MovementDisplayGroup_id
        {
            get
            {
                return _MovementDisplayGroup_id;
            }
            set
            {
                // Setting this id directly does not touch the Options_MovementDisplayGroup
                // reference, so the two can disagree until the group property is assigned.
                if (_MovementDisplayGroup_id != value)
                {
                    SendPropertyChanging();
                    _MovementDisplayGroup_id = value;
                    SendPropertyChanged("MovementDisplayGroup_id");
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
            set
            {
                // ==== Avoid setting the same value
                if (_Visible != value)
                {
                    SendPropertyChanging();
                    _Visible = value;
                    SendPropertyChanged("Visible");
                    // Called after PropertyChanged, so any listener reached through the manager
                    // already reads the new value.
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
                // ==== Avoid setting the same value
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

        public Options_MovementDisplayGroup Options_MovementDisplayGroup
        {
            get
            {
                return _Options_MovementDisplayGroup;
            }
            set
            {
                // ==== Avoid setting the same value
                if (_Options_MovementDisplayGroup != value)
                {
                    SendPropertyChanging();
                    // The field is cleared before Remove, so if removal re-enters this setter with
                    // null, the inequality guard sees null equal to null and stops the recursion.
                    Options_MovementDisplayGroup previous = _Options_MovementDisplayGroup;
                    if (previous != null)
                    {
                        _Options_MovementDisplayGroup = null;
                        previous.Options_MovementDisplays.Remove(this);
                    }
                    // The field is set before Add for the same reason: a re-entrant assignment of
                    // value from the collection hits the guard and returns.
                    _Options_MovementDisplayGroup = value;
                    if (value != null)
                    {
                        value.Options_MovementDisplays.Add(this);
                        // Written to the field directly, so no MovementDisplayGroup_id events
                        // fire; only "Options_MovementDisplayGroup" is announced. With no group,
                        // the id falls back to 0.
                        _MovementDisplayGroup_id = value.MovementDisplayGroup_id;
                    }
                    else
                        _MovementDisplayGroup_id = 0;

                    SendPropertyChanged("Options_MovementDisplayGroup");
                }
            }
        }

        public event PropertyChangingEventHandler PropertyChanging;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raised before a field changes, always with the shared empty-name args rather than the
        /// property's name.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            if (PropertyChanging != null)
                PropertyChanging(this, emptyChangingEventArgs);
        }

        /// <summary>
        /// A new args object carrying the property name is created for each change.
        /// </summary>
        protected virtual void SendPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        private void Initialize()
        {
        }

        /// <summary>
        /// The data contract serializer does not run the constructor, so this callback performs the
        /// same initialization before members are filled in.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [OnDeserializing]
        public void OnDeserializing(StreamingContext context)
        {
            Initialize();
        }

        public Res_movementdisplay ResMovDisplay
        {
            get
            {
                // Only a found resource is cached. For example, if no resource has id 5, the
                // result stays null and the list is searched again on the next read. Once cached,
                // the entry is kept even if MovementDisplay_id later changes.
                if (_resMovDisplay == null)
                    _resMovDisplay = SIResourceManager.ResMovementDisplays.FirstOrDefault(d => d.Movementdisplay_id == MovementDisplay_id);
                return _resMovDisplay;
            }
        }
        /// <summary>
        /// These three names return null when no resource matches the id, rather than throwing.
        /// </summary>
        public string Name { get { return ResMovDisplay != null ? ResMovDisplay.Name : null; } }
        public string Name_Approach { get { return ResMovDisplay != null ? ResMovDisplay.Name_Approach : null; } }
        public string Name_Lane { get { return ResMovDisplay != null ? ResMovDisplay.Name_Lane : null; } }
    }
}
