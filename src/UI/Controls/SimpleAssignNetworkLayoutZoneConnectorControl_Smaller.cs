using System.Runtime.CompilerServices;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout.AssignNetwork;
using AlroVex.SI.Graphics.Layout.Network;
using AlroVex.SI.UI.Extension;

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// Smaller version of SimpleAssignNetworkLayoutZoneConnectorControl.
    /// </summary>
    public class SimpleAssignNetworkLayoutZoneConnectorControl_Smaller : DragSource<AssignSchemeZone>, IAcceptsDropData<Leg>
    {
        #region dependency properties

        /// <summary>
        /// Register dependency properties, inherits from FrameworkElement DependencyProperty.
        /// </summary>
        public static DependencyProperty IsDisableNewZoneLinksProperty = DependencyProperty.Register("IsDisableNewZoneLinks", typeof(bool), typeof(SimpleAssignNetworkLayoutZoneConnectorControl_Smaller), new PropertyMetadata(false));
        /// <summary>
        /// if this connection's zone is currently disabled.
        /// </summary>
        public bool IsDisableNewZoneLinks

        {
            get { return (bool)GetValue(IsDisableNewZoneLinksProperty); }
            set { SetValue(IsDisableNewZoneLinksProperty, value); }
        }

        /// <summary>
        /// The centre property.
        /// </summary>
        public static DependencyProperty CentreProperty = DependencyProperty.Register("Centre", typeof(Point), typeof(SimpleAssignNetworkLayoutZoneConnectorControl_Smaller), new PropertyMetadata((s, e) => ((SimpleAssignNetworkLayoutZoneConnectorControl_Smaller)s).OnCentreChanged(e)));

        /// <summary>
        /// The local centre property.
        /// </summary>
        public static DependencyProperty LocalCentreProperty = DependencyProperty.Register("LocalCentre", typeof(Point), typeof(SimpleAssignNetworkLayoutZoneConnectorControl_Smaller), new PropertyMetadata(null));

        /// <summary>
        /// The brush property.
        /// </summary>
        public static DependencyProperty BrushProperty = DependencyProperty.Register("Brush", typeof(Brush), typeof(SimpleAssignNetworkLayoutZoneConnectorControl_Smaller), new PropertyMetadata(new SolidColorBrush(Color.FromArgb(192, 157, 157, 157))));

        /// <summary>
        /// The fill property.
        /// </summary>
        public static DependencyProperty FillProperty = DependencyProperty.Register("Fill", typeof(Brush), typeof(SimpleAssignNetworkLayoutZoneConnectorControl_Smaller), new PropertyMetadata((s, e) => ((SimpleAssignNetworkLayoutZoneConnectorControl_Smaller)s).OnFillChanged(e)));

        #endregion

        public static int ZONECONNECTORWIDTH = 60;
        public static int ZONECONNECTORHEIGHT = 60;
        public static int NUM_SEGMENTS = 8;

        /// <summary>
        /// The click routed event.
        /// </summary>
        public static readonly RoutedEvent ClickEvent = EventManager.RegisterRoutedEvent("Click", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(SimpleAssignNetworkLayoutZoneConnectorControl_Smaller));

        public NetworkConfiguration configuration;
        private List<bool> segments;
        private Canvas shape;
        private Ellipse zoneConnectorEllipse;
        private Ellipse zoneConnectorBorder;
        private double zoneConnectorBorderRadius;
        private double zoneConnectorEllipseRadius;
        private AssignSchemeZone zone;
        private List<bool> segmentList;
        private List<AssignConfigurationZoneConnection> zoneConnections;
        private Point? _ClickSourcePoint;
        private Rect bounds;

        /// <summary>
        /// Initialises a new instance of the <see cref="SimpleAssignNetworkLayoutZoneConnectorControl_Smaller"/> class.
        /// </summary>
        /// <param name="configuration">The configuration.</param>
        /// <param name="data">The underlying zone data.</param>
        /// <param name="isApproachOnly">if set to <c>true</c> means connector should only allow approach connections.</param>
        /// <param name="isExitOnly">if set to <c>true</c> means connector should only allow exit connections.</param>
        /// <param name="isDisableZonenewLinks">
        /// if set to <c>true</c> [is disable zone links].
        /// </param>
        public SimpleAssignNetworkLayoutZoneConnectorControl_Smaller(
            NetworkConfiguration configuration, AssignSchemeZone data, bool isApproachOnly, bool isExitOnly, bool isDisableZonenewLinks)
        {
            segments = new List<bool> { false, false, false, false, false, false, false, false };
            Segments = segments;
            ZoneConnections = new List<AssignConfigurationZoneConnection>();
            DragData = data;

            // IMPORTANT MUST SET SIZES HERE
            // This could be done in the configuration control. however this is self contained doesnt need to have anything else
            // correctly positioned
            LocalCentre = new Point(30, 30);
            Width = ZONECONNECTORWIDTH;
            Height = ZONECONNECTORHEIGHT;

            // Width must be set before this line; with 60 the border radius is 30.
            zoneConnectorBorderRadius = this.Width / 2;

            shape = new Canvas { Width = this.Width, Height = this.Height };
            zoneConnectorEllipse = new Ellipse {
                Width = 56,
                Height = 56,
                StrokeThickness = 10,
                Fill = Brushes.Transparent
            };
            // Binding to this control makes the stroke follow later changes to Brush, such as
            // those made in Refresh.
            zoneConnectorEllipse.SetBinding(Shape.StrokeProperty, new Binding("Brush") { Source = this });
            // Inner radius is 28. CanDrop's inner zone and the endpoint math depend on it.
            zoneConnectorEllipseRadius = zoneConnectorEllipse.Width / 2;
            Canvas.SetLeft(zoneConnectorEllipse, 0);
            Canvas.SetTop(zoneConnectorEllipse, 0);
            shape.Children.Add(zoneConnectorEllipse);
            var zoneConnectorBorder = new Ellipse {
                Width = 60,
                Height = 60,
                StrokeThickness = 0.5,
                Fill = Brushes.Transparent
            };
            zoneConnectorBorder.SetBinding(Shape.StrokeProperty, new Binding("Brush") { Source = this });
            Canvas.SetLeft(zoneConnectorBorder, -2);
            Canvas.SetTop(zoneConnectorBorder, -2);
            shape.Children.Add(zoneConnectorBorder);

            // Both rings raise Click, so a press on either the thick stroke or the thin border
            // counts.
            zoneConnectorEllipse.MouseLeftButtonDown += new MouseButtonEventHandler(ellipse_MouseLeftButtonDown);
            zoneConnectorBorder.MouseLeftButtonDown += new MouseButtonEventHandler(ellipse_MouseLeftButtonDown);

            IsDisableNewZoneLinks = isDisableZonenewLinks;

            this.Content = shape;
            this.configuration = configuration;

            // Lets the hosting configuration control know when a drag from this connector
            // finishes.
            this.DragEnded += new RoutedEventHandler(LegLinkPoint_DragEnded);
        }

        /// <summary>
        /// Ellipse_s the mouse left button down.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="MouseButtonEventArgs"/> instance containing the event data.</param>
        private void ellipse_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            RaiseEvent(new RoutedEventArgs(ClickEvent) { Source = this });
        }

        /// <summary>
        /// Occurs when a left click on the approach zone control
        /// </summary>
        public event RoutedEventHandler Click
        {
            add { this.AddHandler(ClickEvent, value); }
            remove { this.RemoveHandler(ClickEvent, value); }
        }

        /// <summary>
        /// Handles the DragEnded event of the LegLinkPoint control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void LegLinkPoint_DragEnded(object sender, RoutedEventArgs e)
        {
            // Notify parent container that drag operation has ended
            var configurationControl = this.FindAncestor<ConfigurationControl>();
            // The control may not be hosted inside a ConfigurationControl, in which case there is
            // nobody to notify.
            if (configurationControl == null)
                return;
            configurationControl.OnDragEnded();
        }

        /// <summary>
        /// Drag Format
        /// </summary>
        protected override string DragFormat
        {
            get
            {
                return "SI10NetworkConfiguration";
            }
        }

        #region drag
        /// <summary>
        /// Gets the zone data.
        /// </summary>
        /// <value>
        /// The data.
        /// </value>
        public override AssignSchemeZone DragData
        {
            get
            {
                return Zone;
            }
            set
            {
                Zone = value;
            }
        }

        /// <summary>
        /// Gets or sets the zone.
        /// </summary>
        /// <value>
        /// The zone.
        /// </value>
        public AssignSchemeZone Zone
        {
            get
            {
                return zone;
            }
            set
            {
                zone = value;
            }
        }

        /// <summary>
        /// Gets the segments.
        /// </summary>
        /// <value>
        /// The segments.
        /// </value>
        public List<bool> Segments
        {
            get
            {
                return segmentList;
            }
            private set
            {
                segmentList = value;
            }
        }

        /// <summary>
        /// Gets the zone connections.
        /// </summary>
        /// <value>
        /// The zone connections.
        /// </value>
        public List<AssignConfigurationZoneConnection> ZoneConnections
        {
            get
            {
                return zoneConnections;
            }
            set
            {
                zoneConnections = value;
            }
        }

        #endregion

        /// <summary>
        /// Gets the drag allowed effects.
        /// </summary>
        /// <value>
        /// The drag allowed effects.
        /// </value>
        protected override DragDropEffects DragAllowedEffects
        {
            get
            {
                return DragDropEffects.Link;
            }
        }

        /// <summary>
        /// Begins the drag.
        /// </summary>
        protected override void BeginDrag()
        {
            // Keeps the press position as the drag origin. It is captured before base.BeginDrag
            // starts the drag.
            if (lastMouseDownPoint.HasValue)
                ClickSourcePoint = new Point(lastMouseDownPoint.Value.X, lastMouseDownPoint.Value.Y);
            base.BeginDrag();
        }

        /// <summary>
        /// Determine if a drop is allowed.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="dropPoint">The drop point.</param>
        /// <returns>
        /// A value indicating whether a drop is allowed.
        /// </returns>
        public bool CanDrop(Leg data, Point dropPoint)
        {
            // Dont allow drag connectors to start of end
            if (IsDisableNewZoneLinks)
                return false;

            // Angle runs counter-clockwise from the positive X axis, in degrees within 0 to 360,
            // measured about LocalCentre.
            var dropAngle = calculateAngleFromDropPoint(dropPoint);
            // This is the point 18 units out from LocalCentre along the drop direction (inner
            // ellipse radius 28 less 10). A drop lying between the centre and this point counts as
            // inner. For example, at angle 0 centreX is 48, so a drop at X 40 is rejected.
            var centreX = LocalCentre.X + (Math.Cos(DegreesToRadians(dropAngle)) * (zoneConnectorEllipseRadius - 10));
            // Y is subtracted because screen Y grows downward while the angle is measured with Y
            // upward.
            var centreY = LocalCentre.Y - (Math.Sin(DegreesToRadians(dropAngle)) * (zoneConnectorEllipseRadius - 10));

            bool isNearCentre = false;

            // Exact axis angles test only the one coordinate that changes along that axis. The
            // quadrant branches below need both coordinates on the centre side.
            if (dropAngle == 0)
            {
                if (centreX > dropPoint.X)
                    isNearCentre = true;
            }
            else if (dropAngle == 90)
            {
                if (centreY < dropPoint.Y)
                    isNearCentre = true;
            }
            else if (dropAngle == 180)
            {
                if (centreX < dropPoint.X)
                    isNearCentre = true;
            }
            else if (dropAngle == 270)
            {
                if (centreY > dropPoint.Y)
                    isNearCentre = true;
            }
            else if (dropAngle > 0 && dropAngle < 90)
            {
                if ((centreX > dropPoint.X) && (centreY < dropPoint.Y))
                    isNearCentre = true;
            }
            else if (dropAngle > 90 && dropAngle < 180)
            {
                if ((centreX < dropPoint.X) && (centreY < dropPoint.Y))
                    isNearCentre = true;
            }
            else if (dropAngle > 180 && dropAngle < 270)
            {
                if ((centreX < dropPoint.X) && (centreY > dropPoint.Y))
                    isNearCentre = true;
            }
            else if (dropAngle > 270 && dropAngle < 360)
            {
                if ((centreX > dropPoint.X) && (centreY > dropPoint.Y))
                    isNearCentre = true;
            }

            // Drops on the inner part of the connector are not allowed
            if (isNearCentre)
                return false;

            // Capacity counts cover every connection of this zone across the whole configuration,
            // not just those this control created.
            var zoneRelatedConnections = configuration.ZoneConnections.Where(nl => nl.Zone == Zone).ToList();
            var zoneTotalInbound = AssignConfigurationZoneConnection.ZONETOTALINBOUNDCONNECTIONS;
            var zoneTotalOutbound = AssignConfigurationZoneConnection.ZONETOTALOUTBOUNDCONNECTIONS;
            var totalInboundConnections = zoneRelatedConnections.Sum(nl => nl.countInboundConnections());
            var totalOutboundConnections = zoneRelatedConnections.Sum(nl => nl.countOutboundConnections());

            // All connections associated with data
            var totalConnectionsBetween = configuration.ZoneConnections.Where(nl => nl.Leg == data);

            // Counts connections from any leg of the same site, not only this leg.
            var siteConnections = configuration.ZoneConnections.Where(nl => nl.Leg.Site == data.Site).Count();
            var existingLegs = data.Site.SortedExistingLegs.Count();

            // A leg may be linked to a zone at most once, and the check after this one rejects it
            // if it is linked to any zone at all.
            if (zoneRelatedConnections.Any(nc => nc.Leg == data))
                return false;

            if (totalConnectionsBetween.Any())
                return false;

            // At least one existing leg of the site must stay unlinked. For example, a site with 4
            // legs accepts at most 3 zone connections.
            if (siteConnections >= existingLegs - 1)
                return false;

            // Only allow new connections if there are connections left
            if (totalInboundConnections == zoneTotalInbound && totalOutboundConnections == zoneTotalOutbound)
                return false;

            // With inbound full, legs that would use inbound capacity (one-way exit or two-way)
            // cannot be added.
            if (totalInboundConnections == zoneTotalInbound && (data.IsOneWayExit || data.IsTwoWay))
                return false;

            // Free outbound capacity, with inbound either free or already screened above, accepts
            // the leg.
            if (totalOutboundConnections != zoneTotalOutbound)
                return true;

            // Outbound is full here, so only legs that are neither one-way approach nor two-way
            // remain acceptable.
            return !data.IsOneWayApproach && !data.IsTwoWay;
        }

        /// <summary>
        /// Performs the drop.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="dropPoint">The drop point.</param>
        public void OnDrop(Leg data, Point dropPoint)
        {
            var angle = calculateAngleFromDropPoint(dropPoint);
            int segmentIndex = 0;
            // Depending on where this was dropped work out where to put the connection
            if ((angle >= 337.5 && angle < 360) || (angle >= 0 && angle < 22.5))
            {
                angle = 0f;
                segmentIndex = 0;
            }
            else if (angle >= 22.5 && angle < 67.5)
            {
                angle = 45f;
                segmentIndex = 1;
            }
            else if (angle >= 67.5 && angle < 112.5)
            {
                angle = 90f;
                segmentIndex = 2;
            }
            else if (angle >= 112.5 && angle < 157.5)
            {
                angle = 135f;
                segmentIndex = 3;
            }
            else if (angle >= 157.5 && angle < 202.5)
            {
                angle = 180f;
                segmentIndex = 4;
            }
            else if (angle >= 202.5 && angle < 247.5)
            {
                angle = 225f;
                segmentIndex = 5;
            }
            else if (angle >= 247.5 && angle < 292.5)
            {
                angle = 270f;
                segmentIndex = 6;
            }
            else if (angle >= 292.5 && angle < 337.5)
            {
                angle = 315f;
                segmentIndex = 7;
            }

            // Marks the snapped position as taken. Segments refers to this same list, so readers
            // of Segments see the change.
            segments[segmentIndex] = true;
            // cap keeps the snapped angle before it is rewritten into a rotation further down.
            var cap = angle;
            // Half-angle between the approach and exit endpoints. ZONECONNECTORWIDTH / 2 is
            // integer division giving 30, so atan2(8, 30) is about 14.93 degrees. This must match
            // the offset in OnCentreChanged.
            var cab = RadiansToDegrees(Math.Atan2(8, ZONECONNECTORWIDTH / 2));
            // Keeps ca within 0 to 360. For angle 0, ca becomes about 345.07 and cb about 14.93.
            var ca = angle - cab;
            if (ca < 0)
                ca += 360;
            var cb = (angle + cab) % 360;

            // Endpoints sit on the outer border radius (30) around the global Centre, not
            // LocalCentre, so they land in the layout's coordinates.
            var newCentreX = Centre.X + (Math.Cos(DegreesToRadians(ca)) * zoneConnectorBorderRadius);
            var newCeentreY = Centre.Y - (Math.Sin(DegreesToRadians(ca)) * zoneConnectorBorderRadius);
            var newCentreX2 = Centre.X + (Math.Cos(DegreesToRadians(cb)) * zoneConnectorBorderRadius);
            var newCeentreY2 = Centre.Y - (Math.Sin(DegreesToRadians(cb)) * zoneConnectorBorderRadius);

            var approachEndPoint = new Point();
            var exitEndpoint = new Point();

            // Drive side decides which of the two offset points is the approach. OnCentreChanged
            // applies the same swap.
            if (data.Site.Driveonleft)
            {
                approachEndPoint = new Point(newCentreX, newCeentreY);
                exitEndpoint = new Point(newCentreX2, newCeentreY2);
            }
            else
            {
                approachEndPoint = new Point(newCentreX2, newCeentreY2);
                exitEndpoint = new Point(newCentreX, newCeentreY);
            }

            // C# % keeps the sign, so the result lies in (-360, 0]. For example, 0 gives -90 and
            // 270 gives 0.
            angle = -(angle + 90) % 360;
            var newConnection = new AssignConfigurationZoneConnection(configuration, Zone, data, angle, cap, approachEndPoint, exitEndpoint);

            // Add the new connection
            configuration.ZoneConnections.Add(newConnection);
            ZoneConnections.Add(newConnection);
        }

        #region process drag
        /// <summary>
        /// Called when [drag started].
        /// </summary>
        /// <param name="data">The data.</param>
        public void OnDragStarted(Leg data)
        {
        }

        /// <summary>
        /// Called when drag entered.
        /// </summary>
        /// <param name="data">The data.</param>
        public void OnDragEnter(Leg data)
        {
        }

        /// <summary>
        /// Called when drag is over the drop target.
        /// </summary>
        /// <param name="data">The data.</param>
        public void OnDragOver(Leg data)
        {
        }

        /// <summary>
        /// Called when [drag leave].
        /// </summary>
        /// <param name="data">The data.</param>
        public void OnDragLeave(Leg data)
        {
        }

        /// <summary>
        /// Called when drag has ended.
        /// </summary>
        public void OnDragEnded()
        {
        }
        #endregion

        /// <summary>
        /// Gets or sets the centre of the zone connector
        /// </summary>
        /// <value>
        /// The centre.
        /// </value>
        public Point Centre
        {
            get { return (Point)GetValue(CentreProperty); }
            set { SetValue(CentreProperty, value); }
        }

        /// <summary>
        /// Gets or sets LocalCentre of the zone connector
        /// </summary>
        /// <value>
        /// The centre.
        /// </value>
        public Point LocalCentre
        {
            get { return (Point)GetValue(LocalCentreProperty); }
            set { SetValue(LocalCentreProperty, value); }
        }

        /// <summary>
        /// Raises the <see cref="E:CentreChanged" /> event.
        /// </summary>
        /// <param name="e">The <see cref="DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private void OnCentreChanged(DependencyPropertyChangedEventArgs e)
        {
            // Recomputes endpoints with the same offset and drive-side rule as OnDrop, so
            // connections follow the connector when it moves.
            foreach (var zoneConnection in this.ZoneConnections)
            {
                var offsetAngle = RadiansToDegrees(Math.Atan2(8, ZONECONNECTORWIDTH / 2));
                var approachAngle = zoneConnection.ActualZoneConnectionAngle - offsetAngle;
                // Wraps a negative angle back into 0 to 360, as in OnDrop.
                if (approachAngle < 0)
                {
                    approachAngle += 360;
                }

                var zoneConnectorConnectionAngle = (zoneConnection.ActualZoneConnectionAngle + offsetAngle) % 360;
                var newCentreXApproach = Centre.X + (Math.Cos(DegreesToRadians(approachAngle)) * zoneConnectorBorderRadius);
                var newCentreYApproach = Centre.Y - (Math.Sin(DegreesToRadians(approachAngle)) * zoneConnectorBorderRadius);
                var newCentreXExit = Centre.X + (Math.Cos(DegreesToRadians(zoneConnectorConnectionAngle)) * zoneConnectorBorderRadius);
                var newCentreYExit = Centre.Y - (Math.Sin(DegreesToRadians(zoneConnectorConnectionAngle)) * zoneConnectorBorderRadius);

                if (zoneConnection.Leg.Site.Driveonleft)
                {
                    zoneConnection.ApproachCoordinates = new Point(newCentreXApproach, newCentreYApproach);
                    zoneConnection.ExitCoordinates = new Point(newCentreXExit, newCentreYExit);
                }
                else
                {
                    zoneConnection.ApproachCoordinates = new Point(newCentreXExit, newCentreYExit);
                    zoneConnection.ExitCoordinates = new Point(newCentreXApproach, newCentreYApproach);
                }
            }
        }

        /// <summary>
        /// Updates the connections.
        /// </summary>
        /// <param name="connection">The connection.</param>
        public void UpdateConnections(AssignConfigurationZoneConnection connection)
        {
            // Prevents the same connection being repositioned twice in OnCentreChanged.
            if ((ZoneConnections.Contains(connection) == false))
            {
                ZoneConnections.Add(connection);
            }
        }

        #region dependancy properties

        /// <summary>
        /// Gets or sets the brush.
        /// </summary>
        /// <value>
        /// The brush.
        /// </value>
        public Brush Brush
        {
            get { return (Brush)GetValue(BrushProperty); }
            set { SetValue(BrushProperty, value); }
        }

        /// <summary>
        /// Gets or sets the fill.
        /// </summary>
        /// <value>
        /// The fill.
        /// </value>
        public Brush Fill
        {
            get { return (Brush)GetValue(FillProperty); }
            set { SetValue(FillProperty, value); }
        }

        /// <summary>
        /// Raises the <see cref="E:FillChanged"/> event.
        /// </summary>
        /// <param name="e">The <see cref="DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private void OnFillChanged(DependencyPropertyChangedEventArgs e)
        {
            // The inner ellipse fill is not bound, so it is copied here whenever Fill changes.
            zoneConnectorEllipse.Fill = this.Fill;
        }
        #endregion

        /// <summary>
        /// Gets or sets the bounds.
        /// </summary>
        /// <value>
        /// The bounds.
        /// </value>
        public Rect Bounds
        {
            get
            {
                return bounds;
            }
            private set
            {
                bounds = value;
            }
        }
        /// <summary>
        /// Gets or sets the click source point.
        /// </summary>
        /// <value>
        /// The click source point.
        /// </value>
        public Point? ClickSourcePoint
        {
            get
            {
                return _ClickSourcePoint;
            }
            private set
            {
                _ClickSourcePoint = value;
            }
        }

        /// <summary>
        /// Gets the outer border circle for the zone connector
        /// </summary>
        public double zoneConnectorOuterBorderRadius
        {
            get
            {
                return zoneConnectorBorderRadius;
            }
            private set
            {
                zoneConnectorBorderRadius = value;
            }
        }

        /// <summary>
        /// Gets the inner circle radius for the zone connector
        /// </summary>
        public double zoneConnectorInnerCircleRadius
        {
            get
            {
                return zoneConnectorEllipseRadius;
            }
            private set
            {
                zoneConnectorEllipseRadius = value;
            }
        }

        /// <summary>
        /// Degrees to radians.
        /// </summary>
        /// <param name="angle">The angle.</param>
        /// <returns></returns>
        private double DegreesToRadians(double angle)
        {
            return angle * Math.PI / 180.0;
        }

        /// <summary>
        /// Radianses to degrees.
        /// </summary>
        /// <param name="angle">The angle.</param>
        /// <returns></returns>
        private double RadiansToDegrees(double angle)
        {
            return angle * 180 / Math.PI;
        }

        /// <summary>
        /// Clears source point.
        /// </summary>
        public void ClearSourcePoint()
        {
            // Clears the origin captured in BeginDrag, so a later drag does not reuse a stale
            // point.
            this.ClickSourcePoint = null;
        }

        /// <summary>
        /// Calculates the angle from drop point.
        /// </summary>
        /// <param name="dropPoint">The drop point.</param>
        /// <returns></returns>
        private float calculateAngleFromDropPoint(Point dropPoint)
        {
            // Y is negated so the angle is counter-clockwise on screen. Atan2 returns -180 to 180,
            // and the loop below lifts it into 0 to 360. For example, a drop at (30, 0) with
            // LocalCentre (30, 30) gives 90.
            var angle = Math.Atan2(-(dropPoint.Y - LocalCentre.Y), (dropPoint.X - LocalCentre.X)) * 180 / Math.PI;

            while (angle < 0)
                angle += 360;

            return (float)angle;
        }

        /// <summary>
        /// Refresh the control properties.
        /// </summary>
        public void Refresh()
        {
            // Green marks a zone that has at least one connection anywhere in the configuration;
            // otherwise the default grey is restored.
            if (configuration.ZoneConnections.Any(zc => zc.Zone == Zone))
            {
                Brush = new SolidColorBrush(Color.FromRgb(0, 200, 0));
            }
            else
            {
                Brush = new SolidColorBrush(Color.FromArgb(192, 157, 157, 157));
            }
        }

        /// <summary>
        /// Manuals the index of the refresh centre.
        /// </summary>
        public void ManualRefreshCentre()
        {
            // The handler does not read its argument, so default event args are enough to force a
            // recompute.
            this.OnCentreChanged(new DependencyPropertyChangedEventArgs());
        }
    }
}
