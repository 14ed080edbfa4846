/*
 * Clears the license and re-selects the last entry of LicenseItems, and sends an HTTP request
 * authorized with the bearer token of the client held in LicenseState, returning the body text.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Tenduke.Client;
using Tenduke.Client.DefaultBrowser.Config;

    internal abstract partial class aj : IDisposable
    {
        public async Task SelectLastEntryAsync()
        {
            // The reset runs even when the list is empty, so an empty list leaves nothing
            // selected.
            ResetLicense();

            ax last = LicenseItems.LastOrDefault();

            if (last != null)
            {
                await SelectEntryAsync(last);
            }
        }

        public async Task<string> HttpRequest(Uri µuri, HttpMethod µhtm)
        {
            // The cast throws before any request is sent if LicenseState holds another type.
            BaseClient<IDefaultBrowserAuthorizationCodeGrantConfig> client = (BaseClient<IDefaultBrowserAuthorizationCodeGrantConfig>)LicenseState;

            string token = client.AccessToken;

            if (token == null)
            {
                throw new InvalidOperationException("Access Token must be specified");
            }

            using (var request = new HttpRequestMessage
            {
                RequestUri = µuri,
                Method = µhtm,
            })
            {
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
                // Asks caches neither to serve a stored copy without revalidating nor to keep this
                // response.
                request.Headers.CacheControl = new CacheControlHeaderValue { NoCache = true, NoStore = true };

                using (HttpResponseMessage response = await SharedHttpClient.SendAsync(request))
                {
                    // A non-success status throws here, so body text is returned only for success
                    // codes.
                    response.EnsureSuccessStatusCode();

                    string stringContent = await response.Content.ReadAsStringAsync();

                    return stringContent;
                }
            }
        }
    }
