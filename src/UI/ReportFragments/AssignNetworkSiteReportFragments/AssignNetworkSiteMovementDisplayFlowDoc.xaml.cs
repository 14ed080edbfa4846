/*
 * Builds the content of a flow document showing one network site's movement display diagram with
 * its LOS tables, legend, footnotes and diagnostic notes. After checking that the site, its output
 * and the assign scheme exist, it reads visibility flags from the user template fragment or,
 * without one, from the standard report settings. It then inserts or removes each optional section
 * in a fixed sequence. Sections are placed by the local InsertAfterFirstPresent, which anchors a
 * block after the first listed sibling already in the document, so the order of these steps
 * decides the order of sections.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Reports;
using AlroVex.SI.UI.UserSettings;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteReportFragments
{
    /// <summary>
    /// Interaction logic for AssignNetworkSiteMovementDisplayFlowDoc.xaml
    /// For output of display diagrams.
    /// </summary>
    public partial class AssignNetworkSiteMovementDisplayFlowDoc : BaseNetworkSiteOutputFlowDocument
    {
        /// <summary>
        /// Creates the document content for the assign network site movement display report.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            #region Local variables

            // This is what will be returned.
            SortedDictionary<string, string> ftnotes = new SortedDictionary<string, string>();
            // Holds the display footnotes keyed by footnote number. A SortedDictionary orders
            // string keys by text, so "1" comes before "11" and "11" before "2".
            SortedDictionary<string, string> Movement_vehicle_odFootnotes = new SortedDictionary<string, string>();

            // The site comes from the network site; it and SiteOutput are checked just below
            // before any use.
            Site Site = NetworkSite.Site;

            Outputset SiteOutput = this.SiteOutput;

            // Without a site, output or assign scheme the method returns before touching the
            // document, so any sections and rows from an earlier build stay as they were.
            if (Site == null || SiteOutput == null || AssignScheme == null)
                return;

            // Added 3.5.25 the footnote number.
            string footnoteNo = "";

            // isInCCG is true only when this network site has a CCG id and some site in the same
            // network carries that same id. It later decides the CCG info section and the movement
            // class midblock note.
            bool isInCCG = false;

            if (NetworkSite.NetworkCCG_id != null)
                isInCCG = NetworkSite.Network.NetworkSites.Where(ns => ns.NetworkCCG_id != null && ns.NetworkCCG_id == NetworkSite.NetworkCCG_id).Any();

            bool footnotesVisible = true;

            // With no user template fragment, footnote visibility comes from the first fragment
            // setting of standard report 105; if that report or its setting is missing, footnotes
            // are hidden.
            if (UserRepTemplateReportFragment == null)
            {
                StandardReportFragmentSetting reportFragmentSetting = UserSettingsManager.StandardReportSettings.Where(s => s.ReportID == 105).FirstOrDefault()?.StandardReportFragmentSettings.FirstOrDefault();
                footnotesVisible = reportFragmentSetting != null && reportFragmentSetting.FootnotesVisible;
            }

            // A template fragment takes over from the standard setting, and an unset nullable flag
            // counts as hidden rather than falling back to the standard report.
            if (UserRepTemplateReportFragment != null)
            {
                var footnotesMV = UserRepTemplateReportFragment.FootnotesVisible;
                footnotesVisible = footnotesMV == null ? false : footnotesMV.Value;
            }

            if (UserRepTemplateReportFragment != null)
            {
                var summMV = UserRepTemplateReportFragment.SummaryVisible;
                var summ = summMV == null ? true : summMV.Value;
            }

            // Legend visibility follows the same two-source rule as footnotes: the report 105
            // setting without a template, otherwise the template flag, with a missing value
            // meaning hidden.
            bool legendVisible = false;

            if (UserRepTemplateReportFragment == null)
            {
                StandardReportFragmentSetting reportFragmentSetting = UserSettingsManager.StandardReportSettings.Where(s => s.ReportID == 105).FirstOrDefault()?.StandardReportFragmentSettings.FirstOrDefault();
                legendVisible = reportFragmentSetting != null && reportFragmentSetting.LegendVisible;
            }

            if (UserRepTemplateReportFragment != null)
            {
                var legendMV = UserRepTemplateReportFragment.LegendVisible;
                legendVisible = legendMV == null ? false : legendMV.Value;
            }

            // Diagnostic notes appear when the output carries either of the two run message flags.
            // The same flag decides at the end whether the special notes section and its message
            // rows are shown.
            bool diagnosticNotesVisible = SiteOutput.HasSIDRUNAWSCMsg || SiteOutput.HasSIDRUNUnsettledMsg;

            // The display id is cast straight to the enum. An id with no matching member reaches
            // no case of the LOS switch and falls to the default branch of the legend switch.
            enumSIResourcesMovementDisplays displayType = (enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id;
            #endregion

            #region Show/hide diagnostics notes

            // Diagnostic notes go after the normal footnotes section if it is present, otherwise
            // after the display section.
            if (diagnosticNotesVisible)
            {
                InsertAfterFirstPresent(sectionDiagnosticNotes, "sectionNormalFootnotes", "sectionDisplay");
                // The no-colour note is loaded only while diagnostics are shown; TryFindResource
                // gives null for a missing key, and the as-cast keeps that null.
                footnoteNoColour.Text = TryFindResource("reportSimpleDisplayNote_NoColour") as string;
            }
            else
            {
                // Hiding diagnostics also clears the arrow colour description. If the legend is
                // visible, the next step writes that text again, so this step has to run before
                // the legend step.
                ContentFlowDocument.Blocks.Remove(sectionDiagnosticNotes);
                runMovDisplayArrowColorDescription.Text = "";
            }

            #endregion

            #region Show/hide key

            // The legend goes after the first present of diagnostics, normal footnotes or display.
            // Its footnotes are then anchored on the legend itself, so they land directly after
            // it.
            if (legendVisible)
            {
                InsertAfterFirstPresent(sectionLegend, "sectionDiagnosticNotes", "sectionNormalFootnotes", "sectionDisplay");
                runMovDisplayArrowColorDescription.Text = ArrowColorDescription;

                InsertAfterFirstPresent(sectionLegendFootnotes, "sectionLegend", "sectionDiagnosticNotes", "sectionNormalFootnotes", "sectionDisplay");
                // The legend comments are filled only after both legend sections are in the
                // document.
                populateLegendComments();
            }
            else
            {
                ContentFlowDocument.Blocks.Remove(sectionLegend);
                ContentFlowDocument.Blocks.Remove(sectionLegendFootnotes);
            }

            #endregion

            #region Show/hide normal footnotes
            // Normal footnotes are anchored on the display section. If diagnostics were placed
            // earlier after the display, the footnotes land between the display and diagnostics,
            // because InsertAfter puts each new block directly after its anchor.
            if (footnotesVisible == true)
            {
                InsertAfterFirstPresent(sectionNormalFootnotes, "sectionDisplay");
            }
            else
            {
                ContentFlowDocument.Blocks.Remove(sectionNormalFootnotes);
            }
            #endregion

            #region Show/hide constant notes footnote

            // For constant displays the constant notes follow the first present of the legend
            // footnotes, legend, diagnostics, normal footnotes or display, and the delay control
            // note is loaded from resources.
            if (MovementDisplayInfo.isConstant == true)
            {
                InsertAfterFirstPresent(sectionConstantNotes, "sectionLegendFootnotes", "sectionLegend", "sectionDiagnosticNotes", "sectionNormalFootnotes", "sectionDisplay");
                delayControlNote.Text = TryFindResource("reportSimpleDisplayNote_DelayControl") as string;
            }
            else
            {
                ContentFlowDocument.Blocks.Remove(sectionConstantNotes);
            }

            #endregion

            #region Show/hide short lane footnote
            // The short lane note is shown only when geometric delay is not excluded in the site's
            // model parameters.
            bool isGeomDelayExcluded = Site.SiteModelParameter.Is_geometric_delay_excluded;

            if (isGeomDelayExcluded == false)
            {
                // The NA movement class and CCG sections are inserted later in this method. On a
                // build where neither is present yet, the short lane note follows sectionMCInfo,
                // the fallback anchor.
                InsertAfterFirstPresent(sectionShortLane, "sectionNAMCInfo", "sectionCCGInfo", "sectionMCInfo");

                // Thickness takes left, top, right, bottom, so this gives the note only a top gap
                // of 5 from the block above.
                sectionShortLane.Margin = new Thickness(0d, 5, 0d, 0);

                // The note text depends on whether the network includes short lanes when
                // determining the approach queue storage ratio.
                if (Network.IsShortlaneQueueStorageRatioIncl)
                    runShortLaneIncludedInDeterminingApproachQueueStorageRatioNote.Text = TryFindResource("movementDisplayNote_ShortLaneIncludedInDeterminingApproachQueueStorageRatio") as string;
                else
                    runShortLaneIncludedInDeterminingApproachQueueStorageRatioNote.Text = TryFindResource("movementDisplayNote_ShortLaneNotIncludedInDeterminingApproachQueueStorageRatio") as string;
            }
            else
            {
                ContentFlowDocument.Blocks.Remove(sectionShortLane);
            }

            // The NA movement class note needs both an NA class in the display and visible
            // footnotes. When placed after sectionMCInfo, it sits between that section and a short
            // lane note anchored there earlier.
            if (MovementDisplayInfo.HasNAMovClass && footnotesVisible)
            {
                InsertAfterFirstPresent(sectionNAMCInfo, "sectionCCGInfo", "sectionMCInfo");

                sectionNAMCInfo.Margin = new Thickness(0d, 5, 0d, 0);
            }
            else
            {
                ContentFlowDocument.Blocks.Remove(sectionNAMCInfo);
            }

            #endregion

            #region Show/hide LOS Footnote
            // Only the plain, comparison and on-ramp coordination variants of the HCM published
            // LOS display keep the LOS footnote.
            if (MovementDisplayInfo.Movementdisplay_id == (int)enumSIResourcesMovementDisplays.HCMPublishedLOS || MovementDisplayInfo.Movementdisplay_id == (int)enumSIResourcesMovementDisplays.HCMPublishedLOSComparison || MovementDisplayInfo.Movementdisplay_id == (int)enumSIResourcesMovementDisplays.HCMPublishedLOSComparisonWithOnRampCoordination || MovementDisplayInfo.Movementdisplay_id == (int)enumSIResourcesMovementDisplays.HCMPublishedLOSWithOnRampCoordination)
            {
                // sectionLOS is inserted only later, in the LOS switch. Unless it remains from an
                // earlier build, this footnote anchors on the short lane, NA movement class or
                // movement class section instead.
                InsertAfterFirstPresent(sectionLOSFootnote, "sectionLOS", "sectionShortLane", "sectionNAMCInfo", "sectionMCInfo");
            }
            else
            {
                ContentFlowDocument.Blocks.Remove(sectionLOSFootnote);
            }
            #endregion

            #region Add footnotes

            // The main footnote table is cleared and filled from ftnotes now. It is cleared and
            // refilled again in the legend step, after entries may have been added to ftnotes.
            tablerowgroupFootNote.Rows.Clear();

            PopulateFootnotes(tablerowgroupFootNote, ftnotes);

            #endregion

            #region Populate CCGInfo
            // For a site in a CCG, the CCG info section follows the movement class section.
            if (isInCCG)
            {
                InsertAfterFirstPresent(sectionCCGInfo, "sectionMCInfo");

                CCGMessage.Text = TryFindResource("noteSitesInCCGDisplayed") as string;
            }
            else
            {
                ContentFlowDocument.Blocks.Remove(sectionCCGInfo);
            }
            #endregion

            #region Populate display info
            // The signal coordination reference table is built into tableLOS before the display is
            // created.
            MovementDisplayHelper.CreateSignalCoordRefTable(this, tableLOS);

            // The site display is bound to the network site, its site, the assign scheme and the
            // display info. It uses the pedestrian leg template only when the site has running
            // movement pedestrians and the display type shows them. It hides the intersection id
            // and site type icon when the site has a running pedestrian diagonal.
            movDisplay = new SiteDisplay()
            {
                Site = NetworkSite.Site,
                NetworkSite = NetworkSite,
                AssignScheme = AssignScheme,
                MovementDisplayInfo = MovementDisplayInfo,
                LegTemplate = TryFindResource(Site.HasRunningMovementPeds && MovementDisplayHelper.GetDisplayHasPeds((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id) ? "NetworkSiteMovementDisplayLegTemplateWithPeds" : "NetworkSiteMovementDisplayLegTemplate") as DataTemplate,
                SiteCentreTemplate = FindResource("AssignNetworkSiteMovementDisplayCentreTemplate") as DataTemplate,
                ShowIntersectionId = !Site.HasRunningPedDiagonal,
                ShowSiteTypeIcon = !Site.HasRunningPedDiagonal,
                MCClass = this.MCClass,
            };

            // The Viewbox scales the display to fit within 810 by 540 units, and the
            // BitmappableInlineUIContainer is given matching preferred copy limits.
            Viewbox movDisplayViewbox = new Viewbox() { MaxWidth = 810, MaxHeight = 540 };
            movDisplayViewbox.Child = movDisplay;

            // Clearing the paragraph first keeps a rebuild from adding a second display beside the
            // old one.
            paragDisplay.Inlines.Clear();
            var uiContainer = new BitmappableInlineUIContainer(movDisplayViewbox)
            {
                PreferredCopyMaxWidth = 810,
                PreferredCopyMaxHeight = 540,
            };

            paragDisplay.Inlines.Add(uiContainer);
            // DisplayMC runs only after the display is inside the paragraph, and it is passed this
            // document.
            movDisplay.DisplayMC(this);
            #endregion

            #region Get LOS data

            // With footnotes hidden, the main footnote table is emptied again before the LOS data
            // step.
            if (footnotesVisible == false)
            {
                tablerowgroupFootNote.Rows.Clear();
            }

            // Only the signalised intersection type writes LOS table rows. Lane blockage and base
            // capacity fill legend cells instead, and the other listed types just ensure the LOS
            // section is present. An unlisted type does neither.
            switch (displayType)
            {
                case enumSIResourcesMovementDisplays.SignalisedIntersection:
                    {
                        // The LOS table is looked up by name here and receives the LOS row and
                        // each approach row that follows.
                        Table movDisplay_Table_LOS = this.FindName("tableLOS") as Table;

                        // Each Populate call returns true when it wrote a row, and only then is
                        // the LOS section ensured. InsertLOSSection returns at once when the
                        // section is already present, so repeated calls add it once.
                        if (ReportCommon.PopulateLOSRow(movDisplay_Table_LOS, SiteOutput, MCClass, NetworkSite))
                        {
                            InsertLOSSection();

                            // A template fragment supplies its own LOS, summary and diagnostics
                            // headings, and they are applied only when the LOS row was written.
                            if (UserRepTemplateReportFragment != null)
                            {
                                headingCell_MovementDisplay_LOS.Text = UserRepTemplateReportFragment.LOSHeading;
                                headingCell_MovementDisplay_Summary.Text = UserRepTemplateReportFragment.SummaryHeading;
                                headingCell_MovementDisplay_Diag.Text = UserRepTemplateReportFragment.DiagnosticsHeading;
                            }
                        }

                        // Each approach row is given an output field name, a resource label and a
                        // format string such as F0 to F3. The rows below follow this same pattern.
                        if (ReportCommon.PopulateApproachIntTable(movDisplay_Table_LOS, SiteOutput, "Delay_control_average", Application.Current.TryFindResource("movementDisplayControlDelay") as string, "F1", MCClass, NetworkSite))
                            InsertLOSSection();

                        // This row passes the tableLOS field directly rather than a name lookup,
                        // and no format string.
                        if (ReportCommon.PopulateApproachIntTable(tableLOS, SiteOutput, "Level_of_service", Application.Current.TryFindResource("movementDisplayLOSShort") as string, null, MCClass, NetworkSite))
                            InsertLOSSection();

                        #region Add LOS data

                        if (ReportCommon.PopulateApproachIntTable(FindName("tableLOS") as Table, SiteOutput, "Deg_satn", Application.Current.TryFindResource("movementDisplayDegreeOfSaturation") as string, "F2", MCClass, NetworkSite))
                            InsertLOSSection();

                        if (ReportCommon.PopulateApproachIntTable(FindName("tableLOS") as Table, SiteOutput, "Queue_maxback_mean", Application.Current.TryFindResource("movementDisplayQueue") as string, "F1", MCClass, NetworkSite))
                            InsertLOSSection();

                        if (ReportCommon.PopulateApproachIntTable(FindName("tableLOS") as Table, SiteOutput, "Queue_storage_ratio_avg", Application.Current.TryFindResource("movementDisplayQueueStorageRatio") as string, "F2", MCClass, NetworkSite))
                            InsertLOSSection();

                        if (ReportCommon.PopulateApproachIntTable(FindName("tableLOS") as Table, SiteOutput, "Queue_dist_maxback_mean", Application.Current.TryFindResource("movementDisplayQueueDistance") as string, "F0", MCClass, NetworkSite))
                            InsertLOSSection();

                        if (ReportCommon.PopulateApproachIntTable(FindName("tableLOS") as Table, SiteOutput, "Proportion_queued", Application.Current.TryFindResource("movementDisplayProportionQueued") as string, "F2", MCClass, NetworkSite))
                            InsertLOSSection();

                        if (ReportCommon.PopulateApproachIntTable(FindName("tableLOS") as Table, SiteOutput, "Travel_speed", Application.Current.TryFindResource("movementDisplayTravelSpeed") as string, "F1", MCClass, NetworkSite))
                            InsertLOSSection();

                        if (ReportCommon.PopulateApproachIntTable(FindName("tableLOS") as Table, SiteOutput, "Stop_rate", Application.Current.TryFindResource("movementDisplayStopRate") as string, "F2", MCClass, NetworkSite))
                            InsertLOSSection();

                        if (ReportCommon.PopulateApproachIntTable(FindName("tableLOS") as Table, SiteOutput, "Stops_total", Application.Current.TryFindResource("movementDisplayTotalStops") as string, "F1", MCClass, NetworkSite))
                            InsertLOSSection();

                        if (ReportCommon.PopulateApproachIntTable(FindName("tableLOS") as Table, SiteOutput, "Fuel_consumption_total", Application.Current.TryFindResource("movementDisplayFuelConsumption") as string, "F1", MCClass, NetworkSite))
                            InsertLOSSection();

                        if (ReportCommon.PopulateApproachIntTable(FindName("tableLOS") as Table, SiteOutput, "Carbon_dioxide_total", Application.Current.TryFindResource("movementDisplayCarbonDioxide") as string, "F1", MCClass, NetworkSite))
                            InsertLOSSection();

                        if (ReportCommon.PopulateApproachIntTable(FindName("tableLOS") as Table, SiteOutput, "Carbon_monoxide_total", Application.Current.TryFindResource("movementDisplayCarbonMonoxide") as string, "F1", MCClass, NetworkSite))
                            InsertLOSSection();

                        if (ReportCommon.PopulateApproachIntTable(FindName("tableLOS") as Table, SiteOutput, "Hydrocarbons_total", Application.Current.TryFindResource("movementDisplayHydrocarbons") as string, "F3", MCClass, NetworkSite))
                            InsertLOSSection();

                        if (ReportCommon.PopulateApproachIntTable(FindName("tableLOS") as Table, SiteOutput, "Nox_total", Application.Current.TryFindResource("movementDisplayNitrogenOxides") as string, "F3", MCClass, NetworkSite))
                            InsertLOSSection();

                        if (ReportCommon.PopulateApproachIntTable(FindName("tableLOS") as Table, SiteOutput, "Operating_cost_total", Application.Current.TryFindResource("movementDisplayOperatingCost") as string, "F1", MCClass, NetworkSite))
                            InsertLOSSection();

                        if (ReportCommon.PopulateApproachIntTable(FindName("tableLOS") as Table, SiteOutput, "Travel_time_total", Application.Current.TryFindResource("movementDisplayTravelTime") as string, "F1", MCClass, NetworkSite))
                            InsertLOSSection();

                        if (ReportCommon.PopulateApproachIntTable(FindName("tableLOS") as Table, SiteOutput, "Queue_maxback_percentile", Application.Current.TryFindResource("movementDisplayQueuePercent") as string, "F1", MCClass, NetworkSite))
                            InsertLOSSection();

                        if (ReportCommon.PopulateApproachIntTable(FindName("tableLOS") as Table, SiteOutput, "Queue_storage_ratio_percentile", Application.Current.TryFindResource("movementDisplayQueueStorageRatioPercent") as string, "F2", MCClass, NetworkSite))
                            InsertLOSSection();

                        if (ReportCommon.PopulateApproachIntTable(FindName("tableLOS") as Table, SiteOutput, "Queue_dist_maxback_percentile", Application.Current.TryFindResource("movementDisplayQueuePercent") as string, "F0", MCClass, NetworkSite))
                            InsertLOSSection();
                        #endregion

                        break;
                    }
                // The phase timing, roundabout, HCM, capacity continuity, cost, health, on-ramp
                // and fixed cycle types add the LOS section without writing any table rows.
                case enumSIResourcesMovementDisplays.SignalisedIntersectionPhaseTiming:
                    InsertLOSSection();
                    break;

                case enumSIResourcesMovementDisplays.RoundaboutCapacity:
                    InsertLOSSection();
                    break;

                case enumSIResourcesMovementDisplays.HCMPublishedLOS:
                    InsertLOSSection();
                    break;

                case enumSIResourcesMovementDisplays.HCMPublishedLOSComparison:
                    InsertLOSSection();
                    break;

                case enumSIResourcesMovementDisplays.LaneBlockageCapacityReductionDisplay:
                    // Four brushes are paired with the four rating bands passed to the text
                    // helper, PC0 through AtOrAbove24_5. The Poor cell and its text are reused for
                    // zero volume, and no LOS section is inserted.
                    PopulateLegendCellWithRectangle(cellLegendExcellent, "brushLaneBlockageCapacityReductionDisplayColorClass_None");
                    PopulateLegendCellWithRectangle(cellLegendVeryGood, "brushLaneBlockageCapacityReductionDisplayColorClass_Low");
                    PopulateLegendCellWithRectangle(cellLegendGood, "brushLaneBlockageCapacityReductionDisplayColorClass_High");
                    PopulateLegendCellWithRectangle(cellLegendFair, "brushLaneBlockageCapacityReductionDisplayColorClass_VeryHigh");

                    RunLegendRatingText_Excellent.Text = MovementDisplayHelper.GetLaneBlockageCapacityReductionDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSILaneBlockageCapacityReductionDisplayRatings.PC0);
                    RunLegendRatingText_VeryGood.Text = MovementDisplayHelper.GetLaneBlockageCapacityReductionDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSILaneBlockageCapacityReductionDisplayRatings.LowerThan12_5);
                    RunLegendRatingText_Good.Text = MovementDisplayHelper.GetLaneBlockageCapacityReductionDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSILaneBlockageCapacityReductionDisplayRatings.Between12_5And24_5);
                    RunLegendRatingText_Fair.Text = MovementDisplayHelper.GetLaneBlockageCapacityReductionDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSILaneBlockageCapacityReductionDisplayRatings.AtOrAbove24_5);
                    PopulateLegendCellWithRectangle(cellLegendPoor, "brushMovementDisplayColorClass_NA"); // zero volume
                    RunLegendRatingText_Poor.Text = TryFindResource("movementDisplayRatingText_Zero_Volume") as string;

                    break;

                case enumSIResourcesMovementDisplays.CapacityContinuityDisplay:
                    InsertLOSSection();
                    break;

                case enumSIResourcesMovementDisplays.CongestionCostDisplay:
                    InsertLOSSection();
                    break;

                case enumSIResourcesMovementDisplays.HeavyVehicleTravelTimeCongestionCostDisplay:
                    InsertLOSSection();
                    break;

                case enumSIResourcesMovementDisplays.HCMPublishedLOSDifferentSpeedPriority:
                    InsertLOSSection();
                    break;

                case enumSIResourcesMovementDisplays.HCMPublishedLOSFlowRateBased:
                    InsertLOSSection();
                    break;

                case enumSIResourcesMovementDisplays.HCMPublishedLOSFlowRateBasedDifferentSpeedPriority:
                    InsertLOSSection();
                    break;

                case enumSIResourcesMovementDisplays.HealthBasedDelayDisplay:
                    InsertLOSSection();
                    break;

                // Base capacity fills the legend exactly as the lane blockage case does, with the
                // same brushes, rating bands and zero volume cell.
                case enumSIResourcesMovementDisplays.BaseCapacity:
                    PopulateLegendCellWithRectangle(cellLegendExcellent, "brushLaneBlockageCapacityReductionDisplayColorClass_None");
                    PopulateLegendCellWithRectangle(cellLegendVeryGood, "brushLaneBlockageCapacityReductionDisplayColorClass_Low");
                    PopulateLegendCellWithRectangle(cellLegendGood, "brushLaneBlockageCapacityReductionDisplayColorClass_High");
                    PopulateLegendCellWithRectangle(cellLegendFair, "brushLaneBlockageCapacityReductionDisplayColorClass_VeryHigh");

                    RunLegendRatingText_Excellent.Text = MovementDisplayHelper.GetLaneBlockageCapacityReductionDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSILaneBlockageCapacityReductionDisplayRatings.PC0);
                    RunLegendRatingText_VeryGood.Text = MovementDisplayHelper.GetLaneBlockageCapacityReductionDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSILaneBlockageCapacityReductionDisplayRatings.LowerThan12_5);
                    RunLegendRatingText_Good.Text = MovementDisplayHelper.GetLaneBlockageCapacityReductionDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSILaneBlockageCapacityReductionDisplayRatings.Between12_5And24_5);
                    RunLegendRatingText_Fair.Text = MovementDisplayHelper.GetLaneBlockageCapacityReductionDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSILaneBlockageCapacityReductionDisplayRatings.AtOrAbove24_5);
                    PopulateLegendCellWithRectangle(cellLegendPoor, "brushMovementDisplayColorClass_NA"); // zero volume
                    RunLegendRatingText_Poor.Text = TryFindResource("movementDisplayRatingText_Zero_Volume") as string;
                    break;

                case enumSIResourcesMovementDisplays.HCMPublishedLOSWithOnRampCoordination:
                    InsertLOSSection();
                    break;

                case enumSIResourcesMovementDisplays.HCMPublishedLOSComparisonWithOnRampCoordination:
                    InsertLOSSection();
                    break;

                case enumSIResourcesMovementDisplays.FixedCycleTimes:
                    InsertLOSSection();
                    break;

                case enumSIResourcesMovementDisplays.FixedCycleTimesWithFlowRates:
                    InsertLOSSection();
                    break;
            }
            #endregion

            #region Populate legend table

            // The movement class message is set only for CCG sites; otherwise it keeps whatever
            // text it already has.
            if (isInCCG)
                movementClassMessage.Text = TryFindResource("noteMCClassMidblockFlows") as string;

            Movement_vehicle_odFootnotes.Clear();

            // For signalised sites, the current version class entries of every movement are
            // scanned. The first with coordination type 1 or 2 adds footnote key "1", and the
            // ContainsKey check stops SortedDictionary.Add from throwing on a second match.
            if (Site.IsSignals)
            {
                foreach (Movement_vehicle_od movementVehicleOD in Site.Movement_vehicle_ods)
                {
                    foreach (Movement_vehicle_od_mc movementVehicleODMC in movementVehicleOD.CurrentVersionMovementVehicleODMCs)
                    {
                        if ((movementVehicleODMC.Coordination_type == 1 || movementVehicleODMC.Coordination_type == 2) && !Movement_vehicle_odFootnotes.ContainsKey("1"))
                            Movement_vehicle_odFootnotes.Add("1", FindResource("movementDisplayFootNote_SignalCoordination") as string);
                    }
                }
            }

            // The normal footnotes section is only re-ensured here, since it was already placed if
            // footnotes are visible. The display footnote table is emptied of an earlier build's
            // rows and filled only when at least one entry exists.
            TableRowGroup tablerowgroupDisplayFootNote = FindName("tablerowgroupDisplayFootNote") as TableRowGroup;
            tablerowgroupDisplayFootNote.Rows.Clear();
            if (footnotesVisible && Movement_vehicle_odFootnotes.Count > 0)
            {
                InsertAfterFirstPresent(sectionNormalFootnotes, "sectionDisplay");

                // Display footnotes go to their own table, separate from the main footnote table.
                PopulateFootnotes(tablerowgroupDisplayFootNote, Movement_vehicle_odFootnotes);
            }

            // The legend table is filled only when the helper says this network site and display
            // type show a legend.
            if (MovementDisplayHelper.GetShowLegend(NetworkSite, (enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id))
            {
                #region Add data to legend table headers

                // The listed types keep the legend text and brushes set before this point. Any
                // other type gets the six movement rating texts and brushes, and the continuous
                // cell is used for zero volume.
                switch (displayType)
                {
                    case enumSIResourcesMovementDisplays.SignalisedIntersection:
                    case enumSIResourcesMovementDisplays.SignalisedIntersectionPhaseTiming:
                    case enumSIResourcesMovementDisplays.RoundaboutCapacity:
                    case enumSIResourcesMovementDisplays.HCMPublishedLOS:
                    case enumSIResourcesMovementDisplays.HCMPublishedLOSComparison:
                    case enumSIResourcesMovementDisplays.CapacityContinuityDisplay:
                    case enumSIResourcesMovementDisplays.CongestionCostDisplay:
                    case enumSIResourcesMovementDisplays.HeavyVehicleTravelTimeCongestionCostDisplay:
                    case enumSIResourcesMovementDisplays.HCMPublishedLOSDifferentSpeedPriority:
                    case enumSIResourcesMovementDisplays.HCMPublishedLOSFlowRateBased:
                    case enumSIResourcesMovementDisplays.HCMPublishedLOSFlowRateBasedDifferentSpeedPriority:
                    case enumSIResourcesMovementDisplays.HealthBasedDelayDisplay:
                    case enumSIResourcesMovementDisplays.BaseCapacity:
                    case enumSIResourcesMovementDisplays.HCMPublishedLOSWithOnRampCoordination:
                    case enumSIResourcesMovementDisplays.HCMPublishedLOSComparisonWithOnRampCoordination:
                    case enumSIResourcesMovementDisplays.FixedCycleTimes:
                    case enumSIResourcesMovementDisplays.FixedCycleTimesWithFlowRates:
                        break;
                    default:
                        // Each rating text comes from the helper for this display type and rating,
                        // and each cell gets the brush with the same rating name.
                        RunLegendRatingText_Excellent.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.Excellent);
                        RunLegendRatingText_VeryGood.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.VeryGood);
                        RunLegendRatingText_Good.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.Good);
                        RunLegendRatingText_Fair.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.Fair);
                        RunLegendRatingText_Poor.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.Poor);
                        RunLegendRatingText_VeryPoor.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.VeryPoor);
                        PopulateLegendCellWithRectangle(cellLegendExcellent, "brushMovementDisplayColorClass_Excellent");
                        PopulateLegendCellWithRectangle(cellLegendVeryGood, "brushMovementDisplayColorClass_VeryGood");
                        PopulateLegendCellWithRectangle(cellLegendGood, "brushMovementDisplayColorClass_Good");
                        PopulateLegendCellWithRectangle(cellLegendFair, "brushMovementDisplayColorClass_Fair");
                        PopulateLegendCellWithRectangle(cellLegendPoor, "brushMovementDisplayColorClass_Poor");
                        PopulateLegendCellWithRectangle(cellLegendVeryPoor, "brushMovementDisplayColorClass_VeryPoor");
                        PopulateLegendCellWithRectangle(cellLegendContinuous, "brushMovementDisplayColorClass_NA");  // zero volume
                        RunLegendRatingText_ContinuousMov.Text = TryFindResource("movementDisplayRatingText_Zero_Volume") as string;

                        break;
                }
                #endregion

                #region Add footnotes

                // In either branch, footnote key "11" is added only when the display has an NA
                // movement class, so the display type does not change the outcome.
                if (footnotesVisible == true)
                {
                    switch (displayType)
                    {
                        case enumSIResourcesMovementDisplays.HCMPublishedLOS:
                        case enumSIResourcesMovementDisplays.SignalisedIntersection:
                        case enumSIResourcesMovementDisplays.SignalisedIntersectionPhaseTiming:
                        case enumSIResourcesMovementDisplays.RoundaboutCapacity:
                        case enumSIResourcesMovementDisplays.HCMPublishedLOSComparison:
                        case enumSIResourcesMovementDisplays.LaneBlockageCapacityReductionDisplay:
                        case enumSIResourcesMovementDisplays.CapacityContinuityDisplay:
                        case enumSIResourcesMovementDisplays.CongestionCostDisplay:
                        case enumSIResourcesMovementDisplays.HeavyVehicleTravelTimeCongestionCostDisplay:
                        case enumSIResourcesMovementDisplays.HCMPublishedLOSDifferentSpeedPriority:
                        case enumSIResourcesMovementDisplays.HCMPublishedLOSFlowRateBased:
                        case enumSIResourcesMovementDisplays.HCMPublishedLOSFlowRateBasedDifferentSpeedPriority:
                        case enumSIResourcesMovementDisplays.HealthBasedDelayDisplay:
                        case enumSIResourcesMovementDisplays.BaseCapacity:
                        case enumSIResourcesMovementDisplays.HCMPublishedLOSWithOnRampCoordination:
                        case enumSIResourcesMovementDisplays.HCMPublishedLOSComparisonWithOnRampCoordination:
                        case enumSIResourcesMovementDisplays.FixedCycleTimes:
                        case enumSIResourcesMovementDisplays.FixedCycleTimesWithFlowRates:
                            // If there is NA movement class:
                            if (MovementDisplayInfo.HasNAMovClass)
                            {
                                footnoteNo = "11";
                                addFootnote(ftnotes, footnoteNo);
                            }
                            break;
                        default:
                            // If there is NA movement class:
                            if (MovementDisplayInfo.HasNAMovClass)
                            {
                                footnoteNo = "11";
                                addFootnote(ftnotes, footnoteNo);
                            }
                            break;
                    }

                    // Rebuilding the main footnote table here replaces the rows written earlier
                    // with ones that include any footnote just added.
                    tablerowgroupFootNote.Rows.Clear();
                    PopulateFootnotes(tablerowgroupFootNote, ftnotes);
                }
                #endregion
            }

            #endregion

            #region Diagnostic messages

            // Special notes are appended as the last block only when missing, so a section kept
            // from an earlier build stays where it is.
            if (diagnosticNotesVisible)
            {
                if (ContentFlowDocument.Blocks.Contains(sectionSpecialNotes) == false)
                    ContentFlowDocument.Blocks.InsertAfter(ContentFlowDocument.Blocks.LastBlock, sectionSpecialNotes);

                // Rows are cleared before the AWSC and unsettled notes are added, so a rebuild
                // does not repeat messages.
                rowgroupDiagnosticMessages.Rows.Clear();
                ReportCommon.AddAWSCAndUnsettledResultNote(NetworkSite, rowgroupDiagnosticMessages, AssignScheme);
            }
            else
            {
                // Hiding diagnostics removes the section and clears its rows, so old messages do
                // not come back if the section is shown later.
                ContentFlowDocument.Blocks.Remove(sectionSpecialNotes);
                rowgroupDiagnosticMessages.Rows.Clear();
            }

            #endregion

            // Puts the LOS section after the first of the short lane, NA movement class or movement class sections that is shown.
            void InsertLOSSection()
            {
                InsertAfterFirstPresent(sectionLOS, "sectionShortLane", "sectionNAMCInfo", "sectionMCInfo");
            }

            // Puts the block after the first named section already in the document; the last name is used when none is.
            void InsertAfterFirstPresent(Block block, params string[] anchorNames)
            {
                // A block already in the document is left where it is, so calling this again never
                // moves or duplicates a section.
                if (ContentFlowDocument.Blocks.Contains(block))
                    return;

                // Every name except the last is checked for a block that exists and is in the
                // document. For names A, B, C with A absent and B present, the block goes after B.
                for (int i = 0; i < anchorNames.Length - 1; i++)
                {
                    Block anchor = FindName(anchorNames[i]) as Block;
                    if (anchor != null && ContentFlowDocument.Blocks.Contains(anchor))
                    {
                        ContentFlowDocument.Blocks.InsertAfter(anchor, block);
                        return;
                    }
                }

                // If no earlier name matched, the last name is used without a presence check. With
                // a single name, as in the CCG info and normal footnote calls, that name is the
                // only anchor tried.
                ContentFlowDocument.Blocks.InsertAfter(FindName(anchorNames[anchorNames.Length - 1]) as Block, block);
            }
        }
    }
}
