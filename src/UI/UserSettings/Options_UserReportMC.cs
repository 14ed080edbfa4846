/*
 * Holds one record pairing a report-option ID with an MC_class value and a selection flag, all
 * serializable as data members, and tells listeners when any of them changes. Every setter first
 * checks that the value actually differs, then raises PropertyChanging, writes the field and
 * raises PropertyChanged naming the property. The constructor and the deserializing callback both
 * call Initialize, so both ways of creating an object share one setup step.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.ComponentModel;


namespace AlroVex.SI.UI.UserSettings
{
    /// <summary>
    /// Type representing SIUserOptionsReportsMC record
    /// </summary>
    [DataContract]
    public class Options_UserReportMC : INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// One static instance serves all objects and properties, which means the changing
        /// notification always carries an empty property name.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
        private int _UserReportOptionID;
        private int _MC_class;
        private bool _IsSelected;

        public Options_UserReportMC()
        {
            Initialize();
        }

        [DataMember]
        public int UserReportOptionID
        {
            get
            {
                return _UserReportOptionID;
            }
            set
            {
                // An equal value returns without any notification, so redundant assignments such
                // as setting the ID to 7 twice fire events only the first time.
                if ((_UserReportOptionID != value))
                {
                    this.SendPropertyChanging();

                    _UserReportOptionID = value;

                    this.SendPropertyChanged("UserReportOptionID");
                }
            }
        }

        [DataMember]
        public int MC_class
        {
            get
            {
                return _MC_class;
            }
            set
            {
                // Changing order here matters: listeners see the old value during PropertyChanging
                // and the new value during PropertyChanged.
                if ((_MC_class != value))
                {
                    this.SendPropertyChanging();

                    _MC_class = value;

                    this.SendPropertyChanged("MC_class");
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
                if ((_IsSelected != value))
                {
                    this.SendPropertyChanging();

                    _IsSelected = value;

                    this.SendPropertyChanged("IsSelected");
                }
            }
        }

        public event PropertyChangingEventHandler PropertyChanging;

        public event PropertyChangedEventHandler PropertyChanged;

        // Send message to subscribers that property will change
        protected virtual void SendPropertyChanging()
        {
            if (PropertyChanging != null)
            {
                PropertyChanging(this, emptyChangingEventArgs);
            }
        }

        // Send message to subscribers that property has changed
        protected virtual void SendPropertyChanged(String propertyName)
        {
            // With no subscribers the event is null, so the notification is simply skipped.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            };
        }

        private void Initialize()
        {
        }

        /// <summary>
        /// Data-contract deserialization bypasses the constructor; this hook runs before members
        /// are filled in and repeats the Initialize call the constructor would have made.
        /// </summary>
        [System.Runtime.Serialization.OnDeserializing]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void OnDeserializing(System.Runtime.Serialization.StreamingContext context)
        {
            Initialize();
        }
    }

}
