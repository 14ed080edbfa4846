/*
 * Lets the user edit interface options in a dialog whose controls change the shared
 * UserSettingsManager settings directly while it is open. The constructor records a few current
 * values, and on load the whole settings state is saved to a temporary file. Binding updates and
 * the reset button set the DialogEdited flag. On close, an OK result compares the recorded values
 * with the current ones and raises the matching notifications or display reloads. Any other result
 * reloads the saved file if anything was edited, and the temporary file is deleted either way.
 */
using System;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using toolkit= Xceed.Wpf.Toolkit;
using AlroVex.SI.UI.Controls;
using System.Diagnostics.CodeAnalysis;
using System_Windows_Input = System.Windows.Input;
using System_Windows_Data = System.Windows.Data;


namespace AlroVex.SI.UI.Windows
{
    /// <summary>
    /// Interaction logic for InterfaceOptions
    /// </summary>    
    public partial class InterfaceOptionsDialog : GeneralPurposeModelDialog
    {
        /// <summary>
        /// These are captured in the constructor, before the controls are created. AcceptChanges
        /// compares them with the live settings to decide which notifications and reloads to raise.
        /// </summary>
        private bool _oldUseClassicFormat;
        private int _oldMCForSignalTimingOutput;
        private bool _oldRouteShownNetworkOutput;

        private int _oldMovementSignalTimingDisplayOption;

        /// <summary>
        /// It is registered without metadata, so it starts as false. Binding source updates and the
        /// reset button set it, and closing the dialog clears it.
        /// </summary>
        public static readonly DependencyProperty DialogEditedProperty = DependencyProperty.Register("DialogEdited", typeof(bool), typeof(InterfaceOptionsDialog));

        /// <summary>
        /// This holds the snapshot file. It stays null until dialog_Loaded allocates it.
        /// </summary>
        private string _tempXMLFilePath;
        public Array LegEnumArray =>
            Enum.GetValues(typeof(enumSILegOrientations));

        #region Constructor

        public InterfaceOptionsDialog()
        {
            _oldUseClassicFormat = UserSettingsManager.UserOptions.Is_movement_display_in_classic_format;
            _oldMCForSignalTimingOutput = UserSettingsManager.Options_SignalTimingOutput.MCForSignalTimingOutput;
            _oldRouteShownNetworkOutput = UserSettingsManager.Options_RouteOutput.IsRouteShownAsPartOfNetwork;

            _oldMovementSignalTimingDisplayOption = UserSettingsManager.UserOptions.Movement_signal_timing_display_option;

            InitializeComponent();
        }

        #endregion

        #region Properties - Methods

        /// <summary>
        /// The auto-update option is collapsed when MainWindow reports that updating is disabled.
        /// </summary>
        public Visibility AutoUpdateVisibility => MainWindow.IsUpdateEnabled ? Visibility.Visible : Visibility.Collapsed;

        public bool DialogEdited
        {
            get { return (bool)GetValue(DialogEditedProperty); }
            set { SetValue(DialogEditedProperty, value); }
        }

        #endregion

        #region Event handlers

        private void dialog_Loaded(object sender, RoutedEventArgs e)
        {
            // The snapshot is written before any edit can reach the settings, so RejectChanges can
            // restore the exact state from before the dialog.
            _tempXMLFilePath = TempFilesManager.AllocateTransitoryTempFile();
            UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);
            RefreshExample();
        }

        private void dialog_Closed(object sender, EventArgs e)
        {
            // DialogResult is a nullable bool. A window closed without either command leaves it
            // null, which falls to the default branch and is treated like Cancel.
            switch (DialogResult)
            {
                case true:
                    AcceptChanges();
                    break;

                default:
                    RejectChanges();
                    break;
            }

            // The file is deleted only after RejectChanges has had the chance to read it back.
            TempFilesManager.DeleteTransitoryTempFile(_tempXMLFilePath);
        }

        private void commandOk_Executed(object sender, System_Windows_Input.ExecutedRoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void commandCancel_Executed(object sender, System_Windows_Input.ExecutedRoutedEventArgs e)
        {
            DialogResult = false;
        }

        #endregion

        #region Cancel-Accept functions

        private void AcceptChanges()
        {
            // This check and the next one run whether or not DialogEdited is set, so a change in
            // either value always raises its notification.
            if (_oldRouteShownNetworkOutput != UserSettingsManager.Options_RouteOutput.IsRouteShownAsPartOfNetwork)
            {
                UserSettingsManager.NotifyOptionsRouteOutputChanged();
            }

            if (_oldMovementSignalTimingDisplayOption != UserSettingsManager.UserOptions.Movement_signal_timing_display_option)
            {
                // Notify MovementPhasesVM and MovementTopVM of change, to redisplay movement phases and top rows on tab
                UserSettingsManager.NotifyOptionsVolumeDisplaysChanged();
                UserSettingsManager.UserOptions.NotifyMovement_display_column_orderChanged();
            }

            // The signal timing and classic format comparisons, and the two unconditional
            // notifications, only happen when a binding update or the reset button marked the
            // dialog as edited.
            if (DialogEdited)
            {
                if (_oldMCForSignalTimingOutput != UserSettingsManager.Options_SignalTimingOutput.MCForSignalTimingOutput)
                {
                    // MC has changed for displaying signal timings - reload displays
                    UserSettingsManager.UserSetting.IsModified = true;

                    // The main window is reached through Application.Current. Both the signal
                    // timing bar displays and the site movement displays are reloaded for the new
                    // MC value.
                    var main = Application.Current.MainWindow as MainWindow;

                    main.TabItemsManager.ReloadSignalTimingBarDisplays();
                    main.TabItemsManager.ReloadSiteMovementDisplays();
                }

                UserSettingsManager.NotifyOptionsSignalTimingOutputChanged();
                UserSettingsManager.NotifyOptionsRouteOutputChanged();

                if (_oldUseClassicFormat != UserSettingsManager.UserOptions.Is_movement_display_in_classic_format)
                {
                    (Application.Current.MainWindow as MainWindow).TabItemsManager.ReloadSiteMovementDisplays();
                }
            }

            // The flag is cleared so that the next session of the dialog starts unedited.
            DialogEdited = false;
        }

        private void RejectChanges()
        {
            if (DialogEdited)
            {
                // The whole snapshot is reloaded, which discards every setting changed through the
                // bindings, including flags set by the reset button. If nothing was edited, no
                // file is read.
                UserSettingsManager.LoadDataFromUserFile(_tempXMLFilePath);
            }

            DialogEdited = false;
        }

        #endregion

        private void dialog_SourceUpdated(object sender, System_Windows_Data.DataTransferEventArgs e)
        {
            // WPF raises this when a binding that has source-update notification enabled writes a
            // control value back into the settings.
            DialogEdited = true;
        }

        private void buttonResetConfirmDialogs_Click(object sender, RoutedEventArgs e)
        {
            // Any answer other than Yes returns early and leaves every flag unchanged.
            var msgbox = MessageBox.Show(this, TryFindResource("msgboxtextResetAllConfirmCheckboxConfirmation") as string,
                TryFindResource("confirmtextTitle") as string, MessageBoxButton.YesNo, MessageBoxImage.Question);

            if (msgbox != MessageBoxResult.Yes)
                return;

            // Each listed flag is set to true, so those confirmation prompts appear again. Setting
            // DialogEdited afterwards means Cancel restores the previous values from the snapshot.
            var opts = UserSettingsManager.UserOptions;

            // ---------- IO ------------
            opts.Show_all_arrival_types_three_confirmation = true;
            opts.Show_all_busses_stopping_zero_confirmation = true;
            opts.Show_all_free_queues_zero_confirmation = true;
            opts.Show_all_lane_types_normal_confirmation = true;
            opts.Show_all_parking_manoeuvres_zero_confirmation = true;
            opts.Show_all_ped_movementid_reset_confirmation = true;
            opts.Show_all_short_lanes_to_full_confirmation = true;
            opts.Show_all_utilisation_ratios_100_confirmation = true;
            opts.Show_all_veh_movementid_reset_confirmation = true;
            opts.Show_capacity_model_confirmation = true;
            opts.Show_outputdata_diff_version_message = true;
            opts.Show_project_open_process_all_confirmation = true;
            opts.Show_do_you_want_to_save_confirmation = true;
            opts.Show_unit_conflict_message = true;

            // ---------- Network -------------
            opts.Show_duplicated_siteID_message = true;
            opts.Show_diagnostic_popup_message = true;
            opts.Show_network_road_level_message = true;
            opts.Show_site_export_message = true;
            opts.Show_network_export_message = true;
            opts.Show_interactive_offsets_warning = true;
            opts.Show_peds_default_volume_message = true;

            // ---------- Volume Analysis -----------------------------
            opts.Show_all_output_reports_opening_message = true;
            opts.Show_scenario_changed_in_volumes_message = true;
            opts.Show_new_assign_volume_bin_created_message = true;
            opts.Show_select_new_volume_bin_warning_message = true;
            opts.Show_save_before_process_assign_network_warning = true;
            
            DialogEdited = true;
        }

        private void CheckboxSameAsVolDialog_Checked(object sender, RoutedEventArgs e)
        {
            // The main window's command runs at once rather than waiting for OK, so its effect is
            // not tied to the accept or reject path.
            MainWindow.VolumeDisplayMethodUpdateCommand.Execute(null, Application.Current.MainWindow);
        }

        private void IDformat_Checked(object sender, RoutedEventArgs e)
        {
            RefreshExample();
        }

        /// <summary>
        /// Checked handlers can run while InitializeComponent is still building the controls,
        /// before txtblockIDExample is assigned, which is why it is checked for null.
        /// </summary>
        private void RefreshExample()
        {
            if (txtblockIDExample == null) return;

            string equalsText = @"Example: Cloning ID ""1"" gives ""1 ({0})""";
            var sep = UserSettingsManager.UserOptions.ID_separator_option;

            string example = "2";

            // The format keeps "{0}" for the suffix, which starts as "2". For example, Dash gives
            // "1-2" and Space_No_Brackets gives "1 2". With None, suffix option 1 gives "1A" and
            // any other option gives "2". The default case keeps the bracketed format, so suffix
            // option 1 there gives "1 (A)".
            switch (sep)
            {
                case enumSIIDSeparatorOptions.Space:
                    equalsText = @"Example: Cloning ID ""1"" gives ""1 ({0})""";
                    break;

                case enumSIIDSeparatorOptions.Dash:
                    equalsText = @"Example: Cloning ID ""1"" gives ""1-{0}""";
                    break;

                case enumSIIDSeparatorOptions.Space_No_Brackets:
                    equalsText = @"Example: Cloning ID ""1"" gives ""1 {0}""";
                    break;

                case enumSIIDSeparatorOptions.None:
                    if (UserSettingsManager.UserOptions.ID_suffix_option == 1)
                    {
                        example = "A";
                        equalsText = @"Example: Cloning ID ""1"" gives ""1{0}""";
                    }
                    else
                        equalsText = @"Example: Cloning ID ""1"" gives ""{0}""";
                    break;

                default:
                    if (UserSettingsManager.UserOptions.ID_suffix_option == 1)
                        example = "A";

                    break;
            }

            txtblockIDExample.Text = string.Format(equalsText, example);
        }
    }
}
