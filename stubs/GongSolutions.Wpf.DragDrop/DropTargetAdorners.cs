// Stand-in for GongSolutions.Wpf.DragDrop (no package registry here serves it): the adorners that
// show a drop target where the dragged data would land.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace GongSolutions.Wpf.DragDrop
{
    /// <summary>
    /// The adorner types a drop handler can name in IDropInfo.DropTargetAdorner.
    /// </summary>
    public static class DropTargetAdorners
    {
        /// <summary>
        /// A line at the insertion point.
        /// </summary>
        public static Type Insert => typeof(DropTargetInsertionAdorner);
    }

    internal abstract class DropTargetAdorner : Adorner
    {
        protected DropTargetAdorner(UIElement adornedElement)
            : base(adornedElement)
        {
            IsHitTestVisible = false;
        }

        public DropInfo DropInfo { get; set; }
    }

    internal class DropTargetInsertionAdorner : DropTargetAdorner
    {
        public DropTargetInsertionAdorner(UIElement adornedElement)
            : base(adornedElement)
        {
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            var itemsControl = DropInfo?.VisualTarget as ItemsControl;
            if (itemsControl == null)
                return;

            FrameworkElement container = DropInfo.TargetItemContainer;
            bool after = DropInfo.InsertPosition.HasFlag(RelativeInsertPosition.AfterTargetItem);

            // Below the items the line goes under the last one.
            if (container == null && itemsControl.Items.Count > 0)
            {
                container = itemsControl.ItemContainerGenerator.ContainerFromIndex(itemsControl.Items.Count - 1) as FrameworkElement;
                after = true;
            }

            Rect line = new Rect(0, 0, AdornedElement.RenderSize.Width, 0);
            if (container != null && container.IsDescendantOf(AdornedElement))
            {
                Rect bounds = container.TransformToAncestor(AdornedElement).TransformBounds(new Rect(container.RenderSize));
                line = new Rect(bounds.Left, after ? bounds.Bottom : bounds.Top, bounds.Width, 0);
            }

            drawingContext.DrawLine(new Pen(SystemColors.HighlightBrush, 2), line.TopLeft, line.TopRight);
        }
    }
}
