/*
 * Builds the legend and its footnotes for a route report that is laid out as a flow document.
 * CreateLegend decides whether a colour legend applies to the current movement display. It inserts
 * the legend section into the document, sets the arrow colour text, and then either removes the
 * section again or fills its colour cells and rating labels. populateLegendFootnotes collects note
 * lines from MovementDisplayHelper and writes each non-empty one into paragLegendComment, keeping
 * the footnotes section only when there is text. Both methods edit the FlowDocument that is the
 * parent of sectionContainer, and the footnotes go below the legend only if the legend section is
 * already in that document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;


namespace AlroVex.SI.UI.ReportFragments.AssignRouteReportFragments
{
	/// <summary>
	/// Interaction logic for AssignODPathDemandDisplayFlowDoc.xaml
	/// </summary>
	public partial class AssignODPathDemandDisplayFlowDoc : BaseNetworkOutputFlowDocument
	{
		private void populateLegendFootnotes()
		{
			// Stays false unless the display is Level of Service and the first route's summary
			// option is 2 or 3; only then are sites scanned for sign-controlled optimised
			// intersections.
			bool IsOptimisedIntersection = false;

			if (MovementDisplayInfo.Movementdisplay_id == (int)enumSIResourcesMovementDisplays.LevelOfService &&
				(display.Routes.FirstOrDefault().RouteSummaryOption == 2 || display.Routes.FirstOrDefault().RouteSummaryOption == 3))
			{
				foreach (var route in display.Routes)
					foreach (RouteNwSite n in route.SortedRouteNwSites_Distinct)
						if (n.NetworkSite.Site.IsSignControlled &&
							(n.NetworkSite.Site.Sitetype == enumSIIntersectionTypes.Optimised ||
							 n.NetworkSite.Site.Sitetype == enumSIIntersectionTypes.OptimisedSingle))
						{
							IsOptimisedIntersection = true;
							// This break leaves only the inner site loop, so later routes are
							// still scanned, but the flag cannot go back to false.
							break;
						}
			}

			// Cleared first so that a repeated call rebuilds the paragraph instead of appending to
			// the old text.
			paragLegendComment.Inlines.Clear();

			StringBuilder sb = new StringBuilder();

			enumSIResourcesMovementDisplays movementDisplayID = (enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id;

			if (IsMovementDisplay)
				sb.AppendLine(MovementDisplayHelper.GetLegendNADescription());

			string line = "";

			// Add diagnostic comments
			line = MovementDisplayHelper.GetNetworkMovementDisplayLOSComments(Network.Site_los_method, Network.isLOSMethodDelayBased, movementDisplayID, IsOptimisedIntersection);
			// line keeps the LOS comment after this point, because the line-break logic below
			// checks whether it is empty.
			sb.AppendLine(line);

			sb.AppendLine(MovementDisplayHelper.GetMovementDisplayHCMDelayFormulaUsed(Network, movementDisplayID));
			sb.AppendLine(MovementDisplayHelper.GetMovementDisplayHCMQueueFormulaUsed(Network, movementDisplayID));

			if (sb.Length > 0)
			{
				if (this.sectionContainer.Parent != null)
				{
					FlowDocument sectionDoc = (FlowDocument)this.sectionContainer.Parent;

					// The section is inserted only when it is absent, so repeated calls do not add
					// it twice.
					if (sectionDoc != null && !sectionDoc.Blocks.Contains(this.sectionLegendFootnotes))
					{
						// Legend footnotes go below the legend, or below the container if there is no legend
						if (sectionDoc.Blocks.Contains(this.sectionLegend))
						{
							sectionDoc.Blocks.InsertAfter(this.FindName("sectionLegend") as Block, this.sectionLegendFootnotes);
						}
						else
						{
							sectionDoc.Blocks.InsertAfter(this.FindName("sectionContainer") as Block, this.sectionLegendFootnotes);
						}
					}
				}
			}
			else
			{
				// If there are no footnotes, remove the footnotes section
				if (this.sectionContainer.Parent != null)
				{
					FlowDocument docFootnote = (FlowDocument)this.sectionContainer.Parent;

					if (docFootnote != null && docFootnote.Blocks.Contains(sectionLegendFootnotes))
					{
						docFootnote.Blocks.Remove(sectionLegendFootnotes);
					}
				}

				return;
			}

			bool hasFootnoteText = false;

			if (sb.Length > 0)
			{
				// Trim drops leading and trailing blank lines, and splitting on '\n' leaves '\r'
				// behind for the next step to strip. For example, "A\r\n\r\nB\r\n" becomes
				// "A\r\n\r\nB" and then ["A\r", "\r", "B"]; the middle entry cleans to empty and
				// is skipped.
				string[] lines = sb.ToString().Trim().Split('\n');

				for (int i = 0; i < lines.Length; i++)
				{
					string displaytext = lines[i].Replace("\r\n", "").Replace("\r", "").Replace("\n", "");

					if (!string.IsNullOrEmpty(displaytext))
					{
						// A LineBreak separates each run from the previous one. When the paragraph
						// is still empty and the LOS comment is non-empty, a break is added before
						// the first run as well.
						if (paragLegendComment.Inlines.Count > 0)
							paragLegendComment.Inlines.Add(new LineBreak());
						else if (line.Length > 0)
							paragLegendComment.Inlines.Add(new LineBreak());

						paragLegendComment.Inlines.Add(new Run(displaytext));
						hasFootnoteText = true;
					}
				}
			}

			// If every collected line cleaned to empty, the section inserted above is removed
			// again, so no empty footnote block is shown.
			if (this.sectionContainer.Parent != null)
			{
				FlowDocument sectionDoc = (FlowDocument)this.sectionContainer.Parent;

				// Remove the footnotes section if there's no footnote text
				if (sectionDoc != null && sectionDoc.Blocks.Contains(this.sectionLegendFootnotes) && !hasFootnoteText)
				{
					sectionDoc.Blocks.Remove(this.sectionLegendFootnotes);
				}
			}

			// FindResource throws if the key is missing, and the cast expects the resource to be a
			// double.
			paragLegendComment.FontSize = (double) this.FindResource("outputReportFontSizeTableContent");
		}

		private void CreateLegend()
		{
			// The legend is hidden when the vehicle arrow colour is unset or "NoColorCode". For
			// the Delay display it is also hidden when the network's LOS method is not
			// delay-based.
			bool removeLegend = false;

			if (display.MovementDisplayInfo.Property_arrowcolor_vehicle == null || display.MovementDisplayInfo.Property_arrowcolor_vehicle == "NoColorCode")
			{
				removeLegend = true;
			}
			else if (MovementDisplayInfo.Movementdisplay_id == (int)enumSIResourcesMovementDisplays.Delay)
			{
				removeLegend = !Network.isLOSMethodDelayBased;
			}

			// Now is the time to place the legend section in the document
			Section legendSection = FindName("sectionLegend") as Section;

			// The legend is placed after the diagnostic notes when they are in the document,
			// otherwise after the container. This happens even when removeLegend is true, and the
			// section is then taken out below.
			if (this.sectionContainer != null && this.sectionContainer.Parent != null)
			{
				FlowDocument sectionDoc = (FlowDocument)this.sectionContainer.Parent;
				if (sectionDoc != null && !sectionDoc.Blocks.Contains(legendSection))
				{
					if (sectionDoc.Blocks.Contains(this.sectionDiagnosticNotes))
					{
						sectionDoc.Blocks.InsertAfter(this.FindName("sectionDiagnosticNotes") as Block, legendSection);
					}
					else
					{
						sectionDoc.Blocks.InsertAfter(this.FindName("sectionContainer") as Block, legendSection);
					}
				}
			}

			// NA description changes according to the selected output
			(FindName("runMovDisplayArrowColorDescription") as Run).Text = MovementDisplayHelper.GetMovementDisplayArrowColorDescription(Network.isLOSMethodDelayBased, (enumSIResourcesMovementDisplays) MovementDisplayInfo.Movementdisplay_id);

			// The early return skips the colour cells and rating texts, so they keep whatever a
			// previous call set.
			if (removeLegend)
			{
				if (this.sectionContainer.Parent != null)
				{
					FlowDocument legendDoc = (FlowDocument)this.sectionContainer.Parent;

					if (legendDoc != null && legendDoc.Blocks.Contains(legendSection))
					{
						legendDoc.Blocks.Remove(legendSection);
					}
				}

				return;
			}

			// Lane blockage and capacity adjustment use their own four-step colour scale
			// (None/Full, Low, High, VeryHigh) in the first four cells. The VeryPoor and
			// Continuous cells are not filled in this branch.
			if (MovementDisplayInfo.Movementdisplay_id == (int)enumSIResourcesMovementDisplays.LaneBlockage ||
				MovementDisplayInfo.Movementdisplay_id == (int)enumSIResourcesMovementDisplays.CapacityAdjustment)
			{
				PopulateLegendCellWithRectangle(cellLegendExcellent, "brushLaneBlockageCapacityReductionDisplayColorClass_None");
				PopulateLegendCellWithRectangle(cellLegendVeryGood, "brushLaneBlockageCapacityReductionDisplayColorClass_Low");
				PopulateLegendCellWithRectangle(cellLegendGood, "brushLaneBlockageCapacityReductionDisplayColorClass_High");
				PopulateLegendCellWithRectangle(cellLegendFair, "brushLaneBlockageCapacityReductionDisplayColorClass_VeryHigh");

				RunLegendRatingText_Excellent.Text = MovementDisplayHelper.GetLaneBlockageCapacityReductionDisplayLegendRatingText((enumSIResourcesMovementDisplays) MovementDisplayInfo.Movementdisplay_id, enumSILaneBlockageCapacityReductionDisplayRatings.None_Full);
				RunLegendRatingText_VeryGood.Text = MovementDisplayHelper.GetLaneBlockageCapacityReductionDisplayLegendRatingText((enumSIResourcesMovementDisplays) MovementDisplayInfo.Movementdisplay_id, enumSILaneBlockageCapacityReductionDisplayRatings.Low);
				RunLegendRatingText_Good.Text = MovementDisplayHelper.GetLaneBlockageCapacityReductionDisplayLegendRatingText((enumSIResourcesMovementDisplays) MovementDisplayInfo.Movementdisplay_id, enumSILaneBlockageCapacityReductionDisplayRatings.High);
				RunLegendRatingText_Fair.Text = MovementDisplayHelper.GetLaneBlockageCapacityReductionDisplayLegendRatingText((enumSIResourcesMovementDisplays) MovementDisplayInfo.Movementdisplay_id, enumSILaneBlockageCapacityReductionDisplayRatings.VeryHigh);

				// Only capacity adjustment uses a fifth cell, for user capacity adjustments, which
				// reuses the Poor cell and label.
				if (MovementDisplayInfo.Movementdisplay_id == (int)enumSIResourcesMovementDisplays.CapacityAdjustment)
				{
					PopulateLegendCellWithRectangle(cellLegendPoor, "brushLaneBlockageCapacityReductionDisplayColorClass_UserCapAdj");
					RunLegendRatingText_Poor.Text = TryFindResource("movementDisplayRatingText_CapacityReduction_UserAdj") as string;
				}
			}
			else
			{
				// All other displays use the six-step scale from Excellent to VeryPoor, with the
				// rating texts chosen per display id.
				PopulateLegendCellWithRectangle(cellLegendExcellent, "brushMovementDisplayColorClass_Excellent");
				PopulateLegendCellWithRectangle(cellLegendVeryGood, "brushMovementDisplayColorClass_VeryGood");
				PopulateLegendCellWithRectangle(cellLegendGood, "brushMovementDisplayColorClass_Good");
				PopulateLegendCellWithRectangle(cellLegendFair, "brushMovementDisplayColorClass_Fair");
				PopulateLegendCellWithRectangle(cellLegendPoor, "brushMovementDisplayColorClass_Poor");
				PopulateLegendCellWithRectangle(cellLegendVeryPoor, "brushMovementDisplayColorClass_VeryPoor");

				RunLegendRatingText_Excellent.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText((enumSIResourcesMovementDisplays) MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.Excellent);
				RunLegendRatingText_VeryGood.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText((enumSIResourcesMovementDisplays) MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.VeryGood);
				RunLegendRatingText_Good.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText((enumSIResourcesMovementDisplays) MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.Good);
				RunLegendRatingText_Fair.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText((enumSIResourcesMovementDisplays) MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.Fair);
				RunLegendRatingText_Poor.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText((enumSIResourcesMovementDisplays) MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.Poor);
				RunLegendRatingText_VeryPoor.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText((enumSIResourcesMovementDisplays) MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.VeryPoor);

				// Continuous movements are drawn differently to regular movements
				if (isMovementDisplay)
				{
					PopulateLegendCellWithRectangle(cellLegendContinuous, "brushMovementDisplayColorClass_NA");
					RunLegendRatingText_ContinuousMov.Text = TryFindResource("movementDisplayRatingText_Zero_Volume") as string;
				}
			}
		}
	}
}
