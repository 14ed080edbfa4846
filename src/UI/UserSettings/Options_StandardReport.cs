/*
 * Holds one report's output settings (an ID, an option number, a selected flag and a position) as
 * a data-contract object that raises change notifications. Each property setter compares the
 * incoming value with the stored field and, only when they differ, raises PropertyChanging, writes
 * the field, then raises PropertyChanged with the property's name. Initialize is shared by the
 * constructor and the deserializing callback, because data contract deserialization creates the
 * object without running its constructor.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using AlroVex.SI.Data;

namespace AlroVex.SI.UI.UserSettings
{
    /// <summary>
    /// Class used to save program output options
    /// </summary>
    [DataContract]
    public class Options_StandardReport : INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// A single shared instance with an empty property name is reused for every
        /// PropertyChanging event, so listeners are not told which property is about to change.
        /// </summary>
        static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

        #region Constructor
        public Options_StandardReport()
        {
            Initialize();
        }

        #region Public properties

        [DataMember]
        public int ReportID
        {
            get { return _ReportID; }
            set
            {
                // Assigning the current value again is ignored and raises neither event.
                if (_ReportID != value)
                {
                    // Raising the changing event before the field is written lets handlers still
                    // read the old value, while the changed event follows the write so they see
                    // the new one.
                    SendPropertyChanging();
                    _ReportID = value;
                    SendPropertyChanged("ReportID");
                }
            }
        }
        private int _ReportID;

        [DataMember]
        public int Option
        {
            get { return _Option; }
            set
            {
                if (_Option != value)
                {
                    SendPropertyChanging();
                    _Option = value;
                    SendPropertyChanged("Option");
                }
            }
        }
        private int _Option;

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
        private bool _IsSelected;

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
        private int _Position;

        #endregion


        #region INotifyPropertyChanging Members
        public event PropertyChangingEventHandler PropertyChanging;
        protected virtual void SendPropertyChanging()
        {
            // Raising is skipped when nothing has subscribed.
            if (PropertyChanging != null)
            {
                PropertyChanging(this, emptyChangingEventArgs);
            }
        }
        #endregion

        #region INotifyPropertyChanged Members
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void SendPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                // Unlike the changing event, a new argument object carrying the property's name is
                // created on each call.
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// Common initialisation tasks for use in constructor and deserialisation callbacks.
        /// </summary>
        private void Initialize()
        {
            ;
        }

        #region Retrieving (deserialising) data

        /// <summary>
        /// Runs before the serializer fills in the data members, so anything Initialize sets up can
        /// still be overwritten by the stored values.
        /// </summary>
        [OnDeserializing]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void OnDeserializing(StreamingContext context)
        {
            Initialize();
        }

        #endregion
    }
}
