/*
 * Draws one network site as a canvas that holds a small site image, plus one link control for each
 * approach lane and each exit lane of the site's legs. Assigning NetworkSite rebuilds everything.
 * Old link controls are removed, and the title and icon are bound to the site. New link controls
 * are placed just outside the image along each leg's outward vector. Location is then set from the
 * site's layout coordinates. Location and NetworkMinimumLocation share one callback, which
 * recomputes every link control's Centre, and the indexers look up link controls by leg
 * orientation.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout;
using AlroVex.SI.Graphics.Layout.Coordinates;
using AlroVex.SI.Graphics.Layout.Network;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;

namespace AlroVex.SI.UI.Controls
{
    internal class SimpleNetworkLayoutControl : Canvas, INetworkLayoutControl
    {
        // The grid at the top
        private Grid titleBar;

        // The icon in the title bar
        private Image siteIcon;

        // The text title bar
        private TextBlock siteTitle;

        // The image of the junction itself
        private SimpleSite_Smaller siteImage;

        // A converter
        private static SitetypeToImageSourceConverter siteImageConverter = new SitetypeToImageSourceConverter();

        /// <summary>
        /// Read only when link controls are built in OnNetworkSiteChanged; it has no change
        /// callback, so changing it later leaves existing link controls as they were built.
        /// </summary>
        public static DependencyProperty IsDisableNewZoneLinksProperty =
            DependencyProperty.Register("IsDisableNewZoneLinks", typeof(bool), typeof(SimpleNetworkLayoutControl), new PropertyMetadata(false));

        /// <summary>
        /// Assigning a different site runs OnNetworkSiteChanged, which removes and rebuilds the
        /// link controls; WPF skips the callback when the same value is assigned again.
        /// </summary>
        public static DependencyProperty NetworkSiteProperty =
            DependencyProperty.Register("NetworkSite", typeof(NetworkSite), typeof(SimpleNetworkLayoutControl), new PropertyMetadata((s, e) => ((SimpleNetworkLayoutControl)s).OnNetworkSiteChanged(e)));

        /// <summary>
        /// Subtracted from every link control's Centre in OnLocationChanged, so changing it re-runs
        /// the same callback as Location.
        /// </summary>
        public static DependencyProperty NetworkMinimumLocationProperty =
            DependencyProperty.Register("NetworkMinimumLocation", typeof(Point), typeof(SimpleNetworkLayoutControl), new PropertyMetadata((s, e) => ((SimpleNetworkLayoutControl)s).OnLocationChanged(e)));

        public static DependencyProperty LocationProperty =
            DependencyProperty.Register("Location", typeof(Point), typeof(SimpleNetworkLayoutControl), new PropertyMetadata((s, e) => ((SimpleNetworkLayoutControl)s).OnLocationChanged(e)));

        /// <summary>
        /// Registered with no metadata, so the value defaults to false and changing it raises no
        /// callback.
        /// </summary>
        public static DependencyProperty SplitConnectionControlsProperty =
           DependencyProperty.Register("SplitConnectionControls", typeof(bool), typeof(SimpleNetworkLayoutControl), null);

        public SimpleNetworkLayoutControl()
        {
            // Add the site image
            siteImage = new SimpleSite_Smaller() { Background = Brushes.Transparent, BorderBrush = Brushes.Transparent, RoadBrush = Brushes.White, LineBrush = new SolidColorBrush(Color.FromRgb(0x7F, 0x7F, 0x7F)), LaneWidth = 17, ShowLegArrows = true, Size = 120 };
            // Width and Height are set to the image's Size of 120 here; the measure in
            // OnNetworkSiteChanged later reads them back, and the leg placement centre is taken
            // from them.
            Children.Add(siteImage);
            Width = 120;
            Height = 120;

            // Create a new grid
            titleBar = new Grid() { Height = 16, HorizontalAlignment = HorizontalAlignment.Right, RenderTransform = new TranslateTransform(+14, 0) };
            // The 16-wide column holds the 16-pixel icon, and the 75-wide column holds the title,
            // whose MaxWidth of 70 trims long names with an ellipsis.
            titleBar.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(16) });
            titleBar.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(75) });
            SetRight(titleBar, 0);
            SetTop(titleBar, 120 + 100);

            // Create the icon
            siteIcon = new Image() { Width = 16, Height = 16 };
            Grid.SetColumn(siteIcon, 0);
            titleBar.Children.Add(siteIcon);

            // Create the title text
            siteTitle = new TextBlock() { Foreground = new SolidColorBrush(Color.FromRgb(157, 157, 157)), FontSize = 10, FontWeight = FontWeights.Bold, VerticalAlignment = VerticalAlignment.Center, MaxWidth = 70, TextTrimming = TextTrimming.CharacterEllipsis };
            Grid.SetColumn(siteTitle, 1);
            titleBar.Children.Add(siteTitle);

        }

        /// <summary>
        /// Chains to the parameterless constructor first, so the image, icon and title exist before
        /// the NetworkSite callback uses them.
        /// </summary>
        public SimpleNetworkLayoutControl(NetworkSite networkSite) : this()
        {
            NetworkSite = networkSite;
        }

        public bool IsDisableNewZoneLinks
        {
            get { return (bool)GetValue(IsDisableNewZoneLinksProperty); }
            set { SetValue(IsDisableNewZoneLinksProperty, value); }
        }

        public NetworkSite NetworkSite
        {
            get { return (NetworkSite)GetValue(NetworkSiteProperty); }
            set { SetValue(NetworkSiteProperty, value); }
        }

        /// <summary>
        /// Always reports (0, 0), and the setter discards whatever is assigned.
        /// </summary>
        public Point Origin { get { return default(Point); } set { } }

        private void OnNetworkSiteChanged(DependencyPropertyChangedEventArgs e)
        {
            // Remove the connectors of the previous site
            foreach (var oldControl in Children.OfType<SimpleNetworkLayoutLinkControl_Smaller>().ToList())
                Children.Remove(oldControl);

            // Update the size to change the translate
            Measure(new Size(300, 300));
            Width = DesiredSize.Width;
            Height = DesiredSize.Height;

            // On a null site the image and title are cleared and the method returns, so Location
            // is left unchanged and no connectors remain.
            if (e.NewValue is not NetworkSite networkSite)
            {
                siteImage.Site = null;
                siteTitle.Text = string.Empty;
                return;
            }
            else
            {
                // Setup the data binding
                siteTitle.SetBinding(TextBlock.TextProperty, new Binding("Name") { Source = networkSite.Site });

                // Get the site icons object[] to pass in to the SitetypeToImageSourceConverter
                var parameterObjects = new object[] { NetworkSite.Site.Sitetype, NetworkSite.Site.Sitesubtype };
                siteIcon.Source = (ImageSource)siteImageConverter.Convert(parameterObjects, typeof(ImageSource), null, CultureInfo.CurrentCulture);

                // Get the image of the intersection
                siteImage.Site = NetworkSite.Site;

                // Set the zone code
                siteImage.SetBinding(SimpleSite_Smaller.TextProperty, new Binding("Intersectionid") { Source = networkSite.Site });

                // Parent centre
                var centre = new Point(Width / 2, Height / 2);

                // Loop the legs
                foreach (var leg in NetworkSite.Site.Legs)
                {
                    // Built from the leg's orientation angle and the site's drive side; below,
                    // only its Outwards vector is used to push controls away from the centre.
                    var unitVectors = new UnitVectorSet(AlroVex.SI.Graphics.Layout.Site.Extension.Angle(leg.Orientation), leg.Site.Driveonleft);
                    if (leg.HasApproachLane)
                    {
                        // Create an approach control
                        var approachControl = new SimpleNetworkLayoutLinkControl_Smaller(null, leg, isApproachOnly: true, isExitOnly: false, IsDisableNewZoneLinks);
                        approachControl.Measure(new Size(50, 50));

                        // Transform for the queue point
                        var queueTransform = new TranslateTransform(-approachControl.DesiredSize.Width / 2, -approachControl.DesiredSize.Height / 2);
                        queueTransform.X += leg.Site.Driveonleft ? -approachControl.DesiredSize.Width / 2 : approachControl.DesiredSize.Width / 2;
                        approachControl.RenderTransform = new TransformGroup() { Children = new TransformCollection() { queueTransform, new RotateTransform(leg.Angle) } };

                        // Distance from the centre is half the canvas height plus half the control
                        // height plus one. For example, with a canvas Height of 120 and a control
                        // Height of 30, the control sits (120 + 30) / 2 + 1 = 76 pixels out from
                        // (60, 60) along Outwards.
                        var offset = centre + (((Height + approachControl.Height) / 2) + 1) * unitVectors.Outwards;

                        // Set the position
                        SetLeft(approachControl, offset.X);
                        SetTop(approachControl, offset.Y);

                        // Remember the circle's center for positioning
                        approachControl.OffsetFromParentCentre = (Vector)(offset + (approachControl.Height / 2) * unitVectors.Outwards);

                        Children.Add(approachControl);
                    }
                    if (leg.HasExitLane)
                    {
                        // Create an exit control
                        var exitControl = new SimpleNetworkLayoutLinkControl_Smaller(null, leg, isApproachOnly: false, isExitOnly: true, IsDisableNewZoneLinks);
                        exitControl.Measure(new Size(50, 50));

                        // Transform for the queue point
                        var queueTransform = new TranslateTransform(-exitControl.DesiredSize.Width / 2, -exitControl.DesiredSize.Height / 2);
                        queueTransform.X += leg.Site.Driveonleft ? exitControl.DesiredSize.Width / 2 : -exitControl.DesiredSize.Width / 2;
                        exitControl.RenderTransform = new TransformGroup() { Children = new TransformCollection() { queueTransform, new RotateTransform(leg.Angle) } };

                        var offset = centre + (((Height + exitControl.Height) / 2) + 1) * unitVectors.Outwards;

                        // Set the position
                        SetLeft(exitControl, offset.X);
                        SetTop(exitControl, offset.Y);

                        // Remember the circle's center for positioning
                        exitControl.OffsetFromParentCentre = (Vector)(offset + (exitControl.Height / 2) * unitVectors.Outwards);

                        Children.Add(exitControl);
                    }
                }
            }

            // Setting Location runs OnLocationChanged, which gives the newly added link controls
            // their Centre; WPF runs that callback only if the point differs from the current
            // Location.
            Location = new Point(NetworkSite.LayoutX, NetworkSite.LayoutY);

        }

        public INetworkLayoutLinkControl this[enumSILegOrientations orientation]
        {
            get
            {
                // Returns null when no link control has that orientation; SingleOrDefault throws
                // if more than one does, as when a leg has both an approach and an exit control.
                return Children.OfType<SimpleNetworkLayoutLinkControl_Smaller>().Where(c => c.DragData.Orientation == orientation).SingleOrDefault();
            }
        }

        public INetworkLayoutLinkControl this[enumSILegOrientations orientation, bool approach]
        {
            get
            {
                // For a matching orientation, an approach value of true selects the approach-only
                // control and false selects the exit-only one; any other orientation is rejected.
                return Children.OfType<SimpleNetworkLayoutLinkControl_Smaller>().Where(c => 
                    c.DragData.Orientation == orientation ? approach ? c.IsApproachOnly : c.IsExitOnly : false).SingleOrDefault();
            }
        }

        /// <summary>
        /// The explicit implementations expose the base Width and Height, which
        /// OnNetworkSiteChanged sets from the measured size.
        /// </summary>
        double INetworkLayoutControl.Width { get { return base.Width; } }

        double INetworkLayoutControl.Height { get { return base.Height; } }

        public Point NetworkMinimumLocation
        {
            get { return (Point)GetValue(NetworkMinimumLocationProperty); }
            set { SetValue(NetworkMinimumLocationProperty, value); }
        }
        
        public Point Location
        {
            get { return (Point)GetValue(LocationProperty); }
            set { SetValue(LocationProperty, value); }
        }

        private void OnLocationChanged(DependencyPropertyChangedEventArgs e)
        {
            foreach (var ic in Children.OfType<SimpleNetworkLayoutLinkControl_Smaller>())
            {
                // Centre is Location plus the stored offset, measured from NetworkMinimumLocation.
                // For example, a Location of (500, 300), an offset of (60, -21) and a minimum of
                // (100, 50) give a Centre of (460, 229).
                ic.Centre = Location + ic.OffsetFromParentCentre - (Vector)NetworkMinimumLocation;
            }
        }

        public bool SplitConnectionControls { get { return (bool)GetValue(SplitConnectionControlsProperty); } set { SetValue(SplitConnectionControlsProperty, value); } }
    }
}
