/*
 * Lets the user pick a network and an OD volume bin and edit a NetworkConfiguration built over the
 * current AssignScheme, then writes the result back into the project. dialog_Loaded creates the
 * Configuration, and assigning it subscribes the change handlers through the ConfigurationProperty
 * callback. It also fills the shared network-ID list, loads the selected network and builds the
 * network and zone lists. Configuration change events mark the dialog as edited and recompute the
 * short-section and alignment flags of the canvas links. DoValidateChanges refuses a missing bin,
 * a missing network or an unconnected zone. DoAcceptChanges commits the network and zone
 * connections into the project's folders, and DoRejectChanges deletes the working copies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Threading;
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout.AssignNetwork;
using AlroVex.SI.Graphics.Layout.Network;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Extension;

namespace AlroVex.SI.UI.Windows.AssignWindows;

public partial class AddAssignNetworkWizardDialog : MasterAssignBasedDialog
{
    private bool _isZoneGroupModified;

    #region --Constructors (1)--

    public AddAssignNetworkWizardDialog()
    {
        InitializeComponent();
        // Scale is registered without metadata, so its default would be 0; the constructor starts
        // it at 1.
        Scale = 1;
        WindowState = WindowState.Normal;
    }

    #endregion --Constructors (1)--

    #region --Interface Properties (1)--

    /// <summary>Using a DependencyProperty as the backing store for OriginalAssignScheme.
    /// This enables animation, styling, binding, etc.</summary>
    public static readonly DependencyProperty OriginalAssignSchemeProperty =
        DependencyProperty.Register(nameof(OriginalAssignScheme), typeof(AssignScheme), typeof(AddAssignNetworkWizardDialog));

    /// <summary>
    /// The committed scheme. DoAcceptChanges compares it with the working AssignScheme and then
    /// replaces the working scheme with a clone of it, and DoRejectChanges deletes the working
    /// scheme whenever the two differ.
    /// </summary>
    public AssignScheme OriginalAssignScheme
    {
        get => (AssignScheme)GetValue(OriginalAssignSchemeProperty);
        set => SetValue(OriginalAssignSchemeProperty, value);
    }

    /// <summary>Using a DependencyProperty as the backing store for IsSaved.
    /// This enables animation, styling, binding, etc.</summary>
    public static readonly DependencyProperty IsSavedProperty =
        DependencyProperty.Register(nameof(IsSaved), typeof(bool), typeof(AddAssignNetworkWizardDialog));

    /// <summary>
    /// Set to true at the end of DoAcceptChanges; nothing in this class sets it back to false.
    /// </summary>
    public bool IsSaved
    {
        get => (bool)GetValue(IsSavedProperty);
        set => SetValue(IsSavedProperty, value);
    }

    /// <summary>Using a DependencyProperty as the backing store for OriginalModifyNetwork.
    /// This enables animation, styling, binding, etc.</summary>
    public static readonly DependencyProperty OriginalModifyNetworkProperty =
        DependencyProperty.Register(nameof(OriginalModifyNetwork), typeof(Network), typeof(AddAssignNetworkWizardDialog));

    /// <summary>
    /// The network the project currently holds for this dialog. dialog_Loaded sets it to
    /// SelectedNetwork and each accept moves it to the saved network. In modify mode, a different
    /// SelectedNetwork replaces it at its position.
    /// </summary>
    public Network OriginalModifyNetwork
    {
        get => (Network)GetValue(OriginalModifyNetworkProperty);
        set => SetValue(OriginalModifyNetworkProperty, value);
    }

    /// <summary>Using a DependencyProperty as the backing store for OriginalNetwork.
    /// This enables animation, styling, binding, etc.</summary>
    public static readonly DependencyProperty OriginalNetworkProperty =
        DependencyProperty.Register(nameof(OriginalNetwork), typeof(Network), typeof(AddAssignNetworkWizardDialog));

    /// <summary>
    /// Anchor for add mode: when IsAssignNetworkModifyMode is false, the first accept inserts
    /// SelectedNetwork directly after this network in its folder, so it must be set before that
    /// accept.
    /// </summary>
    public Network OriginalNetwork
    {
        get => (Network)GetValue(OriginalNetworkProperty);
        set => SetValue(OriginalNetworkProperty, value);
    }

    /// <summary>Using a DependencyProperty as the backing store for IsAssignNetworkModifyMode.
    /// This enables animation, styling, binding, etc.</summary>
    public static readonly DependencyProperty IsAssignNetworkModifyModeProperty =
        DependencyProperty.Register(nameof(IsAssignNetworkModifyMode), typeof(bool), typeof(AddAssignNetworkWizardDialog));

    /// <summary>
    /// False makes the next accept insert a new network; DoAcceptChanges then sets it to true, so
    /// any later accept in the same dialog goes through the replace-and-update branch.
    /// </summary>
    public bool IsAssignNetworkModifyMode
    {
        get => (bool)GetValue(IsAssignNetworkModifyModeProperty);
        set => SetValue(IsAssignNetworkModifyModeProperty, value);
    }

    /// <summary>Using a DependencyProperty as the backing store for Scale.
    /// This enables animation, styling, binding, etc.</summary>
    public static readonly DependencyProperty ScaleProperty =
        DependencyProperty.Register(nameof(Scale), typeof(double), typeof(AddAssignNetworkWizardDialog));

    public double Scale
    {
        get => (double)GetValue(ScaleProperty);
        set => SetValue(ScaleProperty, value);
    }

    /// <summary>Using a DependencyProperty as the backing store for AssignNetworkName.
    /// This enables animation, styling, binding, etc.</summary>
    public static readonly DependencyProperty AssignNetworkNameProperty =
        DependencyProperty.Register(nameof(AssignNetworkName), typeof(string), typeof(AddAssignNetworkWizardDialog));

    /// <summary>
    /// AssignNetworkName, AssignNetworkID and AssignNetworkTitle are copied from SelectedNetwork in
    /// dialog_Loaded and written back onto it at the start of DoAcceptChanges.
    /// </summary>
    public string AssignNetworkName
    {
        get => (string)GetValue(AssignNetworkNameProperty);
        set => SetValue(AssignNetworkNameProperty, value);
    }

    /// <summary>Using a DependencyProperty as the backing store for AssignNetworkID.
    /// This enables animation, styling, binding, etc.</summary>
    public static readonly DependencyProperty AssignNetworkIDProperty =
        DependencyProperty.Register(nameof(AssignNetworkID), typeof(string), typeof(AddAssignNetworkWizardDialog));

    public string AssignNetworkID
    {
        get => (string)GetValue(AssignNetworkIDProperty);
        set => SetValue(AssignNetworkIDProperty, value);
    }

    /// <summary>Using a DependencyProperty as the backing store for AssignNetworkTitle.
    /// This enables animation, styling, binding, etc.</summary>
    public static readonly DependencyProperty AssignNetworkTitleProperty =
        DependencyProperty.Register(nameof(AssignNetworkTitle), typeof(string), typeof(AddAssignNetworkWizardDialog));

    public string AssignNetworkTitle
    {
        get => (string)GetValue(AssignNetworkTitleProperty);
        set => SetValue(AssignNetworkTitleProperty, value);
    }

    /// <summary>Using a DependencyProperty as the backing store for SelectedZoneGroup.
    /// This enables animation, styling, binding, etc.</summary>
    public static readonly DependencyProperty SelectedZoneGroupProperty =
        DependencyProperty.Register(nameof(SelectedZoneGroup), typeof(AssignVolumeBin), typeof(AddAssignNetworkWizardDialog));

    /// <summary>
    /// The chosen OD volume bin. DoValidateChanges requires it, dialog_Loaded sets it from
    /// AssignScheme.VolumeBin, and UpdateZonesAndConnections treats it as the bin being replaced.
    /// </summary>
    public AssignVolumeBin SelectedZoneGroup
    {
        get => (AssignVolumeBin)GetValue(SelectedZoneGroupProperty);
        set => SetValue(SelectedZoneGroupProperty, value);
    }

    #endregion --Interface Properties (1)--

    #region --Overriding Properties (1)--

    /// <summary>
    /// True only when the configuration has at least one site; Configuration must already be set,
    /// which dialog_Loaded does.
    /// </summary>
    internal override bool OverrideProcessCheck() => Configuration.Sites.Any();

    #endregion --Overriding Properties (1)--

    #region --Public Properties (4)--

    /// <summary>
    /// Zone rows ordered by zone position; rebuilt by dialog_Loaded and by
    /// UpdateZonesAndConnections.
    /// </summary>
    internal IEnumerable<AssignConfigurationListItem> ZoneListItems
    {
        get => (IEnumerable<AssignConfigurationListItem>)GetValue(ZoneListItemsProperty);
        set => SetValue(ZoneListItemsProperty, value);
    }

    /// <summary>
    /// Network rows built by InitialiseNetworkListItems, each wrapping a project network together
    /// with the current Configuration.
    /// </summary>
    internal IEnumerable<AssignConfigurationNetworkListItem> NetworkListItems
    {
        get => (IEnumerable<AssignConfigurationNetworkListItem>)GetValue(NetworkListItemsProperty);
        set => SetValue(NetworkListItemsProperty, value);
    }

    /// <summary>
    /// Assigning a new value runs OnConfigurationChanged through the property metadata, which moves
    /// the event subscriptions from the old configuration to the new one.
    /// </summary>
    public NetworkConfiguration Configuration
    {
        get => (NetworkConfiguration)GetValue(ConfigurationProperty);
        set => SetValue(ConfigurationProperty, value);
    }

    /// <summary>Using a DependencyProperty as the backing store for Configuration.
    /// This enables animation, styling, binding, etc.</summary>
    internal static readonly DependencyProperty ConfigurationProperty = DependencyProperty.Register(nameof(Configuration), typeof(NetworkConfiguration), typeof(AddAssignNetworkWizardDialog), new FrameworkPropertyMetadata((s, e) => ((AddAssignNetworkWizardDialog)s).OnConfigurationChanged(e)));

    /// <summary>Using a DependencyProperty as the backing store for ZoneListItems.
    /// This enables animation, styling, binding, etc.</summary>
    public static readonly DependencyProperty ZoneListItemsProperty = DependencyProperty.Register(nameof(ZoneListItems), typeof(IEnumerable<AssignConfigurationListItem>), typeof(AddAssignNetworkWizardDialog));

    /// <summary>Using a DependencyProperty as the backing store for NetworkListItems.
    /// This enables animation, styling, binding, etc.</summary>
    public static readonly DependencyProperty NetworkListItemsProperty = DependencyProperty.Register(nameof(NetworkListItems), typeof(IEnumerable<AssignConfigurationNetworkListItem>), typeof(AddAssignNetworkWizardDialog));

    #endregion --Public Properties (4)--

    #region --Internal Methods (5)--

    /// <summary>
    /// After the base handling, the rename handler is detached from the previous network so a
    /// network that is no longer selected cannot retitle this dialog.
    /// </summary>
    protected override void SelectedNetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
    {
        base.SelectedNetworkPropertyChanged(args);

        var oldNetwork = (Network)args.OldValue;
        if (oldNetwork is not null)
            oldNetwork.NameChanged -= Network_NameChanged;
    }

    #endregion --Internal Methods (5)--

    #region --Private Methods (10)--

    /// <summary>creates a copy of all the networks in the project that match the units/Drive On Left settings</summary>
    private void InitialiseNetworkListItems()
    {
        // Only networks whose DriveOnLeft and Units match the model chosen in the user options are
        // offered, ordered by folder position and then by position within the folder.
        Model_Network model = SIResourceManager.GetModel(UserSettingsManager.UserOptions.Model_signature).ModelNetwork;
        // With nothing selected, Basic networks are left out. When a network is selected, it stays
        // in the list even if it is Basic. For example, with Basic networks A and B and B
        // selected, the list holds the non-Basic networks plus B, but not A.
        if (SelectedNetwork is null)
        {
            NetworkListItems = Project.AllNetworks
                .Where(s => s.DriveOnLeft == model.DriveOnLeft && s.Units == model.Units && s.NetworkType != enumSINetworkTypes.Basic)
                .OrderBy(s => s.NetworkFolder.Position)
                .ThenBy(s => s.Position).Select(s => new AssignConfigurationNetworkListItem(Configuration, s))
                .ToArray();
        }
        else
        {
            NetworkListItems = Project.AllNetworks
                .Where(s => s.DriveOnLeft == model.DriveOnLeft && s.Units == model.Units && (s.NetworkType != enumSINetworkTypes.Basic || s == SelectedNetwork))
                .OrderBy(s => s.NetworkFolder.Position)
                .ThenBy(s => s.Position).Select(s => new AssignConfigurationNetworkListItem(Configuration, s))
                .ToArray();
        }
    }

    /// <summary>
    /// Keeps the window title in step with the selected network's name.
    /// </summary>
    private void Network_NameChanged(object sender, EventArgs e)
    {
        UpdateDialogTitle();
    }

    /// <summary>
    /// The old configuration is detached first so a replaced configuration can no longer mark this
    /// dialog edited; the type-pattern cases skip null values.
    /// </summary>
    private void OnConfigurationChanged(DependencyPropertyChangedEventArgs e)
    {
        switch (e.OldValue)
        {
            case NetworkConfiguration old:
                {
                    old.CollectionChanged -= NetworkConfiguration_CollectionChanged;
                    old.CollectionItemChanged -= NetworkConfiguration_CollectionItemChanged;
                    break;
                }
        }

        switch (e.NewValue)
        {
            case NetworkConfiguration config:
                {
                    config.CollectionChanged += NetworkConfiguration_CollectionChanged;
                    config.CollectionItemChanged += NetworkConfiguration_CollectionItemChanged;
                    break;
                }
        }
    }

    private void NetworkConfiguration_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
        // Changes made while the configuration is initializing are ignored. Only the first real
        // change sets DialogEdited, and InvalidateRequerySuggested makes WPF re-evaluate command
        // CanExecute so save buttons can enable.
        if (!Configuration.Initializing && !DialogEdited)
        {
            DialogEdited = true;
            CommandManager.InvalidateRequerySuggested();
        }

        // Link flags depend on the selected network's legs, so they are only recomputed when one
        // is selected.
        if (SelectedNetwork is null)
            return;

        RefreshNetworkLinks();
    }

    private void NetworkConfiguration_CollectionItemChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        // The guard tests only DialogEdited, so position-only changes can keep setting the minor
        // flag until a non-position change marks the dialog fully edited.
        if (!Configuration.Initializing && !DialogEdited)
        {
            if (e.PropertyName == "Position")
                DialogEdited_Minor = true;
            else
                DialogEdited = true;

            CommandManager.InvalidateRequerySuggested();
        }

        if (SelectedNetwork is null)
            return;

        RefreshNetworkLinks();
    }

    /// <summary>
    /// Recomputes, for each NetworkLink on the canvas, whether it is a short network section and
    /// whether its matching leg connection is perfectly aligned, writing the flags to both the link
    /// and the connection.
    /// </summary>
    private void RefreshNetworkLinks()
    {
        // Flattens every leg connection of every site in the selected network; the query is lazy
        // and is re-enumerated for each link's lookup, so SelectedNetwork must be non-null, which
        // both callers check.
        IEnumerable<NetworkLegConnection> connections = SelectedNetwork.NetworkSites.SelectMany(s => s.NetworkLegs.SelectMany(l => l.NetworkLegConnections));
        var links = configurationControl.canvas.Children.OfType<NetworkLink>().ToList();
        if (!links.Any())
            return;

        foreach (var link in links)
        {
            Vector angle, networkAngle, approachLegAngle, exitLegAngle;
            // approachLegAngle, exitLegAngle, networkAngle and angle are direction vectors between
            // the link's four endpoints, not angles; networkAngle runs StartApproach to StartExit
            // and angle runs EndExit to EndApproach.
            approachLegAngle = link.EndApproach - link.StartExit;
            exitLegAngle = link.EndExit - link.StartApproach;
            networkAngle = link.StartExit - link.StartApproach;
            angle = link.EndApproach - link.EndExit;
            // Vector.AngleBetween gives signed degrees, and the sign is flipped for drive-on-left.
            // For example, approach (0,10) against network (10,0) gives -90, which stays -90 for
            // drive-on-right and becomes 90 for drive-on-left.
            double deflectionAngle = Vector.AngleBetween(approachLegAngle, networkAngle) * (Configuration.Network.DriveOnLeft ? -1 : 1);
            // Null when no connection joins the link's approach leg to its exit leg; the link's
            // own flag is still set.
            NetworkLegConnection connection = connections.FirstOrDefault(c => c.NetworkLeg1.Leg == link.ApproachLeg && c.NetworkLeg2.Leg == link.ExitLeg);
            // A short section needs the two end vectors to be exactly equal and the deflection in
            // (-180, 0]. With the -90 example above, drive-on-right qualifies and drive-on-left
            // does not.
            if (networkAngle == angle && deflectionAngle > -180 && deflectionAngle <= 0)
            {
                link.IsShortNetworkSection = true;
                if (connection != null)
                {
                    connection.IsShortNetworkSection = true;
                }
            }
            else
            {
                link.IsShortNetworkSection = false;
                if (connection != null)
                {
                    connection.IsShortNetworkSection = false;
                }
            }

            if (connection != null)
            {
                double exitAngle = Math.Abs(Vector.AngleBetween(exitLegAngle, networkAngle));
                double reverseAngle = Math.Abs(Vector.AngleBetween(link.Start - link.End, networkAngle));
                Vector perpendicular = link.StartExit - link.StartApproach;
                var diff = link.End - link.Start;
                // Requires equal leg vectors, equal network vectors, exactly 90 degrees between
                // the exit leg and the network vector, and between the reversed link and the
                // network vector, and a zero dot product between the network vector and the link
                // direction. All tests are exact floating-point comparisons.
                connection.IsPerfectlyAligned = approachLegAngle == exitLegAngle
                                                && networkAngle == angle
                                                && exitAngle == 90
                                                && reverseAngle == 90
                                                && perpendicular.X * diff.X + perpendicular.Y * diff.Y == 0;
            }
        }
    }

    /// <summary>this method checks a Configuration object to see if it is valid before it is saved - involves checking that there are no unconnected zones</summary>
    protected override bool DoValidateChanges()
    {
        // Checks run in order and the first failure shows an error and returns false: volume bin,
        // then network, then zone connectivity.
        if (SelectedZoneGroup is null)
        {
            ShowErrorMessage("No Assign OD Volume Bin was selected.");
            return false;
        }

        if (SelectedNetwork is null)
        {
            ShowErrorMessage("No Basic Network was selected.");
            return false;
        }

        if (AssignScheme is not null && Configuration is not null)
        {
            // Every configuration zone must appear as the Zone of at least one zone connection; an
            // empty zone list passes. The check is skipped when AssignScheme or Configuration is
            // null.
            var isAllZonesConnected = Configuration.Zones.Select(z => z.Zone).All(z => Configuration.ZoneConnections.Select(c => c.Zone).Contains(z));
            if (!isAllZonesConnected)
            {
                ShowErrorMessage("There are 1 or more Zones in the Configuration which are unconnected.");
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Makes the scheme's zone connections match the configuration's: unmatched scheme connections
    /// are cleared, missing ones are added, and matched ones are rebuilt with fresh coordinates and
    /// leg. Does nothing without a selected network.
    /// </summary>
    private void SaveZoneConnections()
    {
        if (SelectedNetwork is null)
            return;

        // A snapshot of the configuration's connections, so later steps work on a fixed list.
        var zoneConnections = Configuration.ZoneConnections.ToList();
        foreach (AssignSchemeZone zone in AssignScheme.SchemeZones)
        {
            // Scheme connections that no configuration connection Matches are cut loose by nulling
            // their NetworkLeg and SchemeZone.
            List<AssignSchemeZoneConnection> connectionsToRemove = zone.ZoneConnections.Where(c => !zoneConnections.Any(zc => zc.Matches(c))).ToList();
            for (var i = connectionsToRemove.Count - 1; i >= 0; i--)
            {
                AssignSchemeZoneConnection connectionToRemove = connectionsToRemove[i];
                connectionsToRemove.Remove(connectionToRemove);
                connectionToRemove.NetworkLeg = null;
                connectionToRemove.SchemeZone = null;
            }
        }

        foreach (AssignConfigurationZoneConnection zoneConnectionToAdd in zoneConnections)
        {
            // The configuration's zone is mapped to the scheme zone that wraps the same Zone.
            AssignSchemeZone? schemeZoneInConfig = zoneConnectionToAdd.Zone;
            AssignSchemeZone? zone = AssignScheme.SchemeZones.FirstOrDefault(s => s.Zone == schemeZoneInConfig.Zone);
            // A configuration connection with no match in the scheme zone becomes a new scheme
            // connection. Its angle comes from ActualZoneConnectionAngle, narrowed to float.
            if (zone.ZoneConnections.Count == 0 || zone.ZoneConnections.FirstOrDefault(c => zoneConnectionToAdd.Matches(c)) is null)
            {
                AssignSchemeZoneConnection connection = new()
                {
                    SchemeZone = zone,
                    Angle = (float)zoneConnectionToAdd.ActualZoneConnectionAngle,
                    ApproachCoordinates = zoneConnectionToAdd.ApproachCoordinates,
                    ExitCoordinates = zoneConnectionToAdd.ExitCoordinates,
                    NetworkLeg = Configuration.Network.NetworkSites
                        .FirstOrDefault(x => x.Site.Legs.Any(z => z == zoneConnectionToAdd.Leg))
                        .NetworkLegs.FirstOrDefault(n => n.Leg == zoneConnectionToAdd.Leg)
                };

                zone.ZoneConnections.Add(connection);
            }
            else if (schemeZoneInConfig.ZoneConnections.FirstOrDefault(c => zoneConnectionToAdd.Matches(c)) is not null)
            {
                AssignSchemeZoneConnection connectionInZone =
                    zone.ZoneConnections.FirstOrDefault(c => zoneConnectionToAdd.Matches(c));
                AssignSchemeZoneConnection connection = new()
                {
                    SchemeZone = zone,
                    Angle = connectionInZone.Angle,
                    ApproachCoordinates = zoneConnectionToAdd.ApproachCoordinates,
                    ExitCoordinates = zoneConnectionToAdd.ExitCoordinates,
                    NetworkLeg = Configuration.Network.NetworkSites
                        .FirstOrDefault(x => x.Site.Legs.Any(z => z == zoneConnectionToAdd.Leg))
                        .NetworkLegs.FirstOrDefault(n => n.Leg == zoneConnectionToAdd.Leg)
                };

                zone.ZoneConnections.Remove(connectionInZone);
                zone.ZoneConnections.Add(connection);
            }
        }
    }

    protected override void DoAcceptChanges()
    {
        // Records whether the modify branch swapped in a new network, so the add event is raised
        // only in that case.
        bool networkAdded = false;

        SelectedNetwork.Name = AssignNetworkName;
        SelectedNetwork.NetworkID = AssignNetworkID;
        SelectedNetwork.Title = AssignNetworkTitle;
        AssignSchemeFolder schemeFolderToSave = new AssignSchemeFolder();

        // The scheme goes into the network's first scheme folder, or into a new folder when it has
        // none.
        if (SelectedNetwork.HasAssignSchemesFolders)
            schemeFolderToSave = SelectedNetwork.AssignSchemeFolders.FirstOrDefault();
        else
            schemeFolderToSave = SelectedNetwork.AddNewAssignSchemeFolder();

        AssignScheme.SchemeFolder = schemeFolderToSave;
        // The configuration is saved before zone connections are copied, so SaveZoneConnections
        // reads the saved state.
        Configuration.SaveChanges();
        SaveZoneConnections();

        // A true result from the fixed-path helper only triggers a warning; the save still goes
        // ahead.
        if (FixedAssignPathsAndRoutesHelper.ValidateAndProcessAssignPathsAgainstRoutes(AssignScheme.Network, AssignScheme))
            ShowWarningMessage(TryFindResource("msgboxtextAssignFixedPathsWarning2") as string);

        switch (IsAssignNetworkModifyMode)
        {
            case true:
                {
                    // Picking a different network in modify mode replaces the old one at its
                    // position. The old network is deleted, every network in that folder at or
                    // above the position moves up one, and then the new network is added.
                    if (SelectedNetwork != OriginalModifyNetwork)
                    {
                        SelectedNetwork.Position = OriginalModifyNetwork.Position;

                        NetworkFolder tempFolder = OriginalModifyNetwork.NetworkFolder;
                        Project.DeleteNetwork(OriginalModifyNetwork, enumSIProjectEventType.ModifyAssignNetwork);

                        tempFolder.Networks
                            .Where(n => n.Position >= SelectedNetwork.Position)
                            .OrderByDescending(n => n.Position)
                            .ToList().ForEach(n => n.Position++);

                        tempFolder.AddNetwork(SelectedNetwork);
                        tempFolder.NotifySortedNetworksChanged();

                        // From here on, later accepts and rejects treat the newly saved network as
                        // the committed one.
                        OriginalModifyNetwork = SelectedNetwork;

                        networkAdded = true;
                    }

                    // When the working scheme was replaced, the old committed scheme is deleted
                    // from its folder. The dialog then continues on a fresh clone of the network's
                    // scheme, and the configuration is repointed at that clone.
                    if (OriginalAssignScheme != AssignScheme)
                    {
                        if (OriginalAssignScheme.SchemeFolder is not null)
                            OriginalAssignScheme.SchemeFolder.DeleteAssignSchemes(new List<AssignScheme> { OriginalAssignScheme });

                        OriginalAssignScheme = SelectedNetwork.AssignScheme;
                        AssignScheme = OriginalAssignScheme.Clone(null, null, true, false, null);
                        AssignScheme.SchemeFolder = OriginalAssignScheme.SchemeFolder;
                        Configuration.AssignScheme = AssignScheme;
                    }

                    if (networkAdded)
                        Project.RaiseProjectEvent(enumSIProjectEventType.AddAssignNetwork, SelectedNetwork.Name, SelectedNetwork.Position, SelectedNetwork);
                    break;
                }
            case false:
                {
                    // After this first save the dialog switches to modify mode, so a second accept
                    // replaces or updates this network rather than inserting another.
                    IsAssignNetworkModifyMode = true;

                    // Makes room directly after OriginalNetwork. For example, with OriginalNetwork
                    // at 2, networks at 3 and 4 move to 4 and 5, and the new network takes 3.
                    // Sorting in descending order raises the highest position first.
                    OriginalNetwork.NetworkFolder.Networks
                        .Where(n => n.Position > OriginalNetwork.Position)
                        .OrderByDescending(n => n.Position)
                        .ToList()
                        .ForEach(n => n.Position++);

                    SelectedNetwork.Position = OriginalNetwork.Position + 1;
                    OriginalNetwork.NetworkFolder.AddNetwork(SelectedNetwork);
                    SelectedNetwork.NetworkFolder.NotifySortedNetworksChanged();
                    OriginalModifyNetwork = SelectedNetwork;

                    OriginalAssignScheme = SelectedNetwork.AssignScheme;
                    AssignScheme = OriginalAssignScheme.Clone(null, null, false, false, null);
                    AssignScheme.SchemeFolder = OriginalAssignScheme.SchemeFolder;
                    Configuration.AssignScheme = AssignScheme;
                    Project.RaiseProjectEvent(enumSIProjectEventType.AddAssignNetwork, SelectedNetwork.Name, SelectedNetwork.Position, SelectedNetwork);
                    break;
                }
        }

        // The scheme layout is notified after all folder and scheme changes, and the base accept
        // runs last.
        IsSaved = true;
        AssignScheme.NotifyAssignSchemeLayoutChanged();
        base.DoAcceptChanges();
    }

    protected override void DoRejectChanges()
    {
        // Rollback runs only when both committed references are known. It deletes the working
        // network and scheme when they differ from the committed ones, then sets the committed
        // network back to Basic and re-points its scheme folder at it.
        if (OriginalAssignScheme is not null && OriginalModifyNetwork is not null)
        {
            if (SelectedNetwork is not null && SelectedNetwork != OriginalModifyNetwork)
                Project.DeleteNetwork(SelectedNetwork, enumSIProjectEventType.ModifyAssignNetwork);

            if (AssignScheme is not null && AssignScheme != OriginalAssignScheme)
                AssignScheme.SchemeFolder.DeleteAssignSchemes(new List<AssignScheme> { AssignScheme });

            OriginalModifyNetwork.NetworkType = enumSINetworkTypes.Basic;
            OriginalAssignScheme.SchemeFolder.Network = OriginalModifyNetwork;
        }

        base.DoRejectChanges();
    }

    /// <summary>
    /// Shows the resource text for msg with only Yes and No buttons and returns the clicked button.
    /// showMsg receives the dialog's ShowConfirmationMsg state.
    /// </summary>
    private AlroVex.SI.UI.Controls.GeneralPurposeModelDialog.DlgResults showConfirmMessage(string msg, out bool showMsg)
    {
        var dlg =
            new DoNotShowAgainMsgDialog((Application.Current.TryFindResource(msg) as string)!)
            {
                Owner = this,
                ShowCancelButton = false,
                ShowApplyButton = false,
                ShowOKButton = false,
                ShowYesButton = true,
                ShowNoButton = true
            };

        _ = dlg.ShowDialog();
        showMsg = dlg.ShowConfirmationMsg;

        return dlg.ButtonClicked;
    }

    private void ShowWarningMessage(string msg)
    {
        // Warning and error boxes are owned by this dialog and take their captions from resources.
        _ = MessageBox.Show(this, msg, (TryFindResource("msgboxtextWarningCaption") as string)!, MessageBoxButton.OK, MessageBoxImage.Warning);
    }

    private void ShowErrorMessage(string msg)
    {
        _ = MessageBox.Show(this, msg, (TryFindResource("msgboxtextErrorCaption") as string)!, MessageBoxButton.OK, MessageBoxImage.Error);
    }

    /// <summary>
    /// Win32 calls that dialog_Loaded uses to edit the window style directly.
    /// </summary>
    [DllImport("user32.dll")]
    internal static extern int SetWindowLong(IntPtr hwnd, int index, int value);
    [DllImport("user32.dll")]
    internal static extern int GetWindowLong(IntPtr hwnd, int index);

    /// <summary>Sets the text for the title bar of the dialog box</summary>
    private void UpdateDialogTitle()
    {
        // The title is left alone when it equals the bare resource text. Otherwise it gets the
        // network name, cut to its first 30 characters, so a 35-character name shows only 30.
        var dialogTitlePart1 = (string)FindResource("dialogtextNetworkConfiguration");
        if (SelectedNetwork is null)
            return;

        if (Title != dialogTitlePart1)
            Title = $"{dialogTitlePart1} - {(SelectedNetwork.Name.Length > 30 ? SelectedNetwork.Name.Remove(30) : SelectedNetwork.Name)}";
    }

    /// <summary>updates the scheme to display in the graphical network window</summary>
    private void dialog_Loaded(object sender, RoutedEventArgs e)
    {
        // The window handle exists once the window is loaded, which is why the style is changed
        // here.
        nint handle = new WindowInteropHelper(this).Handle;
        // GWL_STYLE: remove the minimise box
        long style = GetWindowLong(handle, -16);
        // The masked bit is cleared with an AND against its complement, and the result is narrowed
        // back to int for SetWindowLong.
        _ = SetWindowLong(handle, -16, (int)(style & ~0x20000L));
        // Assigning Configuration runs OnConfigurationChanged, which subscribes the edit and
        // link-refresh handlers to this new configuration.
        Configuration = new NetworkConfiguration(AssignScheme, null, null);
        Configuration.IsMergeNetworksMode = true;

        if (configurationControl != null)
        {
            // The control's lists of newly added sites, links, zones and connections are reset
            // before it receives the configuration.
            configurationControl.NewAddedSites = new List<NetworkConfigurationSite>();
            configurationControl.NewAddedLinks = new List<NetworkConfigurationLink>();
            configurationControl.NewAddedZones = new List<AssignConfigurationZone>();
            configurationControl.NewAddedZoneConnections = new List<AssignConfigurationZoneConnection>();
            configurationControl.Configuration = Configuration;
            configurationControl.IsNetworkSelectionMode = true;

            if (Configuration.IsMergeNetworksMode)
                configurationControl.refreshSelection();

            if (scrollViewerConfigControl != null)
                scrollViewerConfigControl.ScrollToVerticalOffset(0);
        }

        // ValidatedIDBox keeps one static ID list. It is created or emptied here and then refilled
        // with every project network ID, so entered IDs are checked against the whole project.
        if (AlroVex.SI.UI.Controls.ValidatedIDBox.AssignNetworkIDsCollection is null)
            AlroVex.SI.UI.Controls.ValidatedIDBox.AssignNetworkIDsCollection = new List<string>();
        else
            AlroVex.SI.UI.Controls.ValidatedIDBox.AssignNetworkIDsCollection.Clear();

        AlroVex.SI.UI.Controls.ValidatedIDBox.ClearPreviousText();

        if (Project != null)
        {
            foreach (Network network in Project.AllNetworks)
            {
                AlroVex.SI.UI.Controls.ValidatedIDBox.AssignNetworkIDsCollection.Add(network.NetworkID);
            }
        }

        // Only with a selected network is the configuration loaded from it and the editable name,
        // ID and title seeded; otherwise those stay unset.
        if (SelectedNetwork != null)
        {
            OriginalModifyNetwork = SelectedNetwork;

            Configuration.Network = SelectedNetwork;
            Configuration.OriginalNetworkForAssignSchemeDialog = SelectedNetwork;

            Configuration.Load(null, false);
            configurationControl.ManualRefreshZoneConnectorCoordinates();

            AssignNetworkName = SelectedNetwork.Name;
            AssignNetworkID = SelectedNetwork.NetworkID;
            AssignNetworkTitle = SelectedNetwork.Title;
        }

        InitialiseNetworkListItems();
        UpdateNetworkListItems();

        // Without a scheme, a volume bin or any scheme zones, the zone list and SelectedZoneGroup
        // are left unset.
        if (AssignScheme is null || AssignScheme.VolumeBin is null || !AssignScheme.SchemeZones.Any())
            return;

        var zoneListItemsToDisplay = AssignScheme.SchemeZones.OrderBy(s => s.Zone.Position).Select(s => s)
            .Select(s => new AssignConfigurationListItem(Configuration, s))
            .ToArray();

        ZoneListItems = zoneListItemsToDisplay;
        // A zone row is flagged as in the network when its scheme zone already has at least one
        // connection.
        foreach (var cItem in ZoneListItems)
        {
            if (cItem.Zone.ZoneConnections.Any())
                cItem.IsInNetwork = true;
        }

        SelectedZoneGroup = AssignScheme.VolumeBin;
    }

    public void UpdateNetworkListItems()
    {
        // Deferred to Loaded priority so it runs after pending layout work, when the tree view's
        // child elements can be found.
        Dispatcher.BeginInvoke(DispatcherPriority.Loaded, () =>
        {
            var dragSources = treeViewNetworkList.FindChildren<AssignConfigurationNetworkDragSource>(30);

            if (dragSources is not null)
            {
                foreach (var s in dragSources)
                {
                    _ = s;
                }
            }
        });
    }

    /// <summary>
    /// Swaps the scheme to another volume bin while keeping the work on zones the two bins share.
    /// Both SelectedZoneGroup and odVolumeBin must be non-null.
    /// </summary>
    private IEnumerable<AssignConfigurationListItem> UpdateZonesAndConnections(AssignVolumeBin? odVolumeBin)
    {
        var currentZoneGroup = SelectedZoneGroup;
        var newZoneGroup = odVolumeBin;

        // Zones are matched by ID. For example, current IDs {1,2,3} and new IDs {2,3,4} keep 2 and
        // 3 (taking the new bin's objects) and remove 1; zone 4 appears only through
        // PopulateSchemeZones.
        List<AssignZone> zoneItemsToKeep = newZoneGroup.Zones.Where(z => currentZoneGroup.Zones.Select(o => o.ID).Contains(z.ID)).ToList();
        List<AssignZone> zoneItemsToRemove = currentZoneGroup.Zones.Where(z => !newZoneGroup.Zones.Select(o => o.ID).Contains(z.ID)).ToList();

        // Existing volume data is deleted before the bin is switched and the scheme zones are
        // repopulated from the new bin.
        if (AssignScheme.VolumeBin != null)
        {
            AssignScheme.DeleteSchemeVolumeData();
        }

        AssignScheme.VolumeBin = newZoneGroup;
        AssignScheme.PopulateSchemeZones();

        ZoneListItems = AssignScheme
            .SchemeZones
            .OrderBy(s => s.Zone.Position)
            .Select(s => s)
            .Select(s => new AssignConfigurationListItem(Configuration, s))
            .ToArray();

        // Zones that are no longer in the bin are removed from the configuration after the list is
        // rebuilt.
        foreach (AssignZone zone in zoneItemsToRemove)
        {
            Configuration.DeleteZone(zone);
        }

        foreach (AssignZone zone in zoneItemsToKeep)
        {
            // Each kept zone's rebuilt scheme zone is found by matching Zone, its zone and
            // connections are re-added to the configuration, and its row is marked as in the
            // network.
            Configuration.AddZoneAndConnectionsForSelectedAssignODVolumeBin(ZoneListItems.Select(z => z.Zone).FirstOrDefault(z => z.Zone == zone));

            ZoneListItems.FirstOrDefault(z => z.Zone.Zone == zone).IsInNetwork = true;
        }

        foreach (var cItem in ZoneListItems)
        {
            if (cItem.Zone.ZoneConnections.Any())
                cItem.IsInNetwork = true;
        }

        return ZoneListItems;
    }

    /// <summary>
    /// A zone selection change calls refreshSchemeZonesList.
    /// </summary>
    private void listboxSchemeZones_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        refreshSchemeZonesList();
    }

    public void refreshSchemeZonesList() { }
    #endregion --Private Methods (10)--
}
