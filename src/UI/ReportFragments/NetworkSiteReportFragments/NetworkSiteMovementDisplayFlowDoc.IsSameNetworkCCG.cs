/*
 * Decides whether a given network site belongs to the same network CCG as this document's own
 * NetworkSite, treating a site with no CCG id as never matching.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;


namespace AlroVex.SI.UI.ReportFragments.NetworkSiteReportFragments
{
    /// <summary>
    /// Interaction logic for MovementDisplayFlowDoc.xaml
    /// </summary>
    public partial class NetworkSiteMovementDisplayFlowDoc : BaseNetworkSiteOutputFlowDocument
    {

        #region Data Dependancy Properties

        private bool IsSameNetworkCCG(NetworkSite ns)
        {
            // A site without an id is rejected even when this document's own id is also null,
            // where plain equality would report a match.
            if (ns.NetworkCCG_id == null)
            {
                return false;
            }

            return ns.NetworkCCG_id == NetworkSite.NetworkCCG_id;
        }
        #endregion
    }
}
