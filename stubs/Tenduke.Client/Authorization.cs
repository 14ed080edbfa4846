// Stand-in for the sign-in service client's authorization types. No sign-in ever completes, so
// no access token is ever held.
using System;

namespace Tenduke.Client.Authorization
{
    /// <summary>
    /// The token response of a completed sign-in.
    /// </summary>
    public class AccessTokenResponse
    {
        public string AccessToken { get; set; }

        /// <summary>
        /// The identity token that came with the access token.
        /// </summary>
        public IDToken IDTokenObject { get; set; }
    }

    /// <summary>
    /// The signed-in user's identity claims.
    /// </summary>
    public class IDToken
    {
        public string Subject { get; set; }

        public string Name { get; set; }

        public string GivenName { get; set; }

        public string FamilyName { get; set; }

        public string Email { get; set; }

        /// <summary>
        /// Expiry in seconds since 1970-01-01 UTC.
        /// </summary>
        public long Expiry { get; set; }
    }

    /// <summary>
    /// A stored authorization: the token response, or the error that ended the sign-in.
    /// </summary>
    public class AuthorizationInfo
    {
        public AccessTokenResponse AccessTokenResponse { get; set; }

        public string Error { get; set; }

        public string ErrorDescription { get; set; }

        public string ErrorUri { get; set; }

        public DateTime Received { get; set; }
    }

    /// <summary>
    /// The arguments of one authorization code grant request.
    /// </summary>
    public class AuthorizationCodeGrantArgs
    {
        public string CodeVerifier { get; private set; }

        /// <summary>
        /// The same arguments with a new random PKCE code verifier.
        /// </summary>
        public AuthorizationCodeGrantArgs WithNewCodeVerifier()
        {
            byte[] bytes = new byte[32];
            System.Security.Cryptography.RandomNumberGenerator.Fill(bytes);
            return new AuthorizationCodeGrantArgs { CodeVerifier = Convert.ToBase64String(bytes).TrimEnd('=').Replace('+', '-').Replace('/', '_') };
        }
    }
}
