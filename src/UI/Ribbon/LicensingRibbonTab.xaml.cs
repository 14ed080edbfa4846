/*
 * Ribbon tab that offers the licensing actions as routed commands: activating or deactivating a
 * fixed licence, editing the floating-licence user profile, acquiring a floating seat, and setting
 * a custom licence file path. The constructor registers class-wide bindings on MainWindow, so the
 * handlers run for these commands when they are routed through any MainWindow. Every CanExecute
 * handler reads the licensing method and flags from LicenseManagerSingleton, so the state of each
 * button follows that shared object. The Executed handlers show modal dialogs and then read back
 * or write the same singleton. The two floating dialog helpers are internal static, so they can be
 * opened without a tab instance.
 */
using System;
using AlroVex.SI.Resources;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using AlroVex.SI.Licensing;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Windows;
using EVMEVIK;

namespace AlroVex.SI.UI.Ribbon
{

    /// <summary>
    /// Interaction logic for LicensingRibbonTab.xaml
    /// </summary>
    public partial class LicensingRibbonTab : BaseSIRibbonTab
    {

        #region Routed Commands

        // Activate user licence command

        public static RoutedCommand ApplicationActivateLicenceCommand = new RoutedCommand("ApplicationActivateLicence", typeof(LicensingRibbonTab));


        // Deactivate user licence command

        public static RoutedCommand ApplicationDeactivateLicenceCommand = new RoutedCommand("ApplicationDeactivateLicence", typeof(LicensingRibbonTab));


        // Define floating license user profile

        public static RoutedCommand ApplicationFloatingLicenseUserProfileCommand = new RoutedCommand("ApplicationFloatingLicenseUserProfileCommand", typeof(LicensingRibbonTab));


        // Acquire or release floating license seat

        public static RoutedCommand ApplicationFloatingLicenseAcquireSeatCommand = new RoutedCommand("ApplicationFloatingLicenseSettingCommand", typeof(LicensingRibbonTab));


        // Set custom license file

        public static RoutedCommand ApplicationSetCustomLicenseFileCommand = new RoutedCommand("ApplicationSetCustomLicenseFile", typeof(LicensingRibbonTab));

        #endregion Routed Commands

        #region Constructors

        /// <summary>
        /// Loads the XAML content first and then registers the command bindings. The registration
        /// uses only the static commands and this instance's handler methods, not any element of
        /// the tab.
        /// </summary>
        public LicensingRibbonTab()
        {
            InitializeComponent();
            CreateCommandBindings();
        }

        #endregion Constructors

        #region Command Handlers

        #region Command Bindings

        /// <summary>
        /// Create command bindings
        /// </summary>
        private void CreateCommandBindings()
        {
            #region Licensing

            // RegisterClassCommandBinding attaches the binding to the MainWindow type rather than
            // to this tab. The window is therefore the sender every handler here receives, which
            // is why several of them use "sender as MainWindow" as the dialog owner.
            CommandManager.RegisterClassCommandBinding
                (typeof(MainWindow),
                new CommandBinding(ApplicationActivateLicenceCommand,
                commandApplicationActivateLicence_Executed,
                commandApplicationActivateLicence_CanExecute));

            // Activate and deactivate use complementary CanExecute tests on the activation flag,
            // so under the Fixed method exactly one of the two is enabled at a time.
            CommandManager.RegisterClassCommandBinding
                (typeof(MainWindow),
                new CommandBinding(ApplicationDeactivateLicenceCommand,
                commandApplicationDeactivateLicence_Executed,
                commandApplicationDeactivateLicence_CanExecute));

            // Licensing method: floating

            CommandManager.RegisterClassCommandBinding
                (typeof(MainWindow),
                new CommandBinding(ApplicationFloatingLicenseUserProfileCommand,
                commandApplicationFloatingLicenseUserProfile_Executed,
                commandApplicationFloatingLicenseUserProfile_CanExecute));

            // This command becomes enabled only after stored authorization data has been recorded
            // in the singleton, which OpenLicFloatingUserProfileDialog does.
            CommandManager.RegisterClassCommandBinding
                (typeof(MainWindow),
                new CommandBinding(ApplicationFloatingLicenseAcquireSeatCommand,
                commandApplicationFloatingLicenseAcquireSeat_Executed,
                commandApplicationFloatingLicenseAcquireSeat_CanExecute));

            // Licensing method: custom 

            CommandManager.RegisterClassCommandBinding
                (typeof(MainWindow),
                new CommandBinding(ApplicationSetCustomLicenseFileCommand,
                commandApplicationSetCustomLicenseFile_Executed,
                commandApplicationSetCustomLicenseFile_CanExecute));

            #endregion Licensing

        }

        #endregion Command Binding

        #region Command Handlers: Licensing

        /// <summary>
        /// Applies to Licence ribbon tab 'Activate licence' command
        /// </summary>
        private void commandApplicationActivateLicence_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Enabled only when the method is Fixed and the machine is not yet activated. Any
            // other method disables it whatever the activation flag holds.
            e.CanExecute = (
                (enumLicensingMethod)LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.LicensingMethodProperty) == enumLicensingMethod.Fixed 
                && !(bool)LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.Is1PCActivatedProperty)
            );

        }

        /// <summary>
        /// Handles Licence ribbon tab 'Activate licence' command
        /// </summary>
        private async void commandApplicationActivateLicence_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Activate licence

            LicActivationDialog licActivationDialog 
                = new LicActivationDialog { Owner = sender as MainWindow };

            // ShowDialog blocks until the dialog closes. Its result is ignored, so the licence is
            // read back whether the user activated or cancelled.
            licActivationDialog.ShowDialog();

            // Runs only after the modal dialog has closed, and the await resumes on the UI thread
            // through the dispatcher's synchronization context.
            await ai.ReadLicenseAsync();

        }

        /// <summary>
        /// Applies to Licence ribbon tab 'Deactivate licence' command
        /// </summary>
        private void commandApplicationDeactivateLicence_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Mirror of the activate test: the method is Fixed and the machine is already
            // activated.
            e.CanExecute = (
                (enumLicensingMethod)LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.LicensingMethodProperty) == enumLicensingMethod.Fixed
                && (bool)LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.Is1PCActivatedProperty) == true
            );

        }

        /// <summary>
        /// Handles Licence ribbon tab 'Deactivate licence' command
        /// </summary>
        private void commandApplicationDeactivateLicence_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Deactivate licence without waiting for other tasks.. just in case app is obstinately 
            // not shutting down

          (new LicDeactivationDialog { Owner = sender as MainWindow }).ShowDialog();

        }

        #endregion Command Handlers: Licensing

        #region Command Handlers: Licensing: floating license

        /// <summary>
        /// Applies to Licence ribbon tab 'Floating license user profile' command
        /// </summary>
        private async void commandApplicationFloatingLicenseUserProfile_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // The profile dialog and the optional seat acquisition share one try block. A failure
            // in either, including the awaited call, is shown through ShowErrorMessage instead of
            // leaving the async void handler.
            try
            {
                // Open dialog

                OpenLicFloatingUserProfileDialog();

                // Acquire seat if not licensed yet, depending on Stored Authorization Data (Client ID record)

                if ((bool)LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.IsLicensedProperty) == false)
                {

                    // The seat dialog is offered only when the app is not licensed. The flag
                    // tested here was just written by OpenLicFloatingUserProfileDialog from the
                    // dialog's HasStoredAuthorization, so saving a profile can lead straight into
                    // seat acquisition.
                    if ((bool)LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.HasFloatingStoredAuthorizationDataProperty) == true)
                    {
                        // refreshFloatingLic comes back true when the seat dialog asked for a
                        // refresh or any floating setting changed while it was open.
                        OpenLicFloatingAcquireSeatDialog(out bool refreshFloatingLic);

                        if (refreshFloatingLic == true)
                        {
                            // Reached only on such a change, so closing the seat dialog with
                            // nothing changed and no refresh flag skips this call.
                            await ai.FloatingLicenceItemSelectAndConnect();
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // An AggregateException is turned into text by SIApp.GetAggregateExceptionMessage.
                // Any other exception shows only its own Message.
                AggregateException castToAggregateException = ex as AggregateException;
                ShowErrorMessage(castToAggregateException == null ? ex.Message : SIApp.GetAggregateExceptionMessage(castToAggregateException));
            }

        }

        /// <summary>
        /// Shows the user profile dialog modally, owned by the application's main window rather
        /// than by a sender, so it can be called outside a command handler. After the dialog
        /// closes, its HasStoredAuthorization value is copied into the singleton whatever the
        /// dialog result was. That value drives the acquire-seat CanExecute.
        /// </summary>
        internal static void OpenLicFloatingUserProfileDialog()
        {
            LicFloatingUserProfile licFloatingUserProfileDialog = new LicFloatingUserProfile();
            licFloatingUserProfileDialog.Owner = System.Windows.Application.Current.MainWindow;
            licFloatingUserProfileDialog.ShowDialog();
            LicenseManagerSingleton.Instance.SetValue(LicenseManagerSingleton.HasFloatingStoredAuthorizationDataProperty, 
                licFloatingUserProfileDialog.HasStoredAuthorization);
        }

        /// <summary>
        /// Applies to Licence ribbon tab 'Floating license' command
        /// </summary>
        private void commandApplicationFloatingLicenseUserProfile_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Only the Floating method enables the profile command. No stored data is required
            // here, since the profile dialog is where that data is recorded.
            e.CanExecute = ((enumLicensingMethod)LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.LicensingMethodProperty) == enumLicensingMethod.Floating);

        }

        /// <summary>
        /// Acquire or release floating license seat
        /// </summary>
        private async void commandApplicationFloatingLicenseAcquireSeat_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Error reporting is the same as in the profile command and covers both the modal
            // dialog and the awaited connection.
            try
            {
                // Unlike the profile path, this runs whether or not the app is already licensed.
                OpenLicFloatingAcquireSeatDialog(out bool refreshFloatingLic);

                // If refreshment of floating license is required

                if (refreshFloatingLic == true)
                {
                    // Wait until license acquisition completes

                    await ai.FloatingLicenceItemSelectAndConnect();
                }

            }
            catch (Exception ex)
            {
                AggregateException castToAggregateException = ex as AggregateException;
                ShowErrorMessage(castToAggregateException == null ? ex.Message : SIApp.GetAggregateExceptionMessage(castToAggregateException));
            }

        }


        /// <summary>
        /// Opens the seat dialog, seeded from the singleton, and reports through refreshFloatingLic
        /// whether the caller should reconnect. It takes a snapshot of six floating settings before
        /// the dialog and reads them again afterwards. Changes the dialog makes to the singleton
        /// are therefore detected by comparison, not by the dialog's result.
        /// </summary>
        internal static void OpenLicFloatingAcquireSeatDialog(out bool refreshFloatingLic)
        {
            LicFloatingAcquireSeatDialog licFloatingAcquireSeatDialog = new LicFloatingAcquireSeatDialog();
            licFloatingAcquireSeatDialog.Owner = System.Windows.Application.Current.MainWindow;

            // Store initial values for comparison later

            enumFloatingConsumptionMethod initialFloatingConsumptionMethod = (enumFloatingConsumptionMethod)LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.FloatingConsumptionMethodProperty);
            enumSILicenseType initialFloatingLicType = (enumSILicenseType)LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.FloatingLicenseTypeProperty);
            // The string settings use "as string ?? string.Empty", so a null or non-string value
            // takes part in the comparison as an empty string.
            string initialSelectedLicensedItemName = LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.FloatingLicensedItemNameProperty) as string ?? string.Empty;
            string initialSelectedLicensedOwnerName = LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.FloatingLicensedOwnerNameProperty) as string ?? string.Empty;
            string initialSelectedLicensedOwnerType = LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.FloatingLicensedOwnerTypeProperty) as string ?? string.Empty;
            // The selected licence id is captured for comparison only; unlike the five values
            // seeded below, it is not passed to the dialog.
            string initialSelectedLicenseId = LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.FloatingSelectedLicenseIdProperty) as string ?? string.Empty;

            // Initial values

            licFloatingAcquireSeatDialog.FloatingConsumptionMethod = (int)initialFloatingConsumptionMethod;
            // The dialog takes integers, so both enums are passed as their numeric values.
            licFloatingAcquireSeatDialog.FloatingLicType = (int)initialFloatingLicType;
            licFloatingAcquireSeatDialog.SelectedLicensedItemName = initialSelectedLicensedItemName;
            licFloatingAcquireSeatDialog.SelectedLicensedOwnerName = initialSelectedLicensedOwnerName;
            licFloatingAcquireSeatDialog.SelectedLicensedOwnerType = initialSelectedLicensedOwnerType;

            // Modal, so the final values below are read only after the user closes the dialog.
            licFloatingAcquireSeatDialog.ShowDialog();

            // Final values

            var finalFloatingConsumptionMethod = (enumFloatingConsumptionMethod)LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.FloatingConsumptionMethodProperty);
            var finalFloatingLicType = (enumSILicenseType)LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.FloatingLicenseTypeProperty);
            var finalSelectedLicensedItemName = LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.FloatingLicensedItemNameProperty) as string ?? string.Empty;
            var finalSelectedLicensedOwnerName = LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.FloatingLicensedOwnerNameProperty) as string ?? string.Empty;
            var finalSelectedLicensedOwnerType = LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.FloatingLicensedOwnerTypeProperty) as string ?? string.Empty;
            // Strings are compared with OrdinalIgnoreCase. An item name changed from "Pro" to
            // "PRO" alone does not trigger a refresh, while "Pro" to "Plus" does, and null versus
            // empty counts as equal. Any single difference, or the dialog's
            // RequiresFloatingLicenseRefresh flag, makes the result true.
            var finalSelectedLicenseId = LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.FloatingSelectedLicenseIdProperty) as string ?? string.Empty;

            // Return true if settings are different or if flag is true

            refreshFloatingLic = licFloatingAcquireSeatDialog.RequiresFloatingLicenseRefresh || 
                initialFloatingConsumptionMethod != finalFloatingConsumptionMethod ||
                initialFloatingLicType != finalFloatingLicType ||
                !String.Equals(initialSelectedLicensedItemName, finalSelectedLicensedItemName, StringComparison.OrdinalIgnoreCase) ||
                !String.Equals(initialSelectedLicensedOwnerName, finalSelectedLicensedOwnerName, StringComparison.OrdinalIgnoreCase) ||
                !String.Equals(initialSelectedLicensedOwnerType, finalSelectedLicensedOwnerType, StringComparison.OrdinalIgnoreCase) ||
                !String.Equals(initialSelectedLicenseId, finalSelectedLicenseId, StringComparison.OrdinalIgnoreCase);

        }

        /// <summary>
        /// Applies to Licence ribbon tab 'Floating license' command
        /// </summary>
        private void commandApplicationFloatingLicenseAcquireSeat_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Requires both the Floating method and stored authorization data, so the seat command
            // stays disabled until the user profile dialog has recorded that data.
            e.CanExecute = (
                (enumLicensingMethod)LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.LicensingMethodProperty) == enumLicensingMethod.Floating && 
                (bool)LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.HasFloatingStoredAuthorizationDataProperty)
            );

        }

        #endregion Command Handlers: Licensing: floating license

        #region Command Handlers: Licensing: Custom

        /// <summary>
        /// Handles Application Set Custom License File command
        /// </summary>
        /// <remarks>
        /// Since 11.0.1.1
        /// </remarks>
        private void commandApplicationSetCustomLicenseFile_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Errors here are shown by their message only, and nothing in this handler is awaited.
            try
            {
                // Set values

                LicSetCustomLFDialog dlgSetCustomLicenseFile = new LicSetCustomLFDialog();
                // The sender is the MainWindow that received the routed command through the class
                // binding.
                dlgSetCustomLicenseFile.Owner = sender as MainWindow;

                // Custom license file path

                var initialValue = LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.CustomLicenseFileProperty) as string;

                // The dialog starts from the current path, which is null when the property holds
                // no string.
                dlgSetCustomLicenseFile.CustomLicFilePath = initialValue;

                // The property is written only when the dialog is confirmed and the path differs
                // from the starting value. Equals is an ordinal, case-sensitive comparison here,
                // so a change in letter case alone still counts as a change.
                if (dlgSetCustomLicenseFile.ShowDialog() == true && dlgSetCustomLicenseFile.CustomLicFilePath.Equals(initialValue) == false)
                {
                    // Set property

                    LicenseManagerSingleton.Instance.SetValue(LicenseManagerSingleton.CustomLicenseFileProperty, dlgSetCustomLicenseFile.CustomLicFilePath);
                  
                }

            }
            catch (Exception ex)
            {
                ShowErrorMessage(ex.Message);
            }

        }

        /// <summary>
        /// Applies to Custom licensing method command
        /// </summary>
        /// <remarks>
        /// Since 11.0.1.1
        /// </remarks>
        private void commandApplicationSetCustomLicenseFile_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Setting a custom licence file is enabled only under the External method.
            e.CanExecute = (enumLicensingMethod)LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.LicensingMethodProperty) == enumLicensingMethod.External;

        }

        #endregion Command Handlers: Licensing: custom

        #endregion Command Handlers

        #region Event Handlers

        /// <summary>
        /// Handles Licensing method radio button click event
        /// </summary>
        /// <remarks>
        /// Since 11.0.2
        /// </remarks>
        private void radioButtonLicMethod_Checked(object sender, RoutedEventArgs e)
        {
            // The choice becomes the licensing method: the manager saves it and reads the licence
            // of that method (LicensingMethodChanged). Custom is the SOLO method.
            enumLicensingMethod licensingMethod = sender == radioButtonLicMethodFixed ? enumLicensingMethod.Fixed
                : sender == radioButtonLicMethodFloating ? enumLicensingMethod.FLOATING : enumLicensingMethod.SOLO;

            // The method is stored as an int, and each of the five CanExecute handlers reads it
            // back with an enum cast. This one property therefore decides which licensing buttons
            // are enabled.
            LicenseManagerSingleton.Instance.SetValue(LicenseManagerSingleton.LicensingMethodProperty, (int)licensingMethod);
        }

        /// <summary>
        /// Handles KeyDown event on the textbox where the custom licence file path is indicated
        /// </summary>
        /// <remarks>
        /// Since 11.0.1.2
        /// </remarks>
        private void textboxLicCustomFilePath_KeyDown(object sender, KeyEventArgs e)
        {
            // Neither case sets e.Handled, so every key, Tab and Enter included, reaches the
            // textbox as usual.
            switch (e.Key)
            {
                case Key.Tab:

                    break;

                case Key.Enter:

                    break;
            }

        }

        #endregion Event Handlers

    }

}
