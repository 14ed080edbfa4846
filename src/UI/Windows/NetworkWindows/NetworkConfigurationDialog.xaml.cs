/*
 * Shows a network's site configuration for editing, together with a tree of project sites that can
 * be dragged into it. Setting Network, or AssignScheme, rebuilds Configuration in plain or assign
 * mode, rebuilds the site list and sets the disallowed and incompatible flags. Setting
 * Configuration moves the collection subscriptions to the new object. Each collection change then
 * marks the dialog edited, updates which folder groups are open and refreshes the links. Scale is
 * passed on to the embedded configuration control, and ZIndexHelper.Instance is shared state that
 * each rebuild overwrites.
 */
using Microsoft.Win32;
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout;
using AlroVex.SI.Graphics.Layout.Network;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Extension;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text.Json;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;

namespace AlroVex.SI.UI.Windows.NetworkWindows;

public partial class NetworkConfigurationDialog : MasterNetworkBasedDialog
{
    #region Public Fields

    /// <summary>
    /// These are static, so one command instance of each kind is shared by every dialog and can be
    /// referenced from XAML.
    /// </summary>
    public static readonly RoutedUICommand NetworkSiteInputDialogsCommand = new();
    public static readonly RoutedUICommand RemoveSiteFromNetworkCommand = new();
    public static readonly RoutedUICommand BringToFrontCommand = new();
    public static readonly RoutedUICommand SendToBackCommand = new();
    public static readonly RoutedUICommand ApplyShortLegLengthCommand = new();

    #endregion Public Fields

    /// <summary>
    /// Native user32 entry point that writes the window value selected by index for the given
    /// handle, as a 32-bit int.
    /// </summary>
    [DllImport("user32.dll", EntryPoint = "SetWindowLong")]
    internal static extern int SetWindowLong(IntPtr hwnd, int index, int value);

    /// <summary>
    /// Reads the 32-bit window value selected by index for the given handle.
    /// </summary>
    [DllImport("user32.dll", EntryPoint = "GetWindowLong")]
    internal static extern int GetWindowLong(IntPtr hwnd, int index);

    #region Public Properties

    /// <summary>
    /// Only when this is true and AssignScheme is non-null is the configuration built in assign
    /// mode.
    /// </summary>
    public static DependencyProperty IsAssignNetworkProperty = DependencyProperty.Register("IsAssignNetwork", typeof(bool), typeof(NetworkConfigurationDialog), new PropertyMetadata(false));

    /// <summary>
    /// Changing the scheme runs the same rebuild as changing Network, so the configuration follows
    /// the new scheme.
    /// </summary>
    public static DependencyProperty AssignSchemeProperty = DependencyProperty.Register("AssignScheme", typeof(AssignScheme), typeof(NetworkConfigurationDialog), new PropertyMetadata(null, new PropertyChangedCallback(AssignSchemePropertyChanged)));

    public bool IsAssignNetwork
    {
        get => (bool)GetValue(IsAssignNetworkProperty);
        set => SetValue(IsAssignNetworkProperty, value);
    }

    public AssignScheme AssignScheme
    {
        get => (AssignScheme)GetValue(AssignSchemeProperty);
        set => SetValue(AssignSchemeProperty, value);
    }

    /// <summary>
    /// The metadata default of 0.5 differs from the 1 the constructor sets, so the change callback
    /// fires during construction.
    /// </summary>
    public static DependencyProperty ScaleProperty = DependencyProperty.Register(nameof(Scale), typeof(double), typeof(NetworkConfigurationDialog), new PropertyMetadata(0.5, ScalePropertyChanged));

    public double Scale
    {
        get => (double)GetValue(ScaleProperty);
        set => SetValue(ScaleProperty, value);
    }

    #endregion Public Properties

    #region Internal Methods

    /// <summary>
    /// The process check passes only when the configuration holds at least one site.
    /// </summary>
    internal override bool OverrideProcessCheck() => Configuration.Sites.Any();

    #endregion Internal Methods

    #region Internal Fields

    /// <summary>
    /// True when a site with compatible input data has a different driving side or units from the
    /// network. A change here makes commands ask again whether they can execute.
    /// </summary>
    public static DependencyProperty HasDisallowedSitesProperty = DependencyProperty.Register(nameof(HasDisallowedSites),
        typeof(bool),
        typeof(NetworkConfigurationDialog),
        new PropertyMetadata(false, HasDisallowedSitesPropertyChanged));

    internal bool HasDisallowedSites
    {
        get => (bool)GetValue(HasDisallowedSitesProperty);
        set => SetValue(HasDisallowedSitesProperty, value);
    }

    /// <summary>
    /// Set when any project site has incompatible input data; these sites are counted apart from
    /// disallowed ones.
    /// </summary>
    public static readonly DependencyProperty HasIncompatibleSitesProperty = DependencyProperty.Register(
        nameof(HasIncompatibleSites),
        typeof(bool),
        typeof(NetworkConfigurationDialog),
        new PropertyMetadata(false));

    internal bool HasIncompatibleSites
    {
        get => (bool)GetValue(HasIncompatibleSitesProperty);
        set => SetValue(HasIncompatibleSitesProperty, value);
    }

    /// <summary>
    /// Snapshot array of the sites offered for dragging, rebuilt on each network rebuild.
    /// </summary>
    public static DependencyProperty SiteListItemsProperty = DependencyProperty.Register(nameof(SiteListItems),
        typeof(IEnumerable<NetworkConfigurationListItem>),
        typeof(NetworkConfigurationDialog),
        new PropertyMetadata(null));

    internal IEnumerable<NetworkConfigurationListItem> SiteListItems
    {
        get => (IEnumerable<NetworkConfigurationListItem>)GetValue(SiteListItemsProperty);
        set => SetValue(SiteListItemsProperty, value);
    }

    #endregion Internal Fields

    #region Private Methods

    private static void AssignSchemePropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e) =>
        (obj as NetworkConfigurationDialog).NetworkPropertyChanged(e);

    /// <summary>
    /// The dialog's scale is the scale the configuration is drawn at.
    /// </summary>
    private static void ScalePropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
    {
        // Does nothing if the object is not this dialog or the control is not yet available.
        if ((obj as NetworkConfigurationDialog)?.configurationControl is ConfigurationControl control)
            control.Scale = (double)e.NewValue;
    }

    /// <summary>
    /// Command states that depend on the sites offered are asked again.
    /// </summary>
    private static void HasDisallowedSitesPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e) =>
        CommandManager.InvalidateRequerySuggested();

    private static void ConfigurationPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e) =>
        (obj as NetworkConfigurationDialog).OnConfigurationChanged(e);

    protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
    {
        base.NetworkPropertyChanged(args);

        // Detaches from the previous network so its later renames no longer change this dialog's
        // title.
        if (args.OldValue is Network n)
        {
            n.NameChanged -= Network_NameChanged;
        }

        // With no network, the configuration and site list are cleared and no rename handler is
        // attached.
        if (Network == null)
        {
            Configuration = null;
            SiteListItems = null;
            return;
        }

        // Plain mode is used unless both IsAssignNetwork and a scheme are set. The shared
        // ZIndexHelper is set to 1 in plain mode and to -1 in assign mode.
        if (!IsAssignNetwork || AssignScheme == null)
        {
            ZIndexHelper.Instance.ZIndex = 1;
            Configuration = new NetworkConfiguration(Network);

            if (configurationControl != null)
            {
                // Gives the control empty lists, so nothing counts as newly added to the fresh
                // configuration.
                configurationControl.NewAddedLinks = new List<NetworkConfigurationLink>();
                configurationControl.NewAddedSites = new List<NetworkConfigurationSite>();
            }
        }
        else
        {
            ZIndexHelper.Instance.ZIndex = -1;
            Configuration = new NetworkConfiguration(Network, AssignScheme, null);

            if (configurationControl != null)
            {
                // In assign mode the control blocks new zone links.
                configurationControl.IsDisableNewZoneLinks = true;
            }
        }

        // Lists a site only if its input data is compatible and it matches the network in driving
        // side and units. Sites are ordered by folder position, then by position within the
        // folder.
        SiteListItems = Network.Project.AllSites
            .Where(s => s.IsInputDataCompatible
                        && s.Driveonleft == Network.DriveOnLeft
                        && s.Units == Network.Units)
            .OrderBy(s => s.SiteFolder.Position).ThenBy(s => s.Position)
            .Select(s => new NetworkConfigurationListItem(Configuration, s))
            .ToArray();

        // Incompatible sites return false here and are counted separately below. For example, a
        // compatible site in other units is disallowed, and an incompatible one only sets
        // HasIncompatibleSites.
        HasDisallowedSites = Network.Project.AllSites.Any(s =>
        {
            if (!s.IsInputDataCompatible)
            {
                return false;
            }

            return s.Driveonleft != Network.DriveOnLeft || s.Units != Network.Units;
        });

        HasIncompatibleSites = Network.Project.AllSites.Any(s => !s.IsInputDataCompatible);

        // Subscribed last, after the rebuild, so renames of the current network refresh the title.
        Network.NameChanged += Network_NameChanged;
    }

    private void Network_NameChanged(object sender, EventArgs e) => UpdateDialogTitle();

    #endregion Private Methods

    #region Constructors

    public NetworkConfigurationDialog()
    {
        InitializeComponent();

        Window mainWindow = Application.Current.MainWindow;
        // Handles drag start and end for sites dragged out of the site list.
        AddHandler(DragSource<Site>.DragStartedEvent, (RoutedEventHandler)DragSource_DragStarted);
        AddHandler(DragSource<Site>.DragEndedEvent, (RoutedEventHandler)DragSource_DragEnded);
        CommandBindings.Add(new CommandBinding(RemoveSiteFromNetworkCommand, Network_RemoveSiteExecuted));

        // Differs from the 0.5 default, so ScalePropertyChanged pushes 1 to the configuration
        // control.
        Scale = 1;
        WindowState = WindowState.Normal;
    }

    #endregion Constructors

    public NetworkConfiguration Configuration
    {
        get => (NetworkConfiguration)GetValue(ConfigurationProperty);
        set => SetValue(ConfigurationProperty, value);
    }

    internal static DependencyProperty ConfigurationProperty = DependencyProperty.Register(nameof(Configuration), typeof(NetworkConfiguration), typeof(NetworkConfigurationDialog), new PropertyMetadata(null, ConfigurationPropertyChanged));

    private void OnConfigurationChanged(DependencyPropertyChangedEventArgs e)
    {
        // Moves both subscriptions, so only the current configuration triggers the edit and
        // refresh handlers.
        if (e.OldValue is NetworkConfiguration oldConfig)
        {
            oldConfig.CollectionChanged -= NetworkConfiguration_CollectionChanged;
            oldConfig.CollectionItemChanged -= NetworkConfiguration_CollectionItemChanged;
        }

        if (e.NewValue is NetworkConfiguration newConfig)
        {
            newConfig.CollectionChanged += NetworkConfiguration_CollectionChanged;
            newConfig.CollectionItemChanged += NetworkConfiguration_CollectionItemChanged;
        }
    }

    /// <summary>
    /// When the configuration has a SiteFolder, only the tree group whose name equals it stays
    /// expanded and enabled. For folder "A", group "A" opens and group "B" is collapsed and
    /// disabled. A null folder opens and enables every group.
    /// </summary>
    private void UpdateFolderExpandedState()
    {
        var siteFolder = Configuration.SiteFolder;

        foreach (var item in treeViewSiteList.Items)
        {
            var tvi = treeViewSiteList.FindTviFromObjectRecursive(item);
            var isInThisFolder = siteFolder == null || siteFolder == (item as CollectionViewGroup)?.Name;
            tvi.IsExpanded = isInThisFolder;
            tvi.IsEnabled = isInThisFolder;
        }
    }

    private void NetworkConfiguration_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        // Changes made while the configuration is initializing don't count as edits. The first
        // real change sets DialogEdited once and makes commands re-query.
        if (!Configuration.Initializing && !DialogEdited)
        {
            DialogEdited = true;
            CommandManager.InvalidateRequerySuggested();
        }

        // Runs on every change, including those during initialization, so the tree and the links
        // stay in step with the configuration.
        UpdateFolderExpandedState();
        RefreshNetworkLinks();
    }
}
