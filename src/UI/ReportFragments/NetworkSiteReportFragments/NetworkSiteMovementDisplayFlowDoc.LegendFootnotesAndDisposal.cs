/*
 * Fills the legend, footnote and diagnostic paragraphs of a movement display flow document,
 * renders WPF elements to bitmaps for the display and the legend cells, and tears the display down
 * on disposal. Legend comments from several helper calls are joined into one text block, split
 * into lines and written as runs separated by line breaks. If no line survives, the legend
 * footnote section is removed from the parent document. Legend cells get an element wrapped in a
 * padded Border, laid out inside a Viewbox and rendered to an image.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Shapes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Classes;

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteReportFragments
{
    /// <summary>
    /// Interaction logic for NetworkSiteMovementDisplayFlowDoc.xaml
    /// </summary>
    public partial class NetworkSiteMovementDisplayFlowDoc : Controls.BaseNetworkSiteOutputFlowDocument
    {
        #region UI methods

        private void populateLegendComments()
        {
            Paragraph parag = FindName("paragLegendComment") as Paragraph;
            // Clearing first makes a repeated call replace the paragraph's content rather than
            // append to it.
            parag.Inlines.Clear();

            System.Text.StringBuilder commentBuilder = new System.Text.StringBuilder();
            // Each AppendLine adds a line ending, so a helper that returns an empty string only
            // adds a blank line, which the loop below drops.
            commentBuilder.AppendLine(MovementDisplayHelper.GetLegendNADescription());
            enumSIResourcesMovementDisplays display = (enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id;

            commentBuilder.AppendLine(MovementDisplayHelper.GetMovementDisplayLOSComments(NetworkSite, display));
            commentBuilder.AppendLine(MovementDisplayHelper.GetMovementDisplayLegendCommentPeds(NetworkSite.Site, display));
            commentBuilder.AppendLine(MovementDisplayHelper.GetMovementDisplayHCMDelayFormulaUsed(NetworkSite, display));

            bool hasComments = false;

            if (commentBuilder.Length > 0)
            {
                // Comments
                string[] comments = commentBuilder.ToString().Trim().Split('\n');
                // Splitting on '\n' leaves a trailing '\r' on Windows line endings, which the next
                // line strips. For example, "A\r\n\r\nB" splits into "A\r", "\r" and "B", which
                // become "A", "" and "B", and the empty entry is skipped.
                for (int i = 0; i < comments.Length; i++)
                {
                    string comment = comments[i].Replace("\r\n", "").Replace("\r", "").Replace("\n", "");
                    if (!string.IsNullOrEmpty(comment))
                    {
                        // A break is added only between runs, so the paragraph never starts with a
                        // blank line.
                        if (parag.Inlines.Count > 0)
                        {
                            parag.Inlines.Add(new LineBreak());
                        }
                        parag.Inlines.Add(new Run(comment));
                        hasComments = true;
                    }
                }
            }

            // FindResource throws if the key is missing, unlike the TryFindResource calls used
            // elsewhere in this file.
            parag.FontSize = (double)FindResource("outputReportFontSizeTableContent");

            // If the section is not yet placed in a document, the method stops here, so the
            // footnote section stays in place even when there are no comments.
            if (sectionDisplay.Parent == null)
            {
                return;
            }
            FlowDocument doc = (FlowDocument)sectionDisplay.Parent;

            if (!hasComments)
            {
                if (doc != null)
                {
                    // The Contains check lets a second call with no comments pass without trying
                    // to remove the section again.
                    if (doc.Blocks.Contains(sectionLegendFootnotes))
                    {
                        doc.Blocks.Remove(sectionLegendFootnotes);
                    }
                }
            }
        }

        /// <summary>
        /// The maximum size is rounded up to whole units, for example 300.2 by 150 becomes 301 by
        /// 150. The element is laid out in a Viewbox of that size, rendered to a bitmap, and shown
        /// in an Image capped at those bounds with uniform stretch.
        /// </summary>
        private System.Windows.Controls.Image GenerateDisplayImage(System.Windows.FrameworkElement element, System.Windows.Size maxSize)
        {
            // Circumvents problem with 3D drawing handles being displayed in wrong aspect ratio

            int maxWidth = (int)Math.Ceiling(maxSize.Width);
            int maxHeight = (int)Math.Ceiling(maxSize.Height);

            Viewbox viewbox = new Viewbox();
            viewbox.Width = maxWidth;
            viewbox.Height = maxHeight;
            viewbox.Child = element;

            // Measure, Arrange and UpdateLayout give the element a laid-out size before it is
            // rendered. Without them the bitmap would have no size to draw from.
            viewbox.Measure(new System.Windows.Size(viewbox.Width, viewbox.Height));
            viewbox.Arrange(new Rect(0, 0, viewbox.Width, viewbox.Height));
            viewbox.UpdateLayout();

            return new System.Windows.Controls.Image() { MaxWidth = maxWidth, MaxHeight = maxHeight, Stretch = System.Windows.Media.Stretch.Uniform, Source = element.GetRenderTargetBitmap() };
        }

        /// <summary>
        /// Adds the continuing-movement note when any vehicle or pedestrian movement output has a
        /// level of service of NA. The note is preceded by a line break even if the paragraph is
        /// empty.
        /// </summary>
        private void PopulateFootnotes()
        {
            Paragraph parag = FindName("paragraphFootnote") as Paragraph;
            parag.Inlines.Clear();

            // Continuing movements
            if (NetworkSite.SiteOutputset.Output_movement_vehicle_ods_exists.Any(m => m.Level_of_service == (int)enumSIResourcesMovementLOS.NA)
                || NetworkSite.SiteOutputset.CurrentVersionOutputMovementPeds.Any(m => m.Level_of_service == (int)enumSIResourcesMovementLOS.NA))
            {
                parag.Inlines.Add(new LineBreak());
                parag.Inlines.Add(new Run(TryFindResource("reportFootnote_X_ContMov") as string));
            }
        }

        /// <summary>
        /// Keys are kept in a SortedDictionary, so footnotes come out in key order, and a duplicate
        /// key is ignored. A resource that cannot be found is stored as null.
        /// </summary>
        private void addFootnote(SortedDictionary<string, string> fnDict, string key)
        {
            const string kPrefixFootnote = "reportLaneSummaryFootnote_";
            if (!fnDict.ContainsKey(key))
            {
                fnDict.Add(key, TryFindResource(kPrefixFootnote + key) as string);
            }
        }
        /// <summary>
        /// Appends to the paragraph's existing content. The AWSC message, if present, comes before
        /// the unsettled-result message, and a line break is added only when something already
        /// precedes the new run.
        /// </summary>
        private void generateReportDescription(Paragraph parag)
        {
            string msgDescriptionAWSC = TryFindResource("diagnosticMsgAWSCFootnotes") as string;
            string msgDescriptionUnsettled = TryFindResource("diagnosticMsgUnsettledResultFootnotes") as string;
            if (NetworkSite.SiteOutputset.HasSIDRUNAWSCMsg)
            {
                if (parag.Inlines.Count > 0)
                {
                    parag.Inlines.Add(new LineBreak());
                }
                parag.Inlines.Add(new Run(msgDescriptionAWSC));
            }
            if (NetworkSite.SiteOutputset.HasSIDRUNUnsettledMsg)
            {
                if (parag.Inlines.Count > 0)
                {
                    parag.Inlines.Add(new LineBreak());
                }
                parag.Inlines.Add(new Run(msgDescriptionUnsettled));
            }
        }

        /// <summary>
        /// The rectangle takes its look from the shared legend style and its fill from the given
        /// brush key. The fill is null if that key cannot be found.
        /// </summary>
        private void PopulateLegendCellWithRectangle(TableCell cell, string brushResKey)
        {
            // Bizarre Workaround, couldn't find an alternative to circumvent illegal nested cell error
            cell.Blocks.Clear();

            var res = new Rectangle();
            res.Style = TryFindResource("styleMovementDisplayLegendColourRectangle") as Style;
            res.Fill = TryFindResource(brushResKey) as Brush;

            PopulateLegendCell(cell, res);
        }

        private void PopulateLegendCell(TableCell cell, System.Windows.FrameworkElement element)
        {
            // Bizarre Workaround, couldn't find an alternative to circumvent illegal nested cell error
            cell.Blocks.Clear();

            // The border is 2 units larger than the element, with 1 unit of padding on each side.
            // For example, a 10 by 10 rectangle gives a 12 by 12 border, shown at 12 by 12 but
            // rendered from a 24 by 24 bitmap, which doubles the resolution.
            Border border = new Border()
            {
                Width = element.Width + 2,
                Height = element.Height + 2,
                Padding = new System.Windows.Thickness(1),
                Background = Brushes.Transparent,
                Child = element
            };

            System.Windows.Documents.InlineUIContainer iuc = new System.Windows.Documents.InlineUIContainer(GenerateLegendImage(border, new System.Windows.Size(border.Width, border.Height), new System.Windows.Size(border.Width * 2, border.Height * 2)))
            {
                BaselineAlignment = BaselineAlignment.Center
            };

            Paragraph parag = new Paragraph(iuc) { TextAlignment = TextAlignment.Center };
            parag.Inlines.Add(new Run(""));
            cell.Blocks.Add(parag);
        }

        /// <summary>
        /// The Viewbox takes the element's own size. The displayed size and the bitmap resolution
        /// are set separately through imageSize and imageSourceSize.
        /// </summary>
        private System.Windows.Controls.Image GenerateLegendImage(System.Windows.FrameworkElement element, System.Windows.Size imageSize, System.Windows.Size imageSourceSize)
        {
            // Circumvents problem with 3D drawing handles being displayed in wrong aspect ratio

            Viewbox viewbox = new Viewbox();
            viewbox.Width = element.Width;
            viewbox.Height = element.Height;
            viewbox.Child = element;

            viewbox.Measure(new System.Windows.Size(viewbox.Width, viewbox.Height));
            viewbox.Arrange(new Rect(0, 0, viewbox.Width, viewbox.Height));
            viewbox.UpdateLayout();

            return new System.Windows.Controls.Image() { Width = imageSize.Width, Height = imageSize.Height, Stretch = System.Windows.Media.Stretch.Uniform, Source = element.GetRenderTargetBitmap(imageSourceSize), SnapsToDevicePixels = true };
        }
        #endregion
        /// <summary>
        /// Forces the movement display to redraw when one exists. After DisposeSiteDisplay has set
        /// the field to null, this does nothing.
        /// </summary>
        internal void Refresh()
        {
            while (true)
            {
                if (movDisplay is not null)
                {
                    movDisplay.ForceRefresh();
                }
                break;
            }
        }
        /// <summary>
        /// Clears the display's children and bindings and swallows any exception. The finally block
        /// always sets the field to null, so later Refresh and Dispose calls skip the display.
        /// </summary>
        private void DisposeSiteDisplay()
        {
            if (this.movDisplay is not null)
            {
                try
                {
                    this.movDisplay.Children.Clear();
                    BindingOperations.ClearAllBindings(movDisplay);
                }
                catch { }
                finally
                {
                    this.movDisplay = null;
                }
            }
        }
        public override void Dispose()
        {
            // The site display is released before the base class disposes its own resources.
            DisposeSiteDisplay();
            base.Dispose();
        }
    }
}
