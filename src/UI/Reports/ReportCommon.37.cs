using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Data;
using AlroVex.SI.Data;
using TextAlignment = System.Windows.TextAlignment;

namespace AlroVex.SI.UI.Reports;

internal static partial class ReportCommon
{
	public static void InsertAssignNetworkFragment(int fragmentID, Network network, AssignScheme scheme, ref FlowDocument document, ref List<object> _objectToDisposeList, int mClass = 0, bool isUserReport = false, UserReportTemplateReportFragment? userReportTemplateReportFragment = null)
	{
	}

	public static void InsertAssignNetworkByRoutesFragment(int fragmentID, Network network, AssignScheme scheme, ref FlowDocument document, ref List<object> _objectToDisposeList, int mClass = 0, bool isUserReport = false, UserReportTemplateReportFragment? userReportTemplateReportFragment = null)
	{
	}

	public static void InsertAssignRouteFragment(int fragmentID, Route route, AssignScheme scheme, ref FlowDocument document, ref List<object> _objectToDisposeList, int mClass = 0, bool isUserReport = false, UserReportTemplateReportFragment? userReportTemplateReportFragment = null)
	{
	}

	/// <summary>
	/// Convenience overload that supplies a fresh CCG fragment list and omission flag, and discards
	/// both after the call. The user report template argument is not passed on.
	/// </summary>
	public static void InsertAssignNetworkSiteFragment(int fragmentID, NetworkSite nsite, AssignScheme scheme, ref FlowDocument document, ref List<object> _objectToDisposeList, int mClass = 0, bool isRouteSite = false, bool isUserReport = false, UserReportTemplateReportFragment? userReportTemplateReportFragment = null)
	{
		List<Tuple<NetworkCCG, int>> CCGFragments = [];
		bool ccgOmitted = false;
		InsertAssignNetworkSiteFragment(fragmentID, nsite, scheme, ref document, ref _objectToDisposeList, ref CCGFragments, ref ccgOmitted, mClass, isRouteSite, isUserReport);
	}

	public static void InsertAssignNetworkSiteFragment(int fragmentID, NetworkSite nsite, AssignScheme scheme, ref FlowDocument document, ref List<object> _objectToDisposeList,
		ref List<Tuple<NetworkCCG, int>> CCGFragments, ref bool ccgOmitted, int mClass = 0, bool isRouteSite = false, bool isUserReport = false, UserReportTemplateReportFragment? userReportTemplateReportFragment = null)
	{
	}

	public static void AddExportDisplayContextMenu(FrameworkElement control)
	{
	}

	/// <summary>
	/// Rebuilds the legend from scratch in a two-column table: a 30-wide swatch column and a
	/// 200-wide text column. A null table is ignored.
	/// </summary>
	public static void CreateSignalTimingLegend(Table tableLegend, bool displayedTimings = true, bool showSlipLane = true, bool showReduced = true, bool showPed = true)
	{
		if (tableLegend is null)
		{
			return;
		}

		// Clearing first lets the same table be refilled without rows being duplicated.
		tableLegend.Columns.Clear();
		tableLegend.RowGroups.Clear();

		double greenIntervalSegmentWidth = 30;
		double remainingTextWidth = 200;
		var col = new TableColumn();
		col.Width = new(greenIntervalSegmentWidth);
		tableLegend.Columns.Add(col);
		col = new()
		{
			Width = new(remainingTextWidth)
		};
		tableLegend.Columns.Add(col);

		var trg = new TableRowGroup();
		tableLegend.RowGroups.Add(trg);

		AddLegendRowCell(trg, SignalTimingBarSegmentType.Green, "Green Interval");
		AddLegendRowCell(trg, SignalTimingBarSegmentType.Red, "Red Interval");
		// Without displayed timings only the green and red rows are shown, and the arrow rows are
		// left out as well.
		if (!displayedTimings)
		{
			return;
		}
		AddLegendRowCell(trg, SignalTimingBarSegmentType.Yellow, "Intergreen", SignalTimingBarSegmentType.Red);
		if (showSlipLane)
		{
			AddLegendRowCell(trg, SignalTimingBarSegmentType.SlipLaneIntergreen, "Slip Lane Intergreen", SignalTimingBarSegmentType.SlipLaneRed);
		}
		if (showReduced)
		{
			AddLegendRowCell(trg, SignalTimingBarSegmentType.AveragedIntergreen, "Reduced Intergreen");
		}
		if (showPed)
		{
			AddLegendRowCell(trg, SignalTimingBarSegmentType.FlashingRed, "Ped Clearance Interval", SignalTimingBarSegmentType.FlashingRedClearance2);
		}
		AddArrowLegendRowCell(trg, "Phase Change");
		// The bold arrow marks the reference phase change, to tell it apart from an ordinary one.
		AddArrowLegendRowCell(trg, "Reference Phase Change", true);
	}

	private static void AddArrowLegendRowCell(TableRowGroup trg, string sExplanation, bool bold = false)
	{
		var row = new TableRow();
		trg.Rows.Add(row);
		var arrowCell = new TableCell { TextAlignment = TextAlignment.Center };
		row.Cells.Add(arrowCell);
		var bc = new BlockUIContainer(CreateLegendArrow(bold)) { TextAlignment = TextAlignment.Center };
		arrowCell.Blocks.Add(bc);

		var infoCell = new TableCell();
		row.Cells.Add(infoCell);
		infoCell.Blocks.Add(new Paragraph(new Run(sExplanation)));
		infoCell.Padding = new(10, 0, 0, 0);
	}

	private static Canvas CreateLegendArrow(bool bold = false)
	{
		var arrow = SignalTimingBar.CreateArrow(bold);
		arrow.HorizontalAlignment = HorizontalAlignment.Center;

		// The arrow's own transform is dropped so its measured size and the Canvas position below
		// match what is drawn.
		arrow.RenderTransform = null;

		// A Canvas child is never measured by its parent, so measure and arrange here to get
		// non-zero ActualWidth and ActualHeight.
		arrow.Measure(new(double.PositiveInfinity, double.PositiveInfinity));
		arrow.Arrange(new(0, 0, arrow.DesiredSize.Width, arrow.DesiredSize.Height));

		double w = arrow.ActualWidth;
		double h = arrow.ActualHeight;
		// Baseline runs 2 units past each side of the arrow and sits at its bottom edge; the
		// container is w + 4 wide to hold it.
		var pathFigure = new PathFigure { StartPoint = new(-2, h) };
		pathFigure.Segments.Add(new LineSegment(new(w + 2, h), true));
		PathGeometry arrowLine = new(new[] { pathFigure });
		Path line = new() { Data = arrowLine };
		line.Stroke = Brushes.Black;
		line.StrokeThickness = 1;

		Canvas arrowContainer = new() { Width = w + 4, Height = h + 1, HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center };
		arrowContainer.Children.Add(arrow);
		arrowContainer.Children.Add(line);

		// Centres the arrow in the container: with w = 10 the container is 14 wide and the arrow
		// starts at 2. The line shares that left offset, so its -2 start lands at the container's
		// left edge.
		double arrowLeft = (arrowContainer.Width - arrow.ActualWidth) / 2;
		Canvas.SetLeft(arrow, arrowLeft);
		Canvas.SetLeft(line, arrowLeft);

		return arrowContainer;
	}

	private static void AddLegendRowCell(TableRowGroup trg, SignalTimingBarSegmentType type, string sExplanation, SignalTimingBarSegmentType transitionType = SignalTimingBarSegmentType.Undefined)
	{
		var row = new TableRow();
		trg.Rows.Add(row);
		var colorCell = new TableCell();
		row.Cells.Add(colorCell);
		// Undefined means no transition colour, giving a single full-width swatch; any other value
		// splits the swatch into main and transition parts.
		switch (transitionType)
		{
			case SignalTimingBarSegmentType.Undefined:
				colorCell.Blocks.Add(new BlockUIContainer(CreateLegendSegment(type)));
				break;
			default:
				colorCell.Blocks.Add(new BlockUIContainer(CreateSplitLegendSegment(type, transitionType)));
				break;
		}
		var infoCell = new TableCell();
		row.Cells.Add(infoCell);
		infoCell.Blocks.Add(new Paragraph(new Run(sExplanation)));
		infoCell.Padding = new(10, 0, 0, 0);
	}

	public static Brush GetPhaseTimingBrush(SignalTimingBarSegmentType type)
	{
		Brush colour;
		switch (type)
		{
			// Any type without its own case, including Undefined, is shown as white.
			default:
				colour = Brushes.White;
				break;
			case SignalTimingBarSegmentType.Green:
				colour = new SolidColorBrush(Color.FromRgb(81, 255, 81));
				break;
			case SignalTimingBarSegmentType.Yellow:
				// TryFindResource returns null when the key is missing, so the segment is then
				// left unfilled rather than throwing.
				colour = (Brush)Application.Current.TryFindResource("yellowPhaseTimingBrush");
				break;
			case SignalTimingBarSegmentType.Red:
				colour = Brushes.Red;
				break;
			case SignalTimingBarSegmentType.FlashingRed:
				colour = (Brush)Application.Current.TryFindResource("flashingRedPhaseTimingBrush");
				break;
			case SignalTimingBarSegmentType.FlashingRedClearance2:
				colour = (Brush)Application.Current.TryFindResource("flashingRedClearance2PhaseTimingBrush");
				break;
			case SignalTimingBarSegmentType.SlipLaneIntergreen:
				colour = (Brush)Application.Current.TryFindResource("slipIntergreenPhaseTimingBrush");
				break;
			case SignalTimingBarSegmentType.SlipLaneRed:
				colour = new SolidColorBrush(Color.FromRgb(166, 166, 166));
				break;
			case SignalTimingBarSegmentType.AveragedIntergreen:
				colour = (Brush)Application.Current.TryFindResource("reducedIntergreenPhaseTimingBrush");
				break;
		}
		return colour;
	}

	/// <summary>
	/// The swatch has black lines on top and bottom only, so adjacent legend rows do not appear
	/// boxed.
	/// </summary>
	private static Border CreateLegendSegment(SignalTimingBarSegmentType type, double height = 8, double width = 30)
	{
		var rect = new Rectangle() { Height = height, Width = width };
		var border = new Border
		{
			Child = rect,
			BorderBrush = Brushes.Black,
			BorderThickness = new(0, 1, 0, 1),
			Margin = new(0, 1, 0, 1),
			HorizontalAlignment = HorizontalAlignment.Left,
			VerticalAlignment = VerticalAlignment.Bottom
		};
		rect.Fill = GetPhaseTimingBrush(type);
		return border;
	}

	private static StackPanel CreateSplitLegendSegment(SignalTimingBarSegmentType mainType, SignalTimingBarSegmentType transitionType, double height = 8, double width = 30)
	{
		var mainRect = new Rectangle() { Height = height, Width = width * 2 / 3 };
		// The main part takes two thirds and the transition part one third less 1, which leaves
		// room for the two 0.5 inner borders: with width 30 the parts are 20 and 9, plus 1 for
		// borders, 30 in all.
		var transitionRect = new Rectangle() { Height = height, Width = width / 3 - 1 };

		var mainBorder = new Border
		{
			Child = mainRect,
			BorderBrush = Brushes.Black,
			BorderThickness = new(0, 1, 0.5, 1),
			Margin = new(0, 1, 0, 1),
			HorizontalAlignment = HorizontalAlignment.Left,
			VerticalAlignment = VerticalAlignment.Bottom
		};
		var transitionBorder = new Border
		{
			Child = transitionRect,
			BorderBrush = Brushes.Black,
			BorderThickness = new(0.5, 1, 0, 1),
			Margin = new(0, 1, 0, 1),
			HorizontalAlignment = HorizontalAlignment.Left,
			VerticalAlignment = VerticalAlignment.Bottom
		};
		mainRect.Fill = GetPhaseTimingBrush(mainType);
		transitionRect.Fill = GetPhaseTimingBrush(transitionType);

		StackPanel sp = new() { Orientation = Orientation.Horizontal };
		sp.Children.Add(mainBorder);
		sp.Children.Add(transitionBorder);
		return sp;
	}
}
