/*
 * A dialog that lets the user rotate a network in 45-degree steps. The two rotate buttons change a
 * pending angle and an icon angle, but only when no site of the network is shared with another
 * network. On accept, the pending angle is applied to Network and then reset. The dialog also
 * shows or hides a tips panel from a toggle button, and enables a quick-input button only when the
 * previously focused control sits on the same tab as that button.
 */
namespace AlroVex.SI.UI.Windows.NetworkWindows
{
    #region directives

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Data;
    using AlroVex.SI.Data;
    using AlroVex.SI.UI.Controls;
    using AlroVex.SI.UI.Extension;

    #endregion

    public partial class RotateNetworkDialog : MasterNetworkBasedDialog
    {
        #region dependency properties

        /// <summary>
        /// Registered without metadata, so the default is 0.0. The rotate handlers change it by the
        /// same 45-degree steps as NetworkRotation but never wrap it, so it can grow past ±180.
        /// </summary>
        public static DependencyProperty NetworkIconRotationProperty =
            DependencyProperty.Register("NetworkIconRotation", typeof(double), typeof(RotateNetworkDialog));

        /// <summary>
        /// Pending rotation, in degrees, not yet applied to Network. The rotate handlers keep it in
        /// the range (-180, 180], and DoAcceptChanges resets it to 0 after applying it.
        /// </summary>
        public static DependencyProperty NetworkRotationProperty =
            DependencyProperty.Register("NetworkRotation", typeof(double), typeof(RotateNetworkDialog));

        #endregion

        public RotateNetworkDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Handles the PropertyChanged event of any property defined in the class.
        /// </summary>
        protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.NetworkPropertyChanged(args);
        }

        #region event handling

        private void togglebuttontips_Checked(Object sender, RoutedEventArgs e)
        {
            // Hidden rather than Collapsed, so the tips border keeps its layout space when it is
            // not shown.
            dialogtips_bd.Visibility = Visibility.Visible;
        }

        private void togglebuttontips_Unchecked(Object sender, RoutedEventArgs e)
        {
            dialogtips_bd.Visibility = Visibility.Hidden;
        }

        protected override void QuickInputTarget_GotFocus(Object sender, RoutedEventArgs e)
        {
            base.QuickInputTarget_GotFocus(sender, e);
        }

        protected override void QuickInputTarget_LostFocus(Object sender, RoutedEventArgs e)
        {
            base.QuickInputTarget_LostFocus(sender, e);
        }

        private void QuickInputButton_GotFocus(Object sender, RoutedEventArgs e)
        {
            switch (true)
            {
                // Quick input stays off when no control had focus before the button.
                case true when PreviousFocusedControl is null:
                // Quick input also stays off when the earlier control's nearest TabItem ancestor
                // differs from the button's, so input only targets a field on the same tab.
                case true when PreviousFocusedControl.FindAncestor<TabItem>() != (sender as Button).FindAncestor<TabItem>():
                    IsQuickInputEnabled = false;
                    break;
                default:
                    IsQuickInputEnabled = true;
                    break;
            }
        }

        private void QuickInputButton_LostFocus(Object sender, RoutedEventArgs e)
        {
            IsQuickInputEnabled = false;
            // Forgetting the earlier control here means the next button focus finds it null and
            // keeps quick input off until another field is focused.
            PreviousFocusedControl = null;
        }

        protected override void PreviousFocusedControlPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.PreviousFocusedControlPropertyChanged(args);
            // Each change of the remembered control re-runs the refresh, so the button state
            // follows the latest focused field.
            refreshQuickInputButton();
        }

        private void refreshQuickInputButton()
        {
            // Each case reads the binding path from the property a control of that type binds its
            // value through. The ValidatedNumericBox case comes before TextBox, so that type is
            // matched first.
            switch (true)
            {
                case true when PreviousFocusedControl is null:
                    break;
                case true when PreviousFocusedControl is ValidatedNumericBox:
                    String bindingPath = BindingOperations.GetBinding(PreviousFocusedControl, TextBox.TextProperty).Path.Path;
                    break;
                case true when PreviousFocusedControl is TextBox:
                    bindingPath = BindingOperations.GetBinding(PreviousFocusedControl, TextBox.TextProperty).Path.Path;
                    break;
                case true when PreviousFocusedControl is ComboBox:
                    bindingPath = BindingOperations.GetBinding(PreviousFocusedControl, ComboBox.SelectedValueProperty).Path.Path;
                    break;
                case true when PreviousFocusedControl is CheckBox:
                    bindingPath = BindingOperations.GetBinding(PreviousFocusedControl, ToggleButton.IsCheckedProperty).Path.Path;
                    break;
                case true when PreviousFocusedControl is RadioButton:
                    bindingPath = BindingOperations.GetBinding(PreviousFocusedControl, ToggleButton.IsCheckedProperty).Path.Path;
                    break;
            }
        }

        private void QuickInputButton_Click(Object sender, RoutedEventArgs e)
        {
            // When the control's DataContext is a collection, the current item of its default
            // collection view is used as the data object instead of the collection itself.
            Object tempDataContext = PreviousFocusedControl.DataContext is System.Collections.IEnumerable
                ? CollectionViewSource.GetDefaultView(PreviousFocusedControl.DataContext).CurrentItem
                : PreviousFocusedControl.DataContext;

            switch (true)
            {
                case true when PreviousFocusedControl is null:
                    break;
                case true when PreviousFocusedControl is ValidatedNumericBox:
                    String bindingPath = BindingOperations.GetBinding(PreviousFocusedControl, TextBox.TextProperty).Path.Path;
                    break;
                case true when PreviousFocusedControl is TextBox:
                    bindingPath = BindingOperations.GetBinding(PreviousFocusedControl, TextBox.TextProperty).Path.Path;
                    break;
                case true when PreviousFocusedControl is ComboBox:
                    bindingPath = BindingOperations.GetBinding(PreviousFocusedControl, ComboBox.SelectedValueProperty).Path.Path;
                    break;
                case true when PreviousFocusedControl is CheckBox:
                    bindingPath = BindingOperations.GetBinding(PreviousFocusedControl, ToggleButton.IsCheckedProperty).Path.Path;
                    break;
                case true when PreviousFocusedControl is RadioButton:
                    bindingPath = BindingOperations.GetBinding(PreviousFocusedControl, ToggleButton.IsCheckedProperty).Path.Path;
                    break;
            }
        }

        #endregion

        #region properties implementation

        public Double NetworkIconRotation
        {
            get { return (Double)GetValue(NetworkIconRotationProperty); }
            set { SetValue(NetworkIconRotationProperty, value); }
        }

        public Double NetworkRotation
        {
            get { return (Double)GetValue(NetworkRotationProperty); }
            set { SetValue(NetworkRotationProperty, value); }
        }

        #endregion

        #region subclassed methods

        protected override Boolean DoValidateChanges()
        {
            // Validation passes only when HasInputError finds no error anywhere in this dialog.
            if (!HasInputError(this))
            {
                return true;
            }

            return false;
        }

        protected override void DoAcceptChanges()
        {
            // Has the network been rotated?
            if (DialogEdited && (NetworkRotation != 0))
            {
                // The angle is cast to Int32 before the call. The handlers only move it in steps
                // of 45, so it is always a whole number here.
                Network.Rotate((Int32)NetworkRotation);
                // Resetting the angle means that accepting again without further clicks does not
                // rotate the network a second time.
                NetworkRotation = 0;
            }

            // The base call runs after the rotation is applied.
            base.DoAcceptChanges(); // always use this as the last statement
        }

        private void rotateLeft_Click(Object sender, RoutedEventArgs e)
        {
            // If a shared site blocks rotation, IsRotationAllowed has already shown the warning,
            // and nothing is changed.
            if (!IsRotationAllowed())
            {
                return;
            }

            NetworkRotation -= 45;
            NetworkIconRotation -= 45;
            // Wraps the angle into (-180, 180]. For example, from -135 one left click gives -180,
            // which becomes 180.
            if (NetworkRotation <= -180)
            {
                NetworkRotation += 360;
            }

            // Cannot trigger after a left step from a value in range. It keeps both handlers'
            // wrapping identical.
            if (NetworkRotation > 180)
            {
                NetworkRotation -= 360;
            }

            // Marks the dialog as edited so that DoAcceptChanges applies the pending angle.
            DialogEdited = true;
        }

        private void rotateRight_Click(Object sender, RoutedEventArgs e)
        {
            if (!IsRotationAllowed())
            {
                return;
            }

            NetworkRotation += 45;
            NetworkIconRotation += 45;
            if (NetworkRotation <= -180)
            {
                NetworkRotation += 360;
            }

            // For example, from 180 one right click gives 225, which wraps to -135.
            if (NetworkRotation > 180)
            {
                NetworkRotation -= 360;
            }

            DialogEdited = true;
        }

        /// <summary>
        /// Checks whether the rotation is allowed; it is not when any site of the network also belongs to other networks.
        /// </summary>
        private Boolean IsRotationAllowed()
        {
            Boolean toReturn;

            // Picks each network site whose Site belongs to more than one network. Despite the
            // name, this list holds the sites that block rotation.
            List<NetworkSite> allowedNetworkSites = Network.SortedNetworkSites
                .Where(nws => nws.Site.NetworkSites.Count() > 1).ToList();

            String networkSitesNotAllowed = null;

            if (allowedNetworkSites.Count <= 0)
            {
                toReturn = true;
            }
            else
            {
                foreach (NetworkSite networkSite in allowedNetworkSites)
                {
                    // Builds a list of site names, one per line, which is inserted into the
                    // localized message through String.Format.
                    networkSitesNotAllowed += networkSite.Name + Environment.NewLine;
                }

                showErrorMessage(String.Format(Application.Current.TryFindResource("dialogtextRotateNetwork_ErrorMessage1") as String, networkSitesNotAllowed));
                toReturn = false;
            }

            return toReturn;
        }

        private void showErrorMessage(String msg)
        {
            MessageBox.Show(msg, TryFindResource("msgboxtextRotateNetworkErrorCaption") as String, MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        private void dialog_Loaded(Object sender, RoutedEventArgs e)
        {
            // Requires the dialog template to contain an element named rootGrid with at least two
            // column definitions. Otherwise the cast or the indexer fails on load.
            Grid rootGrid = (Grid)Template.FindName("rootGrid", this);
            // The first column takes all remaining width, and the second is fixed at 5 pixels.
            rootGrid.ColumnDefinitions[0].Width = new GridLength(1, GridUnitType.Star);
            rootGrid.ColumnDefinitions[1].Width = new GridLength(5, GridUnitType.Pixel);
        }

        #endregion
    }
}
