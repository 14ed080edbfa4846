using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace AlroVex.GUIResources.Controls
{
    /// <summary>
    /// The combo box of the assignment dialogs' movement class and option choices: its items are
    /// chosen by their own IsSelected property, and its box shows a summary of the chosen items
    /// (at most MaxItemsInSummary of them, then "...").
    /// </summary>
    public class MultiSelectComboBox : ComboBox
    {
        public static readonly DependencyProperty MaxItemsInSummaryProperty =
            DependencyProperty.Register("MaxItemsInSummary", typeof(int), typeof(MultiSelectComboBox), new PropertyMetadata(3));

        public MultiSelectComboBox()
        {
            // The box shows the summary text, which the user does not type.
            IsEditable = true;
            IsReadOnly = true;
        }

        public int MaxItemsInSummary
        {
            get { return (int)GetValue(MaxItemsInSummaryProperty); }
            set { SetValue(MaxItemsInSummaryProperty, value); }
        }

        /// <summary>
        /// Writes the summary of the items chosen now into the box.
        /// </summary>
        public void UpdateSummary()
        {
            List<object> selected = Items.Cast<object>().Where(IsItemSelected).ToList();
            string summary = string.Join(", ", selected.Take(MaxItemsInSummary));
            if (selected.Count > MaxItemsInSummary)
                summary += ", ...";
            Text = summary;
        }

        private static bool IsItemSelected(object item)
        {
            PropertyInfo property = item?.GetType().GetProperty("IsSelected", BindingFlags.Public | BindingFlags.Instance);
            return property != null && property.GetValue(item) is bool isSelected && isSelected;
        }
    }
}
