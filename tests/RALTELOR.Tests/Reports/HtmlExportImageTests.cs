using System;
using System.IO;
using System.IO.Packaging;
using System.Xml.Linq;
using AlroVex.SI.UI.Reports.Builder;
using Xunit;

namespace RALTELOR.Tests.Reports
{
    public class HtmlExportImageTests
    {
        /// <summary>
        /// A report image written again into a folder that holds a longer image of the same name
        /// keeps only the new bytes.
        /// </summary>
        [Fact]
        public void AnImageWrittenOverALongerOneOfTheSameNameKeepsOnlyItsOwnBytes()
        {
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            try
            {
                File.WriteAllBytes(Path.Combine(folder, "image1.png"), new byte[100]);
                byte[] image = { 1, 2, 3, 4 };
                using var packageStream = new MemoryStream();
                using (Package package = Package.Open(packageStream, FileMode.Create))
                {
                    using (Stream part = package.CreatePart(new Uri("/Xaml/image1.png", UriKind.Relative), "image/png").GetStream())
                        part.Write(image, 0, image.Length);

                    string written = FlowDocumentHTMLConverter.ConvertBitmapImage(new XElement("BitmapImage", new XAttribute("UriSource", "./image1.png")), null, package, folder);

                    Assert.Equal(image, File.ReadAllBytes(written));
                }
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
