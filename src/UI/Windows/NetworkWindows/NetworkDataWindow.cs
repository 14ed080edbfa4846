/*
 * Backs a dialog that edits one network's settings, driven by MasterNetworkBasedDialog through
 * overridden hooks. When the Network property is set, it stores the name and ID, collects the
 * distinct categories of the project's networks and sets up the route controls. Validation checks
 * the ID and input errors, and may show a warning that does not block. Accepting clears
 * multi-route output and, when edited, either reprocesses routes or sends a change notice.
 * Rejecting restores the stored name and ID before the base rejection runs.
 */
using AlroVex.GUIResources;
using AlroVex.SI.UI.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.Windows.NetworkWindows
{
    /// <summary>
    /// NetworkDataWindow: Dialog for editing network characteristics
    /// </summary>
    public partial class NetworkDataWindow : MasterNetworkBasedDialog
    {
        #region Private variables
        /// <summary>
        /// Set when a network is assigned and again on an edited accept, so DoRejectChanges
        /// restores the last accepted name and ID.
        /// </summary>
        private string _oldNetworkName;
        private string _oldNetworkID;
        /// <summary>
        /// Distinct non-empty categories in the project's sorted network order; null until a
        /// network is set, and rebuilt on each change.
        /// </summary>
        private List<string> NetworkCategoryList;
        #endregion

        #region Dependency properties

        #endregion



        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public NetworkDataWindow()
        {
            InitializeComponent();
            // Stores this window in the inherited dialog field.
            this.dialog = this;
        }

        #endregion

        #region Commands

        // The commands the window's command bindings name (the piece NetworkDataWindow.4 that
        // declared them is written against another data model and stays out of the build).
        public static readonly RoutedCommand AddCategoryCommand = new RoutedCommand("AddCategoryCommand", typeof(NetworkDataWindow));

        public static readonly RoutedCommand ResetDefaultMeasure = new RoutedCommand("ResetDefaultMeasure", typeof(NetworkDataWindow));

        /// <summary>
        /// Copies the five iteration and stopping settings from the project's model network onto
        /// this network.
        /// </summary>
        private void ResetDefaultMeasureExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            Model_Network model = Network.Model.ModelNetwork;

            Network.MaxIterations = model.MaxIterations;
            Network.StoppingDxPercent = model.StoppingDxPercent;
            Network.TwoLoops_OuterMaxIterations = model.TwoLoops_OuterMaxIterations;
            Network.TwoLoops_StoppingPercent = model.TwoLoops_StoppingPercent;
            Network.TwoLoops_InnerMaxIterations = model.TwoLoops_InnerMaxIterations;

            // Without this flag, DoAcceptChanges would skip its output refresh for a reset-only
            // edit.
            DialogEdited = true;
        }

        private void ResetDefaultMeasureCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // The reset is always available.
            e.CanExecute = true;
        }

        #endregion

        #region Overridden functions

        protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.NetworkPropertyChanged(args);

            if (Network != null)
            {
                _oldNetworkName = Network.Name;
                _oldNetworkID = Network.NetworkID;
                NetworkCategoryList = new List<string>();

                // The Contains check keeps only the first occurrence in sorted order, so
                // categories A, B, A give the list [A, B].
                foreach (Network n in Network.Project.SortedNetworks.Where(n => !string.IsNullOrEmpty(n.Category)))
                {
                    if (!NetworkCategoryList.Contains(n.Category))
                    {
                        NetworkCategoryList.Add(n.Category);
                    }
                }

                RefreshDialogTextAndNote();
                RefreshRouteSelection();

                // With no routes, the route list and its select-all checkbox are disabled rather
                // than focused.
                if (Network.Routes.Count > 0)
                {
                    RouteList.Focus();
                }
                else
                {
                    checkboxSelectAllRoutes.IsEnabled = false;
                    RouteList.IsEnabled = false;
                }
            }
        }

        /// <summary>
        /// Checks run in order: ID validation, control input errors, blank ID. The user-input speed
        /// check after them only warns and never blocks acceptance.
        /// </summary>
        protected override bool DoValidateChanges()
        {
            try
            {
                Network.ValidateNetworkid();
            }
            catch (Exception ex)
            {
                // Any exception from ValidateNetworkid fails validation, and its message is shown
                // in an OK-only box with the icon and do-not-show-again checkbox hidden.
                DoNotShowAgainMsgDialog msgdialog = new DoNotShowAgainMsgDialog(ex.Message)
                {
                    ShowYesButton = false,
                    ShowNoButton = false,
                    ShowOKButton = true,
                    IconVisibility = Visibility.Collapsed
                };
                msgdialog.checkboxDoNotShowAgain.Visibility = Visibility.Collapsed;
                msgdialog.Title = Application.Current.TryFindResource("msgboxtextErrorCaption") as string;
                msgdialog.Owner = this;
                msgdialog.ShowDialog();
                return false;
            }
            if (HasInputError(this))
            {
                return false;
            }
            // Only the empty string is caught here; a null ID does not match this test.
            if (Network.NetworkID == "")
            {
                ShowErrorMessage("Blank Network ID is not allowed.");
                return false;
            }

            if (DialogEdited)
            { 
                // Runs only for edited dialogs, and the result of the warning box is ignored.
                if(checkDesiredSpeedBicycleMC())
                    ShowWarningMessage(TryFindResource("msgboxtextNetworkDataBicycleDesiredSpeedCaption") as string);
            }
            return true;
        }

        private void ShowErrorMessage(string msg)
        {
            MessageBox.Show(this, msg, TryFindResource("msgboxtextErrorCaption") as string, MessageBoxButton.OK, MessageBoxImage.Error);
        }

        private void ShowWarningMessage(string msg)
        {
            MessageBox.Show(this, msg, TryFindResource("msgboxtextWarningCaption") as string, MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        protected override void DoAcceptChanges()
        {
            // Read once into a local, so the blocks before and after the base call act on the same
            // value.
            bool edited = DialogEdited;
            if (edited)
            {
                _oldNetworkName = Network.Name;
                _oldNetworkID = Network.NetworkID;
                // Existing multi-route output is cleared before the base accept, so only a
                // reprocess below can bring it back.
                Network.RemoveMultiRoutesOutput(OutputMode: false);
            }
            base.DoAcceptChanges();

            if (edited)
            {
                // Reprocessing needs a route included in the summary, existing network output, and
                // an application main window of type MainWindow; otherwise no processing happens.
                // With no included routes, listeners are told instead.
                if (Network.Routes.Any(r => r.IsIncludedInMultiRoutesSummary))
                {
                    if (Network.HasNetworkOutput)
                    {
                        MainWindow mainWindow = System.Windows.Application.Current.MainWindow as MainWindow;
                        if (mainWindow != null)
                        {
                            mainWindow.ProcessingEngine.ProcessNetworkByRoutes(mainWindow, Network, null,Network.AssignScheme);
                        }
                    }
                }
                else
                {
                    Network.NotifyNetworkMultiRoutesOutputChanged();
                }
            }
        }

        protected override void DoRejectChanges()
        {
            if (Network != null)
            {
                // Puts back the values stored at assignment or at the last edited accept.
                Network.Name = _oldNetworkName;
                Network.NetworkID = _oldNetworkID;
            }
            base.DoRejectChanges();
        }

        #endregion

        #region Tips Controls

        /// <summary>
        /// The tips panel is hidden, not collapsed, so its layout space stays reserved.
        /// </summary>
        private void togglebuttontips_Checked(object sender, RoutedEventArgs e)
        {
            dialogtips_bd.Visibility = Visibility.Visible;
        }
        private void togglebuttontips_Unchecked(object sender, RoutedEventArgs e)
        {
            dialogtips_bd.Visibility = Visibility.Hidden;
        }

        #endregion

        #region Speed Aapproach Input Helper

        /// <summary>
        /// Returns true when at least two included movement classes use user-input desired speed
        /// and one of them is class 4, and the list selection is either a Movement_class or a
        /// Network_mc not of class 4. For example, with user input on classes 1 and 4, a selected
        /// Network_mc of class 1 gives true, and one of class 4 gives false.
        /// </summary>
        private bool checkDesiredSpeedBicycleMC()
        {
            Movement_class mc = listboxMC.SelectedItem as Movement_class;
            Network_mc nmc = listboxMC.SelectedItem as Network_mc;
            if (Network.IncludedNetworkMCs.Any(m => m.DesiredSpeedMethod == (int)enumSIDesiredSpeedMethod.UserInput)
                && Network.IncludedNetworkMCs.Count(m => m.DesiredSpeedMethod == (int)enumSIDesiredSpeedMethod.UserInput) >= 2
                && Network.IncludedNetworkMCs.FirstOrDefault(m => m.MC_class == 4 && m.DesiredSpeedMethod == (int)enumSIDesiredSpeedMethod.UserInput) != null
                && mc != null)
                return true;
            else if (Network.IncludedNetworkMCs.Any(m => m.DesiredSpeedMethod == (int)enumSIDesiredSpeedMethod.UserInput) == false)
                return false;
            else if (Network.IncludedNetworkMCs.Count(m => m.DesiredSpeedMethod == (int)enumSIDesiredSpeedMethod.UserInput) < 2)
                return false;
            else if (Network.IncludedNetworkMCs.FirstOrDefault(m => m.MC_class == 4 && m.DesiredSpeedMethod == (int)enumSIDesiredSpeedMethod.UserInput) == null) //bicycle
                return false;
            else if (nmc == null)
                return false;
            else if (nmc.MC_class == 4) //bicycle
                return false;
            else
                return true;
        }

        #endregion

        #region Val

        /// <summary>
        /// Both focus overrides only call the base handlers.
        /// </summary>
        protected override void QuickInputTarget_GotFocus(object sender, RoutedEventArgs e)
        {
            base.QuickInputTarget_GotFocus(sender, e);
        }

        protected override void QuickInputTarget_LostFocus(object sender, RoutedEventArgs e)
        {
            base.QuickInputTarget_LostFocus(sender, e);
        }

        #endregion
    }
}
