using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.ReportFragments;
using AlroVex.SI.UI.UserSettings;
using System.Windows;
using System.Windows.Controls;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteReportFragments
{
    /// <summary>
    /// Defines a custom <c>FlowDocument</c> that shows results of an assign
    /// network site analysis that displays lane movement displays for a network
    /// site.
    /// </summary>
    public partial class AssignNetworkSiteLaneDisplayFlowDoc : BaseNetworkSiteOutputFlowDocument
    {
        #region Custom DependencyProperty
        /// <summary>
        /// Registers the <c>MovementDisplayInfoProperty</c> dependency
        /// property.
        /// </summary>
        static AssignNetworkSiteLaneDisplayFlowDoc()
        {
            // The registration stores the value in a shared static field, so it runs once per
            // type. Default null means no display info until set, and every change is forwarded to
            // the owning instance's MovementDisplayInfoPropertyChanged, which relies on the sender
            // always being this document type.
            MovementDisplayInfoProperty
                = DependencyProperty.Register("MovementDisplayInfo", 
                    typeof(SI.Resources.Res_movementdisplay),
                    typeof(AssignNetworkSiteLaneDisplayFlowDoc),
                    new UIPropertyMetadata(null, (s, e) =>
                        ((AssignNetworkSiteLaneDisplayFlowDoc)s).
                        MovementDisplayInfoPropertyChanged(e)));
        }
        #endregion

    }
}
