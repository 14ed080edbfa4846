/*
 * A button that opens its ActionMenu context menu and runs "apply to" actions for the property
 * bound to another checkbox. Clicking places ActionMenu on the button and opens it. Menu items
 * that invoke ApplyToCommand reach a class-level handler on ContextMenu, which finds the button
 * through the menu's PlacementTarget. The handler then reads the binding path of the Target
 * checkbox's IsChecked and resolves the data object behind it. It calls the apply method that the
 * command parameter's mode selects. Two static dictionaries are shared by every instance and
 * record the source used per property name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using AlroVex.SI.Data;

namespace AlroVex.SI.UI.Controls
{
    public class ApplyToCheckBox : Button
    {
        public static readonly DependencyProperty ActionMenuProperty = DependencyProperty.Register(
            "ActionMenu",
            typeof(ContextMenu),
            typeof(ApplyToCheckBox),
            new UIPropertyMetadata(null));

        public ContextMenu ActionMenu
        {
            get { return (ContextMenu)GetValue(ActionMenuProperty); }
            set { SetValue(ActionMenuProperty, value); }
        }

        public static readonly DependencyProperty TargetProperty = DependencyProperty.Register(
            "Target",
            typeof(CheckBox),
            typeof(ApplyToCheckBox),
            new UIPropertyMetadata(null));

        public CheckBox Target
        {
            get { return (CheckBox)GetValue(TargetProperty); }
            set { SetValue(TargetProperty, value); }
        }

        private static RoutedCommand _applyToCommand;
        public static RoutedCommand ApplyToCommand
        {
            get
            {
                return _applyToCommand;
            }
        }

        static ApplyToCheckBox()
        {
            // Makes WPF look up a style keyed to ApplyToCheckBox instead of using Button's default
            // style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ApplyToCheckBox), new FrameworkPropertyMetadata(typeof(ApplyToCheckBox)));

            InitializeCommands();
        }

        private static void InitializeCommands()
        {
            _applyToCommand = new RoutedCommand("ApplyToCommand", typeof(ApplyToCheckBox));
            // The binding is registered on the ContextMenu class, so a command raised from any
            // context menu lands here with that menu as sender.
            CommandManager.RegisterClassCommandBinding(typeof(ContextMenu), new CommandBinding(_applyToCommand, OnApplyToCommand));
        }

        /// <summary>
        /// Keyed by binding path, so applying the same property again replaces the earlier source.
        /// </summary>
        public static Dictionary<string, object> list_AllSitesAllLegs = new();
        public static Dictionary<string, object> list_AllSites = new();

        private static void OnApplyToCommand(object sender, ExecutedRoutedEventArgs e)
        {
            // PlacementTarget is only set by OnClick. A menu opened any other way gives null here,
            // and the handler returns without acting.
            ApplyToCheckBox ctrl = (sender as ContextMenu).PlacementTarget as ApplyToCheckBox;

            if (ctrl == null || ctrl.Target == null) { return; }

            // Precondition: Target.IsChecked must be bound with a Binding. Its path string is the
            // property name passed to every apply method.
            string propertyName = BindingOperations.GetBinding(ctrl.Target, ToggleButton.IsCheckedProperty).Path.Path;

            object source;
            // For a collection DataContext, such as a list shown in a grid, the source is the item
            // current in its default collection view.
            if (ctrl.Target.DataContext is IEnumerable)
            {
                source = System.Windows.Data.CollectionViewSource.GetDefaultView(ctrl.Target.DataContext).CurrentItem;
            }
            else
            {
                source = ctrl.Target.DataContext;
            }

            // Reached when the collection view has no current item or the DataContext is null.
            if (source == null) { throw new Exception("No binding target to Apply To"); }

            // The command parameter must be a boxed enumSIApplyToModes value, or this cast throws.
            enumSIApplyToModes mode = (enumSIApplyToModes)e.Parameter;

            switch (mode)
            {
                case enumSIApplyToModes.Intersection:
                    if (source is IApplyToIntersection)
                    {
                        (source as IApplyToIntersection).ApplyToIntersection(propertyName);
                    }

                    break;

                case enumSIApplyToModes.Sequence:
                    if (source is IApplyToSequence)
                    {
                        (source as IApplyToSequence).ApplyToSequence(propertyName);
                    }

                    break;

                // Applies as in Intersection mode, then records the source under the property
                // name.
                case enumSIApplyToModes.AllSitesAllLegs:
                    if (source is IApplyToIntersection)
                    {
                        (source as IApplyToIntersection).ApplyToIntersection(propertyName);
                        list_AllSitesAllLegs[propertyName] = source;
                    }

                    break;

                case enumSIApplyToModes.AllSequencesAllSites:
                    if (source is IAllSequencesAllSites)
                    {
                        (source as IApplyToSequence).ApplyToSequence(propertyName);
                        list_AllSites[propertyName] = source;
                    }

                    break;

                // The two checks are independent. A source may apply to all sites, be recorded, do
                // both, or do neither.
                case enumSIApplyToModes.SitesOnly:
                    if (source is IAllSites)
                    {
                        (source as IAllSites).ApplyToAllSites(propertyName);
                    }

                    if (source is IAllSitesModelParameter)
                    {
                        list_AllSites[propertyName] = source;
                    }

                    break;

                default:
                    throw new Exception();
            }
        }

        protected override void OnClick()
        {
            // Base handling raises Click and runs any assigned Command before the menu opens.
            base.OnClick();
            if (ActionMenu != null)
            {
                ActionMenu.PlacementTarget = this;
                ActionMenu.IsOpen = true;
            }
        }

        /// <summary>
        /// A bubbling routed event named ApplyTo with the standard RoutedEventHandler signature.
        /// </summary>
        public static readonly RoutedEvent ApplyToEvent = EventManager.RegisterRoutedEvent("ApplyTo", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ApplyToCheckBox));
    }
}
