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

        /// <summary>
        /// WPF bindings and styles call GetValue/SetValue directly and skip these CLR wrappers. Any
        /// logic added to a getter or setter here would be bypassed.
        /// </summary>
        public IEnumerable<AssignVolumeBin> AssignODVolumeBins
        {
            get { return (IEnumerable<AssignVolumeBin>)GetValue(AssignODVolumeBinsProperty); }
            set { SetValue(AssignODVolumeBinsProperty, value); }
        }


        /// <summary>
        /// The registered name must match the CLR property name exactly, or XAML bindings and
        /// setters will not resolve. The default is null until a collection is assigned.
        /// </summary>
        public static readonly DependencyProperty AssignODVolumeBinsProperty = DependencyProperty.Register("AssignODVolumeBins", typeof(IEnumerable<AssignVolumeBin>), typeof(AssignSchemeDialog));

        public bool IsSaved
        {
            get { return (bool)GetValue(IsSavedProperty); }
            set { SetValue(IsSavedProperty, value); }
        }


        public static readonly DependencyProperty IsSavedProperty = DependencyProperty.Register("IsSaved", typeof(bool), typeof(AssignSchemeDialog));

        public bool IsAssignNetworkModifyMode
        {
            get { return (bool)GetValue(IsAssignNetworkModifyModeProperty); }
            set { SetValue(IsAssignNetworkModifyModeProperty, value); }
        }


        /// <summary>
        /// This property defaults to true. The other flags in this dialog default to false.
        /// </summary>
        public static readonly DependencyProperty IsAssignNetworkModifyModeProperty = DependencyProperty.Register("IsAssignNetworkModifyMode", typeof(bool), typeof(AssignSchemeDialog), new UIPropertyMetadata(true));

        /// <summary>
        /// Zoom
        /// </summary>
        public new double Scale
        {
            get { return (double)GetValue(ScaleProperty); }
            set { SetValue(ScaleProperty, value); }
        }


        /// <summary>
        /// "new" hides the base Scale. Code typed as the base class reads and writes a different
        /// dependency property, so a value set here is not seen there, and the reverse holds too.
        /// </summary>
        public new static readonly DependencyProperty ScaleProperty = DependencyProperty.Register("Scale", typeof(double), typeof(AssignSchemeDialog));

        public string AssignNetworkName
        {
            get { return (string)GetValue(AssignNetworkNameProperty); }
            set { SetValue(AssignNetworkNameProperty, value); }
        }

        public static readonly DependencyProperty AssignNetworkNameProperty = DependencyProperty.Register("AssignNetworkName", typeof(string), typeof(AssignSchemeDialog));

        public string AssignNetworkID
        {
            get { return (string)GetValue(AssignNetworkIDProperty); }
            set { SetValue(AssignNetworkIDProperty, value); }
        }

        public static readonly DependencyProperty AssignNetworkIDProperty = DependencyProperty.Register("AssignNetworkID", typeof(string), typeof(AssignSchemeDialog));

        public string AssignNetworkTitle
        {
            get { return (string)GetValue(AssignNetworkTitleProperty); }
            set { SetValue(AssignNetworkTitleProperty, value); }
        }

        public static readonly DependencyProperty AssignNetworkTitleProperty = DependencyProperty.Register("AssignNetworkTitle", typeof(string), typeof(AssignSchemeDialog));

        public AssignVolumeBin SelectedZoneGroup
        {
            get { return (AssignVolumeBin)GetValue(SelectedZoneGroupProperty); }
            set { SetValue(SelectedZoneGroupProperty, value); }
        }

        /// <summary>
        /// The default is null, which also stands for no zone group being selected.
        /// </summary>
        public static readonly DependencyProperty SelectedZoneGroupProperty = DependencyProperty.Register("SelectedZoneGroup", typeof(AssignVolumeBin), typeof(AssignSchemeDialog));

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
        /// The callback runs on every change from any source, including bindings, styles and
        /// SetValue, not only through the Configuration setter. The cast is sound because the
        /// property is registered on this type alone. The default is null, so
        /// OnConfigurationChanged also runs when the value is cleared.
        /// </summary>
        public static readonly DependencyProperty ConfigurationProperty = DependencyProperty.Register("Configuration", typeof(AlroVex.SI.Graphics.Layout.Network.NetworkConfiguration), typeof(AssignSchemeDialog), new System.Windows.FrameworkPropertyMetadata(new PropertyChangedCallback((s, e) => ((AssignSchemeDialog)s).OnConfigurationChanged(e))));

        #endregion

        #region Commands

        /// <summary>
        /// NewZoneGroupCommand
        /// </summary>
        public static readonly RoutedUICommand NewZoneGroupCommand = new RoutedUICommand("New Zone Group", "NewZoneGroup", typeof(AssignSchemeDialog));

        /// <summary>
        /// ChangeZoneGroupCommand
        /// </summary>
        public static readonly RoutedUICommand ChangeZoneGroupCommand = new RoutedUICommand("Change Zone Group", "ChangeZoneGroup", typeof(AssignSchemeDialog));

        /// <summary>
        /// DeleteZoneGroupCommand
        /// </summary>
        public static readonly RoutedUICommand DeleteZoneGroupCommand = new RoutedUICommand("Delete Zone Group", "DeleteZoneGroup", typeof(AssignSchemeDialog));

        /// <summary>
        /// BringToFrontCommand
        /// </summary>
        public static readonly RoutedUICommand BringToFrontCommand = new RoutedUICommand("Bring To Front", "BringToFront", typeof(AssignSchemeDialog));

        /// <summary>
        /// SendToBackCommand
        /// </summary>
        public static readonly RoutedUICommand SendToBackCommand = new RoutedUICommand("Send To Back", "SendToBack", typeof(AssignSchemeDialog));

        /// <summary>
        /// Remove Zone
        /// </summary>
        public static readonly RoutedUICommand RemoveZoneCommand = new RoutedUICommand("Remove Zone", "Remove Zone", typeof(AssignSchemeDialog));

        /// <summary>
        /// SelectZoneGroupCommand
        /// </summary>
        public static readonly RoutedUICommand SelectZoneGroupCommand = new RoutedUICommand("Select Zone Group", "SelectZoneGroup", typeof(AssignSchemeDialog));

        #endregion

        #region Layout

        /// <summary>
        /// Set to this instance in InitializeComponent, so the root can be referenced like a named
        /// element. It and the fields below stay null until InitializeComponent has run.
        /// </summary>
        internal AssignSchemeDialog dialog;
        /// <summary>
        /// Routed commands raised by child controls bubble up to the CommandBindings added for
        /// these fields. Each command is handled only while its binding is registered.
        /// </summary>
        internal System.Windows.Input.CommandBinding commandBringToFront;
        internal System.Windows.Input.CommandBinding commandSendToBack;
        internal System.Windows.Input.CommandBinding commandRemoveZone;
        internal System.Windows.Input.CommandBinding commandSelectZoneGroup;
        internal System.Windows.Controls.Button btnChangeBin;
        internal System.Windows.Controls.Button btnConnectZones;
        internal System.Windows.Controls.TreeView treeViewZoneGroupList;
        internal System.Windows.Controls.ListView listboxSchemeZones;
        internal System.Windows.Controls.ScrollViewer scrollViewerConfigControl;
        /// <summary>
        /// Added to the DockPanel last with no dock set. Since LastChildFill defaults to true, it
        /// fills the space left after the side panel, the scroll viewer and the zoom slider are
        /// docked. Adding another child after it would take that fill.
        /// </summary>
        internal AlroVex.SI.UI.Controls.DropTargetContainer dropContainer;
        internal AlroVex.SI.UI.Controls.ConfigurationControl configurationControl;
        internal AlroVex.SI.UI.Controls.ZoomSlider sldZoom;

        /// <summary>
        /// Builds the dialog's controls and command bindings
        /// </summary>
        public void InitializeComponent()
        {
            dialog = this;

            commandBringToFront = new System.Windows.Input.CommandBinding(BringToFrontCommand);
            commandBringToFront.CanExecute += commandBringToFront_CanExecute;
            commandBringToFront.Executed += commandBringToFront_Executed;
            CommandBindings.Add(commandBringToFront);

            commandSendToBack = new System.Windows.Input.CommandBinding(SendToBackCommand);
            commandSendToBack.CanExecute += commandSendToBack_CanExecute;
            commandSendToBack.Executed += commandSendToBack_Executed;
            CommandBindings.Add(commandSendToBack);

            commandRemoveZone = new System.Windows.Input.CommandBinding(RemoveZoneCommand);
            commandRemoveZone.CanExecute += commandRemoveZone_CanExecute;
            commandRemoveZone.Executed += commandRemoveZone_Executed;
            CommandBindings.Add(commandRemoveZone);

            commandSelectZoneGroup = new System.Windows.Input.CommandBinding(SelectZoneGroupCommand);
            commandSelectZoneGroup.CanExecute += commandSelectZoneGroup_CanExecute;
            commandSelectZoneGroup.Executed += commandSelectZoneGroup_Executed;
            CommandBindings.Add(commandSelectZoneGroup);

            btnChangeBin = new System.Windows.Controls.Button { Content = "Change Bin" };

            btnConnectZones = new System.Windows.Controls.Button { Content = "Connect Zones" };
            btnConnectZones.Click += btnAutoConnectZones_Click;

            treeViewZoneGroupList = new System.Windows.Controls.TreeView();

            listboxSchemeZones = new System.Windows.Controls.ListView();
            listboxSchemeZones.SelectionChanged += listboxSchemeZones_SelectionChanged;

            configurationControl = new AlroVex.SI.UI.Controls.ConfigurationControl();
            scrollViewerConfigControl = new System.Windows.Controls.ScrollViewer { Content = configurationControl };

            dropContainer = new AlroVex.SI.UI.Controls.DropTargetContainer();
            sldZoom = new AlroVex.SI.UI.Controls.ZoomSlider();

            var sidePanel = new System.Windows.Controls.StackPanel();
            sidePanel.Children.Add(btnChangeBin);
            sidePanel.Children.Add(btnConnectZones);
            sidePanel.Children.Add(treeViewZoneGroupList);
            sidePanel.Children.Add(listboxSchemeZones);

            var root = new System.Windows.Controls.DockPanel();
            System.Windows.Controls.DockPanel.SetDock(sidePanel, System.Windows.Controls.Dock.Left);
            System.Windows.Controls.DockPanel.SetDock(scrollViewerConfigControl, System.Windows.Controls.Dock.Right);
            System.Windows.Controls.DockPanel.SetDock(sldZoom, System.Windows.Controls.Dock.Bottom);
            root.Children.Add(sidePanel);
            root.Children.Add(scrollViewerConfigControl);
            root.Children.Add(sldZoom);
            root.Children.Add(dropContainer);

            Content = root;
        }

        #endregion
    }
}
