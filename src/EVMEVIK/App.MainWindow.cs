using AlroVex.SI.UI.Classes;

namespace EVMEVIK
{
    public partial class App
    {
        partial void OpenMainWindow(ParserResults results, ref bool opened)
        {
            AlroVex.SI.UI.Windows.MainWindow window = new AlroVex.SI.UI.Windows.MainWindow();
            MainWindow = window;
            window.Show();
            opened = true;

            // A batch run reprocesses the listed projects and shuts the application down when
            // they are done. Its licence check reads the licence state the main window's start-up
            // licensing sets, so the main window starts it once that has run.
            if (results.ProjectList.Count > 0 && (results.ProcessSites || results.ProcessNetworks || results.ProcessASSIGNs))
            {
                CommandLineBatch = new CommandLineHandler(results);
            }
        }

        /// <summary>
        /// The batch run the command line asks for; null when it asks for none.
        /// </summary>
        internal CommandLineHandler CommandLineBatch { get; private set; }
    }
}
