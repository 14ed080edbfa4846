/*
 * Builds one site's movement display report fragment. A site diagram is wrapped in a scaling
 * Viewbox and placed into a paragraph of the flow document. The method then walks the optional
 * sections in document order: movement class notes, short lane notes, the LOS table, footnotes,
 * diagnostic notes, legend, constant notes, the signal coordination table and special notes. Each
 * section is either inserted after the nearest earlier section that is currently present, or
 * removed, so running the method again keeps one copy of each block in a stable order. Footnote
 * texts collected along the way go into two sorted dictionaries, which are rendered into table row
 * groups later in the pass.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.UserSettings;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.ReportFragments.SiteReportFragments;
using System.Windows.Documents.Serialization;
using AlroVex.SI.UI.Reports;

namespace AlroVex.SI.UI.ReportFragments.SiteReportFragments
{
    /// <summary>
    /// Interaction logic for SiteMovementDisplayFlowDoc.xaml
    /// </summary>
    public partial class SiteMovementDisplayFlowDoc : BaseSiteOutputFlowDocument
    {
        // Populate the document with content
        protected override void CreateDocumentContent()
        {
            // The display type is the integer Movementdisplay_id cast to the enum; it is the key
            // for the LOS definition lookup and for the helper calls that decide legends and
            // footnotes.
            enumSIResourcesMovementDisplays movementDisplayType;
            MovementDisplayDefinition movementDisplayDefinition;
            // Starts as the XAML LOS table and is repointed to the signal coordination table when
            // display id 32 is shown with its legend.
            Table tableLOS;
            bool isLegendVisible;
            bool isFootnotesVisible;
            // Both dictionaries are keyed by footnote number as a string, and SortedDictionary
            // orders rows by that string, so "11" sorts before "2". footNoteSegements feeds
            // tablerowgroupFootNote, and footNoteTitles feeds the display footnote row group.
            SortedDictionary<string, string> footNoteSegements = null;
            SortedDictionary<string, string> footNoteTitles = null;

            // Without a site or an output set there is nothing to draw, so the document is left
            // exactly as it was.
            if (Site is null || Outputset is null)
            {
                return;
            }

            // MovementDisplayInfo chooses the display type and drives every section decision
            // below, so nothing can be built without it.
            if (MovementDisplayInfo is null)
            {
                return;
            }

            // Created fresh on each call so footnotes collected in an earlier pass cannot carry
            // over into this one.
            footNoteSegements = new SortedDictionary<string, string>();
            footNoteTitles = new SortedDictionary<string, string>();

            // The pedestrian leg template is used only when the site has running movement peds and
            // the helper reports that this display type includes peds. The intersection id and
            // site type icon are hidden only when the site has a running ped diagonal and a ped
            // arrow text is set.
            movDisplay = new SiteDisplay()
            {
                MovementDisplayInfo = MovementDisplayInfo,
                LegTemplate = (DataTemplate)FindResource(Site.HasRunningMovementPeds && MovementDisplayHelper.GetDisplayHasPeds((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id) ? "MovementDisplayLegTemplateWithPeds" : "MovementDisplayLegTemplate"),
                SiteCentreTemplate = (DataTemplate)FindResource("MovementDisplayCentreTemplate"),
                ShowIntersectionId = !Site.HasRunningPedDiagonal || string.IsNullOrEmpty(MovementDisplayInfo.Property_arrowtext_ped),
                ShowSiteTypeIcon = !Site.HasRunningPedDiagonal || string.IsNullOrEmpty(MovementDisplayInfo.Property_arrowtext_ped),
                // The movDisplay instance will not be physicalsed since it is being placed in an offline control
                // As such, the Site property needs to be set via code, rather than via the XAML / Bindings
                Site = Site,
                MCClass = MCClass
            };

            // Pad the Site Display with a ViewBox so that it will size dynamically with the document window
            Viewbox viewbox_SiteDisplayWrapper = new Viewbox()
            {
                MaxWidth = 810,
                MaxHeight = 540
            };

            // The Viewbox scales the diagram to fit but never beyond 810 by 540, so a large site
            // still fits the page.
            viewbox_SiteDisplayWrapper.Child = movDisplay;

            // FindName resolves the named paragraph from the XAML. Clearing its inlines first
            // means a second run replaces the diagram instead of stacking another one beside it.
            Paragraph paragDisplay = base.FindName("paragDisplay") as Paragraph;
            // Clear out any existing content before trying to move it
            paragDisplay.Inlines.Clear();
            // The preferred copy size matches the Viewbox limits, so a bitmap copy of the diagram
            // keeps the same bounds as the on-page version.
            BitmappableInlineUIContainer bitmappableInlineUIContainer = new BitmappableInlineUIContainer(viewbox_SiteDisplayWrapper)
            {
                PreferredCopyMaxWidth = 810,
                PreferredCopyMaxHeight = 540
            };
            // The container goes into the paragraph before DisplayMC runs, which is the order the
            // comment below relies on.
            paragDisplay.Inlines.Add(bitmappableInlineUIContainer);

            //Populate diagram with data (done last so that the rectangles can be sized accoring to the data)
            movDisplay.DisplayMC(this);

            // Default visibility comes from the stored standard report settings for ReportID 105,
            // taking the first fragment setting in that report.
            StandardReportFragmentSetting standardReportFragmentSetting = UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 105).StandardReportFragmentSettings.FirstOrDefault();
            isFootnotesVisible = standardReportFragmentSetting.FootnotesVisible;
            isLegendVisible = standardReportFragmentSetting.LegendVisible;

            // A user report template fragment overrides both defaults. The comparison with true
            // makes a null flag count as hidden.
            if (UserRepTemplateReportFragment is not null)
            {
                isFootnotesVisible = (UserRepTemplateReportFragment.FootnotesVisible == true);
                isLegendVisible = (UserRepTemplateReportFragment.LegendVisible == true);
            }

            // The sections are siblings of sectionDisplay in its parent FlowDocument. If
            // sectionDisplay has no FlowDocument parent, every insert and remove below is skipped,
            // but the text fields are still filled in.
            FlowDocument parentDocument = sectionDisplay.Parent as FlowDocument;

            // Movement classes not included in the display
            if (movDisplay.HasNAMovClass && isFootnotesVisible)
            {
                // The Contains check stops a second insertion on a rerun. Movement class notes
                // always sit directly after sectionMCInfo.
                if (parentDocument is not null && !parentDocument.Blocks.Contains(sectionNAMCInfo))
                {
                    parentDocument.Blocks.InsertAfter(FindName("sectionMCInfo") as Block, sectionNAMCInfo);
                }

                // The note text is set even when the document could not be found, so the block is
                // ready if it is attached later.
                movementClassMessage.Text = TryFindResource("noteMCClassMidblockFlows") as string;
            }
            else if (parentDocument is not null && parentDocument.Blocks.Contains(sectionNAMCInfo))
            {
                // Reached when no movement class was left out or footnotes are hidden, so a block
                // left from an earlier run is taken out.
                parentDocument.Blocks.Remove(sectionNAMCInfo);
            }

            // Short lane notes
            if (isFootnotesVisible && (MovementDisplayInfo.Movementdisplay_id == 9 || MovementDisplayInfo.Movementdisplay_id == 26))
            {
                // Short lane notes appear only for display ids 9 and 26. They go after the NA
                // movement class block if present, else after sectionMCInfo, which keeps the order
                // MCInfo, NAMCInfo, ShortLane.
                if (parentDocument is not null && !parentDocument.Blocks.Contains(sectionShortLane))
                {
                    if (parentDocument.Blocks.Contains(sectionNAMCInfo))
                    {
                        parentDocument.Blocks.InsertAfter(FindName("sectionNAMCInfo") as Block, sectionShortLane);
                    }
                    else
                    {
                        parentDocument.Blocks.InsertAfter(FindName("sectionMCInfo") as Block, sectionShortLane);
                    }
                }

                // The wording depends on whether the model counts short lanes when working out the
                // approach queue storage ratio.
                if (Site.ModelSetting.Shortlane_queue_storage_ratio_incl)
                {
                    runShortLaneIncludedInDeterminingApproachQueueStorageRatioNote.Text = TryFindResource("movementDisplayNote_ShortLaneIncludedInDeterminingApproachQueueStorageRatio") as string;
                }
                else
                {
                    runShortLaneIncludedInDeterminingApproachQueueStorageRatioNote.Text = TryFindResource("movementDisplayNote_ShortLaneNotIncludedInDeterminingApproachQueueStorageRatio") as string;
                }
            }
            else if (parentDocument is not null && parentDocument.Blocks.Contains(sectionShortLane))
            {
                // Removed when footnotes are hidden or the display id is neither 9 nor 26.
                parentDocument.Blocks.Remove(sectionShortLane);
            }

            // Produce the LOS Table
            Table table = base.FindName("tableLOS") as Table;
            // Kept in a separate variable because the id 32 branch further down repoints it to a
            // different table.
            tableLOS = table;
            // Used below both as the dictionary key and for the helper calls that take the enum.
            movementDisplayType = (enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id;

            // The LOS section is shown only for display types that have a definition; the
            // definition supplies the column name, the title resource key and the number format.
            if (movementDisplayDefinitions.ContainsKey(movementDisplayType))
            {
                // Anchor chain: after ShortLane, else after NAMCInfo, else after MCInfo. This
                // keeps LOS after whichever earlier note blocks are currently present.
                if (parentDocument is not null && !parentDocument.Blocks.Contains(sectionLOS))
                {
                    if (parentDocument.Blocks.Contains(sectionShortLane))
                    {
                        parentDocument.Blocks.InsertAfter(FindName("sectionShortLane") as Block, sectionLOS);
                    }
                    else if (parentDocument.Blocks.Contains(sectionNAMCInfo))
                    {
                        parentDocument.Blocks.InsertAfter(FindName("sectionNAMCInfo") as Block, sectionLOS);
                    }
                    else
                    {
                        parentDocument.Blocks.InsertAfter(FindName("sectionMCInfo") as Block, sectionLOS);
                    }
                }

                // Safe to index here because the ContainsKey check above passed.
                movementDisplayDefinition = movementDisplayDefinitions[movementDisplayType];

                // PopulateApproachIntTable returns a flag; when it is true, footnote 11 is added
                // to the segment footnotes rendered later.
                if (ReportCommon.PopulateApproachIntTable(tableLOS, Outputset, movementDisplayDefinition.ColumnName, (string)TryFindResource(movementDisplayDefinition.TitleKey), movementDisplayDefinition.NumberFormat, MCClass, null))
                {
                    footNoteSegements.Add("11", (string)FindResource("reportLaneSummaryFootnote_11"));
                }
            }
            else if (parentDocument is not null && parentDocument.Blocks.Contains(sectionLOS))
            {
                // Removed for display types without a definition. The id 1 branch just below can
                // still put it back.
                parentDocument.Blocks.Remove(sectionLOS);
            }

            // Display id 1 also gets the LOS section, using the same anchor chain, so the section
            // is present even if that id has no definition.
            if (MovementDisplayInfo.Movementdisplay_id == 1)
            {
                if (parentDocument is not null && !parentDocument.Blocks.Contains(sectionLOS))
                {
                    if (parentDocument.Blocks.Contains(sectionShortLane))
                    {
                        parentDocument.Blocks.InsertAfter(FindName("sectionShortLane") as Block, sectionLOS);
                    }
                    else if (parentDocument.Blocks.Contains(sectionNAMCInfo))
                    {
                        parentDocument.Blocks.InsertAfter(FindName("sectionNAMCInfo") as Block, sectionLOS);
                    }
                    else
                    {
                        parentDocument.Blocks.InsertAfter(FindName("sectionMCInfo") as Block, sectionLOS);
                    }
                }

                // Because of the short-circuit, PopulateLOSRow is called only when the model's LOS
                // method is delay based; its result decides whether footnote 11 is added.
                if (Site.ModelSetting.isLOSMethodDelayBased && ReportCommon.PopulateLOSRow(tableLOS, Outputset, MCClass, null))
                {
                    footNoteSegements.Add("11", (string)FindResource("reportLaneSummaryFootnote_11"));
                }
            }

            // LOS footnote
            if (isFootnotesVisible && MovementDisplayInfo.Movementdisplay_id == 3)
            {
                // For display id 3 with footnotes visible, the LOS footnote block goes after the
                // latest present of LOS, ShortLane, NAMCInfo or MCInfo, and the parameterless
                // PopulateFootnotes is then called.
                if (parentDocument is not null && !parentDocument.Blocks.Contains(sectionLOSFootnote))
                {
                    if (parentDocument.Blocks.Contains(sectionLOS))
                    {
                        parentDocument.Blocks.InsertAfter(FindName("sectionLOS") as Block, sectionLOSFootnote);
                    }
                    else if (parentDocument.Blocks.Contains(sectionShortLane))
                    {
                        parentDocument.Blocks.InsertAfter(FindName("sectionShortLane") as Block, sectionLOSFootnote);
                    }
                    else if (parentDocument.Blocks.Contains(sectionNAMCInfo))
                    {
                        parentDocument.Blocks.InsertAfter(FindName("sectionNAMCInfo") as Block, sectionLOSFootnote);
                    }
                    else
                    {
                        parentDocument.Blocks.InsertAfter(FindName("sectionMCInfo") as Block, sectionLOSFootnote);
                    }
                }

                // Runs only for display id 3; the segment footnote table is filled separately
                // below.
                PopulateFootnotes();
            }
            else if (parentDocument is not null && parentDocument.Blocks.Contains(sectionLOSFootnote))
            {
                // Reached whenever the id 3 condition fails and the block is present.
                parentDocument.Blocks.Remove(sectionLOSFootnote);
            }

            // Net effect of this block and the one above: sectionLOSFootnote is present whenever
            // footnotes are visible. For other display ids, a block removed just above is put back
            // here at the same anchor.
            if (isFootnotesVisible)
            {
                if (parentDocument is not null && !parentDocument.Blocks.Contains(sectionLOSFootnote))
                {
                    if (parentDocument.Blocks.Contains(sectionLOS))
                    {
                        parentDocument.Blocks.InsertAfter(FindName("sectionLOS") as Block, sectionLOSFootnote);
                    }
                    else if (parentDocument.Blocks.Contains(sectionShortLane))
                    {
                        parentDocument.Blocks.InsertAfter(FindName("sectionShortLane") as Block, sectionLOSFootnote);
                    }
                    else if (parentDocument.Blocks.Contains(sectionNAMCInfo))
                    {
                        parentDocument.Blocks.InsertAfter(FindName("sectionNAMCInfo") as Block, sectionLOSFootnote);
                    }
                    else
                    {
                        parentDocument.Blocks.InsertAfter(FindName("sectionMCInfo") as Block, sectionLOSFootnote);
                    }
                }

                // Rows are cleared before refilling so reruns do not duplicate them. The collected
                // segment footnotes, such as 11, are rendered here.
                tablerowgroupFootNote.Rows.Clear();
                PopulateFootnotes(tablerowgroupFootNote, footNoteSegements);
            }
            else
            {
                // Cleared even when footnotes are hidden, so stale rows from an earlier run do not
                // stay inside a block that remains in the document.
                tablerowgroupFootNote.Rows.Clear();
            }

            // Diagnostic notes
            if (isFootnotesVisible && !MovementDisplayHelper.GetShowFootnotes(movementDisplayType) && MovementDisplayInfo.Movementdisplay_id == 1)
            {
                // Diagnostic notes apply only to display id 1 with footnotes visible, and only
                // when the helper says this type does not show its own footnotes. They sit
                // directly after sectionDisplay.
                if (parentDocument is not null && !parentDocument.Blocks.Contains(sectionDiagnosticNotes))
                {
                    parentDocument.Blocks.InsertAfter(FindName("sectionDisplay") as Block, sectionDiagnosticNotes);
                }

                // Fills the note text shown with the diagnostic notes.
                footnoteNoColour.Text = TryFindResource("reportSimpleDisplayNote_NoColour") as string;
            }
            else if (parentDocument is not null && parentDocument.Blocks.Contains(sectionDiagnosticNotes))
            {
                // Removed whenever any of those three conditions fails.
                parentDocument.Blocks.Remove(sectionDiagnosticNotes);
            }

            //Populate colour legend cells
            if (isLegendVisible && MovementDisplayHelper.GetShowLegend(Site, movementDisplayType))
            {
                // The legend needs both the user flag and the helper's per-site, per-type
                // decision. It goes after the diagnostic notes if present, else after the display.
                if (parentDocument is not null && !parentDocument.Blocks.Contains(sectionLegend))
                {
                    if (parentDocument.Blocks.Contains(sectionDiagnosticNotes))
                    {
                        parentDocument.Blocks.InsertAfter(FindName("sectionDiagnosticNotes") as Block, sectionLegend);
                    }
                    else
                    {
                        parentDocument.Blocks.InsertAfter(FindName("sectionDisplay") as Block, sectionLegend);
                    }
                }

                // The arrow colour description comes from the helper for this site and display
                // type.
                runMovDisplayArrowColorDescription.Text = MovementDisplayHelper.GetMovementDisplayArrowColorDescription(Site, (enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id);

                // Legend cells and rating runs are looked up by name from the XAML on each pass.
                TableCell cellLegendExcellent = base.FindName("cellLegendExcellent") as TableCell;
                TableCell cellLegendVeryGood = base.FindName("cellLegendVeryGood") as TableCell;
                TableCell cellLegendGood = base.FindName("cellLegendGood") as TableCell;
                TableCell cellLegendFair = base.FindName("cellLegendFair") as TableCell;
                TableCell cellLegendPoor = base.FindName("cellLegendPoor") as TableCell;
                TableCell cellLegendVeryPoor = base.FindName("cellLegendVeryPoor") as TableCell;
                BindableRun runLegendRatingText_Excellent = base.FindName("RunLegendRatingText_Excellent") as BindableRun;
                BindableRun runLegendRatingText_VeryGood = base.FindName("RunLegendRatingText_VeryGood") as BindableRun;
                BindableRun runLegendRatingText_Good = base.FindName("RunLegendRatingText_Good") as BindableRun;
                BindableRun runLegendRatingText_Fair = base.FindName("RunLegendRatingText_Fair") as BindableRun;
                BindableRun runLegendRatingText_Poor = base.FindName("RunLegendRatingText_Poor") as BindableRun;
                BindableRun runLegendRatingText_VeryPoor = base.FindName("RunLegendRatingText_VeryPoor") as BindableRun;

                // Display ids 27 and 28 use the lane blockage capacity reduction scale; every
                // other id uses the six-level movement rating scale.
                if (MovementDisplayInfo.Movementdisplay_id is not 27 and not 28)
                {
                    // Six rating colours fill the six legend rows in order, Excellent through
                    // VeryPoor.
                    PopulateLegendCellWithRectangle(cellLegendExcellent, "brushMovementDisplayColorClass_Excellent");
                    PopulateLegendCellWithRectangle(cellLegendVeryGood, "brushMovementDisplayColorClass_VeryGood");
                    PopulateLegendCellWithRectangle(cellLegendGood, "brushMovementDisplayColorClass_Good");
                    PopulateLegendCellWithRectangle(cellLegendFair, "brushMovementDisplayColorClass_Fair");
                    PopulateLegendCellWithRectangle(cellLegendPoor, "brushMovementDisplayColorClass_Poor");
                    PopulateLegendCellWithRectangle(cellLegendVeryPoor, "brushMovementDisplayColorClass_VeryPoor");
                    // Each rating's label text comes from the helper for this display type.
                    runLegendRatingText_Excellent.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.Excellent);
                    runLegendRatingText_VeryGood.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.VeryGood);
                    runLegendRatingText_Good.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.Good);
                    runLegendRatingText_Fair.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.Fair);
                    runLegendRatingText_Poor.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.Poor);
                    runLegendRatingText_VeryPoor.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.VeryPoor);
                    // A seventh cell, held in a field rather than looked up above, shows the NA
                    // colour with the zero-volume label.
                    PopulateLegendCellWithRectangle(cellLegendContinuous, "brushMovementDisplayColorClass_NA");
                    RunLegendRatingText_ContinuousMov.Text = TryFindResource("movementDisplayRatingText_Zero_Volume") as string;
                }
                else
                {
                    // The blockage scale has four levels, None, Low, High and VeryHigh, which are
                    // mapped onto the first four legend cells.
                    PopulateLegendCellWithRectangle(cellLegendExcellent, "brushLaneBlockageCapacityReductionDisplayColorClass_None");
                    PopulateLegendCellWithRectangle(cellLegendVeryGood, "brushLaneBlockageCapacityReductionDisplayColorClass_Low");
                    PopulateLegendCellWithRectangle(cellLegendGood, "brushLaneBlockageCapacityReductionDisplayColorClass_High");
                    PopulateLegendCellWithRectangle(cellLegendFair, "brushLaneBlockageCapacityReductionDisplayColorClass_VeryHigh");
                    // Labels come from the lane blockage helper, which takes its own rating enum.
                    runLegendRatingText_Excellent.Text = MovementDisplayHelper.GetLaneBlockageCapacityReductionDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSILaneBlockageCapacityReductionDisplayRatings.None);
                    runLegendRatingText_VeryGood.Text = MovementDisplayHelper.GetLaneBlockageCapacityReductionDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSILaneBlockageCapacityReductionDisplayRatings.Low);
                    runLegendRatingText_Good.Text = MovementDisplayHelper.GetLaneBlockageCapacityReductionDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSILaneBlockageCapacityReductionDisplayRatings.High);
                    runLegendRatingText_Fair.Text = MovementDisplayHelper.GetLaneBlockageCapacityReductionDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSILaneBlockageCapacityReductionDisplayRatings.VeryHigh);
                    // The fifth cell, Poor, is reused for NA with the zero-volume text; the
                    // VeryPoor and continuous cells are not set in this branch.
                    PopulateLegendCellWithRectangle(cellLegendPoor, "brushMovementDisplayColorClass_NA");
                    RunLegendRatingText_Poor.Text = TryFindResource("movementDisplayRatingText_Zero_Volume") as string;
                }
            }
            else if (parentDocument is not null && parentDocument.Blocks.Contains(sectionLegend))
            {
                // Removed when the legend is hidden by the user or by the helper.
                parentDocument.Blocks.Remove(sectionLegend);
            }

            // Legend footnotes
            if (isFootnotesVisible)
            {
                // Legend footnotes follow the legend if present, else the diagnostic notes, else
                // the display.
                if (parentDocument is not null && !parentDocument.Blocks.Contains(sectionLegendFootnotes))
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
                        parentDocument.Blocks.InsertAfter(FindName("sectionDisplay") as Block, sectionLegendFootnotes);
                    }
                }

                // Fills the legend footnote block once it is in place.
                populateLegendComments();
            }
            else if (parentDocument is not null && parentDocument.Blocks.Contains(sectionLegendFootnotes))
            {
                // Removed whenever footnotes are hidden.
                parentDocument.Blocks.Remove(sectionLegendFootnotes);
            }

            // Constant notes
            if (isFootnotesVisible && MovementDisplayInfo.Movementdisplay_id == 1)
            {
                // Constant notes are for display id 1 only and go after the latest present of
                // legend footnotes, legend, diagnostic notes or display.
                if (parentDocument is not null && !parentDocument.Blocks.Contains(sectionConstantNotes))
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
                    else
                    {
                        parentDocument.Blocks.InsertAfter(FindName("sectionDisplay") as Block, sectionConstantNotes);
                    }
                }

                // Sets the delay control note text.
                delayControlNote.Text = (string)TryFindResource("reportSimpleDisplayNote_DelayControl");
            }
            else if (parentDocument is not null && parentDocument.Blocks.Contains(sectionConstantNotes))
            {
                // Removed for other display ids or when footnotes are hidden.
                parentDocument.Blocks.Remove(sectionConstantNotes);
            }

            // Signal coordination reference table
            if (isLegendVisible && MovementDisplayInfo.Movementdisplay_id == 32)
            {
                // Display id 32 shows the signal coordination reference table. This section is
                // gated by legend visibility, not footnote visibility, and is anchored after the
                // latest present of the sections before it.
                if (parentDocument is not null && !parentDocument.Blocks.Contains(sectionLOSSignalCoord))
                {
                    if (parentDocument.Blocks.Contains(sectionConstantNotes))
                    {
                        parentDocument.Blocks.InsertAfter(FindName("sectionConstantNotes") as Block, sectionLOSSignalCoord);
                    }
                    else if (parentDocument.Blocks.Contains(sectionLegendFootnotes))
                    {
                        parentDocument.Blocks.InsertAfter(FindName("sectionLegendFootnotes") as Block, sectionLOSSignalCoord);
                    }
                    else if (parentDocument.Blocks.Contains(sectionLegend))
                    {
                        parentDocument.Blocks.InsertAfter(FindName("sectionLegend") as Block, sectionLOSSignalCoord);
                    }
                    else if (parentDocument.Blocks.Contains(sectionDiagnosticNotes))
                    {
                        parentDocument.Blocks.InsertAfter(FindName("sectionDiagnosticNotes") as Block, sectionLOSSignalCoord);
                    }
                    else
                    {
                        parentDocument.Blocks.InsertAfter(FindName("sectionDisplay") as Block, sectionLOSSignalCoord);
                    }
                }

                // The LOS table's columns and row groups are emptied, which leaves the
                // coordination table as the only populated reference table for this display.
                tableLOS.Columns.Clear();
                tableLOS.RowGroups.Clear();

                // From here on, tableLOS refers to the coordination table that the helper builds
                // into.
                tableLOS = base.FindName("tableLOSSignalCoord") as Table;
                MovementDisplayHelper.CreateSignalCoordRefTable(this, tableLOS);

                // For signalised sites, every current version movement class of every vehicle OD
                // is scanned. Coordination type 1 or 2 adds footnote "1" just once, and the
                // ContainsKey guard is needed because Add throws on a duplicate key.
                if (Site.IsSignals)
                {
                    foreach (Movement_vehicle_od od in Site.Movement_vehicle_ods)
                    {
                        foreach (Movement_vehicle_od_mc mc in od.CurrentVersionMovementVehicleODMCs)
                        {
                            switch (mc.Coordination_type)
                            {
                                case 1:
                                case 2:
                                    if (!footNoteTitles.ContainsKey("1"))
                                        footNoteTitles.Add("1", (string)FindResource("movementDisplayFootNote_SignalCoordination"));
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                }
            }
            else if (parentDocument is not null && parentDocument.Blocks.Contains(sectionLOSSignalCoord))
            {
                // Removed for other display ids or when the legend is hidden.
                parentDocument.Blocks.Remove(sectionLOSSignalCoord);
            }

            // Display footnotes
            if (isFootnotesVisible && footNoteTitles.Count > 0)
            {
                // footNoteTitles is filled only in the id 32 branch above, so this section appears
                // only when that branch found a coordinated movement and footnotes are visible. It
                // is anchored after the latest present earlier section.
                if (parentDocument is not null && !parentDocument.Blocks.Contains(sectionNormalFootnotes))
                {
                    if (parentDocument.Blocks.Contains(sectionLOSSignalCoord))
                    {
                        parentDocument.Blocks.InsertAfter(FindName("sectionLOSSignalCoord") as Block, sectionNormalFootnotes);
                    }
                    else if (parentDocument.Blocks.Contains(sectionConstantNotes))
                    {
                        parentDocument.Blocks.InsertAfter(FindName("sectionConstantNotes") as Block, sectionNormalFootnotes);
                    }
                    else if (parentDocument.Blocks.Contains(sectionLegendFootnotes))
                    {
                        parentDocument.Blocks.InsertAfter(FindName("sectionLegendFootnotes") as Block, sectionNormalFootnotes);
                    }
                    else if (parentDocument.Blocks.Contains(sectionLegend))
                    {
                        parentDocument.Blocks.InsertAfter(FindName("sectionLegend") as Block, sectionNormalFootnotes);
                    }
                    else if (parentDocument.Blocks.Contains(sectionDiagnosticNotes))
                    {
                        parentDocument.Blocks.InsertAfter(FindName("sectionDiagnosticNotes") as Block, sectionNormalFootnotes);
                    }
                    else
                    {
                        parentDocument.Blocks.InsertAfter(FindName("sectionDisplay") as Block, sectionNormalFootnotes);
                    }
                }

                // The display footnote row group is emptied and then refilled from footNoteTitles
                // in sorted key order.
                TableRowGroup table_rowgroup_DisplayFootNote = base.FindName("tablerowgroupDisplayFootNote") as TableRowGroup;
                table_rowgroup_DisplayFootNote.Rows.Clear();
                PopulateFootnotes(table_rowgroup_DisplayFootNote, footNoteTitles);
            }
            else if (parentDocument is not null && parentDocument.Blocks.Contains(sectionNormalFootnotes))
            {
                // Removed when footnotes are hidden or no title was collected.
                parentDocument.Blocks.Remove(sectionNormalFootnotes);
            }

            // Special notes for unsettled or warning results
            if (isFootnotesVisible && (Site.Outputset_Mostrecent.HasSIDRUNAWSCMsg || Site.Outputset_Mostrecent.HasSIDRUNUnsettledMsg))
            {
                // The flags come from the site's most recent output set. Special notes are not
                // anchored to a named section; they are appended after whatever block is last at
                // the time.
                if (parentDocument is not null && !parentDocument.Blocks.Contains(sectionSpecialNotes))
                {
                    parentDocument.Blocks.InsertAfter(parentDocument.Blocks.LastBlock, sectionSpecialNotes);
                }

                TableRowGroup rowgroupDiagnosticMessages = base.FindName("rowgroupDiagnosticMessages") as TableRowGroup;
                // Cleared first so reruns do not repeat messages; AddAWSCAndUnsettledResultNote
                // then adds the rows for this site.
                rowgroupDiagnosticMessages.Rows.Clear();
                ReportCommon.AddAWSCAndUnsettledResultNote(Site, rowgroupDiagnosticMessages);
            }
            else if (parentDocument is not null && parentDocument.Blocks.Contains(sectionSpecialNotes))
            {
                // Removed when footnotes are hidden or neither message flag is set.
                parentDocument.Blocks.Remove(sectionSpecialNotes);
            }
        }
    }
}
