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
