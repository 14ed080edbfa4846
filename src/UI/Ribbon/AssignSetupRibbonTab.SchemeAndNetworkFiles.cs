/*
 * Handles the ribbon commands that create, duplicate, import and export assign schemes and assign
 * networks, along with this tab's result-export, standard-report and option-checkbox actions. Most
 * handlers take the selected document from the navigation pane and get its associated network
 * folder. They then open a modal dialog and, if the dialog reports success, write an "updated"
 * header to that document's console and log. Multi-item actions loop over the network project
 * pane's selected networks or schemes. The result-export handlers map the pressed button to a
 * NetworkCommands command for RunResultExport, and the report path runs from StandardReport_Click
 * through an options dialog into AddStandardReportTab.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Win32;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.TabItems;

namespace AlroVex.SI.UI.Ribbon
{
    /// <summary>
    /// Interaction logic for RibbonTab_AssignSetup.xaml
    /// </summary>
    public partial class AssignSetupRibbonTab : BaseSIRibbonTab
    {
        /// <summary>
        /// The dialog is modal, so the Success check below runs only after the user closes it.
        /// </summary>
        private void CreateAssignScheme(object sender, ExecutedRoutedEventArgs e)
        {
            DocumentViewModel selectedDocument = trx.MainWindow.NavigationPane.SelectedDocument;
            NetworkFolder networkFolder = selectedDocument.GetAssociatedNetworkFolder();

            // The as-cast turns a missing or non-string command parameter into null instead of
            // throwing, and the dialog then gets no proposed name.
            string name = e.Parameter as string;            

            var dialog = new CreateAssignSchemeFromNetworkFolder(networkFolder, false, name);
            dialog.ShowDialog();
            // Only a Success of exactly true writes the header; any other value leaves the console
            // and log untouched.
            if (dialog.Success == true)
            {
                selectedDocument.WriteConsoleAndLogHeader("File '" + selectedDocument.Title + "' updated");
            }
        }


        /// <summary>
        /// Same create-then-log pattern as CreateAssignScheme, but no name is taken from the
        /// command parameter.
        /// </summary>
        private void CreateAssignNetwork(object sender, ExecutedRoutedEventArgs e)
        {
            DocumentViewModel selectedDocument = trx.MainWindow.NavigationPane.SelectedDocument;
            NetworkFolder networkFolder = selectedDocument.GetAssociatedNetworkFolder();

            var page = new CreateAssignNetwork(networkFolder, false);
            page.ShowDialog();
            if (page.Success == true)
            {
              selectedDocument.WriteConsoleAndLogHeader("File '" + selectedDocument.Title + "' updated");
            }
        }

        /// <summary>
        /// Each selected network opens its own dialog in turn, so duplicating three networks can
        /// write up to three headers. With nothing selected, the loop body never runs.
        /// </summary>
        private void DuplicateAssignNetwork(object sender, ExecutedRoutedEventArgs e)
        {
          var networkProjectPane = trx.MainWindow.NetworkProjectPane;

          DocumentViewModel selectedDocument = trx.MainWindow.NavigationPane.SelectedDocument;
          NetworkFolder networkFolder = selectedDocument.GetAssociatedNetworkFolder();

            foreach (var selectedAssignNetwork in networkProjectPane.SelectedAssignNetworks)
            {
                // The selected network is passed as the source, and the trailing true sets this
                // call apart from the create path.
                var page = new CreateAssignNetwork(networkFolder, false, selectedAssignNetwork, true);
                page.ShowDialog();
                if (page.Success == true)
                {
                    selectedDocument.WriteConsoleAndLogHeader("File '" + selectedDocument.Title + "' updated");
                }
            }
        }

        /// <summary>
        /// The network to import arrives as the command parameter; a parameter that is not a
        /// Network reaches the dialog as null.
        /// </summary>
        private void ImportAssignNetwork(object sender, ExecutedRoutedEventArgs e)
        {
            DocumentViewModel selectedDocument = trx.MainWindow.NavigationPane.SelectedDocument;
            NetworkFolder networkFolder = selectedDocument.GetAssociatedNetworkFolder();
            Network network = e.Parameter as Network;

            // Unlike the duplicate path, this call passes false in both trailing positions.
            var page = new CreateAssignNetwork(networkFolder, false, network, false, false);
            page.ShowDialog();
            if (page.Success == true)
            {
              selectedDocument.WriteConsoleAndLogHeader("File '" + selectedDocument.Title + "' updated");              
            }
        }  
        
        /// <summary>
        /// Works on the single SelectedAssignNetworkEntry, not on the multi-selection used by the
        /// duplicate handlers.
        /// </summary>
        private void ExportAssignNetwork(object sender, ExecutedRoutedEventArgs e)
        {
            NetworkEntry networkEntry = trx.MainWindow.NetworkProjectPane.SelectedAssignNetworkEntry;

            var currentPath = System.IO.Path.GetDirectoryName(networkEntry.Parameters.Path);
            // The save chooser opens in the folder of the entry's parameter path and filters on
            // the Network file extension.
            var path = trx.FileAccess.ChooseFilenameToSave(true, currentPath, "Export Assign network '" +
                networkEntry.AssignNetwork.Name + "'", "*" + Network.FilenameExtension);

            // A null result from the chooser ends the handler with nothing exported.
            if (path != null)
            {
                ExportAssignNetwork export = new ExportAssignNetwork(networkEntry.AssignNetwork, path);
                // The log line is written only when the export object reports no error, and it
                // goes to the currently selected document.
                if (export.Error == false)
                {
                    trx.MainWindow.NavigationPane.SelectedDocument.WriteConsoleAndLogHeader("Assign network '" + networkEntry.AssignNetwork.Name + "' exported. File: " + path);
                }
            }
        }

        /// <summary>
        /// Mirrors DuplicateAssignNetwork over the selected schemes.
        /// </summary>
        private void DuplicateAssignScheme(object sender, ExecutedRoutedEventArgs e)
        {
          var networkProjectPane = trx.MainWindow.NetworkProjectPane;

          DocumentViewModel selectedDocument = trx.MainWindow.NavigationPane.SelectedDocument;
          NetworkFolder networkFolder = selectedDocument.GetAssociatedNetworkFolder();
          string name = e.Parameter as string;

            foreach (var assignScheme in networkProjectPane.SelectedAssignSchemes)
            {
              // The same name parameter goes to every dialog, so duplicating several schemes at
              // once proposes the same name for each one.
              var dialog = new CreateAssignSchemeFromNetworkFolder(networkFolder, false, name, assignScheme, true);
              dialog.ShowDialog();
              if (dialog.Success == true)
              {
                selectedDocument.WriteConsoleAndLogHeader("File '" + selectedDocument.Title + "' updated");
              }

            }
        }

        private void ImportAssignScheme(object sender, ExecutedRoutedEventArgs e)
        {
            DocumentViewModel selectedDocument = trx.MainWindow.NavigationPane.SelectedDocument;
            NetworkFolder networkFolder = selectedDocument.GetAssociatedNetworkFolder();
            AssignScheme assignScheme = e.Parameter as AssignScheme;

            //If the network doesn't exist, allow import of the Network
            if (assignScheme.Network == null)
            {
                var page = new ImportAssignNetwork(networkFolder, false, assignScheme.Parameters.NetworkFile);
                page.ShowDialog();
                // A DialogResult of false abandons the whole import, so the scheme dialog never
                // opens; a true or null result continues.
                if (page.DialogResult == false)
                {
                    return;
                }
                if (page.Success == true)
                {
                  selectedDocument.WriteConsoleAndLogHeader("File '" + selectedDocument.Title + "' updated");
                }
            }

            //With either an existing or imported Network, create the AssignScheme
            
            var dialog = new CreateAssignSchemeFromNetworkFolder(networkFolder, false, null, assignScheme, false);
            // By this point the scheme has either an existing network or the user has been offered
            // the network import above.
            dialog.ShowDialog();
            if (dialog.Success == true)
            {
              selectedDocument.WriteConsoleAndLogHeader("File '" + selectedDocument.Title + "' updated");
              // Of the handlers in this file, only this one turns on the export-analysis button.
              ExportAnalysisBtn.IsEnabled = true;
            }
        }

        /// <summary>
        /// The getter builds a new RelayCommand on every read. Assign-scheme documents export their
        /// own results, demand documents delegate to the project pane with this tab as sender, and
        /// any other type or a null selection does nothing.
        /// </summary>
        public RelayCommand ExportAnalysisBtn_Click
        {
            get
            {
                return new RelayCommand(() =>
                {
                    DocumentViewModel selectedDocument = null;
                    selectedDocument = trx.MainWindow.NavigationPane.SelectedDocument;
                    if (selectedDocument != null)
                    {
                        if (selectedDocument.DocumentType == DocumentViewModel.DocumentTypeAssignScheme)
                        {
                            selectedDocument.ExportAllResults();
                        }
                        else if (selectedDocument.DocumentType == DocumentViewModel.DocumentTypeDemand)
                        {
                            trx.MainWindow.NetworkProjectPane.ExportAllResultsForSelected(this, new RoutedEventArgs());
                        }
                    }
                });
            }
        }

        /// <summary>
        /// The sender is compared by reference with each ribbon button. A sender that is not a
        /// Button becomes null, matches nothing and returns without exporting.
        /// </summary>
        private void ExportAssignNetworks(object sender, ExecutedRoutedEventArgs e)
        {
            ICommand selectedCommand;
            if (sender as Button == ExportNetworkPerformanceBtn)
            {
                // This performance-button mapping is the only one that differs from
                // ExportAssignSchemes; the other four buttons map to the same commands in both
                // handlers.
                selectedCommand = NetworkCommands.ExportAssignNetworks;
            }
            else if (sender as Button == ExportStandardReportBtn)
            {
                selectedCommand = NetworkCommands.ExportStandardReport;
            }
            else if (sender as Button == ExportCustomReportBtn)
            {
                selectedCommand = NetworkCommands.ExportCustomReport;
            }
            else if (sender as Button == ExportResultsBtn)
            {
                selectedCommand = NetworkCommands.ExportResults;
            }
            else if (sender as Button == ExportDiagramsBtn)
            {
                selectedCommand = NetworkCommands.ExportDiagrams;
            }
            else
            {
                return;
            }
            RunResultExport(selectedCommand);
        }

        /// <summary>
        /// Same button-to-command dispatch as ExportAssignNetworks, except the performance button
        /// selects NetworkCommands.ExportAssignSchemes.
        /// </summary>
        private void ExportAssignSchemes(object sender, ExecutedRoutedEventArgs e)
        {
            ICommand selectedCommand;
            if (sender as Button == ExportNetworkPerformanceBtn)
            {
                selectedCommand = NetworkCommands.ExportAssignSchemes;
            }
            else if (sender as Button == ExportStandardReportBtn)
            {
                selectedCommand = NetworkCommands.ExportStandardReport;
            }
            else if (sender as Button == ExportCustomReportBtn)
            {
                selectedCommand = NetworkCommands.ExportCustomReport;
            }
            else if (sender as Button == ExportResultsBtn)
            {
                selectedCommand = NetworkCommands.ExportResults;
            }
            else if (sender as Button == ExportDiagramsBtn)
            {
                selectedCommand = NetworkCommands.ExportDiagrams;
            }
            else
            {
                return;
            }
            RunResultExport(selectedCommand);
        }

        private void RunResultExport(ICommand cmd)
        {
            var networkProjectPane = trx.MainWindow.NetworkProjectPane;
            DocumentViewModel selectedDocument = trx.MainWindow.NavigationPane.SelectedDocument;
            // Nothing happens unless the pane's selection holds at least one AssignScheme; a
            // selection of networks alone is ignored here.
            if (networkProjectPane.SelectedItems.OfType<AssignScheme>().Any())
            {
                string filename = null;
                string initialDirectory = null;
                // When the document has no AssignSchemeFilename, the chooser is given a null
                // initial directory.
                if (selectedDocument.AssignSchemeFilename != null)
                {
                    initialDirectory = System.IO.Path.GetDirectoryName(selectedDocument.AssignSchemeFilename);
                }
                string prompt = "Select a filename for the selected Assessment(s)";

                // A save dialog is always shown. When the document has an AssignSchemeFilename,
                // the dialog starts in the directory of that file.
                if (filename == null)
                {
                    // The chooser filters on the AssignScheme file extension, so the export target
                    // uses the scheme extension whatever command is passed.
                    filename = trx.FileAccess.ChooseFilenameToSave(true, initialDirectory, prompt, "*" + AssignScheme.FilenameExtension);
                }

                if (filename != null)
                {
                    // The selection is queried again, and the chosen filename travels as the
                    // parameter of a new ExecutedRoutedEventArgs that carries no command.
                    var schemes = networkProjectPane.SelectedItems.OfType<AssignScheme>();
                    networkProjectPane.ExportResultAll(cmd, new ExecutedRoutedEventArgs(null, filename), schemes);
                }
                selectedDocument.WriteConsoleAndLogHeader("File '" + selectedDocument.Title + "' exported");
            }
        }


        // ribbon
        private void AddStandardReportTab(int standardReportOption, List<int> selectedMovementClasses)
        {
            // Selected networks take precedence: if any exist, tabs open for them and the method
            // returns without looking at the selected scheme.
            var selectedAssignNetworks = trx.MainWindow.NetworkProjectPane.SelectedAssignNetworks;
            if (selectedAssignNetworks.Any())
            {
                foreach (var selectedAssignNetwork in selectedAssignNetworks)
                {
                    // Only classes found both in the user's selection and in the network's
                    // IncludedMCClassesIntersectBin get a tab. For example, a selection of {1,2,3}
                    // and a network with {2,3,5} open tabs for classes 2 and 3.
                    foreach (int mcClass in selectedMovementClasses.Intersect(selectedAssignNetwork.IncludedMCClassesIntersectBin).ToList())
                    {
                        // ShowOrCreate receives the network's owning scheme, so two selected
                        // networks under one scheme both pass that same scheme.
                        trx.TabItemsManager.ShowOrCreate<StandardReportTabItem>(standardReportOption, 410, selectedAssignNetwork.AssignScheme, trx.Project, 0, mcClass);
                    }
                }
                return;
            }

            // Reached only when no networks are selected; the single selected scheme's Network
            // supplies the class filter.
            var selectedAssignScheme = trx.MainWindow.NetworkProjectPane.SelectedAssignScheme;
            if (selectedAssignScheme != null)
            {
                // Simplest approach if None is turned on, show one for each of the user's "selected" netowrk properties
                foreach (int mcClass in selectedMovementClasses.Intersect(selectedAssignScheme.Network.IncludedMCClassesIntersectBin).ToList())
                {
                    trx.TabItemsManager.ShowOrCreate<StandardReportTabItem>(standardReportOption, 410, selectedAssignScheme, trx.Project, 0, mcClass);
                }
            }
        }

        private void CommandBinding_CanExecute_Calculate(object sender, CanExecuteRoutedEventArgs e)
        {
            // Availability is decided entirely by CommandExecutedOrCanExecute, which receives only
            // the event args.
            CommandExecutedOrCanExecute(e);
        }     

        /// <summary>
        /// Occurs when the Standard Report result button is pressed.
        /// </summary>
        private void StandardReport_Click(object sender, RoutedEventArgs e)
        {
            // The project pane's selected scheme is the default. When the active tab group is
            // AssignScheme, the document's AssignSchemeSelected replaces it, even with null.
            AssignScheme assignScheme = trx.MainWindow.NetworkProjectPane.SelectedAssignScheme;
            if (((TabItemsManager.TabGroup)trx.MainWindow.TabItemsManager.SelectedItem) == TabItemsManager.TabGroup.AssignScheme)
            {
                assignScheme = trx.MainWindow.NavigationPane.SelectedDocument.AssignSchemeSelected;
            }

            // A null from either source shows an error and opens no dialog.
            if (assignScheme == null)
            {
                trx.ShowError("Assessment not found. Please select a saved assessment and try again.");
                return;
            }

            List<int> selectedMovementClasses=trx.MainWindow.NetworkProjectPane.SelectedMovementClasses;
            short outputType = 7;
            OptionsDialog optionsDialog = new OptionsDialog { DialogType = OptionsDialog.DialogTypeEnum.View };
            optionsDialog.VirtualTab.Populate(outputType);
            // The movement-class panel starts from the pane's current class selection.
            optionsDialog.VirtualTab.PopulateMovementClassPanel(trx.MainWindow.NetworkProjectPane.ProjectExplorer, selectedMovementClasses);
            optionsDialog.Owner = trx.MainWindow;
            if (optionsDialog.ShowDialog() == false)
            {
                return;
            }
            var standardReportOption = optionsDialog.GetStandardReportOption();
            if (standardReportOption == enumStandardReportOptions.NotDefined) //We have custom reports with the same name as regular reports, so if there is a match that is not a custom report
            {                
                trx.ShowError("Custom Reports are not yet supported. Please underlying standard report as a basis for your custom report, and then import your custom report to Network Performance.");
                return;
            }
            // This replaces the pane's list with whatever the user left selected in the dialog,
            // and that list is what filters the tabs.
            selectedMovementClasses = optionsDialog.VirtualTab.GetMovementClassSelection(); //Retrieve the movementclass selection

            //Open the network performance results
            AddStandardReportTab((int)standardReportOption, selectedMovementClasses);
        }

        private void CommandBinding_OpenOptions(object sender, ExecutedRoutedEventArgs e)
        {
            // Marking the event handled stops it from routing further once the checkbox is synced.
            e.Handled = true;

            string saveAssignScheme;
            DataSources.Load("ExportForm", "SaveAssignSchemeWithOutput", out saveAssignScheme);
            // Any stored value other than exactly "Yes", including an absent one, leaves the box
            // unchecked. Setting IsChecked can raise the Checked or Unchecked handler below, which
            // writes the value back.
            SaveAssignSchemeCheckBox.IsChecked = saveAssignScheme == "Yes";
        }

        private void SaveAssignSchemeCheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            // The stored strings must stay spelled exactly "Yes" and "No" to match the comparison
            // in CommandBinding_OpenOptions.
            DataSources.Save("ExportForm", "SaveAssignSchemeWithOutput", "No", false);
        }

        private void SaveAssignSchemeCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            DataSources.Save("ExportForm", "SaveAssignSchemeWithOutput", "Yes", false);
        }

        /// <summary>
        /// Opens the Experimental XSLT Selection dialog.
        /// </summary>
        private void ExperimentalXSLTOptionsBtn_Click(object sender, RoutedEventArgs e)
        {
            // The dialog is opened through the settings object, with this tab passed as the
            // sender.
            trx.settings.ExperimentalXSLTOptions.Open(this, new RoutedEventArgs());
        }
    }
}
