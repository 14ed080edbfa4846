/*
 * Runs site, network and route calculations on dedicated background threads and reports their
 * outcome through four events that are always raised on the WPF application dispatcher. Each
 * public entry point resets the counters, returns at once with a completion event when given null
 * or empty input, fills ProcessObjects, captures the main window's project context and starts a
 * named highest-priority thread. Work runs under a lock on that context. Warning and error
 * handlers attached to each site or NetworkEngine increment per-item counters, which multi-item
 * runs add into project totals. After each item, output-change notifications run and
 * SubmitDataChanges is invoked on the UI thread before the next step.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using AlroVex.SI.Data;
using AlroVex.SI.Data.SIDRUN;
using AlroVex.SI.Resources;
using AlroVex.SI.SIDNET;
using AlroVex.SI.UI.Windows;

namespace AlroVex.SI.UI.Classes
{
    /// <summary>
    /// Instance state is shared by every run started on the same object, so a run started before
    /// the previous one ends resets its counters and replaces ProcessObjects.
    /// </summary>
    public class ProcessingEngine
    {
        /// <summary>
        /// Per-item counts, incremented by the four SIDRUN and NetworkEngine handlers below. They
        /// are reset to zero before each site, network or route is processed. Single-item methods
        /// report them directly in their completion event.
        /// </summary>
        int _numErrors;
        int _numWarnings;

        /// <summary>
        /// Whole-run totals for the multi-item methods: after each item, its per-item counts are
        /// added here in a finally block. For example, sites with 1 and 2 warnings give a reported
        /// total of 3.
        /// </summary>
        int _numErrors_Project;
        int _numWarnings_Project;

        /// <summary>
        /// Completion arguments carry the warning count first and the error count second, matching
        /// every construction in this class.
        /// </summary>
        public delegate void ProcessingCompleteEventHandler(object sender, ProcessingEngineCompleteEventArgs e);
        public delegate void ProcessingProgressEventHandler(object sender, ProcessingEngineProgressEventArgs e);

        /// <summary>
        /// Subscribers to these events are called on the dispatcher thread through the On* methods,
        /// so handlers may touch UI objects.
        /// </summary>
        public event ProgressChangedEventHandler ProcessingEngineStarted;
        public event ProcessingCompleteEventHandler ProcessingEngineComplete;
        public event AsyncCompletedEventHandler ProcessingError;
        public event ProcessingProgressEventHandler ProcessingEngineProgress;

        /// <summary>
        /// Holds the items of the current run. It is cleared by every public method that gets past
        /// its null or empty check, and is filled either before the thread starts or from the
        /// worker thread itself.
        /// </summary>
        private List<Object> _processObjects;

        public ProcessingEngine()
        {
            _processObjects = [];
        }

        /// <summary>
        /// Returns the live list rather than a copy, so readers see additions made later by a
        /// running worker thread.
        /// </summary>
        public List<Object> ProcessObjects
        {
            get
            {
                return _processObjects;
            }
        }

        /// <summary>
        /// Processes one site on a background thread and returns immediately. Completion is raised
        /// from the worker's finally block after the save, with this site's warning and error
        /// counts.
        /// </summary>
        public void ProcessSite(MainWindow mainWin, Site site)
        {
            // Counters are reset before the null check so that the early completion event reports
            // zero warnings and zero errors.
            _numErrors = 0;
            _numWarnings = 0;

            if (mainWin == null || site == null)
            {
                OnProcessingComplete(new ProcessingEngineCompleteEventArgs(_numWarnings, _numErrors));
                return;
            }

            // The context is read on the calling thread and then used as the lock object, so this
            // run is serialised with every other run that locks the same context.
            var projectContext = mainWin.ProjectContext;

            _processObjects.Clear();
            _processObjects.Add(site);

            var thread = new Thread(() =>
            {
                try
                {
                    OnProcessingStarted(new ProgressChangedEventArgs(0, site));
                    OnProcessingProgress(new ProcessingEngineProgressEventArgs(0, 1, 1, site.Name, enumSIUIProcessingModes.Site));

                    // Handlers are attached just before Process and detached in finally, so a site
                    // reused in a later run is not counted twice.
                    site.SIDRUNWarning += site_ProcessingWarning;
                    site.SIDRUNSiteProcessingComplete += site_ProcessingComplete_ProcessSite;

                    // The current user option is copied onto the site before processing, so a
                    // change made in settings affects the next run only.
                    site.SignalTimingOutput_MC_class = UserSettingsManager.Options_SignalTimingOutput.MCForSignalTimingOutput;

                    lock (projectContext)
                    {
                        site.Process();
                    }
                }
                catch (Exception ex)
                {
                    OnProcessingError(new AsyncCompletedEventArgs(ex, false, null));
                }
                finally
                {
                    site.SIDRUNWarning -= site_ProcessingWarning;
                    site.SIDRUNSiteProcessingComplete -= site_ProcessingComplete_ProcessSite;

                    try
                    {
                        // A failure in this notification is swallowed, so the save and the
                        // completion event still happen.
                        site.NotifyOutputset_MostrecentChanged();
                    }
                    catch { }

                    // Invoke blocks this worker until SubmitDataChanges finishes on the UI thread.
                    // Completion is therefore raised only after the save attempt; its result is
                    // not checked here.
                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal,
                        new Action(() =>
                        {
                            mainWin.SubmitDataChanges(null);
                        }));

                    OnProcessingComplete(new ProcessingEngineCompleteEventArgs(_numWarnings, _numErrors));
                }
            }, 8388608)
            {
                // The constructor's second argument gives this thread an 8 MiB maximum stack
                // (8388608 bytes). The name makes the thread identifiable while debugging.
                Name = "SI Process Site",
                Priority = ThreadPriority.Highest
            };

            thread.Start();
        }

        /// <summary>
        /// Runs full network processing for one network on a background thread with a 32 MiB stack
        /// (33554432 bytes). ProcessNetwork_DoWork catches processing errors itself, so this thread
        /// only needs finally to guarantee the completion event.
        /// </summary>
        public void ProcessNetwork(MainWindow mainWin, Network network)
        {
            _numErrors = 0;
            _numWarnings = 0;

            if (mainWin == null || network == null)
            {
                OnProcessingComplete(new ProcessingEngineCompleteEventArgs(_numWarnings, _numErrors));
                return;
            }

            var projectContext = mainWin.ProjectContext;

            _processObjects.Clear();
            _processObjects.Add(network);

            var thread = new Thread(() =>
            {
                try
                {
                    OnProcessingStarted(new ProgressChangedEventArgs(0, network));
                    OnProcessingProgress(new ProcessingEngineProgressEventArgs(0, 1, 1, network.Name, enumSIUIProcessingModes.Network));
                    // The save result returned here is not used. The counters filled during the
                    // call are reported by the completion event below.
                    ProcessNetwork_DoWork(mainWin, network, projectContext);
                }
                finally
                {
                    OnProcessingComplete(new ProcessingEngineCompleteEventArgs(_numWarnings, _numErrors));
                }
            }, 33554432)
            {
                Name = "SI Process Network",
                Priority = ThreadPriority.Highest
            };

            thread.Start();
        }
        /// <summary>
        /// Performs one full network calculation synchronously on the caller's thread and returns
        /// the result of SubmitDataChanges. It is true if the save delegate did not change it. It
        /// does not reset the counters; each caller does that first, so the counts it produces
        /// belong to the caller's current item.
        /// </summary>
        private bool ProcessNetwork_DoWork(MainWindow mainWin, Network network, SIProjectDB projectContext)
        {
            bool submitResult = true;

            // A new engine per call means its handlers are attached once and detached in finally,
            // without affecting other runs.
            var engine = new NetworkEngine();
            try
            {
                engine.NetworkProcessingWarning += engine_NetworkProcessingWarning;
                engine.NetworkProcessingComplete += engine_NetworkProcessingComplete;

                // Every site referenced by the network gets the user option before processing, the
                // same step ProcessSite performs for a single site.
                foreach (var site in network.NetworkSites.Select(s => s.Site))
                {
                    site.SignalTimingOutput_MC_class = UserSettingsManager.Options_SignalTimingOutput.MCForSignalTimingOutput;
                }

                lock (projectContext)
                {
                    // Errors thrown here go to the catch below, which raises the error event.
                    // Execution then continues into the notifications and the save, so partial
                    // output is still submitted.
                    engine.Process(network);
                }
            }
            catch (Exception ex)
            {
                OnProcessingError(new AsyncCompletedEventArgs(ex, false, null));
            }
            finally
            {
                engine.NetworkProcessingWarning -= engine_NetworkProcessingWarning;
                engine.NetworkProcessingComplete -= engine_NetworkProcessingComplete;

                // Update the dates of all output entities
                // If other DLCs are incorporated in future versions that have their
                // output entities referenced by other entities, LinqToSql will not
                // detect reference changes in those. Therefore it is necessary to
                // notify the network of changes to the output entities.
                // Other input entities referencing network output entities will also
                // need to be updated.
                // LinqToSql would automatically detect updates of scalar (not
                // referenced) output entities, but to update the dates it is easier to
                // set them manually.
                try
                {
                    network.NotifyNetworkOutputChanged();                       // Network (includes all NetworkSites and their one-many Entities, like Steps - but NOT their assigned Sites (which can be in multiple Networks)
                }
                catch { }

                // Other site entities for site referenced by network are updated above. They probably don't change but just update anyway.
                if (network.AssignScheme != null)
                {
                    try
                    {
                        network.AssignScheme.NotifyOutputAssignSchemeChanged();   // Assignment (includes all Entities)
                    }
                    catch { }
                }

                // Saving of changes is done here to avoid threading problems with other DLC layer
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => { submitResult = mainWin.SubmitDataChanges(null); }));
            }

            return submitResult;
        }

        /// <summary>
        /// Runs on one worker thread. If the network already has output, the given routes are
        /// recalculated first and then the multi-route network summary is rebuilt. Otherwise a full
        /// network calculation is run instead and the routes are ignored. Completion reports the
        /// project totals of both steps together.
        /// </summary>
        public void ProcessNetworkByRoutes(MainWindow mainWin, Network network, IEnumerable<Route> routes = null, AssignScheme assignScheme = null)
        {
            // This method reports project totals because the route loop and the network step each
            // add their own counts into them.
            _numErrors_Project = 0;
            _numWarnings_Project = 0;

            if (mainWin == null || network == null)
            {
                OnProcessingComplete(new ProcessingEngineCompleteEventArgs(_numWarnings_Project, _numErrors_Project));
                return;
            }

            var projectContext = mainWin.ProjectContext;

            _processObjects.Clear();

            // The routes are copied into a list on the calling thread, so the worker does not
            // enumerate the caller's sequence later.
            var routeList = routes != null ? routes.ToList() : null;
            var thread = new Thread(() =>
            {
                // Read once on the worker before any work. A network that gains output during this
                // run still follows the branch chosen here.
                var networkHasOutput = network.HasNetworkOutput;

                try
                {
                    if (networkHasOutput)
                    {
                        if (routeList != null && routeList.Any())
                        {
                            // ProcessAllRoutes_DoWork adds each route's counts to the project
                            // totals itself. For example, 2 route warnings plus 1 network error in
                            // the step below give a completion of 2 warnings and 1 error.
                            ProcessAllRoutes_DoWork(mainWin, routeList, projectContext, assignScheme);
                        }

                        try
                        {
                            // The per-item counters are reset after the route loop so that the
                            // network step's counts are added to the totals separately from the
                            // routes' counts.
                            _numErrors = 0;
                            _numWarnings = 0;

                            OnProcessingStarted(new ProgressChangedEventArgs(0, network));
                            OnProcessingProgress(new ProcessingEngineProgressEventArgs(0, 1, 1, network.Name, enumSIUIProcessingModes.Network));
                            ProcessNetworkByRoutes_DoWork(mainWin, network, projectContext, assignScheme);
                        }
                        finally
                        {
                            _numErrors_Project += _numErrors;
                            _numWarnings_Project += _numWarnings;
                        }
                    }
                    else
                    {
                        try
                        {
                            // Only the full-processing branch records the network in
                            // ProcessObjects; in the branch above the list stays empty.
                            _processObjects.Add(network);

                            _numErrors = 0;
                            _numWarnings = 0;

                            OnProcessingStarted(new ProgressChangedEventArgs(0, network));
                            OnProcessingProgress(new ProcessingEngineProgressEventArgs(0, 1, 1, network.Name, enumSIUIProcessingModes.Network));
                            ProcessNetwork_DoWork(mainWin, network, projectContext);
                        }
                        finally
                        {
                            _numErrors_Project += _numErrors;
                            _numWarnings_Project += _numWarnings;
                        }
                    }
                }
                catch (Exception ex)
                {
                    OnProcessingError(new AsyncCompletedEventArgs(ex, false, null));
                    // mainwin.saveDataChanges(NULL) within called routines handles any update
                }
                finally
                {
                    OnProcessingComplete(new ProcessingEngineCompleteEventArgs(_numWarnings_Project, _numErrors_Project));
                }
            }, 33554432)
            {
                Name = "SI Process Multiple Routes in Network",
                Priority = ThreadPriority.Highest
            };

            thread.Start();
        }
        /// <summary>
        /// Same pattern as ProcessNetwork_DoWork, but it calls the engine's by-routes calculation
        /// and sends the multi-route output notification. It does not copy the signal timing option
        /// to the sites. It returns the save result so that ProcessAllNetworksByRoutesAndRoutes can
        /// stop its loop when saving fails.
        /// </summary>
        private bool ProcessNetworkByRoutes_DoWork(MainWindow mainWin, Network network, SIProjectDB projectContext, AssignScheme assignScheme = null)
        {
            bool submitResult = true;

            var engine = new NetworkEngine();
            try
            {
                engine.NetworkProcessingWarning += engine_NetworkProcessingWarning;
                engine.NetworkProcessingComplete += engine_NetworkProcessingComplete;

                // This locks if any other network based process is used.
                // Not checking for routeoutputs included in objects, so routeoutputs from route processing are overwritten at the prompting of a network processing.
                lock (projectContext)
                {
                    // The second argument is passed as false; its meaning lies inside
                    // NetworkEngine.
                    engine.ProcessNetworkByRoutes(network, false, assignScheme);
                }
            }
            catch (Exception ex)
            {
                OnProcessingError(new AsyncCompletedEventArgs(ex, false, null));
            }
            finally
            {
                engine.NetworkProcessingWarning -= engine_NetworkProcessingWarning;
                engine.NetworkProcessingComplete -= engine_NetworkProcessingComplete;

                // Update the dates of all output entities
                // If other DLCs are incorporated in future versions that have their
                // output entities referenced by other entities, LinqToSql will not
                // detect reference changes in those. Therefore it is necessary to
                // notify the network of changes to the output entities.
                // Other input entities referencing network output entities will also
                // need to be updated.
                // LinqToSql would automatically detect updates of scalar (not
                // referenced) output entities, but to update the dates it is easier to
                // set them manually.
                try
                {
                    // As in the other methods, a notification failure is ignored so the save below
                    // still runs.
                    network.NotifyNetworkMultiRoutesOutputChanged();
                }
                catch { }

                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => { submitResult = mainWin.SubmitDataChanges(null); }));
            }

            return submitResult;
        }
        /// <summary>
        /// Calculates one route on a background thread with the default stack size. Any failure,
        /// including the missing-network-output precondition, is reported through the error event.
        /// The route is then still notified and saved, and completion is raised with its counts.
        /// </summary>
        public void ProcessRoute(MainWindow mainWin, Route route, AssignScheme assignScheme = null)
        {
            _numErrors = 0;
            _numWarnings = 0;

            if (mainWin == null || route == null)
            {
                OnProcessingComplete(new ProcessingEngineCompleteEventArgs(_numWarnings, _numErrors));
                return;
            }

            var projectContext = mainWin.ProjectContext;

            // ProcessObjects is cleared but the route is not added to it.
            _processObjects.Clear();

            var thread = new Thread(() =>
            {
                // The engine is created outside the try so the finally block can always detach its
                // handlers.
                var engine = new NetworkEngine();
                try
                {
                    OnProcessingStarted(new ProgressChangedEventArgs(0, route));
                    OnProcessingProgress(new ProcessingEngineProgressEventArgs(0, 1, 1, route.Name, enumSIUIProcessingModes.Route));

                    engine.NetworkProcessingWarning += engine_NetworkProcessingWarning;
                    engine.NetworkProcessingComplete += engine_NetworkProcessingComplete;

                    // The check is made on the worker, inside try, so it surfaces as an error
                    // event rather than an exception on the caller.
                    if (!route.Network.HasNetworkOutput)
                    {
                        throw new Exception("Network model needs to be processed before Route statistics can be calculated.");
                    }

                    lock (projectContext)
                    {
                        engine.Process(route, assignScheme);
                    }
                }
                catch (Exception ex)
                {
                    OnProcessingError(new AsyncCompletedEventArgs(ex, false, null));
                    // mainwin.saveDataChanges(NULL) within this and called routines handles any update
                }
                finally
                {
                    engine.NetworkProcessingWarning -= engine_NetworkProcessingWarning;
                    engine.NetworkProcessingComplete -= engine_NetworkProcessingComplete;

                    try
                    {
                        route.NotifyRouteOutputChanged();
                    }
                    catch { }

                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal,
                        new Action(() =>
                        {
                            mainWin.SubmitDataChanges(null);
                        }));

                    OnProcessingComplete(new ProcessingEngineCompleteEventArgs(_numWarnings, _numErrors));
                }
            })
            {
                Name = "SI Process Route",
                Priority = ThreadPriority.Highest
            };

            thread.Start();
        }

        /// <summary>
        /// Counts an error only when the completion carries an ESIDRUNProcessingCompletion whose
        /// class is ERROR. Completions with no error object or with another class leave the counter
        /// unchanged.
        /// </summary>
        void site_ProcessingComplete_ProcessSite(object sender, AsyncCompletedEventArgs e)
        {
            if (e.Error is ESIDRUNProcessingCompletion && (e.Error as ESIDRUNProcessingCompletion).CompletionClass == enumSIResourcesSIDRUNCompletionClass.ERROR)
            {
                _numErrors += 1;
            }

            return;
        }

        /// <summary>
        /// Every warning event adds exactly one, whatever its arguments contain.
        /// </summary>
        void site_ProcessingWarning(object sender, AsyncCompletedEventArgs e)
        {
            _numWarnings += 1;
        }

        /// <summary>
        /// Network engine counterpart of the site completion handler, with the same rule: only an
        /// ERROR-class ESIDRUNProcessingCompletion adds one error.
        /// </summary>
        void engine_NetworkProcessingComplete(object sender, AsyncCompletedEventArgs e)
        {
            if (e.Error is ESIDRUNProcessingCompletion && (e.Error as ESIDRUNProcessingCompletion).CompletionClass == enumSIResourcesSIDRUNCompletionClass.ERROR)
            {
                _numErrors += 1;
            }
        }

        void engine_NetworkProcessingWarning(object sender, AsyncCompletedEventArgs e)
        {
            _numWarnings += 1;
        }

        /// <summary>
        /// Forwards engine progress as a one-of-one Network step, using UserState as the displayed
        /// name. A UserState that is not a string gives a null name.
        /// </summary>
        void engine_NetworkProcessingProgress(object sender, AsyncCompletedEventArgs e)
        {
            OnProcessingProgress(new ProcessingEngineProgressEventArgs(0, 1, 1, e.UserState as string, enumSIUIProcessingModes.Network));
        }

        /// <summary>
        /// Processes the input-compatible sites one after another on a single 8 MiB-stack thread
        /// while a progress dialog is shown. Each site is handled like ProcessSite, but its counts
        /// are added to the project totals. The loop stops after a site whose save returns false or
        /// once the dialog reports cancellation. Cancellation is checked only between sites, so the
        /// running site always finishes.
        /// </summary>
        public void ProcessProjectAllSites(MainWindow mainWin, IEnumerable<Site> sites)
        {
            _numErrors_Project = 0;
            _numWarnings_Project = 0;

            if (mainWin == null || !sites.Any())
            {
                OnProcessingComplete(new ProcessingEngineCompleteEventArgs(_numWarnings_Project, _numErrors_Project));
                return;
            }

            var projectContext = mainWin.ProjectContext;

            // Incompatible sites are dropped before counting. With 5 sites of which 2 are
            // incompatible, progress runs 1/3, 2/3, 3/3 and ProcessObjects holds the 3 processed
            // sites.
            var siteList = sites.Where(s => s.IsInputDataCompatible).ToList();
            
            _processObjects.Clear();
            _processObjects.AddRange(siteList);

            // The dialog is a WPF window created and shown on the calling thread; the worker later
            // closes it through the dispatcher.
            var progressDialog = new ProcessingMultipleItemsDialog();
            progressDialog.Owner = (MainWindow)Application.Current.MainWindow;
            progressDialog.Show();

            var thread = new Thread(() =>
            {
                try
                {
                    var count = 0;

                    foreach (var site in siteList)
                    {
                        var submitResult = true;

                        try
                        {
                            _numErrors = 0;
                            _numWarnings = 0;

                            OnProcessingStarted(new ProgressChangedEventArgs(0, site));
                            // The pre-increment makes the first site report 1 rather than 0 out of
                            // siteList.Count.
                            OnProcessingProgress(new ProcessingEngineProgressEventArgs(0, ++count, siteList.Count, site.Name, enumSIUIProcessingModes.AllSites));

                            site.SIDRUNWarning += site_ProcessingWarning;
                            site.SIDRUNSiteProcessingComplete += site_ProcessingComplete_ProcessSite;

                            site.SignalTimingOutput_MC_class = UserSettingsManager.Options_SignalTimingOutput.MCForSignalTimingOutput;

                            lock (projectContext)
                            {
                                site.Process();
                            }
                        }
                        catch (Exception ex)
                        {
                            OnProcessingError(new AsyncCompletedEventArgs(ex, false, null));
                        }
                        finally
                        {
                            // Adding to the totals happens in finally, so a site that threw still
                            // contributes the warnings and errors counted before the failure.
                            _numErrors_Project += _numErrors;
                            _numWarnings_Project += _numWarnings;

                            site.SIDRUNWarning -= site_ProcessingWarning;
                            site.SIDRUNSiteProcessingComplete -= site_ProcessingComplete_ProcessSite;

                            try
                            {
                                site.NotifyOutputset_MostrecentChanged();
                            }
                            catch { }

                            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal,
                                new Action(() =>
                                {
                                    submitResult = mainWin.SubmitDataChanges(null);

                                    // The dialog is closed from the save callback of the last site
                                    // in the list, on the UI thread that owns it.
                                    if (site == siteList.LastOrDefault())
                                    {
                                        progressDialog.Close();
                                    }
                                }));
                        }

                        // submitResult is written inside the synchronous Invoke, so it already
                        // holds this site's save result here.
                        if (!submitResult) break;

                        if (progressDialog.IsProcessCancelled) break;
                    }
                }
                finally
                {
                    OnProcessingComplete(new ProcessingEngineCompleteEventArgs(_numWarnings_Project, _numErrors_Project));
                }
            }, 8388608)
            {
                Name = "SI Process All Sites",
                Priority = ThreadPriority.Highest
            };

            thread.Start();
        }

        /// <summary>
        /// Processes each compatible network that has sites with ProcessNetwork_DoWork on one 32
        /// MiB-stack thread, showing a progress dialog retitled from application resources. Counts
        /// are added to the project totals per network. Only cancellation ends the loop early.
        /// </summary>
        public void ProcessAllNetworks(MainWindow mainWin, IEnumerable<Network> networks)
        {
            _numErrors_Project = 0;
            _numWarnings_Project = 0;

            if (mainWin == null || !networks.Any())
            {
                OnProcessingComplete(new ProcessingEngineCompleteEventArgs(_numWarnings_Project, _numErrors_Project));
                return;
            }

            var projectContext = mainWin.ProjectContext;

            _processObjects.Clear();
            // All given networks are recorded here before filtering, so ProcessObjects can include
            // networks skipped by the filter below.
            _processObjects.AddRange(networks);

            var networkList = networks.Where(n => n.IsInputDataCompatible && n.NetworkSites.Any()).ToList();

            var progressDialog = new ProcessingMultipleItemsDialog();
            progressDialog.Owner = (MainWindow)Application.Current.MainWindow;
            // TryFindResource returns null when the key is missing, in which case the title and
            // text become null.
            progressDialog.Title = Application.Current.TryFindResource("dialogtextProcessingMultipleItems_Networks") as string;
            progressDialog.txtBlockCancelProcessMultipleItems.Text = Application.Current.TryFindResource("dialogtextCancelProcessingMultipleItems_Networks") as string;
            progressDialog.Show();

            var thread = new Thread(() =>
            {
                try
                {
                    var count = 0;

                    foreach (var network in networkList)
                    {
                        try
                        {
                            _numErrors = 0;
                            _numWarnings = 0;

                            OnProcessingStarted(new ProgressChangedEventArgs(0, network));
                            OnProcessingProgress(new ProcessingEngineProgressEventArgs(0, ++count, networkList.Count, network.Name, enumSIUIProcessingModes.AllNetworks));

                            // This call saves each network itself, so the finally block below only
                            // adds the counts and closes the dialog.
                            ProcessNetwork_DoWork(mainWin, network, projectContext);
                        }
                        catch (Exception ex)
                        {
                            OnProcessingError(new AsyncCompletedEventArgs(ex, false, null));
                        }
                        finally
                        {
                            _numErrors_Project += _numErrors;
                            _numWarnings_Project += _numWarnings;

                            // mainwin.saveDataChanges(NULL) within called routines handles any update

                            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal,
                                new Action(() =>
                                {
                                    // The dialog is closed after the last listed network, inside a
                                    // synchronous Invoke, before the cancellation check reads it.
                                    if (network == networkList.LastOrDefault())
                                    {
                                        progressDialog.Close();
                                    }
                                }));
                        }

                        if (progressDialog.IsProcessCancelled) break;
                    }
                }
                finally
                {
                    OnProcessingComplete(new ProcessingEngineCompleteEventArgs(_numWarnings_Project, _numErrors_Project));
                }
            }, 33554432)
            {
                Name = "SI Process All Networks",
                Priority = ThreadPriority.Highest
            };

            thread.Start();
        }
        /// <summary>
        /// Validates on the calling thread, then recalculates all routes on one default-stack
        /// thread through ProcessAllRoutes_DoWork, which accumulates the project totals reported at
        /// completion.
        /// </summary>
        public void ProcessAllRoutes(MainWindow mainWin, IEnumerable<Route> routes, AssignScheme assignScheme = null)
        {
            _numErrors_Project = 0;
            _numWarnings_Project = 0;

            if (mainWin == null || !routes.Any())
            {
                OnProcessingComplete(new ProcessingEngineCompleteEventArgs(_numWarnings_Project, _numErrors_Project));
                return;
            }

            var projectContext = mainWin.ProjectContext;

            // Only the first route's network is checked. When it has no output, completion is
            // raised and the exception is then thrown to the caller on the calling thread, with no
            // thread started.
            if (!routes.First().Network.HasNetworkOutput)
            {
                OnProcessingComplete(new ProcessingEngineCompleteEventArgs(_numWarnings_Project, _numErrors_Project));
                throw new Exception("Network model needs to be processed before Route statistics can be calculated.");
            }

            _processObjects.Clear();
            // Add is given the routes sequence itself, so ProcessObjects holds one element, the
            // sequence, rather than the individual routes.
            _processObjects.Add(routes);

            // The list is materialised on the calling thread before the worker starts.
            var routeList = routes.ToList();

            var thread = new Thread(() =>
            {
                try
                {
                    ProcessAllRoutes_DoWork(mainWin, routeList, projectContext, assignScheme);
                }
                finally
                {
                    OnProcessingComplete(new ProcessingEngineCompleteEventArgs(_numWarnings_Project, _numErrors_Project));
                }
            })
            {
                Name = "SI Process All Routes",
                Priority = ThreadPriority.Highest
            };

            thread.Start();
        }

        /// <summary>
        /// Runs synchronously on the caller's thread and raises no completion event, leaving that
        /// to each caller. For each route that has network sites it resets the per-item counters,
        /// calculates the route under the context lock, adds its counts to the project totals,
        /// notifies and saves. It stops at the first failed save.
        /// </summary>
        private void ProcessAllRoutes_DoWork(MainWindow mainWin, IEnumerable<Route> routes, SIProjectDB projectContext, AssignScheme assignScheme = null)
        {
            // A snapshot of the routes is taken so changes to the list don't break the enumeration.
            var routeList = routes.Where(r => r.RouteNwSites.Any()).ToList();
            // With 4 routes of which one has no network sites, progress runs 1/3, 2/3, 3/3 in
            // AllRoutes mode.
            var count = 0;

            foreach (var route in routeList)
            {
                _numErrors = 0;
                _numWarnings = 0;

                var submitResult = true;

                var engine = new NetworkEngine();
                try
                {
                    OnProcessingStarted(new ProgressChangedEventArgs(0, route));
                    OnProcessingProgress(new ProcessingEngineProgressEventArgs(0, ++count, routeList.Count, route.Name, enumSIUIProcessingModes.AllRoutes));

                    engine.NetworkProcessingWarning += engine_NetworkProcessingWarning;
                    engine.NetworkProcessingComplete += engine_NetworkProcessingComplete;

                    lock (projectContext)
                    {
                        engine.Process(route, assignScheme);
                    }
                }
                catch (Exception ex)
                {
                    // A failing route raises the error event but does not stop the loop; only a
                    // failed save does.
                    OnProcessingError(new AsyncCompletedEventArgs(ex, false, null));
                }
                finally
                {
                    _numErrors_Project += _numErrors;
                    _numWarnings_Project += _numWarnings;

                    engine.NetworkProcessingWarning -= engine_NetworkProcessingWarning;
                    engine.NetworkProcessingComplete -= engine_NetworkProcessingComplete;

                    try
                    {
                        route.NotifyRouteOutputChanged();
                    }
                    catch { }

                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        submitResult = mainWin.SubmitDataChanges(null);
                    }));
                }

                if (!submitResult) break;
            }
        }

        /// <summary>
        /// Walks every network that has sites, with no compatibility filter and no progress dialog,
        /// on one 32 MiB-stack thread. Networks with output get their sorted routes recalculated
        /// and then, when any route is included in the multi-route summary, the summary rebuilt.
        /// Networks without output get a full calculation instead. A failed save in either network
        /// step ends the loop.
        /// </summary>
        public void ProcessAllNetworksByRoutesAndRoutes(MainWindow mainWin, IEnumerable<Network> networks)
        {
            _numErrors_Project = 0;
            _numWarnings_Project = 0;

            if (mainWin == null || !networks.Any())
            {
                OnProcessingComplete(new ProcessingEngineCompleteEventArgs(_numWarnings_Project, _numErrors_Project));
                return;
            }

            var projectContext = mainWin.ProjectContext;

            _processObjects.Clear();

            var networkList = networks.Where(n => n.NetworkSites.Any()).ToList();

            var thread = new Thread(() =>
            {
                try
                {
                    var count = 0;
                    // Network progress reports count out of the number of networks with sites. The
                    // route loop inside reports its own numbering in AllRoutes mode.
                    var total = networkList.Count;

                    foreach (var network in networkList)
                    {
                        _numErrors = 0;
                        _numWarnings = 0;

                        var submitResult = true;

                        try
                        {
                            // Incremented before the branch, so every network counts once,
                            // including one that throws.
                            count++;

                            if (network.HasNetworkOutput)
                            {
                                // The network's own AssignScheme is passed to the route
                                // calculations. A failed route save stops only this network's
                                // route loop, because its result is not returned here.
                                ProcessAllRoutes_DoWork(mainWin, network.SortedRoutes, projectContext, network.AssignScheme);

                                // Without any route in the multi-route summary the network step is
                                // skipped, and submitResult stays true so the loop continues.
                                if (network.SortedRoutes.Any(r => r.IsIncludedInMultiRoutesSummary))
                                {
                                    try
                                    {
                                        _numErrors = 0;
                                        _numWarnings = 0;

                                        OnProcessingStarted(new ProgressChangedEventArgs(0, network));
                                        OnProcessingProgress(new ProcessingEngineProgressEventArgs(0, count, total, network.Name, enumSIUIProcessingModes.AllNetworks));

                                        submitResult = ProcessNetworkByRoutes_DoWork(mainWin, network, projectContext, network.AssignScheme);
                                    }
                                    finally
                                    {
                                        _numErrors_Project += _numErrors;
                                        _numWarnings_Project += _numWarnings;
                                    }
                                }
                            }
                            else
                            {
                                try
                                {
                                    _numErrors = 0;
                                    _numWarnings = 0;

                                    OnProcessingStarted(new ProgressChangedEventArgs(0, network));
                                    OnProcessingProgress(new ProcessingEngineProgressEventArgs(0, count, total, network.Name, enumSIUIProcessingModes.AllNetworks));

                                    // As in ProcessNetworkByRoutes, only networks given full
                                    // processing are added to ProcessObjects.
                                    _processObjects.Add(network);

                                    submitResult = ProcessNetwork_DoWork(mainWin, network, projectContext);
                                }
                                finally
                                {
                                    _numErrors_Project += _numErrors;
                                    _numWarnings_Project += _numWarnings;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // Exceptions escaping either branch are reported and the loop moves on
                            // to the next network.
                            OnProcessingError(new AsyncCompletedEventArgs(ex, false, null));
                        }

                        if (!submitResult) break;
                    }
                }
                finally
                {
                    OnProcessingComplete(new ProcessingEngineCompleteEventArgs(_numWarnings_Project, _numErrors_Project));
                }
            }, 33554432)
            {
                Name = "SI Process All Networks by Routes",
                Priority = ThreadPriority.Highest
            };

            thread.Start();
        }

        /// <summary>
        /// Each On* method skips the dispatcher when there are no subscribers. Otherwise it runs
        /// the handlers through a synchronous Invoke, so a worker thread waits until every UI
        /// handler has returned before continuing.
        /// </summary>
        protected virtual void OnProcessingStarted(ProgressChangedEventArgs e)
        {
            if (ProcessingEngineStarted != null)
            {
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => { this.ProcessingEngineStarted(this, e); }));
            }
        }

        /// <summary>
        /// Completion handlers run before the worker's finally block ends, so they observe the
        /// counts passed in the arguments rather than values still being changed.
        /// </summary>
        protected virtual void OnProcessingComplete(ProcessingEngineCompleteEventArgs e)
        {
            if (ProcessingEngineComplete != null)
            {
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => { this.ProcessingEngineComplete(this, e); }));

            }
        }

        /// <summary>
        /// The exception travels in the Error property of AsyncCompletedEventArgs, with Cancelled
        /// false and no user state, as built by every caller in this class.
        /// </summary>
        protected virtual void OnProcessingError(AsyncCompletedEventArgs e)
        {
            if (ProcessingError != null)
            {
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => { this.ProcessingError(this, e); }));
            }
        }

        /// <summary>
        /// Used both for single-item one-of-one progress and for the count and total of multi-item
        /// loops; the mode argument tells subscribers which loop is reporting.
        /// </summary>
        protected virtual void OnProcessingProgress(ProcessingEngineProgressEventArgs e)
        {
            if (ProcessingEngineProgress != null)
            {
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => { this.ProcessingEngineProgress(this, e); }));
            }
        }

    }
}
