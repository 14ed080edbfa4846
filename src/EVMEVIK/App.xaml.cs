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
    /// The application: shows the splash window, runs the licence check and opens the main window
    /// with the command line.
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

            // The program goes on only with a valid licence for this product on this computer.
            if (!CheckLicence())
            {
                splash.Close();
                string reason = ProductLicence != null ? ProductLicence.LastError.ErrorString : new LicenseError(9200).ErrorString;
                MessageBox.Show(string.Format("{0}{1}{2}", TryFindResource("stringLicensingStatusUnlicensed") as string, Environment.NewLine, reason),
                    TryFindResource("STRING_APPLICATION_NAME") as string, MessageBoxButton.OK, MessageBoxImage.Error);
                Shutdown();
                return;
            }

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
        /// Reads the product licence with the product's key and validates it: signature, product,
        /// this computer's identifiers where the licence is bound to it, and its period. The key
        /// envelope and its key come from the application settings LicenseEnvelope and
        /// LicenseEnvelopeKey, as issued with the licensing library; a missing or unverifiable key
        /// fails the check.
        /// </summary>
        private static bool CheckLicence()
        {
            try
            {
                AuthorEncryptionKey key = new AuthorEncryptionKey(ConfigurationManager.AppSettings["LicenseEnvelopeKey"] ?? string.Empty, ConfigurationManager.AppSettings["LicenseEnvelope"] ?? string.Empty);
                List<SystemIdentifierAlgorithm> algorithms = new List<SystemIdentifierAlgorithm> { new ComputerNameIdentifierAlgorithm() };
                ProductLicence = new a0(key, ProductId, LicenceFilePath, algorithms, true, null, true);
                return ProductLicence.LastError.ErrorNumber == 0 && ProductLicence.ValidateLicense();
            }
            catch (Exception)
            {
                return false;
            }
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
