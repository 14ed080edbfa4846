using System.Windows;
using System.Windows.Controls;

namespace AlroVex.GUIResources.Controls
{
    /// <summary>
    /// The pane holder of the OD selection dialog and of the map view: its content is shown over
    /// its background content (the map canvas of the map view), both filling the control.
    /// </summary>
    public class SplitView : ContentControl
    {
        public static readonly DependencyProperty BackgroundContentProperty =
            DependencyProperty.Register("BackgroundContent", typeof(object), typeof(SplitView), new PropertyMetadata(null));

        public SplitView()
        {
            // A grid with the background content first, so the content is drawn over it.
            FrameworkElementFactory grid = new FrameworkElementFactory(typeof(Grid));
            FrameworkElementFactory background = new FrameworkElementFactory(typeof(ContentPresenter));
            background.SetValue(ContentPresenter.ContentProperty, new TemplateBindingExtension(BackgroundContentProperty));
            FrameworkElementFactory content = new FrameworkElementFactory(typeof(ContentPresenter));
            grid.AppendChild(background);
            grid.AppendChild(content);
            Template = new ControlTemplate(typeof(SplitView)) { VisualTree = grid };
        }

        public object BackgroundContent
        {
            get { return GetValue(BackgroundContentProperty); }
            set { SetValue(BackgroundContentProperty, value); }
        }
    }
}
