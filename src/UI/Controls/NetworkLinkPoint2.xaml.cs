/*
 * Defines a WPF user control for a link between two network legs, exposing its settings as
 * dependency properties and reporting clicks on its inner link point as a bubbling routed event.
 * The static constructor registers the routed event and every dependency property once, before any
 * instance exists, so the property wrappers can read and write them. Setting AllowDragOver to true
 * hooks the inner element's Clicked event, which is re-raised as LinkPointClicked with the clicked
 * point as Source; setting it to false unhooks it. UpdateLinkPointsTranslationAndRotation copies
 * leg angles from ConfigurationLink into the rotation properties and moves the end translation, so
 * ConfigurationLink must be set before it is called.
 */
using System.Windows.Controls;
using AlroVex.SI.Graphics.Layout.Network;
using System.ComponentModel;
using System.Windows;

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// Interaction logic for NetworkLinkPoint2.xaml
    /// </summary>
    public partial class NetworkLinkPoint2 : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Internal, so only code in this assembly can create the control; InitializeComponent
        /// builds the XAML tree, which supplies the named elements linkPoint2 and endTranslation
        /// used below.
        /// </summary>
        internal NetworkLinkPoint2()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs only when the value actually changes, through the metadata callback registered in
        /// the static constructor, so repeated true assignments do not attach the handler twice.
        /// Removing with a new delegate works because delegates over the same target and method
        /// compare equal.
        /// </summary>
        private void OnAllowDragOverChanged(DependencyPropertyChangedEventArgs e)
        {
            if (AllowDragOver)
            {
                linkPoint2.Clicked += new RoutedEventHandler(linkPoint_Clicked);
                return;
            }
            linkPoint2.Clicked -= new RoutedEventHandler(linkPoint_Clicked);
        }

        /// <summary>
        /// The custom accessors store handlers in the routed event system, so listeners on ancestor
        /// elements can also catch the event as it bubbles.
        /// </summary>
        public event RoutedEventHandler LinkPointClicked
        {
            add
            {
                base.AddHandler(LinkPointClickedEvent, value);
            }
            remove
            {
                base.RemoveHandler(LinkPointClickedEvent, value);
            }
        }

        public bool AllowDragOver
        {
            get
            {
                return (bool)GetValue(AllowDragOverProperty);
            }
            set
            {
                base.SetValue(AllowDragOverProperty, value);
            }
        }

        public static readonly RoutedEvent LinkPointClickedEvent;

        public static DependencyProperty AllowDragOverProperty;

        public static DependencyProperty ConfigurationLinkProperty;

        public static DependencyProperty ApproachOnlyProperty;

        public static DependencyProperty ExitOnlyProperty;

        public static DependencyProperty ZIndexProperty;

        public static DependencyProperty StartProperty;

        public static DependencyProperty EndProperty;

        public static DependencyProperty StartRotationProperty;

        public static DependencyProperty EndRotationProperty;

        public NetworkConfigurationLink ConfigurationLink
        {
            get
            {
                return (NetworkConfigurationLink)GetValue(ConfigurationLinkProperty);
            }
            set
            {
                base.SetValue(ConfigurationLinkProperty, value);
            }
        }

        public bool ApproachOnly
        {
            get
            {
                return (bool)GetValue(ApproachOnlyProperty);
            }
            set
            {
                base.SetValue(ApproachOnlyProperty, value);
            }
        }

        public bool ExitOnly
        {
            get
            {
                return (bool)GetValue(ExitOnlyProperty);
            }
            set
            {
                base.SetValue(ExitOnlyProperty, value);
            }
        }

        public int ZIndex
        {
            get
            {
                return (int)GetValue(ZIndexProperty);
            }
            set
            {
                base.SetValue(ZIndexProperty, value);
            }
        }

        public Point Start
        {
            get
            {
                return (Point)GetValue(StartProperty);
            }
            set
            {
                base.SetValue(StartProperty, value);
            }
        }

        public Point End
        {
            get
            {
                return (Point)GetValue(EndProperty);
            }
            set
            {
                base.SetValue(EndProperty, value);
            }
        }

        /// <summary>
        /// The original source must be a NetworkLegLinkPoint; if any other element raises Clicked
        /// here, the cast throws InvalidCastException.
        /// </summary>
        private void linkPoint_Clicked(object sender, RoutedEventArgs e)
        {
            RaiseLinkPointClickedEvent((NetworkLegLinkPoint)e.OriginalSource);
        }

        /// <summary>
        /// Source is set to the clicked point, so handlers can tell which point was hit instead of
        /// seeing only this control.
        /// </summary>
        private void RaiseLinkPointClickedEvent(NetworkLegLinkPoint linkPoint)
        {
            RoutedEventArgs cs;
            cs = new RoutedEventArgs(LinkPointClickedEvent)
            {
                Source = linkPoint
            };
            base.RaiseEvent(cs);
        }

        internal double StartRotation
        {
            get
            {
                return (double)GetValue(StartRotationProperty);
            }
            set
            {
                base.SetValue(StartRotationProperty, value);
            }
        }

        internal double EndRotation
        {
            get
            {
                return (double)GetValue(EndRotationProperty);
            }
            set
            {
                base.SetValue(EndRotationProperty, value);
            }
        }

        /// <summary>
        /// The angles cross over: StartRotation takes Leg2's angle and EndRotation takes Leg1's. A
        /// null ConfigurationLink throws NullReferenceException here. The end translation is set to
        /// the fixed offsets -23 and -14 on every call and is not derived from the legs.
        /// </summary>
        public void UpdateLinkPointsTranslationAndRotation()
        {
            this.StartRotation = ConfigurationLink.Leg2.Angle;
            this.EndRotation = ConfigurationLink.Leg1.Angle;
            this.endTranslation.X = -23.0;
            this.endTranslation.Y = -14.0;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        static NetworkLinkPoint2()
        {
            // The bubble strategy lets the event travel from this control up through its
            // ancestors, so a container can handle clicks from many link controls in one place.
            NetworkLinkPoint2.LinkPointClickedEvent = EventManager.RegisterRoutedEvent("LinkPointClicked", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(NetworkLinkPoint2));
            NetworkLinkPoint2.AllowDragOverProperty = DependencyProperty.Register("AllowDragOver", typeof(bool), typeof(NetworkLinkPoint2), new PropertyMetadata(delegate (DependencyObject s, DependencyPropertyChangedEventArgs e)
            {
                ((NetworkLinkPoint2)s).OnAllowDragOverChanged(e);
            }
            ));
            // Only AllowDragOver has a change callback; the remaining properties just store values
            // for bindings and the XAML to read.
            NetworkLinkPoint2.ConfigurationLinkProperty = DependencyProperty.Register("ConfigurationLink", typeof(NetworkConfigurationLink), typeof(NetworkLinkPoint2), new PropertyMetadata(null));
            NetworkLinkPoint2.ApproachOnlyProperty = DependencyProperty.Register("ApproachOnly", typeof(bool), typeof(NetworkLinkPoint2), new PropertyMetadata(null));
            NetworkLinkPoint2.ExitOnlyProperty = DependencyProperty.Register("ExitOnly", typeof(bool), typeof(NetworkLinkPoint2), new PropertyMetadata(null));
            NetworkLinkPoint2.ZIndexProperty = DependencyProperty.Register("ZIndex", typeof(int), typeof(NetworkLinkPoint2), new PropertyMetadata(0));
            NetworkLinkPoint2.StartProperty = DependencyProperty.Register("Start", typeof(Point), typeof(NetworkLinkPoint2), null);
            NetworkLinkPoint2.EndProperty = DependencyProperty.Register("End", typeof(Point), typeof(NetworkLinkPoint2), null);
            NetworkLinkPoint2.StartRotationProperty = DependencyProperty.Register("StartRotation", typeof(double), typeof(NetworkLinkPoint2), null);
            NetworkLinkPoint2.EndRotationProperty = DependencyProperty.Register("EndRotation", typeof(double), typeof(NetworkLinkPoint2), null);
        }
    }
}
