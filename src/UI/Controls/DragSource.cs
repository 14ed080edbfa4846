/*
 * Lets this content control start a WPF drag-and-drop of a typed payload from a left press
 * followed by a mouse move. A press stores its position, a move with the button still held more
 * than one unit away calls BeginDrag, and a left release forgets the point. The handlers share the
 * dragging flag and the stored point, so one press starts at most one drag. Subclasses supply the
 * format, the data and whether dragging is allowed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// Base control whose data of a given type can be dragged
    /// </summary>
    public abstract class DragSource<T> : ContentControl
    {
        #region Private members

        /// <summary>
        /// Position of the pending left press relative to this control, or null when no press is
        /// pending.
        /// </summary>
        protected Point? lastMouseDownPoint = null;
        /// <summary>
        /// True while a drag is running, so moves during it cannot start a second drag.
        /// </summary>
        protected bool dragging = false;

        #endregion

        #region Public events

        public static readonly RoutedEvent DragStartedEvent = EventManager.RegisterRoutedEvent("DragStarted", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(DragSource<T>));
        public static readonly RoutedEvent DragEndedEvent = EventManager.RegisterRoutedEvent("DragEnded", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(DragSource<T>));
        public event RoutedEventHandler DragStart
        {
            add { AddHandler(DragStartedEvent, value); }
            remove { RemoveHandler(DragStartedEvent, value); }
        }
        public event RoutedEventHandler DragEnded
        {
            add { AddHandler(DragEndedEvent, value); }
            remove { RemoveHandler(DragEndedEvent, value); }
        }

        #endregion

        #region Public properties
        protected abstract string DragFormat
        {
            get;
        }

        abstract public T DragData
        {
            get;
            set;
        }
        /// <summary>
        /// None turns dragging off: presses are not recorded and moves are ignored.
        /// </summary>
        protected abstract DragDropEffects DragAllowedEffects
        {
            get;
        }
        #endregion

        public DragSource()
            : base()
        {
            // A transparent background, unlike a null one, is hit-tested, so presses on empty
            // areas still reach these handlers.
            Background = Brushes.Transparent;
            // The dragging flag is cleared through this handler when DragEnded is raised, or in
            // BeginDrag when the drag throws.
            DragEnded += DragSource_DragEnded;
        }

        /// <summary>
        /// Handle DragEnded event
        /// </summary>
        private void DragSource_DragEnded(object sender, RoutedEventArgs e)
        {
            dragging = false;
        }

        /// <summary>
        /// Handle mouse down event - remember where it happens
        /// </summary>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            if (DragAllowedEffects != DragDropEffects.None)
            {
                lastMouseDownPoint = e.GetPosition(this);
            }
        }

        /// <summary>
        /// Monitor movement and mouse buttons to see if we should start dragging
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (!dragging && DragAllowedEffects != DragDropEffects.None)
            {
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    if (lastMouseDownPoint.HasValue)
                    {
                        Point pos = e.GetPosition(this);
                        Vector vector = lastMouseDownPoint.Value - pos;
                        // Example: a press at (10,10) and a move to (10,11.5) give a length of
                        // 1.5, which starts a drag; a move to (10,11) gives exactly 1, which does
                        // not.
                        if (vector.Length > 1)
                        {
                            dragging = true;
                            BeginDrag();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Forget the mouse down point when the left button is released
        /// </summary>
        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            base.OnMouseUp(e);

            if (DragAllowedEffects != DragDropEffects.None &&
                e.ChangedButton == MouseButton.Left)
            {
                // Only a left release clears the point; releasing other buttons keeps a pending
                // left press.
                lastMouseDownPoint = null;
            }
        }

        #region DragDrop support

        protected virtual void BeginDrag()
        {
            DataObject dragData = new DataObject(DragFormat, DragData);
            try
            {
                RoutedEventArgs args = new RoutedEventArgs(DragStartedEvent, this);
                RaiseEvent(args);
                // DoDragDrop blocks until the drop completes or is cancelled, so DragEnded is
                // raised only after that.
                DragDrop.DoDragDrop(this, dragData, DragDropEffects.Copy);
                args = new RoutedEventArgs(DragEndedEvent, this);
                RaiseEvent(args);
            }
            catch (Exception)
            {
                dragging = false;
                // DragEnded is raised in its own try here because one of its handlers may throw
                // again.
                try { RaiseEvent(new RoutedEventArgs(DragEndedEvent, this)); } catch (Exception) { }
            }
            // With the point cleared, the next drag needs a fresh press even while the button
            // stays down.
            lastMouseDownPoint = null;
        }

        #endregion

    }
}
