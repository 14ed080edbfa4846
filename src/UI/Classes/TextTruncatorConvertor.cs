using System;
using System.Windows.Data;

namespace AlroVex.SI.UI.Classes
{
    /// <summary>
    /// Shortens text to maxLength (taken from the converter parameter), keeping the last 3
    /// characters after an ellipsis.
    /// </summary>
    public class TextTruncatorConvertor : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string item1;

            // Get text
            if (values[0] == null) return "";
            else item1 = values[0] as string;

            // Check if maxLength is valid
            if (!int.TryParse(parameter as string, out int maxLength))
            {
                // If invalid, skip truncating. If we set it to 0 it will break the 
                // display name of the movements class that links to the turning 
                // movement columns in assignment views.
                return item1;
            }

            // A non-string first value comes through as null here.
            if (item1 == null) return item1;
            if (item1.Length <= maxLength)
            {
                return item1;
            }
            else if (item1.Length - maxLength > 3)
            {
                // Example: a 20-character text with maxLength 10 gives the first 10 characters,
                // then "...", then the last 3, for 16 characters in all.
                return item1.Substring(0, maxLength) + "..." + item1.Substring(item1.Length - 3);
            }

            // Truncate text and return
            string pre = item1.Substring(0, maxLength - (item1.Length - maxLength == 1 ? 3 : item1.Length - maxLength == 3 ? 1 : 2));
            // When the text is 1 to 3 characters over the limit, the head is cut to maxLength
            // minus 3, 2 or 1. Example: length 12, maxLength 10 gives 8 characters, then "...",
            // then the last 3.
            return pre + "..." + item1.Substring(item1.Length - 3);
        }


        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
