/*
 * Builds a pedestrian slip-lane crossing for a site-volume-bin leg and places it in the grid
 * passed in. It creates an arrow and a label panel. The arrow's selection comes from a binding
 * that compares the enclosing SiteDisplay2's SelectedItem with the arrow's own movement. The label
 * holds either a templated data object or a text line built from the slip lane's display id. Leg
 * orientation and drive side pick the near or far end of the grid, and each element is added only
 * when it has something to show.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.Resources;
using AlroVex.SI.Data;
using System.Windows.Input;
using System.Windows.Data;
using AlroVex.SI.Mapping;
using Xceed.Wpf.Toolkit.Primitives;
using System.Windows.Documents;

namespace AlroVex.SI.UI.Controls
{
    public partial class MovementDisplayArrows : Grid
    {
        private void AddPedMovSiteVolumeBin_Slip(Grid pedestrianGrid, SiteVolumeMovPed slipMovement, bool isDriveOnLeft)
        {
            int rotation = default;
            PedestrianArrow pedestrianArrow = default;
            StackPanel pedestrianDataAndValueStackPanel = default;
            TextBlock pedestrianMovementData = default;
            bool showHorizontally; bool isCenter; ContentPresenter pedestrianData = default; string pedestrianDataSource = default;
            enumSILegOrientations legOrientation = default;

            // Offsets the shared bin rotation by 40 degrees, toward the drive side; for example, a
            // base of 90 gives 50 for left-hand drive and 130 for right-hand drive.
            rotation = GetPedMovSiteVolumeBinArrowRotation() + (isDriveOnLeft ? -40 : 40);

            pedestrianArrow = new PedestrianArrow
            {
                MovementPedSiteVolumeBin = slipMovement,
                UnselectedBrush = PedestrianBrush ?? (Brush)Application.Current.MainWindow.TryFindResource("brushMovementExists"),
                SelectedBrush = this.SelectedBrush,
                IsRunning = true,
                IsSelected = false,
                Scale = 2.0,
                Rotation = rotation
            };

            pedestrianArrow.Margin = new Thickness(0.0);

            pedestrianDataAndValueStackPanel = new StackPanel
            {
                Orientation = System.Windows.Controls.Orientation.Horizontal,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center
            };

            // The text block is always placed in the panel, even when empty, because its Inlines
            // later decide whether the panel is shown at all.
            pedestrianMovementData = new TextBlock
            {
                FontSize = FontSize,
                Background = System.Windows.Media.Brushes.White
            };

            // Combines the display's current selection with the arrow's own movement through
            // EqualityConverter to drive IsSelected.
            MultiBinding multiBinding = new MultiBinding
            {
                Converter = new AlroVex.SI.UI.Classes.EqualityConverter()
            };

            // FindAncestor resolves only once the arrow sits inside a SiteDisplay2 in the visual
            // tree, so the binding takes effect after the arrow is added to the grid.
            multiBinding.Bindings.Add(new Binding("SelectedItem")
            {
                RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor)
                {
                    AncestorType = typeof(SiteDisplay2),
                }
            });

            // Self points at the arrow, reading the slip movement assigned in its initializer.
            multiBinding.Bindings.Add(new Binding("MovementPedSiteVolumeBin")
            {
                RelativeSource = new RelativeSource(RelativeSourceMode.Self)
            });

            pedestrianArrow.SetBinding(PedestrianArrow.IsSelectedProperty, multiBinding);

            pedestrianDataAndValueStackPanel.Children.Add(pedestrianMovementData);

            // A template takes precedence over a data path; with neither, the text block stays
            // empty and the panel is skipped at the end.
            if (this.PedestrianDataTemplate != null || !string.IsNullOrEmpty(this.PedestrianDataPath))
            {
                if (this.PedestrianDataTemplate != null)
                {
                    pedestrianData = new ContentPresenter
                    {
                        ContentTemplate = this.PedestrianDataTemplate,
                        Content = this.GetPedestrianDataSourceSiteVolumeBin(slipMovement.StageNo, enumSIPedMovTypes.Slip)
                    };

                    // Tab index 0 for left-hand drive and 4 for right-hand drive orders keyboard
                    // focus relative to the other crossings' data.
                    if (isDriveOnLeft)
                    {
                        KeyboardNavigation.SetTabIndex(pedestrianData, 0);
                    }
                    else
                    {
                        KeyboardNavigation.SetTabIndex(pedestrianData, 4);
                    }

                    pedestrianDataAndValueStackPanel.Children.Add(pedestrianData);
                }
                else
                {
                    pedestrianDataSource = GetPedestrianDataSiteVolumeBin(slipMovement.StageNo, enumSIPedMovTypes.Slip);

                    // An empty or null string adds no runs, which leaves the panel hidden.
                    if (!string.IsNullOrEmpty(pedestrianDataSource))
                    {
                        // Renders as display id and a colon in MediumBlue, followed by the value
                        // in the default foreground.
                        pedestrianMovementData.Inlines.Add(new Run(this.Leg.MovementPedSlipLane.Display_id) { Foreground = System.Windows.Media.Brushes.MediumBlue });
                        pedestrianMovementData.Inlines.Add(new Run(":") { Foreground = System.Windows.Media.Brushes.MediumBlue });
                        pedestrianMovementData.Inlines.Add(new Run(pedestrianDataSource));
                    }
                }
            }

            showHorizontally = GetShowHorizontallySiteVolumeBin();
            // Stays true for any orientation the switch does not list.
            isCenter = true;
            legOrientation = SiteVolumeLeg.Orientation;

            // Determine column positions based on DriveSide
            switch (legOrientation)
            {
                case enumSILegOrientations.Left:
                    isCenter = isDriveOnLeft;
                    break;

                case enumSILegOrientations.Right:
                    isCenter = !isDriveOnLeft;
                    break;

                case enumSILegOrientations.Top:
                    isCenter = isDriveOnLeft;
                    break;

                case enumSILegOrientations.Bottom:
                    isCenter = !isDriveOnLeft;
                    break;

                case enumSILegOrientations.TopLeft:
                    isCenter = isDriveOnLeft;
                    break;

                case enumSILegOrientations.TopRight:
                    isCenter = !isDriveOnLeft;
                    break;

                case enumSILegOrientations.BottomLeft:
                    isCenter = isDriveOnLeft;
                    break;

                case enumSILegOrientations.BottomRight:
                    isCenter = !isDriveOnLeft;
                    break;

                default:
                    break;
            }

            // Horizontal legs position by column and vertical legs by row; the arrow spans three
            // cells (0–2 or 9–11) with the panel in the middle cell, and the other axis keeps its
            // default.
            if (showHorizontally)
            {
                if (isCenter)
                {
                    Grid.SetColumn(pedestrianArrow, 0);
                    Grid.SetColumnSpan(pedestrianArrow, 3);
                    Grid.SetColumn(pedestrianDataAndValueStackPanel, 1);
                }
                else
                {
                    Grid.SetColumn(pedestrianArrow, 9);
                    Grid.SetColumnSpan(pedestrianArrow, 3);
                    Grid.SetColumn(pedestrianDataAndValueStackPanel, 10);
                }
            }
            else
            {
                if (isCenter)
                {
                    Grid.SetRow(pedestrianArrow, 0);
                    Grid.SetRowSpan(pedestrianArrow, 3);
                    Grid.SetRow(pedestrianDataAndValueStackPanel, 1);
                }
                else
                {
                    Grid.SetRow(pedestrianArrow, 9);
                    Grid.SetRowSpan(pedestrianArrow, 3);
                    Grid.SetRow(pedestrianDataAndValueStackPanel, 10);
                }
            }

            // Without a brush or brush path the arrow is never added, though the label may still
            // be.
            if (PedestrianBrush != null || PedestrianBrushPath != null)
            {
                pedestrianArrow.UnselectedBrush = GetPedestrianBrushSiteVolumeBin(pedestrianArrow.MovementPedSiteVolumeBin.StageNo, enumSIPedMovTypes.Slip);
                pedestrianGrid.Children.Add(pedestrianArrow);
            }

            // The panel appears when a template was used or the text block received runs.
            if (this.PedestrianDataTemplate != null || pedestrianMovementData.Inlines.Any())
            {
                pedestrianGrid.Children.Add(pedestrianDataAndValueStackPanel);
            }
        }

    }
}
