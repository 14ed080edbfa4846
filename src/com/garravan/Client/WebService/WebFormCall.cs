/*
 * Sends one HTTP GET or POST to a form address and keeps the outcome on the instance: the status
 * code, the body text, the last exception and a proxy-authentication flag. CallWebForm hands the
 * stored url to CallUrl. CallUrl builds a fresh handler and HttpClient for each call, blocks on
 * the request and passes a successful reply to ReadResponse. For POST, EncodeValues joins the
 * entries in PostValues into a url-encoded body. A failing https address may be retried once over
 * http unless RequireSsl is set. Settings such as Proxy, Timeout and ContentEncoding are read only
 * while a call runs, so they must be set before it.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;


namespace com.garravan.Client.WebService
{
    /// <summary>
    /// 	Defines a base class for calling web forms.
    /// </summary>
    public abstract class WebFormCall
    {
        // ===================
        //  PRIVATE VARIABLES
        // ===================
        private string url;
        private Encoding contentEncoding;
        private string contentType;
        private Exception lastException;
        private WebFormCallHttpMethod method;
        private NameValueCollection postValues;
        private IWebProxy proxy;
        private bool proxyAuthenticationRequired;
        private bool requireSsl;
        /// <summary>
        /// Stays 0 until a reply arrives; ReadResponse then stores the numeric HTTP status, such as
        /// 404.
        /// </summary>
        private int statusCode;
        private string response;
        private int timeout;


		// ================
		//  CONSTRUCTORS
		// ================
		/// <summary>
		/// 	Creates a new object instance for calling web forms.
		/// </summary>
		/// <param name="url">
		/// 	The url of the form you are calling.
		/// </param>
		/// <param name="method">
		/// 	Indicates the HTTP Method to use when calling the web form.
		/// </param>
		public WebFormCall(string url, WebFormCallHttpMethod method)
		{
			// Defaults are UTF-8 for both the posted body and reading the reply, an empty Response
			// so callers never see null before a call, and a 30000 ms (30 second) timeout.
			this.contentEncoding = Encoding.UTF8;
			this.contentType = "application/x-www-form-urlencoded";
			this.postValues = new NameValueCollection();
			this.response = "";
			this.timeout = 30000;
			this.url = url;
			this.method = method;
		}


		/// <summary>
		/// 	Gets or sets the url of the web form.
		/// </summary>
		internal string Url
		{
			get
			{
				return this.url;
			}
			set
			{
				this.url = value;
			}
		}

		/// <summary>
		/// 	Gets the WebForm Http Method type.  Also referred to Get or Post.
		/// </summary>
		internal WebFormCallHttpMethod Method
		{
			get
			{
				return this.method;
			}
		}

		/// <summary>
		/// 	Gets a collection of name - value pairs to post to the webform when Method = POST.
		/// </summary>
		internal NameValueCollection PostValues
		{
			get
			{
				return this.postValues;
			}
		}

		/// <summary>
		/// 	Gets the post data encoded into a string.
		/// </summary>
		internal string UrlEncodedPostData
		{
			get
			{
				return this.EncodeValues(this.PostValues);
			}
		}

		/// <summary>
		/// 	Gets or sets the content encoding.  Default is Utf8.
		/// </summary>
		public virtual Encoding ContentEncoding
		{
			get
			{
				return this.contentEncoding;
			}
			set
			{
				this.contentEncoding = value;
			}
		}

		/// <summary>
		/// 	Gets or sets the content type.  Default is "application/x-www-form-urlencoded".
		/// </summary>
		public virtual string ContentType
		{
			get
			{
				return this.contentType;
			}
			set
			{
				this.contentType = value;
			}
		}

		/// <summary>
		/// 	Gets the last exception resulting from the web form call.
		/// </summary>
		public virtual Exception LastException
		{
			get
			{
				return this.lastException;
			}
			set
			{
				this.lastException = value;
			}
		}

		/// <summary>
		/// 	Gets or sets the proxy to use when calling the web form.
		/// </summary>
		public virtual IWebProxy Proxy
		{
			get
			{
				return this.proxy;
			}
			set
			{
				this.proxy = value;
			}
		}

		/// <summary>
		/// 	Determines if proxy authentication failed.  The Proxy object's credentials were not valid for the proxy.
		/// </summary>
		public virtual bool ProxyAuthenticationRequired
		{
			get
			{
				return this.proxyAuthenticationRequired;
			}
			set
			{
				this.proxyAuthenticationRequired = value;
			}
		}

		/// <summary>
		/// 	Gets the response from the web form call.
		/// </summary>
		public virtual string Response
		{
			get
			{
				return this.response;
			}
			set
			{
				this.response = value;
			}
		}

		/// <summary>
		/// 	Determines if the call requires SSL.  When set to false, a failure will be retried using http (non-SSL).
		/// </summary>
		public virtual bool RequireSsl
		{
			get
			{
				return this.requireSsl;
			}
			set
			{
				this.requireSsl = value;
			}
		}

		/// <summary>
		/// 	Gets the status code returned from the web form call.  If the web form was not called, this will equal 0.
		/// </summary>
		public virtual int StatusCode
		{
			get
			{
				return this.statusCode;
			}
			set
			{
				this.statusCode = value;
			}
		}

		/// <summary>
		/// 	Gets or sets the timeout in milliseconds.
		/// </summary>
		public virtual int Timeout
		{
			get
			{
				return this.timeout;
			}
			set
			{
				this.timeout = value;
			}
		}



		// ===================
		//  PRIVATE FUNCTIONS
		// ===================
		private string EncodeValues(NameValueCollection values)
		{
			// Builds "name=value" pairs joined by "&", and only the values are escaped. For keys a
			// and b with values "x y" and "1" the result is "a=x%20y&b=1". A key added twice
			// yields its values joined by a comma, so "1" and "2" become "k=1%2C2".
			StringBuilder builder = new System.Text.StringBuilder();

			// Loop through collection of name-value pairs.
			foreach (string key in values.Keys)
			{
				// Separate the encoded name-value pairs with an ampersand
				if (builder.Length > 0)
				{
					builder.Append("&");
				}

				builder.Append(key + "=");
				builder.Append(Uri.EscapeDataString(values[key]));
			}

			return builder.ToString();
		}
		/// <summary>
		/// Records the status code and reads the whole body as text decoded with ContentEncoding
		/// rather than any charset the server declares. A null reply leaves StatusCode and Response
		/// unchanged, which happens when the failure branch is reached before any reply existed.
		/// </summary>
		private void ReadResponse(HttpResponseMessage httpResponse)
		{
			StreamReader reader = null;
			if (httpResponse == null)
			{
				return;
			}
			else
			{
				this.StatusCode = (int)httpResponse.StatusCode;
				// The .Result blocks the calling thread until the content stream is available.
				reader = new StreamReader(httpResponse.Content.ReadAsStreamAsync().Result, this.ContentEncoding);
			}

			try
			{
				this.Response = reader.ReadToEnd();
			}
			finally
			{
				if (reader != null)
					reader.Dispose();
			}
		}
		/// <summary>
		/// Entry that permits the http fallback; the retry passes false to the overload below so
		/// the fallback happens at most once.
		/// </summary>
		private bool CallUrl(string address)
		{
			return this.CallUrl(address, true);
		}
		private bool CallUrl(string address, bool allowRetry)
		{
			bool success = true;
			HttpClient client;
			HttpResponseMessage httpResponse = null;
			// A new handler and client per call means proxy and timeout changes take effect on the
			// next call; disposing the client in the finally below also disposes this handler.
			HttpClientHandler handler = new HttpClientHandler();

			handler.PreAuthenticate = true;
			handler.UseProxy = true;

			try
			{
				if (this.proxy != null)
				{
					// GetProxy returns the target address itself when the proxy is bypassed, so an
					// explicit WebProxy is built only when a distinct proxy address comes back;
					// the credentials are passed either way.
					if (new System.Uri(address) != this.proxy.GetProxy(new System.Uri(address)))
					{
						handler.Proxy = new WebProxy
																{
																	Address = this.proxy.GetProxy(new System.Uri(address)),
																	BypassProxyOnLocal = false,
																	Credentials = this.proxy.Credentials
																};
					}
					handler.DefaultProxyCredentials = this.proxy.Credentials;
				}

				client = new HttpClient(handler);

				try
				{
					client.Timeout = System.TimeSpan.FromMilliseconds(this.Timeout);

					try
					{
						if (this.Method == WebFormCallHttpMethod.Post)
						{
							httpResponse = client.PostAsync(address, new StringContent(this.UrlEncodedPostData, this.ContentEncoding, "application/x-www-form-urlencoded")).Result;
						}
						else
						{
							httpResponse = client.GetAsync(address).Result;
						}

						// Throws HttpRequestException for any status outside 200 to 299, so only
						// successful replies reach the ReadResponse call below.
						httpResponse.EnsureSuccessStatusCode();

						this.ReadResponse(httpResponse);

						success = true;
					}
					catch (HttpRequestException requestException)
					{
						// A 407 reply sets the flag without recording LastException, so callers
						// must check ProxyAuthenticationRequired as well.
						if (((httpResponse != null) && httpResponse.StatusCode == HttpStatusCode.ProxyAuthenticationRequired))
						{
							this.ProxyAuthenticationRequired = true;
							success = false;
						}
						else if (allowRetry && !this.RequireSsl && address.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
						{
							address = "http://" + address.Substring(8);
							success = this.CallUrl(address, false);
						}
						else
						{
							success = false;
							this.LastException = requestException;
							// Keeps the error reply's status code and body, such as a 500 page,
							// for the caller.
							this.ReadResponse(httpResponse);
						}
					}
				}
				finally
				{
					if (client != null)
						client.Dispose();
				}
			}
			catch (Exception exception)
			{
				// Any other failure lands here and ends the call with false, including a malformed
				// address rejected by the Uri constructor or an error raised while waiting on
				// .Result.
				this.LastException = exception;
				success = false;
			}

			return success;
		}


		// ==================
		//  PUBLIC FUNCTIONS
		// ==================
		/// <summary>
		/// 	Calls the web form.
		/// </summary>
		/// <returns>
		/// 	Returns True if the call is sucessful or False if the call fails.  If the call fails, check the LastException.
		/// </returns>
		public virtual bool CallWebForm()
		{
			// Always starts with retry allowed; LastException and ProxyAuthenticationRequired from
			// an earlier call are not cleared first.
			return this.CallUrl(this.Url);
		}
    }
}
