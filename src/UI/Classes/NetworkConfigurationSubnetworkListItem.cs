/*
 * Wraps one subnetwork as a bindable list entry for editing a network configuration. The
 * constructor works out whether the subnetwork is already in the configuration and whether it is
 * allowed there. It then listens to the configuration's subnetwork collection so both flags follow
 * added and removed entries. IsSelected is stored but never changed here.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout.Network;
using System.Collections;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;

namespace AlroVex.SI.UI.Classes;

public class NetworkConfigurationSubnetworkListItem : DependencyObject
{
    #region DependencyProperties

    /// <summary>
    /// Each of the three is registered in the static constructor as a bool with no metadata, so
    /// each flag reads false until it is set.
    /// </summary>
    public static DependencyProperty IsInNetworkProperty;
    public static DependencyProperty IsSelectedProperty;
    public static DependencyProperty IsAllowedInConfigurationProperty;

    #endregion

    #region Fields

    private NetworkConfiguration _configuration;
    private SI.Data.Network _subNetwork;

    #endregion

    #region Constructors

    public NetworkConfigurationSubnetworkListItem(NetworkConfiguration configuration, SI.Data.Network subNetwork)
    {
        Configuration = configuration;
        Subnetwork = subNetwork;
        // True when any entry in the configuration's subnetwork list wraps this same subnetwork;
        // OfType skips entries of any other type.
        IsInNetwork = Configuration.Subnetworks.OfType<NetworkConfigurationSubnetwork>().Select(n => n.Network).Contains(Subnetwork);

        Configuration.Subnetworks.CollectionChanged += Configuration_CollectionChanged;

        // Allowed only when no configuration site shares a Site with the subnetwork's sites; e.g.
        // configuration sites A, B and subnetwork sites B, C give a count of 1, so false.
        IsAllowedInConfiguration = Configuration.Sites.Count(n => Subnetwork.SortedNetworkSites.Any(s => s.Site == n.Site)) == 0 ? true : false;
    }

    private void Configuration_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        IList newItems = e.NewItems;
        IList oldItems = e.OldItems;

        // When a change carries removed items, the added items are not examined; a Reset passes
        // neither list and leaves IsInNetwork unchanged.
        if (oldItems != null)
        {
            if (oldItems.OfType<NetworkConfigurationSubnetwork>().Select(n => n.Network).Contains(Subnetwork))
            {
                IsInNetwork = false;
            }
        }
        else if (newItems != null)
        {
            if (newItems.OfType<NetworkConfigurationSubnetwork>().Select(n => n.Network).Contains(Subnetwork))
            {
                IsInNetwork = true;
            }
        }

        // Recomputed on every subnetwork change because that list is the only collection this item
        // listens to; edits to Sites alone do not refresh the flag.
        IsAllowedInConfiguration = Configuration.Sites.Count(n => Subnetwork.SortedNetworkSites.Any(s => s.Site == n.Site)) == 0 ? true : false;
    }

    #endregion

    static NetworkConfigurationSubnetworkListItem()
    {
        IsInNetworkProperty = DependencyProperty.Register("IsInNetwork", typeof(bool), typeof(NetworkConfigurationSubnetworkListItem));
        IsSelectedProperty = DependencyProperty.Register("IsSelected", typeof(bool), typeof(NetworkConfigurationSubnetworkListItem));
        IsAllowedInConfigurationProperty = DependencyProperty.Register("IsAllowedInConfiguration", typeof(bool), typeof(NetworkConfigurationSubnetworkListItem));
    }

    #region Properties

    public SI.Data.Network Subnetwork
    {
        get { return _subNetwork; }
        private set { _subNetwork = value; }
    }

    /// <summary>
    /// Reads through Subnetwork on each access, so it reflects the subnetwork's current folder.
    /// </summary>
    public NetworkFolder NetworkFolder { get { return Subnetwork.NetworkFolder; } }

    public bool IsInNetwork
    {
        get { return (bool)base.GetValue(IsInNetworkProperty); }
        set { base.SetValue(IsInNetworkProperty, value); }
    }

    public bool IsSelected
    {
        get { return (bool)base.GetValue(IsSelectedProperty); }
        set { base.SetValue(IsSelectedProperty, value); }
    }

    public bool IsAllowedInConfiguration
    {
        get { return (bool)base.GetValue(IsAllowedInConfigurationProperty); }
        set { base.SetValue(IsAllowedInConfigurationProperty, value); }
    }

    public NetworkConfiguration Configuration
    {
        get { return _configuration; }
        private set { _configuration = value; }
    }

    #endregion
}
