/*
 * Builds the content of a network-site movement display fragment. It draws a SiteDisplay diagram
 * for the current site and display type, fills a results table, and decides which note, legend and
 * footnote sections appear. Data flows from NetworkSite (its Site and SiteOutputset) and
 * MovementDisplayInfo into the diagram, then into tableLOS through ReportCommon, then into two
 * sorted footnote dictionaries that are rendered near the end. Footnote and legend visibility come
 * from the user's template fragment when there is one, otherwise from the standard report
 * settings. The local ShowSection function adds sections to or removes them from the FlowDocument
 * holding sectionDisplay, and the calls run in document order so each shown section can be placed
 * after whichever earlier section is already present.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Controls;

using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Reports;
using AlroVex.SI.UI.UserSettings;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.Resources;


namespace AlroVex.SI.UI.ReportFragments.NetworkSiteReportFragments
{
    public partial class NetworkSiteMovementDisplayFlowDoc : BaseNetworkSiteOutputFlowDocument
    {
        /// <summary>
        /// Create the movement display object and provide a copy of it in the report
        /// </summary>
        protected override void CreateDocumentContent()
        {
            // Both inputs come from NetworkSite, while MovementDisplayInfo chooses which display
            // type is drawn and tabulated.
            Site site = NetworkSite.Site;
            Outputset outputset = NetworkSite.SiteOutputset;

            // If any of the three is null the method returns before touching the document, so the
            // paragraph, tables and sections keep whatever they already held.
            if (site is null || outputset is null || MovementDisplayInfo is null)
            {
                return;
            }

            // Holds notes for the results table, keyed by footnote number, and SortedDictionary
            // keeps them in key order when rendered; here only key "11" is added, by the switch
            // below.
            SortedDictionary<string, string> footnote = new SortedDictionary<string, string>();
            // Holds notes for the Notes section under the diagram; only the signal coordination
            // scan below adds to it, under key "1".
            SortedDictionary<string, string> displayFootnote = new SortedDictionary<string, string>();

            // Create an instance of the diagram/movement display
            movDisplay = new SiteDisplay()
            {
                Site = NetworkSite.Site,
                NetworkSite = NetworkSite,
                MovementDisplayInfo = MovementDisplayInfo,
                LegTemplate = (DataTemplate)base.TryFindResource(
                    site.HasRunningMovementPeds && MovementDisplayHelper.GetDisplayHasPeds((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id) ? "NetworkSiteMovementDisplayLegTemplateWithPeds" : "NetworkSiteMovementDisplayLegTemplate"),
                SiteCentreTemplate = (DataTemplate)base.FindResource("NetworkSiteMovementDisplayCentreTemplate"),
                ShowIntersectionId = !site.HasRunningPedDiagonal,
                ShowSiteTypeIcon = !site.HasRunningPedDiagonal,
                MCClass = MCClass
            };

            // The SiteDisplay above uses the leg template with pedestrians only when the site runs
            // pedestrian movements and the display type supports them. It hides the intersection
            // id and site type icon when a diagonal pedestrian crossing runs. Its centre template
            // uses FindResource, which throws on a missing key, unlike TryFindResource. The
            // Viewbox scales the diagram uniformly so it fits within 810 by 540.
            Viewbox movDisplayViewbox = new()
            {
                MaxWidth = 810,
                MaxHeight = 540,
                Child = movDisplay
            };

            // Clearing first leaves the paragraph holding only the display created here.
            paragDisplay.Inlines.Clear();
            // The preferred copy limits match the Viewbox limits of 810 by 540.
            BitmappableInlineUIContainer movDisc = new BitmappableInlineUIContainer(movDisplayViewbox)
            {
                PreferredCopyMaxWidth = 810,
                PreferredCopyMaxHeight = 540
            };

            paragDisplay.Inlines.Add(movDisc);
            // Called once the container is in the paragraph; movDisplay.HasNAMovClass is read
            // further down, after this call.
            movDisplay.DisplayMC(this);

            // Site may be part of a closed loop system
            bool isInterconnectedSite = NetworkSite.Network.NetworkSites.Any(ns => ns.NetworkCCG_id != null && ns.NetworkCCG_id == NetworkSite.NetworkCCG_id);

            // Fragment the fragment
            bool defaultFootnotesVisibility = UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 105).StandardReportFragmentSettings.FirstOrDefault().FootnotesVisible;
            // The default comes from the first fragment setting of standard report 105; a user
            // template fragment, when present, replaces it with its own FootnotesVisible value.
            bool footnotesVisibility = UserRepTemplateReportFragment is not null
                ? UserRepTemplateReportFragment.FootnotesVisible.Value
                : defaultFootnotesVisibility;

            // Same settings lookup as for footnotes, read again for the legend flag.
            bool defaultLegendsVisibility = UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 105).StandardReportFragmentSettings.FirstOrDefault().LegendVisible;
            // A template fragment overrides the legend default in the same way. legendsVisibility
            // gates the signal coordination table and the legend section, while
            // footnotesVisibility gates the note and footnote sections.
            bool legendsVisibility = UserRepTemplateReportFragment is not null
                ? UserRepTemplateReportFragment.LegendVisible.Value
                : defaultLegendsVisibility;

            // Closed loop information
            if (isInterconnectedSite && footnotesVisibility)
            {
                // isInterconnectedSite is true when some network site carries the same non-null
                // CCG id as this one, and a null id on this site never matches. The note is
                // inserted after sectionMCInfo.
                ShowSection(sectionCCGInfo, true, "sectionMCInfo");
                // TryFindResource returns null for a missing key, and the as cast also gives null
                // for a non-string resource, so a missing text yields null rather than an
                // exception.
                CCGMessage.Text = base.TryFindResource("noteSitesInCCGDisplayed") as string;
            }
            else
            {
                // Hiding removes the section from the document, and ShowSection does nothing if it
                // is already absent.
                ShowSection(sectionCCGInfo, false);
            }

            // Movement classes not applicable to the movement display
            if (movDisplay.HasNAMovClass && footnotesVisibility)
            {
                // Placed after sectionCCGInfo when that note was just shown. Otherwise it goes
                // after sectionMCInfo, the last name, which is used without checking that it is
                // present.
                ShowSection(sectionNAMCInfo, true, "sectionCCGInfo", "sectionMCInfo");
                if (!isInterconnectedSite)
                {
                    // With the CCG note absent this note is inserted right after sectionMCInfo,
                    // and only then gets a top margin of 5; the margin is not reset in the other
                    // branch.
                    sectionNAMCInfo.Margin = new Thickness(0, 5, 0, 0);
                }
                movementClassMessage.Text = base.TryFindResource("noteMCClassMidblockFlows") as string;
            }
            else
            {
                ShowSection(sectionNAMCInfo, false);
            }

            // Cast once from the numeric id and reused by every display-type check below.
            enumSIResourcesMovementDisplays movementDisplayTypeEnum = (enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id;

            // Short lane note for queue storage ratio displays
            if (footnotesVisibility
                && (movementDisplayTypeEnum == enumSIResourcesMovementDisplays.movement_display_9_QueueStorageRatio
                    || movementDisplayTypeEnum == enumSIResourcesMovementDisplays.movement_display_26_QueueStorageRatioPercentile))
            {
                // Anchored after the first present of the NAMC note, the CCG note or MC info, in
                // that order of preference.
                ShowSection(sectionShortLane, true, "sectionNAMCInfo", "sectionCCGInfo", "sectionMCInfo");
                if (!isInterconnectedSite && !movDisplay.HasNAMovClass)
                {
                    // The margin is applied only when neither earlier note is present, the same
                    // spacing rule as for the NAMC note.
                    sectionShortLane.Margin = new Thickness(0, 5, 0, 0);
                }

                // The wording follows the network-wide setting for whether short lanes count
                // towards the approach queue storage ratio.
                if (Network.IsShortlaneQueueStorageRatioIncl)
                {
                    runShortLaneIncludedInDeterminingApproachQueueStorageRatioNote.Text = base.TryFindResource("movementDisplayNote_ShortLaneIncludedInDeterminingApproachQueueStorageRatio") as string;
                }
                else
                {
                    runShortLaneIncludedInDeterminingApproachQueueStorageRatioNote.Text = base.TryFindResource("movementDisplayNote_ShortLaneNotIncludedInDeterminingApproachQueueStorageRatio") as string;
                }
            }
            else
            {
                ShowSection(sectionShortLane, false);
            }

            // The results table section is shown for every display type that gets this far, after
            // the first present of the short lane note, the NAMC note or MC info. The CCG note is
            // not among its anchors, so when only that note is present the table is inserted
            // directly after sectionMCInfo, ahead of it.
            ShowSection(sectionLOS, true, "sectionShortLane", "sectionNAMCInfo", "sectionMCInfo");

            // Movement display
            switch (movementDisplayTypeEnum)
            {
                // Each case fills the results table through ReportCommon.PopulateApproachIntTable
                // with an outputset column name, a header text from the application resources and
                // a .NET numeric format ("F0" gives no decimals, "F1" one, "F2" two, "F3" three).
                // Each adds footnote "11" when that call returns true. Control delay is the only
                // case that also fills a level of service row, and both of its calls add the same
                // key.
                case enumSIResourcesMovementDisplays.movement_display_1_ControlDelay:
                    {
                        // Looked up by name at run time; the as cast gives null when the named
                        // element is missing or is not a Table.
                        Table table = base.FindName("tableLOS") as Table;
                        if (ReportCommon.PopulateApproachIntTable(table, outputset, "Delay_control_average",
                            System.Windows.Application.Current.TryFindResource("movementDisplayControlDelay") as string, "F1", MCClass, NetworkSite))
                        {
                            addFootnote(footnote, "11");
                        }

                        // && short-circuits, so the LOS row is not populated at all unless the
                        // network's LOS method is delay-based.
                        if (Network.isLOSMethodDelayBased && ReportCommon.PopulateLOSRow(table, outputset, MCClass, NetworkSite))
                        {
                            addFootnote(footnote, "11");
                        }
                    }
                    break;

                case enumSIResourcesMovementDisplays.movement_display_3_LevelOfService:
                    // Unlike the other cases, this passes null as the number format and uses the
                    // tableLOS field directly instead of a name lookup.
                    if (ReportCommon.PopulateApproachIntTable(tableLOS, outputset, "Level_of_service",
                        System.Windows.Application.Current.TryFindResource("movementDisplayLOSShort") as string, null, MCClass, NetworkSite))
                    {
                        addFootnote(footnote, "11");
                    }
                    break;

                case enumSIResourcesMovementDisplays.movement_display_4_DegreeOfSaturation:
                    if (ReportCommon.PopulateApproachIntTable(base.FindName("tableLOS") as Table, outputset, "Deg_satn",
                        System.Windows.Application.Current.TryFindResource("movementDisplayDegreeOfSaturation") as string, "F2", MCClass, NetworkSite))
                    {
                        addFootnote(footnote, "11");
                    }
                    break;

                case enumSIResourcesMovementDisplays.movement_display_7_Queue:
                    if (ReportCommon.PopulateApproachIntTable(base.FindName("tableLOS") as Table, outputset, "Queue_maxback_mean",
                        System.Windows.Application.Current.TryFindResource("movementDisplayQueue") as string, "F1", MCClass, NetworkSite))
                    {
                        addFootnote(footnote, "11");
                    }
                    break;

                case enumSIResourcesMovementDisplays.movement_display_8_QueueDistance:
                    if (ReportCommon.PopulateApproachIntTable(base.FindName("tableLOS") as Table, outputset, "Queue_dist_maxback_mean",
                        System.Windows.Application.Current.TryFindResource("movementDisplayQueueDistance") as string, "F0", MCClass, NetworkSite))
                    {
                        addFootnote(footnote, "11");
                    }
                    break;

                case enumSIResourcesMovementDisplays.movement_display_9_QueueStorageRatio:
                    if (ReportCommon.PopulateApproachIntTable(base.FindName("tableLOS") as Table, outputset, "Queue_storage_ratio_avg",
                        System.Windows.Application.Current.TryFindResource("movementDisplayQueueStorageRatio") as string, "F2", MCClass, NetworkSite))
                    {
                        addFootnote(footnote, "11");
                    }
                    break;

                case enumSIResourcesMovementDisplays.movement_display_10_ProportionQueued:
                    if (ReportCommon.PopulateApproachIntTable(base.FindName("tableLOS") as Table, outputset, "Proportion_queued",
                        System.Windows.Application.Current.TryFindResource("movementDisplayProportionQueued") as string, "F2", MCClass, NetworkSite))
                    {
                        addFootnote(footnote, "11");
                    }
                    break;

                case enumSIResourcesMovementDisplays.movement_display_11_StopRate:
                    if (ReportCommon.PopulateApproachIntTable(base.FindName("tableLOS") as Table, outputset, "Stop_rate",
                        System.Windows.Application.Current.TryFindResource("movementDisplayStopRate") as string, "F2", MCClass, NetworkSite))
                    {
                        addFootnote(footnote, "11");
                    }
                    break;

                case enumSIResourcesMovementDisplays.movement_display_12_TotalStops:
                    if (ReportCommon.PopulateApproachIntTable(base.FindName("tableLOS") as Table, outputset, "Stops_total",
                        System.Windows.Application.Current.TryFindResource("movementDisplayTotalStops") as string, "F1", MCClass, NetworkSite))
                    {
                        addFootnote(footnote, "11");
                    }
                    break;

                case enumSIResourcesMovementDisplays.movement_display_13_TravelSpeed:
                    if (ReportCommon.PopulateApproachIntTable(base.FindName("tableLOS") as Table, outputset, "Travel_speed",
                        System.Windows.Application.Current.TryFindResource("movementDisplayTravelSpeed") as string, "F1", MCClass, NetworkSite))
                    {
                        addFootnote(footnote, "11");
                    }
                    break;

                case enumSIResourcesMovementDisplays.movement_display_16_TravelTime:
                    if (ReportCommon.PopulateApproachIntTable(base.FindName("tableLOS") as Table, outputset, "Travel_time_total",
                        System.Windows.Application.Current.TryFindResource("movementDisplayTravelTime") as string, "F1", MCClass, NetworkSite))
                    {
                        addFootnote(footnote, "11");
                    }
                    break;

                case enumSIResourcesMovementDisplays.movement_display_17_OperatingCost:
                    if (ReportCommon.PopulateApproachIntTable(base.FindName("tableLOS") as Table, outputset, "Operating_cost_total",
                        System.Windows.Application.Current.TryFindResource("movementDisplayOperatingCost") as string, "F1", MCClass, NetworkSite))
                    {
                        addFootnote(footnote, "11");
                    }
                    break;

                case enumSIResourcesMovementDisplays.movement_display_18_FuelConsumption:
                    if (ReportCommon.PopulateApproachIntTable(base.FindName("tableLOS") as Table, outputset, "Fuel_consumption_total",
                        System.Windows.Application.Current.TryFindResource("movementDisplayFuelConsumption") as string, "F1", MCClass, NetworkSite))
                    {
                        addFootnote(footnote, "11");
                    }
                    break;

                case enumSIResourcesMovementDisplays.movement_display_19_CarbonDioxide:
                    if (ReportCommon.PopulateApproachIntTable(base.FindName("tableLOS") as Table, outputset, "Carbon_dioxide_total",
                        System.Windows.Application.Current.TryFindResource("movementDisplayCarbonDioxide") as string, "F1", MCClass, NetworkSite))
                    {
                        addFootnote(footnote, "11");
                    }
                    break;

                case enumSIResourcesMovementDisplays.movement_display_20_CarbonMonoxide:
                    if (ReportCommon.PopulateApproachIntTable(base.FindName("tableLOS") as Table, outputset, "Carbon_monoxide_total",
                        System.Windows.Application.Current.TryFindResource("movementDisplayCarbonMonoxide") as string, "F1", MCClass, NetworkSite))
                    {
                        addFootnote(footnote, "11");
                    }
                    break;

                case enumSIResourcesMovementDisplays.movement_display_21_Hydrocarbons:
                    if (ReportCommon.PopulateApproachIntTable(base.FindName("tableLOS") as Table, outputset, "Hydrocarbons_total",
                        System.Windows.Application.Current.TryFindResource("movementDisplayHydrocarbons") as string, "F3", MCClass, NetworkSite))
                    {
                        addFootnote(footnote, "11");
                    }
                    break;

                case enumSIResourcesMovementDisplays.movement_display_22_NitrogenOxides:
                    if (ReportCommon.PopulateApproachIntTable(base.FindName("tableLOS") as Table, outputset, "Nox_total",
                        System.Windows.Application.Current.TryFindResource("movementDisplayNitrogenOxides") as string, "F3", MCClass, NetworkSite))
                    {
                        addFootnote(footnote, "11");
                    }
                    break;

                case enumSIResourcesMovementDisplays.movement_display_24_QueuePercentile:
                    if (ReportCommon.PopulateApproachIntTable(base.FindName("tableLOS") as Table, outputset, "Queue_maxback_percentile",
                        System.Windows.Application.Current.TryFindResource("movementDisplayQueuePercent") as string, "F1", MCClass, NetworkSite))
                    {
                        addFootnote(footnote, "11");
                    }
                    break;

                case enumSIResourcesMovementDisplays.movement_display_25_QueueDistancePercentile:
                    // Shares its header resource with display 24, while display 26 has its own
                    // percentile header.
                    if (ReportCommon.PopulateApproachIntTable(base.FindName("tableLOS") as Table, outputset, "Queue_dist_maxback_percentile",
                        System.Windows.Application.Current.TryFindResource("movementDisplayQueuePercent") as string, "F0", MCClass, NetworkSite))
                    {
                        addFootnote(footnote, "11");
                    }
                    break;

                case enumSIResourcesMovementDisplays.movement_display_26_QueueStorageRatioPercentile:
                    if (ReportCommon.PopulateApproachIntTable(base.FindName("tableLOS") as Table, outputset, "Queue_storage_ratio_percentile",
                        System.Windows.Application.Current.TryFindResource("movementDisplayQueueStorageRatioPercent") as string, "F2", MCClass, NetworkSite))
                    {
                        addFootnote(footnote, "11");
                    }
                    break;

                // Display types not listed, such as average delay, lane blockage or signal
                // coordination, leave the table unfilled here; signal coordination builds its own
                // table below.
                default:
                    break;
            }

            // Signal coordination reference table
            if (legendsVisibility && movementDisplayTypeEnum == enumSIResourcesMovementDisplays.movement_display_32_SignalCoordination)
            {
                // Builds the coordination reference table into tableLOS. This runs only when
                // legends are visible, so with legends hidden display type 32 gets neither the
                // table nor the coordination note.
                MovementDisplayHelper.CreateSignalCoordRefTable(this, tableLOS);

                // Coordination is scanned only at signalised sites, across every movement class of
                // every vehicle OD movement.
                if (site.IsSignals)
                {
                    foreach (Movement_vehicle_od MVOD in site.Movement_vehicle_ods)
                    {
                        foreach (Movement_vehicle_od_mc MOVMC in MVOD.CurrentVersionMovementVehicleODMCs)
                        {
                            // Some approaches in fixed time or adaptive coordination
                            if ((MOVMC.Coordination_type == 2 || MOVMC.Coordination_type == 1) && !displayFootnote.ContainsKey("1"))
                            {
                                // Coordination types 1 and 2 both count. Key "1" is added at most
                                // once however many movement classes match, and the ContainsKey
                                // guard is needed because SortedDictionary.Add throws on a
                                // duplicate key.
                                displayFootnote.Add("1", base.FindResource("movementDisplayFootNote_SignalCoordination") as string);
                            }
                        }
                    }
                }
            }

            // Level of service footnote
            if (footnotesVisibility && movementDisplayTypeEnum == enumSIResourcesMovementDisplays.movement_display_3_LevelOfService)
            {
                // For the level of service display the section follows the first present of
                // sectionLOS, the short lane note, the NAMC note or MC info. The parameterless
                // PopulateFootnotes then fills its LOS footnotes.
                ShowSection(sectionLOSFootnote, true, "sectionLOS", "sectionShortLane", "sectionNAMCInfo", "sectionMCInfo");
                PopulateFootnotes();
            }
            else
            {
                ShowSection(sectionLOSFootnote, false);
            }

            if (footnotesVisibility)
            {
                // When footnotes are visible this shows the section for every display type, so the
                // hide in the previous else branch takes effect only when footnotes are off. If
                // the LOS branch already showed it, this call leaves it where it is.
                ShowSection(sectionLOSFootnote, true, "sectionLOS", "sectionShortLane", "sectionNAMCInfo", "sectionMCInfo");
                // Cleared before filling so the group holds only rows built from the footnote
                // dictionary above.
                tablerowgroupFootNote.Rows.Clear();
                PopulateFootnotes(tablerowgroupFootNote, footnote);
            }
            else
            {
                // Rows are still cleared with footnotes off, although the previous block has
                // already removed the section itself.
                tablerowgroupFootNote.Rows.Clear();
            }

            // Notes

            if (footnotesVisibility && displayFootnote.Count > 0)
            {
                // displayFootnote is non-empty only after the coordination scan found a
                // coordinated movement. So this section appears only for display type 32 with
                // legends and footnotes both visible, and it goes directly after sectionDisplay.
                ShowSection(sectionNormalFootnotes, true, "sectionDisplay");
                // This row group is found by name, whereas the table footnote group above is used
                // through its field.
                TableRowGroup tablerowgroupDisplayFootNote = base.FindName("tablerowgroupDisplayFootNote") as TableRowGroup;
                tablerowgroupDisplayFootNote.Rows.Clear();
                PopulateFootnotes(tablerowgroupDisplayFootNote, displayFootnote);
            }
            else
            {
                ShowSection(sectionNormalFootnotes, false);
            }

            // Diagnostic notes
            if (footnotesVisibility
                && !MovementDisplayHelper.GetShowLegend(NetworkSite, movementDisplayTypeEnum)
                && movementDisplayTypeEnum == enumSIResourcesMovementDisplays.movement_display_1_ControlDelay)
            {
                // A control delay display without a colour legend gets the no-colour note, after
                // the notes section if present, else after sectionDisplay.
                ShowSection(sectionDiagnosticNotes, true, "sectionNormalFootnotes", "sectionDisplay");
                footnoteNoColour.Text = base.TryFindResource("reportSimpleDisplayNote_NoColour") as string;
            }
            else
            {
                ShowSection(sectionDiagnosticNotes, false);
            }

            // Cleared before the legend block so the arrow colour text stays empty whenever the
            // legend is hidden.
            runMovDisplayArrowColorDescription.Text = "";

            // Legend

            if (legendsVisibility && MovementDisplayHelper.GetShowLegend(NetworkSite, movementDisplayTypeEnum))
            {
                // Uses the same GetShowLegend test as the diagnostic note above. So for control
                // delay with legends and footnotes both visible, either the legend or the
                // no-colour note appears, not both. The legend follows the first present of the
                // diagnostic notes, the notes section or sectionDisplay.
                ShowSection(sectionLegend, true, "sectionDiagnosticNotes", "sectionNormalFootnotes", "sectionDisplay");
                runMovDisplayArrowColorDescription.Text = ArrowColorDescription;

                // Lane blockage displays 27 and 28 map four capacity reduction classes (none, low,
                // high, very high) onto the first four legend rows and reuse the Poor row for zero
                // volume. The Very Poor and Continuous cells and texts are not set in this branch.
                if (movementDisplayTypeEnum == enumSIResourcesMovementDisplays.movement_display_27_LaneBlockage
                    || movementDisplayTypeEnum == enumSIResourcesMovementDisplays.movement_display_28_LaneBlockageCapacityReduction)
                {
                    // Use colour codes applicable to movement display type (cap'y reduction)

                    PopulateLegendCellWithRectangle(cellLegendExcellent, "brushLaneBlockageCapacityReductionDisplayColorClass_None");
                    PopulateLegendCellWithRectangle(cellLegendVeryGood, "brushLaneBlockageCapacityReductionDisplayColorClass_Low");
                    PopulateLegendCellWithRectangle(cellLegendGood, "brushLaneBlockageCapacityReductionDisplayColorClass_High");
                    PopulateLegendCellWithRectangle(cellLegendFair, "brushLaneBlockageCapacityReductionDisplayColorClass_VeryHigh");

                    RunLegendRatingText_Excellent.Text = MovementDisplayHelper.GetLaneBlockageCapacityReductionDisplayLegendRatingText(movementDisplayTypeEnum, enumSILaneBlockageCapacityReductionDisplayRatings.enumSILaneBlockageCapacityReductionDisplay_none);
                    RunLegendRatingText_VeryGood.Text = MovementDisplayHelper.GetLaneBlockageCapacityReductionDisplayLegendRatingText(movementDisplayTypeEnum, enumSILaneBlockageCapacityReductionDisplayRatings.enumSILaneBlockageCapacityReductionDisplay_low);
                    RunLegendRatingText_Good.Text = MovementDisplayHelper.GetLaneBlockageCapacityReductionDisplayLegendRatingText(movementDisplayTypeEnum, enumSILaneBlockageCapacityReductionDisplayRatings.enumSILaneBlockageCapacityReductionDisplay_high);
                    RunLegendRatingText_Fair.Text = MovementDisplayHelper.GetLaneBlockageCapacityReductionDisplayLegendRatingText(movementDisplayTypeEnum, enumSILaneBlockageCapacityReductionDisplayRatings.enumSILaneBlockageCapacityReductionDisplay_veryHigh);

                    PopulateLegendCellWithRectangle(cellLegendPoor, "brushMovementDisplayColorClass_NA");
                    RunLegendRatingText_Poor.Text = base.TryFindResource("movementDisplayRatingText_Zero_Volume") as string;
                }
                else
                {
                    // All other display types fill six rating rows from excellent to very poor,
                    // each text taken for this display type. A continuous row is coloured as not
                    // applicable and labelled zero volume.
                    RunLegendRatingText_Excellent.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText(movementDisplayTypeEnum, enumSIMovementDisplayRatings.enumSIMovementDisplay_excellent);
                    RunLegendRatingText_VeryGood.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText(movementDisplayTypeEnum, enumSIMovementDisplayRatings.enumSIMovementDisplay_veryGood);
                    RunLegendRatingText_Good.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText(movementDisplayTypeEnum, enumSIMovementDisplayRatings.enumSIMovementDisplay_good);
                    RunLegendRatingText_Fair.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText(movementDisplayTypeEnum, enumSIMovementDisplayRatings.enumSIMovementDisplay_fair);
                    RunLegendRatingText_Poor.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText(movementDisplayTypeEnum, enumSIMovementDisplayRatings.enumSIMovementDisplay_poor);
                    RunLegendRatingText_VeryPoor.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText(movementDisplayTypeEnum, enumSIMovementDisplayRatings.enumSIMovementDisplay_veryPoor);

                    PopulateLegendCellWithRectangle(cellLegendExcellent, "brushMovementDisplayColorClass_Excellent");
                    PopulateLegendCellWithRectangle(cellLegendVeryGood, "brushMovementDisplayColorClass_VeryGood");
                    PopulateLegendCellWithRectangle(cellLegendGood, "brushMovementDisplayColorClass_Good");
                    PopulateLegendCellWithRectangle(cellLegendFair, "brushMovementDisplayColorClass_Fair");
                    PopulateLegendCellWithRectangle(cellLegendPoor, "brushMovementDisplayColorClass_Poor");
                    PopulateLegendCellWithRectangle(cellLegendVeryPoor, "brushMovementDisplayColorClass_VeryPoor");
                    PopulateLegendCellWithRectangle(cellLegendContinuous, "brushMovementDisplayColorClass_NA");

                    RunLegendRatingText_ContinuousMov.Text = base.TryFindResource("movementDisplayRatingText_Zero_Volume") as string;
                }
            }
            else
            {
                ShowSection(sectionLegend, false);
            }

            // Legend comments
            if (footnotesVisibility)
            {
                // Legend comments follow the legend when present, else the first present of the
                // diagnostic notes, the notes section or sectionDisplay. They are shown whenever
                // footnotes are visible, even with the legend hidden.
                ShowSection(sectionLegendFootnotes, true, "sectionLegend", "sectionDiagnosticNotes", "sectionNormalFootnotes", "sectionDisplay");
                populateLegendComments();
            }
            else
            {
                ShowSection(sectionLegendFootnotes, false);
            }

            // Control delay note
            if (footnotesVisibility && movementDisplayTypeEnum == enumSIResourcesMovementDisplays.movement_display_1_ControlDelay)
            {
                // The control delay note is anchored after the first present of the five listed
                // sections.
                ShowSection(sectionConstantNotes, true, "sectionLegendFootnotes", "sectionLegend", "sectionDiagnosticNotes", "sectionNormalFootnotes", "sectionDisplay");
                delayControlNote.Text = base.TryFindResource("reportSimpleDisplayNote_DelayControl") as string;
            }
            else
            {
                ShowSection(sectionConstantNotes, false);
            }

            // Geometric delay excluded
            if (footnotesVisibility
                && movementDisplayTypeEnum == enumSIResourcesMovementDisplays.movement_display_2_AverageDelay
                && site.SiteModelParameter.Is_geometric_delay_excluded)
            {
                // No predecessor names are given, so the section is appended after the document's
                // current last block. This branch applies only to the average delay display when
                // the site's model parameters exclude geometric delay.
                ShowSection(sectionSpecialNotes, true);
            }
            else
            {
                ShowSection(sectionSpecialNotes, false);
            }

            // Signal information may be in error for adaptive, or the results are unsettled
            if (footnotesVisibility
                && (NetworkSite.SiteOutputset.HasSIDRUNAWSCMsg || NetworkSite.SiteOutputset.HasSIDRUNUnsettledMsg))
            {
                // This can show the special notes section even after the geometric delay block
                // just removed it, in which case it is appended at the end again; if already
                // present it stays where it is.
                ShowSection(sectionSpecialNotes, true);
                rowgroupDiagnosticMessages.Rows.Clear();
                // Rows are cleared first so only the messages added by this call are listed.
                ReportCommon.AddAWSCAndUnsettledResultNote(NetworkSite, rowgroupDiagnosticMessages, null);
            }
            else
            {
                // This branch only clears the messages and leaves the section's visibility as the
                // geometric delay block set it.
                rowgroupDiagnosticMessages.Rows.Clear();
            }

            // Adds or removes a section of the report; a shown section goes after the first
            // of the named sections present in the document (the last name is always used),
            // or at the end when no names are given
            void ShowSection(Block section, bool show, params string[] predecessorNames)
            {
                // ShowSection works on the FlowDocument that directly parents sectionDisplay, and
                // the cast below assumes that parent is a FlowDocument. If sectionDisplay is
                // detached, every show and hide call in this method does nothing.
                if (sectionDisplay.Parent is null)
                {
                    return;
                }

                FlowDocument document = (FlowDocument)sectionDisplay.Parent;

                if (!show)
                {
                    if (document.Blocks.Contains(section))
                    {
                        document.Blocks.Remove(section);
                    }
                    return;
                }

                // A section already in the document stays where it is; the predecessor names never
                // move it.
                if (document.Blocks.Contains(section))
                {
                    return;
                }

                // Starting from the last block means a call with no names appends the section at
                // the end.
                Block predecessor = document.Blocks.LastBlock;
                for (int i = 0; i < predecessorNames.Length; i++)
                {
                    // Example with names ("sectionCCGInfo", "sectionMCInfo") and the CCG note
                    // absent: the first pass finds it missing and continues. The second pass is on
                    // the last name, so it breaks without a check and the section goes after
                    // sectionMCInfo.
                    predecessor = FindName(predecessorNames[i]) as Block;
                    if (i == predecessorNames.Length - 1 || document.Blocks.Contains(predecessor))
                    {
                        break;
                    }
                }

                document.Blocks.InsertAfter(predecessor, section);
            }
        }
    }
}
