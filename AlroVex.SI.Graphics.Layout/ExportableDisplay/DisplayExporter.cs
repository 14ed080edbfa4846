using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Microsoft.Win32;

namespace AlroVex.SI.Graphics.Layout.ExportableDisplay
{
    /// <summary>
    /// A drawing that can be saved to an image file.
    /// </summary>
    public interface IExportableDisplay
    {
        void ExportDisplay();
    }

    /// <summary>
    /// Saves a drawing as a PNG image at its drawn size.
    /// </summary>
    public static class DisplayExporter
    {
        /// <summary>
        /// The command a middle click on a display sends, with the display as its parameter (the
        /// main window's export displays command).
        /// </summary>
        public static RoutedCommand ExportDisplaysCommand { get; set; }

        private static readonly MouseButtonEventHandler ExportOnMouseDown = (s, e) =>
        {
            if (e.ChangedButton == MouseButton.Middle && s is IExportableDisplay && ExportDisplaysCommand != null)
                ExportDisplaysCommand.Execute(s, (IInputElement)s);
        };

        /// <summary>
        /// Asks for a file and saves the element's drawing into it.
        /// </summary>
        public static void ExportDisplay(FrameworkElement element, string name)
        {
            var dialog = new SaveFileDialog
            {
                FileName = string.IsNullOrEmpty(name) ? "Display" : name,
                DefaultExt = ".png",
                Filter = "PNG image (*.png)|*.png",
            };
            if (dialog.ShowDialog() != true)
                return;

            double width = element.ActualWidth > 0 ? element.ActualWidth : element.Width;
            double height = element.ActualHeight > 0 ? element.ActualHeight : element.Height;
            if (double.IsNaN(width) || double.IsNaN(height) || width <= 0 || height <= 0)
            {
                element.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                width = element.DesiredSize.Width;
                height = element.DesiredSize.Height;
            }

            var bitmap = new RenderTargetBitmap((int)System.Math.Ceiling(width), (int)System.Math.Ceiling(height), 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(element);
            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bitmap));
            using (FileStream stream = File.Create(dialog.FileName))
                encoder.Save(stream);
        }

        /// <summary>
        /// Lets a middle click on the display export it.
        /// </summary>
        public static void AddExportDisplayMouseDownHander(UIElement element)
        {
            element.AddHandler(UIElement.MouseDownEvent, ExportOnMouseDown);
        }

        /// <summary>
        /// Stops a middle click on the element from exporting it.
        /// </summary>
        public static void RemoveExportDisplayMouseDownHander(UIElement element)
        {
            element.RemoveHandler(UIElement.MouseDownEvent, ExportOnMouseDown);
        }
    }
}
