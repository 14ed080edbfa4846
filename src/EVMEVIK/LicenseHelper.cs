/*
 * Holds the static HTTP settings, per-process identifiers, license state fields and change events
 * for an abstract disposable class. CreateHttpClient builds a client whose timeout comes from
 * RequestTimeoutMilliseconds, falling back through simpler handler setups when construction
 * throws. SessionGuid and InstanceGuid create a GUID string on first read and return it on later
 * reads. The license properties wrap private fields, and most of them can be read inside the
 * assembly but set only from within this class.
 */
using AlroVex.SI.Resources;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using System.Threading;
using AlroVex.Licensing;
using AlroVex.SI.Licensing;
using Tenduke.Client;

    internal abstract partial class aj : IDisposable
    {
    private static readonly int ConnectionParameter1;
    private static readonly int ConnectionParameter2;
    private static readonly int ConnectionParameter3;
    private static readonly int ConnectionParameter4;
    private static readonly int ConnectionParameter5;
    private static readonly int ConnectionParameter6;

    private static readonly string[] UrlFragments;

    protected static readonly string ServiceUrl1;
    protected static readonly string ServiceUrl2;
    protected static readonly string ServiceUrl3;
    protected static readonly string ServiceUrl4;
    protected static readonly string ServiceUrl5;
    protected static readonly string ServiceUrl6;
    protected static readonly string ServiceUrl7;
    protected static readonly string ServiceUrl8;
    protected static readonly string ServiceUrl9;
    protected static readonly string ServiceUrl10;
    protected static readonly string ServiceUrl11;
    protected static readonly string ServiceUrl12;
    protected static readonly string ServiceUrl13;

    /// <summary>
    /// Used by every branch of CreateHttpClient; for example 30000 gives a 30-second timeout.
    /// </summary>
    protected static readonly int RequestTimeoutMilliseconds;

    /// <summary>
    /// Static, so one client instance is shared by every object and subclass rather than created
    /// per object.
    /// </summary>
    protected static readonly HttpClient SharedHttpClient;
    /// <summary>
    /// Static and mutable, so a value written by one instance is seen by all others.
    /// </summary>
    protected static DateTime lastRequestTime;
    private static string sessionGuid = null;
    private static string instanceGuid = null;

    private EntExManageClient licenseState;
    private RSACryptoServiceProvider rsaProvider;
    /// <summary>
    /// Starts as an empty list rather than null, so items can be added or enumerated before any
    /// assignment.
    /// </summary>
    private List<ax> licenseItems = new List<ax>();
    private bool isInitialized = false;

    private bool isValidated = false;
    protected List<string> itemCodes = null;
    private string textValue1 = null;
    private string textValue2 = null;
    private string textValue3 = null;
    private string textValue4 = null;
    private int counter1 = 0;
    private int counter2 = 0;
    private int counter3 = 0;
    private CancellationTokenSource cancellationSource = null;
    private string statusText = null;
    private string detailText = null;
    private string extraText = null;
    /// <summary>
    /// Calling new on an enum yields its zero value, so this starts at whichever member equals 0.
    /// </summary>
    private enumFloatingConsumptionMethod licenseRecord = new enumFloatingConsumptionMethod();
    private enumSILicenseType licenseType;
    private ac licenseOptions = new ac();
    private ab licenseContext = new ab();
    private enumSSLicenseWatermarkOption watermarkOption;
    private enumSSLicenseCategory licenseCategory;
    private enumSILicenseType requestedLicenseType;
    private DateTime referenceDate;

        private string storedText1;

        private string storedText2 = "";

        private string storedText3 = "";

        private int storedCount = 0;

        private string storedText4 = null;

        private bool storedFlag = false;

        private int storedNumber;

        private siResult storedRecord = null;

        /// <summary>
        /// Starts at the default DateTime (DateTime.MinValue) until assigned, whereas currentTime
        /// below captures the UTC time when the object is constructed.
        /// </summary>
        private DateTime startTime = new DateTime();

        private DateTime currentTime = DateTime.UtcNow;

        private int attemptCount = 0;

        private bool pendingFlag = false;

        internal event EventHandler<ay> LicenseNotice;

        internal event EventHandler<ay> LicenseAlert;

        internal event EventHandler LicenseRefreshed;

        /// <summary>
        /// Tries up to three setups in turn and returns the first client built without throwing. A
        /// timeout of zero or a negative value other than -1 makes the Timeout setter throw in
        /// every branch, so the last exception leaves the method. A value of -1 gives an infinite
        /// timeout.
        /// </summary>
        private static HttpClient CreateHttpClient()
        {
            HttpClient result;
            try
            {
                // First attempt uses the system default proxy and passes the current user's
                // default credentials to it, with gzip and deflate responses decompressed
                // automatically.
                HttpClientHandler httpClientHandler1 = new HttpClientHandler()
                {
                    UseProxy = true,
                    Proxy = WebRequest.DefaultWebProxy,
                    DefaultProxyCredentials = CredentialCache.DefaultCredentials,
                    AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate
                };
                // Passing true makes disposing the client also dispose the handler, so the handler
                // needs no separate cleanup.
                HttpClient httpClient = new HttpClient(httpClientHandler1, true);
                TimeSpan timeSpan = TimeSpan.FromMilliseconds(RequestTimeoutMilliseconds);
                httpClient.Timeout = timeSpan;
                result = httpClient;
            }
            catch
            {
                // Second attempt keeps proxy use and decompression but leaves out the explicit
                // default proxy and credentials that may have caused the first failure.
                try
                {
                    HttpClientHandler httpClientHandler2 = new HttpClientHandler()
                    {
                        UseProxy = true,
                        AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate
                    };
                    HttpClient httpClient1 = new HttpClient(httpClientHandler2, true);
                    TimeSpan timeSpan1 = TimeSpan.FromMilliseconds(RequestTimeoutMilliseconds);
                    httpClient1.Timeout = timeSpan1;
                    result = httpClient1;
                }
                catch
                {
                    // Last resort uses a client with its built-in handler, so only the timeout is
                    // configured here.
                    result = new HttpClient()
                    {
                        Timeout = TimeSpan.FromMilliseconds(RequestTimeoutMilliseconds)
                    };
                }
            }
            return result;
        }

        /// <summary>
        /// Creates a new GUID string only when the field is null or empty, so repeated reads return
        /// the same value for the whole process.
        /// </summary>
        private static string SessionGuid
        {
            get
            {
                if (string.IsNullOrEmpty(sessionGuid))
                {
                    sessionGuid = Guid.NewGuid().ToString();
                }
                return sessionGuid;
            }
        }

        /// <summary>
        /// Same lazy pattern as SessionGuid but internal, so other classes in the assembly can read
        /// this identifier.
        /// </summary>
        internal static string InstanceGuid
        {
            get
            {
                if (string.IsNullOrEmpty(instanceGuid))
                {
                    instanceGuid = Guid.NewGuid().ToString();
                }
                return instanceGuid;
            }
        }

        #region Security License Data

        protected EntExManageClient LicenseState
        {
            get { return licenseState; }
            set { licenseState = value; }
        }

        protected RSACryptoServiceProvider RsaProvider
        {
            get { return rsaProvider; }
            set { rsaProvider = value; }
        }

        /// <summary>
        /// The setter replaces the list reference itself, so any reference held to the previous
        /// list no longer reflects this object's items.
        /// </summary>
        private List<ax> LicenseItems
        {
            get { return licenseItems; }
            set { licenseItems = value; }
        }

        /// <summary>
        /// This property and the ones that follow can be read anywhere in the assembly but changed
        /// only by code in this class.
        /// </summary>
        internal string StatusText
        {
            get { return this.statusText; }
            private set { this.statusText = value; }
        }

        internal string DetailText
        {
            get { return detailText; }
            private set { detailText = value; }
        }

        internal string ExtraText
        {
            get { return extraText; }
            private set { extraText = value; }
        }

        internal enumFloatingConsumptionMethod LicenseRecord
        {
            get { return licenseRecord; }
            private set { licenseRecord = value; }
        }

        internal enumSILicenseType LicenseType
        {
            get { return licenseType; }
            private set { licenseType = value; }
        }

        internal ac LicenseOptions
        {
            get { return licenseOptions; }
            private set { licenseOptions = value; }
        }

        internal ab LicenseContext
        {
            get { return licenseContext; }
            private set { licenseContext = value; }
        }

        internal enumSSLicenseWatermarkOption WatermarkOption
        {
            get { return watermarkOption; }
            private set { watermarkOption = value; }
        }

        internal enumSSLicenseCategory LicenseCategory
        {
            get { return licenseCategory; }
            private set { licenseCategory = value; }
        }

        /// <summary>
        /// Same enum type as LicenseType but stored in its own field, so setting one leaves the
        /// other unchanged.
        /// </summary>
        internal enumSILicenseType RequestedLicenseType
        {
            get { return requestedLicenseType; }
            private set { requestedLicenseType = value; }
        }

        #endregion
    }
