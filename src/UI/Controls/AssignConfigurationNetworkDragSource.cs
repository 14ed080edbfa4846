/*
 * Shows one network as a draggable row in the assign dialog's network list: an icon, its ID, its
 * name and a delete button, laid out in a four-column grid. Dependency properties carry the
 * network (DragData), the configuration whose zone connections are edited, and the in-network and
 * selection state. Changes to IsInNetwork and DragData decide whether IsSelected is two-way bound
 * to the matching AssignConfigurationNetworkListItem of the enclosing AssignSchemeDialog, and
 * whether the row may be dragged at all. Dragging goes through the DragSource base, gated by a
 * license check, and the row is recoloured while a drag runs. The delete button strips zone
 * connections from Configuration before deleting the dialog's selected network from the project.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout.AssignNetwork;
using AlroVex.SI.Graphics.Layout.Network;
using AlroVex.SI.Licensing;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Extension;
using AlroVex.SI.UI.Windows.AssignWindows;

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// Drag source for network in the Networks tab of assign
    /// </summary>
    internal class AssignConfigurationNetworkDragSource : DragSource<Network>
    {
        // Grid that holds site
        private Grid grid;

        // Site image
        private Image image;

        // Site name
        private TextBlock textBlock;

        // Grid column that network is checked or not
        private CheckBox isSelectedCheckBox;

        // Grid column that the [X] button is set to delete a network, started from v6
        private Button deleteButton;

        /// <summary>
        /// True once IsSelected has been bound to the matching network list item; it keeps the
        /// binding from being rebuilt on every later change while the row stays in the network, and
        /// is reset when IsInNetwork turns false.
        /// </summary>
        private bool hasSet;

        // Converter for site image
        private static SitetypeToImageSourceConverter imageConverter;

        // Converter for visibility
        private static BooleanToVisibilityConverter visibilityConverter;

        // Dependency properties
        public static DependencyProperty ConfigurationProperty;

        /// <summary>
        /// Its change callback only looks up the ancestor dialog; the value itself comes from the
        /// two-way binding set up in OnIsInNetworkChanged or OnDragDataChanged.
        /// </summary>
        public static DependencyProperty IsSelectedProperty;
        /// <summary>
        /// Holds a Visibility rather than a bool, so the delete button's Visibility binds to it
        /// directly; it defaults to Hidden, which keeps the button's column space reserved.
        /// </summary>
        public static DependencyProperty IsDeleteButtonVisibleProperty;
        /// <summary>
        /// Filled on Loaded from a multi-binding over IsInNetwork, IsSelected and IsMouseOver.
        /// </summary>
        public static DependencyProperty IsSelectionVisibleProperty;
        /// <summary>
        /// Its change callback drives the drag effect, opacity, delete button visibility and the
        /// IsSelected binding.
        /// </summary>
        public static DependencyProperty IsInNetworkProperty;
        /// <summary>
        /// Overrides the base DragData with a dependency property so the ID and name text blocks
        /// can bind to DragData.ID and DragData.Name.
        /// </summary>
        public static DependencyProperty DragDataProperty;

        // Drop allowed
        private DragDropEffects _DragAllowedEffects;

        /// <summary>
        /// Default constructor
        /// </summary>
        public AssignConfigurationNetworkDragSource()
        {
            Loaded += NetworkConfigurationNetworkDragSource_Loaded;

            // Starting value only; SetListItemStyle overwrites it during construction and on every
            // IsInNetwork change.
            _DragAllowedEffects = DragDropEffects.Move;

            Grid grd = new Grid
            {
                HorizontalAlignment = HorizontalAlignment.Stretch,
                Margin = new Thickness(0, 2, 0, 2)
            };
            grid = grd;

            // Add to columns
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40, GridUnitType.Pixel) });
            // The four fixed widths add up to 40 + 40 + 180 + 20 = 280 pixels per row.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40, GridUnitType.Pixel) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(180, GridUnitType.Pixel) });//start from v6, the width was adjusted to 180
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20, GridUnitType.Pixel) });

            // Background
            BindingOperations.SetBinding(
                grid, Panel.BackgroundProperty, new Binding("Background") { Source = this });

            // Column 0 - icon
            image = new Image()
            {
                MaxWidth = 19,
                MaxHeight = 19,
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(0, 0, 0, 0)
            };
            // Nearest-neighbour scaling avoids blurred edges if the small icon is resized within
            // its 19-pixel limits.
            image.SetValue(RenderOptions.BitmapScalingModeProperty, BitmapScalingMode.NearestNeighbor);
            image.Source = new BitmapImage(new Uri("pack://application:,,,/images/Network_Add_16.png"));

            Grid.SetColumn(image, 0);
            grid.Children.Add(image);

            // Column 1 - Id

            textBlock = new TextBlock
            {
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Center,
                TextTrimming = TextTrimming.CharacterEllipsis,
                Margin = new Thickness(0, 0, 0, 0)
            };
            // Bound to this control's Foreground so the white-on-highlight colours set at drag
            // start reach the text.
            BindingOperations.SetBinding(textBlock, TextBlock.TextProperty, new Binding("DragData.ID") { Source = this });
            BindingOperations.SetBinding(
                textBlock, TextBlock.ForegroundProperty, new Binding("Foreground") { Source = this });

            Grid.SetColumn(textBlock, 1);
            grid.Children.Add(textBlock);

            // Column 2 - name
            textBlock = new TextBlock
            {
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Center,
                TextTrimming = TextTrimming.CharacterEllipsis,
                Margin = new Thickness(-20, 0, 0, 0)
            };
            // The -20 left margin pulls the name 20 pixels back toward the ID column.
            BindingOperations.SetBinding(textBlock, TextBlock.TextProperty, new Binding("DragData.Name") { Source = this });
            BindingOperations.SetBinding(
                textBlock, TextBlock.ForegroundProperty, new Binding("Foreground") { Source = this });

            Grid.SetColumn(textBlock, 2);
            grid.Children.Add(textBlock);

            // Column 3 - Delete network button - start from v6
            deleteButton = new Button
            {
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Left,
                Template = TryFindResource("plainTextButtonControlTemplate") as ControlTemplate,
                FontSize = 10,
                FontWeight = FontWeights.Bold,
                Content = "[X]",//5.0.3100.1, the button changes from bar to X symbol, bigger and thicker
                Foreground = Brushes.Black
            };
            // The button's Visibility is bound below, so it can only be clicked while
            // IsDeleteButtonVisible is Visible, which OnIsInNetworkChanged sets only while
            // IsInNetwork is true.
            deleteButton.Click += NetworkDeleteButton_Click;

            BindingOperations.SetBinding(
                deleteButton, Control.VisibilityProperty, new Binding("IsDeleteButtonVisible") { Source = this });
            Grid.SetColumn(deleteButton, 3);
            grid.Children.Add(deleteButton);

            // OnIsInNetworkChanged runs next and calls SetListItemStyle, which writes
            // grid.Opacity; it must come after the grid is built. With IsInNetwork still false, it
            // takes the else branch: delete button hidden and no IsSelected binding.
            Content = grid;

            // Set visibility
            OnIsInNetworkChanged(default);

            // Drag events
            DragStart += NetworkConfigurationNetworkDragSource_DragStart;
            DragEnded += NetworkConfigurationNetworkDragSource_DragEnded;
        }

        /// <summary>
        /// Delete network from project
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NetworkDeleteButton_Click(object sender, RoutedEventArgs e)
        {
            // The control is expected to sit inside an AssignSchemeDialog, since schemeDialog is
            // used without a null check.
            AssignSchemeDialog schemeDialog = this.FindAncestor<AssignSchemeDialog>();

            // Delete all zone connections, in the source and target network
            DeleteZoneConnections(schemeDialog);
            // Zone connections are removed first, while the zone list still shows which zones are
            // in the network; the project deletion comes last.
            DeleteNetworkSitesAndConnections(schemeDialog);

            // remove from network list
            schemeDialog.Project.DeleteNetwork(schemeDialog.SelectedNetwork, AlroVex.SI.Resources.enumSIProjectEventType.Undefined);
        }

        /// <summary>
        /// Remove all zone connections, in the source and target network
        /// </summary>
        private void DeleteZoneConnections(AssignSchemeDialog ancestorDialog)
        {
            // Reads the dialog's zone list; an unset ItemsSource means there are no zones to
            // inspect.
            System.Collections.IEnumerable zoneItems = ancestorDialog.listboxSchemeZones.ItemsSource;
            if (zoneItems == null)
            {
                return;
            }

            // Get zone list items in network
            List<AssignConfigurationListItem> zonesInNetwork = new List<AssignConfigurationListItem>();
            // Each item is cast to AssignConfigurationListItem, so an item of any other type
            // throws an InvalidCastException.
            foreach (AssignConfigurationListItem zone in zoneItems)
            {
                if (zone.IsInNetwork)
                {
                    zonesInNetwork.Add(zone);
                }
            }

            // Remove zone connections in network
            foreach (AssignConfigurationListItem zone in zonesInNetwork)
            {
                // ToList copies the matches before the loop, so Remove does not change
                // ZoneConnections while it is being enumerated. For example, if two connections
                // point at zone A and zone A is in the network, both are removed. The connections
                // come from this control's Configuration property, not from the dialog.
                foreach (AssignConfigurationZoneConnection conn in Configuration.ZoneConnections
                    .Where(z => z.Zone == zone.Zone)
                    .ToList())
                {
                    Configuration.ZoneConnections.Remove(conn);
                }
            }

            return;
        }

        /// <summary>
        /// To delete network sites and connections from drawing
        /// Not use right now, because there is an issue: this function is triggered first.
        /// And the "MouseDown" event of "zone connection" or "Network connection" is triggered later
        /// which re-add the zone connection or network conection to network since the connectionsinnetwork datagrid
        /// is not updated by the change in the datagrid of sitesinnetwork. 
        /// </summary>
        /// <param name="ancestorDialog"></param>
        private void DeleteNetworkSitesAndConnections(AssignSchemeDialog ancestorDialog)
        {
            return;
        }

        protected override void BeginDrag()
        {
            // Without a license the base drag never starts, so DragStart, and with it the
            // highlight colours, never fire.
            if (!LicenseManagerSingleton.Instance.IsLicensed)
            {
                return;
            }

            base.BeginDrag();
        }

        /// <summary>
        /// Drag start
        /// </summary>
        private void NetworkConfigurationNetworkDragSource_DragStart(object sender, RoutedEventArgs e)
        {
            // The grid's Background is bound to this control's Background, so this brush shows
            // across the whole row.
            Background = new SolidColorBrush(Color.FromRgb(51, 153, 255));
            Foreground = Brushes.White;
        }

        private void NetworkConfigurationNetworkDragSource_DragEnded(object sender, RoutedEventArgs e)
        {
            // Restores the colours the row shows while idle.
            Background = Brushes.White;
            Foreground = Brushes.Black;
        }

        /// <summary>
        /// The multi-binding is set on Loaded; ZoneStatusToVisibilityValueConverter turns the three
        /// source values into a Visibility for IsSelectionVisible.
        /// </summary>
        private void NetworkConfigurationNetworkDragSource_Loaded(object sender, RoutedEventArgs e)
        {
            // binding visibility 
            MultiBinding multiBinding = new MultiBinding
            {
                Converter = new ZoneStatusToVisibilityValueConverter()
            };
            multiBinding.Bindings.Add(new Binding("IsInNetwork") { Source = this, Mode = BindingMode.OneWay });
            multiBinding.Bindings.Add(new Binding("IsSelected") { Source = this, Mode = BindingMode.OneWay });
            multiBinding.Bindings.Add(new Binding("IsMouseOver") { Source = this, Mode = BindingMode.OneWay });
            SetBinding(IsSelectionVisibleProperty, multiBinding);
        }

        public NetworkConfiguration Configuration { get => (NetworkConfiguration)GetValue(ConfigurationProperty); set => SetValue(ConfigurationProperty, value); }

        public bool IsSelected { get => (bool)GetValue(IsSelectedProperty); set => SetValue(IsSelectedProperty, value); }

        private void OnIsSelectedChanged(DependencyPropertyChangedEventArgs e)
        {
            AssignSchemeDialog schemeDialog = this.FindAncestor<AssignSchemeDialog>();
        }

        public Visibility IsDeleteButtonVisible { get => (Visibility)GetValue(IsDeleteButtonVisibleProperty); set => SetValue(IsDeleteButtonVisibleProperty, value); }

        private void OnIsDeleteButtonVisibleChanged(DependencyPropertyChangedEventArgs e)
        {
        }

        public Visibility IsSelectionVisible { get => (Visibility)GetValue(IsSelectionVisibleProperty); set => SetValue(IsSelectionVisibleProperty, value); }

        private void OnIsSelectionVisibleChanged(DependencyPropertyChangedEventArgs e)
        {
        }

        public bool IsInNetwork { get => (bool)GetValue(IsInNetworkProperty); set => SetValue(IsInNetworkProperty, value); }

        private void OnIsInNetworkChanged(DependencyPropertyChangedEventArgs e)
        {
            AssignSchemeDialog schemeDialog = this.FindAncestor<AssignSchemeDialog>();
            SetListItemStyle(schemeDialog);

            // DragData may not be set yet when IsInNetwork turns true; then no list item matches,
            // hasSet stays false, and OnDragDataChanged tries the binding again once the network
            // arrives.
            if (!hasSet && IsInNetwork)
            {
                if (schemeDialog != null)
                {
                    // The match compares the list item's Network with DragData by ==, which means
                    // reference equality unless Network overloads the operator.
                    AssignConfigurationNetworkListItem networkListItem = schemeDialog.NetworkListItems.FirstOrDefault(m => m.Network == DragData);
                    if (networkListItem != null)
                    {
                        SetBinding(IsSelectedProperty,
                            new Binding("IsSelected") { Source = networkListItem, Mode = BindingMode.TwoWay });
                        hasSet = true;
                    }
                }

                // Shown whenever IsInNetwork is true, even if no dialog or matching list item was
                // found.
                IsDeleteButtonVisible = Visibility.Visible;
            }
            else if (!IsInNetwork)
            {
                // Clear old binding
                hasSet = false;
                // Removes the two-way link, so later IsSelected changes on this row no longer
                // write back to the list item.
                BindingOperations.ClearBinding(this, IsSelectedProperty);
                IsDeleteButtonVisible = Visibility.Hidden;
            }
        }

        public void SetListItemStyle(AssignSchemeDialog schemeDialog)
        {
            // Dragging is blocked when this row is already in the network or the dialog's
            // configuration already holds a network. For example, IsInNetwork false with
            // Configuration.Network set still yields None and half opacity.
            if (IsInNetwork || (schemeDialog != null && schemeDialog.Configuration.Network != null))
            {
                _DragAllowedEffects = DragDropEffects.None;
                grid.Opacity = 0.5;
            }
            else
            {
                _DragAllowedEffects = DragDropEffects.Move;
                grid.Opacity = 1;
            }
        }

        /// <summary>
        /// Drop targets must ask for this same format string to receive the dragged network.
        /// </summary>
        protected override string DragFormat { get { return "SI10NetworkConfiguration"; } }

        public override Network DragData { get => (Network)GetValue(DragDataProperty); set => SetValue(DragDataProperty, value); }

        private void OnDragDataChanged(DependencyPropertyChangedEventArgs e)
        {
            AssignSchemeDialog schemeDialog = this.FindAncestor<AssignSchemeDialog>();

            // Repeats the binding step of OnIsInNetworkChanged, so the binding forms whichever of
            // DragData and IsInNetwork is set last; unlike that method, it leaves the style and
            // delete button alone.
            if (!hasSet && IsInNetwork)
            {
                if (schemeDialog != null)
                {
                    AssignConfigurationNetworkListItem networkListItem = schemeDialog.NetworkListItems.FirstOrDefault(m => m.Network == DragData);
                    if (networkListItem != null)
                    {
                        SetBinding(IsSelectedProperty,
                            new Binding("IsSelected") { Source = networkListItem, Mode = BindingMode.TwoWay });
                        hasSet = true;
                    }
                }
            }
            else if (!IsInNetwork)
            {
                // Clear old binding
                hasSet = false;
                BindingOperations.ClearBinding(this, IsSelectedProperty);
            }
        }

        /// <summary>
        /// Reports the value SetListItemStyle chose, so the base drag allows Move only for rows
        /// that are not yet placed and only while no network is configured.
        /// </summary>
        protected override DragDropEffects DragAllowedEffects { get { return _DragAllowedEffects; } }

        private void ShowWarningMessage(string msg)
        {
            MessageBox.Show(Application.Current.MainWindow, msg, TryFindResource("msgboxtextWarningCaption") as string, MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        // Dependency properties

        static AssignConfigurationNetworkDragSource()
        {
            imageConverter = new SitetypeToImageSourceConverter();
            visibilityConverter = new BooleanToVisibilityConverter();

            ConfigurationProperty = DependencyProperty.Register(
                nameof(Configuration), typeof(NetworkConfiguration), typeof(AssignConfigurationNetworkDragSource));

            IsSelectedProperty = DependencyProperty.Register(
                nameof(IsSelected), typeof(bool), typeof(AssignConfigurationNetworkDragSource),
                new PropertyMetadata(
                    (t, e) =>
                    {
                        ((AssignConfigurationNetworkDragSource)t).OnIsSelectedChanged(e);
                    }));
            // Visibility.Hidden is the default here; IsSelectionVisible registers no default, so
            // it starts as Visible, the enum's zero value.
            IsDeleteButtonVisibleProperty = DependencyProperty.Register(
                nameof(IsDeleteButtonVisible), typeof(Visibility), typeof(AssignConfigurationNetworkDragSource),
                new PropertyMetadata(Visibility.Hidden, (t, e) => { ((AssignConfigurationNetworkDragSource)t).OnIsDeleteButtonVisibleChanged(e); }));
            IsSelectionVisibleProperty = DependencyProperty.Register(
                nameof(IsSelectionVisible), typeof(Visibility), typeof(AssignConfigurationNetworkDragSource),
                new PropertyMetadata(
                    (t, e) =>
                    {
                        ((AssignConfigurationNetworkDragSource)t).OnIsSelectionVisibleChanged(e);
                    }));
            // Property-changed callbacks fire only on a real value change, so setting IsInNetwork
            // to false while it is already false does not rerun the handler.
            IsInNetworkProperty = DependencyProperty.Register(
                nameof(IsInNetwork), typeof(bool), typeof(AssignConfigurationNetworkDragSource),
                new PropertyMetadata(
                    (t, e) =>
                    {
                        ((AssignConfigurationNetworkDragSource)t).OnIsInNetworkChanged(e);
                    }));
            DragDataProperty = DependencyProperty.Register(
                nameof(DragData), typeof(Network), typeof(AssignConfigurationNetworkDragSource),
                new PropertyMetadata(
                    (t, e) =>
                    {
                        ((AssignConfigurationNetworkDragSource)t).OnDragDataChanged(e);
                    }));
        }
    }
}
