/*
 * Rebuilds the network display in this report fragment and brings the note sections around it into
 * line with it. It saves the popup state of the old display and disposes that display. It then
 * builds a new display from the fragment's properties and places it, wrapped in a bitmappable
 * block, in sectionContainer. Next it works out which footnote, legend and note sections apply,
 * from the display id, the movement class and either the user template's settings or the standard
 * report settings. Each of those sections is inserted into or removed from the parent
 * FlowDocument, placed after whichever earlier section is present, so the order of the steps below
 * matters.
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

namespace AlroVex.SI.UI.ReportFragments.NetworkRoutesReportFragments;

/// <summary>
/// Interaction logic for NetworkRoutesDisplayFlowDoc.xaml
/// </summary>
public partial class NetworkRoutesDisplayFlowDoc : BaseNetworkByRoutesOutputFlowDocument
{
    /// <summary>
    /// Can be called repeatedly. Each note section is inserted only when absent and removed only
    /// when present, so a refresh never adds a block twice. If Network is null it returns with an
    /// empty container, and the note sections keep whatever state they had.
    /// </summary>
    public void CreateOrRefreshDisplay()
    {
        //Footnotes
        List<SimpleDisplayLinkPopupInfo>? popupState = null;
        if (display is not null)
        {
            // Popup state is read before the old display is disposed. It is passed to
            // CreatePopupDisplayBlueText on the new display further down, so open popups survive a
            // refresh.
            popupState = display.CapturePopupState();
        }

        // The old display is disposed and the container emptied before the new display is added;
        // otherwise two displays would stack in the section.
        DisposeNetworkDisplay();
        sectionContainer.Blocks.Clear();

        if (Network is null)
        {
            return;
        }

        // The stored movement display id is cast to the resource enum to choose which display type
        // the factory builds.
        display = SimpleDisplayFactory.CreateNetworkDisplay((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, IsMovementDisplay);
        display.HorizontalAlignment = HorizontalAlignment.Left;
        display.MCClass = MCClass;
        display.Network = Network;
        display.Routes = Routes;
        // Route-in-network display comes from the user's route output options, not from this
        // fragment. The forced flag and the site sub-network are reset so no earlier setting
        // carries over.
        display.ShowRouteAsPartOfNetwork = UserSettingsManager.Options_RouteOutput.IsRouteShownAsPartOfNetwork;
        display.MovementDisplayInfo = MovementDisplayInfo;
        display.ShowArrivalValues = ShowArrivalValues;
        display.ShowInputValues = ShowInputValues;
        display.ForceShowRouteAsPartOfNetwork = false;
        display.NetworkSitesSubNetwork = null;

        // The copy source size is the display's own size, so a bitmap copy matches what is shown.
        BitmappableBlockUIContainer c = new(display)
        {
            PreferredCopySourceWidth = display.Width,
            PreferredCopySourceHeight = display.Height
        };

        // MinPageWidth only grows, to fit the display plus a 50 margin. Example: page 600 and
        // display 700 gives 750; page 600 and display 500 keeps 600. When the page width is still
        // NaN, it takes the display width plus 50 directly.
        if (double.IsNaN(MinPageWidth))
        {
            MinPageWidth = display.Width + 50;
        }
        else if (!double.IsNaN(display.Width))
        {
            MinPageWidth = Math.Max(MinPageWidth, display.Width + 50);
        }

        sectionContainer.Blocks.Add(c);

        int displayId = MovementDisplayInfo.Movementdisplay_id;

        // Set only for a nonzero MCClass, because of the && outside the brackets. It applies under
        // summary option 2 or 3 when the class is missing from the matching included list, or
        // whenever the display id is 10 or 11.
        bool isExcludedMovementClass = MCClass != 0 &&
            ((Network.MultiRoutesSummaryOption == 2 && !Network.IncludedMCClasses_MultiRoutes_OutputOptionApproach.Contains(MCClass))
             || (Network.MultiRoutesSummaryOption == 3 && !Network.IncludedMCClassesWithAllMC_MultiRoutes_OutputOptionSite.Contains(MCClass))
             || displayId == 11
             || displayId == 10);

        // Applies only to display 32. It is true when every distinct site on the routes has a
        // nonzero control type; with no route sites at all, All returns true. It is also true when
        // a nonzero class is in the unsignalised list but not the signalised list for summary
        // option 2 or 3.
        bool isUnsignalisedSiteOutput = displayId == 32 &&
            (Routes.SelectMany(r => r.SortedRouteNwSites_Distinct).Distinct().All(r => r.NetworkSite.Site.Sitecontroltype != 0)
             || (MCClass != 0 && Network.MultiRoutesSummaryOption == 2
                 && !Network.IncludedMCClasses_MultiRoutes_OutputOptionApproach_Signalised.Contains(MCClass)
                 && Network.IncludedMCClasses_MultiRoutes_OutputOptionApproach_Unsignalised.Contains(MCClass))
             || (MCClass != 0 && Network.MultiRoutesSummaryOption == 3
                 && !Network.IncludedMCClasses_MultiRoutes_OutputOptionSite_Signalised.Contains(MCClass)
                 && Network.IncludedMCClasses_MultiRoutes_OutputOptionSite_Unsignalised.Contains(MCClass)));

        // Either flag makes the popups carry the site note.
        bool showSiteNoteInPopups = isUnsignalisedSiteOutput || isExcludedMovementClass;
        bool hasFootnotes = display.fnDict.Count > 0;

        // Standard report 213 is read for movement displays and 203 otherwise.
        StandardReportFragmentSetting standardSetting = GetStandardFragmentSetting(IsMovementDisplay ? 213 : 203);
        bool standardFootnotesVisible = standardSetting.FootnotesVisible;
        // Without a template this is false; with one, the template's nullable setting is
        // unwrapped.
        bool templateFootnotesVisible = UserRepTemplateReportFragment != null && UserRepTemplateReportFragment.FootnotesVisible.Value;
        bool standardLegendVisible = standardSetting.LegendVisible;
        bool templateLegendVisible = UserRepTemplateReportFragment != null && UserRepTemplateReportFragment.LegendVisible.Value;

        // Each display-specific flag is false unless the display id matches, and then it reads its
        // own standard report's footnote setting.
        bool laneChangesFootnotesVisible = displayId == 31 && GetStandardFragmentSetting(205).FootnotesVisible;
        bool laneFootnotesVisible = displayId == 33 && GetStandardFragmentSetting(206).FootnotesVisible;
        bool movementFootnotesVisible = displayId == 34 && GetStandardFragmentSetting(207).FootnotesVisible;
        bool midblockFootnotesVisible = displayId == 29 && GetStandardFragmentSetting(208).FootnotesVisible;
        bool constantsFootnotesVisible = displayId == 51 && GetStandardFragmentSetting(217).FootnotesVisible;

        bool hasTemplate = UserRepTemplateReportFragment != null;
        // A template, when present, overrides all standard settings. Without one, ids 29, 31, 33,
        // 34 and 51 use their own report's footnote setting and other ids use the general one.
        // Example: id 33 with no template reads report 206.
        bool footnotesVisible = hasTemplate ? templateFootnotesVisible : standardFootnotesVisible;
        bool legendVisible = hasTemplate ? templateLegendVisible : standardLegendVisible;
        bool displayFootnotesVisible = hasTemplate
            ? templateFootnotesVisible
            : displayId switch
            {
                29 => midblockFootnotesVisible,
                31 => laneChangesFootnotesVisible,
                33 => laneFootnotesVisible,
                34 => movementFootnotesVisible,
                51 => constantsFootnotesVisible,
                _ => standardFootnotesVisible
            };

        //Movement class notes
        if (display.HasNAMovClass && displayFootnotesVisible)
        {
            // The NA movement class note sits directly after sectionMCInfo.
            FlowDocument? document = GetParentDocument();
            if (document is not null && !document.Blocks.Contains(sectionNAMCInfo))
            {
                document.Blocks.InsertAfter(FindName("sectionMCInfo") as Block, sectionNAMCInfo);
            }

            movementClassMessage.Text = TryFindResource("noteMCClassMidblockFlows") as string;
        }
        else
        {
            FlowDocument? document = GetParentDocument();
            if (document is not null && document.Blocks.Contains(sectionNAMCInfo))
            {
                document.Blocks.Remove(sectionNAMCInfo);
            }
        }

        //Short lane note
        if (footnotesVisible &&
            (MovementDisplayInfo.Resource_name == "movementdisplay_queuestorageratio" ||
             MovementDisplayInfo.Resource_name == "movementdisplay_queuestorageratioPercent"))
        {
            FlowDocument? document = GetParentDocument();
            if (document is not null && !document.Blocks.Contains(shortLaneSection))
            {
                // Placed after the NA class note when that is present, so the notes read MC info,
                // NA class, short lane.
                if (document.Blocks.Contains(sectionNAMCInfo))
                    document.Blocks.InsertAfter(FindName("sectionNAMCInfo") as Block, shortLaneSection);
                else
                    document.Blocks.InsertAfter(FindName("sectionMCInfo") as Block, shortLaneSection);
            }

            // The text depends on whether the network counts short lanes in the approach queue
            // storage ratio.
            var x = (Run)FindName("shortLaneIncluded");
            if (Network.IsShortlaneQueueStorageRatioIncl)
                x.Text = TryFindResource("movementDisplayNote_ShortLaneIncludedInDeterminingApproachQueueStorageRatio") as string;
            else
                x.Text = TryFindResource("movementDisplayNote_ShortLaneNotIncludedInDeterminingApproachQueueStorageRatio") as string;
        }
        else
        {
            FlowDocument? document = GetParentDocument();
            if (document is not null && document.Blocks.Contains(shortLaneSection))
            {
                document.Blocks.Remove(shortLaneSection);
            }
        }

        //Lane changes note
        if (displayId == 31 && displayFootnotesVisible)
        {
            FlowDocument? document = GetParentDocument();
            if (document is not null && !document.Blocks.Contains(sectionLaneChangesInfo))
            {
                // Placed after the latest of short lane, NA class and MC info that is present,
                // keeping the same order.
                if (document.Blocks.Contains(shortLaneSection))
                    document.Blocks.InsertAfter(FindName("shortLaneSection") as Block, sectionLaneChangesInfo);
                else if (document.Blocks.Contains(sectionNAMCInfo))
                    document.Blocks.InsertAfter(FindName("sectionNAMCInfo") as Block, sectionLaneChangesInfo);
                else
                    document.Blocks.InsertAfter(FindName("sectionMCInfo") as Block, sectionLaneChangesInfo);
            }

            laneChangesMessage.Text = TryFindResource("noteApproachValuesLaneChanges") as string;
        }
        else
        {
            FlowDocument? document = GetParentDocument();
            if (document is not null && document.Blocks.Contains(sectionLaneChangesInfo))
            {
                document.Blocks.Remove(sectionLaneChangesInfo);
            }
        }

        //Diagnostic notes
        if (!MovementDisplayHelper.GetShowFootnotes((enumSIResourcesMovementDisplays)displayId) && displayId == 1 && footnotesVisible)
        {
            // Shown only for display 1, when the helper reports no footnotes for it and general
            // footnotes are on. It goes directly after the display container.
            FlowDocument? document = GetParentDocument();
            if (document is not null && !document.Blocks.Contains(sectionDiagnosticNotes))
            {
                document.Blocks.InsertAfter(FindName("sectionContainer") as Block, sectionDiagnosticNotes);
            }

            footnoteNoColour.Text = TryFindResource("reportSimpleDisplayNote_NoColour") as string;
        }
        else
        {
            FlowDocument? document = GetParentDocument();
            if (document is not null && document.Blocks.Contains(sectionDiagnosticNotes))
            {
                document.Blocks.Remove(sectionDiagnosticNotes);
            }
        }

        //Legend
        if (MovementDisplayHelper.GetShowFootnotes((enumSIResourcesMovementDisplays)displayId) && legendVisible)
        {
            // The legend is built only when the helper reports footnotes for this display and the
            // legend is visible; otherwise its section is removed.
            CreateLegend();
        }
        else
        {
            FlowDocument? document = GetParentDocument();
            if (document is not null && document.Blocks.Contains(sectionLegend))
            {
                document.Blocks.Remove(sectionLegend);
            }
        }

        //Legend footnotes
        if (footnotesVisible)
        {
            FlowDocument? document = GetParentDocument();
            if (document is not null && !document.Blocks.Contains(sectionLegendFootnotes))
            {
                // Legend footnotes follow the legend, else the diagnostic notes, else the
                // container.
                if (document.Blocks.Contains(sectionLegend))
                    document.Blocks.InsertAfter(FindName("sectionLegend") as Block, sectionLegendFootnotes);
                else if (document.Blocks.Contains(sectionDiagnosticNotes))
                    document.Blocks.InsertAfter(FindName("sectionDiagnosticNotes") as Block, sectionLegendFootnotes);
                else
                    document.Blocks.InsertAfter(FindName("sectionContainer") as Block, sectionLegendFootnotes);
            }

            // Refilled on every refresh while the section is shown.
            populateLegendFootnotes();
        }
        else
        {
            FlowDocument? document = GetParentDocument();
            if (document is not null && document.Blocks.Contains(sectionLegendFootnotes))
            {
                document.Blocks.Remove(sectionLegendFootnotes);
            }
        }

        //Signal coordination reference
        if (displayId == 32 && legendVisible)
        {
            FlowDocument? document = GetParentDocument();
            if (document is not null && !document.Blocks.Contains(SignalCoordinationReference))
            {
                // Only display 32 with the legend on gets the coordination reference. It is placed
                // after the latest of legend footnotes, legend, diagnostic notes or container.
                if (document.Blocks.Contains(sectionLegendFootnotes))
                    document.Blocks.InsertAfter(FindName("sectionLegendFootnotes") as Block, SignalCoordinationReference);
                else if (document.Blocks.Contains(sectionLegend))
                    document.Blocks.InsertAfter(FindName("sectionLegend") as Block, SignalCoordinationReference);
                else if (document.Blocks.Contains(sectionDiagnosticNotes))
                    document.Blocks.InsertAfter(FindName("sectionDiagnosticNotes") as Block, SignalCoordinationReference);
                else
                    document.Blocks.InsertAfter(FindName("sectionContainer") as Block, SignalCoordinationReference);
            }

            MovementDisplayHelper.CreateSignalCoordRefTable(this, null);
        }
        else
        {
            FlowDocument? document = GetParentDocument();
            if (document is not null && document.Blocks.Contains(SignalCoordinationReference))
            {
                document.Blocks.Remove(SignalCoordinationReference);
            }
        }

        // Popups are built once the sections are in place. They get the saved state, the
        // display-specific footnote flag and the site note flag.
        display.CreatePopupDisplayBlueText(this, popupState, true, displayFootnotesVisible, showSiteNoteInPopups);

        display.DisplayMC(this);

        //Arrival capacity constraint note
        if ((displayId is 29 or 31 or 33 or 34) && displayFootnotesVisible)
        {
            // For ids 29, 31, 33 and 34 the diagnostic section is put back directly after the
            // container. The earlier diagnostic step removes it for any id other than 1.
            FlowDocument? document = GetParentDocument();
            if (document is not null && !document.Blocks.Contains(sectionDiagnosticNotes))
            {
                document.Blocks.InsertAfter(FindName("sectionContainer") as Block, sectionDiagnosticNotes);
            }

            if (UserRepTemplateReportFragment is not null)
            {
                // With a template, its fragment id picks the kind of note, and any other id gives
                // "lanechanges".
                if (UserRepTemplateReportFragment.ReportFragmentID == 20701)
                    display.CreateArrivalCapacityConstraintBlueText(this, "movement");
                else if (UserRepTemplateReportFragment.ReportFragmentID == 20601)
                    display.CreateArrivalCapacityConstraintBlueText(this, "lane");
                else if (UserRepTemplateReportFragment.ReportFragmentID == 20802)
                    display.CreateArrivalCapacityConstraintBlueText(this, "midblock");
                else
                    display.CreateArrivalCapacityConstraintBlueText(this, "lanechanges");
            }
            else if (movementFootnotesVisible && ShowArrivalValues)
            {
                // Without a template, the movement note also needs ShowArrivalValues. For display
                // 34 without arrival values, the lane and midblock flags are false because the id
                // differs, so the else branch gives "lanechanges".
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
            // Only the paragraph's inlines are cleared; the diagnostic section itself is left
            // where it is.
            ArrivalCapConstNotePara.Inlines.Clear();
        }

        //Constant notes
        if ((displayId == 1 || displayId == 51) && displayFootnotesVisible)
        {
            // Placed after the latest of coordination reference, legend footnotes, legend,
            // diagnostic notes or container that is present.
            FlowDocument? document = GetParentDocument();
            if (document is not null && !document.Blocks.Contains(sectionConstantNotes))
            {
                if (document.Blocks.Contains(SignalCoordinationReference))
                    document.Blocks.InsertAfter(FindName("SignalCoordinationReference") as Block, sectionConstantNotes);
                else if (document.Blocks.Contains(sectionLegendFootnotes))
                    document.Blocks.InsertAfter(FindName("sectionLegendFootnotes") as Block, sectionConstantNotes);
                else if (document.Blocks.Contains(sectionLegend))
                    document.Blocks.InsertAfter(FindName("sectionLegend") as Block, sectionConstantNotes);
                else if (document.Blocks.Contains(sectionDiagnosticNotes))
                    document.Blocks.InsertAfter(FindName("sectionDiagnosticNotes") as Block, sectionConstantNotes);
                else
                    document.Blocks.InsertAfter(FindName("sectionContainer") as Block, sectionConstantNotes);
            }

            // The brush is reset to black first because display 51 switches it to the note brush;
            // without the reset, a later refresh for display 1 would keep that colour.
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
        else
        {
            FlowDocument? document = GetParentDocument();
            if (document is not null && document.Blocks.Contains(sectionConstantNotes))
            {
                document.Blocks.Remove(sectionConstantNotes);
            }
        }

        //Footnotes
        if (footnotesVisible && hasFootnotes)
        {
            FlowDocument? document = GetParentDocument();
            if (document is not null && !document.Blocks.Contains(sectionFootnotes))
            {
                // The footnote table is added as the document's last block, so it follows every
                // other section.
                document.Blocks.InsertAfter(document.Blocks.LastBlock, sectionFootnotes);
            }

            // Rows are cleared and rebuilt from the new display's footnote dictionary, one row per
            // entry in enumeration order: a number cell from the key and a left-aligned paragraph
            // from the value.
            tablerowgroupFootNote.Rows.Clear();

            foreach (KeyValuePair<string, string> item in display.fnDict)
            {
                TableRow tr = new();
                tr.Cells.Add(createFootNoteNumCell(item.Key));
                Paragraph footnotePara = new(new Run(item.Value));
                footnotePara.TextAlignment = TextAlignment.Left;
                tr.Cells.Add(new TableCell(footnotePara));
                tablerowgroupFootNote.Rows.Add(tr);
            }
        }
        else
        {
            FlowDocument? document = GetParentDocument();
            if (document is not null && document.Blocks.Contains(sectionFootnotes))
            {
                document.Blocks.Remove(sectionFootnotes);
            }
        }

        // Returns null while sectionContainer is not inside a FlowDocument. In that case every
        // insert and remove step is skipped, but the note texts are still set.
        FlowDocument? GetParentDocument() => (FlowDocument?)sectionContainer.Parent;

        // Expects a standard report with the given id that has at least one fragment setting. The
        // first fragment setting of the first matching report is used.
        static StandardReportFragmentSetting GetStandardFragmentSetting(int reportId) =>
            UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == reportId).StandardReportFragmentSettings.FirstOrDefault();
    }
}
