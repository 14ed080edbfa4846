/*
 * Holds a data item and a source object as two dependency properties on one object, so WPF
 * bindings can read either one by the path DataItem or Source. A generic form types both values,
 * and a non-generic form stores plain objects.
 */
using System.Windows;

namespace AlroVex.SI.UI.Controls.LegDisplayGrids
{
    /// <summary>
    /// Each closed generic type is its own owner type, so each one registers its own DataItem and
    /// Source properties. The getters cast the stored value back to the type parameter.
    /// </summary>
    public class CellDataItemSource<TDataItem, TSource> : DependencyObject
    {
        public static DependencyProperty DataItemProperty =
            DependencyProperty.Register("DataItem", typeof(TDataItem), typeof(CellDataItemSource<TDataItem, TSource>));

        public static DependencyProperty SourceProperty =
            DependencyProperty.Register("Source", typeof(TSource), typeof(CellDataItemSource<TDataItem, TSource>));

        /// <summary>
        /// Both values go through the property setters, so they are kept in the dependency property
        /// store rather than in plain fields.
        /// </summary>
        public CellDataItemSource(TDataItem dataItem, TSource source)
        {
            DataItem = dataItem;
            Source = source;
        }

        public TDataItem DataItem
        {
            get => (TDataItem)GetValue(DataItemProperty);
            set => SetValue(DataItemProperty, value);
        }

        public TSource Source
        {
            get => (TSource)GetValue(SourceProperty);
            set => SetValue(SourceProperty, value);
        }
    }

    /// <summary>
    /// This untyped form is the one PedestrianVolumesGrid builds for each cell from that cell's row
    /// item and column item.
    /// </summary>
    public class CellDataItemSource : DependencyObject
    {
        public static DependencyProperty DataItemProperty =
            DependencyProperty.Register("DataItem", typeof(object), typeof(CellDataItemSource));

        public static DependencyProperty SourceProperty =
            DependencyProperty.Register("Source", typeof(object), typeof(CellDataItemSource));

        public CellDataItemSource(object dataItem, object source)
        {
            DataItem = dataItem;
            Source = source;
        }

        public object DataItem
        {
            get => GetValue(DataItemProperty);
            set => SetValue(DataItemProperty, value);
        }

        public object Source
        {
            get => GetValue(SourceProperty);
            set => SetValue(SourceProperty, value);
        }
    }
}
