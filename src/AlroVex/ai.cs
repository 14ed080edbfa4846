/*
 * Persists floating-licence settings in the registry and works out how many sites the current
 * licence allows. The floating authorization flag and byte blob go under the current user's key,
 * which is created on demand. The server address and custom licence file path go under the same
 * subkey of the local machine, which must already exist. Every writer swallows its exceptions and
 * reports them only when st_bOffline is set. Site-limit logic reads licence properties from
 * Instance, lets a positive st_nNumOfPack override them, and renders the limit as words plus
 * digits inside a WPF resource string.
 */
using System;
using System.Security;
using System.Windows;
using Microsoft.Win32;
using AlroVex.SI.Licensing;
using AlroVex.SI.Resources;
using AlroVex.Licensing;
using AlroVex;


    internal partial class ai
    {
        internal static void SaveFloatingAuthorizationFlag(bool save)
        {
            try
            {
                // CreateSubKey opens the key if present or creates it, so the first save on a
                // fresh profile still succeeds; the flag is stored as the integer 1 or 0 rather
                // than as a bool.
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(SIResourceManager.GetStringResource("stringRegKeySI"), true))
                {
                    key.SetValue(SIResourceManager.GetStringResource("stringRegKeySIFloatingSaveAuthorization"), (save ? 1 : 0));
                }
            }
            catch (SecurityException ex)
            {
                // Write errors never reach the caller. They are reported through k only when st_bOffline
                // is set.
                if (st_bOffline)
                {
                    ReportError(string.Format(SIResourceManager.GetStringResource("stringLicensingCannotWriteRegistryValueError"), ex.Message));
                }
            }
            catch (Exception ex)
            {
                // Any other failure, such as an UnauthorizedAccessException from a denied write,
                // lands here and is reported with its raw message, without the formatted wrapper.
                if (st_bOffline)
                {
                    ReportError(ex.Message);
                }
            }
        }

        internal static void SaveStoredFloatingAuthorization(byte[] authorization)
        {
            try
            {
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(SIResourceManager.GetStringResource("stringRegKeySI"), true))
                {
                    // The array is written as a binary value; a null array makes SetValue throw
                    // ArgumentNullException, which the general catch absorbs, so nothing is
                    // stored.
                    key.SetValue(SIResourceManager.GetStringResource("stringRegKeySIFloatingStoredAuthorization"), authorization);
                }
            }
            catch (SecurityException ex)
            {
                if (st_bOffline)
                {
                    ReportError(string.Format(SIResourceManager.GetStringResource("stringLicensingCannotWriteRegistryValueError"), ex.Message));
                }
            }
            catch (Exception ex)
            {
                if (st_bOffline)
                {
                    ReportError(ex.Message);
                }
            }
        }

        internal static byte[] GetStoredFloatingAuthorization()
        {
            try
            {
                // OpenSubKey opens read-only and returns null when the key does not exist, so
                // reading never creates the key.
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(SIResourceManager.GetStringResource("stringRegKeySI")))
                {
                    if (key != null)
                    {
                        // The as cast yields null both when the value is missing and when it was
                        // stored with a non-binary type, so callers cannot tell these cases apart.
                        return key.GetValue(SIResourceManager.GetStringResource("stringRegKeySIFloatingStoredAuthorization")) as byte[];
                    }
                }
            }
            catch
            {
            }
            // Read exceptions are swallowed too, so null means no usable authorization for any
            // reason.
            return null;
        }

        internal static bool HasStoredFloatingAuthorization()
        {
            byte[] authorization = GetStoredFloatingAuthorization();
            if (authorization == null)
            {
                return false;
            }
            // An empty array counts as no authorization, the same as a missing value.
            return (authorization.Length != 0);
        }

        internal static void SetFloatingLicenseServerAddress(string address)
        {
            try
            {
                // Unlike the current-user writers, this opens the machine key for writing without
                // creating it; if the key is absent, the null key makes the SetValue call fail and
                // the general catch handles it.
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(SIResourceManager.GetStringResource("stringRegKeySI"), true))
                {
                    key.SetValue(SIResourceManager.GetStringResource("stringRegKeySIFloatingLicenseServerAddr"), address);
                }
            }
            catch (SecurityException ex)
            {
                if (st_bOffline)
                {
                    ReportError(string.Format(SIResourceManager.GetStringResource("stringLicensingCannotWriteRegistryValueError"), ex.Message));
                }
            }
            catch (Exception ex)
            {
                if (st_bOffline)
                {
                    ReportError(ex.Message);
                }
            }
        }

        internal static void SetCustomLicenseFile(string licenseFile)
        {
            try
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(SIResourceManager.GetStringResource("stringRegKeySI"), true))
                {
                    // A null path is stored as an empty string, because SetValue rejects null
                    // values.
                    key.SetValue(SIResourceManager.GetStringResource("stringRegKeySICustomLicenseFile"), (licenseFile ?? string.Empty));
                }
            }
            catch (SecurityException ex)
            {
                if (st_bOffline)
                {
                    ReportError(string.Format(SIResourceManager.GetStringResource("stringLicensingCannotWriteRegistryValueError"), ex.Message));
                }
            }
            catch (Exception ex)
            {
                if (st_bOffline)
                {
                    ReportError(ex.Message);
                }
            }
        }

        internal static bool IsWithinSiteLimit(int numberOfSites, bool allowNone)
        {
            // With allowNone, zero or negative counts pass before any licence check, so
            // IsWithinSiteLimit(0, true) is true even when the licence level is 0.
            if (allowNone && numberOfSites <= 0)
            {
                return true;
            }
            // A licence level of 0 rejects every count that got past the first check; without
            // allowNone, that includes 0 itself.
            if ((int)((LicenseManagerSingleton)Instance).GetValue(LicenseManagerSingleton.LicenseLevelProperty) == 0)
            {
                return false;
            }
            int maxSites = GetMaxNumberOfSites();
            if (maxSites <= 0)
            {
                return false;
            }
            // The bound is inclusive: with an educational licence of non-zero type and no pack
            // count, 10 sites pass and 11 fail.
            return (numberOfSites <= maxSites);
        }

        /// <summary>
        /// A positive st_nNumOfPack overrides the licence type and is capped at 50, so st_nNumOfPack = 80 gives 50 and
        /// st_nNumOfPack = 7 gives 7. Otherwise licence type 0 gives 2, an educational category gives 10, and
        /// anything else gives 50.
        /// </summary>
        internal static int GetMaxNumberOfSites()
        {
            if (st_nNumOfPack > 0)
            {
                return Math.Min(st_nNumOfPack, 50);
            }
            enumSILicenseType licenseType = (enumSILicenseType)((LicenseManagerSingleton)Instance).GetValue(LicenseManagerSingleton.SILicenseTypeProperty);
            enumSSLicenseCategory licenseCategory = (enumSSLicenseCategory)((LicenseManagerSingleton)Instance).GetValue(LicenseManagerSingleton.LicenseCategoryProperty);
            if (licenseType == 0)
            {
                return 2;
            }
            if (licenseCategory == enumSSLicenseCategory.Educational)
            {
                return 10;
            }
            return 50;
        }

        internal static string GetMaxNumberOfSitesText()
        {
            int maxSites = GetMaxNumberOfSites();
            if (maxSites <= 0)
            {
                return "0";
            }
            return string.Format("{0} ({1})", NumberToWords(maxSites), maxSites);
        }

        internal static string FormatSiteLimitText(string resourceKey)
        {
            // TryFindResource returns null instead of throwing for a missing key, and the as cast
            // turns a non-string resource into null too; Application.Current must be non-null, so
            // this needs a running WPF application.
            string format = (Application.Current.TryFindResource(resourceKey) as string);
            if (string.IsNullOrWhiteSpace(format))
            {
                return string.Empty;
            }
            // The format's {0} placeholder receives the worded limit, for example "fifty (50)" or
            // "two (2)".
            return string.Format(format, GetMaxNumberOfSitesText());
        }

        private static string NumberToWords(int number)
        {
            if (number == 0)
            {
                return "zero";
            }
            if (number < 0)
            {
                return "minus " + NumberToWords(Math.Abs(number));
            }
            // units[0] and tens[0], tens[1] are never used: zero returns earlier, units is indexed
            // only with 1 to 19, and tens only for 20 to 99.
            string[] units = new string[20] { string.Empty, "one", "two", "three", "four", "five", "six",
                "seven", "eight", "nine", "ten", "eleven", "twelve", "thirteen", "fourteen", "fifteen",
                "sixteen", "seventeen", "eighteen", "nineteen" };
            string[] tens = new string[10] { string.Empty, string.Empty, "twenty", "thirty", "forty", "fifty",
                "sixty", "seventy", "eighty", "ninety" };
            if (number < 20)
            {
                return units[number];
            }
            if (number < 100)
            {
                // For 47, tens[4] is "forty" and unit 7 gives "forty-seven".
                string tensWord = tens[number / 10];
                int unit = number % 10;
                if (unit == 0)
                {
                    return tensWord;
                }
                return string.Format("{0}-{1}", tensWord, units[unit]);
            }
            if (number < 1000)
            {
                int hundreds = number / 100;
                int remainder = number % 100;
                if (remainder == 0)
                {
                    return string.Format("{0} hundred", units[hundreds]);
                }
                // For 345 this yields "three hundred forty-five"; no "and" is inserted.
                return string.Format("{0} hundred {1}", units[hundreds], NumberToWords(remainder));
            }
            // Values of a million or more fall back to plain digits.
            if (number >= 1000000)
            {
                return number.ToString();
            }
            // Both halves recurse: 1250 splits into 1 and 250, giving "one thousand two hundred
            // fifty", while 12000 gives "twelve thousand".
            int thousands = number / 1000;
            int rest = number % 1000;
            if (rest == 0)
            {
                return string.Format("{0} thousand", NumberToWords(thousands));
            }
            return string.Format("{0} thousand {1}", NumberToWords(thousands), NumberToWords(rest));
        }

        /// <summary>
        /// Checks run in a fixed order: licence type 0 first, then the educational category. st_nNumOfPack
        /// only picks between the two network keys for the remaining licences.
        /// </summary>
        internal static string GetSiteLimitResourceKey()
        {
            if ((enumSILicenseType)((LicenseManagerSingleton)Instance).GetValue(LicenseManagerSingleton.SILicenseTypeProperty) == 0)
            {
                return "stringLicensingPLUSCheckNumOfSitesText";
            }
            if ((enumSSLicenseCategory)((LicenseManagerSingleton)Instance).GetValue(LicenseManagerSingleton.LicenseCategoryProperty) == enumSSLicenseCategory.Educational)
            {
                return "stringLicensingEduNWCheckNumOfSitesTextFormat";
            }
            // Unlike GetMaxNumberOfSites, here the pack count cannot override type 0 or the
            // educational category, so a pack licence of type 0 still gets the PLUS key.
            if (st_nNumOfPack <= 0)
            {
                return "stringLicensingNETWORKCheckNumOfSitesText";
            }
            return "stringLicensingNETWORKCheckNumOfSitesTextFormat";
        }

        internal static bool IsAssignFeatureAvailable(enumSINetworkTypes networkType)
        {
            // Only the network type whose underlying value is 1 depends on the licence; every
            // other value, including undefined ones, returns true.
            if (networkType != (enumSINetworkTypes)1)
            {
                return true;
            }
            return (bool)((LicenseManagerSingleton)Instance).GetValue(LicenseManagerSingleton.IsAssignFeatureEnabledProperty);
        }
    }

