using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Tenduke.Client.EntApi.Authz;
using Tenduke.Client.UserInfo;
using Tenduke.Client.Util;

/// <summary>
/// The members of the floating licence session that the other pieces call and no piece holds.
/// </summary>
internal abstract partial class aj : IDisposable
{
    /// <summary>
    /// Checks out (or, offline, caches) the licensed items for this session and records one
    /// decision per item; the work is the state machine py.
    /// </summary>
    private Task n()
    {
        py stateMachine = default(py);
        stateMachine.b = AsyncTaskMethodBuilder.Create();
        stateMachine.c = this;
        stateMachine.a = -1;
        stateMachine.b.Start(ref stateMachine);
        return stateMachine.b.Task;
    }

    [StructLayout(LayoutKind.Auto)]
    private partial struct py
    {
        public int a;

        public AsyncTaskMethodBuilder b;

        public aj c;

        private TaskAwaiter<IList<AuthorizationDecision>> fel;
    }

    /// <summary>
    /// Reads the service's token signing key from its published key set (ServiceUrl13).
    /// </summary>
    private sealed class oi
    {
        public static readonly oi fcu = new oi();

        internal RSASigningKey fct()
        {
            JObject keySet = JObject.Parse(SharedHttpClient.GetStringAsync(ServiceUrl13).GetAwaiter().GetResult());
            JToken key = keySet["keys"]?.First;
            if (key == null)
            {
                throw new InvalidOperationException("The sign-in service published no signing key.");
            }

            RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
            rsa.ImportParameters(new RSAParameters { Modulus = FromBase64Url((string)key["n"]), Exponent = FromBase64Url((string)key["e"]) });
            return new RSASigningKey(rsa);
        }

        private static byte[] FromBase64Url(string value)
        {
            string base64 = value.Replace('-', '+').Replace('_', '/');
            return Convert.FromBase64String(base64.PadRight(base64.Length + (4 - base64.Length % 4) % 4, '='));
        }
    }

    /// <summary>
    /// Reads the signed-in user's profile.
    /// </summary>
    private sealed class oy
    {
        public UserInfoApi fdl;

        internal Task<UserInfoData> b()
        {
            return fdl.GetUserInfoAsync();
        }
    }

    /// <summary>
    /// The identity provider's organization group invitations.
    /// </summary>
    private static string InvitationsRestEndPoint
    {
        get { return string.Format("{0}/api/idp/v1/organization-group-invitations", ServiceUrl4); }
    }

    /// <summary>
    /// The identity provider's organizations.
    /// </summary>
    private static string OrganizationsRestEndPoint
    {
        get { return string.Format("{0}/api/idp/v1/organizations", ServiceUrl4); }
    }

    /// <summary>
    /// The organization whose member invitations are read and answered. Nothing in this source
    /// selects one, so it stays unset.
    /// </summary>
    private (string Id, string Name) SelectedOrganization { get; set; }

    /// <summary>
    /// A request to the licensing service signed with the session's access token (see
    /// ApplyRequestSettings); null while no token is held. The caller's name says which call
    /// made it.
    /// </summary>
    private HttpRequestMessage CreateRequest(string url, HttpMethod method, string callerName)
    {
        return ApplyRequestSettings(url, method);
    }

    /// <summary>
    /// The request body for the identity provider: the given JSON (single or double quoted) as
    /// compact JSON.
    /// </summary>
    private static string MakeJSONLicInfo(string details)
    {
        return JObject.Parse(details).ToString(Newtonsoft.Json.Formatting.None);
    }

    /// <summary>
    /// Applies a licence decision to the session: the items it grants give the licence's category,
    /// watermark and network site limit; the session is valid only while the decision grants the
    /// item and the granted items entitle the program.
    /// </summary>
    private Task SelectEntryAsync(ax entry)
    {
        siResult result = b(GetLicensekeysFromResponse(entry, entry.a()?.ResponseObject as JObject));
        a(result);
        siEvaluatedLicenseType evaluated = au.a(result);
        if (evaluated.LicenseCategory.HasValue)
        {
            LicenseCategory = evaluated.LicenseCategory.Value;
        }
        if (evaluated.WatermarkOption.HasValue)
        {
            WatermarkOption = evaluated.WatermarkOption.Value;
        }
        if (evaluated.MaxNetworkSites.HasValue)
        {
            b(evaluated.MaxNetworkSites.Value);
        }
        RequestedLicenseType = LicenseType;
        b(entry.b() && result.IsEntitled);
        return Task.CompletedTask;
    }
}
