/*
 * Represents one zone in a checklist for a network configuration, tracking whether the zone
 * belongs to that configuration and whether it is selected there. The constructor sets IsInNetwork
 * and subscribes to two configuration events. The two handlers copy membership and selection from
 * the matching AssignConfigurationZone, and the IsSelected setter pushes the value the other way.
 * IsSelected starts false until one of these paths sets it.
 */
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout.AssignNetwork;
using AlroVex.SI.Graphics.Layout.Network;

namespace AlroVex.SI.UI.Classes;

public class AssignConfigurationListItem : DependencyObject
{
    public static DependencyProperty IsSelectedProperty =
        DependencyProperty.Register("IsSelected", typeof(bool), typeof(AssignConfigurationListItem), null);

    public static DependencyProperty IsInNetworkProperty =
        DependencyProperty.Register("IsInNetwork", typeof(bool), typeof(AssignConfigurationListItem), null);

    public AssignConfigurationListItem(NetworkConfiguration configuration, AssignSchemeZone zone)
    {
        Configuration = configuration;
        Zone = zone;
        IsInNetwork = Configuration.Zones.Any(s => s.Zone == Zone);

        Configuration.CollectionChanged += Configuration_CollectionChanged;
        Configuration.CollectionItemChanged += Configuration_CollectionItemChanged;
    }

    private void Configuration_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        // Added items come from NewItems and removed ones from OldItems. An event carrying
        // neither, such as a reset, is skipped, as is any event whose items do not include this
        // zone.
        IList items = e.NewItems ?? e.OldItems;

        if (items is not null && items.OfType<AssignConfigurationZone>().Any(s => s.Zone == Zone))
        {
            IsInNetwork = Configuration.Zones.Any(s => s.Zone == Zone);

            if (IsInNetwork)
                IsSelected = Configuration.Zones.FirstOrDefault(s => s.Zone == Zone).IsSelected;
            else
                IsSelected = false;
        }
    }

    private void Configuration_CollectionItemChanged(object sender, PropertyChangedEventArgs e)
    {
        AssignConfigurationZone item;

        // Only selection changes matter here; changes to other properties of zone items are
        // ignored.
        if (e.PropertyName == "IsSelected")
        {
            if (IsInNetwork && (item = Configuration.Zones.FirstOrDefault(s => s.Zone == Zone)) != null)
                IsSelected = item.IsSelected;
            else
                IsSelected = false;
        }
    }

    public NetworkConfiguration Configuration
    {
        get;
        private set;
    }

    public AssignSchemeZone Zone
    {
        get;
        private set;
    }

    public bool IsSelected
    {
        get
        {
            return (bool)GetValue(IsSelectedProperty);
        }
        set
        {
            AssignConfigurationZone item;

            // The value is stored first and then written into this zone's entry in the
            // configuration, but only while the zone is in it. Otherwise only this list item's own
            // value changes.
            SetValue(IsSelectedProperty, value);

            if (IsInNetwork && (item = Configuration.Zones.FirstOrDefault(s => s.Zone == Zone)) is not null)
                item.IsSelected = IsSelected;
        }
    }

    public bool IsInNetwork
    {
        get
        {
            return (bool)GetValue(IsInNetworkProperty);
        }
        set
        {
            SetValue(IsInNetworkProperty, value);
        }
    }
}
