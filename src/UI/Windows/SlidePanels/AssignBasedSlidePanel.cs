/*
 * Declares a slide panel subtype that adds nothing beyond a parameterless constructor.
 */
namespace AlroVex.SI.UI.Windows.SlidePanels
{
    public class AssignBasedSlidePanel : SlidePanel
    {
        public AssignBasedSlidePanel() {}
    }
}
