using System;
using System.Text;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace com.garravan.Client.WebService
{
    /// <summary>
    /// Base class for XML web service clients.
    /// </summary>
    public class XmlWebService
    {
        #region Instance variables.

        private String m_Url = String.Empty;
        /// <summary>
        /// Milliseconds; both the send and the body read may each wait this long, so a call can
        /// take up to twice this value.
        /// </summary>
        private Int32 m_Timeout = 10000;
        private Boolean m_AllowAutoRedirect = false;
        private IWebProxy m_Proxy;
        private ICredentials m_Credentials;
        private Boolean m_PreAuthenticate;
        protected Boolean m_UseDefaultCredentials;
        protected Boolean m_UseDefaultCredentialsSetExplicitly;

        #endregion

        #region Constructor.

        /// <summary>
        /// Default constructor.
        /// </summary>
        public XmlWebService()
        {

        }

        #endregion

        #region Properties.

        /// <summary>
        /// Gets or sets the URL of the web service being called.
        /// </summary>
        public String Url
        {
            get { return m_Url; }
            set { m_Url = value; }
        }

        /// <summary>
        /// Gets or sets whether or not to automatically redirect the request.
        /// </summary>
        public Boolean AllowAutoRedirect
        {
            get { return m_AllowAutoRedirect; }
            set { m_AllowAutoRedirect = value; }
        }

        /// <summary>
        /// Gets or sets the Internet proxy.
        /// </summary>
        public IWebProxy Proxy
        {
            get { return m_Proxy; }
            set { m_Proxy = value; }
        }

        /// <summary>
        /// Gets or sets the network credentials that are sent to the host and used to authenticate the request.
        /// </summary>
        public ICredentials Credentials
        {
            get { return m_Credentials; }
            set { m_Credentials = value; }
        }

        /// <summary>
        /// Gets or sets whether to pre-authenticate the request.
        /// </summary>
        public Boolean PreAuthenticate
        {
            get { return m_PreAuthenticate; }
            set { m_PreAuthenticate = value; }
        }

        /// <summary>
        /// Gets or sets the timeout.
        /// </summary>
        public Int32 Timeout
        {
            get { return m_Timeout; }
            set { m_Timeout = value; }
        }

        /// <summary>
        /// Gets or sets whether to use default credentials.
        /// </summary>
        public Boolean UseDefaultCredentials
        {
            get { return m_UseDefaultCredentials; }
            set
            {
                m_UseDefaultCredentials = value;
                // Records that the caller chose a value, so false set on purpose can be told apart
                // from false by default.
                m_UseDefaultCredentialsSetExplicitly = true;
            }
        }

        #endregion

        #region Method to asses if a URL is for a local file system.

        /// <summary>
        /// True only for a localhost host on port 1024 or above; the host test ignores case. Null
        /// or empty gives false.
        /// </summary>
        public Boolean IsLocalFileSystemWebService(String url)
        {
            if (String.IsNullOrEmpty(url))
                return false;

            // Throws UriFormatException for a relative or malformed URL instead of returning
            // false.
            Uri wsUri = new Uri(url);

            if (wsUri.Port >= 1024 && String.Compare(wsUri.Host, "localHost", StringComparison.OrdinalIgnoreCase) == 0)
                return true;

            return false;
        }

        #endregion

        #region Method to call the web service.

        internal virtual CallWebServiceResult CallWebService(String xml, String endpoint)
        {
            // Support sending credentials to the proxy, e.g. where the proxy uses Windows authentication.

            System.Net.WebProxy proxyConfig = null;
            String uriToCall;
            String responseBody = String.Empty;

            // Url should carry no trailing slash, since one is always inserted before the
            // endpoint.
            uriToCall = String.Format("{0}/{1}", Url, endpoint);

            // Configure proxy

            HttpClientHandler httpClientHandler = new HttpClientHandler();
            httpClientHandler.PreAuthenticate = PreAuthenticate;
            httpClientHandler.UseDefaultCredentials = UseDefaultCredentials;
            httpClientHandler.AllowAutoRedirect = AllowAutoRedirect;

            // The handler is only touched when a proxy or credentials are set; otherwise it keeps
            // its own proxy settings.
            if (Proxy != null || Credentials != null)
            {
                try
                {
                    if (Proxy != null)
                    {
                        proxyConfig = new WebProxy();

                        // Only use the proxy when it is not bypassed for the web service address
                        if (new System.Uri(uriToCall) != Proxy.GetProxy(new System.Uri(uriToCall)))
                        {
                            // GetProxy returns the same URI when the address is bypassed, so
                            // differing URIs mean a real proxy is in use.
                            proxyConfig.Address = Proxy.GetProxy(new System.Uri(uriToCall));
                            proxyConfig.BypassProxyOnLocal = false;
                            proxyConfig.UseDefaultCredentials = UseDefaultCredentials;

                            // Copy CredentialCache as WebProxy Credentials
                            if (Proxy.Credentials != null)
                            {
                                // Credentials held on the proxy win; the service credentials are
                                // used for the proxy only when it has none.
                                proxyConfig.Credentials = Proxy.Credentials;
                            }
                            else
                            {
                                proxyConfig.Credentials = Credentials;
                            }
                            httpClientHandler.Proxy = proxyConfig;
                        }
                    }

                    // Set whenever this block runs, even when no proxy was configured or it was
                    // bypassed.
                    httpClientHandler.DefaultProxyCredentials = Credentials;
                }
                catch (Exception ex)
                {
                    // Proxy setup failures are returned as a failed result rather than thrown.
                    return new CallWebServiceResult(false, ex);
                }
            }
            // Send request

            try
            {
                using (HttpClient httpClient = new HttpClient(httpClientHandler))
                {
                    // Post the XML string.
                    StringContent stringContent = new StringContent(String.Format("xml={0}", System.Net.WebUtility.UrlEncode(xml)), System.Text.Encoding.GetEncoding("iso-8859-1"), "application/x-www-form-urlencoded");

                    // Post request.
                    Task<HttpResponseMessage> httpResponseMessageTask = Task.Run(() =>  httpClient.PostAsync(new Uri(uriToCall), stringContent));
                    // Wait blocks the calling thread, so a call from the UI thread freezes it for
                    // up to Timeout.
                    if (!httpResponseMessageTask.Wait(Timeout))
                        throw new Exception("The connection timed out.");

                    HttpResponseMessage httpResponseMessage = httpResponseMessageTask.Result;

                    // Throws on non-2xx status, so the result reports failure with an empty body.
                    httpResponseMessage.EnsureSuccessStatusCode();

                    // Get response body.
                    Task<String> textTask = Task.Run(() => httpResponseMessage.Content.ReadAsStringAsync());
                    if (!textTask.Wait(Timeout))
                        throw new Exception("The connection timed out.");

                    responseBody = textTask.Result;
                }               

                return new CallWebServiceResult(true, null, responseBody);
            }
            catch (Exception ex)
            {
                // Every failure, including timeouts, lands here; responseBody is only non-empty if
                // the failure came after the body was read.
                return new CallWebServiceResult(false, ex, responseBody);
            }
        }

        #endregion
    }
}
