/*
 * Starts a local licensing agent for fixed licensing and asks the user to confirm a license type
 * change. StartFixedLicensing stops any agent already held in localAgent, then creates, starts and
 * connects a new one. If a step fails, it stops the agent again and reports the error. It
 * refreshes the licensing status in every outcome. ConfirmLicenseTypeChange checks whether the
 * main window's project is modified and picks the matching prompt, returning false only when the
 * user cancels.
 */
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Windows;
using System;
using System.Threading.Tasks;
using System.Windows;
using AlroVex.SI.Licensing;
using Tenduke.Client.LocalAgent;

    internal partial class ai
    {
        #region Methods

        /// <summary>
        /// Starts the local agent used for fixed licensing and connects to it.
        /// </summary>
        internal static async Task StartFixedLicensing()
        {
            // The outer finally makes sure the status refresh runs after success and after the
            // inner catch has reported a failure.
            try
            {
                try
                {
                    // Any agent held from an earlier call is stopped before localAgent is replaced
                    // by a new instance.
                    StopLocalAgent();
                    localAgent = new LocalLicensingAgent(AgentLauncher.GetAgentPath(), 6016, AgentSettings.GetHostName(), AgentSettings.GetInstanceName(), true, fixedAgentOptions, true);
                    localAgent.Start();
                    RegisterAgentEvents();
                    await ConnectLocalAgentAsync();
                }
                catch (Exception ex)
                {
                    // A failure in launching, starting, event registration or connecting lands
                    // here, and the new agent is stopped again. The message is the resource text,
                    // a newline, then the exception message.
                    StopLocalAgent();
                    ReportError(string.Format("{0}{1}{2}", SIResourceManager.GetStringResource("stringLicensingFixedLicenseError"), Environment.NewLine, ex.Message));
                }
            }
            finally
            {
                RefreshLicensingStatus();
            }
        }

        /// <summary>
        /// Asks the user to confirm a change of the license type, offering to save or discard a modified project.
        /// Returns false when the user cancels the change.
        /// </summary>
        internal static async Task<bool> ConfirmLicenseTypeChange(bool allowCancel)
        {
            // result starts true and is only set to false by a cancellation.
            bool result = true;
            bool isModified = false;
            MainWindow mainWindow = Application.Current.MainWindow as MainWindow;

            // With no main window or no project, isModified stays false and the plain notice is
            // shown instead.
            if (mainWindow != null && mainWindow.ProjectContext != null)
                isModified = mainWindow.ProjectContext.IsModified;

            if (isModified)
            {
                MessageBoxResult answer = MessageBox.Show(mainWindow,
                    SIResourceManager.GetStringResource("stringLicensingMsg_LicTypeChanged_SaveProject"),
                    Application.Current.TryFindResource("STRING_APPLICATION_NAME") as string,
                    allowCancel ? MessageBoxButton.YesNoCancel : MessageBoxButton.YesNo);

                if (answer == MessageBoxResult.Cancel)
                {
                    if (allowCancel)
                        result = false;
                }
                else if (answer == MessageBoxResult.No)
                {
                    // Discard: the context is cleared before ProjectNew, so the unsaved changes
                    // are dropped.
                    mainWindow.ProjectContext = null;
                    mainWindow.ProjectNew();
                }
                else if (answer == MessageBoxResult.Yes)
                {
                    bool saved = await mainWindow.ProjectSave(false);
                    // When cancel is not allowed, a failed save still returns true and the change
                    // goes ahead.
                    if (!saved && allowCancel)
                        result = false;
                }
            }
            else
            {
                MessageBoxResult answer = MessageBox.Show(mainWindow,
                    SIResourceManager.GetStringResource("stringLicensingMsg_LicTypeChanged"),
                    Application.Current.TryFindResource("STRING_APPLICATION_NAME") as string,
                    allowCancel ? MessageBoxButton.OKCancel : MessageBoxButton.OK);

                if (answer == MessageBoxResult.Cancel)
                    result = false;
            }

            return result;
        }

        #endregion
    }
