/*
 * Gives ApproachExitFlowDisplay its own default style key, so WPF looks up a theme style keyed to
 * this type instead of inheriting the base class's.
 */
using System.Windows;
using AlroVex.SI;

namespace AlroVex.SI.UI.Controls
{
    public class ApproachExitFlowDisplay : Display
    {
        static ApproachExitFlowDisplay()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ApproachExitFlowDisplay), new FrameworkPropertyMetadata(typeof(ApproachExitFlowDisplay)));
        }
    }
}
