/*
 * Handles the main window's SIP conversion results, its startup and shutdown steps, and its quick
 * access toolbar. Converter events are marshalled through the application dispatcher before any
 * message box or alert is shown, and a completed conversion builds a text report, posts it as an
 * alert and then hands on to sipConversionProgress. Loading applies the skin, subscribes to the
 * Error and Message events of ai.Instance and fills the toolbar. Rendering then assigns the log
 * service and awaits ai.StartupAsync before any command-line batch, licensing refresh or first-run
 * message. Closing may ask about web licence check-in before mainwindow_close_procedure clears the
 * project context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

using AlroVex.GUIResources.Classes;
using AlroVex.SI.Convert.SIP;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Extension;
using AlroVex.SI.UI.Ribbon;
using AlroVex.SI.Resources;
using Microsoft.Win32;
using EVMEVIK;
using System.Windows.Controls.Ribbon;
using Tenduke.Client;
using Microsoft.Extensions.Logging;
using EVMEVIK.Classes;
using Microsoft.Extensions.DependencyInjection;
using static System.Windows.Forms.LinkLabel;
using Xceed.Wpf.Toolkit.Primitives;

namespace AlroVex.SI.UI.Windows
{
    public partial class MainWindow : Window
    {
        #region Diagnostic messages

        /// <summary>
        /// Show diagnostic messages containing specified string
        /// </summary>
        /// <param name="diagMsgs"></param>
        private void TryShowProcessErrorMessage(IEnumerable<SIDiagnostic> diagMsgs, ref bool anyOtherMsgs)
        {
            // Revised 2020-09-24: use a more explicit check using Linq syntax and more specific
            // than just General warnings or General errors

            int nDiag = diagMsgs.Count();
            // Counts the sequence once up front; the count both gates the search and decides
            // whether other messages remain beyond the one shown.
            SIDiagnostic sdg;
            // An empty sequence leaves anyOtherMsgs untouched, so the caller's flag keeps whatever
            // value it came in with.
            if (nDiag > 0)
            {
                // Note: at present only Process errors are dealt with.
                sdg = diagMsgs.FirstOrDefault(s => (s.Message_type == 3 || s.Message_type == 2) && s.Message_source == 0);
                // The first diagnostic with Message_type 2 or 3 and Message_source 0 is the only
                // one shown; any later matches are not shown separately.
                if (sdg != null)
                {
                    showErrorMessage("Processing Error", sdg.Message);
                    // Example: three diagnostics with one match shows that one and sets
                    // anyOtherMsgs, because two more remain for the caller. A single matching
                    // diagnostic shows it and leaves the flag as it was.
                    if (nDiag > 1)
                        anyOtherMsgs = true;
                }
                else
                {
                    // When nothing matches, every diagnostic is left for the caller, so the flag
                    // is raised. This method only ever sets the flag to true, never back to false.
                    anyOtherMsgs = true;
                }
            }
        }

        /// <summary>
        /// Show dismissable diagnostic messages containing specified string
        /// </summary>
        /// <param name="diagMsgs"></param>
        /// <param name="anyOtherMsgs"></param>
        /// <param name="doNotShowFurtherErrors"></param>
        private void TryShowDismissableProcessErrorMessage(IEnumerable<SIDiagnostic> diagMsgs, ref bool anyOtherMsgs,  // To show options to dismiss further messages
                                                                                               ref bool doNotShowFurtherErrors)
        {
            // Revised 2020-09-24: use a more explicit check using Linq syntax and more specific
            // than just General warnings or General errors

            SIDiagnostic sdg;
            // Same selection and flag rules as TryShowProcessErrorMessage; the only difference is
            // the extra doNotShowFurtherErrors flag shared across calls.
            int nDiag = diagMsgs.Count();
            if (nDiag > 0)
            {
                // Note: at present only Process errors are dealt with.
                sdg = diagMsgs.FirstOrDefault(s => (s.Message_type == 3 || s.Message_type == 2) && s.Message_source == 0);
                // A match still counts as handled even when its box is suppressed, so anyOtherMsgs
                // follows the same rules whether or not the user opted out.
                if (sdg != null)
                {
                    // The return value of the box becomes the shared flag. Once a call passes back
                    // true, later calls given the same variable skip the box but still update
                    // anyOtherMsgs.
                    if (!doNotShowFurtherErrors)
                        doNotShowFurtherErrors = showDoNotShowAgainErrorMessage(
                           "Processing Error", sdg.Message);
                    if (nDiag > 1)
                        anyOtherMsgs = true;
                }
                else
                {
                    anyOtherMsgs = true;
                }
            }
        }

        #endregion       

        #region Convert SIP file - Handlers and callbacks

        /// <summary>
        /// Raised by the SIP importer when a conversion fails. Its text is fixed apart from the
        /// cancellation note and the exception message, which are appended only when present.
        /// </summary>
        private void _sipImporter_ConversionError(object sender, AsyncCompletedEventArgs e)
        {
            // Invoke runs the delegate synchronously on the dispatcher thread, so the raising
            // thread waits until the user dismisses the box.
            Application.Current.Dispatcher.Invoke(
                DispatcherPriority.Normal,
                 new Action(delegate
                 {
                     // Owning the box by this window keeps it modal to the main window. Each "\r"
                     // is a line break in the text, and a doubled one leaves a blank line.
                     MessageBox.Show(
                         this,
                         "An error has been detected while converting the SIP file.\r" +
                         "The provided file appears to be a valid SIP file, but it\r" +
                         "may not contain sufficient data for INTERSECTION to\r" +
                         "construct an intersection site. This can be the cause of the\r" +
                         "error.\r\r" +
                          "Please check the SIP file and try again." +
                         (e.Cancelled ? "\r\rThe conversion process has been cancelled." : "") +
                         (e.Error == null ? "" : "\r\rDETAILS:\r" + e.Error.Message),
                         "Conversion Error", MessageBoxButton.OK, MessageBoxImage.Warning);
                 }));
        }

        private void _sipImporter_ConversionProgress(object sender, SipConversionProgressEventArgs e)
        {
        }

        /// <summary>
        /// Raised by the SIP importer when a conversion finishes, whether or not it succeeded. The
        /// report depends on IsSipFile, UserCalibration, Error and CalibratedCapacitiesTransferred,
        /// and on one application setting.
        /// </summary>
        private void _sipImporter_ConversionComplete(object sender, SipConversionCompleteEventArgs e)
        {
            // The null-conditional skips all reporting when there is no current application.
            // Otherwise Invoke blocks the raising thread until the report and the follow-up step
            // have run.
            Application.Current?.Dispatcher.Invoke(
               DispatcherPriority.Normal,
                new Action(delegate
                {
                    // Revised 2020-09-23: Better tailor the message for producing more specific output after the SIP file conversion (INT-6v7-1)

                    string infoMessage = "\r";

                    // The two branches are exclusive. A SIP file also reports whether user
                    // calibration was present, while a non-SIP file just reports that no site file
                    // was made.
                    if (e.IsSipFile)
                    {
                        infoMessage += "The provided file was a SIP file." + "\r";
                        infoMessage += "\r";

                        infoMessage += "A new INTERSECTION site file has been created from the options chosen in the SIP file." + "\r";
                        infoMessage += "\r";

                        // Only reports whether calibration existed in the SIP file; whether it
                        // actually reached the new file is reported further down, and only when
                        // the transfer setting is on.
                        if (e.UserCalibration)
                            infoMessage += "User-defined calibration of entry capacities has been done in the SIP file, and copied to the new INTERSECTION site file." + "\r";
                        else
                            infoMessage += "User-defined calibration of entry capacities has not been done in the SIP file." + "\r";
                        infoMessage += "\r";
                    }
                    else
                    {
                        // A non-SIP file still falls through to the error, transfer and Processing
                        // tab lines below, so those depend only on the event flags.
                        infoMessage += "The provided file was not a SIP file." + "\r";
                        infoMessage += "\r";

                        infoMessage += "INTERSECTION has not created a new site file from the provided file." + "\r";
                        infoMessage += "\r";
                    }

                    // Here Error is a flag rather than an exception, so no detail text is
                    // available to add, unlike the conversion error handler.
                    infoMessage += (e.Error ? "An error has been detected that may be the cause of the conversion failure." + "\r" : "");

                    // Revised 2025-09-09: for better reporting about how INTERSECTION was able (or not) to transfer capacity calibration adjustments
                    // from a SIP file

                    if (SIAppSettings.TransferCalibratedCapacitiesFromSIPFile)
                    {
                        // With the transfer setting on, exactly one of the two transfer lines is
                        // added. With it off, neither is added, even when capacities were
                        // transferred.
                        if (e.CalibratedCapacitiesTransferred)
                            infoMessage += "Calibrated entry capacities have been successfully transferred to the new site file." + "\r";
                        else
                            infoMessage += "Problems were encountered in transferring calibrated entry capacities from the provided site file." + "\r" +
                                           "Please check the diagnostic messages tab (if any)."+"\r"; ;
                    }

                    // If the new MIMEVIA INTERSECTION Site file has been opened successfully, give priority to the message that informs about the file open (previous setting)
                    // * If open fails, show the CalibratedCapacitiesTransferred message (failure will be also reported in the diagnostic message tab)

                    if (e.CalibratedCapacitiesTransferred)
                        infoMessage += "See the Processing tab to process this site file."+"\r";

                    // The report goes to the quick-access alert area rather than a modal box; a
                    // flagged error is titled as the error box of the conversion is.
                    this.addQATAlertMessage(e.Error ? "Conversion Error" : "Conversion Successful", infoMessage);

                    // Revised 2020-09-23... Soon after the conversion show change sites tab
                    // A conversion that failed early leaves no project to open: that is reported
                    // here, on the window's thread, rather than thrown back at the converter.
                    try { sipConversionProgress(sender, e); }
                    catch (Exception error) { showErrorMessage(error.Message); ApplicationStatus = (int)enumApplicationStatus.Ready; /* Application Ready */ }
                }));
        }

        #endregion

        #region Methods

        /// <summary>
        /// Each time the window raises Loaded, the skin is applied, two more handlers are added to
        /// ai.Instance, and another full set of toolbar buttons is appended.
        /// </summary>
        private void mainwindow_Loaded(object sender, RoutedEventArgs e)
        {
            SetApplicationSkin();

            // Licensing errors and messages raised from here on reach this window through these
            // two handlers.
            ai.Instance.Error += Instance_LicensingError;
            ai.Instance.Message += Instance_LicensingMessage;

            // Builds the toolbar at load time, so its buttons exist before the window content is
            // rendered.
            LoadQATItems();
        }
        /// <summary>
        /// The order matters: the log service is assigned before anything else, and the batch run,
        /// the licensing refresh and the first-run check all wait for ai.StartupAsync to finish.
        /// </summary>
        private async void mainwindow_ContentRendered(object sender, EventArgs e)
        {
            //Constructing the LogService in App makes INTERSECTION behave differently than INTEGRATION version.
            //DO NOT CONSTRUCT THE LOG SERVICE IN APP.XAML
            //Get the LogService instance and assign to LogEvents property.

            EVMEVIK.App.LogEvents = EVMEVIK.App.SIAppHost.Services.GetService<LogService>();

            // CREATION OF sipImporter has been moved to SiteImporter.cs
            // Because that was failing in certain Windows 10 computers
            // on INTEGRATION Version


            // Asynchronous startup (follow-up Web Licensing check, if triggered at the startup):
            await ai.StartupAsync(!SIAppSettings.CheckWebLicenseAutomatically);

            // A batch run of the command line starts now that the licence state is set.
            (Application.Current as EVMEVIK.App).CommandLineBatch?.Run();

            // ... follow-up Web Licensing check (for INTEGRATIONV11):
            this.ribbonTabLicensing?.Refresh();

            // Revised 2020-04-15: to check for user licence assignment when the software is launched for the first time

            TryShowFirstRunMessage();

            // if the user setting file slot is not available
            // show an alert ( applies to T10 only)

            SIAppHelper.ChangeSettingFileLocation(this);
        }

        /// <summary>
        /// Shows a one-off help box naming the product, the user's current model, its driving side
        /// and its unit system, then records that it has been shown.
        /// </summary>
        private void TryShowFirstRunMessage()
        {
            // Display a help message the first time this version of the app is run

            try
            {
                // The loop never repeats, because both branches break. It amounts to a single pass
                // over the registry key.
                while (true)
                {
                    // The key is opened for writing so that the first-run marker can be set below.
                    // Any exception here or later, such as a missing key, ends the method through
                    // the empty catch.
                    using (RegistryKey rk = Registry.LocalMachine.OpenSubKey(SIResourceManager.GetStringResource("stringRegKeySI"), true))
                    {
                        // Only the exact string "0" counts as already run. A missing value or any
                        // other value shows the box and writes "0".
                        if (rk.GetValue(SIResourceManager.GetStringResource("stringRegKeySIFirstRun")) as string == "0")
                        {
                            break;
                        }
                        else
                        {
                            // The model comes from the user options signature, so the box
                            // describes the model currently chosen in the user settings.
                            Model model = SIResourceManager.GetModel(UserSettingsManager.UserOptions.Model_signature);
                            // The format resource gets four arguments in fixed order: product,
                            // model name, then the left or right wording, then the US or metric
                            // wording.
                            MessageBox.Show(this,
                                string.Format(
                                    TryFindResource("msgboxtextFirstRunModelSelectionStrFormat") as string,
                                    SIApp.ProductString,
                                    model.DisplayName,
                                    TryFindResource(model.ModelSite.Driveonleft ? "msgboxtextLeft_lowercase" : "msgboxtextRight_lowercase") as string,
                                    TryFindResource(model.ModelSite.Units == (int)enumUnits.US ? "msgboxtextUnits_US" : "msgboxtextUnits_Metric") as string
                                    ));
                            // The marker is written only after the box is dismissed. If the write
                            // fails, the box appears again at the next start.
                            rk.SetValue(
                                SIResourceManager.GetStringResource("stringRegKeySIFirstRun"),
                                "0");
                            break;
                        }
                    }
                }
            }
            catch
            {
                // Fail silently:
                return;
            }
        }

        /// <summary>
        /// Only a loaded project can hold web licences. With no project the count stays 0, so no
        /// prompt is shown and the close procedure runs at once.
        /// </summary>
        private async void mainwindow_Closing(object sender, CancelEventArgs e)
        {
            int nWil = 0;
            if (ProjectContext != null)
                nWil = ProjectContext.WebLicenseInfoInfo.Count();

            // The wording is singular for zero or one licence and plural for two or more; the
            // prompt itself is shown only when the count is at least one.
            string msgStart = (nWil < 2) ?
                "Checkout the Web Licence prior to exit?" :
                "Checkout the Web Licences prior to exit?";
            string msgRet = (nWil < 2) ?
                "You exited the application without checking in the Web Licence." :
                "You exited the application without checking in the Web Licences.";
            string msg = msgStart +
                "\r\r" +
                "The Web Licences allow you to run the Software again once it is closed. Note that this will consume a free licence-issue." +
                "\r\r" +
                "(Exiting without checking in the Web Licence will consume a licence issue count.)";
            string caption = "MIMEVIA INTERSECTION Exit - Check-in";

            MessageBoxResult response;

            // Example: with two licences the plural prompt is shown. "Yes" awaits the check-in
            // before the close procedure, and any other answer shows the plural exit notice first.
            if (nWil > 0)
            {
                // The prompt goes through SIAppHelper with the licensing tab passed in, rather
                // than through a plain MessageBox owned by this window.
                response = await SIAppHelper.ShowSoftwareWindowedMessageBoxAsync(this.ribbonTabLicensing, msg, caption, MessageBoxButton.YesNo);

                // Any answer other than Yes, including No, is treated as exiting without check-in.
                if (response != MessageBoxResult.Yes)
                {
                    //WPF: MessageBox appears not to close after closing the parent
                    //This seems to be more of a problem for Win7.
                    MessageBox.Show(this, msgRet, caption,
                            MessageBoxButton.OK, MessageBoxImage.Information);
                    e.Cancel = false;
                    mainwindow_close_procedure();
                }
                else
                {
                    // The close procedure runs only after ai.CheckInAllLeasesAsync has completed.
                    e.Cancel = true; // this gives time to check in the web licence
                    await ai.CheckInAllLeasesAsync(); //passing a callback gives additional information on how the leases are checked-in
                    mainwindow_close_procedure();
                }
            }
            else
            {
                mainwindow_close_procedure();
            }
        }

        /// <summary>
        /// Two steps are each wrapped in their own empty catch, so a failure while clearing the
        /// project never stops the ai.i() call.
        /// </summary>
        private void mainwindow_close_procedure()
        {
            try
            {
                // CheckAbleToSave is called only when a project context existed, and only after it
                // has been set to null.
                if (ProjectContext != null)
                {
                    ProjectContext = null;

                    // Check able to save and dispose
                    UserSettingsManager.CheckAbleToSave();
                }
            }
            catch
            {
            }

            try
            {
                // Runs on every close path, whether or not a project was loaded or licences were
                // checked in.
                ai.i();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Adds ten buttons to the quick access toolbar; the order of the Add calls sets their
        /// order on the toolbar. Every text is looked up with TryFindResource, so a missing
        /// resource gives a null label or tooltip rather than an exception.
        /// </summary>
        private void LoadQATItems()
        {
            // Save
            RibbonButtonEnhanced qatbuttonSave = new()
            {
                Label = TryFindResource("command_project_save_text") as string,
                SmallImageSource = SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Quick Access Shortcuts/SHORTCUT_Save 16.svg"),
                Command = ApplicationCommands.Save,
                ToolTipTitle = TryFindResource("mainform_ribbon_saveprojectbutton_screentip_description") as string,
                Style = TryFindResource("styleRibbonButtonEnhanced") as Style,
                ToolTipDescription = TryFindResource("mainform_ribbon_saveprojectbutton_screentip_text") as string
            };
            // Buttons in the styleRibbonButtonEnhanced style carry a single ToolTipDescription.
            // Buttons in the tooltip description style get separate enabled and disabled
            // descriptions instead.
            ribbonMain.QuickAccessToolBar.Items.Add(qatbuttonSave);

            // Process site
            RibbonButtonEnhanced qatbuttonProcessSite = new()
            {
                Label = TryFindResource("command_site_process_text") as string,
                SmallImageSource = SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Quick Access Shortcuts/SHORTCUT_Process Site 16.svg"),
                Command = SiteSetupRibbonTab.SiteProcessCommand,
                ToolTipTitle = TryFindResource("mainform_ribbon_quickaccess_processonebutton_screentip_description") as string,
                Style = TryFindResource("RibbonButtonTooltipDescriptionStyle") as Style
            };
            // Set through RibbonTooltipProvider after construction, because these descriptions
            // depend on whether the command is enabled.
            RibbonTooltipProvider.SetEnabledTooltipDescription(
                qatbuttonProcessSite,
                TryFindResource("mainform_ribbon_processbutton_screentip_text1") as string);
            RibbonTooltipProvider.SetDisabledTooltipDescription(
                qatbuttonProcessSite,
                TryFindResource("mainform_ribbon_processbutton_screentip_text_disabled") as string
                );
            // The process site and process project buttons share one disabled description, and so
            // do the two network buttons.
            ribbonMain.QuickAccessToolBar.Items.Add(qatbuttonProcessSite);

            // Process project
            RibbonButtonEnhanced qatbuttonProcessProject = new()
            {
                Label = TryFindResource("command_project_process_text") as string,
                SmallImageSource = SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Quick Access Shortcuts/SHORTCUT_Process All Site 16.svg"),
                Command = SiteSetupRibbonTab.ProjectProcessAllSitesCommand,
                ToolTipTitle = TryFindResource("mainform_ribbon_quickaccess_processallbutton_screentip_description") as string,
                Style = TryFindResource("RibbonButtonTooltipDescriptionStyle") as Style
            };
            RibbonTooltipProvider.SetEnabledTooltipDescription(
                qatbuttonProcessProject, TryFindResource("mainform_ribbon_processbutton_screentip_text2") as string
                );
            RibbonTooltipProvider.SetDisabledTooltipDescription(
                qatbuttonProcessProject,
                TryFindResource("mainform_ribbon_processbutton_screentip_text_disabled") as string
                );
            // The next two buttons run network processing, for one scenario and for all scenarios
            // respectively.
            ribbonMain.QuickAccessToolBar.Items.Add(qatbuttonProcessProject);

            // Process project network - one scenario only
            RibbonButtonEnhanced qatbuttonProcessNetwork =
                new()
                {
                    Label = TryFindResource("command_network_process_text") as string,
                    SmallImageSource = SvgHelper.LoadSvgImage(
                        "pack://application:,,,/AlroVex.GUIResources;component/Vectors/Quick Access Shortcuts/SHORTCUT_Process Network 16.svg"),
                    Command = NetworkSetupRibbonTab.NetworkProcessCommand,
                    ToolTipTitle = TryFindResource("mainform_ribbon_quickaccess_network_processonebutton_screentip_description") as string,
                    Style = TryFindResource("RibbonButtonTooltipDescriptionStyle") as Style
                };
            RibbonTooltipProvider.SetEnabledTooltipDescription(
                qatbuttonProcessNetwork,
                TryFindResource("mainform_ribbon_networkprocessbutton_screentip_text1") as string
                );
            RibbonTooltipProvider.SetDisabledTooltipDescription(
                qatbuttonProcessNetwork,
                TryFindResource("mainform_ribbon_networkprocessbutton_screentip_text_disabled") as string
                );
            ribbonMain.QuickAccessToolBar.Items.Add(qatbuttonProcessNetwork);

            // Process project networks - all scenarios
            RibbonButtonEnhanced qatbuttonProcessNetworks =
                new()
                {
                    Label = TryFindResource("command_network_processall_text") as string,
                    SmallImageSource = SvgHelper.LoadSvgImage(
                        "pack://application:,,,/AlroVex.GUIResources;component/Vectors/Quick Access Shortcuts/SHORTCUT_Process All Network 16.svg"),
                    Command = NetworkSetupRibbonTab.ProjectProcessAllNetworksCommand,
                    ToolTipTitle = TryFindResource("mainform_ribbon_quickaccess_network_processallbutton_screentip_description") as string,
                    Style = TryFindResource("RibbonButtonTooltipDescriptionStyle") as Style
                };
            RibbonTooltipProvider.SetEnabledTooltipDescription(
                qatbuttonProcessNetworks,
                TryFindResource("mainform_ribbon_networkprocessbutton_screentip_text2") as string
                );
            RibbonTooltipProvider.SetDisabledTooltipDescription(
                qatbuttonProcessNetworks,
                TryFindResource("mainform_ribbon_networkprocessbutton_screentip_text_disabled") as string
                );
            ribbonMain.QuickAccessToolBar.Items.Add(qatbuttonProcessNetworks);

            // MIMEVIA Maps
            RibbonButtonEnhanced qatbuttonMaps =
                new()
                {
                    Label = TryFindResource("mainform_ribbon_ribbonbar_map_extract") as string,
                    SmallImageSource = SvgHelper.LoadSvgImage(
                        "pack://application:,,,/AlroVex.GUIResources;component/Vectors/Quick Access Shortcuts/SHORTCUT_Open Map 16.svg"),
                    Command = ApplicationMIMEVIAMaps_ShowCommand,
                    ToolTipTitle = TryFindResource("mainform_ribbon_sidramapsbutton_screentip_description") as string,
                    Style = TryFindResource("styleRibbonButtonEnhanced") as Style,
                    ToolTipDescription = TryFindResource("mainform_ribbon_sidramapsbutton_screentip_text") as string
                };
            // This button runs ApplicationMIMEVIAMaps_ShowCommand, a command on this window,
            // whereas the process buttons use commands defined on the ribbon tab classes.
            ribbonMain.QuickAccessToolBar.Items.Add(qatbuttonMaps);

            // Open from Templates with preview - Site
            RibbonButtonEnhanced qatbuttonSaveSiteAs =
                new()
                {
                    Label = TryFindResource("mainform_ribbon_ribbonbar_site_templates_header") as string,
                    SmallImageSource = SvgHelper.LoadSvgImage(
                        "pack://application:,,,/AlroVex.GUIResources;component/Vectors/Quick Access Shortcuts/SHORTCUT_Site Template 16.svg"),
                    Command = SiteSetupRibbonTab.ApplicationSelectTemplateCommand,
                    ToolTipTitle = TryFindResource("mainform_ribbon_ribbonbar_site_templates_header") as string,
                    Style = TryFindResource("styleRibbonButtonEnhanced") as Style,
                    ToolTipDescription = TryFindResource("hometab_ribbonbar_template_screentip_text_templategroup") as string
                };
            // Despite its name, qatbuttonSaveSiteAs runs the site template selection command.
            ribbonMain.QuickAccessToolBar.Items.Add(qatbuttonSaveSiteAs);

            // Open from Templates with preview - Network
            RibbonButtonEnhanced qatbuttonProjectOpen_Network =
                new()
                {
                    Label = TryFindResource("mainform_ribbon_ribbonbar_network_templates_header") as string,
                    SmallImageSource = SvgHelper.LoadSvgImage(
                        "pack://application:,,,/AlroVex.GUIResources;component/Vectors/Quick Access Shortcuts/SHORTCUT_Network Template 16.svg"),
                    Command = NetworkSetupRibbonTab.NetworkImportTemplateCommand,
                    ToolTipTitle = TryFindResource("mainform_ribbon_ribbonbar_network_templates_header") as string,
                    Style = TryFindResource("styleRibbonButtonEnhanced") as Style,
                    ToolTipDescription = TryFindResource("mainform_ribbon_ribbonbar_network_template_screentip_text_templategroup") as string
                };
            ribbonMain.QuickAccessToolBar.Items.Add(qatbuttonProjectOpen_Network);

            // Open project
            RibbonButtonEnhanced qatbuttonSaveProjectAs =
                new()
                {
                    Label = TryFindResource("command_project_open_text") as string,
                    SmallImageSource = SvgHelper.LoadSvgImage(
                        "pack://application:,,,/AlroVex.GUIResources;component/Vectors/Quick Access Shortcuts/SHORTCUT_Open 16.svg"),
                    Command = ApplicationCommands.Open,
                    ToolTipTitle = TryFindResource("mainform_ribbon_openprojectbutton_screentip_description") as string,
                    Style = TryFindResource("styleRibbonButtonEnhanced") as Style,
                    ToolTipDescription = TryFindResource("mainform_ribbon_openprojectbutton_screentip_text") as string
                };
            // Despite its name, qatbuttonSaveProjectAs runs ApplicationCommands.Open.
            ribbonMain.QuickAccessToolBar.Items.Add(qatbuttonSaveProjectAs);

            // Create a new document:
            RibbonButtonEnhanced qatbuttonProjectCreateNew =
                new()
                {
                    Label = TryFindResource("command_project_new_text") as string,
                    SmallImageSource = SvgHelper.LoadSvgImage(
                        "pack://application:,,,/AlroVex.GUIResources;component/Vectors/Quick Access Shortcuts/SHORTCUT_New 16.svg"),
                    Command = ApplicationCommands.New,
                    ToolTipTitle = TryFindResource("mainform_ribbon_newprojectbutton_screentip_description") as string,
                    Style = TryFindResource("styleRibbonButtonEnhanced") as Style,
                    ToolTipDescription = TryFindResource("mainform_ribbon_newprojectbutton_screentip_text") as string
                };
            // The last button added ends up last on the toolbar.
            ribbonMain.QuickAccessToolBar.Items.Add(qatbuttonProjectCreateNew);
        }

        /// <summary>
        /// Shows a not-available notice, then cancels the event, so the toolbar customize dialog
        /// never opens.
        /// </summary>
        private void ribbonMain_QATCustomizeDialogOpening(object sender, CancelEventArgs e)
        {
            MessageBox.Show(this, TryFindResource("msgboxtextNotAvailable") as string, "", MessageBoxButton.OK, MessageBoxImage.Information);
            e.Cancel = true;
        }
        #endregion
    }
}
