using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;

namespace AlroVex.SI.UI.Classes;
public class ShowLimitedItemsConverter : IValueConverter
{
    /// <summary>
    /// Converter to limit the number of items to be displayed in the linear network... 
    /// specifically used to limit the number of displayed Analysis Periods for large projects.
    /// </summary>
    public object Convert(object value, Type targetType, object? parameter, CultureInfo culture)
    {
        // The limit comes from the ConverterParameter and must be a boxed int. A string parameter
        // from XAML leaves the list unlimited.
        if(value is IEnumerable Items && parameter is int ItemCount)
        {
            // A zero or negative limit returns the original collection unchanged.
            if(ItemCount > 0)
            {
                // A new list is returned, so a limit of 5 with 12 periods shows only the first 5.
                var limitedItems = new List<object>();

                foreach (var item in Items)
                {
                    if (ItemCount > 0)
                    {
                        limitedItems.Add(item);
                        ItemCount--;
                    }
                    else
                        break;
                }
                return limitedItems;
            }
        }
        return value;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
