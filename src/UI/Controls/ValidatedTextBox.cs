/*
 * A WPF text box that mirrors its text into the ValueText dependency property and refreshes it on
 * load, on binding transfers, on enable changes and when focus leaves. While disabled, ValueText
 * can show DisabledText in place of the text. Focus cannot leave while the Text binding fails
 * validation, and Escape restores the bound value. A double click, or the click that first gives
 * the box keyboard focus, selects all text; _justGotFocus carries that state from OnMouseDown to
 * OnMouseUp.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Data;
using AlroVex.GUIResources.Controls;

namespace AlroVex.SI.UI.Controls
{
    public class ValidatedTextBox : TextBoxEnhanced
    {
        /// <summary>
        /// Set in OnMouseDown when the click arrives without keyboard focus, and cleared in
        /// OnMouseUp once the selection has been reapplied after the button is released.
        /// </summary>
        private bool _justGotFocus;
        /// <summary>
        /// Display text for templates; set only through SetValueText, with an empty string as the
        /// default.
        /// </summary>
        public static readonly DependencyProperty ValueTextProperty = DependencyProperty.Register("ValueText", typeof(string), typeof(ValidatedTextBox), new UIPropertyMetadata(string.Empty));
        public static readonly DependencyProperty DisabledTextProperty = DependencyProperty.Register("DisabledText", typeof(string), typeof(ValidatedTextBox), new UIPropertyMetadata(null));

        static ValidatedTextBox()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ValidatedTextBox), new FrameworkPropertyMetadata(typeof(ValidatedTextBox)));
        }

        public ValidatedTextBox()
        {
            this.SourceUpdated += this.ValidatedTextBox_SourceUpdated;
            this.TargetUpdated += this.ValidatedTextBox_TargetUpdated;
            this.Loaded += this.ValidatedTextBox_Loaded;
            this.IsEnabledChanged += this.ValidatedTextBox_IsEnabledChanged;
        }

        private void ValidatedTextBox_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // ValueText is refreshed first so the disabled substitution follows the new enabled
            // state either way.
            SetValueText();
            if (!this.IsEnabled) return;
            // Focus() is called only when the box is enabled and logically focused but lacks
            // keyboard focus, for example after being re-enabled while still the focused element.
            if (!this.IsFocused) return;
            if (this.IsKeyboardFocused)
            {
                if (this.IsKeyboardFocusWithin)
                {
                    return;
                }
            }

            this.Focus();
        }

        private void ValidatedTextBox_Loaded(object sender, RoutedEventArgs e)
        {
            SetValueText();
        }

        private void ValidatedTextBox_TargetUpdated(object sender, DataTransferEventArgs e)
        {
            SetValueText();
        }

        private void ValidatedTextBox_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            SetValueText();
        }

        public string ValueText
        {
            get { return (string)GetValue(ValueTextProperty); }
            set { SetValue(ValueTextProperty, value); }
        }

        public string DisabledText
        {
            get { return (string)GetValue(DisabledTextProperty); }
            set { SetValue(DisabledTextProperty, value); }
        }


        protected virtual string GetValueText()
        {
            return Text;
        }

        protected virtual void SetValueText()
        {
            // Disabled case: empty Text gives DisabledText, which may be null. Text "12" gives
            // "12" when DisabledText is null or empty, and "n/a" when DisabledText is "n/a".
            if (!this.IsEnabled)
            {
                if (string.IsNullOrEmpty(this.Text))
                {
                    SetValue(ValueTextProperty, DisabledText);
                }
                else
                {
                    SetValue(ValueTextProperty, string.IsNullOrEmpty(DisabledText) ? GetValueText() : DisabledText);
                }

                return;
            }
            SetValue(ValueTextProperty, GetValueText());
        }

        public void SelectAll()
        {
            BeginChange();
            // The caret moves to the end and select-left runs Text.Length + 1 times; for "abc" the
            // loop runs for i = 3..0, and the last step has nothing left to extend.
            CaretIndex = Text.Length;
            for (int i = Text.Length; i >= 0; i--)
                EditingCommands.SelectLeftByCharacter.Execute(null, this);
            EndChange();
        }

        protected override void OnPreviewLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnPreviewLostKeyboardFocus(e);

            var binding = GetBindingExpression(TextProperty);
            if (binding != null)
            {
                // ValidateWithoutUpdate runs the binding's validation rules without writing to the
                // source, and marking the event handled cancels the focus change.
                if (!binding.ValidateWithoutUpdate())
                {
                    e.Handled = true;
                }
            }

            // ValueText is refreshed only when focus really leaves.
            if (!e.Handled)
            {
                SetValueText();
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Key == Key.Escape)
            {
                var binding = GetBindingExpression(TextProperty);
                if (binding != null)
                {
                    // UpdateTarget reloads Text from the source, discarding typed but uncommitted
                    // input.
                    binding.UpdateTarget();
                }
                e.Handled = true;
            }
        }

        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            this.SelectAll();
            e.Handled = true;
        }

        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            base.OnMouseUp(e);
            if (_justGotFocus)
            {
                this.SelectAll();
                _justGotFocus = false;
            }
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            // Checked before base.OnMouseDown, because the base handler is where the box takes
            // keyboard focus.
            if (!this.IsKeyboardFocused)
            {
                _justGotFocus = true;
            }
            else
            {
                _justGotFocus = false;
            }

            base.OnMouseDown(e);

            if (_justGotFocus)
            {
                this.SelectAll();
            }
        }
    }
}
