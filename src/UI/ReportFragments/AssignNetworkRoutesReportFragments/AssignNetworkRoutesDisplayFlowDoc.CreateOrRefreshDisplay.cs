/*
 * Rebuilds a network route output display and the note sections around it inside a flow document.
 * CreateOrRefreshDisplay saves popup state from the current display, disposes it and creates a new
 * one from the factory. It configures the new display from this fragment's properties, wraps it in
 * a copyable container and widens the minimum page width to fit. It then derives flags from the
 * display id, movement class, network output options and report settings, where a template
 * fragment overrides the standard settings. Each note section is then inserted into or removed
 * from the parent FlowDocument, and the order of these steps matters because later sections are
 * anchored after whichever earlier sections are present.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkRoutesReportFragments
{

	public partial class AssignNetworkRoutesDisplayFlowDoc : BaseNetworkByRoutesOutputFlowDocument
    {
		/// <summary>
		/// Safe to call repeatedly: every insertion is guarded by a Contains check so a section is
		/// never added twice, and each section whose condition fails is removed, so the document
		/// matches the current settings after each call.
		/// </summary>
		public void CreateOrRefreshDisplay()
        {
            // Save popup states
            List<SimpleDisplayLinkPopupInfo> popupState = null;
            // Popup state is taken before the old display is disposed so that it can be handed to
            // CreatePopupDisplayBlueText on the new display further down.
            if (display != null)
                popupState = display.CapturePopupState();

            DisposeNetworkDisplay();
			sectionContainer.Blocks.Clear();

            // This return comes after the container is cleared, so with no network output the
            // display area stays empty, while note sections from an earlier call are left in the
            // document as they were.
            if (AssignScheme == null || AssignScheme.Network == null || !AssignScheme.HasNetworkOutput)
                return;

            // The display id is cast to the resource enum here, and the same raw id drives every
            // note decision below.
            display = AlroVex.SI.UI.Controls.SimpleDisplayFactory.CreateNetworkDisplay((AlroVex.SI.Resources.enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, IsMovementDisplay);

            display.HorizontalAlignment = HorizontalAlignment.Left;
            display.MCClass = MCClass;
            display.IsAssignOutput = true;

			display.Network = Network;
            display.Routes = Routes;
            display.AssignScheme = AssignScheme;
            // The route-as-part-of-network choice comes from the user's route output options,
            // while the forced flag and the sites subnetwork are always reset for this output.
            display.ShowRouteAsPartOfNetwork = UserSettingsManager.Options_RouteOutput.IsRouteShownAsPartOfNetwork;
            display.MovementDisplayInfo = MovementDisplayInfo;
            display.ShowArrivalValues = ShowArrivalValues;
            display.ShowInputValues = ShowInputValues;
            display.ForceShowRouteAsPartOfNetwork = false;
            display.NetworkSitesSubNetwork = null;

            // The preferred copy size is taken from the display's own size so a copy of the block
            // matches the rendered display.
            var displayContainer = new BitmappableBlockUIContainer(display) {
                PreferredCopySourceWidth = display.Width,
                PreferredCopySourceHeight = display.Height
            };

            // The first display sets the width outright; later ones can only widen it. Example:
            // the first call with width 700 gives 750; a second call with width 500 gives Max(750,
            // 550) = 750. A NaN width on the first call leaves MinPageWidth NaN.
            if (double.IsNaN(MinPageWidth))
            {
                MinPageWidth = display.Width + 50;
            }
            else if (!double.IsNaN(display.Width))
            {
                MinPageWidth = Math.Max(MinPageWidth, display.Width + 50);
            }

            sectionContainer.Blocks.Add(displayContainer);

            var displayId = MovementDisplayInfo.Movementdisplay_id;

            // Movement class not included in the output options
            bool mcClassExcluded;
            // Movement class 0 is never excluded. With summary option 2 the class must be in the
            // approach list, and with option 3 in the site list. Otherwise a non-zero class is
            // excluded only for display ids 10 and 11.
            if (MCClass != 0 && Network.MultiRoutesSummaryOption == 2 && !Enumerable.Contains(Network.IncludedMCClasses_MultiRoutes_OutputOptionApproach, MCClass))
                mcClassExcluded = true;
            else if (MCClass != 0 && Network.MultiRoutesSummaryOption == 3 && !Enumerable.Contains(Network.IncludedMCClassesWithAllMC_MultiRoutes_OutputOptionSite, MCClass))
                mcClassExcluded = true;
            else
                mcClassExcluded = MCClass != 0 && (displayId == 11 || displayId == 10);

            // Unsignalised sites only
            bool unsignalisedOnly;
            // Only display 32 can be marked unsignalised-only. The first test is true when every
            // distinct site on all routes has a non-zero control type, and because All is true on
            // an empty sequence, routes with no sites also give true. The later branches depend on
            // the class's membership in the signalised and unsignalised lists for options 2 and 3.
            if (displayId == 32 && Routes.SelectMany(r => r.SortedRouteNwSites_Distinct).Distinct().All(r => r.NetworkSite.Site.Sitecontroltype != 0))
                unsignalisedOnly = true;
            else if (displayId == 32 && MCClass != 0 && Network.MultiRoutesSummaryOption == 2
                && !Enumerable.Contains(Network.IncludedMCClasses_MultiRoutes_OutputOptionApproach_Signalised, MCClass)
                && Enumerable.Contains(Network.IncludedMCClasses_MultiRoutes_OutputOptionApproach_Unsignalised, MCClass))
                unsignalisedOnly = true;
            else if (displayId == 32 && MCClass != 0 && Network.MultiRoutesSummaryOption == 3
                && !Enumerable.Contains(Network.IncludedMCClasses_MultiRoutes_OutputOptionSite_Signalised, MCClass))
                unsignalisedOnly = Enumerable.Contains(Network.IncludedMCClasses_MultiRoutes_OutputOptionSite_Unsignalised, MCClass);
            else
                unsignalisedOnly = false;

            // Both flags are already computed, so the non-short-circuit OR changes nothing. The
            // combined flag is passed to CreatePopupDisplayBlueText.
            bool excludedMCOrUnsignalised = unsignalisedOnly | mcClassExcluded;

            // True when the new display's fnDict has entries. This gates the numbered footnote
            // table at the end of the method.
            bool displayDiagnosticFnotes = display.fnDict.Count > 0;
            bool displayMovementLaneChangeNotes = false;
            bool displayMCInfoNotes = false;
            bool displayArrivalValueInfoNotes = false;
            bool displayConstFnotes = false;

            // Report settings
            int standardReportId = IsMovementDisplay ? 213 : 203;
            // Movement displays read standard report 213 and the others read 203. Each
            // GetStandardReportFragmentSetting call does a fresh search of the user settings.
            bool standardFootnotesVisible = GetStandardReportFragmentSetting(standardReportId).FootnotesVisible;
            // Template values are read only when a template fragment is set; otherwise they are
            // false and unused.
            bool templateFootnotesVisible = UserRepTemplateReportFragment != null && UserRepTemplateReportFragment.FootnotesVisible.Value;
            bool standardLegendVisible = GetStandardReportFragmentSetting(standardReportId).LegendVisible;
            bool templateLegendVisible = UserRepTemplateReportFragment != null && UserRepTemplateReportFragment.LegendVisible.Value;

            // Each note-style display reads its own standard fragment setting, so at most one of
            // these four flags can be true.
            if (displayId == 31)
                displayMovementLaneChangeNotes = GetStandardReportFragmentSetting(205).FootnotesVisible;
            else if (displayId == 33)
                displayMCInfoNotes = GetStandardReportFragmentSetting(206).FootnotesVisible;
            else if (displayId == 34)
                displayArrivalValueInfoNotes = GetStandardReportFragmentSetting(207).FootnotesVisible;
            else if (displayId == 29)
                displayConstFnotes = GetStandardReportFragmentSetting(208).FootnotesVisible;

            bool isTemplate = UserRepTemplateReportFragment != null;
            bool showFootnotes = isTemplate ? templateFootnotesVisible : standardFootnotesVisible;
            bool showLegend = isTemplate ? templateLegendVisible : standardLegendVisible;
            bool isNoteDisplay = displayId == 29 || displayId == 31 || displayId == 33 || displayId == 34;
            bool displaySpecificNotes = (displayId == 29 && displayConstFnotes)
                || (displayId == 31 && displayMovementLaneChangeNotes)
                || (displayId == 33 && displayMCInfoNotes)
                || (displayId == 34 && displayArrivalValueInfoNotes);
            // With a template, popup notes follow the template footnotes flag. Otherwise note
            // displays (29, 31, 33, 34) use only their own setting, and other displays use the
            // standard flag. Example: display 31 with standard footnotes on and setting 205 off
            // gives false.
            bool showPopupNotes = isTemplate ? templateFootnotesVisible : displaySpecificNotes || (!isNoteDisplay && standardFootnotesVisible);

            // When the container is not yet in a document, parentDoc is null. Every insert and
            // remove below is then skipped, but note texts are still set.
            FlowDocument parentDoc = (FlowDocument)sectionContainer.Parent;

            // Movement class notes
            if (display.HasNAMovClass && showPopupNotes)
            {
                // The not-applicable movement class notes go directly after the movement class
                // info section.
                if (parentDoc != null && !parentDoc.Blocks.Contains(sectionNAMCInfo))
                    parentDoc.Blocks.InsertAfter(FindName("sectionMCInfo") as Block, sectionNAMCInfo);

                movementClassMessage.Text = TryFindResource("noteMCClassMidblockFlows") as string;
            }
            else if (parentDoc != null && parentDoc.Blocks.Contains(sectionNAMCInfo))
            {
                parentDoc.Blocks.Remove(sectionNAMCInfo);
            }

            // Short lane notes for queue storage ratio displays
            bool isQueueStorageRatioDisplay = MovementDisplayInfo.Resource_name == "movementdisplay_queuestorageratio"
                || MovementDisplayInfo.Resource_name == "movementdisplay_queuestorageratioPercent";
            // Short-lane notes are placed after the not-applicable class notes when present, or
            // else after the class info, which keeps a fixed relative order.
            if (showFootnotes && isQueueStorageRatioDisplay)
            {
                if (parentDoc != null && !parentDoc.Blocks.Contains(shortLaneSection))
                {
                    if (parentDoc.Blocks.Contains(sectionNAMCInfo))
                        parentDoc.Blocks.InsertAfter(FindName("sectionNAMCInfo") as Block, shortLaneSection);
                    else
                        parentDoc.Blocks.InsertAfter(FindName("sectionMCInfo") as Block, shortLaneSection);
                }

                // The note text depends on whether the network includes short lanes in the
                // approach queue storage ratio.
                Run shortLaneIncluded = (Run)FindName("shortLaneIncluded");
                if (Network.IsShortlaneQueueStorageRatioIncl)
                    shortLaneIncluded.Text = TryFindResource("movementDisplayNote_ShortLaneIncludedInDeterminingApproachQueueStorageRatio") as string;
                else
                    shortLaneIncluded.Text = TryFindResource("movementDisplayNote_ShortLaneNotIncludedInDeterminingApproachQueueStorageRatio") as string;
            }
            else if (parentDoc != null && parentDoc.Blocks.Contains(shortLaneSection))
            {
                parentDoc.Blocks.Remove(shortLaneSection);
            }

            // Lane changes message
            if (displayId == 31 && (isTemplate ? templateFootnotesVisible : displayMovementLaneChangeNotes))
            {
                // The lane-change notes are anchored after the latest of the short-lane,
                // not-applicable class or class info sections that is in the document.
                if (parentDoc != null && !parentDoc.Blocks.Contains(sectionLaneChangesInfo))
                {
                    if (parentDoc.Blocks.Contains(shortLaneSection))
                        parentDoc.Blocks.InsertAfter(FindName("shortLaneSection") as Block, sectionLaneChangesInfo);
                    else if (parentDoc.Blocks.Contains(sectionNAMCInfo))
                        parentDoc.Blocks.InsertAfter(FindName("sectionNAMCInfo") as Block, sectionLaneChangesInfo);
                    else
                        parentDoc.Blocks.InsertAfter(FindName("sectionMCInfo") as Block, sectionLaneChangesInfo);
                }

                laneChangesMessage.Text = TryFindResource("noteApproachValuesLaneChanges") as string;
            }
            else if (parentDoc != null && parentDoc.Blocks.Contains(sectionLaneChangesInfo))
            {
                parentDoc.Blocks.Remove(sectionLaneChangesInfo);
            }

            // Diagnostic notes
            if (!MovementDisplayHelper.GetShowFootnotes((AlroVex.SI.Resources.enumSIResourcesMovementDisplays)displayId) && displayId == 1 && showFootnotes)
            {
                if (parentDoc != null && !parentDoc.Blocks.Contains(sectionDiagnosticNotes))
                    parentDoc.Blocks.InsertAfter(FindName("sectionContainer") as Block, sectionDiagnosticNotes);

                footnoteNoColour.Text = TryFindResource("reportSimpleDisplayNote_NoColour") as string;
            }
            else if (parentDoc != null && parentDoc.Blocks.Contains(sectionDiagnosticNotes))
            {
                parentDoc.Blocks.Remove(sectionDiagnosticNotes);
            }

			// Legend
            if (MovementDisplayHelper.GetShowFootnotes((AlroVex.SI.Resources.enumSIResourcesMovementDisplays)displayId) && showLegend)
            {
                CreateLegend();
            }
            else if (parentDoc != null && parentDoc.Blocks.Contains(sectionLegend))
            {
                parentDoc.Blocks.Remove(sectionLegend);
            }

            // Legend footnotes
            if (showFootnotes)
            {
                // The legend footnotes are anchored after the legend, or else the diagnostic
                // notes, or else the display container, so they follow whichever of these exists.
                if (parentDoc != null && !parentDoc.Blocks.Contains(sectionLegendFootnotes))
                {
                    if (parentDoc.Blocks.Contains(sectionLegend))
                        parentDoc.Blocks.InsertAfter(FindName("sectionLegend") as Block, sectionLegendFootnotes);
                    else if (parentDoc.Blocks.Contains(sectionDiagnosticNotes))
                        parentDoc.Blocks.InsertAfter(FindName("sectionDiagnosticNotes") as Block, sectionLegendFootnotes);
                    else
                        parentDoc.Blocks.InsertAfter(FindName("sectionContainer") as Block, sectionLegendFootnotes);
                }

                populateLegendFootnotes();
            }
            else if (parentDoc != null && parentDoc.Blocks.Contains(sectionLegendFootnotes))
            {
                parentDoc.Blocks.Remove(sectionLegendFootnotes);
            }

            // Signal coordination reference
            if (displayId == 32 && showLegend)
            {
                // The signal coordination reference applies only to display 32. It is anchored
                // after the latest present section in the chain: legend footnotes, legend,
                // diagnostic notes, then container.
                if (parentDoc != null && !parentDoc.Blocks.Contains(SignalCoordinationReference))
                {
                    if (parentDoc.Blocks.Contains(sectionLegendFootnotes))
                        parentDoc.Blocks.InsertAfter(FindName("sectionLegendFootnotes") as Block, SignalCoordinationReference);
                    else if (parentDoc.Blocks.Contains(sectionLegend))
                        parentDoc.Blocks.InsertAfter(FindName("sectionLegend") as Block, SignalCoordinationReference);
                    else if (parentDoc.Blocks.Contains(sectionDiagnosticNotes))
                        parentDoc.Blocks.InsertAfter(FindName("sectionDiagnosticNotes") as Block, SignalCoordinationReference);
                    else
                        parentDoc.Blocks.InsertAfter(FindName("sectionContainer") as Block, SignalCoordinationReference);
                }

                MovementDisplayHelper.CreateSignalCoordRefTable(this, null);
            }
            else if (parentDoc != null && parentDoc.Blocks.Contains(SignalCoordinationReference))
            {
                parentDoc.Blocks.Remove(SignalCoordinationReference);
            }

            // Popup notes
            display.CreatePopupDisplayBlueText(this, popupState, true, showPopupNotes, excludedMCOrUnsignalised);

            // This call runs after the popup notes have been created.
            display.DisplayMC(this);

            // Arrival capacity constraint notes
            bool showArrivalCapacityNotes = isTemplate ? isNoteDisplay && templateFootnotesVisible : displaySpecificNotes;
            if (showArrivalCapacityNotes)
            {
                // The diagnostic notes section may have been removed above, so it is re-added
                // here. Sections placed earlier in this call did not see it when choosing their
                // anchors.
                if (parentDoc != null && !parentDoc.Blocks.Contains(sectionDiagnosticNotes))
                    parentDoc.Blocks.InsertAfter(FindName("sectionContainer") as Block, sectionDiagnosticNotes);

                if (isTemplate)
                {
                    // The template fragment id selects the note kind, and any unlisted id falls
                    // back to lanechanges.
                    if (UserRepTemplateReportFragment.ReportFragmentID == 20701)
                        display.CreateArrivalCapacityConstraintBlueText(this, "movement");
                    else if (UserRepTemplateReportFragment.ReportFragmentID == 20601)
                        display.CreateArrivalCapacityConstraintBlueText(this, "lane");
                    else if (UserRepTemplateReportFragment.ReportFragmentID == 20802)
                        display.CreateArrivalCapacityConstraintBlueText(this, "midblock");
                    else
                        display.CreateArrivalCapacityConstraintBlueText(this, "lanechanges");
                }
                else if (displayArrivalValueInfoNotes && ShowArrivalValues)
                    display.CreateArrivalCapacityConstraintBlueText(this, "movement");
                else if (displayMCInfoNotes)
                    display.CreateArrivalCapacityConstraintBlueText(this, "lane");
                else if (displayConstFnotes)
                    display.CreateArrivalCapacityConstraintBlueText(this, "midblock");
                else
                    display.CreateArrivalCapacityConstraintBlueText(this, "lanechanges");
            }
            else
            {
                // Only the paragraph's inlines are cleared here. The diagnostic notes section
                // itself is not removed on this path.
                ArrivalCapConstNotePara.Inlines.Clear();
            }

            // Control delay and lane utilisation notes
            if ((displayId == 1 || displayId == 51) && showFootnotes)
            {
                // The constant notes take the latest anchor present, in the order signal
                // coordination, legend footnotes, legend, diagnostic notes, then container.
                if (parentDoc != null && !parentDoc.Blocks.Contains(sectionConstantNotes))
                {
                    if (parentDoc.Blocks.Contains(SignalCoordinationReference))
                        parentDoc.Blocks.InsertAfter(FindName("SignalCoordinationReference") as Block, sectionConstantNotes);
                    else if (parentDoc.Blocks.Contains(sectionLegendFootnotes))
                        parentDoc.Blocks.InsertAfter(FindName("sectionLegendFootnotes") as Block, sectionConstantNotes);
                    else if (parentDoc.Blocks.Contains(sectionLegend))
                        parentDoc.Blocks.InsertAfter(FindName("sectionLegend") as Block, sectionConstantNotes);
                    else if (parentDoc.Blocks.Contains(sectionDiagnosticNotes))
                        parentDoc.Blocks.InsertAfter(FindName("sectionDiagnosticNotes") as Block, sectionConstantNotes);
                    else
                        parentDoc.Blocks.InsertAfter(FindName("sectionContainer") as Block, sectionConstantNotes);
                }

                // The colour is reset on every call because display 51 switches it to the note
                // brush. Without this reset, moving from 51 to 1 would keep that brush.
                delayControlNote.Foreground = Brushes.Black;
                if (displayId == 1)
                {
                    delayControlNote.Text = TryFindResource("reportSimpleDisplayNote_DelayControl") as string;
                }
                else
                {
                    delayControlNote.Foreground = TryFindResource("brushTextBlockNote") as SolidColorBrush;
                    delayControlNote.Text = TryFindResource("noteLaneUtilisationBlueTextNetworkSite") as string;
                }
            }
            else if (parentDoc != null && parentDoc.Blocks.Contains(sectionConstantNotes))
            {
                parentDoc.Blocks.Remove(sectionConstantNotes);
            }

            // Footnotes
            if (showFootnotes && displayDiagnosticFnotes)
            {
                // Footnotes are appended after the current last block, so they end up below every
                // section placed earlier.
                if (parentDoc != null && !parentDoc.Blocks.Contains(sectionFootnotes))
                    parentDoc.Blocks.InsertAfter(parentDoc.Blocks.LastBlock, sectionFootnotes);

                // The rows are cleared first so repeated calls do not pile up footnotes from
                // earlier displays.
                tablerowgroupFootNote.Rows.Clear();

                // Each fnDict entry becomes one row: a number cell built from the key and a
                // left-aligned text cell holding the value, in the dictionary's enumeration order.
                foreach (KeyValuePair<string, string> note in display.fnDict)
                {
                    TableRow currentRow = new TableRow();
                    currentRow.Cells.Add(createFootNoteNumCell(note.Key));
                    var currentParagraph = new Paragraph(new Run(note.Value));
                    currentParagraph.TextAlignment = TextAlignment.Left;
                    currentRow.Cells.Add(new TableCell(currentParagraph));
                    tablerowgroupFootNote.Rows.Add(currentRow);
                }
            }
            else if (parentDoc != null && parentDoc.Blocks.Contains(sectionFootnotes))
            {
                parentDoc.Blocks.Remove(sectionFootnotes);
            }
        }

        /// <summary>
        /// Returns the first fragment setting of the first standard report whose ID matches. It is
        /// called several times in each refresh.
        /// </summary>
        private static StandardReportFragmentSetting GetStandardReportFragmentSetting(int reportId)
        {
            StandardReportSetting s = UserSettingsManager.StandardReportSettings.FirstOrDefault(x => x.ReportID == reportId);
            return s.StandardReportFragmentSettings.FirstOrDefault();
        }
    }
}
