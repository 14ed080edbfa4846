using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;

using AlroVex.SI.Data;
using AlroVex.GUIResources;

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// Dialog window that edits a route record.
    /// </summary>	
    public class MasterRouteBasedDialog : MasterSIProjectDBBasedDialog
    {
        /// <summary>
        /// Route Dependency Property
        /// </summary>
        public static readonly DependencyProperty RouteProperty =
            DependencyProperty.Register(
                "Route",
                typeof(Route),
                typeof(MasterRouteBasedDialog),
                new UIPropertyMetadata(null, RoutePropertyChanged));
        private static void RoutePropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
            => (obj as MasterRouteBasedDialog).RoutePropertyChanged(args);

        /// <summary>
        /// PreviousFocusedControl Dependency Property
        /// </summary>
        public static readonly DependencyProperty PreviousFocusedControlProperty =
            DependencyProperty.Register(
                "PreviousFocusedControl",
                typeof(Control),
                typeof(MasterRouteBasedDialog),
                new UIPropertyMetadata(null, PreviousFocusedControlPropertyChanged));
        private static void PreviousFocusedControlPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
            => (obj as MasterRouteBasedDialog).PreviousFocusedControlPropertyChanged(args);

        /// <summary>
        /// IsQuickInputEnabled Dependency Property
        /// </summary>
        public static readonly DependencyProperty IsQuickInputEnabledProperty =
            DependencyProperty.Register(
                "IsQuickInputEnabled",
                typeof(bool),
                typeof(MasterRouteBasedDialog),
                new UIPropertyMetadata(null));

        /// <summary>
        /// Networks that are affected by the quick input
        /// </summary>
        private HashSet<Network> _quickInputAffectedNetworks;
        /// <summary>
        /// The set is created on first use, so callers never see null.
        /// </summary>
        protected HashSet<Network> QuickInputAffectedNetworks => _quickInputAffectedNetworks ?? (_quickInputAffectedNetworks = new HashSet<Network>());

        /// <summary>
        /// Route
        /// </summary>
        public Route Route
        {
            get { return (Route)GetValue(RouteProperty); }
            set { SetValue(RouteProperty, value); }
        }

        /// <summary>
        /// Control with focus before IsQuickInputEnabled property becomes true
        /// </summary>
        public Control PreviousFocusedControl
        {
            get { return (Control)GetValue(PreviousFocusedControlProperty); }
            set { SetValue(PreviousFocusedControlProperty, value); }
        }

        /// <summary>
        /// Is quick input an option?
        /// </summary>
        public bool IsQuickInputEnabled
        {
            get { return (bool)GetValue(IsQuickInputEnabledProperty); }
            set { SetValue(IsQuickInputEnabledProperty, value); }
        }

        /// <summary>
        /// Route property has changed
        /// </summary>
        /// <param name="args">DependencyPropertyChangedEventArgs</param>
        protected virtual void RoutePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
        }

        /// <summary>
        /// PreviousFocusedControl property has changed
        /// </summary>
        /// <param name="args">DependencyPropertyChangedEventArgs</param>
        protected virtual void PreviousFocusedControlPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
        }

        /// <summary>
        /// Quick Input control got focus
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void QuickInputTarget_GotFocus(object sender, RoutedEventArgs e)
        {
            // The sender is remembered so the quick-input target can be found again after focus
            // moves to the quick-input control.
            PreviousFocusedControl = (Control)sender;
            IsQuickInputEnabled = true;
        }

        /// <summary>
        /// Quick Input control lost focus
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void QuickInputTarget_LostFocus(object sender, RoutedEventArgs e)
        {
            // Only the enabled flag is cleared; PreviousFocusedControl keeps the last target.
            IsQuickInputEnabled = false;
        }

        /// <summary>
        /// Content has been displayed
        /// </summary>
        /// <param name="e"></param>
        protected override void OnContentRendered(EventArgs e)
        {
            // Route and network names are cut to 50 characters so the title stays short; a
            // 60-character name shows only its first 50.
            if (Route != null) Title += " - [" + Route.RouteID + "] " + (Route.Name.Length > 50 ? Route.Name.Remove(50) : Route.Name) + " (Network: " + (Route.Network.Name.Length > 50 ? Route.Network.Name.Remove(50) : Route.Network.Name) + ")";
            base.OnContentRendered(e);
        }

        /// <summary>
        /// Override process checks
        /// </summary>
        /// <returns></returns>
        internal virtual bool OverrideProcessCheck()
        {
            // By default process checks are not overridden; subclasses return true to skip them.
            return false;
        }

        /// <summary>
        /// Validate changes made in the dialog box
        /// </summary>
        protected override bool DoValidateChanges()
        {
            return true; // Valid
        }

        /// <summary>
        /// Accept changes made in dialog box
        /// </summary>
        protected override void DoAcceptChanges()
        {
            // DialogEdited is read once up front, because base.DoAcceptChanges below may change
            // it; both blocks must act on the state from before the accept.
            bool dialogEdited = DialogEdited;
            if (dialogEdited)
            {
                Route.IsModified = true;
                // When the process button was clicked, the new output belongs to this edit, so it
                // is kept and not removed as stale.
                if (!_isProcessButtonClicked)
                    Route.RemoveOutput();
            }

            // Runs on every accept, even when this dialog made no edit, so outputs of other edited
            // objects in the project are cleared too.
            Route.Network.Project.RemoveOutputsOfEditedObjects();

            // The base accept runs after the route is flagged and its output removed, and before
            // any change is announced, so listeners see the final state.
            base.DoAcceptChanges();

            if (dialogEdited)
            {
                if (!_isProcessButtonClicked)
                {
                    Route.NotifyRouteOutputChanged();
                    // A route in the multi-route summary makes the network's combined output stale
                    // too, so it is removed with the route's own output.
                    if (Route.IsIncludedInMultiRoutesSummary)
                    {
                        Route.Network.RemoveMultiRoutesOutput(true);
                    }
                }

                // The route is notified before its network, and only when this dialog made an
                // edit.
                Route.NotifyChangesSubmitted();
                Route.Network.NotifyChangesSubmitted(false);
            }
        }

        /// <summary>
        /// Reject changes made in dialog box
        /// </summary>
        protected override void DoRejectChanges()
        {
            base.DoRejectChanges();
            if (DialogEdited)
                Route.NotifyChangesRejected();
        }

        /// <summary>
        /// Project context has changed
        /// When the project has changed while a dialog is open
        /// </summary>
        /// <param name="args">DependencyPropertyChangedEventArgs</param>
        protected override void ProjectContextPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.ProjectContextPropertyChanged(args);

            // Without a route and its network there is nothing to look up in the new project.
            if (Route == null || Route.Network == null)
                return;

            // The project was swapped while the dialog is open, so the route is looked up again by
            // its network and route ids in the new project.
            if (ProjectContext.CurrentProject != Route.Network.Project)
            {
                // This lookup can yield null when the new project has no network with this id, and
                // the route then becomes null as well.
                Network inputNetwork = ProjectContext.CurrentProject.AllNetworks.FirstOrDefault(n => n.Network_id == Route.Network.Network_id);
                // Setting Route here raises RoutePropertyChanged, so subclasses reload from the
                // matching route.
                Route = inputNetwork?.Routes.FirstOrDefault(r => r.Route_id == Route.Route_id);
            }
        }
    }
}
