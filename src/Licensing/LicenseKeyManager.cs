/*
 * Fetches organization group invitations from the identity service at ServiceUrl4, either one
 * invitation by id or the caller's own invitations. Both methods build the request with
 * CreateRequest, send it through SharedHttpClient and turn each JSON invitation into an object
 * with ParseOrganizationGroupInvitation. Every failure ends in a null result rather than an
 * exception.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using AlroVex.SI.Licensing;


internal abstract partial class aj : IDisposable {
    /// <summary>
    /// Returns null for every failure: CreateRequest giving null, a non-success status, a body that
    /// deserializes to null, or any thrown exception. Callers cannot tell these cases apart.
    /// </summary>
    private async Task<OrganizationGroupInvitation> GetInvitationByIdAsync(string organizationGroupInvitationId) {
        OrganizationGroupInvitation invitation = default;

        try {
            using HttpRequestMessage request = CreateRequest(
              $"{ServiceUrl4}/api/idp/v1/organization-group-invitations/{organizationGroupInvitationId}", HttpMethod.Get, "GetInvitationByIdAsync");

            if (request == null) {
                return null;
            }

            using HttpResponseMessage response = await SharedHttpClient.SendAsync(request);

            if (response.IsSuccessStatusCode) {
                string responseBody = await response.Content.ReadAsStringAsync();

                JObject responseObject = JsonConvert.DeserializeObject<JObject>(responseBody);

                if (responseObject != null) {
                    invitation = ParseOrganizationGroupInvitation(responseObject);
                } else {
                    invitation = null;
                }
            } else {
                string responseBodyData = await response.Content.ReadAsStringAsync();

                invitation = null;
            }
        } catch (Exception) {
            invitation = null;
        }

        return invitation;
    }

    /// <summary>
    /// Returns null on failure but an empty list when the response holds an empty array, so null
    /// and empty mean different things to callers.
    /// </summary>
    private async Task<List<OrganizationGroupInvitation>> GetMyInvitationsAsync() {
        List<OrganizationGroupInvitation> invitations = [];

        try {
            using HttpRequestMessage request = CreateRequest(
              $"{ServiceUrl4}/api/idp/v1/organization-group-invitations/mine", HttpMethod.Get, "GetMyInvitationsAsync");

            using HttpResponseMessage response = await SharedHttpClient.SendAsync(request);

            if (response.IsSuccessStatusCode) {
                string responseBody = await response.Content.ReadAsStringAsync();

                JObject responseObject = JsonConvert.DeserializeObject<JObject>(responseBody);

                if (responseObject != null) {
                    string responseBodyData = await response.Content.ReadAsStringAsync();

                    // If the property is missing, the cast yields null and the foreach throws; a
                    // value that is not an array makes the cast throw. Either way the catch
                    // returns null.
                    JArray invitationsArray = (JArray)responseObject["organizationGroupInvitations"];

                    foreach (JToken invitation in invitationsArray) {
                        invitations.Add(ParseOrganizationGroupInvitation(invitation));
                    }
                } else {
                    return null;
                }
            } else {
                return null;
            }
        } catch (Exception) {
            return null;
        }

        return invitations;
    }
}
