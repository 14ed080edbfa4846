using System.Windows;

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// A display the shows total flow values (i.e.,. vehicles and percentage heavy vehicles) for entry and exit approach in the <see cref="FlowDisplay"/>.
    /// </summary>
    public class TotalsFlowDisplay : Display
    {
        static TotalsFlowDisplay()
        {
            // Keys the default style to this type, so it needs its own theme style rather than
            // Display's.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TotalsFlowDisplay), new FrameworkPropertyMetadata(typeof(TotalsFlowDisplay)));
        }
    }
}
