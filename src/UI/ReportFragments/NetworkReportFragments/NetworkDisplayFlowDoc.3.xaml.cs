using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.ReportFragments.NetworkReportFragments
{
    public partial class NetworkDisplayFlowDoc : BaseNetworkOutputFlowDocument
    {
    }
}
