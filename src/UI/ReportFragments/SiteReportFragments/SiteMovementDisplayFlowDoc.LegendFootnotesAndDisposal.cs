/*
 * Fills the legend and footnote parts of a movement display flow document and turns WPF elements
 * into bitmap images for table cells. populateLegendComments either detaches the legend/footnote
 * section from the document that hosts sectionDisplay, or joins the helper texts into one
 * paragraph, one line per text. GenerateDisplayImage and GenerateLegendImage place an element in a
 * Viewbox, force a layout pass and then capture it with GetRenderTargetBitmap. PopulateLegendCell
 * uses the legend variant to put a bordered shape into a cell, and Dispose releases the site
 * display before the base class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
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

namespace AlroVex.SI.UI.ReportFragments.SiteReportFragments
{
    public partial class SiteMovementDisplayFlowDoc : BaseSiteOutputFlowDocument
    {
        #region generate report

        private void populateLegendComments()
        {
            // When this display type hides footnotes, the section is taken out of the document;
            // the Contains check means a repeated call does not try to remove a block that is
            // already gone.
            if (!MovementDisplayHelper.GetShowFootnotes((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id))
            {
                if (sectionDisplay.Parent != null)
                {
                    FlowDocument hiddenDoc = (FlowDocument)sectionDisplay.Parent;

                    if (hiddenDoc.Blocks.Contains(sectionLegendFootnotes))
                        hiddenDoc.Blocks.Remove(sectionLegendFootnotes);
                }

                return;
            }

            Paragraph legendParagraph = FindName("paragLegendComment") as Paragraph;

            // Clearing first lets the method run again without duplicating lines.
            legendParagraph.Inlines.Clear();

            StringBuilder legendComment = new StringBuilder();
            enumSIResourcesMovementDisplays movementDisplayID = (enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id;

            // AppendLine adds a line end even when a helper returns an empty string, so blank
            // lines are expected here and are dropped below.
            legendComment.AppendLine(MovementDisplayHelper.GetLegendNADescription());
            legendComment.AppendLine(MovementDisplayHelper.GetMovementDisplayLOSComments(Site, movementDisplayID));
            legendComment.AppendLine(MovementDisplayHelper.GetMovementDisplayLegendCommentPeds(Site, movementDisplayID));
            legendComment.AppendLine(MovementDisplayHelper.GetMovementDisplayHCMDelayFormulaUsed(Site, movementDisplayID));
            legendComment.AppendLine(MovementDisplayHelper.GetMovementDisplayHCMQueueFormulaUsed(Site, movementDisplayID));

            bool anyAdded = false;

            if (legendComment.Length > 0)
            {
                // Splitting on '\n' leaves a trailing '\r' on each piece, which the Replace chain
                // strips. Example: "A\r\n\r\nB" splits into "A\r", "\r" and "B", which become "A",
                // "" and "B", giving A, a line break, then B.
                string[] legendComments = legendComment.ToString().Trim().Split('\n');

                for (int i = 0; i < legendComments.Length; i++)
                {
                    string lc = legendComments[i].Replace("\r\n", "").Replace("\r", "").Replace("\n", "");

                    if (!string.IsNullOrEmpty(lc))
                    {
                        // A break goes only between runs, never before the first one.
                        if (legendParagraph.Inlines.Count > 0)
                            legendParagraph.Inlines.Add(new LineBreak());

                        legendParagraph.Inlines.Add(new Run(lc));
                        anyAdded = true;
                    }
                }
            }

            // Unlike the TryFindResource calls elsewhere, FindResource throws when the key is
            // missing.
            legendParagraph.FontSize = (double)FindResource("outputReportFontSizeTableContent");

            if (sectionDisplay.Parent != null)
            {
                FlowDocument doc = (FlowDocument)sectionDisplay.Parent;

                // The section is removed only when no line was added, so an empty legend is not
                // shown.
                if (doc != null && doc.Blocks.Contains(sectionLegendFootnotes) && !anyAdded)
                    doc.Blocks.Remove(sectionLegendFootnotes);
            }
        }

        #endregion

        #region generate image

        private Image GenerateDisplayImage(FrameworkElement element, Size maxSize)
        {
            // Ceiling rounds fractional sizes up, for example 120.3 becomes 121.
            int maxWidth = (int)Math.Ceiling(maxSize.Width);
            int maxHeight = (int)Math.Ceiling(maxSize.Height);

            Viewbox box = new Viewbox();
            box.Width = maxWidth;
            box.Height = maxHeight;
            box.Child = element;

            // Measure and Arrange give the detached element a size before it is rendered; without
            // a layout pass, its actual size stays zero.
            box.Measure(new Size(box.Width, box.Height));
            box.Arrange(new Rect(0, 0, box.Width, box.Height));
            box.UpdateLayout();

            // The image is capped at the box size and scales uniformly, which keeps the bitmap's
            // aspect ratio.
            return new Image { MaxWidth = maxWidth, MaxHeight = maxHeight, Stretch = Stretch.Uniform, Source = element.GetRenderTargetBitmap() };
        }

        #endregion

        private void PopulateFootnotes()
        {
            Paragraph paragFootnote = FindName("paragraphFootnote") as Paragraph;

            paragFootnote.Inlines.Clear();

            // The resource footnote is added after a line break when any vehicle or pedestrian
            // movement has a Level_of_service of 0; otherwise the paragraph is left empty.
            if (Outputset.Output_movement_vehicle_ods_exists.Any(m => m.Level_of_service == 0)
                || Outputset.CurrentVersionOutputMovementPeds.Any(m => m.Level_of_service == 0))
            {
                paragFootnote.Inlines.Add(new LineBreak());
                paragFootnote.Inlines.Add(new Run(TryFindResource("reportFootnote_X_ContMov") as string));
            }
        }

        private void PopulateLegendCellWithRectangle(TableCell cell, string brushResKey)
        {
            cell.Blocks.Clear();

            // A missing style or brush key gives null through the as casts.
            Rectangle rect = new Rectangle { Style = TryFindResource("styleMovementDisplayLegendColourRectangle") as Style, Fill = TryFindResource(brushResKey) as Brush };

            PopulateLegendCell(cell, rect);
        }

        private void PopulateLegendCell(TableCell cell, FrameworkElement element)
        {
            cell.Blocks.Clear();

            // The border is 2 larger in each direction, with 1 of padding on each side. Example: a
            // 10x6 rectangle gives a 12x8 border, which is shown at 12x8 but rendered from a 24x16
            // bitmap.
            Border b = new Border { Width = element.Width + 2, Height = element.Height + 2, Padding = new Thickness(1), Background = Brushes.Transparent, Child = element };

            Paragraph paragraphWithImage = new Paragraph(new BitmappableInlineUIContainer(GenerateLegendImage(b, new Size(b.Width, b.Height), new Size(b.Width * 2, b.Height * 2))) { BaselineAlignment = BaselineAlignment.Center }) { TextAlignment = TextAlignment.Center };
            paragraphWithImage.Inlines.Add(new Run(""));

            cell.Blocks.Add(paragraphWithImage);
        }

        private Image GenerateLegendImage(FrameworkElement element, Size imageSize, Size imageSourceSize)
        {
            int sourceWidth = (int)Math.Ceiling(imageSourceSize.Width);
            int sourceHeight = (int)Math.Ceiling(imageSourceSize.Height);

            Viewbox box = new Viewbox { Width = element.Width, Height = element.Height, Child = element };

            box.Measure(new Size(box.Width, box.Height));
            box.Arrange(new Rect(0, 0, box.Width, box.Height));
            box.UpdateLayout();

            // The image is shown at imageSize but rendered at imageSourceSize, so a larger source
            // gives more pixels per displayed unit.
            return new Image { Width = imageSize.Width, Height = imageSize.Height, Stretch = Stretch.Uniform, Source = element.GetRenderTargetBitmap(imageSourceSize), SnapsToDevicePixels = true };
        }

        private void generateReportDescription(Paragraph parag)
        {
            string compatibilityFootnote = TryFindResource("diagnosticMsgAWSCFootnotes") as string;
            string unsettledDiagnosticMessage = TryFindResource("diagnosticMsgUnsettledResultFootnotes") as string;

            // Each message is added only when its flag is set, with a line break only if the
            // paragraph already has content, so it appends after any existing text.
            if (Site.Outputset_Mostrecent.HasSIDRUNAWSCMsg)
            {
                if (parag.Inlines.Count > 0)
                    parag.Inlines.Add(new LineBreak());

                parag.Inlines.Add(new Run(compatibilityFootnote));
            }

            if (Site.Outputset_Mostrecent.HasSIDRUNUnsettledMsg)
            {
                if (parag.Inlines.Count > 0)
                    parag.Inlines.Add(new LineBreak());

                parag.Inlines.Add(new Run(unsettledDiagnosticMessage));
            }
        }

        internal void Refresh()
        {
            // Before movDisplay is set, Refresh does nothing.
            if (movDisplay != null)
            {
                movDisplay.ForceRefresh();
            }
        }

        public override void Dispose()
        {
            // The site display is released before the base class disposes.
            DisposeSiteDisplay();

            base.Dispose();
        }
    }
}
