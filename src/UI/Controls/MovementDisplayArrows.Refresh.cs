/*
 * Rebuilds the arrow display from scratch on each call, drawing from one of two data sources. It
 * uses a leg's traffic-count movements, or a binned site-volume leg when there is no leg or when
 * all pedestrians are requested for the volume bin. In both paths the control becomes a two-cell
 * grid, side by side for West and East legs and stacked otherwise. One cell holds a nested
 * pedestrian grid and, for traffic counts only, the other holds a vehicle grid. The arrows
 * themselves are added by the AddPedMov and AddVehMovs helpers, which receive the nested grid and,
 * for most of them, the drive-on-left flag. Early returns can leave the control empty or only
 * partly filled.
 */
namespace AlroVex.SI.UI.Controls;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

public partial class MovementDisplayArrows : Grid
{
    /// <summary>
    /// Each call discards the previous layout, so calling it again yields a fresh grid rather than
    /// duplicate arrows. The branch is chosen by Leg and ShowAllPedestriansForVolumeBin, so a
    /// non-null Leg is ignored whenever ShowAllPedestriansForVolumeBin is true.
    /// </summary>
    public void Refresh()
    {
        // Children and definitions are cleared together. Clearing only the children would leave
        // stale rows and columns, and the new ones would be appended after them, shifting every
        // index set below with Grid.SetRow and Grid.SetColumn.
        Children.Clear();
        RowDefinitions.Clear();
        ColumnDefinitions.Clear();

        if (Leg != null && !ShowAllPedestriansForVolumeBin)
        {
            #region Traffic Count

            // Held as an IEnumerable so the orientation step below can swap in a reversed
            // sequence. The same sequence is later counted to size the vehicle grid and is then
            // passed to AddVehMovs, so both see the same order and length.
            IEnumerable<Movement_vehicle_od> movements = Leg.SortedExistingMovVehODs;

            // With no vehicle movements, the control is worth drawing only if pedestrians will be
            // shown and the leg has some. Otherwise it returns here, already cleared and with no
            // rows or columns.
            if (!movements.Any())
            {
                // A null ShowPedestrians defers to the user's volume display option; an explicit
                // true or false overrides that option.
                bool pedsWithoutVehicles = ShowPedestrians ??
                                           UserSettingsManager.Options_VolumeDisplay.IsPedIncludedForVolDisplays;
                if (!pedsWithoutVehicles || !Leg.HasPedMov)
                {
                    return;
                }
            }

            // Orientations whose enum value lies from East through SouthWest draw their movements
            // in reverse order. The first sorted movement then lands in the last row or column of
            // the vehicle grid.
            if (Leg.Orientation >= enumSILegOrientations.East && Leg.Orientation <= enumSILegOrientations.SouthWest)
            {
                movements = movements.Reverse();
            }

            // This flag is passed to the stage, slip and vehicle helpers; the full crossing helper
            // does not take it.
            bool driveLeft = Leg.Site.Driveonleft;

            // Only West and East are laid out side by side. Every other orientation takes the
            // stacked branch below.
            if (Leg.Orientation == enumSILegOrientations.West || Leg.Orientation == enumSILegOrientations.East)
            {
                #region Horizontal orientation

                ColumnDefinitions.Add(new ColumnDefinition());
                ColumnDefinitions.Add(new ColumnDefinition());
                RowDefinitions.Add(new RowDefinition());

                // East puts pedestrians in the left column and vehicles in the right; West mirrors
                // this.
                int pedestrianColumn, vehicleColumn;
                if (Leg.Orientation == enumSILegOrientations.East)
                {
                    pedestrianColumn = 0;
                    vehicleColumn = 1;
                }
                else
                {
                    vehicleColumn = 0;
                    pedestrianColumn = 1;
                }

                #region Construct peds

                bool pedsVisible = ShowPedestrians ??
                                   UserSettingsManager.Options_VolumeDisplay.IsPedIncludedForVolDisplays;
                // Pedestrians are drawn only when they are both visible and present on the leg.
                // Otherwise their column stays defined but empty, so the vehicle grid keeps its
                // half of the width.
                if (pedsVisible && Leg.HasPedMov)
                {
                    Grid pedestrianGrid = new()
                    {
                        Name = "pedestrianGrid",
                        VerticalAlignment = VerticalAlignment.Center,
                        HorizontalAlignment = HorizontalAlignment.Center
                    };
                    // Twelve rows. The fixed middle rows add up to 10+108+10+10+108+10 = 256
                    // pixels, and there is an Auto row near each end between zero-height rows. The
                    // single Auto column added below makes the grid as wide as its widest child.
                    pedestrianGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(0) });
                    pedestrianGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
                    pedestrianGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(0) });
                    pedestrianGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(10) });
                    pedestrianGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(108) });
                    pedestrianGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(10) });
                    pedestrianGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(10) });
                    pedestrianGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(108) });
                    pedestrianGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(10) });
                    pedestrianGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(0) });
                    pedestrianGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
                    pedestrianGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(0) });

                    pedestrianGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Auto });

                    // Row 0 is the only row of the outer grid in this orientation.
                    Grid.SetColumn(pedestrianGrid, pedestrianColumn);
                    Grid.SetRow(pedestrianGrid, 0);
                    Children.Add(pedestrianGrid);

                    // PedMainCrossingType is stored as a number and cast here. Values other than
                    // Full and Stage add no main crossing, but the slip crossing below can still
                    // be added.
                    enumSIPedMovMainCrossingTypes pedMainCrossingType = (enumSIPedMovMainCrossingTypes)Leg.PedMainCrossingType;
                    switch (pedMainCrossingType)
                    {
                        case enumSIPedMovMainCrossingTypes.Full:
                            // The full crossing is passed as read, with no null, Exists or
                            // IsPossible check at this point.
                            Movement_ped? fullCrossing = Leg.MovementPedFullCrossing;
                            AddPedMov_Full(pedestrianGrid, fullCrossing);
                            break;
                        case enumSIPedMovMainCrossingTypes.Stage:
                            Movement_ped? pedMovementStage1 = Leg.MovementPedStage1;
                            // Each stage is tested on its own. A leg where only stage 2 exists and
                            // is possible therefore shows that stage alone.
                            if (pedMovementStage1 != null && pedMovementStage1.Exists && pedMovementStage1.IsPossible)
                            {
                                AddPedMov_Stage(pedestrianGrid, pedMovementStage1, driveLeft);
                            }

                            Movement_ped? pedMovementStage2 = Leg.MovementPedStage2;
                            if (pedMovementStage2 != null && pedMovementStage2.Exists && pedMovementStage2.IsPossible)
                            {
                                AddPedMov_Stage(pedestrianGrid, pedMovementStage2, driveLeft);
                            }

                            break;
                    }

                    Movement_ped? slipLane_Existing = Leg.MovementPedSlipLane_Existing;
                    // A slip crossing is drawn when a signalised slip crossing exists, or when an
                    // existing slip lane crossing is present and the display shows Input data. In
                    // the first case slipLane_Existing can still be null when it is passed on.
                    if (Leg.MovementPedSlipLaneSignalCrossing_Existing != null ||
                        (slipLane_Existing != null && DataSourceType == enumSIMovementDisplayDataSource.Input))
                    {
                        AddPedMov_Slip(pedestrianGrid, slipLane_Existing, driveLeft);
                    }
                }

                #endregion

                #region Construct vehicles

                // With vehicles hidden, the method stops after the pedestrians. The vehicle column
                // stays defined but empty, which keeps the pedestrian grid on its own side.
                if (!ShowVehicles)
                {
                    return;
                }

                Grid vehicleGrid = new()
                {
                    Name = "vehicleGrid"
                };

                // The grid gets one star-sized row per movement and two columns. For example,
                // three movements give a 3 by 2 grid whose rows share the height equally.
                for (int rowNo = 0; rowNo < movements.Count(); rowNo++)
                {
                    vehicleGrid.RowDefinitions.Add(new RowDefinition());
                }

                vehicleGrid.ColumnDefinitions.Add(new ColumnDefinition());
                vehicleGrid.ColumnDefinitions.Add(new ColumnDefinition());

                Grid.SetColumn(vehicleGrid, vehicleColumn);
                Grid.SetRow(vehicleGrid, 0);
                Children.Add(vehicleGrid);

                // Called after the grid has joined Children, with the possibly reversed sequence,
                // so its row order matches the rows just created.
                AddVehMovs(vehicleGrid, movements, driveLeft);

                #endregion

                #endregion
            }
            else
            {
                #region Vertical orientation

                // Stacked layout: two equal rows in a single column.
                RowDefinitions.Add(new RowDefinition());
                RowDefinitions.Add(new RowDefinition());
                ColumnDefinitions.Add(new ColumnDefinition());

                int pedestrianRow, vehicleRow;
                // Orientations from SouthEast through SouthWest put vehicles on top and
                // pedestrians below; every other non-horizontal orientation puts pedestrians on
                // top.
                if (Leg.Orientation >= enumSILegOrientations.SouthEast && Leg.Orientation <= enumSILegOrientations.SouthWest)
                {
                    vehicleRow = 0;
                    pedestrianRow = 1;
                }
                else
                {
                    pedestrianRow = 0;
                    vehicleRow = 1;
                }

                #region Construct peds

                bool pedsVisible = ShowPedestrians ??
                                   UserSettingsManager.Options_VolumeDisplay.IsPedIncludedForVolDisplays;
                if (pedsVisible && Leg.HasPedMov)
                {
                    Grid pedestrianGrid = new()
                    {
                        Name = "pedestrianGrid",
                        VerticalAlignment = VerticalAlignment.Center,
                        HorizontalAlignment = HorizontalAlignment.Center
                    };
                    // This is the horizontal row pattern turned into columns: 256 fixed pixels
                    // across, an Auto column near each end and one Auto row. Keep the two patterns
                    // in step if either changes.
                    pedestrianGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(0) });
                    pedestrianGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Auto });
                    pedestrianGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(0) });
                    pedestrianGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(10) });
                    pedestrianGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(108) });
                    pedestrianGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(10) });
                    pedestrianGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(10) });
                    pedestrianGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(108) });
                    pedestrianGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(10) });
                    pedestrianGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(0) });
                    pedestrianGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Auto });
                    pedestrianGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(0) });

                    pedestrianGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });

                    Grid.SetRow(pedestrianGrid, pedestrianRow);
                    Grid.SetColumn(pedestrianGrid, 0);
                    Children.Add(pedestrianGrid);

                    // The crossing selection matches the horizontal branch exactly, including the
                    // separate stage checks and the slip condition.
                    enumSIPedMovMainCrossingTypes pedMainCrossingType = (enumSIPedMovMainCrossingTypes)Leg.PedMainCrossingType;
                    switch (pedMainCrossingType)
                    {
                        case enumSIPedMovMainCrossingTypes.Full:
                            Movement_ped? fullCrossing = Leg.MovementPedFullCrossing;
                            AddPedMov_Full(pedestrianGrid, fullCrossing);
                            break;
                        case enumSIPedMovMainCrossingTypes.Stage:
                            Movement_ped? pedMovementStage1 = Leg.MovementPedStage1;
                            if (pedMovementStage1 != null && pedMovementStage1.Exists && pedMovementStage1.IsPossible)
                            {
                                AddPedMov_Stage(pedestrianGrid, pedMovementStage1, driveLeft);
                            }

                            Movement_ped? pedMovementStage2 = Leg.MovementPedStage2;
                            if (pedMovementStage2 != null && pedMovementStage2.Exists && pedMovementStage2.IsPossible)
                            {
                                AddPedMov_Stage(pedestrianGrid, pedMovementStage2, driveLeft);
                            }

                            break;
                    }

                    Movement_ped? slipLane_Existing = Leg.MovementPedSlipLane_Existing;
                    if (Leg.MovementPedSlipLaneSignalCrossing_Existing != null ||
                        (slipLane_Existing != null && DataSourceType == enumSIMovementDisplayDataSource.Input))
                    {
                        AddPedMov_Slip(pedestrianGrid, slipLane_Existing, driveLeft);
                    }
                }

                #endregion

                #region Construct vehicles

                // As in the horizontal branch, hiding vehicles leaves the vehicle row empty after
                // the pedestrians are drawn.
                if (!ShowVehicles)
                {
                    return;
                }

                Grid vehicleGrid = new()
                {
                    Name = "vehicleGrid"
                };

                // The grid gets one column per movement and two rows. For example, four movements
                // give a 2 by 4 grid with equal column widths.
                for (int colNoVeh = 0; colNoVeh < movements.Count(); colNoVeh++)
                {
                    vehicleGrid.ColumnDefinitions.Add(new ColumnDefinition());
                }

                vehicleGrid.RowDefinitions.Add(new RowDefinition());
                vehicleGrid.RowDefinitions.Add(new RowDefinition());

                Grid.SetRow(vehicleGrid, vehicleRow);
                Grid.SetColumn(vehicleGrid, 0);
                Children.Add(vehicleGrid);

                AddVehMovs(vehicleGrid, movements, driveLeft);

                #endregion

                #endregion
            }

            #endregion
        }
        else
        {
            #region Volume Binned

            // This branch is reached when Leg is null or when all pedestrians are requested for
            // the volume bin. Without a site volume leg, the control stays empty.
            if (SiteVolumeLeg == null)
            {
                return;
            }

            // Here the drive side comes from the volume bin rather than from a site.
            bool driveLeft = SiteVolumeLeg.VolumeBin.DriveOnLeft;

            // No vehicle grid is built anywhere in this branch; only pedestrian arrows are drawn.
            if (SiteVolumeLeg.Orientation == enumSILegOrientations.West || SiteVolumeLeg.Orientation == enumSILegOrientations.East)
            {
                #region Horizontal orientation

                ColumnDefinitions.Add(new ColumnDefinition());
                ColumnDefinitions.Add(new ColumnDefinition());
                RowDefinitions.Add(new RowDefinition());

                // The side rule matches the traffic-count path: East puts pedestrians in column 0,
                // and West puts them in column 1.
                int pedestrianColumn = SiteVolumeLeg.Orientation == enumSILegOrientations.East ? 0 : 1;

                // When this branch was reached only because Leg was null, the two empty columns
                // remain and nothing is drawn.
                if (!ShowAllPedestriansForVolumeBin)
                {
                    return;
                }

                Grid pedestrianGrid = new()
                {
                    Name = "pedestrianGrid",
                    VerticalAlignment = VerticalAlignment.Center,
                    HorizontalAlignment = HorizontalAlignment.Center
                };
                pedestrianGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(0) });
                pedestrianGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
                pedestrianGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(0) });
                pedestrianGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(10) });
                pedestrianGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(108) });
                pedestrianGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(10) });
                pedestrianGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(10) });
                pedestrianGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(108) });
                pedestrianGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(10) });
                pedestrianGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(0) });
                pedestrianGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
                pedestrianGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(0) });

                pedestrianGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Auto });
                // A second Auto column is added only for legs that are not the overall crossing
                // leg. That is also the only case in which stage crossings are drawn below.
                if (!SiteVolumeLeg.IsForOverallCrossingLeg)
                {
                    pedestrianGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Auto });
                }

                Grid.SetColumn(pedestrianGrid, pedestrianColumn);
                Grid.SetRow(pedestrianGrid, 0);
                Children.Add(pedestrianGrid);

                // Iterates SortedPossibleExistingVolPeds and dispatches on the numeric Type. Types
                // that match no case are skipped.
                foreach (SiteVolumeMovPed movPedVol in SiteVolumeLeg.SortedPossibleExistingVolPeds)
                {
                    enumSIPedMovTypes type = (enumSIPedMovTypes)movPedVol.Type;
                    switch (type)
                    {
                        case enumSIPedMovTypes.CrossingFull:
                            // The volume entry is passed along with the overall-crossing flag.
                            AddPedMovSiteVolumeBin_Full(pedestrianGrid, movPedVol, SiteVolumeLeg.IsForOverallCrossingLeg);
                            break;
                        case enumSIPedMovTypes.SlipLaneCrossingSignalised:
                            // The slip helper receives the first entry in SortedPossibleVolPeds
                            // whose Type is 2, not the loop item. Every slip-type item in the loop
                            // therefore passes that same entry, or the default value when none
                            // matches.
                            AddPedMovSiteVolumeBin_Slip(pedestrianGrid,
                                SiteVolumeLeg.SortedPossibleVolPeds.FirstOrDefault(v => v.Type == 2), driveLeft);
                            break;
                        case enumSIPedMovTypes.CrossingStage:
                            // On the overall crossing leg, stage crossings are skipped, in step
                            // with the single-column pedestrian grid built above.
                            if (!SiteVolumeLeg.IsForOverallCrossingLeg)
                            {
                                AddPedMovSiteVolumeBin_Stage(pedestrianGrid, movPedVol, driveLeft);
                            }

                            break;
                    }
                }

                #endregion
            }
            else
            {
                #region Vertical orientation

                // Stacked layout: two equal rows in one column, with no vehicle row filled.
                RowDefinitions.Add(new RowDefinition());
                RowDefinitions.Add(new RowDefinition());
                ColumnDefinitions.Add(new ColumnDefinition());

                // Pedestrians take row 1 for SouthEast through SouthWest and row 0 otherwise. This
                // is the same side rule as the traffic-count vertical branch.
                int pedestrianRow =
                    SiteVolumeLeg.Orientation >= enumSILegOrientations.SouthEast &&
                    SiteVolumeLeg.Orientation <= enumSILegOrientations.SouthWest
                        ? 1
                        : 0;

                // As in the horizontal case, the rows stay defined but empty when pedestrians are
                // not requested.
                if (!ShowAllPedestriansForVolumeBin)
                {
                    return;
                }

                Grid pedestrianGrid = new()
                {
                    Name = "pedestrianGrid",
                    VerticalAlignment = VerticalAlignment.Center,
                    HorizontalAlignment = HorizontalAlignment.Center
                };
                // The column pattern matches the other vertical pedestrian grids, but the rows
                // below have fixed heights instead of Auto.
                pedestrianGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(0) });
                pedestrianGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Auto });
                pedestrianGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(0) });
                pedestrianGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(10) });
                pedestrianGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(108) });
                pedestrianGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(10) });
                pedestrianGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(10) });
                pedestrianGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(108) });
                pedestrianGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(10) });
                pedestrianGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(0) });
                pedestrianGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Auto });
                pedestrianGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(0) });

                // One fixed 80-pixel row, plus a second one for legs that are not the overall
                // crossing leg. A split leg's grid is therefore 160 pixels tall, and an overall
                // leg's grid is 80.
                pedestrianGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(80) });
                if (!SiteVolumeLeg.IsForOverallCrossingLeg)
                {
                    pedestrianGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(80) });
                }

                Grid.SetRow(pedestrianGrid, pedestrianRow);
                Grid.SetColumn(pedestrianGrid, 0);
                Children.Add(pedestrianGrid);

                // This loop iterates SortedPossibleVolPeds, and it dispatches on Type with the
                // same three cases as the horizontal branch.
                foreach (SiteVolumeMovPed movPedVol in SiteVolumeLeg.SortedPossibleVolPeds)
                {
                    enumSIPedMovTypes type = (enumSIPedMovTypes)movPedVol.Type;
                    switch (type)
                    {
                        case enumSIPedMovTypes.CrossingFull:
                            AddPedMovSiteVolumeBin_Full(pedestrianGrid, movPedVol, SiteVolumeLeg.IsForOverallCrossingLeg);
                            break;
                        case enumSIPedMovTypes.SlipLaneCrossingSignalised:
                            // As above, the slip case passes the first Type 2 entry found in
                            // SortedPossibleVolPeds instead of the current item.
                            AddPedMovSiteVolumeBin_Slip(pedestrianGrid,
                                SiteVolumeLeg.SortedPossibleVolPeds.FirstOrDefault(v => v.Type == 2), driveLeft);
                            break;
                        case enumSIPedMovTypes.CrossingStage:
                            if (!SiteVolumeLeg.IsForOverallCrossingLeg)
                            {
                                AddPedMovSiteVolumeBin_Stage(pedestrianGrid, movPedVol, driveLeft);
                            }

                            break;
                    }
                }

                #endregion
            }

            #endregion
        }
    }
}
