using System;
using Tenduke.Client.Authorization;

namespace AlroVex.SI.Resources.Licensing
{
    /// <summary>
    /// The floating-licence sign-in kept between runs: the token response or the error that ended
    /// the sign-in, and when it was received. It is stored as JSON and read back as an
    /// AuthorizationInfo.
    /// </summary>
    internal class SIAuthorizationInfo
    {
        public AccessTokenResponse AccessTokenResponse { get; set; }

        public string Error { get; set; }

        public string ErrorDescription { get; set; }

        public string ErrorUri { get; set; }

        public DateTime Received { get; set; }
    }
}
