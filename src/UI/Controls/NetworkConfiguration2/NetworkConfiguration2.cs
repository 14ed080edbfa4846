/*
 * A WPF Canvas that holds a Network and a NetworkConfiguration as dependency properties. Setting
 * Network replaces Configuration with a new NetworkConfiguration built from it, and that
 * assignment triggers the configuration callback. That callback moves the collection-changed
 * subscription from the old configuration to the new one. The constructor attaches drag-preview
 * and left-mouse handlers to the canvas itself.
 */
using System.Linq;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout.Network;

namespace AlroVex.SI.UI.Controls.NetworkConfiguration2
{
    public class NetworkConfiguration2: Canvas
    {
        /// <summary>
        /// The metadata callback casts the sender back to this control and forwards the change
        /// arguments, so each instance handles its own Network changes.
        /// </summary>
        public static DependencyProperty NetworkProperty = DependencyProperty.Register( "Network", typeof(Network), typeof(NetworkConfiguration2), new PropertyMetadata((s,e) => ((NetworkConfiguration2)s).OnNetworkChanged(e)));
        /// <summary>
        /// As with Network, the callback forwards Configuration changes to the owning instance.
        /// </summary>
        public static DependencyProperty ConfigurationProperty = DependencyProperty.Register( "Configuration", typeof(NetworkConfiguration), typeof(NetworkConfiguration2), new PropertyMetadata((s,e) => ((NetworkConfiguration2)s).OnConfigurationChanged(e)));
        

        public NetworkConfiguration2()
        {
            PreviewDragEnter += new DragEventHandler(NetworkConfiguration_PreviewDragEnter);
            PreviewDragOver += new DragEventHandler(NetworkConfiguration_PreviewDragOver);
            PreviewDragLeave += new DragEventHandler(NetworkConfiguration_PreviewDragLeave);
            MouseMove += new MouseEventHandler(NetworkConfiguration_MouseMove);
            MouseLeftButtonDown += new MouseButtonEventHandler(NetworkConfiguration_MouseLeftButtonDown);
            MouseLeftButtonUp += new MouseButtonEventHandler(NetworkConfiguration_MouseLeftButtonUp);
        }

        public Network Network
        {
            get { return (Network)GetValue(NetworkProperty); }
            set { SetValue(NetworkProperty, value); }
        }
        /// <summary>
        /// Any new Network value, including null, is passed to a fresh NetworkConfiguration that
        /// replaces the previous one. That assignment in turn runs OnConfigurationChanged.
        /// </summary>
        private void OnNetworkChanged(DependencyPropertyChangedEventArgs e)
        {
            Configuration = new NetworkConfiguration(Network);
        }

        public NetworkConfiguration Configuration
        {
            get { return (NetworkConfiguration)GetValue(ConfigurationProperty); }
            set { SetValue(ConfigurationProperty, value); }
        }
        private void OnConfigurationChanged(DependencyPropertyChangedEventArgs e)
        {
            // The old configuration is detached first, so a replaced configuration no longer calls
            // into this control. Its delegate would otherwise keep this control referenced for as
            // long as that configuration lives.
            if ((e.OldValue as NetworkConfiguration) != null)
                (e.OldValue as NetworkConfiguration).CollectionChanged -= Configuration_CollectionChanged;

            if (Configuration != null)
            {
                Configuration.CollectionChanged += Configuration_CollectionChanged;
                // The Any check comes before Min, because Min over an empty sequence of floats
                // throws InvalidOperationException. The null check on Network must run first,
                // since Any needs the site collection.
                if (Configuration.Network != null && Configuration.Network.NetworkSites.Any())
                {
                    float minX = Configuration.Network.NetworkSites.Min(ncs => ncs.LayoutX);
                    float minY = Configuration.Network.NetworkSites.Min(ncs => ncs.LayoutY);
                }
            }
        }
        private void Configuration_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {

        }


        private void NetworkConfiguration_PreviewDragEnter(object sender, DragEventArgs e)
        {
        }
        private void NetworkConfiguration_PreviewDragOver(object sender, DragEventArgs e)
        {
        }
        private void NetworkConfiguration_PreviewDragLeave(object sender, DragEventArgs e)
        {
        }


        private void NetworkConfiguration_MouseMove(object sender, MouseEventArgs e)
        {
        }
        private void NetworkConfiguration_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }
        private void NetworkConfiguration_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }
    }
}
