/// PROPERTY GRID UTILISING INOTIFYPROPERTYCHANG(ED/ING) INTERFACES
/// FOR CRITERIA SELECTION
/// 

using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace AlroVex.SI.UI.UserSettings
{
    #region |  Desire Lines  |

    /// <summary>
    /// Options for the display of Desire Line(s)
    /// </summary>
    [DataContract(Name = "Options_DesireLinesDisplay")]

    public class Options_DesireLinesDisplay : INotifyPropertyChanging, INotifyPropertyChanged
    {

        #region |  Declarations  |

        /// <summary>
        /// One shared args instance with an empty property name serves every PropertyChanging
        /// raise; an empty name signals that any property may be changing, so listeners cannot tell
        /// which one.
        /// </summary>
        static readonly PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

        /// <summary>
        /// Unlike the bool options, this is an int, so it can hold values beyond on and off;
        /// nothing here limits its range.
        /// </summary>
        int _Display_Separate_Lines;
        bool _Vary_Desire_Line_Width_By_Volume;
        /// <summary>
        /// No range is enforced; zero or negative values are stored and announced as given.
        /// </summary>
        int _Max_Desire_Line_Width;
        /// <summary>
        /// Any int is accepted, including zero and negatives, and passed to listeners unchanged.
        /// </summary>
        int _Min_Volume_To_Display;
        bool _Display_Intrazonal_Trips;
        bool _Include_Assign_Volumes;
        bool _Include_Fixed_Volumes;

        #endregion  //  Declarations


        #region |  Class Constructor  |

        /// <summary>
        /// Class Constructor
        /// </summary>
        public Options_DesireLinesDisplay()
        {
            // The data-contract serializer does not run this constructor when it rebuilds an
            // instance, so anything set up here must also be reached from OnDeserializing.
            Initialize();
        }

        #endregion  //  Class Constructor


        #region |                   Properties                   |

        #region |  Options_DesireLinesDisplay  |

        //  Display_Separate_Lines

        /// <summary>
        /// Declares the Display_Separate_Lines property. This 
        /// property holds the status of the Options_DesireLinesDisplay.Display_Separate_Lines 
        /// attribute element.  when set, the Options_DesireLinesDisplay.Display_Separate_Lines
        /// attribute element is flagged as modified.
        /// </summary>
        [DataMember()]
        public int Display_Separate_Lines
        {
            get { return _Display_Separate_Lines; }
            set
            {
                // The equality guard keeps both events from firing when a binding writes back the
                // value it already holds, which also stops a changed-to-changed loop between
                // two-way bound views.
                if (_Display_Separate_Lines != value)
                {
                    // Changing is raised before the field is written so listeners still read the
                    // old value; changed follows the write so they read the new one. Swapping
                    // these would hand listeners the wrong value.
                    SendPropertyChanging();
                    _Display_Separate_Lines = value;
                    // The name string must match the property name exactly or bound views will not
                    // refresh; renaming the property without this string silently breaks updates.
                    SendPropertyChanged("Display_Separate_Lines");
                }
            }
        }

        //  Vary_Desire_Line_Width_By_Volume

        /// <summary>
        /// Declares the Vary_Desire_Line_Width_By_Volume property. This 
        /// property holds the status of the Options_DesireLinesDisplay.Vary_Desire_Line_Width_By_Volume 
        /// attribute element.  when set, the Options_DesireLinesDisplay.Vary_Desire_Line_Width_By_Volume
        /// attribute element is flagged as modified.
        /// </summary>
        [DataMember()]
        public bool Vary_Desire_Line_Width_By_Volume
        {
            get { return _Vary_Desire_Line_Width_By_Volume; }
            set
            {
                if (_Vary_Desire_Line_Width_By_Volume != value)
                {
                    SendPropertyChanging();
                    _Vary_Desire_Line_Width_By_Volume = value;
                    SendPropertyChanged("Vary_Desire_Line_Width_By_Volume");
                }
            }
        }

        //  Include_Fixed_Volumes

        /// <summary>
        /// Declares the Include_Fixed_Volumes property. This 
        /// property holds the status of the Options_DesireLinesDisplay.Include_Fixed_Volumes 
        /// attribute element.  when set, the Options_DesireLinesDisplay.Include_Fixed_Volumes
        /// attribute element is flagged as modified.
        /// </summary>
        [DataMember()]
        public bool Include_Fixed_Volumes
        {
            get { return _Include_Fixed_Volumes; }
            set
            {
                if (_Include_Fixed_Volumes != value)
                {
                    SendPropertyChanging();
                    _Include_Fixed_Volumes = value;
                    SendPropertyChanged("Include_Fixed_Volumes");
                }
            }
        }

        //  Include_Assign_Volumes

        /// <summary>
        /// Declares the Include_Assign_Volumes property. This 
        /// property holds the status of the Options_DesireLinesDisplay.Include_Assign_Volumes 
        /// attribute element.  when set, the Options_DesireLinesDisplay.Include_Assign_Volumes
        /// attribute element is flagged as modified.
        /// </summary>
        [DataMember()]
        public bool Include_Assign_Volumes
        {
            get { return _Include_Assign_Volumes; }
            set
            {
                if (_Include_Assign_Volumes != value)
                {
                    SendPropertyChanging();
                    _Include_Assign_Volumes = value;
                    SendPropertyChanged("Include_Assign_Volumes");
                }
            }
        }

        //  Display_Intrazonal_Trips

        /// <summary>
        /// Declares the Display_Intrazonal_Trips property. This 
        /// property holds the status of the Options_DesireLinesDisplay.Display_Intrazonal_Trips 
        /// attribute element.  when set, the Options_DesireLinesDisplay.Display_Intrazonal_Trips
        /// attribute element is flagged as modified.
        /// </summary>
        [DataMember()]
        public bool Display_Intrazonal_Trips
        {
            get { return _Display_Intrazonal_Trips; }
            set
            {
                if (_Display_Intrazonal_Trips != value)
                {
                    SendPropertyChanging();
                    _Display_Intrazonal_Trips = value;
                    SendPropertyChanged("Display_Intrazonal_Trips");
                }
            }
        }

        //  Max_Desire_Line_Width

        /// <summary>
        /// Declares the Max_Desire_Line_Width property. This 
        /// property holds the status of the Options_DesireLinesDisplay.Max_Desire_Line_Width 
        /// attribute element.  when set, the Options_DesireLinesDisplay.Max_Desire_Line_Width
        /// attribute element is flagged as modified.
        /// </summary>
        [DataMember()]
        public int Max_Desire_Line_Width
        {
            // The setter pattern is the same for every property; a new property needs its own
            // field, the equality guard, and its exact name in SendPropertyChanged.
            get { return _Max_Desire_Line_Width; }
            set
            {
                if (_Max_Desire_Line_Width != value)
                {
                    SendPropertyChanging();
                    _Max_Desire_Line_Width = value;
                    SendPropertyChanged("Max_Desire_Line_Width");
                }
            }
        }

        //  Min_Volume_To_Display

        /// <summary>
        /// Declares the Min_Volume_To_Display property. This 
        /// property holds the status of the Options_DesireLinesDisplay.Min_Volume_To_Display 
        /// attribute element.  when set, the Options_DesireLinesDisplay.Min_Volume_To_Display
        /// attribute element is flagged as modified.
        /// </summary>
        [DataMember()]
        public int Min_Volume_To_Display
        {
            // Deserialization writes the backing fields directly through the data members as
            // properties, so the setters run and, on a fresh instance with no subscribers, raise
            // nothing.
            get { return _Min_Volume_To_Display; }
            set
            {
                if (_Min_Volume_To_Display != value)
                {
                    SendPropertyChanging();
                    _Min_Volume_To_Display = value;
                    SendPropertyChanged("Min_Volume_To_Display");
                }
            }
        }

        #endregion  //  Options_DesireLinesDisplay

        #endregion  //  Properties


        #region |                   Events                      |

        #region |  Property changing and changed members  |

        /// <summary>
        /// property "changing" event
        /// </summary>
        public event PropertyChangingEventHandler PropertyChanging;

        /// <summary>
        /// property "changed" event
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion  //  Property changing and changed members

        #endregion  //  Events


        #region |                   Methods                     |

        #region |  OnPropertyChanging  |

        /// <summary>
        /// While this method is encapsulated, it represents the
        /// OnPropertyChanging call to a class contract for any property.
        /// Naturally, to use this, the target class must
        /// implement the interface itself since this will send a
        /// message to the eventhandler of the target (which will be itself.)
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            // The null check guards against raising with no subscribers; a handler removed on
            // another thread between the check and the call is not covered.
            if (PropertyChanging != null)
            {
                // Every property passes the same empty-named args here, so a handler that needs
                // the specific property must wait for PropertyChanged, which carries the real
                // name.
                PropertyChanging(this, emptyChangingEventArgs);
            }
        }

        #endregion  //  OnPropertyChanging

        #region |  OnPropertyChanged  |

        /// <summary> 
        /// While this method is encapsulated, it represents the
        /// OnPropertyChanged call to a class contract for any property.
        /// Naturally, to use this, the target class must
        /// implement the interface itself since this will send a
        /// message to the eventhandler of the target (which will be itself.)
        /// </summary>
        protected virtual void SendPropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
            {
                // A new args object is built per raise because each carries its own property name,
                // unlike the shared changing args.
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion  //  OnPropertyChanged

        #region |  Initialize  |

        /// <summary>
        /// Provides a clean area for any/all initializing methods.
        /// </summary>
        void Initialize()
        {
        }

        #endregion  //  Initialize

        /// <summary>
        /// Called before the object is deserialized.
        /// </summary>
        [OnDeserializing]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void OnDeserializing(StreamingContext context)
        {
            //  Initialize for empty data
            Initialize();
        }

        #endregion  //  Methods

    }

    #endregion
}
