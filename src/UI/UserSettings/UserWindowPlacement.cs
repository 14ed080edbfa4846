using System.Runtime.Serialization;
using System.ComponentModel;
using System.Windows.Threading;
using System.Windows.Controls.Primitives;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;


namespace AlroVex.SI.UI.UserSettings
{
    /// <summary>
    /// Serialized class that stores window position and size, and whether the window is maximised
    /// </summary>
    [DataContract]
    public class UserWindowPlacement : INotifyPropertyChanging, INotifyPropertyChanged
    {
        private string window_Placement_XML;

        /// <summary>
        /// Persistent XML string with window placement
        /// </summary>
        [DataMember]
        public string Window_Placement_XML
        {
            get { return window_Placement_XML; }

            set
                {
                    // Ordinal string comparison, so assigning an equal text raises no event; null
                    // counts as a value, so changing to or from null does notify.
                    if (window_Placement_XML != value)
                    {
                        window_Placement_XML = value;
                        // Name is passed explicitly, so renaming the property needs this string
                        // updated too.
                        OnPropertyChanged("Window_Placement_XML");
                    }
                }
        }

        /// <summary>
        /// Required for XML serialisation
        /// </summary>
        public UserWindowPlacement()
        {
        }


        /* Plumbing to allow stuff to work */
        public event PropertyChangingEventHandler PropertyChanging;
        /// <summary>
        /// PropertyChanging is declared but never raised here.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string name = null)
        {
            // Copying the delegate via ?. means no event is raised when nothing is subscribed.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
