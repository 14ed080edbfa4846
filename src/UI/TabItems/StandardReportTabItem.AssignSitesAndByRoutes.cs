/*
 * Builds the flow document for two network report layouts on the standard report tab: one for a
 * single network site, or for its CCG when the report supports it, and one for a network assigned
 * by routes. Each method restyles and fills the shared header paragraphs (title, site name,
 * network name, subtitle info) and may insert message blocks ahead of the document's current last
 * block. It then walks FragmentList in order, adding a page break before any later fragment that
 * asks for and allows one, and hands each fragment's content to ReportCommon. The same document
 * and _objectToDisposeList are passed by ref to every fragment call.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Reports;
using AlroVex.SI.UI.UserSettings;
using Table = System.Windows.Documents.Table;

namespace AlroVex.SI.UI.TabItems
{
    public partial class StandardReportTabItem : ProjectBasedTabItem
    {
        #region Methods

        /// <summary>
        /// Returns without changes when NetworkSite is null; otherwise sets isCCGReport, which
        /// picks the CCG header path or the plain site header path before the fragments are
        /// rendered.
        /// </summary>
        private void createAssignNetworkSitesReportFragments()
        {
            // Each flag is set only on its own branch and is true only for ReportID 104; it is
            // passed on to the timing message paragraph.
            bool ccgHasSingleClassPlotted = false;
            bool siteHasSingleClassPlotted = false;

            if (NetworkSite == null)
            {
                return;
            }

            //we might be displaying a CCG report, and a network CCG report
            isCCGReport = NetworkSite.NetworkCCG != null && UserSettingsManager.StandardReportSettings.FirstOrDefault(r => r.ReportID == ReportID).CCGCompatible;
            // Report 105 stays a CCG report only while the classic movement display option is off;
            // for example, ReportID 105 with classic format on gives false even when the site has
            // a CCG.
            isCCGReport &= ReportID != 105 || !AlroVex.SI.UI.Classes.UserSettingsManager.UserOptions.Is_movement_display_in_classic_format;

            if (isCCGReport)
            {
                // The resource key is built from ReportID, so report 104 looks up
                // reportStandardUppercaseCCGTitle_104; a missing resource leaves the title text
                // null.
                runReportTitle.Text = (TryFindResource($"reportStandardUppercaseCCGTitle_{ReportID}") as string);

                // Network colours and the tab header's icon and data item (set to the CCG) change
                // only when the tab is in AssignNetworkSites mode.
                if (StandardReportOption == StandardReportType.AssignNetworkSites)
                {
                    runReportTitle.Style = TryFindResource("outputReportStyleParagraphReportTitleNetwork") as Style;
                    paraDisplaySubtitle.Style = TryFindResource("outputReportStyleParagraphSiteNameNetwork") as Style;
                    runDisplaySubtitle.Foreground = TryFindResource("outputReportBrushSuperscriptForegroundNetwork") as Brush;
                    paraMovementClassSubtitle.Style = TryFindResource("outputReportStyleParagraphSiteNameNetwork") as Style;
                    runMovementClassSubtitle.Foreground = TryFindResource("outputReportBrushSuperscriptForegroundNetwork") as Brush;
                    runVersionNumberSubtitle.Foreground = TryFindResource("outputReportBrushSuperscriptForegroundNetwork") as Brush;
                    runReprocessMessageSubtitle.Foreground = TryFindResource("outputReportBrushSuperscriptForegroundNetwork") as Brush;
                    (Header as TabHeaderViewModel).Icon = TabItemBase.GetIcon(this);
                    (Header as TabHeaderViewModel).DataItem1 = NetworkSite.NetworkCCG;
                }

                paragSiteSubtitleInfo.Margin = new Thickness(0);
                // In CCG mode the site name paragraph shows the CCG, and the network line comes
                // from the CCG's own network.
                ReportCommon.AddCCGInfo(NetworkSite.NetworkCCG, paraSiteName, false, false);
                paraNetworkName.Margin = new Thickness(0);
                ReportCommon.AddNetworkInfo(NetworkSite.NetworkCCG.Network, paraNetworkName, false, true, false);
                paragSiteSubtitleInfo.Margin = new Thickness(0);
                ReportCommon.AddCCGSubtitleInfo(NetworkSite.NetworkCCG, paragSiteSubtitleInfo, IsInputReport);
                ccgHasSingleClassPlotted = ReportID == 104;

                // The timing message is added only for signal sites, for report IDs in
                // ShowTimingInfoReportIDs, and only on output reports.
                if (NetworkSite.Site.IsSignals && ShowTimingInfoReportIDs.Contains(ReportID) && IsOutputReport)
                {
                    Paragraph siteMessageParagraph = new Paragraph();
                    // Inserting before LastBlock places the message ahead of the block that is
                    // currently last in the document.
                    document.Blocks.InsertBefore(document.Blocks.LastBlock, ReportCommon.AddNetworkSiteMessageParagraph(NetworkSite, siteMessageParagraph, ccgHasSingleClassPlotted));
                }

                // The option test does not depend on f, so this holds only in NetworkSite mode
                // when some fragment has ReportID 106; the page is then widened to at least 1100.
                if (FragmentList.Any(f => f.ReportID == 106 && StandardReportOption == StandardReportType.NetworkSite))
                {
                    document.MinPageWidth = 1100;
                }
            }
            else
            {
                // Same network restyling as the CCG path, but the tab header is left unchanged.
                if (StandardReportOption == StandardReportType.AssignNetworkSites)
                {
                    runReportTitle.Style = TryFindResource("outputReportStyleParagraphReportTitleNetwork") as Style;
                    paraDisplaySubtitle.Style = TryFindResource("outputReportStyleParagraphSiteNameNetwork") as Style;
                    runDisplaySubtitle.Foreground = TryFindResource("outputReportBrushSuperscriptForegroundNetwork") as Brush;
                    paraMovementClassSubtitle.Style = TryFindResource("outputReportStyleParagraphSiteNameNetwork") as Style;
                    runMovementClassSubtitle.Foreground = TryFindResource("outputReportBrushSuperscriptForegroundNetwork") as Brush;
                    runVersionNumberSubtitle.Foreground = TryFindResource("outputReportBrushSuperscriptForegroundNetwork") as Brush;
                    runReprocessMessageSubtitle.Foreground = TryFindResource("outputReportBrushSuperscriptForegroundNetwork") as Brush;
                }

                paragSiteSubtitleInfo.Margin = new Thickness(0);
                // The first boolean is true in every mode except AssignNetworkSites; the same test
                // is passed to the network info and fragment calls.
                ReportCommon.AddNetworkSiteInfo(NetworkSite, paraSiteName, StandardReportOption != StandardReportType.AssignNetworkSites, false);
                paraNetworkName.Margin = new Thickness(0);
                ReportCommon.AddNetworkInfo(NetworkSite.Network, paraNetworkName, StandardReportOption != StandardReportType.AssignNetworkSites, true, false);

                var highlightFragments = FragmentList.Where(r => r.ReportFragmentID == 12001);
                paragSiteSubtitleInfo.Margin = new Thickness(0);
                // The ternary and comparison reduce to a single condition: highlight only when a
                // fragment with ID 12001 exists and the interface option for special result
                // highlighting is on.
                ReportCommon.AddSiteSubtitleInfo(NetworkSite, paragSiteSubtitleInfo, (highlightFragments.Any() && AlroVex.SI.UI.Classes.UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted ? 1 : 0) != 0, IsInputReport, false);
                siteHasSingleClassPlotted = ReportID == 104;

                // Unlike the CCG path, this branch also needs a non-null SiteOutputset before
                // adding the timing message.
                if (NetworkSite.Site.IsSignals && NetworkSite.SiteOutputset != null && ShowTimingInfoReportIDs.Contains(ReportID) && IsOutputReport)
                {
                    Paragraph siteMessageParagraph = new Paragraph();
                    document.Blocks.InsertBefore(document.Blocks.LastBlock, ReportCommon.AddNetworkSiteMessageParagraph(NetworkSite, siteMessageParagraph, siteHasSingleClassPlotted));
                }
            }

            // The emissions note is added only for report 132 when the site's Units value is 1, on
            // both paths.
            if (NetworkSite.Site.Units == 1 && ReportID == 132)
            {
                Paragraph emissionsMessageParagraph = new Paragraph();
                document.Blocks.InsertBefore(document.Blocks.LastBlock, ReportCommon.AddEmissionsMessageParagraph(emissionsMessageParagraph));
            }

            // The subtitle is taken from the first fragment's ID; First() throws if FragmentList
            // is empty.
            AddSubtitleToReport(FragmentList.First().ReportFragmentID);
            foreach (var fragment in FragmentList)
            {
                // The first fragment never gets a break, so it shares a page with the header.
                if (fragment.HasReportFragmentPageBreak && fragment.PageBreakAllowed && fragment != FragmentList.First())
                {
                    AddPageBreak();
                }
                ReportCommon.InsertAssignNetworkSiteFragment(fragment.ReportFragmentID, NetworkSite, AssignScheme, ref document, ref _objectToDisposeList, MovementClass, StandardReportOption != StandardReportType.AssignNetworkSites, false, null);
            }
        }

        /// <summary>
        /// Builds the routes report for Network; route styles are always applied, and there is no
        /// null check or CCG branch here.
        /// </summary>
        private void createAssignNetworkByRoutesReportFragments()
        {
            runReportTitle.Style = TryFindResource("outputReportStyleParagraphReportTitleRoute") as Style;
            paraDisplaySubtitle.Style = TryFindResource("outputReportStyleParagraphSiteNameRoute") as Style;
            runDisplaySubtitle.Foreground = TryFindResource("outputReportBrushSuperscriptForegroundRoute") as Brush;
            paraMovementClassSubtitle.Style = TryFindResource("outputReportStyleParagraphSiteNameRoute") as Style;

            runMovementClassSubtitle.Foreground = TryFindResource("outputReportBrushSuperscriptForegroundRoute") as Brush;
            runVersionNumberSubtitle.Foreground = TryFindResource("outputReportBrushSuperscriptForegroundRoute") as Brush;

            // Here the subtitle is added before the name and network paragraphs are filled, which
            // is the reverse of the site method.
            AddSubtitleToReport(FragmentList.First().ReportFragmentID);
            paragSiteSubtitleInfo.Margin = new Thickness(0);

            paraSiteName.Margin = new Thickness(0);
            ReportCommon.AddSelectedRoutesTitle(paraSiteName, true);

            paraNetworkName.Margin = new Thickness(0);
            ReportCommon.AddNetworkInfo(Network, paraNetworkName, true, true, false);

            paragSiteSubtitleInfo.Margin = new Thickness(0);
            // The boolean argument is true only for ReportID 203.
            ReportCommon.AddNetworkRouteSubtitleInfo(AssignScheme, Network, paragSiteSubtitleInfo, ReportID == 203, IsInputReport);

            // Either the selected routes table or a bold no-routes message is placed ahead of the
            // document's last block, so the summary always appears above the fragments.
            if (Network.HasRoute)
            {
                var tabletodisplay = new Table();
                tabletodisplay.Margin = new Thickness(0);
                document.Blocks.InsertBefore(document.Blocks.LastBlock, ReportCommon.AddSelectedRoutesTable(Network, tabletodisplay));
            }
            else
            {
                var noRoutesMessageParagraph = new Paragraph();
                noRoutesMessageParagraph.Style = TryFindResource("outputReportStyleParagraphSite_Title_Type_Bold") as Style;
                noRoutesMessageParagraph.Inlines.Add(new Run(TryFindResource("networkroute_outputreport_noroutes_text") as string));
                document.Blocks.InsertBefore(document.Blocks.LastBlock, noRoutesMessageParagraph);
            }

            // Same page break rule as the site loop; the first fragment is never preceded by a
            // break.
            foreach (var fragment in FragmentList)
            {
                if (fragment.HasReportFragmentPageBreak && fragment.PageBreakAllowed && fragment != FragmentList.First())
                {
                    AddPageBreak();
                }
                // Fragments receive the whole Network and AssignScheme rather than a single site.
                ReportCommon.InsertAssignNetworkByRoutesFragment(fragment.ReportFragmentID, Network, AssignScheme, ref document, ref _objectToDisposeList, MovementClass, false, null);
            }
        }

        #endregion
    }
}
