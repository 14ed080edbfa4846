/*
 * Rebuilds a report section that draws a network display of fixed and assigned routes for an
 * assignment scheme, then sets which optional note, legend and footnote sections appear around it
 * in the parent FlowDocument. CreateOrRefreshDisplay saves the popup state of the current display
 * and disposes it. It then builds and configures a new display from the factory and hosts it in
 * sectionContainer. Next it chooses each optional section from the movement display id, the MC
 * class inclusion lists of the network's first route, and either the user template fragment or the
 * standard report settings. Three local functions share parentDocument: one looks up standard
 * settings, one inserts a section after the first anchor found, and one removes a section.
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
using UserSettignsManager = AlroVex.SI.UI.Classes.UserSettingsManager;

namespace AlroVex.SI.UI.ReportFragments.AssignRouteReportFragments
{
    /// <summary>
    /// Interaction logic for AssignODPathDemandDisplay_FlowDoc.xaml
    /// </summary>
    public partial class AssignODPathDemandDisplayFlowDoc : BaseNetworkOutputFlowDocument
    {
        /// <summary>
        /// Can be called repeatedly: each call clears the container and re-decides every optional
        /// section, inserting or removing it, so sections turned off by a setting change are taken
        /// out again.
        /// </summary>
        public void CreateOrRefreshDisplay()
        {
            // Stays null when no display exists yet; otherwise holds the old display's popup
            // state, which CreatePopupDisplayBlueText near the end uses to restore popups on the
            // new display.
            List<SimpleDisplayLinkPopupInfo> simpleDisplayLinkPopupInfo = null;

            if (display != null)
            {
                simpleDisplayLinkPopupInfo = display.CapturePopupState();
            }

            // The state must be captured before disposal, because it comes from the display being
            // disposed here.
            DisposeNetworkDisplay();

            sectionContainer.Blocks.Clear();

            // With missing inputs, or with both route lists empty below, the container is left
            // empty and no new display is created.
            if (Network == null || AssignScheme == null || AssignSchemeODFixedRoutes == null || AssignSchemeODAssignedRoutes == null)
            {
                return;
            }

            if (!AssignSchemeODFixedRoutes.Any() && !AssignSchemeODAssignedRoutes.Any())
            {
                return;
            }

            display = SimpleDisplayFactory.CreateNetworkDisplay((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, IsMovementDisplay);

            display.HorizontalAlignment = HorizontalAlignment.Left;
            display.MCClass = MCClass;
            display.IsAssignOutput = true;
            display.Network = Network;

            // Assigned routes use their Route, or GetRoutePath when Route is null; Union drops any
            // route found in both sequences, using default equality for the route type.
            display.Routes = AssignSchemeODFixedRoutes
                                .Union(AssignSchemeODAssignedRoutes.Select(r => r.Route ?? r.GetRoutePath()))
                                .ToList();

            display.ShowRouteAsPartOfNetwork = UserSettignsManager.Options_RouteOutput.IsRouteShownAsPartOfNetwork;

            display.MovementDisplayInfo = MovementDisplayInfo;
            display.ShowArrivalValues = ShowArrivalValues;
            display.ShowInputValues = ShowInputValues;

            display.ForceShowRouteAsPartOfNetwork = false;
            display.IsAssignDisplay = true;
            display.AssignScheme = AssignScheme;

            // Example: MinPageWidth NaN and display width 700 gives 750; MinPageWidth 800 and
            // width 700 keeps 800. A NaN display width leaves an existing value unchanged.
            if (double.IsNaN(MinPageWidth))
            {
                MinPageWidth = display.Width + 50;
            }
            else if (!double.IsNaN(display.Width))
            {
                MinPageWidth = Math.Max(MinPageWidth, display.Width + 50);
            }

            // The preferred copy sizes let a bitmap copy of the block use the display's own size.
            sectionContainer.Blocks.Add(new BitmappableBlockUIContainer(display) { PreferredCopySourceWidth = display.Width, PreferredCopySourceHeight = display.Height });

            FlowDocument parentDocument = sectionContainer.Parent as FlowDocument;
            // The MC class and control type checks below read only the first route in
            // Network.Routes, not the routes given to the display.
            Route firstRoute = Network.Routes.FirstOrDefault();
            int movementDisplayId = MovementDisplayInfo.Movementdisplay_id;

            bool isMCClassExcluded = false;

            // MCClass 0 skips the check. RouteSummaryOption 1, 2 or 3 picks which inclusion list
            // must contain the class. If the class is in that list, or the option is another
            // value, ids 10 and 11 still count as excluded. Example: option 2 with the class
            // missing from the approach list gives true.
            if (MCClass != 0)
            {
                if (firstRoute.RouteSummaryOption == 1 && !firstRoute.IncludedMCClasses.Contains(MCClass))
                {
                    isMCClassExcluded = true;
                }
                else if (firstRoute.RouteSummaryOption == 2 && !firstRoute.IncludedMCClasses_OutputOptionApproach.Contains(MCClass))
                {
                    isMCClassExcluded = true;
                }
                else if (firstRoute.RouteSummaryOption == 3 && !firstRoute.IncludedMCClasses_OutputOptionSite.Contains(MCClass))
                {
                    isMCClassExcluded = true;
                }
                else
                {
                    isMCClassExcluded = movementDisplayId == 11 || movementDisplayId == 10;
                }
            }

            bool isControlTypeRestricted = false;

            // For id 32, All is true when every distinct site has a non-default control type, and
            // also when there are none. Otherwise, a nonzero class missing from the option's
            // signalised list is restricted only if it is in the matching unsignalised list.
            if (movementDisplayId == 32)
            {
                if (firstRoute.SortedRouteNwSites_Distinct.All(r => r.NetworkSite.Site.Sitecontroltype != default))
                {
                    isControlTypeRestricted = true;
                }
                else if (MCClass != 0)
                {
                    if (firstRoute.RouteSummaryOption == 1 && !firstRoute.IncludedMCClasses_Signalised.Contains(MCClass))
                    {
                        isControlTypeRestricted = firstRoute.IncludedMCClasses_Unsignalised.Contains(MCClass);
                    }
                    else if (firstRoute.RouteSummaryOption == 2 && !firstRoute.IncludedMCClasses_OutputOptionApproach_Signalised.Contains(MCClass))
                    {
                        isControlTypeRestricted = firstRoute.IncludedMCClasses_OutputOptionApproach_Unsignalised.Contains(MCClass);
                    }
                    else if (firstRoute.RouteSummaryOption == 3 && !firstRoute.IncludedMCClasses_OutputOptionSite_Signalised.Contains(MCClass))
                    {
                        isControlTypeRestricted = firstRoute.IncludedMCClasses_OutputOptionSite_Unsignalised.Contains(MCClass);
                    }
                }
            }

            // Passed to CreatePopupDisplayBlueText as a single flag.
            bool isMCClassRestricted = isControlTypeRestricted || isMCClassExcluded;
            // A non-empty fnDict on the display means it produced numbered footnotes, which
            // enables the footnote table at the end.
            bool csvTemplate = (display.fnDict.Count > 0);

            // Defaults come from standard report 309 for movement displays and 304 otherwise.
            bool defaultFootnotesVisible = GetStandardReportFragmentSetting(IsMovementDisplay ? 309 : 304).FootnotesVisible;
            bool fragmentFootnotesVisible = UserRepTemplateReportFragment?.FootnotesVisible == true;

            bool reportFootnotesVisible = false;

            // Ids 31, 33, 34 and 29 have their own standard settings, 310, 311, 307 and 308; other
            // ids leave this false.
            if (movementDisplayId == 31)
            {
                reportFootnotesVisible = GetStandardReportFragmentSetting(310).FootnotesVisible;
            }
            else if (movementDisplayId == 33)
            {
                reportFootnotesVisible = GetStandardReportFragmentSetting(311).FootnotesVisible;
            }
            else if (movementDisplayId == 34)
            {
                reportFootnotesVisible = GetStandardReportFragmentSetting(307).FootnotesVisible;
            }
            else if (movementDisplayId == 29)
            {
                reportFootnotesVisible = GetStandardReportFragmentSetting(308).FootnotesVisible;
            }

            bool defaultLegendVisible = GetStandardReportFragmentSetting(IsMovementDisplay ? 309 : 304).LegendVisible;
            bool fragmentLegendVisible = UserRepTemplateReportFragment?.LegendVisible == true;

            bool hasFragment = UserRepTemplateReportFragment != null;
            bool hasReportSpecificFootnotes = movementDisplayId == 29 || movementDisplayId == 31 || movementDisplayId == 33 || movementDisplayId == 34;

            // A template fragment always overrides the standard settings. Only
            // displayFootnotesVisible also honours the report-specific setting. Example: no
            // fragment, id 31, report 310 showing footnotes and 309 hiding them gives
            // displayFootnotesVisible true and footnotesVisible false.
            bool footnotesVisible = hasFragment ? fragmentFootnotesVisible : defaultFootnotesVisible;
            bool legendVisible = hasFragment ? fragmentLegendVisible : defaultLegendVisible;
            bool displayFootnotesVisible = hasFragment ? fragmentFootnotesVisible : (hasReportSpecificFootnotes ? reportFootnotesVisible : defaultFootnotesVisible);

            if (display.HasNAMovClass && displayFootnotesVisible)
            {
                // The NA class note is placed only directly after sectionMCInfo, and only when
                // sectionMCInfo is already in the document.
                if (parentDocument != null && !parentDocument.Blocks.Contains(sectionNAMCInfo) && parentDocument.Blocks.Contains(sectionMCInfo))
                {
                    parentDocument.Blocks.InsertAfter(sectionMCInfo, sectionNAMCInfo);
                }

                movementClassMessage.Text = TryFindResource("noteMCClassMidblockFlows") as string;
            }
            else
            {
                RemoveFromParent(sectionNAMCInfo);
            }

            // Show short lanes note and short lanes included/excluded note
            bool isQueueStorageRatio = (MovementDisplayInfo.Resource_name == "movementdisplay_queuestorageratio") || (MovementDisplayInfo.Resource_name == "movementdisplay_queuestorageratioPercent");

            // The short lane note follows sectionNAMCInfo when it was kept above, otherwise
            // sectionMCInfo. Its text depends on the network's short lane inclusion flag.
            if (footnotesVisible && isQueueStorageRatio)
            {
                InsertIntoParent(shortLaneSection, sectionNAMCInfo, sectionMCInfo);

                // The Run is looked up by name in this document's namescope, not through a field.
                Run shortLaneIncludedRun = FindName("shortLaneIncluded") as Run;

                if (Network.IsShortlaneQueueStorageRatioIncl)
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
                RemoveFromParent(shortLaneSection);
            }

            if (movementDisplayId == 31 && displayFootnotesVisible)
            {
                // The lane changes note goes after the first of these sections still present, so
                // it follows the short lane note when that is shown.
                InsertIntoParent(sectionLaneChangesInfo, shortLaneSection, sectionNAMCInfo, sectionMCInfo);

                laneChangesMessage.Text = TryFindResource("noteApproachValuesLaneChanges") as string;
            }
            else
            {
                RemoveFromParent(sectionLaneChangesInfo);
            }

            // The diagnostic colour note applies only to id 1, and only when the helper reports no
            // footnotes for that id.
            if (!MovementDisplayHelper.GetShowFootnotes((enumSIResourcesMovementDisplays)movementDisplayId) && movementDisplayId == 1 && footnotesVisible)
            {
                InsertIntoParent(sectionDiagnosticNotes, sectionContainer);

                footnoteNoColour.Text = TryFindResource("reportSimpleDisplayNote_NoColour") as string;
            }
            else
            {
                RemoveFromParent(sectionDiagnosticNotes);
            }

            // The helper's footnote flag for the id, combined with legend visibility, decides
            // whether a legend is built.
            if (MovementDisplayHelper.GetShowFootnotes((enumSIResourcesMovementDisplays)movementDisplayId) && legendVisible)
            {
                CreateLegend();
            }
            else
            {
                RemoveFromParent(sectionLegend);
            }

            if (footnotesVisible)
            {
                // Legend footnotes follow the legend when present, else the diagnostic notes, else
                // the display container.
                InsertIntoParent(sectionLegendFootnotes, sectionLegend, sectionDiagnosticNotes, sectionContainer);

                populateLegendFootnotes();
            }
            else
            {
                RemoveFromParent(sectionLegendFootnotes);
            }

            // Runs after the sections are placed and restores popups from the saved state; the
            // restriction flag and display footnote visibility shape its output.
            display.CreatePopupDisplayBlueText(this, simpleDisplayLinkPopupInfo, false, displayFootnotesVisible, isMCClassRestricted);

            display.DisplayMC(this);

            // If the diagnostic notes are already in the document from the id 1 branch,
            // InsertIntoParent leaves them where they are.
            if (hasReportSpecificFootnotes && displayFootnotesVisible)
            {
                InsertIntoParent(sectionDiagnosticNotes, sectionContainer);

                // The default "lanechanges" covers id 31, id 34 without arrival values, and
                // fragments with ids other than the three checked. Example: no fragment, id 34,
                // ShowArrivalValues true gives "movement".
                string targetValueType = "lanechanges";

                if (hasFragment)
                {
                    if (UserRepTemplateReportFragment.ReportFragmentID == 30701)
                    {
                        targetValueType = "movement";
                    }
                    else if (UserRepTemplateReportFragment.ReportFragmentID == 31101)
                    {
                        targetValueType = "lane";
                    }
                    else if (UserRepTemplateReportFragment.ReportFragmentID == 30802)
                    {
                        targetValueType = "midblock";
                    }
                }
                else
                {
                    if (movementDisplayId == 34 && ShowArrivalValues)
                    {
                        targetValueType = "movement";
                    }
                    else if (movementDisplayId == 33)
                    {
                        targetValueType = "lane";
                    }
                    else if (movementDisplayId == 29)
                    {
                        targetValueType = "midblock";
                    }
                }

                display.CreateArrivalCapacityConstraintBlueText(this, targetValueType);
            }
            else
            {
                // Clearing the inlines stops an earlier refresh's arrival capacity note from
                // remaining.
                ArrivalCapConstNotePara.Inlines.Clear();
            }

            if (movementDisplayId == 1 && footnotesVisible)
            {
                // The anchor list runs from the most recently placed section back to the
                // container, so the constant notes land after the last section present.
                InsertIntoParent(sectionConstantNotes, sectionLegendFootnotes, sectionLegend, sectionDiagnosticNotes, sectionContainer);

                delayControlNote.Text = TryFindResource("reportSimpleDisplayNote_DelayControl") as string;
            }
            else
            {
                RemoveFromParent(sectionConstantNotes);
            }

            if (movementDisplayId == 32 && legendVisible)
            {
                InsertIntoParent(SignalCoordinationReference, sectionConstantNotes, sectionLegendFootnotes, sectionLegend, sectionDiagnosticNotes, sectionContainer);

                // The reference table is built only for id 32 with the legend shown.
                MovementDisplayHelper.CreateSignalCoordRefTable(this, null);
            }
            else
            {
                RemoveFromParent(SignalCoordinationReference);
            }

            if (footnotesVisible && csvTemplate)
            {
                // The footnote table is appended after the document's last block, not after an
                // anchor.
                if (parentDocument != null && !parentDocument.Blocks.Contains(sectionFootnotes))
                {
                    parentDocument.Blocks.InsertAfter(parentDocument.Blocks.LastBlock, sectionFootnotes);
                }

                // Rows are rebuilt on each refresh, one per fnDict entry: a number cell from the
                // key and a left-aligned text cell from the value.
                tablerowgroupFootNote.Rows.Clear();

                foreach (var pair in display.fnDict)
                {
                    TableRow newFootnote = new TableRow();
                    newFootnote.Cells.Add(createFootNoteNumCell(pair.Key));

                    Paragraph diagnosticText = new Paragraph(new Run(pair.Value));
                    diagnosticText.TextAlignment = TextAlignment.Left;
                    newFootnote.Cells.Add(new TableCell(diagnosticText));
                    tablerowgroupFootNote.Rows.Add(newFootnote);
                }
            }
            else
            {
                RemoveFromParent(sectionFootnotes);
            }

            // Takes the first standard report with the given id, then the first fragment setting
            // of that report.
            StandardReportFragmentSetting GetStandardReportFragmentSetting(int reportId)
            {
                return UserSettignsManager.StandardReportSettings
                                    .FirstOrDefault(s => s.ReportID == reportId)
                                    .StandardReportFragmentSettings
                                    .FirstOrDefault();
            }

            // Does nothing without a parent document or when the block is already present, so
            // repeated refreshes do not add duplicates. Anchors are tried in the given order.
            // Example: for shortLaneSection, if sectionNAMCInfo was removed it goes after
            // sectionMCInfo. If no anchor is present, the last one is used.
            void InsertIntoParent(Block block, params Block[] anchors)
            {
                if (parentDocument == null || parentDocument.Blocks.Contains(block))
                {
                    return;
                }

                Block anchor = anchors.FirstOrDefault(a => parentDocument.Blocks.Contains(a)) ?? anchors.Last();

                parentDocument.Blocks.InsertAfter(anchor, block);
            }

            // Calling it for a section that is not in the document does nothing.
            void RemoveFromParent(Block block)
            {
                if (parentDocument != null && parentDocument.Blocks.Contains(block))
                {
                    parentDocument.Blocks.Remove(block);
                }
            }
        }
    }
}
