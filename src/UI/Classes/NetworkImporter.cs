namespace AlroVex.SI.UI.Classes
{
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;

using AlroVex.SI.Data;
using AlroVex.SI.Resources;

/// <summary>
/// Imports networks etc from a source project to a target project.
/// </summary>
internal class NetworkImporter : System.Windows.FrameworkElement
{
    //General variables ========================================================
    
    AlroVex.SI.Data.Project arrb;

    private BackgroundWorker _backgroundWorker;
    
    
    //Constructors =============================================================
    
    public NetworkImporter()
    {
        InitialiseBackgroundWorker();
    }
    

    //Worker ===================================================================

    private void InitialiseBackgroundWorker()
    {
        _backgroundWorker = new BackgroundWorker();
        _backgroundWorker.WorkerReportsProgress = true;
        _backgroundWorker.DoWork += _backgroundWorker_DoWork;
        _backgroundWorker.RunWorkerCompleted += _backgroundWorker_RunWorkerCompleted;
        _backgroundWorker.ProgressChanged += _backgroundWorker_ProgressChanged;
    }

    /// <summary>
    /// ReportProgress calls from the worker arrive here on the UI thread. UserState carries the
    /// status text.
    /// </summary>
    private void _backgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
    {
        Windows.MainWindow win = System.Windows.Application.Current.MainWindow as Windows.MainWindow;
        
        win.ApplicationStatusText = e.UserState as string;
        win.ApplicationOperationProgressPercentage = e.ProgressPercentage;
    }

    /// <summary>
    /// This runs on the UI thread after DoWork ends, either normally or by throwing. It resets the
    /// status and progress, and shows any exception message in a dialog.
    /// </summary>
    private void _backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
        Windows.MainWindow win;
        
        //Reset UI
        win = System.Windows.Application.Current.MainWindow as Windows.MainWindow;
        win.ApplicationStatus = (int)enumApplicationStatus.Ready;
        win.ApplicationOperationProgressPercentage = 0;
        
        //Check if there was an error
        if (e.Error != null)
            System.Windows.MessageBox.Show(win, e.Error.Message, TryFindResource("msgboxtextErrorCaption") as string, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
    }
    
    private void _backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
    {
        BackgroundWorker worker;
        (IEnumerable<Network> networks, enumImportOptions opt) options;
        
        IEnumerable<Network> networks;
        Windows.MainWindow win;
        bool isImport;
        string progressTemplate;
        string networkProgressBarLabel;
        List<Site> Ori_NewSites;
        Dictionary<Site, Site> ori_newSiteDic;
        int namingSuffixOption;
        int idSuffixOption;
        enumSIIDSeparatorOptions idSeparatorOption;
        HashSet<AssignVolumeBin> oriBins;
        Dictionary<AssignVolumeBin, AssignVolumeBin> ori_new_BinsDic;
        
        //Start background worker for parallel operation
        worker = sender as BackgroundWorker;
        
        options = ((IEnumerable<Network> networks, enumImportOptions opt))e.Argument;
        networks = options.networks;
        
        win = null;
        isImport = false;
        
        progressTemplate = "";
        networkProgressBarLabel = "";

        Ori_NewSites = new List<Site>();
        ori_newSiteDic = new Dictionary<Site, Site>();

        oriBins = new HashSet<AssignVolumeBin>();
        ori_new_BinsDic = new Dictionary<AssignVolumeBin, AssignVolumeBin>();
        
        var UpdateUIInfo = () =>
        {
            win = System.Windows.Application.Current.MainWindow as Windows.MainWindow;

            //If there is not TargetProject assigned to this importer, set it to the current project of the main window.
            if (TargetProject == null)
            {
                // Once set, TargetProject stays on the importer, so a later run on the same
                // instance counts as an export to this project unless the property is reset to
                // null.
                TargetProject = win.Project;
                isImport = true;
            }

            //Set the UI to ImportingNetwork mode.
            win.ApplicationStatus = (int)enumApplicationStatus.Importing;

            //Set template info according to import/export mode.
            progressTemplate = isImport ? FindResource("stringImportProgressTemplate") as string : FindResource("stringExportProgressTemplate") as string;
            
            //Set progress template info.
            networkProgressBarLabel = isImport ? FindResource("stringImportNetworkProgress") as string : FindResource("stringExportNetworkProgress") as string;
        };
        
        //Get sites Info.                     
        var sortedNetworks = networks.OrderBy(n => n.NetworkFolderPosition).ThenBy(n => n.Position);

        //Get assign bins Info.
        foreach (Network n in sortedNetworks)
        {
            //Add all network sites one by one.
            foreach (NetworkSite netSite in n.SortedNetworkSites)
            {
                //Check if this site has been added to the list.
                if (Ori_NewSites.Contains(netSite.Site))
                {
                    continue;
                }
                else //Add this new site to new site list if not existed. Don't change its position value since it is already set.
                {
                    Ori_NewSites.Add(netSite.Site);
                }
            }

            //Add the bin of this network, if it has one.
            if (n.AssignScheme?.VolumeBin != null)
            {
                oriBins.Add(n.AssignScheme.VolumeBin);
            }
        }

        List<SiteFolder> siteFolders = Ori_NewSites.Select(s => s.SiteFolder).Distinct().OrderBy(f => f.Position).ToList();
        List<AssignVolumeBinFolder> binFolders = oriBins.Select(b => b.VolumeBinFolder).Distinct().OrderBy(f => f.Position).ToList();
        List<NetworkFolder> networkFolders = networks.Select(n => n.NetworkFolder).Distinct().OrderBy(f => f.Position).ToList();

        //Set progress indicators.
        double count = Ori_NewSites.Count + 0.4; //bins section will takes 0.2 (singletons now)

        // This must run before any cloning, because it sets isImport, win and the progress
        // templates that every later step reads. If TargetProject is null here, it becomes the
        // main window's project and the run is treated as an import; otherwise it is an export.
        System.Windows.Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Render, new Action(() => UpdateUIInfo()));

        double perc = 0.2;
        int prog = 1;
        namingSuffixOption = UserSettingsManager.UserOptions.Naming_suffix_option;
        idSuffixOption = UserSettingsManager.UserOptions.ID_suffix_option;
        idSeparatorOption = UserSettingsManager.UserOptions.ID_separator_option;
        
        //Clone sites first, folder by folder.
        foreach (SiteFolder oriSiteFolder in siteFolders)
        {
            SiteFolder targetFolder = null;

            // Folder lookups and additions run on the UI thread, because they touch the main
            // window's panes and the project's collections.
            if (isImport) //If we are importing: place the sites according to the chosen import option.
            {
                System.Windows.Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Render, new Action(() =>
                {
                    switch (options.opt)
                    {
                        case enumImportOptions.CurrentFolder:
                            // With CurrentFolder, every source site folder maps to the pane's
                            // current folder, which may be null. No folder is created in that
                            // case.
                            targetFolder = win == null ? null : win.siteProjectPane.CurrentFolder;
                            break;
                        case enumImportOptions.ExistingFolders:
                            // Folders are matched by name only. The first match in sorted order
                            // wins, and a folder is created only when no folder has that name.
                            targetFolder = TargetProject.SortedSiteFolders.FirstOrDefault(f => f.Name == oriSiteFolder.Name);
                            if (targetFolder == null)
                            {
                                targetFolder = TargetProject.AddNewSiteFolder(oriSiteFolder.Name);
                                win.ApplicationStatus = (int)enumApplicationStatus.Importing;
                            }
                            break;
                        case enumImportOptions.NewFolders:
                            targetFolder = TargetProject.AddNewSiteFolder(oriSiteFolder.Name);
                            win.ApplicationStatus = (int)enumApplicationStatus.Importing;
                            break;
                    }
                }));
            }
            else //We are exporting to another project.
            {
                // An export always creates a new folder for each source folder, whatever import
                // option was passed.
                targetFolder = TargetProject.AddNewSiteFolder(oriSiteFolder.Name);
            }

            // Sites are cloned folder by folder in position order, so their order inside each
            // target folder follows the source.
            foreach (Site s in Ori_NewSites.Where(os => os.SiteFolder == oriSiteFolder).OrderBy(os => os.Position))
            {
                //Update UI.
                worker.ReportProgress((int)((perc / count) * 100), string.Format(progressTemplate, s.Name, prog, Ori_NewSites.Count));
                
                // The clone is made on the worker thread; only adding it to the project is
                // marshalled to the UI thread.
                Site newSite = s.Clone(null);  //Actual clone work.
                
                //Actually add the site to project, overwrite if site with same ID already exist in target project.
                System.Windows.Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Render, new Action(() =>
                {
                    newSite.UpdateModifiedInfo();
                    newSite.IsNewCreated = true;

                    //Actually add it to project (overwirte if existed one site with same Id).
                    TargetProject.AddExternalSite(newSite, s.Model, namingSuffixOption, targetFolder, idSuffixOption, idSeparatorOption);

                    //Update UI or save changes.
                    if (TargetProject == win.Project)
                    {
                        win.ApplicationStatus = (int)enumApplicationStatus.Importing;
                    }
                    else if (TargetProject.SIProjectDB != null)
                    {
                        TargetProject.SIProjectDB.SaveChanges();
                    }
                }));

                //Ori_NewSiteDic info.
                ori_newSiteDic.Add(s, newSite);
                
                perc++;
                prog++;
            }
        }

        //Clone singleton bins next. No need to clone the bins in a network. We clone the singleton bins referenced by each network.
        int tmpProg = 1;
        foreach (AssignVolumeBinFolder binFolder in binFolders)
        {
            AssignVolumeBinFolder NewDestinyBinFolder = null;

            //Check type: are we importing or exporting.
            if (isImport)
            {
                System.Windows.Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Render, new Action(() =>
                {
                    switch (options.opt)
                    {
                        case enumImportOptions.CurrentFolder:
                            {
                                // With CurrentFolder, a new unnamed bin folder is created when the
                                // pane has no current bin folder. If the window is null, the
                                // target folder is null.
                                NewDestinyBinFolder = win == null ? null : win.VolumeStoreProjectPane.CurrentAssignVolumeBinFolder ?? TargetProject.AddNewAssignVolumeBinFolder(null);
                                break;
                            }
                        case enumImportOptions.ExistingFolders:
                            {
                                NewDestinyBinFolder = TargetProject.SortedAssignVolumeBinFolders.FirstOrDefault(f => f.Name == binFolder.Name);
                                if (NewDestinyBinFolder == null)
                                {
                                    NewDestinyBinFolder = TargetProject.AddNewAssignVolumeBinFolder(binFolder.Name);
                                    win.ApplicationStatus = (int)enumApplicationStatus.Importing;
                                }
                                break;
                            }
                        case enumImportOptions.NewFolders:
                            {
                                NewDestinyBinFolder = TargetProject.AddNewAssignVolumeBinFolder(binFolder.Name);
                                win.ApplicationStatus = (int)enumApplicationStatus.Importing;
                                break;
                            }
                    }
                }));
            }
            else
            {
                NewDestinyBinFolder = TargetProject.AddNewAssignVolumeBinFolder(binFolder.Name);
            }
            
            //Clone bins in this bin folder.
            foreach (AssignVolumeBin bin in oriBins.Where(b => b.VolumeBinFolder == binFolder).OrderBy(b => b.Position))
            {
                worker.ReportProgress((int)((perc / count) * 100), string.Format(progressTemplate, bin.Name, tmpProg, oriBins.Count));

                System.Windows.Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Render, new Action(() =>
                {
                    // Bins are cloned on the UI thread straight into the target folder. The
                    // original-to-new map is filled there too, because the network step reads it.
                    AssignVolumeBin newBin = NewDestinyBinFolder.CloneVolumeBin(bin, (enumSINamingSuffixOptions)namingSuffixOption, (enumSIIDSuffixOptions)idSuffixOption, enumSINewItemPlacementOptions.AfterSelectedItemKeepPosition, idSeparatorOption, true);
                    newBin.UpdateModifiedInfo(); //Set to update status.

                    //Update UI or save changes.
                    if (NewDestinyBinFolder?.Project == win.Project)
                    {
                        win.ApplicationStatus = (int)enumApplicationStatus.Importing;
                    }
                    else if (NewDestinyBinFolder?.Project?.SIProjectDB != null)
                    {
                        // Saving goes through TargetProject, even though the check is made on the
                        // folder's own project.
                        TargetProject.SIProjectDB.SaveChanges();
                    }

                    ori_new_BinsDic.Add(bin, newBin);
                }));
                
                perc++;
                tmpProg++;
            }
        }
        
        // The bin count toward the progress bar is not tracked past this point; from here on the
        // bar shows only the network label, with no further percentage updates.
        worker.ReportProgress((int)((perc / count) * 100), networkProgressBarLabel);
        
        
        //Clone networks Second - final step since network model references sites.
        foreach (NetworkFolder oriNetworkFolder in networkFolders)
        {
            NetworkFolder targetNetworkFolder = null;

            if (isImport) //Importing: place the networks according to the chosen import option.
            {
                System.Windows.Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Render, new Action(() =>
                {
                    switch (options.opt)
                    {
                        case enumImportOptions.CurrentFolder:
                            targetNetworkFolder = win == null ? null : win.networkProjectPane.CurrentFolder;
                            break;
                        case enumImportOptions.ExistingFolders:
                            targetNetworkFolder = TargetProject.SortedNetworkFolders.FirstOrDefault(f => f.Name == oriNetworkFolder.Name);
                            if (targetNetworkFolder == null)
                            {
                                targetNetworkFolder = TargetProject.AddNewNetworkFolder(oriNetworkFolder.Name);
                                win.ApplicationStatus = (int)enumApplicationStatus.Importing;
                            }
                            break;
                        case enumImportOptions.NewFolders:
                            targetNetworkFolder = TargetProject.AddNewNetworkFolder(oriNetworkFolder.Name);
                            win.ApplicationStatus = (int)enumApplicationStatus.Importing;
                            break;
                    }
                }));
            }
            else //Exporting:
            {
                targetNetworkFolder = TargetProject.AddNewNetworkFolder(oriNetworkFolder.Name);
            }

            // Networks are grouped by folder and ordered by position within each folder, so their
            // layout follows the source.
            foreach (Network network in networks.Where(nw => nw.NetworkFolder == oriNetworkFolder).OrderBy(nw => nw.Position))
            {
                //Start actual cloning work of this network.
                Network newNetwork = network.AssignScheme?.VolumeBin != null && ori_new_BinsDic.ContainsKey(network.AssignScheme.VolumeBin) ? network.CloneWithSites(ori_newSiteDic, false, true, false, ori_new_BinsDic[network.AssignScheme.VolumeBin]) : network.CloneWithSites(ori_newSiteDic, false, false, false, null);

                System.Windows.Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Render, new Action(() =>
                {
                    newNetwork.UpdateModifiedInfo();
                    newNetwork.IsNewCreated = true;
                    
                    //Actually add this network.
                    TargetProject.AddExternalNetwork(newNetwork, network.Model, namingSuffixOption, targetNetworkFolder, idSuffixOption);

                    //Update UI or save changes.
                    if (TargetProject == win.Project)
                    {
                        win.ApplicationStatus = (int)enumApplicationStatus.Importing;
                    }
                    else if (TargetProject.SIProjectDB != null)
                    {
                        TargetProject.SIProjectDB.SaveChanges();
                    }
                }));
            }
        }

        // The lists and maps hold references to both the source and the target objects, so they
        // are cleared once the work is done.
        Ori_NewSites.Clear();
        ori_newSiteDic.Clear();
        oriBins.Clear();
        ori_new_BinsDic.Clear();
        siteFolders.Clear();
        networkFolders.Clear();
    }
    
    /// <summary>
    /// Start a backgroundworker in MainWindow.
    /// NOTE that when target project is not set, this class will automatically set it to the MainWindow's project.
    /// TargetProject is the current project in SI at time this method is called, so better call it after SetCurrentProject().
    /// </summary>
    /// <param name="options"></param>
    public void ImportNetworksInBackground((IEnumerable<Network> networks, enumImportOptions opt) options)
    {
        // RunWorkerAsync throws if a run is already in progress, so only one copy can run at a
        // time on each importer.
        _backgroundWorker.RunWorkerAsync(options);
    }

    /// <summary>
    /// Add an event to this object's associated BackgroundWorker.
    /// </summary>
    /// <param name="handler"></param>
    public void AddOnNetworkImportedCompleted(RunWorkerCompletedEventHandler handler)
    {
        // Handlers added here run after the handler that resets the UI, because that one was
        // attached in the constructor.
        _backgroundWorker.RunWorkerCompleted += handler;
    }

    //Properties ===============================================================

    /// <summary>
    /// The project that is the TARGET of this importer.
    /// TargetProject is the current project in SI. Better call it after SetCurrentProject()
    /// </summary>
    public AlroVex.SI.Data.Project TargetProject
    {
        get
        {
            return arrb;
        }
        set
        {
            arrb = value;
        }
    }
}
}
