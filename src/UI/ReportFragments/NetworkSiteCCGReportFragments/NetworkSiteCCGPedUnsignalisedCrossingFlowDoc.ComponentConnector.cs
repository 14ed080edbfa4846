namespace AlroVex.SI.UI.ReportFragments.NetworkSiteCCGReportFragments
{
    using AlroVex.SI.Data;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Markup;
    using AlroVex.SI.UI.Controls;
    using AlroVex.SI.UI.Classes;
    using Resources;

    /// <summary>
    /// NetworkSiteCCGPedUnsignalisedCrossingFlowDoc
    /// </summary>
    public partial class NetworkSiteCCGPedUnsignalisedCrossingFlowDoc : IComponentConnector
    {
    }
}
