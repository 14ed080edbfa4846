using System.Windows;

namespace AlroVex.SI.UI.Classes {

    /// <summary>
    /// This proxy allows to bind variables from the DataContext onto a data grid column.
    /// </summary>
    public class BindingProxy : Freezable {

        /// <summary>
        /// Freezable requires this factory for cloning and freezing; returning the same type keeps
        /// copies usable as proxies.
        /// </summary>
        protected override Freezable CreateInstanceCore() {

            return new BindingProxy();
        }

        /// <summary>
        /// Null by default; columns read Data only after the proxy's own DataContext binding
        /// supplies a value.
        /// </summary>
        public static readonly DependencyProperty DataProperty =
            DependencyProperty.Register("Data", typeof(object), typeof(BindingProxy), new PropertyMetadata(null));

        public object Data {

            get { return GetValue(DataProperty); }

            set { SetValue(DataProperty, value); }
        }
    }
}
