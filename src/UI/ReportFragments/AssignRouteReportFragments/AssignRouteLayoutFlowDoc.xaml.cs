/*
 * Renders the current route's network as a single diagram inside a flow document and rebuilds it
 * from scratch whenever content is created, or when the assign scheme changes while both a route
 * and a scheme are set. PopulateReport disposes any earlier layout, then builds a new one bound to
 * user settings and adds context menus to its sites. It widens the minimum page width to fit,
 * wraps the layout for copying at four times its size, and shows the break-symbol note only when
 * the network needs it.
 */
using System.Linq;

namespace AlroVex.SI.UI.ReportFragments.AssignRouteReportFragments {
    /// <summary>
    /// Interaction logic for AssignRouteLayoutFlowDoc.xaml
    /// </summary>
    public partial class AssignRouteLayoutFlowDoc : AlroVex.SI.UI.Controls.BaseRouteFlowDocument {
        private static AlroVex.SI.UI.Classes.SitetypeToImageSourceConverter siteImageConverter = new AlroVex.SI.UI.Classes.SitetypeToImageSourceConverter();
        private AlroVex.SI.Graphics.Layout.Network.NetworkLayout _networkLayout;
        
        public AssignRouteLayoutFlowDoc() {
            InitializeComponent();
        }
        
        /// <summary>
        /// Rebuilds only when both Route and AssignScheme are non-null, since PopulateReport
        /// dereferences Route.Network.
        /// </summary>
        protected override void AssignSchemePropertyChanged(System.Windows.DependencyPropertyChangedEventArgs args) {
            base.AssignSchemePropertyChanged(args);
            if (((Route != null) 
                        && (AssignScheme != null))) {
                this.PopulateReport();
            }
        }
        
        /// <summary>
        /// Redraws the existing layout instead of rebuilding it; this does nothing before the first
        /// PopulateReport.
        /// </summary>
        private void ShowRouteMovementsPropertyChanged(System.Windows.DependencyPropertyChangedEventArgs args) {
            if ((_networkLayout != null)) {
                _networkLayout.Refresh();
            }
        }
        
        public AlroVex.SI.Graphics.Layout.Network.NetworkLayout NetworkLayout {
            get {
                return _networkLayout;
            }
        }
        
        /// <summary>
        /// Any exception from Dispose is discarded, and the field is cleared in finally, so a new
        /// layout can always be built afterwards.
        /// </summary>
        private void DisposeNetworkLayout() {
            if ((_networkLayout != null)) {
                try {
                    _networkLayout.Dispose();
                }
                catch {
                }
                finally {
                    _networkLayout = null;
                }
            }
        }
        
        protected override void CreateDocumentContent() {
            this.PopulateReport();
        }

        private void PopulateReport() {
            // Clearing both the old layout and the container keeps repeated calls from stacking
            // diagrams.
            this.DisposeNetworkLayout();
            this.sectionContainer.Blocks.Clear();
            _networkLayout = new AlroVex.SI.Graphics.Layout.Network.NetworkLayout(AlroVex.SI.Graphics.Layout.Network.NetworkLayoutStyle.AssignRoute, true, true, false);
            _networkLayout.Route = this.Route;
            // These bindings let arrow display and network context follow the user options without
            // a rebuild.
            _networkLayout.SetBinding(AlroVex.SI.Graphics.Layout.Network.NetworkLayout.ShowRouteArrowsProperty, new System.Windows.Data.Binding("Show_route_movements") { Source = AlroVex.SI.UI.Classes.UserSettingsManager.UserOptions});
            _networkLayout.SetBinding(AlroVex.SI.Graphics.Layout.Network.NetworkLayout.ShowRouteAsPartOfNetworkProperty, new System.Windows.Data.Binding("IsRouteShownAsPartOfNetwork") { Source = AlroVex.SI.UI.Classes.UserSettingsManager.Options_RouteOutput});
            _networkLayout.Network = this.Route.Network;
            _networkLayout.Background = System.Windows.Media.Brushes.Transparent;
            _networkLayout.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            // Attach a context menu to each site layout
            foreach (object element in _networkLayout.Children) {
                AlroVex.SI.Graphics.Layout.Network.FullNetworkLayoutControl networkLayoutControl = (element as AlroVex.SI.Graphics.Layout.Network.FullNetworkLayoutControl);
                if ((networkLayoutControl != null)) {
                    AlroVex.SI.Graphics.Layout.Site.SiteLayout siteLayout = networkLayoutControl.Layout;
                    AlroVex.SI.Data.NetworkSite networkSite = networkLayoutControl.NetworkSite;
                    if ((networkSite != null)) {
                        siteLayout.ContextMenu = new AlroVex.SI.UI.Controls.NetworkSiteLayoutContextMenu(networkSite);
                    }
                }
            }
            // An unset minimum takes the layout width plus a 50 margin, and a set one only grows:
            // with a minimum of 600, a 700-wide layout gives 750, but a 500-wide layout leaves
            // 600.
            if (double.IsNaN(this.MinPageWidth)) {
                this.MinPageWidth = (_networkLayout.Width + 50);
            }
            else if (!double.IsNaN(_networkLayout.Width)) {
                this.MinPageWidth = System.Math.Max(this.MinPageWidth, (_networkLayout.Width + 50));
            }
            AlroVex.SI.UI.Controls.BitmappableBlockUIContainer layoutContainer = new AlroVex.SI.UI.Controls.BitmappableBlockUIContainer(_networkLayout);
            // Copies are sized at four times the layout, so a 200 by 100 layout copies as 800 by
            // 400.
            layoutContainer.PreferredCopySourceWidth = _networkLayout.Width * 4;
            layoutContainer.PreferredCopySourceHeight = _networkLayout.Height * 4;
            layoutContainer.PreferredCopyWidth = _networkLayout.Width * 4;
            layoutContainer.PreferredCopyHeight = _networkLayout.Height * 4;
            this.sectionContainer.Blocks.Add(layoutContainer);
            // The note is removed first and then reinserted after paragraphBlueText, so it appears
            // at most once and only while a leg connection has a break symbol.
            if (this.sectionBlueText.Blocks.Contains(this.paraBreakSymbolText)) {
                this.sectionBlueText.Blocks.Remove(this.paraBreakSymbolText);
            }
            if (Route.Network.NetworkSites.SelectMany(s => s.NetworkLegs.SelectMany(l => l.NetworkLegConnection1s)).Any(i => i.HasBreakSymbol)) {
                if (!this.sectionBlueText.Blocks.Contains(this.paraBreakSymbolText)) {
                    this.sectionBlueText.Blocks.InsertAfter(this.paragraphBlueText, this.paraBreakSymbolText);
                }
            }
        }
    }
}
