using System.Windows;

using AlroVex.SI.Data;

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// Represents a <see cref="Display"/> control for roundabout flow in the site definition.
    /// </summary>
    public class RoundaboutFlowDisplay : Display
    {
        /// <summary>
        /// Initialises one-time characteristics.
        /// </summary>
        static RoundaboutFlowDisplay()
        {
            // This points the default style lookup at this type, so the theme needs a style keyed
            // to RoundaboutFlowDisplay. Without the override the control would render with the
            // Display style.
            DefaultStyleKeyProperty.OverrideMetadata(
                                                     forType: typeof (RoundaboutFlowDisplay),
                                                     typeMetadata:
                                                     new FrameworkPropertyMetadata(defaultValue: typeof (RoundaboutFlowDisplay)));
        }
    }
}
