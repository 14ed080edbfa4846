/*
 * Shows a Site as a draggable row with a type icon and its name, and decides whether that row may
 * be dragged. State lives in dependency properties. Changing DragData recomputes SiteTypeIcon.
 * Changing IsInNetwork, IsAllowedInConfiguration or IsSelected re-runs SetListItemStyle, which
 * sets both the grid opacity and the DragDropEffects reported through DragAllowedEffects. Drag
 * start and end swap the control's background and foreground brushes, which the grid and text pick
 * up by binding, and no drag begins while the license manager reports no license.
 */
using AlroVex.GUIResources.Classes;
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout.Network;
using AlroVex.SI.Licensing;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Extension;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace AlroVex.SI.UI.Controls
{
    internal class NetworkConfigurationSiteDragSource : DragSource<Site>
    {
        /// <summary>
        /// Visual parts built once in the constructor and kept so SetListItemStyle can change the
        /// grid's opacity.
        /// </summary>
        private Grid grid;
        private Image image;
        private TextBlock textBlock;

        private static SitetypeToImageSourceConverter imageConverter = new SitetypeToImageSourceConverter();
        private static BooleanToVisibilityConverter visibilityConverter = new BooleanToVisibilityConverter();

        /// <summary>
        /// Configuration has no change callback, so setting it does not restyle the row.
        /// </summary>
        public static new DependencyProperty ConfigurationProperty = DependencyProperty.Register("Configuration", typeof(NetworkConfiguration), typeof(NetworkConfigurationSiteDragSource), null);
        /// <summary>
        /// The IsSelected, IsInNetwork and IsAllowedInConfiguration callbacks all lead to
        /// SetListItemStyle.
        /// </summary>
        public static new DependencyProperty IsSelectedProperty = DependencyProperty.Register("IsSelected", typeof(bool), typeof(NetworkConfigurationSiteDragSource), new PropertyMetadata((t, e) => ((NetworkConfigurationSiteDragSource)t).OnIsSelectedChanged(e)));
        public static new DependencyProperty IsInNetworkProperty = DependencyProperty.Register("IsInNetwork", typeof(bool), typeof(NetworkConfigurationSiteDragSource), new PropertyMetadata((t, e) => ((NetworkConfigurationSiteDragSource)t).OnIsInNetworkChanged(e)));
        public static new DependencyProperty IsAllowedInConfigurationProperty = DependencyProperty.Register("IsAllowedInConfiguration", typeof(bool), typeof(NetworkConfigurationSiteDragSource), new PropertyMetadata((t, e) => ((NetworkConfigurationSiteDragSource)t).OnIsAllowedInConfigurationChanged(e)));
        public static new DependencyProperty DragDataProperty = DependencyProperty.Register("DragData", typeof(Site), typeof(NetworkConfigurationSiteDragSource), new PropertyMetadata((t, e) => ((NetworkConfigurationSiteDragSource)t).OnDragDataChanged(e)));
        /// <summary>
        /// Written by OnDragDataChanged; the image's Source binds to it.
        /// </summary>
        public static new DependencyProperty SiteTypeIconProperty = DependencyProperty.Register("SiteTypeIcon", typeof(ImageSource), typeof(NetworkConfigurationSiteDragSource));

        /// <summary>
        /// Starts as Move but is overwritten by the style pass at the end of the constructor.
        /// </summary>
        private DragDropEffects _DragAllowedEffects;

        public NetworkConfigurationSiteDragSource() : base()
        {
            Loaded += NetworkConfigurationSiteDragSource_Loaded;

            _DragAllowedEffects = DragDropEffects.Move;

            grid = new Grid() { HorizontalAlignment = HorizontalAlignment.Stretch, Margin = new Thickness(0, 2, 0, 2) };
            grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(19, GridUnitType.Pixel) });
            grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
            // Binding the grid's Background to the control's own Background lets the drag start
            // and end handlers recolor the whole row.
            grid.SetBinding(BackgroundProperty, new Binding("Background") { Source = this });

            image = new Image() { MaxWidth = 19, MaxHeight = 19, HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(0, 0, 0, 0) };
            // Nearest-neighbor scaling keeps the icon's pixels hard-edged when it is shrunk into
            // the 19-pixel column.
            image.SetValue(System.Windows.Media.RenderOptions.BitmapScalingModeProperty, System.Windows.Media.BitmapScalingMode.NearestNeighbor);
            image.SetBinding(Image.SourceProperty, new Binding("SiteTypeIcon") { Source = this });
            Grid.SetColumn(image, 0);
            grid.Children.Add(image);

            textBlock = new TextBlock() { VerticalAlignment = VerticalAlignment.Center, TextTrimming = TextTrimming.CharacterEllipsis, Margin = new Thickness(4, 0, 0, 0) };
            // While DragData is null this path resolves to no value, so the row shows no name.
            textBlock.SetBinding(TextBlock.TextProperty, new Binding("DragData.Name") { Source = this });
            textBlock.SetBinding(TextBlock.ForegroundProperty, new Binding("Foreground") { Source = this });
            Grid.SetColumn(textBlock, 1);
            grid.Children.Add(textBlock);

            Content = grid;

            // These calls must come after grid is assigned, because SetListItemStyle writes
            // grid.Opacity. With both flags at their default false, the row starts at opacity 0.5
            // with no drag effects until IsAllowedInConfiguration becomes true.
            OnIsInNetworkChanged(new DependencyPropertyChangedEventArgs());
            OnIsAllowedInConfigurationChanged(new DependencyPropertyChangedEventArgs());

            DragStart += NetworkConfigurationSiteDragSource_DragStart;
            DragEnded += NetworkConfigurationSiteDragSource_DragEnded;
        }

        /// <summary>
        /// Reads IsLicensedProperty from the license singleton and returns before calling the base
        /// when it is false, so an unlicensed session never starts a drag; the cast expects that
        /// property to hold a bool.
        /// </summary>
        protected override void BeginDrag()
        {
            if (!((bool)LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.IsLicensedProperty)))
            {
                return;
            }
            base.BeginDrag();
        }

        private void NetworkConfigurationSiteDragSource_DragStart(object sender, RoutedEventArgs e)
        {
            // A fixed RGB highlight with white text marks the row being dragged; DragEnded then
            // sets white and black, not whatever brushes were in place before.
            Background = new SolidColorBrush(Color.FromRgb(51, 153, 255));
            Foreground = System.Windows.Media.Brushes.White;
        }

        private void NetworkConfigurationSiteDragSource_DragEnded(object sender, RoutedEventArgs e)
        {
            Background = System.Windows.Media.Brushes.White;
            Foreground = System.Windows.Media.Brushes.Black;
        }

        /// <summary>
        /// The ListBoxItem ancestor can be found only once the control sits in the visual tree, so
        /// the selection binding is made here rather than in the constructor.
        /// </summary>
        private void NetworkConfigurationSiteDragSource_Loaded(object sender, RoutedEventArgs e)
        {
            ListBoxItem ancestor = this.FindAncestor<ListBoxItem>();
            SetBinding(IsSelectedProperty, new Binding("IsSelected") { Source = ancestor });
        }

        public NetworkConfiguration Configuration
        {
            get { return (NetworkConfiguration)GetValue(ConfigurationProperty); }
            set { SetValue(ConfigurationProperty, value); }
        }

        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }

        private void OnIsSelectedChanged(DependencyPropertyChangedEventArgs e)
        {
            SetListItemStyle();
        }

        public bool IsInNetwork
        {
            get { return (bool)GetValue(IsInNetworkProperty); }
            set { SetValue(IsInNetworkProperty, value); }
        }

        private void OnIsInNetworkChanged(DependencyPropertyChangedEventArgs e)
        {
            SetListItemStyle();
        }

        public bool IsAllowedInConfiguration
        {
            get { return (bool)GetValue(IsAllowedInConfigurationProperty); }
            set { SetValue(IsAllowedInConfigurationProperty, value); }
        }

        private void OnIsAllowedInConfigurationChanged(DependencyPropertyChangedEventArgs e)
        {
            SetListItemStyle();
        }

        /// <summary>
        /// Either blocking flag alone disables the drag and dims the row to 0.5, and both branches
        /// give the same result. Example: IsInNetwork false with IsAllowedInConfiguration true
        /// gives Move and full opacity. IsSelected is not read here, so a selection change only
        /// repeats the same evaluation.
        /// </summary>
        private void SetListItemStyle()
        {
            if (IsInNetwork)
            {
                _DragAllowedEffects = DragDropEffects.None;
                grid.Opacity = 0.5;
                return;
            }
            if (!IsAllowedInConfiguration)
            {
                _DragAllowedEffects = DragDropEffects.None;
                grid.Opacity = 0.5;
                return;
            }

            _DragAllowedEffects = DragDropEffects.Move;
            grid.Opacity = 1;
        }

        protected override string DragFormat
        {
            get
            {
                // Constant format name this control hands to its base class for the dragged data.
                return "SI10NetworkConfiguration";
            }
        }

        public override Site DragData
        {
            get
            {
                return (Site)GetValue(DragDataProperty);
            }
            set { SetValue(DragDataProperty, value); }
        }

        private void OnDragDataChanged(DependencyPropertyChangedEventArgs e)
        {
            // A null DragData clears the icon instead of asking SvgHelper for a site type.
            SiteTypeIcon = DragData is object ? SvgHelper.GetSiteTypeIcon(DragData.Sitetype) : null;
        }

        public ImageSource SiteTypeIcon
        {
            get { return (ImageSource)GetValue(SiteTypeIconProperty); }
            set { SetValue(SiteTypeIconProperty, value); }
        }


        /// <summary>
        /// Returns whatever SetListItemStyle last stored, so it follows the current network and
        /// configuration flags.
        /// </summary>
        protected override DragDropEffects DragAllowedEffects
        {
            get
            {
                return _DragAllowedEffects;
            }
        }

        private void ShowWarningMessage(string msg)
        {
            // TryFindResource returns null when the key is missing, and the as cast also gives
            // null for a non-string resource, so the box can appear without a caption; it is owned
            // by the application's main window.
            System.Windows.MessageBox.Show(Application.Current.MainWindow, msg, TryFindResource("msgboxtextWarningCaption") as string, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
        }
    }
}
