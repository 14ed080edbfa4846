/*
 * A MovementSelectorElement subclass whose only addition is looking up its own default style,
 * keyed to its type.
 */
using System.Windows;

namespace AlroVex.SI.UI.Controls;

public class CirculatingFlowDisplayElement : MovementSelectorElement
{
    static CirculatingFlowDisplayElement() => DefaultStyleKeyProperty.OverrideMetadata(typeof(CirculatingFlowDisplayElement), new FrameworkPropertyMetadata(typeof(CirculatingFlowDisplayElement)));
}
