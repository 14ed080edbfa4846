/*
 * Rebuilds a FlowDocument rendering of a route's movement display. It first saves any popup state
 * from the previous display control, disposes that control and clears the container section. If a
 * route is set, it creates a new control through a factory, copies this fragment's settings onto
 * it and wraps it in a bitmappable block. It then works out, from the standard report settings or
 * from a user report template fragment, which note, legend, footnote and reference sections should
 * appear. Each missing section is inserted after an anchor block that is already present, and each
 * unwanted one is removed from the parent document. Later sections pick their anchors from blocks
 * placed by earlier steps, so the order of the steps decides the final layout.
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

namespace AlroVex.SI.UI.ReportFragments.RouteReportFragments {

    ///<summary>
    /// Class for outputting the 'UI like' single site movement displays in FlowDocument output
    ///</summary>
    public partial class RouteDisplayFlowDoc : BaseRouteOutputFlowDocument
    {
        ///<summary>
        /// Create, or if it already exists, recreate the flow document display
        ///</summary>
        public void CreateOrRefreshDisplay()
        {
            // Popup state is taken before the old display is disposed and is handed to
            // CreatePopupDisplayBlueText further down. It stays null on the first call, when no
            // display exists yet.
            List<SimpleDisplayLinkPopupInfo> popupState = null;

            // Dispose whatever net display we may already have, as we are recreating everything
            if (display != null)
            {
                popupState = display.CapturePopupState();
            }

            // The old content is cleared even when Route is null, so the section ends up empty.
            // The early return that follows skips every note section, which keeps whatever the
            // previous call left in the document.
            DisposeNetworkDisplay();
            sectionContainer.Blocks.Clear();

            if (Route == null) return;

            // Create the wpf user interface control representing the display
            display = SimpleDisplayFactory.CreateNetworkDisplay((enumSIResourcesMovementDisplays) MovementDisplayInfo.Movementdisplay_id, IsMovementDisplay);

            display.HorizontalAlignment = HorizontalAlignment.Left;

            display.MCClass = MCClass;
            display.Network = Route.Network;
            display.Route = Route;
            display.ShowRouteAsPartOfNetwork = UserSettingsManager.Options_RouteOutput.IsRouteShownAsPartOfNetwork;
            display.MovementDisplayInfo = MovementDisplayInfo;
            display.ShowArrivalValues = ShowArrivalValues;
            display.ShowInputValues = ShowInputValues;

            display.ForceShowRouteAsPartOfNetwork = false;

            // Create them with the built in Copy Source dimensions rather than letting the container shrink to fit the control.
            var displayContainer = new BitmappableBlockUIContainer(display)
            {
                PreferredCopySourceWidth = display.Width,
                PreferredCopySourceHeight = display.Height
            };

            // A NaN MinPageWidth is treated as unset, and the first call sets it to the display
            // width plus a 50 unit margin. Example: width 600 gives 650. On later calls the width
            // can only grow, so a width of 500 keeps 650 and a width of 700 raises it to 750. If
            // the width is still NaN on the first call, the result is NaN and a later call can set
            // it again.
            if (double.IsNaN(MinPageWidth))
            {
                MinPageWidth = display.Width + 50;
            }
            else if (!double.IsNaN(display.Width)) // display width will be NaN until the control is actually loaded
            {
                MinPageWidth = Math.Max(MinPageWidth, display.Width + 50);
            }

            // The container becomes the only block in sectionContainer, because that section was
            // cleared above.
            sectionContainer.Blocks.Add(displayContainer);

            var movementDisplayId = MovementDisplayInfo.Movementdisplay_id;

            // True for a nonzero MCClass that is missing from the included list matching
            // Route.RouteSummaryOption (1, 2 or 3). It is also true whenever the display id is 10
            // or 11 with a nonzero MCClass. Example: option 2 with MCClass 3 absent from
            // IncludedMCClasses_OutputOptionApproach gives true. MCClass 0 always gives false.
            var mcClassExcluded = MCClass != 0 &&
                ((Route.RouteSummaryOption == 1 && !Route.IncludedMCClasses.Contains(MCClass)) ||
                 (Route.RouteSummaryOption == 2 && !Route.IncludedMCClasses_OutputOptionApproach.Contains(MCClass)) ||
                 (Route.RouteSummaryOption == 3 && !Route.IncludedMCClasses_OutputOptionSite.Contains(MCClass)) ||
                 movementDisplayId == 11 ||
                 movementDisplayId == 10);

            // Only display id 32 can set this. It is true when every distinct route site has a
            // nonzero Sitecontroltype, or when a nonzero MCClass is absent from the signalised
            // list and present in the unsignalised list for the current summary option. All
            // returns true on an empty sequence, so a route with no sites also gives true.
            var unsignalisedOnly = movementDisplayId == 32 &&
                (Route.SortedRouteNwSites_Distinct.All(r => r.NetworkSite.Site.Sitecontroltype != 0) ||
                 (MCClass != 0 &&
                  ((Route.RouteSummaryOption == 1 &&
                    !Route.IncludedMCClasses_Signalised.Contains(MCClass) &&
                    Route.IncludedMCClasses_Unsignalised.Contains(MCClass)) ||
                   (Route.RouteSummaryOption == 2 &&
                    !Route.IncludedMCClasses_OutputOptionApproach_Signalised.Contains(MCClass) &&
                    Route.IncludedMCClasses_OutputOptionApproach_Unsignalised.Contains(MCClass)) ||
                   (Route.RouteSummaryOption == 3 &&
                    !Route.IncludedMCClasses_OutputOptionSite_Signalised.Contains(MCClass) &&
                    Route.IncludedMCClasses_OutputOptionSite_Unsignalised.Contains(MCClass)))));

            // Either condition makes the popup text carry the movement class note through the last
            // argument of CreatePopupDisplayBlueText.
            var showMCClassPopupNote = unsignalisedOnly || mcClassExcluded;
            // The count is taken before the display writes its popup text and movement class
            // content. The footnote table at the end lists whatever fnDict holds at that later
            // point.
            var hasFootnoteEntries = display.fnDict.Count > 0;

            // Only the switch below sets these flags, each for one display id. When there is no
            // report template they pick the kind of arrival capacity constraint note.
            var showFloLaneChgAndConstFlo = false;
            var showFootnotesSumChg = false;
            var showShortLaneOnly = false;
            var showConstFloOnly = false;
            var showSigCoorRef = false;

            // Movement displays read report settings 309 and other displays read 304.
            // FirstOrDefault followed by member access throws NullReferenceException if the report
            // or its first fragment setting is missing.
            var showStandardFootnotes = IsMovementDisplay
                ? UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 309).StandardReportFragmentSettings.FirstOrDefault().FootnotesVisible
                : UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 304).StandardReportFragmentSettings.FirstOrDefault().FootnotesVisible;

            // Without a template fragment this is false, but in that case the standard settings
            // are used instead (see below).
            var showFootnotes = UserRepTemplateReportFragment?.FootnotesVisible ?? false;

            // Starts as the general standard value. The switch replaces it for ids 31, 33, 34, 29
            // and 51 with that display's own report setting, so display notes can differ from
            // general footnotes.
            var showStandardDisplayFootnotes = showStandardFootnotes;

            switch (movementDisplayId)
            {
                case 31:
                    showFloLaneChgAndConstFlo = UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 310).StandardReportFragmentSettings.FirstOrDefault().FootnotesVisible;
                    showStandardDisplayFootnotes = showFloLaneChgAndConstFlo;
                    break;
                case 33:
                    showFootnotesSumChg = UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 311).StandardReportFragmentSettings.FirstOrDefault().FootnotesVisible;
                    showStandardDisplayFootnotes = showFootnotesSumChg;
                    break;
                case 34:
                    showShortLaneOnly = UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 307).StandardReportFragmentSettings.FirstOrDefault().FootnotesVisible;
                    showStandardDisplayFootnotes = showShortLaneOnly;
                    break;
                case 29:
                    showConstFloOnly = UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 308).StandardReportFragmentSettings.FirstOrDefault().FootnotesVisible;
                    showStandardDisplayFootnotes = showConstFloOnly;
                    break;
                case 51:
                    showSigCoorRef = UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 312).StandardReportFragmentSettings.FirstOrDefault().FootnotesVisible;
                    showStandardDisplayFootnotes = showSigCoorRef;
                    break;
            }

            // Legend visibility follows the same 309/304 split as the footnote setting above.
            var showStandardLegend = IsMovementDisplay
                ? UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 309).StandardReportFragmentSettings.FirstOrDefault().LegendVisible
                : UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 304).StandardReportFragmentSettings.FirstOrDefault().LegendVisible;

            var showLegend = UserRepTemplateReportFragment?.LegendVisible ?? false;

            // Without a report template the standard report settings decide what is shown.
            var hasReportFragment = UserRepTemplateReportFragment != null;
            // Example: with no template and display id 31, general footnotes follow setting 309 or
            // 304 and display footnotes follow setting 310. With a template, both take the
            // template's FootnotesVisible.
            var showGeneralFootnotes = hasReportFragment ? showFootnotes : showStandardFootnotes;
            var showDisplayFootnotes = hasReportFragment ? showFootnotes : showStandardDisplayFootnotes;
            var showLegendSection = hasReportFragment ? showLegend : showStandardLegend;

            // If sectionContainer is not directly inside a FlowDocument, this is null. Every
            // insert and remove below is then skipped, but note text is still assigned.
            var document = sectionContainer.Parent as FlowDocument;

            // The NA class note is inserted only when sectionMCInfo is already in the document,
            // and it is placed directly after it. Its message text is set either way.
            if (display.HasNAMovClass && showDisplayFootnotes)
            {
                if (document != null && !document.Blocks.Contains(sectionNAMCInfo) && document.Blocks.Contains(sectionMCInfo))
                {
                    document.Blocks.InsertAfter(FindName("sectionMCInfo") as Block, sectionNAMCInfo);
                }

                movementClassMessage.Text = TryFindResource("noteMCClassMidblockFlows") as string;
            }
            else if (document != null && document.Blocks.Contains(sectionNAMCInfo))
            {
                document.Blocks.Remove(sectionNAMCInfo);
            }

            // Queue storage ratio ?
            if (showGeneralFootnotes &&
                (MovementDisplayInfo.Resource_name == "movementdisplay_queuestorageratio" ||
                 MovementDisplayInfo.Resource_name == "movementdisplay_queuestorageratioPercent"))
            {
                // The short lane note goes after the NA class note if that is present, otherwise
                // after sectionMCInfo. This keeps the order MC info, NA note, short lane note, and
                // it relies on the NA step above having already run.
                if (document != null && !document.Blocks.Contains(shortLaneSection))
                {
                    if (document.Blocks.Contains(sectionNAMCInfo))
                    {
                        document.Blocks.InsertAfter(FindName("sectionNAMCInfo") as Block, shortLaneSection);
                    }
                    else
                    {
                        document.Blocks.InsertAfter(FindName("sectionMCInfo") as Block, shortLaneSection);
                    }
                }

                // The direct cast throws if no element with this name exists, and the Text
                // assignment below fails on a null result.
                var shortLaneIncluded = (Run) FindName("shortLaneIncluded");

                // The network's flag chooses which of the two queue storage ratio notes is shown.
                if (Route.Network.IsShortlaneQueueStorageRatioIncl) {
                    shortLaneIncluded.Text = TryFindResource("movementDisplayNote_ShortLaneIncludedInDeterminingApproachQueueStorageRatio") as string;
                } else {
                    shortLaneIncluded.Text = TryFindResource("movementDisplayNote_ShortLaneNotIncludedInDeterminingApproachQueueStorageRatio") as string;
                }
            }
            else if (document != null && document.Blocks.Contains(shortLaneSection))
            {
                document.Blocks.Remove(shortLaneSection);
            }

            if (showDisplayFootnotes && movementDisplayId == 31)
            {
                // The lane changes note is anchored after the latest of the short lane note, the
                // NA note or the MC info section that is present.
                if (document != null && !document.Blocks.Contains(sectionLaneChangesInfo))
                {
                    // this behaviour changes if the short lane note exists, we need to add the lane changes show after it instead
                    if (document.Blocks.Contains(shortLaneSection))
                    {
                        document.Blocks.InsertAfter(FindName("shortLaneSection") as Block, sectionLaneChangesInfo);
                    }
                    else if (document.Blocks.Contains(sectionNAMCInfo))
                    {
                        document.Blocks.InsertAfter(FindName("sectionNAMCInfo") as Block, sectionLaneChangesInfo);
                    }
                    else
                    {
                        document.Blocks.InsertAfter(FindName("sectionMCInfo") as Block, sectionLaneChangesInfo);
                    }
                }

                laneChangesMessage.Text = TryFindResource("noteApproachValuesLaneChanges") as string;
            }
            else if (document != null && document.Blocks.Contains(sectionLaneChangesInfo))
            {
                document.Blocks.Remove(sectionLaneChangesInfo);
            }

            // For display id 1 this diagnostic note appears only when the helper reports that the
            // display itself shows no footnotes. It is placed directly after sectionContainer.
            if (!MovementDisplayHelper.GetShowFootnotes((enumSIResourcesMovementDisplays) movementDisplayId) &&
                movementDisplayId == 1 &&
                showDisplayFootnotes)
            {
                if (document != null && !document.Blocks.Contains(sectionDiagnosticNotes))
                {
                    document.Blocks.InsertAfter(FindName("sectionContainer") as Block, sectionDiagnosticNotes);
                }

                footnoteNoColour.Text = TryFindResource("reportSimpleDisplayNote_NoColour") as string;
            }
            else if (document != null && document.Blocks.Contains(sectionDiagnosticNotes))
            {
                document.Blocks.Remove(sectionDiagnosticNotes);
            }

            // CreateLegend builds the legend when both the helper and the legend setting allow it.
            // Otherwise any existing legend section is removed here.
            if (MovementDisplayHelper.GetShowFootnotes((enumSIResourcesMovementDisplays) movementDisplayId) && showLegendSection)
            {
                CreateLegend();
            }
            else if (document != null && document.Blocks.Contains(sectionLegend))
            {
                document.Blocks.Remove(sectionLegend);
            }

            if (showGeneralFootnotes)
            {
                // The legend footnotes are anchored after the legend, then the diagnostic notes,
                // then the container, whichever is found first. Because the legend step above has
                // already run, its result decides the anchor.
                if (document != null && !document.Blocks.Contains(sectionLegendFootnotes))
                {
                    if (document.Blocks.Contains(sectionLegend))
                    {
                        document.Blocks.InsertAfter(FindName("sectionLegend") as Block, sectionLegendFootnotes);
                    }
                    else if (document.Blocks.Contains(sectionDiagnosticNotes))
                    {
                        document.Blocks.InsertAfter(FindName("sectionDiagnosticNotes") as Block, sectionLegendFootnotes);
                    }
                    else
                    {
                        document.Blocks.InsertAfter(FindName("sectionContainer") as Block, sectionLegendFootnotes);
                    }
                }

                populateLegendFootnotes();
            }
            else if (document != null && document.Blocks.Contains(sectionLegendFootnotes))
            {
                document.Blocks.Remove(sectionLegendFootnotes);
            }

            // The popup state saved before disposal is passed back here, along with the display
            // footnote and movement class note flags.
            display.CreatePopupDisplayBlueText(this, popupState, false, showDisplayFootnotes, showMCClassPopupNote);

            display.DisplayMC(this);

            // Ids 29, 31, 33 and 34 can bring the diagnostic section back even if the id 1 check
            // above removed it. Because it is inserted right after sectionContainer, it lands
            // ahead of any legend or footnote sections already placed.
            if (showDisplayFootnotes &&
                (movementDisplayId == 29 || movementDisplayId == 31 || movementDisplayId == 33 || movementDisplayId == 34))
            {
                if (document != null && !document.Blocks.Contains(sectionDiagnosticNotes))
                {
                    document.Blocks.InsertAfter(FindName("sectionContainer") as Block, sectionDiagnosticNotes);
                }

                // The template fragment id chooses the note kind, and any id other than the three
                // listed falls through to "lanechanges". Without a template, the switch flags
                // choose it instead. The id 34 flag also needs ShowArrivalValues, so id 34 with
                // arrival values off gets "lanechanges".
                if (hasReportFragment)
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
                else if (showShortLaneOnly && ShowArrivalValues)
                {
                    display.CreateArrivalCapacityConstraintBlueText(this, "movement");
                }
                else if (showFootnotesSumChg)
                {
                    display.CreateArrivalCapacityConstraintBlueText(this, "lane");
                }
                else if (showConstFloOnly)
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
                // Clearing the paragraph stops constraint text from a previous refresh from
                // staying visible.
                ArrivalCapConstNotePara.Inlines.Clear();
            }

            if (showDisplayFootnotes && (movementDisplayId == 1 || movementDisplayId == 51))
            {
                // If none of the four anchors is in the document, the constant notes section is
                // not inserted, but its text below is still set.
                if (document != null && !document.Blocks.Contains(sectionConstantNotes))
                {
                    if (document.Blocks.Contains(sectionLegendFootnotes))
                    {
                        document.Blocks.InsertAfter(FindName("sectionLegendFootnotes") as Block, sectionConstantNotes);
                    }
                    else if (document.Blocks.Contains(sectionLegend))
                    {
                        document.Blocks.InsertAfter(FindName("sectionLegend") as Block, sectionConstantNotes);
                    }
                    else if (document.Blocks.Contains(sectionDiagnosticNotes))
                    {
                        document.Blocks.InsertAfter(FindName("sectionDiagnosticNotes") as Block, sectionConstantNotes);
                    }
                    else if (document.Blocks.Contains(sectionContainer))
                    {
                        document.Blocks.InsertAfter(FindName("sectionContainer") as Block, sectionConstantNotes);
                    }
                }

                // The foreground is reset first because the id 51 branch replaces it with a
                // resource brush. Without the reset, switching back to id 1 would keep that brush.
                // A missing resource makes the as cast yield a null foreground.
                delayControlNote.Foreground = Brushes.Black;

                if (movementDisplayId == 1)
                {
                    delayControlNote.Text = TryFindResource("reportSimpleDisplayNote_DelayControl") as string;
                }
                else
                {
                    delayControlNote.Foreground = TryFindResource("brushTextBlockNote") as SolidColorBrush;
                    delayControlNote.Text = TryFindResource("noteLaneUtilisationBlueTextNetworkSite") as string;
                }
            }
            else if (document != null && document.Blocks.Contains(sectionConstantNotes))
            {
                document.Blocks.Remove(sectionConstantNotes);
            }

            // For id 32 with the legend shown, the signal coordination reference goes after the
            // latest note section present, falling back to sectionContainer.
            if (movementDisplayId == 32 && showLegendSection)
            {
                if (document != null && !document.Blocks.Contains(SignalCoordinationReference))
                {
                    if (document.Blocks.Contains(sectionConstantNotes))
                    {
                        document.Blocks.InsertAfter(FindName("sectionConstantNotes") as Block, SignalCoordinationReference);
                    }
                    else if (document.Blocks.Contains(sectionLegendFootnotes))
                    {
                        document.Blocks.InsertAfter(FindName("sectionLegendFootnotes") as Block, SignalCoordinationReference);
                    }
                    else if (document.Blocks.Contains(sectionLegend))
                    {
                        document.Blocks.InsertAfter(FindName("sectionLegend") as Block, SignalCoordinationReference);
                    }
                    else if (document.Blocks.Contains(sectionDiagnosticNotes))
                    {
                        document.Blocks.InsertAfter(FindName("sectionDiagnosticNotes") as Block, SignalCoordinationReference);
                    }
                    else
                    {
                        document.Blocks.InsertAfter(FindName("sectionContainer") as Block, SignalCoordinationReference);
                    }
                }

                MovementDisplayHelper.CreateSignalCoordRefTable(this, null);
            }
            else if (document != null && document.Blocks.Contains(SignalCoordinationReference))
            {
                document.Blocks.Remove(SignalCoordinationReference);
            }

            if (showGeneralFootnotes && hasFootnoteEntries)
            {
                // Appending after the document's current last block places the footnotes at the
                // bottom, after every section inserted above.
                if (document != null && !document.Blocks.Contains(sectionFootnotes))
                {
                    document.Blocks.InsertAfter(document.Blocks.LastBlock, sectionFootnotes);
                }

                // Rows are cleared so that repeated refreshes do not duplicate footnotes.
                tablerowgroupFootNote.Rows.Clear();

                foreach (var entry in display.fnDict)
                {
                    var tableRow = new TableRow();
                    // Each row pairs a number cell built from the dictionary key with a
                    // left-aligned text cell. Rows follow the dictionary's enumeration order.
                    tableRow.Cells.Add(createFootNoteNumCell(entry.Key));

                    var paragraph = new Paragraph(new Run(entry.Value))
                    {
                        TextAlignment = TextAlignment.Left
                    };

                    tableRow.Cells.Add(new TableCell(paragraph));

                    tablerowgroupFootNote.Rows.Add(tableRow);
                }
            }
            else if (document != null && document.Blocks.Contains(sectionFootnotes))
            {
                document.Blocks.Remove(sectionFootnotes);
            }
        }
    }
}
