/*
 * Builds the lane display report for one network site. It renders the site layout diagram, scales
 * it to fit an 810 by 630 box and places it in paragDisplay as a bitmappable inline. It then adds
 * or removes optional sections of the parent FlowDocument according to user settings and the
 * selected movement display: CCG info, the summary table, footnotes, legend, legend footnotes, the
 * signal coordination summary and special notes. Each section is inserted relative to sections
 * placed earlier in the same pass, so the order of these steps decides the final order of blocks.
 * Because sections are added only when missing and removed when not wanted, the method can be run
 * again on the same document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Reports;
using AlroVex.SI.Graphics.Layout.Site;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteReportFragments
{
    /// <summary>
    /// Interaction logic for NetworkSiteLaneDisplayFlowDoc.xaml
    /// </summary>
    public partial class NetworkSiteLaneDisplayFlowDoc : BaseNetworkSiteOutputFlowDocument
    {
        /// <summary>
        /// Rebuilds the whole content from NetworkSite, MovementDisplayInfo and
        /// UserRepTemplateReportFragment. If the site output set or the movement display info is
        /// null, it returns before changing any sections, but DisposeLayout has already run by
        /// then.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            // Collects footnote entries that are later handed to PopulateFootnotes. Being a
            // SortedDictionary keyed by string, its keys sort as strings rather than as numbers,
            // so a key "11" would come before "2".
            SortedDictionary<string, string> footnotes;
            string number;
            Outputset siteOutputset;
            Size SizeOfLayoutAfterShrinking;
            double diagramShrinkFactor;
            bool showSummary, showFootnotes, showLegend, showLegendSummary, showSpecialNotes;
            enumSIResourcesMovementDisplays selectedDisplayId;

            // Runs before the null checks below, so even an early return has already released the
            // previous layout before a new one is assigned.
            DisposeLayout();
            siteOutputset = NetworkSite.SiteOutputset;

            if (siteOutputset == null)
                return;

            if (MovementDisplayInfo == null)
                return;

            // Casts the stored id to the enum. An id with no matching member matches none of the
            // switch cases or comparisons below, so it gets only the generic handling.
            selectedDisplayId = (enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id;

            footnotes = new SortedDictionary<string, string>();
            number = "";

            // Takes out the geometric delay note left by an earlier pass. It is put back further
            // down only when the Delay display is chosen and geometric delay is excluded, so a
            // stale note cannot survive a change of display.
            if (sectionSpecialNotes.Blocks.Contains(paragExcludeGeometricDelaynote))
                sectionSpecialNotes.Blocks.Remove(paragExcludeGeometricDelaynote);

            // Draw network site diagram

            layout = SiteLayout.Create(NetworkSite.Site, enumSILayoutDisplayMode.Display, NetworkSite.SiteOutputset,
                6, true, true, true, false, 1, null, null, 0, 0, 0, true, false, null, false);

            // Lane colours are set on the new layout before it is measured and wrapped, so the
            // captured diagram shows them.
            SetLaneColours(layout);

            // Target box for the diagram. It is overwritten below with the actual scaled size once
            // the shrink factor is known.
            SizeOfLayoutAfterShrinking = new Size(810, 630);

            // Takes the smaller of the width and height ratios, so the diagram keeps its aspect
            // ratio and fits inside the box. For example, bounds of 1620x900 give 810/1620 = 0.5
            // against 630/900 = 0.7, so 0.5 is used and the result is 810x450. Bounds of 400x600
            // give 2.025 against 1.05, so 1.05 is used, and the layout is enlarged to 420x630.
            diagramShrinkFactor = SizeOfLayoutAfterShrinking.Width / layout.Bounds.Width;
            if (diagramShrinkFactor > SizeOfLayoutAfterShrinking.Height / layout.Bounds.Height)
                diagramShrinkFactor = SizeOfLayoutAfterShrinking.Height / layout.Bounds.Height; // use height-limited factor

            // The scaled size has the layout's proportions, and one side is exactly 810 or 630.
            SizeOfLayoutAfterShrinking = new Size(layout.Bounds.Width * diagramShrinkFactor, layout.Bounds.Height * diagramShrinkFactor);

            // The Viewbox gets the scaled size explicitly, so it stretches or shrinks the unscaled
            // layout to that size.
            var vb = new Viewbox { Width = SizeOfLayoutAfterShrinking.Width, Height = SizeOfLayoutAfterShrinking.Height };
            vb.Child = layout;
            // Measure, Arrange and UpdateLayout run a layout pass right away, so the Viewbox and
            // its child already have computed sizes when they are wrapped for the document.
            vb.Measure(SizeOfLayoutAfterShrinking);
            vb.Arrange(new Rect(SizeOfLayoutAfterShrinking));
            vb.UpdateLayout();

            // Wraps the Viewbox so it can sit inline in the paragraph.
            var biuic = new BitmappableInlineUIContainer(vb);
            // Preferred copy sizes come from the unscaled layout bounds, not from the shrink
            // factor: the source is twice the bounds and the copy equals them. For bounds 1620x900
            // that is 3240x1800 and 1620x900.
            biuic.PreferredCopySourceWidth = layout.Bounds.Width * 2; biuic.PreferredCopySourceHeight = layout.Bounds.Height * 2;
            biuic.PreferredCopyWidth = layout.Bounds.Width; biuic.PreferredCopyHeight = layout.Bounds.Height;

            // Clearing first means a repeated call replaces the previous diagram instead of adding
            // a second one.
            paragDisplay.Inlines.Clear();
            paragDisplay.Inlines.Add(biuic);

            // Test for CCG
            bool isAnySiteInCCG = NetworkSite != null && NetworkSite.Network.NetworkSites.Where(ns => ns.NetworkCCG_id != null && ns.NetworkCCG_id == NetworkSite.NetworkCCG_id).Any();

            // -------------------------

            // Define show/hide summary, footnotes and legend

            StandardReportFragmentSetting standardFragmentSetting = UserSettingsManager.StandardReportSettings
                .FirstOrDefault(s => s.ReportID == 106)
                .StandardReportFragmentSettings.FirstOrDefault();

            // Defaults come from the first fragment setting of the stored standard report settings
            // entry whose ReportID is 106.
            showFootnotes = standardFragmentSetting.FootnotesVisible;
            showLegend = standardFragmentSetting.LegendVisible;
            showSummary = standardFragmentSetting.SummaryVisible;

            // A report template fragment, when present, overrides all three defaults. Its nullable
            // flags are read through Value.
            if (UserRepTemplateReportFragment != null)
            {
                showFootnotes = UserRepTemplateReportFragment.FootnotesVisible.Value;
                showLegend = UserRepTemplateReportFragment.LegendVisible.Value;
                showSummary = UserRepTemplateReportFragment.SummaryVisible.Value;
            }

            FindName("sectionSpecialFootnote");

            // -------------------------

            // CCG information

            if (isAnySiteInCCG && showFootnotes)
            {
                // The CCG test matches any site in the network, this one included, whose
                // NetworkCCG_id is non-null and equal to this site's. When the test passes and
                // footnotes are visible, the CCG section goes at the very top of the document if
                // it is not already there.
                if (sectionDisplay.Parent != null && ((FlowDocument)sectionDisplay.Parent).Blocks.Contains(sectionCCGInfo) == false)
                    ((FlowDocument)sectionDisplay.Parent).Blocks.InsertBefore(((FlowDocument)sectionDisplay.Parent).Blocks.FirstBlock, sectionCCGInfo);

                // The note text is looked up as a resource string; if the lookup does not yield a
                // string, the text becomes null.
                CCGMessage.Text = TryFindResource("noteSitesInCCGDisplayed") as string;
            }
            else
            {
                // When CCG info is not wanted, any copy left from an earlier pass is taken out.
                if (sectionDisplay.Parent != null && ((FlowDocument)sectionDisplay.Parent).Blocks.Contains(sectionCCGInfo))
                    ((FlowDocument)sectionDisplay.Parent).Blocks.Remove(sectionCCGInfo);
            }

            // -------------------------

            // Summary table

            if (showSummary)
            {
                // The summary section goes directly after the CCG section when that is present,
                // and otherwise first. This gives the order CCG, summary, and so on.
                if (sectionDisplay.Parent != null && ((FlowDocument)sectionDisplay.Parent).Blocks.Contains(sectionLOS) == false)
                {
                    if (((FlowDocument)sectionDisplay.Parent).Blocks.Contains(sectionCCGInfo))
                        ((FlowDocument)sectionDisplay.Parent).Blocks.InsertAfter(FindName("sectionCCGInfo") as Block, sectionLOS);
                    else
                        ((FlowDocument)sectionDisplay.Parent).Blocks.InsertBefore(((FlowDocument)sectionDisplay.Parent).Blocks.FirstBlock, sectionLOS);
                }

                // Some lane-based parameters don't apply for some display types.

                switch (selectedDisplayId)
                {
                    // Each case fills tableLOS with one output column, a header resource and a
                    // format string. Whenever PopulateApproachIntTable returns true, footnote key
                    // "11" is recorded. Displays without a case here, such as Delay, SSAM or
                    // UserCapAdj, leave tableLOS as it is.
                    case (enumSIResourcesMovementDisplays.DelayControlAverage):
                        if (AlroVex.SI.UI.Reports.ReportCommon.PopulateApproachIntTable(tableLOS, siteOutputset, "Delay_control_average",
                            (Application.Current.TryFindResource("movementDisplayControlDelay")) as string, "F1", 0, this.NetworkSite))
                        {
                            // Every case records this same key.
                            number = "11";
                            addFootnote(footnotes, number);
                        }
                        // The level-of-service row is added only when the network uses the
                        // delay-based method, and a successful add records the same key again.
                        if (Network.isLOSMethodDelayBased && AlroVex.SI.UI.Reports.ReportCommon.PopulateLOSRow(this.tableLOS, siteOutputset, 0, NetworkSite))
                        {
                            number = "11";
                            addFootnote(footnotes, number);
                        }
                        break;

                    // No format string is passed, since this column holds level-of-service values
                    // rather than numbers to round.
                    case (enumSIResourcesMovementDisplays.LevelOfService):
                        if (AlroVex.SI.UI.Reports.ReportCommon.PopulateApproachIntTable(tableLOS, siteOutputset, "Level_of_service",
                            (Application.Current.TryFindResource("movementDisplayLOSShort")) as string, null, 0, this.NetworkSite))
                        {
                            number = "11";
                            addFootnote(footnotes, number);
                        }
                        break;

                    // Ratio-like values such as degree of saturation use two decimals (F2), while
                    // totals and times mostly use one (F1).
                    case (enumSIResourcesMovementDisplays.DegreeOfSaturation):
                        if (AlroVex.SI.UI.Reports.ReportCommon.PopulateApproachIntTable(tableLOS, siteOutputset, "Deg_satn",
                            (Application.Current.TryFindResource("movementDisplayDegreeOfSaturation")) as string, "F2", 0, this.NetworkSite))
                        {
                            number = "11";
                            addFootnote(footnotes, number);
                        }
                        break;

                    case (enumSIResourcesMovementDisplays.LaneQueue):
                        if (AlroVex.SI.UI.Reports.ReportCommon.PopulateApproachIntTable(tableLOS, siteOutputset, "Queue_maxback_mean",
                            (Application.Current.TryFindResource("movementDisplayQueue")) as string, "F1", 0, this.NetworkSite))
                        {
                            number = "11";
                            addFootnote(footnotes, number);
                        }
                        break;

                    // Queue distance is shown with no decimals (F0).
                    case (enumSIResourcesMovementDisplays.QueueDistance):
                        if (AlroVex.SI.UI.Reports.ReportCommon.PopulateApproachIntTable(tableLOS, siteOutputset, "Queue_dist_maxback_mean",
                            (Application.Current.TryFindResource("movementDisplayQueueDistance")) as string, "F0", 0, this.NetworkSite))
                        {
                            number = "11";
                            addFootnote(footnotes, number);
                        }
                        break;

                    case (enumSIResourcesMovementDisplays.QueueStorageRatio):
                        if (AlroVex.SI.UI.Reports.ReportCommon.PopulateApproachIntTable(tableLOS, siteOutputset, "Queue_storage_ratio_avg",
                            (Application.Current.TryFindResource("movementDisplayQueueStorageRatio")) as string, "F2", 0, this.NetworkSite))
                        {
                            number = "11";
                            addFootnote(footnotes, number);
                        }
                        break;

                    case (enumSIResourcesMovementDisplays.ProportionQueued):
                        if (AlroVex.SI.UI.Reports.ReportCommon.PopulateApproachIntTable(tableLOS, siteOutputset, "Proportion_queued",
                            (Application.Current.TryFindResource("movementDisplayProportionQueued")) as string, "F2", 0, this.NetworkSite))
                        {
                            number = "11";
                            addFootnote(footnotes, number);
                        }
                        break;

                    case (enumSIResourcesMovementDisplays.StopRate):
                        if (AlroVex.SI.UI.Reports.ReportCommon.PopulateApproachIntTable(tableLOS, siteOutputset, "Stop_rate",
                            (Application.Current.TryFindResource("movementDisplayStopRate")) as string, "F2", 0, this.NetworkSite))
                        {
                            number = "11";
                            addFootnote(footnotes, number);
                        }
                        break;

                    case (enumSIResourcesMovementDisplays.TotalStops):
                        if (AlroVex.SI.UI.Reports.ReportCommon.PopulateApproachIntTable(tableLOS, siteOutputset, "Stops_total",
                            (Application.Current.TryFindResource("movementDisplayTotalStops")) as string, "F1", 0, this.NetworkSite))
                        {
                            number = "11";
                            addFootnote(footnotes, number);
                        }
                        break;

                    case (enumSIResourcesMovementDisplays.TravelSpeed):
                        if (AlroVex.SI.UI.Reports.ReportCommon.PopulateApproachIntTable(tableLOS, siteOutputset, "Travel_speed",
                            (Application.Current.TryFindResource("movementDisplayTravelSpeed")) as string, "F1", 0, this.NetworkSite))
                        {
                            number = "11";
                            addFootnote(footnotes, number);
                        }
                        break;

                    case (enumSIResourcesMovementDisplays.Travel):
                        if (AlroVex.SI.UI.Reports.ReportCommon.PopulateApproachIntTable(tableLOS, siteOutputset, "Travel_time_total",
                            (Application.Current.TryFindResource("movementDisplayTravelTime")) as string, "F1", 0, this.NetworkSite))
                        {
                            number = "11";
                            addFootnote(footnotes, number);
                        }
                        break;

                    case (enumSIResourcesMovementDisplays.OperatingCost):
                        if (AlroVex.SI.UI.Reports.ReportCommon.PopulateApproachIntTable(tableLOS, siteOutputset, "Operating_cost_total",
                            (Application.Current.TryFindResource("movementDisplayOperatingCost")) as string, "F1", 0, this.NetworkSite))
                        {
                            number = "11";
                            addFootnote(footnotes, number);
                        }
                        break;

                    case (enumSIResourcesMovementDisplays.FuelConsumption):
                        if (AlroVex.SI.UI.Reports.ReportCommon.PopulateApproachIntTable(tableLOS, siteOutputset, "Fuel_consumption_total",
                            (Application.Current.TryFindResource("movementDisplayFuelConsumption")) as string, "F1", 0, this.NetworkSite))
                        {
                            number = "11";
                            addFootnote(footnotes, number);
                        }
                        break;

                    case (enumSIResourcesMovementDisplays.CarbonDioxide):
                        if (AlroVex.SI.UI.Reports.ReportCommon.PopulateApproachIntTable(tableLOS, siteOutputset, "Carbon_dioxide_total",
                            (Application.Current.TryFindResource("movementDisplayCarbonDioxide")) as string, "F1", 0, this.NetworkSite))
                        {
                            number = "11";
                            addFootnote(footnotes, number);
                        }
                        break;

                    case (enumSIResourcesMovementDisplays.CarbonMonoxideTotal):
                        if (AlroVex.SI.UI.Reports.ReportCommon.PopulateApproachIntTable(tableLOS, siteOutputset, "Carbon_monoxide_total",
                            (Application.Current.TryFindResource("movementDisplayCarbonMonoxide")) as string, "F1", 0, this.NetworkSite))
                        {
                            number = "11";
                            addFootnote(footnotes, number);
                        }
                        break;

                    // Hydrocarbons and, below, nitrogen oxides use three decimals (F3).
                    case (enumSIResourcesMovementDisplays.HydrocarbonsTotal):
                        if (AlroVex.SI.UI.Reports.ReportCommon.PopulateApproachIntTable(tableLOS, siteOutputset, "Hydrocarbons_total",
                            (Application.Current.TryFindResource("movementDisplayHydrocarbons")) as string, "F3", 0, this.NetworkSite))
                        {
                            number = "11";
                            addFootnote(footnotes, number);
                        }
                        break;

                    case (enumSIResourcesMovementDisplays.NoxTotal):
                        if (AlroVex.SI.UI.Reports.ReportCommon.PopulateApproachIntTable(tableLOS, siteOutputset, "Nox_total",
                            (Application.Current.TryFindResource("movementDisplayNitrogenOxides")) as string, "F3", 0, this.NetworkSite))
                        {
                            number = "11";
                            addFootnote(footnotes, number);
                        }
                        break;

                    case (enumSIResourcesMovementDisplays.QueuePercentile):
                        if (AlroVex.SI.UI.Reports.ReportCommon.PopulateApproachIntTable(tableLOS, siteOutputset, "Queue_maxback_percentile",
                            (Application.Current.TryFindResource("movementDisplayQueuePercent")) as string, "F1", 0, this.NetworkSite))
                        {
                            number = "11";
                            addFootnote(footnotes, number);
                        }
                        break;

                    // This case reuses the queue percentile header resource from the case above,
                    // with F0 instead of F1.
                    case (enumSIResourcesMovementDisplays.QueueDistancePercentile):
                        if (AlroVex.SI.UI.Reports.ReportCommon.PopulateApproachIntTable(tableLOS, siteOutputset, "Queue_dist_maxback_percentile",
                           (Application.Current.TryFindResource("movementDisplayQueuePercent")) as string, "F0", 0, this.NetworkSite))
                        {
                            number = "11";
                            addFootnote(footnotes, number);
                        }
                        break;

                    case (enumSIResourcesMovementDisplays.QueueStorageRatioPercentile):
                        if (AlroVex.SI.UI.Reports.ReportCommon.PopulateApproachIntTable(tableLOS, siteOutputset, "Queue_storage_ratio_percentile",
                            (Application.Current.TryFindResource("movementDisplayQueueStorageRatioPercent")) as string, "F2", 0, this.NetworkSite))
                        {
                            number = "11";
                            addFootnote(footnotes, number);
                        }
                        break;

                    // Builds the signal coordination table here only when no template fragment is
                    // set. The signal coordination summary step further down builds it again
                    // whenever the summary is shown.
                    case (enumSIResourcesMovementDisplays.SignalCoordination):
                        if (UserRepTemplateReportFragment == null)
                            MovementDisplayHelper.CreateSignalCoordRefTable(this, tableLOSSignalCoord);
                        break;
                }
            }
            else
            {
                // With the summary hidden, any summary section from an earlier pass is removed.
                if (sectionDisplay.Parent != null && ((FlowDocument)sectionDisplay.Parent).Blocks.Contains(sectionLOS))
                    ((FlowDocument)sectionDisplay.Parent).Blocks.Remove(sectionLOS);
            }

            // -------------------------

            // Display footnote details

            if (showFootnotes &&
                (footnotes.Count > 0 ||
                 selectedDisplayId == enumSIResourcesMovementDisplays.QueueStorageRatio ||
                 selectedDisplayId == enumSIResourcesMovementDisplays.QueueStorageRatioPercentile ||
                 selectedDisplayId == enumSIResourcesMovementDisplays.LevelOfService))
            {
                // The footnote section is also shown for the LevelOfService and both queue storage
                // ratio displays even when no key was collected, because those displays fill their
                // own notes below. It goes after the summary section when present, and otherwise
                // first.
                if (sectionDisplay.Parent != null && ((FlowDocument)sectionDisplay.Parent).Blocks.Contains(sectionNormalFootnotes) == false)
                {
                    if (((FlowDocument)sectionDisplay.Parent).Blocks.Contains(sectionLOS))
                        ((FlowDocument)sectionDisplay.Parent).Blocks.InsertAfter(FindName("sectionLOS") as Block, sectionNormalFootnotes);
                    else
                        ((FlowDocument)sectionDisplay.Parent).Blocks.InsertBefore(((FlowDocument)sectionDisplay.Parent).Blocks.FirstBlock, sectionNormalFootnotes);
                }

                // Rows are cleared before being populated so repeated calls do not stack
                // footnotes.
                tablerowgroupFootNote.Rows.Clear();
                PopulateFootnotes(tablerowgroupFootNote, footnotes);

                if (selectedDisplayId == enumSIResourcesMovementDisplays.LevelOfService)
                {
                    // LevelOfService also runs the parameterless PopulateFootnotes overload after
                    // the keyed one.
                    PopulateFootnotes();
                }
                else if (selectedDisplayId == enumSIResourcesMovementDisplays.QueueStorageRatio ||
                         selectedDisplayId == enumSIResourcesMovementDisplays.QueueStorageRatioPercentile)
                {
                    // The queue storage ratio note depends on whether the network includes short
                    // lanes in the approach ratio.
                    if (Network.IsShortlaneQueueStorageRatioIncl)
                        runShortLaneIncludedInDeterminingApproachQueueStorageRatioNote.Text = TryFindResource("movementDisplayNote_ShortLaneIncludedInDeterminingApproachQueueStorageRatio") as string;
                    else
                        runShortLaneIncludedInDeterminingApproachQueueStorageRatioNote.Text = TryFindResource("movementDisplayNote_ShortLaneNotIncludedInDeterminingApproachQueueStorageRatio") as string;
                }
            }
            else
            {
                // This branch runs when footnotes are hidden or none apply. If footnotes are
                // hidden, the CCG section was already removed above. So the newline is appended
                // only when footnotes are visible but none apply to this display.
                if (sectionDisplay.Parent != null)
                {
                    if (((FlowDocument)sectionDisplay.Parent).Blocks.Contains(sectionNormalFootnotes))
                        ((FlowDocument)sectionDisplay.Parent).Blocks.Remove(sectionNormalFootnotes);

                    if (((FlowDocument)sectionDisplay.Parent).Blocks.Contains(sectionCCGInfo))
                        CCGMessage.Text = (TryFindResource("noteSitesInCCGDisplayed") as string) + "\n";
                }
            }

            // The arrow colour text is reset on every pass and filled again only when the legend
            // is shown.
            runMovDisplayArrowColorDescription.Text = "";

            // -------------------------

            // Define and populate legend boxes

            showLegendSummary = MovementDisplayHelper.GetShowLegend(NetworkSite, selectedDisplayId) && showLegend;

            // The legend needs both the helper's verdict for this site and display and the user's
            // legend setting.
            if (showLegendSummary)
            {
                // The legend is placed directly after the diagram section.
                if (sectionDisplay.Parent != null && ((FlowDocument)sectionDisplay.Parent).Blocks.Contains(sectionLegend) == false)
                    ((FlowDocument)sectionDisplay.Parent).Blocks.InsertAfter(FindName("sectionDisplay") as Block, sectionLegend);

                // Display arrow colouring description

                runMovDisplayArrowColorDescription.Text = ArrowColorDescription;

                // SSAM and UserCapAdj use the capacity reduction palette with four classes instead
                // of the six movement rating classes. This branch does not touch
                // cellLegendVeryPoor, and for SSAM it does not touch cellLegendPoor either.
                if (selectedDisplayId == enumSIResourcesMovementDisplays.SSAM ||
                    selectedDisplayId == enumSIResourcesMovementDisplays.UserCapAdj)
                {
                    PopulateLegendCellWithRectangle(cellLegendExcellent, "brushLaneBlockageCapacityReductionDisplayColorClass_None");
                    PopulateLegendCellWithRectangle(cellLegendVeryGood, "brushLaneBlockageCapacityReductionDisplayColorClass_Low");
                    PopulateLegendCellWithRectangle(cellLegendGood, "brushLaneBlockageCapacityReductionDisplayColorClass_High");
                    PopulateLegendCellWithRectangle(cellLegendFair, "brushLaneBlockageCapacityReductionDisplayColorClass_VeryHigh");

                    // Rating texts are chosen per display id and capacity reduction rating, each
                    // paired with the colour cell of the same position.
                    RunLegendRatingText_Excellent.Text = MovementDisplayHelper.GetLaneBlockageCapacityReductionDisplayLegendRatingText(selectedDisplayId,
                        enumSILaneBlockageCapacityReductionDisplayRatings.NoReduction);
                    RunLegendRatingText_VeryGood.Text = MovementDisplayHelper.GetLaneBlockageCapacityReductionDisplayLegendRatingText(selectedDisplayId,
                        enumSILaneBlockageCapacityReductionDisplayRatings.Low);
                    RunLegendRatingText_Good.Text = MovementDisplayHelper.GetLaneBlockageCapacityReductionDisplayLegendRatingText(selectedDisplayId,
                        enumSILaneBlockageCapacityReductionDisplayRatings.High);
                    RunLegendRatingText_Fair.Text = MovementDisplayHelper.GetLaneBlockageCapacityReductionDisplayLegendRatingText(selectedDisplayId,
                        enumSILaneBlockageCapacityReductionDisplayRatings.VeryHigh);

                    // UserCapAdj adds a fifth entry in the Poor cell for user-adjusted capacity.
                    if (selectedDisplayId == enumSIResourcesMovementDisplays.UserCapAdj)
                    {
                        PopulateLegendCellWithRectangle(cellLegendPoor, "brushLaneBlockageCapacityReductionDisplayColorClass_UserCapAdj");
                        RunLegendRatingText_Poor.Text = TryFindResource("movementDisplayRatingText_CapacityReduction_UserAdj") as string;
                    }
                }
                else
                {
                    // Every other display uses all six rating colours, Excellent to VeryPoor,
                    // filled in order.
                    PopulateLegendCellWithRectangle(cellLegendExcellent, "brushMovementDisplayColorClass_Excellent");
                    PopulateLegendCellWithRectangle(cellLegendVeryGood, "brushMovementDisplayColorClass_VeryGood");
                    PopulateLegendCellWithRectangle(cellLegendGood, "brushMovementDisplayColorClass_Good");
                    PopulateLegendCellWithRectangle(cellLegendFair, "brushMovementDisplayColorClass_Fair");
                    PopulateLegendCellWithRectangle(cellLegendPoor, "brushMovementDisplayColorClass_Poor");
                    PopulateLegendCellWithRectangle(cellLegendVeryPoor, "brushMovementDisplayColorClass_VeryPoor");

                    // The legend texts depend on the display id, so the same colour can carry
                    // different thresholds for different displays.
                    RunLegendRatingText_Excellent.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText(selectedDisplayId, enumSIMovementDisplayRatings.Excellent);
                    RunLegendRatingText_VeryGood.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText(selectedDisplayId, enumSIMovementDisplayRatings.VeryGood);
                    RunLegendRatingText_Good.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText(selectedDisplayId, enumSIMovementDisplayRatings.Good);
                    RunLegendRatingText_Fair.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText(selectedDisplayId, enumSIMovementDisplayRatings.Fair);
                    RunLegendRatingText_Poor.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText(selectedDisplayId, enumSIMovementDisplayRatings.Poor);
                    RunLegendRatingText_VeryPoor.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText(selectedDisplayId, enumSIMovementDisplayRatings.VeryPoor);

                    // Signal coordination adds an NA entry in the continuous movement cell.
                    if (selectedDisplayId == enumSIResourcesMovementDisplays.SignalCoordination)
                    {
                        PopulateLegendCellWithRectangle(cellLegendContinuous, "brushMovementDisplayColorClass_NA");
                        RunLegendRatingText_ContinuousMov.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText(selectedDisplayId, enumSIMovementDisplayRatings.NA);
                    }
                }
            }
            else
            {
                // Without a legend, any legend section from an earlier pass is removed.
                if (sectionDisplay.Parent != null && ((FlowDocument)sectionDisplay.Parent).Blocks.Contains(sectionLegend))
                    ((FlowDocument)sectionDisplay.Parent).Blocks.Remove(sectionLegend);
            }

            // -------------------------

            // Legend footnotes

            if (showFootnotes)
            {
                // Legend footnotes go after the legend when it is present, and otherwise right
                // after the diagram section.
                if (sectionDisplay.Parent != null && ((FlowDocument)sectionDisplay.Parent).Blocks.Contains(sectionLegendFootnotes) == false)
                {
                    if (((FlowDocument)sectionDisplay.Parent).Blocks.Contains(sectionLegend))
                        ((FlowDocument)sectionDisplay.Parent).Blocks.InsertAfter(FindName("sectionLegend") as Block, sectionLegendFootnotes);
                    else
                        ((FlowDocument)sectionDisplay.Parent).Blocks.InsertAfter(FindName("sectionDisplay") as Block, sectionLegendFootnotes);
                }

                // The legend footnotes are refreshed on every pass where footnotes are visible,
                // whether or not the legend is shown.
                populateLegendFootnotes();
            }
            else
            {
                // With footnotes hidden, any legend footnotes from an earlier pass are removed.
                if (sectionDisplay.Parent != null && ((FlowDocument)sectionDisplay.Parent).Blocks.Contains(sectionLegendFootnotes))
                    ((FlowDocument)sectionDisplay.Parent).Blocks.Remove(sectionLegendFootnotes);
            }

            // -------------------------

            // Signal coordination summary

            if (selectedDisplayId == enumSIResourcesMovementDisplays.SignalCoordination && showSummary && sectionDisplay.Parent != null)
            {
                // The signal coordination summary is placed after the last section present from
                // this chain: legend footnotes, then legend, then the diagram section.
                if (((FlowDocument)sectionDisplay.Parent).Blocks.Contains(sectionLOSSignal) == false)
                {
                    if (((FlowDocument)sectionDisplay.Parent).Blocks.Contains(sectionLegendFootnotes))
                        ((FlowDocument)sectionDisplay.Parent).Blocks.InsertAfter(FindName("sectionLegendFootnotes") as Block, sectionLOSSignal);
                    else if (((FlowDocument)sectionDisplay.Parent).Blocks.Contains(sectionLegend))
                        ((FlowDocument)sectionDisplay.Parent).Blocks.InsertAfter(FindName("sectionLegend") as Block, sectionLOSSignal);
                    else
                        ((FlowDocument)sectionDisplay.Parent).Blocks.InsertAfter(FindName("sectionDisplay") as Block, sectionLOSSignal);
                }

                // Columns and row groups are cleared so the approach table is not shown alongside
                // the signal coordination table.
                tableLOS.Columns.Clear();
                tableLOS.RowGroups.Clear();
                MovementDisplayHelper.CreateSignalCoordRefTable(this, tableLOSSignalCoord);
            }
            else
            {
                // For other displays, or with the summary hidden, the signal coordination section
                // is removed.
                if (sectionDisplay.Parent != null && ((FlowDocument)sectionDisplay.Parent).Blocks.Contains(sectionLOSSignal))
                    ((FlowDocument)sectionDisplay.Parent).Blocks.Remove(sectionLOSSignal);
            }

            // -------------------------

            // Special notes

            showSpecialNotes = NetworkSite.SiteOutputset.HasSIDRUNAWSCMsg ||
                               NetworkSite.SiteOutputset.HasSIDRUNUnsettledMsg ||
                               selectedDisplayId == enumSIResourcesMovementDisplays.Delay;

            // Special notes apply when the output set carries the AWSC or unsettled diagnostic
            // flags, or when the Delay display is chosen. They are shown only when footnotes are
            // visible.
            if (showSpecialNotes && showFootnotes)
            {
                // Appended after whatever block is currently last, so it ends up at the bottom of
                // the document.
                if (sectionDisplay.Parent != null && ((FlowDocument)sectionDisplay.Parent).Blocks.Contains(sectionSpecialNotes) == false)
                    ((FlowDocument)sectionDisplay.Parent).Blocks.InsertAfter(((FlowDocument)sectionDisplay.Parent).Blocks.LastBlock, sectionSpecialNotes);

                // The geometric delay note goes just before the diagnostic table, only for the
                // Delay display when the site excludes geometric delay. The removal at the start
                // of the method keeps it from persisting under other displays.
                if (selectedDisplayId == enumSIResourcesMovementDisplays.Delay &&
                    NetworkSite.Site.SiteModelParameter.Is_geometric_delay_excluded &&
                    sectionSpecialNotes.Blocks.Contains(paragExcludeGeometricDelaynote) == false)
                {
                    sectionSpecialNotes.Blocks.InsertBefore(tableDiagnosticMessages, paragExcludeGeometricDelaynote);
                }

                // The rows are cleared so the diagnostic messages added next replace those from
                // earlier passes.
                rowgroupDiagnosticMessages.Rows.Clear();
                AlroVex.SI.UI.Reports.ReportCommon.AddAWSCAndUnsettledResultNote(NetworkSite, rowgroupDiagnosticMessages, null);
            }
            else
            {
                // Without special notes, or with footnotes hidden, the special notes section is
                // removed.
                if (sectionDisplay.Parent != null && ((FlowDocument)sectionDisplay.Parent).Blocks.Contains(sectionSpecialNotes))
                    ((FlowDocument)sectionDisplay.Parent).Blocks.Remove(sectionSpecialNotes);
            }
        }
    }
}
