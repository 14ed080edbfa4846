using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;

#pragma warning disable IDE0130 // Namespace does not match folder structure
namespace AlroVex.SI.UI.Classes
#pragma warning restore IDE0130 // Namespace does not match folder structure
{

    [System.Diagnostics.DebuggerDisplay("ConfigurationListItem: {Site.Name}")]
    public class NetworkConfigurationListItem : DependencyObject
    {

        // Configuration
        public Graphics.Layout.Network.NetworkConfiguration Configuration { get; private set; }


        // The associated site
        public Site Site { get; private set; }
        public SiteFolder SiteFolder => Site.SiteFolder;

        /// <summary>
        /// Is the item selected in the UI?
        /// </summary>
        public bool IsSelected
        {
            get => (bool)GetValue(IsSelectedProperty);
            set => SetValue(IsSelectedProperty, value);
        }
        public static DependencyProperty IsSelectedProperty;

        /// <summary>
        /// Is the item included in the network configuration?
        /// </summary>
        public bool IsInNetwork
        {
            get => (bool)GetValue(IsInNetworkProperty);
            set => SetValue(IsInNetworkProperty, value);
        }
        public static DependencyProperty IsInNetworkProperty;

        /// <summary>
        /// Is the item allowed to be added to the network configuration?
        /// (i.e., is the drive side and units not constrained by other items in the network?)
        /// </summary>
        public bool IsAllowedInConfiguration
        {
            get => (bool)GetValue(IsAllowedInConfigurationProperty);
            set => SetValue(IsAllowedInConfigurationProperty, value);
        }
        public static DependencyProperty IsAllowedInConfigurationProperty;


        // Register the dependency properties
        static NetworkConfigurationListItem()
        {
            IsSelectedProperty = DependencyProperty.Register("IsSelected", typeof(bool), typeof(NetworkConfigurationListItem));
            IsInNetworkProperty = DependencyProperty.Register("IsInNetwork", typeof(bool), typeof(NetworkConfigurationListItem));
            IsAllowedInConfigurationProperty = DependencyProperty.Register("IsAllowedInConfiguration", typeof(bool), typeof(NetworkConfigurationListItem));
        }


        public NetworkConfigurationListItem(Graphics.Layout.Network.NetworkConfiguration configuration, Site site)
        {
            Configuration = configuration;
            Site = site;

            // Starts from the current contents, since later updates come only from change events.
            IsInNetwork = Configuration.Sites.Any(s => s.Site == Site);

            // Attach an event handler to the configuration collection to refresh the IsInNetwork property
            Configuration.CollectionChanged += Configuration_CollectionChanged;

            // Also use an event handler to enforce the selection state when changed in the configuration
            Configuration.CollectionItemChanged += Configuration_CollectionItemChanged;

            // Calculate whether the site is allowed in the configuration
            IsAllowedInConfiguration = (Configuration.Network.DriveOnLeft == site.Driveonleft &&
                                        Configuration.Network.Units == site.Units &&
                                        (Configuration.SiteFolder == null || Configuration.SiteFolder == Site.SiteFolder));
        }

        /// <summary>
        /// The handler is attached in the constructor and never detached here, so the configuration
        /// keeps this item alive and updating for as long as the configuration itself lives.
        /// </summary>
        private void Configuration_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // New items, or removed items when there are no new ones
            var items = e.NewItems ?? e.OldItems;
            if (items == null)
                return;

            // Membership is re-read from Sites only when a changed item refers to this site.
            // Comparison is by reference on Site.
            if (items.OfType<Graphics.Layout.Network.NetworkConfigurationSite>().Any(s => s.Site == Site))
                IsInNetwork = Configuration.Sites.Any(s => s.Site == Site);

            // Recalculate whether the site is allowed in the configuration
            IsAllowedInConfiguration = (Configuration.Network.DriveOnLeft == Site.Driveonleft &&
                                        Configuration.Network.Units == Site.Units &&
                                        (Configuration.SiteFolder == null || Configuration.SiteFolder == Site.SiteFolder));
        }

        /// <summary>
        /// Runs for every property change on any configuration item. Only IsSelected changes on a
        /// site already in the network are copied into the list item.
        /// </summary>
        private void Configuration_CollectionItemChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only mirror the selection state of items in the network
            if (e.PropertyName == "IsSelected" && IsInNetwork)
            {
                // Match the current object
                var s = Configuration.Sites.FirstOrDefault(s => s.Site == Site);

                // Guards against IsInNetwork being stale while the matching site is absent from
                // Sites.
                if (s != null)
                    IsSelected = s.IsSelected;
            }
        }

    }


}
