using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using AlroVex.SI.UI.Classes;

namespace AlroVex.SI.UI.UserSettings
{
    /// <summary>
    /// Options for performance overlay
    /// </summary>
    [DataContract]
    public class Options_AssignODsPerformance : INotifyPropertyChanging, INotifyPropertyChanged
    {

        #region Events

        /// <summary>
        /// Occurs when the Visible flag is changed
        /// </summary>
        private void OnVisibleChanged()
        {
            // This runs after PropertyChanged("Visible"), so bound views already hold the new
            // value when the refresh starts.
            if (!DisableNotifyVisibleChanged)
            {
                // Notify the UI about changes to the performance overlay
                UserSettingsManager.NotifyOptionsAssignPerformanceODsChanged();
                // UserOptions may still be null, for example while settings are loading. In that
                // case only the manager is notified.
                var options = UserSettingsManager.UserOptions;
                if (options != null)
                {
                    options.NotifyAllAssignODsPerformanceChanged();
                }
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Group of options: performance overlay
        /// </summary>
        public Options_AssignODsPerformance()
        {
            // Kept so the constructor and the deserialization path share the same setup.
            Initialize();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Database identifier
        /// </summary>
        [DataMember]
        public int ODPerformance_id { get { return _ODPerformance_id; } set { if (_ODPerformance_id != value) { SendPropertyChanging(); _ODPerformance_id = value; SendPropertyChanged("ODPerformance_id"); } } }

        /// <summary>
        /// Position in application
        /// </summary>
        [DataMember]
        public int Position { get { return _Position; } set { if (_Position != value) { SendPropertyChanging(); _Position = value; SendPropertyChanged("Position"); } } }

        /// <summary>
        /// Show row or not
        /// </summary>
        [DataMember]
        public bool Visible { get { return _Visible; } set { if (_Visible != value) { SendPropertyChanging(); _Visible = value; SendPropertyChanged("Visible"); OnVisibleChanged(); } } }

        #endregion

        #region INotifcation members & methods

        /// <summary>
        /// Occurs when any property is changed
        /// </summary>
        public event PropertyChangingEventHandler PropertyChanging;

        /// <summary>
        /// Occurs after any property has been changed
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Signal that a property value is changing
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            if (PropertyChanging != null)
            {
                // One shared args instance with an empty name is sent for every property, so
                // handlers cannot tell which property is changing.
                PropertyChanging(this, emptyChangingEventArgs);
            }
        }

        /// <summary>
        /// Signal that a property value has changed
        /// </summary>
        /// <param name="propertyName">Name of the property that has been changed</param>
        protected virtual void SendPropertyChanged(String propertyName)
        {
            if ((this.PropertyChanged != null))
            {
                // A new args instance per call carries the property name, unlike the shared
                // instance used for changing.
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        #region Internal functions

        /// <summary>
        /// Initialization tasks
        /// </summary>
        private void Initialize()
        {
        }

        /// <summary>
        /// Method required by the DataContractSerializer (in the System.Runtime.Serialization namespace)
        /// to do additional initialization on deserialized instances of Options type.
        /// </summary>
        /// <param name="context"></param>
        [OnDeserializing()]
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public void OnDeserializing(StreamingContext context)
        {
            // DataContractSerializer does not run the constructor or the field initializers, so
            // setup placed in Initialize has to be repeated here for deserialized instances.
            Initialize();
        }

        /// <summary>
        /// Empty ChangingEventArgs
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(string.Empty);
        /// <summary>
        /// Database identifier
        /// </summary>
        private int _ODPerformance_id = 0;
        /// <summary>
        /// Position in application
        /// </summary>
        private int _Position = 0;
        /// <summary>
        /// Show the text or not
        /// </summary>
        private bool _Visible = false;
        /// <summary>
        /// Set this to true to suppress the manager and options refresh while Visible changes, for
        /// example when many rows are updated together. PropertyChanged for Visible is still
        /// raised. It is not a DataMember, so a deserialized instance starts with false and its
        /// Visible setter can already trigger the refresh.
        /// </summary>
        internal bool DisableNotifyVisibleChanged = false;

        #endregion

    }
}
