/*
 * Prints a WPF FlowDocument through XPS and works out page sizes for a print queue. Each instance
 * builds an in-memory package in its constructor and registers it in PackageStore under a fresh
 * pack URI. GenerateXPSDocument serializes a paginated document into that package, and PrintXPSDoc
 * or PrintXPSDocAsync send it to a queue; the writer's end handlers then call DeletePackage.
 * PrintFlowDocumentViaXPS goes through a temporary file on disk instead, and raises
 * PaginatorReleased however it ends. The static helpers derive paper and usable sizes from
 * capabilities, the default ticket or A4 fallbacks.
 */
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Extension;
using System;
using System.IO;
using System.IO.Packaging;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Xps.Packaging;
using System.Windows.Xps.Serialization;

namespace AlroVex.SI.UI.Classes;

public class FlowDocumentPrinter
{
    /// <summary>
    /// Names _pkg in PackageStore and is reused as the XpsDocument URI in GenerateXPSDocument.
    /// </summary>
    private readonly Uri _uriPack;
    /// <summary>
    /// Backs _pkg and is disposed only in DeletePackage, after the package is closed.
    /// </summary>
    private readonly MemoryStream _ms;
    private readonly Package _pkg;

    public event EventHandler PaginatorReleased;

    /// <summary>
    /// Passes null as sender, so handlers can't tell which instance raised it.
    /// </summary>
    private void OnPaginatorReleased(EventArgs e)
    {
        PaginatorReleased?.Invoke(null, e);
    }

    public FlowDocumentPrinter()

    {
        _ms = new MemoryStream();  
        _pkg = Package.Open(_ms, FileMode.Create, FileAccess.ReadWrite);
        
        //Make up a URI to assign to the package - this is the URI that WPF will identify it by
        Uri packUri;
        // Retries until no package is registered under the URI, since AddPackage rejects a
        // duplicate.
        do
        {
            packUri = new Uri($"pack://{Path.GetRandomFileName()}.xps");
        } while (PackageStore.GetPackage(packUri) != null);

        _uriPack = packUri;

        //Register the in-memory package with the PackageStore
        PackageStore.AddPackage(_uriPack, _pkg);
    }

    /// <summary>
    /// Undoes the constructor in reverse order: unregister, close the package, dispose its stream.
    /// After it runs the package can't be written again, so an instance serves one document.
    /// </summary>
    private void DeletePackage()
    {
        //Clear out the stores
        PackageStore.RemovePackage(_uriPack);
        
        //Close the underlying package and memory stream
        _pkg.Close();
        _ms.Dispose();
    }

    /// <summary>
    /// The page size comes from the imageable area, else the ticket's media size, else stays 0×0.
    /// It is shrunk by margins and handed to the viewer, then the document is written to a temp XPS
    /// file, reread and sent to the queue.
    /// </summary>
    public void PrintFlowDocumentViaXPS(FlowDocument document, FlowDocumentScrollViewerEnhanced documentViewer,
        PrintDialog? printDialog = null)
    {
        Size pageSize;
        PrintTicket? printTicket;
        PageImageableArea? imageableArea;

        try
        {
            // A caller-supplied dialog is never shown; its PrintQueue and PrintTicket are used as
            // they are.
            if (printDialog == null)
            {
                printDialog = new PrintDialog();
                printDialog.PageRangeSelection = PageRangeSelection.AllPages;
                printDialog.UserPageRangeEnabled = true;
                var result = printDialog.ShowDialog();
                // Only an explicit false stops here; the return still runs the finally block, so
                // PaginatorReleased fires on cancel too.
                if (result == false)
                {
                    return;
                }
            }

            pageSize = default(Size);
            printTicket = printDialog.PrintTicket;
            imageableArea = printDialog.PrintQueue.GetPrintCapabilities().PageImageableArea;

            if (imageableArea != null)
            {
                // Example: an extent of 760×1080 gives 640×960, and Landscape or ReverseLandscape
                // turns it into 960×640.
                pageSize = new Size(imageableArea.ExtentWidth - 120, imageableArea.ExtentHeight - 120);
                var orientation = printTicket.PageOrientation;
                if (orientation != null)
                {
                    if (orientation.Value == PageOrientation.Landscape)
                    {
                        (pageSize.Width, pageSize.Height) = (pageSize.Height, pageSize.Width);
                    }
                    else if (orientation.Value == PageOrientation.ReverseLandscape)
                    {
                        (pageSize.Width, pageSize.Height) = (pageSize.Height, pageSize.Width);
                    }
                }
            }
            else if (printTicket.PageMediaSize != null
                     && printTicket.PageMediaSize.Width != null
                     && printTicket.PageMediaSize.Height != null)
            {
                // Used when there is no imageable area, with the same 120 deduction and swap.
                pageSize = new Size(printTicket.PageMediaSize.Width.Value - 120,
                    printTicket.PageMediaSize.Height.Value - 120);
                var orientation = printTicket.PageOrientation;
                if (orientation != null)
                {
                    if (orientation.Value == PageOrientation.Landscape)
                    {
                        (pageSize.Width, pageSize.Height) = (pageSize.Height, pageSize.Width);
                    }
                    else if (orientation.Value == PageOrientation.ReverseLandscape)
                    {
                        (pageSize.Width, pageSize.Height) = (pageSize.Height, pageSize.Width);
                    }
                }
            }

            var pageMargins = document.GetActualPagePadding();

            // Width example: 640 minus a reserved 40 minus padding 50+50 leaves 500.
            documentViewer.SetBitmappableUIContainerBitmapState(true, new Size(
                pageSize.Width - documentViewer.PrintPageReservedMargin.Width - (pageMargins.Left + pageMargins.Right),
                pageSize.Height - documentViewer.PrintPageReservedMargin.Height - (pageMargins.Top + pageMargins.Bottom)),
                false, false);

            //create temp xps document to get fixed document sequence
            var xpsFile = Path.GetTempFileName();
            // GetTempFileName creates an empty file; deleting it lets XpsDocument create a fresh
            // package at that path.
            if (File.Exists(xpsFile))
            {
                File.Delete(xpsFile);
            }

            var xpsDocument = new XpsDocument(xpsFile, FileAccess.ReadWrite);
            var xpsDoc = XpsDocument.CreateXpsDocumentWriter(xpsDocument);
            // Paginates into fixed pages; closing flushes them to disk before the file is
            // reopened.
            xpsDoc.Write(((IDocumentPaginatorSource)document).DocumentPaginator);
            xpsDocument.Close();

            var writer = PrintQueue.CreateXpsDocumentWriter(printDialog.PrintQueue);
            // The dialog's ticket goes with the job, so its orientation and media choices apply.
            var fixedDocumentSequence = new XpsDocument(xpsFile, FileAccess.Read).GetFixedDocumentSequence();
            writer.Write(fixedDocumentSequence, printTicket);
        }
        catch (Exception)
        {
            // Any failure tears down the in-memory package before the exception reaches the
            // caller.
            DeletePackage();
            throw;
        }
        finally
        {
            OnPaginatorReleased(EventArgs.Empty);
        }
    }

    private XpsDocument GenerateXPSDocument(FlowDocument flowdocument, Size paperSize, Thickness margin)
    {
        var paginator = new DocumentPaginatorWrapper
            (((IDocumentPaginatorSource)flowdocument).DocumentPaginator, paperSize, margin);

        // The URI string ties this document to the PackageStore entry made in the constructor.
        var doc = new XpsDocument(_pkg, CompressionOption.SuperFast, _uriPack.OriginalString);
        var xpsSerializationManager = new XpsSerializationManager(new XpsPackagingPolicy(doc), false);

        xpsSerializationManager.SaveAsXaml(paginator);
        return doc;
    }
    
    /// <summary>
    /// Doesn't block; the package is closed by the completed or cancelled handler, so docXPS must
    /// stay usable until then.
    /// </summary>
    private void PrintXPSDocAsync(XpsDocument docXPS, PrintQueue queue, string? name = null)
    {
        var writer = PrintQueue.CreateXpsDocumentWriter(queue);
        writer.WritingProgressChanged += xpsDocumentWriter_WritingProgressChanged;
        writer.WritingCancelled += xpsDocumentWriter_WritingCancelled;
        writer.WritingCompleted += xpsDocumentWriter_WritingCompleted;
        if (name != null)
        {
            queue.CurrentJobSettings.Description = name;
        }

        writer.WriteAsync(docXPS.GetFixedDocumentSequence(), queue.CurrentJobSettings.CurrentPrintTicket);
    }

    private void PrintXPSDoc(XpsDocument docXPS, PrintQueue queue)
    {
        var writer = PrintQueue.CreateXpsDocumentWriter(queue);
        writer.WritingProgressChanged += xpsDocumentWriter_WritingProgressChanged;
        writer.WritingCancelled += xpsDocumentWriter_WritingCancelled;
        writer.WritingCompleted += xpsDocumentWriter_WritingCompleted;
        writer.Write(docXPS.GetFixedDocumentSequence(), queue.CurrentJobSettings.CurrentPrintTicket);
    }

    /// <summary>
    /// Left empty; progress is not reported.
    /// </summary>
    private void xpsDocumentWriter_WritingProgressChanged(
        object sender, System.Windows.Documents.Serialization.WritingProgressChangedEventArgs e)
    {
    }

    //取消工作
    private void xpsDocumentWriter_WritingCancelled(
        object sender, System.Windows.Documents.Serialization.WritingCancelledEventArgs e)
    {
        DeletePackage();
    }

    //工作结束
    private void xpsDocumentWriter_WritingCompleted(
        object sender, System.Windows.Documents.Serialization.WritingCompletedEventArgs e)
    {
        DeletePackage();
    }

    //InternalMethods
    internal static Size GetDefaultPaperSize(PrintQueue printQueue)
    {
        // Queue capabilities' oriented media size is taken first, then the default ticket's media
        // size, otherwise this fallback.
        var size = new Size(793.7, 1122.52); //As Fallback-values we use A4, Portrait, at 96 dpi

        if (printQueue == null)
            return size;

        var printCapabilities = printQueue.GetPrintCapabilities();

        // Oriented values already reflect orientation, so this path needs no swap.
        if (printCapabilities != null
            && printCapabilities.OrientedPageMediaWidth != null
            && printCapabilities.OrientedPageMediaHeight != null)
        {
            size.Width = printCapabilities.OrientedPageMediaWidth.Value;
            size.Height = printCapabilities.OrientedPageMediaHeight.Value;
            return size;
        }

        var localPrintTicket = printQueue.DefaultPrintTicket;

        if (localPrintTicket.PageMediaSize == null || localPrintTicket.PageMediaSize.Width == null)
            return size;

        if (localPrintTicket.PageMediaSize.Height == null)
            return size;

        size.Width = localPrintTicket.PageMediaSize.Width.Value;
        size.Height = localPrintTicket.PageMediaSize.Height.Value;

        var pageOrientation2 = localPrintTicket.PageOrientation;

        if (pageOrientation2 == null)
            return size;

        var orient2 = pageOrientation2.Value;

        if (orient2 != PageOrientation.Landscape && orient2 != PageOrientation.ReverseLandscape)
            return size;

        // Example: 793.7×1122.52 with a landscape ticket returns 1122.52×793.7.
        var tempVar = size.Width;
        size.Width = size.Height;
        size.Height = tempVar;

        return size;
    }

    internal static Size GetDefaultUsableSize(PrintQueue printQueue)
    {
        // Same order as GetDefaultPaperSize, but the imageable area comes first and is returned
        // without a swap.
        var size = new Size(761.57, 1090.2); //As Fallback-values we use A4, Portrait, at 96 dpi minus OutsideWidth and OutsideHeight

        if (printQueue == null)
            return size;

        var printCapabilities = printQueue.GetPrintCapabilities();

        if (printCapabilities != null
            && printCapabilities.PageImageableArea != null)
        {
            size.Width = printCapabilities.PageImageableArea.ExtentWidth;
            size.Height = printCapabilities.PageImageableArea.ExtentHeight;
            return size;
        }

        var printTicket = printQueue.DefaultPrintTicket;

        if (printTicket.PageMediaSize == null
            || printTicket.PageMediaSize.Width == null
            || printTicket.PageMediaSize.Height == null)
            return size;

        // Deductions come before the swap: 816×1056 becomes 783.8×1023.6, and 1023.6×783.8 in
        // landscape.
        size.Width = printTicket.PageMediaSize.Width.Value - 32.2;
        size.Height = printTicket.PageMediaSize.Height.Value - 32.4;

        var pageOrientation = printTicket.PageOrientation;
        if (pageOrientation == null)
            return size;

        var orient = pageOrientation.Value;

        if (orient == PageOrientation.Landscape || orient == PageOrientation.ReverseLandscape)
        {
            var tempVar = size.Width;
            size.Width = size.Height;
            size.Height = tempVar;
        }

        return size;
    }
}
