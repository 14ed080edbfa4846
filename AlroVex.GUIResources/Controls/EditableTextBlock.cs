using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace AlroVex.GUIResources.Controls
{
    /// <summary>
    /// A text that can be edited in place (names in the project trees and lists): it shows a
    /// text block, and a text box while Editing is set on an editable item. Enter or leaving the
    /// box keeps the new text, Escape drops it.
    /// </summary>
    public class EditableTextBlock : UserControl
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(nameof(Text), typeof(string), typeof(EditableTextBlock),
            new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty IsEditableProperty = DependencyProperty.Register(nameof(IsEditable), typeof(bool), typeof(EditableTextBlock), new PropertyMetadata(true));

        public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register(nameof(IsSelected), typeof(bool), typeof(EditableTextBlock), new PropertyMetadata(false));

        public static readonly DependencyProperty EditingProperty = DependencyProperty.Register(nameof(Editing), typeof(bool), typeof(EditableTextBlock),
            new PropertyMetadata(false, (d, e) => ((EditableTextBlock)d).ShowEditor((bool)e.NewValue)));

        private readonly TextBlock _textBlock = new TextBlock();
        private readonly TextBox _textBox = new TextBox();

        public EditableTextBlock()
        {
            _textBlock.SetBinding(TextBlock.TextProperty, new Binding(nameof(Text)) { Source = this });
            _textBox.KeyDown += TextBox_KeyDown;
            _textBox.LostKeyboardFocus += (s, e) => Editing = false;
            Content = _textBlock;
        }

        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }

        public bool IsEditable { get => (bool)GetValue(IsEditableProperty); set => SetValue(IsEditableProperty, value); }

        public bool IsSelected { get => (bool)GetValue(IsSelectedProperty); set => SetValue(IsSelectedProperty, value); }

        public bool Editing { get => (bool)GetValue(EditingProperty); set => SetValue(EditingProperty, value); }

        /// <summary>
        /// True when the text may be edited now: the item is editable and selected.
        /// </summary>
        public bool AllowEditing => IsEditable && IsSelected;

        private void ShowEditor(bool editing)
        {
            if (editing && IsEditable)
            {
                _textBox.Text = Text;
                Content = _textBox;
                _textBox.Focus();
                _textBox.SelectAll();
            }
            else
            {
                if (Content == _textBox && _textBox.Tag == null) Text = _textBox.Text;
                _textBox.Tag = null;
                Content = _textBlock;
            }
        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                Editing = false;
                e.Handled = true;
            }
            else if (e.Key == Key.Escape)
            {
                // The tag marks the edit as dropped, so the text keeps its old value.
                _textBox.Tag = true;
                Editing = false;
                e.Handled = true;
            }
        }
    }
}
