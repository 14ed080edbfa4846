/*
 * Shows one zone of an assign scheme as a node on a network display. The zone-taking constructor
 * stores the zone and an optional scheme, then fills in the node's location, icon, ID, tooltip and
 * hit-testing in UpdateNode, with the popup button switched off. Setting NotInRoute to true dims
 * the node. The base class turns the zone's ID into the shortened label text.
 */
using AlroVex.GUIResources.Classes;
using AlroVex.SI.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace AlroVex.SI.UI.Controls
{
    public class NetworkDisplayZoneNode : SimpleDisplayZoneNode
    {
        public NetworkDisplayZoneNode(SimpleDisplay parentDisplay) : base(parentDisplay)
        {
        }

        /// <summary>
        /// SchemeZone must be assigned before UpdateNode runs, because UpdateNode does nothing
        /// while it is null. AssignScheme is set only when a scheme is passed, so otherwise it
        /// keeps its registered default of null.
        /// </summary>
        public NetworkDisplayZoneNode(AssignSchemeZone zone, SimpleDisplay parentDisplay, AssignScheme scheme = null) : this(parentDisplay)
        {
            SchemeZone = zone;
            if (scheme != null) AssignScheme = scheme;
            UpdateNode();
        }

        public static DependencyProperty AssignSchemeProperty =
            DependencyProperty.Register("AssignScheme", typeof(AssignScheme), typeof(NetworkDisplayZoneNode), new PropertyMetadata(null));

        public AssignScheme AssignScheme
        {
            get { return (AssignScheme)GetValue(AssignSchemeProperty); }
            set { SetValue(AssignSchemeProperty, value); }
        }

        private void UpdateNode()
        {
            if (SchemeZone != null) {
                UpdateLocations();
                zoneTypeImage.Source = GetZonetypeImage();
                // Assigning ZoneId fires the base ZoneIdChanged callback whenever the value
                // differs, and that callback recomputes ZoneId_Truncated for the label.
                ZoneId = SchemeZone.Zone.ID;
                string tooltip = string.Format("Zone: {0}\nZone ID: {1}", SchemeZone.Zone.Name, SchemeZone.Zone.ID);
                ToolTip = tooltip;
                IsHitTestVisible = true;
                // The node itself stays hit-testable so its tooltip can show, while the popup
                // button is disabled both through PopupButtonEnabled and through its own
                // hit-testing.
                PopupButtonEnabled = false;
                popupButton.IsHitTestVisible = false;
            }
        }

        public static DependencyProperty NotInRouteProperty =
            DependencyProperty.Register("NotInRoute", typeof(bool), typeof(NetworkDisplayZoneNode),
                new PropertyMetadata((s, e) => ((NetworkDisplayZoneNode)s).NotInRouteChanged(e)));
        public bool NotInRoute
        {
            get { return (bool)GetValue(NotInRouteProperty); }
            set { SetValue(NotInRouteProperty, value); }
        }

        /// <summary>
        /// Reacts only when the property becomes true. A shape node gets a dark grey stroke, an
        /// image node becomes half transparent, and the zone icon is dimmed and its button
        /// disabled. Setting the flag back to false returns early and changes nothing.
        /// </summary>
        private void NotInRouteChanged(DependencyPropertyChangedEventArgs e)
        {
#pragma warning disable CS8600, CS8602 //Dereference of a possibly null reference.
            if (!NotInRoute)
                return;
            switch (node)
            {
                case Shape s:
                    s.Stroke = Brushes.DarkGray;
                    break;
                case Image img:
                    img.Opacity = 0.5; break;
            }
            zoneTypeImage.Opacity = 0.5;
            popupButton.IsHitTestVisible = false;
        }

        /// <summary>
        /// The base constructor reads this path to bind ZoneId, resolving it through SchemeZone on
        /// this node.
        /// </summary>
        protected override string ZoneIdPath
        {
            get { return "SchemeZone.Zone.ID"; }
        }
        public override AssignSchemeZone SchemeZone
        {
            get { return _zone; }
            set { _zone = value; }
        }
        public override string InternalId
        {
            get { return ""; }
        }
    }
}
