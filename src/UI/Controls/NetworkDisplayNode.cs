/*
 * A WPF display node that shows one network site, with an optional assign scheme, both held in
 * dependency properties. Setting the site calls UpdateLocations and then fills in the site-type
 * icon, the intersection id, the tooltip and the pop-up button's hit testing. Setting NotInRoute
 * to true greys the node out. The site, internal id and output set that the base display reads all
 * come from the bound network site.
 */
namespace AlroVex.SI.UI.Controls
{
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Shapes;
    using System.Windows.Controls;

    public class NetworkDisplayNode : SimpleDisplayNode
    {
        // Data context
        public static DependencyProperty NetworkSiteProperty = DependencyProperty.Register
        (
            "NetworkSite", typeof(SI.Data.NetworkSite), typeof(NetworkDisplayNode),
            new PropertyMetadata(
                (DependencyObject s, DependencyPropertyChangedEventArgs e) =>
                    { ((NetworkDisplayNode)s).OnNetworkSiteChanged(e); }
                )
        );
        public static DependencyProperty AssignSchemeProperty = DependencyProperty.Register
        (
            "AssignScheme", typeof(SI.Data.AssignScheme), typeof(NetworkDisplayNode), new PropertyMetadata()
        );

        // Constructors
        public NetworkDisplayNode(SimpleDisplay parentDisplay) : base(parentDisplay)
        {

        }
        /// <summary>
        /// The site is assigned first, so its change handler runs while AssignScheme still holds
        /// whatever value it had. A null scheme is skipped and leaves the property at its default.
        /// </summary>
        public NetworkDisplayNode(SI.Data.NetworkSite site, SimpleDisplay parentDisplay, SI.Data.AssignScheme scheme = null) : this(parentDisplay)
	    {
            NetworkSite = site;
            if (scheme != null) AssignScheme = scheme;
	    }

        // Properties
        public SI.Data.NetworkSite NetworkSite
        {
            get { return (SI.Data.NetworkSite)GetValue(NetworkSiteProperty); }
            set { SetValue(NetworkSiteProperty, value); }
        }
        public SI.Data.AssignScheme AssignScheme
        {
            get { return (SI.Data.AssignScheme)GetValue(AssignSchemeProperty); }
            set { SetValue(AssignSchemeProperty, value); }
        }

        // Events
        private void OnNetworkSiteChanged(DependencyPropertyChangedEventArgs e)
        {
            // A null site keeps the previous visuals, because every later step reads
            // NetworkSite.Site.
            if (NetworkSite == null) return;

            UpdateLocations();

            siteTypeImage.Source = GUIResources.Classes.SvgHelper.GetSiteTypeIcon(NetworkSite.Site.Sitetype);
            IntersectionId = NetworkSite.Site.Intersectionid;

            // The tooltip names the folder only when the site has one.
            if (Site.SiteFolder == null)
                ToolTip = string.Format("Site: {0}\nSite ID: {1}", Site.Name, Site.Intersectionid);
            else
                ToolTip = string.Format("Site: {0}\nID: {1}, Folder: {2}", Site.Name, Site.Intersectionid, Site.SiteFolder.Name);
            IsHitTestVisible = true;

            // The pop-up button responds only when the site is a diagonal pedestrian crossing and
            // the parent display is showing pedestrian movements.
            popupButton.IsHitTestVisible = NetworkSite.Site.IsPedDiagonalCrossing && parentDisplay.ShowPedMovements;
        }

        // Fields to indicate if links are not in route
        public static DependencyProperty NotInRouteProperty = DependencyProperty.Register
        (
            "NotInRoute", typeof(bool), typeof(NetworkDisplayNode),
            new PropertyMetadata((DependencyObject s, DependencyPropertyChangedEventArgs e) => { ((NetworkDisplayNode)s).NotInRouteChanged(e); })
        );
        public bool NotInRoute
        {
            get { return (bool)GetValue(NotInRouteProperty); }
            set { SetValue(NotInRouteProperty, value); }
        }
        private void NotInRouteChanged(DependencyPropertyChangedEventArgs e)
        {
            // Only a true value changes anything in this handler.
            if (NotInRoute)
            {
                // Changes to standard (i.e not highlighted) nodes
                if (node is Shape element)
                {
                    element.Stroke = Brushes.DarkGray;
                }
                else if (node is Image symbol)
                {
                    symbol.Opacity = 0.5;
                }

                // Changes that affect all node types
                siteIdBlock.Foreground = Brushes.DarkGray;
                siteTypeImage.Opacity = 0.5;

                // Disable the pop-up button
                popupButton.IsHitTestVisible = false;
            }
        }

        // Properties to identify elements according to data role
        protected override string IntersectionIdPath
        {
            // The base class uses this path to reach the intersection id, so it must match the
            // NetworkSite.Site.Intersectionid property chain.
            get { return "NetworkSite.Site.Intersectionid"; }
        }

        // Expose specific data items
        public override SI.Data.Site Site
        {
            // Both accessors go through NetworkSite, so they need a site to be set first.
            get { return NetworkSite.Site; }
            set { NetworkSite.Site = value; }
        }
        public override string InternalId
        {
            // The id is the network site's Site_id rendered as a string.
            get { return NetworkSite.Site_id.ToString(); }
        }

        // Current output set
        public override SI.Data.Outputset SiteOutputset
        {
            // With no scheme, the site's own output set is returned. With a scheme, the scheme
            // chooses the output set for this network site.
            get
            {
                // Return the output set associated with the current network site or else that directly provided
                if (AssignScheme == null) return NetworkSite.SiteOutputset;
                else return AssignScheme.GetNetworkSiteOutputset(NetworkSite);
            }
        }
    }
}
