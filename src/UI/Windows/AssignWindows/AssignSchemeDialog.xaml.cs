/*
 * Code-behind for a WPF dialog, derived from MasterAssignBasedDialog, where an assign scheme is
 * edited by choosing a zone group, zones and networks. Dependency properties hold the saved flag,
 * the modify mode, the scale and the assign network's name, ID and title, so XAML bindings and
 * code share one stored value. Routed commands give the zone-group actions their identities. The
 * constructor prepares the window and listens for drag start and end events from Site drag
 * sources. Zone and network list items are built from AssignScheme, Configuration and Project in
 * position order, and OverrideProcessCheck decides from sites and the selected zone group whether
 * processing may go ahead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using static AlroVex.SI.Resources.SIResourceManager;
using static AlroVex.SI.UI.Classes.UserSettingsManager;

namespace AlroVex.SI.UI.Windows.AssignWindows
{
    /// <summary>
    /// Interaction logic for AssignSchemeDialog.xaml
    /// </summary>
    public partial class AssignSchemeDialog : MasterAssignBasedDialog
    {
        #region Properties

        #region Assign OD Volume Bin

        #endregion

        #region Is Saved

        /// <summary>
        /// Starts as false; the IsSaved wrapper below only forwards to GetValue and SetValue, so a
        /// binding and code see the same value.
        /// </summary>
        public static DependencyProperty IsSavedProperty =
            DependencyProperty.Register("IsSaved", typeof(bool), typeof(AssignSchemeDialog),
                new FrameworkPropertyMetadata(false));

        // ReSharper disable once UnusedMember.Global
        public bool IsSaved
        {
            get => (bool)GetValue(IsSavedProperty);
            set => SetValue(IsSavedProperty, value);
        }

        #endregion

        #region Modify Mode

        /// <summary>
        /// Registered with true as its default, so a new dialog is in modify mode until a caller or
        /// binding sets it to false.
        /// </summary>
        public static DependencyProperty IsAssignNetworkModifyModeProperty =
            DependencyProperty.Register("IsAssignNetworkModifyMode", typeof(bool), typeof(AssignSchemeDialog),
                new FrameworkPropertyMetadata(true));

        public bool IsAssignNetworkModifyMode
        {
            get => (bool)GetValue(IsAssignNetworkModifyModeProperty);
            set => SetValue(IsAssignNetworkModifyModeProperty, value);
        }

        #endregion

        #region Scale

        /// <summary>
        /// Defaults to 1, and the constructor also sets 1.0 explicitly.
        /// </summary>
        public static DependencyProperty ScaleProperty =
            DependencyProperty.Register("Scale", typeof(double), typeof(AssignSchemeDialog), new FrameworkPropertyMetadata(1d));

        // ReSharper disable once MemberCanBePrivate.Global
        public double Scale
        {
            get => (double)GetValue(ScaleProperty);
            set => SetValue(ScaleProperty, value);
        }

        #endregion

        #region Network

        /// <summary>
        /// The name starts as an empty string, while the ID and title below start as "??" until
        /// they are assigned.
        /// </summary>
        public static DependencyProperty AssignNetworkNameProperty =
            DependencyProperty.Register("AssignNetworkName", typeof(string), typeof(AssignSchemeDialog),
                new FrameworkPropertyMetadata(""));

        public string AssignNetworkName
        {
            get => (string)GetValue(AssignNetworkNameProperty);
            set => SetValue(AssignNetworkNameProperty, value);
        }

        #region ID

        public static DependencyProperty AssignNetworkIDProperty =
            DependencyProperty.Register("AssignNetworkID", typeof(string), typeof(AssignSchemeDialog),
                new FrameworkPropertyMetadata("??"));

        // ReSharper disable once MemberCanBePrivate.Global
        public string AssignNetworkID
        {
            get => (string)GetValue(AssignNetworkIDProperty);
            set => SetValue(AssignNetworkIDProperty, value);
        }

        #endregion

        #region TITLE

        public static DependencyProperty AssignNetworkTitleProperty =
            DependencyProperty.Register("AssignNetworkTitle", typeof(string), typeof(AssignSchemeDialog),
                new FrameworkPropertyMetadata("??"));

        // ReSharper disable once MemberCanBePrivate.Global
        public string AssignNetworkTitle
        {
            get => (string)GetValue(AssignNetworkTitleProperty);
            set => SetValue(AssignNetworkTitleProperty, value);
        }

        #endregion

        #endregion

        #region Zone Group

        /// <summary>
        /// These seven commands carry only display text, a name and this owner type; what each one
        /// does comes from the command bindings that handle them.
        /// </summary>
        public static readonly RoutedUICommand NewZoneGroupCommand =
            new RoutedUICommand("New Zone Group", "NewZoneGroup", typeof(AssignSchemeDialog));

        public static readonly RoutedUICommand ChangeZoneGroupCommand =
            new RoutedUICommand("Change Zone Group", "ChangeZoneGroup", typeof(AssignSchemeDialog));

        public static readonly RoutedUICommand DeleteZoneGroupCommand =
            new RoutedUICommand("Delete Zone Group", "DeleteZoneGroup", typeof(AssignSchemeDialog));

        public static readonly RoutedUICommand BringToFrontCommand =
            new RoutedUICommand("Bring To Front", "BringToFront", typeof(AssignSchemeDialog));

        public static readonly RoutedUICommand SendToBackCommand =
            new RoutedUICommand("Send To Back", "SendToBack", typeof(AssignSchemeDialog));

        public static readonly RoutedUICommand RemoveZoneCommand =
            new RoutedUICommand("Remove Zone", "RemoveZone", typeof(AssignSchemeDialog));

        public static readonly RoutedUICommand SelectZoneGroupCommand =
            new RoutedUICommand("Select Zone Group", "SelectZoneGroup", typeof(AssignSchemeDialog));

        /// <summary>
        /// Holds the chosen AssignVolumeBin and is null by default; OverrideProcessCheck treats
        /// null as not ready to process.
        /// </summary>
        public static DependencyProperty SelectedZoneGroupProperty =
            DependencyProperty.Register("SelectedZoneGroup", typeof(AssignVolumeBin), typeof(AssignSchemeDialog),
                new FrameworkPropertyMetadata(null));

        private bool _isZoneGroupModified;

        public AssignVolumeBin SelectedZoneGroup
        {
            get => (AssignVolumeBin)GetValue(SelectedZoneGroupProperty);
            set => SetValue(SelectedZoneGroupProperty, value);
        }

        #endregion

        #region Items

        #endregion

        #region Configuration

        #endregion

        #endregion

        #region Constructors

        /// <summary>
        /// Builds the XAML tree first, because the later steps act on the window that
        /// InitializeComponent creates.
        /// </summary>
        public AssignSchemeDialog()
        {
            InitializeComponent();

            Scale = 1.0;

            WindowState = WindowState.Normal;

            // ZIndexHelper is reached through a static Instance, so this assignment changes the
            // value for every user of that instance, not only for this dialog.
            ZIndexHelper.Instance.ZIndex = 5000;

            // The drags of sites within the dialog tell its drop container when they start and end.
            AddHandler(DragSource<Site>.DragStartedEvent, new RoutedEventHandler(DragSource_DragStarted));
            AddHandler(DragSource<Site>.DragEndedEvent, new RoutedEventHandler(DragSource_DragEnded));
        }

        #endregion
        
        #region Methods

        #region SetWindowLong

        /// <summary>
        /// Win32 imports from user32 that write and read a window's long value at a given index
        /// through its handle; SetWindowLong returns the previous value.
        /// </summary>
        [DllImport("user32.dll")]
        internal static extern int SetWindowLong(IntPtr hwnd, int index, int value);

        [DllImport("user32.dll")]
        internal static extern int GetWindowLong(IntPtr hwnd, int index);

        #endregion

        #region Overrides

        /// <summary>
        /// Base handling runs first, then NameChanged is detached from the previously selected
        /// network so it no longer calls into this dialog. For example, a change from network A to
        /// B removes the handler from A; on the first selection OldValue is null and nothing is
        /// detached.
        /// </summary>
        protected override void SelectedNetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SelectedNetworkPropertyChanged(args);
            Network network = (Network)args.OldValue;
            if (network != null)
                network.NameChanged -= Network_NameChanged;
        }

        /// <summary>
        /// An empty site collection returns false whatever the selection; otherwise the result
        /// depends only on a zone group being chosen. For example, with three sites and
        /// SelectedZoneGroup null the result is false.
        /// </summary>
        internal override bool OverrideProcessCheck()
        {
            if (!Configuration.Sites.Any())
            {
                return false;
            }

            return SelectedZoneGroup != null;
        }

        #region Events raising

        #endregion

        #endregion

        #region Space "Zones"

        /// <summary>
        /// Rebuilds ZoneListItems by sorting the scheme's zones on Zone.Position and wrapping each
        /// zone with Configuration. Items whose zone IsInAssignNetwork get IsInNetwork set to true,
        /// and the rest keep whatever value the item constructor gives them.
        /// </summary>
        private void InitialiseSelectedAssignVolumeBinAndListItems() 
        {
            #region Zone

            ZoneListItems = AssignScheme.SchemeZones.OrderBy(z => z.Zone.Position).Select(s => new AssignConfigurationListItem(Configuration, s)).ToArray();

            foreach (AssignConfigurationListItem item in ZoneListItems)
            {
                if (!item.Zone.IsInAssignNetwork) continue;

                item.IsInNetwork = true;
            }

            #endregion
        }

        #endregion

        #region Space "Tabs"

        /// <summary>
        /// Club Network
        /// </summary>
        private void InitialiseNetworkListItems()
        {
            // True when the model found through the user's Model_signature setting has a
            // ModelNetwork; this flag decides whether model networks are hidden when no network is
            // selected.
            bool model = SIResourceManager.GetModel(UserOptions.Model_signature).ModelNetwork != null;

            // Every branch sorts by folder position and then by network position, and only the
            // filters differ. With no selection and a model network present, model networks are
            // left out and toggle buttons are enabled. With no selection and no model network,
            // every network is listed with default items. With a selection, model networks are
            // left out except the selected one. For example, if B is in folder 0 at position 0, A
            // is in folder 0 at position 1, and M is a model network that is currently selected,
            // the list is B, A, M, assuming M's folder comes after folder 0.
            NetworkListItems = SelectedNetwork switch
            {
                null => model switch
                {
                    true => Project.AllNetworks
                        .Where(s => !s.IsModelNetwork)
                        .OrderBy(s => s.NetworkFolder.Position).ThenBy(s => s.Position)
                        .Select(s => new AssignConfigurationNetworkListItem(Configuration, s)
                        {
                            IsToggleButtonEnabled = true,
                        })
                        .ToArray(),
                    false => Project.AllNetworks
                        .OrderBy(s => s.NetworkFolder.Position).ThenBy(s => s.Position)
                        .Select(s => new AssignConfigurationNetworkListItem(Configuration, s))
                        .ToArray(),
                },
                _ => Project.AllNetworks
                    .Where(s => !s.IsModelNetwork || s == SelectedNetwork)
                    .OrderBy(s => s.NetworkFolder.Position).ThenBy(s => s.Position)
                    .Select(s => new AssignConfigurationNetworkListItem(Configuration, s))
                    .ToArray(),
            }; 
        }

        #endregion

        #endregion
    }
}
