/*
 * Shows the floating-license user's name, email and initials in a modal dialog, and offers sign-in
 * and sign-out. On load, and again on sign-in, a call on ai fills the name and email through ref
 * parameters. Setting the name fires a change callback that recomputes the initials.
 * HasStoredAuthorization records whether the last such call succeeded, and any failure or
 * exception sets it false. Sign-out may first ask for confirmation, with a warning chosen by the
 * license's consumption method, and then clears the flag and calls ai.h.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using EVMEVIK;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Windows
{
    /// <summary>
    /// Interaction logic for LicFloatingUserProfile.xaml
    /// </summary>
    public partial class LicFloatingUserProfile : GeneralPurposeModelDialog
    {
        private bool _isLoaded = false;

        #region Dependency properties

        public static DependencyProperty HasStoredAuthorizationProperty = DependencyProperty.Register("HasStoredAuthorization", typeof(bool), typeof(LicFloatingUserProfile), new PropertyMetadata(false));

        public bool HasStoredAuthorization
        {
            get => (bool)GetValue(HasStoredAuthorizationProperty);
            set => SetValue(HasStoredAuthorizationProperty, value);
        }

        public static DependencyProperty UserFullNameProperty = DependencyProperty.Register("UserFullName", typeof(string), typeof(LicFloatingUserProfile), new PropertyMetadata(null, OnUserFullNameChanged));

        public string UserFullName
        {
            get => (string)GetValue(UserFullNameProperty);
            set => SetValue(UserFullNameProperty, value);
        }

        /// <summary>
        /// Registered as the change callback of UserFullName, so every assignment to the name,
        /// including those in dialog_Loaded and buttonSignIn_Click, refreshes UserInitials.
        /// </summary>
        private static void OnUserFullNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is LicFloatingUserProfile dialog)
            {
                dialog.UpdateUserInitials();
            }
        }

        public static DependencyProperty UserEmailProperty = DependencyProperty.Register("UserEmail", typeof(string), typeof(LicFloatingUserProfile), new PropertyMetadata(null));

        public string UserEmail
        {
            get => (string)GetValue(UserEmailProperty);
            set => SetValue(UserEmailProperty, value);
        }

        public static DependencyProperty UserInitialsProperty = DependencyProperty.Register("UserInitials", typeof(string), typeof(LicFloatingUserProfile), new PropertyMetadata(""));

        public string UserInitials
        {
            get => (string)GetValue(UserInitialsProperty);
            set => SetValue(UserInitialsProperty, value);
        }

        private void UpdateUserInitials()
        {
            // A null name gives an empty array. Splitting on spaces with empty entries removed
            // turns "  ada  king " into ["ada","king"].
            string[] tmp = UserFullName?.Trim().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries) ?? new string[0];

            char initial1 = tmp.Length > 0 && tmp[0].Length > 0 ? tmp[0][0] : ' ';
            char initial2 = tmp.Length > 1 && tmp[tmp.Length - 1].Length > 0 ? tmp[tmp.Length - 1][0] : ' ';

            // Takes the first letter of the first word and, when there are two or more words, of
            // the last word, both uppercased. For example, "ada mary king" gives "AK", "ada" gives
            // "A", and a null or blank name gives "".
            string initials = tmp.Length == 0 ? "" : initial1.ToString().ToUpper() + (tmp.Length < 2 ? "" : initial2.ToString().ToUpper());

            UserInitials = initials;
        }
        #endregion

        public LicFloatingUserProfile() : base()
        {
            InitializeComponent();
        }

        private void dialog_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                string id = string.Empty, un = string.Empty;

                // id and un are passed by ref and used only when the call returns true. The name
                // comes from id and the email from un.
                if (!ai.a(ref id, ref un))
                {
                    HasStoredAuthorization = false;
                    return;
                }

                UserFullName = id;
                UserEmail = un;

                HasStoredAuthorization = true;
                return;

            }
            catch (Exception)
            {
                // Any exception during loading is swallowed and leaves the dialog showing no
                // stored authorization, without a message.
                HasStoredAuthorization = false;
                return;
            }
            finally
            {
                _isLoaded = true;
            }
        }

        private void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Setting DialogResult on a modal dialog closes it with a true result.
            DialogResult = true;
        }

        private void buttonSignIn_Click(object sender, RoutedEventArgs e)
        {
            string id = string.Empty, un = string.Empty;

            try
            {
                // Uses the same ref pattern as loading. A false result clears the flag silently,
                // whereas an exception also shows the error text.
                if (ai.b(ref id, ref un))
                {
                    UserFullName = id;
                    UserEmail = un;

                    HasStoredAuthorization = true;
                }
                else
                {
                    HasStoredAuthorization = false;
                }
            }
            catch (Exception err)
            {
                HasStoredAuthorization = false;
                // AggregateException text is built by the SIApp helper, and other exceptions show
                // their own Message.
                ShowErrorMessage(err is AggregateException aggErr ? SIApp.GetAggregateExceptionMessage(aggErr) : err.Message);
            }

            return;
        }

        private void buttonSignOut_Click(object sender, RoutedEventArgs e)
        {
            string msg;

            try
            {
                var licenseInfo = ai.e();

                // Confirmation is asked only when ai.e returns an object whose ai() is true.
                // Otherwise sign-out goes ahead without a prompt.
                if (licenseInfo != null && licenseInfo.ai())
                {
                    msg = TryFindResource("dialogtextLicenseFloatingUserSignOutWarning_Online") as string;

                    // Offline consumption replaces the online warning text with the offline one.
                    if (licenseInfo.LicenseRecord == AlroVex.SI.Resources.enumFloatingConsumptionMethod.Offline)
                    {
                        msg = TryFindResource("dialogtextLicenseFloatingUserSignOutWarning_Offline") as string;
                    }

                    // Answering No returns before any state changes.
                    if (MessageBox.Show(this, msg, "Sign Out", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                    {
                        return;
                    }
                }

                // The flag is cleared before ai.h runs, so if ai.h throws, the dialog still shows
                // no stored authorization and the error is displayed.
                HasStoredAuthorization = false;
                ai.h();
            }
            catch (Exception err)
            {
                ShowErrorMessage(err is AggregateException aggErr ? SIApp.GetAggregateExceptionMessage(aggErr) : err.Message);
            }
        }

        private void ShowErrorMessage(string msg)
        {
            // The caption falls back to "Error" when the application resource is missing or is not
            // a string.
            MessageBox.Show(this, msg, (Application.Current.TryFindResource("msgboxtextErrorCaption") as string ?? "Error"), MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }
}
