// Stand-in for PdfSharp.Xps (no package registry here serves it): converts the pages of an XPS
// document into pages of a PDF document written by PDFsharp. Each page is drawn as an image of
// the XPS page at 192 dpi, on a PDF page of the same size.
using System;
using System.IO;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using PdfSharp.Xps.XpsModel;

namespace PdfSharp.Xps
{
    public static class XpsConverter
    {
        private const double Dpi = 192;

        /// <summary>
        /// Appends the pages of the fixed document docIndex of the XPS document to pdfDocument (a
        /// new document when null), saves it to pdfFilename when save is set, and returns it.
        /// </summary>
        public static PdfDocument Convert(XpsDocument xpsDocument, string pdfFilename, int docIndex, PdfDocument pdfDocument, bool save)
        {
            pdfDocument ??= new PdfDocument();
            FixedDocumentSequence sequence = xpsDocument.Document.GetFixedDocumentSequence();
            DocumentPaginator paginator = sequence.References[docIndex].GetDocument(false).DocumentPaginator;

            for (int index = 0; index < paginator.PageCount; index++)
            {
                DocumentPage page = paginator.GetPage(index);
                PdfPage pdfPage = pdfDocument.AddPage();
                pdfPage.Width = XUnit.FromPoint(page.Size.Width * 72 / 96);
                pdfPage.Height = XUnit.FromPoint(page.Size.Height * 72 / 96);

                using (XGraphics graphics = XGraphics.FromPdfPage(pdfPage))
                using (XImage image = XImage.FromStream(RenderPage(page)))
                {
                    graphics.DrawImage(image, 0, 0, pdfPage.Width.Point, pdfPage.Height.Point);
                }
            }

            if (save)
                pdfDocument.Save(pdfFilename);

            return pdfDocument;
        }

        /// <summary>
        /// The page on white, as a PNG stream.
        /// </summary>
        private static Stream RenderPage(DocumentPage page)
        {
            Size size = page.Size;
            if (page.Visual is UIElement element)
            {
                element.Measure(size);
                element.Arrange(new Rect(size));
                element.UpdateLayout();
            }

            var bitmap = new RenderTargetBitmap((int)Math.Ceiling(size.Width * Dpi / 96), (int)Math.Ceiling(size.Height * Dpi / 96), Dpi, Dpi, PixelFormats.Pbgra32);
            var background = new DrawingVisual();
            using (DrawingContext context = background.RenderOpen())
                context.DrawRectangle(Brushes.White, null, new Rect(size));
            bitmap.Render(background);
            bitmap.Render(page.Visual);

            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(new FormatConvertedBitmap(bitmap, PixelFormats.Bgr24, null, 0)));
            var stream = new MemoryStream();
            encoder.Save(stream);
            stream.Position = 0;
            return stream;
        }
    }
}
