// Stand-in for GongSolutions.Wpf.DragDrop (no package registry here serves it): the attached
// properties that make an items control a drag source and a drop target, the dragging of its items
// and the calls to the drop handler.
using System;
using System.Collections;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using GongSolutions.Wpf.DragDrop.Utilities;

[assembly: XmlnsDefinition("urn:gong-wpf-dragdrop", "GongSolutions.Wpf.DragDrop")]

namespace GongSolutions.Wpf.DragDrop
{
    public static class DragDrop
    {
        private const string DataFormat = "GongSolutions.Wpf.DragDrop";

        private static UIElement _dragSource;
        private static object _dragItem;
        private static Point _dragStart;
        private static DropTargetAdorner _adorner;

        public static readonly DependencyProperty IsDragSourceProperty = DependencyProperty.RegisterAttached(
            "IsDragSource", typeof(bool), typeof(DragDrop), new UIPropertyMetadata(false, OnIsDragSourceChanged));

        public static readonly DependencyProperty IsDropTargetProperty = DependencyProperty.RegisterAttached(
            "IsDropTarget", typeof(bool), typeof(DragDrop), new UIPropertyMetadata(false, OnIsDropTargetChanged));

        public static readonly DependencyProperty DropHandlerProperty = DependencyProperty.RegisterAttached(
            "DropHandler", typeof(IDropTarget), typeof(DragDrop));

        public static bool GetIsDragSource(UIElement target) => (bool)target.GetValue(IsDragSourceProperty);

        public static void SetIsDragSource(UIElement target, bool value) => target.SetValue(IsDragSourceProperty, value);

        public static bool GetIsDropTarget(UIElement target) => (bool)target.GetValue(IsDropTargetProperty);

        public static void SetIsDropTarget(UIElement target, bool value) => target.SetValue(IsDropTargetProperty, value);

        public static IDropTarget GetDropHandler(UIElement target) => (IDropTarget)target.GetValue(DropHandlerProperty);

        public static void SetDropHandler(UIElement target, IDropTarget value) => target.SetValue(DropHandlerProperty, value);

        private static void OnIsDragSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var element = (UIElement)d;
            element.PreviewMouseLeftButtonDown -= DragSource_PreviewMouseLeftButtonDown;
            element.PreviewMouseMove -= DragSource_PreviewMouseMove;
            element.PreviewMouseLeftButtonUp -= DragSource_PreviewMouseLeftButtonUp;

            if ((bool)e.NewValue)
            {
                element.PreviewMouseLeftButtonDown += DragSource_PreviewMouseLeftButtonDown;
                element.PreviewMouseMove += DragSource_PreviewMouseMove;
                element.PreviewMouseLeftButtonUp += DragSource_PreviewMouseLeftButtonUp;
            }
        }

        private static void OnIsDropTargetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var element = (UIElement)d;
            element.PreviewDragEnter -= DropTarget_PreviewDragOver;
            element.PreviewDragOver -= DropTarget_PreviewDragOver;
            element.PreviewDragLeave -= DropTarget_PreviewDragLeave;
            element.PreviewDrop -= DropTarget_PreviewDrop;
            element.AllowDrop = (bool)e.NewValue;

            if ((bool)e.NewValue)
            {
                element.PreviewDragEnter += DropTarget_PreviewDragOver;
                element.PreviewDragOver += DropTarget_PreviewDragOver;
                element.PreviewDragLeave += DropTarget_PreviewDragLeave;
                element.PreviewDrop += DropTarget_PreviewDrop;
            }
        }

        /// <summary>
        /// A press on an item remembers it; a press on a scroll bar, in a text box (to select text)
        /// or outside the items drags nothing.
        /// </summary>
        private static void DragSource_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _dragSource = null;
            _dragItem = null;

            var origin = e.OriginalSource as DependencyObject;
            if (sender is not ItemsControl itemsControl || origin == null
                || origin.GetVisualAncestor<ScrollBar>() != null || origin.GetVisualAncestor<TextBoxBase>() != null)
                return;

            DependencyObject container = ItemsControl.ContainerFromElement(itemsControl, origin.GetVisualAncestor<UIElement>());
            if (container == null)
                return;

            _dragSource = itemsControl;
            _dragItem = itemsControl.ItemContainerGenerator.ItemFromContainer(container);
            _dragStart = e.GetPosition(itemsControl);
        }

        private static void DragSource_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            _dragSource = null;
            _dragItem = null;
        }

        /// <summary>
        /// Once the pointer has moved past the system drag distance the item is dragged; when it
        /// is one of several selected items, all the selected items are dragged as a list.
        /// </summary>
        private static void DragSource_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (_dragSource != sender || _dragItem == null || e.LeftButton != MouseButtonState.Pressed)
                return;

            Vector moved = e.GetPosition(_dragSource) - _dragStart;
            if (Math.Abs(moved.X) < SystemParameters.MinimumHorizontalDragDistance
                && Math.Abs(moved.Y) < SystemParameters.MinimumVerticalDragDistance)
                return;

            object data = _dragItem;
            IList selected = (_dragSource as MultiSelector)?.SelectedItems ?? (_dragSource as ListBox)?.SelectedItems;
            if (selected != null && selected.Count > 1 && selected.Contains(_dragItem))
                data = selected.Cast<object>().ToList();

            UIElement source = _dragSource;
            _dragSource = null;
            _dragItem = null;
            System.Windows.DragDrop.DoDragDrop(source, new DataObject(DataFormat, data), DragDropEffects.Copy | DragDropEffects.Move | DragDropEffects.Link);
        }

        private static void DropTarget_PreviewDragOver(object sender, DragEventArgs e)
        {
            var target = (UIElement)sender;
            DropInfo dropInfo = CreateDropInfo(target, e);
            e.Effects = dropInfo.Effects;
            ShowAdorner(target, dropInfo);
            e.Handled = true;
        }

        private static void DropTarget_PreviewDragLeave(object sender, DragEventArgs e)
        {
            RemoveAdorner();
            e.Handled = true;
        }

        /// <summary>
        /// The handler is asked once more, and told of the drop only if it still allows it.
        /// </summary>
        private static void DropTarget_PreviewDrop(object sender, DragEventArgs e)
        {
            var target = (UIElement)sender;
            RemoveAdorner();
            DropInfo dropInfo = CreateDropInfo(target, e);

            if (dropInfo.Effects != DragDropEffects.None)
                GetDropHandler(target).Drop(dropInfo);

            e.Effects = dropInfo.Effects;
            e.Handled = true;
        }

        /// <summary>
        /// Data dragged from elsewhere comes as its data object. With no handler the drop is
        /// refused.
        /// </summary>
        private static DropInfo CreateDropInfo(UIElement target, DragEventArgs e)
        {
            object data = e.Data.GetDataPresent(DataFormat) ? e.Data.GetData(DataFormat) : e.Data;
            var dropInfo = new DropInfo(target, data, e);
            GetDropHandler(target)?.DragOver(dropInfo);
            return dropInfo;
        }

        private static void ShowAdorner(UIElement target, DropInfo dropInfo)
        {
            Type type = dropInfo.Effects == DragDropEffects.None ? null : dropInfo.DropTargetAdorner;

            if (_adorner != null && (_adorner.GetType() != type || _adorner.AdornedElement != target))
                RemoveAdorner();

            if (type == null)
                return;

            if (_adorner == null)
            {
                AdornerLayer layer = AdornerLayer.GetAdornerLayer(target);
                if (layer == null)
                    return;

                _adorner = (DropTargetAdorner)Activator.CreateInstance(type, target);
                layer.Add(_adorner);
            }

            _adorner.DropInfo = dropInfo;
            _adorner.InvalidateVisual();
        }

        private static void RemoveAdorner()
        {
            if (_adorner == null)
                return;

            AdornerLayer.GetAdornerLayer(_adorner.AdornedElement)?.Remove(_adorner);
            _adorner = null;
        }
    }
}
