/*
 * Runs the add-assignment wizard. The constructor makes the view model the DataContext and
 * subscribes to its ActionTriggered messages. Page and network messages rebuild the network canvas
 * of configurationControl once the page has loaded. FinishWizard sets DialogResult, copies
 * NewVolumeBin, raises AddNewNetwork and closes. When the window closes without a true
 * DialogResult and is not cancelled, the scheme is unlinked and the cloned network deleted, so
 * nothing from the wizard stays in the project. Escape asks for confirmation first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout.AssignNetwork;
using AlroVex.SI.Graphics.Layout.Network;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Extension;
using AlroVex.SI.UI.Windows.AssignWindows.AddAssignWizard;
using Application = System.Windows.Application;
using Brushes = System.Windows.Media.Brushes;
using Point = System.Windows.Point;
using TextBox = System.Windows.Controls.TextBox;

namespace AlroVex.SI.UI.Windows.AssignWindows
{
    /// <summary>
    ///     Interaction logic for AddAssignWizardDialog.xaml
    /// </summary>
    public partial class AddAssignWizardDialog : MasterSIProjectDBBasedWizardDialog
    {
        #region Member variables

        /// <summary>
        /// The same instance is passed to the base ViewModel property and set as DataContext; it is
        /// kept here typed to reach the wizard-specific members.
        /// </summary>
        private readonly AddAssignWizardViewModel _wizardViewModel;

        #endregion Member variables

        #region Public fields

        /// <summary>
        /// Filled only by CloseDialogAndSetAssignNetwork, so it stays null when the wizard is left
        /// without finishing.
        /// </summary>
        public SI.Data.AssignVolumeBin NewVolumeBin;

        #endregion Public fields

        #region Constructors

        /// <summary>
        /// The wizard works on the given project through its own view model, which is also the
        /// dialog's data context.
        /// </summary>
        public AddAssignWizardDialog(Project project)
            : this(new AddAssignWizardViewModel(project))
        {
        }

        /// <summary>
        /// Taking the view model as a parameter lets one instance go to both the base constructor
        /// and the field.
        /// </summary>
        private AddAssignWizardDialog(AddAssignWizardViewModel wizardViewModel)
            : base(wizardViewModel)
        {
            _wizardViewModel = wizardViewModel;
            InitializeComponent();
            DataContext = _wizardViewModel;
            // The view model holds a reference to this dialog through this handler until OnClosing
            // removes it.
            _wizardViewModel.ActionTriggered += OnViewModelActionTriggered;
            // Preview handling sees Escape before the focused child control can act on it.
            PreviewKeyDown += AddAssignWizardDialog_PreviewKeyDown;
        }

        #endregion Constructors

        protected override void OnClosing(CancelEventArgs e)
        {
            DoAcceptChanges();
            // Unsubscribing first means later view-model messages can no longer reach a closing
            // window.
            if (_wizardViewModel != null) _wizardViewModel.ActionTriggered -= OnViewModelActionTriggered;
            base.OnClosing(e);
            // A cancelled wizard unlinks its scheme from the zone group before OnClosed's check of
            // the project detects changes: still linked, the scheme would bring its folder and the
            // copy of the network into the project, and the next save would write them.
            if (!e.Cancel && DialogResult != true && _wizardViewModel?.SelectedAssignScheme != null)
                _wizardViewModel.SelectedAssignScheme.VolumeBin = null;
            // The copy is deleted as when another network is picked: its coordination group
            // sequences on the sites it shares would bring it into the project too.
            if (!e.Cancel && DialogResult != true && _wizardViewModel?.SelectedClonedNetwork != null)
                _wizardViewModel.ProjectContext.DeleteNetwork(_wizardViewModel.SelectedClonedNetwork, enumSIProjectEventType.NetworkDeleted);
        }

        private void OnViewModelActionTriggered(object sender, EventArgs e)
        {
            var customEventArgs = e as CustomEventArgs;
            // Only CustomEventArgs carry a message; other event args are ignored, as are unknown
            // messages in the switch.
            if (customEventArgs == null) return;

            var eventType = customEventArgs.Message;
            switch (eventType)
            {
                case "ChangeToConnectZonesPage":
                case "ChangeToSelectNetworkPage":
                case "ChangeSelectedNetwork":
                    // Deferring to Loaded priority lets the newly shown page create and lay out
                    // its controls before the canvas is rebuilt.
                    Dispatcher.BeginInvoke(
                        System.Windows.Threading.DispatcherPriority.Loaded,
                        new Action(() => { HandleConfigurationControlUpdate(customEventArgs.Message); }));
                    break;

                case "FinishWizard":
                    HandleFinishWizard();
                    break;
            }
        }

        private void HandleConfigurationControlUpdate(string eventType)
        {
            // Nothing is drawn until the control exists and a network has been cloned.
            if (configurationControl == null) return;
            if (_wizardViewModel?.SelectedClonedNetwork == null) return;

            #region Clear canvas from previous network if the user changed the selected network

            // With a configuration already shown, the old network's sites, links, zones and
            // connections are cleared from the canvas and the model. Without this clearing, the
            // new network would be drawn on top of the old one.
            if (configurationControl.Configuration != null)
            {
                configurationControl.SelectedZones.Clear();
                configurationControl.SelectedSite = null;
                configurationControl.SelectedZone = null;

                // ToList copies the children because removing from the collection while
                // enumerating it would throw; children of other types stay on the canvas.
                foreach (var item in configurationControl.canvas.Children.OfType<FrameworkElement>().ToList())
                {
                    if (item is SiteControl || item is ZoneControl || item is NetworkLink ||
                        item is NetworkLinkPoint1 || item is NetworkLinkPoint2 ||
                        item is AssignNetworkZoneConnection)
                        configurationControl.canvas.Children.Remove(item);
                }

                configurationControl.Configuration.Sites.Clear();
                configurationControl.Configuration.Links.Clear();
                configurationControl.Configuration.Zones.Clear();
                configurationControl.Configuration.ZoneConnections.Clear();

                configurationControl.NewAddedSites?.Clear();
                configurationControl.NewAddedLinks?.Clear();
                configurationControl.NewAddedZones?.Clear();
                configurationControl.NewAddedZoneConnections?.Clear();
            }

            #endregion Clear canvas from previous network if the user changed the selected network

            // Only the connect-zones page passes the scheme; the network-selection messages show
            // the network without one.
            if (eventType == "ChangeToConnectZonesPage")
                configurationControl.SetAssignWizardSelectedNetwork(_wizardViewModel.SelectedClonedNetwork,
                    _wizardViewModel.SelectedAssignScheme);
            else
                configurationControl.SetAssignWizardSelectedNetwork(_wizardViewModel.SelectedClonedNetwork, null);

            configurationControl.RefreshLinks();

            #region Set the scrollbar to 0

            scrollViewerConfigControl?.ScrollToVerticalOffset(0);

            #endregion Set the scrollbar to 0
        }

        private void HandleFinishWizard()
        {
            // Finishing does nothing while no network is cloned, and the dialog stays open.
            if (_wizardViewModel?.SelectedClonedNetwork != null)
                CloseDialogAndSetAssignNetwork(_wizardViewModel.SelectedClonedNetwork);
        }

        /// <summary>
        ///     Closes the dialog modal and sets DialogResult as true.
        /// </summary>
        public void CloseDialogAndSetAssignNetwork(SI.Data.Network newAssignNetwork)
        {
            // DialogResult is true before the window closes, so OnClosing keeps the linked scheme
            // and the cloned network.
            DialogEdited = true;
            DialogResult = true;

            NewVolumeBin = _wizardViewModel?.NewVolumeBin;

            // Skipped without a view model or project context; otherwise the event carries the
            // network's name, position and the network itself.
            _wizardViewModel?.ProjectContext
                ?.RaiseProjectEvent(enumSIProjectEventType.AddNewNetwork, newAssignNetwork.Name,
                    newAssignNetwork.Position, newAssignNetwork);

            Close();
        }

        public bool HasInputErrorCheck(DependencyObject obj)
        {
            // Only the first ValidatedNumericBox under the dialog is checked; with none present,
            // no error is reported.
            var zoneCoordinatesTextBoxes = this.FindChildren<ValidatedNumericBox>().FirstOrDefault();
            if (zoneCoordinatesTextBoxes == null) return false;

            return Validation.GetHasError(zoneCoordinatesTextBoxes);
        }

        private void AddAssignWizardDialog_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Escape:
                    // Answering No marks the key handled so Escape goes no further; Yes lets it
                    // through, and OnClosing then undoes the wizard's changes if the window
                    // closes.
                    if (MessageBox.Show(this,
                            Application.Current.TryFindResource("dialogtextAddAssignCancelConfirmation") as string,
                            Application.Current.TryFindResource("dialogtextAddAssignCancelConfirmationTitle") as string,
                            MessageBoxButton.YesNo) == MessageBoxResult.No)
                        e.Handled = true;
                    break;
            }
        }
    }
}
