/*
 * Builds the per-site part of a user report in the tab's flow document, driven by the selected
 * template's report fragments. It first styles the report title and stops there when there are no
 * sites. Next it shows or hides a reprocess notice, and keeps two paragraphs in step for it. Then,
 * for each site, it writes a header block, each template fragment, and an unprocessed notice when
 * needed. Every block goes in just before the document's current last block, so that block stays
 * at the end. The dispatcher is pumped after each fragment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Data;
using AlroVex.SI.UI.Reports;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Threading;
using AlroVex.SI.UI.Classes;

namespace AlroVex.SI.UI.TabItems
{
    /// <summary>
    /// Interaction logic for UserReportItem.xaml
    /// </summary>
    public partial class UserReportTabItem : ProjectBasedTabItem
    {

        #region Private members  
        
        /// <summary>
        /// Create site-specific report fragments.
        /// </summary>
        private void CreateSiteReportFragments()
        {
            runReportTitle.Style = TryFindResource("outputReportStyleParagraphReportTitle") as Style;

            // The title style is set before these returns, so a null or empty site list still gets
            // it but no site sections.
            if (Sites == null) return;

            if (!Sites.Any()) return;

            int siteCount = 0;

            // The notice needs three things: some site has output, the template holds fragment
            // 10701 or 10702, and a site's latest output version starts with "9.0". The version is
            // cut to three characters first, so "9.0.12" becomes "9.0", while "9" stays "9" and
            // does not match.
            bool showReprocessMessage = Sites.Any(s => s.HasOutputset)
                && SelectedTemplate.ReportItemsObservableCollection.OfType<UserReportTemplateReportFragment>()
                    .Any(r => r.ReportFragmentID == 10701 || r.ReportFragmentID == 10702)
                && Sites.Any(s => s.HasOutputset
                    && (s.Outputset_Mostrecent.GeneratedByVersion.Length < 3
                        ? s.Outputset_Mostrecent.GeneratedByVersion
                        : s.Outputset_Mostrecent.GeneratedByVersion.Substring(0, 3)) == @"9.0");

            if (showReprocessMessage)
            {
                // The guard stops the same paragraph objects from being inserted twice when the
                // report is built again; paraReprocessMessage and paragExtra2 are always added
                // together.
                if (!cellProjectInfo.Blocks.Contains(paraReprocessMessage))
                {
                    cellProjectInfo.Blocks.InsertAfter(cellProjectInfo.Blocks.LastBlock, paraReprocessMessage);
                    cellProjectTitleType.Blocks.InsertBefore(cellProjectTitleType.Blocks.FirstBlock, paragExtra2);
                }

                runReprocessMessageSubtitle.Text = TryFindResource("reportUserIntersectionSummaryReprocessMessage") as string;
                runReprocessMessageSubtitle.Background = Brushes.Yellow;
            }
            else if (cellProjectInfo.Blocks.Contains(paraReprocessMessage))
            {
                // Both paragraphs are removed together when the condition no longer holds, so a
                // rebuild drops a notice left from an earlier build.
                cellProjectInfo.Blocks.Remove(paraReprocessMessage);
                cellProjectTitleType.Blocks.Remove(paragExtra2);
            }

            // The enumerator is used by hand so the finally block below disposes it even when a
            // fragment insertion throws.
            IEnumerator<Site> enumSites = Sites.GetEnumerator();

            try
            {
                // Loop through all selected sites

                while (enumSites.MoveNext())
                {
                    Site currSite = enumSites.Current;

                    Paragraph fragmentSeparatorLine = new Paragraph();

                    // Add site or folder name

                    Paragraph noStartPageBreak = new Paragraph();
                    noStartPageBreak.Style = (Style)Application.Current.TryFindResource("outputReportStyleParagraphSiteName");

                    // Only the second and later sites get a top-border separator and a page break.
                    // With three sites, separators come before sites 2 and 3, and site 1 starts on
                    // the current page.
                    if (siteCount > 0)
                    {
                        fragmentSeparatorLine.BorderThickness = new Thickness(0, 2, 0, 0);

                        fragmentSeparatorLine.Margin = new Thickness(0, 15, 0, 0);

                        fragmentSeparatorLine.BorderBrush = Brushes.Black;

                        // Inserting before LastBlock instead of appending keeps the document's
                        // final block last; every insertion in this method follows this rule.
                        document.Blocks.InsertBefore(document.Blocks.LastBlock, fragmentSeparatorLine);

                        noStartPageBreak.BreakPageBefore = true;
                    }

                    siteCount++;

                    document.Blocks.InsertBefore(document.Blocks.LastBlock, AddTemplateName(noStartPageBreak));

                    // Add info for each site 

                    var sitePreHeaderParagraph = new Paragraph();
                    sitePreHeaderParagraph.Margin = new Thickness(0, 2, 0, 0);
                    document.Blocks.InsertBefore(document.Blocks.LastBlock, ReportCommon.AddSiteInfo(currSite, sitePreHeaderParagraph));

                    // The output version line appears only when the site has output and the
                    // template has any output-type fragment or fragment 12501.
                    if (currSite.HasOutputset && SelectedTemplate.ReportItemsObservableCollection.OfType<UserReportTemplateReportFragment>()
                            .Any(r => r.ReportDataType == enumSIReportDataType.Output || r.ReportFragmentID == 12501))
                    {
                        var paraSiteVersion = ReportCommon.AddSiteOutputVersion(currSite);

                        document.Blocks.InsertBefore(document.Blocks.LastBlock, paraSiteVersion);
                    }

                    Paragraph sitePostHeaderParagraph = new Paragraph();

                    sitePostHeaderParagraph.Margin = new Thickness(0, 5, 0, 0);

                    // The flag is true only when every fragment is input-type or is 10203. Because
                    // All is true on an empty sequence, a template with no fragments also passes
                    // true.
                    document.Blocks.InsertBefore(document.Blocks.LastBlock, ReportCommon.AddSiteSubtitleInfo(currSite, sitePostHeaderParagraph, SelectedTemplate.ReportItemsObservableCollection.OfType<UserReportTemplateReportFragment>().All(r => r.ReportDataType == enumSIReportDataType.Input || r.ReportFragmentID == 10203)));

                    // This message paragraph is added only for sites that are both IsSignals and
                    // have output.
                    if (currSite.IsSignals && currSite.HasOutputset)
                    {
                        var noSiteOutputParagraph = new Paragraph();
                        noSiteOutputParagraph.TextAlignment = TextAlignment.Left;
                        document.Blocks.InsertBefore(document.Blocks.LastBlock, ReportCommon.AddSiteMessageParagraph(currSite, noSiteOutputParagraph));
                    }

                    foreach (UserReportTemplateReportFragment templateReportFragment in SelectedTemplate.ReportItemsObservableCollection.OfType<UserReportTemplateReportFragment>())
                    {
                        // A fragment's page break is honoured for an unprocessed site only when
                        // the fragment is 10101; any other flagged fragment breaks only for sites
                        // with output.
                        if (templateReportFragment.HasReportFragmentPageBreak && (templateReportFragment.ReportFragmentID == 10101 || currSite.HasOutputset))
                            AddPageBreak();

                        var fragmentCategoryID = templateReportFragment.ReportFragmentID / 100;
                        var HasOutputByMovementClass = templateReportFragment.HasOutputByMovementClass;

                        if (HasOutputByMovementClass == true)
                        {
                            // The list keeps the standard report movement classes other than -2
                            // that the site also includes. Intersect keeps the options' order and
                            // drops duplicates: options {1,2,-2,3} with site {3,1} give {1,3}. An
                            // empty result inserts this fragment zero times.
                            IEnumerable<int> movementClasses = AlroVex.SI.UI.Classes.UserSettingsManager.Options_StandardReportMCs.Where(mc => mc.MC_class != -2).Select(mc => mc.MC_class)
                                .Intersect(currSite.IncludedMovementClassesWithAllMC.Select(m => m.MC_class));

                            foreach (int movementClass in movementClasses)
                                ReportCommon.InsertSiteFragment(templateReportFragment.ReportFragmentID, currSite, ref document, ref _objectToDisposeList, movementClass, true, templateReportFragment);
                        }

                        else
                            ReportCommon.InsertSiteFragment(templateReportFragment.ReportFragmentID, currSite, ref document, ref _objectToDisposeList, 0, true, templateReportFragment);

                        // Invoking an empty action at ContextIdle waits until the dispatcher has
                        // run its higher-priority queued work, so the UI can render between
                        // fragments during a long build.
                        this.Dispatcher.Invoke(new Action(() => { }), DispatcherPriority.ContextIdle);
                    }

                    if (!currSite.HasOutputset)
                    {
                        var paraSiteUnprocessed = new Paragraph();
                        paraSiteUnprocessed.Style = FindResource("styleUnprocessed") as Style;
                        // The site name fills the placeholder of the localized "siteUnprocessed"
                        // format string.
                        Run runUnprocessedMessage = new Run(string.Format(TryFindResource("siteUnprocessed") as string, currSite.Name));
                        paraSiteUnprocessed.Inlines.Add(runUnprocessedMessage);
                        document.Blocks.InsertBefore(document.Blocks.LastBlock, paraSiteUnprocessed);
                    }

                }
            }
            finally
            {
                // The null check guards only the dispose call; the enumerator is disposed whether
                // the loop ends normally or by an exception.
                if (enumSites != null)
                    enumSites.Dispose();
            }

        }

        #endregion

    }
}
