using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.Windows.Media;


namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// Represents an enhanced control, similar to a <see cref="ToggleButton"/>, except that it can be used in <see cref="Ribbon"/>
    /// or <see cref="RibbonGroup"/> controls.
    /// </summary>
    public class RibbonToggleButtonEnhanced : RibbonToggleButton
    {
        /// <summary>
        /// Gets or sets a <see cref="System.Windows.Controls.StretchDirection"/> that describes how the content of a
        /// <see cref="System.Windows.Controls.Ribbon.RibbonToggleButton"/> is scaled.
        /// <para>This is a dependency property.</para>
        /// </summary>
        /// <remarks>
        /// This property (if set to a value other than <see cref="Stretch"/> mode <see cref="System.Windows.Media.None"/>) scales
        /// the content of a <see cref="System.Windows.Controls.Ribbon.RibbonToggleButton"/> up or down, depending on the value of
        /// the <see cref="Stretch"/> property.
        /// </remarks>
        /// <seealso cref="Stretch"/>
        public static readonly DependencyProperty StretchDirectionProperty = DependencyProperty.Register(
		                                                                         name:         "StretchDirection",
		                                                                         propertyType: typeof (StretchDirection),
		                                                                         ownerType:    typeof (RibbonToggleButtonEnhanced),
		                                                                         typeMetadata:
		                                                                         new PropertyMetadata(defaultValue: StretchDirection.DownOnly));

        /// <summary>
        /// Gets or sets a <see cref="System.Windows.Media.Stretch"/> enumeration that describes how the content of a
        /// <see cref="System.Windows.Controls.Ribbon.RibbonToggleButton"/> is scaled.
        /// <para>This is a dependency property.</para>
        /// </summary>
        /// <seealso cref="StretchDirection"/>
        public static readonly DependencyProperty StretchProperty = DependencyProperty.Register(
		                                                                name:                     "Stretch", propertyType: typeof (Stretch),
		                                                                ownerType:                typeof (RibbonToggleButtonEnhanced),
		                                                                typeMetadata: new PropertyMetadata(defaultValue: Stretch.None));

        /// <summary>
        /// Gets or sets a value that describes how the content of a <see cref="System.Windows.Controls.Ribbon.RibbonToggleButton"/>
        /// should be scaled when it is resized, because the <see cref="Ribbon"/> notation mode has changed.
        /// </summary>
        /// <seealso cref="Stretch"/>
        public StretchDirection StretchDirection
        {
            // The cast holds since only StretchDirection values are accepted for this property.
            // With no value set it returns DownOnly, meaning content may shrink but never grow.
            get { return (StretchDirection)GetValue(dp: StretchDirectionProperty); }
            // Bindings, triggers and XAML set StretchDirectionProperty without passing through
            // this setter, so nothing beyond SetValue belongs here.
            set { SetValue(                          dp: StretchDirectionProperty, value: value); }
        }

        /// <summary>
        /// Gets or sets a value that describes how the content of a <see cref="System.Windows.Controls.Ribbon.RibbonToggleButton"/>
        /// should be scaled when it is resized because the <see cref="Ribbon"/> notation mode has changed.
        /// </summary>
        /// <seealso cref="StretchDirection"/>
        public Stretch Stretch
        {
            // Unset, this is None, so the content keeps its own size until a style or caller picks
            // another Stretch.
            get { return (Stretch)GetValue(dp: StretchProperty); }
            // No backing field exists, and the dependency property holds the only copy. ClearValue
            // returns it to None.
            set { SetValue(                dp: StretchProperty, value: value); }
        }
    }
}
