/*
 * Shows an "apply to" menu from a button and carries out the chosen scope when ApplyToCommand runs
 * on that menu with an enumSIApplyToModes parameter. Clicking the button opens ActionMenu with the
 * button as its PlacementTarget. A class-wide command binding on ContextMenu sends each execution
 * to OnApplyToCommand, which goes back through PlacementTarget to the button, takes the last
 * focused input of the enclosing MasterSiteBasedDialog, and reads that input's Text binding path
 * and data object. It then calls the matching apply method on that object. Some paths first ask
 * for confirmation under user options, cross-site modes may warn about units, and several modes
 * record the path and object in static dictionaries shared by all buttons.
 */
using AlroVex.GUIResources.Classes;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Resources;
using AlroVex.SI.UI.Windows;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// Button whose click opens its ActionMenu; the work for each menu choice is done statically in
    /// OnApplyToCommand, so an instance carries only ActionMenu and Target.
    /// </summary>
    public class ApplyToButton : Button
    {
        #region Properties

        /// <summary>
        /// Maps a binding path to the data object last applied for it in the AllSitesAllLegs mode;
        /// the indexer set replaces any earlier object for the same path, so each path holds at
        /// most one entry. Being static, the map is shared by every button and dialog and is not
        /// cleared in this class.
        /// </summary>
        public static Dictionary<string, object> list_AllSitesAllLegs = new Dictionary<string, object>();
        /// <summary>
        /// The same path-to-object map, written by the AllSitesAllLanes, AllPhasesAllSequences and
        /// AllMovementsAllSequences modes and by the pedestrian movement-id branch of the
        /// Intersection mode.
        /// </summary>
        public static Dictionary<string, object> list_AllSitesAllLanes = new Dictionary<string, object>();
        /// <summary>
        /// The same path-to-object map, written by the AllSequencesAllSites and SitesOnly modes, in
        /// both cases even when no apply method is called.
        /// </summary>
        public static Dictionary<string, object> list_AllSites = new Dictionary<string, object>();

        /// <summary>
        /// Menu that OnClick opens with this button as its PlacementTarget; OnApplyToCommand relies
        /// on that PlacementTarget to find the button again.
        /// </summary>
        public static readonly DependencyProperty ActionMenuProperty = DependencyProperty.Register("ActionMenu", typeof(ContextMenu), typeof(ApplyToButton), new UIPropertyMetadata(null));

        /// <summary>
        /// Control whose bound value is applied. OnApplyToCommand overwrites it on every execution
        /// with the dialog's PreviousFocusedControl before using it, so a value set in XAML or by
        /// binding is replaced there.
        /// </summary>
        public static readonly DependencyProperty TargetProperty = DependencyProperty.Register("Target", typeof(Control), typeof(ApplyToButton), new UIPropertyMetadata(null));

        /// <summary>
        /// Created once by InitializeCommands from the static constructor and exposed read-only
        /// through ApplyToCommand.
        /// </summary>
        static RoutedCommand _applyToCommand;

        public static readonly RoutedEvent ApplyToEvent =
                                         EventManager.RegisterRoutedEvent("ApplyTo",
                                         RoutingStrategy.Bubble,
                                         typeof(RoutedEventHandler),
                                         typeof(ApplyToButton));

        /// <summary>
        /// Returns the _applyToCommand
        /// </summary>
        public static RoutedCommand ApplyToCommand { get => _applyToCommand; }

        /// <summary>
        /// CLR wrapper over ActionMenuProperty; reads and writes go through the dependency
        /// property, so styles and bindings on ActionMenu take effect.
        /// </summary>
        public ContextMenu ActionMenu
        {
            get { return (ContextMenu)GetValue(ActionMenuProperty); }
            set { SetValue(ActionMenuProperty, value); }
        }

        /// <summary>
        /// CLR wrapper over TargetProperty; OnApplyToCommand stores the resolved control through
        /// this setter before reading its binding, and CheckUnits reads it back.
        /// </summary>
        public Control Target
        {
            get { return (Control)GetValue(TargetProperty); }
            set { SetValue(TargetProperty, value); }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Runs once per application domain before the type is first used, so the default style key
        /// and the class command binding are set up a single time for all instances.
        /// </summary>
        static ApplyToButton()
        {
            // Makes WPF look up the default style keyed by ApplyToButton rather than Button, so
            // the control takes its look from a style defined for this type.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ApplyToButton), new FrameworkPropertyMetadata(typeof(ApplyToButton)));

            // Creates the command and its class-level binding once, for every instance.
            InitializeCommands();
        }

        /// <summary>
        /// Initializes the apply to command handler and sets the bindings for the command. 
        /// </summary>
        private static void InitializeCommands()
        {
            // The name and owner type ApplyToButton identify the command; no input gestures are
            // given, so it runs only when something executes it explicitly, such as a menu item's
            // Command.
            _applyToCommand = new RoutedCommand("ApplyToCommand", typeof(ApplyToButton));

            // Registered on the ContextMenu type because the command is executed from inside the
            // opened menu; every ContextMenu in the application therefore gets this binding, and
            // OnApplyToCommand returns early for menus not placed on an ApplyToButton.
            CommandManager.RegisterClassCommandBinding(typeof(ContextMenu),
                new CommandBinding(_applyToCommand, OnApplyToCommand));
        }

        /// <summary>
        /// Returns the nearest MasterPopupDialog or MasterSiteBasedDialog at or above the given
        /// element in the visual tree, or null when the root is reached without finding one.
        /// Callers test or cast the result with is/as, so null or the other dialog kind yields no
        /// owner or no target there.
        /// </summary>
        private static object GetParentDialog(DependencyObject visual)
        {
            DependencyObject parent = visual;

            // The start element is tested first so a dialog passed in is returned as itself.
            if (visual is MasterPopupDialog || visual is MasterSiteBasedDialog)
                return visual;

            // A do-while is used because the start element has already been tested; the climb
            // stops at the first dialog of either kind or when GetParent returns null at the root.
            do
            {
                parent = VisualTreeHelper.GetParent(parent);
            } while (parent != null && !(parent is MasterPopupDialog || parent is MasterSiteBasedDialog));

            return parent;
        }

        /// <summary>
        /// Shows a yes/no confirmation whose text is the application resource keyed by msg, owned
        /// by the enclosing dialog when there is one, and blocks until it closes. It returns false
        /// only when NO was clicked; any other result counts as consent. showMsg receives the
        /// dialog's ShowConfirmationMsg so the caller can store whether to ask again.
        /// </summary>
        private static bool showConfirmMessage(string msg, object control, out bool showMsg)
        {
            // The key is resolved with TryFindResource, so an unknown key gives a null message
            // text rather than an exception.
            DoNotShowAgainMsgDialog confirm = new DoNotShowAgainMsgDialog(Application.Current.TryFindResource(msg) as string);

            object parent = GetParentDialog(control as DependencyObject);
            // Setting Owner ties the confirmation to the dialog the button sits in; with no
            // enclosing dialog Owner stays unset.
            if (parent is MasterPopupDialog)
                confirm.Owner = parent as MasterPopupDialog;
            else if (parent is MasterSiteBasedDialog)
                confirm.Owner = parent as MasterSiteBasedDialog;

            // ShowDialog is modal, so the answer read below is final and the rest of
            // OnApplyToCommand waits until the user responds.
            confirm.ShowDialog();
            // Read after the dialog closes; this is the value callers store as the option that
            // decides whether to ask next time.
            showMsg = confirm.ShowConfirmationMsg;
  
            GeneralPurposeModelDialog.DlgResults choice = confirm.ButtonClicked;

            // Only an explicit NO declines; the consent path also sets DialogEdited on the owner
            // taken as a MasterSiteBasedDialog before returning true.
            if (choice == GeneralPurposeModelDialog.DlgResults.NO)
                return false;
            else
            {
                (confirm.Owner as MasterSiteBasedDialog).DialogEdited = true;
                return true;
            }
        }

        /// <summary>
        /// Shows an information notice titled Unit Conflict with only an OK button; nothing is
        /// returned because the user can only acknowledge it. Its do-not-show-again choice is
        /// written straight to Show_unit_conflict_message, the option CheckUnits reads before
        /// calling here.
        /// </summary>
        private static void showUnitMessage(object control, out bool showMsg)
        {
            DoNotShowAgainMsgDialog confirm = new DoNotShowAgainMsgDialog(Application.Current.TryFindResource("messageNoUniversalUnit") as string);

            object parent = GetParentDialog(control as DependencyObject);
            if (parent is MasterPopupDialog)
                confirm.Owner = parent as MasterPopupDialog;
            else if (parent is MasterSiteBasedDialog)
                confirm.Owner = parent as MasterSiteBasedDialog;

            confirm.Title = "Unit Conflict";
            // Hiding Yes and No and showing OK turns the same DoNotShowAgainMsgDialog into a plain
            // notice; these settings have to be made before ShowDialog to affect what the user
            // sees.
            confirm.ShowNoButton = false;
            confirm.ShowYesButton = false;
            confirm.ShowOKButton = true;
            // Replaces the confirmation icon with the info icon loaded by pack URI from the
            // GUIResources assembly.
            confirm.iconConfirm.Source = SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Common/COMMON_Info 32.svg");

            confirm.ShowDialog();
            showMsg = confirm.ShowConfirmationMsg;
            // Unlike the confirmation paths, where the caller stores the flag, this method saves
            // the option itself.
            UI.Classes.UserSettingsManager.UserOptions.Show_unit_conflict_message = showMsg;
        }

        /// <summary>
        /// Warns about units only when the target is a ValidatedNumericBox whose numeric data item
        /// is not marked Universalmodel, and only while Show_unit_conflict_message is true; for any
        /// other kind of target it does nothing. Callers invoke it at most once per command, on the
        /// first other site whose model fails CanApplyAllTo.
        /// </summary>
        private static void CheckUnits(ApplyToButton control)
        {
            if (control.Target is ValidatedNumericBox)
            {
                // The box's own numeric data item is passed through
                // SIResourceManager.GetNumericDataItem to obtain the DataItem_numeric whose
                // Universalmodel flag is tested.
                AlroVex.SI.Resources.DataItem_numeric repDataItem = AlroVex.SI.Resources.SIResourceManager.GetNumericDataItem((control.Target as ValidatedNumericBox).GetNumericDataItem());
                // A null lookup result skips the warning.
                if (repDataItem != null)
                    if (!repDataItem.Universalmodel)
                        if (UI.Classes.UserSettingsManager.UserOptions.Show_unit_conflict_message)
                            showUnitMessage(control, out bool showMsg);
            }
        }

        /// <summary>
        /// Handles each execution of ApplyToCommand. It finds the button from the menu's
        /// PlacementTarget, resolves the target control and its data object, then dispatches on the
        /// mode in e.Parameter. It returns silently when the menu is not placed on an ApplyToButton
        /// or no control was previously focused, and it throws when the data object is null or the
        /// mode is unknown. After a mode is processed, the target control's value is written back
        /// to itself.
        /// </summary>
        private static void OnApplyToCommand(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The button is recovered through PlacementTarget, which OnClick sets before
                // opening the menu.
                ApplyToButton control = (sender as ContextMenu).PlacementTarget as ApplyToButton;

                // Menus placed on other elements also reach this handler through the class
                // binding; they stop here.
                if (control == null) return;

                // The target is taken from the enclosing MasterSiteBasedDialog's
                // PreviousFocusedControl, not from the Target binding, because opening the menu
                // moves focus away from the input field. Outside such a dialog there is no target.
                control.Target = (GetParentDialog(control) as MasterSiteBasedDialog)?.PreviousFocusedControl;

                // With no previously focused control there is nothing to apply, so the menu choice
                // does nothing.
                if (control.Target == null) return;

                // The Text binding path names the data item; it is compared with resource strings
                // to pick a confirmation and is used as the key in the static dictionaries. A
                // nested path such as A.B is used whole, as the single key "A.B".
                string Path = BindingOperations.GetBinding(control.Target, TextBox.TextProperty).Path.Path;

                // For a list-bound control the edited object is the current item of the
                // collection's default view, not the collection itself; otherwise it is the
                // DataContext. A control whose DataContext is a list of phases yields whichever
                // phase that view has as current.
                object target = control.Target.DataContext is IEnumerable ?
                    CollectionViewSource.GetDefaultView(control.Target.DataContext).CurrentItem :
                    control.Target.DataContext;

                // A collection view with no current item, or a control with no DataContext, ends
                // here with an exception instead of a silent return.
                if (target == null) throw new Exception("No binding target to Apply To");

                // e.Parameter has to be a boxed enumSIApplyToModes; unboxing a null parameter
                // throws NullReferenceException and one boxed as an unrelated type throws
                // InvalidCastException.
                switch ((enumSIApplyToModes)e.Parameter)
                {
                    case enumSIApplyToModes.ApproachLanes:
                    case enumSIApplyToModes.ExitLanes:
                        throw new Exception();
                    case enumSIApplyToModes.AllSitesAllFreeways:
                        break;
                    case enumSIApplyToModes.Intersection:
                        // Each mode acts only when the data object implements that mode's
                        // interface; otherwise the case simply breaks and nothing is applied,
                        // though the write-back after the switch still runs.
                        if (target is IApplyToIntersection)
                        {
                            // Lane utilisation, buses stopping, parking manoeuvres, free queue and
                            // movement id ask for confirmation while their user option is true.
                            // The value is applied only on consent, and the dialog's
                            // ShowConfirmationMsg then replaces the option whatever the answer.
                            // Example: the option is true and the user answers No with
                            // ShowConfirmationMsg false, so nothing is applied now, the option
                            // becomes false, and later choices apply at once without asking. With
                            // the option false the value is applied directly.
                            if (Path.Equals(SIResourceManager.GetStringResource("sensitivityparameter_lane_utilisation")))
                            {
                                if (UI.Classes.UserSettingsManager.UserOptions.Show_all_utilisation_ratios_100_confirmation)
                                {
                                    if (showConfirmMessage("msgboxtextUtilizationRatioIntAndAllSitesConfirmation", control, out bool showMsg))
                                        (target as IApplyToIntersection).ApplyToIntersection(Path);
                                    UI.Classes.UserSettingsManager.UserOptions.Show_all_utilisation_ratios_100_confirmation = showMsg;
                                }
                                else
                                    (target as IApplyToIntersection).ApplyToIntersection(Path);
                            }
                            else if (Path.Equals(SIResourceManager.GetStringResource("numericdataitem_buses_stopping_Check")))
                            {
                                if (UI.Classes.UserSettingsManager.UserOptions.Show_all_busses_stopping_zero_confirmation)
                                {
                                    if (showConfirmMessage("msgboxtextBusesStoppingIntAndAllSitesConfirmation", control, out bool showMsg))
                                        (target as IApplyToIntersection).ApplyToIntersection(Path);
                                    UI.Classes.UserSettingsManager.UserOptions.Show_all_busses_stopping_zero_confirmation = showMsg;
                                }
                                else
                                    (target as IApplyToIntersection).ApplyToIntersection(Path);
                            }
                            else if (Path.Equals(SIResourceManager.GetStringResource("numericdataitem_parking_manoeuvres_Check")))
                            {
                                if (UI.Classes.UserSettingsManager.UserOptions.Show_all_parking_manoeuvres_zero_confirmation)
                                {
                                    if (showConfirmMessage("msgboxtextParkingManoeuvresIntAndAllSitesConfirmation", control, out bool showMsg))
                                        (target as IApplyToIntersection).ApplyToIntersection(Path);
                                    UI.Classes.UserSettingsManager.UserOptions.Show_all_parking_manoeuvres_zero_confirmation = showMsg;
                                }
                                else
                                    (target as IApplyToIntersection).ApplyToIntersection(Path);
                            }
                            else if (Path.Equals(SIResourceManager.GetStringResource("numericdataitem_free_queue_left_Check")))
                            {
                                if (UI.Classes.UserSettingsManager.UserOptions.Show_all_free_queues_zero_confirmation)
                                {
                                    if (showConfirmMessage("msgboxtextFreeQueueIntAndAllSitesConfirmation", control, out bool showMsg))
                                        (target as IApplyToIntersection).ApplyToIntersection(Path);
                                    UI.Classes.UserSettingsManager.UserOptions.Show_all_free_queues_zero_confirmation = showMsg;
                                }
                                else
                                    (target as IApplyToIntersection).ApplyToIntersection(Path);
                            }
                            else if (Path.Equals(SIResourceManager.GetStringResource("numericdataitem_movementid_parameter")))
                            {
                                // Movement id is split by the target control's Name. A control
                                // named with the pedestrian movement-id resource gets the
                                // pedestrian message and option; any other control gets the
                                // vehicle ones.
                                if (control.Target.Name.Equals(SIResourceManager.GetStringResource("numericdataitem_pedmovementid_parameter")))
                                {
                                    if (UI.Classes.UserSettingsManager.UserOptions.Show_all_ped_movementid_reset_confirmation)
                                    {
                                        if (showConfirmMessage("msgboxtextPedMovementIdIntAndAllSitesConfirmation", control, out bool showMsg))
                                            (target as IApplyToIntersection).ApplyToIntersection(Path);
                                        UI.Classes.UserSettingsManager.UserOptions.Show_all_ped_movementid_reset_confirmation = showMsg;
                                    }
                                    else
                                    {
                                        (target as IApplyToIntersection).ApplyToIntersection(Path);
                                        list_AllSitesAllLanes[Path] = target;
                                    }
                                }
                                else
                                {
                                    if (UI.Classes.UserSettingsManager.UserOptions.Show_all_veh_movementid_reset_confirmation)
                                    {
                                        if (showConfirmMessage("msgboxtextMovementIdIntAndAllSitesConfirmation", control, out bool showMsg))
                                            (target as IApplyToIntersection).ApplyToIntersection(Path);
                                        UI.Classes.UserSettingsManager.UserOptions.Show_all_veh_movementid_reset_confirmation = showMsg;
                                    }
                                    else
                                        (target as IApplyToIntersection).ApplyToIntersection(Path);
                                }
                            }
                            else
                                (target as IApplyToIntersection).ApplyToIntersection(Path);
                        }
                        break;
                    // Leg mode uses the same four confirmed paths as Intersection but calls
                    // ApplyToLeg; movement id gets no confirmation here and is applied directly
                    // like any other path.
                    case enumSIApplyToModes.Leg:
                        if (target is IApplyToLeg)
                        {
                            if (Path.Equals(SIResourceManager.GetStringResource("sensitivityparameter_lane_utilisation")))
                            {
                                if (UI.Classes.UserSettingsManager.UserOptions.Show_all_utilisation_ratios_100_confirmation)
                                {
                                    if (showConfirmMessage("msgboxtextUtilizationRatioIntAndAllSitesConfirmation", control, out bool showMsg))
                                        (target as IApplyToLeg).ApplyToLeg(Path);
                                    UI.Classes.UserSettingsManager.UserOptions.Show_all_utilisation_ratios_100_confirmation = showMsg;
                                }
                                else
                                    (target as IApplyToLeg).ApplyToLeg(Path);
                            }
                            else if (Path.Equals(SIResourceManager.GetStringResource("numericdataitem_buses_stopping_Check")))
                            {
                                if (UI.Classes.UserSettingsManager.UserOptions.Show_all_busses_stopping_zero_confirmation)
                                {
                                    if (showConfirmMessage("msgboxtextBusesStoppingIntAndAllSitesConfirmation", control, out bool showMsg))
                                        (target as IApplyToLeg).ApplyToLeg(Path);
                                    UI.Classes.UserSettingsManager.UserOptions.Show_all_busses_stopping_zero_confirmation = showMsg;
                                }
                                else
                                    (target as IApplyToLeg).ApplyToLeg(Path);
                            }
                            else if (Path.Equals(SIResourceManager.GetStringResource("numericdataitem_parking_manoeuvres_Check")))
                            {
                                if (UI.Classes.UserSettingsManager.UserOptions.Show_all_parking_manoeuvres_zero_confirmation)
                                {
                                    if (showConfirmMessage("msgboxtextParkingManoeuvresIntAndAllSitesConfirmation", control, out bool showMsg))
                                        (target as IApplyToLeg).ApplyToLeg(Path);
                                    UI.Classes.UserSettingsManager.UserOptions.Show_all_parking_manoeuvres_zero_confirmation = showMsg;
                                }
                                else
                                    (target as IApplyToLeg).ApplyToLeg(Path);
                            }
                            else if (Path.Equals(SIResourceManager.GetStringResource("numericdataitem_free_queue_left_Check")))
                            {
                                if (UI.Classes.UserSettingsManager.UserOptions.Show_all_free_queues_zero_confirmation)
                                {
                                    if (showConfirmMessage("msgboxtextFreeQueueIntAndAllSitesConfirmation", control, out bool showMsg))
                                        (target as IApplyToLeg).ApplyToLeg(Path);
                                    UI.Classes.UserSettingsManager.UserOptions.Show_all_free_queues_zero_confirmation = showMsg;
                                }
                                else
                                    (target as IApplyToLeg).ApplyToLeg(Path);
                            }
                            else
                                (target as IApplyToLeg).ApplyToLeg(Path);
                        }
                        break;
                    // The five modes from Direction to Phase apply directly, with no confirmation
                    // and no entry in the static dictionaries.
                    case enumSIApplyToModes.Direction:
                        if (target is IApplyToDirection)
                            (target as IApplyToDirection).ApplyToDirection(Path);
                        break;
                    case enumSIApplyToModes.BothDirections:
                        // BothDirections requires IApplyToBothDirection itself; an object that
                        // implements only IApplyToDirection is skipped.
                        if (target is IApplyToBothDirection)
                            (target as IApplyToBothDirection).ApplyToBothDirection(Path);
                        break;
                    case enumSIApplyToModes.Freeway:
                        if (target is IApplyToFreeway)
                            (target as IApplyToFreeway).ApplyToFreeway(Path);
                        break;
                    case enumSIApplyToModes.Sequence:
                        if (target is IApplyToSequence)
                            (target as IApplyToSequence).ApplyToSequence(Path);
                        break;
                    case enumSIApplyToModes.Phase:
                        if (target is IApplyToPhase)
                            (target as IApplyToPhase).ApplyToPhase(Path);
                        break;
                    // Applies at intersection level and records the object under its path in
                    // list_AllSitesAllLegs, with no confirmation for any path.
                    case enumSIApplyToModes.AllSitesAllLegs:
                        if (target is IApplyToIntersection)
                        {
                            (target as IApplyToIntersection).ApplyToIntersection(Path);
                            list_AllSitesAllLegs[Path] = target;
                        }
                        break;
                    case enumSIApplyToModes.AllSitesAllLanes:
                        // Follows the same confirmation rules as the Intersection mode and
                        // additionally records the object in list_AllSitesAllLanes.
                        if (target is IApplyToIntersection)
                        {
                            if (Path.Equals(SIResourceManager.GetStringResource("sensitivityparameter_lane_utilisation")))
                            {
                                if (UI.Classes.UserSettingsManager.UserOptions.Show_all_utilisation_ratios_100_confirmation)
                                {
                                    if (showConfirmMessage("msgboxtextUtilizationRatioIntAndAllSitesConfirmation", control, out bool showMsg))
                                    {
                                        (target as IApplyToIntersection).ApplyToIntersection(Path);
                                        list_AllSitesAllLanes[Path] = target;
                                    }
                                    UI.Classes.UserSettingsManager.UserOptions.Show_all_utilisation_ratios_100_confirmation = showMsg;
                                }
                                else
                                {
                                    (target as IApplyToIntersection).ApplyToIntersection(Path);
                                    list_AllSitesAllLanes[Path] = target;
                                }
                            }
                            else if (Path.Equals(SIResourceManager.GetStringResource("numericdataitem_buses_stopping_Check")))
                            {
                                if (UI.Classes.UserSettingsManager.UserOptions.Show_all_busses_stopping_zero_confirmation)
                                {
                                    if (showConfirmMessage("msgboxtextBusesStoppingIntAndAllSitesConfirmation", control, out bool showMsg))
                                    {
                                        (target as IApplyToIntersection).ApplyToIntersection(Path);
                                        list_AllSitesAllLanes[Path] = target;
                                    }
                                    UI.Classes.UserSettingsManager.UserOptions.Show_all_busses_stopping_zero_confirmation = showMsg;
                                }
                                else
                                {
                                    (target as IApplyToIntersection).ApplyToIntersection(Path);
                                    list_AllSitesAllLanes[Path] = target;
                                }
                            }
                            else if (Path.Equals(SIResourceManager.GetStringResource("numericdataitem_parking_manoeuvres_Check")))
                            {
                                if (UI.Classes.UserSettingsManager.UserOptions.Show_all_parking_manoeuvres_zero_confirmation)
                                {
                                    if (showConfirmMessage("msgboxtextParkingManoeuvresIntAndAllSitesConfirmation", control, out bool showMsg))
                                    {
                                        (target as IApplyToIntersection).ApplyToIntersection(Path);
                                        list_AllSitesAllLanes[Path] = target;
                                    }
                                    UI.Classes.UserSettingsManager.UserOptions.Show_all_parking_manoeuvres_zero_confirmation = showMsg;
                                }
                                else
                                {
                                    (target as IApplyToIntersection).ApplyToIntersection(Path);
                                    list_AllSitesAllLanes[Path] = target;
                                }
                            }
                            else if (Path.Equals(SIResourceManager.GetStringResource("numericdataitem_free_queue_left_Check")))
                            {
                                if (UI.Classes.UserSettingsManager.UserOptions.Show_all_free_queues_zero_confirmation)
                                {
                                    if (showConfirmMessage("msgboxtextFreeQueueIntAndAllSitesConfirmation", control, out bool showMsg))
                                    {
                                        (target as IApplyToIntersection).ApplyToIntersection(Path);
                                        list_AllSitesAllLanes[Path] = target;
                                    }
                                    UI.Classes.UserSettingsManager.UserOptions.Show_all_free_queues_zero_confirmation = showMsg;
                                }
                                else
                                {
                                    (target as IApplyToIntersection).ApplyToIntersection(Path);
                                    list_AllSitesAllLanes[Path] = target;
                                }
                            }
                            else if (Path.Equals(SIResourceManager.GetStringResource("numericdataitem_movementid_parameter")))
                            {
                                if (control.Target.Name.Equals(SIResourceManager.GetStringResource("numericdataitem_pedmovementid_parameter")))
                                {
                                    if (UI.Classes.UserSettingsManager.UserOptions.Show_all_ped_movementid_reset_confirmation)
                                    {
                                        if (showConfirmMessage("msgboxtextPedMovementIdIntAndAllSitesConfirmation", control, out bool showMsg))
                                        {
                                            (target as IApplyToIntersection).ApplyToIntersection(Path);
                                            list_AllSitesAllLanes[Path] = target;
                                        }
                                        UI.Classes.UserSettingsManager.UserOptions.Show_all_ped_movementid_reset_confirmation = showMsg;
                                        list_AllSitesAllLanes[Path] = target;
                                    }
                                    else
                                        (target as IApplyToIntersection).ApplyToIntersection(Path);
                                }
                                else
                                {
                                    if (UI.Classes.UserSettingsManager.UserOptions.Show_all_veh_movementid_reset_confirmation)
                                    {
                                        if (showConfirmMessage("msgboxtextMovementIdIntAndAllSitesConfirmation", control, out bool showMsg))
                                        {
                                            (target as IApplyToIntersection).ApplyToIntersection(Path);
                                            list_AllSitesAllLanes[Path] = target;
                                        }
                                        UI.Classes.UserSettingsManager.UserOptions.Show_all_veh_movementid_reset_confirmation = showMsg;
                                    }
                                    else
                                        (target as IApplyToIntersection).ApplyToIntersection(Path);
                                    list_AllSitesAllLanes[Path] = target;
                                }
                            }
                            else
                            {
                                (target as IApplyToIntersection).ApplyToIntersection(Path);
                                list_AllSitesAllLanes[Path] = target;
                            }
                        }
                        break;
                    case enumSIApplyToModes.AllPhasesAllSequences:
                        if (target is IApplyToIntersection)
                        {
                            // Only a Phase target triggers the unit check. The scan covers the
                            // project's other sites that have the same Sitecontroltype, a
                            // different Site_id, and IsSignals or IsRoundaboutMetered. The first
                            // site whose model CanApplyAllTo rejects runs CheckUnits once. The
                            // apply and the record happen whether or not a warning is shown.
                            if (target is Phase)
                                foreach (Site i in (target as Phase).Sequence.Site.Project.AllSites.Where(i => i.Sitecontroltype == (target as Phase).Sequence.Site.Sitecontroltype && i.Site_id != (target as Phase).Sequence.Site.Site_id && (i.IsSignals || i.IsRoundaboutMetered)))
                                {
                                    if (!(target as Phase).Sequence.Site.Model.CanApplyAllTo(i.Model))
                                    {
                                        CheckUnits(control);
                                        // This break leaves only the foreach, not the switch case,
                                        // so at most one warning appears. With three matching
                                        // sites where the second fails, CheckUnits runs once, the
                                        // third is never tested, and ApplyToIntersection then runs
                                        // as usual.
                                        break;
                                    }
                                }
                            (target as IApplyToIntersection).ApplyToIntersection(Path);
                            list_AllSitesAllLanes[Path] = target;
                        }
                        break;
                    case enumSIApplyToModes.AllMovementsAllSequences:
                        // Applies and records with no confirmation and no unit check.
                        if (target is IApplyToIntersection)
                        {
                            (target as IApplyToIntersection).ApplyToIntersection(Path);
                            list_AllSitesAllLanes[Path] = target;
                        }
                        break;
                    case enumSIApplyToModes.AllSequencesAllSites:
                        // Scans every other site of the project, without the control-type and
                        // signals filter used for phases, and warns once on the first model that
                        // CanApplyAllTo rejects.
                        foreach (Site i in (target as Sequence).Site.Project.AllSites.Where(i => i.Site_id != (target as Sequence).Site.Site_id))
                        {
                            if (!(target as Sequence).Site.Model.CanApplyAllTo(i.Model))
                            {
                                CheckUnits(control);
                                // As above, break ends only the scan.
                                break;
                            }
                        }
                        // ApplyToSequence is called only when the object implements
                        // IAllSequencesAllSites; the dictionary entry below is written either way.
                        if (target is IAllSequencesAllSites)
                            (target as IApplyToSequence).ApplyToSequence(Path);
                        list_AllSites[Path] = target;
                        break;
                    case enumSIApplyToModes.SitesOnly:
                        // SitesOnly calls no apply method. For a Site, or for a Sitemodelparameter
                        // through its Site, it scans the project's other sites and warns once on
                        // the first model CanApplyAllTo rejects; it then records the object in
                        // list_AllSites. An object that matches neither branch is only recorded.
                        if (target is IAllSites)
                        {
                            if (target is Site)
                                foreach (Site i in (target as Site).Project.AllSites.Where(i => i.Site_id != (target as Site).Site_id))
                                {
                                    if (!(target as Site).Model.CanApplyAllTo(i.Model))
                                    {
                                        CheckUnits(control);
                                        // break ends only the scan, so the record below still
                                        // happens.
                                        break;
                                    }
                                }
                        }
                        else if (target is IAllSitesModelParameter)
                        {
                            if (target is Sitemodelparameter)
                                foreach (Site i in (target as Sitemodelparameter).Site.Project.AllSites.Where(i => i.Site_id != (target as Sitemodelparameter).Site.Site_id))
                                {
                                    if (!(target as Sitemodelparameter).Site.Model.CanApplyAllTo(i.Model))
                                    {
                                        CheckUnits(control);
                                        break;
                                    }
                                }
                        }
                        list_AllSites[Path] = target;
                        break;
                    default:
                        throw new Exception();
                }

                // After any handled mode, the target's current value is assigned back to itself
                // through the property that fits its control type, so the write goes through that
                // property's setter. The ValidatedNumericBox test comes before the TextBox test,
                // so such a box takes its own branch even if it would also match the TextBox test.
                if (control.Target is CheckBox)
                    ((System.Windows.Controls.Primitives.ToggleButton)control.Target).IsChecked = ((System.Windows.Controls.Primitives.ToggleButton)control.Target).IsChecked;
                else if (control.Target is ValidatedNumericBox)
                    ((ValidatedNumericBox)control.Target).Text = ((ValidatedNumericBox)control.Target).Text;
                else if (control.Target is System.Windows.Controls.ComboBox)
                    ((System.Windows.Controls.Primitives.Selector)control.Target).SelectedValue = ((System.Windows.Controls.Primitives.Selector)control.Target).SelectedValue;
                else if (control.Target is TextBox)
                    ((TextBox)control.Target).Text = ((TextBox)control.Target).Text;
            }
            catch (Exception)
            {
                throw;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// overrides onClick event
        /// </summary>
        protected override void OnClick()
        {
            // base.OnClick raises Click and runs any Command set on the button before the menu
            // opens.
            base.OnClick();
            // With no ActionMenu, the click does nothing beyond the base behaviour.
            switch (ActionMenu != null)
            {
                case true:
                    // PlacementTarget has to be set before opening, because it positions the menu
                    // at the button and because OnApplyToCommand finds the button through it.
                    ActionMenu.PlacementTarget = this;
                    ActionMenu.IsOpen = true;
                    break;
                case false:
                    return;
            }
        }

        #endregion
    }
}
