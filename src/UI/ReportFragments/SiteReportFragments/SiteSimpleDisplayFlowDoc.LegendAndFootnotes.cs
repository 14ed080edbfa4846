/*
 * Builds the legend, the legend comments and the numbered footnote table of a site movement
 * display report held in a WPF FlowDocument. CreateLegend and populateLegendFootnotes each insert
 * or remove their own Section in the FlowDocument that holds sectionContainer. The legend goes
 * after sectionDiagnosticNotes, or after sectionContainer when there are no diagnostic notes. The
 * legend comments go after the legend when it is present. Colour swatches pass through
 * PopulateLegendCellWithRectangle into PopulateLegendCell, which wraps each swatch in a padded
 * Border and places it in the cell as an image inline. PopulateFootnoteTable rebuilds the footnote
 * rows from display.fnDict on its own.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.ReportFragments.SiteReportFragments;

public partial class SiteSimpleDisplayFlowDoc : BaseSiteOutputFlowDocument
{
    /// <summary>
    /// Rebuilds the footnote table with one row per entry of display.fnDict: a number cell from
    /// createFootNoteNumCell(key) and a left-aligned text cell holding the value. Rows follow the
    /// dictionary's enumeration order.
    /// </summary>
    public void PopulateFootnoteTable()
    {
        // Clearing first lets the method run repeatedly without duplicating rows, and leaves the
        // table empty when the dictionary has no entries.
        tablerowgroupFootNote.Rows.Clear();

        if (display.fnDict.Count == 0)
            return;

        //---- Populate the foot note list
        foreach (var fn in display.fnDict)
        {
            TableRow row = new();
            row.Cells.Add(createFootNoteNumCell(fn.Key));

            Paragraph footnotePara = new(new Run(fn.Value));
            footnotePara.TextAlignment = TextAlignment.Left;

            row.Cells.Add(new TableCell(footnotePara));

            tablerowgroupFootNote.Rows.Add(row);
        }
    }

    /// <summary>
    /// Gathers the legend comment lines from MovementDisplayHelper into paragLegendComment, one Run
    /// per non-blank line, and keeps sectionLegendFootnotes in the document only while at least one
    /// line was added.
    /// </summary>
    private void populateLegendFootnotes()
    {
        bool footnotesAdded = false;
        String[] splitStr;
        Paragraph paragraph;
        StringBuilder sb;
        FlowDocument flowDocument;
        enumSIResourcesMovementDisplays movementDisplay;

        paragraph = FindName("paragLegendComment") as Paragraph;
        // Inlines are cleared before any lines are added, so the LineBreak check further down sees
        // only lines added during this call.
        paragraph.Inlines.Clear();
        sb = new StringBuilder();
        // The integer display id is cast once to the resource enum and passed to every helper call
        // that follows.
        movementDisplay = (enumSIResourcesMovementDisplays)this.MovementDisplayInfo.Movementdisplay_id;

        // Provide a description of 'N' for the few displays which use it
        if (IsMovementDisplay)
            sb.AppendLine(MovementDisplayHelper.GetLegendNADescription());

        //---- Add standard comments
        sb.AppendLine(MovementDisplayHelper.GetMovementDisplayLOSComments(Site, movementDisplay));
        // Each helper result goes on its own line through AppendLine. A helper that returns an
        // empty string still adds a line ending, and the blank-line filter below drops it.
        sb.AppendLine(MovementDisplayHelper.GetMovementDisplayLegendCommentPeds(Site, movementDisplay));
        sb.AppendLine(MovementDisplayHelper.GetMovementDisplayHCMDelayFormulaUsed(Site, movementDisplay));
        sb.AppendLine(MovementDisplayHelper.GetMovementDisplayHCMQueueFormulaUsed(Site, movementDisplay));

        // The branch chosen here decides whether the footnote section is attached to the document
        // and filled, or removed.
        if (sb.Length > 0)
        {
            //---- Make sure the footnote section is part of the document
            if (((FlowDocument)sectionContainer.Parent) != null)
            {
                flowDocument = (FlowDocument)sectionContainer.Parent;
                if (!flowDocument.Blocks.Contains(sectionLegendFootnotes))
                {
                    // Placing the comments after the legend when the legend is attached, and
                    // otherwise after the diagnostic notes, keeps the order container, notes,
                    // legend, comments. That holds when CreateLegend has already run.
                    if (flowDocument.Blocks.Contains(sectionLegend))
                        flowDocument.Blocks.InsertAfter(FindName("sectionLegend") as Block, sectionLegendFootnotes);
                    else
                        flowDocument.Blocks.InsertAfter(FindName("sectionDiagnosticNotes") as Block, sectionLegendFootnotes);
                }
            }

            footnotesAdded = false;
            // Example: "A\r\n\r\nB\r\n" trims to "A\r\n\r\nB" and splits into "A\r", "\r" and "B".
            // Stripping gives "A", "" and "B", so the paragraph becomes A, a LineBreak, then B.
            splitStr = sb.ToString().Trim().Split('\n');
            foreach (string footnote in splitStr)
            {
                // Split only cuts at '\n', so a leftover '\r' or any embedded line ending is
                // removed here. Without this, a line holding only a carriage return would pass the
                // emptiness check.
                string noCRfootnote = footnote.Replace("\r\n", "").Replace("\r", "").Replace("\n", "");
                if (string.IsNullOrEmpty(noCRfootnote))
                    continue;

                // A LineBreak goes between Runs only, never before the first one, so the paragraph
                // has no leading blank line.
                if (paragraph.Inlines.Count > 0)
                    paragraph.Inlines.Add(new LineBreak());

                paragraph.Inlines.Add(new Run(noCRfootnote));
                footnotesAdded = true;
            }

            //---- Hide this section if no footnotes
            if (((FlowDocument)sectionContainer.Parent) != null)
            {
                flowDocument = (FlowDocument)sectionContainer.Parent;
                // The section may have been attached above even though every line turned out
                // blank, so it is taken out again here.
                if (flowDocument.Blocks.Contains(sectionLegendFootnotes) && !footnotesAdded)
                    flowDocument.Blocks.Remove(sectionLegendFootnotes);
            }
        }
        else
        {
            //---- Hide the whole footnote region if there's no footnotes
            if (((FlowDocument)sectionContainer.Parent) != null)
            {
                flowDocument = (FlowDocument)sectionContainer.Parent;
                if (flowDocument.Blocks.Contains(sectionLegendFootnotes))
                    flowDocument.Blocks.Remove(sectionLegendFootnotes);
            }
        }

        // FindResource throws when the key is missing, unlike the TryFindResource lookups used for
        // the legend cells.
        paragraph.FontSize = (double)FindResource("outputReportFontSizeTableContent");
    }

    /// <summary>
    /// Attaches the legend section to the document, then either fills its swatch cells and rating
    /// texts for the current display or removes the section when GetShowLegend returns false.
    /// </summary>
    private void CreateLegend()
    {
        TableCell cellLegendExcellent_Local;
        TableCell cellLegendVeryGood_Local;
        TableCell cellLegendGood_Local;
        TableCell cellLegendFair_Local;
        TableCell cellLegendPoor_Local;
        TableCell cellLegendVeryPoor_Local;

        BindableRun runLegendExcellent_Local;
        BindableRun runLegendVeryGood_Local;
        BindableRun runLegendGood_Local;
        BindableRun runLegendFair_Local;
        BindableRun runLegendPoor_Local;
        BindableRun runLegendVeryPoor_Local;

        FlowDocument flowDocument;
        Section sectionLegend;

        // This local shadows the class member of the same name for the rest of the method.
        sectionLegend = (FindName("sectionLegend") as Section);

        // Make sure the legend is placed in the output view
        if (((FlowDocument)sectionContainer.Parent) != null)
        {
            flowDocument = (FlowDocument)sectionContainer.Parent;
            if (!flowDocument.Blocks.Contains(sectionLegend))
            {
                if (flowDocument.Blocks.Contains(sectionDiagnosticNotes))
                    flowDocument.Blocks.InsertAfter(FindName("sectionDiagnosticNotes") as Block, sectionLegend);
                else
                    flowDocument.Blocks.InsertAfter(FindName("sectionContainer") as Block, sectionLegend);
            }
        }

        // Populate the legend arrow colour description
        (FindName("runMovDisplayArrowColorDescription") as Run).Text = MovementDisplayHelper.GetMovementDisplayArrowColorDescription(Site, (enumSIResourcesMovementDisplays)this.MovementDisplayInfo.Movementdisplay_id);

        // Populate legend cell information
        if (MovementDisplayHelper.GetShowLegend(Site, (enumSIResourcesMovementDisplays)this.MovementDisplayInfo.Movementdisplay_id))
        {
            // Fetch a reference to the legend cells
            cellLegendExcellent_Local = FindName("cellLegendExcellent") as TableCell;
            cellLegendVeryGood_Local = FindName("cellLegendVeryGood") as TableCell;
            cellLegendGood_Local = FindName("cellLegendGood") as TableCell;
            cellLegendFair_Local = FindName("cellLegendFair") as TableCell;
            cellLegendPoor_Local = FindName("cellLegendPoor") as TableCell;
            cellLegendVeryPoor_Local = FindName("cellLegendVeryPoor") as TableCell;

            runLegendExcellent_Local = FindName("RunLegendRatingText_Excellent") as BindableRun;
            runLegendVeryGood_Local = FindName("RunLegendRatingText_VeryGood") as BindableRun;
            runLegendGood_Local = FindName("RunLegendRatingText_Good") as BindableRun;
            runLegendFair_Local = FindName("RunLegendRatingText_Fair") as BindableRun;
            runLegendPoor_Local = FindName("RunLegendRatingText_Poor") as BindableRun;
            runLegendVeryPoor_Local = FindName("RunLegendRatingText_VeryPoor") as BindableRun;

            // Capacity reduction and secondary effects displays use four lane-blockage classes
            // (None, Low, High, VeryHigh) in the first four cells. This branch does not touch the
            // VeryPoor cell, and touches the Poor cell only for secondary effects, so those cells
            // keep whatever they already held.
            if (MovementDisplayInfo.Movementdisplay_id == (int)enumSIResourcesMovementDisplays.CapacityReduction
                || MovementDisplayInfo.Movementdisplay_id == (int)enumSIResourcesMovementDisplays.SecondaryEffects)
            {
                PopulateLegendCellWithRectangle(cellLegendExcellent_Local, "brushLaneBlockageCapacityReductionDisplayColorClass_None");
                PopulateLegendCellWithRectangle(cellLegendVeryGood_Local, "brushLaneBlockageCapacityReductionDisplayColorClass_Low");
                PopulateLegendCellWithRectangle(cellLegendGood_Local, "brushLaneBlockageCapacityReductionDisplayColorClass_High");
                PopulateLegendCellWithRectangle(cellLegendFair_Local, "brushLaneBlockageCapacityReductionDisplayColorClass_VeryHigh");

                runLegendExcellent_Local.Text = MovementDisplayHelper.GetLaneBlockageCapacityReductionDisplayLegendRatingText((enumSIResourcesMovementDisplays)this.MovementDisplayInfo.Movementdisplay_id, enumSILaneBlockageCapacityReductionDisplayRatings.None);
                runLegendVeryGood_Local.Text = MovementDisplayHelper.GetLaneBlockageCapacityReductionDisplayLegendRatingText((enumSIResourcesMovementDisplays)this.MovementDisplayInfo.Movementdisplay_id, enumSILaneBlockageCapacityReductionDisplayRatings.Low);
                runLegendGood_Local.Text = MovementDisplayHelper.GetLaneBlockageCapacityReductionDisplayLegendRatingText((enumSIResourcesMovementDisplays)this.MovementDisplayInfo.Movementdisplay_id, enumSILaneBlockageCapacityReductionDisplayRatings.High);
                runLegendFair_Local.Text = MovementDisplayHelper.GetLaneBlockageCapacityReductionDisplayLegendRatingText((enumSIResourcesMovementDisplays)this.MovementDisplayInfo.Movementdisplay_id, enumSILaneBlockageCapacityReductionDisplayRatings.VeryHigh);

                // Secondary effects adds a fifth class for user capacity adjustment in the Poor
                // cell. TryFindResource returns null for a missing key, and the as cast then sets
                // the text to null.
                if (MovementDisplayInfo.Movementdisplay_id == (int)enumSIResourcesMovementDisplays.SecondaryEffects)
                {
                    PopulateLegendCellWithRectangle(cellLegendPoor_Local, "brushLaneBlockageCapacityReductionDisplayColorClass_UserCapAdj");
                    RunLegendRatingText_Poor.Text = TryFindResource("movementDisplayRatingText_CapacityReduction_UserAdj") as string;
                }
            }
            else
            {
                // All other displays map the six rating classes, Excellent through VeryPoor, onto
                // the six cells in order.
                PopulateLegendCellWithRectangle(cellLegendExcellent_Local, "brushMovementDisplayColorClass_Excellent");
                PopulateLegendCellWithRectangle(cellLegendVeryGood_Local, "brushMovementDisplayColorClass_VeryGood");
                PopulateLegendCellWithRectangle(cellLegendGood_Local, "brushMovementDisplayColorClass_Good");
                PopulateLegendCellWithRectangle(cellLegendFair_Local, "brushMovementDisplayColorClass_Fair");
                PopulateLegendCellWithRectangle(cellLegendPoor_Local, "brushMovementDisplayColorClass_Poor");
                PopulateLegendCellWithRectangle(cellLegendVeryPoor_Local, "brushMovementDisplayColorClass_VeryPoor");
                runLegendExcellent_Local.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText((enumSIResourcesMovementDisplays)this.MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.Excellent);
                runLegendVeryGood_Local.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText((enumSIResourcesMovementDisplays)this.MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.VeryGood);
                runLegendGood_Local.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText((enumSIResourcesMovementDisplays)this.MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.Good);
                runLegendFair_Local.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText((enumSIResourcesMovementDisplays)this.MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.Fair);
                runLegendPoor_Local.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText((enumSIResourcesMovementDisplays)this.MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.Poor);
                runLegendVeryPoor_Local.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText((enumSIResourcesMovementDisplays)this.MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.VeryPoor);

                // Movement displays also get the continuous cell, drawn with the NA brush and
                // labelled with the zero-volume text.
                if (isMovementDisplay)
                {
                    PopulateLegendCellWithRectangle(cellLegendContinuous, "brushMovementDisplayColorClass_NA");
                    RunLegendRatingText_ContinuousMov.Text = TryFindResource("movementDisplayRatingText_Zero_Volume") as string;
                }
            }
        }
        else
        {
            // Hide the legend when the display doesn't use one
            if (((FlowDocument)sectionContainer.Parent) != null)
            {
                flowDocument = (FlowDocument)sectionContainer.Parent;
                if (flowDocument.Blocks.Contains(sectionLegend))
                    flowDocument.Blocks.Remove(sectionLegend);
            }
        }
    }

    /// <summary>
    /// Clears the cell and builds a Rectangle styled by the shared legend style and filled from
    /// brushResKey. A missing brush key leaves Fill null. The style must give the rectangle a fixed
    /// Width and Height, because PopulateLegendCell sizes its Border from them.
    /// </summary>
    private void PopulateLegendCellWithRectangle(TableCell cell, String brushResKey)
    {
        Rectangle rect;

        // Clear any existing content
        cell.Blocks.Clear();

        // Create rectangle to populate cell
        rect = new();
        rect.Style = this.TryFindResource("styleMovementDisplayLegendColourRectangle") as Style;
        rect.Fill = this.TryFindResource(brushResKey) as Brush;

        // PopulateLegendCell clears the cell again, so swatches from an earlier legend never pile
        // up.
        PopulateLegendCell(cell, rect);
    }

    /// <summary>
    /// Wraps the element in a Border and adds it to the cell as a centred image inline inside a new
    /// Paragraph.
    /// </summary>
    private void PopulateLegendCell(TableCell cell, FrameworkElement element)
    {
        Border border;
        Paragraph para;

        // Clear any existing content
        cell.Blocks.Clear();

        // This option returns a Border containing 'element' with width & height of 'element' PLUS 2 pixels
        // This is because some elements are being drawn to the gridlines and some are being drawn behind the gridlines, which results
        // in inconsistent spacing around otherwise identical rows. With this change, the element will sit to the middle gridline (1 pixel from each) 
        // This size is passed subsequently to be used as the size of the image placeholder
        border = new Border();
        // Example: a 20 by 12 swatch gives a 22 by 14 border with 1 pixel of padding on each side.
        // The image target is 44 by 28, and the copy limits stay at 22 by 14.
        border.Width = element.Width + 2;
        border.Height = element.Height + 2;
        border.Padding = new Thickness(1);
        border.Background = Brushes.Transparent;
        border.Child = element;

        // Render the bordered element to an image at double resolution so it stays sharp when copied
        para = new Paragraph(new BitmappableInlineUIContainer(GenerateLegendImage(border, new Size(border.Width, border.Height), new Size(border.Width * 2, border.Height * 2)))
        {
            // Centre baseline alignment keeps the image vertically centred against the Run added
            // below. The copy limits use the undoubled border size rather than the doubled render
            // size.
            BaselineAlignment = BaselineAlignment.Center,
            PreferredCopyMaxWidth = border.Width,
            PreferredCopyMaxHeight = border.Height,
        }) { TextAlignment = TextAlignment.Center }; //centre align

        // Add some text so the cell has a baseline which will lead the cell next to it to correctly determine its own baseline
        para.Inlines.Add(new Run(""));

        // Add the Paragraph to the cell
        cell.Blocks.Add(para);
    }
}
