using System;
using System.Windows;
using System.Windows.Controls;
using System.Linq;

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// This panel works exactly like a stackPanel, except that it allows reverse order for elements
    /// </summary>
    public class ReversibleStackPanel : StackPanel
    {
        /// <summary>
        /// Access to dependency property to capture the "Reverse" switch
        /// </summary>
        public static DependencyProperty ReverseProperty = DependencyProperty.Register(nameof(Reverse),
            typeof(bool), typeof(ReversibleStackPanel),
            new PropertyMetadata(false, (s, e) => ((ReversibleStackPanel)s).OnReverseChanged(e)));

        /// <summary>
        /// Get and set Reverse dependency property
        /// If False, arrange elements from left to right. Otherwise, arrange elements from right to left.
        /// </summary>
        public bool Reverse
        {
            get => (bool)GetValue(ReverseProperty);
            set => SetValue(ReverseProperty, value);
        }

        /// <summary>
        /// When Reverse dependency property changes, redraw panel
        /// </summary>
        /// <param name="e">Event</param>
        private void OnReverseChanged(DependencyPropertyChangedEventArgs e)
        {
            // Only arrangement changes with Reverse; children keep their measured sizes, so no new
            // measure pass is needed.
            InvalidateArrange();
        }

        /// <summary>
        /// Arrange a panel of children
        /// </summary>
        /// <param name="arrangeSize">Panel size</param>
        /// <returns>The panel size</returns>
        protected override Size ArrangeOverride(Size arrangeSize)
        {
            var rect = new Rect(arrangeSize);
            double offset = 0;
            // With Reverse set, the last child is placed first, at the left or top edge.
            foreach (var element in Reverse ? Children.Cast<UIElement>().Reverse() : Children.Cast<UIElement>())
            {
                if(Orientation == Orientation.Horizontal)
                {
                    // Offset still holds the previous child's width, so each child starts where
                    // the previous one ended; it is zero for the first.
                    rect.X += offset;
                    offset = element.DesiredSize.Width;
                    rect.Width = offset;
                    // Height is at least the panel height, so children stretch across; a taller
                    // child keeps its own height.
                    rect.Height = Math.Max(arrangeSize.Height, element.DesiredSize.Height);
                }
                else
                { 
                    // Same stacking as the horizontal case, along the vertical axis.
                    rect.Y += offset;
                    offset = element.DesiredSize.Height;
                    rect.Height = offset;
                    rect.Width = Math.Max(arrangeSize.Width, element.DesiredSize.Width);
                }
                element.Arrange(rect);
            }
            // The full size given is always reported, whatever the children total.
            return arrangeSize;
        }
        
    }
}
