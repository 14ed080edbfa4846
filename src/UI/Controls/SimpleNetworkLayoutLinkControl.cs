/*
 * Draws one leg of a site as a small clickable bar in the network layout, lets it be dragged onto
 * another leg's control, and records a link between the two legs when the drop is allowed. The
 * constructor sizes the bar from the leg's direction flags, binds its fill to Brush and binds its
 * rotation to the shared NetworkConfiguration. Clicking either rectangle raises a bubbling Click
 * event, and ending a drag notifies the nearest ConfigurationControl ancestor. CanDrop decides
 * from the configuration's existing links whether a drop is allowed, OnDrop adds the new link, and
 * any change to Rotation or Centre recomputes the approach and exit anchor points.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout.Coordinates;
using AlroVex.SI.Graphics.Layout.Network;
using AlroVex.SI.Graphics.Layout.Site;
using AlroVex.SI.UI.Extension;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace AlroVex.SI.UI.Controls
{
    public class SimpleNetworkLayoutLinkControl : DragSource<Leg>, IAcceptsDropData<Leg>, INetworkLayoutLinkControl
    {
        NetworkConfiguration configuration;
        Canvas shape;
        Leg leg;
        Leg connectedLeg;
        bool isApproachOnly;
        bool isExitOnly;

        public static readonly RoutedEvent ClickEvent =
            EventManager.RegisterRoutedEvent("Click", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(SimpleNetworkLayoutLinkControl));

        public SimpleNetworkLayoutLinkControl(NetworkConfiguration configuration, Leg data, bool isApproachOnly, bool isExitOnly)
        {
            // Leg and configuration are set before the Rotation binding because a rotation change
            // runs OnCentreChanged, which reads both.
            DragData = data;
            this.configuration = configuration;
            SetBinding(RotationProperty, new Binding("Rotation") { Source = configuration });
            IsApproachOnly = isApproachOnly;
            IsExitOnly = isExitOnly;
            // A leg that carries traffic one way only gets half the width. For example, a one-way
            // approach is 23 wide, and a two-way leg that is neither approach-only nor exit-only
            // is 46.
            Width = data.IsOneWayApproach || data.IsOneWayExit || IsApproachOnly || IsExitOnly ? 23 : 46;
            Height = 14;

            // The canvas is 14 high. It holds a 12-high bar at the top and a 1-high line at offset
            // 13, which leaves a 1-unit gap between them. Both are filled from Brush.
            shape = new() { Width = Width, Height = Height };
            Rectangle shape1 = new Rectangle() { Width = Width, Height = 12 };
            shape1.SetBinding(Shape.FillProperty, new Binding("Brush") { Source = this });
            shape.Children.Add(shape1);
            Rectangle shape2 = new Rectangle() { Width = Width, Height = 1 };
            shape2.SetBinding(Shape.FillProperty, new Binding("Brush") { Source = this });
            shape.Children.Add(shape2);
            Canvas.SetTop(shape2, 13);
            // Both rectangles raise the same Click event, so a click on the thin line counts the
            // same as a click on the bar.
            shape1.MouseLeftButtonDown += rectangle_MouseLeftButtonDown;
            shape2.MouseLeftButtonDown += rectangle_MouseLeftButtonDown;

            Content = shape;
            this.configuration = configuration;
            DragEnded += LegLinkPoint_DragEnded;
        }

        private void rectangle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            RaiseEvent(new RoutedEventArgs(ClickEvent) { Source = this });
        }

        /// <summary>
        /// Hides the inherited Click and routes handlers through the bubbling ClickEvent registered
        /// above.
        /// </summary>
        public new event RoutedEventHandler Click
        {
            add { AddHandler(ClickEvent, value); }
            remove { RemoveHandler(ClickEvent, value); }
        }

        private void LegLinkPoint_DragEnded(object sender, RoutedEventArgs e)
        {
            // When no ConfigurationControl encloses this control, the end of a drag is ignored.
            ConfigurationControl parent = this.FindAncestor<ConfigurationControl>();
            if (parent != null)
                parent.OnDragEnded();
        }

        protected override string DragFormat => "SI10NetworkConfiguration";

        public override Leg DragData { get => Leg; set => Leg = value; }

        public Leg Leg { get => leg; set => leg = value; }

        public Leg ConnectedLeg { get => connectedLeg; set => connectedLeg = value; }

        public bool IsApproachOnly { get => isApproachOnly; set => isApproachOnly = value; }

        public bool IsExitOnly { get => isExitOnly; set => isExitOnly = value; }

        /// <summary>
        /// Only Link effects are offered, because a drop creates an association between legs and
        /// never moves or copies one.
        /// </summary>
        protected override DragDropEffects DragAllowedEffects => DragDropEffects.Link;

        public bool CanDrop(Leg data, Point dropPoint)
        {
            // A two-way leg that is already linked may take one further link, and only a one-way
            // leg whose direction is opposite to its existing partner. For example, with a two-way
            // leg linked to a one-way approach, a one-way exit passes this block and a second
            // approach fails.
            IEnumerable<NetworkConfigurationLink> links = configuration.Links.Where(nl => nl.Leg1 == Leg || nl.Leg2 == Leg);
            if (links.Any())
            {
                if (!Leg.IsTwoWay) return false;
                if (data.IsTwoWay) return false;
                // Exactly one existing link is allowed here, so Single below cannot throw.
                if (links.Count() > 1) return false;
                NetworkConfigurationLink link = links.Single();
                // testLeg is the other end of the existing link.
                Leg testLeg = link.Leg1 != Leg ? link.Leg1 : link.Leg2;
                if (!(testLeg.IsOneWayApproach && data.IsOneWayExit) && !(testLeg.IsOneWayExit && data.IsOneWayApproach)) return false;
            }

            // The same rule is applied from the dropped leg's side, with the roles swapped.
            links = configuration.Links.Where(nl => nl.Leg1 == data || nl.Leg2 == data);
            if (links.Any())
            {
                if (!data.IsTwoWay) return false;
                if (Leg.IsTwoWay) return false;
                if (links.Count() > 1) return false;
                NetworkConfigurationLink link = links.Single();
                Leg testLeg = link.Leg1 == data ? link.Leg2 : link.Leg1;
                if (!(testLeg.IsOneWayApproach && Leg.IsOneWayExit) && !(testLeg.IsOneWayExit && Leg.IsOneWayApproach)) return false;
            }

            // Legs of the same site are never linked. Two one-way approaches are refused, and so
            // are two one-way exits.
            if (data.Site == Leg.Site) return false;
            if (data.IsOneWayApproach && Leg.IsOneWayApproach) return false;
            if (data.IsOneWayExit) return !Leg.IsOneWayExit;

            return true;
        }

        public void OnDrop(Leg data, Point dropPoint)
        {
            // The target control's leg becomes Leg1 and the dragged leg becomes Leg2. CanDrop is
            // not consulted here.
            configuration.Links.Add(new NetworkConfigurationLink(configuration, Leg, data));
        }

        public void OnDragStarted(Leg data) { }

        public void OnDragEnter(Leg data) { }

        public void OnDragOver(Leg data) { }

        public void OnDragLeave(Leg data) { }

        public void OnDragEnded() { }

        public static DependencyProperty RotationProperty =
            DependencyProperty.Register("Rotation",
                typeof(int),
                typeof(SimpleNetworkLayoutLinkControl),
                new PropertyMetadata((s, e) => ((SimpleNetworkLayoutLinkControl)s).OnRotationChanged(e)));

        public int Rotation { get => (int)GetValue(RotationProperty); set => SetValue(RotationProperty, value); }

        /// <summary>
        /// Rotation changes go through the same recomputation as Centre changes, so both anchors
        /// follow the configuration's rotation.
        /// </summary>
        void OnRotationChanged(DependencyPropertyChangedEventArgs e) => OnCentreChanged(e);

        public static DependencyProperty CentreProperty =
            DependencyProperty.Register("Centre",
                typeof(Point),
                typeof(SimpleNetworkLayoutLinkControl),
                new PropertyMetadata((s, e) => ((SimpleNetworkLayoutLinkControl)s).OnCentreChanged(e)));

        public Point Centre { get => (Point)GetValue(CentreProperty); set => SetValue(CentreProperty, value); }

        private void OnCentreChanged(DependencyPropertyChangedEventArgs e)
        {
            // The leg's orientation is remapped by the configuration rotation, using 0 when there
            // is no configuration. The resulting angle and the site's drive side then give the
            // unit vectors.
            UnitVectorSet unitVectors = new(SI.Data.Site.LegRemap(Leg.Orientation, (configuration == null) ? 0 : configuration.Rotation).Angle(), Leg.Site.Driveonleft);
            // Each anchor sits 12 units from Centre, towards the approach side or the exit side.
            ApproachCentre = Centre + (12 * unitVectors.TowardsApproach);
            ExitCentre = Centre + (12 * unitVectors.TowardsExit);
        }

        public static DependencyProperty ApproachCentreProperty =
            DependencyProperty.Register("ApproachCentre",
                typeof(Point),
                typeof(SimpleNetworkLayoutLinkControl));

        public Point ApproachCentre { get => (Point)GetValue(ApproachCentreProperty); set => SetValue(ApproachCentreProperty, value); }

        public static DependencyProperty ExitCentreProperty =
            DependencyProperty.Register("ExitCentre",
                typeof(Point),
                typeof(SimpleNetworkLayoutLinkControl));

        public Point ExitCentre { get => (Point)GetValue(ExitCentreProperty); set => SetValue(ExitCentreProperty, value); }

        Vector offsetFromParentCentre;
        internal Vector OffsetFromParentCentre { get => offsetFromParentCentre; set => offsetFromParentCentre = value; }

        /// <summary>
        /// The default fill is a grey at alpha 192, which is about 75% opaque.
        /// </summary>
        public static DependencyProperty BrushProperty =
            DependencyProperty.Register("Brush",
                typeof(Brush),
                typeof(SimpleNetworkLayoutLinkControl),
                new PropertyMetadata(new SolidColorBrush(Color.FromArgb(192, 157, 157, 157))));

        public Brush Brush { get => (Brush)GetValue(BrushProperty); set => SetValue(BrushProperty, value); }

        public NetworkConfigurationLink ConfigurationLink { get; set; }
        Rect bounds;
        public Rect Bounds { get => bounds; private set => bounds = value; }

        /// <summary>
        /// Widens the bounds to take in the lines of this link.
        /// </summary>
        public void UpdateBounds(ref Rect bounds)
        {
            // Rect is a struct, so the ref parameter lets Union enlarge the caller's rectangle in
            // place rather than a copy.
            bounds.Union(Bounds);
        }
    }
}
