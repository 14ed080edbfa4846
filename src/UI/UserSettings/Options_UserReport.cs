/*
 * Holds one report-option record of three serializable values (an ID, an option number and a
 * selection flag) and notifies listeners when any of them changes. Each setter compares the new
 * value with the stored one and, only when they differ, raises PropertyChanging, stores the value,
 * then raises PropertyChanged with the property's name. Construction and data-contract
 * deserialization both route through Initialize.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.ComponentModel;


namespace AlroVex.SI.UI.UserSettings
{
    /// <summary>
    /// Type representing SIUserOptionsReports record
    /// </summary>
    [DataContract]
    public class Options_UserReport : INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// Shared by every instance and every property, so PropertyChanging subscribers always
        /// receive an empty property name and cannot tell which property is about to change.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
        private int _UserReportOptionID;
        private int _Option;
        private bool _IsSelected;

        public Options_UserReport()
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
                // Assigning the value already held raises neither event; setting 5 when the ID is
                // 5 is silent.
                if ((_UserReportOptionID != value))
                {
                    this.SendPropertyChanging();

                    _UserReportOptionID = value;

                    this.SendPropertyChanged("UserReportOptionID");
                }
            }
        }

        [DataMember]
        public int Option
        {
            get
            {
                return _Option;
            }
            set
            {
                if ((_Option != value))
                {
                    this.SendPropertyChanging();

                    _Option = value;

                    this.SendPropertyChanged("Option");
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
            // The event field is null while nobody has subscribed, so the check avoids invoking a
            // null delegate.
            if (PropertyChanging != null)
            {
                PropertyChanging(this, emptyChangingEventArgs);
            }
        }

        // Send message to subscribers that property has changed
        protected virtual void SendPropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
            {
                // Unlike the changing notification, each call builds a new args object carrying
                // the property name.
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            };
        }

        private void Initialize()
        {
        }

        /// <summary>
        /// DataContractSerializer does not run the constructor, so this callback, invoked before
        /// member values are read, gives deserialized objects the same Initialize step as
        /// constructed ones.
        /// </summary>
        [System.Runtime.Serialization.OnDeserializing]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void OnDeserializing(System.Runtime.Serialization.StreamingContext context)
        {
            Initialize();
        }
    }

}
