/*
 * Reads two JSON lists over HTTP: the invitations for the user held in ExtraText, and the store
 * packages offering at least a given quantity. Each method builds its endpoint from ServiceUrl4,
 * sends a GET request made by CreateRequest through SharedHttpClient and parses the body as a JSON
 * array. Errors are swallowed, so callers get an empty or partly filled list rather than an
 * exception. Each invitation entry costs a further GetInvitation call, while each package is
 * mapped locally by DeserializePackage.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using AlroVex.SI.Licensing;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

    internal abstract partial class aj : IDisposable
    {


        #region Group invitations

        /// <summary>
        /// Returns a list of all invitations sent to the current user.
        /// </summary>
        public async Task<List<OrganizationGroupInvitation>> GetAllInvitationsAsync()
        {
            // This empty list is returned when the user id is empty, the status is not a success,
            // or any exception occurs.
            List<OrganizationGroupInvitation> result = new List<OrganizationGroupInvitation>();

            try
            {

                // ExtraText is used as the user id here; when it is null or empty no request is
                // sent at all.
                string userid = ExtraText;

                if (!string.IsNullOrEmpty(userid))
                {

                    string endpoint = string.Format("{0}/api/idp/v1/users/{1}/organization-group-invitations", ServiceUrl4, userid);

                    HttpRequestMessage request = CreateRequest(endpoint, HttpMethod.Get, "GetAllInvitationsAsync");

                    using (HttpResponseMessage response = await SharedHttpClient.SendAsync(request))
                    {
                        if (response.IsSuccessStatusCode)
                        {
                            string content = await response.Content.ReadAsStringAsync();

                            JArray invitationIds = JsonConvert.DeserializeObject<JArray>(content);

                            foreach (JToken token in invitationIds)
                            {
                                string id = (string)token["id"];
                                // Entries without an id or a state are skipped too, and the state
                                // test ignores case, so "CREATED" is dropped while "accepted" is
                                // fetched.
                                string invitationState = (string)token["invitationState"];

                                OrganizationGroupInvitation invitation = null;

                                // filter out created and delivery requested ones
                                if (!string.IsNullOrEmpty(id) && !string.IsNullOrEmpty(invitationState) &&
                                    !invitationState.Equals("created", StringComparison.OrdinalIgnoreCase) &&
                                    !invitationState.Equals("deliveryRequested", StringComparison.OrdinalIgnoreCase))
                                {
                                    // One more request per kept entry, awaited one after another,
                                    // so five kept entries mean six requests in all; a null result
                                    // is simply left out.
                                    invitation = await GetInvitation(id);
                                }

                                if (invitation != null)
                                {
                                    result.Add(invitation);
                                }
                            }
                        }
                    }

                    // Invitations with a ValidFrom come first, newest first, and those without one
                    // go last: March, January and null sort as March, January, null.
                    result = result
                        .OrderByDescending(x => x.ValidFrom != null)
                        .ThenByDescending(x => x.ValidFrom)
                        .ToList();
                }
            }
            catch (Exception)
            {
                // Do nothing
            }

            return result;
        }
        #endregion

        public async Task<List<FloatingLicensedItemOption>> GetAvailablePackagesAsync(int minQuantity)
        {
            var result = new List<FloatingLicensedItemOption>();

            try
            {
                // The minimum is sent as a query value, so 5 gives "?minimumQuantity=5".
                string endpoint = string.Format("{0}/api/store/v2/packages?minimumQuantity={1}", ServiceUrl4, minQuantity);

                var request = CreateRequest(endpoint, HttpMethod.Get, "GetAvailablePackagesAsync");

                using (var response = await SharedHttpClient.SendAsync(request))
                {
                    if (response.IsSuccessStatusCode)
                    {
                        var content = await response.Content.ReadAsStringAsync();

                        var packages = JsonConvert.DeserializeObject<JArray>(content);
                        
                        // A body of "null" or "[]" leaves the list empty.
                        if(packages != null && packages.Count > 0)
                        {
                            foreach(var package in packages)
                            {
                                // If mapping throws, for example on a quantity that is not an
                                // integer, the loop stops and the packages added so far are
                                // returned.
                                var newItem = DeserializePackage(package);

                                result.Add(newItem);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // do nothing
            }

            return result;
        }

        /// <summary>
        /// A package of the licensing service's store as a licensed item option: its name, display
        /// name and the seats it offers.
        /// </summary>
        private static FloatingLicensedItemOption DeserializePackage(JToken package)
        {
            string name = (string)package["name"];
            string displayName = (string)package["displayName"];
            // A missing or JSON-null quantity becomes 0.
            int quantity = package["quantity"] != null && package["quantity"].Type != JTokenType.Null ? (int)package["quantity"] : 0;

            // A blank display name falls back to the name, so name "pro" with display name " "
            // shows "pro"; both seat totals get the same quantity.
            return new FloatingLicensedItemOption()
            {
                LicensedItemName = name ?? string.Empty,
                LicensedItemDisplayName = string.IsNullOrWhiteSpace(displayName) ? (name ?? string.Empty) : displayName,
                LicenseId = (string)package["id"] ?? string.Empty,
                SeatsTotal = quantity,
                MatchedSeatTotal = quantity
            };
        }
    }
