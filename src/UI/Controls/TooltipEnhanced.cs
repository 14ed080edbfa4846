using System.Windows;
using System.Windows.Controls;

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// Custom tooltip control that can display a primary and secondary content.
    /// The secondary can be toggled on and off. 
    /// </summary>
    public class TooltipEnhanced : ToolTip
    {
        /// <summary>
        /// Dependency property that defines which tooltip to show;
        /// <see langword="false"/> will show the <see cref="ToolTip.Content"/>,
        /// <see langword="true"/> will show the <see cref="SecondaryContent"/>
        /// </summary>
        public static readonly DependencyProperty ShowSecondaryContentProperty;

        /// <summary>
        /// Dependency property that defines secondary tooltip content to show.
        /// </summary>
        public static readonly DependencyProperty SecondaryContentProperty;

        /// <summary>
        /// Gets or sets the content of this tooltip, which is displayed when
        /// <see cref="ShowSecondaryContent"/> is <see langword="true"/>
        /// </summary>
        public object SecondaryContent
        {
            get => GetValue(SecondaryContentProperty);
            set => SetValue(SecondaryContentProperty, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether to show the secondary content or the primary content;
        /// <see langword="false"/> will show the <see cref="ToolTip.Content"/>,
        /// <see langword="true"/> will show the <see cref="SecondaryContent"/>. 
        /// </summary>
        public bool ShowSecondaryContent
        {
            // The cast never meets null because the property is registered as bool with a non-null
            // default.
            get => (bool)GetValue(ShowSecondaryContentProperty);
            set => SetValue(ShowSecondaryContentProperty, value);
        }

        /// <summary>
        /// Both properties are registered here, before any instance exists, so the static readonly
        /// fields are set before the accessors read them.
        /// </summary>
        static TooltipEnhanced()
        {
            SecondaryContentProperty
                = DependencyProperty.Register(nameof(SecondaryContent),
                typeof(object), typeof(TooltipEnhanced), new PropertyMetadata(null));
            // The default is true, so a new tooltip starts in secondary mode; set
            // ShowSecondaryContent to false to start on the primary Content.
            ShowSecondaryContentProperty
                = DependencyProperty.Register(nameof(ShowSecondaryContent),
                typeof(bool), typeof(TooltipEnhanced), new PropertyMetadata(true));
        }
    }
}
