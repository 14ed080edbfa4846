/*
 * Represents one network as a candidate for a configuration's assigned network. IsInAssignNetwork
 * shows whether the configuration currently uses this network. The flag is recomputed on every
 * change to the configuration's collection, whatever items changed.
 */
using System.Collections.Specialized;
using System.Windows;
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout.AssignNetwork;
using AlroVex.SI.Graphics.Layout.Network;

namespace AlroVex.SI.UI.Classes;

public class AssignConfigurationNetworkListItem : DependencyObject
{
    public static DependencyProperty IsInAssignNetworkProperty =
        DependencyProperty.Register("IsInAssignNetwork", typeof(bool), typeof(AssignConfigurationNetworkListItem), null);

    public AssignConfigurationNetworkListItem(NetworkConfiguration configuration, AlroVex.SI.Data.Network network)
    {
        Configuration = configuration;
        Network = network;
        // The folder is copied once here and is not refreshed if the network's folder changes
        // later.
        NetworkFolder = network.NetworkFolder;
        IsInAssignNetwork = Configuration.Network == Network;

        Configuration.CollectionChanged += Configuration_CollectionChanged;
    }

    private void Configuration_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        // When the configuration switches networks, this turns the flag off on the old entry and
        // on for the new one, provided both entries were built on this configuration.
        IsInAssignNetwork = Configuration.Network == Network;
    }

    public NetworkConfiguration Configuration
    {
        get;
        private set;
    }

    public AlroVex.SI.Data.Network Network
    {
        get;
        private set;
    }

    public NetworkFolder NetworkFolder
    {
        get;
        private set;
    }

    /// <summary>
    /// Whether the entry's toggle button can be used (the scheme dialog sets it for the networks
    /// it offers before one is chosen).
    /// </summary>
    public bool IsToggleButtonEnabled { get; set; }

    /// <summary>
    /// This is a dependency property so bindings see each recomputation, whereas
    /// IsToggleButtonEnabled above raises no change notification.
    /// </summary>
    public bool IsInAssignNetwork
    {
        get
        {
            return (bool)GetValue(IsInAssignNetworkProperty);
        }
        set
        {
            SetValue(IsInAssignNetworkProperty, value);
        }
    }
}
