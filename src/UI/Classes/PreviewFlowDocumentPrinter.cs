/*
 * Renders a FlowDocument into an in-memory XPS package, so it can be shown as a
 * FixedDocumentSequence for preview or sent to a print queue. Setting Queue reads the printer's
 * imageable-area origin into the margins and copies its user ticket into Ticket. Setting Ticket
 * derives PaperSize and UsableSize from those margins, so the queue change has to come first.
 * GenerateXPSDocument serializes the paginated document into a temporary package, then reopens the
 * bytes as the instance's package, registered under the URI chosen by CreatePackage. DeletePackage
 * unregisters and releases that package.
 */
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

public class PreviewFlowDocumentPrinter : DependencyObject
{
    /// <summary>
    /// The URI under which the current package is registered in PackageStore; GenerateXPSDocument
    /// replaces _ms and _pkg but reuses this URI.
    /// </summary>
    private Uri _uriPack;
    private MemoryStream _ms;
    private Package _pkg;
    public static DependencyProperty DocumentProperty;
    public static DependencyProperty QueueProperty;
    public static DependencyProperty TicketProperty;
    /// <summary>
    /// Set only by OnQueueChanged; OnTicketChanged reads it to compute UsableSize.
    /// </summary>
    private Thickness margin;

    public PreviewFlowDocumentPrinter()
    {
        // Assigning Queue runs OnQueueChanged, which also sets Ticket, so a new instance starts
        // with margins, ticket and sizes taken from the default queue.
        Queue = LocalPrintServer.GetDefaultPrintQueue();
    }

    public void CreatePackage()
    {
        Uri uri = null;
        if (_ms is not null)
            DeletePackage();
        _ms = new MemoryStream();
        _pkg = Package.Open(_ms, System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite);
        // Repeats until the random name is not yet registered, so AddPackage below does not
        // collide with another package.
        do
        {
            uri = new Uri($"pack://{Path.GetRandomFileName()}.xps");
        } while (PackageStore.GetPackage(uri) != null);
        _uriPack = uri;
        PackageStore.AddPackage(_uriPack, _pkg);
    }

    /// <summary>
    /// Does nothing when no stream exists; clearing _ms lets the next CreatePackage skip this call.
    /// </summary>
    public void DeletePackage()
    {
        if (_ms != null)
        {
            PackageStore.RemovePackage(_uriPack);
            _pkg.Close();
            _ms.Dispose();
            _ms = null;
        }
    }

    /// <summary>
    /// If a window is given, it becomes the application main window while the dialog is open, and
    /// the previous one is restored on every path. Cancelling the dialog returns without printing.
    /// Any exception deletes the package and is rethrown.
    /// </summary>
    public void PrintFlowDocumentViaXPS(Window window = null)
    {
        Window currentMainWindow = Application.Current.MainWindow;

        try
        {
            var userPagerangeEnabled = true;

            if (window != null && Application.Current.MainWindow != window)
                Application.Current.MainWindow = window;

            var printDialog = new PrintDialog
            {
                PrintQueue = Queue,
                PrintTicket = Ticket,
                PageRangeSelection = PageRangeSelection.AllPages,
                UserPageRangeEnabled = userPagerangeEnabled
            };

            // show dialog
            var result = window == null ? printDialog.ShowDialog() : printDialog.ShowDialog();
            if (!result.GetValueOrDefault())
                return;
            if (Application.Current.MainWindow != currentMainWindow)
                Application.Current.MainWindow = currentMainWindow;
            // A different queue re-runs OnQueueChanged, which resets Ticket to the queue's user
            // ticket, so the dialog's ticket is assigned afterwards; that recomputes PaperSize for
            // GenerateXPSDocument.
            Queue = printDialog.PrintQueue;
            Ticket = printDialog.PrintTicket;
            CreatePackage();
            var docXPS = GenerateXPSDocument();
            // PrintXPSDoc passes the ticket from the queue's job settings to the writer, so it is
            // stored there first.
            Queue.CurrentJobSettings.CurrentPrintTicket = Ticket;
            PrintXPSDoc(docXPS, Queue);
        }
        catch
        {
            DeletePackage();
            throw;
        }
        finally
        {
            if (Application.Current.MainWindow != currentMainWindow)
                Application.Current.MainWindow = currentMainWindow;
        }
    }

    private void PrintXPSDoc(XpsDocument docXPS, PrintQueue queue) => PrintQueue.CreateXpsDocumentWriter(queue).Write(docXPS.GetFixedDocumentSequence(), queue.CurrentJobSettings.CurrentPrintTicket);

    /// <summary>
    /// Uses _uriPack, so CreatePackage must have run first; the sequence reads from the package
    /// that stays registered until DeletePackage or the next generation.
    /// </summary>
    public FixedDocumentSequence GetPrintPreviewDocument()
    {
        return GenerateXPSDocument().GetFixedDocumentSequence();
    }

    private XpsDocument GenerateXPSDocument()
    {
        byte[] bytes;
        XpsDocument src;
        GC.Collect();
        GC.Collect();
        // Pages are laid out with the current PaperSize and the queue-derived margins.
        var documentPaginator = new DocumentPaginatorWrapper(((IDocumentPaginatorSource)Document).DocumentPaginator, PaperSize, margin);
        using var ms = new MemoryStream();
        using (var package = Package.Open(ms, System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite))
        {
            // This package is registered only while serializing and is removed in the finally
            // block even if serialization throws.
            var uri = new Uri($"pack://{Guid.NewGuid()}.xps");
            if (PackageStore.GetPackage(uri) != null)
                PackageStore.RemovePackage(uri);
            PackageStore.AddPackage(uri, package);
            try
            {
                using (var xpsDocument = new XpsDocument(package, CompressionOption.SuperFast, uri.OriginalString))
                    new XpsSerializationManager(new XpsPackagingPolicy(xpsDocument), false).SaveAsXaml(documentPaginator);
                package.Flush();
            }
            finally
            {
                PackageStore.RemovePackage(uri);
            }
        }

        // Read after the package is disposed, so all of its parts have been written to ms.
        bytes = ms.ToArray();
        if (bytes.Length == 0)
            throw new InvalidOperationException("XPS document generation failed - no content was generated.");
        // The previous package is unregistered before the new one is added under the same
        // _uriPack, which AddPackage would otherwise reject as a duplicate.
        if (_pkg != null)
        {
            PackageStore.RemovePackage(_uriPack);
            _pkg.Close();
        }

        if (_ms != null)
            _ms.Dispose();
        _ms = new MemoryStream(bytes, false);
        _pkg = Package.Open(_ms, System.IO.FileMode.Open, System.IO.FileAccess.Read);
        PackageStore.AddPackage(_uriPack, _pkg);
        src = new XpsDocument(_pkg, CompressionOption.SuperFast, _uriPack.OriginalString);
        return src;
    }

    public FlowDocument Document
    {
        get => (FlowDocument)GetValue(DocumentProperty);
        set => SetValue(DocumentProperty, value);
    }

    public PrintQueue Queue
    {
        get => (PrintQueue)GetValue(QueueProperty);
        set => SetValue(QueueProperty, value);
    }

    private void OnQueueChanged(DependencyPropertyChangedEventArgs e)
    {
        Point point;
        if (Queue == null)
            return;

        var capabilities = Queue.GetPrintCapabilities();
        if (capabilities == null)
            return;

        point = new Point(0.0, 0.0);
        var imageableArea = capabilities.PageImageableArea;
        if (imageableArea != null)
            point = new Point(imageableArea.OriginWidth, imageableArea.OriginHeight);

        // Each side uses the larger of 60 and the origin on that axis; an origin of (18, 90) gives
        // left and right 60, top and bottom 90.
        margin = new Thickness(Math.Max(60.0, point.X), Math.Max(60.0, point.Y), Math.Max(60.0, point.X), Math.Max(60.0, point.Y));
        // Runs OnTicketChanged, which needs the margin just computed.
        Ticket = Queue.UserPrintTicket;
    }

    public PrintTicket Ticket
    {
        get => (PrintTicket)GetValue(TicketProperty);
        set => SetValue(TicketProperty, value);
    }

    private void OnTicketChanged(DependencyPropertyChangedEventArgs e)
    {
        if (Ticket is null)
            return;

        // Landscape and reverse landscape swap width and height; a landscape media size of 816 by
        // 1056 gives PaperSize 1056 by 816.
        bool Is90DegRotated = Ticket.PageOrientation is not null
            && (Ticket.PageOrientation.Value == PageOrientation.Landscape || Ticket.PageOrientation.Value == PageOrientation.ReverseLandscape);

        if (Ticket.PageMediaSize is not null && Ticket.PageMediaSize.Width.HasValue && Ticket.PageMediaSize.Height.HasValue)
        {
            if (Is90DegRotated)
                PaperSize = new(Ticket.PageMediaSize.Height.Value, Ticket.PageMediaSize.Width.Value);
            else
                PaperSize = new(Ticket.PageMediaSize.Width.Value, Ticket.PageMediaSize.Height.Value);
        }
        else if (Is90DegRotated)
            PaperSize = new(1122.52, 793.7);
        else
            PaperSize = new(793.7, 1122.52);

        // With PaperSize 816 by 1056 and 60 on every side, UsableSize is 696 by 936.
        UsableSize = new(PaperSize.Width - (margin.Left + margin.Right), PaperSize.Height - (margin.Top + margin.Bottom));
    }

    public Size PaperSize { get; private set; }

    public Size UsableSize { get; private set; }

    static PreviewFlowDocumentPrinter()
    {
        // Document has no change callback, so assigning it recomputes nothing; sizes follow only
        // Queue and Ticket.
        DocumentProperty = DependencyProperty.Register("Document", typeof(System.Windows.Documents.FlowDocument), typeof(PreviewFlowDocumentPrinter), null);
        QueueProperty = DependencyProperty.Register("Queue", typeof(PrintQueue), typeof(PreviewFlowDocumentPrinter), new PropertyMetadata(new PropertyChangedCallback((s, e) => (s as PreviewFlowDocumentPrinter).OnQueueChanged(e))));
        TicketProperty = DependencyProperty.Register("Ticket", typeof(PrintTicket), typeof(PreviewFlowDocumentPrinter), new PropertyMetadata(new PropertyChangedCallback((s, e) => (s as PreviewFlowDocumentPrinter).OnTicketChanged(e))));
    }
}
