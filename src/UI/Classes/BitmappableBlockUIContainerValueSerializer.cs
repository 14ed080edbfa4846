/*
 * Serializes a BitmappableBlockUIContainer as XAML text. It renders the container's ContentVisual
 * to a bitmap sized to fit the default printer's printable area. That bitmap is wrapped in an
 * EmbeddedBitmapSource and saved with XamlWriter, so the stored value is a picture of the content
 * and not its controls.
 */
using System;
using System.ComponentModel.Design;
using System.Printing;
using System.Windows;
using System.Windows.Markup;

using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Classes {
    /// <summary>
    /// Converter for class BitmappableBlockUIContainer to allow WPF to save several instances of it
    /// within a resource dictionary using x:Key="bitmap-id-here". In XAML it saves it with the format:
    /// x:Key=":AlroVex.SI.UI.Controls.BitmappableBlockUIContainer:".
    /// </summary>
    /// <validated>29-02-2020</validated>
    internal class BitmappableBlockUIContainerValueSerializer: ValueSerializer {

        public override bool CanConvertToString(object value, IValueSerializerContext context) {
            return true;
        }

        public override string ConvertToString(object value, IValueSerializerContext context) {
            Size printArea = default;
            string TypeOut = default;
            FrameworkElement Content;
            double Scale;
            Size RenderSize;

            using (LocalPrintServer PrintServer = new LocalPrintServer()) {
                PrintCapabilities PrintCapabilities;
                PrintCapabilities = PrintServer.DefaultPrintQueue.GetPrintCapabilities();
                Content = (((BitmappableBlockUIContainer)value).ContentVisual);
                // Without an imageable area from the printer, the default ticket's page size is
                // used, reduced by 120 in each dimension.
                if (PrintCapabilities.PageImageableArea != null) {
                    printArea = new Size(PrintCapabilities.PageImageableArea.ExtentWidth,
                                         PrintCapabilities.PageImageableArea.ExtentHeight);
                } else {
                    PageMediaSize PageSize = PrintServer.DefaultPrintQueue.DefaultPrintTicket.PageMediaSize;
                    printArea = new Size(PageSize.Width.Value - 120, PageSize.Height.Value - 120);
                }
                // Taking the smaller ratio fits both dimensions and keeps the aspect ratio. For
                // example, content of 400x300 in an 800x900 area gives ratios 2 and 3, so scale 2
                // renders 800x600. Scales above 1 enlarge small content.
                Scale = Math.Min(printArea.Width / Content.ActualWidth, printArea.Height / Content.ActualHeight);
                RenderSize = new Size(Content.ActualWidth * Scale, Content.ActualHeight * Scale);
                TypeOut = System.Windows.Markup.XamlWriter.Save(
                    new EmbeddedBitmapSource(Content.GetRenderTargetBitmap(RenderSize)));
            }
            return TypeOut;
        }
    }
}
