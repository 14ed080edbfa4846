using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Data;
using AlroVex.SI.Data;
using System.Collections.Concurrent;

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// A radio button-like control that opens on click and applies to a target, which
    /// is set in the context menu's DataContext.
    /// </summary>
    public class ApplyToRadioButton : Button
    {
        /// <summary>
        /// Process-wide store shared by every instance; the apply-to command writes the chosen
        /// analysis here under a fixed key.
        /// </summary>
        public static Dictionary<string, object> list_AllSites = new Dictionary<string, object>();


        #region Dependency property - ActionMenu
        
        public static readonly DependencyProperty ActionMenuProperty =
            DependencyProperty.Register("ActionMenu", typeof(ContextMenu), typeof(ApplyToRadioButton), new UIPropertyMetadata(null));        

        /// <summary>
        /// Gets or sets the context menu of the button
        /// </summary>
        public ContextMenu ActionMenu
        {
            get { return (ContextMenu)GetValue(ActionMenuProperty); }
            set { SetValue(ActionMenuProperty, value); }
        }

      
        #endregion

        #region Dependency property - Target

        public static readonly DependencyProperty TargetProperty =
            DependencyProperty.Register("Target", typeof(object), typeof(ApplyToRadioButton), new UIPropertyMetadata(null));

        /// <summary>
        /// Gets or sets the target associated with the context menu.
        /// </summary>
        public object Target
        {
            get { return GetValue(TargetProperty); }
            set { SetValue(TargetProperty, value); }
        }


        #endregion

        #region Commands

        private static RoutedCommand _applyToCommand;

        static ApplyToRadioButton()
        {
            // Makes WPF look up the default style keyed by this type, so the control uses its own
            // template instead of the Button one.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ApplyToRadioButton), new FrameworkPropertyMetadata(typeof(ApplyToRadioButton)));

            // Initialize commands
            InitializeCommands();
        }

        private static void InitializeCommands()
        {
            _applyToCommand = new RoutedCommand("ApplyToCommand", typeof(ApplyToRadioButton));

            // Bound on ContextMenu as a class, so any context menu can execute the command without
            // a per-instance binding.
            CommandManager.RegisterClassCommandBinding(typeof(ContextMenu), new CommandBinding(
                _applyToCommand, OnApplyToCommand));
        }

        private static void OnApplyToCommand(object sender, ExecutedRoutedEventArgs e)
        {
            // A menu that was never opened from a placement target has nothing to apply to, so the
            // command does nothing.
            if ((sender as ContextMenu).PlacementTarget == null)
                return;

            object selectedItem = null;
            // A collection DataContext contributes its default view's current item; any other
            // object is used directly.
            if ((sender as ContextMenu).DataContext is IEnumerable)
                selectedItem = CollectionViewSource.GetDefaultView(((sender as ContextMenu).DataContext)).CurrentItem;
            else
                selectedItem = ((sender as ContextMenu).DataContext);

            if(selectedItem == null)
                throw new Exception("No binding target to Apply To");

            // The parameter must be an enumSIApplyToModes value; only SitesOnly is accepted,
            // anything else throws.
            if ((enumSIApplyToModes)e.Parameter != enumSIApplyToModes.SitesOnly)
                throw new Exception();

            // The item must both implement IAllSitesAnalysi and be exactly Analysis, not a
            // subclass; other items are ignored.
            if (selectedItem is IAllSitesAnalysi)
            if (selectedItem.GetType() == typeof(Analysis))
            {
                string sType = "Analysis_method";

                // Storing again under the same key replaces the earlier choice, so at most one
                // analysis is held.
                if (list_AllSites.ContainsKey(sType))
                {
                    list_AllSites[sType] = selectedItem;
                }
                else
                {
                    list_AllSites.Add(sType, selectedItem);
                }

            }
                    
        }   



        #endregion

        #region Action

        /// <summary>
        /// Performs the click action. The context menu will be opened (if defined).
        /// </summary>
        protected override void OnClick()
        {
            base.OnClick();
            if (ActionMenu != null)
            {
                // The placement target must be set before opening, because the command handler
                // returns early while it is null.
                ActionMenu.PlacementTarget = this;
                ActionMenu.IsOpen = true;
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Defines the corresponding click event to this button.
        /// </summary>
        public static readonly RoutedEvent ApplyToEvent = EventManager.RegisterRoutedEvent(
          "ApplyTo", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ApplyToRadioButton));

        #endregion


        #region Commands

        /// <summary>
        /// Gets the Apply to command that will activate the command of the 
        /// menu item that is active in the context menu
        /// </summary>
        public static RoutedCommand ApplyToCommand
        {
            get { return _applyToCommand; }
        }
        #endregion

    }
}
