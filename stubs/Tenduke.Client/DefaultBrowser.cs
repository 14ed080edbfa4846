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
    /// <summary>
    /// The OAuth settings of a browser sign-in.
    /// </summary>
    public class DefaultBrowserAuthorizationCodeGrantConfig
    {
        public bool UsePkce { get; set; }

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
    }
}

namespace Tenduke.Client.DefaultBrowser
{
    /// <summary>
    /// The client of the sign-in service. It holds no authorization.
    /// </summary>
    public class EntClient
    {
        public DefaultBrowserAuthorizationCodeGrantConfig OAuthConfig { get; set; } = new DefaultBrowserAuthorizationCodeGrantConfig();

        /// <summary>
        /// The current authorization; a client that is not signed in holds none with a token.
        /// </summary>
        public Tenduke.Client.DefaultBrowser.Authorization.AuthorizationCodeGrant Authorization { get; set; }

        public bool IsAuthorized()
        {
            return Authorization?.AccessTokenResponse != null;
        }

        protected Tenduke.Client.DefaultBrowser.Authorization.AuthorizationCodeGrant InitializeAuthorizationCodeGrant()
        {
            return new Tenduke.Client.DefaultBrowser.Authorization.AuthorizationCodeGrant(OAuthConfig);
        }
    }
}
