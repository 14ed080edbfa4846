/*
 * Builds the WPF elements for one leg of a movement display: a slip-lane pedestrian arrow with its
 * ID and data label, and one arrow per vehicle movement with an optional templated or text label.
 * Both methods read Leg.Orientation and GetShowHorizontally to decide whether elements run along
 * columns or rows and which end or lane they take. Each arrow's IsSelected is bound through an
 * EqualityConverter to the SelectedItem of the nearest SiteDisplay2 ancestor. The caller supplies
 * the target grid; these methods only add children and set their grid positions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.Mapping;
using AlroVex.SI.UI.Classes;
using Xceed.Wpf.Toolkit;

namespace AlroVex.SI.UI.Controls
{
    public partial class MovementDisplayArrows : Grid
    {
        /// <summary>
        /// Places the slip arrow in cells 0 to 2 or 9 to 11 of the chosen axis, with its label in
        /// the middle cell (1 or 10), so the layout assumes a grid of at least 12 rows or columns.
        /// </summary>
        private void AddPedMov_Slip(Grid pedestrianGrid, Movement_ped slipMovement, bool isDriveOnLeft)
        {
            // Default arrow rotation
            int pedMovArrowRotation = GetPedMovArrowRotation() + (isDriveOnLeft ? -40 : 40);

            // The rotation is 40 degrees off the base pedestrian angle, with the sign set by drive
            // side: a base of 90 gives 50 when driving on the left and 130 when driving on the
            // right.
            PedestrianArrow arrow = new()
            {
                Movement = slipMovement,
                UnselectedBrush = PedestrianBrush ?? (Brush)Application.Current.MainWindow.TryFindResource("brushMovementExists"),
                SelectedBrush = SelectedBrush,
                IsRunning = true,
                IsSelected = false,
                Scale = 2.0,
                Rotation = pedMovArrowRotation
            };
            arrow.Margin = new Thickness(0);

            // grid for displaying pedestrian crossing movement IDs

            StackPanel gridMovID = new()
            {
                Orientation = System.Windows.Controls.Orientation.Horizontal,
                HorizontalAlignment = System.Windows.HorizontalAlignment.Center,
                VerticalAlignment = System.Windows.VerticalAlignment.Center
            };

            // displaying pedestrian crossing movement IDs
            TextBlock blockMovID = new()
            {
                FontSize = FontSize,
                Background = Brushes.White
            };
            // The MultiBinding pairs the SiteDisplay2 ancestor's SelectedItem with the arrow's own
            // Movement through EqualityConverter, and SetBinding then replaces the IsSelected =
            // false value set above.
            MultiBinding arrowBinding = new()
            {
                Converter = new EqualityConverter(),
            };
            // FindAncestor resolves only once the arrow sits in the visual tree under a
            // SiteDisplay2; until then this part of the binding has no source.
            arrowBinding.Bindings.Add(new Binding("SelectedItem")
            {
                RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor) { AncestorType = typeof(SiteDisplay2) }
            });
            arrowBinding.Bindings.Add(new Binding("Movement")
            {
                RelativeSource = new RelativeSource(RelativeSourceMode.Self)
            });
            arrow.SetBinding(PedestrianArrow.IsSelectedProperty, arrowBinding);

            // The text block is always put in the label panel, even when empty; the panel itself
            // is added to the grid only under the check at the end of the method.
            gridMovID.Children.Add(blockMovID);

            if (ShowMovementIDs)
            {
                // The colon runs below are added only when IDs are shown, so the label reads
                // "id:data", just "data", or just "id".
                blockMovID.Inlines.Add(new Run(slipMovement.Display_id) { Foreground = Brushes.MediumBlue });
            }

            //============================   data grid
            if (PedestrianDataTemplate != null)
            {
                if (ShowMovementIDs)
                {
                    blockMovID.Inlines.Add(new Run(":") { Foreground = Brushes.MediumBlue });
                }

                // This empty presenter stays in place when a volume bin has no slip-type entry, so
                // the template branch always adds a presenter, even if it shows nothing.
                ContentPresenter pedDataGrid = new();

                // Without a volume bin, data is looked up by the slip movement's stage number.
                // With a bin, the first slip-type volume entry supplies both stage and type, and
                // slipMovement's stage is not used.
                if (SiteVolumeBin == null)
                {
                    pedDataGrid = new ContentPresenter
                    {
                        ContentTemplate = PedestrianDataTemplate,
                        Content = GetPedestrianDataSource(slipMovement.Stage_no, enumSIPedMovTypes.PedMovTypeSL)
                    };
                }
                else
                {
                    //--------------------------- override when in volume scenario
                    var v = SiteVolumeBin.CurrentVersionVolumeMovPeds.FirstOrDefault(v => v.Type == (int)enumSIPedMovTypes.PedMovTypeSL);
                    if (v != null)
                    {
                        pedDataGrid = new ContentPresenter
                        {
                            ContentTemplate = PedestrianDataTemplate,
                            Content = GetPedestrianDataSiteVolumeBin(v.StageNo, (enumSIPedMovTypes)v.Type)
                        };
                    }
                }

                // The data presenter gets tab index 0 for left-hand drive and 4 for right-hand
                // drive.
                if (isDriveOnLeft)
                {
                    KeyboardNavigation.SetTabIndex(pedDataGrid, 0);
                }
                else
                {
                    KeyboardNavigation.SetTabIndex(pedDataGrid, 4);
                }

                gridMovID.Children.Add(pedDataGrid);
            }
            else if (!string.IsNullOrEmpty(PedestrianDataPath))
            {
                // If the lookup yields null or an empty string, no colon and no data are added,
                // and the label keeps only the ID, if shown.
                string data = "";
                if (SiteVolumeBin == null)
                {
                    data = GetPedestrianData(slipMovement.Stage_no, enumSIPedMovTypes.PedMovTypeSL);
                }
                else
                {
                    //--------------------------- override when in volume scenario
                    var v = SiteVolumeBin.CurrentVersionVolumeMovPeds.FirstOrDefault(v => v.Type == (int)enumSIPedMovTypes.PedMovTypeSL);
                    if (v != null)
                    {
                        data = GetPedestrianDataSiteVolumeBin(v.StageNo, (enumSIPedMovTypes)v.Type);
                    }
                }

                if (!string.IsNullOrEmpty(data))
                {
                    if (ShowMovementIDs)
                    {
                        blockMovID.Inlines.Add(new Run(":") { Foreground = Brushes.MediumBlue });
                    }
                    blockMovID.Inlines.Add(new Run(data));
                }
            }

            //======================   position arrow and pedestrian movement ID
            bool showHorizontally = GetShowHorizontally();
            // Orientations not listed in the switch keep placeFirst true. For example, a North leg
            // with right-hand drive gives false, so the arrow spans 9 to 11 and the label goes in
            // 10. A South leg with right-hand drive gives true, so the arrow spans 0 to 2 and the
            // label goes in 1.
            bool placeFirst = true;

            switch (Leg.Orientation)
            {
                case enumSILegOrientations.North:
                case enumSILegOrientations.LegOrientationNorthNorthWest:
                case enumSILegOrientations.West:
                case enumSILegOrientations.LegOrientationWestOblique:
                    placeFirst = isDriveOnLeft;
                    break;

                case enumSILegOrientations.East:
                case enumSILegOrientations.LegOrientationEastOblique:
                case enumSILegOrientations.South:
                case enumSILegOrientations.LegOrientationSouthSouthEast:
                    placeFirst = !isDriveOnLeft;
                    break;
            }

            if (showHorizontally)
            {
                if (placeFirst)
                {
                    SetColumn(arrow, 0);
                    SetColumnSpan(arrow, 3);

                    SetColumn(gridMovID, 1);
                }
                else
                {
                    SetColumn(arrow, 9);
                    SetColumnSpan(arrow, 3);

                    SetColumn(gridMovID, 10);
                }
            }
            else
            {
                if (placeFirst)
                {
                    SetRow(arrow, 0);
                    SetRowSpan(arrow, 3);

                    SetRow(gridMovID, 1);
                }
                else
                {
                    SetRow(arrow, 9);
                    SetRowSpan(arrow, 3);

                    SetRow(gridMovID, 10);
                }
            }

            // The arrow joins the grid only when a pedestrian brush or brush path is set; its
            // brush then comes from GetPedestrianBrush, replacing the one assigned at creation.
            if (PedestrianBrush != null || PedestrianBrushPath != null)
            {
                //============================    setup brush
                arrow.UnselectedBrush = GetPedestrianBrush(arrow.Movement.Stage_no, enumSIPedMovTypes.PedMovTypeSL);
                //============================    add arrow
                pedestrianGrid.Children.Add(arrow);
            }

            //============================   add to canvas
            if (PedestrianDataTemplate != null || blockMovID.Inlines.Any())
            {
                // The label panel is added when a data template exists or when the text block
                // holds at least one run.
                pedestrianGrid.Children.Add(gridMovID);
            }
        }

        /// <summary>
        /// Lays out one arrow per movement in enumeration order. The movement's position becomes
        /// its column when horizontal and its row when vertical, and its label sits beside it in
        /// the other lane.
        /// </summary>
        private void AddVehMovs(Grid vehicleGrid, IEnumerable<Movement_vehicle_od> movements, bool isDriveOnLeft)
        {
            int index = 0;

            Movement_vehicle_od mvt;

            bool canShow = GetShowHorizontally();

            int arrowLane = 0;
            int childLane = 1;

            enumSILegOrientations legOrientation = Leg.Orientation;

            // These four orientations swap the lanes. For a West leg shown horizontally, arrows go
            // in row 1 and labels in row 0; for a North leg, arrows go in row 0 and labels in row
            // 1.
            if (legOrientation == enumSILegOrientations.LegOrientationEastOblique ||
                legOrientation == enumSILegOrientations.South ||
                legOrientation == enumSILegOrientations.LegOrientationSouthSouthEast ||
                legOrientation == enumSILegOrientations.West)
            {
                childLane = 0;
                arrowLane = 1;
            }
            else
            {
                arrowLane = 0;
                childLane = 1;
            }

            while (true)
            {
                // Count and ElementAt run on every pass, so the loop relies on the sequence
                // yielding the same items each time it is enumerated.
                if (index >= movements.Count())
                {
                    break;
                }
                mvt = movements.ElementAt(index);

                //============ Add arrows
                Arrow arrow = new()
                {
                    DriveOnLeft = isDriveOnLeft,
                    Margin = new Thickness(4),
                    Scale = 2.0,
                    Orientation = mvt.Origin,
                    LocalDestination = mvt.LocalDestination,
                    UnselectedBrush = Brush ?? (Brush)Application.Current.MainWindow.TryFindResource("brushMovementExists"),
                    SelectedBrush = SelectedBrush,
                    IsSelected = false,
                    IsSelectable = false,
                    Focusable = false,
                    DataContext = mvt,
                };

                MultiBinding arrowBinding = new()
                {
                    Converter = new EqualityConverter(),
                };
                arrowBinding.Bindings.Add(new Binding("SelectedItem")
                {
                    RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor)
                    {
                        AncestorType = typeof(SiteDisplay2)
                    }
                });
                // A Binding with no path takes the arrow's DataContext, which is mvt, so the arrow
                // is matched against the selected item by its movement.
                arrowBinding.Bindings.Add(new Binding());
                arrow.SetBinding(Arrow.IsSelectedProperty, arrowBinding);

                //map movement to Arrow defined by the brush mapping
                if (BrushPath != null)
                {
                    // When a brush mapping path is set, the brush is picked by the movement's
                    // origin and destination cast to ints, overriding the default brush.
                    arrow.UnselectedBrush = GetBrush((int)mvt.Origin, (int)mvt.Destination);
                }

                //--------------------
                if (canShow)
                {
                    // On horizontal axis
                    Grid.SetRow(arrow, arrowLane);
                    Grid.SetColumn(arrow, index);
                }
                else
                {
                    // On vertical axis
                    Grid.SetRow(arrow, index);
                    Grid.SetColumn(arrow, arrowLane);
                }

                vehicleGrid.Children.Add(arrow);

                UIElement child = null;
                // A data template takes precedence over text; when text is shown, it is always
                // ODMovName, whichever of the two flags is set.
                if (DataTemplate is not null)
                {
                    var o = new ContentPresenter
                    {
                        ContentTemplate = DataTemplate,
                        Content = mvt
                    };
                    child = o;
                }
                // Determines if od text should be shown
                else if (ShowMovementIDs || ShowMovementODNames)
                {
                    TextBlock rundisplay = new()
                    {
                        FontSize = FontSize,
                        Foreground = Brushes.MediumBlue,
                        Padding = new Thickness(4),
                        Text = mvt.ODMovName,
                        HorizontalAlignment = System.Windows.HorizontalAlignment.Center,
                        VerticalAlignment = System.Windows.VerticalAlignment.Center
                    };
                    child = rundisplay;
                }

                // With no template and neither flag set, the arrow is added without a label.
                if (child != null)
                {
                    if (canShow)
                    {
                        Grid.SetRow(child, childLane);
                        Grid.SetColumn(child, index);
                    }
                    else
                    {
                        Grid.SetRow(child, index);
                        Grid.SetColumn(child, childLane);
                    }

                    vehicleGrid.Children.Add(child);
                }

                // The index advances after the arrow and its label are placed, so each movement
                // gets its own row or column.
                index++;
            }
        }
    }
}
