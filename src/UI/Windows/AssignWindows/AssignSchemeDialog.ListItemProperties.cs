/*
 * Exposes the dialog's bindable inputs as WPF dependency properties: volume bins, zone and network
 * list items, and a network configuration. Each public property wraps GetValue and SetValue on its
 * static registration. Only Configuration registers metadata, forwarding each change of its value
 * to the instance method OnConfigurationChanged.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.Win32;
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout;
using AlroVex.SI.Graphics.Layout.AssignNetwork;
using AlroVex.SI.Graphics.Layout.Network;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Xceed.Wpf.Toolkit.PropertyGrid;

namespace AlroVex.SI.UI.Windows.AssignWindows
{
    public partial class AssignSchemeDialog : AlroVex.SI.UI.Controls.MasterAssignBasedDialog
    {
        #region Public properties

        #region Assign start node and end node volume chooser
        #region Assign start node and end node volume properties

        public IEnumerable<AssignVolumeBin> AssignODVolumeBins
        {
            // Bindings and XAML call SetValue on the registration directly and skip this wrapper,
            // so logic added to these accessors would not run for them.
            get { return (IEnumerable<AssignVolumeBin>)GetValue(AssignODVolumeBinsProperty); }
            set { SetValue(AssignODVolumeBinsProperty, value); }
        }


        /// <summary>
        /// Registered without metadata, so the value starts as null and no callback runs on change;
        /// readers must handle a null sequence until one is assigned.
        /// </summary>
        public static readonly DependencyProperty AssignODVolumeBinsProperty = DependencyProperty.Register("AssignODVolumeBins", typeof(IEnumerable<AssignVolumeBin>), typeof(AssignSchemeDialog));


        public IEnumerable<AssignConfigurationListItem> ZoneListItems
        {
            get { return (IEnumerable<AssignConfigurationListItem>)GetValue(ZoneListItemsProperty); }
            set { SetValue(ZoneListItemsProperty, value); }
        }

        public static readonly DependencyProperty ZoneListItemsProperty = DependencyProperty.Register("ZoneListItems", typeof(IEnumerable<AssignConfigurationListItem>), typeof(AssignSchemeDialog));


        #endregion

        #endregion

        public IEnumerable<AssignConfigurationNetworkListItem> NetworkListItems
        {
            get { return (IEnumerable<AssignConfigurationNetworkListItem>)GetValue(NetworkListItemsProperty); }
            set { SetValue(NetworkListItemsProperty, value); }
        }
        public static readonly DependencyProperty NetworkListItemsProperty = DependencyProperty.Register("NetworkListItems", typeof(IEnumerable<AssignConfigurationNetworkListItem>), typeof(AssignSchemeDialog));

        /// <summary>
        /// Configuration
        /// </summary>
        public AlroVex.SI.Graphics.Layout.Network.NetworkConfiguration Configuration
        {
            get { return (AlroVex.SI.Graphics.Layout.Network.NetworkConfiguration)GetValue(ConfigurationProperty); }
            set { SetValue(ConfigurationProperty, value); }
        }

        /// <summary>
        /// The static callback receives the sender only as a DependencyObject, so it casts it back
        /// to the dialog and forwards the event args, which carry the old and new configuration.
        /// WPF raises it only when the effective value changes, so reassigning the same instance
        /// does not trigger it.
        /// </summary>
        public static readonly DependencyProperty ConfigurationProperty = DependencyProperty.Register("Configuration", typeof(AlroVex.SI.Graphics.Layout.Network.NetworkConfiguration), typeof(AssignSchemeDialog), new System.Windows.FrameworkPropertyMetadata(new PropertyChangedCallback((s, e) => ((AssignSchemeDialog)s).OnConfigurationChanged(e))));

        #endregion

        #region Commands

        #endregion

        #region Layout

        #endregion
    }
}
