/*
 * Provides a base dialog for editing an assignment scheme. Project, SelectedNetwork, AssignScheme,
 * PreviousFocusedControl and IsQuickInputEnabled are WPF dependency properties, and all but
 * IsQuickInputEnabled route changes through a static callback to a protected virtual hook for
 * subclasses. Focus handlers record the last focused input control and toggle the quick-input
 * flag. On accept, an edited dialog marks the scheme modified. The network is then either handed
 * to the main window's processing engine or has its output removed and change notifications
 * raised, and submitted notifications follow.
 */
using Microsoft.Win32;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Windows;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace AlroVex.SI.UI.Controls
{
    public class MasterAssignBasedDialog : MasterSIProjectDBBasedDialog
    {
        #region Assign Level

        /// <summary>
        /// These dictionaries are static, so every instance of this dialog and its subclasses
        /// shares the same three collections.
        /// </summary>
        public static Dictionary<string, object> list_AllAssignNetworks = new Dictionary<string, object>();
        public static Dictionary<string, object> list_AllSchemes = new Dictionary<string, object>();
        public static Dictionary<string, object> list_AllScenarios = new Dictionary<string, object>();

        /// <summary>
        /// Each registration defaults to null and names a static callback that forwards to the
        /// matching virtual hook below.
        /// </summary>
        public static readonly DependencyProperty AssignSchemeProperty = DependencyProperty.Register("AssignScheme", typeof(AssignScheme), typeof(MasterAssignBasedDialog), new UIPropertyMetadata(null, SelectedAssignSchemePropertyChanged));
        public static readonly DependencyProperty SelectedNetworkProperty = DependencyProperty.Register("SelectedNetwork", typeof(Network), typeof(MasterAssignBasedDialog), new UIPropertyMetadata(null, SelectedNetworkPropertyChanged));
        public static readonly DependencyProperty ProjectProperty = DependencyProperty.Register("Project", typeof(Project), typeof(MasterAssignBasedDialog), new UIPropertyMetadata(null, ProjectPropertyChanged));
        public static readonly DependencyProperty PreviousFocusedControlProperty = DependencyProperty.Register("PreviousFocusedControl", typeof(Control), typeof(MasterAssignBasedDialog), new UIPropertyMetadata(null, PreviousFocusedControlPropertyChanged));
        /// <summary>
        /// Defaults to false with no change callback, so setting it never reaches a virtual hook.
        /// </summary>
        public static readonly DependencyProperty IsQuickInputEnabledProperty = DependencyProperty.Register("IsQuickInputEnabled", typeof(Boolean), typeof(MasterAssignBasedDialog), new UIPropertyMetadata(false, null));

        /// <summary>
        /// The sender is cast to this class so the instance's overridable hook handles the change.
        /// </summary>
        static void PreviousFocusedControlPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args) => (obj as MasterAssignBasedDialog).PreviousFocusedControlPropertyChanged(args);
        public Control PreviousFocusedControl
        {
            get { return (Control)GetValue(PreviousFocusedControlProperty); }
            set { SetValue(PreviousFocusedControlProperty, value); }
        }

        public bool IsQuickInputEnabled
        {
            get { return (Boolean)GetValue(IsQuickInputEnabledProperty); }
            set { SetValue(IsQuickInputEnabledProperty, value); }
        }

        static void SelectedNetworkPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args) => (obj as MasterAssignBasedDialog).SelectedNetworkPropertyChanged(args);
        public Network SelectedNetwork
        {
            get { return (Network)GetValue(SelectedNetworkProperty); }
            set { SetValue(SelectedNetworkProperty, value); }
        }

        static void ProjectPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args) => (obj as MasterAssignBasedDialog).ProjectPropertyChanged(args);
        public Project Project
        {
            get { return (Project)GetValue(ProjectProperty); }
            set { SetValue(ProjectProperty, value); }
        }

        static void SelectedAssignSchemePropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args) => (obj as MasterAssignBasedDialog).SelectedAssignSchemePropertyChanged(args);
        public AssignScheme AssignScheme
        {
            get { return (AssignScheme)GetValue(AssignSchemeProperty); }
            set { SetValue(AssignSchemeProperty, value); }
        }

        /// <summary>
        /// Empty at this level; subclasses override these hooks to react when the bound values
        /// change.
        /// </summary>
        protected virtual void PreviousFocusedControlPropertyChanged(DependencyPropertyChangedEventArgs args) { }

        protected virtual void SelectedNetworkPropertyChanged(DependencyPropertyChangedEventArgs args) { }

        protected virtual void SelectedAssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args) { }

        protected virtual void ProjectPropertyChanged(DependencyPropertyChangedEventArgs args) { }

        /// <summary>
        /// Meant to be attached to input controls' GotFocus; the sender must be a Control or the
        /// cast throws.
        /// </summary>
        protected virtual void QuickInputTarget_GotFocus(object sender, RoutedEventArgs e)
        {
            PreviousFocusedControl = (Control)sender; IsQuickInputEnabled = true;
        }

        /// <summary>
        /// Only the flag is cleared; PreviousFocusedControl keeps the last control after focus
        /// leaves it.
        /// </summary>
        protected virtual void QuickInputTarget_LostFocus(object sender, RoutedEventArgs e)
        {
            IsQuickInputEnabled = false;
        }

        protected override void OnContentRendered(EventArgs e)
        {
            base.OnContentRendered(e);

            // Without a scheme or its network the title stays as it is.
            if (AssignScheme is null || AssignScheme.Network is null) { return; }

            // Names longer than 50 characters are cut to their first 50, e.g. NetworkID 7 and Name
            // "Main" append " - [7] Main".
            Title += " - [" + AssignScheme.Network.NetworkID + "] " + (AssignScheme.Network.Name.Length > 50 ? AssignScheme.Network.Name.Remove(50) : AssignScheme.Network.Name);
        }

        /// <summary>
        /// Returns false unless a subclass overrides it.
        /// </summary>
        internal virtual bool OverrideProcessCheck() { return false; }

        /// <summary>
        /// Validation always passes at this level.
        /// </summary>
        protected override bool DoValidateChanges() { return true; }

        protected override void DoAcceptChanges()
        {
            // Read once before the base accept runs, so every later branch uses the value as it
            // stood on entry.
            bool dialogEdited = DialogEdited;

            if (dialogEdited)
            {
                AssignScheme.IsModified = true;

                if (!_isProcessButtonClicked)
                {
                    // Existing output is removed only when edits are accepted without processing,
                    // since nothing regenerates it then.
                    AssignScheme.Network.RemoveOutput(false, true);
                }
            }

            base.DoAcceptChanges();

            // Processing starts whether or not the dialog was edited.
            if (_isProcessButtonClicked)
            {
                MainWindow mainWindow = (base.Owner as MainWindow);

                // If the owner is not a MainWindow, no processing starts.
                if (mainWindow != null)
                {
                    mainWindow.ApplicationStatus = 1;    // Processing
                    mainWindow.ProcessingEngine.ProcessNetwork(mainWindow, AssignScheme.Network);
                }
            }
            else if (dialogEdited)
            {
                // Output-changed notifications go out only for edits accepted without processing.
                AssignScheme.NotifyOutputAssignSchemeChanged();
                AssignScheme.Network.NotifyNetworkOutputChanged();
            }

            if (dialogEdited)
            {
                // Submitted notifications come last, after output removal or processing has been
                // started.
                AssignScheme.NotifyChangesSubmitted(false);
                AssignScheme.Network.NotifyChangesSubmitted(false);
            }
        }

        /// <summary>
        /// Adds nothing to the base rejection.
        /// </summary>
        protected override void DoRejectChanges() { base.DoRejectChanges(); }

        #endregion Assign Level
    }
}
