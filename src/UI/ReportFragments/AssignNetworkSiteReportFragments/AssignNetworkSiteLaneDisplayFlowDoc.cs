/*
 * Builds report content showing one network site's lane layout drawing, plus optional summary,
 * footnote, legend, signal-coordination and special-note sections. CreateDocumentContent renders a
 * SiteLayout from the site and its output into a Viewbox scaled to fit 810 by 630, wraps it for
 * copying and places it in paragDisplay. It then reads footnote, legend and summary visibility
 * from the user template fragment or from the standard report settings. For each optional section
 * it either inserts it into the FlowDocument that owns sectionDisplay, placed relative to sections
 * already there, or removes it. What goes into each section depends on
 * MovementDisplayInfo.Movementdisplay_id and is filled through ReportCommon and
 * MovementDisplayHelper.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.Data.LayoutModel.Interfaces;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Reports;
using AlroVex.SI.UI.UserSettings;
using AlroVex.SI.Graphics.Layout.Site;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteReportFragments
{
    /// <summary>
    /// Interaction logic for AssignNetworkSiteLaneDisplayFlowDoc.xaml
    /// </summary>
    public partial class AssignNetworkSiteLaneDisplayFlowDoc : BaseNetworkSiteOutputFlowDocument
    {
        /// <summary>
        /// Rebuilds the whole fragment from current state. An optional section is inserted only
        /// when missing and removed only when present, and the reused tables and row groups are
        /// cleared before they are filled. A repeat call therefore follows the current settings
        /// without duplicating blocks or rows.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            // Runs before the input guard, so when the guard returns, the earlier layout has
            // already been passed to DisposeLayout and no new one replaces it.
            DisposeLayout();

            // Need a local reference to ensure vars get captured

            var siteOutput = SiteOutput;

            // Any missing input ends the rebuild here, and every section keeps the membership it
            // had after the previous run.
            if (AssignScheme == null || siteOutput == null || MovementDisplayInfo == null)
            {
                return;
            }

            // Collects footnote numbers added by the summary table step; its count later decides,
            // together with a few display ids, whether the normal footnote section is shown.
            var footnotes = new SortedDictionary<string, string>();

            // Holds the number passed to addFootnote; every summary case below sets it to "11".
            string footnoteNumber = "";

            // Reassigned from sectionDisplay.Parent before each section change; when
            // sectionDisplay is not yet in a FlowDocument it is null, and each block change is
            // skipped.
            FlowDocument document;

            // The geometric delay note is stripped at the start of each run, so at the end it is
            // added back only when display id 2 and the site's geometric-delay exclusion both
            // hold.
            if (sectionSpecialNotes.Blocks.Contains(paragExcludeGeometricDelaynote))
            {
                sectionSpecialNotes.Blocks.Remove(paragExcludeGeometricDelaynote);
            }

            // Movement Display Display

            layout = SiteLayout.Create(
                NetworkSite.Site,
                default(enumSILayoutDisplayMode),
                SiteOutput,
                6d,
                true,
                true,
                true,
                false,
                1d, // Report sets its own scaling
                null,
                null,
                0,
                0d, 0d,
                true,
                false,
                null, // Options
                false
             );

            // Lane colours are applied to the new layout before it is measured and placed in the
            // report.
            SetLaneColours(layout);

            // Target box in device-independent units; the layout is scaled uniformly to the
            // largest size that fits inside it.
            var displaySize = new Size(810, 630);
            double scale;

            // The smaller of the two ratios is chosen so neither dimension overflows. Example:
            // bounds of 1620 by 900 give 810/1620 = 0.5 and 630/900 = 0.7, so scale is 0.5.
            if (displaySize.Width / layout.Bounds.Width < displaySize.Height / layout.Bounds.Height)
            {
                scale = displaySize.Width / layout.Bounds.Width;
            }
            else
            {
                scale = displaySize.Height / layout.Bounds.Height;
            }

            // Shrinks the box to the layout's aspect ratio; with the example above it becomes 810
            // by 450 rather than 810 by 630.
            displaySize = new Size(layout.Bounds.Width * scale, layout.Bounds.Height * scale);

            var viewBox = new Viewbox() { Width = displaySize.Width, Height = displaySize.Height };
            viewBox.Child = layout;

            // A Viewbox that is not yet in a visual tree gets no layout pass of its own. Measure,
            // arrange and update are forced here so it has its final size before it is wrapped for
            // the report.
            viewBox.Measure(displaySize);
            viewBox.Arrange(new Rect(displaySize));
            viewBox.UpdateLayout();

            var imageContainer = new BitmappableInlineUIContainer(viewBox);

            // Copy sizes come from the unscaled layout bounds, not from displaySize. The source
            // request is twice the bounds and the copy is the bounds: for the example layout, 3240
            // by 1800 and 1620 by 900.
            imageContainer.PreferredCopySourceWidth = layout.Bounds.Width * 2;
            imageContainer.PreferredCopySourceHeight = layout.Bounds.Height * 2;

            imageContainer.PreferredCopyWidth = layout.Bounds.Width;
            imageContainer.PreferredCopyHeight = layout.Bounds.Height;

            // Cleared first so a rebuild replaces the previous drawing instead of adding a second
            // one.
            paragDisplay.Inlines.Clear();
            paragDisplay.Inlines.Add(imageContainer);

            // Visibility settings from the user's template, or from the standard report settings

            bool showCCGInfo = NetworkSite != null
                && NetworkSite.Network.NetworkSites
                    .Where(ns => ns.NetworkCCG_id != null && ns.NetworkCCG_id == NetworkSite.NetworkCCG_id)
                    .Any();

            // The standard fragment setting is what the three flags below fall back on; they read
            // it only when no user template fragment exists.
            var standardFragmentSetting = UserSettingsManager.StandardReportSettings
                .FirstOrDefault(s => s.ReportID == 106)
                .StandardReportFragmentSettings
                .FirstOrDefault();

            // Each of the three visibility flags takes the template fragment's value when a
            // template fragment is set, and otherwise the standard fragment setting.
            bool showFootnotes = UserRepTemplateReportFragment != null
                ? UserRepTemplateReportFragment.FootnotesVisible.Value
                : standardFragmentSetting.FootnotesVisible;

            bool showLegendSetting = UserRepTemplateReportFragment != null
                ? UserRepTemplateReportFragment.LegendVisible.Value
                : standardFragmentSetting.LegendVisible;

            bool showSummary = UserRepTemplateReportFragment != null
                ? UserRepTemplateReportFragment.SummaryVisible.Value
                : standardFragmentSetting.SummaryVisible;

            // Looked up by name and handed to the ReportCommon fillers in the summary switch
            // below.
            var losTable = (Table)FindName("tableLOS");

            // CCG information

            if (showCCGInfo & showFootnotes)
            {
                // CCG information needs both a network site sharing this site's non-null CCG id
                // and visible footnotes; it goes at the very top of the document.
                document = (FlowDocument)sectionDisplay.Parent;

                if (document != null && !document.Blocks.Contains(sectionCCGInfo))
                {
                    document.Blocks.InsertBefore(document.Blocks.FirstBlock, sectionCCGInfo);
                }

                // The message is set each time the section is shown, which also drops a newline
                // appended by the footnote step on an earlier run.
                CCGMessage.Text = TryFindResource("noteSitesInCCGDisplayed") as string;
            }
            else
            {
                // Otherwise the CCG section is taken out, so the later steps that test for it find
                // it absent.
                document = (FlowDocument)sectionDisplay.Parent;

                if (document != null && document.Blocks.Contains(sectionCCGInfo))
                {
                    document.Blocks.Remove(sectionCCGInfo);
                }
            }

            // Setup table content

            var enumMovementDisplays = (enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id;

            // The summary section is placed after the CCG section when that is present, else
            // first; the approach table is then filled according to the display id.
            if (showSummary)
            {
                document = (FlowDocument)sectionDisplay.Parent;

                if (document != null && !document.Blocks.Contains(sectionLOS))
                {
                    if (document.Blocks.Contains(sectionCCGInfo))
                    {
                        // sectionCCGInfo is found by name to serve as the anchor, so the LOS
                        // section follows the CCG information directly.
                        document.Blocks.InsertAfter(FindName("sectionCCGInfo") as Block, sectionLOS);
                    }
                    else
                    {
                        document.Blocks.InsertBefore(document.Blocks.FirstBlock, sectionLOS);
                    }
                }

                enumMovementDisplays = (enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id;

                // Each metric case asks ReportCommon.PopulateApproachIntTable to fill the table
                // from the named SiteOutput field, with a heading from application resources and a
                // format string. A true result adds footnote "11".
                switch (enumMovementDisplays)
                {
                    // Control delay can fill two parts: the delay row, then a LOS row, but only
                    // when the network's LOS method is delay based. Success in either adds the
                    // same footnote.
                    case enumSIResourcesMovementDisplays.ControlDelay:

                        // Movement Display Delay_control_average (Control delay)

                        if (ReportCommon.PopulateApproachIntTable(losTable, siteOutput,
                                "Delay_control_average", Application.Current.TryFindResource("movementDisplayControlDelay") as string, "F1", 0, NetworkSite))
                        {
                            footnoteNumber = "11";
                            addFootnote(footnotes, footnoteNumber);
                        }

                        // Movement Display LOS (Level of Service)

                        if (Network.isLOSMethodDelayBased
                            && ReportCommon.PopulateLOSRow(losTable, siteOutput, 0, NetworkSite))
                        {
                            footnoteNumber = "11";
                            addFootnote(footnotes, footnoteNumber);
                        }

                        break;

                    // Level of service passes no format string, unlike the numeric cases.
                    case enumSIResourcesMovementDisplays.LevelOfService:

                        // Movement Display LOS (Level of Service)

                        if (ReportCommon.PopulateApproachIntTable(losTable, siteOutput,
                                "Level_of_service", Application.Current.TryFindResource("movementDisplayLOSShort") as string, null, 0, NetworkSite))
                        {
                            footnoteNumber = "11";
                            addFootnote(footnotes, footnoteNumber);
                        }

                        break;

                    // Degree of saturation passes "F2", two decimals; read as a .NET numeric
                    // format, 0.8765 would show as 0.88.
                    case enumSIResourcesMovementDisplays.DegreeOfSaturation:

                        // Movement Display Deg_satn (Degree of saturation)

                        if (ReportCommon.PopulateApproachIntTable(losTable, siteOutput,
                                "Deg_satn", Application.Current.TryFindResource("movementDisplayDegreeOfSaturation") as string, "F2", 0, NetworkSite))
                        {
                            footnoteNumber = "11";
                            addFootnote(footnotes, footnoteNumber);
                        }

                        break;

                    case enumSIResourcesMovementDisplays.Queue:

                        // Movement Display Queue_maxback_mean (Mean max queue)

                        if (ReportCommon.PopulateApproachIntTable(losTable, siteOutput,
                                "Queue_maxback_mean", Application.Current.TryFindResource("movementDisplayQueue") as string, "F1", 0, NetworkSite))
                        {
                            footnoteNumber = "11";
                            addFootnote(footnotes, footnoteNumber);
                        }

                        break;

                    // Queue distance passes "F0", whole numbers; read as a .NET numeric format,
                    // 57.6 would show as 58.
                    case enumSIResourcesMovementDisplays.QueueDistance:

                        // Movement Display Queue_dist_maxback_mean (Mean max queue distance)

                        if (ReportCommon.PopulateApproachIntTable(losTable, siteOutput,
                                "Queue_dist_maxback_mean", Application.Current.TryFindResource("movementDisplayQueueDistance") as string, "F0", 0, NetworkSite))
                        {
                            footnoteNumber = "11";
                            addFootnote(footnotes, footnoteNumber);
                        }

                        break;

                    // Queue storage ratio and its percentile variant both use "F2"; the footnote
                    // step later adds a short-lane note for both.
                    case enumSIResourcesMovementDisplays.QueueStorageRatio:

                        // Movement Display Queue_storage_ratio_avg (Queue storage ratio)

                        if (ReportCommon.PopulateApproachIntTable(losTable, siteOutput,
                                "Queue_storage_ratio_avg", Application.Current.TryFindResource("movementDisplayQueueStorageRatio") as string, "F2", 0, NetworkSite))
                        {
                            footnoteNumber = "11";
                            addFootnote(footnotes, footnoteNumber);
                        }

                        break;

                    case enumSIResourcesMovementDisplays.ProportionQueued:

                        // Movement Display Proportion_queued (Proportion queued)

                        if (ReportCommon.PopulateApproachIntTable(losTable, siteOutput,
                                "Proportion_queued", Application.Current.TryFindResource("movementDisplayProportionQueued") as string, "F2", 0, NetworkSite))
                        {
                            footnoteNumber = "11";
                            addFootnote(footnotes, footnoteNumber);
                        }

                        break;

                    case enumSIResourcesMovementDisplays.StopRate:

                        // Movement Display Stop_rate (Number of stops per unit travel distance)

                        if (ReportCommon.PopulateApproachIntTable(losTable, siteOutput,
                                "Stop_rate", Application.Current.TryFindResource("movementDisplayStopRate") as string, "F2", 0, NetworkSite))
                        {
                            footnoteNumber = "11";
                            addFootnote(footnotes, footnoteNumber);
                        }

                        break;

                    case enumSIResourcesMovementDisplays.TotalStops:

                        // Movement Display Stops_total (Total stops)

                        if (ReportCommon.PopulateApproachIntTable(losTable, siteOutput,
                                "Stops_total", Application.Current.TryFindResource("movementDisplayTotalStops") as string, "F1", 0, NetworkSite))
                        {
                            footnoteNumber = "11";
                            addFootnote(footnotes, footnoteNumber);
                        }

                        break;

                    case enumSIResourcesMovementDisplays.TravelSpeed:

                        // Movement Display Travel_speed (Travel speed)

                        if (ReportCommon.PopulateApproachIntTable(losTable, siteOutput,
                                "Travel_speed", Application.Current.TryFindResource("movementDisplayTravelSpeed") as string, "F1", 0, NetworkSite))
                        {
                            footnoteNumber = "11";
                            addFootnote(footnotes, footnoteNumber);
                        }

                        break;

                    case enumSIResourcesMovementDisplays.TravelTime:

                        // Movement Display Travel_time_total (Total travel time)

                        if (ReportCommon.PopulateApproachIntTable(losTable, siteOutput,
                                "Travel_time_total", Application.Current.TryFindResource("movementDisplayTravelTime") as string, "F1", 0, NetworkSite))
                        {
                            footnoteNumber = "11";
                            addFootnote(footnotes, footnoteNumber);
                        }

                        break;

                    case enumSIResourcesMovementDisplays.OperatingCost:

                        // Movement Display Operating_cost_total (Operating cost total)

                        if (ReportCommon.PopulateApproachIntTable(losTable, siteOutput,
                                "Operating_cost_total", Application.Current.TryFindResource("movementDisplayOperatingCost") as string, "F1", 0, NetworkSite))
                        {
                            footnoteNumber = "11";
                            addFootnote(footnotes, footnoteNumber);
                        }

                        break;

                    case enumSIResourcesMovementDisplays.FuelConsumption:

                        // Movement Display Fuel_consumption_total (Fuel consumption)

                        if (ReportCommon.PopulateApproachIntTable(losTable, siteOutput,
                                "Fuel_consumption_total", Application.Current.TryFindResource("movementDisplayFuelConsumption") as string, "F1", 0, NetworkSite))
                        {
                            footnoteNumber = "11";
                            addFootnote(footnotes, footnoteNumber);
                        }

                        break;

                    case enumSIResourcesMovementDisplays.CarbonDioxide:

                        // Movement Display Carbon_dioxide_total (Carbon dioxide total)

                        if (ReportCommon.PopulateApproachIntTable(losTable, siteOutput,
                                "Carbon_dioxide_total", Application.Current.TryFindResource("movementDisplayCarbonDioxide") as string, "F1", 0, NetworkSite))
                        {
                            footnoteNumber = "11";
                            addFootnote(footnotes, footnoteNumber);
                        }

                        break;

                    case enumSIResourcesMovementDisplays.CarbonMonoxide:

                        // Movement Display Carbon_monoxide_total (Carbon monoxide total)

                        if (ReportCommon.PopulateApproachIntTable(losTable, siteOutput,
                                "Carbon_monoxide_total", Application.Current.TryFindResource("movementDisplayCarbonMonoxide") as string, "F1", 0, NetworkSite))
                        {
                            footnoteNumber = "11";
                            addFootnote(footnotes, footnoteNumber);
                        }

                        break;

                    // Hydrocarbons and nitrogen oxides pass "F3", three decimals.
                    case enumSIResourcesMovementDisplays.Hydrocarbons:

                        // Movement Display Hydrocarbons_total (Hydrocarbons)

                        if (ReportCommon.PopulateApproachIntTable(losTable, siteOutput,
                                "Hydrocarbons_total", Application.Current.TryFindResource("movementDisplayHydrocarbons") as string, "F3", 0, NetworkSite))
                        {
                            footnoteNumber = "11";
                            addFootnote(footnotes, footnoteNumber);
                        }

                        break;

                    case enumSIResourcesMovementDisplays.NitrogenOxides:

                        // Movement Display Nox_total (Nitrogen oxides total)

                        if (ReportCommon.PopulateApproachIntTable(losTable, siteOutput,
                                "Nox_total", Application.Current.TryFindResource("movementDisplayNitrogenOxides") as string, "F3", 0, NetworkSite))
                        {
                            footnoteNumber = "11";
                            addFootnote(footnotes, footnoteNumber);
                        }

                        break;

                    case enumSIResourcesMovementDisplays.QueuePercentile:

                        // Movement Display Queue_maxback_percentile (Percentile queue)

                        if (ReportCommon.PopulateApproachIntTable(losTable, siteOutput,
                                "Queue_maxback_percentile", Application.Current.TryFindResource("movementDisplayQueuePercent") as string, "F1", 0, NetworkSite))
                        {
                            footnoteNumber = "11";
                            addFootnote(footnotes, footnoteNumber);
                        }

                        break;

                    case enumSIResourcesMovementDisplays.QueueDistancePercentile:

                        // Movement Display Queue_dist_maxback_percentile (Percentile queue distance)

                        if (ReportCommon.PopulateApproachIntTable(losTable, siteOutput,
                                "Queue_dist_maxback_percentile", Application.Current.TryFindResource("movementDisplayQueuePercent") as string, "F0", 0, NetworkSite))
                        {
                            footnoteNumber = "11";
                            addFootnote(footnotes, footnoteNumber);
                        }

                        break;

                    case enumSIResourcesMovementDisplays.QueueStorageRatioPercentile:

                        // Movement Display Queue_storage_ratio_percentile (Percentile queue storage ratio)

                        if (ReportCommon.PopulateApproachIntTable(losTable, siteOutput,
                                "Queue_storage_ratio_percentile", Application.Current.TryFindResource("movementDisplayQueueStorageRatioPercent") as string, "F2", 0, NetworkSite))
                        {
                            footnoteNumber = "11";
                            addFootnote(footnotes, footnoteNumber);
                        }

                        break;

                    // This case fills no approach table and adds no footnote. Only when there is
                    // no user template fragment does it build the signal coordination reference
                    // table into tableLOSSignalCoord.
                    case enumSIResourcesMovementDisplays.LOSWithSignalCoordination:

                        if (UserRepTemplateReportFragment == null)
                        {
                            MovementDisplayHelper.CreateSignalCoordRefTable(this, tableLOSSignalCoord);
                        }

                        break;

                    // Ids not listed add nothing to the table or to the footnotes.
                    default:

                        break;
                }
            }
            else
            {
                // With the summary hidden, the LOS section is removed, so the footnote step below
                // falls back to inserting at the top.
                document = (FlowDocument)sectionDisplay.Parent;

                if (document != null && document.Blocks.Contains(sectionLOS))
                {
                    document.Blocks.Remove(sectionLOS);
                }
            }

            // Populate "Footnote" section

            bool hasFootnoteContent =
                footnotes.Count > 0
                || MovementDisplayInfo.Movementdisplay_id == 9
                || MovementDisplayInfo.Movementdisplay_id == 26
                || MovementDisplayInfo.Movementdisplay_id == 3;

            // The normal footnote section needs visible footnotes and content: a footnote from the
            // summary step, or display id 9, 26 or 3. Footnotes are only collected when the
            // summary is shown, so with the summary hidden only those three ids can show this
            // section.
            if (showFootnotes && hasFootnoteContent)
            {
                document = (FlowDocument)sectionDisplay.Parent;

                if (document != null && !document.Blocks.Contains(sectionNormalFootnotes))
                {
                    if (document.Blocks.Contains(sectionLOS))
                    {
                        // Placed right after the LOS section when that is present, otherwise first
                        // in the document.
                        document.Blocks.InsertAfter(FindName("sectionLOS") as Block, sectionNormalFootnotes);
                    }
                    else
                    {
                        document.Blocks.InsertBefore(document.Blocks.FirstBlock, sectionNormalFootnotes);
                    }
                }

                // Rows are cleared before refilling so repeated runs do not stack footnote rows.
                tablerowgroupFootNote.Rows.Clear();
                PopulateFootnotes(tablerowgroupFootNote, footnotes);

                enumMovementDisplays = (enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id;

                // Level of service also calls the parameterless PopulateFootnotes. The two queue
                // storage ratio ids instead choose one of two short-lane notes according to
                // Network.IsShortlaneQueueStorageRatioIncl.
                if (enumMovementDisplays == enumSIResourcesMovementDisplays.LevelOfService)
                {
                    PopulateFootnotes();
                }
                else if (enumMovementDisplays == enumSIResourcesMovementDisplays.QueueStorageRatio
                    || enumMovementDisplays == enumSIResourcesMovementDisplays.QueueStorageRatioPercentile)
                {
                    if (Network.IsShortlaneQueueStorageRatioIncl)
                    {
                        runShortLaneIncludedInDeterminingApproachQueueStorageRatioNote.Text =
                            TryFindResource("movementDisplayNote_ShortLaneIncludedInDeterminingApproachQueueStorageRatio") as string;
                    }
                    else
                    {
                        runShortLaneIncludedInDeterminingApproachQueueStorageRatioNote.Text =
                            TryFindResource("movementDisplayNote_ShortLaneNotIncludedInDeterminingApproachQueueStorageRatio") as string;
                    }
                }
            }
            else
            {
                // With footnotes hidden or nothing to show, the normal footnote section is
                // removed.
                document = (FlowDocument)sectionDisplay.Parent;

                if (document != null)
                {
                    if (document.Blocks.Contains(sectionNormalFootnotes))
                    {
                        document.Blocks.Remove(sectionNormalFootnotes);
                    }

                    // The CCG section can still be present here only when footnotes are shown but
                    // have no content, because it was removed earlier whenever footnotes are
                    // hidden. In that case its message gains a trailing newline.
                    if (document.Blocks.Contains(sectionCCGInfo))
                    {
                        CCGMessage.Text = (TryFindResource("noteSitesInCCGDisplayed") as string) + "\n";
                    }
                }
            }

            // Cleared so the arrow colour text stays empty whenever the legend is hidden.
            runMovDisplayArrowColorDescription.Text = "";

            // Legend

            bool showLegend =
                MovementDisplayHelper.GetShowLegend(
                    NetworkSite, (enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id)
                & showLegendSetting;

            // The legend needs both MovementDisplayHelper.GetShowLegend for this site and display
            // id and the template or standard legend setting; it is placed directly after
            // sectionDisplay.
            if (showLegend)
            {
                document = (FlowDocument)sectionDisplay.Parent;

                if (document != null && !document.Blocks.Contains(sectionLegend))
                {
                    document.Blocks.InsertAfter(FindName("sectionDisplay") as Block, sectionLegend);
                }

                runMovDisplayArrowColorDescription.Text = ArrowColorDescription;

                // Display ids 27 and 28 put the lane blockage capacity reduction colour classes in
                // the first four cells, with rating texts from the matching helper. Id 28 also
                // fills the poor cell with a user adjustment class and its resource text.
                if (MovementDisplayInfo.Movementdisplay_id == 27 || MovementDisplayInfo.Movementdisplay_id == 28)
                {
                    // Capacity reduction (%)

                    PopulateLegendCellWithRectangle(
                        cellLegendExcellent, "brushLaneBlockageCapacityReductionDisplayColorClass_None"
                    );

                    PopulateLegendCellWithRectangle(
                        cellLegendVeryGood, "brushLaneBlockageCapacityReductionDisplayColorClass_Low"
                    );

                    PopulateLegendCellWithRectangle(
                        cellLegendGood, "brushLaneBlockageCapacityReductionDisplayColorClass_High"
                    );

                    PopulateLegendCellWithRectangle(
                        cellLegendFair, "brushLaneBlockageCapacityReductionDisplayColorClass_VeryHigh"
                    );

                    RunLegendRatingText_Excellent.Text =
                        MovementDisplayHelper
                        .GetLaneBlockageCapacityReductionDisplayLegendRatingText(
                            (enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id,
                            enumSILaneBlockageCapacityReductionDisplayRatings.LCR_None );

                    RunLegendRatingText_VeryGood.Text =
                        MovementDisplayHelper
                        .GetLaneBlockageCapacityReductionDisplayLegendRatingText(
                            (enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id,
                            enumSILaneBlockageCapacityReductionDisplayRatings.LCR_Low );

                    RunLegendRatingText_Good.Text =
                        MovementDisplayHelper
                        .GetLaneBlockageCapacityReductionDisplayLegendRatingText(
                            (enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id,
                            enumSILaneBlockageCapacityReductionDisplayRatings.LCR_High );

                    RunLegendRatingText_Fair.Text =
                        MovementDisplayHelper
                        .GetLaneBlockageCapacityReductionDisplayLegendRatingText(
                            (enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id,
                            enumSILaneBlockageCapacityReductionDisplayRatings.LCR_VeryHigh );

                    if (MovementDisplayInfo.Movementdisplay_id == 28)
                    {
                        PopulateLegendCellWithRectangle(
                            cellLegendPoor, "brushLaneBlockageCapacityReductionDisplayColorClass_UserCapAdj"
                        );

                        RunLegendRatingText_Poor.Text
                        = TryFindResource(
                            "movementDisplayRatingText_CapacityReduction_UserAdj") as string;
                    }
                }
                else
                {
                    // All other ids fill six cells, from excellent to very poor, with movement
                    // display colour classes and rating texts; id 32 adds the continuous movement
                    // cell.
                    PopulateLegendCellWithRectangle(cellLegendExcellent, "brushMovementDisplayColorClass_Excellent");
                    PopulateLegendCellWithRectangle(cellLegendVeryGood, "brushMovementDisplayColorClass_VeryGood");
                    PopulateLegendCellWithRectangle(cellLegendGood, "brushMovementDisplayColorClass_Good");
                    PopulateLegendCellWithRectangle(cellLegendFair, "brushMovementDisplayColorClass_Fair");
                    PopulateLegendCellWithRectangle(cellLegendPoor, "brushMovementDisplayColorClass_Poor");
                    PopulateLegendCellWithRectangle(cellLegendVeryPoor, "brushMovementDisplayColorClass_VeryPoor");

                    RunLegendRatingText_Excellent.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText(
                        (enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.Excellent);

                    RunLegendRatingText_VeryGood.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText(
                        (enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.VeryGood);

                    RunLegendRatingText_Good.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText(
                        (enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.Good);

                    RunLegendRatingText_Fair.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText(
                        (enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.Fair);

                    RunLegendRatingText_Poor.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText(
                        (enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.Poor);

                    RunLegendRatingText_VeryPoor.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText(
                        (enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.VeryPoor);

                    if (MovementDisplayInfo.Movementdisplay_id == 32)
                    {
                        PopulateLegendCellWithRectangle(cellLegendContinuous, "brushMovementDisplayColorClass_NA");

                        RunLegendRatingText_ContinuousMov.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText(
                            (enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.NA);
                    }
                }
            }
            else
            {
                // With the legend off, its section is removed, and the legend-footnote and signal
                // steps below then anchor without it.
                document = (FlowDocument)sectionDisplay.Parent;

                if (document != null && document.Blocks.Contains(sectionLegend))
                {
                    document.Blocks.Remove(sectionLegend);
                }
            }

            // Legend footnotes

            if (showFootnotes)
            {
                // Legend footnotes follow the legend when that is present, else sectionDisplay,
                // and are refilled on every run that shows footnotes.
                document = (FlowDocument)sectionDisplay.Parent;

                if (document != null && !document.Blocks.Contains(sectionLegendFootnotes))
                {
                    if (document.Blocks.Contains(sectionLegend))
                    {
                        document.Blocks.InsertAfter(FindName("sectionLegend") as Block, sectionLegendFootnotes);
                    }
                    else
                    {
                        document.Blocks.InsertAfter(FindName("sectionDisplay") as Block, sectionLegendFootnotes);
                    }
                }

                populateLegendFootnotes();
            }
            else
            {
                document = (FlowDocument)sectionDisplay.Parent;

                if (document != null && document.Blocks.Contains(sectionLegendFootnotes))
                {
                    document.Blocks.Remove(sectionLegendFootnotes);
                }
            }

            // Signal coordination reference table

            if ((MovementDisplayInfo.Movementdisplay_id == 32) & showSummary)
            {
                // The signal coordination reference section needs display id 32 and a visible
                // summary. It goes after the legend footnotes, else after the legend, else after
                // sectionDisplay.
                document = (FlowDocument)sectionDisplay.Parent;

                if (document != null)
                {
                    if (!document.Blocks.Contains(sectionLOSSignal))
                    {
                        if (document.Blocks.Contains(sectionLegendFootnotes))
                        {
                            document.Blocks.InsertAfter(FindName("sectionLegendFootnotes") as Block, sectionLOSSignal);
                        }
                        else if (document.Blocks.Contains(sectionLegend))
                        {
                            document.Blocks.InsertAfter(FindName("sectionLegend") as Block, sectionLOSSignal);
                        }
                        else
                        {
                            document.Blocks.InsertAfter(FindName("sectionDisplay") as Block, sectionLOSSignal);
                        }
                    }

                    // tableLOS loses its columns and row groups before the reference table is
                    // built into tableLOSSignalCoord, so approach table content from the summary
                    // step is cleared.
                    tableLOS.Columns.Clear();
                    tableLOS.RowGroups.Clear();
                    MovementDisplayHelper.CreateSignalCoordRefTable(this, tableLOSSignalCoord);
                }
            }
            else
            {
                // Otherwise the signal coordination section is removed.
                document = (FlowDocument)sectionDisplay.Parent;

                if (document != null && document.Blocks.Contains(sectionLOSSignal))
                {
                    document.Blocks.Remove(sectionLOSSignal);
                }
            }

            // Special notes

            bool showSpecialNotes =
                (SiteOutput.HasSIDRUNAWSCMsg
                 || SiteOutput.HasSIDRUNUnsettledMsg
                 || MovementDisplayInfo.Movementdisplay_id == 2)
                & showFootnotes;

            // Special notes need visible footnotes plus an AWSC or unsettled message in
            // SiteOutput, or display id 2. When they are hidden, the section is removed and the
            // method returns, so the diagnostic rows below are not refreshed.
            if (!showSpecialNotes)
            {
                document = (FlowDocument)sectionDisplay.Parent;

                if (document != null && document.Blocks.Contains(sectionSpecialNotes))
                {
                    document.Blocks.Remove(sectionSpecialNotes);
                }

                return;
            }

            document = (FlowDocument)sectionDisplay.Parent;

            // The section is appended after whichever block is currently last.
            if (document != null && !document.Blocks.Contains(sectionSpecialNotes))
            {
                document.Blocks.InsertAfter(document.Blocks.LastBlock, sectionSpecialNotes);
            }

            // The geometric delay note removed at the start is put back before the diagnostic
            // messages table only for display id 2, on a site whose model parameters exclude
            // geometric delay.
            if (MovementDisplayInfo.Movementdisplay_id == 2
                && NetworkSite.Site.SiteModelParameter.Is_geometric_delay_excluded
                && !sectionSpecialNotes.Blocks.Contains(paragExcludeGeometricDelaynote))
            {
                sectionSpecialNotes.Blocks.InsertBefore(tableDiagnosticMessages, paragExcludeGeometricDelaynote);
            }

            // Diagnostic rows are cleared and then rebuilt by ReportCommon from the site and
            // AssignScheme, so they match the current output.
            rowgroupDiagnosticMessages.Rows.Clear();
            ReportCommon.AddAWSCAndUnsettledResultNote(NetworkSite, rowgroupDiagnosticMessages, AssignScheme);
        }
    }
}
