using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Windows.NetworkWindows
{
    internal static class NetworkLinkExtensions
    {
        /// <summary>
        /// Whether the site control draws one of the two sites the link joins.
        /// </summary>
        internal static bool IsConnectedTo(this NetworkLink link, SiteControl siteControl)
        {
            var site = siteControl?.ConfigurationSite?.Site;
            return site != null && (link.ConfigurationLink?.Leg1?.Site == site || link.ConfigurationLink?.Leg2?.Site == site);
        }
    }
}
