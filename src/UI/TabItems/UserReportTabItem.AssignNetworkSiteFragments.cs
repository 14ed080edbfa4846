/*
 * Builds a per-site section of a network report for each network site in turn, appending blocks to
 * the shared flow document in a fixed order: site header table, subtitle paragraph, optional
 * message, then every template fragment, then an unprocessed note if needed. Output data for every
 * site is read from the first assign scheme only. Every insertion goes before the document's last
 * block, so whatever block ends the document stays last. Once all sites are done, the page is
 * widened when network CCG fragments are present.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;

using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Data;
using AlroVex.SI.UI.Reports;
using AlroVex.SI.UI.UserSettings;
using AlroVex.SI.Data;

namespace AlroVex.SI.UI.TabItems
{
    public partial class UserReportTabItem : ProjectBasedTabItem
    {

        private void CreateAssignNetworkSiteReportFragments()
        {
            // The title style is set before the empty checks below, so it still applies when the
            // method returns early.
            if (UserReportOption == UserReportType.AssignNetworkSiteReport)
            {
                runReportTitle.Style = TryFindResource("outputReportStyleParagraphReportTitleNetwork") as Style;
            }

            // With no sites or no schemes, nothing after the title style is added.
            if (NetworkSites == null || !NetworkSites.Any()) return;
            if (AssignSchemes == null || !AssignSchemes.Any()) return;

            int siteCount = 0;

            // The reprocess message and its companion paragraph are removed together, and only
            // when the message is still present, so a second call does not fail.
            if (cellProjectInfo.Blocks.Contains(paraReprocessMessage))
            {
                cellProjectInfo.Blocks.Remove(paraReprocessMessage);
                cellProjectTitleType.Blocks.Remove(paragExtra2);
            }

            foreach (var currentNetworkSite in NetworkSites)
            {
                // Start each site on a new page
                if (siteCount > 0)
                {
                    // Sites after the first begin with an empty section whose BreakPageBefore
                    // forces a new page.
                    Section newpage = new Section();
                    document.Blocks.InsertBefore(document.Blocks.LastBlock, newpage);

                    newpage.Margin = new Thickness(0);
                    newpage.BreakPageBefore = true;
                }

                // Add First Section Header

                Table sectionTable = new() { Margin = new Thickness(0) };

                // The final flag is true for every report type other than the assign network site
                // report.
                document.Blocks.InsertBefore(document.Blocks.LastBlock, AlroVex.SI.UI.Reports.ReportCommon.AddNetworkSiteInfo(currentNetworkSite, sectionTable, UserReportOption != UserReportType.AssignNetworkSiteReport));

                Paragraph paragraph2 = new() { Margin = new Thickness(0) };

                // True only when every template fragment is an input fragment or has ID 10203. An
                // empty template also gives true, because All holds over no items.
                bool sectionRequired = SelectedTemplate.ReportItemsObservableCollection.OfType<UserReportTemplateReportFragment>().All(r =>
                    r.ReportDataType == enumSIReportDataType.Input || r.ReportFragmentID == 10203);

                // Special-result highlighting is passed to the subtitle only when the template
                // holds a fragment with ID 12001.
                var Network_ReportFragments = SelectedTemplate.ReportItemsObservableCollection.OfType<UserReportTemplateReportFragment>().Where(r => r.ReportFragmentID == 12001);

                // Add Second Section Header - Site Subtitle info
                document.Blocks.InsertBefore(document.Blocks.LastBlock, AlroVex.SI.UI.Reports.ReportCommon.AddSiteSubtitleInfo(currentNetworkSite, paragraph2,
                    Network_ReportFragments.Count() > 0 ? UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted : false, sectionRequired, false));

                var networkSiteReports = SelectedTemplate.ReportItemsObservableCollection.OfType<UserReportTemplateReportFragment>().Any(r =>
                    r.ReportFragmentID == 10401 ||
                    r.ReportFragmentID == 10402);

                // The message paragraph is added only for signal sites that have an output set in
                // the first scheme.
                if (currentNetworkSite.Site.IsSignals && AssignSchemes.FirstOrDefault().GetNetworkSiteOutputset(currentNetworkSite) != null)
                {
                    Paragraph paraResult = new Paragraph();
                    document.Blocks.InsertBefore(document.Blocks.LastBlock, AlroVex.SI.UI.Reports.ReportCommon.AddNetworkSiteMessageParagraph(currentNetworkSite, paraResult, networkSiteReports));
                }

                bool ccgOmitted = false;

                // Section breaker to be inserted after site header and where required on subsequent pages
                var sectionContinuation = new Section();
                sectionContinuation.Margin = new Thickness(0);
                // A tiny block line height with BlockLineHeight stacking keeps this breaker
                // section close to zero height.
                sectionContinuation.LineHeight = 0.004;
                sectionContinuation.LineStackingStrategy = LineStackingStrategy.BlockLineHeight;

                // The breaker is inserted only for a site with a CCG, when there are several
                // sites, and never for the first site.
                if (currentNetworkSite.NetworkCCG != null && NetworkSites.Count() > 1 && siteCount > 0)
                {
                    document.Blocks.InsertBefore(document.Blocks.LastBlock, sectionContinuation);
                }

                siteCount++;

                try
                {
                    foreach (UserReportTemplateReportFragment fragment in SelectedTemplate.ReportItemsObservableCollection.OfType<UserReportTemplateReportFragment>())
                    {
                        // Check for page break and insert into report
                        if (fragment.HasReportFragmentPageBreak &&
                            (fragment.ReportFragmentID == 10101 || AssignSchemes.FirstOrDefault().GetNetworkSiteOutputset(currentNetworkSite) != null))
                        {
                            AddPageBreak();
                        }

                        int fragmentCategoryID = fragment.ReportFragmentID / 100;
                        bool? hasOutputByMC = fragment.HasOutputByMovementClass;

                        // A null flag is treated as false, so the fragment is inserted once with
                        // class 0.
                        if (hasOutputByMC ?? false)
                        {
                            var userMCs = from mc in UserSettingsManager.Options_StandardReportMCs.Where(mc => mc.IsSelected) select mc.MC_class;
                            var NetworkMC = from m in currentNetworkSite.Site.IncludedMovementClassesWithAllMC select m.MC_class;

                            // One copy of the fragment is inserted for each class that is both
                            // selected by the user and included at the site. For example, selected
                            // {1,2,3} and site {2,3,5} give copies for 2 and 3.
                            foreach (int n in userMCs.Intersect(NetworkMC))
                            {
                                AlroVex.SI.UI.Reports.ReportCommon.InsertAssignNetworkSiteFragment(fragment.ReportFragmentID, currentNetworkSite, AssignSchemes.FirstOrDefault(), ref document, ref _objectToDisposeList, n,
                                    UserReportOption != UserReportType.AssignNetworkSiteReport, true, fragment);
                            }
                        }
                        else
                        {
                            AlroVex.SI.UI.Reports.ReportCommon.InsertAssignNetworkSiteFragment(fragment.ReportFragmentID, currentNetworkSite, AssignSchemes.FirstOrDefault(), ref document, ref _objectToDisposeList, 0,
                                UserReportOption != UserReportType.AssignNetworkSiteReport, true, fragment);
                        }

                        // Invoking an empty action at ContextIdle priority waits until
                        // higher-priority dispatcher work has run, once after each fragment.
                        Dispatcher.Invoke(() => { }, System.Windows.Threading.DispatcherPriority.ContextIdle); // - flush out main UI thread events less important
                    }
                }
                finally { }

                if (ccgOmitted)
                {
                    addCCGOmittedNote(sectionContinuation);
                }
                else
                {
                    // When no omitted-CCG note was written, the breaker section is taken out again
                    // so it leaves no trace.
                    document.Blocks.Remove(sectionContinuation);
                }

                if (AssignSchemes.FirstOrDefault().GetNetworkSiteOutputset(currentNetworkSite) == null)
                {
                    Paragraph paragraphUnprocessed = new() { Style = FindResource("styleUnprocessed") as Style };
                    // The resource string is formatted with the first scheme's name as argument
                    // {0}.
                    Run run = new(string.Format(TryFindResource("schemeUnprocessed") as string, AssignSchemes.FirstOrDefault().Name));
                    paragraphUnprocessed.Inlines.Add(run);
                    document.Blocks.InsertBefore(document.Blocks.LastBlock, paragraphUnprocessed);
                }
            }

            // Widen the page for network wide CCG report fragments
            if (SelectedTemplate.ReportItemsObservableCollection.OfType<UserReportTemplateReportFragment>().Any(f => f.ReportFragmentID / 100 == 106))
            {
                if (NetworkSites.Any(n => n.NetworkCCG != null))
                {
                    // The wider minimum page width applies only when a category 106 fragment
                    // exists and at least one site has a network CCG.
                    document.MinPageWidth = 1100;
                }
            }
        }
    }
}
