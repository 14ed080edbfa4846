/*
 * Runs a batch over a list of project files with no user interaction. The constructor copies the
 * file list and three processing flags from the parsed arguments and opens a console window. Run
 * then starts one background thread that opens, processes and saves each file in turn, writing
 * progress to the console. The projectContext field holds the one open project across OpenFile,
 * ProcessProject and SaveAndCloseFile, so these must run in that order, and it is cleared after
 * each file. When the list is finished, the application is shut down on its UI thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using AlroVex.SI.Data;
using AlroVex.SI.Licensing;
using AlroVex.SI.Resources;
using AlroVex.SI.SIDNET;

namespace AlroVex.SI.UI.Classes
{
    internal class CommandLineHandler
    {
        private SIProjectDB projectContext;

        private IEnumerable<string> _projectList;
        private bool _processSites;
        private bool _processNetworks;
        private bool _processASSIGNs;

        /// <summary>
        /// Win32 call that gives this process a new console window, so that text written to
        /// Console.Out can be seen.
        /// </summary>
        [DllImport("kernel32.dll")]
        private static extern bool AllocConsole();

        public CommandLineHandler(ParserResults results)
        {
            _projectList = results.ProjectList;
            _processSites = results.ProcessSites;
            _processNetworks = results.ProcessNetworks;
            _processASSIGNs = results.ProcessASSIGNs;

            AllocConsole();
        }

        private SIProjectDB ProjectContext
        {
            get
            {
                return projectContext;
            }
            set
            {
                projectContext = value;
            }
        }

        public void Run()
        {
            // The second constructor argument is the thread's maximum stack size, 33554432 bytes
            // (32 MiB). The licence checks and the final shutdown reach the application through
            // its dispatcher.
            new Thread(() =>
            {
                foreach (string filename in _projectList)
                {
                    try
                    {
                        Console.Out.WriteLine(string.Format("Opening project file {0}", filename));
                        OpenFile(filename);
                        ProcessProject();
                        SaveAndCloseFile();
                    }
                    catch (Exception ex)
                    {
                        // A failure on one file is written to the console, and the loop then goes
                        // on to the next file.
                        Console.Out.WriteLine(ex.Message);
                        // Disposes the project without saving, so the next file starts with no
                        // project open. If the failure came before a project was opened,
                        // projectContext is null and this does nothing.
                        CloseFile();
                    }
                }

                // Invoke blocks this thread until Shutdown has been queued and run on the UI
                // thread.
                Application.Current.Dispatcher.Invoke(
                    System.Windows.Threading.DispatcherPriority.Render, new Action(() =>
                {
                    Application.Current.Shutdown();
                }));
            }, 33554432)
            {
                Name = "SI Process",
                Priority = ThreadPriority.Highest
            }.Start();
        }

        private void OpenFile(string filename)
        {
            if (filename != null)
            {
                // A file is opened only if it exists and its extension matches the
                // project-extension resource, compared case-insensitively. Otherwise nothing is
                // thrown here and projectContext keeps its value, which is null after an earlier
                // file has closed.
                if (Path.GetExtension(filename).Equals(Application.Current.TryFindResource("stringProjectFileExtension") as string, StringComparison.OrdinalIgnoreCase) &&
                    File.Exists(filename))
                {
                    projectContext = SIProjectDB.OpenSIProjectDB(filename, false);
                    projectContext.CurrentProject.OriginalProjectFileFullPath = filename;

                    // The backup path comes from a template resource with the filename as {0}. A
                    // failed backup stops this file before any processing is done.
                    if (!SIProjectDB.BackupSIProjectDB(string.Format(Application.Current.TryFindResource("stringBackupOpenFileTemplate") as string, filename), projectContext))
                    {
                        throw new Exception(Application.Current.TryFindResource("stringBackupFileWriteFailedTemplate") as string);
                    }
                }
            }
        }

        private void SaveAndCloseFile()
        {
            if (projectContext != null)
            {
                if (projectContext.CurrentProject != null)
                {
                    projectContext.CurrentProject.UpdateModifiedInfo();
                }
                // Any status other than Success throws an exception. In that case the project is
                // not disposed here but by CloseFile in Run's catch block.
                if (projectContext.TrySave(null).Status != SaveStatus.Success)
                {
                    throw new Exception(Application.Current.TryFindResource("stringCompressionValidationFailed") as string);
                }
                projectContext.Dispose();
                projectContext = null;
            }
        }

        private void CloseFile()
        {
            if (projectContext != null)
            {
                projectContext.Dispose();
                projectContext = null;
            }
        }

        /// <summary>
        /// Each step runs only when its flag is set and its licence check passes. A failed check
        /// skips that step without any message.
        /// </summary>
        private void ProcessProject()
        {
            if (_processSites && CheckCanProcessSites())
            {
                ProcessAllSites();
            }

            if (_processNetworks && CheckCanProcessNetworks())
            {
                ProcessAllNetworks();
            }

            if (_processASSIGNs && CheckCanProcessNetworks())
            {
                ProcessAllNetworks();
            }
        }

        private void ProcessAllSites()
        {
            foreach (Site site in projectContext.CurrentProject.AllSites)
            {
                Console.Out.WriteLine(string.Format("Processing Site {0}...", site.Name));

                // Clears the site's existing output and sets the signal timing class from user
                // settings before the site is processed again.
                site.RemoveOutputset(false, false, true);
                site.SignalTimingOutput_MC_class = UserSettingsManager.Options_SignalTimingOutput.MCForSignalTimingOutput;

                site.Process();

                Console.Out.WriteLine("Done");
            }
        }

        private void ProcessAllNetworks()
        {
            // One engine instance is shared by every network in the project.
            NetworkEngine networkEngine = new NetworkEngine();

            foreach (Network network in projectContext.CurrentProject.AllNetworks)
            {
                Console.Out.WriteLine(string.Format("Processing Network '{0}' with ASSIGN ...", network.Name));

                // Clears the network's previous output before the engine runs on it.
                network.RemoveOutput(false, true);
                networkEngine.Process(network);

                Console.Out.WriteLine("Done");
            }
        }

        private bool CheckCanProcessSites()
        {
            // Anything other than a true licence value, including null, counts as unlicensed. The
            // licence manager holds the flag and is read on the application's thread.
            return Application.Current.Dispatcher.Invoke(() => LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.IsLicensedProperty)) as bool? == true;
        }

        private bool CheckCanProcessNetworks()
        {
            if (Application.Current.Dispatcher.Invoke(() => LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.IsLicensedProperty)) as bool? == true)
            {
                // Every network must have at least one site and be of type TRANSYT (a plain
                // network); one failing network blocks all, and a project with no networks passes.
                return projectContext.CurrentProject.AllNetworks.All(n => n.NetworkSites.Count > 0 && n.NetworkType == enumSINetworkTypes.TRANSYT);
            }
            return false;
        }
    }
}
