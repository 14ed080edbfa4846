/*
 * Extends the default-browser client with blocking OAuth authorization-code sign-in and with
 * saving and loading the resulting authorization as JSON bytes. Loading a blob or running sign-in
 * builds a grant and sets Authorization. Saving reads Authorization, so Authorization must be set
 * first.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading;
using Tenduke.Client.Authorization;
using Tenduke.Client.DefaultBrowser.Authorization;

namespace Tenduke.Client
{
    internal class EntExManageClient : DefaultBrowser.EntClient
    {
        /// <summary>
        /// Set in the static constructor to 600 seconds; used when the OAuth config has no response
        /// timeout.
        /// </summary>
        internal static readonly int DefaultResponseTimeoutSeconds;

        /// <summary>
        /// Runs once before the type is first used, so the proxy is configured before any request
        /// made through this class.
        /// </summary>
        static EntExManageClient()
        {
            DefaultResponseTimeoutSeconds = 600;
            ConfigureDefaultProxy();
        }

        private static void ConfigureDefaultProxy()
        {
            // Any exception during proxy setup is swallowed, so type initialization still
            // finishes.
            try
            {
                var proxy = WebRequest.DefaultWebProxy;
                if (proxy != null)
                {
                    // Applies the current user's default credentials to the system proxy.
                    proxy.Credentials = CredentialCache.DefaultCredentials;
                }
                HttpClient.DefaultProxy = proxy;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Adds a new PKCE code verifier only when the config asks for it. Blocks until the grant
        /// completes, and assigns Authorization only after that wait returns.
        /// </summary>
        internal void AuthorizeWithCodeGrant(CancellationToken? cancellationToken)
        {
            var grant = InitializeAuthorizationCodeGrant();
            var asyncArgs = new AuthorizationCodeGrantArgs();
            if (OAuthConfig.UsePkce)
            {
                asyncArgs = asyncArgs.WithNewCodeVerifier();
            }
            WaitForAuthorization(grant, asyncArgs, cancellationToken);
            Authorization = grant;
        }

        private string WaitForAuthorization(AuthorizationCodeGrant grant, AuthorizationCodeGrantArgs asyncArgs, CancellationToken? cancellationToken)
        {
            // Null means use the default, so a null timeout waits 600 s, and a timeout of 30 waits
            // 30 × 1000 = 30000 ms.
            var timeout = grant.OAuthConfig.ResponseTimeout;
            var task = grant.Authorize(asyncArgs, cancellationToken);

            int? timeout1 = timeout;
            int num;
            if (!timeout1.HasValue)
                num = DefaultResponseTimeoutSeconds;
            else
                num = timeout1.GetValueOrDefault();
            task.Wait(num * 1000);
            // Reading Result blocks until the task completes and rethrows its failure wrapped in
            // an AggregateException.
            return task.Result;
        }

        internal void LoadAuthorization(byte[] bytes)
        {
            using var ms = new MemoryStream(bytes);
            // A JSON null yields no object and lands in the throw branch.
            if (System.Text.Json.JsonSerializer.Deserialize<AuthorizationInfo>(ms) is AuthorizationInfo authorization)
            {
                var grant = InitializeAuthorizationCodeGrant();
                grant.AccessTokenResponse = authorization.AccessTokenResponse;
                grant.Error = authorization.Error;
                grant.ErrorDescription = authorization.ErrorDescription;
                grant.ErrorUri = authorization.ErrorUri;
                grant.Received = authorization.Received;
                Authorization = grant;
            }
            else
            {
                throw new InvalidOperationException("The serialized object does not represent a valid AuthorizationInfo");
            }
        }

        /// <summary>
        /// Copies the five grant fields into a serializable object, then writes it as UTF-8 JSON
        /// bytes of the kind LoadAuthorization reads back.
        /// </summary>
        internal byte[] SaveAuthorization()
        {
            var toBeSerialized = new AlroVex.SI.Resources.Licensing.SIAuthorizationInfo
            {
                AccessTokenResponse = this.Authorization.AccessTokenResponse,
                Error = this.Authorization.Error,
                ErrorDescription = this.Authorization.ErrorDescription,
                ErrorUri = this.Authorization.ErrorUri,
                Received = this.Authorization.Received
            };

            using var ms = new MemoryStream();
            System.Text.Json.JsonSerializer.Serialize(ms, toBeSerialized);
            var serialized = ms.ToArray();

            return serialized;
        }
    }
}
