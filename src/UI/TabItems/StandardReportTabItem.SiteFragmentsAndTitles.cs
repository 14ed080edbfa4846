/*
 * Builds the title area and body of site-based and route summary reports inside a flow document.
 * The route title method makes a resource key from the report ID and the route summary option. It
 * replaces the title text only when that key resolves to a string. The site method styles the
 * title, adds the site heading and subtitle, and inserts optional signal timing and emissions
 * messages before the document's last block. It then inserts each fragment in list order, adding
 * page breaks between fragments and setting a help topic from the first fragment whose ID is
 * listed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Reports;
using AlroVex.SI.UI.UserSettings;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.Data;

namespace AlroVex.SI.UI.TabItems
{
    /// <summary>
    /// Report tab item for standard MIMEVIA INTERSECTION reports
    /// </summary>
    public partial class StandardReportTabItem : ProjectBasedTabItem
    {
        /// <summary>
        /// Set Route report title message
        /// </summary>
        private void SetRouteReportTitle()
        {
            string tempTitle = string.Empty;
            string lastPart = string.Empty;
            string firstPart = string.Empty;

            // Options other than 1, 2 or 3 leave the suffix empty, so the key is just the prefix.
            if (this.Route.RouteSummaryOption == 1)
                lastPart = "_movements";
            else if (this.Route.RouteSummaryOption == 2)
                lastPart = "_approaches";
            else if (this.Route.RouteSummaryOption == 3)
                lastPart = "_sites";

            // For report 302 with option 2 the key becomes "routesummary_title_approaches". Other
            // report IDs leave the prefix empty, giving keys such as "_sites".
            if (ReportID == 302)
                firstPart = "routesummary_title";

            // The as-cast yields null when the resource is missing or is not a string.
            tempTitle = TryFindResource(firstPart + lastPart) as string;

            // On a null result the existing title text is kept.
            if (tempTitle != null)
                runReportTitle.Text = tempTitle;
        }

        /// <summary>
        /// Remove unused subtitle blocks
        /// </summary>
        private void RemoveSubtitleBlocks()
        {
            // Detaches the two subtitle paragraphs and the matching spacer paragraphs from both
            // title cells.
            tcReportTitle.Blocks.Remove(paraDisplaySubtitle);
            tcReportTitle.Blocks.Remove(paraMovementClassSubtitle);
            tcReportTitleRight.Blocks.Remove(paraDisplaySubtitleSpacer);
            tcReportTitleRight.Blocks.Remove(paraDisplayMovementClassSpacer);
        }

        /// <summary>
        /// Create report fragments for Site reports
        /// </summary>
        private void CreateSiteReportFragments()
        {
            // Flag whether timing report page has been labelled for Help
            bool HelpProviderSet = false;

            // The style is applied before the site check, so the title is styled even when there
            // is no site.
            runReportTitle.Style = TryFindResource("outputReportStyleParagraphReportTitle") as Style;

            // Without a site, no heading, subtitle, messages or fragments are added.
            if (Site == null)
                return;

            // Create site name heading
            paraSiteName.Margin = new Thickness(0);
            ReportCommon.AddSiteInfo(Site, paraSiteName);

            // Create site subtitle information
            AddSubtitleToReport(FragmentList.First().ReportFragmentID);
            paragSiteSubtitleInfo.Margin = new Thickness(0);
            ReportCommon.AddSiteSubtitleInfo(Site, paragSiteSubtitleInfo, IsInputReport);

            // Report Site message on signal timing output reports
            if (Site.IsSignals && ShowTimingInfoReportIDs.Contains(ReportID) && IsOutputReport)
            {
                // Create message block
                Paragraph siteMessageParagraph = new Paragraph { TextAlignment = TextAlignment.Left };
                // Inserting before the last block keeps the message above whatever block currently
                // ends the document.
                document.Blocks.InsertBefore(document.Blocks.LastBlock, ReportCommon.AddSiteMessageParagraph(Site, siteMessageParagraph));
            }

            // Report emissions messages
            if (Site.Units == 1 && ReportID == 132)
            {
                // Create emissions values paragraph
                document.Blocks.InsertBefore(document.Blocks.LastBlock, ReportCommon.AddEmissionsMessageParagraph(new Paragraph()));
            }

            // Create report fragments
            foreach (var Fragment in FragmentList)
            {
                // Add page break if needed
                if (Fragment.HasReportFragmentPageBreak && Fragment.PageBreakAllowed && Fragment != FragmentList.First())
                    AddPageBreak();

                // Set Help topic for the first timing or queue report page
                if (!HelpProviderSet)
                    switch (Fragment.ReportFragmentID)
                    {
                        // Each matching case sets the flag, so only the first matching fragment in
                        // the list chooses the help topic, and later matches are ignored.
                        case 10802:
                            HelpProvider.SetHelpString(this, "exit_merge_queue_model");
                            HelpProviderSet = true;
                            break;
                        case 10524:
                        case 10525:
                        case 10526:
                        case 10626:
                        case 12701:
                        case 12702:
                        case 12703:
                        case 12704:
                        case 13024:
                        case 13025:
                        case 13026:
                            HelpProvider.SetHelpString(this, "percentile_queue_output_for_excess_back_of_queues");
                            HelpProviderSet = true;
                            break;
                    }

                // The document and dispose list are passed by reference, so the helper can replace
                // either reference as well as add to them.
                ReportCommon.InsertSiteFragment(Fragment.ReportFragmentID, Site, ref document,
                        ref _objectToDisposeList, MovementClass, false, null);
            }
        }

    }
}
