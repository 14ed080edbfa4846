/*
 * Wraps any object in a dependency property on a Freezable, so it can be declared in XAML
 * resources and serve as a binding source or target.
 */
using System.Windows;

namespace AlroVex.SI.UI.Classes
{
    public class BindableObjectReference : Freezable
    {
        public static readonly DependencyProperty ObjectProperty =
            DependencyProperty.Register("Object", typeof(object), typeof(BindableObjectReference), new PropertyMetadata(null));

        public object Object
        {
            get { return GetValue(ObjectProperty); }
            set { SetValue(ObjectProperty, value); }
        }

        /// <summary>
        /// Freezable needs this factory to create new instances when it clones or freezes copies.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new BindableObjectReference();
        }
    }
}
