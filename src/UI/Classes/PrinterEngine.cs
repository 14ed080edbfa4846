/*
 * Renders a WPF element as a bitmap onto a single fixed page, then either prints it to the printer
 * picked in the print dialog or shows it in a maximized modal preview window. Both paths take the
 * page size from the print dialog's printable area and subtract a margin, 48 units on every side
 * by default. They then scale the element's DesiredSize to fit what remains while keeping its
 * aspect ratio, and place the image at the top-left margin corner. PaginatorReleased is raised
 * with a null sender, since the class is static and has no instance.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Media;
using AlroVex.GUIResources;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Windows;

namespace AlroVex.SI.UI.Classes
{
  public static class PrinterEngine
  {
    public static event EventHandler PaginatorReleased;

    private static void OnPaginatorReleased(EventArgs e)
    {
      PaginatorReleased?.Invoke(null, e);
    }

    public static void PrintFrameworkVisual(FrameworkElement visual)
    {
      PrintDialog printDialog = new PrintDialog();
      bool? printResult = printDialog.ShowDialog();
      // ShowDialog returns a nullable bool, so a cancelled or closed dialog (false or null) prints
      // nothing.
      if (printResult == true)
      {
        FixedDocument fixedDocument =
          CreateFixedDocumentFromVisual(visual,
            new Size(printDialog.PrintableAreaWidth, printDialog.PrintableAreaHeight));
        // The job description comes from an application resource and is null if that resource is
        // not a string.
        printDialog.PrintDocument(fixedDocument.DocumentPaginator, Application.Current.FindResource("stringPrintJobText") as string);
      }
    }

    public static void PrintPreviewFrameworkVisual(FrameworkElement visual)
    {
      PrintDialog printDialog = new();
      var pq = printDialog.PrintQueue;
      // No dialog is shown here, so the page size comes from the dialog's default printable area.
      FixedDocument fixedDocument = CreateFixedDocumentFromVisual(visual, new Size(printDialog.PrintableAreaWidth, printDialog.PrintableAreaHeight));
      ShowPrintPreviewWindow(fixedDocument);
    }

    public static void ShowPrintPreviewWindow(IDocumentPaginatorSource document)
    {
      var window = new ReportPrintPreviewDialog
      {
        Title = Application.Current.FindResource("dialogTitlePrintPreview") as string,
        Owner = Application.Current.MainWindow
      };
      window.documentViewer1.Document = document;
      window.WindowState = WindowState.Maximized;
      window.ShowDialog();
    }

    /// <summary>
    /// Scales by the smaller ratio so both sides fit. For example, a 800x600 source on a 720x960
    /// page gives ratios 0.9 and 1.6, so the result is 720x540.
    /// </summary>
    private static Size GetPageFittedImageSize(Size sizeSource, Size sizePage)
    {
      double widthPageRatio = sizePage.Width / sizeSource.Width;
      double heightPageRatio = sizePage.Height / sizeSource.Height;
      double pageFitRatio = Math.Min(widthPageRatio, heightPageRatio);
      double newImageWidth = sizeSource.Width * pageFitRatio;
      double newImageHeight = sizeSource.Height * pageFitRatio;
      return new Size(newImageWidth, newImageHeight);
    }

    private static FixedDocument CreateFixedDocumentFromVisual(FrameworkElement visual, Size paperSize)
    {
      return CreateFixedDocumentFromVisual(visual, paperSize, new Thickness(48)); // 48 x 1/96 inch = 0.5 inch margin
    }

    private static FixedDocument CreateFixedDocumentFromVisual(FrameworkElement visual, Size paperSize, Thickness margin)
    {
      FixedDocument fixedDocument = new FixedDocument();
      PageContent pageContent = new PageContent();
      FixedPage fixedPage = new FixedPage();
      Image imageControl = new Image();
      // The usable area is the paper minus the margins. For example, 816x1056 paper with 48 on
      // each side leaves 720x960.
      Size imageSourceSize = new Size(paperSize.Width - margin.Left - margin.Right, paperSize.Height - margin.Top - margin.Bottom);
      Size imageSize = GetPageFittedImageSize(new Size(visual.DesiredSize.Width, visual.DesiredSize.Height), imageSourceSize);

      // Uniform stretch keeps the aspect ratio if the control's layout size differs from the
      // bitmap's.
      imageControl.Stretch = Stretch.Uniform;
      imageControl.Source = visual.GetRenderTargetBitmap(imageSize);

      FixedPage.SetLeft(imageControl, margin.Left);
      FixedPage.SetTop(imageControl, margin.Top);

      // Set page size here, before adding them to the document
      fixedPage.Width = paperSize.Width;
      fixedPage.Height = paperSize.Height;

      fixedPage.Children.Add(imageControl);

      // Measure, Arrange, and UpdateLayout must be called after Children have
      // been added. Before that, PageContent and FixedDocument objects must
      // both be instantiated with appropriate property values.
      fixedPage.Measure(paperSize);
      fixedPage.Arrange(new Rect(new Point(0, 0), paperSize));
      fixedPage.UpdateLayout();

      ((IAddChild)pageContent).AddChild(fixedPage);

      // The paginator uses the full paper size, so the margins stay part of the printed page.
      fixedDocument.DocumentPaginator.PageSize = paperSize;
      fixedDocument.Pages.Add(pageContent);

      return fixedDocument;
    }

  }
}
