/*
 * A WPF dialog for choosing which routes of a network go into a multi-route summary and for
 * setting multi-route output options. When Network is set, the select-all box is synced with the
 * routes, and the route controls are disabled if there are no routes. Route checkboxes change each
 * route's IsIncludedInMultiRoutesSummary and set DialogEdited. A quick input button reads the
 * binding path of the last focused field and can push four multi-route settings to all networks
 * through IAllNetworks, recording the source object in the static list_AllNetworks. On accept, an
 * edited dialog drops the existing multi-route output and may rerun route processing.
 */
using System.Linq;
using AlroVex.SI.Data;
using AlroVex.SI.Graphics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Extension;
using System.Collections;
using Selector = System.Windows.Controls.Primitives.Selector;

namespace AlroVex.SI.UI.Windows.NetworkWindows
{
    /// <summary>Interaction logic for NetworkRouteOutputOptionsDialog.xaml</summary>

    public partial class NetworkRouteOutputOptionsDialog : MasterNetworkBasedDialog
    {
        #region Constructors

        public NetworkRouteOutputOptionsDialog ()
        {
            InitializeComponent ();
        }

        #endregion

        #region Helpers

        ///--------------------------------------------------------------------------------------------------
        /// @brief	Sets up dialog after Network has been set
        ///--------------------------------------------------------------------------------------------------

        protected override void NetworkPropertyChanged (DependencyPropertyChangedEventArgs args)
        {
            // Base handling runs first; a null Network leaves the controls as they are, so the
            // route code below never sees a null network.
            base.NetworkPropertyChanged (args);

            if (Network == null) return;

            // Set up route list

            RefreshRouteSelection ();

            // With no routes, All() in RefreshRouteSelection returns true and the select-all box
            // shows checked, so both route controls are disabled and focus is left alone.
            if (Network.Routes.Count == 0)
            {
                checkboxSelectAllRoutes.IsEnabled = false;
                RouteList.IsEnabled = false;
                return;
            }

            RouteList.Focus ();
        }

        #endregion

        #region Tips display

        private void togglebuttontips_Checked (object sender, RoutedEventArgs e)
        {
            // Hidden keeps the tips border's layout space, unlike Collapsed, so the dialog does
            // not resize when tips are toggled.
            dialogtips_bd.Visibility = Visibility.Visible;
        }

        private void togglebuttontips_Unchecked (object sender, RoutedEventArgs e)
        {
            dialogtips_bd.Visibility = Visibility.Hidden;
        }

        ///--------------------------------------------------------------------------------------------------
        /// Quick input for setting multiple options at once
        ///--------------------------------------------------------------------------------------------------

        #region Focus control

        protected override void QuickInputTarget_GotFocus (object sender, RoutedEventArgs e)
        {
            base.QuickInputTarget_GotFocus (sender, e);
        }

        protected override void QuickInputTarget_LostFocus (object sender, RoutedEventArgs e)
        {
            base.QuickInputTarget_LostFocus (sender, e);
        }

        private void QuickInputButton_GotFocus (object sender, RoutedEventArgs e)
        {
            // The button is enabled only when the remembered control sits in the same TabItem as
            // the button; a null control or one on another tab disables it, so a value from
            // another tab is not offered.
            if (PreviousFocusedControl == null || PreviousFocusedControl.FindAncestor<TabItem> () != (sender as Button).FindAncestor<TabItem> ())
            {
                IsQuickInputEnabled = false;
                return;
            }

            IsQuickInputEnabled = true;
        }

        private void QuickInputButton_LostFocus (object sender, RoutedEventArgs e)
        {
            // Leaving the button clears both the flag and the remembered control, so each quick
            // input needs a fresh focus on a field followed by the button.
            IsQuickInputEnabled = false;
            PreviousFocusedControl = null;
        }

        protected override void PreviousFocusedControlPropertyChanged (DependencyPropertyChangedEventArgs args)
        {
            base.PreviousFocusedControlPropertyChanged (args);
            // Runs after base handling each time PreviousFocusedControl changes.
            refreshQuickInputButton ();
        }

        private void refreshQuickInputButton ()
        {
            if (PreviousFocusedControl == null)
                return;

            string propertyPath;

            // The first matching case wins, so ValidatedNumericBox is tested before the general
            // TextBox case; each matched control must carry a binding on that property, or
            // GetBinding returns null and reading Path throws.
            switch (PreviousFocusedControl)
            {
                case CheckBox _:
                    propertyPath = BindingOperations.GetBinding (PreviousFocusedControl, ToggleButton.IsCheckedProperty).Path.Path;
                    break;

                case ValidatedNumericBox _:
                    propertyPath = BindingOperations.GetBinding (PreviousFocusedControl, TextBox.TextProperty).Path.Path;
                    break;

                case ComboBox _:
                    propertyPath = BindingOperations.GetBinding (PreviousFocusedControl, Selector.SelectedValueProperty).Path.Path;
                    break;

                case TextBox _:
                    propertyPath = BindingOperations.GetBinding (PreviousFocusedControl, TextBox.TextProperty).Path.Path;
                    break;

                case RadioButton _:
                    // Remember: "Radio buttons" are actually ToggleButtons in ControlTemplate
                    propertyPath = BindingOperations.GetBinding (PreviousFocusedControl, RadioButton.IsCheckedProperty).Path.Path;
                    break;
            }
        }

        private void QuickInputButton_Click (object sender, RoutedEventArgs e)
        {
            object a = null;
            string propertyPath = "";

            if (PreviousFocusedControl == null)
                return;

            // Now get the item for assigning new values

            object dataContext = PreviousFocusedControl.DataContext;

            // When the DataContext is a collection, the current item of its default collection
            // view is the object being edited; a plain object is used as it is.
            if (dataContext is IEnumerable)
            {
                a = CollectionViewSource.GetDefaultView (dataContext).CurrentItem;
            }
            else
            {
                a = dataContext;
            }

            // For other control types propertyPath stays empty, no case below matches, and the
            // click does nothing.
            switch (PreviousFocusedControl)
            {
                case CheckBox _:
                    propertyPath += BindingOperations.GetBinding (PreviousFocusedControl, ToggleButton.IsCheckedProperty).Path.Path;
                    break;

                case ValidatedNumericBox _:
                    propertyPath += BindingOperations.GetBinding (PreviousFocusedControl, TextBox.TextProperty).Path.Path;
                    break;

                case ComboBox _:
                    propertyPath += BindingOperations.GetBinding (PreviousFocusedControl, Selector.SelectedValueProperty).Path.Path;
                    break;

                case TextBox _:
                    propertyPath += BindingOperations.GetBinding (PreviousFocusedControl, TextBox.TextProperty).Path.Path;
                    break;

                case RadioButton _:
                    // Remember: "Radio buttons" are actually ToggleButtons in ControlTemplate
                    propertyPath += BindingOperations.GetBinding (PreviousFocusedControl, RadioButton.IsCheckedProperty).Path.Path;
                    break;
            }

            // Only these four binding paths can be applied to all networks; the string must equal
            // the binding Path exactly.
            switch (propertyPath)
            {
                case "MultiRoutesSummaryOption":
                    {
                        // ShowDialog blocks until the user chooses; only the AllNetworks choice
                        // acts here. The bound object must implement IAllNetworks or the cast
                        // throws, and it is then stored under the property name in the static
                        // list_AllNetworks, shared by every MasterNetworkBasedDialog.
                        QuickInputDialog dialog = new QuickInputDialog () {TargetSetting = 14, ParaName_ForDisplay = "Network Summary (by Routes)", Message = TryFindResource ("dialogtextQuickInput_ApplyCurrentSettingTo") as string, Owner = this};
                        dialog.ShowDialog ();
                        if (dialog.TargetOption == enumSIQuickInputTargetOptions.AllNetworks)
                        {
                            ((IAllNetworks)a).ApplyToAllNetworks (propertyPath);
                            MasterNetworkBasedDialog.list_AllNetworks[propertyPath] = a;
                        }

                        break;
                    }
                case "MultiRoutesDisplayOption":
                    {
                        // Same flow as above, for the route display option.
                        QuickInputDialog dialog = new QuickInputDialog () {TargetSetting = 14, ParaName_ForDisplay = "Network Displays (by Routes)", Message = TryFindResource ("dialogtextQuickInput_ApplyCurrentSettingTo") as string, Owner = this};
                        dialog.ShowDialog ();
                        if (dialog.TargetOption == enumSIQuickInputTargetOptions.AllNetworks)
                        {
                            ((IAllNetworks)a).ApplyToAllNetworks (propertyPath);
                            MasterNetworkBasedDialog.list_AllNetworks[propertyPath] = a;
                        }

                        break;
                    }
                case "MultiRoutesDisplayMCClass":
                    {
                        // Same flow, for the movement setting of route displays.
                        QuickInputDialog dialog = new QuickInputDialog () {TargetSetting = 14, ParaName_ForDisplay = "Network Displays (by Routes) - Movements", Message = TryFindResource ("dialogtextQuickInput_ApplyCurrentSettingTo") as string, Owner = this};
                        dialog.ShowDialog ();
                        if (dialog.TargetOption == enumSIQuickInputTargetOptions.AllNetworks)
                        {
                            ((IAllNetworks)a).ApplyToAllNetworks (propertyPath);
                            MasterNetworkBasedDialog.list_AllNetworks[propertyPath] = a;
                        }

                        break;
                    }
                case "MultiRoutesSummaryMCClass":
                    {
                        // Same flow, for the movement setting of the route summary.
                        QuickInputDialog dialog = new QuickInputDialog () {TargetSetting = 14, ParaName_ForDisplay = "Network Summary (by Routes) - Movements", Message = TryFindResource ("dialogtextQuickInput_ApplyCurrentSettingTo") as string, Owner = this};
                        dialog.ShowDialog ();
                        if (dialog.TargetOption == enumSIQuickInputTargetOptions.AllNetworks)
                        {
                            ((IAllNetworks)a).ApplyToAllNetworks (propertyPath);
                            MasterNetworkBasedDialog.list_AllNetworks[propertyPath] = a;
                        }

                        break;
                    }
            }
        }

        #endregion

        #region Turn in-flyout tips on and off

        private void togglebuttontips1_Checked (object sender, RoutedEventArgs e)
        {
        }

        private void togglebuttontips1_Unchecked (object sender, RoutedEventArgs e)
        {
        }

        private void cboLOSMethod_SelectionChanged (object sender, SelectionChangedEventArgs e)
        {
            // RemovedItems is empty for the first selection made when bindings load, so only a
            // change away from an existing value marks the dialog edited.
            if (!DialogEdited && e.RemovedItems.Count > 0)
                DialogEdited = true;
        }

        private void ComboBoxMC_SelectionChanged (object sender, SelectionChangedEventArgs e)
        {
            // Same rule as the LOS method box: the initial selection does not count as an edit.
            if (!DialogEdited && e.RemovedItems.Count > 0)
                DialogEdited = true;
        }

        #endregion

        #endregion

        #region Route List

        private void checkboxSelectAllRoutes_Click (object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool; only true includes every route, and false or null
            // clears every route's flag.
            switch (checkboxSelectAllRoutes.IsChecked)
            {
                case true:
                    foreach (Route r in Network.Routes)
                        r.IsIncludedInMultiRoutesSummary = true;
                    break;
                default:
                    foreach (Route r in Network.Routes)
                        r.IsIncludedInMultiRoutesSummary = false;
                    break;
            }

            // Setting DialogEdited makes DoAcceptChanges remove the multi-route output and
            // possibly rebuild it.
            if (!DialogEdited)
                DialogEdited = true;
        }

        private void RefreshRouteSelection ()
        {
            // True only when every route is included; for example three routes with one excluded
            // gives false, and an empty route list gives true.
            if (Network.Routes.All (r => r.IsIncludedInMultiRoutesSummary))
                checkboxSelectAllRoutes.IsChecked = true;
            else
                checkboxSelectAllRoutes.IsChecked = false;
        }

        /// <summary>
        /// A single route toggle refreshes the select-all box and marks the dialog edited.
        /// </summary>
        private void checkboxRoute_Click (object sender, RoutedEventArgs e)
        {
            RefreshRouteSelection ();

            if (!DialogEdited)
                DialogEdited = true;
        }

        #endregion

        #region Dialog Functionality

        protected override bool DoValidateChanges ()
        {
            // Acceptance is refused while HasInputError reports an error for this dialog.
            if (HasInputError (this))
            {
                return false;
            }

            return true;
        }

        protected override void DoAcceptChanges ()
        {
            MainWindow mainWin;

            // Test if the dialog has been edited by the user
            // - if YES, remove multi routes output
            // - if NO, no need

            bool isEdited = DialogEdited;
            // The flag is copied once so the same value drives both the removal before and the
            // reprocessing after base.DoAcceptChanges.
            if (isEdited)
                Network.RemoveMultiRoutesOutput (false);

            base.DoAcceptChanges ();

            if (!isEdited)
                return;

            // With no route included there is nothing to process, so listeners are only told that
            // the multi-route output changed after its removal.
            if (!Network.Routes.Any (r => r.IsIncludedInMultiRoutesSummary))
            {
                Network.NotifyNetworkMultiRoutesOutputChanged ();
                return;
            }

            // Reprocessing runs only when the network already has output; otherwise nothing is
            // recomputed.
            if (!Network.HasNetworkOutput)
                return;

            // The processing engine is reached through the application's main window; if that
            // window is not a MainWindow, no reprocessing happens.
            mainWin = Application.Current.MainWindow as MainWindow;
            if (mainWin != null)
                mainWin.ProcessingEngine.ProcessNetworkByRoutes (mainWin, Network, null, Network.AssignScheme);
        }

        #endregion

        #region Loading and Sizing

        private void dialog_Loaded (object sender, RoutedEventArgs e)
        {
            // rootGrid comes from the control template, which exists only once it is applied,
            // hence this runs in Loaded; the template must define at least two columns. Column 0
            // takes all remaining width and column 1 is fixed at 5 pixels.
            Grid b = (Grid)Template.FindName ("rootGrid", this);
            b.ColumnDefinitions[0].Width = new GridLength (1, GridUnitType.Star);
            b.ColumnDefinitions[1].Width = new GridLength (5, GridUnitType.Pixel);
        }
        #endregion

    }
}
