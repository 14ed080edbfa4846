/*
 * Builds a report fragment that shows a site layout picture, a level-of-service table and optional
 * footnotes with method notes. CreateDocumentContent is the entry point. It runs when the template
 * fragment property changes and a Site exists, or when the settings-changed handler fires. Each
 * rebuild disposes the previous layout and creates a new one in paragraphContainer. It then fills
 * or clears tableLOS, the footnote rows and the method description rows. Whether the table and
 * footnotes show comes from the report template fragment when one is set, otherwise from the
 * standard report settings.
 */
using AlroVex.SI.Graphics.Layout.Site;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Reports;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;


namespace AlroVex.SI.UI.ReportFragments.SiteReportFragments
{
    /// <summary>
    /// Interaction logic for SiteLOSSummaryFlowDoc.xaml
    /// </summary>
    public partial class SiteLOSSummaryFlowDoc
    {
        #region Fields

        /// <summary>
        /// Holds the layout created by populateLaneLOSImage; it is disposed and replaced on every
        /// rebuild, so only one layout is alive at a time.
        /// </summary>
        private SiteLayout layout;

        #endregion
        #region Constructors

        public SiteLOSSummaryFlowDoc()
        {
            InitializeComponent();
        }

        #endregion
        #region Overrides

        protected override void SitePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SitePropertyChanged(args);
        }

        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            // With no Site the previous content is left as it was.
            if (Site == null)
                return;

            CreateDocumentContent();
        }

        #endregion // Overrides
        #region Private properties

        /// <summary>
        /// Returns null before the first build and after DisposeLayout.
        /// </summary>
        public SiteLayout SiteLayout
        {
            get
            {
                return layout;
            }
        }

        #endregion // Private properties
        #region Private methods

        /// <summary>
        /// Disposes the layout controls if they exist.
        /// </summary>
        private void DisposeLayout()
        {
			if (layout != null)
			{
				// A failing Dispose must not stop the rebuild, and the finally block clears the
				// field in every case.
				try
				{
					layout.Dispose();
				}
				catch
				{
					// ignored
				}
				finally
				{
					layout = null;
				}
			}
        }

        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            // Rebuilds the whole fragment so that changed standard visibility settings take
            // effect.
            CreateDocumentContent();
        }

        protected override void CreateDocumentContent()
        {
            // The old layout is released even when Outputset is null and the method returns early.
            DisposeLayout();

            if (Outputset == null)
                return;

            // Both standard flags come from the first fragment settings entry of the standard
            // report whose ReportID is 110; they matter only when no template fragment is set.
            bool standardFootnotesVisible = UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 110).StandardReportFragmentSettings.FirstOrDefault().FootnotesVisible;
            // Comparing with true makes a missing template fragment count as hidden.
            bool footnotesVisible = UserRepTemplateReportFragment?.FootnotesVisible == true;
            bool standardSummaryVisible = UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 110).StandardReportFragmentSettings.FirstOrDefault().SummaryVisible;
            bool summaryVisible = UserRepTemplateReportFragment?.SummaryVisible == true;

			// Keys are ordered as strings, so "11" sorts before "2".
			var footnotes = new SortedDictionary<string, string>();

			// The layout picture is built regardless of either visibility flag.
			populateLaneLOSImage();

            // LOS table: the report template decides when present, otherwise the standard report settings
            bool showSummary = UserRepTemplateReportFragment != null ? summaryVisible : standardSummaryVisible;
            if (showSummary)
            {
                // Footnote "11" is recorded only when the table population reports true.
                if (ReportCommon.PopulateApproachIntTable(tableLOS, Outputset, "Level_of_service", (string)FindResource("movementDisplayLOSShort"), null))
                    addFootnote(footnotes, "11");
            }
            else
            {
                // Clearing both rows and columns leaves an empty table instead of one left over
                // from an earlier build.
                tableLOS.RowGroups.Clear();
                tableLOS.Columns.Clear();
            }

            // Footnotes: the report template decides when present, otherwise the standard report settings
            bool showFootnotes = UserRepTemplateReportFragment != null ? footnotesVisible : standardFootnotesVisible;
            if (showFootnotes)
            {
                // Rows are cleared first so repeated rebuilds do not duplicate footnotes.
                tablerowgroupFootNote.Rows.Clear();
                PopulateFootnotes(tablerowgroupFootNote, footnotes);
                populateLOSFooter();
            }
            else
            {
                tablerowgroupFootNote.Rows.Clear();
                // Hiding footnotes also removes the method description rows that populateLOSFooter
                // would add.
                rowgroupLOSMethodDescrip.Rows.Clear();
            }
        }
        

        private void populateLOSFooter()
        {
            // Cleared because the method runs on each rebuild.
            rowgroupLOSMethodDescrip.Rows.Clear();

            // When a NetworkSite is present it supplies the first five method rows; the N/A and
            // delay-equation rows below always use Site.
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
                ReportCommon.AddRowLOSMethod(Site, rowgroupLOSMethodDescrip);
                ReportCommon.AddRowRoundaboutLOSMethod(Site, rowgroupLOSMethodDescrip);
                ReportCommon.AddRowLaneSummaryLOSValues(Site, rowgroupLOSMethodDescrip);
                ReportCommon.AddRowLaneLOSFMessage(Site, rowgroupLOSMethodDescrip);
                ReportCommon.AddRowLaneSummaryMinorRoadIntersectionLOS(Site, rowgroupLOSMethodDescrip);
            }

            ReportCommon.AddRowLaneSummaryLOSValuesNA(Site, rowgroupLOSMethodDescrip);
            ReportCommon.AddRowDelayEquationUsed(Site, rowgroupLOSMethodDescrip);

            if (Outputset == null) return;
            ReportCommon.AddAWSCAndUnsettledResultNote(Outputset, rowgroupLOSMethodDescrip);
        }


        private void AddContinuousLaneMessage(TableRowGroup rowGroup)
        {
            addRow(TryFindStringResource("reportFootnote_X_ContLane"), rowGroup);
            addRow("", rowGroup);
        }

        private void addFootnote(SortedDictionary<string, string> fnDict, string key)
        {
            // Only the first addition of a key is kept. For example, key "11" looks up resource
            // "reportLaneSummaryFootnote_11", and a missing or non-string resource stores null.
            switch (fnDict.ContainsKey(key))
            {
                case false:
                    fnDict.Add(key, TryFindResource(string.Format("reportLaneSummaryFootnote_{0}", key)) as string);
                break;
            }
        }

        public static void addRow(string resourceText, TableRowGroup rowGroup)
        {
            // Null text adds no row, while an empty string adds a blank row, which
            // AddContinuousLaneMessage uses as a spacer.
            switch (resourceText)
            {
                case not null:
                    var paraft = new Paragraph();
                    paraft.Inlines.Add(new Run(resourceText));
                    var rowfff = new TableRow();
                    rowfff.Cells.Add(new TableCell(paraft));
                    rowGroup.Rows.Add(rowfff);
                    break;
            }
        }

        // Helper method to find resource or return null if not found
        private static string TryFindStringResource(string resourceName)
        {
            // Looks in application-level resources rather than this element's, and a non-string
            // resource also gives null.
            return Application.Current.TryFindResource(resourceName) as string;
        }

        private void populateLaneLOSImage()
        {

            // Cleared so that the paragraph holds only the newest layout picture.
            paragraphContainer.Inlines.Clear();

            // Instantiate the site layout
            layout = SiteLayout.Create(Site, enumSILayoutDisplayMode.Standard, Outputset,
                6.0,
                true,
                true,
                true,
                false,
                displayScale: 1.0);


            // Create a view box to display the site layout
            var viewBox = new Viewbox()
            {
                Child = layout,
                Stretch = Stretch.Uniform,
                MaxWidth = 640,
                MaxHeight = 600,
                Margin = new Thickness(10)
            };

            // The Viewbox scales the layout uniformly, keeping its aspect ratio, to fit within 640
            // by 600 with a 10 margin; the container places it inline in the paragraph.
            var imageBox = new BitmappableInlineUIContainer(viewBox);

            paragraphContainer.Inlines.Add(imageBox);
        }
        #endregion // Private methods
    }
}
