using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;
using System.Windows;
using System.Windows.Controls;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteReportFragments
{
    public partial class AssignNetworkSiteMovementDisplayFlowDoc : BaseNetworkSiteOutputFlowDocument
    {
        /// <returns>True if the current network site uses the specified CCG. Otherwise, false.</returns>
        private bool IsCCG(NetworkSite ns)
        {
            // A site with no CCG id never counts as a match, even when the reported site also has
            // none, so two ungrouped sites are not treated as sharing a group.
            if (ns.NetworkCCG_id == null) return false;

            // Compares against the reported site's CCG id; both ids are known to be set here.
            return ns.NetworkCCG_id == NetworkSite.NetworkCCG_id;
        }
    }
}
