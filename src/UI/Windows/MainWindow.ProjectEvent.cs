/*
 * Reacts to project change events in the main window: it refreshes the headers of tabs that show a
 * renamed site, network or route, updates the busy status and status text while an operation runs,
 * and, once an add, copy, convert or delete finishes, moves the tree selection to a sensible item.
 * The handler runs in stages in a fixed order. A header-refresh switch runs outside any try. A
 * status-and-selection switch follows, then a switch that refreshes the network settings summary
 * for site changes, and last a pop-up that describes how a converted site's legs were classified.
 * The event carries up to three payloads: eventdata holds a display name for start events,
 * eventdata1 holds an old list position or a numeric code, and eventdata2 holds the affected
 * entity or its parent folder. The status code, SubmitDataChanges and the tree views are shared
 * window state written by the later stages.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.TabItems;
using AlroVex.SI.UI.Classes;

namespace AlroVex.SI.UI.Windows
{

    /// <summary>
    /// Interaction logic for MainWindow.xaml.
    /// 
    /// This file holds the project change notification handling.
    /// </summary>
    public partial class MainWindow : Window
    {
        #region Change Notification

        /// <summary>
        /// Handles project events
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Project_ProjectEvent(object sender, ProjectEventArgs e) {
            // Header refresh runs before the try, so an exception here goes back to whoever raised
            // the event and is not shown through showErrorMessage. Entity tabs are searched only
            // in the selected tab manager, while report tabs are searched in every manager because
            // a report can name any entity.
            switch (e.eventtype) {
                case enumSIProjectEventType.SiteNameChange:
                    // Tabs whose Site matches eventdata2 are refreshed; if eventdata2 is not a
                    // Site the cast yields null and only tabs with a null Site would match.
                    foreach (SiteBasedTabItem siteBasedTabItem in TabControlManager.SelectedTabManager.TryGetTabs<SiteBasedTabItem>(i => i.Site == (e.eventdata2 as Site))) {
                        siteBasedTabItem.UpdateHeader();
                    }

                    foreach (TwoSiteBasedTabItem siteBasedTabItem in TabControlManager.SelectedTabManager.TryGetTabs<TwoSiteBasedTabItem>(i => i.Site == (e.eventdata2 as Site))) {
                        siteBasedTabItem.UpdateHeader();
                    }

                    // Output tabs are matched through their NetworkSite's Site, so renaming a site
                    // refreshes every output tab built on it.
                    foreach (NetworkSiteOutputBasedTabItem outputTabItem in TabControlManager.SelectedTabManager.TryGetTabs<NetworkSiteOutputBasedTabItem>(i => i.NetworkSite.Site == (e.eventdata2 as Site))) {
                        outputTabItem.UpdateHeader();
                    }

                    // Only the first site of a leg connection is compared, so a tab whose
                    // NetworkSite1 is a different site is not refreshed here.
                    foreach (NetworkLegConnectionBasedTabItem legConnectionTabItem in TabControlManager.SelectedTabManager.TryGetTabs<NetworkLegConnectionBasedTabItem>(i => i.NetworkSite1.Site == (e.eventdata2 as Site))) {
                        legConnectionTabItem.UpdateHeader();
                    }

                    // The predicate accepts every user report, so all user report headers are
                    // rebuilt on any site rename whether or not the report refers to that site.
                    foreach (UserReportTabItem reportTabItem in TabControlManager.AllTabManagers.SelectMany(i => i.TryGetTabs<UserReportTabItem>(j => true))) {
                        reportTabItem.UpdateHeader();
                    }

                    // Among standard reports only ScenarioReportTabItem instances are refreshed;
                    // other standard report tabs keep their headers.
                    foreach (StandardReportTabItem reportTabItem in TabControlManager.AllTabManagers.SelectMany(i => i.TryGetTabs<StandardReportTabItem>(j => j is ScenarioReportTabItem))) {
                        reportTabItem.UpdateHeader();
                    }
                    break;
                case enumSIProjectEventType.NetworkNameChange:
                    foreach (NetworkBasedTabItem networkTab in TabControlManager.SelectedTabManager.TryGetTabs<NetworkBasedTabItem>(i => i.Network == (e.eventdata2 as Network))) {
                        networkTab.UpdateHeader();
                    }

                    // Two-network tabs are matched on their Network property alone, the same way
                    // as single-network tabs above.
                    foreach (TwoNetworkBasedTabItem networkTab in TabControlManager.SelectedTabManager.TryGetTabs<TwoNetworkBasedTabItem>(i => i.Network == (e.eventdata2 as Network))) {
                        networkTab.UpdateHeader();
                    }

                    foreach (UserReportTabItem reportTabItem in TabControlManager.AllTabManagers.SelectMany(i => i.TryGetTabs<UserReportTabItem>(j => true))) {
                        reportTabItem.UpdateHeader();
                    }

                    foreach (StandardReportTabItem reportTabItem in TabControlManager.AllTabManagers.SelectMany(i => i.TryGetTabs<StandardReportTabItem>(j => j is ScenarioReportTabItem))) {
                        reportTabItem.UpdateHeader();
                    }
                    break;
                case enumSIProjectEventType.RouteNameChange:
                    // Route renames refresh route tabs and all user reports; unlike the site and
                    // network cases, no standard report headers are refreshed here.
                    foreach (RouteBasedTabItem routeBasedTabItem in TabControlManager.SelectedTabManager.TryGetTabs<RouteBasedTabItem>(i => i.Route == (e.eventdata2 as Route))) {
                        routeBasedTabItem.UpdateHeader();
                    }

                    foreach (TwoRouteBasedTabItem routeBasedTabItem in TabControlManager.SelectedTabManager.TryGetTabs<TwoRouteBasedTabItem>(i => i.Route == (e.eventdata2 as Route))) {
                        routeBasedTabItem.UpdateHeader();
                    }

                    foreach (UserReportTabItem reportTabItem in TabControlManager.AllTabManagers.SelectMany(i => i.TryGetTabs<UserReportTabItem>(j => true))) {
                        reportTabItem.UpdateHeader();
                    }
                    break;
            }

            // From here on, any exception that escapes reaches the outer catch, which reports it
            // and resets the status to Ready. A missing resource string is one such case:
            // TryFindResource then yields null and string.Format throws on a null format.
            try {
                switch (e.eventtype) {
                    case enumSIProjectEventType.SiteAddStart:
                        // The "Start" cases set a literal numeric status code, one per operation
                        // kind, and format a resource template with the item name taken from
                        // eventdata; (string) throws if eventdata holds something else.
                        ApplicationStatus = 8;
                        ApplicationStatusText = string.Format(TryFindResource("stringCreatingSiteTemplate") as string, (string)e.eventdata);
                        break;
                    case enumSIProjectEventType.SiteDeleteStart:
                        ApplicationStatus = 10;
                        ApplicationStatusText = string.Format(TryFindResource("stringDeletingSiteTemplate") as string, (string)e.eventdata);
                        break;
                    case enumSIProjectEventType.SiteDelete:
                        // Completion cases call SubmitDataChanges first, then reset the status to
                        // Ready, and only then change the selection, so the tree works with the
                        // committed data.
                        SubmitDataChanges(null);
                        ApplicationStatus = (int)enumApplicationStatus.Ready;
                        // eventdata1 is the deleted site's former index in the folder's sorted
                        // list, and eventdata2 is the folder it was in; if either is missing, the
                        // selection is left alone.
                        int? oldPosition = e.eventdata1 as int?;
                        SiteFolder siteFolder = e.eventdata2 as SiteFolder;
                        if (oldPosition.HasValue && siteFolder != null) {
                            // With 5 sites and index 2 deleted, 4 sites remain; 4 >= 3 is true, so
                            // SortedSites[2] is picked, the site that slid into the gap. Deleting
                            // index 4 gives 4 >= 5, which is false, so the last site, index 3, is
                            // picked. An empty folder yields null.
                            Site nextSite = siteFolder.Sites.Count() >= oldPosition + 1 ? siteFolder.SortedSites.ElementAtOrDefault(oldPosition.Value) : siteFolder.SortedSites.LastOrDefault();
                            if (nextSite != null) {
                                TreeViewSites.SetSelectedItem(nextSite);
                            } else {
                                // When no site is left to pick, the parent folder is selected so
                                // the tree still has a selection inside it.
                                TreeViewSites.SetSelectedItem(siteFolder);
                            }
                        }
                        // Focus failures are swallowed so a completed operation is never reported
                        // as an error just because the window could not take focus.
                        try {
                            mainwindow.Focus();
                        } catch { }
                        break;
                    case enumSIProjectEventType.SiteConvertStart:
                        ApplicationStatus = 6;
                        ApplicationStatusText = string.Format(TryFindResource("stringConvertingSiteTemplate") as string, (string)e.eventdata);
                        break;
                    // Add, copy and convert share one path: the new or changed Site in eventdata2
                    // becomes the selection; the conversion message further below is handled
                    // separately.
                    case enumSIProjectEventType.SiteAdd:
                    case enumSIProjectEventType.SiteCopy:
                    case enumSIProjectEventType.SiteConvert:
                        SubmitDataChanges(null);
                        ApplicationStatus = (int)enumApplicationStatus.Ready;
                        Site site = e.eventdata2 as Site;
                        if (site != null) {
                            TreeViewSites.SetSelectedItem(site);
                        }
                        try {
                            mainwindow.Focus();
                        } catch { }
                        break;
                    case enumSIProjectEventType.LegGeometryChangeStart:
                        ApplicationStatus = 11;
                        ApplicationStatusText = string.Format(TryFindResource("stringModifyingLegGeometryTemplate") as string, (string)e.eventdata);
                        break;
                    // Network copy shares the site-cloning template and its status code, so both
                    // show the same kind of status line.
                    case enumSIProjectEventType.SiteCopyStart:
                    case enumSIProjectEventType.NetworkCopyStart:
                        ApplicationStatus = 9;
                        ApplicationStatusText = string.Format(TryFindResource("stringCloningSiteTemplate") as string, (string)e.eventdata);
                        break;
                    case enumSIProjectEventType.ProgressUpdate:
                        ApplicationStatus = 13;
                        // Progress events carry the status text directly in eventdata rather than
                        // through a resource template.
                        ApplicationStatusText = (string)e.eventdata;
                        double progress = 0d;
                        if (e.eventdata1 != null) {
                            try {
                                // Unboxing needs a boxed double exactly; a boxed int or float
                                // throws InvalidCastException, the catch swallows it and the
                                // progress shows 0.
                                progress = (double)e.eventdata1;
                            } catch { }
                        }
                        ApplicationOperationProgressPercentage = progress;
                        break;
                    case enumSIProjectEventType.NetworkDelete:
                    case enumSIProjectEventType.NetworkRemoved:
                        // Both network delete events use the same nearest-neighbour rule as site
                        // delete, applied to the NetworkFolder's sorted networks and the networks
                        // tree.
                        SubmitDataChanges(null);
                        ApplicationStatus = (int)enumApplicationStatus.Ready;
                        int? oldNetPos = e.eventdata1 as int?;
                        NetworkFolder networkFolder = e.eventdata2 as NetworkFolder;
                        if (oldNetPos.HasValue && networkFolder != null) {
                            Network nextNetwork = networkFolder.Networks.Count() >= oldNetPos + 1 ? networkFolder.SortedNetworks.ElementAtOrDefault(oldNetPos.Value) : networkFolder.SortedNetworks.LastOrDefault();
                            if (nextNetwork != null) {
                                TreeViewNetworks.SetSelectedItem(nextNetwork);
                            } else {
                                TreeViewNetworks.SetSelectedItem(networkFolder);
                            }
                        }
                        try {
                            mainwindow.Focus();
                        } catch { }
                        break;
                    case enumSIProjectEventType.RouteAdd:
                    case enumSIProjectEventType.RouteCopy:
                    case enumSIProjectEventType.RouteReverse:
                        SubmitDataChanges(null);
                        ApplicationStatus = (int)enumApplicationStatus.Ready;
                        Route route = e.eventdata2 as Route;
                        if (route != null) {
                            TreeViewNetworks.SetSelectedItem(route);
                        }
                        try {
                            mainwindow.Focus();
                        } catch { }
                        break;
                    case enumSIProjectEventType.RouteDelete:
                        SubmitDataChanges(null);
                        ApplicationStatus = (int)enumApplicationStatus.Ready;
                        int? newRoutePos = e.eventdata1 as int?;
                        Network routeNetwork = e.eventdata2 as Network;
                        // A null or negative position makes the comparison false and picks the
                        // last route. A position past the end makes ElementAtOrDefault return
                        // null, so the network itself is selected. For example, with 3 routes
                        // left, position 3 yields null and the network is selected.
                        Route nextRoute = newRoutePos >= 0 ? routeNetwork.SortedRoutes.ElementAtOrDefault(newRoutePos.Value) : routeNetwork.SortedRoutes.LastOrDefault();
                        if (nextRoute != null) {
                            TreeViewNetworks.SetSelectedItem(nextRoute);
                        } else {
                            TreeViewNetworks.SetSelectedItem(routeNetwork);
                        }
                        try {
                            mainwindow.Focus();
                        } catch { }
                        break;
                    case enumSIProjectEventType.RouteConvertStart:
                        ApplicationStatus = 12;
                        ApplicationStatusText = string.Format(TryFindResource("stringConvertingSiteTemplate") as string, (string)e.eventdata);
                        break;
                    case enumSIProjectEventType.RouteConvert:
                        SubmitDataChanges(null);
                        ApplicationStatus = (int)enumApplicationStatus.Ready;
                        Route convertedRoute = e.eventdata2 as Route;
                        if (convertedRoute != null) {
                            TreeViewNetworks.SetSelectedItem(convertedRoute);
                        }
                        try {
                            mainwindow.Focus();
                        } catch { }
                        break;
                    case enumSIProjectEventType.SiteFolderDelete:
                        SubmitDataChanges(null);
                        ApplicationStatus = (int)enumApplicationStatus.Ready;
                        int? oldPos = e.eventdata1 as int?;
                        if (oldPos.HasValue) {
                            // Site folders use the same index rule on the project's sorted folder
                            // list. With 2 folders left and old index 1, 2 >= 2 picks
                            // SortedSiteFolders[1].
                            SiteFolder nextSiteFolder = Project.SiteFolders.Count() >= oldPos + 1 ? Project.SortedSiteFolders.ElementAtOrDefault(oldPos.Value) : Project.SortedSiteFolders.LastOrDefault();
                            if (nextSiteFolder != null) {
                                TreeViewSites.SetSelectedItem(nextSiteFolder);
                            } else {
                                // Clearing is used when no folder remains, because there is no
                                // parent to fall back on.
                                TreeViewSites.SelectedItems.Clear();
                            }
                        }
                        break;
                    case enumSIProjectEventType.NetworkFolderAdd:
                        SubmitDataChanges(null);
                        ApplicationStatus = (int)enumApplicationStatus.Ready;
                        // The new network folder becomes the selection; no focus call follows,
                        // unlike the network add case.
                        NetworkFolder newNetworkFolder = e.eventdata2 as NetworkFolder;
                        if (newNetworkFolder != null) {
                            TreeViewNetworks.SetSelectedItem(newNetworkFolder);
                        }
                        break;
                    case enumSIProjectEventType.NetworkFolderDelete:
                        SubmitDataChanges(null);
                        ApplicationStatus = (int)enumApplicationStatus.Ready;
                        int? oldNetFolderPos = e.eventdata1 as int?;
                        if (oldNetFolderPos.HasValue) {
                            NetworkFolder nextNetworkFolder = Project.NetworkFolders.Count() >= oldNetFolderPos + 1 ? Project.SortedNetworkFolders.ElementAtOrDefault(oldNetFolderPos.Value) : Project.SortedNetworkFolders.LastOrDefault();
                            if (nextNetworkFolder != null) {
                                TreeViewNetworks.SetSelectedItem(nextNetworkFolder);
                            } else {
                                TreeViewNetworks.SelectedItems.Clear();
                            }
                        }
                        break;
                    case enumSIProjectEventType.NetworkCreateStart:
                        ApplicationStatus = 14;
                        ApplicationStatusText = string.Format(TryFindResource("stringCreatingSiteTemplate") as string, (string)e.eventdata);
                        break;
                    case enumSIProjectEventType.NetworkAdd:
                    case enumSIProjectEventType.NetworkCopy:
                    case enumSIProjectEventType.NetworkCreate:
                        SubmitDataChanges(null);
                        ApplicationStatus = (int)enumApplicationStatus.Ready;
                        Network network = e.eventdata2 as Network;
                        if (network != null) {
                            TreeViewNetworks.SetSelectedItem(network);
                        }
                        try {
                            mainwindow.Focus();
                        } catch { }
                        break;
                    case enumSIProjectEventType.AssignSchemeAdd:
                        SubmitDataChanges(null);
                        ApplicationStatus = (int)enumApplicationStatus.Ready;
                        try {
                            mainwindow.Focus();
                        } catch { }
                        break;
                    case enumSIProjectEventType.AssignSchemeFolderAdd:
                        SubmitDataChanges(null);
                        ApplicationStatus = (int)enumApplicationStatus.Ready;
                        break;
                    case enumSIProjectEventType.AssignSchemeFolderDelete:
                        // This case only resets the status; unlike its neighbours it calls neither
                        // SubmitDataChanges nor any tree selection.
                        ApplicationStatus = (int)enumApplicationStatus.Ready;
                        int? oldSchemeFolderPos = e.eventdata1 as int?;
                        if (oldSchemeFolderPos.HasValue) {
                            _ = Project.CurrentSelectedNetworksExcludeFolders.FirstOrDefault().AssignSchemeFolders.Count() >= oldSchemeFolderPos + 1
                                ? Project.CurrentSelectedNetworksExcludeFolders.FirstOrDefault().AssignSchemeFolders.ElementAtOrDefault(oldSchemeFolderPos.Value)
                                : Project.CurrentSelectedNetworksExcludeFolders.FirstOrDefault().AssignSchemeFolders.LastOrDefault();
                        }
                        break;
                    case enumSIProjectEventType.AssignSchemeCopy:
                    case enumSIProjectEventType.AssignSchemeImport:
                        SubmitDataChanges(null);
                        ApplicationStatus = (int)enumApplicationStatus.Ready;
                        try {
                            mainwindow.Focus();
                        } catch { }
                        break;
                    case enumSIProjectEventType.AssignSchemeDelete:
                        SubmitDataChanges(null);
                        ApplicationStatus = (int)enumApplicationStatus.Ready;
                        int? oldSchPos = e.eventdata1 as int?;
                        AssignSchemeFolder schemeFolder = e.eventdata2 as AssignSchemeFolder;
                        if (oldSchPos.HasValue && schemeFolder != null) {
                            _ = schemeFolder.AssignSchemes.Count() >= oldSchPos + 1 ? schemeFolder.SortedAssignSchemes.ElementAtOrDefault(oldSchPos.Value) : schemeFolder.SortedAssignSchemes.LastOrDefault();
                        }
                        try {
                            mainwindow.Focus();
                        } catch { }
                        break;
                    case enumSIProjectEventType.VolumeBinFolderAdd:
                        SubmitDataChanges(null);
                        ApplicationStatus = (int)enumApplicationStatus.Ready;
                        // The user's volume mode decides which tree and which folder type apply.
                        // This add reads the new folder from eventdata, not eventdata2.
                        if (UserSettingsManager.UserSetting.Option.Is_Assign_Volume_Mode) {
                            AssignVolumeBinFolder newAssignVolumeBinFolder = e.eventdata as AssignVolumeBinFolder;
                            if (newAssignVolumeBinFolder != null) {
                                TreeViewAssignVolumeBins.SetSelectedItem(newAssignVolumeBinFolder);
                            }
                        } else {
                            SiteVolumeBinFolder newSiteVolumeBinFolder = e.eventdata as SiteVolumeBinFolder;
                            if (newSiteVolumeBinFolder != null) {
                                TreeViewSiteVolumeBins.SetSelectedItem(newSiteVolumeBinFolder);
                            }
                        }
                        break;
                    case enumSIProjectEventType.VolumeBinFolderDelete:
                        // This case selects in the volume store pane's lists rather than the main
                        // bin trees.
                        SubmitDataChanges(null);
                        ApplicationStatus = (int)enumApplicationStatus.Ready;
                        // The old position is read once and then applied to whichever folder list
                        // the current volume mode uses.
                        int? oldVolumeBinFolderPos = e.eventdata1 as int?;
                        if (UserSettingsManager.UserSetting.Option.Is_Assign_Volume_Mode) {
                            if (oldVolumeBinFolderPos.HasValue) {
                                // Here the position indexes Project.AssignVolumeBinFolders
                                // directly rather than a sorted list. With 3 folders and old index
                                // 3, 3 >= 4 is false and the last folder is chosen.
                                AssignVolumeBinFolder nextAssignVolumeBinFolder = Project.AssignVolumeBinFolders.Count() >= oldVolumeBinFolderPos + 1 ? Project.AssignVolumeBinFolders.ElementAtOrDefault(oldVolumeBinFolderPos.Value) : Project.AssignVolumeBinFolders.LastOrDefault();
                                if (nextAssignVolumeBinFolder != null) {
                                    volumeStoreProjectPane.TreeViewAssignVolumeBinList.SetSelectedItem(nextAssignVolumeBinFolder);
                                } else {
                                    volumeStoreProjectPane.TreeViewAssignVolumeBinList.SelectedItems.Clear();
                                }
                            }
                        } else {
                            if (oldVolumeBinFolderPos.HasValue) {
                                SiteVolumeBinFolder nextSiteVolumeBinFolder = Project.SiteVolumeBinFolders.Count() >= oldVolumeBinFolderPos + 1 ? Project.SiteVolumeBinFolders.ElementAtOrDefault(oldVolumeBinFolderPos.Value) : Project.SiteVolumeBinFolders.LastOrDefault();
                                if (nextSiteVolumeBinFolder != null) {
                                    volumeStoreProjectPane.TreeViewSiteVolumeBinList.SetSelectedItem(nextSiteVolumeBinFolder);
                                } else {
                                    volumeStoreProjectPane.TreeViewSiteVolumeBinList.SelectedItems.Clear();
                                }
                            }
                        }
                        break;
                    case enumSIProjectEventType.VolumeBinAddStart:
                        // Volume bin creation reuses the site creation template with its own
                        // status code.
                        ApplicationStatus = 15;
                        ApplicationStatusText = string.Format(TryFindResource("stringCreatingSiteTemplate") as string, (string)e.eventdata);
                        break;
                    case enumSIProjectEventType.VolumeBinDelete:
                        SubmitDataChanges(null);
                        ApplicationStatus = (int)enumApplicationStatus.Ready;
                        if (UserSettingsManager.UserSetting.Option.Is_Assign_Volume_Mode) {
                            // Volume bin deletion follows the site delete rule inside the bin's
                            // folder: the same index if it still exists, otherwise the last bin,
                            // otherwise the folder itself.
                            int? oldVBPos = e.eventdata1 as int?;
                            AssignVolumeBinFolder assignVolumeBinFolder = e.eventdata2 as AssignVolumeBinFolder;
                            if (oldVBPos.HasValue && assignVolumeBinFolder != null) {
                                AssignVolumeBin nextAssignVolumeBin = assignVolumeBinFolder.VolumeBins.Count() >= oldVBPos + 1 ? assignVolumeBinFolder.SortedVolumeBins.ElementAtOrDefault(oldVBPos.Value) : assignVolumeBinFolder.SortedVolumeBins.LastOrDefault();
                                if (nextAssignVolumeBin != null) {
                                    TreeViewAssignVolumeBins.SetSelectedItem(nextAssignVolumeBin);
                                } else {
                                    TreeViewAssignVolumeBins.SetSelectedItem(assignVolumeBinFolder);
                                }
                            }
                        } else {
                            int? oldVBPos = e.eventdata1 as int?;
                            SiteVolumeBinFolder siteVolumeBinFolder = e.eventdata2 as SiteVolumeBinFolder;
                            if (oldVBPos.HasValue && siteVolumeBinFolder != null) {
                                SiteVolumeBin nextSiteVolumeBin = siteVolumeBinFolder.VolumeBins.Count() >= oldVBPos + 1 ? siteVolumeBinFolder.SortedVolumeBins.ElementAtOrDefault(oldVBPos.Value) : siteVolumeBinFolder.SortedVolumeBins.LastOrDefault();
                                if (nextSiteVolumeBin != null) {
                                    TreeViewSiteVolumeBins.SetSelectedItem(nextSiteVolumeBin);
                                } else {
                                    TreeViewSiteVolumeBins.SetSelectedItem(siteVolumeBinFolder);
                                }
                            }
                        }
                        try {
                            mainwindow.Focus();
                        } catch { }
                        break;
                    // These events need only a commit and a status reset. Any header refresh was
                    // already done by the first switch, and the site folder add selection is done
                    // by the next switch.
                    case enumSIProjectEventType.SiteNameChange:
                    case enumSIProjectEventType.SiteDataChange:
                    case enumSIProjectEventType.NetworkNameChange:
                    case enumSIProjectEventType.NetworkDataChange:
                    case enumSIProjectEventType.NetworkDeleted:
                    case enumSIProjectEventType.RouteNameChange:
                    case enumSIProjectEventType.RouteDataChange:
                    case enumSIProjectEventType.SiteFolderAdd:
                    case enumSIProjectEventType.SiteFolderNameChange:
                    case enumSIProjectEventType.SiteFolderMove:
                    case enumSIProjectEventType.NetworkFolderNameChange:
                    case enumSIProjectEventType.NetworkFolderMove:
                    case enumSIProjectEventType.AssignSchemeFolderNameChange:
                    case enumSIProjectEventType.AssignSchemeNameChange:
                    case enumSIProjectEventType.AssignSchemeMove:
                    case enumSIProjectEventType.VolumeBinFolderNameChange:
                    case enumSIProjectEventType.VolumeBinNameChange:
                    case enumSIProjectEventType.VolumeBinDataChange:
                        SubmitDataChanges(null);
                        ApplicationStatus = (int)enumApplicationStatus.Ready;
                        break;
                    // The added or copied bin in eventdata2 is cast to the type matching the
                    // current volume mode; a mismatched type gives null and nothing is selected.
                    case enumSIProjectEventType.VolumeBinAdd:
                    case enumSIProjectEventType.VolumeBinCopy:
                        SubmitDataChanges(null);
                        ApplicationStatus = (int)enumApplicationStatus.Ready;
                        if (UserSettingsManager.UserSetting.Option.Is_Assign_Volume_Mode) {
                            AssignVolumeBin addedAssignVolumeBin = e.eventdata2 as AssignVolumeBin;
                            if (addedAssignVolumeBin != null) {
                                TreeViewAssignVolumeBins.SetSelectedItem(addedAssignVolumeBin);
                            }
                        } else {
                            SiteVolumeBin addedSiteVolumeBin = e.eventdata2 as SiteVolumeBin;
                            if (addedSiteVolumeBin != null) {
                                TreeViewSiteVolumeBins.SetSelectedItem(addedSiteVolumeBin);
                            }
                        }
                        try {
                            mainwindow.Focus();
                        } catch { }
                        break;
                    case enumSIProjectEventType.VolumeBinSelect:
                        // Selection requests come in eventdata and are honoured only outside
                        // assign volume mode, in the volume store pane's site bin list.
                        SiteVolumeBin selectedVolumeBin = e.eventdata as SiteVolumeBin;
                        if (!UserSettingsManager.UserSetting.Option.Is_Assign_Volume_Mode && selectedVolumeBin != null) {
                            volumeStoreProjectPane.TreeViewSiteVolumeBinList.SetSelectedItem(selectedVolumeBin);
                        }
                        break;
                }

                // Runs after the second switch, so SubmitDataChanges has already run for these
                // events before the summary is refreshed or the new folder is selected.
                switch (e.eventtype) {
                    case enumSIProjectEventType.SiteAdd:
                    case enumSIProjectEventType.SiteDelete:
                    case enumSIProjectEventType.SiteCopy:
                    case enumSIProjectEventType.SiteConvert:
                    case enumSIProjectEventType.SiteNameChange:
                    case enumSIProjectEventType.SiteDataChange:
                        // Every site change that can alter the project's set or data of sites
                        // rebuilds the "other sites" table in all network settings summaries.
                        RefreshOtherSitesTableInAllNetworkSettingsSummary();
                        break;
                    case enumSIProjectEventType.SiteFolderAdd:
                        SiteFolder newSiteFolder = e.eventdata2 as SiteFolder;
                        if (newSiteFolder != null) {
                            TreeViewSites.SetSelectedItem(newSiteFolder);
                        }
                        break;
                }

                // For site conversions, eventdata1 is read as a boxed int and cast to the
                // intersection type; anything else throws and the inner catch drops the message
                // silently.
                if (e.eventtype == enumSIProjectEventType.SiteConvert) {
                    try {
                        enumSIIntersectionTypes intersectionType = (enumSIIntersectionTypes)(int)e.eventdata1;
                        // Two-way conversions list the major and minor legs in a message box; the
                        // minor set depends on which control the conversion produced.
                        if (intersectionType == enumSIIntersectionTypes.TwoWayGiveWay || intersectionType == enumSIIntersectionTypes.TwoWayStop) {
                            Site convertedSite = e.eventdata2 as Site;
                            if (convertedSite != null) {
                                string majorLegs = "";
                                string minorLegs = "";
                                // Legs are visited in sorted order and each orientation's short
                                // label comes from a resource keyed by the orientation value, so a
                                // missing key adds an empty name.
                                foreach (Leg leg in convertedSite.SortedLegs) {
                                    string orientation = Application.Current.TryFindResource(string.Format("enumLegOrientationsShort_{0}", leg.Orientation)) as string;
                                    // Uncontrolled legs are always major. Give-way legs count as
                                    // minor only in a give-way conversion, and stop legs only in a
                                    // stop conversion; other controls are ignored. For sorted legs
                                    // A uncontrolled, B uncontrolled and C give-way in a give-way
                                    // conversion, the message gets "A, B" and "C".
                                    switch ((enumSIApproachControl)leg.Approach_control) {
                                        case enumSIApproachControl.Uncontrolled:
                                            if (majorLegs.Length > 0) {
                                                majorLegs += ", ";
                                            }
                                            majorLegs += orientation;
                                            break;
                                        case enumSIApproachControl.GiveWay:
                                            if (intersectionType == enumSIIntersectionTypes.TwoWayGiveWay) {
                                                if (minorLegs.Length > 0) {
                                                    minorLegs += ", ";
                                                }
                                                minorLegs += orientation;
                                            }
                                            break;
                                        case enumSIApproachControl.Stop:
                                            if (intersectionType == enumSIIntersectionTypes.TwoWayStop) {
                                                if (minorLegs.Length > 0) {
                                                    minorLegs += ", ";
                                                }
                                                minorLegs += orientation;
                                            }
                                            break;
                                    }
                                }

                                // The template is chosen in order: stop conversion first, then the
                                // Hcm variant for give-way sites whose Hcm flag is set, then the
                                // plain give-way text.
                                object messageTemplate;
                                if (intersectionType == enumSIIntersectionTypes.TwoWayStop) {
                                    messageTemplate = Application.Current.TryFindResource("stringSiteConversionTwoWayStop");
                                } else if (convertedSite.Hcm) {
                                    messageTemplate = Application.Current.TryFindResource("stringSiteConversionTwoWayGiveWay_Hcm");
                                } else {
                                    messageTemplate = Application.Current.TryFindResource("stringSiteConversionTwoWayGiveWay");
                                }
                                // The template's first placeholder receives the major legs and its
                                // second the minor legs; the dialog is modal, so the handler waits
                                // until the user closes it.
                                MessageBox.Show(string.Format(messageTemplate as string, majorLegs, minorLegs), Application.Current.TryFindResource("stringSiteConversionMessageBox") as string, MessageBoxButton.OK, MessageBoxImage.Information);
                            }
                        } else if (intersectionType == enumSIIntersectionTypes.Roundabout) {
                            // Roundabout conversions split legs on their roundabout data's turbo
                            // island flag instead of their approach control.
                            Site roundaboutSite = e.eventdata2 as Site;
                            if (roundaboutSite != null) {
                                string turboLegs = "";
                                string otherLegs = "";
                                foreach (Leg leg in roundaboutSite.SortedLegs) {
                                    string orientation = Application.Current.TryFindResource(string.Format("enumLegOrientationsShort_{0}", leg.Orientation)) as string;
                                    if (leg.LegRoundabout.Is_turbo_island) {
                                        if (turboLegs.Length > 0) {
                                            turboLegs += ", ";
                                        }
                                        turboLegs += orientation;
                                    } else {
                                        if (otherLegs.Length > 0) {
                                            otherLegs += ", ";
                                        }
                                        otherLegs += orientation;
                                    }
                                }
                                // Turbo-island legs fill the first placeholder and all other legs
                                // the second, using the same comma joining as the two-way case.
                                MessageBox.Show(string.Format(Application.Current.TryFindResource("stringSiteConversionRoundaboutTurbo") as string, turboLegs, otherLegs), Application.Current.TryFindResource("stringSiteConversionMessageBox") as string, MessageBoxButton.OK, MessageBoxImage.Information);
                            }
                        }
                    } catch { }
                }
            } catch (Exception except) {
                // The error's message is shown to the user, the busy status is cleared, and
                // keyboard focus is put back on the selected tab manager; a focus failure is
                // ignored.
                showErrorMessage(except.Message);
                ApplicationStatus = (int)enumApplicationStatus.Ready;
                try {
                    System.Windows.Input.FocusManager.SetFocusedElement(Application.Current.MainWindow, TabControlManager.SelectedTabManager);
                } catch { }
            }
        }
        #endregion
    }
}
