/*
 * Builds the assignment report's FlowDocument for the network and route report tabs. Each Insert
 * helper builds a zero-margin table or a bold note paragraph and places it just before the
 * document's last block, so that block stays at the end. The two create methods apply network- or
 * route-specific styles and brushes to the title and subtitle runs, fill in the site and subtitle
 * paragraphs, then walk FragmentList in order. For each fragment they add a page break where one
 * is asked for and let ReportCommon insert that fragment's content. Both call FragmentList.First()
 * unguarded, so FragmentList must hold at least one fragment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.Mapping;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Reports;
using AlroVex.SI.UI.UserSettings;
using static AlroVex.SI.UI.Reports.ReportCommon;

namespace AlroVex.SI.UI.TabItems
{
    /// <summary>
    /// Interaction logic for StandardReportTabItems.xaml
    /// </summary>
    public partial class StandardReportTabItem : ProjectBasedTabItem
    {
        /// <summary>
        /// Passes only routes flagged IsIncludedInAssignReports, in the network's sorted route
        /// order, with the current MovementClass; ReportCommon fills the new table and returns the
        /// block that is inserted.
        /// </summary>
        private void InsertFixedPathsByRoutesTable()
        {
            Table table = new Table() { Margin = new Thickness(0) };

            document.Blocks.InsertBefore(document.Blocks.LastBlock, ReportCommon.AddSelectedFixedRoutesByODMCTable(Network, Network.SortedRoutes.Where(r => r.IsIncludedInAssignReports), MovementClass, table));
        }

        /// <summary>
        /// Fixed paths are taken from the scheme for the current ODSelection, so the table reflects
        /// whatever origin-destination pairs are selected at the time of the call.
        /// </summary>
        private void InsertFixedPathsTable()
        {
            Table table = new Table { Margin = new Thickness(0) };
            document.Blocks.InsertBefore(document.Blocks.LastBlock,
                ReportCommon.AddSelectedFixedPathsTableFromODSelection(AssignScheme, ODSelection, table));
        }

        /// <summary>
        /// The zone pairs come from the trip matrix of the first volume set of the first scenario
        /// marked Analyse, so the scheme needs such a scenario with at least one volume set. The
        /// classes listed are those of the volume bin's current-version movement classes.
        /// </summary>
        private void InsertFixedRoutesByODMCTable()
        {
            Table table = new Table { Margin = new Thickness(0) };
            document.Blocks.InsertBefore(document.Blocks.LastBlock,
                AddFixedRoutesByODMCDisplayTable(Network,
                    AssignScheme.SortedSchemeDemandScenarios.FirstOrDefault(s => s.Analyse).SchemeVolumeSets.
                        FirstOrDefault().VolumeSet.TripMatrix.SortedZoneODs,
                    AssignScheme.VolumeBin.CurrentVersionVolumeMCs.Select(vmc => vmc.MCClass),
                    table));
        }

        /// <summary>
        /// Same lookup of zone pairs as the parameterless overload, but the scheme and the movement
        /// classes come from the caller instead of AssignScheme and its volume bin.
        /// </summary>
        private void InsertFixedRoutesByODMCTable(AssignScheme scheme, IEnumerable<int> mcClasses)
        {
            Table table = new Table { Margin = new Thickness(0) };
            document.Blocks.InsertBefore(document.Blocks.LastBlock,
                AddFixedRoutesByODMCDisplayTable(Network,
                    scheme.SortedSchemeDemandScenarios.FirstOrDefault(s => s.Analyse).SchemeVolumeSets.
                        FirstOrDefault().VolumeSet.TripMatrix.SortedZoneODs,
                    mcClasses,
                    table));
        }

        private void InsertInputFixedPathsTable()
        {
            Table table = new Table { Margin = new Thickness(0) };
            document.Blocks.InsertBefore(document.Blocks.LastBlock,
                AddInputSelectedFixedPathsTable(AssignScheme, table));
        }

        private void InsertAssignedPathsTable()
        {
            Table table = new Table { Margin = new Thickness(0) };
            document.Blocks.InsertBefore(document.Blocks.LastBlock,
                AddSelectedAssignedPathsTableFromSelection(AssignScheme, ODSelection, table));
        }

        /// <summary>
        /// The note text and style are looked up by resource key through TryFindResource; the three
        /// note methods differ only in the text key.
        /// </summary>
        private void InsertEmptyFixedPathsNote()
        {
            Paragraph paragraph = new Paragraph();
            paragraph.Style = TryFindResource("outputReportStyleParagraphSite_Title_Type_Bold") as Style;
            paragraph.Inlines.Add(new Run(TryFindResource("assign_outputreport_nofixedpaths_text") as string));

            document.Blocks.InsertBefore(document.Blocks.LastBlock, paragraph);

        }

        private void InsertEmptyAssignedPathsNote()
        {
            Paragraph paragraph = new Paragraph();
            paragraph.Style = TryFindResource("outputReportStyleParagraphSite_Title_Type_Bold") as Style;
            paragraph.Inlines.Add(new Run(TryFindResource("assign_outputreport_noassignedpaths_text") as string));

            document.Blocks.InsertBefore(document.Blocks.LastBlock, paragraph);

        }

        private void InsertEmptyPathsNote()
        {
            Paragraph paragraph = new Paragraph();
            paragraph.Style = TryFindResource("outputReportStyleParagraphSite_Title_Type_Bold") as Style;
            paragraph.Inlines.Add(new Run(TryFindResource("assign_outputreport_nopaths_text") as string));

            document.Blocks.InsertBefore(document.Blocks.LastBlock, paragraph);

        }

        /// <summary>
        /// Every style and brush key here ends in Network; the route version further down uses the
        /// matching Route keys.
        /// </summary>
        private void createAssignNetworkReportFragments()
        {
            // Set the style for network report tab.
            runReportTitle.Style = TryFindResource("outputReportStyleParagraphReportTitleNetwork") as Style;
            paraDisplaySubtitle.Style = TryFindResource("outputReportStyleParagraphSiteNameNetwork") as Style;
            runDisplaySubtitle.Foreground = TryFindResource("outputReportBrushSuperscriptForegroundNetwork") as Brush;
            paraMovementClassSubtitle.Style = TryFindResource("outputReportStyleParagraphSiteNameNetwork") as Style;
            runMovementClassSubtitle.Foreground = TryFindResource("outputReportBrushSuperscriptForegroundNetwork") as Brush;
            // For Network version details
            runVersionNumberSubtitle.Foreground = TryFindResource("outputReportBrushSuperscriptForegroundNetwork") as Brush;
            runReprocessMessageSubtitle.Foreground = TryFindResource("outputReportBrushSuperscriptForegroundNetwork") as Brush;

            // Add report subtitle by using first Fragment which has the same reportfragment ID with tab report ID.
            AddSubtitleToReport(FragmentList.First().ReportFragmentID);

            paraSiteName.Margin = new Thickness(0);
            // The false argument is passed where the route version passes true.
            ReportCommon.AddNetworkInfo(Network, paraSiteName, false);

            paragSiteSubtitleInfo.Margin = new Thickness(0);

            // A fragment counts as primary when its ID's decimal text begins with "205" or the ID
            // is exactly 12001. For example, 20512 gives "20512" and matches, while 12002 does
            // not. The query is lazy, so each Any() call below re-scans FragmentList.
            var primaryFragments = FragmentList.Where(r =>
            {
                var id = r.ReportFragmentID;
                if (id.ToString().StartsWith("205"))
                {
                    return true;
                }
                return r.ReportFragmentID == 12001;
            });

            ReportCommon.AddSchemeSubtitleInfo(AssignScheme, paragSiteSubtitleInfo, primaryFragments.Any(),
                IsInputReport);

            // Only report 406 adds zone details from the OD selection. They sit between the scheme
            // and network subtitle lines because all three calls write into the same paragraph in
            // turn.
            if (FragmentList.FirstOrDefault() != null && FragmentList.FirstOrDefault().ReportID == 406)
            {
                ReportCommon.AddZonesInfoFromSelection(AssignScheme, ODSelection, paragSiteSubtitleInfo);
            }

            ReportCommon.AddNetworkSubtitleInfo(AssignScheme, Network, paragSiteSubtitleInfo, primaryFragments.Any(),
                IsInputReport);

            // Page break before each fragment that asks for one, except the first.
            foreach (var currentFragment in FragmentList)
            {
                // The first fragment is excluded by comparing against FragmentList.First(), so no
                // break is placed before the opening fragment. With fragments A and B both asking
                // for breaks, only B gets one.
                if (currentFragment.HasReportFragmentPageBreak && currentFragment.PageBreakAllowed &&
                    currentFragment != FragmentList.First())
                {
                    AddPageBreak();
                }

                // The document and the dispose list are passed by ref, so the callee can add to
                // them or replace them. Fragments are inserted in FragmentList order.
                ReportCommon.InsertAssignNetworkFragment(currentFragment.ReportFragmentID, Network, AssignScheme, ref document,
                    ref _objectToDisposeList, MovementClass);
            }
        }

        /// <summary>
        /// Mirrors the network version, using route styles and the route's own site and network
        /// paragraphs.
        /// </summary>
        private void createAssignRoutesReportFragments()
        {
            // Set the style for route report tab.
            runReportTitle.Style = TryFindResource("outputReportStyleParagraphReportTitleRoute") as Style;
            paraDisplaySubtitle.Style = TryFindResource("outputReportStyleParagraphSiteNameRoute") as Style;
            runDisplaySubtitle.Foreground = TryFindResource("outputReportBrushSuperscriptForegroundRoute") as Brush;
            paraMovementClassSubtitle.Style = TryFindResource("outputReportStyleParagraphSiteNameRoute") as Style;
            runMovementClassSubtitle.Foreground = TryFindResource("outputReportBrushSuperscriptForegroundRoute") as Brush;
            // For Network version details
            runVersionNumberSubtitle.Foreground = TryFindResource("outputReportBrushSuperscriptForegroundRoute") as Brush;
            runReprocessMessageSubtitle.Foreground = TryFindResource("outputReportBrushSuperscriptForegroundRoute") as Brush;

            AddSubtitleToReport(FragmentList.First().ReportFragmentID);

            paragSiteSubtitleInfo.Margin = new Thickness(0);

            var primaryFragments = FragmentList.Where(r =>
            {
                var id = r.ReportFragmentID;
                if (id.ToString().StartsWith("205"))
                {
                    return true;
                }
                return r.ReportFragmentID == 12001;
            });

            // Scheme subtitle info is written before the route subtitle info below, so it appears
            // first in the shared paragraph.
            ReportCommon.AddSchemeSubtitleInfo(AssignScheme, paragSiteSubtitleInfo, primaryFragments.Any(), IsInputReport);
            paraSiteName.Margin = new Thickness(0);
            ReportCommon.AddRouteInfo(Route, paraSiteName, true);

            paraNetworkName.Margin = new Thickness(0);
            // The network shown is the one the route belongs to, not the tab's Network property.
            ReportCommon.AddNetworkInfo(Route.Network, paraNetworkName, true, true, false);

            paragSiteSubtitleInfo.Margin = new Thickness(0);
            ReportCommon.AddRouteSubtitleInfo(AssignScheme, Route, paragSiteSubtitleInfo, IsInputReport);

            // Add report subtitle by using first setting which has same ID as tab.
            AddSubtitleToReport(FragmentList.First().ReportFragmentID);

            // Only report 306 gets an offset paragraph for the route's network, inserted before
            // any fragment content.
            if (ReportID == 306)
            {
                InsertOffsetParagraph(Route.Network);
            }

            // Page break before each fragment that asks for one, except the first.
            foreach (var currentFragment in FragmentList)
            {
                if (currentFragment.HasReportFragmentPageBreak && currentFragment.PageBreakAllowed &&
                    currentFragment != FragmentList.First())
                {
                    AddPageBreak();
                }

                // Route fragments go through InsertAssignRouteFragment with the Route in place of
                // the Network, otherwise matching the network loop.
                ReportCommon.InsertAssignRouteFragment(currentFragment.ReportFragmentID, Route, AssignScheme, ref document,
                    ref _objectToDisposeList, MovementClass);
            }
        }
    }
}
