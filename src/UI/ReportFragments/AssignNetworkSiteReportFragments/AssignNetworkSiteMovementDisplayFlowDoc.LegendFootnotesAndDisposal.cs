/*
 * Builds the legend comments, footnotes and legend swatches of a movement display report and tears
 * down the live display on disposal. The legend text and diagnostic footnotes are written into
 * named paragraphs as Runs separated by LineBreaks, and a LineBreak is added only when the
 * paragraph already holds inlines. Legend swatches and display snapshots are built by hosting an
 * element in a Viewbox, forcing layout, and then capturing it as a bitmap inside an Image. Dispose
 * releases the display before the base class is disposed, and after that Refresh does nothing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteReportFragments {
    public partial class AssignNetworkSiteMovementDisplayFlowDoc : BaseNetworkSiteOutputFlowDocument {
        private void populateLegendComments() {
            Paragraph paragLegendComment = FindName("paragLegendComment") as Paragraph;
            paragLegendComment.Inlines.Clear();
            
            var output = new StringBuilder();
            // The movement display id is cast to the resource enum so the helpers can choose the
            // text for this display type.
            var id = (enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id;
            output.AppendLine(MovementDisplayHelper.GetLegendNADescription());
            output.AppendLine(MovementDisplayHelper.GetMovementDisplayLOSComments(NetworkSite, id));
            output.AppendLine(MovementDisplayHelper.GetMovementDisplayLegendCommentPeds(NetworkSite.Site,id));
            output.AppendLine(MovementDisplayHelper.GetMovementDisplayHCMDelayFormulaUsed(NetworkSite, id));
            
            bool firstcomment = false;
            if (output.Length > 0) {
                // Each AppendLine leaves a line ending, so the text is split into lines and
                // leftover CR characters are removed. Blank lines, such as a helper returning an
                // empty string, are skipped.
                var comments = output.ToString().Trim().Split('\n');
                for (int i = 0; i < comments.Length; i++) {
                    string comment = comments[i].Replace("\r\n", "").Replace("\r", "").Replace("\n", "");
                    if (!string.IsNullOrEmpty(comment)) {
                        if (paragLegendComment.Inlines.Count > 0) paragLegendComment.Inlines.Add(new LineBreak());
                        paragLegendComment.Inlines.Add(new Run(comment));
                        firstcomment = true;
                    }
                }
            }
            paragLegendComment.FontSize = (double)FindResource("outputReportFontSizeTableContent");

            // The footnote section is removed only when the display section sits in a document and
            // no legend line was written, so the report does not show an empty legend block.
            if (sectionDisplay.Parent == null) return;
            var doc = (FlowDocument)sectionDisplay.Parent;
            if (doc == null) return;
            if (doc.Blocks.Contains(sectionLegendFootnotes) && !firstcomment)
                doc.Blocks.Remove(sectionLegendFootnotes);
        }

        private Image GenerateDisplayImage(FrameworkElement element, Size maxSize) {
            // The size is rounded up so the image is not clipped, for example 120.3 by 80.7
            // becomes 121 by 81.
            int w = (int)Math.Ceiling(maxSize.Width);
            int h = (int)Math.Ceiling(maxSize.Height);
            var viewbox = new Viewbox {
                Width = w,
                Height = h,
                Child = element
            };
            // Layout is run by hand because the Viewbox is never placed on screen. Without it the
            // element would be captured before it is scaled to the box.
            viewbox.Measure(new Size(viewbox.Width, viewbox.Height));
            viewbox.Arrange(new Rect(0, 0, viewbox.Width, viewbox.Height));
            viewbox.UpdateLayout();
            return new Image {
                MaxWidth = w,
                MaxHeight = h,
                Stretch = Stretch.Uniform,
                Source = element.GetRenderTargetBitmap()
            };
        }

        [SuppressMessage("Microposoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        private void PopulateFootnotes() {
            var para = FindName("paragraphFootnote") as Paragraph;
            para.Inlines.Clear();

            // cont. movements
            if (SiteOutput.Output_movement_vehicle_ods_exists.Any(m => m.Level_of_service == 0)
                || SiteOutput.CurrentVersionOutputMovementPeds.Any(m => m.Level_of_service == 0)) {
                para.Inlines.Add(new LineBreak());
                para.Inlines.Add(new Run(TryFindResource("reportFootnote_X_ContMov") as string));
            }
        }

        private void addFootnote (SortedDictionary<string, string> fnDict, string key) {
            // Keys are unique, so a repeated key keeps its first text. If the resource is missing,
            // the value stored is null.
            if (!fnDict.ContainsKey(key)) {
                fnDict.Add(key, TryFindResource(string.Format("reportLaneSummaryFootnote_{0}", key)) as string);
            }
        }

        private void generateReportDescription(Paragraph parag) {
            string awscFootnotes = TryFindResource("diagnosticMsgAWSCFootnotes") as string;
            string errorFootnotes = TryFindResource("diagnosticMsgUnsettledResultFootnotes") as string;
            var hasAWSC = SiteOutput.HasSIDRUNAWSCMsg;
            var hasError = SiteOutput.HasSIDRUNUnsettledMsg;
            // The AWSC message comes before the unsettled-result message when both flags are set.
            if (hasAWSC) {
                if (parag.Inlines.Count > 0) parag.Inlines.Add(new LineBreak());
                parag.Inlines.Add(new Run(awscFootnotes));
            }
            if (hasError) {
                if (parag.Inlines.Count > 0) parag.Inlines.Add(new LineBreak());
                parag.Inlines.Add(new Run(errorFootnotes));
            }
        }

        private void PopulateLegendCellWithRectangle(TableCell cell, string brushResKey) {
            cell.Blocks.Clear();
            Rectangle r = new Rectangle {
                Style = TryFindResource("styleMovementDisplayLegendColourRectangle") as Style,
                Fill = TryFindResource(brushResKey) as Brush,
            };
            PopulateLegendCell(cell, r);
        }

        private void PopulateLegendCell(TableCell cell, FrameworkElement element) {
            cell.Blocks.Clear();
            // Need to wrap the thing in a large enough grid for rendering without clipping:
            Border border = new Border {
                Width = element.Width + 2,
                Height = element.Height + 2,
                Padding = new Thickness(1),
                Background = Brushes.Transparent,
                Child = element
            };
            // The image is shown at the border's size but rendered at twice that size, 28 by 20 in
            // the example, which keeps the swatch sharp when it is scaled down.
            InlineUIContainer iuc = new InlineUIContainer(GenerateLegendImage(border, new Size(border.Width, border.Height), new Size(border.Width*2, border.Height*2))) {
                BaselineAlignment = BaselineAlignment.Center
            };
            var para = new Paragraph(iuc){ TextAlignment = TextAlignment.Center };
            // We still need a Run with the text in it, so that the table cell is as tall as the legend text:
            para.Inlines.Add(new Run(""));
            cell.Blocks.Add(para);
        }
        private Image GenerateLegendImage(FrameworkElement element, Size imageSize,Size imageSourceSize) {
            var viewbox = new Viewbox {
                Width = element.Width,
                Height = element.Height,
                Child = element,
            };
            // The Viewbox matches the element's own size, so layout places the element without
            // scaling it before the capture.
            viewbox.Measure(new Size(viewbox.Width, viewbox.Height));
            viewbox.Arrange(new Rect(0, 0, viewbox.Width, viewbox.Height));
            viewbox.UpdateLayout();

            return new Image {
                        Width = imageSize.Width,
                        Height = imageSize.Height,
                        Stretch = Stretch.Uniform,
                        Source = element.GetRenderTargetBitmap(imageSourceSize),
                        SnapsToDevicePixels = true,
                    };
        }

        internal void Refresh() {
            if (movDisplay != null)
                movDisplay.ForceRefresh();
        }

        private void DisposeSiteDisplay() {
            try {
                if (movDisplay is not null) {
                    // The children and bindings are cleared so the display no longer holds data
                    // objects. Any exception is ignored, and the field is still set to null in
                    // finally, so a repeated call or a later Refresh is harmless.
                    movDisplay.Children.Clear();
                    BindingOperations.ClearAllBindings(movDisplay);
                }
            } catch {
            } finally {
                movDisplay = null;
            }
        }

        public override void Dispose() {
            // The display is released first, while the base document still holds it.
            DisposeSiteDisplay();
            base.Dispose();
        }
    }
}
