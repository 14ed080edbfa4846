/*
 * Lays out child elements in rows that each hold a fixed count of children, set by ItemsPerRow,
 * rather than wrapping by width. Within a row, children sit left to right at their desired sizes.
 * Rows stack downward, and each row is as tall as its tallest child. MeasureOverride totals the
 * row heights and takes the widest row's width. ArrangeOverride repeats the same row breaks to
 * position each child.
 */
using System.Windows;
using System.Windows.Controls;

namespace AlroVex.SI.UI.Controls
{
    public class ItemWrapPanel : Panel
    {
        public ItemWrapPanel()
        {
        }

        static ItemWrapPanel()
        {
            // The default of 1 puts one child per row; both options make any change to the count
            // redo measure and arrange.
            ItemsPerRowProperty = DependencyProperty.Register("ItemsPerRow", typeof(int), typeof(ItemWrapPanel),
                new FrameworkPropertyMetadata(1, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange));
        }

        public static readonly DependencyProperty ItemsPerRowProperty;

        public int ItemsPerRow
        {
            get { return (int)GetValue(ItemsPerRowProperty); }
            set { SetValue(ItemsPerRowProperty, value); }
        }


        protected override Size MeasureOverride(Size availableSize) {

            var totalSize = new Size(0, 0);
            var lineSize = new Size(0, 0);
            int lastX = 0;

            foreach (UIElement child in InternalChildren)
            {
                // Each child is measured against the whole available size, not a column share, so
                // a row's total width may exceed it.
                child.Measure(availableSize);

                lineSize.Width += child.DesiredSize.Width;
                lineSize.Height = System.Math.Max(lineSize.Height, child.DesiredSize.Height);
                
                // Example: with ItemsPerRow 3 and children 10x5, 20x8 and 30x6, the row closes at
                // width 60 and height 8; a value of 0 or less closes a row after every child.
                if (++lastX >= ItemsPerRow)
                {
                    totalSize.Width = System.Math.Max(totalSize.Width, lineSize.Width);
                    totalSize.Height += lineSize.Height;
                    lineSize = new Size(0, 0);
                    lastX = 0;
                }
            }

            // Adds the unfinished last row, e.g. the fourth child when ItemsPerRow is 3.
            if (lastX > 0)
            {
                totalSize.Width = System.Math.Max(totalSize.Width, lineSize.Width);
                totalSize.Height += lineSize.Height;
            }
            
            return totalSize;
        }


        protected override Size ArrangeOverride(Size finalSize)
        {
            double x = 0;
            double y = 0;
            var lastX = 0;
            double largestHeight = 0;

            foreach (UIElement child in this.InternalChildren)
            {
                // next row
                if (lastX >= ItemsPerRow)
                {
                    x = 0;
                    y += largestHeight;
                    lastX = 0;
                    largestHeight = 0;
                }

                // Columns are not aligned across rows, because x grows by each child's own width.
                child.Arrange(new Rect(new Point(x, y), child.DesiredSize));
                x += child.DesiredSize.Width;
                largestHeight = System.Math.Max(largestHeight, child.DesiredSize.Height);
                lastX += 1;
            }

            return finalSize;
        }
    }
}
