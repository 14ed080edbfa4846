using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Data;

namespace AlroVex.SI.UI.Classes;
public class DataGridRowArrayToColumnValueConverter : IMultiValueConverter
{
    /// <summary>
    /// Multi-value converter for DataGridTextColumn elements bound to a data context of DataRowViews
    /// 
    /// The input consists of a list of 3 values in the ordered sequence [array of objects, integer, string],
    /// corresponding to the collection of items in a DataRowView object, the index of the item in that collection,
    /// and the name of the item's property to be bound to in the cell.
    /// 
    /// The data could alternatively be bound from a data context of a DataTable using a SortMemberPath of 
    /// the form "RowObject[n].PropertyName", but this is another way of effecting the same thing
    /// </summary>
    public object? Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        // Any other number of values, a non-list first value, a non-int index or a non-string
        // property name gives null.
        if(values.Count() == 3)
        {
            if (values[0] is IList Items && values[2] is string Property)
            {
                if (values[1] is int index)
                {
                    // The index must be below the item count, so index 3 with 3 items gives null.
                    if (Items.Count > index)
                    {
                        var Item = Items[index];

                        // The property is looked up by name on the item's runtime type, so a
                        // missing property gives null.
                        if (Item.GetType().GetProperty(Property) is PropertyInfo PropValue)
                            return PropValue.GetValue(Item);
                    }
                }
            }
        }

        return null;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
