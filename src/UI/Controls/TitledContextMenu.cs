/*
 * A context menu that takes its template from a resource when constructed and adds a string Title
 * dependency property.
 */
using System.Windows;
using System.Windows.Controls;

namespace AlroVex.SI.UI.Controls
{
    public class TitledContextMenu : ContextMenu
    {
        public static DependencyProperty TitleProperty;

        public TitledContextMenu()
        {
            // With no parent yet, lookup reaches only application and theme resources; a missing
            // key throws, and a non-template resource leaves Template null.
            Template = FindResource("TitledContextMenuTemplate") as ControlTemplate;
        }

        /// <summary>
        /// Chaining to this() applies the template before Title is set.
        /// </summary>
        public TitledContextMenu(string title) : this()
        {
            Title = title;
        }

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        static TitledContextMenu()
        {
            // No metadata is given, so Title defaults to null and has no change callback.
            TitleProperty = DependencyProperty.Register("Title", typeof(string), typeof(TitledContextMenu));
        }
    }
}
