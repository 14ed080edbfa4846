/*
 * Deletes the sites and site folders selected in the site tree after asking the user to confirm.
 * Sites are handled first, then folders, in the same call, so a mixed selection can raise two
 * rounds of prompts. Sites used in a network, and folders holding such sites, are reported and
 * kept. Sites whose input data is not compatible are skipped without a message. For each item that
 * is deleted, the code closes open map dialogs, removes the site tab items and then calls the
 * project delete.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Ribbon;

/// <summary>
/// Class for the Site ribbon tab.
/// </summary>
public partial class SiteSetupRibbonTab : BaseSIRibbonTab
{

	#region Private methods

    private void commandSiteDelete_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
    {
	    // Both lists are copied with ToList before any DeselectAll call, so later steps still see
	    // the selection as it was when the command started.
	    List<Site> selectedSites = MainWindow.TreeViewSites.SelectedItems.OfType<Site>().ToList();
	    List<SiteFolder> selectedSiteFolders = MainWindow.TreeViewSites.SelectedItems.OfType<SiteFolder>().ToList();


	    if (selectedSites.Count > 1)
	    {
		    MessageBoxResult result = MessageBox.Show(Application.Current.TryFindResource("msgboxtextDeleteSitesWarningFormat") as string, Application.Current.TryFindResource("msgboxtextWarningCaption") as string, MessageBoxButton.YesNo, MessageBoxImage.Warning, MessageBoxResult.Yes);

		    if (result == MessageBoxResult.Yes)
		    {
			    // Reset to OK so that the check below passes when no selected site is used in a
			    // network.
			    result = MessageBoxResult.OK;

			    //sites used in a network cannot be deleted
			    var usedSites = selectedSites.Where(s => s.IsInputDataCompatible && s.IsUsedInNetwork);
			    // One error box is shown per compatible site used in a network. OK moves on to the
			    // next site, while Cancel drops the whole multi-site delete, though the folder
			    // handling below still runs.
			    foreach (var usedSite in usedSites)
			    {
				    result = MessageBox.Show(string.Format(Application.Current.TryFindResource("msgboxtextDeleteSiteInNetworkWarning1") as string, usedSite.Name), Application.Current.TryFindResource("msgboxtextNetworkSiteErrorCaption") as string, MessageBoxButton.OKCancel, MessageBoxImage.Error);

				    if (result == MessageBoxResult.Cancel)
					    break;
			    }

			    if (result != MessageBoxResult.Cancel)
			    {
				    // For example, with A (compatible, unused), B (compatible, in a network) and C
				    // (not compatible), the user sees one error for B and only A is deleted. C is
				    // skipped silently.
				    var deletableSites = selectedSites.Where(s => s.IsInputDataCompatible && !s.IsUsedInNetwork).ToList();
				    // This filter has no compatibility check, so sites that are not compatible but
				    // are used in a network are also kept for reselection.
				    var usedInNetwork = selectedSites.Where(s => s.IsUsedInNetwork).ToList();

				    MainWindow.TreeViewSites.DeselectAll();

				    // Covers every selected site that has an open map dialog, not just the
				    // deletable ones.
				    var opensites = selectedSites.Where(s => MainWindow.MimeviaMapsWindow.MimeviaMapsControl.IsSiteInOpenDialog(s));
				    foreach (var openSite in opensites)
				    {
					    MainWindow.MimeviaMapsWindow.MimeviaMapsControl.GetOpenDialog(openSite).Close();
				    }

				    foreach (Site site in deletableSites)
				    {
					    // Tab items are removed before the site is deleted from the project.
					    TabItemsManager.RemoveSiteTabItems(site);
					    Project.DeleteSite(site);
				    }

				    if (usedInNetwork.Count > 1)
				    {
					    MainWindow.TreeViewSites.DeselectAll();
					    MainWindow.TreeViewSites.ReapplySelections(usedInNetwork.Cast<object>().ToList());
				    }
			    }
		    }
	    }
	    else if (selectedSites.Count == 1)
	    {
		    // A single site that is not compatible gives null here, so nothing happens and no
		    // message is shown.
		    var site = selectedSites.FirstOrDefault(s => s.IsInputDataCompatible);

		    if (site is not null)
		    {
			    // The network check comes before any confirmation, so a site used in a network
			    // gets only the error box.
			    if (site.IsUsedInNetwork)
			    {
				    MessageBox.Show(Application.Current.TryFindResource("msgboxtextDeleteSiteInNetworkWarning") as string, Application.Current.TryFindResource("msgboxtextNetworkSiteErrorCaption") as string, MessageBoxButton.OK, MessageBoxImage.Error);
			    }
			    else
			    {
				    MessageBoxResult result = MessageBox.Show(Application.Current.TryFindResource("msgboxtextDeleteSiteWarningFormat") as string, Application.Current.TryFindResource("msgboxtextWarningCaption") as string, MessageBoxButton.YesNo, MessageBoxImage.Warning, MessageBoxResult.Yes);
				    if (result == MessageBoxResult.Yes)
				    {
					    MainWindow.TreeViewSites.DeselectAll();

					    if (MainWindow.MimeviaMapsWindow.MimeviaMapsControl.IsSiteInOpenDialog(site))
						    MainWindow.MimeviaMapsWindow.MimeviaMapsControl.GetOpenDialog(site).Close();

					    TabItemsManager.RemoveSiteTabItems(site);
					    Project.DeleteSite(site);
				    }
			    }
		    }
	    }

	    // Folder handling does not depend on the site result above, and any return in this branch
	    // ends the method, because nothing follows it.
	    if (selectedSiteFolders.Count > 1)
	    {
		    MessageBoxResult result = MessageBox.Show(Application.Current.TryFindResource("msgboxtextDeleteSiteFoldersWarningFormat") as string, Application.Current.TryFindResource("msgboxtextWarningCaption") as string, MessageBoxButton.YesNo, MessageBoxImage.Warning, MessageBoxResult.Yes);

		    if (result != MessageBoxResult.Yes)
			    return;

		    //folders that hold a site used in a network cannot be deleted
		    var usedFolders = selectedSiteFolders.Where(f => !f.Sites.Any(s => !s.IsInputDataCompatible) && f.Sites.Any(s => s.IsUsedInNetwork)).ToList();

		    result = MessageBoxResult.OK;
		    foreach (var folder in usedFolders)
		    {
			    result = MessageBox.Show(string.Format(Application.Current.TryFindResource("msgboxtextDeleteFolderSiteInNetworkWarning") as string, folder.Name), Application.Current.TryFindResource("msgboxtextNetworkSiteErrorCaption") as string, MessageBoxButton.OKCancel, MessageBoxImage.Error);

			    if (result == MessageBoxResult.Cancel)
				    break;
		    }

		    // Cancel on any warning stops every folder deletion.
		    if (result == MessageBoxResult.Cancel)
			    return;

		    var opensites = selectedSiteFolders.SelectMany(f => f.Sites).Where(s => MainWindow.MimeviaMapsWindow.MimeviaMapsControl.IsSiteInOpenDialog(s)).ToList();
		    foreach (var openSite in opensites)
		    {
			    MainWindow.MimeviaMapsWindow.MimeviaMapsControl.GetOpenDialog(openSite).Close();
		    }

		    // A folder is deleted only if none of its sites is incompatible or used in a network.
		    // An empty folder meets this and is deleted.
		    foreach (SiteFolder siteFolder in selectedSiteFolders.Where(f => !f.Sites.Any(s => !s.IsInputDataCompatible || s.IsUsedInNetwork)))
		    {
			    foreach (var site in siteFolder.Sites)
			    {
				    TabItemsManager.RemoveSiteTabItems(site);
			    }

			    Project.DeleteSiteFolder(siteFolder);
		    }

		    // The kept folders are reselected so that the user can see what was not deleted.
		    if (usedFolders.Any())
		    {
			    MainWindow.TreeViewSites.DeselectAll();
			    MainWindow.TreeViewSites.ReapplySelections(usedFolders.Cast<object>().ToList());
		    }
	    }
	    else if (selectedSiteFolders.Count == 1)
	    {
		    // A folder with any site that is not compatible gives null, so nothing happens. An
		    // empty folder passes.
		    SiteFolder siteFolder = selectedSiteFolders.FirstOrDefault(f => (!(f.Sites.Any(s => !s.IsInputDataCompatible))));
	    
		    if (siteFolder is not null)
		    {
			    MessageBoxResult result = MessageBox.Show(Application.Current.TryFindResource("msgboxtextDeleteSiteFolderWarningFormat") as string, Application.Current.TryFindResource("msgboxtextWarningCaption") as string, MessageBoxButton.YesNo, MessageBoxImage.Warning, MessageBoxResult.Yes);

			    if (result == MessageBoxResult.Yes)
			    {
				    // Unlike the single-site path, this network check runs after the user
				    // confirms.
				    if (siteFolder.Sites.Any(s => s.IsUsedInNetwork))
				    {
					    MessageBox.Show(string.Format(Application.Current.TryFindResource("msgboxtextDeleteFolderSiteInNetworkWarning") as string, siteFolder.Name), Application.Current.TryFindResource("msgboxtextNetworkSiteErrorCaption") as string, MessageBoxButton.OK, MessageBoxImage.Error);
				    }
				    else
				    {
					    // The list holds just this one folder, so these are only its own sites.
					    var opensites = selectedSiteFolders.SelectMany(f => f.Sites).Where(s => MainWindow.MimeviaMapsWindow.MimeviaMapsControl.IsSiteInOpenDialog(s));
					    foreach (var openSite in opensites)
					    {
						    MainWindow.MimeviaMapsWindow.MimeviaMapsControl.GetOpenDialog(openSite).Close();
					    }

					    foreach (var site in siteFolder.Sites)
					    {
						    TabItemsManager.RemoveSiteTabItems(site);
					    }

					    Project.DeleteSiteFolder(siteFolder);
				    }
			    }
		    }
	    }
    }

	#endregion
}
