/*
 * Holds the display settings of one OD performance item in a trip view (its id, position,
 * visibility and selection), serialized as a data contract. Each property setter raises
 * PropertyChanging and PropertyChanged, but only when the value actually differs. A change to
 * Visible or IsSelected also raises the manager's options-changed notification and asks the
 * current user options to refresh every assigned OD performance. Internal flags can turn off that
 * broadcast without silencing the property events. Name and DisplayShortName look up resource
 * strings keyed by the id.
 */
using System.Windows;

using System.Xml.Serialization;
using System.ComponentModel;
using System.Runtime.Serialization;


using AlroVex.SI.UI.UserSettings;
using AlroVex.SI.UI.Classes;

namespace AlroVex.SI.UI.UserSettings
{
    [DataContract]
    public class Options_AssignODTripDisplay : INotifyPropertyChanging, INotifyPropertyChanged
    {
        #region Private and Protected Fields

        /// <summary>
        /// One shared instance with an empty property name serves every PropertyChanging call, so
        /// handlers cannot tell which property is about to change.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(string.Empty);

        private int _ODPerformance_id;
        private int _Position;
        private bool _Visible;
        private bool _IsSelected;

        /// <summary>
        /// When true, setting Visible still raises its property events but skips the manager
        /// notification and the refresh of assigned ODs.
        /// </summary>
        internal bool DisableNotifyVisibleChanged;
        internal bool DisableNotifyIsSelectedChanged;

        #endregion Private and Protected Fields



        #region Private and Protected Methods

        void OnVisibleChanged()
        {
            // The flag is checked first, so neither the manager notification nor the refresh runs
            // while it is set.
            if (DisableNotifyVisibleChanged)
                return;

            #region Raise Assign OD Performance Options Changed event

            // This fires before the UserOptions null check, so the manager notification goes out
            // even when no user options are loaded.
            UserSettingsManager.NotifyOptionsAssignPerformanceODsChanged();

            #endregion Raise Assign OD Performance Options Changed event

            #region If options are available

            var Options = UserSettingsManager.UserOptions;

            // Without loaded user options there is nothing to refresh, so only the notification
            // above has happened.
            if (Options == null)
                return;

            #endregion If options are available

            #region Notify all Assigned ODs performance changed

            Options.NotifyAllAssignODsPerformanceChanged();

            #endregion Notify all Assigned ODs performance changed
        }

        /// <summary>
        /// Follows the same steps as OnVisibleChanged, but is gated by its own flag,
        /// DisableNotifyIsSelectedChanged.
        /// </summary>
        void OnIsSelectedChanged()
        {
            if (DisableNotifyIsSelectedChanged)
                return;

            #region Raise Assign OD Performance Options Changed event

            UserSettingsManager.NotifyOptionsAssignPerformanceODsChanged();

            #endregion Raise Assign OD Performance Options Changed event

            #region If options are available

            var Options = UserSettingsManager.UserOptions;

            if (Options == null)
                return;

            #endregion If options are available

            #region Notify all Assigned ODs performance changed

            Options.NotifyAllAssignODsPerformanceChanged();

            #endregion Notify all Assigned ODs performance changed
        }

        #endregion Private and Protected Methods



        #region Constructors

        public Options_AssignODTripDisplay()
        {
            Initialize();
        }

        #endregion Constuctors



        #region Public Properties

        [DataMember]
        public int ODPerformance_id
        {
            get
            {
                return _ODPerformance_id;
            }
            set
            {
                // Assigning the current value raises no events; for example, setting 5 when the id
                // is already 5 does nothing.
                if (_ODPerformance_id != value)
                {
                    SendPropertyChanging();
                    _ODPerformance_id = value;
                    SendPropertyChanged("ODPerformance_id");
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
                if (_Visible != value)
                {
                    SendPropertyChanging();
                    _Visible = value;
                    SendPropertyChanged("Visible");
                    // This runs after PropertyChanged, so property listeners already see the new
                    // value before the wider broadcast and refresh.
                    OnVisibleChanged();
                }
            }
        }

        [DataMember]
        public bool IsSelected
        {
            get
            {
                return _IsSelected;
            }
            set
            {
                if (_IsSelected != value)
                {
                    SendPropertyChanging();
                    _IsSelected = value;
                    SendPropertyChanged("IsSelected");
                    // Unlike Position and ODPerformance_id, a selection change also goes through
                    // the manager broadcast.
                    OnIsSelectedChanged();
                }
            }
        }

        #endregion Public Properties



        #region INotifyPropertyChanging

        public event PropertyChangingEventHandler PropertyChanging;

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void SendPropertyChanging()
        {
            if (PropertyChanging != null)
                PropertyChanging(this, emptyChangingEventArgs);
        }

        protected virtual void SendPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion INotifyPropertyChanging



        #region Initialization

        //Initialization methods
        private void Initialize()
        {
        }

        /// <summary>
        /// Data contract deserialization does not run the constructor, so this hook repeats the
        /// constructor's Initialize call before the members are filled in.
        /// </summary>
        [OnDeserializing]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void OnDeserializing(StreamingContext context)
        {
            Initialize();
        }
        #endregion Initialization



        #region Reflection

        /// <summary>
        /// This is not a DataMember, so it is never serialized; it is looked up again from the id
        /// on each read.
        /// </summary>
        public string Name
        {
            get
            {
                // For id 3 the key is "ODPerformance_name_3". The result is null when no resource
                // has that key or the resource is not a string.
                return Application.Current.TryFindResource("ODPerformance_name_" + ODPerformance_id) as string;
            }
        }

        public string DisplayShortName
        {
            get
            {
                // Uses the same lookup as Name, but with the "ODPerformance_shortname_" prefix, so
                // both names can be null independently.
                return Application.Current.TryFindResource("ODPerformance_shortname_" + ODPerformance_id) as string;
            }
        }
        #endregion Reflection

    }
}
