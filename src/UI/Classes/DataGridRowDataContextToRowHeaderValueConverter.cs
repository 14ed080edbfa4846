using System;
using System.Data;
using System.Globalization;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Data;

namespace AlroVex.SI.UI.Classes;
public class DataGridRowDataContextToRowHeaderValueConverter : IValueConverter
{
    /// <summary>
    /// Getter for the bound RowHeader property for DataGridRow elements in DataGrids bound to a data context of DataRowViews
    /// </summary>
    /// <returns>Returns a row header name (if found) or the generic "Attraction" row header name.</returns>
    public object? Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Input that is not a row, or not bound to a DataRowView, gives null. A null or empty
        // (DBNull) first item instead leaves the header unchanged.
        if (value is not DataGridRow dataGridRow)
            return null;

        if (dataGridRow.DataContext is not DataRowView dataRow)
            return null;

        // Get the Flow Data object (Desired Flows, Heavy Vehicles or Site) from the first item in the data row

        if (dataRow.Row.ItemArray[0] is not object Item0 || Item0 is DBNull)
            return Binding.DoNothing;

        // Use the Flow Data object's IsEnabled property to check if the row is enabled

        object? IsEnabled = null;

        // IsEnabled stays null when the item's type has no such property; such an item counts as
        // not enabled.
        if (Item0.GetType().GetProperty("IsEnabled") is PropertyInfo IsEnabledProperty)
            IsEnabled = IsEnabledProperty.GetValue(Item0);

        // Rows that are not enabled are set to "Attraction" row header name

        if (IsEnabled is not true)
            return "Attraction";

        // If the Flow Data object has a RowHeaderName property use it to set the row header...

        if (Item0.GetType().GetProperty("RowHeaderName") is PropertyInfo RowHeaderName )
        {
            // Only a string value is used. A null or non-string value falls through to leave the
            // header unchanged.
            if(RowHeaderName.GetValue(Item0) is string RowHeaderValue)
                return RowHeaderValue;
        }

        // Binding.DoNothing keeps the header's current value instead of clearing it.
        return Binding.DoNothing;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
