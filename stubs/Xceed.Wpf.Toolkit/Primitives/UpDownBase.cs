// Stand-in for Xceed.Wpf.Toolkit (no package registry here serves it): a number box with up and
// down buttons that keeps its value between Minimum and Maximum.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Xceed.Wpf.Toolkit.Primitives
{
    /// <summary>
    /// Typed text is taken on Enter or when the box loses focus; text that does not parse is
    /// replaced by the current value, and empty text clears the value. The buttons and the arrow
    /// keys step the value. Every value is clamped to Minimum..Maximum (a null bound is open).
    /// </summary>
    public abstract class UpDownBase<T> : InputBase
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            nameof(Value), typeof(T), typeof(UpDownBase<T>),
            new FrameworkPropertyMetadata(default(T), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged, CoerceValue));

        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register(
            nameof(Minimum), typeof(T), typeof(UpDownBase<T>), new PropertyMetadata(default(T), OnRangeChanged));

        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register(
            nameof(Maximum), typeof(T), typeof(UpDownBase<T>), new PropertyMetadata(default(T), OnRangeChanged));

        private readonly Border _root;
        private readonly TextBox _textBox;

        protected UpDownBase()
        {
            _textBox = new TextBox { BorderThickness = new Thickness(0), VerticalContentAlignment = VerticalAlignment.Center, MinWidth = 40 };
            _textBox.LostKeyboardFocus += (s, e) => CommitText();
            _textBox.PreviewKeyDown += TextBox_PreviewKeyDown;

            var buttons = new UniformGrid { Columns = 1, Rows = 2 };
            buttons.Children.Add(CreateButton("M 0,4 L 4,0 L 8,4 Z", 1));
            buttons.Children.Add(CreateButton("M 0,0 L 8,0 L 4,4 Z", -1));

            var grid = new Grid();
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            Grid.SetColumn(buttons, 1);
            grid.Children.Add(_textBox);
            grid.Children.Add(buttons);

            _root = new Border { BorderBrush = SystemColors.ControlDarkBrush, BorderThickness = new Thickness(1), Child = grid };
            AddVisualChild(_root);
        }

        public T Value
        {
            get { return (T)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public T Minimum
        {
            get { return (T)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        public T Maximum
        {
            get { return (T)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        protected override int VisualChildrenCount => 1;

        protected override Visual GetVisualChild(int index) => _root;

        protected abstract bool TryParseValue(string text, out T value);

        /// <summary>
        /// The value one step up (direction 1) or down (direction -1), before clamping.
        /// </summary>
        protected abstract T Step(T value, int direction);

        private RepeatButton CreateButton(string arrow, int direction)
        {
            var button = new RepeatButton
            {
                Focusable = false,
                Padding = new Thickness(3, 0, 3, 0),
                Content = new Path { Data = Geometry.Parse(arrow), Fill = SystemColors.ControlTextBrush }
            };
            button.Click += (s, e) => Spin(direction);
            return button;
        }

        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Enter:
                    CommitText();
                    break;
                case Key.Up:
                    Spin(1);
                    break;
                case Key.Down:
                    Spin(-1);
                    break;
                default:
                    return;
            }

            e.Handled = true;
        }

        private void Spin(int direction)
        {
            CommitText();
            Value = Step(Value, direction);
        }

        private void CommitText()
        {
            if (string.IsNullOrWhiteSpace(_textBox.Text))
                Value = default;
            else if (TryParseValue(_textBox.Text, out T value))
                Value = value;

            ShowValue();
        }

        private void ShowValue() => _textBox.Text = Convert.ToString(Value, CultureInfo.CurrentCulture);

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) => ((UpDownBase<T>)d).ShowValue();

        private static void OnRangeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) => d.CoerceValue(ValueProperty);

        private static object CoerceValue(DependencyObject d, object baseValue)
        {
            var upDown = (UpDownBase<T>)d;
            var value = (T)baseValue;
            Comparer<T> comparer = Comparer<T>.Default;

            if (value == null)
                return value;
            if (upDown.Minimum != null && comparer.Compare(value, upDown.Minimum) < 0)
                return upDown.Minimum;
            if (upDown.Maximum != null && comparer.Compare(value, upDown.Maximum) > 0)
                return upDown.Maximum;
            return value;
        }
    }
}
