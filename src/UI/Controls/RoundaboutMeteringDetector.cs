using System.Windows;

using AlroVex.SI.Data;

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// Represents a detector for roundabout metering in the site definition.
    /// </summary>
    public class RoundaboutMeteringDetector : SelectorElement
    {
        /// <summary>
        /// Initialises one-time characteristics.
        /// </summary>
        static RoundaboutMeteringDetector()
        {
            // This gives the detector its own theme style rather than SelectorElement's. The
            // metering selector tells detector clicks from signal clicks by this type, so it must
            // stay a distinct class.
            DefaultStyleKeyProperty.OverrideMetadata(
                                                     forType: typeof (RoundaboutMeteringDetector),
                                                     typeMetadata:
                                                     new FrameworkPropertyMetadata(defaultValue:
                                                                                   typeof (RoundaboutMeteringDetector)));
        }
    }
}
