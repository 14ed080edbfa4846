// Stand-in for GongSolutions.Wpf.DragDrop (no package registry here serves it): works out from a
// drag event where on an items control the dragged data would be inserted.
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using GongSolutions.Wpf.DragDrop.Utilities;

namespace GongSolutions.Wpf.DragDrop
{
    internal class DropInfo : IDropInfo
    {
        /// <summary>
        /// Over an item the data goes before it when the pointer is in the item's upper half and
        /// after it otherwise; below the last item it goes at the end.
        /// </summary>
        public DropInfo(UIElement visualTarget, object data, DragEventArgs e)
        {
            Data = data;
            VisualTarget = visualTarget;

            if (visualTarget is not ItemsControl itemsControl)
                return;

            TargetCollection = itemsControl.ItemsSource is ICollectionView view
                ? view.SourceCollection
                : itemsControl.ItemsSource ?? itemsControl.Items;
            InsertIndex = itemsControl.Items.Count;

            UIElement origin = (e.OriginalSource as DependencyObject)?.GetVisualAncestor<UIElement>();
            var container = origin == null ? null : ItemsControl.ContainerFromElement(itemsControl, origin) as FrameworkElement;
            int index = container == null ? -1 : itemsControl.ItemContainerGenerator.IndexFromContainer(container);

            if (index < 0)
                return;

            TargetItemContainer = container;
            bool before = e.GetPosition(container).Y < container.ActualHeight / 2;
            InsertIndex = before ? index : index + 1;
            InsertPosition = before ? RelativeInsertPosition.BeforeTargetItem : RelativeInsertPosition.AfterTargetItem;
        }

        public object Data { get; }

        public IEnumerable TargetCollection { get; }

        public int InsertIndex { get; }

        public RelativeInsertPosition InsertPosition { get; }

        public DragDropEffects Effects { get; set; } = DragDropEffects.None;

        public Type DropTargetAdorner { get; set; }

        /// <summary>
        /// The element the drop target properties are set on.
        /// </summary>
        public UIElement VisualTarget { get; }

        /// <summary>
        /// The item container under the pointer, or null below the items.
        /// </summary>
        public FrameworkElement TargetItemContainer { get; }
    }
}
