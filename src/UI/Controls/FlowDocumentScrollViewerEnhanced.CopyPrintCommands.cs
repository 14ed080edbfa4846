/*
 * Handles copy, print, print-preview and volume-bin assignment commands for an enhanced flow
 * document viewer. Copy switches each bitmappable container in the selection to bitmap form, reads
 * its bitmap data, hands it to the clipboard engine, and always switches the containers back in a
 * finally block. Print clears the page width and suspends layout on the render scope. Layout is
 * resumed when the printer raises its paginator-released event, and the width is restored after
 * printing. The assignment commands take a Network parameter and open a modal dialog on its assign
 * scheme's volume bin.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Windows;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Windows.AssignWindows;

namespace AlroVex.SI.UI.Controls
{
    public partial class FlowDocumentScrollViewerEnhanced : FlowDocumentScrollViewer
    {
        #region Copy

        private void CopyExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            while (true)
            {
                // Containers are put into bitmap form before the bitmap data is gathered. The
                // finally block reverses this even if a clipboard call throws.
                SetBitmappableUIContainerBitmapState(Selection, true);
                try
                {
                    var bitmaps = GetBitmappableUIContainersBitmapData(Selection);

                    // Only when exactly one bitmap is found is it passed with the selection. Zero,
                    // two or more bitmaps fall to the default case, which copies the selection
                    // alone.
                    switch (bitmaps.Count)
                    {
                        case 1:
                            {
                                ClipboardEngine.ClipboardCopyFlowDocument(Document, Selection, bitmaps.Single());
                                break;
                            }
                        default:
                            {
                                ClipboardEngine.ClipboardCopyFlowDocument(Document, Selection);
                                break;
                            }
                    }
                    // Ends the loop after one pass, so the copy happens once.
                    break;
                }
                finally
                {
                    SetBitmappableUIContainerBitmapState(Selection, false);
                }
            }
        }

        private void CanCopyExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // A null or empty selection disables copy.
            e.CanExecute = (Selection != null) && (!Selection.IsEmpty);
        }

        #endregion

        #region Print

        public void PrintExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // The current width is kept so it can be put back after printing. NaN leaves the page
            // width unset while the printer lays the document out.
            var width = Document.PageWidth;
            Document.PageWidth = Double.NaN;
            RenderScopeInvoke("SuspendLayout");

            var engine = new FlowDocumentPrinter();
            // The handler is attached only around the print call. ResumeLayout then runs when this
            // engine releases its paginator, and the engine is detached afterwards.
            engine.PaginatorReleased += PrinterEngine_PaginatorReleased;
            engine.PrintFlowDocumentViaXPS(Document, this);
            engine.PaginatorReleased -= PrinterEngine_PaginatorReleased;

            Document.PageWidth = width;
            SetBitmappableUIContainerBitmapState(false, null, false, false);
        }

        private void PrinterEngine_PaginatorReleased(object sender, EventArgs e)
        {
            RenderScopeInvoke("ResumeLayout");
        }

        private void CanPrintExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        #endregion

        #region Print Preview

        private void PrintPreviewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            TestPrintPreviewExecuted();
        }

        private void TestPrintPreviewExecuted()
        {
            // Layout is suspended before the modal preview opens. The dialog receives the live
            // Document rather than a clone, together with the reserved page margin.
            RenderScopeInvoke("SuspendLayout");

            var dialog = new ReportPrintPreviewDialog()
            {
                PageReservedMargin = PrintPageReservedMargin,
                Title = (string)Application.Current.FindResource("dialogTitlePrintPreview"),
                Owner = Application.Current.MainWindow,
                Document = Document,
                WindowState = WindowState.Maximized
            };
            dialog.ShowDialog();
        }

        /// <summary>
        /// Clones the document by a XAML round trip: it saves to a memory stream and rewinds to
        /// position 0 so the reader starts at the beginning, then loads a new FlowDocument.
        /// Returning inside the using block disposes the stream, and the first pass always returns.
        /// </summary>
        private FlowDocument GetClonedDocument()
        {
            while (true)
            {
                using (var stream = new MemoryStream())
                {
                    XamlWriter.Save(Document, stream);
                    stream.Position = 0;

                    var cloned = (FlowDocument)XamlReader.Load(stream);

                    return cloned;
                }
            }
        }

        private void CanPrintPreviewExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        #endregion

        #region AssignBins
        private void AssignVolumeBinSetupCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Enabled only when the parameter is a Network with a non-null AssignScheme. Any other
            // parameter, including null, disables the command.
            Network networks = e.Parameter as Network;
            e.CanExecute = networks != null && networks.AssignScheme != null;
        }

        /// <summary>
        /// Assign Volume bins.
        /// </summary>
        private void AssignVolumeBinSetup_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            CreateAssignVolumeBinDialog<AssignBinDataDialog>(e.Parameter as Network);
        }

        /// <summary>
        /// Determine if assignment control should be available.
        /// </summary>
        private void AssignODVolumes_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Same rule as the bin-setup command: a Network with an AssignScheme is required.
            Network networks = e.Parameter as Network;
            e.CanExecute = networks != null && networks.AssignScheme != null;
        }

        /// <summary>
        /// Assign OD volumes.
        /// </summary>
        private void AssignODVolumes_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            CreateAssignVolumeBinDialog<AssignODVolumeBinTripMatrixDialog2>(e.Parameter as Network);
        }

        /// <summary>
        /// Generic creation for assigning volume bins. Sets the volume bin then opens
        /// the assignment control in a modal window.
        /// </summary>
        /// <typeparam name="T">The dialog's type. Must derive from MasterVolumeStoreBasedDialog</typeparam>
        private void CreateAssignVolumeBinDialog<T>(Network network)
            where T : MasterVolumeStoreBasedDialog, new()
        {
            // Relies on the CanExecute handlers: network and its AssignScheme must be non-null, or
            // this line throws.
            AssignVolumeBin binData = network.AssignScheme.VolumeBin;
            MasterVolumeStoreBasedDialog assignVolumeBinDialog = new T()
            {
                ShowProcessButton = false,
                AssignVolumeBin = binData,
                Owner = Application.Current.MainWindow
            };
            // Only the OD trip-matrix dialog also gets a selected OD volume, taken from the first
            // scheme volume set of the selected demand scenario.
            if (assignVolumeBinDialog is AssignODVolumeBinTripMatrixDialog2)
            {
                (assignVolumeBinDialog as AssignODVolumeBinTripMatrixDialog2).SelectedODVolume = network.AssignScheme.SelectedSchemeDemandScenario.FirstSchemeVolumeSet.VolumeSet;
            }
            assignVolumeBinDialog.ShowDialog();
        }
        #endregion

        #region Utility methods

        private void SetBitmappableUIContainerBitmapState(TextRange range, bool state, Size? targetSize = null)
        {
            // Visits every context position from the range start up to, but not including, the
            // end, stopping on null. A container spanning several positions gets the same flag set
            // more than once, which leaves it unchanged.
            for (var position = range.Start; (position != null) && (position.CompareTo(range.End) < 0); position = position.GetNextContextPosition(LogicalDirection.Forward))
                if (position.Parent is IBitmappableUIContainer)
                    ((IBitmappableUIContainer)position.Parent).IsContentAsBitmap = state;
        }

        #endregion
    }
}
