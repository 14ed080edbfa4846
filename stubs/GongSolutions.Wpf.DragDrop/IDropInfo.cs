// Stand-in for GongSolutions.Wpf.DragDrop (no package registry here serves it): what a drop
// handler is told about a drag over a target and where the dragged data would land.
using System;
using System.Collections;
using System.Windows;

namespace GongSolutions.Wpf.DragDrop
{
    /// <summary>
    /// Where the drop lands relative to the item under the pointer.
    /// </summary>
    [Flags]
    public enum RelativeInsertPosition
    {
        None = 0,
        BeforeTargetItem = 1,
        AfterTargetItem = 2
    }

    /// <summary>
    /// The state of a drag over a drop target.
    /// </summary>
    public interface IDropInfo
    {
        /// <summary>
        /// The dragged item, or the list of dragged items when several selected items are dragged.
        /// </summary>
        object Data { get; }

        /// <summary>
        /// The collection the target shows (its ItemsSource, or its Items when it has none).
        /// </summary>
        IEnumerable TargetCollection { get; }

        /// <summary>
        /// The index in TargetCollection at which the data would be inserted.
        /// </summary>
        int InsertIndex { get; }

        RelativeInsertPosition InsertPosition { get; }

        /// <summary>
        /// The effect the handler allows; None refuses the drop.
        /// </summary>
        DragDropEffects Effects { get; set; }

        /// <summary>
        /// The adorner type that shows the drop position (see DropTargetAdorners), or null for none.
        /// </summary>
        Type DropTargetAdorner { get; set; }
    }
}
