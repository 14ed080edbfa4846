using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// Extension of RibbonButtons to be able to control image size independently of button image size
    /// </summary>
    public class RibbonButtonEnhanced : System.Windows.Controls.Ribbon.RibbonButton
    {
        /// <summary>
        /// Both lets the image grow and shrink under layout constraints; used together with Stretch
        /// to size the image apart from the button image size.
        /// </summary>
        public static readonly DependencyProperty StretchDirectionProperty =
            DependencyProperty.Register("StretchDirection", typeof(StretchDirection), typeof(RibbonButtonEnhanced),
                new PropertyMetadata(StretchDirection.Both));
        /// <summary>
        /// Default None leaves the image at its natural size unless a stretch mode is set.
        /// </summary>
        public static readonly DependencyProperty StretchProperty =
            DependencyProperty.Register("Stretch", typeof(Stretch), typeof(RibbonButtonEnhanced),
                new PropertyMetadata(Stretch.None));

        /// <summary>
        /// Gets or sets a StretchDirection that determines whether an image is resized based on layout constraints
        /// </summary>
        public StretchDirection StretchDirection
        {
            // Wrapper over the dependency property, so bindings and styles see the same value as
            // code.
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
