using AlroVex.SI.Resources;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Data;
using AlroVex.SI.UI.TabItems;
using AlroVex.SI.UI.UserSettings;
using AlroVex.SI.UI.Windows;
using AlroVex.SI.Utilities;
using static AlroVex.SI.UI.Classes.UserSettingsManager;

namespace AlroVex.SI.UI.Ribbon;

public partial class NetworkOutputRibbonTab : BaseSIRibbonTab
{
    public static RoutedCommand ApplicationOpenNetworkUserReportCommand = new RoutedCommand("OpenNetworkUserReport", typeof(NetworkOutputRibbonTab));
    public static readonly RoutedUICommand NetworkSummaryCommand = new();
    public static readonly RoutedUICommand NetworkDiagnosticsCommand = new();
    public static readonly RoutedUICommand NetworkGraphsCommand = new();
    public static RoutedCommand NetworkVariableRunCommand = new RoutedCommand("NetworkVariableRun", typeof(NetworkOutputRibbonTab));
    public static readonly RoutedUICommand NetworkSignalPhaseTimingsCommand = new();
    public static readonly RoutedUICommand NetworkSignalOffsetsCommand = new();
    public static readonly RoutedUICommand NetworkApproachDisplayCommand = new();
    public static readonly RoutedUICommand NetworkMovementDisplayCommand = new();
    public static readonly RoutedUICommand NetworkLaneDisplayCommand = new();
    public static readonly RoutedUICommand NetworkMidblockFlowsDisplayCommand = new();
    public static readonly RoutedUICommand NetworkLaneChangesCommand = new();
    public static readonly RoutedUICommand NetworkApproachLaneFlowsCommand = new();
    public static readonly RoutedUICommand NetworkFlowsDisplayCommand = new();
    public static readonly RoutedUICommand NetworkLaneUtilisationDisplayCommand = new();

    /// <summary>
    /// InitializeComponent runs before the bindings are registered because the CanExecute handler
    /// writes to ribbonButtonOpenNetworkUserReport, a XAML-named element that only exists after
    /// InitializeComponent.
    /// </summary>
    public NetworkOutputRibbonTab()
    {
        InitializeComponent();
        CreateCommandBindings();
    }

    /// Creates command bindings so that arbitrary controls (usually buttons)
    /// can be bound to particular commands.
    private void CreateCommandBindings()
    {
        // General commands
        CommandManager.RegisterClassCommandBinding(typeof(MainWindow),
            new CommandBinding(ApplicationOpenNetworkUserReportCommand,
                commandApplicationOpenNetworkUserReport_Executed,
                commandApplicationOpenNetworkUserReport_CanExecute));
        // Network-level output display commands
        CommandManager.RegisterClassCommandBinding(typeof(MainWindow),
            new CommandBinding(NetworkSummaryCommand, commandNetworkSummary_Executed, commandNetworkSummary_CanExecute));
        CommandManager.RegisterClassCommandBinding(typeof(MainWindow),
            new CommandBinding(NetworkDiagnosticsCommand, commandNetworkDiagnostics_Executed,
                commandNetworkDiagnostics_CanExecute));
        CommandManager.RegisterClassCommandBinding(typeof(MainWindow),
            new CommandBinding(NetworkGraphsCommand, commandNetworkGraphs_Executed, commandNetworkGraphs_CanExecute));
        CommandManager.RegisterClassCommandBinding(typeof(MainWindow),
            new CommandBinding(NetworkVariableRunCommand, commandNetworkVariableRun_Executed,
                commandNetworkVariableRun_CanExecute));
        CommandManager.RegisterClassCommandBinding(typeof(MainWindow),
            new CommandBinding(NetworkSignalPhaseTimingsCommand, commandNetworkSignalPhaseTimings_Executed,
                commandNetworkSignalPhaseTimings_CanExecute));
        CommandManager.RegisterClassCommandBinding(typeof(MainWindow),
            new CommandBinding(NetworkSignalOffsetsCommand, commandNetworkSignalOffsets_Executed,
                commandNetworkSignalOffsets_CanExecute));
        CommandManager.RegisterClassCommandBinding(typeof(MainWindow),
            new CommandBinding(NetworkApproachDisplayCommand, commandNetworkApproachDisplay_Executed,
                commandNetworkApproachDisplay_CanExecute));
        CommandManager.RegisterClassCommandBinding(typeof(MainWindow),
            new CommandBinding(NetworkMovementDisplayCommand, commandNetworkMovementDisplay_Executed,
                commandNetworkMovementDisplay_CanExecute));
        CommandManager.RegisterClassCommandBinding(typeof(MainWindow),
            new CommandBinding(NetworkLaneDisplayCommand, commandNetworkLaneDisplay_Executed,
                commandNetworkLaneDisplay_CanExecute));
        CommandManager.RegisterClassCommandBinding(typeof(MainWindow),
            new CommandBinding(NetworkMidblockFlowsDisplayCommand, commandNetworkMidblockFlowsDisplay_Executed,
                commandNetworkMidblockFlowsDisplay_CanExecute));
        CommandManager.RegisterClassCommandBinding(typeof(MainWindow),
            new CommandBinding(NetworkLaneChangesCommand, commandNetworkLaneChanges_Executed,
                commandNetworkLaneChanges_CanExecute));
        CommandManager.RegisterClassCommandBinding(typeof(MainWindow),
            new CommandBinding(NetworkApproachLaneFlowsCommand, commandNetworkApproachLaneFlows_Executed,
                commandNetworkApproachLaneFlows_CanExecute));
        CommandManager.RegisterClassCommandBinding(typeof(MainWindow),
            new CommandBinding(NetworkFlowsDisplayCommand, commandNetworkFlowsDisplay_Executed,
                commandNetworkFlowsDisplay_CanExecute));
        CommandManager.RegisterClassCommandBinding(typeof(MainWindow),
            new CommandBinding(NetworkLaneUtilisationDisplayCommand, commandNetworkLaneUtilisationDisplay_Executed,
                commandNetworkLaneUtilisationDisplay_CanExecute));
    }

    /// <summary>
    /// The caption is looked up with TryFindResource and cast with "as", so a missing or non-string
    /// resource gives a null caption instead of an exception.
    /// </summary>
    private void showErrorMessage(string msg) =>
        MessageBox.Show(msg, TryFindResource("msgboxtextOutputDataInconsistentCaption") as string, MessageBoxButton.OK, MessageBoxImage.Error);

    /// <summary>
    /// Evaluation short-circuits left to right: the result is true without any prompt when no
    /// network folder is selected or when the opening-message option is false. The confirmation
    /// prompt is shown only when both of those tests fail, and its answer decides the result.
    /// </summary>
    private bool CheckAndConfirmFolderSelection() =>
        !MainWindow.NetworkProjectPane.SelectedNetworkFolders.Any()
        || UserOptions.Show_all_output_reports_opening_message == false
        || PromptFolderSelectedConfirmationMessage();

    /// <summary>
    /// Opens the user report of the network for each chosen network template and display type:
    /// display type option 4 gives the network user report of option 4, any other option 2.
    /// </summary>
    private void OpenNetworkUserReport(TabGroup activeTabGroup, Options_UserReport[] displayTypes, int[] movementClasses, Network network)
    {
        // ToList takes a snapshot of the selected templates, so tabs created in the loop do not
        // enumerate the live observable collection.
        foreach (var template in UserReportTemplateManager.Instance.DataContainer.NetworkUserReportTemplateObservableCollection.Where(t => t.IsSelected).ToList())
        {
            foreach (var displayType in displayTypes)
            {
                // One call is made for each template and display type pair. For example, two
                // selected templates with display options 4 and 101 give four calls, passing 4, 2,
                // 4, 2.
                var reportTabItem = TabItemsManager.ShowOrCreate<UserReportTabItem>(template, displayType.Option == 4 ? 4 : 2, network, Project, -3, activeTabGroup);
                // Networks is assigned before UpdateHeader and CreateReport, so the header and the
                // report are both built for this single network.
                reportTabItem.Networks = new[] { network };
                reportTabItem.UpdateHeader();
                reportTabItem.CreateReport();
            }
        }
    }

    private void commandApplicationOpenNetworkUserReport_CanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
        // The command is enabled only when all of these hold: the licence check passes, a project
        // with networks is open, and SelectedNetworks is non-null. At least one selected network
        // must have compatible input and network output, and every selected network must have
        // sites and a non-vehicle type. An empty selection fails the Any test. Selecting two
        // networks with sites where only one has output still enables the command.
        var isCanExecute = CheckLicence()
                                               && Project is not null && Project.HasNetworks
                                               && MainWindow.NetworkProjectPane.SelectedNetworks is { } selectedNetworks
                                               && selectedNetworks.Any(n => n.IsInputDataCompatible
                                                                            && n.HasNetworkOutput)
                                               && selectedNetworks.All(n => n.NetworkSites.Count > 0
                                                                            && n.NetworkType.NotVehicle());

        e.CanExecute = isCanExecute;
        // The ribbon button's IsEnabled is set directly from the same result, alongside
        // e.CanExecute.
        ribbonButtonOpenNetworkUserReport.IsEnabled = e.CanExecute;
    }

    private void commandApplicationOpenNetworkUserReport_Executed(object sender, ExecutedRoutedEventArgs e)
    {
        // This query and the next are deferred. Each Any, All, First or ToArray re-runs the filter
        // against the current selection, including the enumeration inside the OpenReports lambda.
        var selectedDisplayTypes =
            SortedNetworkUserReportDisplayTypeOptions.Where(d => d.IsSelected);

        // Unlike CanExecute, which needs only one network with output, this filter keeps only
        // networks meeting all four conditions. Selected networks without output or with
        // incompatible input are skipped without a message.
        var selectedNetworks =
            MainWindow.NetworkProjectPane.SelectedNetworks.Where(n =>
                n.HasNetworkOutput &&
                n.NetworkSites.Count > 0 &&
                n.NetworkType.NotVehicle() &&
                n.IsInputDataCompatible);

        // With no display type ticked, the drop-down is opened instead so one can be chosen, and
        // nothing else happens on this execution.
        if (!selectedDisplayTypes.Any())
        {
            On_NetworkUserReportDropDownOpen(ribbonButtonOpenNetworkUserReport, null);
            return;
        }

        // All over an empty sequence is true, so with no selected templates this is also true and
        // the version check below is skipped.
        var onlyIncludedTemplates =
            UserReportTemplateManager.Instance.DataContainer.NetworkUserReportTemplateObservableCollection
                .Where(t => t.IsSelected)
                .All(t => t.UserReportCreationOption == 0);

        // Every remaining network's GeneratedByVersion must equal that of the first. For example,
        // versions A, A, B fail and show the error. If no network passes the filter, All returns
        // true without calling First, so no exception is raised.
        if (!onlyIncludedTemplates && !selectedNetworks.All(n => n.NetworkOutput.GeneratedByVersion == selectedNetworks.First().NetworkOutput.GeneratedByVersion))
        {
            showErrorMessage(TryFindResource("reportInconsistentOutputVersionsMessage") as string);
            return;
        }

        // The folder confirmation comes after all validation, so the prompt appears only when
        // reports would otherwise open. Declining stops here.
        if (!CheckAndConfirmFolderSelection())
            return;

        // The active tab group is captured before OpenReports so that every report tab goes into
        // the group that was active when the command ran.
        var activeTabGroup = TabItemsManager.Tabmanager.ActiveTabGroup;

        TabItemsManager.OpenReports(() =>
        {
            // The display types are materialised once, so the option test below and every
            // OpenNetworkUserReport call share the same array.
            Options_UserReport[] selectedReportDisplayTypes = selectedDisplayTypes.ToArray();

            // Reports open only if at least one selected display type has an option below 200 or above
            // 300. If every selected option lies within 200 to 300, nothing opens at all.
            if (selectedReportDisplayTypes.Any(d => d.Option < 200 || d.Option > 300))
                foreach (var network in selectedNetworks)
                    if (network.HasNetworkOutput)
                        OpenNetworkUserReport(activeTabGroup,
                            selectedReportDisplayTypes,
                            network.IncludedMCClassesWithAllMC.ToArray(),
                            network);
        });
    }
}
