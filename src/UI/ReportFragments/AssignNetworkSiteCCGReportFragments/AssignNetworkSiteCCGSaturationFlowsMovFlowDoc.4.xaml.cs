using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteCCGReportFragments
{
    /// <summary>
    /// Interaction logic for AssignNetworkSiteCCGSaturationFlowsMovFlowDoc.xaml
    /// </summary>
    public partial class AssignNetworkSiteCCGSaturationFlowsMovFlowDoc : BaseNetworkCCGOutputFlowDocument
    {
    }
}
