/*
 * Fetches the current user's organization group invitations over HTTP and keeps only those not yet
 * accepted, declined or revoked. GetPendingInvitationsAsync builds typed invitations, adds each
 * one's organization name and sorts them, swallowing every error.
 * GetUpdatedPendingInvitationsAsync returns the raw JSON array from InvitationsRestEndPoint
 * instead, and passes a failure on to the caller.
 */
using Newtonsoft.Json.Linq;
using AlroVex.SI.Licensing;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls.Primitives;

    partial class aj
    {
        #region "Get pending organization group invitations"

        /// <summary>
        /// Never throws and never returns null: any failure (no email, no request, non-success
        /// status, bad JSON) yields the list built so ConnectionParameter3, often empty.
        /// </summary>
        private async Task<List<AlroVex.SI.Licensing.OrganizationGroupInvitation>> GetPendingInvitationsAsync()
        {
            List<AlroVex.SI.Licensing.OrganizationGroupInvitation> invitationList = new List<AlroVex.SI.Licensing.OrganizationGroupInvitation>();

            try
            {
                string userEmail = DetailText;

                if (string.IsNullOrEmpty(userEmail))
                {
                    return invitationList;
                }

                // The email from DetailText is the path segment, so the result is specific to the
                // current user.
                string invitationsURL = string.Format("{0}/api/idp/v1/users/{1}/organization-group-invitations", ServiceUrl4, userEmail);

                using (HttpRequestMessage request = CreateRequest(invitationsURL, HttpMethod.Get, "GetPendingInvitationsAsync"))
                {
                    // A null request from CreateRequest counts as a failure and gives back the
                    // empty list.
                    if (request == null)
                    {
                        return invitationList;
                    }

                    using (HttpResponseMessage response = await SharedHttpClient.SendAsync(request))
                    {
                        if (!response.IsSuccessStatusCode)
                        {
                            await response.Content.ReadAsStringAsync();
                            return invitationList;
                        }

                        // A body that is a JSON object rather than an array throws here; the catch
                        // below then returns the still-empty list.
                        Newtonsoft.Json.Linq.JArray invitationArray = Newtonsoft.Json.JsonConvert.DeserializeObject<Newtonsoft.Json.Linq.JArray>(await response.Content.ReadAsStringAsync());

                        if (invitationArray != null)
                        {
                            foreach (JToken returnObj in invitationArray)
                            {
                                // A missing invitationState yields null and counts as pending, as
                                // does any state other than the three checked below.
                                string invitationState = (string)returnObj["invitationState"];

                                // Only invitations which are still pending are of interest
                                if (!string.IsNullOrEmpty(invitationState)
                                    && (invitationState.Equals("accepted", StringComparison.OrdinalIgnoreCase)
                                        || invitationState.Equals("declined", StringComparison.OrdinalIgnoreCase)
                                        || invitationState.Equals("revoked", StringComparison.OrdinalIgnoreCase)))
                                {
                                    continue;
                                }

                                AlroVex.SI.Licensing.OrganizationGroupInvitation invitation = ParseOrganizationGroupInvitation(returnObj);

                                // Organization names are fetched one invitation at a time; if this
                                // throws, the catch returns the invitations added so far,
                                // unsorted.
                                await AddOrganizationName(invitation);

                                invitationList.Add(invitation);
                            }

                            // Descending order on a bool puts persistent invitations first, then
                            // the newest CreatedAt within each group; a non-persistent invitation
                            // sorts after every persistent one, however new it is.
                            invitationList = invitationList
                                .OrderByDescending(i => i.IsPersistent)
                                .ThenByDescending(i => i.CreatedAt)
                                .ToList();
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            return invitationList;
        }

        private async Task<JArray> GetUpdatedPendingInvitationsAsync()
        {
            // Get JSON-based information for the invitations
            HashSet<string> invitationURLs = new HashSet<string>
            {
                InvitationsRestEndPoint
            };

            Newtonsoft.Json.Linq.JToken licenseResponse;
            Newtonsoft.Json.Linq.JArray returnResult;

            Exception ex = null;

            // The first URL yielding a non-empty array wins; a blank URL, an empty array or an
            // exception moves on to the next.
            foreach (string invitations in invitationURLs)
            {
                if (string.IsNullOrWhiteSpace(invitations))
                {
                    continue;
                }

                try
                {
                    System.Uri uri = new System.Uri(invitations);

                    string responseContent = await this.HttpRequest(uri, HttpMethod.Get);

                    licenseResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<Newtonsoft.Json.Linq.JToken>(responseContent);

                    returnResult = FindLicenseArray(licenseResponse);

                    // An empty array is not returned here, so the method falls through to the
                    // final empty JArray unless an error was recorded.
                    if (returnResult != null && returnResult.Count > 0)
                    {
                        return returnResult;
                    }
                }
                catch (Exception e)
                {
                    ex = e;
                }
            }

            // If any URL failed and none produced a non-empty array, the last exception reaches
            // the caller.
            if (ex != null) throw ex;

            // Reached only when no attempt threw and none found a non-empty array.
            return new Newtonsoft.Json.Linq.JArray();
        }

        #endregion

    }

