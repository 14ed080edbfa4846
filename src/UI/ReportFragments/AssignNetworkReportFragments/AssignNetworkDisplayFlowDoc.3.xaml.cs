using AlroVex.SI.UI.Controls;


namespace AlroVex.SI.UI.ReportFragments.AssignNetworkReportFragments
{
    public partial class AssignNetworkDisplayFlowDoc : BaseNetworkOutputFlowDocument
    {
    }
}
