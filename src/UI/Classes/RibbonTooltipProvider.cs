/*
 * Defines two attached string properties that any WPF element can carry: one holds the tooltip
 * description for the element's enabled state, and the other holds it for the disabled state. The
 * static constructor registers both properties, and the paired Get/Set methods read and write them
 * through the target object's own value store.
 */
namespace AlroVex.SI.UI.Classes {

    using System.Windows;

    public class RibbonTooltipProvider : DependencyObject {

        /* Public */

        /* Properties */

        public static readonly DependencyProperty EnabledTooltipDescriptionProperty;
        public static readonly DependencyProperty DisabledTooltipDescriptionProperty;

        /* Methods */

        public static string GetEnabledTooltipDescription(DependencyObject obj) {
            // Both properties are registered without metadata, so an element that never had this
            // value set returns null here.
            return (string)obj.GetValue(EnabledTooltipDescriptionProperty);
        }

        public static void SetEnabledTooltipDescription(DependencyObject obj, string value) {
            obj.SetValue(EnabledTooltipDescriptionProperty, value);
        }

        public static string GetDisabledTooltipDescription(DependencyObject obj) {
            return (string)obj.GetValue(DisabledTooltipDescriptionProperty);
        }

        public static void SetDisabledTooltipDescription(DependencyObject obj, string value) {
            obj.SetValue(DisabledTooltipDescriptionProperty, value);
        }

        /* Constructors */

        public RibbonTooltipProvider() { }

        /* Private */

        /* Constructors */

        static RibbonTooltipProvider() {
            // The registered names match the suffixes of the Get/Set methods, which XAML
            // attached-property syntax relies on to find the accessors.
            EnabledTooltipDescriptionProperty = DependencyProperty.RegisterAttached("EnabledTooltipDescription", typeof(string), typeof(RibbonTooltipProvider));
            DisabledTooltipDescriptionProperty = DependencyProperty.RegisterAttached("DisabledTooltipDescription", typeof(string), typeof(RibbonTooltipProvider));
        }

    }

}
