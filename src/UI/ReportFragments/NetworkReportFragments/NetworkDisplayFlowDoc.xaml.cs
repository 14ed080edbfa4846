/*
 * Builds parts of a network report flow document: it fills the footnote table from display.fnDict,
 * rebuilds the lane-change legend table with arrow rows and a spanning footer, and gathers legend
 * notes into paragLegendComment. populateLegendFootnotes also manages where sectionLegendFootnotes
 * sits in the parent page. It inserts the section after the legend or the diagnostic notes when
 * absent, then removes it again if no note line was produced. The methods share named elements of
 * the partial class and brushes looked up by resource key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.Resources;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Reports;
using System.Windows.Controls.Primitives;

namespace AlroVex.SI.UI.ReportFragments.NetworkReportFragments
{
	public partial class NetworkDisplayFlowDoc : BaseNetworkOutputFlowDocument
	{
		#region Flow Navigation Controls
		/// <summary>
		/// Rows are cleared first, so repeated calls rebuild the table rather than append to it.
		/// Each dictionary entry becomes one row holding a number cell and a text cell; the brush
		/// lookup gives null if the resource key is missing.
		/// </summary>
		public void PopulateFootnoteTable()
		{
			tablerowgroupFootNote.Rows.Clear();

			foreach (var fn in display.fnDict)
			{
				var row2 = new TableRow();
				row2.Cells.Add(createFootNoteNumCell(fn.Key));
				var par2 = new Paragraph(new Run(fn.Value));
				par2.TextAlignment = TextAlignment.Left;
				par2.Foreground = TryFindResource("outputReportBrushTextFootNoteForeground") as System.Windows.Media.Brush;
				row2.Cells.Add(new TableCell(par2));
				tablerowgroupFootNote.Rows.Add(row2);
			}
		}

		/// <summary>
		/// Builds one legend row that always has an arrow cell and a text cell. The second arrow
		/// and second text are added independently, only when arrowBrush2 or arrowText2 is
		/// non-null, so a row holds two to four cells. A null scaleY falls back to 1.0. The row
		/// goes into the table's first row group.
		/// </summary>
		private void CreateLegendLaneChangesAddArrow(Table legendTable, Brush arrowBrush, string arrowText, double? scaleY = 1.0, Brush arrowBrush2 = null, string arrowText2 = null, double scaleY2 = 1.0)
		{
			var row = new TableRow();
			var cOriginalArrow = new TableCell();
			Thickness padding1 = new Thickness(2);
			Thickness padding2 = new Thickness(2, 4, 2, 2);
			cOriginalArrow.Padding = padding1;
			ReportCommon.PopulateLegendCellWithArrow(cOriginalArrow, arrowBrush, true, scaleY.GetValueOrDefault(1.0));
			var cOriginalText = new TableCell();
			cOriginalText.Padding = padding2;
			var r = new Run(arrowText);
			var p = new Paragraph(r);
			cOriginalText.Blocks.Add(p);

			row.Cells.Add(cOriginalArrow);
			row.Cells.Add(cOriginalText);

			if (arrowBrush2 != null)
			{
				var cTransformedArrow = new TableCell();
				cTransformedArrow.Padding = padding1;
				ReportCommon.PopulateLegendCellWithArrow(cTransformedArrow, arrowBrush2, true, scaleY2);
				row.Cells.Add(cTransformedArrow);
			}
			if (arrowText2 != null)
			{
				var cTransformedText = new TableCell();
				cTransformedText.Padding = padding2;
				r = new Run(arrowText2);
				p = new Paragraph(r);
				cTransformedText.Blocks.Add(p);

				row.Cells.Add(cTransformedText);
			}
			legendTable.RowGroups[0].Rows.Add(row);
		}

		/// <summary>
		/// Only the first block whose exact type is Table is used, and the method returns quietly
		/// when there is none. It then indexes four columns and the first row group directly.
		/// </summary>
		private void CreateLegendLaneChanges(Section sectionLegend)
		{
			Table legendTable = null;
			foreach (Block blk in sectionLegend.Blocks)
			{
				if (blk.GetType() == typeof(Table))
				{
					legendTable = blk as Table;
					break;
				}
			}
			if (legendTable == null) { return; };

			// (Re)set the table headings and remove the table rows:
			legendTable.BorderBrush = Brushes.LightGray;
			legendTable.BorderThickness = new Thickness(1);
			var rows = legendTable.RowGroups[0].Rows;
			var columns = legendTable.Columns;
			columns[0].Width = new GridLength(70);
			columns[1].Width = new GridLength(200);
			columns[2].Width = new GridLength(70);
			columns[3].Width = new GridLength(250);
			// Clearing drops every existing row, so each call rebuilds the legend from scratch.
			rows.Clear();
			// Add rows of lane transformation legend:
			CreateLegendLaneChangesAddArrow(legendTable, FindResource("AdjUpstreamFlowArrowLaneChange") as Brush, "Adjusted upstream lane flow rates", null, FindResource("ToFullLengthFlowArrowLaneChange") as Brush, "Lane change to a full length lane", 1.0);
			CreateLegendLaneChangesAddArrow(legendTable, FindResource("ApproachFlowArrowLaneChange") as Brush, "Approach (stop line) lane flow rates", 0.3, FindResource("ToShortLaneFlowArrowLaneChange") as Brush, "Lane change to a short lane / two-segment lane", 1.0);
			var cFooter = new TableCell();
			// The footer note spans all four legend columns.
			cFooter.ColumnSpan = 4;
			var rParaFooter = new Run("Adjusted upstream lane flow rates include upstream exit short lane flows and midblock inflows/outflows");
			var pParaFooter = new Paragraph(rParaFooter);
			cFooter.Blocks.Add(pParaFooter);
			cFooter.Padding = new Thickness(2);
			var rowFooter = new TableRow();
			rowFooter.Cells.Add(cFooter);
			rows.Add(rowFooter);
		}

		private void populateLegendFootnotes()
		{
			var isSignControlledSitePresent = false;

			// The sign-controlled check runs only for display id 3. When a site is selected, only
			// that site counts, and the loop stops at the first sign-controlled AUS or UN site.
			if (MovementDisplayInfo.Movementdisplay_id == 3)
			{
				foreach (var site in Network.NetworkSites)
				{
					if (SelectedNetworkSite != null && SelectedNetworkSite != site)
						continue;

					if (site.Site.IsSignControlled && (site.Site.Sitetype == enumSIIntersectionTypes.AUS || site.Site.Sitetype == enumSIIntersectionTypes.UN))
					{
						isSignControlledSitePresent = true;
						break;
					}
				}
			}

			paragLegendComment.Inlines.Clear();
			var legendNotes = new StringBuilder();
			var msDisplay = (enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id;

			if (IsMovementDisplay)
			{
				legendNotes.AppendLine(MovementDisplayHelper.GetLegendNADescription());
			}

			string met = "";
			var hasSignMessage = false;

			// met holds the LOS comments for id 3 and the sign message for id 28; otherwise it
			// stays empty.
			if (MovementDisplayInfo.Movementdisplay_id == 3)
			{
				met = MovementDisplayHelper.GetNetworkMovementDisplayLOSComments(Network.Site_los_method, Network.isLOSMethodDelayBased, msDisplay, isSignControlledSitePresent);
				legendNotes.AppendLine(met);
			}
			else if (MovementDisplayInfo.Movementdisplay_id == 28)
			{
				met = (string)Application.Current.TryFindResource("reportMovementSummaryCapacityReduction_SignMessage");
				legendNotes.AppendLine(met);
				hasSignMessage = true;
			}

			legendNotes.AppendLine(MovementDisplayHelper.GetMovementDisplayHCMDelayFormulaUsed(SelectedNetworkSite != null ? SelectedNetworkSite.Network : Network, msDisplay));
			legendNotes.AppendLine(MovementDisplayHelper.GetMovementDisplayHCMQueueFormulaUsed(SelectedNetworkSite != null ? SelectedNetworkSite.Network : Network, msDisplay));

			if (sectionContainer.Parent != null)
			{
				FlowDocument page = ((FlowDocument)sectionContainer.Parent);

				// Add the footnote section after the legend, or after the diagnostic notes when there is no legend
				if (!page.Blocks.Contains(sectionLegendFootnotes))
				{
					if (page.Blocks.Contains(sectionLegend))
					{
						page.Blocks.InsertAfter(FindName("sectionLegend") as Block, sectionLegendFootnotes);
					}
					else
					{
						page.Blocks.InsertAfter(FindName("sectionDiagnosticNotes") as Block, sectionLegendFootnotes);
					}
				}
			}

			// The text is split on '\n' and leftover CR/LF is stripped, so multi-line strings
			// become separate runs. For example, "A\r\n\r\nB" splits into "A\r", "\r" and "B",
			// which gives the runs "A" and "B", with the empty middle line skipped.
			var legendNotesArray = legendNotes.ToString().Trim().Split('\n');
			var found = false;

			for (int i = 0; i < legendNotesArray.Length; i++)
			{
				var line = legendNotesArray[i].Replace("\r\n", "").Replace("\r", "").Replace("\n", "");

				if (string.IsNullOrEmpty(line))
				{
					continue;
				}

				// A break precedes every line after the first. When met is non-empty, the first
				// line gets a break too.
				if (paragLegendComment.Inlines.Count > 0 || met.Length > 0)
					paragLegendComment.Inlines.Add(new LineBreak());

				paragLegendComment.Inlines.Add(new Run(line));
				found = true;
			}

			// The sign message case ends with one extra trailing break.
			if (hasSignMessage)
				paragLegendComment.Inlines.Add(new LineBreak());

			paragLegendComment.FontSize = (double)FindResource("outputReportFontSizeTableContent");

			// found is true once at least one non-empty line was added. Otherwise the footnote
			// section inserted above is taken out of the page again.
			if (found)
				return;

			// Nothing to show: remove the footnote section.
			if (sectionContainer.Parent != null)
			{
				FlowDocument page = ((FlowDocument)sectionContainer.Parent);

				if (page.Blocks.Contains(sectionLegendFootnotes))
				{
					page.Blocks.Remove(sectionLegendFootnotes);
				}
			}
		}
		#endregion
	}
}
