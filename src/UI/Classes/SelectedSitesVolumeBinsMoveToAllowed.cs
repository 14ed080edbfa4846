using System;
using System.Collections;
using System.Globalization;
using System.Windows.Data;
using AlroVex.SI.Data;

namespace AlroVex.SI.UI.Classes;

/// <summary>
/// Checks the selected items in the site datagrid to ensure a moderator doesn't involve "parent" folder items and passes volume bins to the move method, hence demands "Sum" as the first selection.
/// </summary>
public class SelectedSitesVolumeBinsMoveToAllowed : IValueConverter
{
    /// <summary>
    /// The first volume bin or bin folder in selection order decides: a bin enables Move, a folder
    /// disables it. Items of other types are skipped.
    /// </summary>
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is IEnumerable selectedItems)
        {
            object lastItem;

            bool returnValue = false;

            foreach (var selectedItem in selectedItems)
            {
                lastItem = selectedItem;

                if (lastItem is SiteVolumeBin)
                {
                    returnValue = true;
                    // Later items are never examined, so a folder selected after a bin does not
                    // disable Move.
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

        // Empty selection or a non-enumerable value both yield false.
        return false;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
