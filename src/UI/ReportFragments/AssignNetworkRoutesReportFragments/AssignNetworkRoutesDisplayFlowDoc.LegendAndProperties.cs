/*
 * Holds the route report's dependency-property inputs and builds its colour legend and subtitle
 * text. CreateLegend uses the display record and the network's LOS method to decide whether the
 * legend belongs in the parent FlowDocument. It inserts the legend after the diagnostic notes or
 * the container, then removes it again if it is hidden, or fills each cell with a swatch and
 * rating text. Swatches pass through PopulateLegendCellWithRectangle, PopulateLegendCell and
 * GenerateLegendImage, which wrap a styled rectangle in a padded border, lay it out in a Viewbox
 * and render it to a bitmap. AddTitleAndType writes a subtitle chosen by the network's summary
 * option.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;

using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkRoutesReportFragments
{
	/// <summary>
	/// Interaction logic for AssignNetworkRoutesDisplayFlowDoc.xaml
	/// </summary>
	public partial class AssignNetworkRoutesDisplayFlowDoc : BaseNetworkByRoutesOutputFlowDocument
	{
		#region ================== DP for properties passed in

		public Res_movementdisplay MovementDisplayInfo
		{
			get { return (Res_movementdisplay)GetValue(MovementDisplayInfoProperty); }
			set { SetValue(MovementDisplayInfoProperty, value); }
		}

		public int MCClass
		{
			get { return (int)GetValue(MCClassProperty); }
			set { SetValue(MCClassProperty, value); }
		}

		public bool ShowArrivalValues
		{
			get { return (bool)GetValue(ShowArrivalValuesProperty); }
			set { SetValue(ShowArrivalValuesProperty, value); }
		}

		public bool ShowInputValues
		{
			get { return (bool)GetValue(ShowInputValuesProperty); }
			set { SetValue(ShowInputValuesProperty, value); }
		}

		/// <summary>
		/// Computed on every read from the network's summary option and the display record; nothing
		/// is cached.
		/// </summary>
		public string ReportTitle
		{
			get
			{
				return MovementDisplayHelper.GetRouteDisplayTitle(Network.MultiRoutesSummaryOption, MovementDisplayInfo, false);
			}
		}

		public string ReportSubtitle
		{
			get
			{
				// Returns an empty string when either the network or the display record is unset,
				// so the helper is only called with both present.
				if (Network != null && MovementDisplayInfo != null)
				{
					return MovementDisplayHelper.GetRouteDisplayFormattedSubtitle(Network.MultiRoutesSummaryOption, Network, MovementDisplayInfo);
				}
				
				return String.Empty;
			}
		}

		/// <summary>
		/// A plain field-backed flag rather than a dependency property; CreateLegend reads the
		/// field to decide whether to add the zero-volume row.
		/// </summary>
		public bool IsMovementDisplay
		{
			get { return isMovementDisplay; }
			set { isMovementDisplay = value; }
		}

		#endregion

		/// <summary>
		/// Order matters: the legend section is inserted first and then removed if hidden, so
		/// repeated calls leave it in the document only when it should show.
		/// </summary>
		private void CreateLegend()
		{
			bool hideLegend;
			// With no arrow colour setting, or the NoColorCode value, there are no colour classes
			// to explain, so the legend is hidden.
			if (display.MovementDisplayInfo.Property_arrowcolor_vehicle == null || display.MovementDisplayInfo.Property_arrowcolor_vehicle == "NoColorCode")
			{
				hideLegend = true;
			}
			else if (MovementDisplayInfo.Movementdisplay_id == 1)
			{
				// Display id 1 shows a legend only when the network's LOS method is delay based.
				hideLegend = !Network.isLOSMethodDelayBased;
			}
			else
			{
				hideLegend = false;
			}

			if (sectionContainer.Parent != null)
			{
				var flowDocument = (FlowDocument)sectionContainer.Parent;
				// The Contains check keeps a second call from inserting the section twice.
				if (flowDocument != null && !flowDocument.Blocks.Contains(sectionLegend))
				{
					// The legend goes right after the diagnostic notes when that section is in the
					// document, otherwise right after the container.
					if (flowDocument.Blocks.Contains(sectionDiagnosticNotes))
					{
						flowDocument.Blocks.InsertAfter(FindName("sectionDiagnosticNotes") as Block, sectionLegend);
					}
					else
					{
						flowDocument.Blocks.InsertAfter(FindName("sectionContainer") as Block, sectionLegend);
					}
				}
			}

			// The description is set before the hide check, so it is updated even when the legend
			// is then removed.
			runMovDisplayArrowColorDescription.Text = MovementDisplayHelper.GetMovementDisplayArrowColorDescription(Network.isLOSMethodDelayBased, (enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id);

			if (hideLegend)
			{
				if (sectionContainer.Parent != null)
				{
					var parentDocument = (FlowDocument)sectionContainer.Parent;
					if (parentDocument != null && parentDocument.Blocks.Contains(sectionLegend))
					{
						parentDocument.Blocks.Remove(sectionLegend);
					}
				}
				return;
			}

			var movementDisplay = (enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id;

			// Ids 27 and 28 use four capacity-reduction classes instead of six rating classes; id
			// 28 adds a fifth row for user capacity adjustment, reusing the Poor cell and text
			// run.
			if (MovementDisplayInfo.Movementdisplay_id == 27 || MovementDisplayInfo.Movementdisplay_id == 28)
			{
				PopulateLegendCellWithRectangle(cellLegendExcellent, "brushLaneBlockageCapacityReductionDisplayColorClass_None");
				PopulateLegendCellWithRectangle(cellLegendVeryGood, "brushLaneBlockageCapacityReductionDisplayColorClass_Low");
				PopulateLegendCellWithRectangle(cellLegendGood, "brushLaneBlockageCapacityReductionDisplayColorClass_High");
				PopulateLegendCellWithRectangle(cellLegendFair, "brushLaneBlockageCapacityReductionDisplayColorClass_VeryHigh");
				RunLegendRatingText_Excellent.Text = MovementDisplayHelper.GetLaneBlockageCapacityReductionDisplayLegendRatingText(movementDisplay, enumSILaneBlockageCapacityReductionDisplayRatings.None);
				RunLegendRatingText_VeryGood.Text = MovementDisplayHelper.GetLaneBlockageCapacityReductionDisplayLegendRatingText(movementDisplay, enumSILaneBlockageCapacityReductionDisplayRatings.Low);
				RunLegendRatingText_Good.Text = MovementDisplayHelper.GetLaneBlockageCapacityReductionDisplayLegendRatingText(movementDisplay, enumSILaneBlockageCapacityReductionDisplayRatings.High);
				RunLegendRatingText_Fair.Text = MovementDisplayHelper.GetLaneBlockageCapacityReductionDisplayLegendRatingText(movementDisplay, enumSILaneBlockageCapacityReductionDisplayRatings.VeryHigh);

				if (MovementDisplayInfo.Movementdisplay_id == 28)
				{
					PopulateLegendCellWithRectangle(cellLegendPoor, "brushLaneBlockageCapacityReductionDisplayColorClass_UserCapAdj");
					RunLegendRatingText_Poor.Text = TryFindResource("movementDisplayRatingText_CapacityReduction_UserAdj") as string;
				}
			}
			else
			{
				PopulateLegendCellWithRectangle(cellLegendExcellent, "brushMovementDisplayColorClass_Excellent");
				PopulateLegendCellWithRectangle(cellLegendVeryGood, "brushMovementDisplayColorClass_VeryGood");
				PopulateLegendCellWithRectangle(cellLegendGood, "brushMovementDisplayColorClass_Good");
				PopulateLegendCellWithRectangle(cellLegendFair, "brushMovementDisplayColorClass_Fair");
				PopulateLegendCellWithRectangle(cellLegendPoor, "brushMovementDisplayColorClass_Poor");
				PopulateLegendCellWithRectangle(cellLegendVeryPoor, "brushMovementDisplayColorClass_VeryPoor");
				RunLegendRatingText_Excellent.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText(movementDisplay, enumSIMovementDisplayRatings.Excellent);
				RunLegendRatingText_VeryGood.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText(movementDisplay, enumSIMovementDisplayRatings.VeryGood);
				RunLegendRatingText_Good.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText(movementDisplay, enumSIMovementDisplayRatings.Good);
				RunLegendRatingText_Fair.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText(movementDisplay, enumSIMovementDisplayRatings.Fair);
				RunLegendRatingText_Poor.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText(movementDisplay, enumSIMovementDisplayRatings.Poor);
				RunLegendRatingText_VeryPoor.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText(movementDisplay, enumSIMovementDisplayRatings.VeryPoor);

				// Only in movement display mode does the extra row for zero-volume movements get a
				// swatch and text.
				if (isMovementDisplay)
				{
					PopulateLegendCellWithRectangle(cellLegendContinuous, "brushMovementDisplayColorClass_NA");
					RunLegendRatingText_ContinuousMov.Text = TryFindResource("movementDisplayRatingText_Zero_Volume") as string;
				}
			}
		}

		/// <summary>
		/// A missing style or brush resource leaves Style or Fill null, because TryFindResource
		/// returns null and the as cast keeps it null.
		/// </summary>
		private void PopulateLegendCellWithRectangle(TableCell cell, string brushResKey)
		{
			cell.Blocks.Clear();
			var rectangle = new Rectangle();
			rectangle.Style = TryFindResource("styleMovementDisplayLegendColourRectangle") as Style;
			rectangle.Fill = TryFindResource(brushResKey) as Brush;
			PopulateLegendCell(cell, rectangle);
		}

		/// <summary>
		/// The border is the element size plus 2 each way, so it holds the 1-unit padding on both
		/// sides; for example, a 12 by 8 rectangle gives a 14 by 10 border.
		/// </summary>
		private void PopulateLegendCell(TableCell cell, FrameworkElement element)
		{
			cell.Blocks.Clear();
			var border = new Border();
			border.Width = element.Width + 2;
			border.Height = element.Height + 2;
			border.Padding = new Thickness(1);
			border.Background = Brushes.Transparent;
			border.Child = element;

			// The image is shown at border size but rendered from a source twice as large, for
			// example 28 by 20 for a 14 by 10 border, so the swatch stays sharp when scaled down.
			// The preferred copy limits match the displayed size.
			var paragraph = new Paragraph(new BitmappableInlineUIContainer(GenerateLegendImage(border, new Size(border.Width, border.Height), new Size(border.Width * 2, border.Height * 2)))
			{
				BaselineAlignment = BaselineAlignment.Center,
				PreferredCopyMaxWidth = border.Width,
				PreferredCopyMaxHeight = border.Height
			});
			paragraph.TextAlignment = TextAlignment.Center;
			paragraph.Inlines.Add(new Run(""));
			cell.Blocks.Add(paragraph);
		}

		private Image GenerateLegendImage(FrameworkElement element, Size imageSize, Size imageSourceSize)
		{
			// The element must be measured and arranged before rendering, or it has no layout size
			// and renders blank; the Viewbox pins it to the element's own width and height.
			var viewbox = new Viewbox { Width = element.Width, Height = element.Height };
			viewbox.Child = element;
			viewbox.Measure(new Size(viewbox.Width, viewbox.Height));
			viewbox.Arrange(new Rect(0, 0, viewbox.Width, viewbox.Height));
			viewbox.UpdateLayout();

			return new Image
			{
				Width = imageSize.Width,
				Height = imageSize.Height,
				Stretch = Stretch.Uniform,
				Source = element.GetRenderTargetBitmap(imageSourceSize)
			};
		}

		/// <summary>
		/// Virtual so a subclass can replace the subtitle. Clearing first keeps repeated calls from
		/// stacking text. Options 1, 2 and 3 map to movements, sites and approaches; any other
		/// option adds the empty default, and a null network leaves the paragraph empty.
		/// </summary>
		protected virtual void AddTitleAndType(Paragraph paragraph)
		{
			paragraph.Inlines.Clear();
			string subtitle1 = String.Empty;
			if (Network != null)
			{
				switch (Network.MultiRoutesSummaryOption)
				{
					case 1:
						subtitle1 = TryFindResource("routedisplay_subtitle2_movements") as string;
						break;
					case 3:
						subtitle1 = TryFindResource("routedisplay_subtitle2_sites") as string;
						break;
					case 2:
						subtitle1 = TryFindResource("routedisplay_subtitle2_approaches") as string;
						break;
				}
				paragraph.Inlines.Add(subtitle1);
			}
		}
	}
}
