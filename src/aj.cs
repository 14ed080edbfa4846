/*
 * Holds the state of a floating-licence client and builds its connection settings. The constructor
 * copies in the caller's choices. When asked, it loads an RSA signer key with a bounded wait, then
 * builds the client config from it (OAuth authorization code grant with PKCE plus a SHA256
 * computer identity) and picks the single default item code. Dispose cancels the shared
 * cancellation source and calls h() unless consumption is Offline, then always disposes the source
 * and clears the config and flag. Small helpers build item keys from JSON, evaluate item sets and
 * parse server dates, while derived classes supply three abstract hooks.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Tenduke.Client;
using Tenduke.Client.DefaultBrowser.Config;
using Tenduke.Client.Desktop.Config;
using Tenduke.Client.Desktop.Util;
using AlroVex.SI.Licensing;
using AlroVex.SI.Resources;

internal abstract partial class aj : IDisposable
{
    /// <summary>
    /// Each field is read through an internal getter and written through a private setter overload
    /// chosen by parameter type, so c(DateTime), b(DateTime) and a(DateTime) set referenceDate,
    /// startTime and currentTime respectively and are easy to confuse; a(int) is the only setter
    /// that is internal rather than private.
    /// </summary>
    internal DateTime ao()
    {
        return this.referenceDate;
    }
    private void c(DateTime value)
    {
        this.referenceDate = value;
    }
    internal string an()
    {
        return this.storedText1;
    }
    private void k(string value)
    {
        this.storedText1 = value;
    }
    internal string am()
    {
        return this.storedText2;
    }
    private void j(string value)
    {
        this.storedText2 = value;
    }
    internal string al()
    {
        return this.storedText3;
    }
    private void i(string value)
    {
        this.storedText3 = value;
    }
    internal int ak()
    {
        return this.storedCount;
    }
    private void c(int value)
    {
        this.storedCount = value;
    }
    internal string fcq()
    {
        return this.storedText4;
    }
    private void h(string value)
    {
        this.storedText4 = value;
    }
    internal bool ai()
    {
        return this.storedFlag;
    }
    private void b(bool value)
    {
        this.storedFlag = value;
    }
    internal int ah()
    {
        return this.storedNumber;
    }
    private void b(int value)
    {
        this.storedNumber = value;
    }
    internal siResult ag()
    {
        return this.storedRecord;
    }
    private void a(siResult value)
    {
        this.storedRecord = value;
    }
    internal DateTime af()
    {
        return this.startTime;
    }
    private void b(DateTime value)
    {
        this.startTime = value;
    }
    internal DateTime ae()
    {
        return this.currentTime;
    }
    private void a(DateTime value)
    {
        this.currentTime = value;
    }
    internal int ad()
    {
        return this.attemptCount;
    }
    internal void a(int value)
    {
        this.attemptCount = value;
    }
    internal aj(bool enableRetry, enumFloatingConsumptionMethod mode, enumSILicenseType licenseType, bool loadSignerKey, string itemKey = null, string userId = null, string userName = null, string userEmail = null, string accessKey = null)
    {
        // Defaults are set before any argument is copied in: the stored texts start empty rather
        // than null, storedRecord starts as siResult.Empty and attemptCount starts at 1.
        this.isValidated = true;
        this.counter1 = ConnectionParameter2;
        this.counter2 = ConnectionParameter3;
        this.counter3 = 1;
        this.cancellationSource = new CancellationTokenSource();
        this.licenseType = enumSILicenseType.NETWORK;
        this.requestedLicenseType = enumSILicenseType.NETWORK;
        this.storedText1 = string.Empty;
        this.storedText2 = string.Empty;
        this.storedText3 = string.Empty;
        this.storedText4 = string.Empty;
        this.storedRecord = siResult.Empty;
        this.attemptCount = 1;

        this.isInitialized = enableRetry;
        this.LicenseRecord = mode;
        this.LicenseType = licenseType;
        this.textValue1 = userId;
        this.textValue2 = userName;
        this.textValue3 = userEmail;
        this.textValue4 = accessKey;
        if (loadSignerKey)
        {
            // The key fetch runs on the thread pool so that the constructor can limit how long it
            // waits for it.
            Task<Tenduke.Client.Util.RSASigningKey> rSASingingKeyRetrievalTask = Task.Run(() => oi.fcu.fct());

            // Waits at most RequestTimeoutMilliseconds for the signing key; on timeout the constructor throws a localized
            // error instead of hanging, and the background task is left running.
            if (!rSASingingKeyRetrievalTask.Wait(RequestTimeoutMilliseconds))
                throw new Exception(SIResourceManager.GetStringResource("stringLicensingFloatingLicSignerKeyRetrievalTimeout"));

            // Result is read only after Wait succeeded; if the fetch itself threw, Wait has
            // already rethrown it wrapped in an AggregateException.
            this.RsaProvider = rSASingingKeyRetrievalTask.Result.RSAKey;
        }

        // The config is built after the signer key is loaded, because the OAuth settings read that
        // key through RsaProvider.
        this.LicenseState = ac();
        // After the branch below, itemCodes always holds exactly one entry.
        this.itemCodes = new List<string>();

        // An explicit item key wins once trimmed. Otherwise the default item depends on the
        // licence type, ServiceUrl3 for NETWORK and ServiceUrl2 for any other type.
        if (!string.IsNullOrWhiteSpace(itemKey))
        {
            this.itemCodes.Add(itemKey.Trim());
        }
        else if (LicenseType == enumSILicenseType.NETWORK)
        {
            this.itemCodes.Add(ServiceUrl3);
        }
        else
        {
            this.itemCodes.Add(ServiceUrl2);
        }

        this.LicenseItems = new List<ax>();
    }

    /// <summary>
    /// Combines the OAuth settings, which take RsaProvider as their signer key, with the computer
    /// identity settings into one client config.
    /// </summary>
    private EntExManageClient ac()
    {
        EntExManageClient config = new EntExManageClient
        {
            OAuthConfig = a(RsaProvider),
            ComputerIdentityConfig = ab(),
        };

        return config;
    }
    protected ComputerIdentityConfig ab()
    {
        return new ComputerIdentityConfig()
        {
            HashAlg = ComputerIdentity.HashAlg.SHA256
        };
    }
    /// <summary>
    /// PKCE is on, insecure certificates are refused and the remember-me option is hidden; the
    /// endpoint, client and scope values all come from the ServiceUrl members.
    /// </summary>
    private DefaultBrowserAuthorizationCodeGrantConfig a(RSACryptoServiceProvider signerKey)
    {
        return new DefaultBrowserAuthorizationCodeGrantConfig
        {
            AuthzUri = ServiceUrl6,
            TokenUri = ServiceUrl7,
            UserInfoUri = ServiceUrl8,
            ClientID = ServiceUrl5,
            ClientSecret = ServiceUrl10,
            RedirectUri = ServiceUrl11,
            Scope = ServiceUrl12,
            SignerKey = signerKey,
            ShowRememberMe = false,
            UsePkce = true,
            AllowInsecureCerts = false,
            ResponseTimeout = EntExManageClient.DefaultResponseTimeoutSeconds,
        };
    }

    public void Dispose()
    {
        try
        {
            // Cancellation is requested before h() runs, and h() is skipped entirely in Offline
            // consumption mode.
            this.cancellationSource.Cancel();

            if (this.LicenseRecord != enumFloatingConsumptionMethod.Offline)
            {
                this.h();
            }
        }
        finally
        {
            try
            {
                // Any exception from disposing the source is swallowed here so that the config and
                // flag below are still cleared.
                this.cancellationSource.Dispose();
            }
            catch
            {
            }

            this.LicenseState = null;
            this.b(false);
        }
    }

    private string k(JToken item)
    {
        // A null item passes null for both fields, so the resulting key is null.
        return this.c((item != null) ? ((string)item["entitlementId"]) : null, (item != null) ? ((string)item["id"]) : null);
    }

    private string c(string entitlementId, string id)
    {
        // Both parts are trimmed and whitespace-only values count as missing; for example " E1 "
        // and "42" give "E1|42", only "42" gives "id|42", only "E1" gives "ent|E1", and neither
        // gives null.
        bool hasEntitlementId = !string.IsNullOrWhiteSpace(entitlementId);
        bool hasId = !string.IsNullOrWhiteSpace(id);
        if (hasEntitlementId && hasId)
        {
            return string.Format("{0}|{1}", entitlementId.Trim(), id.Trim());
        }
        else if (hasEntitlementId)
        {
            return string.Format("ent|{0}", entitlementId.Trim());
        }
        else if (hasId)
        {
            return string.Format("id|{0}", id.Trim());
        }
        return null;
    }
    private siResult b(IEnumerable<string> items)
    {
        // The items are handed to the policy under the fixed context name
        // "FloatingAggregateItems".
        return siEntitlementPolicy.Evaluate(items, "FloatingAggregateItems");
    }
    /// <summary>
    /// Turns a server date token into UTC. The exact format UrlFragments is tried first, then a general
    /// invariant-culture parse. Text without an offset is taken as UTC. Empty, whitespace or
    /// unparseable text gives null.
    /// </summary>
    private DateTime? j(JToken token)
    {
        DateTimeOffset value;
        string text = (string)token;
        if (!string.IsNullOrWhiteSpace(text))
        {
            if (DateTimeOffset.TryParseExact(text, UrlFragments, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out value))
            {
                return new DateTime?(value.UtcDateTime);
            }

            // The fallback accepts other invariant-culture forms; text with an explicit offset is
            // converted, so 10:00+02:00 becomes 08:00 UTC.
            if (DateTimeOffset.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out value))
            {
                return new DateTime?(value.UtcDateTime);
            }
        }
        return default(DateTime?);
    }
    /// <summary>
    /// Derived classes must implement these parameterless hooks, which are separate from the
    /// same-named overloads above that take arguments.
    /// </summary>
    protected abstract void a();

    protected abstract void b();

    protected abstract byte[] c();
}
