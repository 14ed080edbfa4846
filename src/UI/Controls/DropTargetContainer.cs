/*
 * Routes WPF drag-and-drop events to elements that implement a generic interface named
 * IAcceptsDropData, calling its members by reflection. The container handles its own Drop,
 * DragEnter, DragOver and DragLeave events. Each handler reads the payload in the format named by
 * DataFormatString, walks up from the event's original source to the nearest implementing element,
 * and calls CanDrop plus the matching notification for every implemented interface whose type
 * argument fits the payload. DragStarted and DragEnded instead walk down the visual tree and
 * notify each outermost implementing element.
 */
using AlroVex.SI.UI.Extension;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace AlroVex.SI.UI.Controls
{
    public class DropTargetContainer : ContentControl
    {
        /// <summary>
        /// These are bubbling routed events, so handlers attached to the container itself also
        /// receive drags over any descendant.
        /// </summary>
        public DropTargetContainer()
        {
            Drop += DropTarget_Drop;
            DragEnter += DropTarget_DragEnter;
            DragOver += DropTarget_DragOver;
            DragLeave += DropTarget_DragLeave;
        }

        /// <summary>
        /// The data format key passed to GetData. It must match the format the drag source stored
        /// the payload under; otherwise GetData yields null, no interface is accepted, and no
        /// handler is reached.
        /// </summary>
        public static DependencyProperty DataFormatStringProperty = DependencyProperty.Register("DataFormatString", typeof(string), typeof(DropTargetContainer), new PropertyMetadata("SI10NetworkConfiguration"));

        public string DataFormatString
        {
            get { return (string)GetValue(DataFormatStringProperty); }
            set { SetValue(DataFormatStringProperty, value); }
        }

        /// <summary>
        /// Called when a drag is started, so it can notify any drop targets that the drag has begun.
        /// </summary>
        /// <param name="data">The object being dragged.</param>
        public void DragStarted(object data)
        {
            foreach (DependencyObject dropChild in FindDropChildren(this))
            {
                // Only interfaces whose type argument fits the payload are used, so a target
                // implementing several IAcceptsDropData variants may be notified more than once.
                foreach (Type i in GetAcceptingInterfaces(dropChild, data))
                {
                    i.GetMethod("OnDragStarted").Invoke(dropChild, new object[] { data });
                }
            }
        }

        /// <summary>
        /// Called when the drag has been ended, so it can notify any drop targets that the drag has ended.
        /// </summary>
        /// <param name="data">The object being dragged.</param>
        public virtual void DragEnded(object data)
        {
            foreach (DependencyObject dropChild in FindDropChildren(this))
            {
                foreach (Type i in GetAcceptingInterfaces(dropChild, data))
                {
                    // The implementing method is found through the interface map by its exact name
                    // and invoked with no arguments, so the payload is not passed to it.
                    MethodInfo mi = dropChild.GetType().GetInterfaceMap(i).TargetMethods.Where(m => m.Name == "OnDragEnded").FirstOrDefault();

                    if (mi != null)
                    {
                        mi.Invoke(dropChild, null);
                    }
                }
            }
        }

        public void DropTarget_Drop(object sender, DragEventArgs e)
        {
            object data = e.Data.GetData(DataFormatString);
            // The search starts at the element actually under the pointer, not at the container,
            // and positions below are measured relative to the found ancestor.
            DependencyObject dropAncestor = FindDropAncestor(e.OriginalSource as DependencyObject);

            if (dropAncestor != null)
            {
                foreach (Type i in GetAcceptingInterfaces(dropAncestor, data))
                {
                    // OnDrop runs only for interfaces whose CanDrop returned true for this
                    // position. This handler sets neither Effects nor Handled.
                    if ((bool)i.GetMethod("CanDrop").Invoke(dropAncestor, new object[] { data, e.GetPosition(dropAncestor as IInputElement) }))
                    {
                        i.GetMethod("OnDrop").Invoke(dropAncestor, new object[] { data, e.GetPosition(dropAncestor as IInputElement) });
                    }
                }
            }
        }

        private void DropTarget_DragEnter(object sender, DragEventArgs e)
        {
            object data = e.Data.GetData(DataFormatString);
            DependencyObject dropAncestor = FindDropAncestor(e.OriginalSource as DependencyObject);

            if (dropAncestor != null)
            {
                // Starting from None means a target with no fitting interface, for example when
                // the payload is null, refuses the drop.
                e.Effects = DragDropEffects.None;

                foreach (Type i in GetAcceptingInterfaces(dropAncestor, data))
                {
                    if ((bool)i.GetMethod("CanDrop").Invoke(dropAncestor, new object[] { data, e.GetPosition(dropAncestor as IInputElement) }))
                    {
                        // Effects is overwritten on each pass, so with two fitting interfaces
                        // whose CanDrop returns true then false, the result is None: the last
                        // interface enumerated decides.
                        e.Effects = DragDropEffects.Copy;
                    }
                    else
                    {
                        e.Effects = DragDropEffects.None;
                    }

                    i.GetMethod("OnDragEnter").Invoke(dropAncestor, new object[] { data });
                }

                // Set only when a drop ancestor exists; elsewhere the event keeps its default
                // effects and continues to bubble.
                e.Handled = true;
            }
        }

        private void DropTarget_DragOver(object sender, DragEventArgs e)
        {
            object data = e.Data.GetData(DataFormatString);
            DependencyObject dropAncestor = FindDropAncestor(e.OriginalSource as DependencyObject);

            if (dropAncestor != null)
            {
                // Same scheme as DragEnter: reset to None, then each fitting interface overwrites
                // it.
                e.Effects = DragDropEffects.None;

                foreach (Type i in GetAcceptingInterfaces(dropAncestor, data))
                {
                    if ((bool)i.GetMethod("CanDrop").Invoke(dropAncestor, new object[] { data, e.GetPosition(dropAncestor as IInputElement) }))
                    {
                        e.Effects = DragDropEffects.Copy;
                    }
                    else
                    {
                        e.Effects = DragDropEffects.None;
                    }

                    // OnDragOver receives only the payload, not the position already passed to
                    // CanDrop.
                    i.GetMethod("OnDragOver").Invoke(dropAncestor, new object[] { data });
                }

                e.Handled = true;
            }
        }

        private void DropTarget_DragLeave(object sender, DragEventArgs e)
        {
            object data = e.Data.GetData(DataFormatString);
            DependencyObject dropAncestor = FindDropAncestor(e.OriginalSource as DependencyObject);

            if (dropAncestor != null)
            {
                // Effects is still computed on leave, following the same pattern as enter and
                // over.
                e.Effects = DragDropEffects.None;

                foreach (Type i in GetAcceptingInterfaces(dropAncestor, data))
                {
                    if ((bool)i.GetMethod("CanDrop").Invoke(dropAncestor, new object[] { data, e.GetPosition(dropAncestor as IInputElement) }))
                    {
                        e.Effects = DragDropEffects.Copy;
                    }
                    else
                    {
                        e.Effects = DragDropEffects.None;
                    }

                    // Called for each fitting interface, whatever CanDrop returned.
                    i.GetMethod("OnDragLeave").Invoke(dropAncestor, new object[] { data });
                }

                e.Handled = true;
            }
        }

        /// <summary>
        /// Target interfaces are matched by name prefix, where the backtick is the generic arity
        /// suffix, so any generic type named IAcceptsDropData qualifies whatever its namespace. An
        /// interface is kept only if its type argument is the dragged object's runtime type or
        /// a type it derives from. Null data yields no interfaces, so a drag in another format reaches no
        /// handler.
        /// </summary>
        private IEnumerable<Type> GetAcceptingInterfaces(object originalSource, object data)
        {
            return originalSource.GetType().GetInterfaces()
                .Where(t => t.Name.StartsWith("IAcceptsDropData`"))
                .Where(t => data != null && t.GetGenericArguments()[0].IsAssignableFrom(data.GetType()));
        }

        private IEnumerable<Type> GetDropInterfaces(object originalSource)
        {
            return originalSource.GetType().GetInterfaces()
                .Where(t => t.Name.StartsWith("IAcceptsDropData`"));
        }

        private DependencyObject FindDropAncestor(DependencyObject obj)
        {
            while (true)
            {
                // The starting element is tested first, so the element under the pointer can
                // itself be the target.
                if (obj.GetType().GetInterfaces().Where(t => t.Name.StartsWith("IAcceptsDropData`")).Any()) break;
                // Reaching the top of the tree without a match returns null, and the calling
                // handler then does nothing.
                if ((obj = obj.GetParent()) == null) return null;
            }

            return obj;
        }

        private IEnumerable<DependencyObject> FindDropChildren(DependencyObject obj)
        {
            // A match stops the descent, so implementing elements nested inside another one are
            // never returned.
            if (obj.GetType().GetInterfaces().Where(t => t.Name.StartsWith("IAcceptsDropData`")).Any())
            {
                yield return obj;
                yield break;
            }

            // Example: for container > Grid > {A (target) > B (target), C > D (target)}, the
            // search yields A and D but not B.
            foreach (DependencyObject dropChild in from i in Enumerable.Range(0, VisualTreeHelper.GetChildrenCount(obj))
                                                   select VisualTreeHelper.GetChild(obj, i))
            {
                if (dropChild.GetType().GetInterfaces().Where(t => t.Name.StartsWith("IAcceptsDropData`")).Any())
                {
                    yield return dropChild;
                    continue;
                }

                // The recursion is lazy through yield, so the tree is walked only as far as the
                // caller enumerates.
                foreach (DependencyObject dropChildDeep in FindDropChildren(dropChild))
                    yield return dropChildDeep;
            }
        }
    }
}
