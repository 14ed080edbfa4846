/*
 * A numeric text box that keeps a double Value and its Text in step, builds the shown ValueText
 * from the data item's precision rules and units, and checks input with a DataItemValidationRule.
 * The rule is set up from the data item name, base model ID, Site and site control type
 * properties. Changes to these reset its input range when enough of them are known, and publish
 * its RangeText. OnApplyTemplate adds the rule to the Text binding; when that binding updates on
 * lost focus, each key release validates without writing to the source. While the box has keyboard
 * focus, a layout hook scales the caret's width by CaretWidth.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using AlroVex.SI.UI.Extension;
using System.Windows.Markup;
using System.Globalization;
using System.Windows.Data;

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// Uses ValueTextProperty, DisabledText and the SetValueText and GetValueText hooks from
    /// ValidatedTextBox.
    /// </summary>
    public class ValidatedNumericBox : ValidatedTextBox
    {
        /// <summary>
        /// The number in the box: setting it writes its text, and a number typed into the box sets it.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(double), typeof(ValidatedNumericBox),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (o, a) => { var box = (ValidatedNumericBox)o; if (!double.TryParse(box.Text, out double shown) || shown != (double)a.NewValue) box.Text = a.NewValue.ToString(); }));

        /// <summary>
        /// A Value change rewrites Text only when the text does not already parse to the same
        /// number, so setting Value to 3 while the box shows "3.0" keeps "3.0". New text is written
        /// with the current culture's ToString.
        /// </summary>
        public double Value
        {
            get { return (double)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            // The equality check stops the round trip: typing "4.50" (in a culture with a point
            // separator) sets Value to 4.5, and the Value callback sees the text already parses to
            // 4.5 and leaves it alone. Text that does not parse, such as an empty box or "NA",
            // leaves Value unchanged.
            if (double.TryParse(Text, out double value) && value != Value)
                Value = value;
        }

        public static readonly DependencyProperty NumericDataItemNameProperty = DependencyProperty.Register("NumericDataItemName", typeof(string), typeof(ValidatedNumericBox), new UIPropertyMetadata(string.Empty, NumericDataItemNamePropertyChanged));
        public static readonly DependencyProperty SiteProperty = DependencyProperty.Register("Site", typeof(Site), typeof(ValidatedNumericBox), new UIPropertyMetadata(null, SitePropertyChanged));
        /// <summary>
        /// A null BaseModelID reaches the rule as -1.
        /// </summary>
        public static readonly DependencyProperty BaseModelIDProperty = DependencyProperty.Register("BaseModelID", typeof(int?), typeof(ValidatedNumericBox), new UIPropertyMetadata((o, a) => { (o as ValidatedNumericBox).BaseModelIDPropertyChanged(a); }));
        /// <summary>
        /// Has no change callback; it is read only when OnApplyTemplate sets up the rule for an
        /// enabled box without a Site, and null becomes -1.
        /// </summary>
        public static readonly DependencyProperty SiteControlTypeProperty = DependencyProperty.Register("SiteControlType", typeof(enumSISiteControlTypes?), typeof(ValidatedNumericBox), new UIPropertyMetadata(null));
        /// <summary>
        /// Filled only from the rule's RangeText after its data item or input range changes.
        /// </summary>
        public static readonly DependencyProperty RangeTextProperty = DependencyProperty.Register("RangeText", typeof(string), typeof(ValidatedNumericBox), new UIPropertyMetadata(string.Empty));
        /// <summary>
        /// When set, a disabled box holding a negative number shows this text instead of the value.
        /// </summary>
        public static readonly DependencyProperty NegativeTextProperty = DependencyProperty.Register("NegativeText", typeof(string), typeof(ValidatedNumericBox), new UIPropertyMetadata(null));
        /// <summary>
        /// Cast to enumSIDataItemFormattingModes in GetValueText; a value matching none of the
        /// handled modes leaves the typed text as it is.
        /// </summary>
        public static readonly DependencyProperty FormatModeProperty = DependencyProperty.Register("FormatMode", typeof(int), typeof(ValidatedNumericBox), new UIPropertyMetadata(1));

        /// <summary>
        /// The one rule per box. It holds the data item name, base model ID, control type,
        /// precisions, units and range text used by the other members.
        /// </summary>
        private DataItemValidationRule _validator;
        /// <summary>
        /// Units passed to RefreshValueText. Once non-null they replace the rule's units in
        /// GetValueText until another call replaces them.
        /// </summary>
        private string _customUnits;
        /// <summary>
        /// Set when the Text binding updates its source on lost focus, so OnKeyUp can show
        /// validation results while typing.
        /// </summary>
        private bool _manualValidation = false;

        // Specify the width and styling of the "caret" (insert point)
        public static DependencyProperty CaretWidthProperty = DependencyProperty.Register("CaretWidth", typeof(double), typeof(ValidatedNumericBox),
        new FrameworkPropertyMetadata(1.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault | FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Exactly 1 leaves the caret untouched; any other value scales its width in
        /// ValidatedNumericBox_LayoutUpdated, so 3 makes it three times as wide.
        /// </summary>
        public double CaretWidth
        {
            get
            {
                return (double)GetValue(CaretWidthProperty);
            }
            set
            {
                SetValue(CaretWidthProperty, value);
            }
        }

        // Register the numeric data item which will be changed on this object's instance
        private static void NumericDataItemNamePropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            (obj as ValidatedNumericBox).NumericDataItemNamePropertyChanged(args);
        }

        // Register the SITE object which will be connected to this object's instance.
        private static void SitePropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            (obj as ValidatedNumericBox).SitePropertyChanged(args);
        }

        static ValidatedNumericBox()
        {
            // Points the default style key at this type, so a style keyed to ValidatedNumericBox,
            // not the base box's, supplies the template.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ValidatedNumericBox), new FrameworkPropertyMetadata(typeof(ValidatedNumericBox)));
        }

        public ValidatedNumericBox()
        {
            _validator = new DataItemValidationRule();
            // WPF bindings use the element's Language for conversion, so bound text is converted
            // with the same culture that float.Parse and double.TryParse use here.
            Language = XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag);
            IsEnabledChanged += ValidatedNumericBox_IsEnabledChanged;
            LayoutUpdated += ValidatedNumericBox_LayoutUpdated;
        }

        /// <summary>
        /// Runs after every layout pass, so the cheap focus and width checks come first. It then
        /// finds the caret by the runtime type names of the text view, its caret adorner and that
        /// adorner's sub element, and stops quietly if any step finds nothing.
        /// </summary>
        private void ValidatedNumericBox_LayoutUpdated(object sender, EventArgs e)
        {
            if (!IsKeyboardFocusWithin) return;
            if (CaretWidth == 1) return;
            var myAdornerLayer = this.FindChildren<AdornerLayer>(10).FirstOrDefault();
            if (myAdornerLayer == null) return;
            var fe = this.FindChildren<FrameworkElement>(elements => elements.GetType().Name == "TextBoxView", 10).FirstOrDefault();
            if (fe == null) return;
            Adorner[] adorners = myAdornerLayer.GetAdorners(fe);
            if (adorners == null) return;
            var ce = adorners.FirstOrDefault(adorner => adorner.GetType().Name == "CaretElement");
            if (ce == null) return;
            var caret = ce.FindChildren<UIElement>(el => el.GetType().Name == "CaretSubElement", 3).FirstOrDefault();
            if (caret != null)
            {
                // Scales only the X axis, and is set again on each layout pass while focus is
                // within the box.
                caret.RenderTransform = new ScaleTransform(CaretWidth, 1);
            }
        }

        /// <summary>
        /// Enabled boxes show the formatted value. Disabled boxes show DisabledText when empty,
        /// NegativeText for a negative number when NegativeText is set, and otherwise DisabledText
        /// or, if that is empty, the formatted value.
        /// </summary>
        protected override void SetValueText()
        {
            bool isNA = false;
            float value;

            if (IsEnabled)
            {
                SetValue(ValueTextProperty, GetValueText());
                return;
            }
            if (string.IsNullOrEmpty(Text))
            {
                SetValue(ValueTextProperty, DisabledText);
                return;
            }

            isNA = false;

            if (!string.IsNullOrEmpty(NegativeText))
            {
                // Text that fails to parse yields 0 from TryParse, so it never counts as negative.
                // With NegativeText "N/A" on a disabled box, "-2" shows "N/A", while "abc" falls
                // through to DisabledText.
                value = 1;
                float.TryParse(Text, out value);
                if (value < 0) isNA = true;
            }

            if (isNA)         SetValue(ValueTextProperty, NegativeText);
            else              SetValue(ValueTextProperty, string.IsNullOrEmpty(DisabledText) ? GetValueText() : DisabledText);
        }


        /// <summary>
        /// The units given here stay in force for later GetValueText calls, not only for this
        /// refresh.
        /// </summary>
        public void RefreshValueText(string unitsString)
        {
            _customUnits = unitsString;
            RefreshValueText();
        }

        public void RefreshValueText()
        {
            // Re-running OnApplyTemplate sets up the rule and resets its input range again before
            // the value text is rebuilt.
            OnApplyTemplate();
            SetValueText();
        }

        /// <summary>
        /// Returns the rule's data item name, which NumericDataItemNamePropertyChanged copies from
        /// NumericDataItemName.
        /// </summary>
        public string GetNumericDataItem()
        {
            return _validator.DataItemName;
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            // The loop runs once and serves as a block left early by break. ValidateWithoutUpdate
            // runs the binding's rules on the current text without writing it to the source.
            while (true)
            {
                if (!_manualValidation) break;
                var bindingExpression = GetBindingExpression(TextProperty);
                if (bindingExpression == null) break;
                bindingExpression.ValidateWithoutUpdate();
                break;
            }
        }

        void SelectAll_Delayed()
        {
            var thread = new System.Threading.Thread(new System.Threading.ThreadStart(() =>
            {
                try
                {
                    System.Threading.Thread.Sleep(200); // return focus first
                    Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() => // post to the dispatcher
                    {
                        SelectAll();
                        ScrollToHome();
                    }));
                }
                catch (Exception) { } // ignored
            })) { Name = "threadValidatedNumericBoxScrollToStart", Priority = System.Threading.ThreadPriority.Highest };
            thread.Start();
        }

        protected override void OnGotFocus(RoutedEventArgs e)
        {
            base.OnGotFocus(e);
            // Selecting on focus lets a new entry replace the whole number.
            SelectAll();
        }

        /// <summary>
        /// Formats numeric data items by FormatMode and the rule's precisions, then appends units
        /// after one space. Text that cannot be parsed is shown as typed.
        /// </summary>
        protected override string GetValueText()
        {
            var Text = string.Empty;
            var Units = string.Empty;
            float value;
            enumSIDataItemFormattingModes formatMode;
            if (string.IsNullOrEmpty(base.Text)) return string.Empty;
            Text = base.Text;
            while (true)
            {
                if (_validator.DataType != enumSIDataItemDataType.numeric) break;
                try
                {
                    // "NA" passes through unformatted; any other non-number makes float.Parse
                    // throw, and the catch keeps the typed text.
                    if (base.Text=="NA")  { Text = base.Text;  break; }

                    value = float.Parse(base.Text);
                    formatMode = (enumSIDataItemFormattingModes)FormatMode;
                    while (true)
                    {
                        switch (formatMode)
                        {
                            // Decimal mode pads but never trims: it counts the digits after the
                            // current culture's separator and reformats only when there are fewer
                            // than MinDisplayPrecision. With a minimum of 2, "2.5" becomes "2.50",
                            // "2.555" stays, and "2" counts as 0 digits and becomes "2.00".
                            case enumSIDataItemFormattingModes.numericDataItemFormattingMode_Decimal: // Decimal Mode
                                var len = 0;
                                var idx = this.Text.IndexOf(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
                                while (true)
                                {
                                    if (idx < 0) break;
                                    len = this.Text.Length - 1 - idx;
                                    break;
                                }
                                while (true)
                                {
                                    if (len >= _validator.MinDisplayPrecision) break;
                                    Text = value.ToString(string.Format("F{0}", _validator.MinDisplayPrecision));
                                    break;
                                }
                                break;
                            // Always rounds or pads to MaxDisplayPrecision digits, so with 1,
                            // "2.56" shows as "2.6".
                            case enumSIDataItemFormattingModes.numericDataItemFormattingMode_Fixed:
                                Text = value.ToString(string.Format("F{0}", _validator.MaxDisplayPrecision));
                                break;
                            // Hands the value and maximum precision to the resource manager's
                            // formatting helper.
                            case enumSIDataItemFormattingModes.numericDataItemFormattingMode_Field:
                                Text = SIResourceManager.GetFormattedNumericDataItemString_MaxDecDigit(value, _validator.MaxDisplayPrecision);
                                break;
                        }
                        break;
                    }
                }
                catch (Exception) { Text = base.Text; }
                break;
            }
            // Custom units win whenever non-null, even when empty, and then no units are shown.
            while (true)
            {
                if (_customUnits != null)
                {
                    Units = _customUnits;
                    break;
                }
                Units = _validator.Units;
                break;
            }
            // Without units the text is returned bare; otherwise "2.50" with units "kg" gives
            // "2.50 kg".
            while (true)
            {
                if (!string.IsNullOrEmpty(Units)) break;
                return Text;
            }
            return string.Format("{0} {1}", Text, Units);
        }

        public string NumericDataItemName
        {
            get { return (string)GetValue(NumericDataItemNameProperty); }
            set { SetValue(NumericDataItemNameProperty, value); }
        }

        public Site Site
        {
            get { return (Site)GetValue(SiteProperty); }
            set { SetValue(SiteProperty, value); }
        }

        public int? BaseModelID
        {
            get { return (int?)GetValue(BaseModelIDProperty); }
            set { SetValue(BaseModelIDProperty, value); }
        }

        public enumSISiteControlTypes? SiteControlType
        {
            get { return (enumSISiteControlTypes?)GetValue(SiteControlTypeProperty); }
            set { SetValue(SiteControlTypeProperty, value); }
        }

        public string ValueText
        {
            get { return (string)GetValue(ValueTextProperty); }
        }

        /// <summary>
        /// Has no setter; the class writes it through SetValue when the rule's range changes.
        /// </summary>
        public string RangeText
        {
            get { return (string)GetValue(RangeTextProperty); }
        }

        public string NegativeText
        {
            get { return (string)GetValue(NegativeTextProperty); }
            set { SetValue(NegativeTextProperty, value); }
        }

        public int FormatMode
        {
            get { return (int)GetValue(FormatModeProperty); }
            set { SetValue(FormatModeProperty, value); }
        }
        /// <summary>
        /// Reports only the rule's units, not units passed to RefreshValueText, and an empty string
        /// when there is no rule.
        /// </summary>
        public string Units
        {
            get
            {
                while (true)
                {
                    if (_validator == null) break;
                    return _validator.Units;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Copies the new name into the rule. The range is reset only when a Site or BaseModelID is
        /// also present; RangeText is published either way.
        /// </summary>
        protected virtual void NumericDataItemNamePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            while (true)
            {
                if (_validator == null) break;
                _validator.DataItemName = NumericDataItemName;
                var bm = BaseModelID;
                while (true)
                {
                    if (Site == null && !bm.HasValue) break;
                    _validator.ResetInputRange();
                    break;
                }
                SetValue(RangeTextProperty, _validator.RangeText);
                break;
            }
        }

        /// <summary>
        /// A non-null Site supplies the base model ID and control type from its model and resets
        /// the range. Setting Site to null changes nothing, so the rule keeps the last site's
        /// settings.
        /// </summary>
        protected virtual void SitePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            while (true)
            {                
                if (Site == null) break;
                _validator.BaseModelID = Site.Model.Base_model_id;
                _validator.ControlType = (int)Site.Sitecontroltype;
                _validator.ResetInputRange();
                SetValue(RangeTextProperty, _validator.RangeText);
                break;
            }
        }

        /// <summary>
        /// Only enabling triggers a refresh, which sets up the rule again and rebuilds ValueText.
        /// </summary>
        private void ValidatedNumericBox_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            while (true)
            {
                if ((bool)e.NewValue == false) break;
                RefreshValueText();
                break;
            }
        }

        /// <summary>
        /// The range is reset only once a data item name is set; RangeText is published regardless.
        /// </summary>
        protected virtual void BaseModelIDPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            _validator.BaseModelID = BaseModelID ?? -1;
            while (true)
            {
                if (string.IsNullOrEmpty(NumericDataItemName)) break;
                _validator.ResetInputRange();
                break;
            }
            SetValue(RangeTextProperty, _validator.RangeText);
        }

        /// <summary>
        /// Sets up the rule from BaseModelID and SiteControlType only for an enabled box without a
        /// Site, since SitePropertyChanged handles the Site case. It then adds the rule to the Text
        /// binding, if there is one.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            var binding = BindingOperations.GetBinding(this, TextProperty);
            while (true)
            {
                if (Site != null) break;
                if (!IsEnabled) break;
                _validator.BaseModelID = BaseModelID ?? -1;
                _validator.ControlType = SiteControlType == null ? -1 : (int)SiteControlType;
                _validator.ResetInputRange();
                SetValue(RangeTextProperty, _validator.RangeText);
                break;
            }
            while (true)
            {
                if (binding == null) break;
                // With a lost-focus trigger the source updates only when focus leaves, so OnKeyUp
                // is told to validate on each key release.
                if (binding.UpdateSourceTrigger == UpdateSourceTrigger.LostFocus) _manualValidation = true;
                if (_validator == null) break;
                binding.ValidationRules.Add(_validator);
                break;
            }
        }
    }
}
