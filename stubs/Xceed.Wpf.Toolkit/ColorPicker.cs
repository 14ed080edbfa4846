// Stand-in for Xceed.Wpf.Toolkit (no package registry here serves it): a button showing the
// selected colour that drops down swatches of the available, standard and recent colours.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Shapes;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]

namespace Xceed.Wpf.Toolkit
{
    /// <summary>
    /// Picking a swatch selects its colour, adds it to RecentColors when that does not hold it yet,
    /// and closes the drop-down.
    /// </summary>
    public class ColorPicker : Control
    {
        public static readonly DependencyProperty SelectedColorProperty = DependencyProperty.Register(
            nameof(SelectedColor), typeof(Color?), typeof(ColorPicker),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedColorChanged));

        public static readonly RoutedEvent SelectedColorChangedEvent = EventManager.RegisterRoutedEvent(
            nameof(SelectedColorChanged), RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<Color?>), typeof(ColorPicker));

        public static readonly DependencyProperty AvailableColorsProperty = DependencyProperty.Register(
            nameof(AvailableColors), typeof(ObservableCollection<ColorItem>), typeof(ColorPicker));

        public static readonly DependencyProperty StandardColorsProperty = DependencyProperty.Register(
            nameof(StandardColors), typeof(ObservableCollection<ColorItem>), typeof(ColorPicker));

        public static readonly DependencyProperty RecentColorsProperty = DependencyProperty.Register(
            nameof(RecentColors), typeof(ObservableCollection<ColorItem>), typeof(ColorPicker));

        public static readonly DependencyProperty ShowDropDownButtonProperty = DependencyProperty.Register(
            nameof(ShowDropDownButton), typeof(bool), typeof(ColorPicker),
            new PropertyMetadata(true, (d, e) => ((ColorPicker)d)._arrow.Visibility = (bool)e.NewValue ? Visibility.Visible : Visibility.Collapsed));

        private readonly Grid _root;
        private readonly ToggleButton _button;
        private readonly Border _swatch;
        private readonly Path _arrow;
        private readonly Popup _popup;

        public ColorPicker()
        {
            _swatch = new Border { Height = 14, MinWidth = 20, Margin = new Thickness(2), BorderBrush = Brushes.Gray, BorderThickness = new Thickness(1), Background = Brushes.Transparent };
            _arrow = new Path { Data = Geometry.Parse("M 0,0 L 8,0 L 4,4 Z"), Fill = SystemColors.ControlTextBrush, Margin = new Thickness(4, 0, 2, 0), VerticalAlignment = VerticalAlignment.Center };
            var content = new DockPanel();
            DockPanel.SetDock(_arrow, Dock.Right);
            content.Children.Add(_arrow);
            content.Children.Add(_swatch);

            _button = new ToggleButton { Content = content, HorizontalContentAlignment = HorizontalAlignment.Stretch };
            _popup = new Popup { PlacementTarget = _button, StaysOpen = false };
            _popup.SetBinding(Popup.IsOpenProperty, new Binding(nameof(ToggleButton.IsChecked)) { Source = _button, Mode = BindingMode.TwoWay });
            // The button ignores the click that closes the drop-down, so that click does not open
            // it again.
            _popup.Opened += (s, e) => _button.IsHitTestVisible = false;
            _popup.Closed += (s, e) => _button.IsHitTestVisible = true;
            _popup.Opened += (s, e) => _popup.Child = CreatePalettes();

            _root = new Grid();
            _root.Children.Add(_button);
            _root.Children.Add(_popup);
            AddVisualChild(_root);
        }

        public event RoutedPropertyChangedEventHandler<Color?> SelectedColorChanged
        {
            add { AddHandler(SelectedColorChangedEvent, value); }
            remove { RemoveHandler(SelectedColorChangedEvent, value); }
        }

        public Color? SelectedColor
        {
            get { return (Color?)GetValue(SelectedColorProperty); }
            set { SetValue(SelectedColorProperty, value); }
        }

        public ObservableCollection<ColorItem> AvailableColors
        {
            get { return (ObservableCollection<ColorItem>)GetValue(AvailableColorsProperty); }
            set { SetValue(AvailableColorsProperty, value); }
        }

        public ObservableCollection<ColorItem> StandardColors
        {
            get { return (ObservableCollection<ColorItem>)GetValue(StandardColorsProperty); }
            set { SetValue(StandardColorsProperty, value); }
        }

        public ObservableCollection<ColorItem> RecentColors
        {
            get { return (ObservableCollection<ColorItem>)GetValue(RecentColorsProperty); }
            set { SetValue(RecentColorsProperty, value); }
        }

        public bool ShowDropDownButton
        {
            get { return (bool)GetValue(ShowDropDownButtonProperty); }
            set { SetValue(ShowDropDownButtonProperty, value); }
        }

        public bool ShowAvailableColors { get; set; } = true;

        public bool ShowStandardColors { get; set; } = true;

        public bool ShowRecentColors { get; set; }

        protected override int VisualChildrenCount => 1;

        protected override Visual GetVisualChild(int index) => _root;

        private static void OnSelectedColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var picker = (ColorPicker)d;
            var newColor = (Color?)e.NewValue;
            picker._swatch.Background = newColor.HasValue ? new SolidColorBrush(newColor.Value) : Brushes.Transparent;
            picker.RaiseEvent(new RoutedPropertyChangedEventArgs<Color?>((Color?)e.OldValue, newColor, SelectedColorChangedEvent));
        }

        private UIElement CreatePalettes()
        {
            var panel = new StackPanel { Margin = new Thickness(4) };
            AddPalette(panel, "Available Colors", ShowAvailableColors, AvailableColors);
            AddPalette(panel, "Standard Colors", ShowStandardColors, StandardColors);
            AddPalette(panel, "Recent Colors", ShowRecentColors, RecentColors);
            return new Border { Background = SystemColors.WindowBrush, BorderBrush = Brushes.Gray, BorderThickness = new Thickness(1), Child = panel };
        }

        private void AddPalette(Panel panel, string header, bool show, IEnumerable<ColorItem> colors)
        {
            if (!show || colors == null || !colors.Any())
                return;

            var swatches = new WrapPanel { Width = 10 * 20 };
            foreach (ColorItem item in colors)
            {
                var swatch = new Button
                {
                    Margin = new Thickness(1),
                    Padding = new Thickness(1),
                    ToolTip = string.IsNullOrEmpty(item.Name) ? null : item.Name,
                    Content = new Border { Width = 14, Height = 14, Background = item.Color.HasValue ? new SolidColorBrush(item.Color.Value) : Brushes.Transparent }
                };
                swatch.Click += (s, e) => Pick(item);
                swatches.Children.Add(swatch);
            }

            panel.Children.Add(new TextBlock { Text = header, Margin = new Thickness(0, 4, 0, 2) });
            panel.Children.Add(swatches);
        }

        private void Pick(ColorItem item)
        {
            SelectedColor = item.Color;

            if (RecentColors != null && !RecentColors.Any(c => c.Color == item.Color))
                RecentColors.Add(item);

            _popup.IsOpen = false;
        }
    }
}
