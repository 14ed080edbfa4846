/*
 * Ribbon menu button that adds Stretch and StretchDirection dependency properties and generates
 * RibbonMenuItemEnhanced containers for its menu items instead of the default container type.
 */
using AlroVex.SI.UI.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.Windows.Media;
namespace AlroVex.SI.UI.Controls
{
    public class RibbonMenuButtonEnhanced : RibbonMenuButton
    {
        public static readonly DependencyProperty StretchDirectionProperty;
        public static readonly DependencyProperty StretchProperty;
        public StretchDirection StretchDirection
        {
            get
            {
                return (StretchDirection)GetValue(StretchDirectionProperty);
            }
            set
            {
                SetValue(StretchDirectionProperty, value);
            }
        }
        public Stretch Stretch
        {
            get
            {
                return (Stretch)GetValue(StretchProperty);
            }
            set
            {
                SetValue(StretchProperty, value);
            }
        }
        /// <summary>
        /// The items control calls this when it needs a container for an item, so items shown in
        /// this menu are wrapped in RibbonMenuItemEnhanced.
        /// </summary>
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new RibbonMenuItemEnhanced();
        }
        public RibbonMenuButtonEnhanced()
        {
        }
        /// <summary>
        /// Registers both properties before any instance exists, so the getters always find them;
        /// unset values read as StretchDirection.Both and Stretch.None.
        /// </summary>
        static RibbonMenuButtonEnhanced()
        {
            StretchDirectionProperty = DependencyProperty.Register(nameof(StretchDirection), typeof(StretchDirection), typeof(RibbonMenuButtonEnhanced), new PropertyMetadata(StretchDirection.Both));
            StretchProperty = DependencyProperty.Register(nameof(Stretch), typeof(Stretch), typeof(RibbonMenuButtonEnhanced), new PropertyMetadata(Stretch.None));
        }
    }
}
