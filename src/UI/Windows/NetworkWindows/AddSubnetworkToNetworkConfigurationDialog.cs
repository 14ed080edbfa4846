/*
 * A WPF dialog that builds a NetworkConfiguration from the selected network and lets the user
 * merge other networks' sites into it. When the inherited Network property changes, the dialog
 * creates a fresh configuration in merge mode, builds a filtered, ordered list of candidate
 * networks, and tracks the network's name for the title. Setting Configuration moves the
 * collection-change handlers from the old configuration to the new one. Those handlers mark the
 * dialog as edited on the first real change, update the matching list entry and redraw the network
 * links. The constructor hooks up drag-and-drop routed events and binds the remove-site command.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AlroVex.SI.Graphics.Layout.Network;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Windows.NetworkWindows;

/// <summary>
/// Lets the user add subnetworks to a network configuration.
/// </summary>
public partial class AddSubnetworkToNetworkConfigurationDialog : MasterNetworkBasedDialog
{
    #region Commands

    //Properties of commands

    public static readonly RoutedUICommand BringToFrontCommand = new("Bring to Front", "BringToFrontCommand", typeof(AddSubnetworkToNetworkConfigurationDialog));
    public static readonly RoutedUICommand SendToBackCommand = new("Send to Back", "SendToBackCommand", typeof(AddSubnetworkToNetworkConfigurationDialog));
    public static readonly RoutedUICommand ApplyShortLegLengthCommand = new("Adjust Short Legs", "ApplyShortLegLengthCommand", typeof(AddSubnetworkToNetworkConfigurationDialog));
    /// <summary>
    /// This is the only command bound in the constructor; executing it inside this window routes to
    /// Network_RemoveSiteExecuted.
    /// </summary>
    public static readonly RoutedUICommand RemoveSiteFromNetworkCommand = new("Remove Site", "RemoveSiteFromNetworkCommand", typeof(AddSubnetworkToNetworkConfigurationDialog));
    public static readonly RoutedUICommand RemoveNetworkCommand = new("Remove Network", "RemoveNetworkCommand", typeof(AddSubnetworkToNetworkConfigurationDialog));

    /// <summary>
    /// Win32 imports that write and read a 32-bit value in a native window's data, chosen by index,
    /// for a given window handle.
    /// </summary>
    [DllImport("user32.dll")]
    internal static extern Int32 SetWindowLong(IntPtr hwnd, int index, int value);

    [DllImport("user32.dll")]
    internal static extern Int32 GetWindowLong(IntPtr hwnd, int index);

    #endregion

    //Dependency properties

    public static DependencyProperty DisableRefreshSelectionProperty;
    public static DependencyProperty HasNetworksMergedModeProperty;
    public static DependencyProperty IsMergeNetworksModeProperty;
    public static DependencyProperty ScaleProperty;
    public static DependencyProperty SubNetworkListItemsProperty;
    internal static readonly DependencyProperty HasIncompatibleNetworksProperty;
    internal static DependencyProperty ConfigurationProperty;

    /// <summary>
    /// Registers every dependency property once per type. Only Configuration gets a change
    /// callback, so only its changes run dialog logic.
    /// </summary>
    static AddSubnetworkToNetworkConfigurationDialog()
    {
        DisableRefreshSelectionProperty = DependencyProperty.Register(nameof(DisableRefreshSelection), typeof(bool), typeof(AddSubnetworkToNetworkConfigurationDialog));
        HasNetworksMergedModeProperty = DependencyProperty.Register(nameof(HasNetworksMergedMode), typeof(bool), typeof(AddSubnetworkToNetworkConfigurationDialog));
        IsMergeNetworksModeProperty = DependencyProperty.Register(nameof(IsMergeNetworksMode), typeof(bool), typeof(AddSubnetworkToNetworkConfigurationDialog));
        ScaleProperty = DependencyProperty.Register(nameof(Scale), typeof(double), typeof(AddSubnetworkToNetworkConfigurationDialog));
        SubNetworkListItemsProperty = DependencyProperty.Register(nameof(SubNetworkListItems), typeof(IEnumerable<NetworkConfigurationSubnetworkListItem>), typeof(AddSubnetworkToNetworkConfigurationDialog));
        HasIncompatibleNetworksProperty = DependencyProperty.Register(nameof(HasIncompatibleNetworks), typeof(bool), typeof(AddSubnetworkToNetworkConfigurationDialog));
        // The static callback casts the sender back to the dialog and forwards to
        // OnConfigurationChanged, so event subscriptions follow whichever configuration is
        // current.
        ConfigurationProperty = DependencyProperty.Register(nameof(Configuration), typeof(NetworkConfiguration), typeof(AddSubnetworkToNetworkConfigurationDialog),
            new PropertyMetadata(null, (s, e) => ((AddSubnetworkToNetworkConfigurationDialog)s).OnConfigurationChanged(e)));
    }

    //Constructor

    public AddSubnetworkToNetworkConfigurationDialog()
    {
        //Load
        InitializeComponent();
        var window = Application.Current.MainWindow;

        //Drag and drop
        AddHandler(DragSource<SI.Data.Network>.DragStartedEvent, new RoutedEventHandler(DragSource_DragStarted));
        // PreviewDrop tunnels from the window down, so DragSource_Drop sees a drop before the
        // child element under the pointer does.
        AddHandler(UIElement.PreviewDropEvent, new RoutedEventHandler(DragSource_Drop));
        AddHandler(DragSource<SI.Data.Network>.DragEndedEvent, new RoutedEventHandler(DragSource_DragEnded));

        //Bind commands
        CommandBindings.Add(new CommandBinding(RemoveSiteFromNetworkCommand, Network_RemoveSiteExecuted));

        //Default values
        Scale = 1;

        WindowState = WindowState.Normal;
    }

    #region Properties

    public bool DisableRefreshSelection
    {
        get { return (bool)GetValue(DisableRefreshSelectionProperty); }
        set { SetValue(DisableRefreshSelectionProperty, value); }
    }

    public bool HasNetworksMergedMode
    {
        get { return (bool)GetValue(HasNetworksMergedModeProperty); }
        set { SetValue(HasNetworksMergedModeProperty, value); }
    }

    public bool IsMergeNetworksMode
    {
        get { return (bool)GetValue(IsMergeNetworksModeProperty); }
        set { SetValue(IsMergeNetworksModeProperty, value); }
    }

    public double Scale
    {
        get { return (double)GetValue(ScaleProperty); }
        set { SetValue(ScaleProperty, value); }
    }

    /// <summary>
    /// Returns true when the configuration holds at least one site. Configuration is dereferenced
    /// directly, so it must be non-null, which requires a non-null Network.
    /// </summary>
    internal override bool OverrideProcessCheck()
    {
        return Configuration.Sites.Any();
    }

    internal IEnumerable<NetworkConfigurationSubnetworkListItem> SubNetworkListItems
    {
        get { return (IEnumerable<NetworkConfigurationSubnetworkListItem>)GetValue(SubNetworkListItemsProperty); }
        set { SetValue(SubNetworkListItemsProperty, value); }
    }

    #endregion

    #region Events

    /// <summary>
    /// Method that is called whenever the value of the 'Network' dependency property is modified.
    /// </summary>
    protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
    {
        base.NetworkPropertyChanged(args);

        // A null Network clears both the configuration and the candidate list. Any other value
        // rebuilds them from that network.
        switch (Network)
        {
            case null:
                Configuration = null;
                SubNetworkListItems = null;
                // Detaches the title handler from the network being replaced, so a discarded
                // network no longer refreshes this dialog's title.
                if (args.OldValue is SI.Data.Network oldNetwork)
                {
                    oldNetwork.NameChanged -= Network_NameChanged;
                }
                break;
            default:
            {
                // Assigning a new configuration runs OnConfigurationChanged, which subscribes the
                // collection handlers before merge mode is switched on.
                Configuration = new NetworkConfiguration(Network);
                Configuration.IsMergeNetworksMode = true;

                // Only networks that share this network's drive side, units and first-site folder,
                // are input-data compatible, have at least one site, and use none of this network's
                // sites (the configuration is loaded only when the dialog is, so its sites are read
                // from the network) are offered, ordered by Position.
                SubNetworkListItems = Network.Project.AllNetworks.Where(o =>
                    o.IsInputDataCompatible && o.DriveOnLeft == Network.DriveOnLeft && o.Units == Network.Units &&
                    o.NetworkSites.Count > 0 && o.SortedNetworkSites.First().Site.SiteFolder ==
                    Configuration.SiteFolder && !o.NetworkSites.Any(s => Network.NetworkSites.Any(ns => ns.Site == s.Site))).OrderBy(n => n.Position).Select(n => new NetworkConfigurationSubnetworkListItem(Configuration, n)).ToArray();
                // Keeps the title in step with renames of the current network; the null case above
                // removes this subscription again.
                Network.NameChanged += Network_NameChanged;
                // Starts each network with empty collections of newly added sites and links on the
                // configuration control.
                configurationControl.NewAddedSites = [];
                configurationControl.NewAddedLinks = [];

                // Checks every network in the project, not only the candidates. For example, one
                // incompatible network in an otherwise compatible project makes this true, even
                // though that network never appears in the list.
                HasIncompatibleNetworks = Network.Project.AllNetworks.Any(n => !n.IsInputDataCompatible);

                break;
            }
        }
    }

    /// <summary>
    /// Refresh the dialog's title when the name of the network changes.
    /// </summary>
    void Network_NameChanged(object sender, EventArgs e)
    {
        UpdateDialogTitle();
    }

    public bool HasIncompatibleNetworks
    {
        get { return (bool)GetValue(HasIncompatibleNetworksProperty); }
        set { SetValue(HasIncompatibleNetworksProperty, value); }
    }

    public NetworkConfiguration Configuration
    {
        get { return (NetworkConfiguration)GetValue(ConfigurationProperty); }
        set { SetValue(ConfigurationProperty, value); }
    }

    /// <summary>
    /// Method that is called when the value of the Configuration property is changed.
    /// </summary>
    void OnConfigurationChanged(DependencyPropertyChangedEventArgs e)
    {
        // Handlers come off the old configuration before they go onto the new one, so only the
        // current configuration can drive the list and links. A null on either side simply skips
        // that step.
        if (e.OldValue is NetworkConfiguration oldConfiguration)
        {
            oldConfiguration.CollectionChanged -= NetworkConfiguration_CollectionChanged;
            oldConfiguration.CollectionItemChanged -= NetworkConfiguration_CollectionItemChanged;
        }

        if (e.NewValue is NetworkConfiguration newConfiguration)
        {
            newConfiguration.CollectionChanged += NetworkConfiguration_CollectionChanged;
            newConfiguration.CollectionItemChanged += NetworkConfiguration_CollectionItemChanged;
        }
    }

    void UpdateFolderExpandedState()
    {
    }

    /// <summary>
    /// Listen for changes to the configuration's collection of subnetworks and update the list accordingly.
    /// </summary>
    void NetworkConfiguration_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
        // Changes made while the configuration is initializing are not counted as edits. The first
        // later change sets DialogEdited once, and InvalidateRequerySuggested makes WPF
        // re-evaluate command CanExecute states that may depend on it.
        if (!Configuration.Initializing && !DialogEdited)
        {
            DialogEdited = true;
            CommandManager.InvalidateRequerySuggested();
        }

        switch (e.Action)
        {
            case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                // Only the first entry of NewItems is examined, and only when it is a
                // NetworkConfigurationSubnetwork; the flag true tells refreshSubNetworksList the
                // subnetwork was added.
                if (e.NewItems[0] is NetworkConfigurationSubnetwork subnetwork)
                {
                    refreshSubNetworksList(subnetwork, true);
                }
                break;
            // Mirrors the add case with the first OldItems entry and the flag false. Other actions
            // such as Reset, Replace or Move leave the list untouched but still reach the link
            // refresh below.
            case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                if (e.OldItems[0] is NetworkConfigurationSubnetwork removedSubnetwork)
                {
                    refreshSubNetworksList(removedSubnetwork, false);
                }
                break;
        }

        UpdateFolderExpandedState();
        // Links are redrawn after every collection change, whatever its action, because adding or
        // removing subnetworks changes which sites can connect.
        RefreshNetworkLinks();
    }

    /// <summary>
    /// Listen for changes to the configuration and update the network links accordingly.
    /// </summary>
    void NetworkConfiguration_CollectionItemChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        // Unlike a collection change, an item change never sets DialogEdited. It only re-queries
        // commands while the dialog is still unedited, then always redraws the links.
        if (!Configuration.Initializing && !DialogEdited)
        {
            CommandManager.InvalidateRequerySuggested();
        }
        RefreshNetworkLinks();
    }
    #endregion
}
