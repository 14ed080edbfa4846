/*
 * Holds the project summary settings as a serializable object with one integer and three boolean
 * flags, each a [DataMember] property that a data contract serializer saves and restores. Every
 * setter compares the new value with its backing field and, only when they differ, raises
 * PropertyChanging, stores the value, then raises PropertyChanged with the property's name so
 * bound views refresh. Initialize runs from the constructor and from the OnDeserializing callback,
 * because deserialization does not call the constructor.
 */
namespace AlroVex.SI.UI.UserSettings
{
    using System;


    using System.Runtime.Serialization;

    using System.ComponentModel;





    using System.Runtime.Serialization.Json;
    
    using System.Windows;


    [DataContract]
    public class Options_ProjectSummary : INotifyPropertyChanging, INotifyPropertyChanged
    {
        public Options_ProjectSummary()
        {
            Initialize();
        }

        private int _Summary_Input_Type;
        /// <summary>
        /// Assigning the value it already holds raises neither event. The name passed to
        /// SendPropertyChanged must match the property name exactly, or listeners that filter by
        /// name miss the change.
        /// </summary>
        [DataMember] public int Summary_Input_Type
        {
            get { return _Summary_Input_Type; }

            set
            {
                if (_Summary_Input_Type != value)
                {
                    SendPropertyChanging();
                    _Summary_Input_Type = value;
                    SendPropertyChanged("Summary_Input_Type");
                }
            }
        }

        private bool _Include_Hourly_Values;
        [DataMember]
        public bool Include_Hourly_Values
        {
            get { return _Include_Hourly_Values; }

            set
            {
                if (_Include_Hourly_Values != value)
                {
                    SendPropertyChanging();
                    _Include_Hourly_Values = value;
                    SendPropertyChanged("Include_Hourly_Values");
                }
            }
        }

        private bool _Include_Annual_Values;
        [DataMember]
        public bool Include_Annual_Values
        {
            get { return _Include_Annual_Values; }

            set
            {
                if (_Include_Annual_Values != value)
                {
                    SendPropertyChanging();
                    _Include_Annual_Values = value;
                    SendPropertyChanged("Include_Annual_Values");
                }
            }
        }

        private bool _Include_Annual_Category_Values;
        [DataMember]
        public bool Include_Annual_Category_Values
        {
            get { return _Include_Annual_Category_Values; }

            set
            {
                if (_Include_Annual_Category_Values != value)
                {
                    SendPropertyChanging();
                    _Include_Annual_Category_Values = value;
                    SendPropertyChanged("Include_Annual_Category_Values");
                }
            }
        }

        public event PropertyChangingEventHandler PropertyChanging;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// One shared instance serves every PropertyChanging call from every object of this class,
        /// so handlers cannot tell from it which property is about to change.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs =
        new PropertyChangingEventArgs(String.Empty);
        protected virtual void SendPropertyChanging()
        {
            if ((PropertyChanging != null))
            {
                PropertyChanging(this, emptyChangingEventArgs);
            }
        }
        /// <param name="propertyName"></param>
        protected virtual void SendPropertyChanged(String propertyName)
        {
            if ((PropertyChanged != null))
            {
                // A new args object is built for each call because each one carries its own
                // property name.
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        private void Initialize()
        {
            
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [OnDeserializing]
        public void OnDeserializing(StreamingContext context)
        {
            Initialize();
        }
    }
}
