using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Reports;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.TabItems
{
    /// <summary>
    /// Interaction logic for the 'StandardReportTabItem.xaml' tab
    /// </summary>
    public partial class StandardReportTabItem : ProjectBasedTabItem
    {
        /// <summary>
        /// Header styles are applied before the null check, so the header is styled in network
        /// colours even when Network is null and nothing else is added.
        /// </summary>
        private void CreateNetworkReportFragments()
        {
            // Add the title of the report to the header
            runReportTitle.Style = TryFindResource("outputReportStyleParagraphReportTitleNetwork") as Style;

            // Both subtitle paragraphs share the site-name style. Only the run foregrounds carry
            // the network brush.
            paraDisplaySubtitle.Style = TryFindResource("outputReportStyleParagraphSiteNameNetwork") as Style;
            runDisplaySubtitle.Foreground = TryFindResource("outputReportBrushSuperscriptForegroundNetwork") as Brush;

            paraMovementClassSubtitle.Style = TryFindResource("outputReportStyleParagraphSiteNameNetwork") as Style;
            runMovementClassSubtitle.Foreground = TryFindResource("outputReportBrushSuperscriptForegroundNetwork") as Brush;

            runVersionNumberSubtitle.Foreground = TryFindResource("outputReportBrushSuperscriptForegroundNetwork") as Brush;

            runReprocessMessageSubtitle.Foreground = TryFindResource("outputReportBrushSuperscriptForegroundNetwork") as Brush;

            // Puts the name of the Network in a different place
            // so there can be space for biiiiig scenario titles
            if (Network == null)
                return;

            // Set the style for the little subtitle near the top of the output document
            AddSubtitleToReport(FragmentList.First().ReportFragmentID);

            // Margins are zeroed before each paragraph is filled, here and in the other report
            // builders.
            paraSiteName.Margin = new Thickness(0);
            ReportCommon.AddNetworkInfo(Network, paraSiteName, false, false, true);
            paragSiteSubtitleInfo.Margin = new Thickness(0);

            // Adding network and route information using a function

            // Excel input report uses this subtitle info; so filter out excel input report fragments
            var excludedFragments = FragmentList.Where(r => r.ReportFragmentID.ToString().StartsWith("205") || r.ReportFragmentID == 12001);
            // The flag is true when any fragment ID's decimal text starts with "205" (for example
            // 20512 or 2050) or equals 12001. Those fragments reuse this subtitle info.
            ReportCommon.AddNetworkSubtitleInfo(Network, paragSiteSubtitleInfo, excludedFragments.Any(), IsInputReport);

            // Indicates if a *single* help button has been added to the report (not per-fragment)
            bool singleHelpButtonHasBeenAdded = false;

            // Add the Network report fragments.
            foreach (var fragment in FragmentList)
            {
                // Page-breaks only when they're enabled in the report preset and the fragment allows one
                if (fragment.HasReportFragmentPageBreak &&
                    fragment != FragmentList.First() && fragment.PageBreakAllowed)
                    AddPageBreak();

                // Add help button for selected reports with extended help topics
                if (!singleHelpButtonHasBeenAdded)
                {
                    // Only the first fragment that matches one of these IDs sets the help topic.
                    // The flag stops later matches from setting it again, and the break leaves
                    // only the switch, not the loop.
                    switch (fragment.ReportFragmentID)
                    {
                        case 20324:
                        case 20325:
                        case 20326:
                        case 21324:
                        case 21325:
                        case 21326:
                        case 20426:
                            HelpProvider.SetHelpString(this, "percentile_queue_output_for_excess_back_of_queues");
                            singleHelpButtonHasBeenAdded = true;
                            break;
                    }
                }

                // Adding Network Report components to the FlowDocument
                ReportCommon.InsertNetworkFragment(fragment.ReportFragmentID, Network, ref document, ref _objectToDisposeList, MovementClass);
            }
        }

        /// <summary>
        /// This follows the same steps as the network report but uses route styles. It also adds a
        /// selected-routes table or a no-routes warning ahead of the fragments.
        /// </summary>
        private void CreateNetworkByRoutesReportFragments()
        {
            // Add the title of the report to the header
            runReportTitle.Style = TryFindResource("outputReportStyleParagraphReportTitleRoute") as Style;

            paraDisplaySubtitle.Style = TryFindResource("outputReportStyleParagraphSiteNameRoute") as Style;
            runDisplaySubtitle.Foreground = TryFindResource("outputReportBrushSuperscriptForegroundRoute") as Brush;

            paraMovementClassSubtitle.Style = TryFindResource("outputReportStyleParagraphSiteNameRoute") as Style;
            runMovementClassSubtitle.Foreground = TryFindResource("outputReportBrushSuperscriptForegroundRoute") as Brush;

            runVersionNumberSubtitle.Foreground = TryFindResource("outputReportBrushSuperscriptForegroundRoute") as Brush;

            runReprocessMessageSubtitle.Foreground = TryFindResource("outputReportBrushSuperscriptForegroundRoute") as Brush;

            // Puts the name of the Network in a different place
            // so there can be space for biiiiig scenario titles
            if (Network == null)
                return;

            // Set the style for the little subtitle near the top of the output document
            AddSubtitleToReport(FragmentList.First().ReportFragmentID);

            paraSiteName.Margin = new Thickness(0);
            ReportCommon.AddNetworkInfo(Network, paraSiteName, true, false, true);
            paragSiteSubtitleInfo.Margin = new Thickness(0);
            // The flag passed is whether this report is number 203.
            ReportCommon.AddNetworkRouteSubtitleInfo(Network, paragSiteSubtitleInfo, ReportID == 203, IsInputReport);

            if (Network.HasRoute)
            {
                Table myTable = new Table();
                myTable.Margin = new Thickness(0);
                // The table goes in ahead of the document's last block, so the document must
                // already hold at least one block. Fragments added below come after it in the
                // flow.
                document.Blocks.InsertBefore(document.Blocks.LastBlock, ReportCommon.AddSelectedRoutesTable(Network, myTable));
            }
            else
            {
                // This is shown instead of the routes table when the network has no route. The
                // fragments are still added afterwards.
                var myEmptyNetworkWarning = new Paragraph();

                myEmptyNetworkWarning.Style = TryFindResource("outputReportStyleParagraphSite_Title_Type_Bold") as Style;
                // If the text resource is missing, the cast yields null and the run is added with
                // that null text.
                myEmptyNetworkWarning.Inlines.Add(new Run(TryFindResource("networkroute_outputreport_noroutes_text") as string));

                document.Blocks.InsertBefore(document.Blocks.LastBlock, myEmptyNetworkWarning);
            }

            // Indicates if a *single* help button has been added to the report (not per-fragment)
            bool singleHelpButtonHasBeenAdded = false;

            // Add the Network report fragments.
            foreach (var fragment in FragmentList)
            {
                // Page-breaks only when they're enabled in the report preset and the fragment allows one
                if (fragment.HasReportFragmentPageBreak &&
                    fragment != FragmentList.First() && fragment.PageBreakAllowed)
                    AddPageBreak();

                // Add help button for selected reports with extended help topics
                if (!singleHelpButtonHasBeenAdded)
                {
                    // This uses the same ID set and topic as the network report, so both report
                    // kinds link the same help entry.
                    switch (fragment.ReportFragmentID)
                    {
                        case 20324:
                        case 20325:
                        case 20326:
                        case 21324:
                        case 21325:
                        case 21326:
                        case 20426:
                            HelpProvider.SetHelpString(this, "percentile_queue_output_for_excess_back_of_queues");
                            singleHelpButtonHasBeenAdded = true;
                            break;
                    }
                }

                // The document and the dispose list are passed by ref, so the callee may replace
                // either one. Read them again after the loop rather than caching them before it.
                ReportCommon.InsertNetworkByRoutesFragment(fragment.ReportFragmentID, Network, ref document, ref _objectToDisposeList, MovementClass);
            }
        }

        /// <summary>
        /// Unlike the network builders, this one adds no help topic. It also adds the subtitle only
        /// after the route, network and subtitle info have been filled.
        /// </summary>
        private void CreateRouteReportFragments()
        {
            // Add the title of the report to the header
            runReportTitle.Style = TryFindResource("outputReportStyleParagraphReportTitleRoute") as Style;

            paraDisplaySubtitle.Style = TryFindResource("outputReportStyleParagraphSiteNameRoute") as Style;
            runDisplaySubtitle.Foreground = TryFindResource("outputReportBrushSuperscriptForegroundRoute") as Brush;

            paraMovementClassSubtitle.Style = TryFindResource("outputReportStyleParagraphSiteNameRoute") as Style;
            runMovementClassSubtitle.Foreground = TryFindResource("outputReportBrushSuperscriptForegroundRoute") as Brush;

            runVersionNumberSubtitle.Foreground = TryFindResource("outputReportBrushSuperscriptForegroundRoute") as Brush;

            runReprocessMessageSubtitle.Foreground = TryFindResource("outputReportBrushSuperscriptForegroundRoute") as Brush;

            // Route styling is already applied at this point, so a null Route leaves a styled but
            // empty header.
            if (Route == null)
                return;

            SetRouteReportTitle();

            paraSiteName.Margin = new Thickness(0);
            ReportCommon.AddRouteInfo(Route, paraSiteName, false);
            paraNetworkName.Margin = new Thickness(0);
            // The route's own network is described under the route name. It uses different flags
            // from the network report, which passes false, false, true.
            ReportCommon.AddNetworkInfo(Route.Network, paraNetworkName, true, false, false);
            paragSiteSubtitleInfo.Margin = new Thickness(0);
            ReportCommon.AddRouteSubtitleInfo(Route, paragSiteSubtitleInfo, IsInputReport);

            // Set the style for the little subtitle near the top of the output document
            AddSubtitleToReport(FragmentList.First().ReportFragmentID);

            // An offset paragraph is inserted only for report 306, and it is inserted before any
            // fragment.
            if (ReportID == 306)
                InsertOffsetParagraph(Route.Network);

            // Add the Route report fragments.
            foreach (var fragment in FragmentList)
            {
                // Page-breaks only when they're enabled in the report preset and the fragment allows one
                if (fragment.HasReportFragmentPageBreak &&
                    fragment != FragmentList.First() && fragment.PageBreakAllowed)
                    AddPageBreak();

                // Page breaks are skipped for the first fragment so the report never opens on an
                // empty page. A break also needs both the preset flag and PageBreakAllowed.
                ReportCommon.InsertRouteFragment(fragment.ReportFragmentID, Route, ref document, ref _objectToDisposeList, MovementClass);
            }
        }
    }
}
