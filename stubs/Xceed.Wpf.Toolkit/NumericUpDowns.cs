// Stand-in for Xceed.Wpf.Toolkit (no package registry here serves it): the whole-number and the
// decimal number boxes.
using System;
using System.Globalization;
using Xceed.Wpf.Toolkit.Primitives;

namespace Xceed.Wpf.Toolkit
{
    /// <summary>
    /// Steps by one.
    /// </summary>
    public class IntegerUpDown : UpDownBase<int?>
    {
        protected override bool TryParseValue(string text, out int? value)
        {
            bool parsed = int.TryParse(text, NumberStyles.Integer | NumberStyles.AllowThousands, CultureInfo.CurrentCulture, out int number);
            value = number;
            return parsed;
        }

        protected override int? Step(int? value, int direction) => (value ?? 0) + direction;
    }

    /// <summary>
    /// Steps by Increment.
    /// </summary>
    public class DoubleUpDown : UpDownBase<double?>
    {
        public double? Increment { get; set; } = 1;

        protected override bool TryParseValue(string text, out double? value)
        {
            bool parsed = double.TryParse(text, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.CurrentCulture, out double number);
            value = number;
            return parsed;
        }

        /// <summary>
        /// Rounded to 10 decimals so that steps of 0.1 do not gather binary noise (0.30000000000000004).
        /// </summary>
        protected override double? Step(double? value, int direction) => Math.Round((value ?? 0) + direction * (Increment ?? 1), 10);
    }
}
