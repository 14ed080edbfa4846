using System;
using System.Net;
using System.Net.Http;

using System.Windows.Forms;


namespace com.garravan.Client.Utils
{
	/// <summary>
	/// The HTTP connection information.
	/// </summary>
	public class InternetConnectionInformation
	{
		private bool _isConnected;
		private string _testUrl;
		private string _proxyHost;
		private int _testTimeout;
		private IWebProxy _proxy;
		private bool _proxyAuthenticationRequired;

		/// <summary>
		/// Initializes a new instance of the <see cref="Client.Utils.InternetConnectionInformation"/> class.
		/// </summary>
		public InternetConnectionInformation()
		{
			// Every constructor runs one blocking test request, so construction can take up to the
			// test timeout (10000 ms, ten seconds, by default) before it returns.
			_testUrl = "http://www.licensing-service.example";
			_proxyHost = "";
			_testTimeout = 10000;

			RunInitialTestRequest();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Client.Utils.InternetConnectionInformation"/> class.
		/// </summary>
		/// <param name="testUrl">Test URL.</param>
		public InternetConnectionInformation(string testUrl)
		{
			// The default is set first and then overwritten, so a null testUrl stays null and
			// makes the Uri built in RunTestRequest throw.
			_testUrl = "http://www.licensing-service.example";
			_proxyHost = "";
			_testTimeout = 10000;
			_testUrl = testUrl;

			RunInitialTestRequest();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Client.Utils.InternetConnectionInformation"/> class.
		/// </summary>
		/// <param name="testUrl">Test URL.</param>
		/// <param name="testTimeout">Test timeout.</param>
		public InternetConnectionInformation(string testUrl, int testTimeout)
		{
			_testUrl = "http://www.licensing-service.example";
			_proxyHost = "";
			_testTimeout = 10000;
			_testUrl = testUrl;
			_testTimeout = testTimeout;

			RunInitialTestRequest();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Client.Utils.InternetConnectionInformation"/> class.
		/// </summary>
		/// <param name="testUrl">Test URL.</param>
		/// <param name="testTimeout">Test timeout.</param>
		/// <param name="proxy">Proxy.</param>
		public InternetConnectionInformation(string testUrl, int testTimeout, IWebProxy proxy)
		{
			_testUrl = "http://www.licensing-service.example";
			_proxyHost = "";
			_testTimeout = 10000;
			_testUrl = testUrl;
			_testTimeout = testTimeout;
			_proxy = proxy;

			RunInitialTestRequest();
		}

		/// <summary>
		/// Gets a value indicating whether this <see cref="Client.Utils.InternetConnectionInformation"/> is connected.
		/// </summary>
		/// <value><c>true</c> if connected; otherwise, <c>false</c>.</value>
		public bool IsConnected
		{
			get
			{
				return _isConnected;
			}
		}

		/// <summary>
		/// Gets or sets the proxy.
		/// </summary>
		/// <value>The proxy.</value>
		public IWebProxy Proxy
		{
			get
			{
				return _proxy;
			}
			set
			{
				_proxy = value;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this <see cref="Client.Utils.InternetConnectionInformation"/> proxy required.
		/// </summary>
		/// <value><c>true</c> if proxy required; otherwise, <c>false</c>.</value>
		public bool ProxyRequired
		{
			get
			{
				// A 407 seen by any earlier test counts as needing a proxy, even when no proxy
				// object has been set.
				if (ProxyAuthenticationRequired)
					return true;

				if (_proxy != null)
				{
					// _proxyHost is only ever set to an empty string here, so with no 407 recorded
					// this returns false even when a proxy is set.
					if (!string.IsNullOrEmpty(_proxyHost))
						return true;

					return false;
				}

				return false;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this
		/// <see cref="Client.Utils.InternetConnectionInformation"/> proxy authentication required.
		/// </summary>
		/// <value><c>true</c> if proxy authentication required; otherwise, <c>false</c>.</value>
		public bool ProxyAuthenticationRequired
		{
			get
			{
				return _proxyAuthenticationRequired;
			}
		}

		private void RunInitialTestRequest()
		{
			RunTestRequest();
		}

		/// <summary>
		/// Runs the test request.
		/// </summary>
		/// <returns><c>true</c>, if internet access is available, <c>false</c> otherwise.</returns>
		public bool RunTestRequest()
		{
			// A new handler is built for each test, so a change to Proxy takes effect on the next
			// call without rebuilding this object.
			HttpClientHandler handler = new HttpClientHandler();
			handler.PreAuthenticate = true;
			handler.UseProxy = true;
			bool connected = false;

			WebProxy webproxy = null;
			if (_proxy != null)
			{
				handler.DefaultProxyCredentials = _proxy.Credentials;
				// GetProxy returns the target URI itself when the request should bypass the proxy;
				// only in the other case is an explicit proxy installed.
				if (new Uri(_testUrl) != _proxy.GetProxy(new Uri(_testUrl)))
				{
					// Create a custom WebProxy class.
					webproxy = new WebProxy();
					webproxy.Address = _proxy.GetProxy(new Uri(_testUrl));
					// The test must go through the proxy even for local addresses so that the
					// result reflects the proxy path.
					webproxy.BypassProxyOnLocal = false;
					webproxy.Credentials = _proxy.Credentials;
					handler.Proxy = webproxy;
				}
			}

			using (HttpClient client = new HttpClient(handler))
			{
				HttpResponseMessage response = null;
				client.Timeout = TimeSpan.FromMilliseconds(_testTimeout);
				try
				{
					// Blocking on .Result wraps failures, timeouts included, in
					// AggregateException; the catch below takes every exception alike.
					response = client.GetAsync(_testUrl).Result;

					response.EnsureSuccessStatusCode();
					connected = true;
				}
				catch (Exception)
				{
					// response is null when the request itself failed, for example on a timeout or
					// a DNS error; only a received 407 sets the flag.
					if (null != response)
					{
						// If proxy authentication is needed (407), remember it.
						if (HttpStatusCode.ProxyAuthenticationRequired == response.StatusCode)
							_proxyAuthenticationRequired = true;
					}
				}
			}

			// Stored so that IsConnected reflects the most recent test, not only the test run at
			// construction.
			_isConnected = connected;
			return connected;
		}
	}
}
