/*
 * Hosts the input report in a site-based tab; clicking anywhere on the report calls the inherited
 * content-focus routine, and the handler that does this is attached at construction and detached
 * on disposal.
 */
using System.Printing;
using System.Windows.Controls;
using System.Windows.Threading;

using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Reports;

namespace AlroVex.SI.UI.TabItems {
    #region Class Declaration

    public partial class InputReportTabItem : SiteBasedTabItem {

        #region Construction

        public InputReportTabItem() {
            InitializeComponent();
            report.MouseDown += Document_MouseButtonDown; // Mouse click focuses on the content
        }

        public override void Dispose() {
            base.Dispose();

            // Unsubscribing drops the report's reference to this tab through the handler, so the
            // handler no longer runs on a disposed tab.
            report.MouseDown -= Document_MouseButtonDown;
        }

        #endregion


        #region Event Handling

        private void Document_MouseButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e) => FocusOnContent();

        #endregion
    }

    #endregion
}
