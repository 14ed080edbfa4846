/*
 * Shows a site output comparison whose document moves focus to the content on any mouse press. The
 * constructor attaches that click handler and caches three styles from resources, and Dispose
 * detaches the handler after the base cleanup.
 */
using AlroVex.SI.UI.Controls;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;

namespace AlroVex.SI.UI.TabItems.Network
{
    public partial class NetworkSite_SiteOutputComparisonTabItem : NetworkSite_SiteOutputBasedTabItem
    {
        private Style _styleOutputReportParagraphHeader;

        private Style _styleBlockValue;

        private Style _styleBlockUnit;

        public NetworkSite_SiteOutputComparisonTabItem()
        {
            this.InitializeComponent();

            this.document.MouseDown += this.Document_MouseButtonDown;

            // TryFindResource returns null for a missing key, and the as cast returns null for a
            // non-Style value, so each style field may be null.
            _styleOutputReportParagraphHeader = this.TryFindResource("outputReportStyleParagraphHeader") as System.Windows.Style;

            _styleBlockValue = TryFindResource("styleBlockValue") as Style;

            _styleBlockUnit = TryFindResource("styleBlockUnit") as Style;
        }

        #region UI

        protected override void NetworkPropertyChanged(
DependencyPropertyChangedEventArgs args)
        {



            base.NetworkPropertyChanged(args);
        }


        public override void Dispose()
        {
            base.Dispose();
            // The constructor added this handler once, so removing it once leaves none attached.
            this.document.MouseDown -= Document_MouseButtonDown;
        }

        private void Document_MouseButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.FocusOnContent();
        }

        public override void updateLicenceCategoryTitle()
        {
            // If no element has this name, or it is not a TextBlock, the as cast passes null.
            AddLicenceCategoryTitle(FindName("txtBlockLicenseCategory") as TextBlock);
        }

        #endregion
    }
}
