using System.Globalization;

namespace AlroVex.Tools
{
    /// <summary>
    /// Conversions of stored text.
    /// </summary>
    public static class Conversion
    {
        /// <summary>
        /// The whole number the text holds (invariant culture), 0 when it holds none.
        /// </summary>
        public static int StringToInt(string text)
        {
            return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out int value) ? value : 0;
        }
    }
}
