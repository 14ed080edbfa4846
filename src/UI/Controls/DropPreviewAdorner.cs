using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// Shows a preview element (the item being dragged, or a connection line) over the adorned
    /// control at Left and Top, in the control's coordinates, while something is dragged over it.
    /// </summary>
    public class DropPreviewAdorner : Adorner
    {
        public readonly UIElement feedbackElement;
        private double left;
        private double top;

        public DropPreviewAdorner(UIElement feedbackElement, UIElement adornedElement) : base(adornedElement)
        {
            this.feedbackElement = feedbackElement;
            IsHitTestVisible = false;
            AddVisualChild(feedbackElement);
        }

        public double Left
        {
            get => left;
            set
            {
                left = value;
                UpdatePosition();
            }
        }

        public double Top
        {
            get => top;
            set
            {
                top = value;
                UpdatePosition();
            }
        }

        /// <summary>
        /// Asks the adorner layer to lay the preview out again at the current Left and Top.
        /// </summary>
        public void UpdatePosition()
        {
            (Parent as AdornerLayer)?.Update(AdornedElement);
        }

        protected override Size MeasureOverride(Size constraint)
        {
            feedbackElement.Measure(constraint);
            return feedbackElement.DesiredSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            feedbackElement.Arrange(new Rect(finalSize));
            return finalSize;
        }

        protected override Visual GetVisualChild(int index) => feedbackElement;

        protected override int VisualChildrenCount => 1;

        public override GeneralTransform GetDesiredTransform(GeneralTransform transform)
        {
            var result = new GeneralTransformGroup();
            result.Children.Add(base.GetDesiredTransform(transform));
            result.Children.Add(new TranslateTransform(left, top));
            return result;
        }
    }
}
