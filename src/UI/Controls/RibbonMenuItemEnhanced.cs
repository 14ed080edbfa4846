using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.Windows.Media;

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// Represents an enhanced control, similar to a <see cref="MenuItem"/>, except it can be used in <see cref="Ribbon"/> or
    /// <see cref="RibbonGroup"/> controls.
    /// </summary>
    public class RibbonMenuItemEnhanced : RibbonMenuItem
    {
        /// <summary>
        /// Gets or sets a <see cref="System.Windows.Controls.StretchDirection"/> that describes how the content of a
        /// <see cref="System.Windows.Controls.Ribbon.RibbonMenuItem"/> is scaled.
        /// <para>This is a dependency property.</para>
        /// </summary>
        /// <remarks>
        /// This property (if set to a value other than <see cref="Stretch"/> mode <see cref="System.Windows.Media.None"/>) scales
        /// the content of a <see cref="System.Windows.Controls.Ribbon.RibbonMenuItem"/> up or down, depending on the value of
        /// the <see cref="Stretch"/> property.
        /// </remarks>
        /// <seealso cref="Stretch"/>
        public static readonly DependencyProperty StretchDirectionProperty = DependencyProperty.Register(
		                                                                         name:         "StretchDirection",
		                                                                         propertyType: typeof (StretchDirection),
		                                                                         ownerType:    typeof (RibbonMenuItemEnhanced),
		                                                                         typeMetadata:
		                                                                         new PropertyMetadata(defaultValue: StretchDirection.DownOnly));

        /// <summary>
        /// Gets or sets a <see cref="System.Windows.Media.Stretch"/> enumeration that describes how the content of a
        /// <see cref="System.Windows.Controls.Ribbon.RibbonMenuItem"/> is scaled.
        /// <para>This is a dependency property.</para>
        /// </summary>
        /// <seealso cref="StretchDirection"/>
        public static readonly DependencyProperty StretchProperty = DependencyProperty.Register(
		                                                                name:                     "Stretch", propertyType: typeof (Stretch),
		                                                                ownerType:                typeof (RibbonMenuItemEnhanced),
		                                                                typeMetadata: new PropertyMetadata(defaultValue: Stretch.None));

        /// <summary>
        /// Gets or sets a value that describes how the content of a <see cref="System.Windows.Controls.Ribbon.RibbonMenuItem"/>
        /// should be scaled when it is resized, because the <see cref="Ribbon"/> notation mode has changed.
        /// </summary>
        /// <seealso cref="Stretch"/>
        public StretchDirection StretchDirection
        {
            // The cast holds because the property system refuses values that are not a
            // StretchDirection. When nothing is set this reads DownOnly, so by default content is
            // only ever shrunk.
            get { return (StretchDirection)GetValue(dp: StretchDirectionProperty); }
            // XAML, styles and bindings write through StretchDirectionProperty directly and never
            // call this setter, so checks or side effects placed here would be skipped.
            set { SetValue(                          dp: StretchDirectionProperty, value: value); }
        }

        /// <summary>
        /// Gets or sets a value that describes how the content of a <see cref="System.Windows.Controls.Ribbon.RibbonMenuItem"/>
        /// should be scaled when it is resized because the <see cref="Ribbon"/> notation mode has changed.
        /// </summary>
        /// <seealso cref="StretchDirection"/>
        public Stretch Stretch
        {
            // An unset value reads back as None, the registered default, which leaves the content
            // at its natural size.
            get { return (Stretch)GetValue(dp: StretchProperty); }
            // The value lives only in the property system. ClearValue on StretchProperty returns
            // it to None.
            set { SetValue(                dp: StretchProperty, value: value); }
        }
    }
}
