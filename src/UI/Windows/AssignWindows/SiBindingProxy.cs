using System.Windows;

namespace AlroVex.SI.UI.Classes
{
    /// <summary>
    /// Holds a bound value (Data) for an element outside the visual tree, such as a check box's
    /// Tag; unlike BindingProxy it takes its own DataContext to bind against.
    /// </summary>
    public class SiBindingProxy : FrameworkElement
    {
        public static readonly DependencyProperty DataProperty =
            DependencyProperty.Register("Data", typeof(object), typeof(SiBindingProxy), new PropertyMetadata(null));

        public object Data
        {
            get { return GetValue(DataProperty); }
            set { SetValue(DataProperty, value); }
        }
    }
}
