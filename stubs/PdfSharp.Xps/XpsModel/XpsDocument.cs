// Stand-in for PdfSharp.Xps (no package registry here serves it): an XPS package opened for
// conversion to PDF.
using System;
using System.IO;
using System.IO.Packaging;

namespace PdfSharp.Xps.XpsModel
{
    public class XpsDocument
    {
        private XpsDocument(System.Windows.Xps.Packaging.XpsDocument document)
        {
            Document = document;
        }

        /// <summary>
        /// The package read through WPF's XPS reader.
        /// </summary>
        internal System.Windows.Xps.Packaging.XpsDocument Document { get; }

        /// <summary>
        /// Opens the XPS package held in stream, which must stay open while the document is used.
        /// </summary>
        public static XpsDocument Open(Stream stream)
        {
            Package package = Package.Open(stream, FileMode.Open, FileAccess.Read);
            var packageUri = new Uri("pack://" + Guid.NewGuid().ToString("N") + ".xps");
            PackageStore.AddPackage(packageUri, package);
            return new XpsDocument(new System.Windows.Xps.Packaging.XpsDocument(package, CompressionOption.NotCompressed, packageUri.AbsoluteUri));
        }
    }
}
