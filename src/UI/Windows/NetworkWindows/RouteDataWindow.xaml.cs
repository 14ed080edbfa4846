/*
 * Provides the dialog for editing one route's data: validation, accept and reject, and a
 * quick-input button that copies one setting from this route to other routes, movement classes or
 * networks. Setting Route caches its name and ID and collects the project's distinct route
 * categories. Validation runs the route ID rule, input errors and a blank-ID check, then may warn
 * about desired speeds and fixed assign paths. The quick-input button reads the binding path of
 * the control that last had focus, shows a QuickInputDialog and applies that property to the
 * chosen scope through interfaces on the control's data item. Networks it changes are gathered in
 * QuickInputAffectedNetworks, which DoAcceptChanges reprocesses and which both accept and reject
 * clear.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Extension;
using Selector = System.Windows.Controls.Primitives.Selector;

namespace AlroVex.SI.UI.Windows.NetworkWindows
{
    public partial class RouteDataWindow : MasterRouteBasedDialog
    {
        /// <summary>
        /// Name and ID as they were when Route was set or when an edited dialog was last accepted;
        /// DoRejectChanges writes them back to the route.
        /// </summary>
        private String _oldRouteName;
        private String _oldRouteID;
        /// <summary>
        /// Rebuilt each time Route is set: every non-empty category from every route in every
        /// network of the project, each kept once in first-seen order.
        /// </summary>
        private List<string> RouteCategoryList; //categories used by the project's routes

        public RouteDataWindow()
        {
            InitializeComponent();
        }

        #region Events
        /// <summary>
        /// Runs the base handling first, then refreshes the cached name and ID and rebuilds the
        /// category list for the new route; a null route leaves the old cache untouched.
        /// </summary>
        protected override void RoutePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.RoutePropertyChanged(args);
            if (Route is not null)
            {
                _oldRouteName = Route.Name;
                _oldRouteID = Route.RouteID;
                RouteCategoryList = new List<string>();
                // The query crosses all networks of the project, not only this route's network;
                // null or empty categories are filtered out here.
                foreach (Route r in from n in Route.Network.Project.AllNetworks from r in n.Routes where !string.IsNullOrEmpty(r.Category) select r)
                {
                    // Contains keeps repeats out, so routes sharing "A" add it once: categories
                    // "A", "B", "A" yield ["A", "B"].
                    if (RouteCategoryList.Contains(r.Category)) continue;
                    RouteCategoryList.Add(r.Category);
                }
            }
        }
        #endregion

        #region Data Validations
        /// <summary>
        /// Checks run in order and the first failure stops them: ValidateRouteid throwing, then any
        /// input error, then an empty ID, each returning false. The desired-speed warning and the
        /// assign-path warning never block; they return true.
        /// </summary>
        protected override bool DoValidateChanges()
        {
            // Route ID is not null or empty
            try
            {
                Route.ValidateRouteid();
            }
            catch (Exception ex)
            {
                // With only the OK button and the icon and checkbox hidden, this dialog shows the
                // exception message as a plain error box.
                DoNotShowAgainMsgDialog dlgMsg = new(ex.Message)
                {
                    ShowYesButton = false,
                    ShowNoButton = false,
                    ShowOKButton = true,
                    IconVisibility = Visibility.Collapsed
                };
                dlgMsg.checkboxDoNotShowAgain.Visibility = Visibility.Collapsed;
                dlgMsg.Title = Application.Current.TryFindResource("msgboxtextErrorCaption") as string;
                dlgMsg.Owner = this;
                dlgMsg.ShowDialog();
                return (false);
            }

            //validate input error
            if (HasInputError(this))
            {
                return (false);
            }

            // Only an empty string matches this comparison.
            if (Route.RouteID == "")
            {
                ShowErrorMessage("Blank Route ID is not allowed.");
                return (false);
            }

            //Desired Speed Validation
            if (checkDesiredSpeedBicycleMC() && DialogEdited)
            {
                ShowWarningMessage(TryFindResource("msgboxtextNetworkDataBicycleDesiredSpeedCaption") as string);
                return (true);
            }

            //validate assign-paths against routes
            if (FixedAssignPathsAndRoutesHelper.ValidateAndProcessAssignPathsAgainstRoutes(Route.Network, null))
            {
                ShowWarningMessage(TryFindResource("msgboxtextAssignFixedPathsWarning") as string);
            }

            return (true);
        }

        private void ShowErrorMessage(string msg)
        {
            MessageBox.Show(this,
                msg,
                TryFindResource("msgboxtextErrorCaption") as string,
                MessageBoxButton.OK,
                MessageBoxImage.Error);
        }

        private void ShowWarningMessage(string msg)
        {
            MessageBox.Show(this,
                msg,
                TryFindResource("msgboxtextWarningCaption") as string,
                MessageBoxButton.OK,
                MessageBoxImage.Warning);
        }

        /// <summary>
        /// Picks the route's included movement classes by RouteSummaryOption, then requires at
        /// least two with DesiredSpeedMethod 0, one of them MC_class 4. If so, it is true when the
        /// list selection is a Movement_class, or a Route_mc whose class is not 4. Example: classes
        /// 1, 2 and 4 all with method 0 and Route_mc class 1 selected gives true; selecting the
        /// class 4 Route_mc gives false.
        /// </summary>
        private bool checkDesiredSpeedBicycleMC()
        {
            IEnumerable<Route_mc> routeMCs = null;
            var curMC = listboxMC.SelectedItem as Movement_class;
            var route_mc = listboxMC.SelectedItem as Route_mc;
            switch (Route.RouteSummaryOption)
            {
                case 1:
                    routeMCs = Route.IncludedRouteMCs;
                    break;
                case 2:
                    routeMCs = Route.IncludedRouteMCs_OutputOptionApproach;
                    break;
                case 3:
                    routeMCs = Route.IncludedRouteMCs_OutputOptionSite;
                    break;
            }

            if (!routeMCs.Any(m => m.DesiredSpeedMethod == 0))
            {
                return false;
            }
            // A count of one fails here, so a lone class with method 0 never triggers the warning.
            if (routeMCs.Count(m => m.DesiredSpeedMethod == 0) < 2)
            {
                return false;
            }
            if (routeMCs.FirstOrDefault(m => m.MC_class == 4 && m.DesiredSpeedMethod == 0) == null)
            {
                return false;
            }
            if (curMC != null)
            {
                return true;
            }

            return route_mc != null && route_mc.MC_class != 4;
        }

        #endregion 

        #region Accept Reject
        /// <summary>
        /// Refreshing the cache first means a later reject restores the accepted name and ID, not
        /// those from when the dialog opened.
        /// </summary>
        protected override void DoAcceptChanges()
        {
            if (DialogEdited)
            {
                _oldRouteName = Route.Name;
                _oldRouteID = Route.RouteID;
            }

            base.DoAcceptChanges();
            // Quick input takes priority: when any network it touched has output, all such
            // networks are reprocessed together and the route's own network is not handled
            // separately.
            if (QuickInputAffectedNetworks.Any(n => n.HasNetworkOutput))
            {
                var mw = (MainWindow)Application.Current.MainWindow;
                var affectedNetworks = QuickInputAffectedNetworks.Where(n => n.HasNetworkOutput).ToList();
                mw.ProcessingEngine.ProcessAllNetworksByRoutesAndRoutes(mw, affectedNetworks);
                // Only networks whose SignalOffsetOption is 0 are notified of changed signal
                // offset data.
                foreach (var network in affectedNetworks.Where(n => n.SignalOffsetOption == 0))
                {
                    network.NotifyNetworkOutputSignalOffsetDataChanged();
                }
            }
            else if (Route.Network.HasNetworkOutput)
            {
                // Without quick-input changes, only the route's own network is reprocessed:
                // through ProcessNetworkByRoutes with a one-route array when the route is in the
                // multi-route summary, otherwise through ProcessRoute.
                var mw = (MainWindow)Application.Current.MainWindow;
                if (Route.IsIncludedInMultiRoutesSummary)
                {
                    mw.ProcessingEngine.ProcessNetworkByRoutes(mw, Route.Network, new Route[] {Route}, Route.Network.AssignScheme);
                }
                else
                {
                    mw.ProcessingEngine.ProcessRoute(mw, Route, Route.Network.AssignScheme);
                }

                // Offset data is re-announced only if this route takes part in the signal offset
                // calculation and the network's option is 0.
                if (Route.IsIncludedInSignalOffsetCal && Route.Network.SignalOffsetOption == 0)
                {
                    Route.Network.NotifyNetworkOutputSignalOffsetDataChanged();
                }
            }
            // Cleanup after apply
            QuickInputAffectedNetworks.Clear();
        }
        /// <summary>
        /// Writes the cached name and ID back before the base reject runs; if Route is null, only
        /// the base reject and the clearing happen.
        /// </summary>
        protected override void DoRejectChanges()
        {
            // Restore old names from cache if necessary
            if (Route != null)
            {
                Route.Name = _oldRouteName;
                Route.RouteID = _oldRouteID;
            }
            base.DoRejectChanges();
            // Cleanup in case user canceled previous apply
            QuickInputAffectedNetworks.Clear();
        }

        #endregion

        #region QuickInputs
        protected override void QuickInputTarget_GotFocus(object sender, RoutedEventArgs e)
        {
            base.QuickInputTarget_GotFocus(sender, e);
        }

        protected override void QuickInputTarget_LostFocus(object sender, RoutedEventArgs e)
        {
            base.QuickInputTarget_LostFocus(sender, e);
        }

        /// <summary>
        /// Quick input is enabled only when the previously focused control and this button sit in
        /// the same TabItem; with no previous control it is disabled.
        /// </summary>
        private void QuickInputButton_GotFocus(object sender, RoutedEventArgs e)
        {
            if (PreviousFocusedControl != null &&
                PreviousFocusedControl.FindAncestor<TabItem>() == (sender as Button).FindAncestor<TabItem>())
            {
                IsQuickInputEnabled = true;
            }
            else
            {
                IsQuickInputEnabled = false;
            }
        }

        /// <summary>
        /// Clearing the remembered control means a click that follows without refocusing a field
        /// returns at once in QuickInputButton_Click.
        /// </summary>
        private void QuickInputButton_LostFocus(object sender, RoutedEventArgs e)
        {
            IsQuickInputEnabled = false;
            PreviousFocusedControl = null;
        }

        protected override void PreviousFocusedControlPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.PreviousFocusedControlPropertyChanged(args);
            refreshQuickInputButton();
        }

        /// <summary>
        /// Looks up the same binding paths as QuickInputButton_Click for the same control kinds;
        /// the results are discarded.
        /// </summary>
        private void refreshQuickInputButton()
        {
            if (PreviousFocusedControl == null)
            {
                return;
            }

            // The type tests run in this order and the first match wins, which decides which
            // dependency property's binding is read.
            if (PreviousFocusedControl is CheckBox)
            {
                _ = BindingOperations.GetBinding(PreviousFocusedControl, ToggleButton.IsCheckedProperty).Path.Path;
            }
            else if (PreviousFocusedControl is ValidatedNumericBox)
            {
                _ = BindingOperations.GetBinding(PreviousFocusedControl, TextBox.TextProperty).Path.Path;
            }
            else if (PreviousFocusedControl is ComboBox)
            {
                _ = BindingOperations.GetBinding(PreviousFocusedControl, Selector.SelectedValueProperty).Path.Path;
            }
            else if (PreviousFocusedControl is TextBox)
            {
                _ = BindingOperations.GetBinding(PreviousFocusedControl, TextBox.TextProperty).Path.Path;
            }
            else if (PreviousFocusedControl is RadioButton)
            {
                _ = BindingOperations.GetBinding(PreviousFocusedControl, ToggleButton.IsCheckedProperty).Path.Path;
            }
        }

        /// <summary>
        /// Finds the bound property of the last focused control, shows the dialog that suits that
        /// property, applies the value to the chosen scope and records the networks that changed.
        /// </summary>
        private void QuickInputButton_Click(object sender, RoutedEventArgs e)
        {
            if (PreviousFocusedControl == null)
            {
                return;
            }

            var pend = "";
            var dataContext = PreviousFocusedControl.DataContext;
            // A collection data context means the control is bound to a list, so its default
            // view's current item is the object that holds the property; otherwise the data
            // context itself is used.
            var target = dataContext is not IEnumerable
                ? dataContext
                : CollectionViewSource.GetDefaultView(dataContext).CurrentItem;

            // pend becomes the binding path, used as the switch key below and as the property name
            // given to the Apply methods; if no control test matches, it stays empty, no case runs
            // and dlg stays null.
            if (PreviousFocusedControl is CheckBox)
            {
                pend = BindingOperations.GetBinding(PreviousFocusedControl, ToggleButton.IsCheckedProperty).Path.Path;
            }
            else if (PreviousFocusedControl is ValidatedNumericBox)
            {
                pend = BindingOperations.GetBinding(PreviousFocusedControl, TextBox.TextProperty).Path.Path;
            }
            else if (PreviousFocusedControl is ComboBox)
            {
                pend = BindingOperations.GetBinding(PreviousFocusedControl, Selector.SelectedValueProperty).Path.Path;
            }
            else if (PreviousFocusedControl is TextBox)
            {
                pend = BindingOperations.GetBinding(PreviousFocusedControl, TextBox.TextProperty).Path.Path;
            }
            else if (PreviousFocusedControl is RadioButton)
            {
                pend = BindingOperations.GetBinding(PreviousFocusedControl, ToggleButton.IsCheckedProperty).Path.Path;
            }

            QuickInputDialog dlg = null;
            IEnumerable<Network> networks = null;
            IEnumerable<Network> bicycleNetworks = null;
            object value;

            // Modal dialog for route-level settings; applySetting reads the TargetOption it leaves
            // behind.
            void showSettingDialog(string paraName, string message)
            {
                dlg = new QuickInputDialog
                {
                    TargetSetting = 17,
                    ParaName_ForDisplay = paraName,
                    Message = message
                };
                dlg.Owner = this;
                dlg.ShowDialog();
            }

            // Casts the bound object to the interface of the chosen scope. AllRoutes returns
            // nothing, so networks stays null; the network-wide scopes return the networks they
            // changed. Any other option applies nothing.
            void applySetting()
            {
                if (dlg.TargetOption == enumSIQuickInputTargetOptions.AllRoutes)
                    ((IAllRoutes)target).ApplyToAllRoutes(pend);
                else if (dlg.TargetOption == enumSIQuickInputTargetOptions.AllSelectedNetworksAllRoutes)
                    networks = ((IAllSelectedNetworksAllRoutes)target).ApplyToAllSelectedNetworksAllRoutes(pend);
                else if (dlg.TargetOption == enumSIQuickInputTargetOptions.AllNetworksAllRoutesCurrentFolder)
                    networks = ((IAllNetworksAllRoutesCurrentFolder)target).ApplyToAllNetworksAllRoutesCurrentFolder(pend);
                else if (dlg.TargetOption == enumSIQuickInputTargetOptions.AllNetworksAllRoutes)
                    networks = ((IAllNetworksAllRoutes)target).ApplyToAllNetworksAllRoutes(pend);
            }

            // Modal dialog for per-movement-class settings. When the list selection is a
            // Movement_class rather than a Route_mc, the current-class choice is hidden and all
            // classes are preselected, with a note.
            void showMCDialog(string paraName, string message)
            {
                dlg = new QuickInputDialog
                {
                    TargetSetting = 31,
                    ParaName_ForDisplay = paraName,
                    Message = message
                };
                if (listboxMC.SelectedItem is Movement_class)
                {
                    dlg.radioCurrentMC.Visibility = Visibility.Collapsed;
                    dlg.radioAllMCs.IsChecked = true;
                    dlg.Note = TryFindResource("dialogtextQuickInput_AllMCsSelected_RouteData") as String;
                }
                dlg.Owner = this;
                dlg.HasOwner = true;
                dlg.ShowDialog();
            }

            // Same scope dispatch as applySetting, plus the class scope; includeDesiredSpeedMethod
            // also copies DesiredSpeedMethod before the property itself.
            void applyMCSetting(bool includeDesiredSpeedMethod)
            {
                // Applies DesiredSpeedMethod first and then pend, returning the networks from the
                // first call; without the flag only pend is applied.
                IEnumerable<Network> applyTo(Func<string, IEnumerable<Network>> apply)
                {
                    if (!includeDesiredSpeedMethod)
                        return apply(pend);
                    var result = apply("DesiredSpeedMethod");
                    apply(pend);
                    return result;
                }

                if (dlg.TargetOption == enumSIQuickInputTargetOptions.AllRoutes)
                {
                    if (dlg.TargetMCOption == enumSIQuickInputTargetMCOptions.CurrentMC)
                    {
                        if (includeDesiredSpeedMethod)
                            ((IAllRoutesCurrentMC)target).ApplyToAllRoutesCurrentMC("DesiredSpeedMethod");
                        ((IAllRoutesCurrentMC)target).ApplyToAllRoutesCurrentMC(pend);
                    }
                    else if (dlg.TargetMCOption == enumSIQuickInputTargetMCOptions.AllMCs)
                    {
                        if (includeDesiredSpeedMethod)
                            ((IAllRoutesAllMCs)target).ApplyToAllRoutesAllMCs("DesiredSpeedMethod");
                        ((IAllRoutesAllMCs)target).ApplyToAllRoutesAllMCs(pend);
                        // bicycleNetworks is filled only for all-class scopes; it is the set later
                        // scanned for class 4 before the warning.
                        bicycleNetworks = new List<Network> { Route.Network };
                    }
                }
                else if (dlg.TargetOption == enumSIQuickInputTargetOptions.AllSelectedNetworksAllRoutes)
                {
                    if (dlg.TargetMCOption == enumSIQuickInputTargetMCOptions.CurrentMC)
                    {
                        networks = applyTo(((IAllSelectedNetworksAllRoutesCurrentMC)target).ApplyToAllSelectedNetworksAllRoutesCurrentMC);
                    }
                    else if (dlg.TargetMCOption == enumSIQuickInputTargetMCOptions.AllMCs)
                    {
                        networks = applyTo(((IAllSelectedNetworksAllRoutesAllMCs)target).ApplyToAllSelectedNetworksAllRoutesAllMCs);
                        bicycleNetworks = Route.Network.Project.CurrentSelectedNetworksExcludeFolders;
                    }
                }
                else if (dlg.TargetOption == enumSIQuickInputTargetOptions.AllNetworksAllRoutesCurrentFolder)
                {
                    if (dlg.TargetMCOption == enumSIQuickInputTargetMCOptions.CurrentMC)
                    {
                        networks = applyTo(((IAllNetworksAllRoutesCurrentFolderCurrentMC)target).ApplyToAllNetworksAllRoutesCurrentFolderCurrentMC);
                    }
                    else if (dlg.TargetMCOption == enumSIQuickInputTargetMCOptions.AllMCs)
                    {
                        networks = applyTo(((IAllNetworksAllRoutesCurrentFolderAllMCs)target).ApplyToAllNetworksAllRoutesCurrentFolderAllMCs);
                        bicycleNetworks = Route.Network.NetworkFolder.SortedNetworks;
                    }
                }
                else if (dlg.TargetOption == enumSIQuickInputTargetOptions.AllNetworksAllRoutes)
                {
                    if (dlg.TargetMCOption == enumSIQuickInputTargetMCOptions.CurrentMC)
                    {
                        networks = applyTo(((IAllNetworksAllRoutesCurrentMC)target).ApplyToAllNetworksAllRoutesCurrentMC);
                    }
                    else if (dlg.TargetMCOption == enumSIQuickInputTargetMCOptions.AllMCs)
                    {
                        networks = applyTo(((IAllNetworksAllRoutesAllMCs)target).ApplyToAllNetworksAllRoutesAllMCs);
                        bicycleNetworks = Route.Network.Project.SortedNetworks;
                    }
                }
            }

            // Each known binding path maps to a display name and to either the route-level or the
            // movement-class dialog; an unknown path leaves dlg null.
            switch (pend)
            {
                case "IsShortlaneQueueStorageRatioIncl":
                    showSettingDialog("Include Short Lanes in determining Queue Storage Ratio", TryFindResource("dialogtextQuickInput_ApplyCurrentSettingTo") as String);
                    applySetting();
                    break;
                case "Category":
                    showSettingDialog(TryFindResource("dialogtextRouteDataRouteCategory") as String, TryFindResource("dialogtextQuickInput_ApplyCurrentTextTo") as String);
                    applySetting();
                    break;
                case "LOSMethod":
                    showSettingDialog("Route Level of Service Method", TryFindResource("dialogtextQuickInput_ApplyCurrentSettingTo") as String);
                    applySetting();
                    break;
                case "LOSTarget":
                    showSettingDialog("Route Level of Service Target", TryFindResource("dialogtextQuickInput_ApplyCurrentSettingTo") as String);
                    applySetting();
                    break;
                case "DesiredSpeedMethod":
                    showMCDialog("Desired Speed", TryFindResource("dialogtextQuickInput_ApplyCurrentSettingTo") as String);
                    // The current value is read by reflection after the dialog closes and before
                    // applying; the class 4 check runs only for all classes and a value other than
                    // 1.
                    value = target.GetType().GetProperty(pend).GetValue(target, null);
                    applyMCSetting(false);
                    if (dlg.TargetMCOption == enumSIQuickInputTargetMCOptions.AllMCs && value != null && (int)value != 1)
                    {
                        checkQuickInputDesiredSpeedBicycleMC(bicycleNetworks);
                    }
                    break;
                case "DesiredSpeed":
                    showMCDialog("Desired Speed", TryFindResource("dialogtextQuickInput_ApplyCurrentSettingTo") as String);
                    // For DesiredSpeed the method is copied along with the speed, and the class 4
                    // check runs for any non-null value when all classes were chosen.
                    value = target.GetType().GetProperty(pend).GetValue(target, null);
                    applyMCSetting(true);
                    if (dlg.TargetMCOption == enumSIQuickInputTargetMCOptions.AllMCs && value != null)
                    {
                        checkQuickInputDesiredSpeedBicycleMC(bicycleNetworks);
                    }
                    break;
                case "LowerLimitOfSpeedEfficiency":
                    showMCDialog("Lower Limit of Speed Efficiency", TryFindResource("dialogtextQuickInput_ApplyCurrentValueTo") as String);
                    applyMCSetting(false);
                    break;
                case "RouteSummaryOption":
                    showSettingDialog("Route Summary", TryFindResource("dialogtextQuickInput_ApplyCurrentSettingTo") as String);
                    applySetting();
                    break;
                case "RouteSummaryMCClass":
                    showSettingDialog("Movement Class for Route Summary (Movements)", TryFindResource("dialogtextQuickInput_ApplyCurrentSettingTo") as String);
                    applySetting();
                    break;
                case "RouteDisplayOption":
                    showSettingDialog("Route Displays", TryFindResource("dialogtextQuickInput_ApplyCurrentSettingTo") as String);
                    applySetting();
                    break;
                case "RouteDisplayMCClass":
                    showSettingDialog("Movement Class for Route Displays (Movements)", TryFindResource("dialogtextQuickInput_ApplyCurrentSettingTo") as String);
                    applySetting();
                    break;
                case "Is_time_distance_reverse_included":
                    showSettingDialog("Include the Reverse Route", TryFindResource("dialogtextQuickInput_ApplyCurrentSettingTo") as String);
                    applySetting();
                    break;
                case "ShowSecondaryPlatoons":
                    showSettingDialog("Show Secondary Platoons", TryFindResource("dialogtextQuickInput_ApplyCurrentSettingTo") as String);
                    applySetting();
                    break;
                case "Time_distance_direction":
                    showSettingDialog("Main Route Direction", TryFindResource("dialogtextQuickInput_ApplyCurrentSettingTo") as String);
                    applySetting();
                    break;
            }

            // A null dlg means no case matched, so nothing was applied and nothing is recorded.
            if (dlg == null)
            {
                return;
            }

            // The AllRoutes scope changes only routes in the current network, so only that network
            // is recorded; other scopes record the networks their Apply call returned.
            if (dlg.TargetOption == enumSIQuickInputTargetOptions.AllRoutes)
            {
                QuickInputAffectedNetworks.Add(Route.Network);
                return;
            }

            if (networks == null)
            {
                return;
            }

            foreach (var network in networks)
            {
                QuickInputAffectedNetworks.Add(network);
            }
        }

        /// <summary>
        /// Scans every route of every given network and warns once if any route's included movement
        /// classes contain MC_class 4. The list follows RouteSummaryOption, falling back to
        /// IncludedRouteMCs for values other than 2 and 3. The break leaves only the inner loop;
        /// the remaining routes are still scanned.
        /// </summary>
        private void checkQuickInputDesiredSpeedBicycleMC(IEnumerable<Network> networks)
        {
            bool showWarming = false;
            foreach (var network in networks)
            {
                foreach (var route in network.Routes)
                {
                    IEnumerable<Route_mc> routeMCs = route.IncludedRouteMCs;
                    if (route.RouteSummaryOption == 2)
                    {
                        routeMCs = route.IncludedRouteMCs_OutputOptionApproach;
                    }
                    else if (route.RouteSummaryOption == 3)
                    {
                        routeMCs = route.IncludedRouteMCs_OutputOptionSite;
                    }

                    foreach (var routeMC in routeMCs)
                    {
                        if (routeMC.MC_class == 4)
                        {
                            showWarming = true;
                            break;
                        }
                    }
                }
            }

            if (showWarming)
            {
                ShowWarningMessage("The user-specified Desired Speed will also apply to the Bicycles Movement Class.");
            }
        }

        #endregion

        /// <summary>
        /// Generates IDs, lets the user review them in ChangeDuplicateIDsDialog and applies
        /// dlg.AllIDs only when ButtonClicked still holds its type's default value. UpdateTarget
        /// then re-reads the binding so the ID note's visibility matches the new IDs.
        /// </summary>
        private void UniqueIDButton_Click(object sender, RoutedEventArgs e)
        {
            Route.Network.Project.GenerateUniqueIDs(true);
            var dlg = new ChangeDuplicateIDsDialog(Route.Network.Project)
            {
                Owner = this,
                Title = "Unique IDs",
                IconVisibility = Visibility.Collapsed
            };
            dlg.ShowDialog();
            if (dlg.ButtonClicked == default)
            {
                Route.Network.Project.ChangeUniqueIDs(dlg.AllIDs);
            }

            textBlockRouteIDNote.GetBindingExpression(VisibilityProperty).UpdateTarget();
        }

        /// <summary>
        /// Marks the dialog edited only when an earlier selection was removed, so the first
        /// selection made while binding (RemovedItems empty) does not count; once true it stays
        /// true.
        /// </summary>
        private void cboLOSMethod_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!DialogEdited)
            {
                DialogEdited = e.RemovedItems.Count > 0;
            }
        }
        /// <summary>
        /// Same rule as the LOS method combo: only a change from an earlier selection marks the
        /// dialog edited.
        /// </summary>
        private void ComboBoxMC_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count > 0 && !DialogEdited)
            {
                DialogEdited = true;
            }
        }
        /// <summary>
        /// Binds the efficiency group to the route when a Movement_class is selected, or to the
        /// selected Route_mc. Setting null first forces the bindings to refresh even when the same
        /// object is set again; any other selection leaves the group unchanged.
        /// </summary>
        private void listboxMC_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var mc = listboxMC.SelectedItem as Movement_class;
            var route_MC = listboxMC.SelectedItem as Route_mc;
            if (mc != null)
            {
                efficiencyParametersGroupBox.DataContext = null;
                efficiencyParametersGroupBox.DataContext = Route;
            }
            else if (route_MC != null)
            {
                efficiencyParametersGroupBox.DataContext = null;
                efficiencyParametersGroupBox.DataContext = route_MC;
            }
        }
        /// <summary>
        /// Choosing index 1 while keyboard focus is inside the combo moves focus on to the next
        /// control.
        /// </summary>
        private void dataComboboxProgInput_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if ((sender as ComboBox).IsKeyboardFocusWithin && (sender as ComboBox).SelectedIndex == 1)
            {
                (sender as ComboBox).MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }
        }

        /// <summary>
        /// Resizes two columns of the template's rootGrid after load: the first takes the remaining
        /// width, the second is fixed at 5 pixels.
        /// </summary>
        private void dialog_Loaded(object sender, RoutedEventArgs e)
        {
            var root = (Grid) Template.FindName("rootGrid", this);
            root.ColumnDefinitions[0].Width = new(1, GridUnitType.Star);
            root.ColumnDefinitions[1].Width = new(5, GridUnitType.Pixel);
        }

        private void lbSuggestion_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void txtBoxCategory_KeyUp(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// Hidden rather than Collapsed keeps each tip's layout space when it is turned off, so
        /// nearby controls do not move.
        /// </summary>
        private void togglebuttontips1_Checked(object sender, RoutedEventArgs e)
        {
            dialogtips_bd1.Visibility = Visibility.Visible;
        }

        private void togglebuttontips1_Unchecked(object sender, RoutedEventArgs e)
        {
            dialogtips_bd1.Visibility = Visibility.Hidden;
        }
        private void togglebuttontips2_Checked(object sender, RoutedEventArgs e)
        {
            dialogtips_bd2.Visibility = Visibility.Visible;
        }

        private void togglebuttontips2_Unchecked(object sender, RoutedEventArgs e)
        {
            dialogtips_bd2.Visibility = Visibility.Hidden;
        }
        private void togglebuttontips_Checked(object sender, RoutedEventArgs e)
        {
            dialogtips_bd.Visibility = Visibility.Visible;
        }

        private void togglebuttontips_Unchecked(object sender, RoutedEventArgs e)
        {
            dialogtips_bd.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// The list handler reads neither argument, so passing null reuses it to rebind the
        /// efficiency group when the summary option changes.
        /// </summary>
        private void routeSummaryOption_Checked(object sender, RoutedEventArgs e)
        {
            listboxMC_SelectionChanged(sender, null);
        }
    }
}
