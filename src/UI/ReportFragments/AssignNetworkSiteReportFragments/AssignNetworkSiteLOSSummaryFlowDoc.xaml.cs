/*
 * Builds a level-of-service summary flow document for a network site: a scaled site layout
 * picture, an approach and intersection LOS table, and rows of footnotes and LOS method notes.
 * Every build goes through CreateDocumentContent, which reruns whenever the report-template
 * fragment property changes. It disposes the previous layout, draws a new layout picture, then
 * sets table and footnote visibility from the standard report settings, which a template fragment
 * overrides. Footnote keys collected while filling the table feed the footnote section, so the
 * table is built first.
 */
using AlroVex.SI.Data.LayoutModel;
using AlroVex.SI.Data.LayoutModel.Interfaces;
using AlroVex.SI.Graphics.Layout.Site;
using AlroVex.SI.Mapping;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Reports;
using AlroVex.SI.Resources;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteReportFragments
{
    /// <summary>
    /// Interaction logic for AssignNetworkSiteLOSSummaryFlowDoc.xaml
    /// </summary>
    public partial class AssignNetworkSiteLOSSummaryFlowDoc : BaseNetworkSiteOutputFlowDocument
    {
        /// <summary>
        /// Layout shown in the picture paragraph; this document holds it, exposes it read-only and
        /// disposes it at the start of the next build.
        /// </summary>
        private SiteLayout layout;


        public AssignNetworkSiteLOSSummaryFlowDoc()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Any change to the fragment property triggers a full rebuild after the base handler runs.
        /// </summary>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            //don't handle args like give particular caching for a certain property as all that needs
            //to be done is re-create the document
            CreateDocumentContent();
        }

        public SiteLayout SiteLayout
        {
            get
            {
                return layout;
            }
        }

        /// <summary>
        /// A Dispose that throws is swallowed so a rebuild still goes ahead; the field is nulled
        /// either way, and with no layout nothing happens.
        /// </summary>
        private void DisposeLayout()
        {
            if (layout != null)
            {
                try { layout.Dispose(); } catch { }
                layout = null;
            }
        }
        protected override void CreateDocumentContent()
        {
            bool footnotesVisibility;
            bool summaryVisibility;
            bool templateFootnotesVisibility;
            bool templateSummaryVisibility;

            // Disposal comes before the null check, so a document lacking a scheme or output is
            // left holding no old layout.
            DisposeLayout();

            if (AssignScheme == null || SiteOutput == null)
            {
                return;
            }

            // Collects footnote keys to their text while the table is filled; sorted keys give a
            // stable footnote order.
            SortedDictionary<string, string> fnDict = new SortedDictionary<string, string>();
            string FNstring = "";

            populateLaneLOSImage();
            Table tableLOS = FindName("tableLOS") as Table;

            //Determine visibilty of report parts
            //visibility from report fragments settings
            footnotesVisibility = UserSettingsManager.StandardReportSettings.Where(s => s.ReportID == (int)enumStandardReport.LevelOfServiceSummaryReport).FirstOrDefault().StandardReportFragmentSettings.FirstOrDefault().FootnotesVisible;

            //visibility from report template fragments 
            templateFootnotesVisibility = false;
            if (UserRepTemplateReportFragment != null)
            {
                templateFootnotesVisibility = (bool)UserRepTemplateReportFragment.FootnotesVisible;
            }

            summaryVisibility = UserSettingsManager.StandardReportSettings.Where(s => s.ReportID == (int)enumStandardReport.LevelOfServiceSummaryReport).FirstOrDefault().StandardReportFragmentSettings.FirstOrDefault().SummaryVisible;

            templateSummaryVisibility = false;
            if (UserRepTemplateReportFragment != null)
            {
                templateSummaryVisibility = (bool)UserRepTemplateReportFragment.SummaryVisible;
            }

            // When a template fragment exists, its flag replaces the standard setting even if that
            // flag is false.
            if (UserRepTemplateReportFragment != null)
            {
                summaryVisibility = templateSummaryVisibility;
            }

            //only populate table if it should be visible, otherwise clear the table.
            if (summaryVisibility)
            {
                // A true result records footnote key "11", which addFootnote resolves to the
                // resource reportLaneSummaryFootnote_11.
                if (ReportCommon.PopulateApproachIntTable(tableLOS, this.SiteOutput, "Level_of_service", (string)FindResource("movementDisplayLOSShort"), null, 0, NetworkSite))
                {
                    FNstring = "11";
                    addFootnote(fnDict, FNstring);
                }
            }
            else
            {
                // Clearing both rows and columns leaves an empty table rather than content from an
                // earlier build.
                tableLOS.RowGroups.Clear();
                tableLOS.Columns.Clear();
            }

            if (UserRepTemplateReportFragment != null)
            {
                footnotesVisibility = templateFootnotesVisibility;
            }

            // Existing rows are cleared first so repeated builds don't append duplicate footnotes.
            if (footnotesVisibility)
            {
                //determine foot notes to be shown.
                tablerowgroupFootNote.Rows.Clear();
                PopulateFootnotes(tablerowgroupFootNote, fnDict);
                populateLOSFooter();
            }
            else
            {
                tablerowgroupFootNote.Rows.Clear();
                // Hiding footnotes also hides the LOS method notes.
                rowgroupLOSMethodDescrip.Rows.Clear();
            }
        }

        /// <summary>
        /// Adds the LOS method notes in a fixed order under the footnotes.
        /// </summary>
        private void populateLOSFooter()
        {
            //clear existing footer inlines
            rowgroupLOSMethodDescrip.Rows.Clear();

            if (NetworkSite != null)
            {
                ReportCommon.AddRowLOSMethod(NetworkSite, rowgroupLOSMethodDescrip);
                ReportCommon.AddRowRoundaboutLOSMethod(NetworkSite, rowgroupLOSMethodDescrip);
                ReportCommon.AddRowLaneSummaryLOSValues(NetworkSite, rowgroupLOSMethodDescrip);
                ReportCommon.AddRowLaneLOSFMessage(NetworkSite, rowgroupLOSMethodDescrip);
                ReportCommon.AddRowLaneSummaryMinorRoadIntersectionLOS(NetworkSite, rowgroupLOSMethodDescrip);
            }
            else
            {
                ReportCommon.AddRowLOSMethod(NetworkSite.Site, rowgroupLOSMethodDescrip);
                ReportCommon.AddRowRoundaboutLOSMethod(NetworkSite.Site, rowgroupLOSMethodDescrip);
                ReportCommon.AddRowLaneSummaryLOSValues(NetworkSite.Site, rowgroupLOSMethodDescrip);
                ReportCommon.AddRowLaneLOSFMessage(NetworkSite.Site, rowgroupLOSMethodDescrip);
                ReportCommon.AddRowLaneSummaryMinorRoadIntersectionLOS(NetworkSite.Site, rowgroupLOSMethodDescrip);
            }

            // These two rows are added after the branch, so they follow the site-specific notes.
            ReportCommon.AddRowLaneSummaryLOSValuesNA(NetworkSite.Site, rowgroupLOSMethodDescrip);
            ReportCommon.AddRowDelayEquationUsed(NetworkSite, rowgroupLOSMethodDescrip);

            if (SiteOutput != null)
            {
                //Set AWSC footnote, if required.
                ReportCommon.AddAWSCAndUnsettledResultNote(SiteOutput, rowgroupLOSMethodDescrip);
            }
        }

        /// <summary>
        /// Adds the continuous-lane note followed by an empty spacer row; if the resource is
        /// missing, only the spacer is added.
        /// </summary>
        private void AddContinuousLaneMessage(TableRowGroup rowGroup)
        {
            addRow(TryFindStringResource("reportFootnote_X_ContLane"), rowGroup);
            addRow("", rowGroup);
        }

        /// <summary>
        /// A repeated key is ignored, so a footnote appears once. For key "11" the text is looked
        /// up as reportLaneSummaryFootnote_11; a missing or non-string resource is stored as null.
        /// </summary>
        private void addFootnote(SortedDictionary<string, string> fnDict, string key)
        {
            if (!fnDict.ContainsKey(key))
            {
                fnDict.Add(key, TryFindResource(string.Format("reportLaneSummaryFootnote_{0}", key)) as string);
            }
        }

        /// <summary>
        /// Null text adds nothing, but an empty string still adds a blank row, which callers use as
        /// a spacer.
        /// </summary>
        public static void addRow(string resourceText, TableRowGroup rowGroup)
        {
            if (resourceText != null)
            {
                Paragraph para = new Paragraph();
                para.Inlines.Add(new Run(resourceText));
                TableRow tableRow = new TableRow();
                tableRow.Cells.Add(new TableCell(para));
                rowGroup.Rows.Add(tableRow);
            }
        }

        /// <summary>
        /// Searches application-level resources; anything missing or not a string comes back as
        /// null.
        /// </summary>
        static string TryFindStringResource(string resourceName)
        {
            return Application.Current.TryFindResource(resourceName) as string;
        }

        private void populateLaneLOSImage()
        {

            // Clears the old picture so each build shows only one layout.
            paragraphContainer.Inlines.Clear();

            // The new layout is kept in the field so the next build can dispose it.
            layout = SiteLayout.Create(NetworkSite.Site
                    , enumSILayoutDisplayMode.LandscapeFit
                    , SiteOutput, 6d
                    , true, true, true, false, 1d
                    , null, null
                    , 0, 0d, 0d
                    , true, true, null, false
                );

            // Uniform stretch keeps the layout's proportions while capping it at 640 by 600 with a
            // 10-unit margin.
            Viewbox viewLayout = new Viewbox { Child = layout, Stretch = Stretch.Uniform, MaxWidth = 640, MaxHeight = 600, Margin = new Thickness(10) };
            BitmappableInlineUIContainer uiContainer = new BitmappableInlineUIContainer(viewLayout);

            this.paragraphContainer.Inlines.Add(uiContainer);
        }

    }
}
