#pragma warning disable 1591

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteReportFragments {
    
    
    /// <summary>
    /// NetworkSiteLaneDisplayFlowDoc
    /// </summary>
    public partial class NetworkSiteLaneDisplayFlowDoc : global::AlroVex.SI.UI.Controls.BaseNetworkSiteOutputFlowDocument, global::System.Windows.Markup.IComponentConnector {
    }
}

#pragma warning restore 1591
