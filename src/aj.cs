using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Tenduke.Client.DefaultBrowser.Config;
using Tenduke.Client.Desktop.Config;
using Tenduke.Client.Desktop.Util;
using AlroVex.SI.Licensing;
using AlroVex.SI.Resources;

internal abstract partial class aj : IDisposable
{
    internal DateTime ao()
    {
        return this.fcp;
    }
    private void c(DateTime value)
    {
        this.fcp = value;
    }
    internal string an()
    {
        return this.a5;
    }
    private void k(string value)
    {
        this.a5 = value;
    }
    internal string am()
    {
        return this.a6;
    }
    private void j(string value)
    {
        this.a6 = value;
    }
    internal string al()
    {
        return this.a7;
    }
    private void i(string value)
    {
        this.a7 = value;
    }
    internal int ak()
    {
        return this.a8;
    }
    private void c(int value)
    {
        this.a8 = value;
    }
    internal string fcq()
    {
        return this.a9;
    }
    private void h(string value)
    {
        this.a9 = value;
    }
    internal bool ai()
    {
        return this.ba;
    }
    private void b(bool value)
    {
        this.ba = value;
    }
    internal int ah()
    {
        return this.bb;
    }
    private void b(int value)
    {
        this.bb = value;
    }
    internal ar ag()
    {
        return this.bc;
    }
    private void a(ar value)
    {
        this.bc = value;
    }
    internal DateTime af()
    {
        return this.bd;
    }
    private void b(DateTime value)
    {
        this.bd = value;
    }
    internal DateTime ae()
    {
        return this.be;
    }
    private void a(DateTime value)
    {
        this.be = value;
    }
    internal int ad()
    {
        return this.bf;
    }
    internal void a(int value)
    {
        this.bf = value;
    }
    internal aj(bool enableRetry, ad mode, enumSILicenseType licenseType, bool loadSignerKey, string itemKey = null, string userId = null, string userName = null, string userEmail = null, string accessKey = null)
    {
        this.fbv = true;
        this.fcb = faq;
        this.fcc = far;
        this.fcd = 1;
        this.fce = new CancellationTokenSource();
        this.fcj = enumSILicenseType.NETWORK;
        this.fco = enumSILicenseType.NETWORK;
        this.a5 = string.Empty;
        this.a6 = string.Empty;
        this.a7 = string.Empty;
        this.a9 = string.Empty;
        this.bc = global::ar.fga;
        this.bf = 1;

        this.fbu = enableRetry;
        this.a(mode);
        this.b(licenseType);
        this.fbx = userId;
        this.fby = userName;
        this.fbz = userEmail;
        this.fca = accessKey;
        if (loadSignerKey)
        {
            Task<Tenduke.Client.Util.RSASigningKey> rSASingingKeyRetrievalTask = Task.Run(() => oi.fcu.fct());

            // Waits at most fbj for the signing key; on timeout the constructor throws a localized
            // error instead of hanging, and the background task is left running.
            if (!rSASingingKeyRetrievalTask.Wait(fbj))
                throw new Exception(SIResourceManager.GetStringResource("stringLicensingFloatingLicSignerKeyRetrievalTimeout"));

            this.b(rSASingingKeyRetrievalTask.Result.RSAKey);
        }

        // The config is built after the signer key is loaded, because the OAuth settings read that
        // key through a0().
        this.a(ac());
        this.fbw = new List<string>();

        // An explicit item key wins once trimmed. Otherwise the default item depends on the
        // licence type, fay for NETWORK and fax for any other type.
        if (!string.IsNullOrWhiteSpace(itemKey))
        {
            this.fbw.Add(itemKey.Trim());
        }
        else if (au() == enumSILicenseType.NETWORK)
        {
            this.fbw.Add(fay);
        }
        else
        {
            this.fbw.Add(fax);
        }

        this.a(new List<ax>());
    }

    private ak ac()
    {
        ak config = new ak
        {
            OAuthConfig = a(a0()),
            ComputerIdentityConfig = ab(),
        };

        return config;
    }
    /// <summary>
    /// The device identity is hashed with SHA-256.
    /// </summary>
    protected ComputerIdentityConfig ab()
    {
        return new ComputerIdentityConfig()
        {
            HashAlg = ComputerIdentity.HashAlg.SHA256
        };
    }
    /// <summary>
    /// Sign-in opens in the default browser with PKCE on. "Remember me" is hidden and invalid
    /// certificates are refused.
    /// </summary>
    private DefaultBrowserAuthorizationCodeGrantConfig a(RSACryptoServiceProvider signerKey)
    {
        return new DefaultBrowserAuthorizationCodeGrantConfig
        {
            AuthzUri = fbb,
            TokenUri = fbc,
            UserInfoUri = fbd,
            ClientID = fba,
            ClientSecret = fbf,
            RedirectUri = fbg,
            Scope = fbh,
            SignerKey = signerKey,
            ShowRememberMe = false,
            UsePkce = true,
            AllowInsecureCerts = false,
            ResponseTimeout = global::ak.ffs,
        };
    }

    public void Dispose()
    {
        // Pending work is cancelled before h() runs, so it can stop during teardown. h() is
        // skipped when the mode is ad.b.
        try
        {
            this.fce.Cancel();

            if (this.av() != global::ad.b)
            {
                this.h();
            }
        }
        finally
        {
            // Disposing the token source must not hide an earlier exception or stop the clearing
            // below, so its own errors are swallowed.
            try
            {
                this.fce.Dispose();
            }
            catch
            {
            }

            // The config and the flag behind ai() are always cleared, even if cancelling or h()
            // threw.
            this.a((ak)null);
            this.b(false);
        }
    }

    private string k(JToken item)
    {
        // A null item gives null, because both ids then count as absent.
        return this.c((item != null) ? ((string)item["entitlementId"]) : null, (item != null) ? ((string)item["id"]) : null);
    }

    /// <summary>
    /// Builds a key for a licence item from its entitlement id and item id, both trimmed. Both
    /// present gives "E|I", e.g. " e1 " and "7" become "e1|7". Only one present gives "ent|e1" or
    /// "id|7", and neither present gives null.
    /// </summary>
    private string c(string entitlementId, string id)
    {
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
    private ar b(IEnumerable<string> items)
    {
        return global::@as.a(items, "FloatingAggregateItems");
    }
    /// <summary>
    /// Turns a server date token into UTC. The exact format fav is tried first, then a general
    /// invariant-culture parse. Text without an offset is taken as UTC. Empty, whitespace or
    /// unparseable text gives null.
    /// </summary>
    private DateTime? j(JToken token)
    {
        DateTimeOffset value;
        string text = (string)token;
        if (!string.IsNullOrWhiteSpace(text))
        {
            if (DateTimeOffset.TryParseExact(text, fav, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out value))
            {
                return new DateTime?(value.UtcDateTime);
            }

            if (DateTimeOffset.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out value))
            {
                return new DateTime?(value.UtcDateTime);
            }
        }
        return default(DateTime?);
    }
    protected abstract void a();

    protected abstract void b();

    protected abstract byte[] c();
}
