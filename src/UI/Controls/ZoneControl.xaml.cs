using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using AlroVex.SI.Graphics.Layout.AssignNetwork;
using AlroVex.SI.Graphics.Layout.Coordinates;
using AlroVex.SI.Graphics.Layout.Network;
using AlroVex.SI.UI.Classes;

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// Control that displays a zone and its connectors in the network layout
    /// </summary>
    internal class ZoneControl : Canvas
    {
        #region Private Fields

        private static SitetypeToImageSourceConverter siteImageConverter = new SitetypeToImageSourceConverter();

        /// <summary>
        /// Relative start point
        /// </summary>
        private Point dragStartPoint;

        /// <summary>
        /// Current Mouse Location
        /// </summary>
        private Point currentMousePoint;

        /// <summary>
        /// Last MouseLocation
        /// </summary>
        private Point lastMousePoint;

        /// <summary>
        /// The location of the control when the left click down and dragging are initiated on the control
        /// </summary>
        private Point dragStartLocation;

        private Grid titleBar;

        private Image zoneIcon;

        private TextBlock zoneTitle;

        #endregion

        #region Dependency Properties

        #region ZIndex

        /// <summary>
        /// Dependency Property
        /// </summary>
        public static readonly DependencyProperty ZIndexProperty = DependencyProperty.Register("ZIndex", typeof(int), typeof(ZoneControl), new PropertyMetadata(0));

        /// <summary>
        /// Gets or sets the ZIndex property.  This dependency property 
        /// indicates the ZIndex to apply to this control when it is drawn on the screen, higher values means drawn later which is drawn on top of lower values. 
        /// </summary>
        public int ZIndex
        {
            get { return (int)GetValue(ZIndexProperty); }
            set { SetValue(ZIndexProperty, value); }
        }

        #endregion

        #region IsDragging

        /// <summary>
        /// Dependency Property
        /// </summary>
        public static readonly DependencyProperty IsDraggingProperty = DependencyProperty.Register("IsDragging", typeof(bool), typeof(ZoneControl));

        /// <summary>
        /// Gets or sets the IsDragging property.  This dependency property 
        /// indicates whether or not this control is currently being dragged within the canvas container.
        /// </summary>
        public bool IsDragging
        {
            get { return (bool)GetValue(IsDraggingProperty); }
            set { SetValue(IsDraggingProperty, value); }
        }

        #endregion

        #region Center

        /// <summary>
        /// Dependency Property
        /// The center of the zone in the graph
        /// </summary>
        public static readonly DependencyProperty CenterProperty = DependencyProperty.Register("Center", typeof(Point), typeof(ZoneControl), new FrameworkPropertyMetadata());

        /// <summary>
        /// Gets or sets the center of the zone in the graph
        /// </summary>
        public Point Center
        {
            get { return (Point)GetValue(CenterProperty); }
            set { SetValue(CenterProperty, value); }
        }

        #endregion

        #region IsDisableNewZoneLinks
        /// <summary>
        /// Dependency property
        /// </summary>
        public static readonly DependencyProperty IsDisableNewZoneLinksProperty = DependencyProperty.Register("IsDisableNewZoneLinks", typeof(bool), typeof(ZoneControl), new PropertyMetadata(false));

        /// <summary>
        /// is new zone links disabled
        /// </summary>
        public bool IsDisableNewZoneLinks
        {
            get { return (bool)GetValue(IsDisableNewZoneLinksProperty); }
            set { SetValue(IsDisableNewZoneLinksProperty, value); }
        }
        #endregion

        #region Location

        /// <summary>
        /// represent the location of the zone
        /// </summary>
        public static readonly DependencyProperty LocationProperty = DependencyProperty.Register("Location", typeof(Point), typeof(ZoneControl),
                                                                                                new FrameworkPropertyMetadata((s, e) => ((ZoneControl)s).OnLocationChanged(e)));

        /// <summary>
        /// Gets or sets the Location property.  This dependency property 
        /// indicates the location for the Control. It is saved in the Position property of the configuration zone.
        /// </summary>
        public Point Location
        {
            get { return (Point)GetValue(LocationProperty); }
            set { SetValue(LocationProperty, value); }
        }

        private void OnLocationChanged(DependencyPropertyChangedEventArgs e)
        {
            // Every change of Location, including each arrow-key step and each drag move, writes
            // straight through to the configuration zone.
            ConfigurationZone.Position = Location;
        }
        #endregion

        #region ScreenLocation

        /// <summary>
        /// Used when moving this zone. Refreshes all connectors as it moves.
        /// </summary>
        public static readonly DependencyProperty ScreenLocationProperty = DependencyProperty.Register("ScreenLocation", typeof(Point), typeof(ZoneControl),
                                                                                                        new PropertyMetadata((s, e) => ((ZoneControl)s).OnScreenLocationChanged(e)));

        /// <summary>
        /// Actual screen location of zone
        /// </summary>
        public Point ScreenLocation
        {
            get { return (Point)GetValue(ScreenLocationProperty); }
            set { SetValue(ScreenLocationProperty, value); }
        }


        private void OnScreenLocationChanged(DependencyPropertyChangedEventArgs e)
        {
            // ScreenLocation drives the actual placement on the canvas, while Location is the
            // logical position that is stored.
            Canvas.SetLeft(this, ScreenLocation.X);
            Canvas.SetTop(this, ScreenLocation.Y);

            foreach (SimpleAssignNetworkLayoutZoneConnectorControl_Smaller connector in Children.OfType<SimpleAssignNetworkLayoutZoneConnectorControl_Smaller>())
            {
                // Connector Centre is in the parent canvas's coordinates: this control's left/top
                // plus the local Center. For example, left 100 and Center 30 give 130.
                connector.Centre = new Point(Canvas.GetLeft(this) + Center.X, Canvas.GetTop(this) + Center.Y);
            }
        }
        #endregion
        #region IsRouteConfigurationMode

        /// <summary>
        /// Dependency Property
        /// </summary>
        public static readonly DependencyProperty IsRouteConfigurationModeProperty = DependencyProperty.Register("IsRouteConfigurationMode", typeof(bool), typeof(ZoneControl));

        /// <summary>
        /// Gets or sets the IsRouteConfigurationMode property.  This dependency property 
        /// indicates whether or not this control is currently in the the configuration of route. 
        /// </summary>
        private bool IsRouteConfigurationMode
        {
            get { return (bool)GetValue(IsRouteConfigurationModeProperty); }
            set { SetValue(IsRouteConfigurationModeProperty, value); }
        }
        #endregion


        public SimpleZone_Smaller zoneImage;


        #endregion

        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ZoneControl" /> class. , and set the bindings between UI contents and propertites. 
        /// </summary>
        public ZoneControl()
        {
            // Center is the middle of the 60x60 control, and connectors are aligned on it.
            Center = new Point(30, 30);
            Width = 60;
            Height = 60;

            zoneImage = new SimpleZone_Smaller()
            {
                Size = 30,
                Height = 30,
                Width = 30
            };

            // An offset of 15 centres the 30x30 zone image in the 60x60 control: (60 - 30) / 2.
            Canvas.SetLeft(zoneImage, 15);
            Canvas.SetTop(zoneImage, 15);

            // The image is drawn above the connector control, which uses Z-index 5.
            Panel.SetZIndex(zoneImage, 10);
            Children.Add(zoneImage);

            MouseLeftButtonDown += ZoneControl_MouseLeftButtonDown;
            MouseRightButtonDown += ZoneControl_MouseRightButtonDown;
            MouseMove += ZoneControl_MouseMove;
            MouseLeftButtonUp += ZoneControl_MouseLeftButtonUp;
            LostMouseCapture += (s, e) => IsDragging = false;

            // Without focusability this control receives no KeyDown events, so arrow keys would do
            // nothing.
            Focusable = true;
            KeyDown += ZoneControl_KeyDown;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ZoneControl" /> class for the specified configuration zone.
        /// </summary>
        /// <param name="configurationZone">configuration zone</param>
        /// <param name="isDisableNewZoneLinks">if new zone links are disabled</param>
        /// <param name="isRouteConfigMode">if network route configuration</param>
        public ZoneControl(AssignConfigurationZone configurationZone, bool isDisableNewZoneLinks, bool isRouteConfigMode = false)
            : this()
        {
            IsDisableNewZoneLinks = isDisableNewZoneLinks;
            ConfigurationZone = configurationZone;
            IsRouteConfigurationMode = isRouteConfigMode;
        }

        private void deleteButton_Click(object sender, RoutedEventArgs e)
        {
            ConfigurationZone.Configuration.Zones.Remove(ConfigurationZone);
        }

        #endregion
        public AssignConfigurationZone ConfigurationZone
        {
            get { return (AssignConfigurationZone)GetValue(ConfigurationZoneProperty); }
            set { SetValue(ConfigurationZoneProperty, value); }
        }

        public void UpdateAssignConfigZoneConnections(AssignConfigurationZoneConnection connection)
        {
            zoneConnectorControl.UpdateConnections(connection);
        }

        /// <summary>
        /// Deselects all sites and selects this zone. If the user clicked while pressing a ctrl key,
        /// the zone is toggled in the list of selected zones of the configuration.
        /// Else the list is just set to this zone. Then dragging is initiated.
        /// </summary>
        /// <param name="sender">not used</param>
        /// <param name="e">not used</param>
        private void ZoneControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ConfigurationControl config = GetParent();
            if (config != null)
            {
                foreach (NetworkConfigurationSite s in config.Configuration.Sites)
                {
                    s.IsSelected = false;
                }

                config.SelectedSite = null;

                // Ctrl-click toggles the zone's flag and its membership in the selection list
                // separately. The two stay consistent only if they agreed before the click.
                if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                {
                    ConfigurationZone.IsSelected = !ConfigurationZone.IsSelected;

                    if (config.SelectedZones.Contains(ConfigurationZone))
                    {
                        config.SelectedZones.Remove(ConfigurationZone);
                    }
                    else
                    {
                        config.SelectedZones.Add(ConfigurationZone);
                    }

                    config.refreshSelection(false, false);
                }
                else if (!ConfigurationZone.IsSelected)
                {
                    // All other zones are deselected by comparing the underlying Zone.
                    foreach (AssignConfigurationZone z in config.Configuration.Zones.Where(z => z.Zone != ConfigurationZone.Zone))
                    {
                        z.IsSelected = false;
                    }
                    ConfigurationZone.IsSelected = true;

                    if (!config.SelectedZones.Contains(ConfigurationZone))
                    {
                        config.SelectedZones.Clear();
                    }

                    config.SelectedZone = ConfigurationZone;
                    config.SelectedZones.Add(ConfigurationZone);
                    config.refreshSelection(false, false);
                }
            }

            // A second press while already dragging keeps the original start point and location.
            if (!IsDragging)
            {
                // Marking the event handled stops the parent canvas from also treating this press.
                e.Handled = true;
                // Focus is taken so arrow-key nudging goes to this zone after a click.
                Focus();
                // Mouse capture keeps move and up events coming to this control when the pointer
                // leaves its 60x60 area during a fast drag.
                CaptureMouse();
                IsDragging = true;
                // This assumes the direct parent is a Canvas; a different parent type throws at
                // this cast.
                dragStartPoint = e.GetPosition((Canvas)Parent);
                dragStartLocation = Location;
                currentMousePoint = dragStartPoint;
                // lastMousePoint starts at the press point so the first move's offset is measured
                // from it.
                lastMousePoint = currentMousePoint;
            }
        }

        /// <summary>
        /// Deselects all sites. If a ctrl key is pressed, this zone is toggled in the list of selected zones,
        /// else the list is set to this zone.
        /// </summary>
        /// <param name="sender">not used</param>
        /// <param name="e">not used</param>
        private void ZoneControl_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            ConfigurationControl config = GetParent();
            if (config != null)
            {
                foreach (NetworkConfigurationSite s in config.Configuration.Sites)
                {
                    s.IsSelected = false;
                }

                config.SelectedSite = null;

                if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                {
                    if (!config.SelectedZones.Contains(ConfigurationZone))
                    {
                        config.SelectedZones.Add(ConfigurationZone);
                    }
                    else
                    {
                        config.SelectedZones.Remove(ConfigurationZone);
                    }
                }
                else
                {
                    if (!config.SelectedZones.Contains(ConfigurationZone))
                    {
                        config.SelectedZones.Clear();
                    }

                    config.SelectedZone = ConfigurationZone;
                    if (!config.SelectedZones.Contains(ConfigurationZone))
                    {
                        config.SelectedZones.Add(ConfigurationZone);
                    }
                }

                config.refreshSelection(false, false);
            }
        }

        /// <summary>
        /// Handles mouse move while dragging. Moves the zone and all other selected zones with the mouse
        /// and snaps the zone back onto the angle of a linked site unless a shift key is pressed.
        /// </summary>
        /// <param name="sender">not used</param>
        /// <param name="e">not used</param>
        private void ZoneControl_MouseMove(object sender, MouseEventArgs e)
        {
            // In route configuration mode, moves are consumed and the zone never moves, even after
            // a mouse-down has started dragging.
            if (IsRouteConfigurationMode)
            {
                e.Handled = true;
                return;
            }

            if (!IsDragging)
            {
                return;
            }

            // The other selected zones' controls are collected so they can move by the same delta.
            // This zone is excluded, and each control is added once even if its zone appears more
            // than once.
            List<ZoneControl> selectedControls = new List<ZoneControl>();
            ConfigurationControl config = GetParent();

            if (config != null)
            {
                foreach (AssignConfigurationZone zone in config.SelectedZones.Where(s => s != ConfigurationZone))
                {
                    // Controls are matched by their underlying Zone, not by the
                    // AssignConfigurationZone instance.
                    ZoneControl control = config.canvas.Children.OfType<ZoneControl>().Where(c => c.ConfigurationZone.Zone == zone.Zone).FirstOrDefault();
                    if (control != null && !selectedControls.Contains(control))
                    {
                        selectedControls.Add(control);
                    }
                }
            }

            Point startLocation = Location;
            currentMousePoint = e.GetPosition((Canvas)Parent);

            // An event with no pointer change is ignored so the zone and its companions are not
            // moved by zero and snapping is not re-evaluated.
            if (currentMousePoint == lastMousePoint)
            {
                return;
            }

            // Mouse positions are taken relative to the parent Canvas, so the offset is in the
            // same coordinates as Location.
            Vector mouseOffset = currentMousePoint - lastMousePoint;
            e.Handled = true;
            Location = new Point(Location.X + mouseOffset.X, Location.Y + mouseOffset.Y);
            ScreenLocation = Location;
            // ScreenLocation was just set to Location, so this offset equals mouseOffset. It is
            // computed before any snap changes ScreenLocation, so other selected zones move by the
            // raw mouse delta and never by this zone's snap correction.
            Vector offset = ScreenLocation - startLocation;

            //Move all selected zones with the same offset as the main one
            if (selectedControls.Any())
            {
                foreach (ZoneControl s in selectedControls)
                {
                    s.Location += offset;
                    s.ScreenLocation += offset;
                }
            }

            bool isSnapped = false;

            //Check for links between this zone and sites in the network
            var links = ConfigurationZone.Configuration.ZoneConnections.Where(zc => zc.Zone == ConfigurationZone.Zone && Math.Abs(zc.Leg.Angle - zc.EquivalentZoneConnectionAngleInConfiguration) % 360 == 180);

            // Only links whose leg angle and stored zone-connection angle differ by exactly 180
            // degrees (mod 360) are snap candidates. For 90 and 270 the difference is 180, so the
            // link qualifies; for 90 and 280 it does not.
            foreach (var connection in links)
            {
                NetworkConfigurationSite neighbour = ConfigurationZone.Configuration.Sites.FirstOrDefault(s => s.Site.Legs.Contains(connection.Leg));

                if (neighbour != null)
                {
                    // Site positions are top-left corners, so adding (30, 30) moves to the site's
                    // centre, the same offset that Center uses for this 60x60 control.
                    Point neighbourLocation = neighbour.Position + new Vector(30, 30);
                    AngleVector angle = (neighbourLocation - (Location + (Vector)Center)).ToAngleVector();
                    var currentAngle = angle.Angle;

                    // The zone sits opposite the connection direction, so the angle to restore is
                    // the stored angle minus 180. For example, 270 gives 90.
                    var restoreAngle = connection.EquivalentZoneConnectionAngleInConfiguration - 180;

                    // no shift key - restore the angle and attach with whole number link length
                    if ((Math.Abs(restoreAngle - currentAngle) % 360) < 2 && !Keyboard.IsKeyDown(Key.LeftShift) && !Keyboard.IsKeyDown(Key.RightShift))
                    {
                        angle.Angle = restoreAngle;
                        // The link length is rounded to the nearest multiple of 10. For example,
                        // 47 becomes 50 and 44 becomes 40, which gives whole-number link lengths.
                        angle.Length = Math.Round(angle.Length / 10) * 10;
                        // Stepping back from the neighbour's centre along the restored vector
                        // places the zone exactly on the snapped angle and length.
                        Point location = neighbourLocation - (Vector)angle - (Vector)Center;
                        // Only ScreenLocation takes the snapped point. Location keeps following
                        // the raw mouse path, so the next move still starts from the unsnapped
                        // position and the zone can be pulled free again.
                        ScreenLocation = location;
                        isSnapped = true;
                        // The first matching link wins, and any other links are not considered for
                        // this move.
                        break;
                    }
                }
            }

            // With no snap, the screen position falls back to the logical Location. This undoes a
            // snap from an earlier move.
            if (!isSnapped)
            {
                ScreenLocation = Location;
            }

            // This is updated only after a real move. The offset is measured between consecutive
            // events, not from dragStartPoint.
            lastMousePoint = currentMousePoint;
        }

        /// <summary>
        /// sets is dragging to be false
        /// </summary>
        /// <param name="sender">not used</param>
        /// <param name="e">not used</param>
        private void ZoneControl_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Both checks are needed: a release without an earlier capture by this control, or
            // after dragging ended, is left to other handlers.
            if (IsMouseCaptured && IsDragging)
            {
                e.Handled = true;
                IsDragging = false;
                ReleaseMouseCapture();

                // Canvas.Left/Top hold the last displayed position, which may be a snapped one.
                // Copying it into Location commits the snap, and that is written through to
                // ConfigurationZone.Position.
                Location = new Point(Canvas.GetLeft(this), Canvas.GetTop(this));
                ScreenLocation = Location;
                Canvas.SetLeft(this, Location.X);
                Canvas.SetTop(this, Location.Y);
            }
        }

        /// <summary>
        /// Event handler for key down events - implements the arrow keys function to move the zone
        /// </summary>
        /// <param name="sender">not used</param>
        /// <param name="e">not used</param>
        private void ZoneControl_KeyDown(object sender, KeyEventArgs e)
        {
            // Arrow keys are ignored during a mouse drag so the two ways of moving do not fight
            // over Location.
            if (IsDragging)
            {
                return;
            }

            switch (e.Key)
            {
                case Key.Left:
                    {
                        // Each key press moves the zone by one unit. Other selected zones are not
                        // moved, and no snapping is applied.
                        Location += new Vector(-1, 0);
                        break;
                    }
                case Key.Up:
                    {
                        Location += new Vector(0, -1);
                        break;
                    }
                case Key.Right:
                    {
                        Location += new Vector(1, 0);
                        break;
                    }
                case Key.Down:
                    {
                        Location += new Vector(0, 1);
                        break;
                    }
                default:
                    {
                        // Other keys return without marking the event handled, so they still reach
                        // parent handlers.
                        return;
                    }
            }

            // ScreenLocation is synced afterwards so the control and its connectors follow the new
            // Location.
            ScreenLocation = Location;
            e.Handled = true;
        }

        /// <summary>
        /// Gets the parent configuration control of this zone
        /// </summary>
        /// <returns>the parent configuration control of this zone</returns>
        private ConfigurationControl GetParent()
        {
            // The search walks the logical tree, not the visual tree. It returns null when no
            // ConfigurationControl ancestor exists, and the mouse handlers then skip selection
            // work.
            DependencyObject element = this;
            while (element != null)
            {
                if (element is ConfigurationControl)
                {
                    break;
                }
                element = LogicalTreeHelper.GetParent(element);
            }
            return (ConfigurationControl)element;
        }

        #region ConfigurationZone display
        /// <summary>
        /// Dependency Property
        /// </summary>
        public static readonly DependencyProperty ConfigurationZoneProperty = DependencyProperty.Register("ConfigurationZone", typeof(AssignConfigurationZone), typeof(ZoneControl), new PropertyMetadata((t, e) => ((ZoneControl)t).OnConfigurationZoneChanged(e)));

        public SimpleAssignNetworkLayoutZoneConnectorControl_Smaller zoneConnectorControl;


        private void OnConfigurationZoneChanged(DependencyPropertyChangedEventArgs e)
        {
            // The size is re-measured against 60x60 whenever the zone changes.
            Measure(new Size(60, 60));
            Width = DesiredSize.Width;
            Height = DesiredSize.Height;

            PropertyDescriptor pd = DependencyPropertyDescriptor.FromProperty(AssignConfigurationZone.IsSelectedProperty, typeof(AssignConfigurationZone));

            var oldZone = e.OldValue as AssignConfigurationZone;
            var newZone = e.NewValue as AssignConfigurationZone;

            if (oldZone != null)
            {
                // The handler is removed from the old zone so a replaced zone no longer changes
                // this control's highlight and focus.
                pd.RemoveValueChanged(oldZone, NetworkZoneIsSelectedChanged);
            }

            if (newZone == null)
            {
                zoneImage.Zone = null;
                if (zoneTitle != null)
                {
                    zoneTitle.Text = string.Empty;
                }
            }
            else
            {
                pd.AddValueChanged(newZone, NetworkZoneIsSelectedChanged);
                zoneImage.Zone = ConfigurationZone.Zone;
                // The binding goes through this control, so the text follows later
                // ConfigurationZone changes without rebinding.
                zoneImage.SetBinding(SimpleZone_Smaller.TextProperty, new System.Windows.Data.Binding("ConfigurationZone.Zone.Zone.ID") { Source = this });

                // The connector control must exist before Location is set, so that the
                // ScreenLocation refresh places it.
                addZoneConnectorControl();

                // This takes the stored position. Setting Location writes the same value back to
                // Position.
                Location = ConfigurationZone.Position;
                ScreenLocation = Location;
            }
        }

        private void NetworkZoneIsSelectedChanged(object sender, EventArgs e)
        {
            // The image and the connector are filled with the same colour so selection shows on
            // both.
            zoneImage.ZoneEllipse.Fill = ConfigurationZone.IsSelected ? new SolidColorBrush(Color.FromRgb(204, 204, 204)) : Brushes.Transparent;
            zoneConnectorControl.Fill = ConfigurationZone.IsSelected ? new SolidColorBrush(Color.FromRgb(204, 204, 204)) : Brushes.Transparent;

            if (ConfigurationZone.IsSelected)
            {
                // A newly selected zone takes keyboard focus, so arrow keys act on the zone most
                // recently selected.
                Keyboard.Focus(this);
            }
        }

        #endregion

        public void addZoneConnectorControl()
        {

            zoneConnectorControl = new SimpleAssignNetworkLayoutZoneConnectorControl_Smaller(ConfigurationZone.Configuration, ConfigurationZone.Zone, false, false, IsDisableNewZoneLinks);
            // Clicks on the connector are marked handled here so they do not select or start
            // dragging the zone.
            zoneConnectorControl.MouseLeftButtonDown += zoneBorder_MouseLeftButtonDown;

            // The connector is centred on Center using its own size.
            Canvas.SetLeft(zoneConnectorControl, Center.X - zoneConnectorControl.Width / 2);
            Canvas.SetTop(zoneConnectorControl, Center.Y - zoneConnectorControl.Height / 2);



            Panel.SetZIndex(zoneConnectorControl, 5);
            this.Children.Add(zoneConnectorControl);

            // Passing default args works because the handler ignores its argument. This places the
            // new connector at the current screen position.
            OnScreenLocationChanged(default(DependencyPropertyChangedEventArgs)); //refresh connector locations
        }

        public void removeZoneConnectorControl()
        {
            this.Children.Remove(zoneConnectorControl);
        }

        #region ConfigurationZones display
        /// <summary>
        /// Dependency Property
        /// </summary>
        public static readonly DependencyProperty ConfigurationZonesProperty = DependencyProperty.Register("ConfigurationZones", typeof(List<AssignConfigurationZone>), typeof(ZoneControl), new PropertyMetadata((t, e) => ((ZoneControl)t).OnConfigurationZonesChanged(e)));


        public List<AssignConfigurationZone> ConfigurationZones
        {
            get { return (List<AssignConfigurationZone>)GetValue(ConfigurationZonesProperty); }
            set { SetValue(ConfigurationZonesProperty, value); }
        }

        private void OnConfigurationZonesChanged(DependencyPropertyChangedEventArgs e)
        {
            Measure(new Size(60, 60));
            Width = DesiredSize.Width;
            Height = DesiredSize.Height;

            PropertyDescriptor pd = DependencyPropertyDescriptor.FromProperty(AssignConfigurationZone.IsSelectedProperty, typeof(AssignConfigurationZone));

            var oldZone = e.OldValue as AssignConfigurationZone;
            var newZone = e.NewValue as AssignConfigurationZone;

            if (oldZone != null)
            {
                pd.RemoveValueChanged(oldZone, NetworkZonesSelectedChanged);
            }

            if (newZone == null)
            {
                zoneImage.Zone = null;
                if (zoneTitle != null)
                {
                    zoneTitle.Text = string.Empty;
                }
            }
            else
            {
                zoneTitle.Text = newZone.Zone.Zone.Name;
                pd.AddValueChanged(newZone, NetworkZonesSelectedChanged);
                zoneImage.Zone = ConfigurationZone.Zone;
                zoneIcon.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/images/SiteType_SignalsAtGrade_19.png"));

                Location = ConfigurationZone.Position;
                ScreenLocation = Location;
            }
        }

        private void NetworkZonesSelectedChanged(object sender, EventArgs e)
        {

        }

        #endregion

        private void zoneBorder_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }


        #region management
        /// <summary>
        /// Method to refresh a zone control
        /// </summary>
        public void Refresh()
        {
            zoneConnectorControl.Refresh();
        }

        /// <summary>
        /// manually refreshs screen location
        /// </summary>
        public void RefreshScreenLocation()
        {
            foreach (SimpleAssignNetworkLayoutZoneConnectorControl_Smaller connector in this.Children.OfType<SimpleAssignNetworkLayoutZoneConnectorControl_Smaller>())
            {
                connector.ManualRefreshCentre();
            }
        }
        #endregion
    }
}
