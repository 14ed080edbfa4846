/*
 * Registers the dependency properties of ConfigurationControl in its static constructor and routes
 * changes of Configuration, SelectedSite and SelectedZone to instance handlers. It also holds the
 * Network drag callbacks and a check for whether a site belongs to the current network. The static
 * constructor runs once before any instance is created, so every property field is assigned before
 * bindings or callbacks can read it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout.Network;
using AlroVex.SI.Graphics.Layout.AssignNetwork;
using AlroVex.SI.Graphics.Layout;

namespace AlroVex.SI.UI.Controls
{
    internal partial class ConfigurationControl : UserControl, IAcceptsDropData<Site>
                                                 , IAcceptsDropData<Network>
                                                 , IAcceptsDropData<AssignSchemeZone>
    {
        /// <summary>
        /// Each of the four Network drag callbacks has an empty body, so dragging a network over
        /// the control triggers nothing here.
        /// </summary>
        public void OnDragStarted(Network data) { }

        public void OnDragEnter(Network data) { }

        public void OnDragOver(Network data) { }

        public void OnDragLeave(Network data) { }

        static ConfigurationControl()
        {
            // Passing null metadata gives the default metadata, so Scale starts at 0.0, the list
            // and scheme properties below start as null, and none of them has a change callback.
            ScaleProperty = DependencyProperty.Register("Scale", typeof(double), typeof(ConfigurationControl), null);
            NewAddedSitesProperty = DependencyProperty.Register("NewAddedSites", typeof(List<NetworkConfigurationSite>), typeof(ConfigurationControl), null);
            NewAddedLinksProperty = DependencyProperty.Register("NewAddedLinks", typeof(List<NetworkConfigurationLink>), typeof(ConfigurationControl), null);
            NewAddedZoneConnectionsProperty = DependencyProperty.Register("NewAddedZoneConnections", typeof(List<AssignConfigurationZoneConnection>), typeof(ConfigurationControl), null);
            NewAddedZonesProperty = DependencyProperty.Register("NewAddedZones", typeof(List<AssignConfigurationZone>), typeof(ConfigurationControl), null);
            AssignSchemeProperty = DependencyProperty.Register("AssignScheme", typeof(AssignScheme), typeof(ConfigurationControl), null);

            // The callback casts the sender to ConfigurationControl and forwards the event
            // arguments, so OnConfigurationChanged can see both the old and the new Configuration.
            ConfigurationProperty = DependencyProperty.Register("Configuration", typeof(NetworkConfiguration), typeof(ConfigurationControl), new PropertyMetadata((t, e) => ((ConfigurationControl)t).OnConfigurationChanged(e)));

            IsSelectionOnlyModeProperty = DependencyProperty.Register("IsSelectionOnlyMode", typeof(bool), typeof(ConfigurationControl), new PropertyMetadata(null));
            IsNetworkSelectionModeProperty = DependencyProperty.Register("IsNetworkSelectionMode", typeof(bool), typeof(ConfigurationControl), new PropertyMetadata(null));
            IsStaticNetworkModeProperty = DependencyProperty.Register("IsStaticNetworkMode", typeof(bool), typeof(ConfigurationControl), new PropertyMetadata(null));
            IsDisableNewZoneLinksProperty = DependencyProperty.Register("IsDisableNewZoneLinks", typeof(bool), typeof(ConfigurationControl), new PropertyMetadata(false));

            // SelectedSite and SelectedZone follow the same pattern, each forwarding to its own
            // instance handler.
            SelectedSiteProperty = DependencyProperty.Register("SelectedSite", typeof(NetworkConfigurationSite), typeof(ConfigurationControl), new PropertyMetadata((t, e) => ((ConfigurationControl)t).OnSelectedSiteChanged(e)));
            SelectedZoneProperty = DependencyProperty.Register("SelectedZone", typeof(AssignConfigurationZone), typeof(ConfigurationControl), new PropertyMetadata((t, e) => ((ConfigurationControl)t).OnSelectedZoneChanged(e)));

            SelectedSitesProperty = DependencyProperty.Register("SelectedSites", typeof(List<NetworkConfigurationSite>), typeof(ConfigurationControl), new PropertyMetadata(null));
            SelectedZonesProperty = DependencyProperty.Register("SelectedZones", typeof(List<AssignConfigurationZone>), typeof(ConfigurationControl), new PropertyMetadata(new List<AssignConfigurationZone>()));
        }

        /// <summary>
        /// Compares underlying Site objects rather than the wrappers, so a different
        /// NetworkConfigurationSite over the same Site still counts as present. Configuration and
        /// its Network must be non-null when this is called.
        /// </summary>
        private bool IsSiteInNetwork(NetworkConfigurationSite s) =>
            (from ns in Configuration.Network.NetworkSites select ns.Site).Contains(s.Site);
    }
}
