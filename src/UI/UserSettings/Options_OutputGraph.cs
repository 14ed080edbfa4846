using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using AlroVex.SI.UI.Classes;

namespace AlroVex.SI.UI.UserSettings {

    /// <summary>
    /// Every object instance of this class represents a row in the SQLite table "Options_OutputGraph".
    /// </summary>
    [DataContract]
    public class Options_OutputGraph : INotifyPropertyChanging, INotifyPropertyChanged {
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(string.Empty);
        private int _Graphid;
        private int _Position;
        private bool _Visible;

        /// <summary>
        /// Ensures there are no more than two visible options
        /// </summary>
        void OnVisibleChanging(bool value) {

            /// If adding a new visible option
            if (value) {

                int maxVisible = 2;
                int visibleCount = 0;
                // Deferred LINQ query: it is enumerated again at the hide step below, so it
                // reflects Visible values at that moment.
                var options = UserSettingsManager.Options_OutputGraphs.OrderBy(table => table.Position);
                foreach (var table in options) {
                    if(table.Visible) {
                        visibleCount++;
                    }
                }

                /// Hide the first visible option
                if (visibleCount == maxVisible) {
                    // Runs before this entry's own flag flips, so this entry is not yet counted
                    // and is never the one hidden. The lowest-Position visible entry is hidden,
                    // and that setter raises its own events and persistence call. Only an exact
                    // count of two triggers this.
                    options.FirstOrDefault(o => o.Visible).Visible = false;
                }

            }

        }

        void OnVisibleChanged() {

            /// Need to do this so these changes persist
            UserSettingsManager.NotifyOptionsGraphDisplaysChanged();

        }

        public Options_OutputGraph() {
            Initialize();
        }

        [DataMember]
        public int Graphid {
            get { return _Graphid; }
            set {
                // The equality check keeps the events from firing on unchanged values.
                if (_Graphid != value) {
                    SendPropertyChanging();
                    _Graphid = value;
                    SendPropertyChanged("Graphid");
                }
            }
        }

        [DataMember]
        public int Position {
            get { return _Position; }
            set {
                if (_Position != value) {
                    SendPropertyChanging();
                    _Position = value;
                    SendPropertyChanged("Position");
                }
            }
        }


        [DataMember]
        public bool Visible {
            get { return _Visible; }
            set {
                if (_Visible != value) {
                    // Must run before _Visible changes; calling it afterwards would count this
                    // entry and hide a third one.
                    OnVisibleChanging(value);
                    SendPropertyChanging();
                    _Visible = value;
                    SendPropertyChanged("Visible");
                    // Runs after every change, including the nested change made to the hidden
                    // entry, so the store is notified twice on a swap.
                    OnVisibleChanged();
                }
            }
        }

        public event PropertyChangingEventHandler? PropertyChanging;

        public event PropertyChangedEventHandler? PropertyChanged;

        protected virtual void SendPropertyChanging() {
            // One shared instance with an empty property name, so changing listeners cannot tell
            // which property is changing.
            PropertyChanging?.Invoke(this, emptyChangingEventArgs);
        }

        protected virtual void SendPropertyChanged(String propertyName) {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private void Initialize() {
        }

        #region Deprecation handling
        /// <summary>
        /// This method is called automatically by the DataContractSerializer during XML deserialization of
        /// this class (added version 6.1.3).
        /// Any "deprecated" fields (i.e. fields that were in previous versions but have since been removed) must be 
        /// initialized here, otherwise deserializing XML from an earlier version will NOT work.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [OnDeserializing]
        public void OnDeserializing(StreamingContext context) {
            // DataContractSerializer skips constructors, so this is the only initialization
            // deserialized instances get.
            Initialize();
        }
        #endregion

    }
}
