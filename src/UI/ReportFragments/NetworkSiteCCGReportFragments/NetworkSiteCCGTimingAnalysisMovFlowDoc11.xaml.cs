namespace AlroVex.SI.UI.ReportFragments.NetworkSiteCCGReportFragments
{
   using System.Windows;
   using System.Windows.Controls;

   using AlroVex.Data;
   using AlroVex.SI.Data;
   using AlroVex.SI.UI.Controls;
   using AlroVex.SI.UI.Support;

   public partial class NetworkSiteCCGTimingAnalysisMovFlowDoc : BaseNetworkCCGOutputFlowDocument
   {
   }
}
