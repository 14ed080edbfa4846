/*
 * Holds one recently-used file entry that can be serialized as a data contract and reports each
 * change to its listeners. Setting Filename drives the rest: it raises the change events, then
 * reads the file's last write time and owner from disk into LastModified and Owner, and then
 * announces the derived Filename_LenLimited and Owner values. Position, Filename and LastModified
 * are the serialized members, while Owner is only filled from the file system.
 */
namespace AlroVex.SI.UI.UserSettings
{
    using System.Runtime.Serialization;
    using System.ComponentModel;
    using System;
    using System.IO;
    using Serilog;
    using System.Security.AccessControl;
    using System.Security.Principal;

    [DataContract]
    public class Mrulist : INotifyPropertyChanging, INotifyPropertyChanged
    {
        private int _Position;
        private string _Filename;
        private DateTime _LastModified;

        /// <summary>
        /// Marked non-serialized so that subscribers are not written out with the entry.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangingEventHandler PropertyChanging;

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        [DataMember]
        public int Position
        {
            get { return _Position; }
            set
            {
                // Equal values return early, so assigning the same position again raises no
                // events.
                if (_Position != value)
                {
                    SendPropertyChanging();
                    _Position = value;
                    SendPropertyChanged("Position");
                }
            }
        }

        [DataMember]
        public string Filename
        {
            get { return _Filename; }
            set
            {
                // Only a real change reaches OnFilenameChanged, so setting the same path again
                // does not re-read the file.
                if (_Filename != value)
                {
                    SendPropertyChanging();
                    _Filename = value;
                    SendPropertyChanged("Filename");
                    OnFilenameChanged();
                }
            }
        }

        [DataMember]
        public DateTime LastModified
        {
            get { return _LastModified; }
            set
            {
                if (_LastModified != value)
                {
                    SendPropertyChanging();
                    _LastModified = value;
                    SendPropertyChanged("LastModified");
                }
            }
        }

        /// <summary>
        /// Runs after Filename is stored because GatherInfo reads it. LastModified raises its own
        /// events from inside GatherInfo, but Owner's setter raises none, so Owner is announced
        /// explicitly here.
        /// </summary>
        private void OnFilenameChanged()
        {
            GatherInfo();
            SendPropertyChanged("Filename_LenLimited");
            SendPropertyChanged("Owner");
        }

        public Mrulist() => Initialize();

        /// <summary>
        /// One shared instance with an empty name is passed with every changing notice, so
        /// listeners are not told which property is about to change.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs =
    new PropertyChangingEventArgs(String.Empty);

        protected virtual void SendPropertyChanging()
        {
            if (PropertyChanging != null)
            {
                PropertyChanging(this, emptyChangingEventArgs);
            }
        }

        protected virtual void SendPropertyChanged(String propertyName)
        {
            if ((PropertyChanged != null))
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private void Initialize() { }

        /// <summary>
        /// Data contract deserialization does not call the constructor, so this hook runs the same
        /// Initialize step before the members are read in.
        /// </summary>
        [OnDeserializing()]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void OnDeserializing(StreamingContext context) => Initialize();

        public string Filename_LenLimited
        {
            get
            {
                string s;
                // A null or empty path gives an empty display string.
                if (string.IsNullOrEmpty(Filename))
                {
                    s = "";
                }
                else
                {
                    s = Path.GetFileName(Filename);
                }

                // Names over 50 characters keep their first 47 characters plus three dots, so a
                // 60-character name becomes exactly 50 characters.
                if (s.Length > 50)
                {
                    return s[..47] + "...";
                }

                return s;
            }
        }

        public string Owner
        {
            get => _owner;
            set => _owner = value;
        }

        private void GatherInfo()
        {
            try
            {
                FileInfo info = new (Filename);
                // A missing file leaves LastModified and Owner unchanged.
                if (info.Exists)
                {
                    LastModified = info.LastWriteTime;
                    // Reads the owner as a security identifier and translates it to an account
                    // name.
                    Owner = info.GetAccessControl().GetOwner(typeof(SecurityIdentifier)).Translate(typeof(NTAccount)).ToString();
                }
            }
            catch { }                       // suppress any error whatsoever - this is a decorator feature only
        }

        private string _owner = null;
    }
}
