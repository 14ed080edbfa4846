/*
 * Reads a DataGridCell's value from the DataRowView behind it, using the column's SortMemberPath
 * as the DataRow column name; any other input gives null, and converting back is not supported.
 */
using System;
using System.Data;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;

namespace AlroVex.SI.UI.Classes;
public class DataRowViewConverter : IValueConverter
{
    public object? Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // All cells must have a DataContext of a DataRowView

        if(value is not DataGridCell cell)
            return null;

        if(cell.DataContext is not DataRowView row)
            return null;

        // SortMemberPath must name a column of the row's table, or the DataRow indexer throws.
        return row.Row[cell.Column.SortMemberPath];
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
