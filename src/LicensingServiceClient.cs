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
internal abstract partial class LicensingServiceClient : IDisposable
{
	static LicensingServiceClient()
	{
		fap = 10000;
		faq = 90;
		far = 10000;
		fas = 600000;
		fat = 2;
		fau = 60;
		// Accepted timestamp layouts, from whole seconds to seven fractional digits, with either a
		// literal Z or an offset.
		fav = new string[]
		{
			"yyyy-MM-dd'T'HH:mm:ss'Z'",
			"yyyy-MM-dd'T'HH:mm:ss.FFF'Z'",
			"yyyy-MM-dd'T'HH:mm:ss.FFFFFFF'Z'",
			"yyyy-MM-dd'T'HH:mm:ssK",
			"yyyy-MM-dd'T'HH:mm:ss.FFFK",
			"yyyy-MM-dd'T'HH:mm:ss.FFFFFFFK"
		};
		faw = "11.0";
		fax = "INTERSECTION - PLUS";
		fay = "INTERSECTION - NETWORK";
		faz = "https://licensing.example";
		fba = "YOUR_CLIENT_ID";
		// Endpoint addresses are built from the base address, so changing it moves them all.
		fbb = string.Format("{0}/user/oauth20/authz", faz);
		fbc = string.Format("{0}/user/oauth20/token", faz);
		fbd = string.Format("{0}/user/info", faz);
		fbe = string.Format("{0}/api/entitlement/v1/users/me/available-licenses", faz);
		fbf = string.Empty;
		fbg = "client:alrovex";
		fbh = "openid profile email";
		fbi = string.Format("{0}/user/.well-known/jwks.json", faz);
		fbj = 30000;
		fbk = a4();
		// Unix epoch in UTC, for converting epoch seconds.
		fbl = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		fbm = null;
		fbn = null;
	}

	#region Methods
	/// <summary>
	/// Takes the first four bytes of the SHA-256 digest of the UTF-8 text as a little- or
	/// big-endian Int32 per platform order, so equal strings always give equal hashes across runs,
	/// unlike string.GetHashCode. A null value throws.
	/// </summary>
	public static int a(string value)
	{
		int hash = default;
		using (SHA256 sha = SHA256.Create())
		{
			hash = BitConverter.ToInt32(sha.ComputeHash(Encoding.UTF8.GetBytes(value)), 0);
		}
		return hash;
	}

	protected abstract void Browser();

	#endregion

}
