/*
 * Rebuilds the assignment network display inside sectionContainer and brings the optional note,
 * legend and footnote sections of the surrounding FlowDocument into line with the current
 * settings. Popup state is captured from the old display, a new display is built through
 * SimpleDisplayFactory and wrapped in a BitmappableBlockUIContainer, and the page's minimum width
 * grows to fit it. Flags come from the selected site, the MC class, the display id and either the
 * user template fragment or the standard report settings. Each optional section is then inserted
 * after the closest earlier section that is present, or removed, which keeps their relative order
 * fixed. The local helpers all work on the document that owns sectionContainer.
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

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkReportFragments
{
    public partial class AssignNetworkDisplayFlowDoc : BaseNetworkOutputFlowDocument
    {
        public void CreateOrRefreshDisplay()
        {
            // Stays null when there is no earlier display. The states are read before the dispose
            // below so that CreatePopupDisplayBlueText can receive them for the new display.
            List<SimpleDisplayLinkPopupInfo> popupStates = null;
            if (display != null)
            {
                popupStates = display.CapturePopupState();
            }
            // Runs before the scheme check, so it is called even when no new display will be
            // built.
            DisposeNetworkDisplay();

            if (AssignScheme == null || AssignScheme.Network == null)
            {
                return;
            }

            Network network = AssignScheme.Network;
            // The argument also assigns IsMovementDisplay to the isMovementDisplay field, so the
            // field and the factory call use the same value.
            display = SimpleDisplayFactory.CreateNetworkDisplay((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, isMovementDisplay = IsMovementDisplay);
            display.HorizontalAlignment = HorizontalAlignment.Left;
            display.SelectedNetworkSite = SelectedNetworkSite;
            display.MCClass = MCClass;
            display.IsAssignOutput = true;
            display.MovementDisplayInfo = MovementDisplayInfo;
            display.ShowArrivalValues = ShowArrivalValues;
            display.ShowInputValues = ShowInputValues;
            display.Network = network;
            display.AssignScheme = AssignScheme;
            // The copy source is four times the on-screen size in each direction. For example, a
            // 300 by 200 display gets a 1200 by 800 copy source, while the preferred copy size
            // stays 300 by 200.
            _bitmappableContainer = new BitmappableBlockUIContainer(display)
            {
                PreferredCopyWidth = display.Width,
                PreferredCopyHeight = display.Height,
                PreferredCopySourceWidth = display.Width * 4.0,
                PreferredCopySourceHeight = display.Height * 4.0
            };

            // A NaN minimum takes the display width plus a 50 margin. Otherwise the larger value
            // wins; for example, a minimum of 400 and a width of 500 give 550. A NaN display width
            // is skipped here because Math.Max with NaN would give NaN.
            if (double.IsNaN(MinPageWidth))
            {
                MinPageWidth = display.Width + 50.0;
            }
            else if (!double.IsNaN(display.Width))
            {
                MinPageWidth = Math.Max(MinPageWidth, display.Width + 50.0);
            }

            sectionContainer.Blocks.Add(_bitmappableContainer);
            // Read after the display's properties are set. It later decides whether the footnote
            // table section is shown.
            bool hasFootnoteEntries = display.fnDict.Count > 0;
            bool hasSelectedSite = SelectedNetworkSite != null;
            // True only when a site is selected, its CCG id is non-null, and at least one site in
            // its network carries the same id.
            bool ccgHasSites = hasSelectedSite && SelectedNetworkSite.Network.NetworkSites.Where(ns => ns.NetworkCCG_id != null && ns.NetworkCCG_id == SelectedNetworkSite.NetworkCCG_id).Any();

            int displayId = MovementDisplayInfo.Movementdisplay_id;

            // A class of 0 never counts as absent. For a non-zero class, it is absent when the
            // selected site has no OD with that class, or when none of the sites in its CCG group
            // has one. In every other case it depends on the display id: for example, class 3
            // present at the selected site with display 10 still gives true. With no selected site
            // and a non-zero class, only the final branch applies.
            bool mcClassAbsent;
            if (MCClass != 0 && hasSelectedSite && !SelectedNetworkSite.Site.SortedExistingMovVehODs.Any(od => od.ExistingMovVehODMCs.Any(m => m.MC_class == MCClass)))
            {
                mcClassAbsent = true;
            }
            else if (MCClass != 0 && ccgHasSites && !SelectedNetworkSite.Network.NetworkSites
                .Where(ns => ns.NetworkCCG_id != null && ns.NetworkCCG_id == SelectedNetworkSite.NetworkCCG_id)
                .Any(n => n.Site.SortedExistingMovVehODs.Any(od => od.ExistingMovVehODMCs.Any(m => m.MC_class == MCClass))))
            {
                mcClassAbsent = true;
            }
            else if (MCClass == 0)
            {
                mcClassAbsent = false;
            }
            else
            {
                mcClassAbsent = displayId == 11 || displayId == 10;
            }

            // Computed only for display 32. It is true when the selected site has controls or when
            // every network site has them; All on an empty site list also gives true. In the mixed
            // case with a non-zero class, it is true only when a controlled site carries the class
            // and no uncontrolled site does.
            bool signalisedHighlight = false;
            if (displayId == 32)
            {
                if ((SelectedNetworkSite != null && SelectedNetworkSite.Site.Sitecontroltype != enumSISiteControlTypes.NoControls)
                    || network.NetworkSites.All(s => s.Site.Sitecontroltype != enumSISiteControlTypes.NoControls))
                {
                    signalisedHighlight = true;
                }
                else if (MCClass != 0
                    && network.NetworkSites.Any(s => s.Site.Sitecontroltype != enumSISiteControlTypes.NoControls)
                    && network.NetworkSites.Where(s => s.Site.Sitecontroltype != enumSISiteControlTypes.NoControls)
                        .Any(s => s.Site.SortedExistingMovVehODs.Any(od => od.ExistingMovVehODMCs.Any(m => m.MC_class == MCClass)))
                    && network.NetworkSites.Any(s => s.Site.Sitecontroltype == enumSISiteControlTypes.NoControls))
                {
                    signalisedHighlight = network.NetworkSites.Where(s => s.Site.Sitecontroltype == enumSISiteControlTypes.NoControls)
                        .All(s => s.Site.SortedExistingMovVehODs.All(od => od.ExistingMovVehODMCs.All(m => m.MC_class != MCClass)));
                }
            }
            // Both operands are already computed. The combined flag is passed to popup creation
            // further down.
            bool popupHighlight = signalisedHighlight | mcClassAbsent;

            // When a template fragment exists, its footnote setting replaces every standard-report
            // lookup in the choices below.
            bool templateFootnotes = false;
            if (UserRepTemplateReportFragment != null)
            {
                bool? footnotesSetting = UserRepTemplateReportFragment.FootnotesVisible;
                templateFootnotes = footnotesSetting.Value;
            }

            // Only the flag for the current display id is looked up; the others stay false. Where
            // a site is selected, a different standard report id is read.
            bool footnotesLaneChanges = false;
            bool footnotesDisplay33 = false;
            bool footnotesDisplay34 = false;
            bool footnotesDisplay29 = false;
            if (displayId == 31)
            {
                footnotesLaneChanges = StandardFragment(205).FootnotesVisible;
            }
            else if (displayId == 33)
            {
                footnotesDisplay33 = hasSelectedSite ? StandardFragment(128).FootnotesVisible : StandardFragment(206).FootnotesVisible;
            }
            else if (displayId == 34)
            {
                footnotesDisplay34 = hasSelectedSite ? StandardFragment(129).FootnotesVisible : StandardFragment(207).FootnotesVisible;
            }
            else if (displayId == 29)
            {
                footnotesDisplay29 = StandardFragment(208).FootnotesVisible;
            }
            else if (displayId == 51)
            {
                _ = hasSelectedSite ? StandardFragment(133).FootnotesVisible : StandardFragment(217).FootnotesVisible;
            }

            // One of four standard reports, chosen by whether a site is selected and whether this
            // is a movement display.
            bool footnotesDefault;
            if (hasSelectedSite)
            {
                footnotesDefault = IsMovementDisplay ? StandardFragment(105).FootnotesVisible : StandardFragment(130).FootnotesVisible;
            }
            else
            {
                footnotesDefault = IsMovementDisplay ? StandardFragment(213).FootnotesVisible : StandardFragment(203).FootnotesVisible;
            }

            // Without a template, displays 29, 31, 33 and 34 use their own flag and every other id
            // uses the default. display.MovementDisplayInfo is the same object that was assigned
            // from MovementDisplayInfo above.
            bool displayFootnotes;
            if (UserRepTemplateReportFragment != null)
            {
                displayFootnotes = templateFootnotes;
            }
            else
            {
                switch (display.MovementDisplayInfo.Movementdisplay_id)
                {
                    case 29:
                        displayFootnotes = footnotesDisplay29;
                        break;
                    case 31:
                        displayFootnotes = footnotesLaneChanges;
                        break;
                    case 33:
                        displayFootnotes = footnotesDisplay33;
                        break;
                    case 34:
                        displayFootnotes = footnotesDisplay34;
                        break;
                    default:
                        displayFootnotes = footnotesDefault;
                        break;
                }
            }
            // Unlike displayFootnotes, this ignores the per-display flags. It gates the
            // diagnostic, short-lane, legend-footnote, constant-note and footnote sections.
            bool sectionsVisible = UserRepTemplateReportFragment != null ? templateFootnotes : footnotesDefault;

            FlowDocument parentDocument;

            // Optional note sections go after sectionMCInfo in the order CCG, NAMC, then
            // short-lane or lane changes. The Contains checks stop repeated refreshes from
            // inserting a section twice. Message text is set even when there is no parent
            // document.
            if (ccgHasSites && displayFootnotes)
            {
                parentDocument = ParentDocument();
                if (parentDocument != null && !parentDocument.Blocks.Contains(sectionCCGInfo))
                {
                    parentDocument.Blocks.InsertAfter(FindName("sectionMCInfo") as Block, sectionCCGInfo);
                }
                CCGMessage.Text = TryFindResource("noteSitesInCCGDisplayed") as string;
            }
            else
            {
                RemoveFromParent(sectionCCGInfo);
            }

            // Goes after the CCG section when that section is in the document, otherwise after
            // sectionMCInfo.
            if (display.HasNAMovClass && displayFootnotes)
            {
                parentDocument = ParentDocument();
                if (parentDocument != null && !parentDocument.Blocks.Contains(sectionNAMCInfo))
                {
                    if (parentDocument.Blocks.Contains(sectionCCGInfo))
                    {
                        parentDocument.Blocks.InsertAfter(FindName("sectionCCGInfo") as Block, sectionNAMCInfo);
                    }
                    else
                    {
                        parentDocument.Blocks.InsertAfter(FindName("sectionMCInfo") as Block, sectionNAMCInfo);
                    }
                }
                movementClassMessage.Text = TryFindResource("noteMCClassMidblockFlows") as string;
            }
            else
            {
                RemoveFromParent(sectionNAMCInfo);
            }

            // Only the two queue storage ratio resource names show this section. The note text
            // depends on the network's short-lane flag.
            if (sectionsVisible && (MovementDisplayInfo.Resource_name == "movementdisplay_queuestorageratio" || MovementDisplayInfo.Resource_name == "movementdisplay_queuestorageratioPercent"))
            {
                parentDocument = ParentDocument();
                if (parentDocument != null && !parentDocument.Blocks.Contains(shortLaneSection))
                {
                    if (parentDocument.Blocks.Contains(sectionNAMCInfo))
                    {
                        parentDocument.Blocks.InsertAfter(FindName("sectionNAMCInfo") as Block, shortLaneSection);
                    }
                    else if (parentDocument.Blocks.Contains(sectionCCGInfo))
                    {
                        parentDocument.Blocks.InsertAfter(FindName("sectionCCGInfo") as Block, shortLaneSection);
                    }
                    else
                    {
                        parentDocument.Blocks.InsertAfter(FindName("sectionMCInfo") as Block, shortLaneSection);
                    }
                }
                // Found by name at run time rather than through a field, and cast directly.
                Run shortLaneIncluded = (Run)FindName("shortLaneIncluded");
                if (network.IsShortlaneQueueStorageRatioIncl)
                {
                    shortLaneIncluded.Text = TryFindResource("movementDisplayNote_ShortLaneIncludedInDeterminingApproachQueueStorageRatio") as string;
                }
                else
                {
                    shortLaneIncluded.Text = TryFindResource("movementDisplayNote_ShortLaneNotIncludedInDeterminingApproachQueueStorageRatio") as string;
                }
            }
            else
            {
                RemoveFromParent(shortLaneSection);
            }

            // Requires both the footnote choice and display 31.
            bool laneChangesVisible = UserRepTemplateReportFragment != null ? templateFootnotes : footnotesLaneChanges;
            if (laneChangesVisible && MovementDisplayInfo.Movementdisplay_id == 31)
            {
                parentDocument = ParentDocument();
                if (parentDocument != null && !parentDocument.Blocks.Contains(sectionLaneChangesInfo))
                {
                    if (parentDocument.Blocks.Contains(sectionNAMCInfo))
                    {
                        parentDocument.Blocks.InsertAfter(FindName("sectionNAMCInfo") as Block, sectionLaneChangesInfo);
                    }
                    else if (parentDocument.Blocks.Contains(sectionCCGInfo))
                    {
                        parentDocument.Blocks.InsertAfter(FindName("sectionCCGInfo") as Block, sectionLaneChangesInfo);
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
                RemoveFromParent(sectionLaneChangesInfo);
            }

            // The helper's flag splits display 1 handling. The diagnostic notes are inserted here
            // only when the helper returns false for that id.
            bool showFootnotes = MovementDisplayHelper.GetShowFootnotes((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id);

            if (sectionsVisible && !showFootnotes && display.MovementDisplayInfo.Movementdisplay_id == 1)
            {
                InsertDiagnosticNotes();
                footnoteNoColour.Text = TryFindResource("reportSimpleDisplayNote_NoColour") as string;
            }
            else
            {
                RemoveFromParent(sectionDiagnosticNotes);
            }

            // Chosen the same way as the footnote flags: the template value overrides the standard
            // report chosen by selected site and movement display.
            bool templateLegend = false;
            if (UserRepTemplateReportFragment != null)
            {
                bool? legendSetting = UserRepTemplateReportFragment.LegendVisible;
                templateLegend = legendSetting.Value;
            }

            bool legendVisible;
            if (hasSelectedSite)
            {
                legendVisible = IsMovementDisplay ? StandardFragment(105).LegendVisible : StandardFragment(130).LegendVisible;
            }
            else
            {
                legendVisible = IsMovementDisplay ? StandardFragment(213).LegendVisible : StandardFragment(203).LegendVisible;
            }
            bool legendShown = UserRepTemplateReportFragment != null ? templateLegend : legendVisible;

            // The legend needs both the helper's per-display flag and the legend setting.
            if (showFootnotes && legendShown)
            {
                CreateLegend();
            }
            else
            {
                RemoveFromParent(sectionLegend);
            }

            // Placed after the legend, the diagnostic notes or sectionContainer, whichever is
            // found first in that order.
            if (sectionsVisible)
            {
                parentDocument = ParentDocument();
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
                RemoveFromParent(sectionLegendFootnotes);
            }

            // Runs after every section has been placed. It receives the popup states captured
            // before disposal plus the footnote and highlight flags computed above.
            display.CreatePopupDisplayBlueText(this, popupStates, false, displayFootnotes, popupHighlight);
            display.DisplayMC(this);

            int outputDisplayId = display.MovementDisplayInfo.Movementdisplay_id;
            // Only arrival displays 29, 31, 33 and 34 get the constraint note. With a template,
            // the fragment id picks the kind. Without one, the per-display flags pick it: display
            // 33 with its footnotes on gives "lane", while display 34 without arrival values falls
            // through to "lanechanges".
            bool arrivalDisplay = outputDisplayId == 29 || outputDisplayId == 31 || outputDisplayId == 33 || outputDisplayId == 34;
            if (arrivalDisplay && displayFootnotes)
            {
                // Its Contains guard means this does nothing when the display 1 branch above has
                // already inserted the section.
                InsertDiagnosticNotes();
                if (UserRepTemplateReportFragment != null)
                {
                    int fragmentId = UserRepTemplateReportFragment.ReportFragmentID;
                    if (fragmentId == 12901 || fragmentId == 20701)
                    {
                        display.CreateArrivalCapacityConstraintBlueText(this, "movement");
                    }
                    else if (fragmentId == 12801 || fragmentId == 20601)
                    {
                        display.CreateArrivalCapacityConstraintBlueText(this, "lane");
                    }
                    else if (fragmentId == 20802)
                    {
                        display.CreateArrivalCapacityConstraintBlueText(this, "midblock");
                    }
                    else
                    {
                        display.CreateArrivalCapacityConstraintBlueText(this, "lanechanges");
                    }
                }
                else if (footnotesDisplay34 && ShowArrivalValues)
                {
                    display.CreateArrivalCapacityConstraintBlueText(this, "movement");
                }
                else if (footnotesDisplay33)
                {
                    display.CreateArrivalCapacityConstraintBlueText(this, "lane");
                }
                else if (footnotesDisplay29)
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
                // Clearing the paragraph stops note text from an earlier refresh staying visible.
                ArrivalCapConstNotePara.Inlines.Clear();
            }

            // The LOS table goes after the latest of legend footnotes, legend, diagnostic notes or
            // sectionContainer.
            if (MovementDisplayInfo.Movementdisplay_id == 32 && legendShown)
            {
                parentDocument = ParentDocument();
                if (parentDocument != null && !parentDocument.Blocks.Contains(sectionTableLOS))
                {
                    if (parentDocument.Blocks.Contains(sectionLegendFootnotes))
                    {
                        parentDocument.Blocks.InsertAfter(FindName("sectionLegendFootnotes") as Block, sectionTableLOS);
                    }
                    else if (parentDocument.Blocks.Contains(sectionLegend))
                    {
                        parentDocument.Blocks.InsertAfter(FindName("sectionLegend") as Block, sectionTableLOS);
                    }
                    else if (parentDocument.Blocks.Contains(sectionDiagnosticNotes))
                    {
                        parentDocument.Blocks.InsertAfter(FindName("sectionDiagnosticNotes") as Block, sectionTableLOS);
                    }
                    else
                    {
                        parentDocument.Blocks.InsertAfter(FindName("sectionContainer") as Block, sectionTableLOS);
                    }
                }
                MovementDisplayHelper.CreateSignalCoordRefTable(this, tableLOSSignalCoord);
            }
            else
            {
                RemoveFromParent(sectionTableLOS);
            }

            // For displays 1 and 51. If none of the anchor sections is in the document, the
            // section is not inserted, but the note text is still set.
            if ((outputDisplayId == 1 || outputDisplayId == 51) && sectionsVisible)
            {
                parentDocument = ParentDocument();
                if (parentDocument != null && !parentDocument.Blocks.Contains(sectionConstantNotes))
                {
                    if (parentDocument.Blocks.Contains(sectionTableLOS))
                    {
                        parentDocument.Blocks.InsertAfter(FindName("sectionTableLOS") as Block, sectionConstantNotes);
                    }
                    else if (parentDocument.Blocks.Contains(sectionLegendFootnotes))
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
                // Reset to black first so that the note brush set for display 51 does not carry
                // over when a later refresh shows display 1.
                delayControlNote.Foreground = Brushes.Black;
                if (outputDisplayId == 1)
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
                RemoveFromParent(sectionConstantNotes);
            }

            // Appended after the document's last block. The rows are cleared before
            // PopulateFootnoteTable so that refreshes do not add duplicate rows.
            if (sectionsVisible && hasFootnoteEntries)
            {
                parentDocument = ParentDocument();
                if (parentDocument != null && !parentDocument.Blocks.Contains(sectionFootnotes))
                {
                    parentDocument.Blocks.InsertAfter(parentDocument.Blocks.LastBlock, sectionFootnotes);
                }
                tablerowgroupFootNote.Rows.Clear();
                PopulateFootnoteTable();
            }
            else
            {
                RemoveFromParent(sectionFootnotes);
            }

            // Takes the first standard report with the given id and returns the first of its
            // fragment settings.
            StandardReportFragmentSetting StandardFragment(int reportId)
            {
                return UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == reportId).StandardReportFragmentSettings.FirstOrDefault();
            }

            // Every insertion and removal uses this document. A null parent makes the helpers skip
            // their document changes.
            FlowDocument ParentDocument()
            {
                return (FlowDocument)sectionContainer.Parent;
            }

            // Removes the block only when it is currently in the parent document, so it can be
            // called whatever the block's state.
            void RemoveFromParent(Block block)
            {
                FlowDocument document = ParentDocument();
                if (document != null && document.Blocks.Contains(block))
                {
                    document.Blocks.Remove(block);
                }
            }

            // Diagnostic notes always sit directly after sectionContainer. It is called from two
            // branches, and the Contains guard prevents a second insertion.
            void InsertDiagnosticNotes()
            {
                FlowDocument document = ParentDocument();
                if (document != null && !document.Blocks.Contains(sectionDiagnosticNotes))
                {
                    document.Blocks.InsertAfter(FindName("sectionContainer") as Block, sectionDiagnosticNotes);
                }
            }
        }
    }
}
