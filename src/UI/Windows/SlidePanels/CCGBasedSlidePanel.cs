/*
 * Extends the slide panel with a CCG dependency property of type NetworkCCG. The callback
 * registered in the static constructor forwards every change to OnCCGChanged, which is empty here
 * so derived panels can override it.
 */
using System.Windows;
using AlroVex.SI.Data;

namespace AlroVex.SI.UI.Windows.SlidePanels
{
    public class CCGBasedSlidePanel : SlidePanel
    {
        // static constructor
        static CCGBasedSlidePanel()
        {
            // register dependency properties
            CCGProperty =
                DependencyProperty.Register(
                    nameof(CCG),
                    typeof(NetworkCCG),
                    typeof(CCGBasedSlidePanel),
                    new PropertyMetadata(
                        (s, e) => ((CCGBasedSlidePanel)s).OnCCGChanged(e)));
        }


        public static DependencyProperty CCGProperty;
        public NetworkCCG CCG
        {
            get => (NetworkCCG)GetValue(CCGProperty);
            set => SetValue(CCGProperty, value);
        }

        /// <summary>
        /// Runs after the new value is stored; e carries both the old and new values.
        /// </summary>
        public virtual void OnCCGChanged(DependencyPropertyChangedEventArgs e) { }
    }
}
