/*
 * Draws a circular zone on a Canvas: an ellipse the size of Size, filled through a binding to the
 * control's own Background, plus a fixed 30-unit box near the top-left that holds a single-line
 * bold Verdana label taken from Text. Changes to Size, Text, ShowZoneTypeIcon and Zone all lead to
 * Refresh. Refresh clears every child and rebuilds the ellipse and label from the current property
 * values. The constructor only adds the ellipse, so the label appears only after a Refresh that
 * runs while Zone is non-null.
 */
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;

namespace AlroVex.SI.UI.Controls
{
    public class SimpleZone_Smaller : Canvas
    {
        private static SitetypeToImageSourceConverter siteImageConverter = new();

        /// <summary>
        /// The default is 200. Each change calls Refresh, which resizes both the ellipse and the
        /// control to a Size by Size square.
        /// </summary>
        public static DependencyProperty SizeProperty = DependencyProperty.Register("Size", typeof(double), typeof(SimpleZone_Smaller), new PropertyMetadata(200d, (s, e) => ((SimpleZone_Smaller)s).OnSizeChanged(e)));

        public static DependencyProperty ZoneEllipseProperty = DependencyProperty.Register("ZoneEllipse", typeof(Ellipse), typeof(SimpleZone_Smaller), new PropertyMetadata());

        /// <summary>
        /// The default is mid grey. Refresh binds the label's foreground to this brush, so later
        /// changes recolor the text without a rebuild.
        /// </summary>
        public static DependencyProperty LineBrushProperty = DependencyProperty.Register("LineBrush", typeof(Brush), typeof(SimpleZone_Smaller), new PropertyMetadata(new SolidColorBrush(Color.FromRgb(127, 127, 127))));

        public static DependencyProperty BorderBrushProperty = DependencyProperty.Register("BorderBrush", typeof(Brush), typeof(SimpleZone_Smaller));

        /// <summary>
        /// The callback refreshes only for a non-null new value, so setting Zone to null leaves the
        /// last drawing in place.
        /// </summary>
        public static DependencyProperty ZoneProperty = DependencyProperty.Register("Zone", typeof(AssignSchemeZone), typeof(SimpleZone_Smaller), new PropertyMetadata((s, e) => ((SimpleZone_Smaller)s).OnZoneChanged(e)));

        public static DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(SimpleZone_Smaller), new PropertyMetadata((s, e) => ((SimpleZone_Smaller)s).OnTextChanged(e)));

        public static DependencyProperty ZoneIconWidthProperty = DependencyProperty.Register("ZoneIconWidth", typeof(double), typeof(SimpleZone_Smaller), new PropertyMetadata(15d));

        public static DependencyProperty ShowZoneTypeIconProperty = DependencyProperty.Register("ShowZoneTypeIcon", typeof(bool), typeof(SimpleZone_Smaller), new PropertyMetadata(true, (s, e) => ((SimpleZone_Smaller)s).ShowZoneTypeIconChanged(e)));

        /// <summary>
        /// This panel is reused across refreshes and emptied at the start of each one rather than
        /// recreated.
        /// </summary>
        private readonly StackPanel centrePanel = new() { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center };

        /// <summary>
        /// This container is kept for the control's lifetime, and Refresh re-adds it after clearing
        /// Children.
        /// </summary>
        private readonly Border centrePanelContainer = new();

        public SimpleZone_Smaller()
        {
            Background = Brushes.Transparent;

            // Here Size still holds its default of 200, so the first ellipse is 200 by 200.
            ZoneEllipse = new Ellipse
            {
                Width = Size,
                Height = Size
            };
            // Filling from Background lets callers color the circle through the ordinary
            // Background property. The transparent default keeps it invisible.
            ZoneEllipse.SetBinding(Shape.FillProperty, new Binding("Background") { Source = this });
            SetLeft(ZoneEllipse, 0);
            SetTop(ZoneEllipse, 0);
            SetZIndex(ZoneEllipse, 0);
            Children.Add(ZoneEllipse);

            Width = Height = Size;
        }

        public double Size
        {
            get { return (double)GetValue(SizeProperty); }
            set { SetValue(SizeProperty, value); }
        }

        private void OnSizeChanged(DependencyPropertyChangedEventArgs e)
        {
            Refresh();
        }

        public Ellipse ZoneEllipse
        {
            get { return (Ellipse)GetValue(ZoneEllipseProperty); }
            set { SetValue(ZoneEllipseProperty, value); }
        }

        public Brush LineBrush
        {
            get { return (Brush)GetValue(LineBrushProperty); }
            set { SetValue(LineBrushProperty, value); }
        }

        public Brush BorderBrush
        {
            get { return (Brush)GetValue(BorderBrushProperty); }
            set { SetValue(BorderBrushProperty, value); }
        }

        public AssignSchemeZone Zone
        {
            get { return (AssignSchemeZone)GetValue(ZoneProperty); }
            set { SetValue(ZoneProperty, value); }
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        private void OnTextChanged(DependencyPropertyChangedEventArgs e)
        {
            // Null and empty are treated as equal, so a change from null to "" does not trigger a
            // rebuild.
            if ((e.OldValue ?? "") != (e.NewValue ?? "")) Refresh();
        }


        public double ZoneIconWidth
        {
            get { return (double)GetValue(ZoneIconWidthProperty); }
            set { SetValue(ZoneIconWidthProperty, value); }
        }

        public bool ShowZoneTypeIcon
        {
            get { return (bool)GetValue(ShowZoneTypeIconProperty); }
            set { SetValue(ShowZoneTypeIconProperty, value); }
        }

        private void ShowZoneTypeIconChanged(DependencyPropertyChangedEventArgs e)
        {
            Refresh();
        }

        private void OnZoneChanged(DependencyPropertyChangedEventArgs e)
        {
            // This is a reference comparison, so assigning the same zone object again does not
            // redraw.
            if (e.OldValue != e.NewValue && e.NewValue != null)
            {
                Refresh();
            }
        }

        internal void Refresh()
        {
            // Clearing first stops ellipses from stacking up over repeated refreshes. It also
            // detaches centrePanelContainer, which WPF would reject if it were added while already
            // a child.
            base.Children.Clear();
            centrePanel.Children.Clear();
            centrePanelContainer.Child = centrePanel;

            // A fresh ellipse replaces the ZoneEllipse value on every refresh, so any reference
            // held from before now points to a detached shape.
            ZoneEllipse = new Ellipse
            {
                Width = Size,
                Height = Size,
                Stroke = Brushes.Transparent
            };
            SetLeft(ZoneEllipse, 0);
            SetTop(ZoneEllipse, 0);
            SetZIndex(ZoneEllipse, 0);
            Children.Add(ZoneEllipse);
            ZoneEllipse.SetBinding(Shape.FillProperty, new Binding("Background") { Source = this });

            // Without a Zone, only the bare circle is drawn.
            if (Zone == null)
            {
                return;
            }

            var iconImage = new Image
            {
                Width = ZoneIconWidth,
                Height = ZoneIconWidth,
                Source = new BitmapImage(new Uri("pack://application:,,,/images/SiteType_SignalsAtGrade_19.png")),
            };
            Panel.SetZIndex(iconImage, 4);
            // 30 sets both the container's size and the label's maximum width.
            var containerSize = 30d;

            var text = Text;
            // Text longer than 30 units is cut with an ellipsis instead of wrapping, and null or
            // empty text collapses the block. The black foreground set here is replaced by the
            // LineBrush binding below.
            TextBlock textblock = new()
            {
                Text = Text,
                FontFamily = new FontFamily("Verdana"),
                FontWeight = FontWeight.FromOpenTypeWeight(600),
                FontSize = 9,
                MaxWidth = containerSize,
                TextWrapping = TextWrapping.NoWrap,
                TextTrimming = TextTrimming.CharacterEllipsis,
                Foreground = Brushes.Black,
                Background = Brushes.White,
                Padding = new Thickness(0),
                Visibility = string.IsNullOrEmpty(text) ? Visibility.Collapsed : Visibility.Visible,
                VerticalAlignment = VerticalAlignment.Center
            };
            textblock.SetBinding(TextBlock.ForegroundProperty, new Binding("LineBrush") { Source = this });
            centrePanel.Children.Add(textblock);

            centrePanelContainer.Width = containerSize;
            centrePanelContainer.Height = containerSize;
            // The -2 offsets push the box just past the circle's top-left corner.
            Canvas.SetLeft(centrePanelContainer, -2);
            Canvas.SetTop(centrePanelContainer, -2);
            // Z-index 5 keeps the label box above the ellipse, which sits at 0.
            Canvas.SetZIndex(centrePanelContainer, 5);
            Children.Add(centrePanelContainer);

            Width = Size;
            Height = Size;

            // Every child except a Border, which here means the ellipse, gets its RenderTransform
            // reset. The reused container keeps any transform it has.
            Children
                .Cast<UIElement>()
                .Where(e => e is not System.Windows.Controls.Border)
                .ToList()
                .ForEach(e =>
                {
                    e.RenderTransform = null;
                });
        }
    }
}
