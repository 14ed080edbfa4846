/*
 * Sets up a licensing client's shared static state: connection numbers, timestamp formats, service
 * endpoints and one shared HTTP client. The service base address is first passed through
 * licence-server settings and stripped of trailing slashes. Each endpoint is then built from it,
 * so every path joins with a single slash. A helper reduces any string to an int through SHA-256.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using AlroVex.SI.Licensing;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;
using Tenduke.Client.UserInfo;
using Tenduke.Client.Util;


/// <summary>
/// Provides integration with Licencing Service.
/// </summary>
internal abstract partial class aj : IDisposable
{
	static aj()
	{
		ConnectionParameter1 = 10000;
		ConnectionParameter2 = 90;
		ConnectionParameter3 = 10000;
		ConnectionParameter4 = 600000;
		ConnectionParameter5 = 2;
		ConnectionParameter6 = 60;
		// Despite its name, the array holds ISO 8601 timestamp formats, either with a literal Z or
		// an offset, and with no, three or seven fraction digits.
		UrlFragments = new string[]
		{
			"yyyy-MM-dd'T'HH:mm:ss'Z'",
			"yyyy-MM-dd'T'HH:mm:ss.FFF'Z'",
			"yyyy-MM-dd'T'HH:mm:ss.FFFFFFF'Z'",
			"yyyy-MM-dd'T'HH:mm:ssK",
			"yyyy-MM-dd'T'HH:mm:ss.FFFK",
			"yyyy-MM-dd'T'HH:mm:ss.FFFFFFFK"
		};
		ServiceUrl1 = "11.0";
		ServiceUrl2 = "INTERSECTION - PLUS";
		ServiceUrl3 = "INTERSECTION - NETWORK";
		ServiceUrl4 = "https://licensing.example";
		// The application setting "LicenseServer" moves this service with the licence server's.
		ServiceUrl4 = LicenseServerSettings.OnServer(ServiceUrl4).TrimEnd('/');
		ServiceUrl5 = "YOUR_CLIENT_ID";
		ServiceUrl6 = string.Format("{0}/user/oauth20/authz", ServiceUrl4);
		ServiceUrl7 = string.Format("{0}/user/oauth20/token", ServiceUrl4);
		ServiceUrl8 = string.Format("{0}/user/info", ServiceUrl4);
		ServiceUrl9 = string.Format("{0}/api/entitlement/v1/users/me/available-licenses", ServiceUrl4);
		ServiceUrl10 = string.Empty;
		ServiceUrl11 = "client:alrovex";
		ServiceUrl12 = "openid profile email";
		ServiceUrl13 = string.Format("{0}/user/.well-known/jwks.json", ServiceUrl4);
		RequestTimeoutMilliseconds = 30000;
		// This runs after every field above is assigned, so CreateHttpClient sees their final
		// values.
		SharedHttpClient = CreateHttpClient();
		lastRequestTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		sessionGuid = null;
		instanceGuid = null;
	}

	#region Methods
	public static int a(string value)
	{
		int hash = default;
		using (SHA256 sha = SHA256.Create())
		{
			// Reads the first four bytes of the 32-byte digest in machine byte order, so equal
			// strings give equal ints on one platform; a null value throws.
			hash = BitConverter.ToInt32(sha.ComputeHash(Encoding.UTF8.GetBytes(value)), 0);
		}
		return hash;
	}

	#endregion

}
