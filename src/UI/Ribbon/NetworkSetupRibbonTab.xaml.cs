/*
 * Declares the network setup ribbon tab's routed commands as static fields and wires each one to
 * its execute and can-execute handlers. The wiring uses class-level command bindings on the main
 * window type, and three of the commands are also bound on the maps window type. Construction
 * loads the tab's markup and then registers those bindings, so a command raised from a control is
 * routed up to the window and handled there rather than on the tab. Two private helpers read
 * shared state from the user options and the main window's project pane. One asks for confirmation
 * when an option flag is set and a network folder is selected; the other adds a network built from
 * the user's chosen model to the pane's current folder.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Windows;

namespace AlroVex.SI.UI.Ribbon
{
    public partial class NetworkSetupRibbonTab : BaseSIRibbonTab
    {
        #region Command definitions
        /// <summary>Process network ribbon command.</summary>
        public static readonly RoutedUICommand NetworkProcessCommand = new("Process network(s)", "NetworkProcessCommand", typeof(NetworkSetupRibbonTab));

        /// <summary>Process all networks in project ribbon command.</summary>
        public static RoutedCommand ProjectProcessAllNetworksCommand = new();

        /// <summary>Network layout ribbon command.</summary>
        public static readonly RoutedUICommand NetworkLayoutCommand = new("Network layout...", "NetworkLayoutCommand", typeof(NetworkSetupRibbonTab));

        // Network Configuration group
        /// <summary>New network ribbon command.</summary>
        public static readonly RoutedUICommand NetworkNewCommand = new("Add New_ ...", "NetworkNewCommand", typeof(NetworkSetupRibbonTab));

        /// <summary>Configure network ribbon command.</summary>
        public static readonly RoutedUICommand NetworkConfigureCommand = new("Add _Complete Road Network", "NetworkConfigureCommand", typeof(NetworkSetupRibbonTab));

        /// <summary>Configure sub-network ribbon command.</summary>
        public static readonly RoutedUICommand SubNetworkConfigureCommand = new("Add _Sub-Network", "SubNetworkConfigureCommand", typeof(NetworkSetupRibbonTab));

        /// <summary>Configure sub-network with sites ribbon command.</summary>
        public static readonly RoutedUICommand SubNetworkWithSitesConfigureCommand = new("Sub-_Section Sites", "SubNetworkWithSitesConfigureCommand", typeof(NetworkSetupRibbonTab));

        /// <summary>Configure merge networks ribbon command.</summary>
        public static readonly RoutedUICommand MergeNetworksConfigureCommand = new("Add _Merged Network", "MergeNetworksConfigureCommand", typeof(NetworkSetupRibbonTab));

        /// <summary>Rotate network ribbon command.</summary>
        public static readonly RoutedUICommand NetworkRotateCommand = new("Rotate ...", "NetworkRotateCommand", typeof(NetworkSetupRibbonTab));

        /// <summary>Clone network ribbon command.</summary>
        public static readonly RoutedUICommand NetworkCloneCommand = new("Clone Network", "NetworkCloneCommand", typeof(NetworkSetupRibbonTab));

        /// <summary>Clone network with sites ribbon command.</summary>
        public static readonly RoutedUICommand NetworkCloneWithSitesCommand = new("Clone Network with Sites", "NetworkCloneWithSitesCommand", typeof(NetworkSetupRibbonTab));

        /// <summary>Import network ribbon command.</summary>
        public static readonly RoutedUICommand NetworkImportCommand = new("Import ...    ", "NetworkImportCommand", typeof(NetworkSetupRibbonTab));

        /// <summary>Import network template ribbon command.</summary>
        public static readonly RoutedUICommand NetworkImportTemplateCommand = new("Import DYNEVN...    ", "NetworkImportTemplateCommand", typeof(NetworkSetupRibbonTab));

        /// <summary>Export network ribbon command.</summary>
        public static readonly RoutedUICommand NetworkExportCommand = new("Export ...", "NetworkExportCommand", typeof(NetworkSetupRibbonTab));

        /// <summary>Move network up in network list ribbon command.</summary>
        public static readonly RoutedUICommand NetworkMoveUpCommand = new("Move Network _Up", "NetworkMoveUpCommand", typeof(NetworkSetupRibbonTab));

        /// <summary>Move network down in network list ribbon command.</summary>
        public static readonly RoutedUICommand NetworkMoveDownCommand = new("Move Network _Down", "NetworkMoveDownCommand", typeof(NetworkSetupRibbonTab));

        /// <summary>Delete network ribbon command.</summary>
        public static readonly RoutedUICommand NetworkDeleteCommand = new("Delete Network", "NetworkDeleteCommand", typeof(NetworkSetupRibbonTab));

        /// <summary>Select all networks in folder ribbon command.</summary>
        public static readonly RoutedUICommand SelectAllNetworksInFolderCommand = new("Select All Networks In Folder", "SelectAllNetworksInFolderCommand", typeof(NetworkSetupRibbonTab));

        // Network Folder group
        /// <summary>New network folder ribbon command.</summary>
        public static RoutedCommand NetworkFolderNewCommand = new();

        /// <summary>Move networks to folder ribbon command.</summary>
        public static RoutedCommand NetworkMoveToCommand = new();

        // Output Reports group        
        /// <summary>Network settings summary report ribbon command.</summary>
        public static readonly RoutedUICommand NetworkSettingsSummaryCommand = new("_Network Settings", "NetworkSettingsSummaryCommand", typeof(NetworkSetupRibbonTab));

        /// <summary>Network data input summary report ribbon command.</summary>
        public static readonly RoutedUICommand NetworkInputSummaryCommand = new("Network Input _Data", "NetworkInputSummaryCommand", typeof(NetworkSetupRibbonTab));

        /// <summary>Network approach distances report ribbon command.</summary>
        public static readonly RoutedUICommand NetworkApproachDistancesCommand = new("_Approach Distances", "NetworkApproachDistancesCommand", typeof(NetworkSetupRibbonTab));

        /// <summary>Network movement and signal inputs report ribbon command.</summary>
        public static readonly RoutedUICommand NetworkMovementInputsCommand = new("_Movements && Signals", "NetworkMovementInputsCommand", typeof(NetworkSetupRibbonTab));

        /// <summary>Network CCG phase sequence report ribbon command.</summary>
        public static readonly RoutedUICommand NetworkCCGPhaseSequenceCommand = new("_CCG Phase Sequences", "NetworkCCGPhaseSequenceCommand", typeof(NetworkSetupRibbonTab));
        #endregion

        /// <summary>
        /// Beyond loading its markup, the constructor's only job is to hook the ribbon's commands
        /// into the window-level routing; the tab keeps no per-instance command state of its own.
        /// </summary>
        public NetworkSetupRibbonTab()
        {
            // Loads the tab's markup first, so the ribbon controls that point at the static
            // commands exist before the bindings that answer those commands are registered.
            InitializeComponent();
            // Registration happens here on every construction of the tab, because the binding
            // calls live in an instance method rather than a static constructor.
            CreateCommandBindings();
        }

        /// <summary>
        /// Registers every command as a class binding on the window types, not as instance bindings
        /// on this tab. A command that reaches a window without a binding for it is not handled
        /// there. Each command here is bound to MainWindow, and only NetworkLayoutCommand,
        /// NetworkConfigureCommand and MergeNetworksConfigureCommand are also bound to
        /// MimeviaMapsWindow.
        /// </summary>
        private void CreateCommandBindings()
        {
            // WPF keeps class bindings per window type, not per window instance, so each binding
            // applies to every window of that type, including windows created after this call. A
            // command executed anywhere inside such a window bubbles up until it reaches that
            // type's class handler.
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(NetworkProcessCommand, commandNetworkProcess_Executed, commandNetworkProcess_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(ProjectProcessAllNetworksCommand, commandProjectProcessAllNetworks_Executed, commandProjectProcessAllNetworks_CanExecute));
            // The layout command gets the same handler pair on both window types, so its enabled
            // state and its action do not depend on which of the two windows raised it.
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(NetworkLayoutCommand, commandNetworkLayout_Executed, commandNetworkLayout_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MimeviaMapsWindow), new CommandBinding(NetworkLayoutCommand, commandNetworkLayout_Executed, commandNetworkLayout_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(NetworkNewCommand, commandNetworkNew_Executed, commandNetworkNew_CanExecute));
            // The configure command follows the same pattern as layout, as does the merge command
            // below: one handler pair, registered once for each window type.
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(NetworkConfigureCommand, commandNetworkConfigure_Executed, commandNetworkConfigure_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MimeviaMapsWindow), new CommandBinding(NetworkConfigureCommand, commandNetworkConfigure_Executed, commandNetworkConfigure_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(MergeNetworksConfigureCommand, commandMergeNetworksConfigure_Executed, commandMergeNetworksConfigure_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MimeviaMapsWindow), new CommandBinding(MergeNetworksConfigureCommand, commandMergeNetworksConfigure_Executed, commandMergeNetworksConfigure_CanExecute));
            // The two sub-network commands are bound only on the main window type. A control in
            // the maps window that points at them would show as disabled, because a CanExecute
            // query that no binding answers counts as false.
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(SubNetworkConfigureCommand, commandSubNetworkConfigure_Executed, commandSubNetworkConfigure_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(SubNetworkWithSitesConfigureCommand, commandSubNetworkWithSitesConfigure_Executed, commandSubNetworkWithSitesConfigure_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(NetworkRotateCommand, commandNetworkRotate_Executed, commandNetworkRotate_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(NetworkCloneCommand, commandNetworkClone_Executed, commandNetworkClone_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(NetworkCloneWithSitesCommand, commandNetworkCloneWithSites_Executed, commandNetworkCloneWithSites_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(NetworkImportCommand, commandNetworkImport_Executed, commandNetworkImport_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(NetworkImportTemplateCommand, commandNetworkImportTemplate_Executed, commandNetworkImportTemplate_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(NetworkExportCommand, commandNetworkExport_Executed, commandNetworkExport_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(NetworkMoveUpCommand, commandNetworkMoveUp_Executed, commandNetworkMoveUp_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(NetworkMoveDownCommand, commandNetworkMoveDown_Executed, commandNetworkMoveDown_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(NetworkDeleteCommand, commandNetworkDelete_Executed, commandNetworkDelete_CanExecute));
            // These two folder commands, like the process-all command, are plain RoutedCommand
            // instances with no text or owner type. Their bindings behave the same way, but any
            // control using them must supply its own caption.
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(NetworkFolderNewCommand, commandNetworkFolderNew_Executed, commandNetworkFolderNew_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(NetworkMoveToCommand, commandNetworkMoveTo_Executed, commandNetworkMoveTo_CanExecute));
            // The five report commands are bound only on the main window type. Each has its own
            // CanExecute handler, so their enabled states are decided independently of one
            // another.
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(NetworkSettingsSummaryCommand, commandNetworkSettingsSummary_Executed, commandNetworkSettingsSummary_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(NetworkInputSummaryCommand, commandNetworkInputSummary_Executed, commandNetworkInputSummary_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(NetworkApproachDistancesCommand, commandNetworkApproachDistances_Executed, commandNetworkApproachDistances_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(NetworkMovementInputsCommand, commandNetworkMovementInputs_Executed, commandNetworkMovementInputs_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(NetworkCCGPhaseSequenceCommand, commandNetworkCCGPhaseSequence_Executed, commandNetworkCCGPhaseSequence_CanExecute));
            // This binding is registered last although its command is declared earlier. The order
            // does not matter for routing, because WPF matches each binding by its command.
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(SelectAllNetworksInFolderCommand, commandSelectAllNetworksInFolder_Executed, commandSelectAllNetworksInFolder_CanExecute));
        }

        /// <summary>
        /// Returns true when the caller may go ahead and false when the user declines. Example:
        /// with the option off, it returns true with no prompt; with the option on and no folders
        /// selected, it also returns true; with the option on and one or more folders selected, it
        /// returns whatever the prompt returns.
        /// </summary>
        private bool CheckAndConfirmFolderSelection()
        {
            // The option flag is tested first, so when the message is turned off the pane's folder
            // selection is never read. Any() stops at the first selected folder rather than
            // counting them all.
            if (UserSettingsManager.UserOptions.Show_all_output_reports_opening_message
                && MainWindow.NetworkProjectPane.SelectedNetworkFolders.Any())
            {
                // The prompt's answer is passed back unchanged, so a refusal there becomes a false
                // result for the caller.
                return PromptFolderSelectedConfirmationMessage();
            }

            // Reached when the option is off or no folder is selected, meaning there is nothing to
            // confirm.
            return true;
        }

        /// <summary>
        /// Creates a network from the model named in the user options and places it in whichever
        /// folder the project pane currently has open, so the new network's location follows the
        /// pane's state at the moment of the call.
        /// </summary>
        private void AddNewNetwork()
        {
            // The model is looked up by the signature stored in the user options, so a change to
            // that option affects every network added after it without needing any change here.
            Model model = SIResourceManager.GetModel(UserSettingsManager.UserOptions.Model_signature);
            // The network is added to the pane's current folder as read at call time, not to the
            // folder selection that CheckAndConfirmFolderSelection examines.
            Project.AddNewNetwork(model, MainWindow.NetworkProjectPane.CurrentFolder);
        }
    }
}
