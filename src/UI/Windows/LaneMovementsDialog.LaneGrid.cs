/*
 * Rebuilds the dialog's flow-proportion and lane-blockage tables for the lane picked in the
 * selector. On each selection change, both grids are emptied of children, columns and rows, then
 * filled again. The top row shows the approach's possible movements, the left column shows exit
 * lanes, and each remaining cell links one movement to one exit lane. A lane without an approach,
 * or an approach with no movements, gets a note instead of a table. Cell contents come from data
 * templates looked up as resources.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Windows;

public partial class LaneMovementsDialog : MasterSiteBasedDialog
{
	private void selectorLane_SelectionChanged(object sender, SelectionChangedEventArgs e)
	{
		RefreshGrid(gridFlowProportion);
		RefreshGrid(gridLaneBlockage);
		RefreshLaneMovementsForHighlight();
	}

	private void RefreshGrid(Grid grid)
	{
		CleanGrid(grid);
		PopulateGrid(grid);
	}

	private void CleanGrid(Grid grid)
	{
		// The key handler is detached from each old child before Clear, so discarded cells do not
		// stay wired to this dialog.
		foreach (UIElement child in grid.Children)
		{
			child.KeyDown -= tableCell_KeyDown;
		}
		grid.Children.Clear();
		grid.ColumnDefinitions.Clear();
		grid.RowDefinitions.Clear();
	}

	private void PopulateGrid(Grid grid)
	{
		// A missing site, selection or lane leaves the grid empty, because CleanGrid has already
		// run.
		if (Site == null)
		{
			return;
		}
		Leg_item leg_item = selectorLane.SelectedItem as Leg_item;
		if (leg_item == null)
		{
			return;
		}
		Lane lane = leg_item.Lane;
		if (lane == null)
		{
			return;
		}
		// A lane with no approach is treated as an exit lane and gets a note rather than a table.
		Lane_approach approach = lane.LaneApproach;
		if (approach == null)
		{
			TextBlock textBlock = new TextBlock();
			if (grid == gridFlowProportion)
			{
				textBlock.Text = "Flow Proportions data are not specified for Exit Lanes.";
			}
			else if (grid == gridLaneBlockage)
			{
				textBlock.Text = "Lane Blockage data are not specified for Exit Lanes.";
			}
			textBlock.Style = TryFindResource("styleSITextBlockNote") as Style;
			textBlock.TextWrapping = TextWrapping.Wrap;
			grid.Children.Add(textBlock);
			return;
		}
		IEnumerable<Lane_approach_movement> enumerable = null;
		if (grid == gridFlowProportion)
		{
			// The flow grid uses the movements for the current movement class unless that class is
			// All; the blockage grid always uses the movements for all classes.
			enumerable = ((Site.CurrentMC != Movement_class.All) ? approach.SortedPossibleLaneApproachMovements_CurrentMC : approach.SortedPossibleLaneApproachMovements_AllMC);
		}
		else if (grid == gridLaneBlockage)
		{
			enumerable = approach.SortedPossibleLaneApproachMovements_AllMC;
		}
		if (enumerable == null || !enumerable.Any())
		{
			TextBlock textBlock2 = new TextBlock();
			if (grid == gridFlowProportion)
			{
				textBlock2.Text = "The selected Approach Lane does not have any movements for the selected Movement Class.";
			}
			else if (grid == gridLaneBlockage)
			{
				textBlock2.Text = "The selected Approach Lane does not have any vehicle movements.";
			}
			textBlock2.Style = TryFindResource("styleSITextBlockNote") as Style;
			textBlock2.TextWrapping = TextWrapping.Wrap;
			grid.Children.Add(textBlock2);
			return;
		}
		// The first column, 150 wide, holds the exit-lane labels, and each movement adds a 60-wide
		// column; the header row is 80 tall.
		grid.ColumnDefinitions.Add(new ColumnDefinition
		{
			Width = new GridLength(150.0)
		});
		for (int i = 0; i < enumerable.Count(); i++)
		{
			grid.ColumnDefinitions.Add(new ColumnDefinition
			{
				Width = new GridLength(60.0)
			});
		}
		grid.RowDefinitions.Add(new RowDefinition
		{
			Height = new GridLength(80.0)
		});
		// The row count is the largest exit-lane count among the destination legs; legs with 2 and
		// 3 exit lanes give 3 data rows, and num2 = 4 bounds rows 1 to 3.
		int num = 0;
		foreach (Lane_approach_movement item in enumerable)
		{
			int numExitLanes = item.DestinationLeg.NumExitLanes;
			if (numExitLanes > num)
			{
				num = numExitLanes;
			}
		}
		int num2 = num + 1;
		GridLength rowHeight = (GridLength)TryFindResource("gridLengthDialogTableRowHeight");
		for (int j = 0; j < num; j++)
		{
			grid.RowDefinitions.Add(new RowDefinition
			{
				Height = rowHeight
			});
		}
		grid.Children.Add(CreateCell(approach, TryFindResource("datatemplateFirstHeaderCell") as DataTemplate, 0, 0));
		DataTemplate cellContentTemplate = TryFindResource("datatemplateLaneApprMovCell") as DataTemplate;
		int num3 = 1;
		foreach (Lane_approach_movement item2 in enumerable)
		{
			grid.Children.Add(CreateCell(item2, cellContentTemplate, num3++, 0));
		}
		DataTemplate cellContentTemplate2 = TryFindResource("datatemplateExitLaneCell") as DataTemplate;
		for (int k = 1; k < num2; k++)
		{
			grid.Children.Add(CreateCell(string.Format("Exit Lane {0}", k), cellContentTemplate2, 0, k));
		}
		DataTemplate dataTemplate = TryFindResource("datatemplateBlockedDataCell") as DataTemplate;
		DataTemplate dataTemplate2 = TryFindResource("datatemplateFlowProportionCell") as DataTemplate;
		DataTemplate dataTemplate3 = TryFindResource("datatemplateLaneBlockageCell") as DataTemplate;
		Movement_class currentMC = Site.CurrentMC;
		for (int row = 1; row < num2; row++)
		{
			int column = 0;
			foreach (Lane_approach_movement item3 in enumerable)
			{
				column++;
				Leg destinationLeg = item3.DestinationLeg;
				// The exit lane is matched by its LaneNumber equal to the row. A leg with fewer
				// lanes, such as row 3 on a 2-lane leg, yields no movement, and that cell uses the
				// blocked template.
				Lane destLane = destinationLeg?.ExitLanes.FirstOrDefault((Lane exitLane) => exitLane.LaneNumber == row);
				Lane_movement lane_movement = ((destLane != null) ? lane.Lane_movements_as_SourceLane.FirstOrDefault((Lane_movement lm) => lm.DestinationLane == destLane) : null);
				if (grid == gridFlowProportion)
				{
					// With All selected, the cell binds the lane movement itself; otherwise it
					// binds that movement's record for the current class, which may be absent.
					if (currentMC == Movement_class.All)
					{
						grid.Children.Add(CreateCell(lane_movement, (lane_movement == null) ? dataTemplate : dataTemplate2, column, row));
					}
					else
					{
						Lane_movement_mc lane_movement_mc = ((lane_movement != null) ? lane_movement.CurrentVersionLaneMovementMCs.FirstOrDefault((Lane_movement_mc mc) => mc.Movement_class_mode == currentMC) : null);
						grid.Children.Add(CreateCell(lane_movement_mc, (lane_movement_mc == null) ? dataTemplate : dataTemplate2, column, row));
					}
				}
				else if (grid == gridLaneBlockage)
				{
					grid.Children.Add(CreateCell(lane_movement, (lane_movement == null) ? dataTemplate : dataTemplate3, column, row));
				}
			}
		}
	}
}
