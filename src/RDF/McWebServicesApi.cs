using System;
using System.Linq;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using AlroVex.SI.Licensing;
using Tenduke.Client;
using Tenduke.Client.DefaultBrowser;
using Tenduke.Client.DefaultBrowser.Config;


        /// <summary>
        /// Base class for the licensing web services API.
        /// </summary>
        internal abstract partial class aj : IDisposable {

            /// <summary>
            /// Gets floating licensed items visible to the currently authenticated user.
            /// </summary>
            /// <returns>Floating licensed items visible to the currently authenticated user.</returns>
            public async Task<List<FloatingLicensedItemOption>> GetFloatingLicensedItemOptionsAsync() {
                Authorize();

                // Authorize can return without authorizing, so this check stops the licence tree
                // from being requested without credentials.
                if (!LicenseState.IsAuthorized()) {
                    throw new Exception("Could not authorize with the licensing service.");
                }

                var jsonArray = await GetMyLicenseTreeAsync();
                var groupedResults = new List<FloatingLicensedItemOption>();
                // A null or empty licence tree gives an empty list rather than an error.
                if (jsonArray == null || jsonArray.Count == 0) {
                    return groupedResults;
                }

                var results = new List<FloatingLicensedItemOption>();

                foreach (var node in jsonArray) {
                    if (!IsFloatingLicense(node)) {
                        continue;
                    }

                    string name = (string)node["licensedItem"]?["name"];
                    string displayName = (string)node["licensedItem"]?["displayName"];
                    string ownerName = (string)node["owner"]?["name"];
                    string ownerType = (string)node["owner"]?["objectType"];
                    string entitlementId = (string)node["entitlementId"];
                    string licenseId = (string)node["id"];
                    // A missing seat count counts as zero, so it adds nothing to the sums.
                    int seatsTotal = node["seatsTotal"] != null ? (int)node["seatsTotal"] : 0;
                    int seatsTaken = node["seatsTaken"] != null ? (int)node["seatsTaken"] : 0;

                    // A licence with no name falls back to its display name. It is dropped only
                    // when both are blank, because the name is the grouping key.
                    if (string.IsNullOrWhiteSpace(name)) {
                        name = displayName;
                    }

                    if (string.IsNullOrWhiteSpace(name)) {
                        continue;
                    }

                    results.Add(new FloatingLicensedItemOption() {
                        LicensedItemName = name.Trim(),
                        LicensedItemDisplayName = string.IsNullOrWhiteSpace(displayName) ? name.Trim() : displayName.Trim(),
                        OwnerName = string.IsNullOrWhiteSpace(ownerName) ? "Personal" : ownerName.Trim(),
                        OwnerType = string.IsNullOrWhiteSpace(ownerType) ? "User" : ownerType.Trim(),
                        EntitlementId = entitlementId ?? string.Empty,
                        LicenseId = licenseId ?? string.Empty,
                        ExpirationDateUtc = g(node),
                        SeatsTotal = seatsTotal,
                        SeatsTaken = seatsTaken
                    });
                }

                // Organisation ids are gathered per key across every floating node, ignoring case,
                // so duplicate nodes add each id once.
                var organizationIdsByKey = new Dictionary<string, HashSet<string>>(StringComparer.OrdinalIgnoreCase);

                foreach (var node in jsonArray) {
                    if (!IsFloatingLicense(node)) {
                        continue;
                    }

                    // Nodes with no usable key or no owner ids add nothing to the organisation
                    // map.
                    var key = k(node);
                    if (string.IsNullOrWhiteSpace(key)) {
                        continue;
                    }

                    var ownerId = GetExistingOwnerId(node);
                    if (ownerId.Count == 0) {
                        continue;
                    }

                    if (!organizationIdsByKey.TryGetValue(key, out var ids)) {
                        ids = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                        organizationIdsByKey[key] = ids;
                    }

                    foreach (var id in ownerId) {
                        ids.Add(id);
                    }
                }

                foreach (var option in results) {
                    var key = c(option.EntitlementId, option.LicenseId);
                    if (string.IsNullOrWhiteSpace(key)) {
                        continue;
                    }

                    if (!organizationIdsByKey.TryGetValue(key, out var ids)) {
                        continue;
                    }

                    // A licence's type is inferred from every organisation linked to it. An option
                    // with no linked organisations, or with no type the profile can settle on,
                    // keeps its default type.
                    var profile = OrganizationLicenseProfile.Create(DescribeOrganizations(ids));
                    if (!profile.GetLicenseType().HasValue) {
                        continue;
                    }

                    option.InferredLicenseType = profile.GetLicenseType().Value;
                }

                // Only the first option of each item name survives, keeping its own owner, expiry
                // and inferred type, while the matched seat counts cover the whole group. Two
                // entries of the same item with 5 and 3 seats, 2 and 1 taken, give one option with
                // 8 total and 3 taken.
                foreach (var group in results.GroupBy(option => option.LicensedItemName, StringComparer.OrdinalIgnoreCase)) {
                    var first = group.First();
                    first.MatchedSeatTotal = group.Sum(opt => opt.SeatsTotal);
                    first.MatchedSeatTaken = group.Sum(opt => opt.SeatsTaken);
                    groupedResults.Add(first);
                }

                // Owner type is sorted first, then owner name, both ignoring case. The defaults
                // "User" and "Personal" sort in with the rest.
                return groupedResults
                    .OrderBy(option => option.OwnerType, StringComparer.OrdinalIgnoreCase)
                    .ThenBy(option => option.OwnerName, StringComparer.OrdinalIgnoreCase)
                    .ToList();

            }

            /// <summary>
            /// Signs in when the session holds no authorization: the stored authorization is
            /// loaded first and, failing that, the sign-in dialog is shown. The user may close it
            /// without signing in.
            /// </summary>
            private void Authorize() {
                if (LicenseState.IsAuthorized()) {
                    return;
                }

                Activate();
                if (!LicenseState.IsAuthorized()) {
                    b();
                    if (LicenseState.IsAuthorized()) {
                        GenerateUsername();
                    }
                }
            }

            /// <summary>
            /// The licences available to the signed-in user, as the licensing service lists them
            /// (the licence array of its reply); null when the reply holds none.
            /// </summary>
            private async Task<JArray> GetMyLicenseTreeAsync() {
                string content = await HttpRequest(new Uri(ServiceUrl9), HttpMethod.Get);
                if (string.IsNullOrWhiteSpace(content)) {
                    return null;
                }

                return FindLicenseArray(JToken.Parse(content));
            }

            /// <summary>
            /// A floating licence is one whose seats are counted: it gives a seat total or holds
            /// seat count credits.
            /// </summary>
            private static bool IsFloatingLicense(JToken node) {
                if (node == null || node.Type != JTokenType.Object) {
                    return false;
                }

                if (node["seatsTotal"] != null && node["seatsTotal"].Type != JTokenType.Null) {
                    return true;
                }

                JArray seatCredits = node["seatCountCredits"] as JArray;
                return seatCredits != null && seatCredits.Count > 0;
            }

            /// <summary>
            /// The ids of the organisations that own the licence; a licence owned by a user gives
            /// none.
            /// </summary>
            private static List<string> GetExistingOwnerId(JToken node) {
                var ids = new List<string>();
                JToken owner = node?["owner"];
                if (owner == null || owner.Type != JTokenType.Object) {
                    return ids;
                }

                string ownerId = (string)owner["id"];
                string ownerType = (string)owner["objectType"];
                if (!string.IsNullOrWhiteSpace(ownerId) && !string.Equals(ownerType, "User", StringComparison.OrdinalIgnoreCase)) {
                    ids.Add(ownerId.Trim());
                }

                return ids;
            }

            /// <summary>
            /// The names and descriptions of the organisations, as the identity provider holds
            /// them. An organisation that cannot be read adds nothing.
            /// </summary>
            private List<string> DescribeOrganizations(IEnumerable<string> organizationIds) {
                var descriptions = new List<string>();
                foreach (var organizationId in organizationIds) {
                    try {
                        // Run off the calling thread, so waiting here cannot block the
                        // continuation of the request on the user-interface thread.
                        string content = Task.Run(() => HttpRequest(new Uri(string.Format("{0}/{1}", OrganizationsRestEndPoint, Uri.EscapeDataString(organizationId))), HttpMethod.Get)).GetAwaiter().GetResult();
                        JObject organization = JObject.Parse(content);
                        foreach (var field in new[] { "name", "description" }) {
                            string text = (string)organization[field];
                            if (!string.IsNullOrWhiteSpace(text)) {
                                descriptions.Add(text.Trim());
                            }
                        }
                    } catch (Exception) {
                    }
                }

                return descriptions;
            }
        }

        /// <summary>
        /// The licence type that the organisations linked to a licence name: PLUS or NETWORK when
        /// their descriptions name one of them and no other, else none.
        /// </summary>
        internal sealed class OrganizationLicenseProfile {
            private readonly enumSILicenseType? licenseType;

            private OrganizationLicenseProfile(enumSILicenseType? licenseType) {
                this.licenseType = licenseType;
            }

            internal static OrganizationLicenseProfile Create(IEnumerable<string> organizationDescriptions) {
                bool namesPlus = false;
                bool namesNetwork = false;
                foreach (var description in organizationDescriptions) {
                    namesPlus |= description.IndexOf("PLUS", StringComparison.OrdinalIgnoreCase) >= 0;
                    namesNetwork |= description.IndexOf("NETWORK", StringComparison.OrdinalIgnoreCase) >= 0;
                }

                if (namesPlus == namesNetwork) {
                    return new OrganizationLicenseProfile(null);
                }

                return new OrganizationLicenseProfile(namesPlus ? enumSILicenseType.PLUS : enumSILicenseType.NETWORK);
            }

            internal enumSILicenseType? GetLicenseType() {
                return licenseType;
            }
        }
