/*
 * Base window for dialogs that edit a single Site. It keeps highlight state and the current leg in
 * step with the Site property, and remembers which bound input control last had focus so that
 * quick input and reset-to-defaults commands can act on it. On accept it decides how far the edits
 * invalidate stored outputs, and runs processing when `_isProcessButtonClicked` is set. When the
 * project context changes, it looks the Site up again by its id in the new project.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Data;
using System.Windows;
using System.Windows.Controls;
using AlroVex.SI.UI.Windows;
using AlroVex.GUIResources;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.Controls
{
    public class MasterSiteBasedDialog : MasterSIProjectDBBasedDialog
    {
        /// <summary>
        /// Static, so these dictionaries are shared by every dialog instance and last for the whole
        /// process.
        /// </summary>
        public static Dictionary<string, object> list_AllSitesAllLegs = new Dictionary<string, object>() { };
        public static Dictionary<string, object> list_AllSitesAllLanes = new Dictionary<string, object>() { };
        public static Dictionary<string, object> list_AllSites = new Dictionary<string, object>() { };


        #region Dependency properties


        /// <summary>
        /// The change callback hands off to the instance's virtual `SitePropertyChanged`, so
        /// derived dialogs can extend how a site switch is handled.
        /// </summary>
        public static readonly DependencyProperty SiteProperty = DependencyProperty.Register("Site", typeof(Site), typeof(MasterSiteBasedDialog), new UIPropertyMetadata(null, SitePropertyChanged));
        private static void SitePropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        { (obj as MasterSiteBasedDialog).SitePropertyChanged(args); }
        public Site Site
        {
            get { return (Site)GetValue(SiteProperty); }
            set { SetValue(SiteProperty, value); }
        }


        /// <summary>
        /// Set by the GotFocus handlers and never cleared by the LostFocus handlers. It therefore
        /// still names the last input control after focus moves on to a command button.
        /// </summary>
        public static readonly DependencyProperty PreviousFocusedControlProperty = DependencyProperty.Register("PreviousFocusedControl", typeof(Control), typeof(MasterSiteBasedDialog), new UIPropertyMetadata(null, PreviousFocusedControlPropertyChanged));
        private static void PreviousFocusedControlPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        { (obj as MasterSiteBasedDialog).PreviousFocusedControlPropertyChanged(args); }
        public Control PreviousFocusedControl
        {
            get { return (Control)GetValue(PreviousFocusedControlProperty); }
            set { SetValue(PreviousFocusedControlProperty, value); }
        }


        /// <summary>
        /// True only while a quick input target has focus; the LostFocus handler sets it back to
        /// false.
        /// </summary>
        public static readonly DependencyProperty IsQuickInputEnabledProperty = DependencyProperty.Register("IsQuickInputEnabled", typeof(bool), typeof(MasterSiteBasedDialog), new UIPropertyMetadata(false));
        public bool IsQuickInputEnabled
        {
            get { return (bool)GetValue(IsQuickInputEnabledProperty); }
            set { SetValue(IsQuickInputEnabledProperty, value); }
        }


        public static readonly DependencyProperty IsResetToDefaultsEnabledProperty = DependencyProperty.Register("IsResetToDefaultsEnabled", typeof(bool), typeof(MasterSiteBasedDialog), new UIPropertyMetadata(false));
        public bool IsResetToDefaultsEnabled
        {
            get { return (bool)GetValue(IsResetToDefaultsEnabledProperty); }
            set { SetValue(IsResetToDefaultsEnabledProperty, value); }
        }


        public static readonly DependencyProperty IsDialogProcessEnabledProperty = DependencyProperty.Register("IsDialogProcessEnabled", typeof(bool), typeof(MasterSiteBasedDialog), new UIPropertyMetadata(true));
        public bool IsDialogProcessEnabled
        {
            get { return (bool)GetValue(IsDialogProcessEnabledProperty); }
            set { SetValue(IsDialogProcessEnabledProperty, value); }
        }


        /// <summary>
        /// When this is false and the dialog was edited, accepting removes the output of every
        /// linked network whose output data is compatible.
        /// </summary>
        public static readonly DependencyProperty IsNetworkOutputValidProperty = DependencyProperty.Register("IsNetworkOutputValid", typeof(bool), typeof(MasterSiteBasedDialog), new UIPropertyMetadata(false));
        public bool IsNetworkOutputValid
        {
            get { return (bool)GetValue(IsNetworkOutputValidProperty); }
            set { SetValue(IsNetworkOutputValidProperty, value); }
        }



        #endregion


        /// <summary>
        /// Clears the three highlight properties on the site being left, so it stops showing this
        /// dialog's highlights. The new site's current leg becomes its first sorted leg, or null if
        /// it has no legs.
        /// </summary>
        protected virtual void SitePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            Site oldSite = args.OldValue as Site;

            if (oldSite != null)
            {
                oldSite.CurrentLeg_ForHighlight = null;
                oldSite.CurrentLegItems_ForHighlight = null;
                oldSite.CurrentLaneMovements_ForHighlight = null;
            }

            if (Site != null)
            {
                Site.CurrentLeg = Site.SortedLegs.FirstOrDefault();
            }
        }


        protected virtual void PreviousFocusedControlPropertyChanged(DependencyPropertyChangedEventArgs args) { }
        protected virtual void QuickInputTarget_GotFocus(object sender, RoutedEventArgs e)
        {
            // Casts the sender, so this handler may only be attached to a Control.
            PreviousFocusedControl = (Control)sender;
            IsQuickInputEnabled = true;
        }
        protected virtual void QuickInputTarget_LostFocus(object sender, RoutedEventArgs e)
        {
            IsQuickInputEnabled = false;
        }
        /// <summary>
        /// The quick input of the site input windows that have no list of their own: the value of
        /// the last focused input control (the property its binding resolves to, on the record
        /// behind it) goes to the scope chosen in the quick input dialog, which offers the scopes
        /// that record implements (QuickInputScopes), as the lane movements and network windows'
        /// quick input do.
        /// </summary>
        protected void ShowQuickInputForPreviousFocusedControl(int targetSetting)
        {
            // Picks the property whose binding carries the control's value: IsChecked for a
            // ToggleButton (including CheckBox and RadioButton), SelectedValue for a ComboBox, and
            // Text for a TextBox. Any other control gives null, and quick input then does nothing.
            DependencyProperty property = PreviousFocusedControl is System.Windows.Controls.Primitives.ToggleButton ? System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty
                : PreviousFocusedControl is ComboBox ? System.Windows.Controls.Primitives.Selector.SelectedValueProperty
                : PreviousFocusedControl is TextBox ? TextBox.TextProperty : null;
            // GetBindingExpression returns null when the control has no binding on that property.
            // In that case record and path both stay null.
            System.Windows.Data.BindingExpression binding = property == null ? null : System.Windows.Data.BindingOperations.GetBindingExpression(PreviousFocusedControl, property);
            object record = binding?.ResolvedSource;
            string path = binding?.ResolvedSourcePropertyName;

            // Ends silently when there is no bound record or property name, or when the record
            // offers no quick input scopes.
            if (record == null || path == null || !QuickInputScopes.OfferedBy(record).Any())
                return;

            QuickInputDialog quickInputDialog = new QuickInputDialog()
            {
                Site = Site,
                Record = record,
                TargetSetting = targetSetting,
                ParaName_ForDisplay = path,
                Message = TryFindResource("dialogtextQuickInput_ApplyCurrentValueTo") as string,
                Owner = this
            };
            // ShowDialog returns a nullable bool, so a closed or cancelled dialog (false or null)
            // applies nothing.
            if (quickInputDialog.ShowDialog() == true)
                QuickInputScopes.Apply(record, path, quickInputDialog.TargetOption, quickInputDialog.TargetMCOption, quickInputDialog.TargetSequenceOption);
        }

        protected virtual void ResetToDefaultsTarget_GotFocus(object sender, RoutedEventArgs e)
        {
            // Same pattern as quick input: remember the control and enable the command only while
            // it has focus.
            PreviousFocusedControl = (Control)sender;
            IsResetToDefaultsEnabled = true;
        }
        protected virtual void ResetToDefaultsTarget_LostFocus(object sender, RoutedEventArgs e)
        {
            IsResetToDefaultsEnabled = false;
        }


        protected override void OnContentRendered(EventArgs e)
        {
            if (Site != null)
            {
                // An empty Intersectionid leaves the title unchanged. Otherwise the name is cut to
                // 50 characters: a 60-character name shows only its first 50.
                if (Site.Intersectionid != "")
                { Title += " - [" + Site.Intersectionid + "] " + (Site.Name.Length > 50 ? Site.Name.Remove(50) : Site.Name); }
            }

            base.OnContentRendered(e);
        }


        /// <summary>
        /// No checks at this level; every change is accepted.
        /// </summary>
        protected override bool DoValidateChanges()
        {
            return true;
        }


        protected override void DoAcceptChanges()
        {
            // DialogEdited is read once here, and that single value decides every later step,
            // including those after the base accept.
            bool dialogEdited = DialogEdited;

            if (dialogEdited)
            {
                Site.IsModified = true;

                if (!IsNetworkOutputValid)
                {
                    foreach (NetworkSite networkSite in Site.NetworkSites)
                    {
                        Network networkItem = networkSite.Network;

                        if (networkItem != null)
                        {
                            if (networkItem.IsOutputDataCompatible)
                            {
                                networkItem.RemoveOutput(true, true);
                            }
                        }
                    }
                }

                // On the process path the site is taken off the project's edited-object list
                // before the project-wide output removal below runs. Otherwise only the site's
                // output set is removed.
                if (_isProcessButtonClicked)
                {
                    Site.Project.RemoveObjectFromEditedObjects(Site);
                }
                else
                {
                    Site.RemoveOutputset(false, false, true);
                }
            }

            // Runs whether or not this dialog was edited.
            Site.Project.RemoveOutputsOfEditedObjects();
            base.DoAcceptChanges();

            // Processing starts only after the base accept has completed.
            if (_isProcessButtonClicked)
            {
                MainWindow window = Owner as MainWindow;

                if (window != null)
                {
                    // Runs only when the owner is a MainWindow; any other owner skips processing
                    // without notice.
                    window.ProcessingEngine.ProcessSite(window, Site);
                }
            }
            else
            {
                // Without processing, listeners are told the most recent output set changed, but
                // only when the dialog was edited.
                if (dialogEdited)
                { Site.NotifyOutputset_MostrecentChanged(); }
            }

            if (dialogEdited)
            {
                // Uses Application.Current.MainWindow rather than Owner, so the refresh happens
                // even when the dialog is owned by another window.
                Site.NotifyChangesSubmitted(false);
                (Application.Current.MainWindow as MainWindow).RefreshOtherSitesTableInAllNetworkSettingsSummary();
            }
        }


        protected override void DoRejectChanges()
        {
            // The base reject runs first, then the site's listeners are notified, and finally the
            // project's edited-object list is emptied on every reject.
            base.DoRejectChanges();

            if (DialogEdited)
            { Site.NotifyChangesRejected(); }

            Site.Project.ClearEditedObjects();
        }


        protected override void OnClosed(EventArgs e)
        {
            // Clears the highlight properties so the site shows no highlight after the dialog
            // closes.
            if (Site != null)
            {
                Site.CurrentLeg_ForHighlight = null;
                Site.CurrentLegItems_ForHighlight = null;
                Site.CurrentLaneMovements_ForHighlight = null;
            }
            base.OnClosed(e);
        }


        protected override void ProjectContextPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.ProjectContextPropertyChanged(args);

            // Looks the site up again by Site_id in the new current project; it becomes null if no
            // site matches. Assigning Site fires SitePropertyChanged, which clears the old site's
            // highlights.
            if (Site != null && Site.Project != ProjectContext.CurrentProject)
            { Site = ProjectContext.CurrentProject.AllSites.FirstOrDefault(s => s.Site_id == Site.Site_id); }
        }


    }
}
