/*
 * Sets up the select/deselect entry of a site layout's context menu just before the menu opens.
 * The handler finds the enclosing tab and takes its site, but only for standard or input report
 * tabs. It then reads the main window's site project pane to choose the entry's caption, enabled
 * state and tooltip. The entry is the item at index _selectDeselectIndex, so that index must match
 * the menu's item order.
 */
#region using directives

using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Linq;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Extension;
using AlroVex.SI.UI.TabItems;
using AlroVex.SI.UI.Windows;

#endregion

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// A customised FlowDocumentScrollViewer class that provides for selecting or deselecting the current site in the SiteProjectPane.
    /// </summary>
    public partial class FlowDocumentScrollViewerEnhanced : FlowDocumentScrollViewer
    {
        #region Routed event handlers

        private void SiteLayout_ContextMenuOpening(object sender, RoutedEventArgs e)
        {
            ContextMenu contextMenu = sender as ContextMenu;
            MenuItem menuItem = null;
            TabItemBase tabItem = this.FindAncestor<TabItemBase>();

            // Get current site
            Site currentSite = null;
            
            // We only want to deal with standard reports and input reports
            if (tabItem is StandardReportTabItem standardreportTabItem)
            {
                currentSite = standardreportTabItem.Site;
            }
            else if (tabItem is InputReportTabItem inputReportTabItem)
            {
                currentSite = inputReportTabItem.Site;
            }

            if (currentSite is null)
            {
                // Other tab types, or a report tab with no site, leave the menu's placement and
                // entry as they were.
                return;
            }

            // Opens the menu at the cursor with no extra offset.
            contextMenu.Placement = PlacementMode.MousePoint;
            contextMenu.HorizontalOffset = 0d;
            contextMenu.VerticalOffset = 0d;

            menuItem = contextMenu.Items.GetItemAt(_selectDeselectIndex) as MenuItem;

            MainWindow mw = Application.Current.MainWindow as MainWindow;

            // A selected folder in the site tree takes precedence: the add caption is shown but
            // disabled, with an explaining tooltip.
            if (mw.siteProjectPane.treeviewSiteList.SelectedItems.OfType<SiteFolder>().Any())
            {
                menuItem.Header = TryFindResource("contextMenuAddToSelection") as string;
                menuItem.IsEnabled = false;
                menuItem.ToolTip = TryFindResource("tooltipSiteSelectFolderSelected") as string;
                return;
            }

            if (!mw.siteProjectPane.SelectedSites.Contains(currentSite))
            {
                menuItem.Header = TryFindResource("contextMenuAddToSelection") as string;
                menuItem.IsEnabled = true;
                // Clearing the tooltip removes any explanation left from an earlier opening.
                menuItem.ToolTip = null;
                return;
            }

            menuItem.Header = TryFindResource("contextMenuDeselect") as string;

            // The last selected site cannot be deselected: with only this site selected the entry
            // is disabled, while with two selected sites it is enabled.
            if (mw.siteProjectPane.SelectedSites.Count() == 1)
            {
                menuItem.IsEnabled = false;
                menuItem.ToolTip = TryFindResource("tooltipSiteSelectCantDeselectLastSite") as string;
            }
            else
            {
                menuItem.IsEnabled = true;
                menuItem.ToolTip = null;
            }
        }

        #endregion
    }
}
