/*
 * Builds the lane-colour, footnote and legend parts of a lane-display flow document. Lane colours
 * on a site layout come from a per-lane output property whose name is supplied by the movement
 * display settings. Footnote paragraphs are filled from helper text and resources, and the legend
 * footnotes section is inserted into or removed from the parent document depending on whether any
 * text results. Legend table cells are filled by PopulateLegendCellWithRectangle or
 * PopulateLegendCell, which wrap an element in a border and pass it to GenerateLegendImage to lay
 * out and render as an Image.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;
using AlroVex.SI.UI.Classes;

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteReportFragments
{
    public partial class NetworkSiteLaneDisplayFlowDoc : AlroVex.SI.UI.Controls.BaseNetworkSiteOutputFlowDocument
    {
        #region Methods

        /// <summary>
        /// Only SiteLane items are visited. Those whose LegItemType is Lane take the vehicle arrow
        /// colour from their lane output, and any other lane item is set to white.
        /// </summary>
        private void SetLaneColours(Graphics.Layout.Site.SiteLayout layout)
        {
            foreach (var s1 in layout.SiteLegs)
                foreach (var s2 in s1.LegItems.OfType<Graphics.Layout.Site.SiteLane>())
                    if (s2.LegItemType == AlroVex.SI.Resources.enumSILegItemTypes.Lane)
                    {
                        // Reflection finds the Output_lane property named by MovementDisplayInfo
                        // and reads it from this lane's output; the cast requires that value to be
                        // a SolidColorBrush.
                        SolidColorBrush brush = (SolidColorBrush)typeof(AlroVex.SI.Data.Output_lane).GetProperty(MovementDisplayInfo.Property_arrowcolor_vehicle).GetValue(s2.LaneOutput);
                        s2.OverrideColour = brush.Color;
                    }
                    else
                        s2.OverrideColour = System.Windows.Media.Colors.White;
        }

        private void populateLegendFootnotes()
        {
            var p = FindName("paragLegendComment") as System.Windows.Documents.Paragraph;
            // The paragraph is cleared first so that repeated calls do not pile up old footnote
            // lines.
            p.Inlines.Clear();

            var s = new System.Text.StringBuilder();
            AlroVex.SI.Resources.enumSIResourcesMovementDisplays displayID = (AlroVex.SI.Resources.enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id;
            s.AppendLine(AlroVex.SI.Data.MovementDisplayHelper.GetMovementDisplayLOSComments(NetworkSite, displayID));
            s.AppendLine(AlroVex.SI.Data.MovementDisplayHelper.GetMovementDisplayHCMDelayFormulaUsed(NetworkSite, displayID));
            s.AppendLine(AlroVex.SI.Data.MovementDisplayHelper.GetMovementDisplayHCMQueueFormulaUsed(NetworkSite.Site, displayID));
            if (s.Length > 0)
            {
                if (sectionDisplay.Parent != null)
                {
                    var doc = (FlowDocument)sectionDisplay.Parent;
                    // The footnotes section is added only if it is not already in the document. It
                    // goes after sectionLegend when that is present, otherwise after
                    // sectionDiagnosticNotes.
                    if (doc != null && !doc.Blocks.Contains(sectionLegendFootnotes))
                    {
                        if (doc.Blocks.Contains(sectionLegend))
                            doc.Blocks.InsertAfter(FindName("sectionLegend") as Block, sectionLegendFootnotes);
                        else
                            doc.Blocks.InsertAfter(FindName("sectionDiagnosticNotes") as Block, sectionLegendFootnotes);
                    }
                }

                // hasText records whether any non-blank line survives; if none does, the section
                // that was just inserted is taken out again below.
                bool hasText = false;
                // Splitting on '\n' and then stripping '\r' handles both line-ending styles, so
                // "A\r\nB" becomes the runs "A" and "B". Blank lines are skipped, and a LineBreak
                // is placed only between runs, never before the first.
                var lines = s.ToString().Trim().Split('\n');
                for (int i = 0; i < lines.Length; i++)
                {
                    string line = lines[i].Replace("\r\n", "").Replace("\r", "").Replace("\n", "");
                    if (string.IsNullOrEmpty(line))
                        continue;
                    if (p.Inlines.Count > 0)
                        p.Inlines.Add(new LineBreak());
                    p.Inlines.Add(new Run(line));
                    hasText = true;
                }
                p.FontSize = (double)FindResource("outputReportFontSizeTableContent");

                if (sectionDisplay.Parent != null)
                {
                    var doc = (FlowDocument)sectionDisplay.Parent;
                    if (doc != null && doc.Blocks.Contains(sectionLegendFootnotes) && !hasText)
                        doc.Blocks.Remove(sectionLegendFootnotes);
                }
            }
            else if (sectionDisplay.Parent != null)
            {
                var doc = (FlowDocument)sectionDisplay.Parent;
                if (doc != null && doc.Blocks.Contains(sectionLegendFootnotes))
                    doc.Blocks.Remove(sectionLegendFootnotes);
            }
            p.FontSize = (double)FindResource("outputReportFontSizeTableContent");
        }


        private void PopulateFootnotes()
        {
            var p = FindName("paragraphFootnote") as System.Windows.Documents.Paragraph;
            // The paragraph is cleared so each call starts fresh. The one footnote added below
            // depends on any vehicle or pedestrian movement having a Level_of_service of zero.
            p.Inlines.Clear();

            //indicates continuing mov for lanes, intersections
            if (NetworkSite.SiteOutputset.Output_movement_vehicle_ods_exists.Any(m => m.Level_of_service == 0)
                || NetworkSite.SiteOutputset.CurrentVersionOutputMovementPeds.Any(m => m.Level_of_service == 0))
            {
                p.Inlines.Add(new LineBreak());
                p.Inlines.Add(new Run(TryFindResource("reportFootnote_X_ContMov") as string));
            }
        }

        /// <summary>
        /// Each key is added once, with its text taken from the resource
        /// "reportLaneSummaryFootnote_" plus the key; a repeated key is ignored. The
        /// SortedDictionary keeps footnotes in key order, and a missing resource leaves a null
        /// value.
        /// </summary>
        private void addFootnote(System.Collections.Generic.SortedDictionary<string, string> fnDict, string key)
        {
            if (!fnDict.ContainsKey(key))
                fnDict.Add(key, TryFindResource(string.Format("reportLaneSummaryFootnote_{0}", key)) as string);
        }

        private void PopulateLegendCellWithRectangle(TableCell cell, string brushResKey)
        {
            cell.Blocks.Clear();

            Rectangle r = new Rectangle();
            r.Style = TryFindResource("styleMovementDisplayLegendColourRectangle") as Style;
            r.Fill = TryFindResource(brushResKey) as Brush;
            PopulateLegendCell(cell, r);
        }

        private void PopulateLegendCell(TableCell cell, FrameworkElement element)
        {
            cell.Blocks.Clear();

            // The border is 2 units larger than the element to fit 1 unit of padding on each side,
            // so a 10×6 rectangle gives a 12×8 border. This sum needs the element to have an
            // explicit Width and Height.
            Border border = new Border()
            {
                Width = element.Width + 2d, 
                Height = element.Height + 2d,
                Padding = new Thickness(1),
                Background = Brushes.Transparent,
                Child = element
            };
            // The bitmap is rendered at twice the displayed size, e.g. 24×16 for a 12×8 border,
            // and is then shown at the smaller size.
            Image image = GenerateLegendImage(border,
                 new Size(border.Width, border.Height),
                 new Size(border.Width * 2, border.Height * 2));
            InlineUIContainer inline = new InlineUIContainer(image) { BaselineAlignment = BaselineAlignment.Center };

            Paragraph para = new Paragraph(inline);
            para.TextAlignment = TextAlignment.Center;
            para.Inlines.Add(new Run(""));
            cell.Blocks.Add(para);
        }

        private Image GenerateLegendImage(FrameworkElement element, Size imageSize, Size imageSourceSize)
        {
            int w = (int)Math.Ceiling(imageSourceSize.Width);
            int h = (int)Math.Ceiling(imageSourceSize.Height);

            Viewbox box = new Viewbox()
            {
                Width = element.Width,
                Height = element.Height,
                Child = element
            };
            // The Viewbox is not part of any visual tree, so Measure, Arrange and UpdateLayout are
            // called by hand to give the element a laid-out size before it is rendered.
            box.Measure(new Size(box.Width, box.Height));
            box.Arrange(new Rect(0, 0, box.Width, box.Height));
            box.UpdateLayout();

            // Uniform stretch scales the double-size bitmap down into imageSize without distorting
            // it.
            return new Image()
            {
                Width = imageSize.Width,
                Height = imageSize.Height,
                Stretch = System.Windows.Media.Stretch.Uniform,
                Source = element.GetRenderTargetBitmap(imageSourceSize),
                SnapsToDevicePixels = true
            };
        }
        #endregion
    }
}
