using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    /// <summary>
    /// What the movement, lane and route displays of the reports share: the legend of the colour
    /// bands a display's arrows are drawn in, the notes under the legend, and whether a display
    /// has a legend at all.
    /// </summary>
    public static class MovementDisplayHelper
    {
        /// <summary>
        /// The limits between the six colour bands of the displays whose arrows the outputs colour
        /// by value (the same limits as the outputs' colour codes), and the format of the limits.
        /// Descending bands are those where high values are good (speed efficiency).
        /// </summary>
        private static readonly Dictionary<enumSIResourcesMovementDisplays, (float[] Limits, bool Descending, string Format)> Bands =
            new Dictionary<enumSIResourcesMovementDisplays, (float[], bool, string)>
            {
                [enumSIResourcesMovementDisplays.ControlDelay] = (new[] { 10f, 20f, 35f, 55f, 80f }, false, "F0"),
                [enumSIResourcesMovementDisplays.AverageDelay] = (new[] { 10f, 20f, 35f, 55f, 80f }, false, "F0"),
                [enumSIResourcesMovementDisplays.DegreeOfSaturation] = (new[] { 0.6f, 0.7f, 0.8f, 0.9f, 1.0f }, false, "F2"),
                [enumSIResourcesMovementDisplays.ProportionQueued] = (new[] { 0.2f, 0.4f, 0.6f, 0.8f, 1.0f }, false, "F1"),
                [enumSIResourcesMovementDisplays.StopRate] = (new[] { 0.2f, 0.4f, 0.6f, 0.8f, 1.0f }, false, "F1"),
                [enumSIResourcesMovementDisplays.QueueStorageRatio] = (new[] { 0.5f, 0.7f, 0.85f, 1.0f, 1.2f }, false, "F2"),
                [enumSIResourcesMovementDisplays.QueueStorageRatioPercentile] = (new[] { 0.5f, 0.7f, 0.85f, 1.0f, 1.2f }, false, "F2"),
                [enumSIResourcesMovementDisplays.TravelSpeed] = (new[] { 0.9f, 0.8f, 0.7f, 0.6f, 0.5f }, true, "F1"),
            };

        /// <summary>
        /// The string resource of the measure each colour-coded display colours its arrows by.
        /// </summary>
        private static readonly Dictionary<enumSIResourcesMovementDisplays, string> ColourMeasureKeys =
            new Dictionary<enumSIResourcesMovementDisplays, string>
            {
                [enumSIResourcesMovementDisplays.ControlDelay] = "movementDisplayControlDelay",
                [enumSIResourcesMovementDisplays.AverageDelay] = "movementDisplayControlDelay",
                [enumSIResourcesMovementDisplays.DegreeOfSaturation] = "movementDisplayDegreeOfSaturation",
                [enumSIResourcesMovementDisplays.ProportionQueued] = "movementDisplayProportionQueued",
                [enumSIResourcesMovementDisplays.StopRate] = "movementDisplayStopRate",
                [enumSIResourcesMovementDisplays.QueueStorageRatio] = "movementDisplayQueueStorageRatio",
                [enumSIResourcesMovementDisplays.QueueStorageRatioPercentile] = "movementDisplayQueueStorageRatioPercent",
                [enumSIResourcesMovementDisplays.TravelSpeed] = "movementDisplayTravelSpeed",
            };

        private static readonly HashSet<enumSIResourcesMovementDisplays> DelayDisplays = new HashSet<enumSIResourcesMovementDisplays>
        {
            enumSIResourcesMovementDisplays.ControlDelay, enumSIResourcesMovementDisplays.AverageDelay, enumSIResourcesMovementDisplays.LevelOfService,
        };

        private static readonly HashSet<enumSIResourcesMovementDisplays> QueueDisplays = new HashSet<enumSIResourcesMovementDisplays>
        {
            enumSIResourcesMovementDisplays.Queue, enumSIResourcesMovementDisplays.QueueDistance, enumSIResourcesMovementDisplays.QueueStorageRatio,
            enumSIResourcesMovementDisplays.QueuePercentile, enumSIResourcesMovementDisplays.QueueDistancePercentile, enumSIResourcesMovementDisplays.QueueStorageRatioPercentile,
        };

        /// <summary>
        /// The displays that also show the pedestrian movements' values.
        /// </summary>
        private static readonly HashSet<enumSIResourcesMovementDisplays> PedestrianDisplays = new HashSet<enumSIResourcesMovementDisplays>
        {
            enumSIResourcesMovementDisplays.ControlDelay, enumSIResourcesMovementDisplays.AverageDelay, enumSIResourcesMovementDisplays.LevelOfService,
            enumSIResourcesMovementDisplays.Queue, enumSIResourcesMovementDisplays.QueueDistance, enumSIResourcesMovementDisplays.QueuePercentile,
            enumSIResourcesMovementDisplays.QueueDistancePercentile, enumSIResourcesMovementDisplays.ProportionQueued, enumSIResourcesMovementDisplays.StopRate,
            enumSIResourcesMovementDisplays.TravelSpeed, enumSIResourcesMovementDisplays.TravelTime,
        };

        private static string Text(string key) => SIResourceManager.GetStringResource(key) ?? string.Empty;

        private static string Lines(params string[] lines) => string.Join(Environment.NewLine, lines.Where(l => !string.IsNullOrEmpty(l)));

        private static bool IsStopControlled(Site site) =>
            site.Sitetype == enumSIIntersectionTypes.TwoWaySTOP || site.Sitetype == enumSIIntersectionTypes.AllWaySTOP;

        /// <summary>
        /// True when the display colours its arrows by rating (level of service or value bands).
        /// </summary>
        public static bool GetShowFootnotes(enumSIResourcesMovementDisplays display)
        {
            return display == enumSIResourcesMovementDisplays.LevelOfService || Bands.ContainsKey(display);
        }

        /// <summary>
        /// As GetShowFootnotes, except that stop-controlled sites have no level of service legend
        /// (their level of service is not applicable).
        /// </summary>
        public static bool GetShowLegend(Site site, enumSIResourcesMovementDisplays display)
        {
            if (display == enumSIResourcesMovementDisplays.LevelOfService && IsStopControlled(site))
                return false;
            return GetShowFootnotes(display);
        }

        public static bool GetShowLegend(NetworkSite networkSite, enumSIResourcesMovementDisplays display)
        {
            return GetShowLegend(networkSite.Site, display);
        }

        public static bool GetDisplayHasPeds(enumSIResourcesMovementDisplays display)
        {
            return PedestrianDisplays.Contains(display);
        }

        /// <summary>
        /// The legend text of a rating of the display: the level of service letter, or the range
        /// of values of the colour band (e.g. "0.60 - 0.70"); NA for the not-applicable ratings
        /// and empty for a display without ratings.
        /// </summary>
        public static string GetMovementDisplayLegendRatingText(enumSIResourcesMovementDisplays display, enumSIMovementDisplayRatings rating)
        {
            if (rating == enumSIMovementDisplayRatings.NA || rating == enumSIMovementDisplayRatings.NA_N9)
                return Text("enumLOS_0");

            int band = rating switch
            {
                enumSIMovementDisplayRatings.Excellent or enumSIMovementDisplayRatings.ExcellentLOS_1_0_HCM => 0,
                enumSIMovementDisplayRatings.VeryGood or enumSIMovementDisplayRatings.VeryGoodLOS_10_0_HCM => 1,
                enumSIMovementDisplayRatings.Good or enumSIMovementDisplayRatings.GoodLOS_20_0_HCM => 2,
                enumSIMovementDisplayRatings.Fair or enumSIMovementDisplayRatings.FairLOS_35_0_HCM => 3,
                enumSIMovementDisplayRatings.Poor or enumSIMovementDisplayRatings.PoorLOS_55_0_HCM => 4,
                enumSIMovementDisplayRatings.VeryPoor or enumSIMovementDisplayRatings.VeryPoorLOS_80_0_HCM => 5,
                _ => -1,
            };
            if (band < 0)
                return string.Empty;

            if (display == enumSIResourcesMovementDisplays.LevelOfService)
                return Text("enumLOS_" + (band + 1));

            if (!Bands.TryGetValue(display, out var bands))
                return string.Empty;

            string Limit(int i) => bands.Limits[i].ToString(bands.Format);
            int last = bands.Limits.Length;
            if (band == 0)
                return (bands.Descending ? ">= " : "< ") + Limit(0);
            if (band == last)
                return (bands.Descending ? "< " : ">= ") + Limit(last - 1);
            return bands.Descending
                ? Limit(band) + " - " + Limit(band - 1)
                : Limit(band - 1) + " - " + Limit(band);
        }

        /// <summary>
        /// The legend text of a lane blockage capacity reduction class (percent of capacity lost).
        /// </summary>
        public static string GetLaneBlockageCapacityReductionDisplayLegendRatingText(enumSIResourcesMovementDisplays display, enumSILaneBlockageCapacityReductionDisplayRatings rating)
        {
            return rating switch
            {
                enumSILaneBlockageCapacityReductionDisplayRatings.None or enumSILaneBlockageCapacityReductionDisplayRatings.NoReduction
                    or enumSILaneBlockageCapacityReductionDisplayRatings.PC0 or enumSILaneBlockageCapacityReductionDisplayRatings.None_Full => "0%",
                enumSILaneBlockageCapacityReductionDisplayRatings.Low or enumSILaneBlockageCapacityReductionDisplayRatings.LowerThan12_5 => "< 12.5%",
                enumSILaneBlockageCapacityReductionDisplayRatings.High or enumSILaneBlockageCapacityReductionDisplayRatings.Between12_5And24_5 => "12.5% - 24.5%",
                enumSILaneBlockageCapacityReductionDisplayRatings.VeryHigh or enumSILaneBlockageCapacityReductionDisplayRatings.AtOrAbove24_5 => ">= 24.5%",
                _ => string.Empty,
            };
        }

        /// <summary>
        /// The measure the display colours its arrows by: for the level of service display the
        /// delay or the degree of saturation, whichever the level of service method rates by.
        /// </summary>
        public static string GetMovementDisplayArrowColorDescription(bool isLOSMethodDelayBased, enumSIResourcesMovementDisplays display)
        {
            if (display == enumSIResourcesMovementDisplays.LevelOfService)
                return Text(isLOSMethodDelayBased ? "movementDisplayControlDelay" : "movementDisplayDegreeOfSaturation");
            return ColourMeasureKeys.TryGetValue(display, out string key) ? Text(key) : string.Empty;
        }

        public static string GetMovementDisplayArrowColorDescription(NetworkSite networkSite, enumSIResourcesMovementDisplays display)
        {
            return GetMovementDisplayArrowColorDescription(networkSite.isLOSMethodDelayBased, display);
        }

        public static string GetMovementDisplayArrowColorDescription(Site site, enumSIResourcesMovementDisplays display)
        {
            return GetMovementDisplayArrowColorDescription(site.ModelSetting.isLOSMethodDelayBased, display);
        }

        public static string GetLegendNADescription()
        {
            return Text("enumLOS_MovDisplayLegend_0");
        }

        /// <summary>
        /// The subtitle of a network display: the level of service method the ratings come from.
        /// </summary>
        public static string GetMovementDisplayFormattedSubtitle(Network network, Res_movementdisplay movementDisplay)
        {
            if (movementDisplay.Movementdisplay_id != (int)enumSIResourcesMovementDisplays.LevelOfService)
                return string.Empty;
            return Text("enumSILOSMethods_" + network.Site_los_method);
        }

        /// <summary>
        /// The title of a route display: the display's name for lanes, for approaches (summary
        /// option 2) or for movements.
        /// </summary>
        public static string GetRouteDisplayTitle(int routeSummaryOption, Res_movementdisplay movementDisplay, bool isLaneDisplay)
        {
            if (isLaneDisplay)
                return movementDisplay.Name_Lane;
            return routeSummaryOption == 2 ? movementDisplay.Name_Approach : movementDisplay.Name;
        }

        /// <summary>
        /// The subtitle of a route display: what the route summary shows (1 movements, 2 approaches
        /// and lanes, 3 sites), then the network display's subtitle.
        /// </summary>
        public static string GetRouteDisplayFormattedSubtitle(int routeSummaryOption, Network network, Res_movementdisplay movementDisplay)
        {
            string summary = routeSummaryOption switch
            {
                1 => Text("routedisplay_subtitle2_movements"),
                2 => Text("routedisplay_subtitle2_approaches"),
                3 => Text("routedisplay_subtitle2_sites"),
                _ => null,
            };
            return Lines(summary, GetMovementDisplayFormattedSubtitle(network, movementDisplay));
        }

        /// <summary>
        /// The level of service notes of a display: the method, whether it rates by average or
        /// worst movement, that stop-controlled sites have none, and the LOS F note of methods 2
        /// and 6 (as the summary tables give them).
        /// </summary>
        public static string GetNetworkMovementDisplayLOSComments(int losMethod, bool isLOSMethodDelayBased, enumSIResourcesMovementDisplays display, bool hasSignControlledSite)
        {
            if (display != enumSIResourcesMovementDisplays.LevelOfService)
                return string.Empty;
            return Lines(
                Text("enumSILOSMethods_" + losMethod),
                Text(isLOSMethodDelayBased ? "reportLOSMethodDescrip_Avg" : "reportLOSMethodDescrip_Worst"),
                hasSignControlledSite ? Text("reportTWSCLOSNA") : null,
                losMethod == 2 || losMethod == 6 ? Text("reportMovementSummaryLOSFMessage") : null);
        }

        /// <summary>
        /// The definition note of a measure the network display shows, from the string resource
        /// "movementDisplayDefinition_" + name.
        /// </summary>
        private static string Definition(string name) => Text("movementDisplayDefinition_" + name);

        public static string GetNetworkMovementDisplayTotalIntersectionDelayCostDefinition(int losMethod, bool isLOSMethodDelayBased, FrameworkElement networkDisplay, enumSIResourcesMovementDisplays display)
        {
            return Definition("TotalIntersectionDelayCost");
        }

        public static string GetNetworkMovementDisplayDegreeOfSaturationDefinition(int losMethod, bool isLOSMethodDelayBased, FrameworkElement networkDisplay, enumSIResourcesMovementDisplays display)
        {
            return Definition("DegreeOfSaturation");
        }

        public static string GetNetworkMovementDisplayAverageDelayDefinition(int losMethod, bool isLOSMethodDelayBased, FrameworkElement networkDisplay, enumSIResourcesMovementDisplays display)
        {
            return Definition("AverageDelay");
        }

        public static string GetNetworkMovementDisplayLevelOfServiceAverageDelayDefinition(int losMethod, bool isLOSMethodDelayBased, FrameworkElement networkDisplay, enumSIResourcesMovementDisplays display)
        {
            // The level of service rates by delay or by degree of saturation, as the method gives.
            return Lines(Definition(nameof(enumSIResourcesMovementDisplays.LevelOfServiceAverageDelay)),
                Text("enumSILOSMethods_" + losMethod),
                Text(isLOSMethodDelayBased ? "reportLOSMethodDescrip_Avg" : "reportLOSMethodDescrip_Worst"));
        }

        public static string GetNetworkMovementDisplayQueue95Definition(int losMethod, bool isLOSMethodDelayBased, FrameworkElement networkDisplay, enumSIResourcesMovementDisplays display)
        {
            return Definition("Queue95");
        }

        public static string GetNetworkMovementDisplaySafetyDefinition(int losMethod, bool isLOSMethodDelayBased, FrameworkElement networkDisplay, enumSIResourcesMovementDisplays display)
        {
            return Definition("Safety");
        }

        public static string GetNetworkMovementDisplayProbabilityOfTheQueueBlockingDefinition(int losMethod, bool isLOSMethodDelayBased, FrameworkElement networkDisplay, enumSIResourcesMovementDisplays display)
        {
            return Definition("ProbabilityOfTheQueueBlocking");
        }

        public static string GetNetworkMovementDisplayEstimatedAverageUpstreamSpeedDefinition(int losMethod, bool isLOSMethodDelayBased, FrameworkElement networkDisplay, enumSIResourcesMovementDisplays display)
        {
            return Definition("EstimatedAverageUpstreamSpeed");
        }

        public static string GetNetworkMovementDisplayEstimatedExpectedScopeForCrashesDefinition(int losMethod, bool isLOSMethodDelayBased, FrameworkElement networkDisplay, enumSIResourcesMovementDisplays display)
        {
            return Definition("EstimatedExpectedScopeForCrashes");
        }

        public static string GetNetworkMovementDisplayMovementDefinition(int losMethod, bool isLOSMethodDelayBased, FrameworkElement networkDisplay, enumSIResourcesMovementDisplays display)
        {
            return Definition("Movement");
        }

        public static string GetNetworkMovementDisplaySpeedAccelerationDecelerationDefinition(int losMethod, bool isLOSMethodDelayBased, FrameworkElement networkDisplay, enumSIResourcesMovementDisplays display)
        {
            return Definition("SpeedAccelerationDeceleration");
        }

        public static string GetNetworkMovementDisplayKerbTubesDefinition(int losMethod, bool isLOSMethodDelayBased, FrameworkElement networkDisplay, enumSIResourcesMovementDisplays display)
        {
            return Definition("KerbTubes");
        }

        /// <summary>
        /// The legend note on how the arrows of the movements are labelled.
        /// </summary>
        public static string GetLegendMovementDescription()
        {
            return Text("movementDisplayLegendMovementDescription");
        }

        /// <summary>
        /// The legend note on the red and grey circles of the sites.
        /// </summary>
        public static string GetLegendRedGrayDualCircle()
        {
            return Text("movementDisplayLegendRedGrayDualCircle");
        }

        public static string GetMovementDisplayLOSComments(Site site, enumSIResourcesMovementDisplays display)
        {
            return GetNetworkMovementDisplayLOSComments(site.ModelSetting.Los_method, site.ModelSetting.isLOSMethodDelayBased, display, IsStopControlled(site));
        }

        public static string GetMovementDisplayLOSComments(NetworkSite networkSite, enumSIResourcesMovementDisplays display)
        {
            return GetNetworkMovementDisplayLOSComments(networkSite.Network.Site_los_method, networkSite.Network.isLOSMethodDelayBased, display, IsStopControlled(networkSite.Site));
        }

        /// <summary>
        /// The pedestrian level of service note, for sites whose pedestrians the display shows.
        /// </summary>
        public static string GetMovementDisplayLegendCommentPeds(Site site, enumSIResourcesMovementDisplays display)
        {
            if (display != enumSIResourcesMovementDisplays.LevelOfService || !site.HasRunningMovementPeds)
                return string.Empty;
            return Text("reportLOSMethodDescrip_Ped");
        }

        public static string GetMovementDisplayHCMDelayFormulaUsed(Network network, enumSIResourcesMovementDisplays display)
        {
            return DelayDisplays.Contains(display) && network.Is_hcm_delay_formula_applied ? Text("reportDelayFormulaHCM") : string.Empty;
        }

        public static string GetMovementDisplayHCMDelayFormulaUsed(NetworkSite networkSite, enumSIResourcesMovementDisplays display)
        {
            return GetMovementDisplayHCMDelayFormulaUsed(networkSite.Network, display);
        }

        public static string GetMovementDisplayHCMDelayFormulaUsed(Site site, enumSIResourcesMovementDisplays display)
        {
            return DelayDisplays.Contains(display) && site.SiteModelParameter.Is_hcm_delay_formula_applied ? Text("reportDelayFormulaHCM") : string.Empty;
        }

        public static string GetMovementDisplayHCMQueueFormulaUsed(Network network, enumSIResourcesMovementDisplays display)
        {
            return QueueDisplays.Contains(display) && network.Is_hcm_queue_formula_applied ? Text("reportQueueFormulaHCM") : string.Empty;
        }

        /// <summary>
        /// The HCM queue formula applies to signalised sites only.
        /// </summary>
        public static string GetMovementDisplayHCMQueueFormulaUsed(Site site, enumSIResourcesMovementDisplays display)
        {
            return QueueDisplays.Contains(display) && site.IsSignals && site.SiteModelParameter.Is_hcm_queue_formula_applied ? Text("reportQueueFormulaHCM") : string.Empty;
        }

        /// <summary>
        /// The delay formula of a delay display when it is not the standard one (HCM formula or
        /// geometric delay left out); the standard formula too when includeStandard is set.
        /// </summary>
        public static string GetMovementDisplayDelayModelMessage(Network network, bool includeStandard, enumSIResourcesMovementDisplays display)
        {
            if (!DelayDisplays.Contains(display))
                return string.Empty;
            if (network.Is_hcm_delay_formula_applied)
                return Text("reportDelayFormulaHCM");
            if (network.Is_geometric_delay_excluded)
                return Text("reportDelayFormulaMIMEVIA1");
            return includeStandard ? Text("reportDelayFormulaMIMEVIA2") : string.Empty;
        }

        /// <summary>
        /// Fills the signal coordination reference table (the control codes of the coordination
        /// display and their meaning). Without a table, one is put into the document's
        /// SignalCoordinationReference section, or at its end.
        /// </summary>
        public static void CreateSignalCoordRefTable(FlowDocument document, Table table = null)
        {
            if (table == null)
            {
                table = new Table();
                if (document.FindName("SignalCoordinationReference") is Section section)
                {
                    section.Blocks.Clear();
                    section.Blocks.Add(table);
                }
                else
                {
                    document.Blocks.Add(table);
                }
            }

            table.Columns.Clear();
            table.Columns.Add(new TableColumn { Width = new GridLength(40) });
            table.Columns.Add(new TableColumn { Width = GridLength.Auto });
            table.RowGroups.Clear();
            var rows = new TableRowGroup();
            foreach (string code in new[] { "EQ", "VA", "NA" })
            {
                var row = new TableRow();
                row.Cells.Add(new TableCell(new Paragraph(new Run(code))));
                row.Cells.Add(new TableCell(new Paragraph(new Run(Text("reportSignalCoordinationControl_" + code)))));
                rows.Rows.Add(row);
            }
            table.RowGroups.Add(rows);
        }
    }
}
