/*
 * Handles the WPF routed commands that open network, assignment and route input dialogs, plus
 * small helpers for message boxes and for building dialogs from enum ids. Each Executed handler
 * unpacks its command parameter, which is either a strongly typed (id, target) tuple or an
 * (object, object) tuple. It then checks the target and hands the id and target to
 * ShowNetworkInputDialog, ShowAssignInputDialog or ShowRouteInputDialog. The network and route
 * CanExecute handlers enable commands only after a licence check, an input-compatibility check and
 * a site-count check. The Create factories turn an id into a new dialog instance, or null when the
 * id is not handled.
 */
using System;
using System.Collections.Concurrent;
using System.Reflection;
using System.Runtime;
using System.Security.AccessControl;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Microsoft.Win32;
using AlroVex.SI.Data;
using AlroVex.SI.Mapping;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Windows.AssignWindows;
using AlroVex.SI.UI.Windows.NetworkWindows;

namespace AlroVex.SI.UI.Windows {
    public partial class MainWindow {
        /// <summary>
        /// If the parameter matches neither tuple shape, network stays null and nothing opens. In
        /// the typed form the id is taken as given, even Unknown. In the object form the id is only
        /// read when Item2 is a Network.
        /// </summary>
        private void commandNetworkInputDialogs_Executed(object sender, ExecutedRoutedEventArgs e) {
            enumNetworkInputDialogs dialog_id = enumNetworkInputDialogs.Unknown;
            Network network = null;
            object parameter = e.Parameter;
            if (parameter is ValueTuple<enumNetworkInputDialogs, Network> typed_parameter) {
                dialog_id = typed_parameter.Item1;
                network = typed_parameter.Item2;
            }
            else if (parameter is ValueTuple<object, object> object_parameter) {
                network = object_parameter.Item2 as Network;
                if (network != null) {
                    // Item1 is checked before the cast so that an integer with no matching member,
                    // such as a boxed int 999, drops the command instead of producing an undefined
                    // id. Enum.IsDefined accepts only the enum type or its underlying integer
                    // type, and throws for other types or null.
                    if (!Enum.IsDefined(typeof(enumNetworkInputDialogs), object_parameter.Item1)) {
                        return;
                    }
                    dialog_id = (enumNetworkInputDialogs)object_parameter.Item1;
                }
            }

            // Compatibility is checked again here, so a parameter that passes unpacking but refers
            // to an incompatible network opens nothing.
            if (network != null && network.IsInputDataCompatible) {
                ShowNetworkInputDialog(network, dialog_id);
            }
        }

        /// <summary>
        /// The assign command is always enabled; a null or incompatible network is only filtered
        /// out inside the Executed handler, which then does nothing.
        /// </summary>
        private void commandAssignInputDialogs_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
            e.CanExecute = true;
        }

        /// <summary>
        /// Uses the same unpacking and validation rules as the network handler, but with the
        /// assignment dialog enum.
        /// </summary>
        private void commandAssignInputDialogs_Executed(object sender, ExecutedRoutedEventArgs e) {
            enumAssignInputDialogs dialog_id = enumAssignInputDialogs.Unknown;
            Network network = null;
            object parameter = e.Parameter;
            if (parameter is ValueTuple<enumAssignInputDialogs, Network> typed_parameter) {
                dialog_id = typed_parameter.Item1;
                network = typed_parameter.Item2;
            }
            else if (parameter is ValueTuple<object, object> object_parameter) {
                network = object_parameter.Item2 as Network;
                if (network != null) {
                    if (!Enum.IsDefined(typeof(enumAssignInputDialogs), object_parameter.Item1)) {
                        return;
                    }
                    dialog_id = (enumAssignInputDialogs)object_parameter.Item1;
                }
            }

            if (network != null && network.IsInputDataCompatible) {
                ShowAssignInputDialog(network, dialog_id);
            }
        }

        /// <summary>
        /// Only the target is extracted and the dialog id is ignored, so every network dialog
        /// shares one enable rule. With the typed tuple, a null Network in Item2 disables the
        /// command.
        /// </summary>
        private void commandNetworkInputDialogs_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
            Network network = null;
            object parameter = e.Parameter;
            if (parameter is ValueTuple<enumNetworkInputDialogs, Network> typed_parameter) {
                network = typed_parameter.Item2;
            }
            else if (parameter is ValueTuple<object, object> object_parameter) {
                network = object_parameter.Item2 as Network;
            }

            // enable commands based on CheckLicence() method, input compatibility and site count
            e.CanExecute = network != null && CheckLicence() && network.IsInputDataCompatible && ai.IsWithinSiteLimit(network.NetworkSites.Count, true);
        }

        /// <summary>
        /// Follows the network handler's pattern, but the route must also belong to a network,
        /// because the compatibility check is read from route.Network.
        /// </summary>
        private void commandRouteInputDialogs_Executed(object sender, ExecutedRoutedEventArgs e) {
            enumRouteInputDialogs dialog_id = enumRouteInputDialogs.Unknown;
            Route route = null;
            object parameter = e.Parameter;
            if (parameter is ValueTuple<enumRouteInputDialogs, Route> typed_parameter) {
                route = typed_parameter.Item2;
                dialog_id = typed_parameter.Item1;
            }
            else if (parameter is ValueTuple<object, object> object_parameter) {
                route = object_parameter.Item2 as Route;
                if (route != null) {
                    if (!Enum.IsDefined(typeof(enumRouteInputDialogs), object_parameter.Item1)) {
                        return;
                    }
                    dialog_id = (enumRouteInputDialogs)object_parameter.Item1;
                }
            }

            // The route.Network null check comes first so that the IsInputDataCompatible access
            // cannot dereference null.
            if (route != null && route.Network != null && route.Network.IsInputDataCompatible) {
                ShowRouteInputDialog(route, dialog_id);
            }
        }

        /// <summary>
        /// The &amp;&amp; chain short-circuits in order: null checks come first, then CheckLicence,
        /// so the licence is only checked once a route with a network exists. The site count is
        /// taken from the whole network the route belongs to.
        /// </summary>
        private void commandRouteInputDialogs_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
            Route route = null;
            object parameter = e.Parameter;
            if (parameter is ValueTuple<enumRouteInputDialogs, Route> typed_parameter) {
                route = typed_parameter.Item2;
            }
            else if (parameter is ValueTuple<object, object> object_parameter) {
                route = object_parameter.Item2 as Route;
            }

            // enable commands based on CheckLicence() method, input compatibility and site count
            e.CanExecute = route != null && route.Network != null && CheckLicence() && route.Network.IsInputDataCompatible && ai.IsWithinSiteLimit(route.Network.NetworkSites.Count, true);
        }

        /// <summary>
        /// The msg argument is a resource key, not literal text. If the key is missing,
        /// TryFindResource returns null and the dialog gets null. Only the Yes and No buttons are
        /// shown.
        /// </summary>
        private GeneralPurposeModelDialog.DlgResults showConfirmMessage(string msg, out bool showMsg) {
            DoNotShowAgainMsgDialog d = new(Application.Current.TryFindResource(msg) as string) {
                Owner = this,
                ShowCancelButton = false,
                ShowApplyButton = false,
                ShowOKButton = false,
                ShowYesButton = true,
                ShowNoButton = true,
            };
            // ShowDialog blocks until the dialog closes, so ShowConfirmationMsg and ButtonClicked
            // are read after the user has answered.
            d.ShowDialog();
            showMsg = d.ShowConfirmationMsg;
            return d.ButtonClicked;
        }

        /// <summary>
        /// Unlike showConfirmMessage, msg here is the literal message; only the caption comes from
        /// a resource. The owner is Application.Current.MainWindow rather than this window.
        /// </summary>
        private void ShowWarningMessage(string msg) => MessageBox.Show(Application.Current.MainWindow, msg, TryFindResource("msgboxtextWarningCaption") as string, MessageBoxButton.OK, MessageBoxImage.Warning);

        private void ShowErrorMessage(string msg) => MessageBox.Show(Application.Current.MainWindow, msg, TryFindResource("msgboxtextErrorCaption") as string, MessageBoxButton.OK, MessageBoxImage.Error);

        /// <summary>
        /// Each call builds a new dialog instance. Unknown and any unlisted id fall to the discard
        /// arm and yield null, so callers must check for null before showing the result.
        /// </summary>
        private MasterSiteBasedDialog CreateInputDialog(enumInputDialogs dialog_id) => dialog_id switch {
            enumInputDialogs.IntersectionDialog => new IntersectionDialog(),
            enumInputDialogs.MovementDefinitionsDialog => new MovementDefinitionsDialog(),
            enumInputDialogs.GeometryDialog => new GeometryDialog(),
            enumInputDialogs.LaneMovementsDialog => new LaneMovementsDialog(),
            enumInputDialogs.VolumesDialog => new VolumesDialog(),
            enumInputDialogs.GapAcceptanceDialog => new GapAcceptanceDialog(),
            enumInputDialogs.RoundaboutsDialog => new RoundaboutsDialog(),
            enumInputDialogs.PedestrianMovementsDialog => new PedestrianMovementsDialog(),
            enumInputDialogs.PrioritiesDialog => new PrioritiesDialog(),
            enumInputDialogs.PhasingTimingDialog => new PhasingTimingDialog(),
            enumInputDialogs.DemandAndSensitivityAnalysisDialog => new DemandAndSensitivityAnalysisDialog(),
            enumInputDialogs.AdvancedModelSettingsDialog => new AdvancedModelSettingsDialog(),
            enumInputDialogs.SiteScenariosDialog => new SiteScenariosDialog(),
            enumInputDialogs.VehicleMovementDataDialog => new VehicleMovementDataDialog(),
            _ => null
        };

        /// <summary>
        /// Maps network ids to network-based dialogs, following the same null-for-unlisted rule.
        /// </summary>
        private MasterNetworkBasedDialog CreateNetworkInputDialog(enumNetworkInputDialogs dialog_id) => dialog_id switch {
            enumNetworkInputDialogs.NetworkDataDialog => new NetworkDataWindow(),
            enumNetworkInputDialogs.DefineCCGsDialog => new NetworkWindows.DefineCCGsDialog(),
            enumNetworkInputDialogs.PhasingTimingCCGDialog => new CommonControlPhasingTimingDialog(),
            enumNetworkInputDialogs.NetworkTimingDialog => new NetworkTimingDialog(),
            enumNetworkInputDialogs.NetworkDemandAndSensitivityAnalysisDialog => new NetworkDemandAndSensitivityAnalysisDialog(),
            enumNetworkInputDialogs.NetworkRouteOutputOptionsDialog => new NetworkRouteOutputOptionsDialog(),
            enumNetworkInputDialogs.NetworkConfigurationDialog => new NetworkConfigurationDialog(),
            enumNetworkInputDialogs.NetworkScenariosDialog => new NetworkScenarioDialog(),
            _ => null
        };

        /// <summary>
        /// Only two assignment ids produce a dialog; every other id, including Unknown, returns
        /// null.
        /// </summary>
        private MasterAssignBasedDialog CreateAssignInputDialog(enumAssignInputDialogs dialog_id) => dialog_id switch {
            enumAssignInputDialogs.AssignParametersDialog => new AssignmentParametersWindow(),
            enumAssignInputDialogs.AssignScenariosDialog => new AssignSchemeDemandDialog(),
            _ => null
        };

        /// <summary>
        /// This is the only factory that takes the target, because the interactive offsets case
        /// checks the route before building. The route is dereferenced only in that case, so a null
        /// route is fine for the other ids.
        /// </summary>
        private MasterRouteBasedDialog CreateRouteInputDialog(enumRouteInputDialogs dialog_id, Route route) {
            switch (dialog_id) {
                case enumRouteInputDialogs.RouteDataDialog: return new RouteDataWindow();
                case enumRouteInputDialogs.RouteInteractiveOffsetsDialog:
                    enumSIRouteSignalOffsetCalcCode code = route.GetSignalOffsetCalcCode();
                    // Any code other than the enum's default value blocks the dialog. A warning is
                    // shown instead, and null is returned so that no dialog is created.
                    if (code != default(enumSIRouteSignalOffsetCalcCode)) {
                        string msg = Route.SignalOffsetCalcCodeToString(code);
                        // The resource string is formatted with the route name as {0} and the
                        // code's text from SignalOffsetCalcCodeToString as {1}. The title comes
                        // from a separate resource.
                        MessageBox.Show(string.Format(Application.Current.TryFindResource("msgboxtextInteractiveOffsetsInvalidRoute") as string, route.Name, msg), Application.Current.TryFindResource("dialogTitleInteractiveOffsets") as string, MessageBoxButton.OK, MessageBoxImage.Warning);
                        return null;
                    }

                    return new RouteInteractiveOffsetsDialog();
                default: return null;
            }
        }

        /// <summary>
        /// Volume-store dialogs follow the same rule: one new instance per known id, and null
        /// otherwise.
        /// </summary>
        private MasterVolumeStoreBasedDialog CreateVolumeBinInputDialog(enumVolumeInputDialogs dialog_id) => dialog_id switch {
            enumVolumeInputDialogs.AssignBinDialog => new AssignBinDataDialog(),
            enumVolumeInputDialogs.ODVolumesDialog => new AssignODVolumeBinTripMatrixDialog2(),
            _ => null
        };
    }
}
