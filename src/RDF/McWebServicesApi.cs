using System;
using System.Linq;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Collections.Generic;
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
                if (!GetBaseClient().IsAuthorized()) {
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
                        ExpirationDateUtc = GetLicenseExpiration(node),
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
                    var key = BuildLicensedItemOwnerKey(node);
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
                    var key = BuildLicenseKey(option.EntitlementId, option.LicenseId);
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
        }
