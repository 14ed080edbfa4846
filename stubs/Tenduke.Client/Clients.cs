// Stand-in for the sign-in and licensing service client's base clients and service APIs. The
// client is never signed in: IsAuthorized is false while no token is held, and every licence or
// user-info request fails with the "not signed in" error, as the service answers a caller without
// a token.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Tenduke.Client.Authorization;
using Tenduke.Client.Desktop.Config;
using Tenduke.Client.Desktop.Util;
using Tenduke.Client.EntApi.Authz;
using Tenduke.Client.UserInfo;

namespace Tenduke.Client
{
    /// <summary>
    /// A client of the service with its licence (authorization) and user-info APIs.
    /// </summary>
    public abstract class BaseClient<TAuthzConfig>
    {
        public AuthzApi AuthzApi { get; } = new AuthzApi();

        public UserInfoApi UserInfoApi { get; } = new UserInfoApi();

        /// <summary>
        /// The authorization the APIs send with their requests.
        /// </summary>
        protected abstract AuthorizationInfo CurrentAuthorization { get; }

        /// <summary>
        /// The access token the APIs send, or null while not signed in.
        /// </summary>
        public string AccessToken
        {
            get { return CurrentAuthorization?.AccessTokenResponse?.AccessToken; }
        }

        public bool IsAuthorized()
        {
            return CurrentAuthorization?.AccessTokenResponse != null;
        }
    }
}

namespace Tenduke.Client.WinBase
{
    /// <summary>
    /// A client on a Windows desktop: it identifies this computer to the service.
    /// </summary>
    public abstract class BaseWinClient<TAuthzConfig> : BaseClient<TAuthzConfig>
    {
        public ComputerIdentityConfig ComputerIdentityConfig { get; set; } = new ComputerIdentityConfig();

        /// <summary>
        /// This computer's identifier: the hash (per ComputerIdentityConfig) of the computer name.
        /// </summary>
        public string ComputerId
        {
            get
            {
                byte[] name = Encoding.UTF8.GetBytes(Environment.MachineName);
                byte[] hash = ComputerIdentityConfig.HashAlg == ComputerIdentity.HashAlg.SHA1 ? SHA1.HashData(name) : SHA256.HashData(name);
                return Convert.ToHexString(hash);
            }
        }
    }
}

namespace Tenduke.Client.Desktop.Config
{
    public class ComputerIdentityConfig
    {
        public ComputerIdentity.HashAlg HashAlg { get; set; } = ComputerIdentity.HashAlg.SHA256;
    }
}

namespace Tenduke.Client.Desktop.Util
{
    public static class ComputerIdentity
    {
        public enum HashAlg
        {
            SHA1,
            SHA256
        }
    }
}

namespace Tenduke.Client.EntApi.Authz
{
    public enum ResponseType
    {
        JWT
    }

    public enum ConsumptionMode
    {
        Checkout,
        Cache
    }

    /// <summary>
    /// Licence checkout and release. A request without a token is refused.
    /// </summary>
    public class AuthzApi
    {
        public Task<IList<AuthorizationDecision>> CheckOrConsumeAsync(IList<string> items, bool consume, ResponseType responseType, ConsumptionMode mode, IList<KeyValuePair<string, string>> parameters)
        {
            return Task.FromException<IList<AuthorizationDecision>>(NotSignedIn.Refuse());
        }

        public Task<AuthorizationDecision> ReleaseLicenseAsync(string tokenId, ResponseType responseType)
        {
            return Task.FromException<AuthorizationDecision>(NotSignedIn.Refuse());
        }
    }

    internal static class NotSignedIn
    {
        internal static Exception Refuse()
        {
            return new InvalidOperationException("The user is not signed in to the licensing service.");
        }
    }
}

namespace Tenduke.Client.UserInfo
{
    /// <summary>
    /// The signed-in user's profile.
    /// </summary>
    public class UserInfoData
    {
        public string Name { get; set; }

        public string Email { get; set; }
    }

    /// <summary>
    /// Reads the signed-in user's profile. A request without a token is refused.
    /// </summary>
    public class UserInfoApi
    {
        public Task<UserInfoData> GetUserInfoAsync()
        {
            return Task.FromException<UserInfoData>(Tenduke.Client.EntApi.Authz.NotSignedIn.Refuse());
        }
    }
}

namespace Tenduke.Client.Util
{
    /// <summary>
    /// The service's public key that signs its tokens.
    /// </summary>
    public class RSASigningKey
    {
        public RSASigningKey(RSACryptoServiceProvider rsaKey)
        {
            RSAKey = rsaKey;
        }

        public RSACryptoServiceProvider RSAKey { get; }
    }
}
