/*
 * Holds a named pair of values and decides at construction whether they match. The rules depend on
 * type: nulls, dates, floats rounded to four places, strings, and everything else by Equals.
 * IsEquals exposes the result. If FirstValue or SecondValue changes afterwards, Process must be
 * called again to refresh it.
 */
using System;

namespace AlroVex.SI.UI.Classes
{
    public class ValueComparer
    {
        public string Name { get; set; }
        public object FirstValue { get; set; }
        public object SecondValue { get; set; }
        public bool IsEquals { get { return _equals; } }
        public string Formatter { get; set; }
        private bool _equals = false;

        public ValueComparer(string name, object firstValue, object secondValue, string formatter)
        {
            Name = name;
            FirstValue = firstValue;
            SecondValue = secondValue;
            Formatter = formatter;

            Process();
        }

        public void Process()
        {
            if (FirstValue == null)
            {
                if (SecondValue == null)
                {
                    _equals = true;
                }
            }
            else if (SecondValue == null)
            {
                _equals = false;
            }
            else if (FirstValue.GetType() == typeof(System.DateTime))
            {
                // SecondValue must also be a DateTime here, because CompareTo(object) throws
                // ArgumentException for any other non-null type.
                _equals = ((System.DateTime)FirstValue).CompareTo(SecondValue) == 0;
            }
            else if (FirstValue.GetType() == typeof(float))
            {
                // This runs before the type check, so a float can match a double or decimal. For
                // example, 0.12341f and 0.12344 both round to 0.1234 and count as equal.
                _equals = Math.Round(System.Convert.ToDecimal(FirstValue), 4).Equals(Math.Round(System.Convert.ToDecimal(SecondValue), 4));
            }
            else if (FirstValue.GetType().Equals(SecondValue.GetType()) == false)
            {
                _equals = false;
            }
            else if (FirstValue.GetType().Name == "String")
            {
                // String.CompareTo compares using the current culture, not ordinal equality.
                _equals = ((string)FirstValue).CompareTo(SecondValue) == 0;
            }                
            else if (FirstValue.GetType().IsValueType)
            {
                _equals = FirstValue.Equals(SecondValue);
            }
            else
            {
                _equals = FirstValue.Equals(SecondValue);
            }
        }

        public override string ToString()
        {
            return string.Format("{0} <-> {1}", FirstValue, SecondValue);
        }
    }
}
