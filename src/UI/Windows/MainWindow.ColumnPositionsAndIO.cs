/*
 * Routes data-layer notifications to the open tabs, applies the position menu toggles for the
 * DataGrid columns, runs the conversion of an old project file, and finishes opening or creating a
 * project. ParamsGet takes an item name from the event and tests the tab groups in a fixed order:
 * site tabs, then network tabs, then report tabs, then route tabs. Only the first group that
 * matches is refreshed. The position handlers share one pattern: they read the Position of the
 * Site, Network, folder or bin held in the menu item's Tag, write changes back through the
 * matching repository, and then reassign DataContext to that repository. The conversion sends its
 * progress and completion events through the window Dispatcher, and FinalizeOpenProject relies on
 * a set order of reset, rename, rebind and column setup.
 */
namespace AlroVex.SI.UI.Windows
{
    using AlroVex.SI.Convert.SIP;
    using AlroVex.SI.Data;
    using AlroVex.SI.Graphics.Layout;
    using AlroVex.SI.UI.Controls;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Configuration;
    using System.IO;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using AlroVex.SI.UI.TabItems;
    using Path = System.IO.Path;

    public partial class MainWindow : Window
    {

        #region Data event handlers

        // This should be very quiet. Just log it for the time being.
        private void Repository_EduNet_LoadError(object sender, EventArgs e)
        {
            // Only the status text and a log entry change here; no dialog is shown and nothing is
            // thrown from this handler.
            this.ApplicationStatusText = Lfn("LoadEduNetFailed"); //"Failed to load educational examples";
            LocalLogger.Log("Failed to copy Eucational network examples into your working folder.", Util_Logging.LogLevel.Error);
        }

        // This should be very quiet. Just log it for the time being.
        private void DatasetContext_ProjectEvent_TemplateFilesUpdated(object sender, ProjectEventArgs e)
        {
            // The path is read from AppSettings when the message is logged; if the key is missing,
            // concatenating null gives empty quotes in the message.
            LocalLogger.Log("MIMEVIA INTERSECTION 11 application templates were updated in '" + ConfigurationManager.AppSettings["templatesPath"] + "'.", Util_Logging.LogLevel.Info);
        }

        /// <summary>
        /// The event data is cast to string in every predicate and compared with the names of
        /// sites, networks and routes. The search stops at the first group that matches, so if a
        /// site and a network share the name "A", only the site tab for "A" is refreshed and the
        /// network tabs are never tested.
        /// </summary>
        private void DatasetContext_ProjectEvent_ParamsGet(object sender, ProjectEventArgs e)
        {
            // Single-site tabs are tested before two-site tabs, so a name that matches both
            // refreshes only the single-site tab.
            var container = tabManagerSites.SelectSingleTab<SiteBasedTabItem>(t => t.Site.Name == (string)e.eventdata);
            if (container == null)
            {
                // A two-site tab matches when either of its two sites has the name.
                container = tabManagerSites.SelectSingleTab<TwoSiteBasedTabItem>(t => t.Site.Name == (string)e.eventdata || t.Site2.Name == (string)e.eventdata);
            }

            if (container != null)
            {
                container.UpdateUI_ParamsGet();
            }
            else
            {
                // Network output tabs are matched through NetworkSite.Site.Name, so a site name
                // that matched no site tab can still refresh one of these.
                var c2 = tabManagerNetworks.SelectSingleTab<NetworkSiteOutputBasedTabItem>(t => t.NetworkSite.Site.Name == (string)e.eventdata);
                if (c2 != null)
                {
                    c2.UpdateUI_ParamsGet();
                }
                else
                {
                    // A leg connection tab matches when the NetworkSite name of either leg equals
                    // the event data.
                    var c3 = tabManagerNetworks.SelectSingleTab<NetworkLegConnectionBasedTabItem>(t => t.Leg1.NetworkSite.Name == (string)e.eventdata || t.Leg2.NetworkSite.Name == (string)e.eventdata);
                    if (c3 != null)
                    {
                        c3.UpdateUI_ParamsGet();
                    }
                    else
                    {
                        // Site and queue reports are collected together. The code treats a null
                        // result as no match, and both lists are refreshed when either one is
                        // non-null.
                        var c4 = tabManagerReports.TryGetTabs<StandardReportTabItem>(tm => tm.StandardReportOption == StandardReportTabItem.reportTypes.Site && tm.Site.Name == (string)e.eventdata);
                        var c5 = tabManagerReports.TryGetTabs<StandardReportTabItem>(tm => tm.StandardReportOption == StandardReportTabItem.reportTypes.Queue && tm.NetworkSite.Site.Name == (string)e.eventdata);
                        if (c4 != null || c5 != null)
                        {
                            // The ?. skips the list that may be null, because the enclosing test
                            // only requires one of the two lists to exist.
                            c4?.ToList().ForEach(t => t.UpdateUI_ParamsGet());
                            c5?.ToList().ForEach(t => t.UpdateUI_ParamsGet());
                        }
                        else
                        {
                            // Network-level tabs are tested only after every site-related tab and
                            // report has failed to match.
                            var c6 = tabManagerNetworks.SelectSingleTab<NetworkBasedTabItem>(t => t.Network.Name == (string)e.eventdata);
                            if (c6 != null)
                            {
                                c6.UpdateUI_ParamsGet();
                            }
                            else
                            {
                                var c7 = tabManagerNetworks.SelectSingleTab<TwoNetworkBasedTabItem>(t => t.Network.Name == (string)e.eventdata || t.Network2.Name == (string)e.eventdata);

                                if (c7 != null)
                                {
                                    c7.UpdateUI_ParamsGet();
                                }
                                else
                                {
                                    // Network reports come before link reports. A network that has
                                    // both kinds of report gets only its Network reports
                                    // refreshed, because the link search sits in the else branch.
                                    var c9 = tabManagerReports.TryGetTabs<StandardReportTabItem>(tm => tm.StandardReportOption == StandardReportTabItem.reportTypes.Network && tm.Network.Name == (string)e.eventdata);
                                    if (c9 != null)
                                    {
                                        c9.ToList().ForEach(t => t.UpdateUI_ParamsGet());
                                    }
                                    else
                                    {
                                        // Link reports are also matched by Network.Name, not by a
                                        // site or route name.
                                        var c10 = tabManagerReports.TryGetTabs<StandardReportTabItem>(tm => tm.StandardReportOption == StandardReportTabItem.reportTypes.Link && tm.Network.Name == (string)e.eventdata);
                                        if (c10 != null)
                                        {
                                            c10.ToList().ForEach(t => {
                                                t.UpdateUI_ParamsGet();
                                            });
                                        }
                                        else
                                        {
                                            // Route tabs come last among the tab searches, so a
                                            // route that shares its name with a site or network is
                                            // only refreshed when nothing earlier matched.
                                            var c11 = tabManagerRoutes.SelectSingleTab<RouteBasedTabItem>(t => t.Route.Name == (string)e.eventdata);

                                            if (c11 != null)
                                            {
                                                c11.UpdateUI_ParamsGet();
                                            }
                                            else
                                            {
                                                var c12 = tabManagerRoutes.SelectSingleTab<TwoRouteBasedTabItem>(t => t.Route.Name == (string)e.eventdata || t.Route2.Name == (string)e.eventdata);

                                                if (c12 != null)
                                                {
                                                    c12.UpdateUI_ParamsGet();
                                                }
                                                else
                                                {
                                                    // Journey reports are the final candidates and are
                                                    // matched by Route.Name.
                                                    var c14 = tabManagerReports.TryGetTabs<StandardReportTabItem>(tm => tm.StandardReportOption == StandardReportTabItem.reportTypes.Journey && tm.Route.Name == (string)e.eventdata);
                                                    if (c14 != null)
                                                    {
                                                        c14.ToList().ForEach(t => t.UpdateUI_ParamsGet());
                                                    }
                                                    else
                                                    {
                                                        // The raw event data is logged at Debug level only
                                                        // when every search above found nothing.
                                                        LocalLogger.Log("No tabs found for event data: \"" + e.eventdata + "\"", Util_Logging.LogLevel.Debug);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion // Data event handlers


        #region Column visibility extensions

        /// <summary>
        /// Returns without any change while IsLoading is true. When the item is checked, the
        /// handler looks for a site that still holds the tagged site's position, and unchecks the
        /// item and deletes that position if none does. When the item is unchecked, the tagged site
        /// is written back through the repository.
        /// </summary>
        private void PositionMenuItem_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (IsLoading) return;
            Site reposit;

            // Make sure the colunm is loaded...
            if ((sender as MenuItem).IsChecked)
            {
                // The menu item's Tag must hold a Site; any other Tag makes the as-cast null, and
                // reading Position then throws.
                int? oldPosition = ((sender as MenuItem).Tag as Site).Position;
                // A null oldPosition matches the first site whose Position is also null.
                reposit = DatasetContext.SiteCollection.FirstOrDefault(s => s.Position == oldPosition);
                if (null == reposit)
                {
                    reposit = DatasetContext.SiteCollection.FirstOrDefault(s => s.Position == null);
                    (sender as MenuItem).IsChecked = false;
                    // Deletion runs only when no site currently holds oldPosition, and only after
                    // the menu item has been unchecked.
                    deletePosition(oldPosition);
                }
            }
            else
            {   
                // In the unchecked branch the tagged Site itself is passed to the repository's
                // Update.
                reposit = (sender as MenuItem).Tag as Site;
                this.DatasetContext.Reposit_Site.Update(reposit);

                // Only a width of exactly zero is changed, to 1. A column at any other width keeps
                // it.
                if (columnSiteIsSelected.Width == 0)
                {
                    // Width already at zero, Force update...
                    columnSiteIsSelected.Width = 1;
                }
            }

            // Each position handler ends by binding the window to its own repository, so
            // DataContext ends up on whichever repository was toggled last.
            this.DataContext = this.DatasetContext.Reposit_Site; // This reloads the DG.
        }
        /// <summary>
        /// Same pattern as the site handler, applied to Network items, NetworkCollection,
        /// Reposit_Network and columnNetworkIsSelected.
        /// </summary>
        private void NetPositionMenuItem_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (IsLoading) return;
            Network reposit;

            // Make sure the colunm is loaded...
            if ((sender as MenuItem).IsChecked)
            {
                int? oldNetPos = ((sender as MenuItem).Tag as Network).Position;
                // The network that holds the tagged network's position is looked up; finding none
                // unchecks the item and removes that position.
                reposit = DatasetContext.NetworkCollection.FirstOrDefault(n => n.Position == oldNetPos);
                if (null == reposit)
                {
                    reposit = DatasetContext.NetworkCollection.FirstOrDefault(n => n.Position == null);
                    (sender as MenuItem).IsChecked = false;
                    deleteNetPosition(oldNetPos);
                }
            }
            else
            {
                reposit = (sender as MenuItem).Tag as Network;
                this.DatasetContext.Reposit_Network.Update(reposit);

                if (columnNetworkIsSelected.Width == 0)
                {
                    // Width already at zero, Force update...
                    columnNetworkIsSelected.Width = 1;
                }
            }

            this.DataContext = this.DatasetContext.Reposit_Network; // This reloads the DG.
        }
        /// <summary>
        /// Same pattern for AssignScheme items, using AssignSchemeCollection, Reposit_AssignScheme
        /// and columnSchemeIsSelected.
        /// </summary>
        private void NetSchemePositionMenuItem_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (IsLoading) return;
            AssignScheme reposit;

            // Make sure the colunm is loaded...
            if ((sender as MenuItem).IsChecked)
            {
                int? oldSchPos = ((sender as MenuItem).Tag as AssignScheme).Position;
                reposit = DatasetContext.AssignSchemeCollection.FirstOrDefault(n => n.Position == oldSchPos);
                if (null == reposit)
                {
                    reposit = DatasetContext.AssignSchemeCollection.FirstOrDefault(n => n.Position == null);
                    (sender as MenuItem).IsChecked = false;
                    deleteNetSchPosition(oldSchPos);
                }
            }
            else
            {
                reposit = (sender as MenuItem).Tag as AssignScheme;
                this.DatasetContext.Reposit_AssignScheme.Update(reposit);

                if (columnSchemeIsSelected.Width == 0)
                {
                    // Width already at zero, Force update...
                    columnSchemeIsSelected.Width = 1;
                }
            }

            this.DataContext = this.DatasetContext.Reposit_AssignScheme; // This reloads the DG.
        }

        /// <summary>
        /// Same pattern for Route items. newRoutePos holds the tagged route's current Position,
        /// which is looked up the same way as in the other handlers.
        /// </summary>
        private void NewRoutePositionMenuItem_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (IsLoading) return;
            Route reposit;

            // Make sure the colunm is loaded...
            if ((sender as MenuItem).IsChecked)
            {
                int? newRoutePos = ((sender as MenuItem).Tag as Route).Position;
                reposit = DatasetContext.RouteCollection.FirstOrDefault(n => n.Position == newRoutePos);
                if (null == reposit)
                {
                    reposit = DatasetContext.RouteCollection.FirstOrDefault(n => n.Position == null);
                    (sender as MenuItem).IsChecked = false;
                    // The position is removed only when no route in RouteCollection holds it.
                    deleteNewRoutePosition(newRoutePos);
                }
            }
            else
            {
                reposit = (sender as MenuItem).Tag as Route;
                this.DatasetContext.Reposit_Route.Update(reposit);

                if (columnRouteIsSelected.Width == 0)
                {
                    // Width already at zero, Force update...
                    columnRouteIsSelected.Width = 1;
                }
            }

            this.DataContext = this.DatasetContext.Reposit_Route; // This reloads the DG.
        }


        /// <summary>
        /// Same pattern for NetworkFolder items, using NetworkFolderCollection and
        /// columnNetworkFolderIsSelected.
        /// </summary>
        private void NetFolderPositionMenuItem_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (IsLoading) return;
            NetworkFolder reposit;

            // Make sure the colunm is loaded...
            if ((sender as MenuItem).IsChecked)
            {
                int? oldNetFolderPos = ((sender as MenuItem).Tag as NetworkFolder).Position;
                reposit = DatasetContext.NetworkFolderCollection.FirstOrDefault(s => s.Position == oldNetFolderPos);
                if (null == reposit)
                {
                    reposit = DatasetContext.NetworkFolderCollection.FirstOrDefault(s => s.Position == null);
                    (sender as MenuItem).IsChecked = false;
                    deleteNetFolderPosition(oldNetFolderPos);
                }
            }
            else
            {
                reposit = (sender as MenuItem).Tag as NetworkFolder;
                this.DatasetContext.Reposit_NetworkFolder.Update(reposit);

                if (columnNetworkFolderIsSelected.Width == 0)
                {
                    // Width already at zero, Force update...
                    columnNetworkFolderIsSelected.Width = 1;
                }
            }

            this.DataContext = this.DatasetContext.Reposit_NetworkFolder; // This reloads the DG.
        }
        /// <summary>
        /// Same pattern for AssignSchemeFolder items, using AssignSchemeFolderCollection and
        /// columnSchemeFolderIsSelected.
        /// </summary>
        private void NetSchemeFolderPositionMenuItem_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (IsLoading) return;
            AssignSchemeFolder reposit;

            // Make sure the colunm is loaded...
            if ((sender as MenuItem).IsChecked)
            {
                int? oldSchemeFolderPos = ((sender as MenuItem).Tag as AssignSchemeFolder).Position;
                reposit = DatasetContext.AssignSchemeFolderCollection.FirstOrDefault(s => s.Position == oldSchemeFolderPos);
                if (null == reposit)
                {
                    reposit = DatasetContext.AssignSchemeFolderCollection.FirstOrDefault(s => s.Position == null);
                    (sender as MenuItem).IsChecked = false;
                    deleteNetSchemeFolderPosition(oldSchemeFolderPos);
                }
            }
            else
            {
                reposit = (sender as MenuItem).Tag as AssignSchemeFolder;
                this.DatasetContext.Reposit_AssignSchemeFolder.Update(reposit);

                if (columnSchemeFolderIsSelected.Width == 0)
                {
                    // Width already at zero, Force update...
                    columnSchemeFolderIsSelected.Width = 1;
                }
            }

            this.DataContext = this.DatasetContext.Reposit_AssignSchemeFolder; // This reloads the DG.
        }

        /// <summary>
        /// Same pattern for AssignVolumeBinFolder items, using AssignVolumeBinFolderCollection and
        /// columnVolumeBinFolderIsSelected.
        /// </summary>
        private void NetSchemeVolumeBinFolderPositionMenuItem_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (IsLoading) return;
            AssignVolumeBinFolder reposit;

            // Make sure the colunm is loaded...
            if ((sender as MenuItem).IsChecked)
            {
                int? oldVolumeBinFolderPos = ((sender as MenuItem).Tag as AssignVolumeBinFolder).Position;
                reposit = DatasetContext.AssignVolumeBinFolderCollection.FirstOrDefault(s => s.Position == oldVolumeBinFolderPos);
                if (null == reposit)
                {
                    reposit = DatasetContext.AssignVolumeBinFolderCollection.FirstOrDefault(s => s.Position == null);
                    (sender as MenuItem).IsChecked = false;
                    deleteNetSchemeVolumeBinFolderPosition(oldVolumeBinFolderPos);
                }
            }
            else
            {
                reposit = (sender as MenuItem).Tag as AssignVolumeBinFolder;
                this.DatasetContext.Reposit_AssignVolumeBinFolder.Update(reposit);

                if (columnVolumeBinFolderIsSelected.Width == 0) {
                    // Width already at zero, Force update...
                    columnVolumeBinFolderIsSelected.Width = 1;
                }
            }

            this.DataContext = this.DatasetContext.Reposit_AssignVolumeBinFolder; // This reloads the DG.
        }

        /// <summary>
        /// Unlike the handlers above, this one searches the repository's own Collection rather than
        /// a DatasetContext collection. The found item is scoped to each branch.
        /// </summary>
        private void NetSchemeVolumeBinPositionMenuItem_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (IsLoading) return;

            var reposit = DatasetContext.Reposit_AssignVolumeBin.Collection;

            // Make sure the colunm is loaded...
            if ((sender as MenuItem).IsChecked)
            {
                int? oldVBPos = ((sender as MenuItem).Tag as AssignVolumeBin).Position;
                var fItem = reposit.FirstOrDefault(n => n.Position == oldVBPos);
                if (null == fItem)
                {
                    fItem = reposit.FirstOrDefault(n => n.Position == null);
                    (sender as MenuItem).IsChecked = false;
                    // The volume bin position is deleted only when no bin in the repository
                    // collection holds it.
                    deleteNetSchemeVolumeBinPosition(oldVBPos);
                }
            }
            else
            {
                var fItem = (sender as MenuItem).Tag as AssignVolumeBin;
                DatasetContext.Reposit_AssignVolumeBin.Update(fItem);

                if (columnVolumeBinIsSelected.Width == 0)
                {
                    // Width already at zero, Force update...
                    columnVolumeBinIsSelected.Width = 1;
                }
            }

            this.DataContext = this.DatasetContext.Reposit_AssignVolumeBin; // This reloads the DG.
        }

        /// <summary>
        /// Same pattern for SiteVolumeBin items through Reposit_SiteVolumeBin.Collection. The width
        /// check uses columnVolumeBinIsSelected, the same column as the assignment volume bin
        /// handler.
        /// </summary>
        private void DemandVolumeBinPositionMenuItem_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (IsLoading) return;

            var reposit = DatasetContext.Reposit_SiteVolumeBin.Collection;
            // Make sure the colunm is loaded...
            if ((sender as MenuItem).IsChecked)
            {
                int? oldVBPos = ((sender as MenuItem).Tag as SiteVolumeBin).Position;
                var fItem = reposit.FirstOrDefault(n => n.Position == oldVBPos);
                if (null == fItem)
                {
                    fItem = reposit.FirstOrDefault(n => n.Position == null);
                    (sender as MenuItem).IsChecked = false;
                    deleteDemandVolumeBinPosition(oldVBPos);
                }
            }
            else
            {
                var fItem = (sender as MenuItem).Tag as SiteVolumeBin;
                DatasetContext.Reposit_SiteVolumeBin.Update(fItem);

                if (columnVolumeBinIsSelected.Width == 0)
                {
                    // Width already at zero, Force update...
                    columnVolumeBinIsSelected.Width = 1;
                }
            }

            this.DataContext = this.DatasetContext.Reposit_SiteVolumeBin; // This reloads the DG.
        }

        /// <summary>
        /// Same pattern for SiteFolder items through Reposit_SiteFolder.Collection, with
        /// columnLinkFolderIsSelected as the column whose zero width is bumped.
        /// </summary>
        private void RoadLinkFolderPositionMenuItem_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (IsLoading) return;

            var reposit = DatasetContext.Reposit_SiteFolder.Collection;

            // Make sure the colunm is loaded...
            if ((sender as MenuItem).IsChecked)
            {
                int? oldPos = ((sender as MenuItem).Tag as SiteFolder).Position;
                var fItem = reposit.FirstOrDefault(n => n.Position == oldPos);
                if (null == fItem)
                {
                    fItem = reposit.FirstOrDefault(n => n.Position == null);
                    (sender as MenuItem).IsChecked = false;
                    deleteLinkFolderPosition(oldPos);
                }
            }
            else
            {
                var fItem = (sender as MenuItem).Tag as SiteFolder;
                DatasetContext.Reposit_SiteFolder.Update(fItem);

                if (columnLinkFolderIsSelected.Width == 0)
                {
                    // Width already at zero, Force update...
                    columnLinkFolderIsSelected.Width = 1;
                }
            }

            this.DataContext = this.DatasetContext.Reposit_SiteFolder; // This reloads the DG.
        }
        #endregion // column visibility

        #region IO methods

        /// <summary>
        /// Update the UI, a user prompt to convert an old version MIMEVIA INTERSECTION project (v6 - v8),
        /// and invoke the conversion operation.
        /// </summary>
        // Not a good idea: Tried to only call this method with the await keyword. This will return as soon as it hits the await statement in its body.
        private void convertOldSIProj_Run()
        {
            // The import is prepared before the re-exporter is created and its events are
            // attached.
            prepareImport_OldSIProject();
            var reExporter = new SIP_reExporter_SI11(IO.FileIO.TempDirType.SipConverter);
            // Both handlers are attached before TryReExportToTemp starts, so progress and
            // completion events raised during the run reach this window.
            reExporter.ProgressChanged += ReExporter_ProgressChanged;
            reExporter.RunWorkerCompleted += ReExporter_RunWorkerCompleted;
            // The directory index and sipPaths are window fields read here. A non-null result is
            // not inspected further; the completion handler continues the work.
            var result = reExporter.TryReExportToTemp(INDEX_OF_DirectoryToImport, sipPaths);
            if (result == null) {
                // Operation failed because an error occurred in TryReExportToTemp method
                endOperation();
            }
        }

        #region Re-export script methods

        /// <summary>
        /// Outcomes are checked in a fixed order: cancellation first, even when an error is also
        /// set, then an error, then success. Only the success path runs
        /// finalizeImport_OldSiProject.
        /// </summary>
        private void ReExporter_RunWorkerCompleted(object sender, AsyncCompletedEventArgs e)
        {
            if (CancellationPending)
            {
                // On cancellation, endOperation is called directly rather than through the
                // Dispatcher.
                endOperation();
                return;
            }
            else if (e.Error != null) {
                // Invoke runs the delegate on the window's UI thread and waits for it to return,
                // so the error message is raised before endOperation runs.
                this.Dispatcher.Invoke(
                    (Action)(() =>
                    {
                        showErrorMessage("Conversion Error", e.Error.Message);
                    })
                );
                endOperation();
            }
            else
            {
                this.Dispatcher.Invoke(
                    (Action)(() =>
                    {
                        // On success the operation is ended before the import is finalized, and
                        // both steps run in the same call on the UI thread.
                        endOperation();
                        finalizeImport_OldSiProject();
                    })
                );
            }
        }

        /// <summary>
        /// Each progress event is marshalled to the UI thread, where the status text and then the
        /// percentage are set.
        /// </summary>
        private void ReExporter_ProgressChanged(object sender, SipConversionProgressEventArgs e)
        {
            this.Dispatcher.Invoke(
              (Action)(() => {

                  // Only the file name part of the source path is shown; for example, a
                  // SourceFilename of "C:\work\proj.sip" yields "proj.sip".
                  string fileName = Path.GetFileName(_sipImporter.SourceFilename);

                  // Site messages pass the site name, the current site number, the total site
                  // count and the file name, in that order. Every other message type uses the
                  // network format with the file name only.
                  switch (e.msgType)
                  {
                      case SipConversionProgressMsgTypes.Site:
                          // TryFindResource returns null for an unknown key, and string.Format
                          // throws on a null format string, so both resource keys must exist.
                          ApplicationStatusText = string.Format(TryFindResource("stringFormatConvertOldProjectProgress_site") as string, e.nameCurrentSite, e.numCurrentSite, e.numTotalSites, fileName);
                          break;
                      default:
                          ApplicationStatusText = string.Format(TryFindResource("stringFormatConvertOldProjectProgress_network") as string, fileName);
                          break;
                  }

                  // The percentage is taken as reported and is set after the status text.
                  ApplicationOperationProgressPercentage = e.progressPercent;

                  })
            );
        }
        #endregion // re-export scrip
        #endregion // OldSI project IO methods

        #region Finalize IO methods

        /// <summary>
        /// This method originally needed to be async to ensure correct UI update.
        /// </summary>
        /// <returns></returns>
        // Not a good idea: Tried to only call this method with the await keyword. This will return as soon as it hits the await statement in its body.
        protected void FinalizeNewProject(object sender, EventArgs eventArgs, Repository_model_custom model)
        {
            // The project currently in use is saved, with false passed, before finalizeNewProject
            // runs.
            saveCurrentProjectInUse(false);
            finalizeNewProject(); // Call after variable update
        }

        /// <summary>
        /// This method originally needed to be async to ensure correct UI update.
        /// </summary>
        // Not a good idea: Tried to only call this method with the await keyword. This will return as soon as it hits the await statement in its body.
        protected void FinalizeOpenProject()
        {
            // Clear the current state
            previous_network = null;
            // The prior network, site, tab and route selections are cleared, so nothing from the
            // previously opened project is kept as the prior selection.
            previous_site = null;
            previous_tabItem = null;
            previous_route = null;

            // Set the new opened XML filename...
            DatasetContext.Reposit_ProjectDB.Collection[0].Name = System.IO.Path.GetFileNameWithoutExtension(ConfigurationManager.AppSettings["projXMLPath"]);

            // The project name was set on element 0 just above from the projXMLPath setting
            // without its extension (for example "C:\p\Demo.xml" gives "Demo"). This Update
            // therefore runs after the rename, and Collection must hold at least one element.
            DatasetContext.Reposit_ProjectDB.Update(); // this will repopulate the Reposit_ProjectDB

            // Update the datasets => UI
            this.DataContext = this.DatasetContext.Reposit_ProjectDB;

            
            // Set the default view...
            TabViewSelector_SelectionChanged(null, null);

            // Show/hide the full project ribbon menu option...
            menuTabFile3.Visibility = this.isProjectFull() ? Visibility.Visible : Visibility.Collapsed;

            // Set the DataGrid column visibility from the database...
            siteFolderIsSelected(updateTabManagerChildren: false);
            // The selector refresh runs three times in all: once with a null sender, once here
            // with the selector itself after the site folder columns are set, and once with its
            // selected item after the site columns are set.
            TabViewSelector_SelectionChanged(this.TabViewSelector, null);

            // Site folder visibility is applied before site visibility, and each is followed by
            // its own selector refresh, before the network columns are set.
            siteIsSelected(updateTabManagerChildren: false);
            TabViewSelector_SelectionChanged(this.TabViewSelector.SelectedItem, null);

            // The remaining column visibilities are applied in sequence with no selector refresh
            // between them.
            networkFolderIsSelected();
            netSchemeFolderIsSelected();
            netSchemeVolumeBinFolderIsSelected();
            netSchemeVolumeBinIsSelected();
            demandVolumeBinIsSelected();
            networkIsSelected();
            netSchemeIsSelected();
            newRouteIsSelected();


            // The loading flag is cleared only after every column state above has been applied.
            isLoading(false);
        }
        #endregion // open project IO methods

        #region Overlay menu extensions

        /// <summary>
        /// Synchronise the states of the watermark visibility buttons (on the ribbon) and the overlay check boxes.
        /// </summary>
        private void syncOverlayVisibilityStates()
        {
            // Each of the three overlay groups sets its menu check box and its ribbon button from
            // the same flag, so the pair always shows the same state.
            this.menuCheckBoxToggleAllOverlays.IsChecked = allOverlaysVisible;
            this.btnToggleWatermarkVis.IsChecked = allOverlaysVisible;

            this.menuCheckBoxToggleAllMapOverlays.IsChecked = mapOverlaysVisible;
            this.btnToggleWatermarkVisMap.IsChecked = mapOverlaysVisible;

            this.menuCheckBoxToggleAllLayoutOverlays.IsChecked = layoutOverlaysVisible;
            this.btnToggleWatermarkVisResults.IsChecked = layoutOverlaysVisible;
        }

        /// <summary>
        /// General case toggle map overlay event method.
        /// </summary>
        /// <param name="overlayVisible">IsChecked state of the overlay property</param>
        /// <param name="updateUIonly"></param>
        private void toggleMapOverlay(bool overlayVisible, bool updateUIonly)
        {
            // With updateUIonly, the state comes from the mapOverlaysVisible field. Otherwise it
            // comes from the four check boxes of usercontrolSite0Map. The hidden-watermark image
            // is shown when overlays are on, and the visible one when they are off.
            if (updateUIonly)
            {
                if (mapOverlaysVisible)
                {
                    btnToggleWatermarkVisMap.LargeImageSource = FetchRibbonImage("images/watermark_hidden.png");
                    this.menuCheckBoxToggleAllMapOverlays.IsChecked = true;
                    this.btnToggleWatermarkVisMap.IsChecked = true;
                }
                else
                {
                    btnToggleWatermarkVisMap.LargeImageSource = FetchRibbonImage("images/watermark_visible.png");
                    this.menuCheckBoxToggleAllMapOverlays.IsChecked = false;
                    this.btnToggleWatermarkVisMap.IsChecked = false;
                }
            }
            else
            {
                // User clicked on a changed checkbox UI...
                if ((bool)this.usercontrolSite0Map.checkboxIsNameVisible.IsChecked
                    || (bool)this.usercontrolSite0Map.checkboxIsTitleVisible.IsChecked
                    || (bool)this.usercontrolSite0Map.checkboxIsDidVisible.IsChecked
                    || (bool)this.usercontrolSite0Map.checkboxIsFlowVisible.IsChecked)       
                {
                    btnToggleWatermarkVisMap.LargeImageSource = FetchRibbonImage("images/watermark_hidden.png");
                    this.menuCheckBoxToggleAllMapOverlays.IsChecked = true;
                    this.btnToggleWatermarkVisMap.IsChecked = true;
                }
                else
                {
                    btnToggleWatermarkVisMap.LargeImageSource = FetchRibbonImage("images/watermark_visible.png");
                    this.menuCheckBoxToggleAllMapOverlays.IsChecked = false;
                    this.btnToggleWatermarkVisMap.IsChecked = false;
                }
            }
        }



        /// <summary>
        /// General case toggle layout overlay event method.
        /// </summary>
        /// <param name="overlayVisible">IsChecked state of the overlay property</param>
        /// <param name="updateUIonly"></param>
        private void toggleLayoutOverlay(bool overlayVisible, bool updateUIonly)
        {
            // Same logic as the map toggle, but driven by layoutOverlaysVisible or the four check
            // boxes of usercontrolSite1LanesAll.
            if (updateUIonly)
            {
                if (layoutOverlaysVisible)
                {
                    // The chained assignment puts the same image on both btnToggleWatermarkVis and
                    // btnToggleWatermarkVisResults, while IsChecked is set only on the Results
                    // button and the menu box.
                    btnToggleWatermarkVis.LargeImageSource = btnToggleWatermarkVisResults.LargeImageSource = FetchRibbonImage("images/watermark_hidden.png");
                    this.menuCheckBoxToggleAllLayoutOverlays.IsChecked = true;
                    this.btnToggleWatermarkVisResults.IsChecked = true;
                }
                else
                {
                    btnToggleWatermarkVis.LargeImageSource = btnToggleWatermarkVisResults.LargeImageSource = FetchRibbonImage("images/watermark_visible.png");
                    this.menuCheckBoxToggleAllLayoutOverlays.IsChecked = false;
                    this.btnToggleWatermarkVisResults.IsChecked = false;
                }
            }
            else
            {
                // User clicked on a changed checkbox UI...
                if ((bool)this.usercontrolSite1LanesAll.checkboxIsNameVisible.IsChecked
                    || (bool)this.usercontrolSite1LanesAll.checkboxIsTitleVisible.IsChecked
                    || (bool)this.usercontrolSite1LanesAll.checkboxIsDidVisible.IsChecked
                    || (bool)this.usercontrolSite1LanesAll.checkboxIsFlowVisible.IsChecked)
                {
                    btnToggleWatermarkVis.LargeImageSource = btnToggleWatermarkVisResults.LargeImageSource = FetchRibbonImage("images/watermark_hidden.png");
                    this.menuCheckBoxToggleAllLayoutOverlays.IsChecked = true;
                    this.btnToggleWatermarkVisResults.IsChecked = true;
                }
                else
                {
                    btnToggleWatermarkVis.LargeImageSource = btnToggleWatermarkVisResults.LargeImageSource = FetchRibbonImage("images/watermark_visible.png");
                    this.menuCheckBoxToggleAllLayoutOverlays.IsChecked = false;
                    this.btnToggleWatermarkVisResults.IsChecked = false;
                }
            }
        }
        #endregion // Overlay menu extensions

        #region WPF Document extensions

        /// <summary>
        /// Does a document contain sufficient characters to suggest there's a n overset condition?
        /// Code based on WPF.NextPreviousLinkButtonDemo.
        /// </summary>
        /// <returns>True if there is an overset condition.</returns>
        private bool docIsOverSet(FlowDocument doc)
        {
            // The walker counts the document's characters. A count of 11 returns false, and 12 or
            // more returns true.
            CharacterCountWalker ccw = new CharacterCountWalker(doc);
            return (ccw.count >= 12);
        }

        /// <summary>
        /// Compute whether the document is overset
        /// </summary>
        /// <param name="fd"></param>
        /// <param name="pageW"></param>
        /// <param name="pageH"></param>
        /// <returns></returns>
        private bool docIsOversetForMicrosistex(FlowDocument fd, double pageW, double pageH)
        {
            // A document is treated as overset when its paginator reports more than one page, for
            // example 2 pages gives true and 1 page gives false.
            return (((IDocumentPaginatorSource)fd).DocumentPaginator.PageCount > 1);
        }

        /// <summary>
        /// Returns true if the document contains embedded images
        /// </summary>
        /// <returns></returns>
        private bool docHasImages(FlowDocument fd)
        {
                // The document is written out as XAML text and searched for the substring
                // "<Image". Any element whose name begins that way counts as a match.
                string data = WriteXaml(fd);
                if (data.IndexOf("<Image") == -1)
                {
                    // No Image reference
                    return false;
                }
                return true;
            
        }

        #endregion // WPF.Flow.Document
    }
}
