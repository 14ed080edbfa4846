/*
 * Builds the label "ID:<id> [<name>]" from a bound site name and site ID, then shortens it to the
 * length given in the converter parameter. A shortened label keeps the first characters, adds
 * "..." and ends with the last three characters of the full label. An optional third bound value,
 * a ListBox, lowers the limit by 5 while its vertical scroll bar is visible, except for the four
 * network lists named below.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using AlroVex.SI.UI.Extension;

namespace AlroVex.SI.UI.Classes
{
    public class SiteNetworkTextTruncatorConvertor : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string temp = values[0] as string;          // Site name
            string temp2 = values[1] as string;         // Site ID
            int maxLength = 10;
            // TryParse overwrites maxLength with 0 on failure, so the initial 10 never takes
            // effect; an unparsable parameter returns the label untruncated at the next check.
            bool isMaxLengthValid = int.TryParse(parameter as string, out maxLength);
            string result = "";

            // If either the name or the ID is missing, the label stays empty.
            if (temp != null && temp2 != null)
                result = "ID:" + temp2 + " [" + temp + "]";

            if (!isMaxLengthValid) return result;
            if (temp == null) return result;

            if (values.Length > 2)
            {
                // Get list box
                System.Windows.Controls.ListBox list1 = (values[2] as System.Windows.Controls.ListBox);
                if (list1 != null)
                {
                    // Get vertical scroll bar of this list
                    System.Windows.Controls.ScrollViewer scrollList1 = Enumerable.FirstOrDefault(ExtensionMethods.FindChildren<System.Windows.Controls.ScrollViewer>(list1, 3, 0));

                    // Check visibility and if yes shorten text
                    if (scrollList1 != null && scrollList1.ComputedVerticalScrollBarVisibility == Visibility.Visible
                        && list1.Name != "listBoxNetworkA" && list1.Name != "listBoxNetworkB"
                        && list1.Name != "NetworkAList" && list1.Name != "NetworkBList")
                        maxLength -= 5;
                }
            }

            // Truncate text if necessary
            if (result.Length <= maxLength)
            {
                return result;
            }
            else if (result.Length - maxLength > 3)
            {
                // Example with maxLength 10: "ID:42 [Main Street]" (19 characters) becomes "ID:42
                // [Mai...et]".
                return result.Substring(0, maxLength) + "..." + result.Substring(result.Length - 3);
            }
            // An excess of 1, 2 or 3 characters drops 3, 2 or 1 characters before the ellipsis.
            // For example, maxLength 10 with a 12-character label keeps 8 characters, then "...",
            // then the last 3.
            string pre = result.Substring(0, maxLength - (result.Length - maxLength == 1 ? 3 : result.Length - maxLength == 3 ? 1 : 2));
            return pre + "..." + result.Substring(result.Length - 3);
        }


        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
