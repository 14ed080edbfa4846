/*
 * Builds the body of a network-site report. It first decides whether the site is shown in CCG
 * form, then styles the title and subtitles and fills the site, network and subtitle paragraphs
 * through ReportCommon. It may insert message paragraphs just before the document's last block,
 * and finally appends every entry of FragmentList in order, adding page breaks and setting at most
 * one help string. NetworkSite, ReportID, FragmentList and StandardReportOption are read, and the
 * shared document and header runs are changed. FragmentList must hold at least one entry, since
 * First() is called on it.
 */
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.GUIResources.Classes;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Reports;

namespace AlroVex.SI.UI.TabItems
{
    public partial class StandardReportTabItem : ProjectBasedTabItem
    {
        /// <summary>
        /// Creates report fragments for network site reports
        /// </summary>
        private void CreateNetworkSiteReportFragments()
        {
            // With no site there is nothing to describe, so the document is left untouched.
            if (NetworkSite == null)
                return;

            // Because && short-circuits, the settings lookup only runs when the site has a CCG,
            // and a settings entry matching ReportID is then expected.
            isCCGReport = NetworkSite.NetworkCCG != null &&
                          UserSettingsManager.StandardReportSettings.FirstOrDefault(r => r.ReportID == ReportID).CCGCompatible;
            // Only report 105 is affected by this line: with classic movement display on, 105
            // drops back to the non-CCG layout, and any other ReportID keeps the flag as it was.
            isCCGReport &= ReportID != 105 || !UserSettingsManager.UserOptions.Is_movement_display_in_classic_format;

            if (isCCGReport)
            {
                // The title key is built from the report number, so ReportID 105 looks up
                // "reportStandardUppercaseCCGTitle_105"; the "as string" cast gives null when that
                // key is not found.
                runReportTitle.Text =
                    TryFindResource(string.Format("reportStandardUppercaseCCGTitle_{0}", ReportID)) as string;

                // The network styles and the tab icon are applied only for the standalone
                // network-site tab, so other report options keep their default styling.
                if (StandardReportOption == StandardReportType.NetworkSite)
                {
                    runReportTitle.Style =
                        TryFindResource("outputReportStyleParagraphReportTitleNetwork") as Style;
                    paraDisplaySubtitle.Style =
                        TryFindResource("outputReportStyleParagraphSiteNameNetwork") as Style;
                    runDisplaySubtitle.Foreground = TryFindResource("outputReportBrushSuperscriptForegroundNetwork") as Brush;
                    paraMovementClassSubtitle.Style =
                        TryFindResource("outputReportStyleParagraphSiteNameNetwork") as Style;
                    runMovementClassSubtitle.Foreground = TryFindResource("outputReportBrushSuperscriptForegroundNetwork") as Brush;
                    runVersionNumberSubtitle.Foreground = TryFindResource("outputReportBrushSuperscriptForegroundNetwork") as Brush;
                    runReprocessMessageSubtitle.Foreground = TryFindResource("outputReportBrushSuperscriptForegroundNetwork") as Brush;
                    // The icon comes from application-level resources keyed by ReportID; it is
                    // then copied onto the header view model, which also receives the CCG as
                    // DataItem1.
                    TabItemBase.SetIcon(this,
                        SvgHelper.LoadSvgImage(Application.Current.TryFindResource("reportStandardTabIconN_" + ReportID) as string));
                    (Header as TabHeaderViewModel).Icon = TabItemBase.GetIcon(this);
                    (Header as TabHeaderViewModel).DataItem1 = NetworkSite.NetworkCCG;
                }

                // Margins are cleared before ReportCommon writes into each paragraph.
                paraSiteName.Margin = new Thickness(0);
                ReportCommon.AddCCGInfo(NetworkSite.NetworkCCG, paraSiteName, false, false);

                paraNetworkName.Margin = new Thickness(0);
                ReportCommon.AddNetworkInfo(NetworkSite.NetworkCCG.Network, paraNetworkName,
                                            false, false, false);

                paragSiteSubtitleInfo.Margin = new Thickness(0);
                ReportCommon.AddCCGSubtitleInfo(NetworkSite.NetworkCCG,
                    paragSiteSubtitleInfo, IsInputReport);

                // Unlike the non-CCG branch, this condition does not test SiteOutputset; the
                // message needs a signalised site, a report listed in ShowTimingInfoReportIDs, and
                // output mode.
                if (NetworkSite.Site.IsSignals &&
                    ShowTimingInfoReportIDs.Contains(ReportID) &&
                    IsOutputReport)
                {
                    // Inserting before LastBlock keeps the document's final block at the end, and
                    // the message appears directly above it.
                    document.Blocks.InsertBefore(document.Blocks.LastBlock,
                        ReportCommon.AddNetworkSiteMessageParagraph(NetworkSite,
                            new Paragraph(), ReportID == 104));
                }

                // The StandardReportOption test does not depend on the fragment, so the width is
                // 1100 whenever any fragment belongs to report 106 on the standalone network-site
                // tab.
                if (FragmentList.Any(f => f.ReportID == 106 && StandardReportOption == StandardReportType.NetworkSite))
                {
                    document.MinPageWidth = 1100;
                }
            }
            else
            {
                if (StandardReportOption == StandardReportType.NetworkSite)
                {
                    runReportTitle.Style =
                        TryFindResource("outputReportStyleParagraphReportTitleNetwork") as Style;
                    paraDisplaySubtitle.Style =
                        TryFindResource("outputReportStyleParagraphSiteNameNetwork") as Style;
                    runDisplaySubtitle.Foreground = TryFindResource("outputReportBrushSuperscriptForegroundNetwork") as Brush;
                    paraMovementClassSubtitle.Style =
                        TryFindResource("outputReportStyleParagraphSiteNameNetwork") as Style;
                    runMovementClassSubtitle.Foreground = TryFindResource("outputReportBrushSuperscriptForegroundNetwork") as Brush;
                    runVersionNumberSubtitle.Foreground = TryFindResource("outputReportBrushSuperscriptForegroundNetwork") as Brush;
                    runReprocessMessageSubtitle.Foreground = TryFindResource("outputReportBrushSuperscriptForegroundNetwork") as Brush;
                }

                paraSiteName.Margin = new Thickness(0);
                // The third argument is true whenever this report is not the standalone
                // network-site option.
                ReportCommon.AddNetworkSiteInfo(NetworkSite, paraSiteName, StandardReportOption != StandardReportType.NetworkSite, false);

                paraNetworkName.Margin = new Thickness(0);
                ReportCommon.AddNetworkInfo(NetworkSite.Network, paraNetworkName,
                                            StandardReportOption != StandardReportType.NetworkSite, false, false);

                // Highlighting in the subtitle needs both fragment 12001 and the user's
                // special-results highlight setting.
                var showMovementInformationFragment = FragmentList.Where(r => r.ReportFragmentID == 12001);

                paragSiteSubtitleInfo.Margin = new Thickness(0);
                ReportCommon.AddSiteSubtitleInfo(NetworkSite,
                    paragSiteSubtitleInfo, showMovementInformationFragment.Any() &&
                                           UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted,
                    IsInputReport, false);

                if (NetworkSite.Site.IsSignals &&
                    NetworkSite.SiteOutputset != null &&
                    ShowTimingInfoReportIDs.Contains(ReportID) &&
                    IsOutputReport)
                {
                    document.Blocks.InsertBefore(document.Blocks.LastBlock,
                        ReportCommon.AddNetworkSiteMessageParagraph(NetworkSite,
                            new Paragraph(), ReportID == 104));
                }
            }

            // This check applies to both layouts: a site with Units equal to 1 on report 132 gets
            // the emissions message, placed above the last block.
            if (NetworkSite.Site.Units == 1 && ReportID == 132)
            {
                document.Blocks.InsertBefore(document.Blocks.LastBlock,
                    ReportCommon.AddEmissionsMessageParagraph(new Paragraph()));
            }

            // The subtitle is chosen from the first fragment's ID alone.
            AddSubtitleToReport(FragmentList.First().ReportFragmentID);

            var isHelpStringSet = false;

            foreach (var f in FragmentList)
            {
                // The reference check stops a page break from appearing before the first fragment,
                // so the report does not open with an empty page.
                if (f.HasReportFragmentPageBreak &&
                    f.PageBreakAllowed &&
                    !ReferenceEquals(f, FragmentList.First()))
                {
                    AddPageBreak();
                }

                // The first fragment in list order whose ID matches either group sets the help
                // string, and later fragments cannot replace it.
                if (!isHelpStringSet)
                {
                    switch (f.ReportFragmentID)
                    {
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
                            isHelpStringSet = true;
                            break;

                        case 10802:

                            HelpProvider.SetHelpString(this, "exit_merge_queue_model");
                            isHelpStringSet = true;
                            break;
                    }
                }

                // The document and disposal list are passed by ref, so ReportCommon can replace
                // them while it appends each fragment.
                ReportCommon.InsertNetworkSiteFragment(f.ReportFragmentID, NetworkSite, ref document,
                                                       ref _objectToDisposeList, MovementClass, StandardReportOption != StandardReportType.NetworkSite, false, null);
            }
        }
    }

}
