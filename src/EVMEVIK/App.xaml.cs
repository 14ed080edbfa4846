using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Input;
using AlroVex.SI.UI.Classes;
using com.garravan.Client.Licensing;
using com.garravan.Client.Utils;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

namespace EVMEVIK
{
    /// <summary>
    /// The application: shows the splash window, reads the licence, initialises what the main
    /// window reads and opens the main window with the command line.
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// The product ID the licence must be for.
        /// </summary>
        internal const int ProductId = 6016;

        private static CultureInfo commandBindingsCulture = CultureInfo.CurrentUICulture;

        public static IHost SIAppHost { get; private set; }

        /// <summary>
        /// The event log. The host serves it; the main window sets this once it is shown.
        /// </summary>
        public static LogService LogEvents { get; set; }

        /// <summary>
        /// The product licence read at the start.
        /// </summary>
        internal static a0 ProductLicence { get; private set; }

        /// <summary>
        /// Where the product licence is kept: RALTELOR.lic in the user's local application data.
        /// </summary>
        internal static string LicenceFilePath
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "RALTELOR", "RALTELOR.lic"); }
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            SplashWindow splash = new SplashWindow();
            splash.Show();
            splash.Stage = SplashWindowProgressStages.SplashShown;

            SIAppHost = Host.CreateDefaultBuilder(e.Args)
                .ConfigureServices(services => services.AddSingleton<LogService>())
                .Build();
            splash.Stage = SplashWindowProgressStages.ResourcesLoaded;

            // The main window opens whatever the licence: its start-up licensing takes the
            // licence read here, and each job that needs a licence checks it (IsLicensed).
            ReadProductLicence();

            // What the main window reads as it is made and loaded: the user settings, the
            // temporary files and the user report templates.
            UserSettingsManager.Initialise();
            TempFilesManager.InitialiseTempFiles();
            UserReportTemplateManager.Initialise();

            CommandLineParser parser = new CommandLineParser();
            parser.ParseOptions(e.Args);
            ProjectViaCommandline = parser.ParserResults.ProjectToOpen ?? string.Empty;

            // The main window opens before the splash closes, so the application never has no
            // window open; without a main window there is nothing to run.
            bool opened = false;
            OpenMainWindow(parser.ParserResults, ref opened);

            splash.Close();
            if (!opened)
            {
                Shutdown();
            }
        }

        /// <summary>
        /// The project named on the command line (the last plain argument); empty when none was
        /// given. The main window opens it once it is loaded.
        /// </summary>
        public string ProjectViaCommandline { get; private set; } = string.Empty;

        /// <summary>
        /// Opens the main window and, for a batch run (-p with -s, -n, -a or -assigns), hands the
        /// command line to CommandLineHandler; sets opened when the window was opened.
        /// </summary>
        partial void OpenMainWindow(ParserResults results, ref bool opened);

        /// <summary>
        /// Reads the product licence with the product's key. The key envelope and its key come
        /// from the application settings LicenseEnvelope and LicenseEnvelopeKey, as issued with the
        /// licensing library; with a missing or unverifiable key the licence holds its error, and
        /// the licence state that the main window's start-up licensing sets from it is unlicensed.
        /// </summary>
        private static void ReadProductLicence()
        {
            try
            {
                AuthorEncryptionKey key = new AuthorEncryptionKey(ConfigurationManager.AppSettings["LicenseEnvelopeKey"] ?? string.Empty, ConfigurationManager.AppSettings["LicenseEnvelope"] ?? string.Empty);
                List<SystemIdentifierAlgorithm> algorithms = new List<SystemIdentifierAlgorithm> { new ComputerNameIdentifierAlgorithm() };
                ProductLicence = new a0(key, ProductId, LicenceFilePath, algorithms, true, null, true);
            }
            catch (Exception)
            {
                ProductLicence = null;
            }
        }

        /// <summary>
        /// The program ends when the main window closes: the user settings and report templates
        /// are saved and the temporary files deleted, unless another copy of the program still
        /// uses them.
        /// </summary>
        protected override void OnExit(ExitEventArgs e)
        {
            bool isAnotherInstanceRunning = SIApp.IsAnotherInstanceRunning();
            UserReportTemplateManager.Cleanup(isAnotherInstanceRunning);
            TempFilesManager.CleanupTempFiles(isAnotherInstanceRunning);
            UserSettingsManager.Cleanup(isAnotherInstanceRunning);

            base.OnExit(e);
        }

        /// <summary>
        /// Command texts follow the user-interface language: when it changed since the last call,
        /// the commands are queried again, so menus and ribbons show the new language.
        /// </summary>
        public static void ReloadCommandBindingsIfLanguageChanges()
        {
            if (Equals(CultureInfo.CurrentUICulture, commandBindingsCulture))
            {
                return;
            }

            commandBindingsCulture = CultureInfo.CurrentUICulture;
            CommandManager.InvalidateRequerySuggested();
        }
    }
}
