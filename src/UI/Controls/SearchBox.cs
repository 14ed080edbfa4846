using System.Windows;
using System.Windows.Controls;

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// An editable drop-down for a search: the typed text raises <see cref="TextChanged"/>, the caller
    /// fills the items with the results, and the drop-down opens while there are results to pick.
    /// </summary>
    public class SearchBox : ComboBox
    {
        public static readonly RoutedEvent TextChangedEvent = EventManager.RegisterRoutedEvent(
            "TextChanged", RoutingStrategy.Bubble, typeof(SearchTextChangedEventHandler), typeof(SearchBox));

        public SearchBox()
        {
            IsEditable = true;
            IsTextSearchEnabled = false;
            StaysOpenOnEdit = true;
            AddHandler(System.Windows.Controls.Primitives.TextBoxBase.TextChangedEvent, new TextChangedEventHandler(EditableText_TextChanged));
        }

        public event SearchTextChangedEventHandler TextChanged
        {
            add => AddHandler(TextChangedEvent, value);
            remove => RemoveHandler(TextChangedEvent, value);
        }

        private void EditableText_TextChanged(object sender, TextChangedEventArgs e)
        {
            e.Handled = true;
            RaiseEvent(new SearchTextChangedEventArgs(TextChangedEvent, this));
        }

        protected override void OnItemsChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);
            IsDropDownOpen = IsKeyboardFocusWithin && HasItems;
        }
    }

    public delegate void SearchTextChangedEventHandler(object sender, SearchTextChangedEventArgs e);

    /// <summary>
    /// Raised by a <see cref="SearchBox"/> after its text changed.
    /// </summary>
    public class SearchTextChangedEventArgs : RoutedEventArgs
    {
        public SearchTextChangedEventArgs(RoutedEvent routedEvent, object source) : base(routedEvent, source)
        {
        }
    }
}
