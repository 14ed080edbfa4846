/*
 * Shows a print preview of a FlowDocument and prints it. Assigning Document stores the document's
 * PageWidth and MinPageWidth, lifts those limits and rebuilds the preview through a
 * PreviewFlowDocumentPrinter package. Each rebuild switches embedded IBitmappableUIContainer
 * elements into bitmap mode, sized to the printer's usable area less the reserved margin and page
 * padding. Page settings pass the printer's PrintTicket through the Win32 printing-preferences
 * dialog as a DEVMODE and convert the result back. Closing restores the stored widths, turns
 * bitmap mode off, deletes the package and invokes ResumeLayout on an enclosing
 * FlowDocumentScrollViewerEnhanced.
 */
using System;
using System.Drawing.Printing;
using System.Printing;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using System.Printing.Interop;
using AlroVex.SI.UI.Extension;

namespace AlroVex.SI.UI.Windows
{
    public partial class ReportPrintPreviewDialog
    {
        public static RoutedCommand PrintPreviewPageSettingsCommand = new RoutedCommand("PrintPreviewPageSettings", typeof(ReportPrintPreviewDialog));
        public static RoutedCommand PrintCommand = new RoutedCommand("Print", typeof(ReportPrintPreviewDialog));
        /// <summary>
        /// The change callback forwards every assignment, including null, to OnDocumentChanged.
        /// </summary>
        public static DependencyProperty DocumentProperty = DependencyProperty.Register("Document", typeof(FlowDocument), typeof(ReportPrintPreviewDialog), new PropertyMetadata((s, e) => ((ReportPrintPreviewDialog)s).OnDocumentChanged(e)));
        
        /// <summary>
        /// PageWidth and MinPageWidth of the current document before the preview cleared them. They
        /// are restored when the document is replaced and when the window closes.
        /// </summary>
        private double oldPageWidth;
        private double oldMinPageWidth;
        /// <summary>
        /// Subtracted, together with the page padding, from the printer's usable size when bitmap
        /// sizes are computed in RefreshDocument.
        /// </summary>
        Size pageReservedMargin;
        private PreviewFlowDocumentPrinter printer;

        [DllImport("kernel32.dll")]
        static extern IntPtr GlobalLock(IntPtr hMem);

        [DllImport("kernel32.dll")]
        static extern bool GlobalUnlock(IntPtr hMem);

        [DllImport("kernel32.dll")]
        static extern bool GlobalFree(IntPtr hMem);

        /// <summary>
        /// Called with fMode 0 and null buffers, this returns the byte size the driver needs for a
        /// DEVMODE.
        /// </summary>
        [DllImport("winspool.Drv", EntryPoint = "DocumentPropertiesW", SetLastError = true, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        static extern int DocumentProperties(IntPtr hwnd, IntPtr hPrinter, [MarshalAs(UnmanagedType.LPWStr)] string pDeviceName, IntPtr pDevModeOutput, IntPtr pDevModeInput, int fMode);

        [DllImport("winspool.Drv", EntryPoint = "OpenPrinter")]
        static extern int OpenPrinter(string pPrinterName, out IntPtr hPrinter, IntPtr pDefault);

        [DllImport("winspool.Drv", EntryPoint = "ClosePrinter")]
        static extern int ClosePrinter(IntPtr phPrinter);

        public ReportPrintPreviewDialog()
        {
            InitializeComponent();

            printer = new AlroVex.SI.UI.Classes.PreviewFlowDocumentPrinter();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void GetNewPageSettings()
        {
            try
            {
                // A null result, from a failed OpenPrinter or a dialog not closed with OK, keeps
                // the current ticket. Exceptions are swallowed, so the ticket is also unchanged on
                // failure.
                printer.Ticket = GetPrinterProperties(true) ?? printer.Ticket;
            }
            catch
            {
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            FlowDocumentScrollViewerEnhanced container = null;

            // Widths and bitmap mode are restored before the package is deleted, so the document
            // is left as it was before preview.
            if(Document != null)
            {
                Document.PageWidth = oldPageWidth;
                Document.MinPageWidth = oldMinPageWidth;
                SetBitmappableUIContainerBitmapState(false);
            }

            printer.DeletePackage();

            if(Document != null)
            {
                container = Document.FindAncestor<FlowDocumentScrollViewerEnhanced>();
            }

            if(container != null)
            {
                container.RenderScopeInvoke("ResumeLayout");
            }
        }

        private void commandPageSettings_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            GetNewPageSettings();
            // Rebuilds the preview so the new ticket's usable size reaches the bitmap limits.
            RefreshDocument();
        }

        private void commandPageSettings_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = Document != null;
        }

        private void commandPrint_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                printer.CreatePackage();
                printer.PrintFlowDocumentViaXPS(this);
            }
            finally
            {
                // Runs even if printing throws, rebuilding a fresh package and preview after the
                // print package has been used.
                RefreshDocument();
            }
        }

        private void commandPrint_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = Document != null;
        }

        private void RefreshDocument()
        {
            if(Document == null)
            {
                return;
            }

            var padding = Document.GetActualPagePadding();
            // The first pass only clears IsContentAsBitmap. The second applies size limits.
            // Example: usable 800x1000, reserved 20x40 and padding 10 on each side give a target
            // of 760x940.
            SetBitmappableUIContainerBitmapState(false);
            SetBitmappableUIContainerBitmapState(true, new Size(printer.UsableSize.Width - PageReservedMargin.Width - (padding.Left + padding.Right), printer.UsableSize.Height - PageReservedMargin.Height - (padding.Top + padding.Bottom)));
            // The viewer is detached before CreatePackage replaces the package, then given the new
            // preview document.
            documentViewer1.Document = null;
            printer.CreatePackage();
            documentViewer1.Document = printer.GetPrintPreviewDocument();
        }

        /// <summary>
        /// Walks every context position from ContentStart to ContentEnd and updates the parent of
        /// each position that implements IBitmappableUIContainer. A container is reached at more
        /// than one position. A repeat visit finds the limits already set and takes the Math.Min
        /// branch, which leaves them unchanged.
        /// </summary>
        private void SetBitmappableUIContainerBitmapState(bool state, Size? targetSize = null)
        {
            var position = Document.ContentStart;

            while(position.CompareTo(Document.ContentEnd) < 0)
            {
                if(position.Parent is IBitmappableUIContainer container)
                {
                    if(targetSize.HasValue)
                    {
                        // Existing positive limits are only tightened, never enlarged.
                        if((container.PreferredCopyMaxWidth > 0) && (container.PreferredCopyMaxHeight > 0))
                        {
                            container.PreferredCopyMaxWidth = Math.Min(container.PreferredCopyMaxWidth, targetSize.Value.Width);
                            container.PreferredCopyMaxHeight = Math.Min(container.PreferredCopyMaxHeight, targetSize.Value.Height);
                        }
                        else if((container.PreferredCopySourceWidth > 0) && (container.PreferredCopySourceHeight > 0))
                        {
                            // When the source overflows the target in either dimension, it is
                            // scaled by the dimension with the larger overflow ratio, keeping its
                            // aspect ratio. Example: source 1600x800 and target 760x940 give 2.1 >
                            // 0.85, so the limits are 760 by 760/1600*800 = 380.
                            if((container.PreferredCopySourceWidth > targetSize.Value.Width) || (container.PreferredCopySourceHeight > targetSize.Value.Height))
                            {
                                if(container.PreferredCopySourceWidth / targetSize.Value.Width >
                                    container.PreferredCopySourceHeight / targetSize.Value.Height)
                                {
                                    container.PreferredCopyMaxWidth = targetSize.Value.Width;
                                    container.PreferredCopyMaxHeight = targetSize.Value.Width / container.PreferredCopySourceWidth * container.PreferredCopySourceHeight;
                                }
                                else
                                {
                                    container.PreferredCopyMaxWidth = targetSize.Value.Height / container.PreferredCopySourceHeight * container.PreferredCopySourceWidth;
                                    container.PreferredCopyMaxHeight = targetSize.Value.Height;
                                }
                            }
                            else
                            {
                                // A source that fits is kept at its own size.
                                container.PreferredCopyMaxWidth = container.PreferredCopySourceWidth;
                                container.PreferredCopyMaxHeight = container.PreferredCopySourceHeight;
                            }
                        }
                        else
                        {
                            // Without limits or source size, the container may fill the whole
                            // target.
                            container.PreferredCopyMaxWidth = targetSize.Value.Width;
                            container.PreferredCopyMaxHeight = targetSize.Value.Height;
                        }
                    }

                    // Applied on every visit, whether or not a size was given.
                    container.IsContentAsBitmap = state;
                }

                position = position.GetNextContextPosition(LogicalDirection.Forward);
            }
        }

        public FlowDocument Document
        {
            get { return (FlowDocument)GetValue(DocumentProperty); }
            set { SetValue(DocumentProperty, value); }
        }

        public Size PageReservedMargin
        {
            get { return pageReservedMargin; }
            set { pageReservedMargin = value; }
        }

        private void OnDocumentChanged(DependencyPropertyChangedEventArgs e)
        {
            // The printer gets the new document, or null, before any early return.
            printer.Document = Document;

            // The stored widths still belong to the previous document at this point, so they are
            // restored before being overwritten below.
            if(e.OldValue is FlowDocument old)
            {
                old.PageWidth = oldPageWidth;
                old.MinPageWidth = oldMinPageWidth;
            }

            if(Document == null)
            {
                return;
            }

            oldPageWidth = Document.PageWidth;
            oldMinPageWidth = Document.MinPageWidth;
            // With MinPageWidth 0 and PageWidth NaN (auto), the document no longer imposes its own
            // page width on the preview layout.
            Document.MinPageWidth = 0;
            Document.PageWidth = double.NaN;
            RefreshDocument();
        }

        public PrintTicket GetPrinterProperties(bool showPrintingPreferencesDialog)
        {
            const int DM_OUT_BUFFER = 2;
            const int DM_IN_PROMPT = 4;
            const int DM_IN_BUFFER = 8;
            const int IDOK = 1;

            GCHandle hPrinterDevMode = new GCHandle();
            IntPtr ptrPrinterDevMode;
            // The application's main window owns the driver dialog.
            var winHandle = new System.Windows.Interop.WindowInteropHelper(System.Windows.Application.Current.MainWindow).Handle;
            var converter = new PrintTicketConverter(printer.Queue.FullName, printer.Queue.ClientPrintSchemaVersion);
            // The DEVMODE size query and the dialog use the default printer name from
            // System.Drawing. The ticket conversion uses printer.Queue.
            var printerName = new System.Drawing.Printing.PrinterSettings().PrinterName;

            try
            {
                if(OpenPrinter(printerName, out var hPrinter, IntPtr.Zero) == 0)
                {
                    return null;
                }

                int sizeNeeded = DocumentProperties(winHandle, hPrinter, printerName, IntPtr.Zero, IntPtr.Zero, 0);
                var devMode = converter.ConvertPrintTicketToDevMode(printer.Ticket, BaseDevModeType.UserDefault);
                // The buffer is at least as large as the driver requires, so the driver can write
                // a full DEVMODE. The converted ticket's DEVMODE seeds its start.
                var devModeBuffer = new byte[Math.Max(sizeNeeded, devMode.Length)];
                Array.Copy(devMode, devModeBuffer, devMode.Length);
                // Pinned so the native call can read and write at a fixed address. The handle is
                // freed in the finally block.
                hPrinterDevMode = GCHandle.Alloc(devModeBuffer, GCHandleType.Pinned);
                ptrPrinterDevMode = hPrinterDevMode.AddrOfPinnedObject();
                int nRet = -1;

                if(showPrintingPreferencesDialog)
                {
                    // Prompt, in and out flags show the dialog seeded from the buffer and write
                    // the accepted settings back into the same buffer. OK returns IDOK.
                    nRet = DocumentProperties(winHandle, hPrinter, printerName, ptrPrinterDevMode, ptrPrinterDevMode, DM_IN_PROMPT | DM_IN_BUFFER | DM_OUT_BUFFER);
                }
                else
                {
                    // Without the prompt flag, the driver only writes its settings back into the
                    // buffer.
                    nRet = DocumentProperties(winHandle, hPrinter, printerName, ptrPrinterDevMode, ptrPrinterDevMode, DM_OUT_BUFFER);
                }

                ClosePrinter(hPrinter);

                // Any other return, such as a cancelled dialog, falls through to the null return.
                if(nRet == IDOK)
                {
                    // Exactly sizeNeeded bytes, the driver's reported DEVMODE size, are copied out
                    // for conversion.
                    byte[] byteArray = new byte[sizeNeeded];
                    Marshal.Copy(ptrPrinterDevMode, byteArray, 0, byteArray.Length);
                    var printTicket = converter.ConvertDevModeToPrintTicket(byteArray);
                    return printTicket;
                }
            }
            finally
            {
                // A default GCHandle means Alloc was never reached, so there is nothing to free.
                if(hPrinterDevMode != new GCHandle())
                {
                    hPrinterDevMode.Free();
                }
            }

            return null;
        }
    }
}
