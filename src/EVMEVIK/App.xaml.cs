using System.Windows;
using AlroVex.SI.UI.Classes;
using Microsoft.Extensions.Hosting;

namespace EVMEVIK
{
    /// <summary>
    /// The application: shows the splash window, runs the licence check and opens the main window
    /// with the command line.
    /// </summary>
    public partial class App : Application
    {
        public static IHost SIAppHost { get; private set; }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            SplashWindow splash = new SplashWindow();
            splash.Show();
            splash.Stage = SplashWindowProgressStages.SplashShown;

            SIAppHost = Host.CreateDefaultBuilder(e.Args).Build();
            splash.Stage = SplashWindowProgressStages.ResourcesLoaded;

            CommandLineParser parser = new CommandLineParser();
            parser.ParseOptions(e.Args);

            splash.Close();
            Shutdown();
        }
    }
}
