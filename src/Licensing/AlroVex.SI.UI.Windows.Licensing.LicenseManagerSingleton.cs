/*
 * Keeps licence state in step with a WPF property object, Instance, and turns a licence's level,
 * category and type into display text and a seat count. Reset clears the static fields and writes
 * unlicensed defaults to every property it touches. RefreshLicensingStatus picks a check by
 * licensing method, reads back the stored level, category and type, and passes them to
 * GetLicenseInfoString. It then pushes the results to the main window title and the static
 * SIResourceManager. GetLicenseInfoString also reads st_szLicenseString and st_nLicSeats, so these
 * static fields must be set before it runs for Enterprise Professional licences.
 */
using AlroVex.Licensing;
using AlroVex.SI.Licensing;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Windows;
using System;
using System.Windows;
using static AlroVex.SI.Licensing.LicenseManagerSingleton;
using V8 = global::AlroVex.Licensing.enumSSLicenseCategory;
using AlroVex.SI.Licensing;

    /// <summary>
    /// Manages Licensing. All Windows UI dependant functions should be
    /// handled by this class.
    /// </summary>
    internal partial class ai
    {
        #region --- Constants ---

        internal const int N_MIN_NETWORK_SITES = 2;
        internal const int N_MAX_NETWORK_SITES = 50;

        #endregion

        #region --- Private Fields ---

        /// <summary>
        /// Relative path with no root: Path.Combine joins a folder name and a .lic file name with
        /// the platform separator, giving RALTELOR\RALTELOR.lic on Windows.
        /// </summary>
        private static readonly string sAppFolder = System.IO.Path.Combine("RALTELOR", "RALTELOR.lic");
        /// <summary>
        /// Created once, when the type is first initialised, and shared by every static member
        /// here.
        /// </summary>
        private static LicenseManagerSingleton sInstance = new LicenseManagerSingleton();
        private static a0 subscriptionClient;
        private static a0 st_oKeyLicenseClient;
        private static DefaultBrowserFloatingLicense st_oLicenseFileHandler;

        /// <summary>
        /// Starts as NETWORK, the same type that Reset writes to SILicenseTypeProperty.
        /// </summary>
        private static enumSILicenseType st_eLicType = enumSILicenseType.NETWORK;
        private static ac st_eLicLevel;

        private static string st_szSorFname;
        private static bool st_bOffline;
        private static int st_nLicSeats;
        private static int st_nNumOfPack;

        /// <summary>
        /// Its suffix sets the seat count and level text for Enterprise Professional licences in
        /// GetLicenseInfoString; null or empty there means one seat.
        /// </summary>
        private static string st_szLicenseString;
        private static string st_szLicenseKey;

        /// <summary>
        /// The product licence of fixed and custom licensing: the licence the start read
        /// (EVMEVIK.App.ProductLicence). A reset drops it and the next use takes it again; null
        /// only when the start could read none.
        /// </summary>
        private static a0 st_oSubscriptionClient
        {
            // The ?? assignment caches the start's licence, so later reads skip the App lookup; if
            // that is also null, every read asks App again.
            get { return subscriptionClient ?? (subscriptionClient = EVMEVIK.App.ProductLicence); }
            set { subscriptionClient = value; }
        }

        #endregion


        #region --- Public Functions ---


        /// <summary>
        /// Unlicenses the application and resets all license properties.
        /// </summary>
        internal static void Reset()
        {
            // The finally block resets every property even if releasing the floating session throws. The exception
            // still propagates afterwards, but the UI state is left unlicensed either way.
            try
            {
                a();

                st_oSubscriptionClient = null;
                st_oKeyLicenseClient = null;
            }
            finally
            {
                Instance.SetValue(IsLicensedProperty, false);
                // TryFindResource returns null for a missing key, so `as string` gives null status
                // text rather than throwing.
                Instance.SetValue(LicensingStatusTextProperty, Application.Current.TryFindResource("stringLicensingStatusUnlicensed") as string);

                Instance.SetValue(IsTrialProperty, true);
                Instance.SetValue(IsTimeLimitedProperty, true);
                Instance.SetValue(IsRegisteredProperty, false);

                Instance.SetValue(ExpirationTimeProperty, DateTime.MinValue);

                Instance.SetValue(LicenseIDProperty, string.Empty);
                Instance.SetValue(CustomerIDProperty, string.Empty);
                Instance.SetValue(SoloLicenseIDProperty, 0);
                Instance.SetValue(SoloCustomerIDProperty, 0);
                Instance.SetValue(CompanyNameProperty, string.Empty);
                Instance.SetValue(SILicenseTypeProperty, enumSILicenseType.NETWORK);
                Instance.SetValue(LicenseExpiryTypeProperty, enumLicenseExpiryType.TrialLicense);
                Instance.SetValue(LicenseWatermarkOptionProperty, enumSSLicenseWatermarkOption.Showing);
                Instance.SetValue(LicenseCategoryProperty, enumSSLicenseCategory.Trial);
                Instance.SetValue(LicenseLevelProperty, enumLicenseLevel.Free);
                Instance.SetValue(LicenseTypeTextProperty, Application.Current.TryFindResource("enumLicenseLevel_0") as string);

                // With the string null and the counts zero, a later GetLicenseInfoString call for
                // Enterprise Professional falls back to one seat.
                st_nLicSeats = 0;
                st_nNumOfPack = 0;
                st_szLicenseString = null;

                Instance.SetValue(MaxNetworkSitesProperty, 0);
                Instance.SetValue(IsAssignFeatureEnabledProperty, false);
            }
        }

        /// <summary>
        /// Shows a modal error box that blocks the calling thread until the user presses OK; the
        /// caption comes from the application resources.
        /// </summary>
        private static void ReportError(string szErrMsg)
        {
            MessageBox.Show(szErrMsg, Application.Current.TryFindResource("msgboxtextErrorCaption") as string, MessageBoxButton.OK, MessageBoxImage.Error);
        }

        /// <summary>
        /// Recomputes every displayed licence property from the current licensing method. The
        /// locals start as Free, Trial and NETWORK because the finally block reports them to
        /// SIResourceManager even when the try block throws before reading the stored values.
        /// </summary>
        private static void RefreshLicensingStatus()
        {
            string szDescription;
            enumSiLicenseLevel eLevel = enumSiLicenseLevel.Free;
            V8 eCategory = V8.Trial;
            enumSILicenseType eType = enumSILicenseType.NETWORK;

            bool bIsLicensed = false;

            try
            {
                // Only Subscription, Keys and License run a check. Any other method leaves
                // bIsLicensed false but still reads the stored level, category and type below.
                // Floating (Keys) reads the floating session, fixed (License) and custom
                // (Subscription) the product licence; with none held it is unlicensed.
                enumSiLicensingMethod eMethod = (enumSiLicensingMethod)Instance.GetValue(LicensingMethodProperty);

                switch (eMethod)
                {
                    case enumSiLicensingMethod.Keys:
                        // The && stops d() from being called when no floating licence handler is
                        // held.
                        bIsLicensed = st_oLicenseFileHandler != null && d();
                        break;
                    case enumSiLicensingMethod.Subscription:
                    case enumSiLicensingMethod.License:
                        // Reading st_oSubscriptionClient may fetch the start's licence through its
                        // getter; LoadSILicense runs only when that yields a licence.
                        bIsLicensed = st_oSubscriptionClient != null && LoadSILicense();
                        break;
                    default:
                        break;
                }

                eLevel = (enumSiLicenseLevel)Instance.GetValue(LicenseLevelProperty);
                eCategory = (V8)Instance.GetValue(LicenseCategoryProperty);
                eType = (enumSILicenseType)Instance.GetValue(SILicenseTypeProperty);

                // Starts at 0 because GetLicenseInfoString leaves the ref value unchanged for Free
                // and Beta, so MaxLicSeats ends up 0 in those cases.
                int nLicSeats = 0;
                string szLicenseType = GetLicenseInfoString(eLevel, eCategory, eType, ref nLicSeats);
                Instance.SetValue(MaxLicSeatsProperty, nLicSeats);
                Instance.SetValue(LicenseTypeTextProperty, szLicenseType);

                // A licensed level shows "company, type text". For example, company "X" and type
                // text "Y" give "X, Y". The type text is the value written just above.
                if (eLevel == enumSiLicenseLevel.Free)
                {
                    szDescription = Application.Current.TryFindResource("stringUnlicensedVersion") as string;
                }
                else
                {
                    szDescription = string.Format("{0}, {1}",
                        (string)Instance.GetValue(CompanyNameProperty),
                        (string)Instance.GetValue(LicenseTypeTextProperty));
                }

                Instance.SetValue(LicensingStatusTextProperty, szDescription);
            }
            finally
            {
                // Written in finally, so IsLicensed is always updated; it stays false if anything
                // threw before the check finished.
                Instance.SetValue(IsLicensedProperty, bIsLicensed);

                // The empty catch keeps a failing title refresh from stopping the company and
                // SIResourceManager updates below.
                try
                {
                    var mainWindow = Application.Current.MainWindow as MainWindow;

                    if (mainWindow != null)
                    {
                        mainWindow.RefreshWindowTitle();
                        mainWindow.RefreshLicenseCategoryTitle();
                    }
                }
                catch { }

                // COMPANYNAME changes only for a licensed state with a non-null name, so going
                // unlicensed keeps the previous company text.
                if (bIsLicensed)
                {
                    try
                    {
                        string szCompany = Instance.GetValue(CompanyNameProperty) as string;
                        if (szCompany != null)
                        {
                            SIResourceManager.COMPANYNAME = szCompany;
                        }
                    }
                    catch { }
                }

                // Report the details about the license to the static SIResourceManager
                try
                {
                    // All assignments share one try, so a failing cast stops the ones after it and
                    // those SIResourceManager values keep their old contents. Category, type and
                    // level come from the locals, which still hold their defaults if the try block
                    // failed early.
                    SIResourceManager.LicensingMethod = (int)Instance.GetValue(LicensingMethodProperty);
                    SIResourceManager.LicenseCustomerID = (string)Instance.GetValue(CustomerIDProperty);
                    SIResourceManager.LicenseID = (string)Instance.GetValue(LicenseIDProperty);
                    SIResourceManager.SoloLicenseCustomerID = (int)Instance.GetValue(SoloCustomerIDProperty);
                    SIResourceManager.SoloLicenseID = (int)Instance.GetValue(SoloLicenseIDProperty);
                    SIResourceManager.LicenseCategory = (int)eCategory;
                    SIResourceManager.LicenseType = (int)eType;
                    SIResourceManager.LicenseExpiryType = (int)(enumLicenseExpiryType)Instance.GetValue(LicenseExpiryTypeProperty);
                    SIResourceManager.LicenseLevel = (int)eLevel;
                }
                catch { }
            }
        }

        /// <summary>
        /// Display the License Type String, used in Registration info window etc. 
        /// </summary>
        /// <param name="eLicLevel">License Level</param>
        /// <param name="eCategory">License Category</param>
        /// <param name="eType">License Type</param>
        /// <param name="nLicSeats">Number of Licensed Seats</param>
        /// <returns>The formatted string for license type</returns>
        internal static string GetLicenseInfoString(enumSiLicenseLevel eLicLevel, V8 eCategory, enumSILicenseType eType, ref int nLicSeats)
        {
            // Formats the text from resource strings looked up by keys built from the enums'
            // integer values; a missing key formats as empty text.
            string szRc;

            // Free returns without setting nLicSeats, so the caller's value passes through
            // unchanged.
            if (eLicLevel == enumSiLicenseLevel.Free)
            {
                return Application.Current.TryFindResource(string.Format("enumLicenseLevel_{0}", (int)eLicLevel)) as string;
            }

            // Special always means one seat, and its text uses the fixed level key
            // enumLicenseLevel_1 whatever eLicLevel is.
            if (eLicLevel == enumSiLicenseLevel.Special)
            {
                nLicSeats = 1;
                return string.Format("{0} {1} / {2}",
                    Application.Current.TryFindResource("stringLicenseLevel_Special"),
                    Application.Current.TryFindResource(string.Format("enumSILicenseType_{0}", (int)eType)),
                    Application.Current.TryFindResource(string.Format("enumLicenseLevel_{0}", 1))
                    );
            }

            switch (eCategory)
            {
                // Trial grants five seats at Enterprise level and one otherwise, labelled with the
                // temporary category text.
                case V8.Trial:
                    if (eLicLevel == enumSiLicenseLevel.Enterprise)
                    {
                        nLicSeats = 5;
                    }
                    else
                    {
                        nLicSeats = 1;
                    }
                    szRc = string.Format("{0} {1} / {2}",
                        Application.Current.TryFindResource("stringLicenseCategory_Temporary"),
                        Application.Current.TryFindResource(string.Format("enumSILicenseType_{0}", (int)eType)),
                        Application.Current.TryFindResource(string.Format("enumLicenseLevel_{0}", (int)eLicLevel))
                        );
                    break;
                case V8.Professional:
                    string szLicLevelStr = Application.Current.TryFindResource(string.Format("enumLicenseLevel_{0}", (int)eLicLevel)) as string;

                    #region Set Number of Seats

                    // Only Enterprise with a non-empty licence string gets more than one seat,
                    // chosen by a case-insensitive suffix test. For example, "...ENT_L3" gives 30
                    // seats and appends " Level 3". A "15SPL" ending already matches "5SPL". The
                    // SPL forms take their count from st_nLicSeats rather than from the suffix.
                    // Any other suffix gives one seat.
                    if (eLicLevel != enumSiLicenseLevel.Enterprise || string.IsNullOrEmpty(st_szLicenseString))
                    {
                        nLicSeats = 1;
                    }
                    else if (st_szLicenseString.EndsWith("5SPL", StringComparison.OrdinalIgnoreCase) ||
                        st_szLicenseString.EndsWith("6SPL", StringComparison.OrdinalIgnoreCase) ||
                        st_szLicenseString.EndsWith("10SPL", StringComparison.OrdinalIgnoreCase) ||
                        st_szLicenseString.EndsWith("15SPL", StringComparison.OrdinalIgnoreCase))
                    {
                        nLicSeats = st_nLicSeats;
                        // The stored seat count fills the {0} slot of the special-pack format
                        // resource, and the result replaces the plain level text.
                        szLicLevelStr = string.Format(Application.Current.TryFindResource("stringFormatSpecialNumOfPack") as string, nLicSeats);
                    }
                    else if (st_szLicenseString.EndsWith("ENT_L5", StringComparison.OrdinalIgnoreCase))
                    {
                        nLicSeats = 15;
                        szLicLevelStr += " Level 5";
                    }
                    else if (st_szLicenseString.EndsWith("ENT_L4", StringComparison.OrdinalIgnoreCase))
                    {
                        nLicSeats = 20;
                        szLicLevelStr += " Level 4";
                    }
                    else if (st_szLicenseString.EndsWith("ENT_L3", StringComparison.OrdinalIgnoreCase))
                    {
                        nLicSeats = 30;
                        szLicLevelStr += " Level 3";
                    }
                    else if (st_szLicenseString.EndsWith("ENT_L2", StringComparison.OrdinalIgnoreCase))
                    {
                        nLicSeats = 50;
                        szLicLevelStr += " Level 2";
                    }
                    else if (st_szLicenseString.EndsWith("ENT_L1", StringComparison.OrdinalIgnoreCase))
                    {
                        nLicSeats = 100;
                        szLicLevelStr += " Level 1";
                    }
                    else
                    {
                        nLicSeats = 1;
                    }
                    #endregion

                    // Professional text is "type / level", with no category prefix.
                    szRc = string.Format("{0} / {1}",
                        Application.Current.TryFindResource(string.Format("enumSILicenseType_{0}", (int)eType)),
                        szLicLevelStr);
                    break;
                // Educational Enterprise grants 30 seats and uses its own level text; any other
                // level grants one seat with the usual level text.
                case V8.Educational:
                    string szEduLevelStr;
                    if (eLicLevel == enumSiLicenseLevel.Enterprise)
                    {
                        nLicSeats = 30;
                        szEduLevelStr = Application.Current.TryFindResource("stringLicenseLevel_Edu_Enterprise") as string;
                    }
                    else
                    {
                        nLicSeats = 1;
                        szEduLevelStr = Application.Current.TryFindResource(string.Format("enumLicenseLevel_{0}", (int)eLicLevel)) as string;
                    }
                    szRc = string.Format("{0} {1} / {2}",
                        Application.Current.TryFindResource("stringLicenseCategory_Edu"),
                        Application.Current.TryFindResource(string.Format("enumSILicenseType_{0}", (int)eType)),
                        szEduLevelStr);
                    break;
                // Preview grants seats as Trial does, but its first part comes from the category's
                // own resource key.
                case V8.Preview:
                    if (eLicLevel == enumSiLicenseLevel.Enterprise)
                    {
                        nLicSeats = 5;
                    }
                    else
                    {
                        nLicSeats = 1;
                    }
                    szRc = string.Format("{0} {1} / {2}",
                        Application.Current.TryFindResource(string.Format("enumLicenseCategory_{0}", (int)eCategory)),
                        Application.Current.TryFindResource(string.Format("enumSILicenseType_{0}", (int)eType)),
                        Application.Current.TryFindResource(string.Format("enumLicenseLevel_{0}", (int)eLicLevel))
                        );
                    break;
                // Beta sets no seat count, so the caller's value passes through, and shows only
                // type and level.
                case V8.Beta:
                    szRc = string.Format("{0} / {1}",
                        Application.Current.TryFindResource(string.Format("enumSILicenseType_{0}", (int)eType)),
                        Application.Current.TryFindResource(string.Format("enumLicenseLevel_{0}", (int)eLicLevel))
                        );
                    break;
                case V8.Workshop:
                case V8.Internal:
                // Workshop, Internal and any unlisted category grant 30 seats at Enterprise level
                // and one otherwise. Their text shows type and category, with no level.
                default:
                    if (eLicLevel == enumSiLicenseLevel.Enterprise)
                    {
                        nLicSeats = 30;
                    }
                    else
                    {
                        nLicSeats = 1;
                    }
                    szRc = string.Format("{0} / {1}",
                        Application.Current.TryFindResource(string.Format("enumSILicenseType_{0}", (int)eType)),
                        Application.Current.TryFindResource(string.Format("enumLicenseCategory_{0}", (int)eCategory))
                        );
                    break;
            }

            return szRc;
        }

        #endregion
    }
