/*
 * Snapshots the current output options into private fields and a temporary settings file when the
 * dialog opens, lets the dialog's controls change the shared UserSettingsManager options directly,
 * and then applies or reverts those changes when the dialog closes. Edits are detected by the
 * binding SourceUpdated event, the start-leg combo box and the reset-confirmations button, each of
 * which sets DialogEdited. When the dialog closes with a true DialogResult, AcceptChanges compares
 * each snapshot with the live setting and fires only the notification or tab reload that matches
 * it. Otherwise RejectChanges reloads the temp file written on Loaded, and the file is deleted
 * afterwards.
 */
using System;
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Windows
{
    /// <summary>
    /// Interaction logic for OutputOptions.xaml
    /// </summary>
    public partial class OutputOptionsDialog : GeneralPurposeModelDialog
    {
        /// <summary>
        /// Values captured by FetchOldData before the controls exist. AcceptChanges compares each
        /// one with the live setting so it can refresh only what actually changed.
        /// </summary>
        private bool _oldUseClassicFormat;
        private int _oldMCForSignalTimingOutput;
        private bool _oldPedestrianOutput;
        private bool _oldPersonOutput;
        private bool _oldHighlightOutput;
        private bool _oldRouteShownNetworkOutput;
        private int _oldMovementSignalTimingDisplayOption;
        private bool _oldShowUnsigSlipLaneGreenPeriodsOption;
        private bool _oldSignalTimingReportsIntegers;
        private bool _oldSignalTimingDisplaysIntegers;
        private bool _oldPairLegsTogetherInReports;
        /// <summary>
        /// Unlike the other snapshots, this one is compared with the combo box selection, because
        /// AcceptChanges copies the selection into the setting itself.
        /// </summary>
        private enumSILegOrientations _oldStartingLegInReports;
        private int _oldLegOrderInReports;

        public Array LegEnumArray
        {
            // Builds a new array of every enumSILegOrientations value on each get. It serves as
            // the item list for the starting-leg combo box.
            get { return Enum.GetValues(typeof(enumSILegOrientations)); }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public OutputOptionsDialog()
        {
            // The snapshot is taken before InitializeComponent so it holds the settings as they
            // were when the dialog opened, before any control can change them.
            FetchOldData();
            InitializeComponent();

            // Items must be assigned before the selection can match one of them. The initial
            // selection equals _oldStartingLegInReports, so cbReportStartLeg_SelectionChanged does
            // not mark the dialog as edited for it.
            cbReportStartLeg.ItemsSource = LegEnumArray;
            cbReportStartLeg.SelectedItem = UserSettingsManager.Options_Interface.StartingLegInReports;
        }

        /// <summary>
        /// Keep track of option values to test for changes in AcceptChanges() so only the tab items that need
        /// to be reloaded are reloaded.
        /// </summary>
        private void FetchOldData()
        {
            _oldUseClassicFormat = UserSettingsManager.UserOptions.Is_movement_display_in_classic_format;
            _oldMCForSignalTimingOutput = UserSettingsManager.Options_SignalTimingOutput.MCForSignalTimingOutput;
            _oldPedestrianOutput = UserSettingsManager.Options_Interface.IsPedOutput;
            _oldPersonOutput = UserSettingsManager.Options_Interface.IsPersonOutput;
            _oldHighlightOutput = UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted;
            _oldRouteShownNetworkOutput = UserSettingsManager.Options_RouteOutput.IsRouteShownAsPartOfNetwork;
            _oldMovementSignalTimingDisplayOption = UserSettingsManager.UserOptions.Movement_signal_timing_display_option;
            _oldShowUnsigSlipLaneGreenPeriodsOption = UserSettingsManager.Options_SignalTimingOutput.ShowUnsigSlipLaneGreenPeriodsOption;
            _oldSignalTimingReportsIntegers = UserSettingsManager.Options_SignalTimingOutput.SignalTimingReportsIntegers;
            _oldSignalTimingDisplaysIntegers = UserSettingsManager.Options_SignalTimingOutput.SignalTimingDisplaysIntegers;
            _oldPairLegsTogetherInReports = UserSettingsManager.Options_Interface.PairLegsTogetherInReports;
            _oldStartingLegInReports = UserSettingsManager.Options_Interface.StartingLegInReports;
            _oldLegOrderInReports = UserSettingsManager.Options_Interface.LegOrderInReports;
        }

        /// <summary>
        /// Dynamically set visibility of check for updates buttons.
        /// </summary>
        public Visibility AutoUpdateVisibility
        {
            get
            {
                // The update buttons are collapsed rather than hidden, so they take no layout
                // space when updating is disabled.
                if (MainWindow.IsUpdateEnabled)
                    return Visibility.Visible;
                return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Register property, to indicate whether options in this dialog have been modified.
        /// </summary>
        public static readonly DependencyProperty DialogEditedProperty =
            DependencyProperty.Register("DialogEdited", typeof(bool), typeof(OutputOptionsDialog), null);

        /// <summary>
        /// Get or set whether options in this dialog have been modified.
        /// </summary>
        public bool DialogEdited
        {
            get
            {
                return (bool)GetValue(DialogEditedProperty);
            }
            set
            {
                SetValue(DialogEditedProperty, value);
            }
        }

        /// <summary>
        /// Store current output options in temp file, in case of cancel being pressed.
        /// </summary>
        private string _tempXMLFilePath;

        private void dialog_Loaded(object sender, RoutedEventArgs e)
        {
            // The whole user settings file is written, not just the output options. RejectChanges
            // can therefore restore every value this dialog may touch, including the confirmation
            // flags reset below.
            _tempXMLFilePath = TempFilesManager.AllocateTransitoryTempFile();
            UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);
        }

        /// <summary>
        /// Only call RejectChanges() when this dialog box has been closed when the Cancel or
        /// X button hs been clicked.
        /// </summary>
        private void dialog_Closed(object sender, EventArgs e)
        {
            // DialogResult is true only after commandOk runs. Cancel sets it to false, and closing
            // with the X button leaves it null, so both of those paths revert.
            if (DialogResult == true)
                AcceptChanges();
            else
                RejectChanges();
            // The temp file is deleted only after RejectChanges has had the chance to read it
            // back.
            TempFilesManager.DeleteTransitoryTempFile(_tempXMLFilePath);
        }

        private void commandOk_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void commandCancel_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            DialogResult = false;
        }

        /// <summary>
        /// Apply changes to options that have been made in this dialog box, and reload datum for relevant tab items
        /// as required.
        /// </summary>
        private void AcceptChanges()
        {
            // If nothing was flagged as edited, every comparison is skipped and no reload or
            // notification happens.
            if (DialogEdited)
            {
                // Mark user settings as modified so they are saved later.
                UserSettingsManager.UserSetting.IsModified = true;
                MainWindow mw = Application.Current.MainWindow as MainWindow;

                // Each check below triggers the narrowest refresh for its option. For example,
                // toggling only the classic movement format reloads only the site movement
                // displays.
                if (_oldUseClassicFormat != UserSettingsManager.UserOptions.Is_movement_display_in_classic_format)
                {
                    mw.TabItemsManager.ReloadSiteMovementDisplays();
                }

                if (_oldMCForSignalTimingOutput != UserSettingsManager.Options_SignalTimingOutput.MCForSignalTimingOutput)
                {
                    UserSettingsManager.NotifyOptionsSignalTimingOutputChanged();
                }

                if (_oldRouteShownNetworkOutput != UserSettingsManager.Options_RouteOutput.IsRouteShownAsPartOfNetwork)
                {
                    UserSettingsManager.NotifyOptionsRouteOutputChanged();
                }

                // Pedestrian and person output share one notification, so a change to either
                // option fires it once.
                if (_oldPedestrianOutput != UserSettingsManager.Options_Interface.IsPedOutput ||
                    _oldPersonOutput != UserSettingsManager.Options_Interface.IsPersonOutput)
                {
                    UserSettingsManager.NotifyOptionsPedestrianPersonOutputChanged();
                }

                if (_oldHighlightOutput != UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted)
                {
                    UserSettingsManager.NotifyOptionsHighlightSpecialResultsChanged();
                }

                if (_oldMovementSignalTimingDisplayOption != UserSettingsManager.UserOptions.Movement_signal_timing_display_option)
                {
                    mw.TabItemsManager.ReloadSignalTimingBarDisplays();
                }

                // Any of these three signal timing options forces a reload of every tab, which is
                // the broadest refresh in this method.
                if (_oldShowUnsigSlipLaneGreenPeriodsOption != UserSettingsManager.Options_SignalTimingOutput.ShowUnsigSlipLaneGreenPeriodsOption ||
                    _oldSignalTimingDisplaysIntegers != UserSettingsManager.Options_SignalTimingOutput.SignalTimingDisplaysIntegers ||
                    _oldSignalTimingReportsIntegers != UserSettingsManager.Options_SignalTimingOutput.SignalTimingReportsIntegers)
                {
                    mw.TabItemsManager.ReloadAllTabs();
                }

                if (_oldPairLegsTogetherInReports != UserSettingsManager.Options_Interface.PairLegsTogetherInReports)
                {
                    UserSettingsManager.NotifyOptionsPairLegsTogetherChanged();
                }

                // The chosen starting leg is written to the settings only here, and only when it
                // differs from the snapshot. If the user picked another leg, the new value is
                // stored and then announced.
                if (_oldStartingLegInReports != (enumSILegOrientations)cbReportStartLeg.SelectedItem)
                {
                    UserSettingsManager.Options_Interface.StartingLegInReports = (enumSILegOrientations)cbReportStartLeg.SelectedItem;
                    UserSettingsManager.NotifyOptionsStartingLegInReportsChanged();
                }

                if (_oldLegOrderInReports != UserSettingsManager.Options_Interface.LegOrderInReports)
                {
                    UserSettingsManager.NotifyOptionsLegOrderInReportsChanged();
                }

                // Clearing the flag makes a repeated call a no-op.
                DialogEdited = false;
            }
        }

        /// <summary>
        /// Restore the options saved when the dialog was opened, when Cancel or the X button have been clicked.
        /// </summary>
        private void RejectChanges()
        {
            if (DialogEdited)
            {
                // Reloading the file saved on Loaded overwrites every setting changed while the
                // dialog was open, whichever control changed it.
                UserSettingsManager.LoadDataFromUserFile(_tempXMLFilePath);
                DialogEdited = false;
            }
        }

        private void dialog_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            // This handler flags any binding write back to a source. A value changed and then
            // changed back still marks the dialog as edited, and AcceptChanges then finds no
            // per-option difference.
            DialogEdited = true;
        }

        /// <summary>
        /// Reset all confirmation and warning messages so that they are shown again.
        /// </summary>
        private void buttonResetConfirmDialogs_Click(object sender, RoutedEventArgs e)
        {
            // Confirmation
            string dlgtitle = TryFindResource("confirmtextTitle") as string;
            // TryFindResource returns null when the key is absent, so the title or message may be
            // empty.
            string dlgmessage = TryFindResource("msgboxtextResetAllConfirmCheckboxConfirmation") as string;
            // Only an explicit Yes continues. No, or closing the message box, leaves every flag
            // unchanged.
            if (MessageBox.Show(this, dlgmessage, dlgtitle, MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
                return;

            // These flags are written straight to the live options. Because DialogEdited is set at
            // the end, Cancel restores them from the temp file, while OK keeps them and marks the
            // settings as modified.
            UserSettingsManager.UserOptions.Show_all_arrival_types_three_confirmation = true;
            UserSettingsManager.UserOptions.Show_all_busses_stopping_zero_confirmation = true;
            UserSettingsManager.UserOptions.Show_all_free_queues_zero_confirmation = true;
            UserSettingsManager.UserOptions.Show_all_lane_types_normal_confirmation = true;
            UserSettingsManager.UserOptions.Show_all_parking_manoeuvres_zero_confirmation = true;
            UserSettingsManager.UserOptions.Show_all_ped_movementid_reset_confirmation = true;
            UserSettingsManager.UserOptions.Show_all_short_lanes_to_full_confirmation = true;
            UserSettingsManager.UserOptions.Show_all_utilisation_ratios_100_confirmation = true;
            UserSettingsManager.UserOptions.Show_all_veh_movementid_reset_confirmation = true;
            UserSettingsManager.UserOptions.Show_capacity_model_confirmation = true;
            UserSettingsManager.UserOptions.Show_outputdata_diff_version_message = true;
            UserSettingsManager.UserOptions.Show_project_open_process_all_confirmation = true;
            UserSettingsManager.UserOptions.Show_do_you_want_to_save_confirmation = true;
            UserSettingsManager.UserOptions.Show_unit_conflict_message = true;
            UserSettingsManager.UserOptions.Show_duplicated_siteID_message = true;
            UserSettingsManager.UserOptions.Show_diagnostic_popup_message = true;
            UserSettingsManager.UserOptions.Show_network_road_level_message = true;
            UserSettingsManager.UserOptions.Show_site_export_message = true;
            UserSettingsManager.UserOptions.Show_network_export_message = true;
            UserSettingsManager.UserOptions.Show_interactive_offsets_warning = true;
            UserSettingsManager.UserOptions.Show_peds_default_volume_message = true;
            UserSettingsManager.UserOptions.Show_all_output_reports_opening_message = true;
            UserSettingsManager.UserOptions.Show_scenario_changed_in_volumes_message = true;
            UserSettingsManager.UserOptions.Show_new_assign_volume_bin_created_message = true;
            UserSettingsManager.UserOptions.Show_select_new_volume_bin_warning_message = true;
            UserSettingsManager.UserOptions.Show_save_before_process_assign_network_warning = true;

            DialogEdited = true;
        }

        private void cbReportStartLeg_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The new selection is compared with the snapshot, not with the previous selection.
            // Choosing another leg and then returning to the original one does not clear
            // DialogEdited.
            if (_oldStartingLegInReports != (enumSILegOrientations)cbReportStartLeg.SelectedItem)
            {
                DialogEdited = true;
            }
        }
    }
}
