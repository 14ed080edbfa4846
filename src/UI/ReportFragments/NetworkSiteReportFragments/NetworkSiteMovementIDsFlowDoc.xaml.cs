/*
 * Shows the movement IDs of a network site's junction as a scaled SiteDisplay inside a flow
 * document paragraph. When NetworkSite changes, the ChangesSubmitted subscription moves from the
 * old site to the new one and the content is rebuilt. Each later submission on that site rebuilds
 * it again. Dispose clears the current display's children and bindings before the base class
 * disposes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteReportFragments
{
    /// <summary>
    /// Interaction logic for NetworkSiteDisplayFlowDoc.xaml
    /// </summary>
    public partial class NetworkSiteMovementIDsFlowDoc : BaseNetworkSiteOutputFlowDocument
    {
        /// <summary>
        /// Holds the display built by the latest populateVolumesDisplay call. Each call replaces
        /// it, and DisposeSiteDisplay releases it.
        /// </summary>
        internal SiteDisplay siteDisplay;

        #region Constructors

        public NetworkSiteMovementIDsFlowDoc()
        {
            InitializeComponent();
        }
        #endregion


        #region IDisposable Members

        private void DisposeSiteDisplay()
        {
            if (siteDisplay == null)
                return;
            // Cleanup errors are swallowed, and the finally block drops the reference anyway, so
            // Dispose still reaches the base class.
            try
            {
                siteDisplay.Children.Clear();
                // Clear all bindings through the services of the binding engine
                BindingOperations.ClearAllBindings(siteDisplay);
            }
            catch
            {
                // do nothing 
            }
            finally
            {
                siteDisplay = null;
            }
        }

        #endregion


        public Movement_class MovementClass
        {
            get
            {
                return (Movement_class)GetValue(MovementClassProperty);
            }
            set
            {
                SetValue(MovementClassProperty, value);
            }
        }
        
        public static DependencyProperty MovementClassProperty = DependencyProperty.Register
        (
            "MovementClass",
            typeof(Movement_class),
            typeof(NetworkSiteMovementIDsFlowDoc),
            null
        );

        /// <summary>
        /// Removes the handler from the Site of the old network site. It then subscribes to the new
        /// Site and builds content, but only when both NetworkSite and its Site are set.
        /// </summary>
        protected override void NetworkSitePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.NetworkSitePropertyChanged(args);

            // Unsubscribing from the old site stops a replaced site's submissions from rebuilding
            // this document.
            var oldNetworkSite = args.OldValue as NetworkSite;
            Site oldSite = oldNetworkSite != null ? oldNetworkSite.Site : null;
            if (oldSite != null)
                oldSite.ChangesSubmitted -= Site_ChangesSubmitted;

            // Content is built only when a Site is attached, because populateVolumesDisplay reads
            // NetworkSite.Site without a null check.
            if ((NetworkSite != null) && (NetworkSite.Site != null))
            {
                NetworkSite.Site.ChangesSubmitted += new EventHandler(Site_ChangesSubmitted);
                CreateDocumentContent();
            }
        }

        void Site_ChangesSubmitted(object sender, EventArgs e)
        {
            // when the site changes - recreate the movement ids display, regardless of whether this is the active site
            CreateDocumentContent_Thread();
        }

        protected override void CreateDocumentContent()
        {
            populateVolumesDisplay();
        }

        public void populateVolumesDisplay()
        {
            // Clearing the paragraph first makes each rebuild replace the previous display instead
            // of adding another.
            paragraphContainer.Inlines.Clear();
            // TryFindResource yields null for a missing resource rather than throwing. Pedestrian
            // diagonal crossings hide the intersection id and site type icon.
            siteDisplay = new SiteDisplay
            {
                LegTemplateSelector = (DataTemplateSelector) TryFindResource("MovementIDLegTemplateSelector"),
                SiteCentreTemplate = (DataTemplate) TryFindResource("MovementIDSiteTemplate"),
                ShowIntersectionId = !NetworkSite.Site.IsPedDiagonalCrossing,
                ShowSiteTypeIcon = !NetworkSite.Site.IsPedDiagonalCrossing
            };
            siteDisplay.Site = NetworkSite.Site;
            // The Viewbox scales the display to fit within 810 by 540, and copies of the container
            // use the same bounds.
            Viewbox viewbox = new Viewbox {MaxWidth = 810, MaxHeight = 540, Child = siteDisplay};
            BitmappableInlineUIContainer control = new BitmappableInlineUIContainer(viewbox){PreferredCopyMaxWidth = 810, PreferredCopyMaxHeight = 540};
            paragraphContainer.Inlines.Add(control);
        }

        #region IDisposable members

        public override void Dispose()
        {
            DisposeSiteDisplay();
            base.Dispose();
        }

        #endregion
    }
}
