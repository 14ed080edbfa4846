/*
 * Draws a small marker for one Leg of a NetworkConfiguration. The marker is a drag source for that
 * Leg and a drop target for other Legs and for AssignSchemeZone items. Dropping a Leg adds a
 * NetworkConfigurationLink after CanDrop has checked one-way and two-way pairing, existing links,
 * zone connections and sites. While a Leg drag hovers, a temporary link sits in
 * configuration.Links as a preview, and it is removed on leave or drop. Dropping a zone snaps the
 * click point on that zone's connector control to one of eight 45-degree sectors and adds an
 * AssignConfigurationZoneConnection to both the configuration and the connector. The
 * configuration's Rotation is bound into the control, and every rotation or Centre change
 * recomputes ApproachCentre and ExitCentre.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout.Coordinates;
using AlroVex.SI.Graphics.Layout.Network;
using AlroVex.SI.Graphics.Layout.Site;
using AlroVex.SI.UI.Extension;
using AlroVex.SI.Graphics.Layout.AssignNetwork;
using System.Collections.Generic;

namespace AlroVex.SI.UI.Controls
{

    /// <summary>
    /// Control to display a special Leg.
    /// </summary>
    public class SimpleNetworkLayoutLinkControl_Smaller : DragSource<Leg>, IAcceptsDropData<Leg>, IAcceptsDropData<AssignSchemeZone>, INetworkLayoutLinkControl
    {
        /// <summary>
        /// Preview link added by OnDragEnter and marked IsTemporary. It is set only while a Leg
        /// drag hovers here and is cleared by OnDragLeave or OnDrop. The Leg CanDrop filters out
        /// temporary links, so this preview does not block the drop it stands for.
        /// </summary>
        private NetworkConfigurationLink tempLink;

        /// <summary>
        /// Bubbling routed event raised when either rectangle gets a left button press; the Click
        /// CLR event below wraps it.
        /// </summary>
        public static readonly RoutedEvent ClickEvent = EventManager.RegisterRoutedEvent("Click", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(SimpleNetworkLayoutLinkControl_Smaller));

        private NetworkConfiguration configuration;

        #region Properties

        /// <summary>
        /// Canvas holding the two rectangles; the constructor also sets it as this control's
        /// Content.
        /// </summary>
        Canvas shape;

        /// <summary>
        /// While true, CanDrop(AssignSchemeZone) refuses every zone drop; Leg drops are unaffected.
        /// </summary>
        public static DependencyProperty IsDisableNewZoneLinksProperty = DependencyProperty.Register("IsDisableNewZoneLinks", typeof(bool), typeof(SimpleNetworkLayoutLinkControl_Smaller), new PropertyMetadata(false));

        /// <summary>
        /// Bound to configuration.Rotation in the constructor; its change callback recomputes
        /// ApproachCentre and ExitCentre through OnCentreChanged.
        /// </summary>
        public static DependencyProperty RotationProperty = DependencyProperty.Register("Rotation", typeof(int), typeof(SimpleNetworkLayoutLinkControl_Smaller),
            new PropertyMetadata((s, e) => ((SimpleNetworkLayoutLinkControl_Smaller)s).OnRotationChanged(e)));

        public static DependencyProperty CentreProperty = DependencyProperty.Register("Centre", typeof(Point), typeof(SimpleNetworkLayoutLinkControl_Smaller),
            new PropertyMetadata((s, e) => ((SimpleNetworkLayoutLinkControl_Smaller)s).OnCentreChanged(e)));

        /// <summary>
        /// Written only by OnCentreChanged; with no metadata both points read as (0,0) until Centre
        /// or Rotation first changes.
        /// </summary>
        public static DependencyProperty ApproachCentreProperty = DependencyProperty.Register("ApproachCentre", typeof(Point), typeof(SimpleNetworkLayoutLinkControl_Smaller), null);
        public static DependencyProperty ExitCentreProperty = DependencyProperty.Register("ExitCentre", typeof(Point), typeof(SimpleNetworkLayoutLinkControl_Smaller), null);

        private Vector offsetFromParentCentre;
        internal Vector OffsetFromParentCentre
        {
            get { return offsetFromParentCentre; }
            set { offsetFromParentCentre = value; }
        }

        /// <summary>
        /// Default shared by both rectangles, whose Fill is bound to Brush; alpha 192 of 255 leaves
        /// it partly transparent.
        /// </summary>
        public static DependencyProperty BrushProperty = DependencyProperty.Register("Brush", typeof(Brush), typeof(SimpleNetworkLayoutLinkControl_Smaller), new PropertyMetadata(new SolidColorBrush(Color.FromArgb(192, 157, 157, 157))));

        #endregion

        #region Constructor
        /// <summary>
        /// Create a new LegLinkPointControl that displays information about a particular lane of a Leg.
        /// </summary>
        /// <param name="configuration">NetworkConfiguration displaying this LegLinkPointControl.</param>
        /// <param name="data">Leg that this LegLinkPointControl displays.</param>
        /// <param name="isApproachOnly">Whether this LegLinkPointControl is to be used exclusively for Approaches.</param>
        /// <param name="isExitOnly">Whether this LegLinkPointControl is to be used exclusively for Exits.</param>
        public SimpleNetworkLayoutLinkControl_Smaller(NetworkConfiguration configuration, Leg data, bool isApproachOnly = false, bool isExitOnly = false, bool isDisableNewZoneLinks = false)
        {
            DragData = data;
            this.configuration = configuration;
            // Leg is assigned first because a rotation value arriving through this binding can run
            // OnRotationChanged, which reads Leg.Orientation and Leg.Site.
            SetBinding(RotationProperty, new Binding("Rotation") { Source = configuration });

            #region Local state
            this.IsApproachOnly = isApproachOnly;
            this.IsExitOnly = isExitOnly;
            #endregion

            #region Local layout
            // A one-way leg, or a control restricted to approaches or exits, gets half the width:
            // 17 instead of 34.
            Width = data.IsOneWayApproach || data.IsOneWayExit || IsApproachOnly || IsExitOnly ? 17 : 34;
            Height = 14;

            Canvas shape = new Canvas();
            shape.Width = Width;
            shape.Height = Height;

            this.shape = shape;

            // The main body is 12 high and the 1-high strip sits at top 13, leaving a 1-unit gap
            // inside the 14-high control.
            Rectangle defaultRectangle = new Rectangle()
            {
                Width = Width,
                Height = 12,
            };
            defaultRectangle.SetBinding(Rectangle.FillProperty, new Binding("Brush") { Source = this });
            shape.Children.Add(defaultRectangle);

            Rectangle exitlane = new Rectangle()
            {
                Width = Width,
                Height = 1
            };
            exitlane.SetBinding(Rectangle.FillProperty, new Binding("Brush") { Source = this });
            Canvas.SetTop(exitlane, 13);
            shape.Children.Add(exitlane);

            // Both rectangles feed the same handler, so a press on either raises Click.
            defaultRectangle.MouseLeftButtonDown += rectangle_MouseLeftButtonDown;
            exitlane.MouseLeftButtonDown += rectangle_MouseLeftButtonDown;

            Content = shape;
            #endregion
            this.configuration = configuration;

            IsDisableNewZoneLinks = isDisableNewZoneLinks;

            DragEnded += LegLinkPoint_DragEnded;
        }

        /// <summary>
        /// Source is set to this control rather than to the pressed rectangle, so handlers up the
        /// tree receive the link control itself.
        /// </summary>
        private void rectangle_MouseLeftButtonDown(Object sender, MouseButtonEventArgs e)
        {
            // Raise the Click event when the user presses the mouse button.
            RaiseEvent(new RoutedEventArgs(SimpleNetworkLayoutLinkControl_Smaller.ClickEvent)
            {
                Source = this,
            });
        }

        /// <summary>
        /// Occurs when the user presses the mouse button.
        /// </summary>
        public event RoutedEventHandler Click
        {
            add
            {
                AddHandler(ClickEvent, value);
            }
            remove
            {
                RemoveHandler(ClickEvent, value);
            }
        }


        #endregion

        #region UnitSystem

        /// <summary>
        /// Does nothing when this control is not hosted inside a ConfigurationControl.
        /// </summary>
        void LegLinkPoint_DragEnded(object sender, RoutedEventArgs e)
        {
            // We might be inside a ConfigurationControl,
            //  so provide an opportunity for the scheme to cover us up if it wants to
            ConfigurationControl layoutView = this.FindAncestor<ConfigurationControl>();
            if (layoutView != null)
                layoutView.OnDragEnded();
        }
        #endregion

        /// <summary>
        /// Whether to disable drawing links between zones in the Network editor.
        /// </summary>
        public bool IsDisableNewZoneLinks
        {
            get { return (bool)GetValue(IsDisableNewZoneLinksProperty); }
            set { SetValue(IsDisableNewZoneLinksProperty, value); }
        }
        #region DragAndDrop
        protected override string DragFormat { get { return "SI10NetworkConfiguration"; } }

        /// <summary>
        /// The Leg from which this DragSource takes its data.
        /// </summary>
        public override Leg DragData { get { return this.Leg; } set { this.Leg = value; } }

        /// <summary>
        /// The Leg associated with this control.
        /// </summary>
        public Leg Leg { get; set; }

        /// <summary>
        /// The Leg corresponding to the currently connected Leg, if any ... will be null if no Leg currently connected.
        /// </summary>
        public Leg ConnectedLeg { get; set; }

        /// <summary>
        /// Whether this LegLinkPointControl is to be used exclusively for Approaches.
        /// </summary>
        public bool IsApproachOnly { get; set; }

        /// <summary>
        /// Whether this LegLinkPointControl is to be used exclusively for Exits.
        /// </summary>
        public bool IsExitOnly { get; set; }

        /// <summary>
        /// Drags started from this control offer only the Link effect.
        /// </summary>
        protected override DragDropEffects DragAllowedEffects { get { return DragDropEffects.Link; } }

        /// <summary>
        /// Accepts a Leg drop only when the pairing rules hold. If this Leg already has a
        /// non-temporary link, this Leg must be two-way with exactly one link, data must be
        /// one-way, and data must complement the leg already linked. For example, this two-way leg
        /// linked to a one-way approach accepts a one-way exit but rejects another approach. The
        /// same test is then run from data's side. A Leg with any zone connection is refused, as
        /// are two legs of one site, two one-way approaches and two one-way exits. dropPoint is not
        /// used.
        /// </summary>
        public bool CanDrop(Leg data, Point dropPoint)
        {
            // Temporary links are excluded so the preview added by OnDragEnter is not counted as
            // an existing connection.
            var possibleLinks = configuration.Links
                .Where(nl => (nl.Leg1 == Leg || nl.Leg2 == Leg) && !nl.IsTemporary);
            if (possibleLinks.Any())
            {
                if (!Leg.IsTwoWay) return false;
                if (data.IsTwoWay) return false;
                if (possibleLinks.Count() > 1) return false;
                var existingLink = possibleLinks.Single();

                Leg otherConnectableLeg;
                if (existingLink.Leg1 == this.Leg) otherConnectableLeg = existingLink.Leg2;
                else otherConnectableLeg = existingLink.Leg1;
                // Passes when the other leg is a one-way approach and data a one-way exit, or the
                // other is a one-way exit and data a one-way approach; every other mix returns
                // false.
                if (!(otherConnectableLeg.IsOneWayApproach && data.IsOneWayExit))
                {
                    if (!otherConnectableLeg.IsOneWayExit) return false;
                    if (!data.IsOneWayApproach) return false;
                }
            }

            var dataLinks = configuration.Links
                .Where(nl => (nl.Leg1 == data || nl.Leg2 == data) && !nl.IsTemporary);
            if (dataLinks.Any())
            {
                if (!data.IsTwoWay) return false;
                if (Leg.IsTwoWay) return false;
                if (dataLinks.Count() > 1) return false;
                var existingDataLink = dataLinks.Single();

                Leg otherDataLeg;
                if (existingDataLink.Leg1 == data) otherDataLeg = existingDataLink.Leg2;
                else otherDataLeg = existingDataLink.Leg1;
                if (!(otherDataLeg.IsOneWayApproach && Leg.IsOneWayExit))
                {
                    if (!otherDataLeg.IsOneWayExit) return false;
                    if (!Leg.IsOneWayApproach) return false;
                }
            }

            // A null ZoneConnections list skips this check instead of refusing the drop.
            if (configuration.ZoneConnections != null)
            {
                var zoneConnections = configuration.ZoneConnections.Where(zc => (zc.Leg == Leg));
                if (zoneConnections.Any()) return false;
            }

            if (data.Site == Leg.Site) return false;
            if (data.IsOneWayApproach && Leg.IsOneWayApproach) return false;
            if (data.IsOneWayExit) return !Leg.IsOneWayExit;
            return true;
        }
        

        /// <summary>
        /// Replaces any preview with a permanent link whose Leg1 is this Leg and whose Leg2 is the
        /// dropped Leg. tempLink is reset only when it was still in the list.
        /// </summary>
        public void OnDrop(Leg data, Point dropPoint)
        {
            if (tempLink != null)
            {
                if (configuration.Links.Contains(tempLink))
                {
                    configuration.Links.Remove(tempLink);
                    tempLink = null;
                }
            }
            configuration.Links.Add(new NetworkConfigurationLink(configuration, Leg, data));
        }

        public void OnDragStarted(Leg data)
        { }

        public void OnDragEnter(Leg data)
        {
            // Centre is passed as the drop point, though CanDrop ignores it. At most one preview
            // exists per control, and dragging a leg onto itself adds none.
            if (CanDrop(data, Centre))
            {
                if (tempLink == null)
                {
                    if (Leg != data)
                    {
                        tempLink = new NetworkConfigurationLink(configuration, Leg, data);
                        tempLink.IsTemporary = true;
                        configuration.Links.Add(tempLink);
                    }
                }
            }
        }

        public void OnDragOver(Leg data)
        { }

        /// <summary>
        /// Undoes the preview added by OnDragEnter, so moving off the control leaves
        /// configuration.Links as before.
        /// </summary>
        public void OnDragLeave(Leg data)
        {
            if (tempLink != null)
            {
                if (configuration.Links.Contains(tempLink))
                {
                    configuration.Links.Remove(tempLink);
                    tempLink = null;
                }
            }
        }

        public void OnDragEnded()
        { }
        #endregion

        #region Location
        /// <summary>
        /// Rotation of this Leg as drawn in the ConfigurationControl.  Value is taken from the Rotation property of NetworkConfiguration.
        /// </summary>
        public int Rotation
        {
            get { return (int)GetValue(RotationProperty); }
            set { SetValue(RotationProperty, value); }
        }

        /// <summary>
        /// A rotation change moves the approach and exit points just as a Centre change does.
        /// </summary>
        private void OnRotationChanged(DependencyPropertyChangedEventArgs e)
        {
            OnCentreChanged(e);
        }

        /// <summary>
        /// Location of the center (midpoint) of this Leg in its Leg as drawn in the ConfigurationControl.
        /// </summary>
        public Point Centre
        {
            get { return (Point)GetValue(CentreProperty); }
            set { SetValue(CentreProperty, value); }
        }

        /// <summary>
        /// Maps Leg.Orientation through the configuration's rotation (0 when configuration is null)
        /// to an angle. It then builds unit vectors that depend on Driveonleft and places
        /// ApproachCentre and ExitCentre 8 units from Centre along TowardsApproach and TowardsExit.
        /// Leg and Leg.Site must be set.
        /// </summary>
        private void OnCentreChanged(DependencyPropertyChangedEventArgs e)
        {
            var vectors = new UnitVectorSet(AlroVex.SI.Data.Site.LegRemap(Leg.Orientation,configuration == null?0:configuration.Rotation).Angle(), Leg.Site.Driveonleft);
            this.ApproachCentre = this.Centre + 8 * vectors.TowardsApproach;
            this.ExitCentre = this.Centre + 8 * vectors.TowardsExit;
        }

        public Point ApproachCentre
        {
            get { return (Point)GetValue(ApproachCentreProperty); }
            set { SetValue(ApproachCentreProperty, value); }
        }

        public Point ExitCentre
        {
            get { return (Point)GetValue(ExitCentreProperty); }
            set { SetValue(ExitCentreProperty, value); }
        }
        #endregion

        #region ISelectable
        /// <summary>
        /// Accepts a zone drop unless new zone links are disabled. Unlike the Leg CanDrop, this
        /// counts temporary links too. A linked Leg must be two-way with a single link, and that
        /// link's other leg must not be two-way. The zone must not already join this Leg, the Leg
        /// must have no zone connection at all, and the zone's summed inbound and outbound counts
        /// are then compared with their maxima.
        /// </summary>
        public bool CanDrop(AssignSchemeZone data, Point dropPoint)
        {
            if (IsDisableNewZoneLinks)
                return false;

            var possibleLinks = configuration.Links
                .Where(nl => nl.Leg1 == Leg || nl.Leg2 == Leg);
            if (possibleLinks.Any())
            {
                if (!Leg.IsTwoWay) return false;
                if (possibleLinks.Count() > 1) return false;
                var existingLink = possibleLinks.Single();
                Leg otherConnectableLeg;
                if (existingLink.Leg1 == this.Leg) otherConnectableLeg = existingLink.Leg2;
                else otherConnectableLeg = existingLink.Leg1;
                if (otherConnectableLeg.IsTwoWay) return false;
            }

            /* First, we check that we do not already have a connection between this leg and the passed in
             *          AssignSchemeZone ... 
             *  Meaning that the zone is already connected to this leg. In this case, we return false
             */
            IEnumerable<AssignConfigurationZoneConnection> zoneConnections = configuration.ZoneConnections.Where(zc => zc.Zone == data);
            IEnumerable<AssignConfigurationZoneConnection> legConnections = configuration.ZoneConnections.Where(zc => zc.Leg == this.Leg);
    
            List<AssignConfigurationZoneConnection> zoneConnectionList = zoneConnections.ToList();
            int maxInboundConnections = AssignConfigurationZoneConnection.ZONETOTALINBOUNDCONNECTIONS;
            int maxOutboundConnections = AssignConfigurationZoneConnection.ZONETOTALOUTBOUNDCONNECTIONS;
            int inboundConnections = zoneConnectionList.Sum(nn => nn.countInboundConnections());
            int outboundConnections = zoneConnectionList.Sum(nn => nn.countOutboundConnections());
            if (zoneConnections.Any(nc => nc.Leg == Leg)) return false;
            if (legConnections.Any()) return false;
            // With both directions at their maximum the zone takes nothing more. With only inbound
            // at its maximum, a Leg passes on only if it is neither a one-way exit nor two-way.
            if (inboundConnections == maxInboundConnections && outboundConnections == maxOutboundConnections) return false;
            if (inboundConnections == maxInboundConnections)
            {
                if (Leg.IsOneWayExit) return false;
                if (Leg.IsTwoWay) return false;
            }
            // If outbound is below its maximum, the drop is accepted. If outbound is full, only a
            // Leg that is neither a one-way approach nor two-way is accepted. For example, a
            // one-way exit passes when inbound is below its maximum.
            if (outboundConnections != maxOutboundConnections) return true;
            if (Leg.IsOneWayApproach) return false;
            return !Leg.IsTwoWay;
        }

        /// <summary>
        /// Builds a zone connection from where the user clicked on the zone's connector control.
        /// The connector is the first SimpleAssignNetworkLayoutZoneConnectorControl_Smaller under
        /// the enclosing ConfigurationControl whose Zone is data, and without one nothing is added.
        /// A ConfigurationControl ancestor and a ClickSourcePoint on the connector are required.
        /// </summary>
        public void OnDrop(AssignSchemeZone data, Point dropPoint)
        {
            //determine the zoneconnection to be drawn based on where the zotheLinkControl is dropping on the leglink
            float angle=0;
            float snappedAngle;
            Double angleoffset;
            int selectedindex_in_pointArray;
            Double startAngle;
            Double endAngle;
            SimpleAssignNetworkLayoutZoneConnectorControl_Smaller connector = this.FindAncestor<ConfigurationControl>().FindChildren<SimpleAssignNetworkLayoutZoneConnectorControl_Smaller>(5, 0).FirstOrDefault((SimpleAssignNetworkLayoutZoneConnectorControl_Smaller c) => { return c.Zone == data; });
            if (connector == null)
                return;

            // Angle in degrees, counterclockwise from the positive X axis, in [0, 360]. The
            // branches below snap it to the nearest multiple of 45 and pick that sector. For
            // example, 100 lies in [67.5, 112.5), so it becomes 90 with index 2, and 350 wraps to
            // 0 with index 0. A value rounded to exactly 360 matches no branch and keeps index 0,
            // which gives the same points as 0 while snappedAngle stays 360.
            angle = calculateAngleFromPoint(connector.ClickSourcePoint, connector);
            selectedindex_in_pointArray = 0;
            if ((angle >= 337.5) && (angle < 360))
                angle = 0;
            else if ((angle >= 0) && (angle < 22.5))
                angle = 0;
            else if ((angle >= 22.5) && (angle < 67.5))
            {
                angle = 45;
                selectedindex_in_pointArray = 1;
            }
            else if ((angle >= 67.5) && (angle < 112.5))
            {
                angle = 90;
                selectedindex_in_pointArray = 2;
            }
            else if ((angle >= 112.5) && (angle < 157.5))
            {
                angle = 135;
                selectedindex_in_pointArray = 3;
            }
            else if ((angle >= 157.5) && (angle < 202.5))
            {
                angle = 180;
                selectedindex_in_pointArray = 4;
            }
            else if ((angle >= 202.5) && (angle < 247.5))
            {
                angle = 225;
                selectedindex_in_pointArray = 5;
            }
            else if ((angle >= 247.5) && (angle < 292.5))
            {
                angle = 270;
                selectedindex_in_pointArray = 6;
            }
            else if ((angle >= 292.5) && (angle < 337.5))
            {
                angle = 315;
                selectedindex_in_pointArray = 7;
            }

            // Marks the chosen sector as used on the connector.
            connector.Segments[selectedindex_in_pointArray] = true;
            snappedAngle = angle;
            // Half the angular width of the connection is atan2 of 8 against half of
            // ZONECONNECTORWIDTH, in degrees. The start and end angles straddle the snapped angle
            // by this amount and are wrapped into [0, 360).
            angleoffset = RadiansToDegrees(Math.Atan2(8, SimpleAssignNetworkLayoutZoneConnectorControl_Smaller.ZONECONNECTORWIDTH / 2));
            startAngle = angle - angleoffset;
            if (startAngle < 0)
                startAngle += 360;
            endAngle = (angle + angleoffset) % 360;

            // Both points lie on the connector's outer border circle around connector.Centre. Y is
            // subtracted because screen Y grows downward while the angles run counterclockwise.
            Point startPoint = new Point(
                connector.Centre.X + Math.Cos(DegreesToRadians(startAngle)) * connector.zoneConnectorOuterBorderRadius,
                connector.Centre.Y - Math.Sin(DegreesToRadians(startAngle)) * connector.zoneConnectorOuterBorderRadius);
            Point endPoint = new Point(
                connector.Centre.X + Math.Cos(DegreesToRadians(endAngle)) * connector.zoneConnectorOuterBorderRadius,
                connector.Centre.Y - Math.Sin(DegreesToRadians(endAngle)) * connector.zoneConnectorOuterBorderRadius);

            Point firstPoint;
            Point secondPoint;
            // The drive side decides which edge point comes first, so firstPoint and secondPoint
            // swap when traffic keeps to the right.
            if (Leg.Site.Driveonleft)
            {
                firstPoint = startPoint;
                secondPoint = endPoint;
            }
            else
            {
                firstPoint = endPoint;
                secondPoint = startPoint;
            }

            // Converts the snapped angle to the stored angle, giving a result in (-360, 0]. For
            // example, 0 gives -90, 90 gives -180, 270 gives 0 and 315 gives -45.
            angle = -(angle+90) % 360;
            AssignConfigurationZoneConnection zc = new AssignConfigurationZoneConnection(configuration, data, Leg, angle, snappedAngle, firstPoint, secondPoint);
            // The connection is added to both the configuration's list and the connector's list,
            // and the connector's stored click point is then cleared because it has been used.
            configuration.ZoneConnections.Add(zc);
            connector.ZoneConnections.Add(zc);
            connector.ClearSourcePoint();
        }

        public void OnDragStarted(AssignSchemeZone data)
        { }

        public void OnDragEnter(AssignSchemeZone data)
        { }

        public void OnDragOver(AssignSchemeZone data)
        { }

        public void OnDragLeave(AssignSchemeZone data)
        { }
        #endregion

        #region ISelectable
        public Brush Brush
        {
            get { return (Brush)GetValue(BrushProperty); }
            set { SetValue(BrushProperty, value); }
        }
        #endregion

        #region NetworkLayoutItem
        private Rect bounds;
        public new Rect Bounds { get { return bounds; } private set { bounds = value; } }

        /// <summary>
        /// Widens the bounds to take in the lines of this link.
        /// </summary>
        public void UpdateBounds(ref Rect bounds)
        {
            bounds.Union(Bounds);
        }

        public NetworkConfigurationLink ConfigurationLink { get; set; }
        #endregion
        // Converts an angle in degrees to an angle in radiants
        private double DegreesToRadians(double angle)
        {
            // Used by OnDrop to feed degree angles into Math.Cos and Math.Sin.
            return angle * Math.PI / 180;
        }
        // Converts an angle in radiants to an angle in degrees
        private double RadiansToDegrees(double angle)
        {
            // Used by OnDrop to turn the Math.Atan2 result into degrees.
            return angle * 180 / Math.PI;
        }
        /// <summary>
        /// The point must have a value, because reading Value of an empty Nullable throws
        /// InvalidOperationException. Y is negated to turn screen coordinates into counterclockwise
        /// angles around LocalCentre. Atan2's (-180, 180] result is shifted by 360 when negative,
        /// so a point straight below LocalCentre gives -90 and then 270.
        /// </summary>
        float calculateAngleFromPoint(Point? point, SimpleAssignNetworkLayoutZoneConnectorControl_Smaller zc)
        {
            Double determinedangle;
            determinedangle = Math.Atan2((-(point.Value.Y - zc.LocalCentre.Y)), point.Value.X - zc.LocalCentre.X) * 180 / Math.PI;
            if (determinedangle < 0)
                return (float)(determinedangle + 360);
            else
                return (float)determinedangle;
        }
    }
}
