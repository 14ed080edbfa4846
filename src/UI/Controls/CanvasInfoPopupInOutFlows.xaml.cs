using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;

namespace AlroVex.SI.UI.Controls;

public partial class CanvasInfoPopupInOutFlows : CanvasInfoPopup
{
    private SimpleDisplayLinkCanvas link;

    internal Border border;
    internal Grid CanvasInfoPopupGrid;
    internal Label Caption;
    internal Button CloseIOF;
    internal Canvas MainPopupCanvas;
    internal Label FlowsTitle;
    internal Label ToSiteTitle;
    internal Canvas ODValCanvas;
    internal Canvas FlowValCanvas;
    /// <summary>
    /// Each direction (000, 090, 180, 270) has an inflow total, an outflow total and left and right
    /// difference labels.
    /// </summary>
    internal Label TotIn000;
    internal Label TotOut000;
    internal Label DiffIn000L;
    internal Label DiffIn000R;
    internal Label TotIn090;
    internal Label TotOut090;
    internal Label DiffIn090L;
    internal Label DiffIn090R;
    internal Label TotIn180;
    internal Label TotOut180;
    internal Label DiffIn180L;
    internal Label DiffIn180R;
    internal Label TotIn270;
    internal Label TotOut270;
    internal Label DiffIn270L;
    internal Label DiffIn270R;
    /// <summary>
    /// Flow lines and the arrowhead sit in this canvas so they can be rotated together.
    /// </summary>
    internal Canvas Rotateable;
    internal Line MainFlow;
    internal Line InTick1;
    internal Line InTick2;
    internal Line InBracket;
    internal Line OutTick1;
    internal Line OutTick2;
    internal Line OutBracket;
    internal Polygon OutArrowhead;
    internal Canvas LabelCanvas;

    private void CloseIOF_Click(object sender, RoutedEventArgs e)
    {
        // The popup's own close button routes to the shared base-class close handler, so dismissal
        // behaves the same as for other canvas info popups.
        closeButton_Click(sender, e);
    }
}
