/*
 * A Run whose text can be data bound. BoundText is a dependency property, and its change callback
 * copies each new value into the Run's Text. The constructor binds the Run's DataContext to that
 * of its nearest FrameworkElement ancestor, so bindings on BoundText resolve against the
 * surrounding element's data.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;


namespace AlroVex.SI.UI.Classes {
    public class BindableRun : Run {
        public static readonly DependencyProperty BoundTextProperty;

        private void OnBoundTextChanged(DependencyPropertyChangedEventArgs e) {
            this.Text = (string)e.NewValue;
        }

        public BindableRun() {
            // AncestorLevel 1 picks the closest FrameworkElement above the Run, not a more distant
            // one.
            Binding binding = new Binding("DataContext") {
                RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(FrameworkElement), 1)
            };
            this.SetBinding(DataContextProperty, binding);
        }
        public string BoundText {
            get {
                return (string)GetValue(BoundTextProperty);
            }
            set {
                SetValue(BoundTextProperty, value);
            }
        }
        static BindableRun() {
            BoundTextProperty = DependencyProperty.Register("BoundText", typeof(string), typeof(BindableRun), new PropertyMetadata((s, e) => {
                ((BindableRun)s).OnBoundTextChanged(e);
            }));
        }
    }
}
