/*
 *
 *	KSOFTWARE.CS - Module to manage licensing and registration.
 *
 *	This module contains code to:
 *		- Validate licences.
 *		- Provide an interface to the SOLO licence.
 *
 */


using System;
using System.IO;
using System.Net;

using com.garravan.Client.WebService.XmlLicenseService;

using AlroVex.SI.Licensing;
using AlroVex.SI.Resources;

using Microsoft.Win32;

    internal partial class ai
    {
        #region Public Properties

        public static LicenseManagerSingleton Instance
        {
            get
            {
                return sInstance;
            }
        }

        internal static ac ValidationMode
        {
            get
            {
                return st_eLicLevel;
            }
            private set
            {
                st_eLicLevel = value;
            }
        }

        internal static enumSILicenseType StoredLicenseType
        {
            get
            {
                return st_eLicType;
            }
            private set
            {
                st_eLicType = value;
            }
        }

        #endregion

        #region Methods: Instantiating SOLO API

        /// <summary>
        /// Loads licensing settings in a fixed order: Reset, the machine-wide registry key, then
        /// the current user's key, and finally the values are pushed into Instance. Each registry
        /// value is read in its own try block, so one unreadable value does not stop the rest from
        /// loading. A failure while pushing values is reported through ReportError rather than
        /// thrown, so callers never see an exception from that step.
        /// </summary>
        internal static void LoadLicensingSettings()
        {
            // st_bOffline stays false while settings load and is set to true only at the end, even when
            // applying them failed and was reported.
            st_bOffline = false;
            // Defaults used when a value is absent or unreadable; licensingMethod stays 0 if the
            // registry string is missing or not a number, because int.TryParse leaves 0 on
            // failure.
            int licensingMethod = 0;
            enumFloatingConsumptionMethod consumptionMethod = enumFloatingConsumptionMethod.SeatsInConsumption;
            enumSILicenseType floatingLicenseType = enumSILicenseType.NETWORK;
            string floatingLicensedItemName = string.Empty;
            string floatingLicensedOwnerName = string.Empty;
            string floatingLicensedOwnerType = string.Empty;
            bool hasFloatingStoredAuthorizationData = false;
            string customLicenseFile = string.Empty;
            Reset();

            using (RegistryKey myKeyHidden = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(
                SIResourceManager.GetStringResource("stringRegKeySI")))
            {
                try
                {
                    // If myKeyHidden is null, or a value is not a string, the cast or the call
                    // throws and the catch below runs. Values read before the throw keep their
                    // read values, and later ones keep their defaults. For example, if the
                    // licensing method parses but the fixed file value is not a string,
                    // licensingMethod keeps its number and customLicenseFile stays empty.
                    int.TryParse(((string)(myKeyHidden.GetValue(
                        SIResourceManager.GetStringResource("stringRegKeySILicensingMethod")))),
                        out licensingMethod);
                    st_szSorFname = (string)(myKeyHidden.GetValue(
                        SIResourceManager.GetStringResource("stringRegKeySIFixedLicenseFile")));
                    customLicenseFile = (string)(myKeyHidden.GetValue(
                        SIResourceManager.GetStringResource("stringRegKeySICustomLicenseFile")));
                }
                catch (Exception)
                {
                    // If the machine key or its values cannot be read (for example, the key is
                    // missing), the fixed licence file falls back to sAppFolder under the common
                    // application data folder.
                    st_szSorFname = Path.Combine(
                        Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                        sAppFolder);
                }
            }

            bool consumptionMethodRead = false;
            bool floatingLicenseTypeRead = false;
            // CreateSubKey opens the user key and creates it if it does not exist. A missing key
            // therefore yields null values here rather than a null key.
            using (RegistryKey myKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(
                SIResourceManager.GetStringResource("stringRegKeySI")))
            {
                /*
                * Check if has stored licence data
                */
                try
                {
                    // "as byte[]" turns a value of any other registry type into null. Only a
                    // non-empty binary value marks stored authorization data as present.
                    byte[] storedData = myKey.GetValue(
                        SIResourceManager.GetStringResource("stringRegKeySIFloatingStoredAuthorization")) as byte[];
                    if (storedData != null && storedData.Length > 0)
                    {
                        hasFloatingStoredAuthorizationData = true;
                    }
                }
                catch { }
                try
                {
                    object storedConsumptionMethod = myKey.GetValue(
                        SIResourceManager.GetStringResource("stringRegKeySIFloatingConsumptionMethod"));
                    if (storedConsumptionMethod != null)
                    {
                        // The unboxing cast needs the stored value to be an int (a DWORD). Any
                        // other type throws, the catch swallows it, and consumptionMethodRead
                        // stays false.
                        consumptionMethod = (enumFloatingConsumptionMethod)(int)storedConsumptionMethod;
                        consumptionMethodRead = true;
                    }
                }
                catch { }
                try
                {
                    object storedLicenseType = myKey.GetValue(
                        SIResourceManager.GetStringResource("stringRegKeySIFloatingLicenseType"));
                    if (storedLicenseType != null)
                    {
                        floatingLicenseType = (enumSILicenseType)(int)storedLicenseType;
                        floatingLicenseTypeRead = true;
                    }
                }
                catch { }
                try
                {
                    // "as string" gives null for a non-string value, not an exception. The null is
                    // turned into an empty string when the value is applied below.
                    floatingLicensedItemName = myKey.GetValue(
                        SIResourceManager.GetStringResource("stringRegKeySIFloatingLicensedItemName")) as string;
                }
                catch { floatingLicensedItemName = string.Empty; }
                try
                {
                    floatingLicensedOwnerName = myKey.GetValue(
                        SIResourceManager.GetStringResource("stringRegKeySIFloatingLicensedOwnerName")) as string;
                }
                catch { floatingLicensedOwnerName = string.Empty; }
                try
                {
                    floatingLicensedOwnerType = myKey.GetValue(
                        SIResourceManager.GetStringResource("stringRegKeySIFloatingLicensedOwnerType")) as string;
                }
                catch { floatingLicensedOwnerType = string.Empty; }
            }

            /*
            *	Set licensing properties to
            *	validated values
            */
            try
            {
                // The stored-authorization flag and the three name values are written every time,
                // even when nothing was read. Consumption method and licence type are written only
                // when read.
                Instance.SetValue(LicenseManagerSingleton.HasFloatingStoredAuthorizationDataProperty,
                    hasFloatingStoredAuthorizationData);
                if (consumptionMethodRead)
                {
                    Instance.SetValue(LicenseManagerSingleton.FloatingConsumptionMethodProperty, consumptionMethod);
                }
                if (floatingLicenseTypeRead)
                {
                    Instance.SetValue(LicenseManagerSingleton.FloatingLicenseTypeProperty, floatingLicenseType);
                }
                Instance.SetValue(LicenseManagerSingleton.FloatingLicensedItemNameProperty,
                    floatingLicensedItemName ?? string.Empty);
                Instance.SetValue(LicenseManagerSingleton.FloatingLicensedOwnerNameProperty,
                    floatingLicensedOwnerName ?? string.Empty);
                Instance.SetValue(LicenseManagerSingleton.FloatingLicensedOwnerTypeProperty,
                    floatingLicensedOwnerType ?? string.Empty);
                // Unlike the name values, customLicenseFile is passed without a null fallback. It
                // is therefore null when the machine key has no such value.
                Instance.SetValue(LicenseManagerSingleton.CustomLicenseFileProperty, customLicenseFile);
                // Only the values Keys, License and Subscription set the licensing method; any other number
                // leaves the manager's value unchanged.
                switch ((enumSiLicensingMethod)licensingMethod)
                {
                    case enumSiLicensingMethod.Keys:
                        {
                            // The manager receives the plain integers 0, 1 and 2 rather than the
                            // enum members.
                            Instance.SetValue(LicenseManagerSingleton.LicensingMethodProperty, 0);
                            break;
                        }

                    case enumSiLicensingMethod.License:
                        {
                            Instance.SetValue(LicenseManagerSingleton.LicensingMethodProperty, 1);
                            break;
                        }

                    case enumSiLicensingMethod.Subscription:
                        {
                            Instance.SetValue(LicenseManagerSingleton.LicensingMethodProperty, 2);
                            break;
                        }
                }
            }
            catch (Exception err)
            {
                // The error text is the resource message, a new line, then the exception's
                // message.
                ReportError(string.Format("{0}{1}{2}",
                    SIResourceManager.GetStringResource("stringLicensingLicManagerInitialError"),
                    Environment.NewLine, err.Message));
            }
            st_bOffline = true;
        }

        #endregion

        #region Methods: Licensing settings

        /// <summary>
        /// Reads the licence type from the manager. If the read or the cast throws, it answers PLUS
        /// instead of propagating the error.
        /// </summary>
        internal static enumSILicenseType CurrentLicenseType
        {
            get
            {
                try
                {
                    return (enumSILicenseType)Instance.GetValue(LicenseManagerSingleton.SILicenseTypeProperty);
                }
                catch
                {
                    return enumSILicenseType.PLUS;
                }
            }
        }

        #endregion

        #region Methods: Licensing activate/deactivate

        /// <summary>
        /// True only when CurrentLicenseType is NETWORK. Any failure while reading it gives false.
        /// </summary>
        internal static bool IsNetworkLicence
        {
            get
            {
                try
                {
                    return CurrentLicenseType == enumSILicenseType.NETWORK;
                }
                catch
                {
                    return false;
                }
            }
        }

        #endregion

        #region Methods: Call XML Web Service

        /// <summary>
        /// Validates the licence with the web service first, then sets the installation name and
        /// activates online. On any failure, ffa puts back the installation name captured before
        /// the call and the exception is rethrown. The finally block clears ffa and refreshes the
        /// licensing status whether activation succeeded or not.
        /// </summary>
        internal static void ActivateInstallation(int licenseId, string password, string installationName = "", System.Net.WebProxy proxy = null)
        {
            // Captures the installation name before it is overwritten, so it can be restored if
            // validation or activation throws.
            ffa = ProductLicenceClient().InstallationName;
            try
            {
                // Validation runs before InstallationName is changed. A validation failure
                // therefore reaches the catch with the saved name still in ffa.
                ValidateLicence(licenseId, password, ac.b, proxy);
                st_oSubscriptionClient.InstallationName = installationName;
                if (!st_oSubscriptionClient.ActivateOnline(licenseId, password, proxy))
                {
                    // For error 9102, the message resource is looked up by the extended error
                    // number. For example, extended error 5 looks up
                    // "stringLicensingSOLOWebServiceError_5". When that resource exists, it is
                    // thrown through the format resource with the number and the message.
                    // Otherwise the client's own exception is thrown.
                    if (st_oSubscriptionClient.LastError.ErrorNumber == 9102)
                    {
                        string message = System.Windows.Application.Current.TryFindResource("stringLicensingSOLOWebServiceError_" +
                            st_oSubscriptionClient.LastError.ExtendedErrorNumber.ToString()) as string;
                        if (!string.IsNullOrEmpty(message))
                        {
                            throw new Exception(string.Format(
                                System.Windows.Application.Current.TryFindResource("stringLicensingSOLOWebServiceErrorStrFormat") as
                                    string,
                                st_oSubscriptionClient.LastError.ExtendedErrorNumber, message));
                        }
                    }
                    throw st_oSubscriptionClient.LastError.ErrorException;
                }
            }
            catch (Exception)
            {
                st_oSubscriptionClient.InstallationName = ffa;
                throw;
            }
            finally
            {
                ffa = "";
                RefreshLicensingStatus();
            }
        }

        /// <summary>
        /// Asks the licence web service about the licence and returns normally only when it is
        /// acceptable for the given mode. Every other outcome becomes an exception carrying a
        /// resource message.
        /// </summary>
        private static void ValidateLicence(int licenseId, string password, ac mode, System.Net.WebProxy proxy = null)
        {
            XmlLicenseService webService = new XmlLicenseService();
            webService.Url = LicenseServerSettings.LicenseServiceUrl;
            // The proxy is assigned only when one is given; otherwise the service object keeps its
            // default proxy setting.
            if (proxy != null)
            {
                webService.Proxy = proxy;
            }

            InfoCheck infoCheck = new InfoCheck(webService);
            infoCheck.LicenseID = licenseId;
            infoCheck.Password = password;
            // The product number is fixed and sent with every check.
            infoCheck.ProductID = 6016;

            int resultCode;
            if (infoCheck.CallWebService())
            {
                resultCode = infoCheck.ResultCode;
                // When the call succeeds, zero means success and negative codes are errors. For
                // example, -2 gives the invalid-document message and -1 gives the formatted
                // error-code message.
                if (resultCode <= 0)
                {
                    if (resultCode == -2)
                    {
                        throw new Exception(SIResourceManager.GetStringResource("stringLicensingInfoCheckInvalidXMLDoc"));
                    }
                    if (resultCode != 0)
                    {
                        throw new Exception(string.Format(SIResourceManager.GetStringResource("stringLicensingInfoCheckErrorResultCode"),
                            infoCheck.ResultCode));
                    }
                    // A zero result is accepted outright for every mode except ac.b. In mode ac.b,
                    // the option name must also contain "1PC".
                    if (mode != ac.b)
                    {
                        return;
                    }
                    if (infoCheck.OptionName.Contains("1PC"))
                    {
                        return;
                    }
                    throw new Exception(SIResourceManager.GetStringResource("stringLicensingInfoCheckNotOnePCLicence"));
                }
                // Codes 100 and 200 have their own messages; any other positive code uses the
                // generic formatted message.
                if (resultCode == 100)
                {
                    throw new Exception(SIResourceManager.GetStringResource("stringLicensingInvalidPassword"));
                }
                if (resultCode == 200)
                {
                    throw new Exception(SIResourceManager.GetStringResource("stringLicenceOfWrongProductMsg"));
                }
                throw new Exception(string.Format(SIResourceManager.GetStringResource("stringLicensingInfoCheckErrorResultCode"),
                    infoCheck.ResultCode));
            }

            // When the call itself fails, -2, 100 and 200 are still mapped to their messages.
            // Otherwise the client's exception is thrown, or a new exception built from its error
            // string when the exception is null or has an empty message.
            resultCode = infoCheck.ResultCode;
            if (resultCode == -2)
            {
                throw new Exception(SIResourceManager.GetStringResource("stringLicensingInfoCheckInvalidXMLDoc"));
            }
            if (resultCode == 100)
            {
                throw new Exception(SIResourceManager.GetStringResource("stringLicensingInvalidPassword"));
            }
            if (resultCode == 200)
            {
                throw new Exception(SIResourceManager.GetStringResource("stringLicenceOfWrongProductMsg"));
            }
            if (infoCheck.LastError.ErrorException == null ||
                string.IsNullOrEmpty(infoCheck.LastError.ErrorException.Message))
            {
                throw new Exception(infoCheck.LastError.ErrorString);
            }
            throw infoCheck.LastError.ErrorException;
        }

        /// <summary>
        /// Saves the current installation name in ffa, switches to the given name and resets the
        /// session code before building the request. Nothing here clears or restores ffa. A later
        /// failing ProcessActivationResponse uses whatever ffa then holds to put the name back.
        /// </summary>
        internal static string GetActivationRequest(int licenseId, string password, string installationName = "")
        {
            ffa = ProductLicenceClient().InstallationName;
            st_oSubscriptionClient.InstallationName = installationName;
            st_oSubscriptionClient.ResetSessionCode();
            return st_oSubscriptionClient.GetActivationInstallationLicenseFileRequest(licenseId, password);
        }

        internal static void ProcessActivationResponse(string response)
        {
            // Applies the response text manually. On failure, it restores the installation name
            // from ffa and rethrows, and in every case it clears ffa and refreshes the licensing
            // status.
            a0 client = ProductLicenceClient();
            try
            {
                if (!client.ActivateManually(response))
                {
                    throw client.LastError.ErrorException;
                }
            }
            catch (Exception)
            {
                client.InstallationName = ffa;
                throw;
            }
            finally
            {
                ffa = "";
                RefreshLicensingStatus();
            }
        }

        #endregion
    }
