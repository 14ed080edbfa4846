/*
 * Fills the tab's flow document with a user report and shows a wait cursor and a generating status
 * on the main window while it works. A numeric report option selects both the title and the single
 * fragment builder that runs, after the earlier report content is removed. Popups are turned on
 * for the build and off afterwards. Once the report is built, popup entries may be added to the
 * viewer's context menu, and the page's minimum width is widened to fit the first bitmappable
 * container. The finally block puts the status back to ready and restores the cursor, even if a
 * builder throws.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Microsoft.Extensions.Logging;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Windows;

namespace AlroVex.SI.UI.TabItems
{
    /// <summary>
    /// User reports for INTERSECTION.
    /// </summary>
    public partial class UserReportTabItem : ProjectBasedTabItem
    {
        /// <summary>
        /// Creates the report content.
        /// </summary>
        public void CreateReport()
        {
            // Returning here, before the cursor or status changes, leaves nothing that needs
            // restoring.
            if (Project == null) return;

            // Removing the handler before adding it keeps one subscription across repeated builds,
            // so one click does not run the handler several times.
            document.MouseDown -= Document_MouseButtonDown;
            document.MouseDown += Document_MouseButtonDown;

            var mainWindow = System.Windows.Application.Current.MainWindow as MainWindow;
            Mouse.OverrideCursor = Cursors.Wait;

            if (mainWindow != null)
            {
                // The status is set only when the main window is a MainWindow, and the finally
                // block uses the same null check.
                mainWindow.ApplicationStatus = (int)enumApplicationStatus.Generating;
                mainWindow.ApplicationStatusText = TryFindResource("reportUserGenerating") as string;
            }

            try
            {
                // Category names
                updateLicenceCategoryTitle();
                string na = TryFindResource("reportValueNAText") as string;

                // Main report title
                runReportTitle.Text = UserReportOption == 1 ? "USER REPORT FOR SITE" : UserReportOption == 2 ? "USER REPORT FOR NETWORK" :
                    UserReportOption == 4 ? "USER REPORT FOR NETWORK ROUTES" : UserReportOption == 3 ? "USER REPORT FOR ROUTE" : 
                    UserReportOption == 5 ? "USER REPORT FOR NETWORK SITE" : "USER REPORT";

                // Report timestamp
                var dt = DateTime.Now;
                // The resource is a format string, and the long date and time of this build fill
                // its single placeholder.
                runTimestamp.Text = string.Format(TryFindResource("reportFooterCreated") as string, dt.ToLongDateString() + " " + dt.ToLongTimeString());

                // Popups are turned on only while the builders run and are turned off straight
                // after them.
                HandleDisplayPopups(true);

                // Clear any previous report content
                RemoveAllTables();
                DisposeInnerObjects();

                // Create report
                if (UserReportOption == 1) CreateSiteReportFragments();
                else if (UserReportOption == 2) CreateNetworkReportFragments();
                else if (UserReportOption == 4) CreateNetworkByRoutesReportFragments();
                else if (UserReportOption == 3) CreateRouteReportFragments();
                else if (UserReportOption == 5 || UserReportOption == 6) CreateNetworkSiteReportFragments();
                else if (UserReportOption == 8) CreateAssignNetworkReportFragments();
                else if (UserReportOption == 9) CreateAssignNetworkByRoutesReportFragments();
                else if (UserReportOption == 11) CreateAssignRouteReportFragments();
                else if (UserReportOption == 10) CreateAssignNetworkSiteReportFragments();

                // Ensure popups are not visible 'behind' the report
                HandleDisplayPopups(false);

                // Only reports that produced popups get the extra context menu entries.
                if (HasPopups)
                {
                    // Add copy to menu items
                    var viewer = document.Parent as FlowDocumentScrollViewerEnhanced;

                    if (viewer != null)
                    {
                        // The popup entries go at the index of the item whose routed command is
                        // named SelectAll; if there is no such item, no entries are added.
                        var selectAllItem = viewer.ContextMenu.Items.OfType<MenuItem>().FirstOrDefault(m => m.Command is RoutedUICommand ? ((RoutedUICommand) m.Command).Name == "SelectAll" : false);
                        if (selectAllItem != null) viewer.AddPopupContextMenuItems(viewer.ContextMenu.Items.IndexOf(selectAllItem));
                    }
                }

                // Find fragment containers
                FrameworkElement vis = null;

                // Only sections at the top level are searched, one level deep, and the search
                // stops at the first match.
                foreach (var block in document.Blocks)
                {
                    if (block is Section)
                    {
                        foreach (var block2 in ((Section) block).Blocks)
                        {
                            if (block2 is BitmappableBlockUIContainer)
                            {
                                vis = ((BitmappableBlockUIContainer) block2).ContentVisual;
                                break;
                            }
                        }

                        // This ends the outer loop once the inner loop has found a container.
                        if (vis != null) break;
                    }
                }

                // Resize page
                if (vis != null)
                {
                    // With a container width of 700, an unset minimum becomes 750, an existing 800
                    // is kept, and an existing 720 rises to 750.
                    if (double.IsNaN(document.MinPageWidth)) document.MinPageWidth = vis.Width + 50;
                    else if (!double.IsNaN(vis.Width)) document.MinPageWidth = Math.Max(document.MinPageWidth, vis.Width + 50);
                }
            }
            finally
            {
                // Only the status is reset here; the status text keeps the generating message.
                if (mainWindow != null) mainWindow.ApplicationStatus = (int)enumApplicationStatus.Ready;
                Mouse.OverrideCursor = null;                
            }
        }
    }
}
