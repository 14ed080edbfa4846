/*
 * Builds the arrow and optional label for one full pedestrian crossing of a site volume leg and
 * places them in a grid. AddPedMovSiteVolumeBin_Full makes a PedestrianArrow whose selection
 * follows the enclosing SiteDisplay2, fills a label from a data template or a formatted string,
 * then chooses grid rows and columns. Both helpers read SiteVolumeLeg.Orientation: one sets the
 * arrow's rotation, the other picks a horizontal or vertical layout. The arrow is added only when
 * a pedestrian brush or brush path is set, and the label only when it has content.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace AlroVex.SI.UI.Controls
{
    public partial class MovementDisplayArrows : Grid
    {
        private void AddPedMovSiteVolumeBin_Full(Grid pedestrianGrid, SiteVolumeMovPed fullCrossingMovement, bool isForOverallCrossing) 
        {
            // UnselectedBrush falls back to the main window's "brushMovementExists" resource when
            // PedestrianBrush is null. IsSelected = false is only a starting value, since the
            // binding set below replaces it.
            PedestrianArrow pedestrianArrow = new PedestrianArrow {
                MovementPedSiteVolumeBin = fullCrossingMovement,
                UnselectedBrush = PedestrianBrush != null ? PedestrianBrush : Application.Current.MainWindow.TryFindResource("brushMovementExists") as Brush,
                SelectedBrush = SelectedBrush,
                IsRunning = true,
                IsSelected = false,
                Scale = 2,
                Rotation = GetPedMovSiteVolumeBinArrowRotation(),
            };

            StackPanel displayStackPanel = new StackPanel {
                Orientation = Orientation.Horizontal,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center
            };

            TextBlock displayTextBlock = new TextBlock {
                FontSize = FontSize,
                Background = Brushes.White,
                Padding = new Thickness(2),
            };

            // EqualityConverter receives the SelectedItem of the nearest SiteDisplay2 ancestor and
            // this arrow's own MovementPedSiteVolumeBin. Its result drives IsSelected, so the
            // arrow tracks the display's selection.
            MultiBinding multiBinding_IsSelected = new MultiBinding {
                Converter = new AlroVex.SI.UI.Classes.EqualityConverter(),
            };
            multiBinding_IsSelected.Bindings.Add(new Binding("SelectedItem") {
                RelativeSource = new System.Windows.Data.RelativeSource(RelativeSourceMode.FindAncestor) {
                    AncestorType = typeof(SiteDisplay2)
                }
            });
            multiBinding_IsSelected.Bindings.Add(new Binding("MovementPedSiteVolumeBin") {
                RelativeSource = new System.Windows.Data.RelativeSource(RelativeSourceMode.Self)
            });
            pedestrianArrow.SetBinding(PedestrianArrow.IsSelectedProperty, multiBinding_IsSelected);

            // The text block goes in first, so any template presenter added later sits to its
            // right. It is removed again further down if it ends up with no text.
            displayStackPanel.Children.Add(displayTextBlock);

            if (PedestrianDataTemplate != null || !string.IsNullOrEmpty(PedestrianDataPath))
            {
                if (PedestrianDataTemplate != null) 
                {
                    // For the overall crossing the content is the leg's PedMainCrossingVolume.
                    // Otherwise the data is looked up by the movement's stage number and the
                    // full-crossing type.
                    ContentPresenter pedestrianDataPresenter = new ContentPresenter {
                        ContentTemplate = PedestrianDataTemplate,
                        Content = isForOverallCrossing
                            ? fullCrossingMovement.SiteVolumeLeg.PedMainCrossingVolume
                            : GetPedestrianDataSourceSiteVolumeBin(fullCrossingMovement.StageNo, enumSIPedMovTypes.Pedestrian_Crossing_Full),
                    };
                    KeyboardNavigation.SetTabIndex(pedestrianDataPresenter, 1);
                    displayStackPanel.Children.Add(pedestrianDataPresenter);                
                }                    
                else // Use data string
                {
                    string display;
                    // Only the overall crossing uses FormatString. For example, a format of "{0}
                    // peds" with a volume of 12 gives "12 peds", and an empty format gives the
                    // plain "12".
                    if (!isForOverallCrossing)
                        display = GetPedestrianDataSiteVolumeBin(fullCrossingMovement.StageNo, enumSIPedMovTypes.Pedestrian_Crossing_Full);
                    else if (string.IsNullOrEmpty(FormatString))
                        display = fullCrossingMovement.SiteVolumeLeg.PedMainCrossingVolume.ToString();
                    else
                        display = string.Format(FormatString, fullCrossingMovement.SiteVolumeLeg.PedMainCrossingVolume);

                    if (!string.IsNullOrEmpty(display))
                    {
                        // The label reads as id:value, with the id and colon in medium blue. An
                        // empty display string adds no runs, which leaves the text block empty.
                        displayTextBlock.Inlines.Add(new Run(Leg.MovementPedFullCrossing.Display_id) { Foreground = Brushes.MediumBlue });
                        displayTextBlock.Inlines.Add(new Run(":") { Foreground = Brushes.MediumBlue });
                        displayTextBlock.Inlines.Add(new Run(display));
                    }
                }
            }

            // Used for every orientation except West and East. The arrow spans columns 3 to 8 and
            // the label columns 4 to 7, so the label sits inside the arrow's span. Rows are set
            // only for a stage crossing, not the overall one.
            if (GetShowHorizontallySiteVolumeBin())
            {
                if (!isForOverallCrossing)
                {
                    Grid.SetRow(pedestrianArrow, 0);
                    Grid.SetRow(displayStackPanel, 0);
                }
                Grid.SetColumn(pedestrianArrow, 3);
                Grid.SetColumnSpan(pedestrianArrow, 6);
                Grid.SetColumn(displayStackPanel, 4);
                Grid.SetColumnSpan(displayStackPanel, 4);
            }
            else
            {
                // West and East legs use the same spans, applied to rows instead of columns.
                if (!isForOverallCrossing)
                {
                    Grid.SetColumn(pedestrianArrow, 0);
                    Grid.SetColumn(displayStackPanel, 0);
                }
                Grid.SetRow(pedestrianArrow, 3);
                Grid.SetRowSpan(pedestrianArrow, 6);
                Grid.SetRow(displayStackPanel, 4);
                Grid.SetRowSpan(displayStackPanel, 4);
            }

            // This replaces the brush set at creation with the per-stage lookup. Without a brush
            // or path the arrow is never added to the grid, although its label still can be.
            if (PedestrianBrush != null || PedestrianBrushPath != null)
            {
                pedestrianArrow.UnselectedBrush = GetPedestrianBrushSiteVolumeBin(fullCrossingMovement.StageNo, enumSIPedMovTypes.Pedestrian_Crossing_Full);
                pedestrianGrid.Children.Add(pedestrianArrow);
            }

            // Removes the empty white padded box, so a template-only panel shows just the
            // presenter.
            if (!displayTextBlock.Inlines.Any())
                displayStackPanel.Children.Remove(displayTextBlock);

            if (PedestrianDataTemplate != null || displayTextBlock.Inlines.Any())
                pedestrianGrid.Children.Add(displayStackPanel);
        }
        /// <summary>
        /// West gives -90, East gives 90, and any other orientation gives 0.
        /// </summary>
        private int GetPedMovSiteVolumeBinArrowRotation() 
        {
            var orientation = SiteVolumeLeg.Orientation;            
            switch (orientation)
            {
                case enumSILegOrientations.West:
                    return -90;
                case enumSILegOrientations.East:
                    return 90;
            }
            return 0;
        }
        /// <summary>
        /// Returns false only for West and East, which switches the arrow and label to the vertical
        /// row layout.
        /// </summary>
        private bool GetShowHorizontallySiteVolumeBin()
        {
            var orientation = SiteVolumeLeg.Orientation;            
            switch (orientation)
            {
                case enumSILegOrientations.West:
                case enumSILegOrientations.East:
                    return false;
            }
            return true;
        }
    }
}
