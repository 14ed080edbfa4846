using System;
using System.Diagnostics;
using System.Net;
using AlroVex.SI.UI.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.Windows
{
    /// <summary>
    /// Class LicActivationDialog
    /// </summary>
    public partial class LicActivationDialog : GeneralPurposeModelDialog
    {
        private Button _buttonOK, _buttonCancel;
        private string _oldProxyHost, _oldProxyPort;

        /// <summary>
        /// Call constructor of the base class; initialize variable (they are used while proxy UI controls change state);
        /// and init WPF UI controls
        /// </summary>
        public LicActivationDialog()
            : base()
        {
            // Start empty so the first time the proxy box is checked, the host and port boxes show
            // nothing.
            _oldProxyHost = "";
            _oldProxyPort = "";

            InitializeComponent();
        }

        /// <summary>
        /// Set the captions of the OK and Cancel buttons on template
        /// </summary>
        /// <remarks>
        /// Called when this template is applied to this control (in other words, when layout construction finishes)
        /// </remarks>
        public override void OnApplyTemplate()
        {
            // The base template must be applied first so that FindName can locate the template
            // buttons.
            base.OnApplyTemplate();

            if (Template != null)
            {
                _buttonOK = Template.FindName("buttonOk", this) as Button;
                if (_buttonOK != null)
                {
                    // A missing or empty resource leaves the template's own caption in place.
                    string buttonLabel = TryFindResource("dialogtextLicenseActivationButtonTextActivate") as string;
                    if (!string.IsNullOrEmpty(buttonLabel))
                        _buttonOK.Content = buttonLabel;
                }

                _buttonCancel = Template.FindName("buttonCancel", this) as Button;
                if (_buttonCancel != null)
                {
                    string closeLabel = TryFindResource("dialogtextMasterButtonClose") as string;
                    if (!string.IsNullOrEmpty(closeLabel))
                        _buttonCancel.Content = closeLabel;
                }
            }
        }

        #region Command events handler

        /// <summary>
        /// This method is to determine whether or not click button OK
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void commandOk_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Maps the radio pair to 1 (online), 2 (offline) or -1 (neither); on -1 no case
            // matches and CanExecute keeps its default of false.
            switch ((radioBtnOnlineActivation.IsChecked == true) ? 1 :
                   ((radioBtnOfflineActivation.IsChecked == true) ? 2 : -1))
            {
                case 1: // online activation option
                    e.CanExecute = !string.IsNullOrEmpty(textBoxLicenceID.Text) && !string.IsNullOrEmpty(pwdBoxPassword.Password);
                    break;
                case 2: // offline activation option
                    // Offline OK needs only a pasted response; the licence ID and password are not
                    // checked here.
                    e.CanExecute = !string.IsNullOrEmpty(textBoxActivationResponse.Text);
                    break;
            }
        }

        /// <summary>
        /// Handler has been added in XAML file directly
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Same mode mapping as commandOk_CanExecute; with neither radio checked nothing is
            // done.
            switch ((radioBtnOnlineActivation.IsChecked == true) ? 1 :
                   ((radioBtnOfflineActivation.IsChecked == true) ? 2 : -1))
            {
                case 1: // online activation option
                    try
                    {
                        int licenseId = 0;
                        // Throws with a localized message and moves focus to the first empty or
                        // invalid field; the catch below shows that message, so the dialog stays
                        // open for correction.
                        CheckLicenceIDPasswordTextBox(out licenseId);

                        WebProxy wp = null;
                        // Proxy fields are checked in the order host, port, then numeric port, and
                        // focus goes to the first field that fails.
                        if (checkBoxProxy.IsChecked == true)
                        {
                            if (string.IsNullOrEmpty(textBoxProxyHost.Text))
                            {
                                textBoxProxyHost.Focus();
                                throw new System.Exception(TryFindResource("dialogtextLicenseActivationProxyServerEnterHostMsg") as string);
                            }

                            if (string.IsNullOrEmpty(textBoxProxyPort.Text))
                            {
                                textBoxProxyPort.Focus();
                                throw new System.Exception(TryFindResource("dialogtextLicenseActivationProxyServerEnterPortNumberMsg") as string);
                            }

                            int portNum = 0;
                            // Any integer is accepted, including zero or negative values; only
                            // non-numeric text is rejected here.
                            if (int.TryParse(textBoxProxyPort.Text, out portNum))
                                wp = new WebProxy(textBoxProxyHost.Text, portNum);
                            else
                            {
                                textBoxProxyPort.Focus();
                                throw new System.Exception(TryFindResource("dialogtextLicenseActivationProxyServerPortMayContainNumOnlyMsg") as string);
                            }

                            // The username and password are passed as entered, even when empty.
                            if (checkBoxProxyAuthen.IsChecked == true)
                                wp.Credentials = new NetworkCredential(textBoxProxyUsername.Text, pwdBoxProxyPassword.Password);
                        }

                        // wp stays null when the proxy box is unchecked; an empty string is sent
                        // in place of a null install name.
                        ai.ActivateInstallation(licenseId, pwdBoxPassword.Password, textBoxLicenceInstallName.Text == null ? "" : textBoxLicenceInstallName.Text, wp);
                        MessageBox.Show(this, string.Format(TryFindResource("dialogtextLicenseActivationSucceedMsgStrFormat") as string, licenseId),
                            TryFindResource("dialogtextLicenseActivationOnlineActivation") as string, MessageBoxButton.OK, MessageBoxImage.Information);
                        // The dialog closes only after activation and the success message both
                        // finish; any exception leaves it open.
                        Close();
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(this, ex.Message, TryFindResource("dialogtextLicenseActivationOnlineActivation") as string, MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                    break;
                case 2: // offline activation option
                    try
                    {
                        ai.ProcessActivationResponse(textBoxActivationResponse.Text);
                        // The success message uses the raw text of the licence ID box, which
                        // offline mode never validates, so it may be empty or non-numeric.
                        MessageBox.Show(this, string.Format(TryFindResource("dialogtextLicenseActivationSucceedMsgStrFormat") as string, textBoxLicenceID.Text),
                            TryFindResource("dialogtextLicenseActivationOfflineActivation") as string, MessageBoxButton.OK, MessageBoxImage.Information);
                        Close();
                    }
                    catch (Exception ex)
                    {
                        // The format string gets Environment.NewLine as {0} and the exception
                        // message as {1}.
                        MessageBox.Show(this, string.Format(TryFindResource("dialogtextLicenseActivationOfflineFailedMsgStrFormat") as string, Environment.NewLine, ex.Message),
                            TryFindResource("dialogtextLicenseActivationOfflineActivation") as string, MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                    break;
            }
        }

        /// <summary>
        /// Check licence ID and password UI controls, with essential validations
        /// </summary>
        /// <param name="licenseId">Out put license key id after successfully validation</param>
        private void CheckLicenceIDPasswordTextBox(out int licenseId)
        {
            // The first failing check throws, so only one message is shown, in the order ID,
            // numeric ID, password; licenseId is set only once the numeric check passes.
            if (string.IsNullOrEmpty(textBoxLicenceID.Text))
            {
                textBoxLicenceID.Focus();
                throw new System.Exception(TryFindResource("dialogtextLicenseActivationEnterLicIDMsg") as string);
            }
            else if (!int.TryParse(textBoxLicenceID.Text, out licenseId))
            {
                textBoxLicenceID.Focus();
                throw new System.Exception(TryFindResource("dialogtextLicenseActivationLicIDMayContainNumOnlyMsg") as string);
            }
            else if (string.IsNullOrEmpty(pwdBoxPassword.Password))
            {
                pwdBoxPassword.Focus();
                throw new System.Exception(TryFindResource("dialogtextLicenseActivationEnterLicPwdMsg") as string);
            }
        }

        /// <summary>
        /// Close this dialog
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void commandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            Close();
        }
        #endregion

        #region offline activation
        /// <summary>
        /// Call ai.GetActivationRequest() to generate an activation request, asking for user to send this request to a
        /// licensing server to generate a response; the offline activation UI controls get enabled
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonGenerateRequest_Click(object sender, RoutedEventArgs e)
        {
            int licenseId = 0;
            try
            {
                CheckLicenceIDPasswordTextBox(out licenseId);
                // Request, copy, web page, paste and response controls are enabled only after a
                // request is generated without error, so a response cannot be entered before a
                // request exists.
                textBoxActivationRequest.IsEnabled = true;
                // The same credentials as online mode are passed, with an empty string for a null
                // install name.
                textBoxActivationRequest.Text = ai.GetActivationRequest(licenseId, pwdBoxPassword.Password, textBoxLicenceInstallName.Text == null ? "" : textBoxLicenceInstallName.Text);
                textBoxActivationResponse.IsEnabled = true;
                buttonCopy.IsEnabled = true;
                buttonWebPage.IsEnabled = true;
                buttonPaste.IsEnabled = true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, TryFindResource("dialogtextLicenseActivationOfflineActivation") as string, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Copy the activation request to clipboard
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonCopy_Click(object sender, RoutedEventArgs e)
        {
            // false means the data is removed from the clipboard when the application exits.
            Clipboard.SetDataObject(textBoxActivationRequest.Text, false);
        }

        /// <summary>
        /// Open a browser to display the licence activation web page
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonWebPage_Click(object sender, RoutedEventArgs e)
        {
            // UseShellExecute hands the URL to the shell so the default browser opens it;
            // disposing the Process releases only the local handle and leaves the browser running.
            using (var _process = new Process())
            {
                _process.StartInfo.FileName = LicenseServerSettings.ManualRequestUrl;
                _process.StartInfo.UseShellExecute = true;
                _process.Start();
            }
        }

        /// <summary>
        /// Paste clipboard text into the activation response
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonPaste_Click(object sender, RoutedEventArgs e)
        {
            // Replaces any existing response text rather than inserting at the cursor.
            textBoxActivationResponse.Text = Clipboard.GetText();
        }

        /// <summary>
        /// Radio button "Offline" has been checked; clear and disable the offline activation UI controls
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void radioBtnOfflineActivation_Checked(object sender, RoutedEventArgs e)
        {
            // Switching into offline mode always starts from an empty, disabled request and
            // response, so a new request must be generated each time.
            textBoxActivationRequest.Text = "";
            textBoxActivationResponse.Text = "";
            textBoxActivationRequest.IsEnabled = false;
            textBoxActivationResponse.IsEnabled = false;
            buttonCopy.IsEnabled = false;
            buttonWebPage.IsEnabled = false;
            buttonPaste.IsEnabled = false;
        }

        /// <summary>
        /// Radio button "Offline" has been unchecked; clear and disable the request and response text boxes
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void radioBtnOfflineActivation_Unchecked(object sender, RoutedEventArgs e)
        {
            // The copy, web page and paste buttons stay enabled here, but the offline group box is
            // bound to this radio and disables its contents while online mode is selected.
            textBoxActivationRequest.Text = "";
            textBoxActivationResponse.Text = "";
            textBoxActivationRequest.IsEnabled = false;
            textBoxActivationResponse.IsEnabled = false;
        }
        #endregion

        #region network proxy related

        /// <summary>
        /// Checkbox was checked; restore host and port UI controls from the two variables _oldProxyHost and _oldProxyPort and
        /// enable the proxy authentication checkbox
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void checkBoxProxy_Checked(object sender, RoutedEventArgs e)
        {
            // Checked can fire while InitializeComponent is still building the tree, before the
            // later named controls are assigned, so each is null-checked.
            if (textBoxProxyHost != null)
                textBoxProxyHost.Text = _oldProxyHost;
            if (textBoxProxyPort != null)
                textBoxProxyPort.Text = _oldProxyPort;
            if (checkBoxProxyAuthen != null)
                checkBoxProxyAuthen.IsEnabled = true;
        }

        /// <summary>
        /// Checkbox was not checked; save non-empty host and port UI controls into the two variables _oldProxyHost and _oldProxyPort,
        /// clear them, and uncheck and disable the proxy authentication checkbox
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void checkBoxProxy_Unchecked(object sender, RoutedEventArgs e)
        {
            // Only non-empty values are saved, so unchecking twice never overwrites a remembered
            // host or port with an empty one; checking again restores the last non-empty pair.
            if (textBoxProxyHost != null && !string.IsNullOrEmpty(textBoxProxyHost.Text))
            {
                _oldProxyHost = textBoxProxyHost.Text;
                textBoxProxyHost.Text = "";
            }

            if (textBoxProxyPort != null && !string.IsNullOrEmpty(textBoxProxyPort.Text))
            {
                _oldProxyPort = textBoxProxyPort.Text;
                textBoxProxyPort.Text = "";
            }

            if (checkBoxProxyAuthen != null)
            {
                // Unchecking authentication here also raises checkBoxProxyAuthen_Unchecked, which
                // clears the proxy username and password, so stale credentials are not kept while
                // the proxy is off.
                checkBoxProxyAuthen.IsChecked = false;
                checkBoxProxyAuthen.IsEnabled = false;
            }
        }

        /// <summary>
        /// Checkbox authen has been unchecked; clear text in username and passwrod box
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void checkBoxProxyAuthen_Unchecked(object sender, RoutedEventArgs e)
        {
            textBoxProxyUsername.Text = "";
            pwdBoxProxyPassword.Password = "";
        }
        #endregion
    }
}
