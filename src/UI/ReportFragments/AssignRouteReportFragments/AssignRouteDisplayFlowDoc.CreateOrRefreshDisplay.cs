/*
 * Rebuilds the route diagram inside a flow document, then shows or hides each optional note,
 * legend and footnote section to match the current settings. It first saves the popup state of any
 * existing display, disposes that display and clears the container. It stops early when there is
 * no route; otherwise it builds a new display from the movement display info and wraps it in a
 * bitmappable block. Visibility flags come from the user report template fragment when one is set,
 * and from the stored standard report settings otherwise. Each optional section is inserted into
 * or removed from the parent document, anchored after the nearest earlier section already present,
 * so the order of these steps sets the final block order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.ReportFragments.AssignRouteReportFragments
{
    public partial class AssignRouteDisplayFlowDoc : BaseRouteOutputFlowDocument
    {
        #region Public Methods


        /// <summary>
        /// Can be called again on every refresh. Each section is inserted only when the parent
        /// document does not already contain it, so repeated calls do not duplicate blocks. Popup
        /// state taken from the old display is handed to the new one further down.
        /// </summary>
        public void CreateOrRefreshDisplay()
        {
            // Stays null on the first build, when there is no display yet. It is passed to
            // CreatePopupDisplayBlueText so the new display can bring back the popups of the one
            // it replaces.
            List<SimpleDisplayLinkPopupInfo> popups = null;

            if (display != null)
            {
                // The state has to be read here, before the dispose call below tears the old
                // display down.
                popups = display.CapturePopupState();
            }

            DisposeNetworkDisplay();
            sectionContainer.Blocks.Clear();

            // On this early return the diagram area is left empty. The optional sections in the
            // parent document keep whatever state the previous call left them in.
            if (this.Route == null)
            {
                return;
            }

            //Create diagram for display
            display = SimpleDisplayFactory.CreateNetworkDisplay((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, IsMovementDisplay);
            display.HorizontalAlignment = HorizontalAlignment.Left;
            display.MCClass = MCClass;
            display.IsAssignOutput = true;
            display.Network = Route.Network;
            display.Route = this.Route;
            display.AssignScheme = AssignScheme;
            // ShowRouteAsPartOfNetwork follows the user's route output option, while
            // ForceShowRouteAsPartOfNetwork is always set false for this output.
            display.ShowRouteAsPartOfNetwork = UserSettingsManager.Options_RouteOutput.IsRouteShownAsPartOfNetwork;
            display.MovementDisplayInfo = this.MovementDisplayInfo;
            display.ShowArrivalValues = this.ShowArrivalValues;
            display.ShowInputValues = this.ShowInputValues;
            display.ForceShowRouteAsPartOfNetwork = false;

            // The preferred copy size is taken from the display's Width and Height, which may
            // still be NaN at this point.
            var ct = new BitmappableBlockUIContainer(display)
            {
                PreferredCopySourceWidth = display.Width,
                PreferredCopySourceHeight = display.Height
            };

            // MinPageWidth only grows across refreshes, to fit the widest display plus a 50
            // margin. Example: 600 with a display 700 wide gives 750; a later display 400 wide
            // leaves 750, since 450 is smaller. The NaN check on display.Width matters because
            // Math.Max returns NaN when either argument is NaN.
            if (double.IsNaN(MinPageWidth))
            {
                MinPageWidth = display.Width + 50;
            }
            else if (!double.IsNaN(display.Width))
            {
                MinPageWidth = Math.Max(MinPageWidth, display.Width + 50);
            }

            sectionContainer.Blocks.Add(ct);

            # region Footnotes

            int displayId = MovementDisplayInfo.Movementdisplay_id;

            // A zero MCClass is never excluded. For summary options 1, 2 and 3, the class is
            // excluded when it is missing from that option's included list. Otherwise (class
            // present, or any other option) it is excluded only on display IDs 10 and 11. Example:
            // option 2 with a class that is in the approach list, on display 11, still counts as
            // excluded.
            bool isMCClassExcluded = false;
            if (MCClass != 0)
            {
                if (Route.RouteSummaryOption == 1 && !Route.IncludedMCClasses.Contains(MCClass))
                {
                    isMCClassExcluded = true;
                }
                else if (Route.RouteSummaryOption == 2 && !Route.IncludedMCClasses_OutputOptionApproach.Contains(MCClass))
                {
                    isMCClassExcluded = true;
                }
                else if (Route.RouteSummaryOption == 3 && !Route.IncludedMCClasses_OutputOptionSite.Contains(MCClass))
                {
                    isMCClassExcluded = true;
                }
                else
                {
                    isMCClassExcluded = displayId == 11 || displayId == 10;
                }
            }

            // Worked out only for display 32. It is true when every distinct route site has a
            // nonzero Sitecontroltype; LINQ All also returns true for an empty site list.
            // Otherwise, for a nonzero class, it is true only when the class is in the option's
            // unsignalised list and not in its signalised list.
            bool isUnsignalised = false;
            if (displayId == 32)
            {
                if (Route.SortedRouteNwSites_Distinct.All(r => r.NetworkSite.Site.Sitecontroltype != 0))
                {
                    isUnsignalised = true;
                }
                else if (MCClass != 0)
                {
                    if (Route.RouteSummaryOption == 1)
                    {
                        isUnsignalised = !Route.IncludedMCClasses_Signalised.Contains(MCClass) && Route.IncludedMCClasses_Unsignalised.Contains(MCClass);
                    }
                    else if (Route.RouteSummaryOption == 2)
                    {
                        isUnsignalised = !Route.IncludedMCClasses_OutputOptionApproach_Signalised.Contains(MCClass) && Route.IncludedMCClasses_OutputOptionApproach_Unsignalised.Contains(MCClass);
                    }
                    else if (Route.RouteSummaryOption == 3)
                    {
                        isUnsignalised = !Route.IncludedMCClasses_OutputOptionSite_Signalised.Contains(MCClass) && Route.IncludedMCClasses_OutputOptionSite_Unsignalised.Contains(MCClass);
                    }
                }
            }

            // Either condition makes the display show its values as not applicable. The result is
            // passed to CreatePopupDisplayBlueText below.
            bool isNAValues = isUnsignalised | isMCClassExcluded;
            // The count is taken here, before CreatePopupDisplayBlueText and DisplayMC run. The
            // footnote rows at the end are read from the same dictionary after those calls.
            bool show_AC_column = (display.fnDict.Count > 0);

            // Takes the first fragment setting of the first standard report whose ReportID
            // matches.
            StandardReportFragmentSetting GetReportFragmentSetting(int reportID) =>
                UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == reportID).StandardReportFragmentSettings.FirstOrDefault();

            // Report setting 309 is read for movement displays and 304 for the rest. The legend
            // flag below uses the same pair.
            bool footnotesVisible = GetReportFragmentSetting(IsMovementDisplay ? 309 : 304).FootnotesVisible;
            bool fragmentFootnotesVisible = UserRepTemplateReportFragment != null && (bool)UserRepTemplateReportFragment.FootnotesVisible;

            bool laneChangesFootnotesVisible = false;
            bool laneFootnotesVisible = false;
            bool movementFootnotesVisible = false;
            bool midblockFootnotesVisible = false;

            // At most one of these four flags can be set, picked by display ID: 31 reads 310, 33
            // reads 311, 34 reads 307 and 29 reads 308.
            if (displayId == 31)
            {
                laneChangesFootnotesVisible = GetReportFragmentSetting(310).FootnotesVisible;
            }
            else if (displayId == 33)
            {
                laneFootnotesVisible = GetReportFragmentSetting(311).FootnotesVisible;
            }
            else if (displayId == 34)
            {
                movementFootnotesVisible = GetReportFragmentSetting(307).FootnotesVisible;
            }
            else if (displayId == 29)
            {
                midblockFootnotesVisible = GetReportFragmentSetting(308).FootnotesVisible;
            }

            bool legendVisible = GetReportFragmentSetting(IsMovementDisplay ? 309 : 304).LegendVisible;
            bool fragmentLegendVisible = UserRepTemplateReportFragment != null && (bool)UserRepTemplateReportFragment.LegendVisible;

            // These are the same four IDs that have their own footnote flag above.
            bool isArrivalDisplay = displayId == 29 || displayId == 31 || displayId == 33 || displayId == 34;

            // When a report template fragment is present, its flags replace the stored report
            // settings.
            bool showFootnotes = UserRepTemplateReportFragment != null ? fragmentFootnotesVisible : footnotesVisible;
            bool showLegend = UserRepTemplateReportFragment != null ? fragmentLegendVisible : legendVisible;
            // With a template the template flag wins. For the four arrival IDs only that display's
            // own flag counts. All other displays use the general footnote flag.
            bool showDisplayFootnotes;
            if (UserRepTemplateReportFragment != null)
            {
                showDisplayFootnotes = fragmentFootnotesVisible;
            }
            else if (isArrivalDisplay)
            {
                showDisplayFootnotes = laneChangesFootnotesVisible || laneFootnotesVisible || movementFootnotesVisible || midblockFootnotesVisible;
            }
            else
            {
                showDisplayFootnotes = footnotesVisible;
            }

            // This is null while the container is not yet part of a document, so every insert and
            // remove below is guarded on it.
            FlowDocument parentDocument = (FlowDocument)sectionContainer.Parent;

            // The not-applicable class section is inserted only when sectionMCInfo is present to
            // anchor it. Its message text is set even when the parent document is null.
            if (display.HasNAMovClass && showDisplayFootnotes)
            {
                if (parentDocument != null && !parentDocument.Blocks.Contains(sectionNAMCInfo) && parentDocument.Blocks.Contains(sectionMCInfo))
                {
                    parentDocument.Blocks.InsertAfter(FindName("sectionMCInfo") as Block, sectionNAMCInfo);
                }
                movementClassMessage.Text = TryFindResource("noteMCClassMidblockFlows") as string;
            }
            else
            {
                if (parentDocument != null && parentDocument.Blocks.Contains(sectionNAMCInfo))
                {
                    parentDocument.Blocks.Remove(sectionNAMCInfo);
                }
            }

            // This applies only to the two queue storage ratio displays, matched by resource name.
            // The section goes after the not-applicable class section when that is present,
            // otherwise after sectionMCInfo.
            if (showFootnotes && (MovementDisplayInfo.Resource_name == "movementdisplay_queuestorageratio" || MovementDisplayInfo.Resource_name == "movementdisplay_queuestorageratioPercent"))
            {
                if (parentDocument != null && !parentDocument.Blocks.Contains(shortLaneSection))
                {
                    if (parentDocument.Blocks.Contains(sectionNAMCInfo))
                    {
                        parentDocument.Blocks.InsertAfter(FindName("sectionNAMCInfo") as Block, shortLaneSection);
                    }
                    else
                    {
                        parentDocument.Blocks.InsertAfter(FindName("sectionMCInfo") as Block, shortLaneSection);
                    }
                }

                // The note text follows the network's flag for whether short lanes count toward
                // the approach queue storage ratio.
                var shortLaneIncludedRun = (Run)FindName("shortLaneIncluded");
                if (Route.Network.IsShortlaneQueueStorageRatioIncl)
                {
                    shortLaneIncludedRun.Text = TryFindResource("movementDisplayNote_ShortLaneIncludedInDeterminingApproachQueueStorageRatio") as string;
                }
                else
                {
                    shortLaneIncludedRun.Text = TryFindResource("movementDisplayNote_ShortLaneNotIncludedInDeterminingApproachQueueStorageRatio") as string;
                }
            }
            else
            {
                if (parentDocument != null && parentDocument.Blocks.Contains(shortLaneSection))
                {
                    parentDocument.Blocks.Remove(shortLaneSection);
                }
            }

            // This is for display 31 only. Its anchor is the first section present among the short
            // lane, not-applicable class and MC info sections, so the sections inserted above come
            // before it.
            if (displayId == 31 && showDisplayFootnotes)
            {
                if (parentDocument != null && !parentDocument.Blocks.Contains(sectionLaneChangesInfo))
                {
                    if (parentDocument.Blocks.Contains(shortLaneSection))
                    {
                        parentDocument.Blocks.InsertAfter(FindName("shortLaneSection") as Block, sectionLaneChangesInfo);
                    }
                    else if (parentDocument.Blocks.Contains(sectionNAMCInfo))
                    {
                        parentDocument.Blocks.InsertAfter(FindName("sectionNAMCInfo") as Block, sectionLaneChangesInfo);
                    }
                    else
                    {
                        parentDocument.Blocks.InsertAfter(FindName("sectionMCInfo") as Block, sectionLaneChangesInfo);
                    }
                }
                laneChangesMessage.Text = TryFindResource("noteApproachValuesLaneChanges") as string;
            }
            else
            {
                if (parentDocument != null && parentDocument.Blocks.Contains(sectionLaneChangesInfo))
                {
                    parentDocument.Blocks.Remove(sectionLaneChangesInfo);
                }
            }

            // This shows the diagnostic no-colour note for display 1 when the helper reports no
            // footnotes for that display. A removal here can be reversed further down, where
            // arrival displays insert the same section again.
            if (!MovementDisplayHelper.GetShowFootnotes((enumSIResourcesMovementDisplays)displayId) && display.MovementDisplayInfo.Movementdisplay_id == 1 && showFootnotes)
            {
                if (parentDocument != null && !parentDocument.Blocks.Contains(sectionDiagnosticNotes))
                {
                    parentDocument.Blocks.InsertAfter(FindName("sectionContainer") as Block, sectionDiagnosticNotes);
                }
                footnoteNoColour.Text = TryFindResource("reportSimpleDisplayNote_NoColour") as string;
            }
            else
            {
                if (parentDocument != null && parentDocument.Blocks.Contains(sectionDiagnosticNotes))
                {
                    parentDocument.Blocks.Remove(sectionDiagnosticNotes);
                }
            }

            // CreateLegend is called only when the helper allows footnotes for this display and
            // the legend is wanted. Otherwise any legend section is removed.
            if (MovementDisplayHelper.GetShowFootnotes((enumSIResourcesMovementDisplays)displayId) && showLegend)
            {
                CreateLegend();
            }
            else
            {
                if (parentDocument != null && parentDocument.Blocks.Contains(sectionLegend))
                {
                    parentDocument.Blocks.Remove(sectionLegend);
                }
            }

            // The legend footnotes are anchored after the legend, then the diagnostic notes, then
            // the container, whichever comes first in that order. They are repopulated on each
            // call while shown.
            if (showFootnotes)
            {
                if (parentDocument != null && !parentDocument.Blocks.Contains(sectionLegendFootnotes))
                {
                    if (parentDocument.Blocks.Contains(sectionLegend))
                    {
                        parentDocument.Blocks.InsertAfter(FindName("sectionLegend") as Block, sectionLegendFootnotes);
                    }
                    else if (parentDocument.Blocks.Contains(sectionDiagnosticNotes))
                    {
                        parentDocument.Blocks.InsertAfter(FindName("sectionDiagnosticNotes") as Block, sectionLegendFootnotes);
                    }
                    else
                    {
                        parentDocument.Blocks.InsertAfter(FindName("sectionContainer") as Block, sectionLegendFootnotes);
                    }
                }
                populateLegendFootnotes();
            }
            else
            {
                if (parentDocument != null && parentDocument.Blocks.Contains(sectionLegendFootnotes))
                {
                    parentDocument.Blocks.Remove(sectionLegendFootnotes);
                }
            }

            // This runs after the sections are arranged. It restores the captured popups and
            // passes the footnote and not-applicable flags.
            display.CreatePopupDisplayBlueText(this, popups, false, showDisplayFootnotes, isNAValues);

            display.DisplayMC(this);

            // With a template, the fragment ID picks the note type: 30701 gives movement, 31101
            // lane, 30802 midblock, and any other ID gives lanechanges. Without a template the
            // flags are tried in order. Example: display 34 with movement footnotes on but
            // ShowArrivalValues off falls through the lane and midblock flags, which are only set
            // for 33 and 29, and ends up with lanechanges.
            if (isArrivalDisplay && showDisplayFootnotes)
            {
                if (parentDocument != null && !parentDocument.Blocks.Contains(sectionDiagnosticNotes))
                {
                    parentDocument.Blocks.InsertAfter(FindName("sectionContainer") as Block, sectionDiagnosticNotes);
                }

                if (UserRepTemplateReportFragment != null)
                {
                    if (UserRepTemplateReportFragment.ReportFragmentID == 30701)
                    {
                        display.CreateArrivalCapacityConstraintBlueText(this, "movement");
                    }
                    else if (UserRepTemplateReportFragment.ReportFragmentID == 31101)
                    {
                        display.CreateArrivalCapacityConstraintBlueText(this, "lane");
                    }
                    else if (UserRepTemplateReportFragment.ReportFragmentID == 30802)
                    {
                        display.CreateArrivalCapacityConstraintBlueText(this, "midblock");
                    }
                    else
                    {
                        display.CreateArrivalCapacityConstraintBlueText(this, "lanechanges");
                    }
                }
                else if (movementFootnotesVisible && ShowArrivalValues)
                {
                    display.CreateArrivalCapacityConstraintBlueText(this, "movement");
                }
                else if (laneFootnotesVisible)
                {
                    display.CreateArrivalCapacityConstraintBlueText(this, "lane");
                }
                else if (midblockFootnotesVisible)
                {
                    display.CreateArrivalCapacityConstraintBlueText(this, "midblock");
                }
                else
                {
                    display.CreateArrivalCapacityConstraintBlueText(this, "lanechanges");
                }
            }
            else
            {
                // Clearing the paragraph keeps an earlier arrival note from staying visible after
                // switching to another display.
                ArrivalCapConstNotePara.Inlines.Clear();
            }

            // This is for display IDs 1 and 51. If none of the four anchors is present, including
            // the container, the section is not inserted, but its note text is still set.
            if ((display.MovementDisplayInfo.Movementdisplay_id == 1 || display.MovementDisplayInfo.Movementdisplay_id == 51) && showFootnotes)
            {
                if (parentDocument != null && !parentDocument.Blocks.Contains(sectionConstantNotes))
                {
                    if (parentDocument.Blocks.Contains(sectionLegendFootnotes))
                    {
                        parentDocument.Blocks.InsertAfter(FindName("sectionLegendFootnotes") as Block, sectionConstantNotes);
                    }
                    else if (parentDocument.Blocks.Contains(sectionLegend))
                    {
                        parentDocument.Blocks.InsertAfter(FindName("sectionLegend") as Block, sectionConstantNotes);
                    }
                    else if (parentDocument.Blocks.Contains(sectionDiagnosticNotes))
                    {
                        parentDocument.Blocks.InsertAfter(FindName("sectionDiagnosticNotes") as Block, sectionConstantNotes);
                    }
                    else if (parentDocument.Blocks.Contains(sectionContainer))
                    {
                        parentDocument.Blocks.InsertAfter(FindName("sectionContainer") as Block, sectionConstantNotes);
                    }
                }

                // The foreground is reset to black first, so that switching from display 51 back
                // to 1 does not keep the note brush.
                delayControlNote.Foreground = Brushes.Black;
                if (display.MovementDisplayInfo.Movementdisplay_id == 1)
                {
                    delayControlNote.Text = TryFindResource("reportSimpleDisplayNote_DelayControl") as string;
                }
                else
                {
                    delayControlNote.Foreground = TryFindResource("brushTextBlockNote") as SolidColorBrush;
                    delayControlNote.Text = TryFindResource("noteLaneUtilisationBlueTextNetworkSite") as string;
                }
            }
            else
            {
                if (parentDocument != null && parentDocument.Blocks.Contains(sectionConstantNotes))
                {
                    parentDocument.Blocks.Remove(sectionConstantNotes);
                }
            }

            // This is for display 32 with the legend shown. It uses a five-step anchor chain
            // ending at the container, and the reference table is rebuilt on every call.
            if (displayId == 32 && showLegend)
            {
                if (parentDocument != null && !parentDocument.Blocks.Contains(SignalCoordinationReference))
                {
                    if (parentDocument.Blocks.Contains(sectionConstantNotes))
                    {
                        parentDocument.Blocks.InsertAfter(FindName("sectionConstantNotes") as Block, SignalCoordinationReference);
                    }
                    else if (parentDocument.Blocks.Contains(sectionLegendFootnotes))
                    {
                        parentDocument.Blocks.InsertAfter(FindName("sectionLegendFootnotes") as Block, SignalCoordinationReference);
                    }
                    else if (parentDocument.Blocks.Contains(sectionLegend))
                    {
                        parentDocument.Blocks.InsertAfter(FindName("sectionLegend") as Block, SignalCoordinationReference);
                    }
                    else if (parentDocument.Blocks.Contains(sectionDiagnosticNotes))
                    {
                        parentDocument.Blocks.InsertAfter(FindName("sectionDiagnosticNotes") as Block, SignalCoordinationReference);
                    }
                    else
                    {
                        parentDocument.Blocks.InsertAfter(FindName("sectionContainer") as Block, SignalCoordinationReference);
                    }
                }
                MovementDisplayHelper.CreateSignalCoordRefTable(this, null);
            }
            else
            {
                if (parentDocument != null && parentDocument.Blocks.Contains(SignalCoordinationReference))
                {
                    parentDocument.Blocks.Remove(SignalCoordinationReference);
                }
            }

            #region Populate Footnote column

            // The footnote table goes after the document's last block, so it follows every section
            // inserted above during this call.
            if (showFootnotes && show_AC_column)
            {
                if (parentDocument != null && !parentDocument.Blocks.Contains(sectionFootnotes))
                {
                    parentDocument.Blocks.InsertAfter(parentDocument.Blocks.LastBlock, sectionFootnotes);
                }

                // Old rows are dropped first. Then each dictionary entry becomes one row, with the
                // key in the number cell and the value as left-aligned text.
                tablerowgroupFootNote.Rows.Clear();

                foreach (KeyValuePair<string, string> footnote in display.fnDict)
                {
                    var row = new TableRow();
                    row.Cells.Add(createFootNoteNumCell(footnote.Key));
                    var paragraph = new Paragraph(new Run(footnote.Value));
                    paragraph.TextAlignment = TextAlignment.Left;
                    row.Cells.Add(new TableCell(paragraph));
                    tablerowgroupFootNote.Rows.Add(row);
                }
            }
            else
            {
                if (parentDocument != null && parentDocument.Blocks.Contains(sectionFootnotes))
                {
                    parentDocument.Blocks.Remove(sectionFootnotes);
                }
            }
            #endregion
            # endregion
        }
        #endregion
    }
}
