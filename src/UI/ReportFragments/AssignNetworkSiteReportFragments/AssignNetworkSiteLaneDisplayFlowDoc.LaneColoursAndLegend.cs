#region Using directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;

using AlroVex.SI.Graphics.Layout;
using AlroVex.SI.Graphics.Layout.Site;

using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.Mapping;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Classes;

#endregion

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteReportFragments
{
	/// <summary>
	/// Interaction logic for AssignNetworkSiteLaneDisplayFlowDoc.xaml
	/// </summary>
	public partial class AssignNetworkSiteLaneDisplayFlowDoc : BaseNetworkSiteOutputFlowDocument
	{
		/// <summary>
		/// Non-lane leg items are painted white so that only real lanes carry the colour of the
		/// selected measure.
		/// </summary>
		private void SetLaneColours(SiteLayout layout)
		{
			// Handle all movement/lane displays
			foreach (SiteLeg leg in layout.SiteLegs)
				foreach (SiteLane lane in leg.LegItems.OfType<SiteLane>())
					if (lane.LegItemType != enumSILegItemTypes.Lane)
					{
						// Default to white background if this is not a normal lane
						lane.OverrideColour = System.Windows.Media.Colors.White;
					}
					else
					{
					    // The lane output property to read is chosen by name from the display info
					    // at run time, so that name must match a property of Output_lane that
					    // returns a SolidColorBrush.
					    SolidColorBrush brush = typeof(Output_lane).GetProperty(this.MovementDisplayInfo.Property_arrowcolor_vehicle).GetValue(lane.LaneOutput) as SolidColorBrush;

						lane.OverrideColour = brush.Color;
					}
		}

		void populateLegendFootnotes()
		{
			Paragraph paragraphLegendComment = this.FindName("paragLegendComment") as Paragraph;
			paragraphLegendComment.Inlines.Clear();

			StringBuilder footnote = new StringBuilder();
			enumSIResourcesMovementDisplays movementDisplay = (enumSIResourcesMovementDisplays)this.MovementDisplayInfo.Movementdisplay_id;
			footnote.AppendLine(MovementDisplayHelper.GetMovementDisplayLOSComments(this.NetworkSite, movementDisplay));
			footnote.AppendLine(MovementDisplayHelper.GetMovementDisplayHCMDelayFormulaUsed(this.NetworkSite, movementDisplay));
			footnote.AppendLine(MovementDisplayHelper.GetMovementDisplayHCMQueueFormulaUsed(this.NetworkSite.Site, movementDisplay));

			bool hasText = false;

            // AppendLine always adds line terminators, so this length stays above zero even when
            // all three helper strings are empty; empty footnotes are detected by hasText below
            // instead.
            if (footnote.Length > 0)
            {
                // Restore the footnote section to the document
                FlowDocument document = this.sectionDisplay.Parent as FlowDocument;
                // The section may have been removed by an earlier call, so it is only reinserted
                // if absent, keeping it from appearing twice in the document.
                if (document != null && !document.Blocks.Contains(this.sectionLegendFootnotes))
                {
                    // The legend section itself may have been removed from the document, in which
                    // case the diagnostic notes block is used as the anchor instead.
                    if (document.Blocks.Contains(this.sectionLegend))
                        document.Blocks.InsertAfter(this.FindName("sectionLegend") as Block, this.sectionLegendFootnotes);
                    else
                        document.Blocks.InsertAfter(this.FindName("sectionDiagnosticNotes") as Block, this.sectionLegendFootnotes);
                }

                // Trim drops the trailing terminators so the last split item is not an empty line;
                // splitting on '\n' leaves a '\r' on each Windows line ending, which the next step
                // strips.
                string[] footnoteText = footnote.ToString().Trim().Split('\n');

                for (int line = 0; line < footnoteText.Length; line++)
                {
                    string lineText = footnoteText[line].Replace("\r\n", "").Replace("\r", "").Replace("\n", "");

                    // Skip empty lines
                    if (string.IsNullOrEmpty(lineText))
                        continue;

                    // Add line break between footnotes
                    if (paragraphLegendComment.Inlines.Count > 0)
                        paragraphLegendComment.Inlines.Add(new LineBreak());

                    paragraphLegendComment.Inlines.Add(new Run(lineText));
                    hasText = true;
                }
            }

            // Remove the footnote section when there is no footnote text
            if (!hasText)
            {
                // Removing the whole section, not just clearing the paragraph, avoids an empty
                // footnote heading in the report.
                FlowDocument document = this.sectionDisplay.Parent as FlowDocument;
                if (document != null && document.Blocks.Contains(this.sectionLegendFootnotes))
                    document.Blocks.Remove(this.sectionLegendFootnotes);
            }

            paragraphLegendComment.FontSize = (double)this.FindResource("outputReportFontSizeTableContent");
		}

		void PopulateFootnotes()
		{
			// Level of Service Comments

			Paragraph paragraphFootnote = this.FindName("paragraphFootnote") as Paragraph;
			paragraphFootnote.Inlines.Clear();

            // The footnote is added once if any vehicle or pedestrian movement is a continuing
            // movement (level of service 0).
            if (this.SiteOutput.Output_movement_vehicle_ods_exists.Any(m => m.Level_of_service == (int)enumLevelOfService.F)
                || this.SiteOutput.CurrentVersionOutputMovementPeds.Any(m => m.Level_of_service == (int)enumLevelOfService.F))
            {
                paragraphFootnote.Inlines.Add(new LineBreak());
                paragraphFootnote.Inlines.Add(new Run((TryFindResource("reportFootnote_X_ContMov") as string)));
            }
        }

	    /// <summary>
	    /// The first text stored for a key is kept, so repeat calls with the same key add nothing
	    /// and leave the sorted order unchanged.
	    /// </summary>
	    void addFootnote(SortedDictionary<string, string> fnDict, string key) {
			if (!fnDict.ContainsKey(key))
				fnDict.Add(key, TryFindResource("reportLaneSummaryFootnote_" + key) as string);
		}

		/// <summary>
		/// Create empty legend cell using provided brush resource
		/// </summary>
		private void PopulateLegendCellWithRectangle(TableCell cell, string brushResKey)
		{
			cell.Blocks.Clear();

			Rectangle rect = new Rectangle()
			{
				Style = TryFindResource("styleMovementDisplayLegendColourRectangle") as Style,
				Fill = TryFindResource(brushResKey) as Brush
			};

			PopulateLegendCell(cell, rect);
		}

		/// <summary>
		/// Generate an image for a legend column, and populate with the
		/// legend cell (TableCell) provided
		/// </summary>
		/// <param name="cell">Cell in the legend table</param>
		/// <param name="element">Image for the cell</param>
		private void PopulateLegendCell(TableCell cell, FrameworkElement element)
		{
			cell.Blocks.Clear();

			// The frame is 2 units wider and taller than the element to hold the 1-unit padding on
			// each side; for example, a 20 x 10 swatch gives a 22 x 12 frame.
			Border frame = new Border()
			{
				Width = element.Width + 2,
				Height = element.Height + 2,
				Padding = new Thickness(1),
				Child = element,
				Background = Brushes.Transparent
			};

			// The element is rendered at twice the frame size and then shown at frame size, so a
			// 22 x 12 frame gives a 44 x 24 bitmap and a sharper swatch.
			InlineUIContainer container = new InlineUIContainer(this.GenerateLegendImage(frame, new Size(frame.Width, frame.Height), new Size(frame.Width * 2, frame.Height * 2)));
			// Align inline container to center 
			container.BaselineAlignment = BaselineAlignment.Center;

			Paragraph paragraph = new Paragraph(container);

			paragraph.TextAlignment = TextAlignment.Center;

			// For some reason need to add text as well, else inline image is not vertically centred
			paragraph.Inlines.Add(new Run(""));

			cell.Blocks.Add(paragraph);
		}

		/// <summary>
		/// Render the given element into an image
		/// </summary>
		/// <param name="element">WPF element to draw into an image</param>
		/// <param name="imageSize">Size of the destination image, the source element will be resized to fit</param>
		/// <param name="imageSourceSize">Size of the source element to be rendered, intended to be larger then imageSize to get a higher resolution image when resized/scaled down via imageSize</param>
		/// <returns>An Image WPF element containing the rendered source FrameworkElement</returns>
		private Image GenerateLegendImage(FrameworkElement element, Size imageSize, Size imageSourceSize)
		{
			// wrap the element in a view box before rendering it into an image
			Viewbox viewbox = new Viewbox() { Width = element.Width, Height = element.Height, Child = element };

			// WPF required a Measure and Arrange before rendering
			viewbox.Measure(new Size(viewbox.Width, viewbox.Height));
			// Without measure and arrange the element has no layout size and would render as an
			// empty bitmap.
			viewbox.Arrange(new Rect(0, 0, viewbox.Width, viewbox.Height));
			viewbox.UpdateLayout();

			return new Image()
			{
				// IMPORTANT:
				// Set the image size smaller than the source (viewbox) to force the render target bitmap to have a higher DPI and resolution
				Width = imageSize.Width,
				Height = imageSize.Height,
				Stretch = System.Windows.Media.Stretch.Uniform,
				Source = GDIFrameworkElementExtensions.GetRenderTargetBitmap(element, imageSourceSize),
				// This setting was important to avoid blurry lines
				SnapsToDevicePixels = true
			};
        }
    }
}
