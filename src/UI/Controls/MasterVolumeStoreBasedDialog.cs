/*
 * A WPF dialog base holds a site volume bin or an assign volume bin in dependency properties that
 * subclasses edit and react to through empty virtual hooks. GotFocus and LostFocus handlers record
 * which quick-input or reset-to-defaults target last had focus and toggle flags that bindings can
 * use. Once rendered, it appends the edited set's ID and name to the title. When an edited dialog
 * is accepted, outputs built from the set are removed first, the base class then commits, and
 * finally the set and everything that uses it are notified.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using CommunityToolkit.Mvvm.Messaging;
using System.Xml.Serialization;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// Subclasses bind their controls to the properties below and override the hooks. They attach
    /// the focus handlers to the relevant inputs.
    /// </summary>
    public class MasterVolumeStoreBasedDialog : MasterSIProjectDBBasedDialog
    {
        /// <summary>
        /// Set by both GotFocus handlers and never cleared by the LostFocus handlers. It therefore
        /// keeps naming the last target after focus has moved elsewhere.
        /// </summary>
        public static readonly DependencyProperty PreviousFocusedControlProperty = DependencyProperty.Register("PreviousFocusedControl", typeof(Control), typeof(MasterVolumeStoreBasedDialog), new UIPropertyMetadata(null, PreviousFocusedControlPropertyChanged));
        public Control PreviousFocusedControl { get { return (Control)GetValue(PreviousFocusedControlProperty); } set { SetValue(PreviousFocusedControlProperty, value); } }
        /// <summary>
        /// The static callback forwards to the instance's virtual hook. The `as` cast yields null
        /// if the property were set on another type, and that would throw here.
        /// </summary>
        private static void PreviousFocusedControlPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
#pragma warning disable
            (obj as MasterVolumeStoreBasedDialog).PreviousFocusedControlPropertyChanged(args);
#pragma warning restore
        }

        /// <summary>
        /// True only between a quick-input target's GotFocus and its LostFocus.
        /// </summary>
        public static readonly DependencyProperty IsQuickInputEnabledProperty = DependencyProperty.Register("IsQuickInputEnabled", typeof(bool), typeof(MasterVolumeStoreBasedDialog), new UIPropertyMetadata(false));
        public bool IsQuickInputEnabled { get { return (bool)GetValue(IsQuickInputEnabledProperty); } set { SetValue(IsQuickInputEnabledProperty, value); } }

        public static readonly DependencyProperty IsResetToDefaultsEnabledProperty = DependencyProperty.Register("IsResetToDefaultsEnabled", typeof(bool), typeof(MasterVolumeStoreBasedDialog), new UIPropertyMetadata(false));
        public bool IsResetToDefaultsEnabled { get { return (bool)GetValue(IsResetToDefaultsEnabledProperty); } set { SetValue(IsResetToDefaultsEnabledProperty, value); } }

        /// <summary>
        /// Unlike the two flags above, this one defaults to true.
        /// </summary>
        public static readonly DependencyProperty IsDialogProcessEnabledProperty =
            DependencyProperty.Register("IsDialogProcessEnabled", typeof(bool), typeof(MasterVolumeStoreBasedDialog), new UIPropertyMetadata(true));
        public bool IsDialogProcessEnabled { get { return (bool)GetValue(IsDialogProcessEnabledProperty); } set { SetValue(IsDialogProcessEnabledProperty, value); } }

        /// <summary>
        /// Static, so every dialog instance shares these two dictionaries for the life of the
        /// process.
        /// </summary>
        public static Dictionary<string, object> list_AllSiteBinsAllLegs = new Dictionary<string, object>();
        public static Dictionary<string, object> list_AllSiteBins = new Dictionary<string, object>();

        public static readonly DependencyProperty ProjectProperty = DependencyProperty.Register("Project", typeof(Project), typeof(MasterVolumeStoreBasedDialog), new UIPropertyMetadata(null, ProjectPropertyChanged));
        public Project Project { get { return (Project)GetValue(ProjectProperty); } set { SetValue(ProjectProperty, value); } }

        private static void ProjectPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
#pragma warning disable
            (obj as MasterVolumeStoreBasedDialog).ProjectPropertyChanged(args);
#pragma warning restore
        }

        public static readonly DependencyProperty AssignVolumeBinProperty = DependencyProperty.Register("AssignVolumeBin", typeof(AssignVolumeBin), typeof(MasterVolumeStoreBasedDialog), new UIPropertyMetadata(null, AssignVolumeBinPropertyChanged));
        public AssignVolumeBin AssignVolumeBin { get { return (AssignVolumeBin)GetValue(AssignVolumeBinProperty); } set { SetValue(AssignVolumeBinProperty, value); } }
        private static void AssignVolumeBinPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
#pragma warning disable
            (obj as MasterVolumeStoreBasedDialog).AssignVolumeBinPropertyChanged(args);
#pragma warning restore
        }

        public static readonly DependencyProperty SiteVolumeBinProperty = DependencyProperty.Register("SiteVolumeBin", typeof(SiteVolumeBin), typeof(MasterVolumeStoreBasedDialog), new UIPropertyMetadata(null, SiteVolumeBinPropertyChanged));
        public SiteVolumeBin SiteVolumeBin { get { return (SiteVolumeBin)GetValue(SiteVolumeBinProperty); } set { SetValue(SiteVolumeBinProperty, value); } }
        private static void SiteVolumeBinPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
#pragma warning disable
            (obj as MasterVolumeStoreBasedDialog).SiteVolumeBinPropertyChanged(args);
#pragma warning restore
        }
        
        /// <summary>
        /// Empty hooks that subclasses override to react to the matching property changes.
        /// </summary>
        protected virtual void PreviousFocusedControlPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
        }

        protected virtual void ProjectPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
        }

        protected virtual void AssignVolumeBinPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
        }

        protected virtual void SiteVolumeBinPropertyChanged(DependencyPropertyChangedEventArgs args)
        {      
        }

        /// <summary>
        /// The sender must be a Control, because the cast throws for any other element.
        /// </summary>
        protected virtual void QuickInputTarget_GotFocus(object sender, RoutedEventArgs e)
        {
            PreviousFocusedControl = (Control)sender;
            IsQuickInputEnabled = true;
        }

        protected virtual void QuickInputTarget_LostFocus(object sender, RoutedEventArgs e)
        {
            IsQuickInputEnabled = false;
        }

        protected virtual void ResetToDefaultsTarget_GotFocus(object sender, RoutedEventArgs e)
        {
            PreviousFocusedControl = (Control)sender;
            IsResetToDefaultsEnabled = true;
        }

        protected virtual void ResetToDefaultsTarget_LostFocus(object sender, RoutedEventArgs e)
        {
            IsResetToDefaultsEnabled = false;
        }

        /// <summary>
        /// Runs once content is first rendered, after the base handler. A site set takes
        /// precedence, so if both sets are assigned, only the site set appears in the title. Names
        /// longer than 50 characters are cut to their first 50, so a 72-character name shows
        /// characters 0 to 49. A null Name would throw.
        /// </summary>
        protected override void OnContentRendered(EventArgs e)
        {
            base.OnContentRendered(e);

            if (SiteVolumeBin != null)
                Title += " - [" + SiteVolumeBin.ID + "] " + (SiteVolumeBin.Name.Length > 50 ? SiteVolumeBin.Name.Remove(50) : SiteVolumeBin.Name);
            else if (AssignVolumeBin != null)
                Title += " - [" + AssignVolumeBin.ID + "] " + (AssignVolumeBin.Name.Length > 50 ? AssignVolumeBin.Name.Remove(50) : AssignVolumeBin.Name);
        }

        /// <summary>
        /// No validation is done at this level, so accept always proceeds.
        /// </summary>
        protected override bool DoValidateChanges()
        {
            return true;
        }

        protected override void DoAcceptChanges()
        {
            // Read once so that the removal step and the notification step act on the same answer.
            bool dialogEdited = DialogEdited;

            if (dialogEdited)
            {
                if (SiteVolumeBin != null)
                {
                    // Only output-compatible sites lose their output sets, and only if at least
                    // one analysed scenario references this bin.
                    foreach (var site in SiteVolumeBin.VolumeBinFolder.Project.AllSites.Where(s => s.IsOutputDataCompatible && s.Scenarios.Any(sc => sc.Analyse && sc.ScenarioVolumeBins.Any(sb => sb.VolumeBin == SiteVolumeBin))))
                        site.RemoveOutputset(true, true, true);
                }

                if (AssignVolumeBin != null)
                {
                    // Walks every assignment scheme of every network; a network whose schemes use
                    // this set more than once has its output removed once per such scheme, and
                    // each such scheme loses its own outputs.
                    foreach (var sa in AssignVolumeBin.VolumeBinFolder.Project.SortedNetworks.SelectMany(n => n.AssignSchemeFolders).SelectMany(n => n.AssignSchemes).Where(a => a.VolumeBin == AssignVolumeBin && a.Network.IsOutputDataCompatible))
                    {
                        sa.Network.RemoveOutput(true, true);
                        sa.Network.RemoveSchemeOutputs(sa);
                    }
                }
            }

            // Dependent outputs are cleared before the base commit and notifications follow it.
            // That ordering means nothing is notified while stale outputs are still attached.
            base.DoAcceptChanges();

            if (dialogEdited)
            {
                if (SiteVolumeBin != null)
                {
                    // The edited set is notified with true, while the sites that use it are
                    // notified with false.
                    SiteVolumeBin.NotifyChangesSubmitted(true);

                    // This loop has no IsOutputDataCompatible filter. A site whose output was kept
                    // above is still notified if an analysed scenario uses the set.
                    foreach (var site in SiteVolumeBin.VolumeBinFolder.Project.AllSites.Where(s => s.Scenarios.Any(sc => sc.Analyse && sc.ScenarioVolumeBins.Any(sb => sb.VolumeBin == SiteVolumeBin))))
                        site.NotifyChangesSubmitted(false);
                }

                if (AssignVolumeBin != null)
                {
                    AssignVolumeBin.NotifyChangesSubmitted(true);

                    // As with sites, this loop has no compatibility filter. Every scheme pointing
                    // at the set is told its output changed and then that changes were submitted,
                    // in that order.
                    foreach (var sc in AssignVolumeBin.VolumeBinFolder.Project.SortedNetworks.SelectMany(n => n.AssignSchemeFolders).SelectMany(n => n.AssignSchemes).Where(a => a.VolumeBin == AssignVolumeBin))
                    {
                        sc.NotifyOutputAssignSchemeChanged();
                        sc.NotifyChangesSubmitted(false);
                    }
                }
            }
        }

        /// <summary>
        /// Adds nothing to the base behaviour. Outputs are removed only on accept, so rejecting
        /// leaves them untouched.
        /// </summary>
        protected override void DoRejectChanges()
        {
            base.DoRejectChanges();
        }

        /// <summary>
        /// Only defers to the base class. Subclasses can override it to add cleanup on close.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
        }
    }
}
