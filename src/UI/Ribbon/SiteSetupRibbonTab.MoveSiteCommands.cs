using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using Tenduke.Client;

namespace AlroVex.SI.UI.Ribbon
{
    /// <summary>
    /// This class implements commands linked to buttons in the ribbon bar 'Site Setup' tab.  Each command method begins the execution
    /// of an application function either directly, or by opening a dialog to pass in parameter information.
    /// </summary>
    public partial class SiteSetupRibbonTab : UI.Controls.BaseSIRibbonTab
    {
        #region =================================================================================== COMMAND Project_MoveSiteUp
        /// <summary>
        /// Retrieves the selected site or site folder and passes it to the associated MoveSite or MoveSiteFolder method.
        /// </summary>
        private void commandProjectMoveSiteUp_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // OfType is deferred, so these queries read SelectedItems again each time they are
            // enumerated, including in the later ReapplySelections calls.
            var selectedSites = MainWindow.siteProjectPane.treeviewSiteList.SelectedItems.OfType<Site>();
            var selectedSiteFolders = MainWindow.siteProjectPane.treeviewSiteList.SelectedItems.OfType<SiteFolder>();

            // Folders take precedence: if any folder is selected, selected sites are ignored here.
            // CanExecute disables the up command for a mixed selection.
            if (selectedSiteFolders.Any())
            {
                // The selected site folder is a SiteFolder so move it

                foreach (var siteFolder in selectedSiteFolders.OrderBy(n => n.Position).ToArray())
                {
                    // The first folder stays where it is. Later folders in the ordered loop are
                    // still moved.
                    if (siteFolder != Project.SortedSiteFolders.First())
                    {
                        // If the site folder is not first then move it up
                        Project.MoveSiteFolder(siteFolder, true);
                    }
                }

                // Reapply the previously selected item(s) so that the folder remains selected
                MainWindow.siteProjectPane.treeviewSiteList.ReapplySelections(selectedSiteFolders.ToList<object>());
            }
            else if (selectedSites.Any())
            {
                // The selected site folder is not a SiteFolder so check for a Site

                foreach (var site in selectedSites.OrderBy(n => n.Position).ToArray())
                {
                    // The top check uses the site's own folder, so sites move only within their
                    // folder and never across folder boundaries.
                    if (site != site.SiteFolder.SortedSites.First())
                    {
                        // If the site is not first then move it up
                        Project.MoveSite(site, true);
                    }
                }

                // Reapplying previously selected item(s) is inefficient but is the easiest way to ensure that the site
                // remains selected and deals automatically with any collapsed parents
                refreshNetworkSitesList();
                // Selection is restored after the list refresh so the moved sites stay
                // highlighted.
                MainWindow.siteProjectPane.treeviewSiteList.ReapplySelections(selectedSites.ToList<object>());
            }
        }

        /// <summary>
        /// Determines if the command can execute.
        /// </summary>
        private void commandProjectMoveSiteUp_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // The command needs a valid license and a loaded project
            if (!CheckLicence() || Project == null)
            {
                // A missing licence or project disables the command before any selection is read,
                // which also avoids dereferencing a null Project.
                e.CanExecute = false;
                return;
            }

            // These are the same deferred queries as in the Executed handler, so the enable state
            // is worked out from the current selection each time it is queried.
            var selectedSites = MainWindow.siteProjectPane.treeviewSiteList.SelectedItems.OfType<Site>();
            var selectedSiteFolders = MainWindow.siteProjectPane.treeviewSiteList.SelectedItems.OfType<SiteFolder>();

            // Folders are checked first, matching the precedence in the Executed handler.
            if (selectedSiteFolders.Any())
            {
                // The selected site folder(s) is a SiteFolder
                if (selectedSites.Any() || selectedSiteFolders.Contains(Project.SortedSiteFolders.First()))
                {
                    // Sites are selected as well, or the topmost site folder is selected, then command can't execute
                    e.CanExecute = false;
                }
                else
                {
                    // Otherwise we can execute
                    e.CanExecute = true;
                }
            }
            else
            {
                // The selected site folder is not a SiteFolder so check for a Site

                if (selectedSites != null && selectedSites.Any())
                {
                    // Only one site folder can be selected at a time
                    if (selectedSites.Select(s => s.SiteFolder).Distinct().Count() == 1)
                    {
                        //  All the selected sites are in the same site folder, so enable execution

                        // Enable or disable depending on whether the site is already the top one
                        e.CanExecute = true;
                        // If any one selected site is already at the top of its folder, the whole
                        // command is disabled. This keeps a contiguous block from moving unevenly.
                        // For example, with sites at 1 and 2 selected, the site at 2 alone would
                        // otherwise move up and swap with the site at 1.
                        foreach (Site site in selectedSites)
                            if (site == site.SiteFolder.SortedSites.First())
                            {
                                // Site is already the topmost site so cannot move it up
                                e.CanExecute = false;
                                // One site at the top is enough to decide, so the rest are not
                                // checked.
                                break;
                            }
                    }
                    else
                    {
                        // Sites are selected in more than one site folder
                        e.CanExecute = false;
                    }
                }
                else
                {
                    // No selected site to move 
                    e.CanExecute = false;
                }
            }
        }
        #endregion
        #region =================================================================================== COMMAND Project_MoveSiteDown
        /// <summary>
        /// Retrieves the selected site or site folder and passes it to the associated MoveSite or MoveSiteFolder method.
        /// </summary>
        private void commandProjectMoveSiteDown_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // This is the mirror of the up command. The same deferred queries are used, and
            // folders again take precedence over sites.
            var selectedSites = MainWindow.siteProjectPane.treeviewSiteList.SelectedItems.OfType<Site>();
            var selectedSiteFolders = MainWindow.siteProjectPane.treeviewSiteList.SelectedItems.OfType<SiteFolder>();

            // A mixed folder and site selection moves only the folders.
            if (selectedSiteFolders.Any())
            {
                // The selected site folder is a SiteFolder so move it

                foreach (var siteFolder in selectedSiteFolders.OrderByDescending(n => n.Position).ToArray())
                {
                    // The last folder stays put. Iterating in descending position order moves the
                    // lowest item first, so a block at 2 and 3 becomes 3 and 4 rather than 2 and 3
                    // swapping with each other.
                    if (siteFolder != Project.SortedSiteFolders.Last())
                    {
                        // If the site folder is not last then move it down
                        Project.MoveSiteFolder(siteFolder, false);
                    }
                }

                // Reapply the previously selected item(s) so that the folder remains selected
                MainWindow.siteProjectPane.treeviewSiteList.ReapplySelections(selectedSiteFolders.ToList<object>());
            }
            else if (selectedSites.Any())
            {
                // The selected site folder is not a SiteFolder so check for a Site

                foreach (var site in selectedSites.OrderByDescending(n => n.Position).ToArray())
                {
                    // Sites are processed lowest first, for the same reason as the folders. The
                    // last site in its folder is not moved.
                    if (site != site.SiteFolder.SortedSites.Last())
                    {
                        // If the site is not last then move it down
                        Project.MoveSite(site, false);
                    }
                }

                // Reapplying previously selected item(s) is inefficient but is the easiest way to ensure that the site
                // remains selected and deals automatically with any collapsed parents
                refreshNetworkSitesList();
                // Selection is restored after the refresh so the moved sites stay selected.
                MainWindow.siteProjectPane.treeviewSiteList.ReapplySelections(selectedSites.ToList<object>());
            }
        }
        #endregion
    }
}
