/*
 * Holds the volumes dialog's selection properties, keyboard navigation, focus handling and
 * pre-save checks for a site's movement volumes. F2 and Shift+F2 step through legs only while the
 * dialog has no input errors, then put focus back on a movement row. DoValidateChanges blocks
 * acceptance on the first OD with a volume error code, and asks the user to confirm when the site
 * scenario differs from _initialScenario. The `IsNetworkOutputValid` flag starts true and is
 * cleared by binding updates. Two `DoNotShowAgainMsgDialog` prompts write their checkbox state
 * back into UserSettingsManager options, so they can be switched off.
 */
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;

using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Extension;
using AlroVex.SI.UI.Windows.SlidePanels.Site;
using AlroVex.GUIResources.Classes;

namespace AlroVex.SI.UI.Windows
{
    /// <summary>
    /// Interaction logic for VolumesDialog.xaml
    /// </summary>
    public partial class VolumesDialog : MasterSiteBasedDialog
    {
        public SiteVolumeBin SelectedSiteVolumeBin
        {
            // The getter casts the stored object, so any value in the property that is not a
            // SiteVolumeBin throws InvalidCastException.
            get { return (SiteVolumeBin)GetValue(SelectedSiteVolumeBinProperty); }
            set { SetValue(SelectedSiteVolumeBinProperty, value); }
        }

        public SiteScenarioVolumeBin SelectedSiteScenarioVolumeBin
        {
            get { return (SiteScenarioVolumeBin)GetValue(SelectedSiteScenarioVolumeBinProperty); }
            set { SetValue(SelectedSiteScenarioVolumeBinProperty, value); }
        }

        private void SelectedSiteScenarioVolumeBinChanged(DependencyPropertyChangedEventArgs e)
        {
            // `==` on object compares references here, so a notification that carries the same
            // instance, or null to null, is ignored.
            if (e.NewValue == e.OldValue)
            {
                return;
            }

            _ = SelectedSiteScenarioVolumeBin;
        }

        public VolumesDialog()
        {
            InitializeComponent();

            // Output counts as valid until the first bound edit reaches DialogSourceUpdated.
            IsNetworkOutputValid = true;
        }

        /// <summary>
        /// Clears the output-valid flag before the base class handles the update, except when the
        /// update comes from the peak flow period box.
        /// </summary>
        protected override void DialogSourceUpdated(object sender, DataTransferEventArgs e)
        {
            // Added new test for peak flow period number as height of dialog can be changed and that can lead to this error.
            if (e.TargetObject != validatedNumericBoxPeakflowperiod)
            {
                IsNetworkOutputValid = false;
            }

            base.DialogSourceUpdated(sender, e);
        }

        private void dialog_KeyDown(object sender, KeyEventArgs e)
        {
            //Check if F2 is pressed to navigate movements
            if (e.Key == Key.F2 && Keyboard.Modifiers == ModifierKeys.None)
            {
                // HasInputError guards the leg change, so the selector never moves away while a
                // field on the dialog holds invalid input.
                if (!HasInputError(this))
                {
                    selectorLeg.MoveToNext();
                    ResetFocusAfterUsingF2();
                }
            }
            //Check if Shift + F2 is pressed to navigate movements
            else if (e.Key == Key.F2 && Keyboard.Modifiers == ModifierKeys.Shift)
            {
                if (!HasInputError(this))
                {
                    selectorLeg.MoveToPrevious();
                    ResetFocusAfterUsingF2();
                }
            }
            //Update bindings if F3 is pressed
            else if (e.Key == Key.F3)
            {
                // F3 is matched with any modifiers, while F2 only acts with no modifier or Shift
                // alone; Ctrl+F2, for example, does nothing.
                volumesSlidePanel.UpdateBindings();
            }
        }

        /// <summary>
        /// Used for resetting focus after using F2 Key to navigate through movements
        /// </summary>
        private void ResetFocusAfterUsingF2()
        {
            // Uses the Total list unless the site's volume data method is the enum's default
            // value, in which case it uses the LV list.
            var focusforMovements = listbox_Total;
            if (Site.Volume_data_method == default(enumSIVolumeDataMethods))
            {
                focusforMovements = listbox_LV;
            }

            // Prefers the first existing Movement_vehicle_od_mc row and falls back to the first OD
            // with HasMovMC. If neither exists, the method returns without touching focus at all,
            // including the peak flow list.
            object selectedVolumebin = focusforMovements.Items.OfType<Movement_vehicle_od_mc>().FirstOrDefault(od_mc => od_mc.Exists);

            if (selectedVolumebin == null)
            {
                selectedVolumebin = focusforMovements.Items.OfType<Movement_vehicle_od>().FirstOrDefault(od => od.HasMovMC);
            }

            if (selectedVolumebin == null)
            {
                return;
            }

            focusforMovements.Focus();
            focusforMovements.SelectedItem = selectedVolumebin;

            // Forces layout so the selected item's container exists; without it, ScrollIntoView
            // and ContainerFromItem can find no generated container for a virtualized row.
            focusforMovements.UpdateLayout();

            focusforMovements.ScrollIntoView(focusforMovements.SelectedItem);

            var selectedTabContentItem = focusforMovements.ItemContainerGenerator.ContainerFromItem(focusforMovements.SelectedItem);
            if (selectedTabContentItem != null)
            {
                // Takes the first enabled numeric box inside the row's container, so a disabled
                // leading box is skipped.
                var uiElementWithFocus =
                    selectedTabContentItem.FindChildren<ValidatedNumericBox>(
                        b => b.IsEnabled).FirstOrDefault();

                if (uiElementWithFocus != null)
                {
                    uiElementWithFocus.Focus();
                }
            }

            // Runs after the row focus, so keyboard focus finally lands on the peak flow list with
            // its first item current.
            listbox_VolumeFactors_PeakFlow.Focus();
            listbox_VolumeFactors_PeakFlow.Items.MoveCurrentToFirst();
        }

        /// <summary>
        /// Returning false keeps the dialog open. Only the first erroneous OD in sorted order is
        /// reported, even if several have errors.
        /// </summary>
        protected override bool DoValidateChanges()
        {
            // Has user made valid changes? 
            var od = Site.SortedExistingMovVehODs.FirstOrDefault(m => m.HasMovMC && m.VolumeInputErrorCode != 0);
            if (od != null)
            {
                string message;
                // Codes map to messages: 1 sum too small, 2 not equal, 3 negative class volume;
                // any other nonzero code gets the unknown text.
                switch (od.VolumeInputErrorCode)
                {
                    case 1:
                        // Each message resource key must resolve to a string, because
                        // string.Format throws on a null format.
                        message = string.Format(TryFindResource("dialogtextInputVolErrorText_SumVolTooSmall") as string, od.OriginName, od.ODMovName);
                        break;
                    case 2:
                        message = string.Format(TryFindResource("dialogtextInputVolErrorText_NotEqual") as string, od.OriginName, od.ODMovName);
                        break;
                    case 3:
                        // For code 3 it looks for the first existing, included class with a volume
                        // below zero. If none matches, the unknown text is used instead.
                        var mc = od.CurrentVersionMovementVehicleODMCs.FirstOrDefault(o => o.Exists && o.Movement_class.Is_included && o.Volume < 0);
                        if (mc != null)
                        {
                            message = string.Format(TryFindResource("dialogtextInputVolErrorText_MCVolNegative") as string,
                                od.OriginName,
                                od.ODMovName,
                                mc.Movement_class.Display_id);
                        }
                        else
                        {
                            message = string.Format(TryFindResource("dialogtextInputVolErrorText_Unknown") as string, od.OriginName, od.ODMovName);
                        }
                        break;
                    default:
                        message = string.Format(TryFindResource("dialogtextInputVolErrorText_Unknown") as string, od.OriginName, od.ODMovName);
                        break;
                }

                // The caption comes from application-level resources and is formatted with the
                // site name.
                MessageBox.Show(message, string.Format(Application.Current.TryFindResource("dialogtextInputVolError") as string, Site.Name), MessageBoxButton.OK, MessageBoxImage.Warning);
                return false;
            }

            // Compares the scenario captured as _initialScenario with the one selected now.
            var isSiteEditChanged = (_initialScenario != Site.SelectedSiteScenario);

            if (isSiteEditChanged)
            {
                // With this option off, a scenario change is accepted without a prompt through the
                // final return true.
                if (UserSettingsManager.UserOptions.Show_scenario_changed_in_volumes_message)
                {
                    // to display the msgbox message to show the scenario if it is changed 
                    var message1 = TryFindResource("msgboxtextVolumeSiteScenarioChanged") as string;
                    var scenarioChanged = new DoNotShowAgainMsgDialog(message1) { Owner = this };
                    // The dialog is grown by 10 and offers only Yes and No buttons.
                    scenarioChanged.Height += 10;
                    scenarioChanged.ShowCancelButton = false;
                    scenarioChanged.ShowApplyButton = false;
                    scenarioChanged.ShowOKButton = false;
                    scenarioChanged.ShowYesButton = true;
                    scenarioChanged.ShowNoButton = true;

                    scenarioChanged.Title = TryFindResource("msgboxtextVolumeSiteScenarioWarningCaption") as string;
                    scenarioChanged.iconConfirm.Source = SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Common/COMMON_Info 32.svg");
                    scenarioChanged.ShowDialog();

                    // The checkbox state is saved whatever the answer. Any result other than Yes,
                    // including closing the dialog, rejects the changes.
                    UserSettingsManager.UserOptions.Show_scenario_changed_in_volumes_message = scenarioChanged.ShowConfirmationMsg;
                    return scenarioChanged.ButtonClicked == GeneralPurposeModelDialog.DlgResults.YES;
                }
            }

            return true;
        }

        private void ShowWarning()
        {
            // Does nothing once the user has turned this warning off.
            if (!UserSettingsManager.UserOptions.Show_peds_default_volume_message)
            {
                return;
            }

            var validatedNumericBoxMovListItems = Site.SortedExistingMovementPeds.ToList();
            // Uses SiteInternal's pedestrian movements when local volumes are not shown.
            if (!IsShowLocalVolumes)
            {
                validatedNumericBoxMovListItems = SiteInternal.SortedExistingMovementPeds.ToList();
            }

            var hasMovDefaultVolumes = true;
            foreach (var movement_ped in validatedNumericBoxMovListItems)
            {
                // For legs on the default crossing option, the leg's main crossing volume is
                // checked, plus the ped's own volume if it is a slip-lane ped. Otherwise only the
                // ped's own volume is checked. For example, all values at 50 keep the flag true
                // and show the warning; any single value of 60 clears it.
                if (movement_ped.OriginLeg.PedMainCrossingVolumeOption == default(enumSIPedMovMainCrossingVolumeOptions))
                {
                    if (movement_ped.OriginLeg.PedMainCrossingVolume != 50 || (movement_ped.IsSlipLanePed && movement_ped.Volume != 50))
                    {
                        hasMovDefaultVolumes = false;
                        break;
                    }
                }
                else if (movement_ped.Volume != 50)
                {
                    hasMovDefaultVolumes = false;
                    break;
                }
            }

            if (hasMovDefaultVolumes)
            {
                // An empty list leaves the flag true but shows nothing.
                if (validatedNumericBoxMovListItems.Any())
                {
                    // to display the msgbox message to show the scenario if it is changed 
                    var message = TryFindResource("msgboxtextPedVolumeUnchangedWarning") as string;
                    var buttonOk = new DoNotShowAgainMsgDialog(message) { Owner = this };
                    buttonOk.Height += 10;
                    buttonOk.ShowCancelButton = false;
                    buttonOk.ShowApplyButton = false;
                    buttonOk.ShowOKButton = true;
                    buttonOk.ShowYesButton = false;
                    buttonOk.ShowNoButton = false;

                    buttonOk.Title = TryFindResource("msgboxtextPedVolumeWarningCaption") as string;
                    buttonOk.iconConfirm.Source = SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Common/COMMON_Info 32.svg");
                    buttonOk.ShowDialog();
                    // Stores the checkbox choice so that later calls can return early.
                    UserSettingsManager.UserOptions.Show_peds_default_volume_message = buttonOk.ShowConfirmationMsg;
                }
            }
        }
    }
}
