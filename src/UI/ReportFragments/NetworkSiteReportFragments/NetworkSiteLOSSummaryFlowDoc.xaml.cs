/*
 * Builds a flow-document report fragment that shows a network site's level-of-service results: a
 * scaled site layout image, an optional level-of-service table, numbered footnotes and method
 * notes. The content is rebuilt by CreateDocumentContent, which runs again whenever the report
 * template fragment property changes and a network is set. Whether the table and the footnote rows
 * are shown comes from the standard settings whose ReportID is 110, overridden by the user
 * template fragment when one exists. The created layout is kept in a field so that the next
 * rebuild can dispose of it first.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;

using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout.Site;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.UserSettings;
using AlroVex.SI.UI.Reports;

using UserSettings = AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteReportFragments
{
  /// <summary>
  /// Interaction logic for NetworkSiteLOSSummaryFlowDoc.xaml
  /// </summary>
  public partial class NetworkSiteLOSSummaryFlowDoc : BaseNetworkSiteOutputFlowDocument
  {

    public NetworkSiteLOSSummaryFlowDoc() : base()
    {
      InitializeComponent();
    }


    protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
    {
      base.UserReportTemplateReportFragmentPropertyChanged(args);

      if (Network != null)
      {
        CreateDocumentContent();
      }
    }


    private Graphics.Layout.Site.SiteLayout layout;

    public Graphics.Layout.Site.SiteLayout SiteLayout
    {
      get { return layout; }
    }

    /// <summary>
    /// Exceptions from Dispose are swallowed, and the finally block clears the field anyway, so a
    /// failed dispose is never retried.
    /// </summary>
    private void DisposeLayout()
    {
      if (layout != null)
      {
        try
        {
          layout.Dispose();
        }
        catch { }
        finally
        {
          layout = null;
        }
      }
    }

    
    protected override void CreateDocumentContent()
    {
      // The old layout is released before anything else, so if the early return below is taken,
      // SiteLayout stays null.
      DisposeLayout();

      if (NetworkSite.SiteOutputset == null)
      {
        return;
      }

      string footnote;
      SortedDictionary<string, string> footnotesDictionary = new SortedDictionary<string, string>();

      populateLaneLOSImage();

      
      Table belTable = this.FindName("tableLOS") as Table;

      // Each flag takes its default from the standard settings, and the template fragment's value
      // replaces it when a fragment exists.
      bool footnotesVisible = (UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 110).StandardReportFragmentSettings).FirstOrDefault().FootnotesVisible;

      if (UserRepTemplateReportFragment != null)
      {
        footnotesVisible = (bool)UserRepTemplateReportFragment.FootnotesVisible;
      }

      bool isDetailedReport = (UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 110).StandardReportFragmentSettings).FirstOrDefault().SummaryVisible;

      if (UserRepTemplateReportFragment != null)
      {
        isDetailedReport = (bool)UserRepTemplateReportFragment.SummaryVisible;
      }

      if (isDetailedReport)
      {
        // When this call returns true, footnote key "11" is recorded and later rendered by
        // PopulateFootnotes.
        if (ReportCommon.PopulateApproachIntTable(belTable, NetworkSite.SiteOutputset, "Level_of_service", (string)this.FindResource("movementDisplayLOSShort"), null, 0, NetworkSite))
        {
          footnote = "11";
          addFootnote(footnotesDictionary, footnote);
        }
      }
      else
      {
        // Clearing both rows and columns leaves an empty table when the summary is turned off.
        belTable.RowGroups.Clear();
        belTable.Columns.Clear();
      }

      if (footnotesVisible)
      {
        // Rows are cleared before being refilled, so repeated rebuilds do not stack duplicate
        // footnotes.
        tablerowgroupFootNote.Rows.Clear();

        PopulateFootnotes(tablerowgroupFootNote, footnotesDictionary);

        populateLOSFooter();
      }
      else
      {
        tablerowgroupFootNote.Rows.Clear();
        rowgroupLOSMethodDescrip.Rows.Clear();
      }
    }

    

    private void populateLOSFooter()
    {
      // Rows are cleared first because each helper below appends to the same row group, in call
      // order.
      rowgroupLOSMethodDescrip.Rows.Clear();

      if (NetworkSite == null)
      {
        ReportCommon.AddRowLOSMethod(NetworkSite.Site, rowgroupLOSMethodDescrip);
        ReportCommon.AddRowRoundaboutLOSMethod(NetworkSite.Site, rowgroupLOSMethodDescrip);
        ReportCommon.AddRowLaneSummaryLOSValues(NetworkSite.Site, rowgroupLOSMethodDescrip);
        ReportCommon.AddRowLaneLOSFMessage(NetworkSite.Site, rowgroupLOSMethodDescrip);
        ReportCommon.AddRowLaneSummaryMinorRoadIntersectionLOS(NetworkSite.Site, rowgroupLOSMethodDescrip);
      }
      else
      {
        ReportCommon.AddRowLOSMethod(NetworkSite, rowgroupLOSMethodDescrip);
        ReportCommon.AddRowRoundaboutLOSMethod(NetworkSite, rowgroupLOSMethodDescrip);
        ReportCommon.AddRowLaneSummaryLOSValues(NetworkSite, rowgroupLOSMethodDescrip);
        ReportCommon.AddRowLaneLOSFMessage(NetworkSite, rowgroupLOSMethodDescrip);
        ReportCommon.AddRowLaneSummaryMinorRoadIntersectionLOS(NetworkSite, rowgroupLOSMethodDescrip);
      }

      ReportCommon.AddRowLaneSummaryLOSValuesNA(NetworkSite.Site, rowgroupLOSMethodDescrip);
      ReportCommon.AddRowDelayEquationUsed(NetworkSite, rowgroupLOSMethodDescrip);

      // The result note needs output data, so it is added only when an output set exists.
      if (NetworkSite.SiteOutputset != null)
      {
        ReportCommon.AddAWSCAndUnsettledResultNote(NetworkSite.SiteOutputset, rowgroupLOSMethodDescrip);
      }
    }

    private void AddContinuousLaneMessage(TableRowGroup rowGroup)
    {
      addRow(TryFindStringResource("reportFootnote_X_ContLane"), rowGroup);
      // The empty row acts as a spacer, and it is added even when the message resource is missing.
      addRow("", rowGroup);

    }


    private void addFootnote(SortedDictionary<string, string> fnDict, string key)
    {
      // Because Add makes the key present, the body runs at most once, and a key that is already
      // present is ignored. For example, adding "11" twice leaves one entry.
      while (!fnDict.ContainsKey(key))
      {
        fnDict.Add(key, TryFindResource(string.Format("reportLaneSummaryFootnote_{0}", key)) as string);
      }
    }


    public static void addRow(string resourceText, TableRowGroup rowGroup)
    {
      // Missing text, such as an unresolved resource, adds no row at all.
      if (resourceText == null)
      {

        return;
      }

      Paragraph paragraph = new Paragraph();
      paragraph.Inlines.Add(new Run(resourceText));
      TableRow row = new TableRow();
      row.Cells.Add(new TableCell(paragraph));
      rowGroup.Rows.Add(row);
    }



    #region FindResource

    private static string TryFindStringResource(string resourceName)
    {
      // Yields null when the resource is missing or is not a string.
      return Application.Current.TryFindResource(resourceName) as string;
    }

    #endregion



    private void populateLaneLOSImage()
    {
      // Clearing first keeps a single image in the paragraph across rebuilds.
      paragraphContainer.Inlines.Clear();

      layout = Graphics.Layout.Site.SiteLayout.Create(NetworkSite.Site, Graphics.Layout.Site.enumSILayoutDisplayMode.Independent, NetworkSite.SiteOutputset);

      Viewbox viewbox = new Viewbox();
      viewbox.Child = layout;
      // Uniform stretch keeps the layout's aspect ratio while scaling it to fit within 640 by 600.
      viewbox.Stretch = Stretch.Uniform;
      viewbox.MaxWidth = 640.0;
      viewbox.MaxHeight = 600.0;

      viewbox.Margin = new Thickness(10.0);

      BitmappableInlineUIContainer container = new BitmappableInlineUIContainer(viewbox);

      paragraphContainer.Inlines.Add(container);
    }





  }
}
