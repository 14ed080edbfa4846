/*
 * A WPF selector element that adds two dependency properties, Exists and Origin; each change goes
 * through a static callback to an overridable instance handler that redraws the element, and an
 * Origin change first sets the text rotation.
 */
using System.Windows;
using System.Xml.Serialization;
using System.Runtime.CompilerServices;

namespace AlroVex.SI.UI.Controls
{
    public class MovementSelectorElement : SelectorElement
    {
	    /// <summary>
	    /// Defaults to true; a change only forces a redraw.
	    /// </summary>
	    public static readonly DependencyProperty ExistsProperty = DependencyProperty.Register("Exists", typeof(bool), typeof(MovementSelectorElement),
	        new UIPropertyMetadata(true, ExistsPropertyChanged));

	    public static readonly DependencyProperty OriginProperty = DependencyProperty.Register("Origin", typeof(int), typeof(MovementSelectorElement),
	        new UIPropertyMetadata(0, OriginPropertyChanged));

        public bool Exists { get { return (bool)GetValue(ExistsProperty); } set { SetValue(ExistsProperty, value); } }
        public int Origin { get { return (int)GetValue(OriginProperty); } set { SetValue(OriginProperty, value); } }

        /// <summary>
        /// Passes the change to the virtual instance handler so derived types can override the
        /// reaction.
        /// </summary>
        private static void ExistsPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            (obj as MovementSelectorElement).ExistsPropertyChanged(args);
        }

        protected virtual void ExistsPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            InvalidateVisual();
        }

        private static void OriginPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            (obj as MovementSelectorElement).OriginPropertyChanged(args);
        }

        protected virtual void OriginPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // Origins 3, 4 and 5 give a rotation of 180 and any other value gives 0, so Origin 4
            // yields 180 and Origin 2 yields 0; the rotation is set before the redraw so the new
            // render uses it.
            SetValue(TextRotationProperty, Origin == 4 || Origin == 3 || Origin == 5 ? 180 : 0);
			InvalidateVisual();
        }

		static MovementSelectorElement()
        {
            // Makes the element take the style keyed to this type rather than the base type's
            // style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MovementSelectorElement), new FrameworkPropertyMetadata(typeof(MovementSelectorElement)));
        }
	}
}
