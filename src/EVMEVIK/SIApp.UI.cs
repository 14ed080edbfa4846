using AlroVex.SI.Licensing;
using AlroVex.SI.Resources;

namespace EVMEVIK
{
    internal static partial class SIApp
    {
        /// <summary>
        /// The most sites a network may hold under the licence; zero or less sets no limit.
        /// </summary>
        internal static int MaxPLUSNetworkSites()
        {
            return (int)LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.MaxNetworkSitesProperty);
        }

        /// <summary>
        /// Whether a network of this many sites is within the licence's site limit, as the licence
        /// manager checks it (ai.IsWithinSiteLimit); with allowNone a network of no sites passes.
        /// </summary>
        internal static bool TestNumberOfSites(int numberOfSites, bool allowNone)
        {
            return ai.IsWithinSiteLimit(numberOfSites, allowNone);
        }

        /// <summary>
        /// Whether the licence allows a network of this type: the program must be licensed, and an
        /// assignment network needs the assignment feature.
        /// </summary>
        internal static bool TestSharedNetwork(enumSINetworkTypes networkType)
        {
            return LicenseManagerSingleton.Instance.IsLicensed &&
                   (networkType != enumSINetworkTypes.Assign || (bool)LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.IsAssignFeatureEnabledProperty));
        }

        /// <summary>
        /// The text of a string resource; null for an unknown key.
        /// </summary>
        internal static string GetResourceString(string key)
        {
            return SIResourceManager.GetStringResource(key);
        }
    }
}
