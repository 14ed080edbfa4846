/*
 * Loads licence details into the shared property settings and saves licensing choices to the
 * registry. LoadSILicense reads the stored licensing method and picks either the key-licence
 * client or the subscription client. It copies that client's fields into Instance and into static
 * fields, then validates, and on certain failures reports text built by
 * GetLicensingErrorInformationForTracing, which masks alias locations. GetLicenseUpdate asks a
 * licensing controller for updates when its module is licensed. The Set methods each write one
 * value under the same resource-named key: the licensing method machine-wide, the floating-licence
 * values per user.
 */
using com.garravan.Client.Licensing;
using Microsoft.Win32;
using AlroVex.SI;
using AlroVex.SI.Data;
using AlroVex.SI.Licensing;
using AlroVex.SI.Resources;
using System;
using System.ComponentModel;
using System.IO;
using System.Security;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Tenduke.Client.Updates;
using static AlroVex.SI.Licensing.LicenseManagerSingleton;
using AnimationTimer = System.Windows.Threading.DispatcherTimer;
using Application = System.Windows.Application;
using Task = System.Threading.Tasks.Task;

    partial class ai {
        #region LoadSILicense

        /// <summary>
        /// Loads a license.
        /// </summary>
        /// <returns>True if successful</returns>
        private static bool LoadSILicense() {
            // Loads licence details from the hardware key or from the product licence into the
            // shared settings, and returns whether that source reports a valid licence.
            enumLicensingMethod licensingMethod;

            // Stays false unless the chosen client validates, and the method returns only this
            // value.
            bool returnValue = false;

            // Reset before loading, and neither branch assigns it again, so after this method it
            // is zero.
            st_nNumOfPack = 0;

            // Reset to zero here, and neither branch below sets it.
            Instance.SetValue(MaxNetworkSitesProperty, 0);

            // The method is read from Instance rather than passed in, so it must be set before
            // this call. The same value decides which client validates and which one supplies the
            // error number below.
            licensingMethod = (enumLicensingMethod)Instance.GetValue(LicensingMethodProperty);

            // Only the hardware key (HASP) reads the key licence; any other method takes the
            // second branch, the product licence.
            if (licensingMethod == enumLicensingMethod.HASP) {

                // Each field is read from the key-licence client and written to Instance. The else
                // branch repeats this list one for one with the subscription client, apart from
                // Is1PCActivated, so a new field must be added to both.
                Instance.SetValue(IsTrialProperty, st_oKeyLicenseClient.IsTrial());

                Instance.SetValue(LicenseLevelProperty, (enumLicenseLevel)st_oKeyLicenseClient.GetReleaseType());

                Instance.SetValue(LicenseExpiryTypeProperty, (enumLicenseExpiryType)st_oKeyLicenseClient.GetExpirationMode());

                Instance.SetValue(LicenseWatermarkOptionProperty, st_oKeyLicenseClient.GetWatermarkOption());

                Instance.SetValue(LicenseCategoryProperty, st_oKeyLicenseClient.GetLicenseCategory());

                Instance.SetValue(SILicenseTypeProperty, st_oKeyLicenseClient.a());

                // The feature flag follows the licence type: any type other than NOLICENSE turns
                // it on.
                Instance.SetValue(IsAssignFeatureEnabledProperty, st_oKeyLicenseClient.a() != enumSILicenseType.NOLICENSE);

                // The seat count and licence string are kept in statics, not in Instance
                // properties.
                st_nLicSeats = st_oKeyLicenseClient.TriggerCodeFixedValue;

                st_szLicenseString = st_oKeyLicenseClient.ProductOption.OptionName;

                Instance.SetValue(ExpirationTimeProperty, st_oKeyLicenseClient.GetExpirationDateUtc());

                // The licence and customer IDs are stored twice: as strings here, and in raw form
                // in the Solo properties below.
                Instance.SetValue(LicenseIDProperty, st_oKeyLicenseClient.LicenseID.ToString());

                Instance.SetValue(CustomerIDProperty, st_oKeyLicenseClient.Customer.CustomerID.ToString());

                Instance.SetValue(SoloLicenseIDProperty, st_oKeyLicenseClient.LicenseID);

                Instance.SetValue(SoloCustomerIDProperty, st_oKeyLicenseClient.Customer.CustomerID);

                Instance.SetValue(CompanyNameProperty, st_oKeyLicenseClient.Customer.CompanyName);

                // Registered means the release type differs from its default value, so a default
                // release type counts as unregistered.
                Instance.SetValue(IsRegisteredProperty, st_oKeyLicenseClient.GetReleaseType() != default);

                Instance.SetValue(IsTimeLimitedProperty, st_oKeyLicenseClient.GetExpirationMode() == global::ab.a);

                // These SIResourceManager statics are overwritten on every load with the active
                // client's author and product.
                SIResourceManager.LicenseAuthorID = st_oKeyLicenseClient.Author.AuthorID;

                SIResourceManager.LicenseProductName = st_oKeyLicenseClient.Product.ProductName;

            } else {

                Instance.SetValue(IsTrialProperty, st_oSubscriptionClient.IsTrial());

                Instance.SetValue(LicenseLevelProperty, (enumLicenseLevel)st_oSubscriptionClient.GetReleaseType());

                Instance.SetValue(LicenseExpiryTypeProperty, (enumLicenseExpiryType)st_oSubscriptionClient.GetExpirationMode());

                Instance.SetValue(LicenseWatermarkOptionProperty, st_oSubscriptionClient.GetWatermarkOption());

                Instance.SetValue(LicenseCategoryProperty, st_oSubscriptionClient.GetLicenseCategory());

                Instance.SetValue(SILicenseTypeProperty, st_oSubscriptionClient.a());

                Instance.SetValue(IsAssignFeatureEnabledProperty,
                    st_oSubscriptionClient.a() != enumSILicenseType.NOLICENSE);

                st_nLicSeats = st_oSubscriptionClient.TriggerCodeFixedValue;

                st_szLicenseString = st_oSubscriptionClient.ProductOption.OptionName;

                Instance.SetValue(ExpirationTimeProperty, st_oSubscriptionClient.GetExpirationDateUtc());

                Instance.SetValue(LicenseIDProperty, st_oSubscriptionClient.LicenseID.ToString());

                Instance.SetValue(CustomerIDProperty, st_oSubscriptionClient.Customer.CustomerID.ToString());

                Instance.SetValue(SoloLicenseIDProperty, st_oSubscriptionClient.LicenseID);

                Instance.SetValue(SoloCustomerIDProperty, st_oSubscriptionClient.Customer.CustomerID);

                Instance.SetValue(CompanyNameProperty, st_oSubscriptionClient.Customer.CompanyName);

                Instance.SetValue(IsRegisteredProperty, st_oSubscriptionClient.GetReleaseType() != default);

                // Only this branch sets Is1PCActivated, so in HASP mode it keeps whatever value
                // it had before.
                Instance.SetValue(Is1PCActivatedProperty, st_oSubscriptionClient.GetReleaseType() != default);

                Instance.SetValue(IsTimeLimitedProperty, st_oSubscriptionClient.GetExpirationMode() == global::ab.a);

                SIResourceManager.LicenseAuthorID = st_oSubscriptionClient.Author.AuthorID;

                SIResourceManager.LicenseProductName = st_oSubscriptionClient.Product.ProductName;
            }

            // Validation runs after every field has been copied, so the settings hold the licence
            // details even when validation fails and the method returns false.
            returnValue = licensingMethod == enumLicensingMethod.HASP ? st_oKeyLicenseClient.ValidateLicense() : st_oSubscriptionClient.ValidateLicense();

            if (returnValue)
                return true;

            // The throw inside this try is caught by its own catch. A report is therefore made
            // only for error 9200 or 9201 when the alias file exists, and any other failure
            // returns false without a message. An exception while reading LastError also ends in
            // ReportError.
            try {

                string lastErrorText = string.Empty;

                int errorNumber = licensingMethod == enumLicensingMethod.HASP
                    ? st_oKeyLicenseClient.LastError.ErrorNumber
                    : st_oSubscriptionClient.LastError.ErrorNumber;

                // The file check uses the subscription client's alias file even in hardware-key
                // mode.
                if ((errorNumber == 9200 || errorNumber == 9201) && File.Exists(st_oSubscriptionClient.LicenseAliasesFile)) {

                    lastErrorText = GetLicensingErrorInformationForTracing();

                    // Example: error 9201 with masked text "cannot open LicAlias0" reports "Error
                    // Number: 9201.  cannot open LicAlias0".
                    throw new Exception(string.Format("Error Number: {0}.  {1}", errorNumber, lastErrorText));
                }

            } catch (Exception exception) {
                ReportError(exception.Message);
            }

            // Always false here, since the true case returned above.
            return returnValue;
        }

        #endregion

        #region GetLicensingErrorInformationForTracing

        /// <summary>
        /// Gets the last licensing error text with license alias locations replaced by alias keys.
        /// </summary>
        /// <returns>Error text</returns>
        private static string GetLicensingErrorInformationForTracing() {
            // Stays null when there is no subscription client, and null or empty text is returned
            // unchanged.
            string errorText = null;

            try {

                if (st_oSubscriptionClient != null)
                    errorText = st_oSubscriptionClient.LastError.ErrorString;

                if (string.IsNullOrEmpty(errorText))
                    return errorText;

                // Each alias i is replaced by the token LicAlias{i}. The full location is tried
                // first, then the bare file name, but only for file-system aliases whose full path
                // is absent. Example: alias 0 at dir\a.lic with error "cannot open a.lic" gives
                // "cannot open LicAlias0".
                for (int i = 0; i < st_oSubscriptionClient.Aliases.Count; i++)

                    if (errorText.Contains(st_oSubscriptionClient.Aliases[i].Location))
                        errorText = errorText.Replace(st_oSubscriptionClient.Aliases[i].Location, $"LicAlias{i}");

                    else if (st_oSubscriptionClient.Aliases[i] is LicenseFileSystemAlias) {

                        string licenseFileKey = null;

                        try {
                            // Path.GetFileName can throw for some malformed paths. The empty catch
                            // leaves the key null, so this alias is skipped.
                            licenseFileKey = Path.GetFileName(st_oSubscriptionClient.Aliases[i].Location);
                        } catch {
                            ;
                        }

                        if (!string.IsNullOrEmpty(licenseFileKey))
                            if (errorText.Contains(licenseFileKey))
                                errorText = errorText.Replace(licenseFileKey, $"LicAlias{i}");
                    }

            } catch {
                // A failure partway through the loop returns the text with only the aliases
                // replaced so far.
                return errorText;
            }

            return errorText;
        }

        #endregion

        #region GetLicenseUpdate

        /// <summary>
        /// Get license update.
        /// </summary>
        /// <returns>Task</returns>
        internal static Task GetLicenseUpdate() {
            // The controller for the CCD module; updates are requested only when that module is
            // licensed, otherwise nothing happens.
            LicensingController licensingController = LicensingController.Get(LicensingController.CCD);

            if (licensingController.IsModuleLicensed) {

                // Dispatcher.Invoke runs the parse on the UI thread and blocks this thread until
                // it returns. A preference that names no enum member makes Enum.Parse throw out of
                // this method.
                EnumScope updateType =
                    Application.Current.Dispatcher.Invoke(() =>
                        (EnumScope)Enum.Parse(AppPreferences.UpdateCheckScope.GetType(), AppPreferences.UpdateCheckScope));

                // RetrieveUpdates runs synchronously, so the work is finished before the completed
                // task is returned, and awaiting callers gain no asynchrony.
                licensingController.RetrieveUpdates(updateType);
            }

            return Task.CompletedTask;
        }

        #endregion

        #region SetLicensingMethod

        /// <summary>
        /// Sets licensing method.
        /// </summary>
        /// <param name="licensingMethod">Licensing method</param>
        internal static void SetLicensingMethod(int licensingMethod) {
            try {
                // Opens the machine-wide key for writing without creating it. If the key is
                // missing, OpenSubKey returns null and SetValue throws NullReferenceException,
                // which the general catch handles. Access denial under HKLM can also arrive as
                // UnauthorizedAccessException, which goes to that same catch.
                RegistryKey registryKey =
                    Registry.LocalMachine.OpenSubKey(SIResourceManager.GetStringResource("stringRegKeySI"), true);

                try {
                    // The method number is stored as its decimal string, not as a DWORD, unlike
                    // the per-user setters below, which store integers.
                    registryKey.SetValue(SIResourceManager.GetStringResource("stringRegKeySILicensingMethod"),
                                         licensingMethod.ToString());
                } finally {
                    // Close runs even when SetValue throws, and the null check covers a key that
                    // OpenSubKey did not find.
                    registryKey?.Close();
                }
            } catch (SecurityException securityException) {
                // Errors are shown only when st_bOffline is set. Otherwise a failed write is silent and
                // the caller is not told.
                if (st_bOffline)
                    ReportError(string.Format(
                                          SIResourceManager.GetStringResource(
                                              "stringLicensingCannotWriteRegistryValueError"),
                                          securityException.Message));
            } catch (Exception exception) {
                if (st_bOffline)
                    ReportError(exception.Message);
            }
        }

        #endregion

        #region SetFloatingConsumptionMethod

        /// <summary>
        /// Sets floating connection consumption method.  This sets the parameter in HKCU and so is user-specific.
        /// </summary>
        /// <param name="consumptionMethod">Consumption Method</param>
        internal static void SetFloatingConsumptionMethod(int consumptionMethod) {
            try {
                // CreateSubKey opens the per-user key or creates it if absent, so unlike the
                // machine-wide setter, a missing key is not an error here.
                RegistryKey registryKey =
                    Registry.CurrentUser.CreateSubKey(SIResourceManager.GetStringResource("stringRegKeySI"),
                                                      true);
                try {
                    // The int is written as a DWORD value under the same per-user key that the
                    // other floating setters share.
                    registryKey.SetValue(
                        SIResourceManager.GetStringResource("stringRegKeySIFloatingConsumptionMethod"),
                        consumptionMethod);
                } finally {
                    registryKey?.Close();
                }
            } catch (SecurityException securityException) {
                // Failures are handled as in SetLicensingMethod: reported only when st_bOffline is
                // set, otherwise ignored.
                if (st_bOffline)
                    ReportError(string.Format(
                                          SIResourceManager.GetStringResource(
                                              "stringLicensingCannotWriteRegistryValueError"),
                                          securityException.Message));
            } catch (Exception exception) {
                if (st_bOffline)
                    ReportError(exception.Message);
            }
        }

        #endregion

        #region SetFloatingLicenseType

        /// <summary>
        /// Set floating license type. This sets the parameter in HKCU and so is user-specific.
        /// </summary>
        /// <param name="licenseType">License type</param>
        internal static void SetFloatingLicenseType(int licenseType) {
            try {
                RegistryKey registryKey =
                    Registry.CurrentUser.CreateSubKey(SIResourceManager.GetStringResource("stringRegKeySI"),
                                                      true);
                try {
                    // Stored as a DWORD next to the consumption method, under the same per-user
                    // key.
                    registryKey.SetValue(SIResourceManager.GetStringResource("stringRegKeySIFloatingLicenseType"),
                                         licenseType);
                } finally {
                    registryKey?.Close();
                }
            } catch (SecurityException securityException) {
                if (st_bOffline)
                    ReportError(string.Format(
                                          SIResourceManager.GetStringResource(
                                              "stringLicensingCannotWriteRegistryValueError"),
                                          securityException.Message));
            } catch (Exception exception) {
                if (st_bOffline)
                    ReportError(exception.Message);
            }
        }

        #endregion

        #region SetFloatingLicensedItemName

        /// <summary>
        /// Set floating licensed item name. This sets the parameter in HKCU and so is user-specific.
        /// </summary>
        /// <param name="name">Licensed item name</param>
        internal static void SetFloatingLicensedItemName(string name) {
            try {
                RegistryKey registryKey =
                    Registry.CurrentUser.CreateSubKey(SIResourceManager.GetStringResource("stringRegKeySI"),
                                                      true);
                try {
                    // Null is written as an empty string because RegistryKey.SetValue rejects a
                    // null value with ArgumentNullException.
                    registryKey.SetValue(
                        SIResourceManager.GetStringResource("stringRegKeySIFloatingLicensedItemName"),
                        name ?? string.Empty);
                } finally {
                    registryKey?.Close();
                }
            } catch (SecurityException securityException) {
                if (st_bOffline)
                    ReportError(string.Format(
                                          SIResourceManager.GetStringResource(
                                              "stringLicensingCannotWriteRegistryValueError"),
                                          securityException.Message));
            } catch (Exception exception) {
                if (st_bOffline)
                    ReportError(exception.Message);
            }
        }

        #endregion

        #region SetFloatingLicensedOwnerName

        /// <summary>
        /// Set floating licensed owner name. This sets the parameter in HKCU and so is user-specific.
        /// </summary>
        /// <param name="name">Licensed owner name</param>
        internal static void SetFloatingLicensedOwnerName(string name) {
            try {
                RegistryKey registryKey =
                    Registry.CurrentUser.CreateSubKey(SIResourceManager.GetStringResource("stringRegKeySI"),
                                                      true);
                try {
                    // Same null-to-empty rule as the item name, so a reader of this value sees
                    // empty rather than a missing value after a null call.
                    registryKey.SetValue(
                        SIResourceManager.GetStringResource("stringRegKeySIFloatingLicensedOwnerName"),
                        name ?? string.Empty);
                } finally {
                    registryKey?.Close();
                }
            } catch (SecurityException securityException) {
                if (st_bOffline)
                    ReportError(string.Format(
                                          SIResourceManager.GetStringResource(
                                              "stringLicensingCannotWriteRegistryValueError"),
                                          securityException.Message));
            } catch (Exception exception) {
                if (st_bOffline)
                    ReportError(exception.Message);
            }
        }

        #endregion

        #region SetFloatingLicensedOwnerType

        /// <summary>
        /// Sets floating licensed owner type.  This sets the parameter in HKCU and so is user-specific.
        /// </summary>
        /// <param name="ownerType">Owner type</param>
        internal static void SetFloatingLicensedOwnerType(string ownerType) {
            try {
                RegistryKey registryKey =
                    Registry.CurrentUser.CreateSubKey(SIResourceManager.GetStringResource("stringRegKeySI"),
                                                      true);
                try {
                    // The owner type is stored as a string, with null turned into an empty string
                    // as in the name setters.
                    registryKey.SetValue(
                        SIResourceManager.GetStringResource("stringRegKeySIFloatingLicensedOwnerType"),
                        ownerType ?? string.Empty);
                } finally {
                    // Closing in finally releases the handle whether or not the write succeeded.
                    registryKey?.Close();
                }
            } catch (SecurityException securityException) {
                if (st_bOffline)
                    ReportError(string.Format(
                                          SIResourceManager.GetStringResource(
                                              "stringLicensingCannotWriteRegistryValueError"),
                                          securityException.Message));
            } catch (Exception exception) {
                if (st_bOffline)
                    ReportError(exception.Message);
            }
        }

        #endregion
    }
