/*
 * Sets up the document by loading the XAML with InitializeComponent, storing the
 * FDSiteMovementSummaryVeh flow document resource in _flowDoc and setting _offset to 3.
 */
using System.Runtime;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.ReportBuilder;
using AlroVex.SI.UI.Utilities;


namespace AlroVex.SI.UI.ReportFragments.SiteReportFragments
{
    /// <summary>
    /// Interaction logic for SiteMovementSummaryVehFlowDoc.xaml
    /// </summary>
    public partial class SiteMovementSummaryVehFlowDoc : BaseSiteOutputFlowDocument
    {
        public SiteMovementSummaryVehFlowDoc()
        {
            InitializeComponent();
            // This must run after InitializeComponent so the resource is loaded, and FindResource
            // throws if the key is not found.
            _flowDoc = (FlowDocument)FindResource("FDSiteMovementSummaryVeh");
            _offset = 3;
        }
    }
}
