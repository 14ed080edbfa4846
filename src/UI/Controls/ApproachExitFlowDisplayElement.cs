/*
 * Reuses MovementSelectorElement behaviour unchanged; only the default style lookup differs.
 */
using System.Windows;
using System.Windows.Controls;

using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout;
using AlroVex.SI.UI.Classes;

namespace AlroVex.SI.UI.Controls;

public class ApproachExitFlowDisplayElement : MovementSelectorElement
{

    static ApproachExitFlowDisplayElement()
    {
        // WPF then picks the template keyed by this type, not the base class's.
        DefaultStyleKeyProperty.OverrideMetadata(typeof(ApproachExitFlowDisplayElement), new FrameworkPropertyMetadata(typeof(ApproachExitFlowDisplayElement)));
    }

    public ApproachExitFlowDisplayElement()
    {
    }

}
