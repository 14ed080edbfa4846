/*
 * Renders one subnetwork as a draggable row in a configuration list, with a type icon, the name, a
 * selection check box and a delete button, each bound back to this control's own dependency
 * properties. IsInNetwork and IsAllowedInConfiguration decide through SetListItemStyle whether the
 * row offers a Move drag at full opacity or is dimmed with no drag effect. Once loaded, the row
 * ties IsSelected to its enclosing ListBoxItem and derives check box and delete button visibility
 * through converters. While the row is not in the network, UpdateIsSelectedProperty can bind
 * IsSelected one way to the matching entry of the enclosing
 * AddSubnetworkToNetworkConfigurationDialog. Selection changes and delete clicks are passed on to
 * that dialog, and BeginDrag hands over to the base class only when the license manager reports a
 * license.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;
using Microsoft.Win32;
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout;
using AlroVex.SI.Graphics.Layout.Network;
using AlroVex.SI.Licensing;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Extension;
using AlroVex.SI.UI.Windows;
using AlroVex.SI.UI.Windows.NetworkWindows;

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// Representation of a subnetwork in a network configuration list
    /// </summary>
    internal class NetworkConfigurationSubnetworkDragSource : DragSource<SI.Data.Network>
    {
        /// <summary>
        /// The constructor builds these child elements once. The grid is kept as a field because
        /// SetListItemStyle dims the whole row by changing its Opacity.
        /// </summary>
        Grid grid;
        Image image;
        TextBlock textBlock;
        CheckBox isSelectedCheckBox;
        Button deleteButton;

        /// <summary>
        /// True while IsSelected carries the one-way binding placed by UpdateIsSelectedProperty, so
        /// the next call knows to clear it before binding again.
        /// </summary>
        bool hasSet = false;
        static readonly BooleanToVisibilityConverter visibilityConverter = new BooleanToVisibilityConverter();


        #region dependency Properties

        /// <summary>
        /// Has no change callback, so a new Configuration only matters when the delete button reads
        /// it on click.
        /// </summary>
        public static DependencyProperty ConfigurationProperty = DependencyProperty.Register("Configuration", typeof(NetworkConfiguration), typeof(NetworkConfigurationSubnetworkDragSource),
            null);

        /// <summary>
        /// Each change restyles the row. Unless the dialog suppresses it, each change also asks the
        /// dialog's configuration control to refresh its selection.
        /// </summary>
        public static DependencyProperty IsSelectedProperty = DependencyProperty.Register("IsSelected", typeof(bool), typeof(NetworkConfigurationSubnetworkDragSource),
            new PropertyMetadata(
                (t, e) => ((NetworkConfigurationSubnetworkDragSource)t).OnIsSelectedChanged(e)));

        /// <summary>
        /// A change restyles the row and rebinds IsSelected. A value of true leaves the row dimmed
        /// and not draggable.
        /// </summary>
        public static DependencyProperty IsInNetworkProperty = DependencyProperty.Register("IsInNetwork", typeof(bool), typeof(NetworkConfigurationSubnetworkDragSource),
            new PropertyMetadata(
                (t, e) => ((NetworkConfigurationSubnetworkDragSource)t).OnIsInNetworkChanged(e)));

        public static DependencyProperty IsAllowedInConfigurationProperty = DependencyProperty.Register("IsAllowedInConfiguration", typeof(bool), typeof(NetworkConfigurationSubnetworkDragSource),
            new PropertyMetadata(
                (t, e) => ((NetworkConfigurationSubnetworkDragSource)t).OnIsAllowedInConfigurationChanged(e)));

        /// <summary>
        /// Typed as Visibility rather than bool, so the delete button can bind its Visibility
        /// straight to it. The value comes from the converter binding set in the Loaded handler.
        /// </summary>
        public static DependencyProperty IsDeleteButtonVisibleProperty = DependencyProperty.Register("IsDeleteButtonVisible", typeof(Visibility), typeof(NetworkConfigurationSubnetworkDragSource),
            new PropertyMetadata(
                (t, e) => ((NetworkConfigurationSubnetworkDragSource)t).OnIsDeleteButtonVisibleChanged(e)));

        /// <summary>
        /// Drives the check box's Visibility directly. The Loaded handler fills it from a
        /// multi-binding converter.
        /// </summary>
        public static DependencyProperty IsSelectionVisibleProperty = DependencyProperty.Register("IsSelectionVisible", typeof(Visibility), typeof(NetworkConfigurationSubnetworkDragSource),
            new PropertyMetadata(
                (t, e) => ((NetworkConfigurationSubnetworkDragSource)t).OnIsSelectionVisibleChanged(e)));

        /// <summary>
        /// The subnetwork this row shows. Changing it rebinds selection to the matching dialog
        /// entry and reloads the type icon.
        /// </summary>
        public static DependencyProperty DragDataProperty = DependencyProperty.Register("DragData", typeof(SI.Data.Network), typeof(NetworkConfigurationSubnetworkDragSource),
            new PropertyMetadata(
                (t, e) => ((NetworkConfigurationSubnetworkDragSource)t).OnDragDataChanged(e)));



        #endregion

        /// <summary>
        /// The effect returned through DragAllowedEffects. SetListItemStyle switches it between
        /// Move and None.
        /// </summary>
        DragDropEffects _DragAllowedEffects = DragDropEffects.Move;

        public NetworkConfigurationSubnetworkDragSource()
        {
            this.Loaded += NetworkConfigurationNetworkDragSource_Loaded;

            // Four columns: a 19 px icon, the name filling the remaining width, a 20 px check box
            // and a 20 px delete button.
            grid = new Grid
            {
                HorizontalAlignment = HorizontalAlignment.Stretch,
                Margin = new Thickness(0, 2, 0, 2)
            };

            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(19, GridUnitType.Pixel) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20, GridUnitType.Pixel) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20, GridUnitType.Pixel) });

            // The grid paints the control's own Background, so the colours set when a drag starts
            // and ends cover the whole row.
            Binding backgroundBinding = new Binding("Background");
            backgroundBinding.Source = this;
            BindingOperations.SetBinding(grid, Panel.BackgroundProperty, backgroundBinding);

            image = new Image
            {
                MaxWidth = 19,
                MaxHeight = 19,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(0, 0, 0, 0),
                Stretch = Stretch.None
            };
            // Stretch None draws the icon at its own size while MaxWidth and MaxHeight hold the
            // element to the 19 px column. NearestNeighbor avoids smoothing when the bitmap is
            // scaled.
            image.SetValue(RenderOptions.BitmapScalingModeProperty, BitmapScalingMode.NearestNeighbor);

            Binding imageSourceBinding = new Binding("NetworkTypeIcon");
            imageSourceBinding.Source = this;
            BindingOperations.SetBinding(image, Image.SourceProperty, imageSourceBinding);

            Grid.SetColumn(image, 0);
            grid.Children.Add(image);


            textBlock = new TextBlock
            {
                VerticalAlignment = VerticalAlignment.Center,
                TextTrimming = TextTrimming.CharacterEllipsis,
                Margin = new Thickness(4, 0, 0, 0)
            };

            // Uses a path through DragData, so the text follows whenever DragData is replaced.
            Binding textBlockTextBinding = new Binding("DragData.Name");
            textBlockTextBinding.Source = this;
            BindingOperations.SetBinding(textBlock, TextBlock.TextProperty, textBlockTextBinding);

            Binding textBlockForegroundBinding = new Binding("Foreground");
            textBlockForegroundBinding.Source = this;
            BindingOperations.SetBinding(textBlock, TextBlock.ForegroundProperty, textBlockForegroundBinding);

            Grid.SetColumn(textBlock, 1);
            grid.Children.Add(textBlock);


            // The style is looked up while the control has no parent yet, so only resources
            // reachable from the application can match. A miss yields null and leaves the default
            // check box style.
            isSelectedCheckBox = new CheckBox
            {
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Left,
                Style = (TryFindResource("DefaultCheckBoxThin") as Style)
            };

            // IsChecked binds two-way by default, so ticking the box writes IsSelected on this
            // control.
            Binding isSelectedBinding = new Binding("IsSelected");
            isSelectedBinding.Source = this;
            BindingOperations.SetBinding(isSelectedCheckBox, ToggleButton.IsCheckedProperty, isSelectedBinding);

            Binding isSelectedVisibleBinding = new Binding("IsSelectionVisible");
            isSelectedVisibleBinding.Source = this;
            BindingOperations.SetBinding(isSelectedCheckBox, UIElement.VisibilityProperty, isSelectedVisibleBinding);

            Grid.SetColumn(isSelectedCheckBox, 2);
            grid.Children.Add(isSelectedCheckBox);


            deleteButton = new Button
            {
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Left,
                Template = (TryFindResource("plainTextButtonControlTemplate") as ControlTemplate),
                FontSize = 10,
                FontWeight = FontWeights.Bold,
                Content = "[X]",
                Foreground = Brushes.Black
            };

            deleteButton.Click += SubNetworkDeleteButton_Click;

            Binding deleteButtonVisibleBinding = new Binding("IsDeleteButtonVisible");
            deleteButtonVisibleBinding.Source = this;
            BindingOperations.SetBinding(deleteButton, UIElement.VisibilityProperty, deleteButtonVisibleBinding);

            Grid.SetColumn(deleteButton, 3);
            grid.Children.Add(deleteButton);


            this.Content = grid;

            // Runs before any value is set, so both properties read false and the row starts
            // dimmed with DragDropEffects.None; the default event args are never read.
            // UpdateIsSelectedProperty finds no dialog yet and binds nothing.
            OnIsInNetworkChanged(default(DependencyPropertyChangedEventArgs));
            OnIsAllowedInConfigurationChanged(default(DependencyPropertyChangedEventArgs));

            this.DragStart += NetworkConfigurationNetworkDragSource_DragStart;
            this.DragEnded += NetworkConfigurationNetworkDragSource_DragEnded;
        }

        /// <summary>
        /// Checks the license manager's IsLicensed value. When it is false, the call returns
        /// without starting a drag.
        /// </summary>
        protected override void BeginDrag()
        {
            if ((bool)LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.IsLicensedProperty))
                base.BeginDrag();
        }

        private void NetworkConfigurationNetworkDragSource_DragStart(object sender, RoutedEventArgs e)
        {
            // Highlight colours while dragging. They reach the row through the grid's Background
            // binding and the text's Foreground binding.
            Background = new SolidColorBrush(Color.FromRgb(0x33, 0x99, 0xff));
            Foreground = Brushes.White;
        }

        private void NetworkConfigurationNetworkDragSource_DragEnded(object sender, RoutedEventArgs e)
        {
            // Restores fixed white and black, not any colours the row had before the drag.
            Background = Brushes.White;
            Foreground = Brushes.Black;
        }


        private void NetworkConfigurationNetworkDragSource_Loaded(object sender, RoutedEventArgs e)
        {
            // The nearest ListBoxItem above this control. SetBinding replaces whatever binding
            // IsSelected had, including one placed by UpdateIsSelectedProperty, and leaves hasSet
            // unchanged.
            var lbi = this.FindAncestor<ListBoxItem>();

            SetBinding(IsSelectedProperty, new Binding("IsSelected")
            {
                Source = lbi
            });

            // The converter combines IsInNetwork, IsSelected and IsMouseOver. Because hover is an
            // input, the check box visibility is recomputed as the pointer enters and leaves the
            // row.
            var bind = new MultiBinding();
            bind.Converter = new ZoneStatusToVisibilityValueConverter();
            bind.Bindings.Add(new Binding("IsInNetwork") { Mode = BindingMode.OneWay, Source = this });
            bind.Bindings.Add(new Binding("IsSelected") { Mode = BindingMode.OneWay, Source = this });
            bind.Bindings.Add(new Binding("IsMouseOver") { Mode = BindingMode.OneWay, Source = this });

            SetBinding(IsSelectionVisibleProperty, bind);

            // No Source is given, so the path IsInNetwork resolves against this control's
            // DataContext, not against its own IsInNetwork property.
            var deleteBinding = new Binding("IsInNetwork")
            {
                Converter = new ZoneStatusToDeleteButtonVisibilityValueConverter(),
                Mode = BindingMode.OneWay
            };

            SetBinding(IsDeleteButtonVisibleProperty, deleteBinding);
        }       


        private void SubNetworkDeleteButton_Click(object sender, RoutedEventArgs e)
        {
            // Nothing is removed unless the row sits inside the dialog and Configuration holds an
            // entry whose Network is this DragData. A null Configuration or Subnetworks also ends
            // in a silent return.
            var subnetworkDialog = this.FindAncestor<AddSubnetworkToNetworkConfigurationDialog>();
            var toDelete = Configuration?.Subnetworks?.FirstOrDefault(z => z.Network == DragData);

            if (subnetworkDialog == null || toDelete == null) return;
            subnetworkDialog.RemoveSubnetworkFromNetwork(toDelete);
            subnetworkDialog.refreshSubNetworksList(toDelete, false);
        }



        public NetworkConfiguration Configuration
        {
            get => (NetworkConfiguration)GetValue(ConfigurationProperty);
            set => SetValue(ConfigurationProperty, value);
        }

        public bool IsSelected
        {
            get => (bool)GetValue(IsSelectedProperty);
            set => SetValue(IsSelectedProperty, value);
        }

        private void OnIsSelectedChanged(DependencyPropertyChangedEventArgs e)
        {
            SetListItemStyle();
            var subnetworkDialog = this.FindAncestor<AddSubnetworkToNetworkConfigurationDialog>();

            // The dialog's DisableRefreshSelection flag suppresses the refresh. Without a dialog
            // ancestor the change stays local to the row.
            if (subnetworkDialog != null && !subnetworkDialog.DisableRefreshSelection)
            {
                subnetworkDialog.configurationControl.refreshSelection(true, false);
            }
        }

        public bool IsInNetwork
        {
            get => (bool)GetValue(IsInNetworkProperty);
            set => SetValue(IsInNetworkProperty, value);
        }

        private void OnIsInNetworkChanged(DependencyPropertyChangedEventArgs e)
        {
            SetListItemStyle();
            UpdateIsSelectedProperty();
        }

        /// <summary>
        /// First drops the binding this method placed last time. Then, only for a row not in the
        /// network, it binds IsSelected one way to the dialog entry whose Subnetwork equals
        /// DragData. Example: DragData changes while IsInNetwork is false, so the old entry's
        /// binding is cleared and the new entry's IsSelected now drives the check box.
        /// </summary>
        private void UpdateIsSelectedProperty()
        {
            if (hasSet)
            {
                hasSet = false;
                BindingOperations.ClearBinding(this, IsSelectedProperty);
            }

            if (IsInNetwork)
                return;

            // Reached only while the item is not in the network; outside the dialog (as while it
            // is built) there is no list entry to bind to.
            var listItem2 = this.FindAncestor<AddSubnetworkToNetworkConfigurationDialog>()?.SubNetworkListItems?.FirstOrDefault(z => z.Subnetwork == DragData);
            if (listItem2 == null) return;

            // OneWay means a change on the row does not write back to the dialog's list entry.
            SetBinding(IsSelectedProperty, new Binding("IsSelected")
            {
                Mode = BindingMode.OneWay,
                Source = listItem2
            });

            hasSet = true;
        }

        /// <summary>
        /// Is this node allowed to be added to a network configuration?
        /// </summary>
        public bool IsAllowedInConfiguration
        {
            get => (bool)GetValue(IsAllowedInConfigurationProperty);
            set => SetValue(IsAllowedInConfigurationProperty, value);
        }

        private void OnIsAllowedInConfigurationChanged(DependencyPropertyChangedEventArgs e)
        {
            SetListItemStyle();
        }

        public Visibility IsDeleteButtonVisible
        {
            get => (Visibility)GetValue(IsDeleteButtonVisibleProperty);
            set => SetValue(IsDeleteButtonVisibleProperty, value);
        }

        private void OnIsDeleteButtonVisibleChanged(DependencyPropertyChangedEventArgs e)
        {
        }

        public Visibility IsSelectionVisible
        {
            get => (Visibility)GetValue(IsSelectionVisibleProperty);
            set => SetValue(IsSelectionVisibleProperty, value);
        }

        private void OnIsSelectionVisibleChanged(DependencyPropertyChangedEventArgs e)
        {
        }

        private void SetListItemStyle()
        {
            // Worked cases: allowed true and in network false gives Move at opacity 1. Allowed
            // true with in network true, or allowed false, gives None at opacity 0.5.
            if (IsAllowedInConfiguration && !IsInNetwork)
            {
                _DragAllowedEffects = DragDropEffects.Move;
                grid.Opacity = 1;
            }
            else
            {
                _DragAllowedEffects = DragDropEffects.None;
                grid.Opacity = 0.5;
            }
        }


        /// <summary>
        /// A fixed format key handed to the drag base class for the dragged Network. Every row uses
        /// the same string.
        /// </summary>
        protected override string DragFormat => "SI10NetworkConfiguration";

        public override SI.Data.Network DragData
        {
            get => (SI.Data.Network)GetValue(DragDataProperty);
            set => SetValue(DragDataProperty, value);
        }

        private void OnDragDataChanged(DependencyPropertyChangedEventArgs e)
        {
            UpdateIsSelectedProperty();
            // A null DragData clears the icon instead of asking SvgHelper for one.
            NetworkTypeIcon = DragData == null
                ? null
                : GUIResources.Classes.SvgHelper.GetNetworkTypeIcon(DragData.NetworkType);
        }

        /// <summary>
        /// Returns whatever SetListItemStyle chose last.
        /// </summary>
        protected override DragDropEffects DragAllowedEffects => _DragAllowedEffects;


        /// <summary>
        /// Shows a modal warning owned by the main window. The caption comes from the
        /// msgboxtextWarningCaption resource and is null if that resource is missing.
        /// </summary>
        void ShowWarningMessage(string msg)
        {
            MessageBox.Show(
                Application.Current.MainWindow, msg, TryFindResource("msgboxtextWarningCaption") as string,
                MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        /// <summary>
        /// Set from OnDragDataChanged and shown by the image bound in the constructor.
        /// </summary>
        public ImageSource NetworkTypeIcon
        {
            get { return (ImageSource)GetValue(NetworkTypeIconProperty); }
            set { SetValue(NetworkTypeIconProperty, value); }
        }

        // Using a DependencyProperty as the backing store for NetworkTypeIcon.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty NetworkTypeIconProperty =
            DependencyProperty.Register("NetworkTypeIcon", typeof(ImageSource), typeof(NetworkConfigurationSubnetworkDragSource), new PropertyMetadata(null));
    }
}
