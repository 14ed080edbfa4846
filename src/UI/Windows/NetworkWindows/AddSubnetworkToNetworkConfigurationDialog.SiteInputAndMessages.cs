/*
 * Handles the canvas commands and helper dialogs of the window that adds subnetworks to a network
 * configuration. Two command handlers decide whether a link or site may be sent to back and
 * whether a site's subnetwork may be removed. ShowSiteInputDialog opens a site input dialog,
 * chosen by a numeric id through CreateInputDialog, after a license check. It then detaches that
 * dialog and refreshes the links on configurationControl. The remaining members set up coordinated
 * options, show message boxes, build the title and zoom the canvas by changing
 * configurationControl.Scale.
 */
using Newtonsoft.Json;
using AlroVex.SI.Data;
using AlroVex.SI.Licensing;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Color = System.Windows.Media.Color;
using MessageBox = System.Windows.MessageBox;
using Point = System.Windows.Point;
using AlroVex.SI.Graphics.Layout.Network;
using System.Windows.Markup;
using System.Xaml;


namespace AlroVex.SI.UI.Windows.NetworkWindows
{
    public partial class AddSubnetworkToNetworkConfigurationDialog : Controls.MasterNetworkBasedDialog
    {
        /// <summary>
        /// Enables send-to-back for an item unless it already sits at the lowest Z index among all
        /// links and sites. For example, with links at 2 and 4 and sites at 3 and 6, the range is 2
        /// to 6, so the link at 2 is disabled and the link at 4 is enabled.
        /// </summary>
        private void commandSendToBack_CanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            List<NetworkLink> networkLinks = configurationControl.canvas.Children.OfType<NetworkLink>().ToList();
            List<SiteControl> siteControls = configurationControl.canvas.Children.OfType<SiteControl>().ToList();

            // An empty list falls back to 1, and that 1 still takes part in the overall max and
            // min. With no links and sites at 3 to 5, the minimum becomes 1, so every site is
            // enabled.
            int maxNetworkLinkZIndex = networkLinks.Count() > 0 ? networkLinks.Max(c => c.ZIndex) : 1;
            int minNetworkLinkZIndex = networkLinks.Count() > 0 ? networkLinks.Min(c => c.ZIndex) : 1;
            int maxSiteControlZIndex = siteControls.Count > 0 ? siteControls.Max(s => s.ZIndexSiteControl) : 1;
            int minSiteControlZIndex = siteControls.Count > 0 ? siteControls.Min(s => s.ZIndexSiteControl) : 1;

            int maxZIndex = Math.Max(maxNetworkLinkZIndex, maxSiteControlZIndex);
            int minZIndex = Math.Min(minNetworkLinkZIndex, minSiteControlZIndex);

            if (e.Parameter is NetworkLink)
            {
                // When every Z index is equal, the command stays enabled even for the lowest item.
                e.CanExecute = maxZIndex == minZIndex ||
                    (maxZIndex > minZIndex && (e.Parameter as NetworkLink).ZIndex > minZIndex && !((e.Parameter as NetworkLink).ZIndex > maxZIndex));
            }
            else if (e.Parameter is SiteControl)
            {
                e.CanExecute = maxZIndex == minZIndex ||
                    (maxZIndex > minZIndex && (e.Parameter as SiteControl).ZIndexSiteControl > minZIndex && !((e.Parameter as SiteControl).ZIndexSiteControl > maxZIndex));
            }
            else
            {
                // Parameters that are neither a link nor a site control disable the command.
                e.CanExecute = false;
            }
        }

        /// <summary>
        /// Removes the subnetwork owning the clicked site, then refreshes the subnetwork list with
        /// that same subnetwork.
        /// </summary>
        private void commandRemoveNetwork_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            var siteControl = e.OriginalSource as SiteControl;

            if (siteControl != null)
            {
                // The subnetwork is the one whose network holds the control's site, so it may be
                // null if no entry matches.
                NetworkConfigurationSubnetwork subnetwork = siteControl.ConfigurationSite.Configuration.Subnetworks.FirstOrDefault(c => c.Network.NetworkSites.Any(ns => ns.Site == siteControl.ConfigurationSite.Site));
                RemoveSubnetworkFromNetwork(subnetwork);
                refreshSubNetworksList(subnetwork,false);
            }
        }
        /// <summary>
        /// Allows removal only for sites that are not in the configuration's own Network, that is,
        /// sites brought in through a subnetwork. A site of the main network keeps the command
        /// disabled.
        /// </summary>
        private void commandRemoveNetwork_CanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            if (e.OriginalSource is SiteControl)
            {
                var siteControl = e.OriginalSource as SiteControl;
                if (siteControl.ConfigurationSite.Configuration.Network.NetworkSites.Select(s => s.Site).Contains(siteControl.ConfigurationSite.Site))
                {
                    e.CanExecute = false;
                }
                else
                {
                    e.CanExecute = true;
                }
            }
            else
            {
                e.CanExecute = false;
            }
        }
        /// <summary>
        /// Opens the input dialog for param modally on the given site. Errors from creating or
        /// showing it are reported through ShowErrorMessage.
        /// </summary>
        private void ShowSiteInputDialog(Site site, int param)
        {
            AlroVex.SI.UI.Controls.MasterSiteBasedDialog dialog = null;
            TabItemBase tab;

            try
            {
                // Unlicensed use shows a warning and returns before any dialog is created.
                if (!((bool)LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.IsLicensedProperty)))
                {
                    ShowWarningMessage(TryFindResource("msgboxtextUnlicensedCannotInputOutputDataWarning") as string);
                    return;
                }

                // An id outside 0 to 12 gives null, so the Site assignment below throws and the
                // outer catch reports it.
                dialog = CreateInputDialog(param);

                // Priorities, phasing timing and lane movements dialogs need movement control
                // data, so it is reset first if it was never initiated.
                if (!site.IsMovControlDataInitiated &&
                    (dialog is PrioritiesDialog || dialog is PhasingTimingDialog || dialog is LaneMovementsDialog))
                    site.ResetMovControlData();

                dialog.Site = site;
                dialog.Owner = Application.Current.MainWindow;
                dialog.IsDialogProcessEnabled = false;
                dialog.ShowDialog();

                // Cleanup after the dialog closes has its own empty catch, so a failure here is
                // not shown as an error.
                try
                {
                    // Clearing command bindings and data bindings and nulling Site detaches the
                    // closed dialog from the site.
                    dialog.CommandBindings.Clear();
                    BindingOperations.ClearAllBindings(dialog);
                    dialog.Site = null;

                    tab = ((MainWindow)Application.Current.MainWindow).TabControlManager.SelectedTabManager.ActiveTab;
                    if (tab != null)
                        tab.FocusOnContent();

                    // Links are redrawn because the dialog may have changed the site's data.
                    configurationControl.RefreshLinks();
                }
                catch (System.Exception)
                {
                }
            }
            catch (System.Exception e)
            {
                ShowErrorMessage(e.Message);
            }
        }
        /// <summary>
        /// Returns true only when the user answers Yes to the merge warning.
        /// </summary>
        public bool showWarningMessage()
        {
            return MessageBox.Show(TryFindResource("msgboxtextMergeNetworkConfigWarningText") as string, TryFindResource("msgboxtextMergeNetworkConfigWarningCaption") as string, MessageBoxButton.YesNo, MessageBoxImage.Information) == MessageBoxResult.Yes;
        }
        /// <summary>
        /// msg is a resource key looked up in the application resources, and the dialog offers only
        /// Yes and No. showMsg receives the dialog's ShowConfirmationMsg value after it closes.
        /// </summary>
        private GeneralPurposeModelDialog.DlgResults showConfirmMessage(string msg, out bool showMsg)
        {
            DoNotShowAgainMsgDialog confirmationDialog = new DoNotShowAgainMsgDialog(Application.Current.TryFindResource(msg) as string);
            confirmationDialog.Owner = this;
            confirmationDialog.ShowCancelButton = false;
            confirmationDialog.ShowApplyButton = false;
            confirmationDialog.ShowOKButton = false;
            confirmationDialog.ShowYesButton = true;
            confirmationDialog.ShowNoButton = true;
            confirmationDialog.ShowDialog();

            showMsg = confirmationDialog.ShowConfirmationMsg;
            return confirmationDialog.ButtonClicked;
        }
        /// <summary>
        /// Same as showConfirmMessage but offers only an OK button.
        /// </summary>
        private GeneralPurposeModelDialog.DlgResults showNewFeatureMessage(string msg, out bool showMsg)
        {
            DoNotShowAgainMsgDialog confirmationDialog = new DoNotShowAgainMsgDialog(Application.Current.TryFindResource(msg) as string);
            confirmationDialog.Owner = this;
            confirmationDialog.ShowCancelButton = false;
            confirmationDialog.ShowApplyButton = false;
            confirmationDialog.ShowOKButton = true;
            confirmationDialog.ShowYesButton = false;
            confirmationDialog.ShowNoButton = false;
            confirmationDialog.ShowDialog();

            showMsg = confirmationDialog.ShowConfirmationMsg;
            return confirmationDialog.ButtonClicked;
        }

        /// <summary>
        /// A null network defaults to the dialog's Network.
        /// </summary>
        private void InitiateNetworkSiteData(Network network = null, bool isSubNetwork = false)
        {
            bool optionCoordinated = false;

            if (network == null)
            {
                network = Network;
            }

            // Either call marks optionCoordinated when it changes the network.
            network.InitiateCoordinatedOption(ref optionCoordinated);
            network.CheckReferenceSiteOrCCG(ref optionCoordinated);

            if (optionCoordinated)
            {
                // For a subnetwork, the changes are not recorded as an edit of this dialog.
                if (isSubNetwork )
                {
                    return;
                    
                }

                // Marks the dialog as edited only when the main network's coordinated options
                // changed.
                DialogEdited = true;
            }
        }

        private void ShowWarningMessage(string msg)
        {
            MessageBox.Show(Application.Current.MainWindow, msg, TryFindResource("msgboxtextWarningCaption") as string, MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        private void ShowErrorMessage(string msg)
        {
            MessageBox.Show(Application.Current.MainWindow, msg, TryFindResource("msgboxtextErrorCaption") as string, MessageBoxButton.OK, MessageBoxImage.Error);
        }

        /// <summary>
        /// Maps the numeric ids used by ShowSiteInputDialog to new dialog instances. Any unlisted
        /// id returns null.
        /// </summary>
        private MasterSiteBasedDialog CreateInputDialog(int dialog_id)
        {
            switch (dialog_id)
            {
                // INTERSECTION //
                case 0:
                    // The intersection dialog opens with leg changes disallowed.
                    return new IntersectionDialog { AllowLegChanges = false };

                // GEOMETRY //
                case 1:
                    return new MovementDefinitionsDialog();
                case 2:
                    return new GeometryDialog();
                case 3:
                    return new LaneMovementsDialog();
                case 4:
                    return new RoundaboutsDialog();
                case 5:
                    return new PedestrianMovementsDialog();
                case 6:
                    return new VolumesDialog();

                // CONTROL //
                case 7:
                    return new PrioritiesDialog();
                case 8:
                    return new GapAcceptanceDialog();
                case 9:
                    return new VehicleMovementDataDialog();
                case 10:
                    return new PhasingTimingDialog();
                case 11:
                    return new DemandAndSensitivityAnalysisDialog();
                case 12:
                    return new AdvancedModelSettingsDialog();
                default:
                    return null;
            }
        }

        /// <summary>
        /// Appends the network name, cut to its first 30 characters, to the base title from
        /// resources. A 45-character name shows only its first 30.
        /// </summary>
        private void UpdateDialogTitle()
        {
            string title = (string)FindResource("dialogtextNetworkConfiguration");

            // The comparison only skips the update while the title equals the bare base title.
            // Once the name is added they differ, so later calls rebuild the title.
            if (Network != null && Title != title)
            {
                Title = title + " - " + (Network.Name.Length > 30 ? Network.Name.Remove(30) : Network.Name);
            }
        }

        /// <summary>
        /// Shift plus the mouse wheel zooms the canvas in steps of 0.1, kept between 0.3 and 2.
        /// Without Shift the event is left unhandled.
        /// </summary>
        private void dialog_MouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            double step = 0.1d;

            if ((Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift)
            {
                // Marking the event handled keeps the wheel from also scrolling.
                e.Handled = true;

                if (e.Delta > 0)
                {
                    // For example, 1.95 plus 0.1 gives 2.05, which is over 2, so the scale is set
                    // to 2.
                    if (configurationControl.Scale + step > 2)
                        configurationControl.Scale = 2d;
                    else
                        configurationControl.Scale += step;
                }
                else
                {
                    // For example, 0.35 minus 0.1 gives 0.25, which is under 0.3, so the scale is
                    // set to 0.3.
                    if (configurationControl.Scale - step < 0.3)
                        configurationControl.Scale = 0.3;
                    else
                        configurationControl.Scale -= step;
                }
            }
        }
    }
}
