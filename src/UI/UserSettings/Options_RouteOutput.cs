/*
 * Holds route output settings as a data contract object with the single
 * IsRouteShownAsPartOfNetwork flag, which raises PropertyChanging and PropertyChanged around each
 * real change in the same pattern as the project summary options.
 */
using System.Windows;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace AlroVex.SI.UI.UserSettings
{
    [DataContract]
    public class Options_RouteOutput : INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// The Options_RouteOutput constructor
        /// </summary>
        public Options_RouteOutput()
        {
            Initialize();
        }

        private bool _IsRouteShownAsPartOfNetwork;
        /// <summary>
        /// Setting the same value again does nothing. Otherwise PropertyChanging fires before the
        /// field is written and PropertyChanged after it, so listeners see the old value first.
        /// </summary>
        [DataMember] public bool IsRouteShownAsPartOfNetwork
        {
            get { return _IsRouteShownAsPartOfNetwork; }

            set
            {
                if (_IsRouteShownAsPartOfNetwork != value)
                {
                    SendPropertyChanging();
                    _IsRouteShownAsPartOfNetwork = value;
                    SendPropertyChanged("IsRouteShownAsPartOfNetwork");
                }
            }
        }


        public event PropertyChangingEventHandler PropertyChanging;

        public event PropertyChangedEventHandler PropertyChanged;

        private static PropertyChangingEventArgs emptyChangingEventArgs =new PropertyChangingEventArgs(string.Empty);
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
