namespace AlroVex.SI.UI.ReportFragments.NetworkSiteCCGReportFragments
{
   using System.Windows;
   using System.Windows.Controls;

   using AlroVex.SI.Data;
   using AlroVex.SI.UI.Controls;

   public partial class NetworkSiteCCGTimingAnalysisMovFlowDoc : BaseNetworkCCGOutputFlowDocument
   {
   }
}
