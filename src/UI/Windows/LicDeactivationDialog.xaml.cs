/*
 * Runs a license deactivation dialog that offers an online path and an offline path. The online
 * path goes through a routed OK command that is enabled only while the online radio button is
 * checked. It checks the optional proxy fields, builds a WebProxy, passes it to ai.a, and closes
 * the dialog, or shows the exception message if anything throws. The offline path asks for
 * confirmation, fills a textbox with the string from ai.k, and then enables copying that text and
 * opening a request page through the shell. Proxy host and port text are saved in two fields when
 * the proxy box is cleared and put back when it is ticked again.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AlroVex.SI.UI.Controls;
using System.Diagnostics;
using System.Net;

namespace AlroVex.SI.UI.Windows
{
    /// <summary>
    /// Interaction logic for LicDeactivationDialog.xaml
    /// </summary>
    public partial class LicDeactivationDialog : GeneralPurposeModelDialog
    {
        /// <summary>
        /// Template parts assigned in OnApplyTemplate; they stay null before that or if the
        /// template lacks the named part, so every use checks for null first.
        /// </summary>
        private System.Windows.Controls.Button _buttonOK = null;
        private System.Windows.Controls.Button _buttonCancel = null;

        /// <summary>
        /// Last non-empty proxy host and port seen when the proxy box was cleared, written back
        /// into the textboxes when it is ticked again.
        /// </summary>
        private String _oldProxyHost, _oldProxyPort;

        public LicDeactivationDialog()
        {
            // Starting empty means the first tick of the proxy box writes "" rather than null into
            // the textboxes.
            _oldProxyHost = "";
            _oldProxyPort = "";
            InitializeComponent();
        }

        /// <summary>
        /// When overridden in a derived class, is invoked whenever application 
        /// code or internal processes (such as a rebuilding layout pass) call ApplyTemplate. 
        /// In simplest terms, this means the method is called just before a UI element 
        /// displays in an application. For more information, see Remarks.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // With no template there are no parts to look up, so both button fields stay null.
            if (Template == null)
                return;

            //
            // Localiser
            //

            // OK button
            _buttonOK = Template.FindName("buttonOk", this) as System.Windows.Controls.Button;
            if (_buttonOK != null)
            {
                string str = TryFindResource("dialogtextLicenseDeactivationButtonTextDeactivate") as string;

                // The caption is replaced only when the resource exists as a non-empty string;
                // otherwise the template's own content stays.
                if (!string.IsNullOrEmpty(str))
                    _buttonOK.Content = str;
            }

            // Cancel button
            _buttonCancel = Template.FindName("buttonCancel", this) as System.Windows.Controls.Button;
            if (_buttonCancel != null)
            {
                string str = TryFindResource("dialogtextMasterButtonClose") as string;

                if (!string.IsNullOrEmpty(str))
                    _buttonCancel.Content = str;
            }
        }

        /// <summary>
        /// WPF requeries this, so the OK command follows the radio buttons; with offline selected
        /// it is disabled as well as collapsed.
        /// </summary>
        private void commandOk_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if(radioBtnOnlineDeactivation.IsChecked == true)
            {
                e.CanExecute = true;
            }
            else
            {
                e.CanExecute = false;
            }
        }

        private void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            int proxyPort = 0;

            // Only the true case is handled; a false or null IsChecked leaves the dialog
            // untouched.
            switch (radioBtnOnlineDeactivation.IsChecked)
            {
                case true:
                    // Each validation failure is thrown as an Exception carrying localised text,
                    // so the single catch below reports it in an error box. Focus is moved first
                    // so the user lands on the offending field, and the dialog stays open.
                    try
                    {
                        WebProxy proxy = null;
                        if (checkBoxProxy.IsChecked == true)
                        {
                            if (string.IsNullOrEmpty(textBoxProxyHost.Text))
                            {
                                textBoxProxyHost.Focus();
                                throw new Exception(TryFindResource("dialogtextLicenseActivationProxyServerEnterHostMsg") as string);
                            }
                            else if (string.IsNullOrEmpty(textBoxProxyPort.Text))
                            {
                                textBoxProxyPort.Focus();
                                throw new Exception(TryFindResource("dialogtextLicenseActivationProxyServerEnterPortNumberMsg") as string);
                            }
                            else if (int.TryParse(textBoxProxyPort.Text, out proxyPort) == false)
                            {
                                textBoxProxyPort.Focus();
                                throw new Exception(TryFindResource("dialogtextLicenseActivationProxyServerPortMayContainNumOnlyMsg") as string);
                            }
                            else
                            {
                                proxy = new WebProxy(textBoxProxyHost.Text, proxyPort);
                                // Credentials are attached only when the authentication box is
                                // ticked; otherwise the proxy carries none set here.
                                if (checkBoxProxyAuthen.IsChecked == true)
                                {
                                    proxy.Credentials = new NetworkCredential(textBoxProxyUsername.Text, pwdBoxProxyPassword.Password);
                                }
                                // The success box and Close are reached only if ai.a returns
                                // without throwing; any exception skips them and goes to the
                                // catch.
                                ai.a(proxy);
                                MessageBox.Show(this, TryFindResource("dialogtextLicenseDeactivationSucceedMsg") as string, TryFindResource("dialogtextLicenseDeactivationOnlineDeactivation") as string, MessageBoxButton.OK, MessageBoxImage.Information);
                                Close();
                            }
                        }
                        else
                        {
                            // proxy is still null on this branch, so ai.a receives null when no
                            // proxy is configured.
                            ai.a(proxy);
                            MessageBox.Show(this, TryFindResource("dialogtextLicenseDeactivationSucceedMsg") as string, TryFindResource("dialogtextLicenseDeactivationOnlineDeactivation") as string, MessageBoxButton.OK, MessageBoxImage.Information);
                            Close();
                        }
                    }
                    catch(Exception ex)
                    {
                        MessageBox.Show(this, ex.Message, TryFindResource("dialogtextLicenseDeactivationOnlineDeactivation") as string, MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                    break;
            }


        }

        private void commandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
        {

            Close();
        }


        /// <summary>
        /// Offline hides OK so only the request path is usable. It clears any earlier request and
        /// disables copy and web page until a new request is generated.
        /// </summary>
        private void radioBtnOfflineDeactivation_Checked(object sender, RoutedEventArgs e)
        {
            if (_buttonOK != null)
            {
                _buttonOK.Visibility = Visibility.Collapsed;
            }
            textBoxDeactivationRequest.Text = "";
            textBoxDeactivationRequest.IsEnabled = false;
            buttonCopy.IsEnabled = false;
            buttonWebPage.IsEnabled = false;
        }

        /// <summary>
        /// Returning to online shows OK again and resets the offline controls the same way, so no
        /// old request lingers.
        /// </summary>
        private void radioBtnOfflineDeactivation_Unchecked(object sender, RoutedEventArgs e)
        {
            if (_buttonOK != null)
            {
                _buttonOK.Visibility = Visibility.Visible;
            }
            textBoxDeactivationRequest.Text = "";
            textBoxDeactivationRequest.IsEnabled = false;
            buttonCopy.IsEnabled = false;
            buttonWebPage.IsEnabled = false;
        }

        private void buttonGenerateRequest_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Yes is the default answer, and only Yes generates a request. If ai.k throws, the
                // controls stay disabled and its message is shown.
                if (MessageBox.Show(this,
                    TryFindResource("dialogtextLicenseDeactivationOnlineDeactivationWarningMsg") as string, TryFindResource("dialogtextLicenseDeactivationOfflineDeactivation") as string,
                    MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes)==MessageBoxResult.Yes)
                {
                    textBoxDeactivationRequest.IsEnabled = true;
                    textBoxDeactivationRequest.Text = ai.k();
                    buttonCopy.IsEnabled = true;
                    buttonWebPage.IsEnabled = true;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, TryFindResource("dialogtextLicenseDeactivationOfflineDeactivation") as string, MessageBoxButton.OK, MessageBoxImage.Error);
            }

        }

        private void buttonCopy_Click(object sender, RoutedEventArgs e)
        {
            // Copies whatever the textbox holds; the button is enabled only after a request was
            // generated.
            Clipboard.SetDataObject(textBoxDeactivationRequest.Text);
        }

        private void buttonWebPage_Click(object sender, RoutedEventArgs e)
        {
            // UseShellExecute lets the system open the URL with its default handler. Disposing the
            // Process object does not end the launched program.
            using (Process process = new Process())
            {
                process.StartInfo.FileName = LicenseServerSettings.ManualRequestUrl;
                process.StartInfo.UseShellExecute = true;
                process.Start();

            }
        }

        private void checkBoxProxy_Checked(object sender, RoutedEventArgs e)
        {
            // Null checks guard against Checked firing during InitializeComponent, before the
            // later named controls are assigned.
            if (textBoxProxyHost != null)
            {

                textBoxProxyHost.Text = _oldProxyHost;
            }
            if (textBoxProxyPort != null)
            {
                
                textBoxProxyPort.Text = _oldProxyPort;
            }

            if(checkBoxProxyAuthen != null)
            {
                checkBoxProxyAuthen.IsEnabled = true;
            }
                    

        }



        private void checkBoxProxy_Unchecked(object sender, RoutedEventArgs e)
        {
            // Only non-empty text is saved, so clearing an already empty box keeps the earlier
            // saved value. For example, type "8080" and untick: "8080" is saved and the box
            // empties; tick again and "8080" returns.
            if(textBoxProxyHost != null && !string.IsNullOrEmpty(textBoxProxyHost.Text))
            {
                _oldProxyHost = textBoxProxyHost.Text;
                textBoxProxyHost.Text = "";
            }
            if(textBoxProxyPort != null && !string.IsNullOrEmpty(textBoxProxyPort.Text))
            {
                _oldProxyPort = textBoxProxyPort.Text;
                textBoxProxyPort.Text = "";
            }

            if(checkBoxProxyAuthen != null)
            {
                checkBoxProxyAuthen.IsEnabled = false;
                // Unchecking here raises checkBoxProxyAuthen_Unchecked, which also wipes the
                // username and password.
                checkBoxProxyAuthen.IsChecked = false;
            }
        }

        /// <summary>
        /// Clears the typed credentials whenever authentication is turned off, whether directly or
        /// through the proxy box being cleared.
        /// </summary>
        private void checkBoxProxyAuthen_Unchecked(object sender, RoutedEventArgs e)
        {
            textBoxProxyUsername.Text = "";
            pwdBoxProxyPassword.Password = "";
        }
    }

}
