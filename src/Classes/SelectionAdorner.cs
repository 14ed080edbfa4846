namespace AlroVex.SI.Classes
{
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Documents;
    using System.Windows.Media;

    /// <summary>A selection adorner.</summary>
    public class SelectionAdorner : Adorner
    {
        /// <summary>The adorner layer.</summary>
        private AdornerLayer adornerLayer;

        /// <summary>The rectangle.</summary>
        private static System.Windows.Rect Rectangle;

        /// <summary>The brush.</summary>
        private static System.Windows.Media.Brush brush;

        ///<summary>Initializes the selection adorner class.</summary>
        static SelectionAdorner()
        {
            // Define the brush
            brush = new SolidColorBrush(Colors.LightBlue);
            // Low opacity keeps the adorned element readable under the light-blue fill.
            brush.Opacity = 0.2;
            // The brush is static and shared by every instance, so it is frozen to make it
            // immutable and reusable across renders.
            brush.Freeze();
        }

        /// <summary>Initializes a new instance of the SelectionAdorner class.</summary>
        /// <param name="adornedElement">The adorned element.</param>
        /// <param name="adornerLayer">   The adorner layer.</param>
        public SelectionAdorner(UIElement adornedElement, AdornerLayer adornerLayer) : base(adornedElement)
        {
            // Kept so Detach removes the adorner from the same layer it was added to.
            this.adornerLayer = adornerLayer;

            // Ignores the original object
            this.IsHitTestVisible = false;

            // Adds the adorner
            this.adornerLayer.Add(this);
        }

        /// <summary>
        /// Renders a semi-transparent rectangle over the adorned element.
        /// </summary>
        /// <param name="drawingContext">The drawing context to render into.</param>
        protected override void OnRender(DrawingContext drawingContext)
        {
            // get size of adorned element
            double width = AdornedElement.RenderSize.Width;
            double height = AdornedElement.RenderSize.Height;

            // rectangle covering the adorned element
            Rect rect = new Rect();
            // Location stays at 0,0, the element's own origin, so the rectangle covers exactly its
            // render size; before layout that size is zero and nothing shows.
            rect.Width = width;
            rect.Height = height;

            // Render a semi-transparent rectangle at this location
            drawingContext.DrawRectangle(brush, null, rect);
        }

        /// <summary>Detaches this object, removing it from the adorner.</summary>
        public void Detach()
        {
            // Removes the adorner
            adornerLayer.Remove(this);
        }
    }
}
