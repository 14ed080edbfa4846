/*
 * Routes the ribbon's site and folder commands. Each CanExecute handler gates its command on the
 * licence check, and most also need an open Project. Each Executed handler reads the command
 * parameter or the site tree's selection, then calls Project or the main window's site pane. Site
 * creation unpacks an object array parameter. Cloning passes the user's naming, placement and ID
 * options through, and folder selection rebuilds the tree's selection list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Windows;

namespace AlroVex.SI.UI.Ribbon
{
  public partial class SiteSetupRibbonTab : BaseSIRibbonTab
  {
    #region Site commands
    /// <summary>
    /// With no parameter the check defers to CheckSiteCanExecute. A Site parameter enables the
    /// command only when that site's input data is compatible, and the string "0" checks
    /// network-wide compatibility instead. Any other parameter leaves CanExecute at its default of
    /// false.
    /// </summary>
    private void commandSiteLayoutSpecial_CanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      if (e.Parameter == null) e.CanExecute = CheckSiteCanExecute(null);
      else
      {
        Site s = e.Parameter as Site;
        if (s != null) e.CanExecute = CheckLicence() && s.IsInputDataCompatible;
        else if (e.Parameter.Equals("0")) e.CanExecute = CheckLicence() && CheckNetworkSiteInputDataCompatibility();
      }
    }

    /// <summary>
    /// The parameter is an object array holding the intersection type, then an optional
    /// orientation, then an optional leg count as a string. For example, {type, orientation, "4"}
    /// gives numLegs 4, while a one-element array leaves both optional values null.
    /// </summary>
    private void commandSiteNew_Executed(object sender, ExecutedRoutedEventArgs e)
    {
      object[] parameters = (e.Parameter as object[]);

      enumSIIntersectionTypes siteType = (enumSIIntersectionTypes)parameters[0];
      int? numLegs = null;
      enumSIRoadOrientation? orientation = null;

      if (parameters.Length > 1) orientation = (enumSIRoadOrientation)parameters[1];
      // The leg count must be a numeric string, because int.Parse throws on anything else.
      if (parameters.Length > 2) numLegs = int.Parse(parameters[2] as string);

      // The new site uses the model named by the user's signature option and goes into the folder
      // currently open in the project pane.
      Model m = SIResourceManager.GetModel(UserSettingsManager.UserOptions.Model_signature);
      SiteFolder p = MainWindow.siteProjectPane.CurrentFolder;

      Project.AddNewSite(siteType, m, orientation, p, numLegs);
    }
    private void commandSiteNew_CanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = CheckLicence() && Project != null;
    }

    private void commandApplicationSelectTemplate_Executed(object target, ExecutedRoutedEventArgs e)
    {
      // With no parameter the dialog opens on the first template type it lists, its own default.
      enumSITemplateTypes templateType = e.Parameter == null ? enumSITemplateTypes.SITE_BLANK : (enumSITemplateTypes)e.Parameter;

      SelectTemplateDialog selectTemplateDialog = new SelectTemplateDialog(templateType)
      {
        CurrentFolder = MainWindow.siteProjectPane.CurrentFolder,
        Owner = Application.Current.MainWindow,
      };

      bool? result = selectTemplateDialog.ShowDialog();
    }
    private void commandApplicationSelectTemplate_CanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = CheckLicence() && Project != null;
    }

    private void commandSiteClone_Executed(object sender, ExecutedRoutedEventArgs e)
    {
      List<SiteFolder> selectedFolders = MainWindow.TreeViewSites.SelectedItems.OfType<SiteFolder>().ToList();

      // Folders and sites are cloned separately, so a site selected together with its folder is
      // cloned by both calls. The sites are read before the folder pass, whose copies the window
      // selects as they are made.
      List<Site> s = MainWindow.TreeViewSites.SelectedItems.OfType<Site>().Where(d => d != null).ToList();

      if (selectedFolders.Count > 0)
        Project.CloneSiteFolders(selectedFolders, UserSettingsManager.UserOptions.Naming_suffix_option, UserSettingsManager.UserOptions.New_item_placement_option, UserSettingsManager.UserOptions.ID_suffix_option, UserSettingsManager.UserOptions.ID_separator_option);

      if (s.Count > 0)
        Project.CloneSites(s, null, UserSettingsManager.UserOptions.Naming_suffix_option, UserSettingsManager.UserOptions.New_item_placement_option, UserSettingsManager.UserOptions.ID_suffix_option, UserSettingsManager.UserOptions.ID_separator_option);
    }
    private void commandSiteClone_CanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = CheckSiteCanExecute(null);
    }
    #endregion

    #region Folder commands
    private void commandSelectAllSitesInFolder_Executed(object sender, ExecutedRoutedEventArgs e)
    {
      SiteFolder f = e.Parameter as SiteFolder;

      if (f != null)
      {
        // If any folders are selected, the whole selection is cleared first so that no folder
        // stays selected beside the sites. Otherwise, sites already selected are kept and the
        // folder's sites are added to them.
        if (MainWindow.siteProjectPane.SelectedSiteFolders.Any()) MainWindow.siteProjectPane.treeviewSiteList.DeselectAll();

        List<Site> oldSites = f.Sites.ToList();

        // Union drops duplicates, so a site that is both selected and in the folder appears once.
        // For example, selected {A} with folder {A, B} gives {A, B}.
        List<object> selected = MainWindow.siteProjectPane.treeviewSiteList.SelectedItems.OfType<Site>().ToList().Union(oldSites).Cast<object>().ToList();
        MainWindow.siteProjectPane.treeviewSiteList.ReapplySelections(selected);
      }
    }
    private void commandSelectAllSitesInFolder_CanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = CheckLicence() && Project != null && Project.HasSites && e.Parameter is SiteFolder;
      SiteFolder f = e.Parameter as SiteFolder;

      // A folder with no sites disables the command even when every other check passes.
      if (e.CanExecute && f != null && !f.Sites.Any()) e.CanExecute = false;
    }
    #endregion
  }
}
