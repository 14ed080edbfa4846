/*
 * Exports tab documents to PDF, either one file per tab or a single combined file. Each tab's
 * FlowDocument is paginated at the page size and orientation from the user options, written into
 * an in-memory XPS package, reopened as a PdfSharp XPS model and converted with XpsConverter. When
 * a target file already exists, a dialog asks whether to replace it; if the user keeps existing
 * files, a unique name is chosen instead. File names are built from the naming parts the user
 * selected, joined by underscores.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Documents;
using PdfSharp;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using PdfSharp.Xps;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Extension;
using AlroVex.SI.UI.UserSettings;
using AlroVex.SI.UI.Windows;
using XpsDocument = PdfSharp.Xps.XpsModel.XpsDocument;

namespace AlroVex.SI.UI.Classes
{
  public static class PDFHelper
  {
    private static XpsDocument CreateXPSFromTabItem(TabItemBase tab)
    {
      XSize pageSize = PageSizeConverter.ToSize((PageSize)UserSettingsManager.UserOptions.Output_pdf_page_size_option);
      FlowDocument fd = tab?.DocumentViewer.Document;
      // Orientation 0 keeps the paper's width and height as given; any other value swaps them to
      // get landscape.
      double width = UserSettingsManager.UserOptions.Output_pdf_page_orientation_option == 0 ? pageSize.Width : pageSize.Height;
      double height = UserSettingsManager.UserOptions.Output_pdf_page_orientation_option == 0 ? pageSize.Height : pageSize.Width;

      if (fd != null)
      {
        Thickness pagePadding = fd.GetActualPagePadding();

        const double inchToPixel = 96;
        const double desiredPointToPixelRatio = 72;

        const double printMargin = 75.59055118110237;

        // Converts points to device-independent pixels, so a width of 612 points becomes 612 * 96
        // / 72 = 816.
        Size DesiredPageSize = new(width * inchToPixel / desiredPointToPixelRatio, height * inchToPixel / desiredPointToPixelRatio);

        // The bitmap area is the page minus the viewer's reserved margin, minus printMargin on
        // both sides, minus a further 2 pixels.
        Size bitmapSize = new Size(DesiredPageSize.Width - tab.DocumentViewer.PrintPageReservedMargin.Width - printMargin * 2 - 2,
          DesiredPageSize.Height - tab.DocumentViewer.PrintPageReservedMargin.Height - printMargin * 2 - 2);

        // Bitmap mode and suspended layout stay in effect only while the XPS is written, and are
        // turned back off further down.
        tab.DocumentViewer.SetBitmappableUIContainerBitmapState(true, bitmapSize);
        tab.DocumentViewer.RenderScopeInvoke("SuspendLayout");

        DocumentPaginator originalDocPag = ((IDocumentPaginatorSource)fd).DocumentPaginator;
        originalDocPag.PageSize = DesiredPageSize;
        // Each side is reduced by the document's own padding, so padding plus this margin adds up
        // to printMargin.
        Thickness printerMargins = new Thickness(printMargin - pagePadding.Left, printMargin - pagePadding.Top, printMargin - pagePadding.Right,
          printMargin - pagePadding.Bottom);
        DocumentPaginatorWrapper docPag = new DocumentPaginatorWrapper(originalDocPag, DesiredPageSize, printerMargins);

        // The package and the XPS document are closed before the stream is reopened, so that their
        // parts are flushed into the stream that XpsDocument.Open reads.
        MemoryStream stream = new MemoryStream();
        Package container = Package.Open(stream, FileMode.CreateNew);
        System.Windows.Xps.Packaging.XpsDocument doc = new System.Windows.Xps.Packaging.XpsDocument(container);
        System.Windows.Xps.Packaging.XpsDocument.CreateXpsDocumentWriter(doc).Write(docPag);
        doc.Close();
        container.Close();
        XpsDocument xps = XpsDocument.Open(stream);

        tab.DocumentViewer.SetBitmappableUIContainerBitmapState(false, bitmapSize);

        tab.DocumentViewer.RenderScopeInvoke("ResumeLayout");

        return xps;
      }

      // Returns null when there is no tab or no document, and the caller skips that tab.
      return null;
    }

    /// <summary>
    /// Returns false only when the user cancels a conflict dialog; otherwise it returns true once
    /// the files are written.
    /// </summary>
    public static bool CreatePDFsFromTabItems(IEnumerable<TabItemBase> tabs, string DestinationPath, bool combined = false, Window owner = null)
    {
      string conflict = string.Empty;
      bool existsConflict = false;
      bool ReplaceFiles = true;

      // Check for a conflict among files that are going to be created
      if (!combined)
      {
        // Conflicts are checked against the names as built, before any unique renaming.
        var selTabs = tabs.Where(t => File.Exists(DestinationPath + "\\" + GetPDFName(t) + ".pdf"));
        existsConflict = selTabs.Any();

        if (existsConflict)
        {
          // Picks the plural or the single-file message depending on how many tabs clash.
          if (selTabs.Count() > 1)
          {
            conflict = "Files with the same name already exist.";
          }
          else
          {
            conflict = "The file " + GetPDFName(selTabs.FirstOrDefault()) + ".pdf already exists.";
          }
          OutputToPdfFilenameConflictDialog odialog = new OutputToPdfFilenameConflictDialog(conflict);
          odialog.Owner = owner ?? Application.Current.MainWindow;
          _ = odialog.ShowDialog();
          bool? result = odialog.DialogResult;
          // Any result other than false, including null, continues the export.
          if (result != false)
          {
            ReplaceFiles = odialog.ReplaceFiles;
          }
          else
            return false;
        }
      }

      // Create the output files
      PdfDocument doc = new PdfDocument();
      // Holds names already written in this run, so two tabs with the same name do not overwrite
      // each other.
      List<string> pdfFileNames = new List<string>();

      foreach (TabItemBase tab in tabs)
      {
        XpsDocument xps = CreateXPSFromTabItem(tab);
        string pdfFileName = DestinationPath + "\\" + GetPDFName(tab) + ".pdf";
        if (xps == null)
          continue;

        if (combined)
        {
          // In combined mode, pages are appended to the shared document without saving; the whole
          // file is written once after the loop.
          doc = ConvertXPSToPDF(xps, pdfFileName, doc, false);
        }
        else
        {
          // Works on a copy, so folder file names added below do not leak into pdfFileNames.
          List<string> existingNames = pdfFileNames.ToList();
          // When replacing, only names from this run are avoided and existing files are
          // overwritten; when keeping, every PDF already in the folder is avoided too.
          if (existsConflict && !ReplaceFiles)
          {
            existingNames.AddRange(Directory.GetFiles(DestinationPath, "*.pdf").Select(f => Path.GetFileNameWithoutExtension(f)).ToList());
          }

          string pdfName = GetPDFName(tab);
          if (existingNames.Contains(pdfName))
          {
            // For example, if two tabs both give "P1_Plan", the second is saved under a new unique
            // name.
            pdfName = SI.Data.Project.GetNewUniqueName(pdfName, existingNames);
          }
          pdfFileName = DestinationPath + "\\" + pdfName + ".pdf";
          ConvertXPSToPDF(xps, pdfFileName, null, true);
          pdfFileNames.Add(pdfName);
        }
      }

      if (combined)
      {
        string fileName = UserSettingsManager.UserOptions.OutputPdfCombinedFilename + ".pdf";
        string outPath = DestinationPath + "\\" + fileName;
        if (File.Exists(outPath))
        {
          OutputToPdfFilenameConflictDialog odialog = new OutputToPdfFilenameConflictDialog("The file " + fileName + " already exists.")
          {IsSingleConflict = true};
          odialog.Owner = owner ?? Application.Current.MainWindow;
          _ = odialog.ShowDialog();
          bool? result = odialog.DialogResult;
          if (result != false)
          {
            ReplaceFiles = odialog.ReplaceFiles;
          }
          else
            return false;

          // Keeping the existing file means the combined file gets a name that no PDF in the
          // folder uses yet.
          if (!ReplaceFiles)
          {
            string uniqueName = UserSettingsManager.UserOptions.OutputPdfCombinedFilename;
            uniqueName = SI.Data.Project.GetNewUniqueName(uniqueName, Directory.GetFiles(DestinationPath, "*.pdf").Select(f => Path.GetFileNameWithoutExtension(f)));
            outPath = DestinationPath + "\\" + uniqueName + ".pdf";
          }
        }

        doc.Save(outPath);
      }

      return true;
    }

    private static PdfDocument ConvertXPSToPDF(XpsDocument xps, string pdfFileName, PdfDocument doc = null, bool save = true)
    {
      return XpsConverter.Convert(xps, pdfFileName, 0, doc, save);
    }

    private static string GetPDFName(TabItemBase tab)
    {
      List<string> pdfNameLst = new List<string>();
      // Only the selected parts are used, in Position order; ItemIDs 1 to 4 are handled, and any
      // other ID adds nothing.
      foreach (Options_OutputPDFNaming pdfName in UserSettingsManager.Options_OutputPDFNaming.Where(n => n.IsSelected).OrderBy(o => o.Position))
      {
        if (pdfName.ItemID == 1)
        {
          TabItemBaseToSiteNetworkNameConverter converter = new TabItemBaseToSiteNetworkNameConverter();
          string name = converter.Convert(tab, typeof(string), null, null) as string;
          pdfNameLst.Add(name);
        }
        else if (pdfName.ItemID == 2)
        {
          // Assumes that the application's main window is a MainWindow with a loaded Project.
          string name = (Application.Current.MainWindow as Windows.MainWindow).Project.Name;
          pdfNameLst.Add(name);
        }
        else if (pdfName.ItemID == 3)
        {
          string name = tab.FullTabName;
          pdfNameLst.Add(name);
        }
        else if (pdfName.ItemID == 4)
        {
          TabItemBaseToItemTypeConverter converter = new TabItemBaseToItemTypeConverter();
          string name = converter.Convert(tab, typeof(string), null, null) as string;
          pdfNameLst.Add(name);
        }
      }

      // For example, the parts "P1" and "Tab A" give "P1_Tab A".
      string res = string.Join("_", pdfNameLst);

      // replace unvalid file names
      // Each reserved path character is replaced with a space, so "A/B" becomes "A B".
      string actualString = new Regex("[<>:\"/\\\\|?*]").Replace(res, " ");

      return actualString;
    }
  }
}
