using System;
using System.Collections;
using System.Globalization;
using System.Windows.Data;
using AlroVex.SI.Data;

namespace AlroVex.SI.UI.Classes;

/// <summary>
/// Checks the selected items in the site datagrid to ensure a moderator doesn't involve "parent" folder items and passes volume bins to the move method, hence demands "Sum" as the first selection.
/// </summary>
public class SelectedSitesVolumeBinsMoveToAllowedMultiValue : IMultiValueConverter
{
    /// <summary>
    /// Same first-match rule as the single-value converter, read from values[0]; further bound
    /// values do not affect the result.
    /// </summary>
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        if (values[0] is IEnumerable selectedItems)
        {
            object lastItem;

            bool returnValue = false;

            foreach (var selectedItem in selectedItems)
            {
                lastItem = selectedItem;

                if (lastItem is SiteVolumeBin)
                {
                    returnValue = true;
                    // Stops at the first bin, so folders selected after it do not disable Move.
                    break;
                }
                else if (lastItem is SiteVolumeBinFolder)
                {
                    returnValue = false;
                    break;
                }
            }

            return returnValue;
        }

        // Empty or non-enumerable values[0] yields false, keeping Move disabled.
        return false;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
