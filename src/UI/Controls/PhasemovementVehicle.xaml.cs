/*
 * A templated WPF control that adds two boolean dependency properties and a set of routed commands
 * for context-menu items that edit a vehicle phase movement. The static constructor creates each
 * command once and binds it to a handler for every MenuItem in the application. A handler reads
 * the Phasemovement_vehicle from the menu item's DataContext and changes it. It then climbs the
 * visual tree from the item to its ContextMenu, and from that menu's PlacementTarget to the
 * enclosing MasterPopupDialog. The single-item commands toggle a flag and mark that dialog as
 * edited; the all-sites commands record a value in a shared static dictionary and pass the whole
 * dictionary to the PhasingTimingDialog that owns the popup.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Xceed.Wpf.Toolkit;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Windows;

namespace AlroVex.SI.UI.Controls
{
    public class PhasemovementVehicle : MovementVehicleLTR
    {
        private static RoutedCommand _undetectedCommand;
        private static RoutedCommand _terminatesCommand;
        private static RoutedCommand _setUndetectedAllPhasesCommand;
        private static RoutedCommand _setUndetectedAllPhasesAllSeqCommand;
        private static RoutedCommand _setUndetedtedAllPhasesAllSeqAllSitesCommand;
        private static RoutedCommand _setDetectedAllPhasesCommand;
        private static RoutedCommand _setDetectedAllPhasesAllSeqCommand;
        private static RoutedCommand _setDetedtedAllPhasesAllSeqAllSitesCommand;
        /// <summary>
        /// Shared by every instance and by both all-sites commands: maps each vehicle movement to
        /// the value chosen for it, true for undetected and false for detected. Assigning through
        /// the indexer replaces any earlier entry for the same key, so choosing undetected and then
        /// detected on one movement leaves a single entry holding false.
        /// </summary>
        private static Dictionary<Phasemovement_vehicle, bool> list_AllSites = new Dictionary<Phasemovement_vehicle, bool>();

        /// <summary>
        /// Read-only accessors for the commands, for example for menu items declared in XAML. The
        /// fields behind them are filled by InitialiseCommands, which the static constructor runs
        /// before any static member of the class is first used.
        /// </summary>
        public static RoutedCommand UndetectedCommand { get { return _undetectedCommand; } }
        public static RoutedCommand TerminatesCommand { get { return _terminatesCommand; } }
        public static RoutedCommand SetUndetectedAllPhasesCommand { get { return _setUndetectedAllPhasesCommand; } }
        public static RoutedCommand SetUndetectedAllPhasesAllSeqCommand { get { return _setUndetectedAllPhasesAllSeqCommand; } }
        public static RoutedCommand SetUndetectedAllPhasesAllSeqAllSitesCommand { get { return _setUndetedtedAllPhasesAllSeqAllSitesCommand; } }
        public static RoutedCommand SetDetectedAllPhasesCommand { get { return _setDetectedAllPhasesCommand; } }
        public static RoutedCommand SetDetectedAllPhasesAllSeqCommand { get { return _setDetectedAllPhasesAllSeqCommand; } }
        public static RoutedCommand SetDetectedAllPhasesAllSeqAllSitesCommand { get { return _setDetedtedAllPhasesAllSeqAllSitesCommand; } }

        #region Dependency properties

        /// <summary>
        /// Defaults to false. The command handlers below change the Undetected value of the bound
        /// data object, not this property.
        /// </summary>
        public static readonly DependencyProperty UndetectedProperty = DependencyProperty.Register("Undetected", typeof(bool), typeof(PhasemovementVehicle), new UIPropertyMetadata(false));

        public bool Undetected
        {
            get { return (bool)GetValue(UndetectedProperty); }
            set { SetValue(UndetectedProperty, value); }
        }

        /// <summary>
        /// Defaults to false; like Undetected, it is not touched by the Terminates command handler,
        /// which works on the data object instead.
        /// </summary>
        public static readonly DependencyProperty TerminatesProperty = DependencyProperty.Register("Terminates", typeof(bool), typeof(PhasemovementVehicle), new UIPropertyMetadata(false));

        public bool Terminates
        {
            get { return (bool)GetValue(TerminatesProperty); }
            set { SetValue(TerminatesProperty, value); }
        }

        #endregion Dependency properties

        #region Events management

        static PhasemovementVehicle()
        {
            // Makes the control look up its default style under its own type rather than under
            // MovementVehicleLTR, so its template comes from a theme style keyed to
            // PhasemovementVehicle.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PhasemovementVehicle), new FrameworkPropertyMetadata(typeof(PhasemovementVehicle)));
            InitialiseCommands();
        }

        /// <summary>
        /// Runs with the invoking menu item as sender, and does nothing unless that item's
        /// DataContext is a Phasemovement_vehicle. The item must also sit inside a ContextMenu
        /// whose PlacementTarget lies within a MasterPopupDialog, because the results of both
        /// lookups are used directly.
        /// </summary>
        private static void OnUndetectedExecuted(Object sender, ExecutedRoutedEventArgs args)
        {
            if (sender is FrameworkElement && (sender as FrameworkElement).DataContext is Phasemovement_vehicle)
            {
                Phasemovement_vehicle phasemovement_vehicle = (sender as FrameworkElement).DataContext as Phasemovement_vehicle;
                // Toggles rather than sets, so invoking the command twice on the same movement
                // restores its original value.
                phasemovement_vehicle.Undetected = !phasemovement_vehicle.Undetected;
                MasterPopupDialog parent = GetParentDialog(GetParent(sender as DependencyObject).PlacementTarget);
                // Marks the hosting dialog as edited after every toggle, including one that brings
                // the value back to what it was.
                parent.SetValue(MasterPopupDialog.DialogEditedProperty, true);
            }
        }

        /// <summary>
        /// Follows the same flow and preconditions as OnUndetectedExecuted, but toggles Terminates
        /// on the data object.
        /// </summary>
        private static void OnTerminatesExecuted(Object sender, ExecutedRoutedEventArgs args)
        {
            if (sender is FrameworkElement && (sender as FrameworkElement).DataContext is Phasemovement_vehicle)
            {
                Phasemovement_vehicle phasemovement_vehicle = (sender as FrameworkElement).DataContext as Phasemovement_vehicle;
                phasemovement_vehicle.Terminates = !phasemovement_vehicle.Terminates;
                MasterPopupDialog parent = GetParentDialog(GetParent(sender as DependencyObject).PlacementTarget);
                parent.SetValue(MasterPopupDialog.DialogEditedProperty, true);
            }
        }

        private static void OnSetUndetectedAllPhasesExecuted(Object sender, ExecutedRoutedEventArgs args)
        {
        }

        private static void OnSetUndetectedAllPhasesAllSeqExecuted(Object sender, ExecutedRoutedEventArgs args)
        {
        }

        /// <summary>
        /// Records this movement as undetected for all sites, then passes the whole accumulated
        /// dictionary to the owning dialog, not just this entry. Every movement chosen earlier
        /// through either all-sites command is therefore sent again.
        /// </summary>
        private static void OnSetUndetectedAllPhasesAllSeqAllSitesExecuted(Object sender, ExecutedRoutedEventArgs args)
        {
            if (sender is FrameworkElement && (sender as FrameworkElement).DataContext is Phasemovement_vehicle)
            {
                OnSetUndetectedAllPhasesAllSeqExecuted(sender, args);
                Phasemovement_vehicle phasemovement_vehicle = (sender as FrameworkElement).DataContext as Phasemovement_vehicle;
                list_AllSites[phasemovement_vehicle] = true;

                MasterPopupDialog parent = GetParentDialog(GetParent(sender as DependencyObject).PlacementTarget);
                // The owner is converted with as, so the popup must be owned by a
                // PhasingTimingDialog for the following call to reach it.
                PhasingTimingDialog PhTiDialog = parent.Owner as PhasingTimingDialog;
                PhTiDialog.SetAllSitesPhaseMovVehList(list_AllSites);
            }
        }

        private static void OnSetDetectedAllPhasesExecuted(Object sender, ExecutedRoutedEventArgs args)
        {
        }

        private static void OnSetDetectedAllPhasesAllSeqExecuted(Object sender, ExecutedRoutedEventArgs args)
        {
        }

        /// <summary>
        /// Mirrors the undetected all-sites handler but stores false for the movement. This
        /// overwrites a true left by an earlier undetected choice for the same key.
        /// </summary>
        private static void OnSetDetectedAllPhasesAllSeqAllSitesExecuted(Object sender, ExecutedRoutedEventArgs args)
        {
            if (sender is FrameworkElement && (sender as FrameworkElement).DataContext is Phasemovement_vehicle)
            {
                OnSetDetectedAllPhasesAllSeqExecuted(sender, args);
                Phasemovement_vehicle phasemovement_vehicle = (sender as FrameworkElement).DataContext as Phasemovement_vehicle;
                list_AllSites[phasemovement_vehicle] = false;

                MasterPopupDialog parent = GetParentDialog(GetParent(sender as DependencyObject).PlacementTarget);
                PhasingTimingDialog PhTiDialog = parent.Owner as PhasingTimingDialog;
                PhTiDialog.SetAllSitesPhaseMovVehList(list_AllSites);
            }
        }

        #endregion Events management

        #region Commands

        /// <summary>
        /// Each command gets its own name and this class as owner, then is bound at class level on
        /// MenuItem. As a result, the handler runs for any menu item in the application that
        /// invokes that command, with the menu item as sender. Registration happens only once,
        /// because the static constructor is the only caller.
        /// </summary>
        private static void InitialiseCommands()
        {
            _undetectedCommand = new RoutedCommand("Undetected", typeof(PhasemovementVehicle));
            CommandManager.RegisterClassCommandBinding(typeof(MenuItem), new CommandBinding(_undetectedCommand, OnUndetectedExecuted));
            _terminatesCommand = new RoutedCommand("Terminates", typeof(PhasemovementVehicle));
            CommandManager.RegisterClassCommandBinding(typeof(MenuItem), new CommandBinding(_terminatesCommand, OnTerminatesExecuted));
            _setUndetectedAllPhasesCommand = new RoutedCommand("SetUndetectedAllPhases", typeof(PhasemovementVehicle));
            CommandManager.RegisterClassCommandBinding(typeof(MenuItem), new CommandBinding(_setUndetectedAllPhasesCommand, OnSetUndetectedAllPhasesExecuted));
            _setUndetectedAllPhasesAllSeqCommand = new RoutedCommand("SetUndetectedAllPhasesAllSeq", typeof(PhasemovementVehicle));
            CommandManager.RegisterClassCommandBinding(typeof(MenuItem), new CommandBinding(_setUndetectedAllPhasesAllSeqCommand, OnSetUndetectedAllPhasesAllSeqExecuted));
            _setUndetedtedAllPhasesAllSeqAllSitesCommand = new RoutedCommand("SetUndetectedAllPhasesAllSeqAllSites", typeof(PhasemovementVehicle));
            CommandManager.RegisterClassCommandBinding(typeof(MenuItem), new CommandBinding(_setUndetedtedAllPhasesAllSeqAllSitesCommand, OnSetUndetectedAllPhasesAllSeqAllSitesExecuted));
            _setDetectedAllPhasesCommand = new RoutedCommand("SetDetectedAllPhases", typeof(PhasemovementVehicle));
            CommandManager.RegisterClassCommandBinding(typeof(MenuItem), new CommandBinding(_setDetectedAllPhasesCommand, OnSetDetectedAllPhasesExecuted));
            _setDetectedAllPhasesAllSeqCommand = new RoutedCommand("SetDetectedAllPhasesAllSeq", typeof(PhasemovementVehicle));
            CommandManager.RegisterClassCommandBinding(typeof(MenuItem), new CommandBinding(_setDetectedAllPhasesAllSeqCommand, OnSetDetectedAllPhasesAllSeqExecuted));
            _setDetedtedAllPhasesAllSeqAllSitesCommand = new RoutedCommand("SetDetectedAllPhasesAllSeqAllSites", typeof(PhasemovementVehicle));
            CommandManager.RegisterClassCommandBinding(typeof(MenuItem), new CommandBinding(_setDetedtedAllPhasesAllSeqAllSitesCommand, OnSetDetectedAllPhasesAllSeqAllSitesExecuted));
        }

        #endregion Commands

        /// <summary>
        /// Walks up the visual tree from the given element, itself included, and returns the first
        /// ContextMenu it meets. It returns null when the walk passes the root without finding one,
        /// or when the input is null. For example, from a menu item the loop steps through the
        /// item's visual ancestors and breaks as soon as it reaches the ContextMenu.
        /// </summary>
        private static ContextMenu GetParent(DependencyObject visual)
        {
            DependencyObject parent = null;
            while(visual != null)
            {
                if (visual is ContextMenu)
                {
                    break;
                }
                else
                {
                    parent = visual;
                    visual = VisualTreeHelper.GetParent(parent);
                }
            }

            // visual becomes null only after the walk has passed the root; parent then holds that
            // root, which the loop has already tested and found not to be a ContextMenu.
            if (visual == null)
            {
                if ((parent as ContextMenu) == null)
                {
                    return null;
                }
                else
                {
                    return parent as ContextMenu;
                }
            }
            else
            {
                return visual as ContextMenu;
            }
        }

        /// <summary>
        /// Performs the same upward walk as GetParent, but stops at the first MasterPopupDialog.
        /// The handlers call it with a context menu's PlacementTarget, the element the menu was
        /// opened on, so it finds the dialog that contains that element rather than anything in the
        /// menu's own tree.
        /// </summary>
        private static MasterPopupDialog GetParentDialog(DependencyObject visual)
        {
            DependencyObject parent = null;
            while (visual != null)
            {
                if ((visual as MasterPopupDialog) != null)
                {
                    break;
                }
                else
                {
                    parent = visual;
                    visual = VisualTreeHelper.GetParent(parent);
                }
            }

            if (visual == null)
            {
                if ((parent as MasterPopupDialog) == null)
                {
                    return null;
                }
                else
                {
                    return parent as MasterPopupDialog;
                }
            }
            else
            {
                return visual as MasterPopupDialog;
            }
        }
    }
}
