/*
 * Declares the ribbon tab's routed UI commands as shared static fields, one per assignment setup
 * action. Each pairs display text, a command name and the owning type. Executing one only raises
 * routed Executed events that a CommandBinding must handle, so these fields carry no behaviour
 * themselves.
 */
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.TabItems;
using AlroVex.SI.UI.UserSettings;
using AlroVex.SI.Data;
using System.Windows;
using System.Windows.Input;

namespace AlroVex.SI.UI.Ribbon
{
    /// <summary>
    /// Interaction logic for AssignSetupRibbonTab.xaml
    /// </summary>
    public partial class AssignSetupRibbonTab : BaseSIRibbonTab
    {
        /// <summary>
        /// Being static readonly, each command object is created once per type and shared by every
        /// tab instance, so bindings and controls that reference the same field match by identity.
        /// </summary>
        public static readonly RoutedUICommand AssignSchemeNewCommand = new RoutedUICommand("New Assign Scheme", "AssignSchemeNew", typeof(AssignSetupRibbonTab));
        public static readonly RoutedUICommand TripMatrixForecastCommand = new RoutedUICommand("O-D Volumes Forecast", "TripMatrixForecast", typeof(AssignSetupRibbonTab));
        public static readonly RoutedUICommand ModifyAssignSchemeCommand = new RoutedUICommand("Modify Assign Scheme", "ModifyAssignScheme", typeof(AssignSetupRibbonTab));
        public static readonly RoutedUICommand AssignNetworkLayoutCommand = new RoutedUICommand("Assign Network Layout", "AssignNetworkLayout", typeof(AssignSetupRibbonTab));
        public static readonly RoutedUICommand AssignNetworkOutputsCommand = new RoutedUICommand("Assign Network Outputs", "AssignNetworkOutputs", typeof(AssignSetupRibbonTab));
        public static readonly RoutedUICommand DesireLinesCommand = new RoutedUICommand("Desire Lines", "DesireLines", typeof(AssignSetupRibbonTab));
        public static readonly RoutedUICommand GATripDisplayCommand = new RoutedUICommand("GA Trip Display", "GATripDisplay", typeof(AssignSetupRibbonTab));
        /// <summary>
        /// The name string here is InputFixedPathsDisplay rather than the field's name, so anything
        /// that looks the command up by Name must use that string.
        /// </summary>
        public static readonly RoutedUICommand FixedPathsDisplayCommand = new RoutedUICommand("Input Fixed Paths Display", "InputFixedPathsDisplay", typeof(AssignSetupRibbonTab));
        public static readonly RoutedUICommand AssignNetworkInputSummaryCommand = new RoutedUICommand("Assign Network Input Summary", "AssignNetworkInputSummary", typeof(AssignSetupRibbonTab));
        public static readonly RoutedUICommand TripMatrixCommand = new RoutedUICommand("O-D Volumes", "TripMatrix", typeof(AssignSetupRibbonTab));
        public static readonly RoutedUICommand CloneWithoutAssignDataCommand = new RoutedUICommand("Clone Without Assign Data", "CloneWithoutAssignData", typeof(AssignSetupRibbonTab));
        /// <summary>
        /// The owner type argument records AssignSetupRibbonTab as the declaring type, as with
        /// every command above.
        /// </summary>
        public static readonly RoutedUICommand AssignExportNetworkFlowsCommand = new RoutedUICommand("Assign Export Network Flows", "AssignExportNetworkFlows", typeof(AssignSetupRibbonTab));
    }
}
