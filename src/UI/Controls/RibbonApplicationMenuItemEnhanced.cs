using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// Exension of RibbonApplicationMenuItem to allow to define icon size in RibbonApplicationMenu
    /// </summary>
    public class RibbonApplicationMenuItemEnhanced : System.Windows.Controls.Ribbon.RibbonApplicationMenuItem
    {

        /// <summary>
        /// Both lets the image grow and shrink; set it with Stretch to control icon size in the
        /// application menu independently of the default item layout.
        /// </summary>
        public static readonly DependencyProperty StretchDirectionProperty =
            DependencyProperty.Register("StretchDirection", typeof(StretchDirection), typeof(RibbonApplicationMenuItemEnhanced),
                new PropertyMetadata(StretchDirection.Both));
        /// <summary>
        /// Default None keeps the image at its own size until a template or setter chooses another
        /// mode.
        /// </summary>
        public static readonly DependencyProperty StretchProperty =
            DependencyProperty.Register("Stretch", typeof(Stretch), typeof(RibbonApplicationMenuItemEnhanced),
                new PropertyMetadata(Stretch.None));

        /// <summary>
        /// StretchDirection dependency property
        /// </summary>
        public StretchDirection StretchDirection
        {
            // Wrapper over the dependency property so styles, bindings and templates can set it as
            // well as code.
            get => (StretchDirection)GetValue(StretchDirectionProperty);
            set => SetValue(StretchDirectionProperty, value);
        }

        /// <summary>
        /// Gets or sets a <see cref="T:System.Windows.Media.Stretch"></see> that determines whether an image is resized to fill its allocated layout space.
        /// </summary>
        public Stretch Stretch
        {
            get => (Stretch)GetValue(StretchProperty);
            set => SetValue(StretchProperty, value);
        }

    }
}
