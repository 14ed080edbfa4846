/*
 * Keeps the volume-display settings as an object that DataContract serialization can save and that
 * tells listeners when it changes. Each property setter first checks the new value against the
 * stored field. If they differ, it raises PropertyChanging, writes the field, and then raises
 * PropertyChanged with the property's name. Both the constructor and the deserialization callback
 * call Initialize, so any setup placed there runs for new objects and for deserialized ones.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.UserSettings
{
    [DataContract]
    public class Options_VolumeDisplay : INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// One shared instance with an empty name serves every PropertyChanging event on every
        /// object, so no allocation is made per change. Because of this, PropertyChanging handlers
        /// cannot tell which property is about to change.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
        private enumSIVolumeDataMethods _Volume_display_method;
        private int _MCSeparate1_class;
        private int _MCSeparate2_class;
        private int _MCTotalPercent_class;
        private int _MCTotalVeh_class;
        private bool _IsPedIncludedForVolDisplays;
        private bool _IsVolDisplayMethodSameAsVolEntryMethod;

        public Options_VolumeDisplay() => Initialize();

        /// <summary>
        /// DataMember puts this property in the serialized form under its property name. The
        /// private fields are not serialized directly.
        /// </summary>
        [DataMember]
        public enumSIVolumeDataMethods Volume_display_method
        {
            get { return _Volume_display_method; }

            set
            {
                // Assigning the value already held raises no events. For example, setting it to
                // the same enum value does nothing, while a different value raises
                // PropertyChanging and then PropertyChanged("Volume_display_method").
                if (_Volume_display_method != value)
                {
                    // PropertyChanging fires before the field is written, so its handlers still
                    // read the old value.
                    SendPropertyChanging();
                    _Volume_display_method = value;
                    // The string passed here must match the property name exactly, or bound
                    // listeners will not update.
                    SendPropertyChanged("Volume_display_method");
                }
            }
        }

        [DataMember]
        public int MCSeparate1_class
        {
            get { return _MCSeparate1_class; }

            set
            {
                if (_MCSeparate1_class != value)
                {
                    SendPropertyChanging();
                    _MCSeparate1_class = value;
                    SendPropertyChanged("MCSeparate1_class");
                }
            }
        }

        [DataMember]
        public int MCSeparate2_class
        {
            get { return _MCSeparate2_class; }

            set
            {
                if (_MCSeparate2_class != value)
                {
                    SendPropertyChanging();
                    _MCSeparate2_class = value;
                    SendPropertyChanged("MCSeparate2_class");
                }
            }
        }

        [DataMember]
        public int MCTotalPercent_class
        {
            get { return _MCTotalPercent_class; }

            set
            {
                if (_MCTotalPercent_class != value)
                {
                    SendPropertyChanging();
                    _MCTotalPercent_class = value;
                    SendPropertyChanged("MCTotalPercent_class");
                }
            }
        }

        [DataMember]
        public int MCTotalVeh_class
        {
            get { return _MCTotalVeh_class; }

            set
            {
                if (_MCTotalVeh_class != value)
                {
                    SendPropertyChanging();
                    _MCTotalVeh_class = value;
                    SendPropertyChanged("MCTotalVeh_class");
                }
            }
        }

        [DataMember]
        public bool IsPedIncludedForVolDisplays
        {
            get { return _IsPedIncludedForVolDisplays; }

            set
            {
                if (_IsPedIncludedForVolDisplays != value)
                {
                    SendPropertyChanging();
                    _IsPedIncludedForVolDisplays = value;
                    SendPropertyChanged("IsPedIncludedForVolDisplays");
                }
            }
        }

        /// <summary>
        /// Like every member above, this one only stores the flag and notifies listeners. Nothing
        /// in this class reads it to change the display method.
        /// </summary>
        [DataMember]
        public bool IsVolDisplayMethodSameAsVolEntryMethod
        {
            get { return _IsVolDisplayMethodSameAsVolEntryMethod; }

            set
            {
                if (_IsVolDisplayMethodSameAsVolEntryMethod != value)
                {
                    SendPropertyChanging();
                    _IsVolDisplayMethodSameAsVolEntryMethod = value;
                    SendPropertyChanged("IsVolDisplayMethodSameAsVolEntryMethod");
                }
            }
        }

        public event PropertyChangingEventHandler? PropertyChanging;

        public event PropertyChangedEventHandler? PropertyChanged;

        protected virtual void SendPropertyChanging()
        {
            // When no handler is subscribed, the event is simply not raised.
            if (PropertyChanging != null)
            {
                PropertyChanging(this, emptyChangingEventArgs);
            }
        }

        protected virtual void SendPropertyChanged(String? propertyName)
        {
            if (PropertyChanged != null)
            {
                // A new PropertyChangedEventArgs is made for each change, so every PropertyChanged
                // event carries the name of the property that changed.
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private void Initialize()
        {
        }

        /// <summary>
        /// OnDeserializing makes the serializer call this method before member values are filled
        /// in. DataContractSerializer does not run constructors, so this is the only place
        /// Initialize runs for deserialized objects. EditorBrowsable hides the method from code
        /// completion.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        [OnDeserializing()]
        public void OnDeserializing(StreamingContext context)
        {
            Initialize();
        }
    }
}
