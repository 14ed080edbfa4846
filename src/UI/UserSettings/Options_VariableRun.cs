/*
 * Holds one serializable entry for a variable run: its id, its position and whether it is visible.
 * Each setter raises PropertyChanging and PropertyChanged only when the value actually changes. A
 * change to Visible also notifies UserSettingsManager and the current user options, unless
 * DisableNotifyVisibleChanged is set. Both construction and deserialization run the same
 * Initialize step.
 */
using System.ComponentModel;
using System.Runtime.Serialization;
using AlroVex.SI.UI.Classes;

namespace AlroVex.SI.UI.UserSettings
{
    // INotifyPropertyChanging and INotifyPropertyChanged implementations based on LINQ to SQL generated code (not using LINQ from this project)
    [DataContract]
    public class Options_VariableRun : INotifyPropertyChanging, INotifyPropertyChanged
    {
        // Private attributes

        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(string.Empty);
        private int _VariableRun_id;
        private int _Position;
        private bool _Visible;

        /// <summary>
        /// When true, Visible changes still raise PropertyChanging and PropertyChanged, but the
        /// manager and options notifications in OnVisibleChanged are skipped.
        /// </summary>
        internal bool DisableNotifyVisibleChanged = false;

        private void OnVisibleChanged()
        {
            // Returning here skips both the manager notification and the all-runs notification.
            if (DisableNotifyVisibleChanged)
                return;

            UserSettingsManager.NotifyOptionsVariableRunsChanged();

            // UserOptions can be null before the options are available; in that case only the
            // manager notification above is sent.
            Option option = UserSettingsManager.UserOptions;

            // If user options are ready...
            if (option != null)
            {
                // Notify actions subscribed to "all variable runs visible changed" event
                option.NotifyAllVariableRunsVisibleChanged();
            }
        }

        // Constructor

        public Options_VariableRun()
        {
            OnCreated();
        }


        // Public properties

        [DataMember]
        public int VariableRun_id
        {
            get
            {
                return _VariableRun_id;
            }
            set
            {
                // Assigning the current value raises no events; setting 3 over 3 leaves everything
                // silent.
                if (_VariableRun_id != value)
                {
                    SendPropertyChanging();

                    _VariableRun_id = value;
                    SendPropertyChanged("VariableRun_id");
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

                    // This runs after PropertyChanged, so the manager and the options already see
                    // the new Visible value.
                    OnVisibleChanged();
                }
            }
        }


        // Public events

        public event PropertyChangingEventHandler PropertyChanging;

        public event PropertyChangedEventHandler PropertyChanged;


        // Protected methods

        protected virtual void SendPropertyChanging()
        {
            // With no subscribers nothing is raised.
            if ((this.PropertyChanging != null))
            {
                // Every property shares one static args instance with an empty name, so
                // PropertyChanging listeners cannot tell which property is changing.
                this.PropertyChanging(this, Options_VariableRun.emptyChangingEventArgs);
            }
        }

        protected virtual void SendPropertyChanged(string propertyName)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }


        // Called on creation

        private void OnCreated()
        {
            Initialize();
        }


        // Called before deserialization

        [OnDeserializing]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void OnDeserializing(StreamingContext context)
        {
            // DataContractSerializer creates the object without calling the constructor, so this
            // hook makes Initialize run on deserialized instances too.
            Initialize();
        }


        // Initializer method

        private void Initialize()
        {
        }
    }
}
