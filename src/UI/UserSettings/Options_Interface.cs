/*
 * Holds the user's interface options (output flags, result highlighting and how legs are ordered
 * in reports) as a data contract that can be saved and reloaded. Every setter follows the same
 * pattern: it ignores a value equal to the current one, raises PropertyChanging, stores the value,
 * then raises PropertyChanged with the property's name. Deserialization runs the same Initialize
 * step as the constructor.
 */
using System;
using System.Runtime.Serialization;
using System.ComponentModel;
using AlroVex.SI.Resources;





namespace AlroVex.SI.UI.UserSettings
{
    #region INTERFACE SETTINGS
    /// <summary> 
    /// User settings specific to the General -> Interface tab within the Options 
    /// dialog box or similar.
    /// </summary>
    #region SUPPORTING CODE
    [DataContract]
    public class Options_Interface : INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// One shared instance with an empty property name serves every PropertyChanging
        /// notification, so listeners learn that something will change but not which property.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

        #region Construction
        public Options_Interface()
        {
            // Initialize is the shared setup step, also called from OnDeserializing, so new and
            // reloaded objects start from the same state.
            Initialize();
        }

        private void Initialize()
        {
        }
        #endregion Construction

        #region Data storage

        [DataMember]
        public bool IsPedOutput
        {
            set
            {
                // Setting the value it already holds, e.g. true when it is already true, returns
                // here and raises no events.
                if (_IsPedOutput == value) return;
                // PropertyChanging fires before the field is written, so handlers still read the
                // old value; PropertyChanged follows the write.
                SendPropertyChanging();
                _IsPedOutput = value;
                SendPropertyChanged("IsPedOutput");
            }
            get { return _IsPedOutput; }
        }
        private bool _IsPedOutput;

        [DataMember]
        public bool IsPersonOutput
        {
            set
            {
                if (_IsPersonOutput == value) return;
                SendPropertyChanging();
                _IsPersonOutput = value;
                SendPropertyChanged("IsPersonOutput");
            }
            get { return _IsPersonOutput; }
        }
        private bool _IsPersonOutput;

        [DataMember]
        public bool IsSpecialResultsHighlighted
        {
            set
            {
                if (_IsSpecialResultsHighlighted == value) return;
                SendPropertyChanging();
                _IsSpecialResultsHighlighted = value;
                SendPropertyChanged("IsSpecialResultsHighlighted");
            }
            get { return _IsSpecialResultsHighlighted; }
        }
        private bool _IsSpecialResultsHighlighted;

        [DataMember]
        public enumSILegOrientations StartingLegInReports
        {
            set
            {
                // The enum is compared by its underlying value, so assigning the same member
                // raises nothing.
                if (_StartingLegInReports == value) return;
                SendPropertyChanging();
                _StartingLegInReports = value;
                SendPropertyChanged("StartingLegInReports");
            }
            get { return _StartingLegInReports; }
        }
        private enumSILegOrientations _StartingLegInReports;

        [DataMember]
        public int LegOrderInReports
        {
            set
            {
                // Any int is accepted; there is no range check on the order value.
                if (_LegOrderInReports == value) return;
                SendPropertyChanging();
                _LegOrderInReports = value;
                SendPropertyChanged("LegOrderInReports");
            }
            get { return _LegOrderInReports; }
        }
        private int _LegOrderInReports;

        [DataMember]
        public bool PairLegsTogetherInReports
        {
            set
            {
                if (_PairLegsTogetherInReports == value) return;
                SendPropertyChanging();
                _PairLegsTogetherInReports = value;
                SendPropertyChanged("PairLegsTogetherInReports");
            }
            get { return _PairLegsTogetherInReports; }
        }
        private bool _PairLegsTogetherInReports;

        #endregion Data storage

        #region Data updates

        public event PropertyChangingEventHandler PropertyChanging;
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Returns without doing anything when no handler is attached.
        /// </summary>
        protected virtual void SendPropertyChanging() { if (PropertyChanging != null) PropertyChanging(this, emptyChangingEventArgs); }

        /// <summary>
        /// A new args object carries the name, which each setter passes as a literal and must match
        /// the property name exactly.
        /// </summary>
        protected virtual void SendPropertyChanged(String propertyName) { if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(propertyName)); }
        #endregion Data updates

        #region Deserialization support
        /// <summary>
        /// DataContractSerializer does not call constructors, so this hook runs Initialize before
        /// the saved members are assigned.
        /// </summary>
        [OnDeserializing()]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void OnDeserializing(StreamingContext context)
        {
            Initialize();
        }
        #endregion Deserialization support
    }
    #endregion SUPPORTING CODE

}
#endregion INTERFACE SETTINGS
