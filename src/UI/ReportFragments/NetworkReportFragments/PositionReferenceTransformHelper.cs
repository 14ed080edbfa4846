/*
 * Keeps one TranslateTransform whose offsets move an element so that a chosen point on its edge or
 * centre sits at the origin. The point is set by the horizontal and vertical alignment. Assigning
 * Element subscribes the helper to that element's ActualWidth and ActualHeight changes. Resizes,
 * alignment changes and element swaps all go through RefreshTransform, which rewrites X and Y on
 * the transform exposed by Value. A consumer can attach Value once and see it follow the element.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace AlroVex.SI.UI.ReportFragments.NetworkReportFragments
{
    /// <summary>
    /// Helps to determine the position of reference for the attached object
    /// </summary>
    internal class PositionReferenceTransformHelper : DependencyObject
    {
             //======================================================================================
          #region Constructors and destructors

        static PositionReferenceTransformHelper()
        {
            // Each change callback casts the sender back to the helper and forwards to its
            // instance handler, so values from setters, bindings or styles all reach the same
            // refresh path.
            HorizontalAlignmentProperty = DependencyProperty.Register(
                nameof(HorizontalAlignment),
                typeof(HorizontalAlignment),
                typeof(PositionReferenceTransformHelper),
                new PropertyMetadata(new PropertyChangedCallback((s, e) => ((PositionReferenceTransformHelper)s).OnHorizontalAlignmentChanged(e))));

            VerticalAlignmentProperty = DependencyProperty.Register(
                nameof(VerticalAlignment),
                typeof(VerticalAlignment),
                typeof(PositionReferenceTransformHelper),
                new PropertyMetadata(new PropertyChangedCallback((s, e) => ((PositionReferenceTransformHelper)s).OnVerticalAlignmentChanged(e))));

            ElementProperty = DependencyProperty.Register(
                nameof(Element),
                typeof(FrameworkElement),
                typeof(PositionReferenceTransformHelper),
                new PropertyMetadata(new PropertyChangedCallback((s, e) => ((PositionReferenceTransformHelper)s).OnControlChanged(e))));
        }

        internal PositionReferenceTransformHelper()
        {
        }

        internal PositionReferenceTransformHelper(
            FrameworkElement element,
            HorizontalAlignment horizontalAlignment,
            VerticalAlignment verticalAlignment)
        {
            // The alignments are assigned before Element because their callbacks do nothing while
            // Element is null; setting Element last triggers one refresh with both alignments
            // already in place.
            HorizontalAlignment = horizontalAlignment;
            VerticalAlignment = verticalAlignment;
            Element = element;
        }

          #endregion
          //======================================================================================
          #region Properties

        public HorizontalAlignment HorizontalAlignment
        {
            get => (HorizontalAlignment)GetValue(HorizontalAlignmentProperty);
            set => SetValue(HorizontalAlignmentProperty, value);
        }

        public VerticalAlignment VerticalAlignment
        {
            get => (VerticalAlignment)GetValue(VerticalAlignmentProperty);
            set => SetValue(VerticalAlignmentProperty, value);
        }

        public FrameworkElement Element
        {
            get => (FrameworkElement)GetValue(ElementProperty);
            set => SetValue(ElementProperty, value);
        }

        /// <summary>
        /// The same instance lives as long as the helper, and refreshes change its X and Y in place
        /// rather than replacing it, so anything holding this reference sees each update.
        /// </summary>
        public TranslateTransform Value => transform;

          #endregion
          //======================================================================================
          #region Methods

        private void Control_SizeChanged(object sender, EventArgs e) => RefreshTransform();

        /// <summary>
        /// Moves the size subscriptions from the previous element to the new one and then
        /// recomputes, so the transform matches the current element's size immediately instead of
        /// waiting for its next resize.
        /// </summary>
        private void OnControlChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue is Control control)
            {
                DependencyPropertyDescriptor.FromProperty(
                    FrameworkElement.ActualWidthProperty,
                typeof(Control)).RemoveValueChanged(control, Control_SizeChanged);
                DependencyPropertyDescriptor.FromProperty(
                    FrameworkElement.ActualHeightProperty,
                    typeof(Control)).RemoveValueChanged(control, Control_SizeChanged);
            }

            // When Element becomes null no new handlers are added, and RefreshTransform returns
            // early, so the transform keeps its last offsets.
            if (Element != null)
            {
                DependencyPropertyDescriptor.FromProperty(
                    FrameworkElement.ActualWidthProperty,
                    typeof(Control)).AddValueChanged(Element, Control_SizeChanged);
                DependencyPropertyDescriptor.FromProperty(
                    FrameworkElement.ActualHeightProperty,
                    typeof(Control)).AddValueChanged(Element, Control_SizeChanged);
            }

            RefreshTransform();
        }

        private void RefreshTransform()
        {
            if (Element is null)
            {
                return;
            }

            // Before the first layout pass ActualWidth and ActualHeight are 0, so the measured
            // DesiredSize is used instead; for example, a width of 120 gives X = -60 for Center
            // and X = -120 for Right.
            double width = Element.ActualWidth > 0 ? Element.ActualWidth : Element.DesiredSize.Width;
            double height = Element.ActualHeight > 0 ? Element.ActualHeight : Element.DesiredSize.Height;

            switch (HorizontalAlignment)
            {
                // Stretch has no single anchor edge, so it takes the middle like Center.
                case HorizontalAlignment.Center:
                case HorizontalAlignment.Stretch:
                    transform.X = -width / 2;
                    break;
                case HorizontalAlignment.Left:
                    transform.X = 0;
                    break;
                case HorizontalAlignment.Right:
                    transform.X = -width;

                    break;
            }

            // Vertical offsets mirror the horizontal ones; with a height of 40, Top gives Y = 0,
            // Center or Stretch gives Y = -20 and Bottom gives Y = -40.
            switch (VerticalAlignment)
            {
                case VerticalAlignment.Center:
                case VerticalAlignment.Stretch:
                    transform.Y = -height / 2;
                    break;
                case VerticalAlignment.Top:
                    transform.Y = 0;
                    break;
                case VerticalAlignment.Bottom:
                    transform.Y = -height;
                    break;
            }
        }

        /// <summary>
        /// An alignment change only recomputes once an element is attached, because without one
        /// there is no size to offset by.
        /// </summary>
        private void OnHorizontalAlignmentChanged(DependencyPropertyChangedEventArgs e)
        {
            if (Element is not null)
            {
                RefreshTransform();
            }
        }

        private void OnVerticalAlignmentChanged(DependencyPropertyChangedEventArgs e)
        {
            if (Element is not null)
            {
                RefreshTransform();
            }
        }

          #endregion
          //======================================================================================
          #region Objects, variables, constants and other declarations

        private readonly TranslateTransform transform = new();
        /// <summary>
        /// These identifiers are assigned in the static constructor, which runs before any instance
        /// can set or read a value through them.
        /// </summary>
        public static readonly DependencyProperty HorizontalAlignmentProperty;
        public static readonly DependencyProperty VerticalAlignmentProperty;
        public static readonly DependencyProperty ElementProperty;

          #endregion
          //======================================================================================
    }
}
