using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;


namespace AlroVex.SI.UI.Controls
{
	/// <summary>
	/// Represents a control that combines a <see cref="System.Windows.Controls.Ribbon.RibbonButton"/> control's behaviour
	/// (appears as a regular ribbon button and enables the execution of a command) and a
	///  <see cref="System.Windows.Controls.Ribbon.RibbonMenuItem"/> (has the ability to display child items in a
	/// drop-down menu).
	/// </summary>
    public class RibbonSplitButtonEx : RibbonSplitButton
    {
		#region Properties

		/// <summary>
		/// Gets or sets a <see cref="System.Windows.Controls.StretchDirection"/> that describes how the content of a
		/// <see cref="System.Windows.Controls.Ribbon.RibbonSplitButton"/> is scaled.
		/// <para>This is a dependency property.</para>
		/// </summary>
		/// <remarks>
		/// This property (if set to a value other than <see cref="Stretch"/> mode <see cref="System.Windows.Media.None"/>) scales
		/// the content of a <see cref="System.Windows.Controls.Ribbon.RibbonSplitButton"/> up or down, depending on the value of
		/// the <see cref="Stretch"/> property.
		/// </remarks>
		/// <seealso cref="Stretch"/>
		public static readonly DependencyProperty StretchDirectionProperty = DependencyProperty.Register(
		                                                                         name:         "StretchDirection",
		                                                                         propertyType: typeof (StretchDirection),
		                                                                         ownerType:    typeof (RibbonSplitButtonEx),
		                                                                         typeMetadata:
		                                                                         new PropertyMetadata(defaultValue: StretchDirection.DownOnly));

		/// <summary>
		/// Gets or sets a <see cref="System.Windows.Media.Stretch"/> enumeration that describes how the content of a
		/// <see cref="System.Windows.Controls.Ribbon.RibbonSplitButton"/> is scaled.
		/// <para>This is a dependency property.</para>
		/// </summary>
		/// <seealso cref="StretchDirection"/>
		public static readonly DependencyProperty StretchProperty = DependencyProperty.Register(
		                                                                name:                     "Stretch", propertyType: typeof (Stretch),
		                                                                ownerType:                typeof (RibbonSplitButtonEx),
		                                                                typeMetadata: new PropertyMetadata(defaultValue: Stretch.None));

		/// <summary>
		/// Gets or sets a value that describes how the content of a <see cref="System.Windows.Controls.Ribbon.RibbonSplitButton"/>
		/// should be scaled when it is resized, because the <see cref="Ribbon"/> notation mode has changed.
		/// </summary>
		/// <seealso cref="Stretch"/>
		public StretchDirection StretchDirection
		{
			// Unset, this reads DownOnly, the registered default.
			get { return (StretchDirection)GetValue(dp: StretchDirectionProperty); }
			// Bindings and styles bypass this wrapper, so it should do no more than call SetValue.
			set { SetValue(                          dp: StretchDirectionProperty, value: value); }
		}

		/// <summary>
		/// Gets or sets a value that describes how the content of a <see cref="System.Windows.Controls.Ribbon.RibbonSplitButton"/>
		/// should be scaled when it is resized because the <see cref="Ribbon"/> notation mode has changed.
		/// </summary>
		/// <seealso cref="StretchDirection"/>
		public Stretch Stretch
		{
			get { return (Stretch)GetValue(dp: StretchProperty); }
			set { SetValue(                dp: StretchProperty, value: value); }
		}

		#endregion

        /// <summary>
        /// This runs each time a template is applied, so the binding is rebuilt against the parts
        /// of the current template.
        /// </summary>
        public override void OnApplyTemplate()
        {
            // The base call comes first so the split button's own template handling is done before
            // its parts are linked here.
            base.OnApplyTemplate();

            // The template must name both parts exactly as here and make them ButtonBase, or the
            // as casts yield null.
            var headerButton = GetTemplateChild("PART_HeaderButton") as ButtonBase;

            var menuButton = GetTemplateChild("PART_ToggleButton") as ButtonBase;

            // The drop-down half follows the header half's enabled state. When the header button
            // is disabled, for example because its command cannot execute, the menu cannot be
            // opened either. This binding replaces any IsEnabled value set locally on the toggle
            // part.
            menuButton.SetBinding(UIElement.IsEnabledProperty, new Binding("IsEnabled") { Source = headerButton });
        }
    }
}
