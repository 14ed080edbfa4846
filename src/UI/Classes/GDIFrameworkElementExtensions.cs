using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;

namespace AlroVex.SI.UI.Classes
{
    internal static class GDIFrameworkElementExtensions
    {
        /// <summary>
        /// Returns a RenderTargetBitmap representing this FrameworkElement with no background fill brush
        /// </summary>
        /// <param name="visual">The FrameworkElement that should be rendered.</param>
        /// <returns>A RenderTargetBitmap representing the visual.</returns>
        public static RenderTargetBitmap GetRenderTargetBitmap(this FrameworkElement visual)
        {
            // If the item has never been measured & arranged, do so now.  Otherwise the bmp will be 0 size.
            if (visual.DesiredSize == new Size(0, 0))
            {
                // A large finite bound lets the element report its natural size without being
                // constrained.
                visual.Measure(new Size(10000, 10000));
                visual.Arrange(new Rect(visual.DesiredSize));
            }
            return visual.GetRenderTargetBitmap(null, visual.DesiredSize);
        }
        /// <summary>
        /// Returns a RenderTargetBitmap representing this FrameworkElement with no background fill brush
        /// and requested RTB_Dim physical dimension
        /// </summary>
        /// <param name="visual">The FrameworkElement that should be rendered.</param>
        /// <param name="targetsize">Size represents the desired RenderTargetBitmap Dim in Physical units</param>
        /// <returns>A RenderTargetBitmap representing the visual.</returns>
        public static RenderTargetBitmap GetRenderTargetBitmap(this FrameworkElement visual, Size targetsize)
        {
            return visual.GetRenderTargetBitmap(null, targetsize);
        }
        /// <summary>
        /// Returns a RenderTargetBitmap representing this FrameworkElement filled with the designated brushBackground
        /// </summary>
        /// <param name="visual">The FrameworkElement that should be rendered.</param>
        /// <param name="brushBackground">The fill Brush use to paint the RenderTargetBitmap background</param>
        /// <returns>A RenderTargetBitmap representing the visual.</returns>
        public static RenderTargetBitmap GetRenderTargetBitmap(this FrameworkElement visual, Brush brushBackground)
        {
            // If the visual was never measured this size is 0x0 and the result is a 1x1 bitmap.
            return visual.GetRenderTargetBitmap(brushBackground, visual.DesiredSize);
        }
        /// <summary>
        /// Returns a RenderTargetBitmap representing this FrameworkElement filled with the designated brushBackground
        /// of the designated targetInDIP size
        /// </summary>
        /// <param name="visual">The FrameworkElement that should be rendered.</param>
        /// <param name="brushBackground">The fill Brush use to paint the RenderTargetBitmap background</param>
        /// <returns>A RenderTargetBitmap representing the visual.</returns>
        public static RenderTargetBitmap GetRenderTargetBitmap(this FrameworkElement visual, Brush brushBackground, Size targetSize)
        {
            DrawingVisual drawingVisual = null;
            DrawingContext drawingContext = null;

            // The initial Measure may leave the visual DesiredSize at 0x0 in
            // certain cases - that renders a reportedly valid RenderTargetBitmap of 0x0  
            // That RenderTargetBitmap cannot be encoded as a valid Bitmap.
            int width = Math.Max(1, (int)Math.Ceiling(targetSize.Width ));
            // Clamping to at least 1 avoids a 0x0 bitmap, which cannot be encoded.
            int height = Math.Max(1, (int)Math.Ceiling(targetSize.Height ));
            // Create RenderTargetBitmap of the Dim set
            RenderTargetBitmap targetBitmap = new RenderTargetBitmap(width, height, 96, 96, PixelFormats.Pbgra32);
            // A null brush leaves the bitmap transparent wherever the visual draws nothing.
            if (null != brushBackground)
            {
                // do we need to set bkgnd ?
                Rectangle r = new Rectangle();
                r.Width = width;
                r.Height = height;
                r.Fill = brushBackground;
                // The rectangle is never placed in a visual tree, so it must be arranged by hand
                // or it renders with no size.
                r.Arrange(new Rect(0, 0, r.Width, r.Height));
                // The fill must be rendered before the visual so it ends up underneath it.
                targetBitmap.Render(r);
            }

            drawingVisual = new DrawingVisual();
            drawingContext = drawingVisual.RenderOpen();
            try
            {
                // Drawing through a VisualBrush stretches the visual to fill the target rectangle,
                // so a targetSize unlike the visual's own size rescales it.
                VisualBrush visualBrush = new VisualBrush(visual);
                // Then render the Visual which by now has the DesiredSize initialized
                drawingContext.DrawRectangle(visualBrush, null, new Rect(new System.Windows.Point(), new Size(width, height)));
            }
            finally
            {
                // The context must be closed before the DrawingVisual is rendered, or its content
                // is not committed.
                drawingContext?.Close();
            }
            targetBitmap.Render(drawingVisual);

            return targetBitmap;
        }
    }
}
