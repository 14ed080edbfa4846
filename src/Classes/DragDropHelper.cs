using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using AlroVex.SI.Data;

namespace AlroVex.SI.Classes
{
    /// <summary>
    /// Attached properties that let the items of an items control (a list, tree or tab control) be
    /// dragged to another place in the same control or into another control that is a drop target.
    /// The dragged item is shown with the source's drag template, the item under the mouse is
    /// highlighted, and on the drop the item is moved in the items source (or the items when the
    /// control has no source), before the item under the mouse or after it when the mouse is on its
    /// lower or right half. In a tree (a project pane) the item is moved through the project's own
    /// moves instead.
    /// </summary>
    public static class DragDropHelper
    {
        private static readonly string dragFormat = typeof(DragDropHelper).FullName;

        public static readonly DependencyProperty IsDragSourceProperty =
            DependencyProperty.RegisterAttached("IsDragSource", typeof(bool), typeof(DragDropHelper), new UIPropertyMetadata(false, IsDragSourceChanged));

        public static readonly DependencyProperty IsDropTargetProperty =
            DependencyProperty.RegisterAttached("IsDropTarget", typeof(bool), typeof(DragDropHelper), new UIPropertyMetadata(false, IsDropTargetChanged));

        public static readonly DependencyProperty DragDropTemplateProperty =
            DependencyProperty.RegisterAttached("DragDropTemplate", typeof(DataTemplate), typeof(DragDropHelper), new UIPropertyMetadata(null));

        private static ItemsControl sourceItemsControl;
        private static object draggedData;
        private static Point initialMousePosition;
        private static DraggedAdorner draggedAdorner;
        private static SelectionAdorner selectionAdorner;

        public static bool GetIsDragSource(DependencyObject obj) => (bool)obj.GetValue(IsDragSourceProperty);

        public static void SetIsDragSource(DependencyObject obj, bool value) => obj.SetValue(IsDragSourceProperty, value);

        public static bool GetIsDropTarget(DependencyObject obj) => (bool)obj.GetValue(IsDropTargetProperty);

        public static void SetIsDropTarget(DependencyObject obj, bool value) => obj.SetValue(IsDropTargetProperty, value);

        public static DataTemplate GetDragDropTemplate(DependencyObject obj) => (DataTemplate)obj.GetValue(DragDropTemplateProperty);

        public static void SetDragDropTemplate(DependencyObject obj, DataTemplate value) => obj.SetValue(DragDropTemplateProperty, value);

        private static void IsDragSourceChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            if (obj is not ItemsControl itemsControl) return;

            itemsControl.PreviewMouseLeftButtonDown -= DragSource_PreviewMouseLeftButtonDown;
            itemsControl.PreviewMouseMove -= DragSource_PreviewMouseMove;
            itemsControl.PreviewMouseLeftButtonUp -= DragSource_PreviewMouseLeftButtonUp;
            if ((bool)e.NewValue)
            {
                itemsControl.PreviewMouseLeftButtonDown += DragSource_PreviewMouseLeftButtonDown;
                itemsControl.PreviewMouseMove += DragSource_PreviewMouseMove;
                itemsControl.PreviewMouseLeftButtonUp += DragSource_PreviewMouseLeftButtonUp;
            }
        }

        private static void IsDropTargetChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            if (obj is not ItemsControl itemsControl) return;

            itemsControl.PreviewDragEnter -= DropTarget_PreviewDragOver;
            itemsControl.PreviewDragOver -= DropTarget_PreviewDragOver;
            itemsControl.PreviewDragLeave -= DropTarget_PreviewDragLeave;
            itemsControl.PreviewDrop -= DropTarget_PreviewDrop;
            itemsControl.AllowDrop = (bool)e.NewValue;
            if ((bool)e.NewValue)
            {
                itemsControl.PreviewDragEnter += DropTarget_PreviewDragOver;
                itemsControl.PreviewDragOver += DropTarget_PreviewDragOver;
                itemsControl.PreviewDragLeave += DropTarget_PreviewDragLeave;
                itemsControl.PreviewDrop += DropTarget_PreviewDrop;
            }
        }

        #region Drag source

        private static void DragSource_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var itemsControl = (ItemsControl)sender;
            FrameworkElement container = ContainerFromElement(itemsControl, e.OriginalSource as DependencyObject);

            sourceItemsControl = null;
            draggedData = null;
            if (container == null) return;

            sourceItemsControl = itemsControl;
            draggedData = ItemsControl.ItemsControlFromItemContainer(container).ItemContainerGenerator.ItemFromContainer(container);
            if (draggedData == DependencyProperty.UnsetValue) draggedData = container;
            initialMousePosition = e.GetPosition(itemsControl);
        }

        private static void DragSource_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (draggedData == null || sender != sourceItemsControl || e.LeftButton != MouseButtonState.Pressed) return;

            Vector moved = e.GetPosition(sourceItemsControl) - initialMousePosition;
            if (System.Math.Abs(moved.X) < SystemParameters.MinimumHorizontalDragDistance &&
                System.Math.Abs(moved.Y) < SystemParameters.MinimumVerticalDragDistance) return;

            var data = new DataObject(dragFormat, draggedData);
            try
            {
                DragDrop.DoDragDrop(sourceItemsControl, data, DragDropEffects.Move);
            }
            finally
            {
                RemoveAdorners();
                draggedData = null;
            }
        }

        private static void DragSource_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            draggedData = null;
        }

        #endregion

        #region Drop target

        private static void DropTarget_PreviewDragOver(object sender, DragEventArgs e)
        {
            var target = (ItemsControl)sender;
            object data = e.Data.GetData(dragFormat);
            if (data == null || GetItems(target) == null)
            {
                e.Effects = DragDropEffects.None;
                e.Handled = true;
                RemoveAdorners();
                return;
            }

            e.Effects = DragDropEffects.Move;

            var layer = AdornerLayer.GetAdornerLayer(target);
            if (layer != null)
            {
                if (draggedAdorner == null || draggedAdorner.AdornedElement != target)
                {
                    draggedAdorner?.Detach();
                    draggedAdorner = new DraggedAdorner(target, layer, data, GetDragDropTemplate(sourceItemsControl ?? target));
                }
                draggedAdorner.SetPosition(e.GetPosition(target));

                UIElement over = ContainerFromElement(target, e.OriginalSource as DependencyObject);
                if (selectionAdorner?.AdornedElement != over)
                {
                    selectionAdorner?.Detach();
                    selectionAdorner = null;
                    var overLayer = over == null ? null : AdornerLayer.GetAdornerLayer(over);
                    if (overLayer != null) selectionAdorner = new SelectionAdorner(over, overLayer);
                }
            }

            e.Handled = true;
        }

        private static void DropTarget_PreviewDragLeave(object sender, DragEventArgs e)
        {
            RemoveAdorners();
            e.Handled = true;
        }

        private static void DropTarget_PreviewDrop(object sender, DragEventArgs e)
        {
            var target = (ItemsControl)sender;
            object data = e.Data.GetData(dragFormat);
            RemoveAdorners();

            FrameworkElement over = ContainerFromElement(target, e.OriginalSource as DependencyObject);
            ItemsControl owner = over == null ? target : ItemsControl.ItemsControlFromItemContainer(over);
            IList targetItems = GetItems(owner);
            if (data == null || targetItems == null) return;

            int insertIndex = targetItems.Count;
            object overItem = null;
            if (over != null)
            {
                overItem = owner.ItemContainerGenerator.ItemFromContainer(over);
                if (overItem == DependencyProperty.UnsetValue) overItem = over;
                int overIndex = targetItems.IndexOf(overItem);
                if (overIndex >= 0)
                {
                    Point position = e.GetPosition(over);
                    bool afterItem = target is TabControl
                        ? position.X > over.ActualWidth / 2
                        : position.Y > over.ActualHeight / 2;
                    insertIndex = afterItem ? overIndex + 1 : overIndex;
                }
            }

            if (target is TreeView)
            {
                MoveInProject(data, owner is TreeViewItem ? owner.DataContext : null, overItem, targetItems, insertIndex);
                e.Handled = true;
                return;
            }

            IList sourceItems = sourceItemsControl == null ? null : GetItems(sourceItemsControl);
            int sourceIndex = sourceItems == null ? -1 : sourceItems.IndexOf(data);
            if (sourceIndex >= 0)
            {
                if (sourceItems == targetItems && (insertIndex == sourceIndex || insertIndex == sourceIndex + 1))
                {
                    e.Handled = true;
                    return;
                }
                sourceItems.RemoveAt(sourceIndex);
                if (sourceItems == targetItems && sourceIndex < insertIndex) insertIndex--;
            }

            targetItems.Insert(insertIndex, data);
            if (target is System.Windows.Controls.Primitives.Selector selector) selector.SelectedItem = data;
            e.Handled = true;
        }

        #endregion

        /// <summary>
        /// The container of the item under the mouse: in a tree, that of the innermost item (a site
        /// rather than its folder).
        /// </summary>
        private static FrameworkElement ContainerFromElement(ItemsControl itemsControl, DependencyObject element)
        {
            var container = ItemsControl.ContainerFromElement(itemsControl, element) as FrameworkElement;
            while (container is ItemsControl items && ItemsControl.ContainerFromElement(items, element) is FrameworkElement inner)
                container = inner;
            return container;
        }

        /// <summary>
        /// A drop in a project pane: a site, network or volume bin goes into the folder it is dropped
        /// in (the folder under the mouse, or that of the items around it) with the project's Move To,
        /// then up or down to its place among them; a folder dropped among the folders goes up or
        /// down to its place. The list is the one the items were shown from before the move.
        /// </summary>
        private static void MoveInProject(object data, object parent, object overItem, IList items, int insertIndex)
        {
            object folder = parent ?? overItem;
            Action<bool> move;
            switch (data)
            {
                case Site site when folder is SiteFolder siteFolder:
                    siteFolder.Project.MoveSitesToFolder(new[] { site }, siteFolder);
                    move = up => siteFolder.Project.MoveSite(site, up);
                    break;
                case Network network when folder is NetworkFolder networkFolder:
                    networkFolder.Project.MoveNetworksToFolder(new[] { network }, networkFolder);
                    move = up => networkFolder.Project.MoveNetwork(network, up);
                    break;
                case SiteVolumeBin bin when folder is SiteVolumeBinFolder binFolder:
                    binFolder.Project.MoveSiteVolumeBinsToFolder(new[] { bin }, binFolder);
                    move = up => { if (up) binFolder.MoveVolumeBinUp(bin); else binFolder.MoveVolumeBinDown(bin); };
                    break;
                case AssignVolumeBin bin when folder is AssignVolumeBinFolder binFolder:
                    binFolder.Project.MoveAssignVolumeBinsToFolder(new[] { bin }, binFolder);
                    move = up => { if (up) binFolder.MoveVolumeBinUp(bin); else binFolder.MoveVolumeBinDown(bin); };
                    break;
                case SiteFolder siteFolder when parent == null:
                    move = up => siteFolder.Project.MoveSiteFolder(siteFolder, up);
                    break;
                case NetworkFolder networkFolder when parent == null:
                    move = up => networkFolder.Project.MoveNetworkFolder(networkFolder, up);
                    break;
                case SiteVolumeBinFolder binFolder when parent == null:
                    move = up => binFolder.Project.MoveSiteVolumeBinFolder(binFolder, up);
                    break;
                case AssignVolumeBinFolder binFolder when parent == null:
                    move = up => binFolder.Project.MoveAssignVolumeBinFolder(binFolder, up);
                    break;
                default:
                    return;
            }

            // Dropped on a folder's own row, an item goes to the end of that folder.
            int index = items.IndexOf(data);
            if (parent == null && index < 0) return;
            int at = index >= 0 ? index : items.Count;
            int to = index >= 0 && index < insertIndex ? insertIndex - 1 : insertIndex;
            for (; at > to; at--) move(true);
            for (; at < to; at++) move(false);
        }

        /// <summary>
        /// The list the items of the control come from: its items source when that is a list that
        /// can change, its own items when it has no source, and null otherwise.
        /// </summary>
        private static IList GetItems(ItemsControl itemsControl)
        {
            if (itemsControl.ItemsSource == null) return itemsControl.Items;
            if (itemsControl.ItemsSource is IList list && !list.IsReadOnly && !list.IsFixedSize) return list;
            return null;
        }

        private static void RemoveAdorners()
        {
            draggedAdorner?.Detach();
            draggedAdorner = null;
            selectionAdorner?.Detach();
            selectionAdorner = null;
        }

        /// <summary>
        /// Shows the dragged item, drawn with the drag template, at the mouse position.
        /// </summary>
        private class DraggedAdorner : Adorner
        {
            private readonly AdornerLayer adornerLayer;
            private readonly ContentPresenter contentPresenter;
            private Point position;

            public DraggedAdorner(UIElement adornedElement, AdornerLayer adornerLayer, object data, DataTemplate template) : base(adornedElement)
            {
                this.adornerLayer = adornerLayer;
                contentPresenter = new ContentPresenter { Content = data is UIElement ? data.ToString() : data, ContentTemplate = template, Opacity = 0.7 };
                IsHitTestVisible = false;
                AddVisualChild(contentPresenter);
                adornerLayer.Add(this);
            }

            public void SetPosition(Point point)
            {
                position = point;
                adornerLayer.Update(AdornedElement);
            }

            protected override Size MeasureOverride(Size constraint)
            {
                contentPresenter.Measure(constraint);
                return contentPresenter.DesiredSize;
            }

            protected override Size ArrangeOverride(Size finalSize)
            {
                contentPresenter.Arrange(new Rect(finalSize));
                return finalSize;
            }

            protected override Visual GetVisualChild(int index) => contentPresenter;

            protected override int VisualChildrenCount => 1;

            public override GeneralTransform GetDesiredTransform(GeneralTransform transform)
            {
                var result = new GeneralTransformGroup();
                result.Children.Add(base.GetDesiredTransform(transform));
                result.Children.Add(new TranslateTransform(position.X, position.Y));
                return result;
            }

            public void Detach()
            {
                adornerLayer.Remove(this);
            }
        }
    }
}
