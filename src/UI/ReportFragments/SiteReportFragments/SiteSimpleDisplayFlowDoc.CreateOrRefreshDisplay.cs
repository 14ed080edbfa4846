/*
 * Rebuilds the site's simple movement display and the optional note, legend, table and footnote
 * sections around it in the flow document. CreateOrRefreshDisplay saves the popup state of any
 * existing display, disposes it, and builds a new control from the factory inside a bitmappable
 * block. It then works out footnote and legend visibility, taken from the user template fragment
 * when one is attached and from the standard report settings otherwise. Each optional section is
 * then added or removed in turn. An added section goes after the nearest earlier section that is
 * already present, so the steps must run in this order for the sections to keep a fixed sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Reports;
using AlroVex.SI.UI.UserSettings;
using AlroVex.SI.UI.Classes;

namespace AlroVex.SI.UI.ReportFragments.SiteReportFragments
{
    public partial class SiteSimpleDisplayFlowDoc : BaseSiteOutputFlowDocument
    {
        /// <summary>
        /// Can be run again on a live document. Each optional section is inserted only when it is
        /// absent and removed only when it is present, and the row groups are cleared before they
        /// are refilled, so a refresh leaves no duplicate blocks or rows.
        /// </summary>
        public void CreateOrRefreshDisplay()
        {
            // Takes the first fragment setting of the standard report with this ID. Callers read a
            // property straight off the result, so every ID queried here needs a matching report
            // with at least one fragment setting.
            StandardReportFragmentSetting GetStandardFragmentSetting(int reportId)
            {
                return UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == reportId).StandardReportFragmentSettings.FirstOrDefault();
            }

            FlowDocument document;

            #region First capture the popup state of the existing display

            // Stays null on the first build, when there is no display yet. Otherwise it holds the
            // old display's popups and is passed to CreatePopupDisplayBlueText on the new display
            // below.
            List<SimpleDisplayLinkPopupInfo> popupRunDataValues = null;

            if (display != null)
            {
                popupRunDataValues = display.CapturePopupState();
            }

            #endregion

            #region Create the display 

            // The old display is disposed and the section emptied before the replacement is
            // created, so sectionContainer only ever holds the new container.
            DisposeSiteSimpleDisplay();
            sectionContainer.Blocks.Clear();

            // Create the control and wrap it in a BlockUIContainer 

            display = SimpleDisplayFactory.CreateSiteSimpleDisplay((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, IsMovementDisplay);

            // These properties are copied from this fragment onto the new control before anything
            // reads them, including the MovementDisplayInfo that supplies displayId further down.
            display.HorizontalAlignment = HorizontalAlignment.Left;
            display.MCClass = MCClass;
            display.MovementDisplayInfo = MovementDisplayInfo;
            display.ShowArrivalValues = ShowArrivalValues;
            display.ShowInputValues = ShowInputValues;
            display.Site = Site;

            // The copy source is twice the display's size in each dimension. For example, a 400 by
            // 300 display gives a 400 by 300 copy taken from an 800 by 600 source.
            var displayContainer = new BitmappableBlockUIContainer(display)
            {
                PreferredCopyWidth = display.Width,
                PreferredCopyHeight = display.Height,
                PreferredCopySourceWidth = display.Width * 2,
                PreferredCopySourceHeight = display.Height * 2
            };

            // Leaves a 50-unit margin beyond the display and never shrinks an existing minimum.
            // For example, a minimum of 600 with a 700-wide display becomes 750, while a 500-wide
            // display leaves it at 600.
            if (double.IsNaN(MinPageWidth))
            {
                MinPageWidth = display.Width + 50;
            }
            else if (!double.IsNaN(display.Width))
            {
                MinPageWidth = Math.Max(MinPageWidth, display.Width + 50);
            }

            // Recorded here but used only in the final step, where the footnote table is shown
            // only if the display produced footnotes.
            bool displayHasFootnotes = display.fnDict.Count > 0;

            #endregion

            #region Determine the standard report settings

            // The movement class applies only when a class is set (MCClass is not 0) and the
            // display ID is 10 or 11.
            bool useMovementClass = MCClass != 0 && (MovementDisplayInfo.Movementdisplay_id == 11 || MovementDisplayInfo.Movementdisplay_id == 10);

            // At most one of these three flags can become true, chosen by display ID 34, 33 or 51.
            // They matter only on the standard-report path of the arrival note, when no template
            // fragment is attached.
            bool standardReport129FootnotesVisible = false;
            bool standardReport128FootnotesVisible = false;
            bool standardReport133FootnotesVisible = false;

            if (MovementDisplayInfo.Movementdisplay_id == 34)
            {
                standardReport129FootnotesVisible = GetStandardFragmentSetting(129).FootnotesVisible;
            }
            else if (MovementDisplayInfo.Movementdisplay_id == 33)
            {
                standardReport128FootnotesVisible = GetStandardFragmentSetting(128).FootnotesVisible;
            }
            else if (MovementDisplayInfo.Movementdisplay_id == 51)
            {
                standardReport133FootnotesVisible = GetStandardFragmentSetting(133).FootnotesVisible;
            }

            // Report 105 supplies the default for movement displays and report 130 for the others.
            // The same pair is read again for the legend.
            bool standardFootnotesVisible = GetStandardFragmentSetting(IsMovementDisplay ? 105 : 130).FootnotesVisible;

            #endregion

            #region Determine if the footnotes are visible

            // FootnotesVisible is read with .Value, so an attached template fragment must have it
            // set.
            var fragmentFootnotesVisible = UserRepTemplateReportFragment == null ? false : UserRepTemplateReportFragment.FootnotesVisible.Value;

            #endregion

            #region Add the display to the fragment

            sectionContainer.Blocks.Add(displayContainer);

            // A template fragment's own setting overrides the standard report default. This single
            // flag then gates most of the note sections below.
            bool footnotesVisible = UserRepTemplateReportFragment != null ? fragmentFootnotesVisible : standardFootnotesVisible;

            // Called only after the container is in the section. It receives the popup state
            // captured before the old display was disposed.
            display.CreatePopupDisplayBlueText(this, popupRunDataValues, false, footnotesVisible, useMovementClass);
            display.DisplayMC(this);

            #endregion

            #region Add movement class note if required

            // The note is shown only when the display reports a movement class it cannot apply and
            // footnotes are on. The section is placed straight after sectionMCInfo.
            if (display.HasNAMovClass && footnotesVisible)
            {
                // Every step re-reads the parent. If the section is not inside a FlowDocument, no
                // block is inserted or removed, but the message texts are still set.
                document = sectionContainer.Parent as FlowDocument;
                if (document != null && !document.Blocks.Contains(sectionNAMCInfo))
                {
                    document.Blocks.InsertAfter(FindName("sectionMCInfo") as Block, sectionNAMCInfo);
                }
                movementClassMessage.Text = TryFindResource("noteMCClassMidblockFlows") as string;
            }
            else
            {
                document = sectionContainer.Parent as FlowDocument;
                if (document != null && document.Blocks.Contains(sectionNAMCInfo))
                {
                    document.Blocks.Remove(sectionNAMCInfo);
                }
            }

            #endregion

            #region Add short lane queue storage note if required

            // Matches MovementDisplayInfo.Movementdisplay_id, because the same info object was
            // assigned to the display above.
            int displayId = display.MovementDisplayInfo.Movementdisplay_id;

            // The short lane queue storage note applies only to display IDs 9 and 26.
            if (footnotesVisible && (displayId == 9 || displayId == 26))
            {
                document = sectionContainer.Parent as FlowDocument;
                if (document != null && !document.Blocks.Contains(sectionShortLane))
                {
                    // Goes after the movement class note when that note was inserted in the
                    // previous step, and otherwise directly after sectionMCInfo. This keeps the
                    // order MCInfo, NAMCInfo, ShortLane.
                    if (document.Blocks.Contains(sectionNAMCInfo))
                    {
                        document.Blocks.InsertAfter(FindName("sectionNAMCInfo") as Block, sectionShortLane);
                    }
                    else
                    {
                        document.Blocks.InsertAfter(FindName("sectionMCInfo") as Block, sectionShortLane);
                    }
                }

                // The wording follows the site model setting for whether short lanes count towards
                // the approach queue storage ratio.
                if (Site.ModelSetting.Shortlane_queue_storage_ratio_incl)
                {
                    shortLaneMessage.Text = TryFindResource("movementDisplayNote_ShortLaneIncludedInDeterminingApproachQueueStorageRatio") as string;
                }
                else
                {
                    shortLaneMessage.Text = TryFindResource("movementDisplayNote_ShortLaneNotIncludedInDeterminingApproachQueueStorageRatio") as string;
                }
            }
            else
            {
                document = sectionContainer.Parent as FlowDocument;
                if (document != null && document.Blocks.Contains(sectionShortLane))
                {
                    document.Blocks.Remove(sectionShortLane);
                }
            }

            #endregion

            #region Add no colour note if required

            // The per-display footnote flag decides between the no-colour note and the legend. For
            // display 1, the no-colour note appears only when this flag is false, and the legend
            // appears only when it is true.
            bool showFootnotesForDisplay = MovementDisplayHelper.GetShowFootnotes((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id);

            // When inserted, the diagnostic notes section sits directly after sectionContainer. It
            // is the first link in the fallback chain that the later sections use.
            if (!showFootnotesForDisplay && displayId == 1 && footnotesVisible)
            {
                document = sectionContainer.Parent as FlowDocument;
                if (document != null && !document.Blocks.Contains(sectionDiagnosticNotes))
                {
                    document.Blocks.InsertAfter(FindName("sectionContainer") as Block, sectionDiagnosticNotes);
                }
                footnoteNoColour.Text = TryFindResource("reportSimpleDisplayNote_NoColour") as string;
            }
            else
            {
                document = sectionContainer.Parent as FlowDocument;
                if (document != null && document.Blocks.Contains(sectionDiagnosticNotes))
                {
                    document.Blocks.Remove(sectionDiagnosticNotes);
                }
            }

            #endregion

            #region Determine if the legend is visible

            // Resolved the same way as footnotes: a template fragment's LegendVisible wins,
            // otherwise standard report 105 or 130 supplies it.
            bool standardLegendVisible = GetStandardFragmentSetting(IsMovementDisplay ? 105 : 130).LegendVisible;

            var fragmentLegendVisible = UserRepTemplateReportFragment == null ? false : UserRepTemplateReportFragment.LegendVisible.Value;

            bool legendVisible = UserRepTemplateReportFragment != null ? fragmentLegendVisible : standardLegendVisible;

            #endregion

            #region Add the legend if required

            // This step only calls CreateLegend when the legend should show, and only removes the
            // section when it should not.
            if (showFootnotesForDisplay && legendVisible)
            {
                CreateLegend();
            }
            else
            {
                document = sectionContainer.Parent as FlowDocument;
                if (document != null && document.Blocks.Contains(sectionLegend))
                {
                    document.Blocks.Remove(sectionLegend);
                }
            }

            #endregion

            #region Add the legend footnotes if required

            // Legend footnotes depend only on footnote visibility. They go after the legend, else
            // after the diagnostic notes, else after sectionContainer.
            if (footnotesVisible)
            {
                document = sectionContainer.Parent as FlowDocument;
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
                // Refilled on every pass while the section stays in the document.
                populateLegendFootnotes();
            }
            else
            {
                document = sectionContainer.Parent as FlowDocument;
                if (document != null && document.Blocks.Contains(sectionLegendFootnotes))
                {
                    document.Blocks.Remove(sectionLegendFootnotes);
                }
            }

            #endregion

            #region Add levels of service table if required

            // The level of service table is tied to legend visibility rather than footnotes, and
            // only for display ID 32. It is anchored after the latest of legend footnotes, legend,
            // diagnostic notes or the display container that is present.
            if (legendVisible && MovementDisplayInfo.Movementdisplay_id == 32)
            {
                document = sectionContainer.Parent as FlowDocument;
                if (document != null && !document.Blocks.Contains(sectionTableLOS))
                {
                    if (document.Blocks.Contains(sectionLegendFootnotes))
                    {
                        document.Blocks.InsertAfter(FindName("sectionLegendFootnotes") as Block, sectionTableLOS);
                    }
                    else if (document.Blocks.Contains(sectionLegend))
                    {
                        document.Blocks.InsertAfter(FindName("sectionLegend") as Block, sectionTableLOS);
                    }
                    else if (document.Blocks.Contains(sectionDiagnosticNotes))
                    {
                        document.Blocks.InsertAfter(FindName("sectionDiagnosticNotes") as Block, sectionTableLOS);
                    }
                    else
                    {
                        document.Blocks.InsertAfter(FindName("sectionContainer") as Block, sectionTableLOS);
                    }
                }
                // The table content is rebuilt into tableLOSSignalCoord each time this branch
                // runs.
                MovementDisplayHelper.CreateSignalCoordRefTable(this, tableLOSSignalCoord);
            }
            else
            {
                document = sectionContainer.Parent as FlowDocument;
                if (document != null && document.Blocks.Contains(sectionTableLOS))
                {
                    document.Blocks.Remove(sectionTableLOS);
                }
            }

            #endregion

            #region Add delay control note if required

            // The delay control note applies only to display ID 1 with footnotes on.
            if (displayId == 1 && footnotesVisible)
            {
                document = sectionContainer.Parent as FlowDocument;
                // Anchors are tried from the latest section back to the display container. If none
                // of them is in the document, the note is not inserted, but its text is still set.
                if (document != null && !document.Blocks.Contains(sectionConstantNotes))
                {
                    if (document.Blocks.Contains(sectionTableLOS))
                    {
                        document.Blocks.InsertAfter(FindName("sectionTableLOS") as Block, sectionConstantNotes);
                    }
                    else if (document.Blocks.Contains(sectionLegendFootnotes))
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
                delayControlNote.Text = TryFindResource("reportSimpleDisplayNote_DelayControl") as string;
            }
            else
            {
                document = sectionContainer.Parent as FlowDocument;
                if (document != null && document.Blocks.Contains(sectionConstantNotes))
                {
                    document.Blocks.Remove(sectionConstantNotes);
                }
            }

            #endregion

            #region Add diagnostic messages if required

            // Diagnostic messages need footnotes enabled for this display type and at least one
            // run message of either kind in the site's most recent output set.
            bool hasDiagnosticMessages = showFootnotesForDisplay && (Site.Outputset_Mostrecent.HasSIDRUNAWSCMsg || Site.Outputset_Mostrecent.HasSIDRUNUnsettledMsg);

            if (hasDiagnosticMessages && footnotesVisible)
            {
                document = sectionContainer.Parent as FlowDocument;
                if (document != null && !document.Blocks.Contains(sectionSpecialNotes))
                {
                    if (document.Blocks.Contains(sectionConstantNotes))
                    {
                        document.Blocks.InsertAfter(FindName("sectionConstantNotes") as Block, sectionSpecialNotes);
                    }
                    else if (document.Blocks.Contains(sectionTableLOS))
                    {
                        document.Blocks.InsertAfter(FindName("sectionTableLOS") as Block, sectionSpecialNotes);
                    }
                    else if (document.Blocks.Contains(sectionLegendFootnotes))
                    {
                        document.Blocks.InsertAfter(FindName("sectionLegendFootnotes") as Block, sectionSpecialNotes);
                    }
                    else if (document.Blocks.Contains(sectionLegend))
                    {
                        document.Blocks.InsertAfter(FindName("sectionLegend") as Block, sectionSpecialNotes);
                    }
                    else if (document.Blocks.Contains(sectionDiagnosticNotes))
                    {
                        document.Blocks.InsertAfter(FindName("sectionDiagnosticNotes") as Block, sectionSpecialNotes);
                    }
                    else if (document.Blocks.Contains(sectionContainer))
                    {
                        document.Blocks.InsertAfter(FindName("sectionContainer") as Block, sectionSpecialNotes);
                    }
                }
                // The rows are cleared first so that repeated refreshes do not stack copies of the
                // same messages.
                rowgroupDiagnosticMessages.Rows.Clear();
                ReportCommon.AddAWSCAndUnsettledResultNote(Site, rowgroupDiagnosticMessages);
            }
            else
            {
                document = sectionContainer.Parent as FlowDocument;
                if (document != null && document.Blocks.Contains(sectionSpecialNotes))
                {
                    document.Blocks.Remove(sectionSpecialNotes);
                }
            }

            #endregion

            #region Add arrival note if required

            bool showArrivalNote;

            // With a template, the fragment ID picks the note. 12901 needs arrival values to be
            // shown, while 12801 and 13301 need only footnotes on.
            if (UserRepTemplateReportFragment != null)
            {
                int fragmentId = UserRepTemplateReportFragment.ReportFragmentID;
                showArrivalNote = footnotesVisible && ((fragmentId == 12901 && ShowArrivalValues) || fragmentId == 12801 || fragmentId == 13301);
            }
            else
            {
                // Without a template, the per-report flags set earlier stand in for footnote
                // visibility. For example, display 34 with ShowArrivalValues false sets only the
                // 129 flag, which makes this false, so the note is removed.
                showArrivalNote = standardReport133FootnotesVisible || standardReport128FootnotesVisible || (standardReport129FootnotesVisible && ShowArrivalValues);
            }

            if (showArrivalNote)
            {
                document = sectionContainer.Parent as FlowDocument;
                if (document != null)
                {
                    // This uses the longest fallback chain of any section, so the arrival note
                    // always lands after every optional section above it that is present.
                    if (!document.Blocks.Contains(ArrivalNoteSection))
                    {
                        if (document.Blocks.Contains(sectionSpecialNotes))
                        {
                            document.Blocks.InsertAfter(FindName("sectionSpecialNotes") as Block, ArrivalNoteSection);
                        }
                        else if (document.Blocks.Contains(sectionConstantNotes))
                        {
                            document.Blocks.InsertAfter(FindName("sectionConstantNotes") as Block, ArrivalNoteSection);
                        }
                        else if (document.Blocks.Contains(sectionTableLOS))
                        {
                            document.Blocks.InsertAfter(FindName("sectionTableLOS") as Block, ArrivalNoteSection);
                        }
                        else if (document.Blocks.Contains(sectionLegendFootnotes))
                        {
                            document.Blocks.InsertAfter(FindName("sectionLegendFootnotes") as Block, ArrivalNoteSection);
                        }
                        else if (document.Blocks.Contains(sectionLegend))
                        {
                            document.Blocks.InsertAfter(FindName("sectionLegend") as Block, ArrivalNoteSection);
                        }
                        else if (document.Blocks.Contains(sectionDiagnosticNotes))
                        {
                            document.Blocks.InsertAfter(FindName("sectionDiagnosticNotes") as Block, ArrivalNoteSection);
                        }
                        else if (document.Blocks.Contains(sectionContainer))
                        {
                            document.Blocks.InsertAfter(FindName("sectionContainer") as Block, ArrivalNoteSection);
                        }
                    }

                    // On the template path, fragment 12901 with arrival values gets the arrival
                    // text, and 12801 and 13301 get the lane flows text. The foreground is not
                    // changed on this path.
                    if (UserRepTemplateReportFragment != null)
                    {
                        if (UserRepTemplateReportFragment.ReportFragmentID == 12901 && ShowArrivalValues)
                        {
                            arrivalRun.Text = TryFindResource("reportArrivalFlowsNote") as string;
                        }
                        else
                        {
                            arrivalRun.Text = TryFindResource("reportLaneFlowsNote") as string;
                        }
                    }
                    else
                    {
                        // The colour is reset before the text is chosen, because only the last
                        // branch switches to the note brush.
                        arrivalRun.Foreground = Brushes.Black;

                        if (standardReport129FootnotesVisible && ShowArrivalValues)
                        {
                            arrivalRun.Text = TryFindResource("reportArrivalFlowsNote") as string;
                        }
                        else if (standardReport128FootnotesVisible)
                        {
                            arrivalRun.Text = TryFindResource("reportLaneFlowsNote") as string;
                        }
                        else
                        {
                            // Reached only through the 133 flag. For example, display 51 without a
                            // template sets just the 133 flag, so the note shows the lane
                            // utilisation text in the note brush.
                            arrivalRun.Foreground = TryFindResource("brushTextBlockNote") as SolidColorBrush;
                            arrivalRun.Text = TryFindResource("noteLaneUtilisationBlueTextSite") as string;
                        }
                    }
                }
            }
            else
            {
                document = sectionContainer.Parent as FlowDocument;
                if (document != null && document.Blocks.Contains(ArrivalNoteSection))
                {
                    document.Blocks.Remove(ArrivalNoteSection);
                }
            }

            #endregion

            #region Add the footnotes if required

            // The footnote table needs footnotes on and at least one footnote in the display's
            // dictionary, as recorded before the display was added.
            if (footnotesVisible && displayHasFootnotes)
            {
                document = sectionContainer.Parent as FlowDocument;
                if (document != null && !document.Blocks.Contains(sectionFootnotes))
                {
                    // Unlike the other sections, this one is placed just before sectionSpacing, so
                    // it follows every optional note regardless of which ones are present.
                    document.Blocks.InsertBefore(sectionSpacing, sectionFootnotes);
                }
                // The rows are cleared before PopulateFootnoteTable so that a refresh replaces the
                // table instead of appending to it.
                tablerowgroupFootNote.Rows.Clear();
                PopulateFootnoteTable();
            }
            else
            {
                document = sectionContainer.Parent as FlowDocument;
                if (document != null && document.Blocks.Contains(sectionFootnotes))
                {
                    document.Blocks.Remove(sectionFootnotes);
                }
            }

            #endregion
        }
    }
}
