// Stand-in for the sign-in service client that signs in through the default browser. It
// answers as a client that is not signed in: no authorization is held and a sign-in attempt
// ends with the "not signed in" error.
using System;
using System.Threading;
using System.Threading.Tasks;
using Tenduke.Client.Authorization;
using Tenduke.Client.DefaultBrowser.Config;

namespace Tenduke.Client.DefaultBrowser.Config
{
    public interface IDefaultBrowserAuthorizationCodeGrantConfig
    {
    }

    /// <summary>
    /// The OAuth settings of a browser sign-in.
    /// </summary>
    public class DefaultBrowserAuthorizationCodeGrantConfig : IDefaultBrowserAuthorizationCodeGrantConfig
    {
        public string AuthzUri { get; set; }

        public string TokenUri { get; set; }

        public string UserInfoUri { get; set; }

        public string ClientID { get; set; }

        public string ClientSecret { get; set; }

        public string RedirectUri { get; set; }

        public string Scope { get; set; }

        /// <summary>
        /// The service's key that signs the identity tokens.
        /// </summary>
        public System.Security.Cryptography.RSACryptoServiceProvider SignerKey { get; set; }

        public bool ShowRememberMe { get; set; }

        public bool UsePkce { get; set; }

        public bool AllowInsecureCerts { get; set; }

        /// <summary>
        /// Seconds to wait for the user to finish signing in; null for the caller's default.
        /// </summary>
        public int? ResponseTimeout { get; set; }
    }
}

namespace Tenduke.Client.DefaultBrowser.Authorization
{
    /// <summary>
    /// One browser sign-in. It never completes: Authorize fails with the "not signed in" error.
    /// </summary>
    public class AuthorizationCodeGrant : AuthorizationInfo
    {
        public AuthorizationCodeGrant(DefaultBrowserAuthorizationCodeGrantConfig oauthConfig)
        {
            OAuthConfig = oauthConfig;
        }

        public DefaultBrowserAuthorizationCodeGrantConfig OAuthConfig { get; }

        public Task<string> Authorize(AuthorizationCodeGrantArgs args, CancellationToken? cancellationToken)
        {
            Error = "not_signed_in";
            ErrorDescription = "The user is not signed in.";
            Received = DateTime.UtcNow;
            return Task.FromException<string>(new InvalidOperationException(ErrorDescription));
        }

        /// <summary>
        /// Renews the token with the refresh token; with no sign-in there is none to renew.
        /// </summary>
        public void RefreshAuthorization()
        {
            throw new InvalidOperationException("The user is not signed in.");
        }
    }
}

namespace Tenduke.Client.DefaultBrowser
{
    /// <summary>
    /// The client of the sign-in service. It holds no authorization.
    /// </summary>
    public class EntClient : Tenduke.Client.WinBase.BaseWinClient<IDefaultBrowserAuthorizationCodeGrantConfig>
    {
        public DefaultBrowserAuthorizationCodeGrantConfig OAuthConfig { get; set; } = new DefaultBrowserAuthorizationCodeGrantConfig();

        /// <summary>
        /// The current authorization; a client that is not signed in holds none with a token.
        /// </summary>
        public Tenduke.Client.DefaultBrowser.Authorization.AuthorizationCodeGrant Authorization { get; set; }

        protected override AuthorizationInfo CurrentAuthorization
        {
            get { return Authorization; }
        }

        protected Tenduke.Client.DefaultBrowser.Authorization.AuthorizationCodeGrant InitializeAuthorizationCodeGrant()
        {
            return new Tenduke.Client.DefaultBrowser.Authorization.AuthorizationCodeGrant(OAuthConfig);
        }
    }
}
