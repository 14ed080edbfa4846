using System.ComponentModel;
using System.Runtime.Serialization;

namespace AlroVex.SI.UI.UserSettings
{
    /// <summary>
    /// Report options: whether the diagrams of the reports include their legend and footnotes, and
    /// whether the footnotes of the diagrams are shown as endnotes of the report instead.
    /// Notifications fire only on a real change, PropertyChanging before the write and
    /// PropertyChanged after.
    /// </summary>
    [DataContract]
    public class Options_Report : INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// The Options_Report constructor
        /// </summary>
        public Options_Report()
        {
            Initialize();
        }

        private bool _IncludeLegendAndFootnotes;
        [DataMember] public bool IncludeLegendAndFootnotes
        {
            get { return _IncludeLegendAndFootnotes; }

            set
            {
                if (_IncludeLegendAndFootnotes != value)
                {
                    SendPropertyChanging();
                    _IncludeLegendAndFootnotes = value;
                    SendPropertyChanged("IncludeLegendAndFootnotes");
                }
            }
        }

        private bool _ShowFootnotesInDiagramsAsEndnotes;
        [DataMember] public bool ShowFootnotesInDiagramsAsEndnotes
        {
            get { return _ShowFootnotesInDiagramsAsEndnotes; }

            set
            {
                if (_ShowFootnotesInDiagramsAsEndnotes != value)
                {
                    SendPropertyChanging();
                    _ShowFootnotesInDiagramsAsEndnotes = value;
                    SendPropertyChanged("ShowFootnotesInDiagramsAsEndnotes");
                }
            }
        }

        public event PropertyChangingEventHandler PropertyChanging;

        public event PropertyChangedEventHandler PropertyChanged;

        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(string.Empty);
        protected virtual void SendPropertyChanging()
        {
            if ((PropertyChanging != null))
            {
                PropertyChanging(this, emptyChangingEventArgs);
            }
        }
        /// <param name="propertyName"></param>
        protected virtual void SendPropertyChanged(string propertyName)
        {
            if ((PropertyChanged != null))
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        /// <summary>
        /// Also called from OnDeserializing, since deserialization skips the constructor: the
        /// diagrams include their legend and footnotes, shown in the diagrams.
        /// </summary>
        private void Initialize()
        {
            _IncludeLegendAndFootnotes = true;
            _ShowFootnotesInDiagramsAsEndnotes = false;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [OnDeserializing]
        public void OnDeserializing(StreamingContext context)
        {
            Initialize();
        }
    }
}
