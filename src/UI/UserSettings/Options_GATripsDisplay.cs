/*
 * Holds five display settings (a maximum bar height, a bar width and three include flags) as a
 * data-contract object that raises change notifications. Each property setter compares the
 * incoming value with its backing field and, only when they differ, raises PropertyChanging,
 * stores the value, then raises PropertyChanged with the property's name. Both the constructor and
 * the deserialization hook call Initialize, whose body is empty, so fields start at their
 * defaults: zero for the ints and false for the flags.
 */
namespace AlroVex.SI.UI.UserSettings
{
    using System.Runtime.Serialization;
    using System.ComponentModel;

    /// <summary>
    /// Only the five properties carry DataMember, so serialization reads and writes through their
    /// getters and setters rather than the private fields.
    /// </summary>
    [DataContract()]
    public class Options_GATripsDisplay : INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// One shared instance with an empty property name is sent for every PropertyChanging
        /// event, so a listener cannot learn from it which property is about to change.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new System.ComponentModel.PropertyChangingEventArgs(string.Empty);

        private int _Max_GA_Trip_Bar_Height;

        private int _GA_Trip_Bar_Width;

        private bool _Include_Intrazonal_Trips;

        private bool _Include_Assign_Volumes;

        private bool _Include_Fixed_Volumes;

        public Options_GATripsDisplay()
        {
            this.Initialize();
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Max_GA_Trip_Bar_Height
        {
            get
            {
                return this._Max_GA_Trip_Bar_Height;
            }
            set
            {
                // Assigning the stored value again raises no events; for example, setting 5 when
                // the height is already 5 does nothing.
                if ((this._Max_GA_Trip_Bar_Height != value))
                {
                    // PropertyChanging fires before the field is written, so a listener can still
                    // read the old value, and PropertyChanged fires after, when the new value is
                    // readable.
                    this.SendPropertyChanging();
                    this._Max_GA_Trip_Bar_Height = value;
                    this.SendPropertyChanged("Max_GA_Trip_Bar_Height");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Include_Intrazonal_Trips
        {
            get
            {
                return this._Include_Intrazonal_Trips;
            }
            set
            {
                if ((this._Include_Intrazonal_Trips != value))
                {
                    this.SendPropertyChanging();
                    this._Include_Intrazonal_Trips = value;
                    this.SendPropertyChanged("Include_Intrazonal_Trips");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int GA_Trip_Bar_Width
        {
            get
            {
                return this._GA_Trip_Bar_Width;
            }
            set
            {
                if ((this._GA_Trip_Bar_Width != value))
                {
                    this.SendPropertyChanging();
                    this._GA_Trip_Bar_Width = value;
                    this.SendPropertyChanged("GA_Trip_Bar_Width");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Include_Fixed_Volumes
        {
            get
            {
                return this._Include_Fixed_Volumes;
            }
            set
            {
                if ((this._Include_Fixed_Volumes != value))
                {
                    this.SendPropertyChanging();
                    this._Include_Fixed_Volumes = value;
                    this.SendPropertyChanged("Include_Fixed_Volumes");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Include_Assign_Volumes
        {
            get
            {
                return this._Include_Assign_Volumes;
            }
            set
            {
                if ((this._Include_Assign_Volumes != value))
                {
                    this.SendPropertyChanging();
                    this._Include_Assign_Volumes = value;
                    this.SendPropertyChanged("Include_Assign_Volumes");
                }
            }
        }

        #region INotifyPropertyChanging members
        public event PropertyChangingEventHandler PropertyChanging;

        /// <summary>
        /// Override this method for custom functionality when a 
        /// property of the <see cref="Options_GATripsDisplay"/> is about to change.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            // With no subscribers the event is null, and invoking it would throw, hence the check.
            if ((this.PropertyChanging != null))
            {
                this.PropertyChanging(this, emptyChangingEventArgs);
            }
        }
        #endregion

        #region INotifyPropertyChanged members
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Override this method for custom functionality 
        /// when a property of the <see cref="Options_GATripsDisplay"/> has changed.
        /// </summary>
        /// <param name="propertyName">The name of the property that has changed.</param>
        protected virtual void SendPropertyChanged(string propertyName)
        {
            if ((this.PropertyChanged != null))
            {
                // The name comes from a string literal in each setter, so renaming a property
                // without also changing its literal would report the old name.
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Construction and deserialization both pass through here, so any default setup placed in
        /// this method applies on both paths.
        /// </summary>
        private void Initialize()
        {
        }
        #endregion

        /// <summary>
        /// Data contract deserialization does not run constructors, so this hook is where
        /// Initialize runs for deserialized objects, before member values are assigned.
        /// </summary>
        [global::System.Runtime.Serialization.OnDeserializingAttribute()]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void OnDeserializing(StreamingContext context)
        {
            this.Initialize();
        }
    }
}
