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
            // they are done.
            if (results.ProjectList.Count > 0 && (results.ProcessSites || results.ProcessNetworks || results.ProcessASSIGNs))
            {
                new CommandLineHandler(results).Run();
            }
        }
    }
}
