/*
 * Builds a report fragment as a WPF flow document: a scaled picture of a site's lane layout, with
 * each lane coloured by the selected movement display, and optional sections around it. These
 * sections are a summary table, footnotes, a short-lane note, a legend, legend footnotes, a signal
 * coordination reference table and special notes. CreateDocumentContent does every rebuild. It
 * runs on the first Loaded event, whenever MovementDisplayInfo changes, when the template fragment
 * changes while a Site is set, and from Refresh once the fragment is loaded. Each rebuild disposes
 * the SiteLayout held in the layout field before creating a new one, so that field is the only
 * state carried between rebuilds besides the named XAML blocks. Those blocks are inserted into or
 * removed from the parent FlowDocument on each pass. Report template settings override the
 * standard report settings when deciding which blocks to show.
 */
using System;
using System.Text;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Controls;
using System.Windows.Shapes;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.Data;
using System.Collections.Generic;
using AlroVex.SI.Graphics.Layout.Site;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Reports;
using AlroVex.SI.Graphics.Layout;
using AlroVex.SI.UI.Controls;
using System.Windows.Media;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.ReportFragments.SiteReportFragments
{
    public partial class SiteLaneDisplayFlowDoc : BaseSiteOutputFlowDocument
    {


        #region Private Fields

        /// <summary>
        /// Layout drawn in the current report; this fragment owns it, disposes and replaces it at
        /// the start of every rebuild, and exposes it read-only through SiteLayout.
        /// </summary>
        private SiteLayout layout;

        #endregion

        #region Public Constructors
        public SiteLaneDisplayFlowDoc()
        {
            InitializeComponent();

            // The handler unsubscribes itself after its first run, so only the first load builds
            // content here.
            Loaded += LaneDisplayReport_Loaded;
        }
        #endregion

        /// <summary>
        /// Only forwards to the base class; unlike a template fragment change, a Site change does
        /// not trigger a rebuild from this override.
        /// </summary>
        protected override void SitePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SitePropertyChanged(args);
        }

        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            // Rebuild only when a Site exists. CreateDocumentContent still disposes the old layout
            // before it checks Site, Outputset and MovementDisplayInfo for null.
            if (Site != null)
            {
                CreateDocumentContent();
            }
        }

        /// <summary>
        /// Builds the content on first load. Later Loaded events, for example after the fragment
        /// re-enters the visual tree, do not rebuild, because the handler is removed; later
        /// rebuilds come from property changes or Refresh.
        /// </summary>
        private void LaneDisplayReport_Loaded(object sender, RoutedEventArgs e)
        {
            CreateDocumentContent();

            // Ensure LoaDisplayReport_Loaded only happens once

            Loaded -= LaneDisplayReport_Loaded;
        }

        /// <summary>
        /// Rebuilds the whole content, including a new layout, when the standard report fragment
        /// settings raise a change.
        /// </summary>
        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        #region Properties

        public SiteLayout SiteLayout => layout;
        #endregion

        #region Methods

        /// <summary>
        /// The finally block clears the field even when Dispose throws, so a failing layout is
        /// dropped and never disposed a second time on the next rebuild; any exception from Dispose
        /// is swallowed.
        /// </summary>
        private void DisposeLayout()
        {
            if (layout != null)
            {
                try
                {
                    layout.Dispose();
                }
                catch
                {
                }
                finally
                {
                    layout = null;
                }
            }
        }

        // Outputs a new report (document content)

        protected override void CreateDocumentContent()
        {
            // Disposal happens before the null checks, so an early return leaves layout and the
            // SiteLayout property null.
            DisposeLayout();

            // Footnotes are keyed by string and kept sorted by key for PopulateFootnotes; this
            // method only adds key "11", and only when the summary table reports that it needs it.
            SortedDictionary<string, string> footnotes = new SortedDictionary<string, string>();

            if (Site == null || Outputset == null || MovementDisplayInfo == null)
                return;

            // Generate content for report

            Paragraph parag = new Paragraph();

            // The content section is cleared on each pass, so repeated rebuilds replace the layout
            // picture instead of stacking copies.
            contentSection.Blocks.Clear();

            contentSection.Blocks.Add(parag);

            // Set up layout options

            layout = SiteLayout.Create(Site,
                enumSILayoutDisplayMode.FullSite, Site.Outputset_Mostrecent, 6, true,
                true, true, false, 1, null, null, 0, 0, 0, true, false, null, false);

            // Lane colours must be set before the layout is measured and arranged below, so that
            // the rendered picture uses the movement display colours.
            SetLaneColours(layout);

            // Graphical layout of intersection

            const double maxWidth = 810;
            // The graphic is fitted inside an 810 by 630 box while keeping its aspect ratio.
            const double maxHeight = 630;

            Size imageSize = new Size(maxWidth, maxHeight);

            // Trim the intersection graphic laterally so that there is little white space

            double x = imageSize.Width;
            Rect r = layout.Bounds;
            double w = r.Width;

            double y = imageSize.Height;
            r = layout.Bounds;
            double h = r.Height;


            // Uses the smaller of the two ratios so the whole layout fits in both directions.
            // Example: bounds of 405 by 210 give ratios 2 and 3, so the factor is 2 and the image
            // is 810 by 420, limited by width.
            double scalingFactor = (x / w < y / h) ? x / w : y / h;

            // Shrinks the box to the scaled layout, which drops the empty margin on the side that
            // did not limit the fit.
            imageSize = new Size(layout.Bounds.Width * scalingFactor, layout.Bounds.Height * scalingFactor);

            Viewbox viewBox =
                new Viewbox
                {
                    Width = imageSize.Width,
                    Height = imageSize.Height
                };

            // The layout becomes the Viewbox child, so the Viewbox scales it from its own bounds
            // up or down to imageSize.
            viewBox.Child = layout;

            // Measure, Arrange and UpdateLayout are forced now so the visual has its final size
            // before it goes into the document, rather than waiting for a later layout pass.
            viewBox.Measure(imageSize);
            viewBox.Arrange(new Rect(imageSize));
            viewBox.UpdateLayout();

            // The copy sizes are based on the unscaled layout bounds, not on imageSize. Example:
            // bounds of 405 by 210 give a copy source of 810 by 420 and a copy size of 405 by 210.
            BitmappableInlineUIContainer inlineUIContainer =
                new BitmappableInlineUIContainer(viewBox)
                {
                    PreferredCopySourceWidth = layout.Bounds.Width * 2,
                    PreferredCopySourceHeight = layout.Bounds.Height * 2,
                    PreferredCopyWidth = layout.Bounds.Width,
                    PreferredCopyHeight = layout.Bounds.Height
                };

            // Add graphical layout of intersection to report

            parag.Inlines.Add(inlineUIContainer);

            // The numeric display id is cast to the resources enum for dictionary and helper
            // lookups; later checks compare the raw ids 9, 26, 27, 28 and 32 directly.
            enumSIResourcesMovementDisplays movementDisplay = (enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id;

            // Visibility settings (report template settings take precedence over the standard report settings)

            StandardReportFragmentSetting standardFragmentSetting = UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 106).StandardReportFragmentSettings.FirstOrDefault();

            // The standard values come from the first fragment setting of the standard report
            // whose ReportID is 106.
            bool standardFootnotesVisible = standardFragmentSetting.FootnotesVisible;
            // Template flags are nullable and are read through Value, so they are only read when a
            // template fragment is present.
            bool templateFootnotesVisible = UserRepTemplateReportFragment != null && UserRepTemplateReportFragment.FootnotesVisible.Value;

            bool standardLegendVisible = standardFragmentSetting.LegendVisible;
            bool templateLegendVisible = UserRepTemplateReportFragment != null && UserRepTemplateReportFragment.LegendVisible.Value;

            bool standardSummaryVisible = standardFragmentSetting.SummaryVisible;
            bool templateSummaryVisible = UserRepTemplateReportFragment != null && UserRepTemplateReportFragment.SummaryVisible.Value;

            // When a template fragment exists, its flags win even when false. Example: template
            // LegendVisible false with standard true hides the legend. With no template, the
            // standard flags decide.
            bool footnotesVisible = (UserRepTemplateReportFragment != null) ? templateFootnotesVisible : standardFootnotesVisible;
            bool legendVisible = (UserRepTemplateReportFragment != null) ? templateLegendVisible : standardLegendVisible;
            bool summaryVisible = (UserRepTemplateReportFragment != null) ? templateSummaryVisible : standardSummaryVisible;

            // The parent FlowDocument can be null when contentSection does not sit directly in
            // one. In that case every insert and remove step below is skipped, but the tables and
            // texts are still filled.
            FlowDocument document = contentSection.Parent as FlowDocument;

            #region Table data generation

            // The summary table needs both a definition for this display in the shared dictionary
            // and summaryVisible; in every other case the section is taken out of the document if
            // it is there.
            if (SiteMovementDisplayFlowDoc.movementDisplayDefinitions.ContainsKey(movementDisplay) && summaryVisible)
            {
                if (document != null && !document.Blocks.Contains(sectionLOS))
                {
                    // Inserted before the first block, so the summary sits above the layout
                    // graphic.
                    document.Blocks.InsertBefore(document.Blocks.FirstBlock, sectionLOS);
                }

                MovementDisplayDefinition definition = SiteMovementDisplayFlowDoc.movementDisplayDefinitions[movementDisplay];

                // FindResource throws when the footnote key is missing, whereas TryFindResource
                // for the title returns null instead.
                if (ReportCommon.PopulateApproachIntTable(tableLOS, Outputset, definition.ColumnName, (string)TryFindResource(definition.TitleKey), definition.NumberFormat, 0, null))
                {
                    footnotes.Add("11", (string)FindResource("reportLaneSummaryFootnote_11"));
                }
            }
            else if (document != null && document.Blocks.Contains(sectionLOS))
            {
                document.Blocks.Remove(sectionLOS);
            }

            #endregion

            #region Footnotes

            // The footnote table goes to the top of sectionNormalFootnotes, and its rows are
            // cleared and rebuilt on every pass, so old footnotes do not pile up.
            if (footnotesVisible)
            {
                if (sectionNormalFootnotes != null && !sectionNormalFootnotes.Blocks.Contains(tableFootNote))
                {
                    sectionNormalFootnotes.Blocks.InsertBefore(sectionNormalFootnotes.Blocks.FirstBlock, tableFootNote);
                }

                tablerowgroupFootNote.Rows.Clear();
                PopulateFootnotes(tablerowgroupFootNote, footnotes);
            }
            else if (sectionNormalFootnotes != null && sectionNormalFootnotes.Blocks.Contains(tableFootNote))
            {
                sectionNormalFootnotes.Blocks.Remove(tableFootNote);
            }

            // Short lane note

            if (footnotesVisible && (MovementDisplayInfo.Movementdisplay_id == 9 || MovementDisplayInfo.Movementdisplay_id == 26))
            {
                // The short-lane note appears only for display ids 9 and 26, and only when
                // footnotes are visible. It is placed straight after tableFootNote, which this
                // pass has already inserted.
                if (sectionNormalFootnotes != null && !sectionNormalFootnotes.Blocks.Contains(paraShortLane))
                {
                    sectionNormalFootnotes.Blocks.InsertAfter(FindName("tableFootNote") as Block, paraShortLane);
                }

                // The model setting decides which of the two resource texts is shown; a missing
                // resource leaves the run text null.
                if (Site.ModelSetting.Shortlane_queue_storage_ratio_incl)
                {
                    runShortLaneIncludedInDeterminingApproachQueueStorageRatioNote.Text = TryFindResource("movementDisplayNote_ShortLaneIncludedInDeterminingApproachQueueStorageRatio") as string;
                }
                else
                {
                    runShortLaneIncludedInDeterminingApproachQueueStorageRatioNote.Text = TryFindResource("movementDisplayNote_ShortLaneNotIncludedInDeterminingApproachQueueStorageRatio") as string;
                }
            }
            else if (sectionNormalFootnotes != null && sectionNormalFootnotes.Blocks.Contains(paraShortLane))
            {
                sectionNormalFootnotes.Blocks.Remove(paraShortLane);
            }

            #endregion

            // Get content for legend section of report

            if (MovementDisplayHelper.GetShowLegend(Site, movementDisplay) && legendVisible)
            {
                // The legend appears when the helper says this display has one and legendVisible
                // is set. It sits directly after contentSection, so it follows the layout graphic.
                if (document != null && !document.Blocks.Contains(sectionLegend))
                {
                    document.Blocks.InsertAfter(FindName("contentSection") as Block, sectionLegend);
                }

                (FindName("runMovDisplayArrowColorDescription") as Run).Text = MovementDisplayHelper.GetMovementDisplayArrowColorDescription(Site, (enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id);

                // Legend cells and rating runs are fetched by their XAML names, so renaming them
                // in markup breaks these lookups.
                TableCell cellLegendExcellent = FindName("cellLegendExcellent") as TableCell;
                TableCell cellLegendVeryGood = FindName("cellLegendVeryGood") as TableCell;
                TableCell cellLegendGood = FindName("cellLegendGood") as TableCell;
                TableCell cellLegendFair = FindName("cellLegendFair") as TableCell;
                TableCell cellLegendPoor = FindName("cellLegendPoor") as TableCell;
                TableCell cellLegendVeryPoor = FindName("cellLegendVeryPoor") as TableCell;

                BindableRun bindRunRatingText_Excellent = (BindableRun)FindName("RunLegendRatingText_Excellent");
                BindableRun bindRunRatingText_VeryGood = (BindableRun)FindName("RunLegendRatingText_VeryGood");
                BindableRun bindRunRatingText_Good = (BindableRun)FindName("RunLegendRatingText_Good");
                BindableRun bindRunRatingText_Fair = (BindableRun)FindName("RunLegendRatingText_Fair");
                BindableRun bindRunRatingText_Poor = (BindableRun)FindName("RunLegendRatingText_Poor");
                BindableRun bindRunRatingText_VeryPoor = (BindableRun)FindName("RunLegendRatingText_VeryPoor");
                BindableRun bindRunRatingText_Continuous = (BindableRun)FindName("RunLegendRatingText_Continuous");

                // Displays 27 and 28 use a four-step capacity reduction scale, None, Low, High and
                // VeryHigh, in the first four cells. Display 28 also uses the fifth cell for user
                // capacity adjustments.
                if (MovementDisplayInfo.Movementdisplay_id == 27 || MovementDisplayInfo.Movementdisplay_id == 28)
                {
                    PopulateLegendCellWithRectangle(cellLegendExcellent, "brushLaneBlockageCapacityReductionDisplayColorClass_None");
                    PopulateLegendCellWithRectangle(cellLegendVeryGood, "brushLaneBlockageCapacityReductionDisplayColorClass_Low");
                    PopulateLegendCellWithRectangle(cellLegendGood, "brushLaneBlockageCapacityReductionDisplayColorClass_High");
                    PopulateLegendCellWithRectangle(cellLegendFair, "brushLaneBlockageCapacityReductionDisplayColorClass_VeryHigh");

                    bindRunRatingText_Excellent.Text = MovementDisplayHelper.GetLaneBlockageCapacityReductionDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSILaneBlockageCapacityReductionDisplayRatings.None);
                    bindRunRatingText_VeryGood.Text = MovementDisplayHelper.GetLaneBlockageCapacityReductionDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSILaneBlockageCapacityReductionDisplayRatings.Low);
                    bindRunRatingText_Good.Text = MovementDisplayHelper.GetLaneBlockageCapacityReductionDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSILaneBlockageCapacityReductionDisplayRatings.High);
                    bindRunRatingText_Fair.Text = MovementDisplayHelper.GetLaneBlockageCapacityReductionDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSILaneBlockageCapacityReductionDisplayRatings.VeryHigh);

                    if (MovementDisplayInfo.Movementdisplay_id == 28)
                    {
                        PopulateLegendCellWithRectangle(cellLegendPoor, "brushLaneBlockageCapacityReductionDisplayColorClass_UserCapAdj");

                        RunLegendRatingText_Poor.Text = TryFindResource("movementDisplayRatingText_CapacityReduction_UserAdj") as string;
                    }
                }
                else
                {
                    // All other displays use the six-step rating scale from Excellent to VeryPoor,
                    // with the brush and text keyed by the same rating.
                    PopulateLegendCellWithRectangle(cellLegendExcellent, "brushMovementDisplayColorClass_Excellent");
                    PopulateLegendCellWithRectangle(cellLegendVeryGood, "brushMovementDisplayColorClass_VeryGood");
                    PopulateLegendCellWithRectangle(cellLegendGood, "brushMovementDisplayColorClass_Good");
                    PopulateLegendCellWithRectangle(cellLegendFair, "brushMovementDisplayColorClass_Fair");
                    PopulateLegendCellWithRectangle(cellLegendPoor, "brushMovementDisplayColorClass_Poor");
                    PopulateLegendCellWithRectangle(cellLegendVeryPoor, "brushMovementDisplayColorClass_VeryPoor");

                    bindRunRatingText_Excellent.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.Excellent);
                    bindRunRatingText_VeryGood.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.VeryGood);
                    bindRunRatingText_Good.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.Good);
                    bindRunRatingText_Fair.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.Fair);
                    bindRunRatingText_Poor.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.Poor);
                    bindRunRatingText_VeryPoor.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.VeryPoor);

                    // Display 32 also fills the Continuous cell with the NA colour and text.
                    if (MovementDisplayInfo.Movementdisplay_id == 32)
                    {
                        PopulateLegendCellWithRectangle(cellLegendContinuous, "brushMovementDisplayColorClass_NA");
                        bindRunRatingText_Continuous.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.NA);
                    }
                }
            }
            else if (document != null && document.Blocks.Contains(sectionLegend))
            {
                document.Blocks.Remove(sectionLegend);
            }

            #region Legend footnotes

            // Legend footnotes go after the legend when it is present, otherwise after
            // contentSection. populateLegendFootnotes repeats this placement check and removes the
            // section again if every comment line is blank.
            if (footnotesVisible)
            {
                if (document != null && !document.Blocks.Contains(sectionLegendFootnotes))
                {
                    if (document.Blocks.Contains(sectionLegend))
                    {
                        document.Blocks.InsertAfter(FindName("sectionLegend") as Block, sectionLegendFootnotes);
                    }
                    else
                    {
                        document.Blocks.InsertAfter(FindName("contentSection") as Block, sectionLegendFootnotes);
                    }
                }

                populateLegendFootnotes();
            }
            else if (document != null && document.Blocks.Contains(sectionLegendFootnotes))
            {
                document.Blocks.Remove(sectionLegendFootnotes);
            }

            #endregion

            #region Signal coordination reference table

            // The signal coordination table is used only for display 32 with summaryVisible. It is
            // placed after legend footnotes, else after the legend, else after contentSection,
            // which keeps the order graphic, legend, legend footnotes, signal table.
            if (MovementDisplayInfo.Movementdisplay_id == 32 && summaryVisible)
            {
                if (contentSection.Parent != null)
                {
                    if (document != null && !document.Blocks.Contains(sectionLOSSignal))
                    {
                        if (document.Blocks.Contains(sectionLegendFootnotes))
                        {
                            document.Blocks.InsertAfter(FindName("sectionLegendFootnotes") as Block, sectionLOSSignal);
                        }
                        else if (document.Blocks.Contains(sectionLegend))
                        {
                            document.Blocks.InsertAfter(FindName("sectionLegend") as Block, sectionLOSSignal);
                        }
                        else
                        {
                            document.Blocks.InsertAfter(FindName("contentSection") as Block, sectionLOSSignal);
                        }
                    }

                    // Columns and row groups are cleared first so the helper rebuilds the table
                    // from empty on each pass.
                    tableLOSSignalCoord.Columns.Clear();
                    tableLOSSignalCoord.RowGroups.Clear();

                    MovementDisplayHelper.CreateSignalCoordRefTable(this, tableLOSSignalCoord);
                }
            }
            else if (document != null && document.Blocks.Contains(sectionLOSSignal))
            {
                document.Blocks.Remove(sectionLOSSignal);
            }

            #endregion

            #region Special notes (AWSC and unsettled results)

            // Special notes depend on the most recent output set having an AWSC or an
            // unsettled-result message, and are shown only when footnotes are visible.
            bool hasSpecialNotes = Site.Outputset_Mostrecent.HasSIDRUNAWSCMsg || Site.Outputset_Mostrecent.HasSIDRUNUnsettledMsg;

            if (hasSpecialNotes && footnotesVisible)
            {
                if (document != null && !document.Blocks.Contains(sectionSpecialNotes))
                {
                    // Appended after the current last block, so the notes end the document when
                    // first inserted.
                    document.Blocks.InsertAfter(document.Blocks.LastBlock, sectionSpecialNotes);
                }

                // Rows are cleared before the helper adds the notes, so a rebuild does not repeat
                // them.
                rowgroupDiagnosticMessages.Rows.Clear();
                ReportCommon.AddAWSCAndUnsettledResultNote(Site, rowgroupDiagnosticMessages);
            }
            else if (document != null && document.Blocks.Contains(sectionSpecialNotes))
            {
                document.Blocks.Remove(sectionSpecialNotes);
            }

            #endregion
        }

        /// <summary>
        /// Joins the three helper texts (LOS comments, delay formula, queue formula) line by line,
        /// then splits them into one Run per non-blank line, separated by LineBreak. The inlines
        /// are cleared first, so each call starts from an empty paragraph.
        /// </summary>
        private void populateLegendFootnotes()
        {
            paragLegendComment.Inlines.Clear();

            StringBuilder sbLegendComment = new StringBuilder();

            // Legend comments AND formula used to calculate...

            enumSIResourcesMovementDisplays movD = (enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id;

            // Each text is followed by a line terminator even when it is empty, so a blank helper
            // result becomes an empty line that the loop below drops.
            sbLegendComment.AppendLine(MovementDisplayHelper.GetMovementDisplayLOSComments(Site, movD));
            sbLegendComment.AppendLine(MovementDisplayHelper.GetMovementDisplayHCMDelayFormulaUsed(Site, movD));
            sbLegendComment.AppendLine(MovementDisplayHelper.GetMovementDisplayHCMQueueFormulaUsed(Site, movD));

            FlowDocument document = contentSection.Parent as FlowDocument;

            if (sbLegendComment.Length > 0)
            {
                // Add Legend Comment footnotes if needed

                if (document != null && !document.Blocks.Contains(sectionLegendFootnotes))
                {
                    if (document.Blocks.Contains(sectionLegend))
                    {
                        document.Blocks.InsertAfter(FindName("sectionLegend") as Block, sectionLegendFootnotes);
                    }
                    else
                    {
                        document.Blocks.InsertAfter(FindName("contentSection") as Block, sectionLegendFootnotes);
                    }
                }

                bool legendFootnotesRequired = false;

                // Example: texts "A", "" and "B" give "A\r\n\r\nB" after Trim. Splitting on '\n'
                // yields "A\r", "\r" and "B", which are cleaned to "A", "" and "B", producing Run
                // A, LineBreak, Run B.
                string[] legendComment = sbLegendComment.ToString().Trim().Split('\n');

                for (int i = 0; i < legendComment.Length; i++)
                {
                    string footnote = legendComment[i].Replace("\r\n", "").Replace("\r", "").Replace("\n", "");

                    if (!string.IsNullOrEmpty(footnote))
                    {
                        // A LineBreak is added only between entries, never before the first one.
                        if (paragLegendComment.Inlines.Count > 0)
                        {
                            paragLegendComment.Inlines.Add(new LineBreak());
                        }

                        paragLegendComment.Inlines.Add(new Run(footnote));

                        legendFootnotesRequired = true;
                    }
                }

                // FindResource throws if the font size resource is missing, and the unboxing cast
                // requires the resource to be a double.
                paragLegendComment.FontSize = (double)FindResource("outputReportFontSizeTableContent");

                // Drops the section when every split line turned out blank, even though the
                // builder held line terminators.
                if (!legendFootnotesRequired && document != null && document.Blocks.Contains(sectionLegendFootnotes))
                {
                    // Remove from document
                    document.Blocks.Remove(sectionLegendFootnotes);
                }
            }
            else if (document != null && document.Blocks.Contains(sectionLegendFootnotes))
            {
                // Remove from document
                document.Blocks.Remove(sectionLegendFootnotes);
            }
        }

        /// <summary>
        /// Creates a legend swatch rectangle whose size and look come from the shared style and
        /// whose fill comes from the given brush key; PopulateLegendCell reads the rectangle's
        /// Width and Height, so the style must set them.
        /// </summary>
        private void PopulateLegendCellWithRectangle(TableCell cell, string brushResKey)
        {
            cell.Blocks.Clear();

            Rectangle rectangle = new Rectangle();

            rectangle.Style = TryFindResource("styleMovementDisplayLegendColourRectangle") as Style;

            rectangle.Fill = TryFindResource(brushResKey) as Brush;

            PopulateLegendCell(cell, rectangle);
        }

        /// <summary>
        /// Wraps the element in a transparent Border that is 2 units larger, with 1 unit of padding
        /// on each side, and renders that as an image at double resolution. Example: a 20 by 12
        /// swatch gives a 22 by 14 border, shown at 22 by 14 from a 44 by 28 bitmap.
        /// </summary>
        private void PopulateLegendCell(TableCell cell, FrameworkElement element)
        {
            // Clearing the cell first means repeated rebuilds replace the swatch rather than
            // adding another one.
            cell.Blocks.Clear();

            Border border = new Border();
            border.Width = element.Width + 2;
            border.Height = element.Height + 2;
            border.Padding = new Thickness(1);

            border.Background = Brushes.Transparent;

            border.Child = element;

            Paragraph parag = new Paragraph(
                new BitmappableInlineUIContainer(GenerateLegendImage(border, new Size(border.Width, border.Height), new Size(border.Width * 2, border.Height * 2)))
                {
                    // Centred on the baseline so the swatch lines up vertically with the rating
                    // text in the same row.
                    BaselineAlignment = BaselineAlignment.Center,
                    PreferredCopyMaxWidth = border.Width,
                    PreferredCopyMaxHeight = border.Height
                })
            {
                TextAlignment = TextAlignment.Center
            };

            parag.Inlines.Add(new Run(""));
                        
            cell.Blocks.Add(parag);
        }

        /// <summary>
        /// Puts the element in a Viewbox of the element's own size and forces layout so it is
        /// measured and arranged before being rendered to a bitmap at imageSourceSize. The returned
        /// Image shows that bitmap at imageSize with uniform stretch.
        /// </summary>
        private Image GenerateLegendImage(FrameworkElement element, Size imageSize, Size imageSourceSize)
        {
            Viewbox viewBox =
                new Viewbox
                {
                    Width = element.Width,
                    Height = element.Height,
                    Child = element
                };

            viewBox.Measure(new Size(viewBox.Width, viewBox.Height));
            viewBox.Arrange(new Rect(0, 0, viewBox.Width, viewBox.Height));
            viewBox.UpdateLayout();

            return new Image
            {
                Width = imageSize.Width,
                Height = imageSize.Height,
                Stretch = Stretch.Uniform,
                Source = GDIFrameworkElementExtensions.GetRenderTargetBitmap(element, imageSourceSize),
                SnapsToDevicePixels = true
            };
        }

        /// <summary>
        /// Adds the AWSC footnote and then the unsettled-result footnote, each only when the most
        /// recent output set carries that message, with a LineBreak only when the paragraph already
        /// holds inlines.
        /// </summary>
        private void generateReportDescription(Paragraph parag)
        {
            string awscFootnote = TryFindResource("diagnosticMsgAWSCFootnotes") as string;
            string unsettledResultFootnote = TryFindResource("diagnosticMsgUnsettledResultFootnotes") as string;

            if (Site.Outputset_Mostrecent.HasSIDRUNAWSCMsg)
            {
                if (parag.Inlines.Count > 0)
                {
                    parag.Inlines.Add(new LineBreak());
                }

                parag.Inlines.Add(new Run(awscFootnote));
            }

            if (Site.Outputset_Mostrecent.HasSIDRUNUnsettledMsg)
            {
                if (parag.Inlines.Count > 0)
                {
                    parag.Inlines.Add(new LineBreak());
                }

                parag.Inlines.Add(new Run(unsettledResultFootnote));
            }
        }

        /// <summary>
        /// Rebuilds only once the fragment is loaded; before that, the first Loaded event does the
        /// initial build.
        /// </summary>
        public void Refresh()
        {
            if (IsLoaded)
            {
                CreateDocumentContent();
            }
        }

        /// <summary>
        /// For every SiteLane in every leg, the colour for items of type Lane is read by reflection
        /// from the Output_lane property named in MovementDisplayInfo.Property_arrowcolor_vehicle.
        /// Other lane items are drawn white.
        /// </summary>
        private void SetLaneColours(SiteLayout layout)
        {
            foreach (SiteLeg leg in layout.SiteLegs)
            {
                foreach (SiteLane lane in leg.LegItems.OfType<SiteLane>())
                {
                    if (lane.LegItemType == enumSILegItemTypes.Lane)
                    {
                        // The property name is data, so it must match an Output_lane property
                        // exactly, and that property must return a SolidColorBrush for the cast to
                        // succeed.
                        SolidColorBrush laneBrush = (SolidColorBrush)typeof(Output_lane).GetProperty(MovementDisplayInfo.Property_arrowcolor_vehicle).GetValue(lane.LaneOutput);

                        lane.OverrideColour = laneBrush.Color;
                    }
                    else
                    {
                        lane.OverrideColour = Colors.White;
                    }
                }
            }
        }

        #region MovementDisplayInfo
        /// <summary>
        /// Dependency property for MovementDisplayInfo.  Registers a PropertyChangedCallback for MovementDisplayInfo, calls OnMovementDisplayInfoChanged().
        /// </summary>
        public static DependencyProperty MovementDisplayInfoProperty =
          DependencyProperty.Register("MovementDisplayInfo", typeof(Res_movementdisplay), typeof(SiteLaneDisplayFlowDoc),
            new PropertyMetadata((s, e) => ((SiteLaneDisplayFlowDoc)s).OnMovementDisplayInfoChanged(e)));

        /// <summary>
        /// Property getter and setter for MovementDisplayInfo, value is wrapper for
        /// dependency property MovementDisplayInfo.  Property can be bound in xaml.
        /// </summary>
        public Res_movementdisplay MovementDisplayInfo
        {
            get => (Res_movementdisplay)GetValue(MovementDisplayInfoProperty);
            set => SetValue(MovementDisplayInfoProperty, value);
        }

        /// <summary>
        /// Called when MovementDisplayInfo changes; regenerates the document content.
        /// </summary>
        /// <param name="e"></param>
        private void OnMovementDisplayInfoChanged(DependencyPropertyChangedEventArgs e)
        {
            // Every change of the display rebuilds, including a change made before the fragment is
            // loaded; the first Loaded event then builds once more.
            CreateDocumentContent();
        }
        #endregion

        #endregion
    }
}
