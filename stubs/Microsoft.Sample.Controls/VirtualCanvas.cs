// Stand-in for Microsoft.Sample.Controls (no package registry here serves it): a canvas that holds
// many virtual children and creates the visuals of only those in view.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace Microsoft.Sample.Controls
{
    /// <summary>
    /// A child of a VirtualCanvas whose visual is created only while it is in view.
    /// </summary>
    public interface IVirtualChild
    {
        /// <summary>
        /// Where the child lies, in the coordinates of the canvas' ContentCanvas.
        /// </summary>
        Rect Bounds { get; }

        /// <summary>
        /// Creates the child's visual, placed in ContentCanvas coordinates.
        /// </summary>
        UIElement CreateVisual(VirtualCanvas parent);

        /// <summary>
        /// Releases the visual and what it subscribed to.
        /// </summary>
        void DisposeVisual();
    }

    public class VisualChangeEventArgs : EventArgs
    {
        public VisualChangeEventArgs(bool added, bool removed)
        {
            Added = added;
            Removed = removed;
        }

        /// <summary>
        /// Visuals came into view.
        /// </summary>
        public bool Added { get; }

        /// <summary>
        /// Visuals went out of view.
        /// </summary>
        public bool Removed { get; }
    }

    /// <summary>
    /// The visuals sit in ContentCanvas, which is shown scaled by Scale and then moved by Translate.
    /// After a pan, zoom or resize, or a child added, the visible area is refreshed at the
    /// dispatcher priority Precedence: visuals of children that came into view are created and
    /// those that left it are taken off, and VisualsChanged tells which happened.
    /// </summary>
    public class VirtualCanvas : Canvas
    {
        private readonly Dictionary<IVirtualChild, UIElement> _visuals = new Dictionary<IVirtualChild, UIElement>();
        private bool _isRefreshPending;

        public VirtualCanvas()
        {
            Scale = new ScaleTransform();
            Translate = new TranslateTransform();
            var transform = new TransformGroup();
            transform.Children.Add(Scale);
            transform.Children.Add(Translate);
            ContentCanvas = new Canvas { RenderTransform = transform };
            Children.Add(ContentCanvas);

            Scale.Changed += (s, e) => ScheduleRefresh();
            Translate.Changed += (s, e) => ScheduleRefresh();
            SizeChanged += (s, e) => ScheduleRefresh();
        }

        public event EventHandler<VisualChangeEventArgs> VisualsChanged;

        public Canvas ContentCanvas { get; }

        public ScaleTransform Scale { get; }

        public TranslateTransform Translate { get; }

        public IList<IVirtualChild> VirtualChildren { get; set; } = new List<IVirtualChild>();

        /// <summary>
        /// The DispatcherPriority (as a number) of the refresh after a change of view; lower
        /// values keep the program responsive while many visuals are made.
        /// </summary>
        public int Precedence { get; set; } = (int)DispatcherPriority.Normal;

        public void AddVirtualChild(IVirtualChild child)
        {
            VirtualChildren.Add(child);
            ScheduleRefresh();
        }

        /// <summary>
        /// Removes the child and its visual; disposeVisual also has the child release its visual.
        /// </summary>
        public void RemoveVirtualChild(IVirtualChild child, bool disposeVisual)
        {
            VirtualChildren.Remove(child);
            RemoveVisual(child);

            if (disposeVisual)
                child.DisposeVisual();
        }

        /// <summary>
        /// Creates the child's visual now, in view or not.
        /// </summary>
        public void EnsureVisual(IVirtualChild child)
        {
            if (!_visuals.ContainsKey(child))
                CreateVisual(child);
        }

        /// <summary>
        /// The area in view, in ContentCanvas coordinates.
        /// </summary>
        public Rect GetVisibleRect()
        {
            return new Rect(-Translate.X / Scale.ScaleX, -Translate.Y / Scale.ScaleY, ActualWidth / Scale.ScaleX, ActualHeight / Scale.ScaleY);
        }

        /// <summary>
        /// Takes every visual off and creates those in view again, for a new VirtualChildren.
        /// </summary>
        public void RebuildVisuals()
        {
            foreach (IVirtualChild child in _visuals.Keys.ToList())
                RemoveVisual(child);

            RefreshVisibleArea();
        }

        public void RefreshVisibleArea()
        {
            _isRefreshPending = false;
            Rect visible = GetVisibleRect();
            var children = new HashSet<IVirtualChild>(VirtualChildren ?? Enumerable.Empty<IVirtualChild>());

            List<IVirtualChild> leaving = _visuals.Keys.Where(c => !children.Contains(c) || !c.Bounds.IntersectsWith(visible)).ToList();
            foreach (IVirtualChild child in leaving)
                RemoveVisual(child);

            List<IVirtualChild> entering = children.Where(c => !_visuals.ContainsKey(c) && c.Bounds.IntersectsWith(visible)).ToList();
            foreach (IVirtualChild child in entering)
                CreateVisual(child);

            if (leaving.Count > 0 || entering.Count > 0)
                VisualsChanged?.Invoke(this, new VisualChangeEventArgs(entering.Count > 0, leaving.Count > 0));
        }

        private void ScheduleRefresh()
        {
            if (_isRefreshPending)
                return;

            _isRefreshPending = true;
            Dispatcher.BeginInvoke((DispatcherPriority)Precedence, new Action(() =>
            {
                if (_isRefreshPending)
                    RefreshVisibleArea();
            }));
        }

        private void CreateVisual(IVirtualChild child)
        {
            UIElement visual = child.CreateVisual(this);
            if (visual == null)
                return;

            if (VisualTreeHelper.GetParent(visual) != ContentCanvas)
                ContentCanvas.Children.Add(visual);

            _visuals[child] = visual;
        }

        private void RemoveVisual(IVirtualChild child)
        {
            if (_visuals.Remove(child, out UIElement visual))
                ContentCanvas.Children.Remove(visual);
        }
    }
}
