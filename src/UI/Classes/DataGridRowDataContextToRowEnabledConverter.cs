using System;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Data;

namespace AlroVex.SI.UI.Classes;
public class DataGridRowDataContextToRowEnabledConverter : IValueConverter
{
    /// <summary>
    /// The getter for the bound "IsEnabled" property for DataGridRow elements in DataGrids bound to a data context of DataRowViews
    /// </summary>
    public object? Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is not DataGridRow dataGridRow) 
            return null;

        if (dataGridRow.DataContext is not DataRowView dataRow)
            return null;

        // The row is enabled if any item in it has an IsEnabled property that is true. Every item
        // without a bool IsEnabled property counts as not enabled.
        return dataRow.Row.ItemArray.Any(i => i?.GetType().GetProperty("IsEnabled")?.GetValue(i) is true);
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
