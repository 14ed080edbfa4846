/*
 * Provides the network configuration dialog's z-order command check, per-site input dialogs,
 * message boxes, site data setup, title text, rotation and Ctrl+wheel zoom. ShowSiteInputDialog
 * checks the license, then builds the dialog through CreateInputDialog. It shows the dialog
 * modally, then unbinds it and redraws the canvas links. Several members share the canvas in
 * configurationControl, along with Network, Configuration and the DialogEdited flag.
 */
namespace AlroVex.SI.UI.Windows.NetworkWindows;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout;
using AlroVex.SI.Graphics.Layout.Network;
using AlroVex.SI.Licensing;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;

/// <summary>
///     Interaction logic for NetworkConfigurationDialog.xaml
/// </summary>
public partial class NetworkConfigurationDialog : MasterNetworkBasedDialog
{
    private void commandSendToBack_CanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
        var children = configurationControl.canvas.Children;
        var links = children.OfType<NetworkLink>().ToList();
        var sites = children.OfType<SiteControl>().ToList();

        // Each bound falls back to 1 when there are no links or sites, so an empty canvas still
        // gives a comparable range.
        var maxLinkZIndex = links.Count > 0 ? links.Max(c => c.ZIndex) : 1;
        var minLinkZIndex = links.Count > 0 ? links.Min(c => c.ZIndex) : 1;
        var maxSiteZIndex = sites.Count > 0 ? sites.Max(s => s.ZIndexSiteControl) : 1;
        var minSiteZIndex = sites.Count > 0 ? sites.Min(s => s.ZIndexSiteControl) : 1;

        var maximumZIndex = Math.Max(maxLinkZIndex, maxSiteZIndex);
        var minimumZIndex = Math.Min(minLinkZIndex, minSiteZIndex);


        var parameter = e.Parameter;
        switch (parameter)
        {
            case NetworkLink link:
                {
                    var minZIndex = children.OfType<SiteControl>().Where(s => link.IsConnectedTo(s)).Min(s => s.ZIndexSiteControl);
                    // Allowed when every item shares one z-index, or when the link's lowest
                    // connected site sits above the overall minimum and within the maximum.
                    e.CanExecute = maximumZIndex == minimumZIndex || maximumZIndex > minimumZIndex && minZIndex > minimumZIndex && !(minZIndex > maximumZIndex);
                    break;
                }
            case SiteControl siteControl:
                // For example, with sites at z 1..3, a site at 2 passes (2 > 1 and not above 3). A
                // site already at 1 is at the back, so the command is disabled.
                e.CanExecute = maximumZIndex == minimumZIndex || maximumZIndex > minimumZIndex && siteControl.ZIndexSiteControl > minimumZIndex && !(siteControl.ZIndexSiteControl > maximumZIndex);
                break;
            default:
                e.CanExecute = false;
                break;
        }
    }

    private void commandApplyShortLegLength_Executed(object sender, ExecutedRoutedEventArgs e)
    {
    }

    private void commandApplyShortLegLength_CanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
    }

    private void ShowSiteInputDialog(Site site, enumInputDialogs dialogID)
    {
        try
        {
            // Unlicensed use stops before any dialog is created.
            if (!(bool)LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.IsLicensedProperty))
            {
                ShowWarningMessage(TryFindResource("msgboxtextUnlicensedCannotInputOutputDataWarning") as string);
                return;
            }

            var dialog = CreateInputDialog(dialogID);

            // Movement control data is reset only for these three dialog types, and only when the
            // site has not yet initiated it.
            if (!site.IsMovControlDataInitiated && dialog is PrioritiesDialog or PhasingTimingDialog or LaneMovementsDialog)
            {
                site.ResetMovControlData();
            }

            dialog.Site = site;
            dialog.Owner = Application.Current.MainWindow;
            // The dialog is owned by the main window rather than this dialog.
            dialog.IsDialogProcessEnabled = false;
            _ = dialog.ShowDialog();

            // Errors during cleanup are swallowed. Only failures before or while showing the
            // dialog reach ShowErrorMessage.
            try
            {
                // Once the dialog window is closed, clear all bindings and release site component.
                dialog.CommandBindings.Clear();
                BindingOperations.ClearAllBindings(dialog);
                // Clearing Site detaches the closed dialog from the site it edited.
                dialog.Site = null;

                var tab = ((MainWindow)Application.Current.MainWindow).TabControlManager.SelectedTabManager.ActiveTab;
                tab?.FocusOnContent();
                // Links are redrawn because the edited site data may change how they connect.
                configurationControl.RefreshLinks();
            }
            catch (Exception)
            {
            }
        }
        catch (Exception ex)
        {
            ShowErrorMessage(ex.Message);
        }
    }

    /// <summary>
    /// msg is a resource key, not display text. The dialog offers only Yes and No, and showMsg
    /// returns the state of its do-not-show-again option.
    /// </summary>
    private GeneralPurposeModelDialog.DlgResults showConfirmMessage(string msg, out bool showMsg)
    {
        var dialog = new DoNotShowAgainMsgDialog(Application.Current.TryFindResource(msg) as string)
        {
            Owner = this,
            ShowCancelButton = false,
            ShowApplyButton = false,
            ShowOKButton = false,
            ShowYesButton = true,
            ShowNoButton = true
        };
        _ = dialog.ShowDialog();
        showMsg = dialog.ShowConfirmationMsg;
        return dialog.ButtonClicked;
    }

    /// <summary>
    /// Same as showConfirmMessage, but with a single OK button for informational notices.
    /// </summary>
    private GeneralPurposeModelDialog.DlgResults showNewFeatureMessage(string msg, out bool showMsg)
    {
        var dialog = new DoNotShowAgainMsgDialog(Application.Current.TryFindResource(msg) as string)
        {
            Owner = this,
            ShowCancelButton = false,
            ShowApplyButton = false,
            ShowOKButton = true,
            ShowYesButton = false,
            ShowNoButton = false
        };
        _ = dialog.ShowDialog();
        showMsg = dialog.ShowConfirmationMsg;
        return dialog.ButtonClicked;
    }

    /// <summary>
    /// With no argument it works on the dialog's own Network.
    /// </summary>
    private void InitiateNetworkSiteData(Network network = null, bool isSubNetwork = false)
    {
        if (network == null)
        {
            network = Network;
        }

        var initiated = false;
        // Either call can set initiated through ref, so the flag is true if any default was
        // applied.
        network.InitiateCoordinatedOption(ref initiated);
        network.CheckReferenceSiteOrCCG(ref initiated);
        // Only a top-level network marks the dialog as edited. Sub-network setup does not.
        if (initiated && !isSubNetwork)
        {
            DialogEdited = true;
        }
    }

    private void ShowWarningMessage(string msg) => MessageBox.Show(Application.Current.MainWindow, msg, (TryFindResource($"{nameof(ResourceKeys.msgboxtextWarningCaption)}")) as string, MessageBoxButton.OK, MessageBoxImage.Warning);

    private void ShowErrorMessage(string msg) => MessageBox.Show(Application.Current.MainWindow, msg, TryFindResource($"{nameof(ResourceKeys.msgboxtextErrorCaption)}") as string, MessageBoxButton.OK, MessageBoxImage.Error);

    /// <summary>
    /// An IntersectionDialog opened from here cannot change legs. An unlisted id yields null.
    /// </summary>
    private MasterSiteBasedDialog CreateInputDialog(enumInputDialogs dialogID) =>
        dialogID switch
        {
            enumInputDialogs.IntersectionDialog           => new IntersectionDialog { AllowLegChanges = false },
            enumInputDialogs.MovementDefinitionsDialog    => new MovementDefinitionsDialog(),
            enumInputDialogs.GeometryDialog               => new GeometryDialog(),
            enumInputDialogs.LaneMovementsDialog          => new LaneMovementsDialog(),
            enumInputDialogs.RoundaboutsDialog            => new RoundaboutsDialog(),
            enumInputDialogs.PedestrianMovementsDialog    => new PedestrianMovementsDialog(),
            enumInputDialogs.VolumesDialog                => new VolumesDialog(),
            enumInputDialogs.PrioritiesDialog             => new PrioritiesDialog(),
            enumInputDialogs.GapAcceptanceDialog          => new GapAcceptanceDialog(),
            enumInputDialogs.VehicleMovementDataDialog    => new VehicleMovementDataDialog(),
            enumInputDialogs.PhasingTimingDialog          => new PhasingTimingDialog(),
            enumInputDialogs.DemandAndSensitivityAnalysisDialog => new DemandAndSensitivityAnalysisDialog(),
            enumInputDialogs.AdvancedModelSettingsDialog  => new AdvancedModelSettingsDialog(),
            enumInputDialogs.SiteScenariosDialog          => new SiteScenariosDialog(),
            _ => null
        };

    private void UpdateDialogTitle()
    {
        var title = (string)FindResource($"{nameof(ResourceKeys.dialogtextNetworkConfiguration)}");
        switch (Network)
        {
            case null:
                return;
            default:
                if (base.Title != title)
                {
                    // Names longer than 30 characters are cut to their first 30, so a 45-character
                    // name shows only its first 30 after the caption and " - ".
                    base.Title = $"{title} - " + (Network.Name.Length > 30 ? Network.Name.Remove(30) : Network.Name);
                }

                break;
        }
    }

    /// <summary>
    /// Left rotation adds 1 and right rotation subtracts 1 from the same Rotation value.
    /// </summary>
    private void rotateNetworkLeft_Click(object sender, RoutedEventArgs e) => Configuration.Rotation += 1;

    private void rotateNetworkRight_Click(object sender, RoutedEventArgs e) => Configuration.Rotation -= 1;

    private void dialog_MouseWheel(object sender, MouseWheelEventArgs e)
    {
        // Without Ctrl the wheel falls through to normal scrolling.
        if ((Keyboard.Modifiers & ModifierKeys.Control) != ModifierKeys.Control)
        {
            return;
        }

        // Marking the event handled stops the zoom gesture from also scrolling.
        e.Handled = true;
        const double delta = 0.1;
        // Each notch changes the scale by 0.1, clamped to the range 0.3 to 2. For example, 1.95
        // zooms in to 2 and 0.35 zooms out to 0.3.
        if (e.Delta > 0)
        {
            if (configurationControl.Scale + delta <= 2)
            {
                configurationControl.Scale += delta;
            }
            else
            {
                configurationControl.Scale = 2;
            }
        }
        else
        {
            if (configurationControl.Scale - delta >= 0.3)
            {
                configurationControl.Scale -= delta;
            }
            else
            {
                configurationControl.Scale = 0.3;
            }
        }
    }

    private void listboxNetworkSites_SelectionChanged(object sender, SelectionChangedEventArgs e) => refreshNetworkSitesList();
}
