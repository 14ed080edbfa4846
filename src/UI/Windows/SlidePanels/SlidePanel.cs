/*
 * Adds Title, IsEditing and FitOnLoad dependency properties to a TabItem, all registered in the
 * static constructor before any instance exists. Changes to IsEditing reach the virtual
 * OnIsEditingChanged through the registered callback, and Refresh is an empty virtual hook;
 * derived panels fill both in. Overriding DefaultStyleKey makes WPF look up a style keyed to
 * SlidePanel instead of TabItem's.
 */
using System.Windows;
using System.Windows.Controls;

namespace AlroVex.SI.UI.Windows.SlidePanels
{
    public class SlidePanel : TabItem
    {
        // static constructor
        static SlidePanel()
        {
            // register dependency properties
            TitleProperty =
                DependencyProperty.Register(
                    nameof(Title),
                    typeof(string),
                    typeof(SlidePanel));
            // Only IsEditing gets a change callback; changes to Title and FitOnLoad notify nothing
            // in this class.
            IsEditingProperty =
                DependencyProperty.Register(
                    nameof(IsEditing),
                    typeof(bool),
                    typeof(SlidePanel),
                    new PropertyMetadata(
                        (s, e) => ((SlidePanel)s).OnIsEditingChanged(e)));
            // FitOnLoad defaults to true when never set, whereas Title has no metadata and so
            // defaults to null, and IsEditing to false.
            FitOnLoadProperty =
                DependencyProperty.Register(
                    nameof(FitOnLoad),
                    typeof(bool),
                    typeof(SlidePanel),
                    new PropertyMetadata(true));


            // associate this class with this control
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(SlidePanel),
                new FrameworkPropertyMetadata(typeof(SlidePanel)));
        }

        // public properties
        public static DependencyProperty TitleProperty;
        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public static DependencyProperty IsEditingProperty;
        public bool IsEditing
        {
            get => (bool)GetValue(IsEditingProperty);
            set => SetValue(IsEditingProperty, value);
        }
        protected virtual void OnIsEditingChanged(DependencyPropertyChangedEventArgs e) { }

        public static DependencyProperty FitOnLoadProperty;
        public bool FitOnLoad
        {
            get => (bool)GetValue(FitOnLoadProperty);
            set => SetValue(FitOnLoadProperty, value);
        }


        // public methods
        public virtual void Refresh() { }
    }
}
