/*
 * Holds the OAuth provider name and two read-only lists of product codes, and cleans the code
 * lists when it is built. Both lists drop null, empty and whitespace-only entries, but only the
 * authorization list is also de-duplicated.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Tenduke.Client.DefaultBrowser.Authorization
{
    internal sealed class ProductCodeSettings
    {
        /// <summary>
        /// Empty provider and no product codes, used when no product code settings are supplied.
        /// </summary>
        internal static readonly ProductCodeSettings Default = new ProductCodeSettings(string.Empty, Array.Empty<string>(), Array.Empty<string>());

        private readonly string oauthProvider;
        private readonly IReadOnlyList<string> authzClientLicMgrProductCodes;
        private readonly IReadOnlyList<string> schedulerClientLicMgrProductCodes;

        internal ProductCodeSettings(string oauthProvider, IEnumerable<string> authzClientLicMgrProductCodes, IEnumerable<string> schedulerClientLicMgrProductCodes)
        {
            this.oauthProvider = oauthProvider ?? string.Empty;
            // Duplicates are removed ignoring case, keeping the first one seen. For example, ["A",
            // "a", " "] becomes ["A"].
            this.authzClientLicMgrProductCodes = new ReadOnlyCollection<string>(
                (authzClientLicMgrProductCodes ?? Enumerable.Empty<string>())
                .Where(v => !string.IsNullOrWhiteSpace(v))
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .ToArray()
            );

            // Whitespace-only entries are dropped here, but duplicates are kept.
            this.schedulerClientLicMgrProductCodes = new ReadOnlyCollection<string>(
                (schedulerClientLicMgrProductCodes ?? Enumerable.Empty<string>()).Where(v => !string.IsNullOrWhiteSpace(v)).ToArray()
            );
        }

        internal string OAuthProvider => oauthProvider;

        internal IReadOnlyList<string> AuthzClientLicMgrProductCodes => authzClientLicMgrProductCodes;

        internal IReadOnlyList<string> SchedulerClientLicMgrProductCodes => schedulerClientLicMgrProductCodes;
    }
}
