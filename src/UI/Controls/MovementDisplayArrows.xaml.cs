/*
 * Builds the arrow and demand label for one stage of a site-volume pedestrian movement and places
 * them in the supplied grid. The arrow's selection state follows the SelectedItem of the enclosing
 * SiteDisplay2 through a multi-binding. The label shows either a data template or a coloured text
 * run. The leg orientation and the drive side decide which of two grid slots the pair takes. The
 * arrow is added only when a pedestrian brush source is set, and the label only when it has
 * content.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using System;
using System.Collections.Generic;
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
        private void AddPedMovSiteVolumeBin_Stage(Grid pedestrianGrid, SiteVolumeMovPed stageMovement, bool isDriveOnLeft)
        {
            // When this is false, the cross-axis row or column is pinned to 1 further down; when
            // true, that axis is left as it is.
            bool isShowSplit = stageMovement.SiteVolumeLeg.PedMainCrossingVolumeOption == enumSIPedMovMainCrossingVolumeOptions.ShowCombinedDemandVolume;
            int insetIndex = GetPedMovSiteVolumeBinArrowRotation();
            bool isBelowRow1 = true;
            var orientation = SiteVolumeLeg.Orientation;

            // If PedestrianBrush is null, the arrow falls back to the "brushMovementExists"
            // resource. Scale 2 is used again when the width is sized to fit the label.
            var movementArrow = new PedestrianArrow() { MovementPedSiteVolumeBin = stageMovement, UnselectedBrush = PedestrianBrush ?? (Brush)Application.Current.MainWindow.TryFindResource("brushMovementExists"), SelectedBrush = SelectedBrush, IsRunning = true, IsSelected = false, Scale = 2, Rotation = insetIndex };
            var volume = new StackPanel() { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center };
            var textBlock = new TextBlock() { FontSize = FontSize, Background = Brushes.White, Padding = new Thickness(2d) };

            // Passes the ancestor's SelectedItem and the arrow's own MovementPedSiteVolumeBin to
            // EqualityConverter, whose result drives IsSelected after the false set in the
            // initializer.
            var multiBinding = new MultiBinding() { Converter = new EqualityConverter() };
            multiBinding.Bindings.Add(new Binding("SelectedItem") { RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor) { AncestorType = typeof(SiteDisplay2) } });
            multiBinding.Bindings.Add(new Binding("MovementPedSiteVolumeBin") { RelativeSource = new RelativeSource(RelativeSourceMode.Self) });
            movementArrow.SetBinding(PedestrianArrow.IsSelectedProperty, multiBinding);
            volume.Children.Add(textBlock);

            // Add the pedestrian demand data display
            if (PedestrianDataTemplate != null)
            {
                var displayPedestrianData = new ContentPresenter { ContentTemplate = PedestrianDataTemplate, Content = GetPedestrianDataSourceSiteVolumeBin(stageMovement.StageNo, enumSIPedMovTypes.Total) };
                if (isDriveOnLeft)
                {
                    // Drive on left gives stage 0 tab index 1 and stage 1 index 2. Drive on right
                    // uses 2 - StageNo, so stage 0 gets 2 and stage 1 gets 1.
                    KeyboardNavigation.SetTabIndex(displayPedestrianData, 1 + stageMovement.StageNo);
                }
                else
                {
                    // Reverse the tab order between stage 1 and 2 for drive on right
                    KeyboardNavigation.SetTabIndex(displayPedestrianData, 2 - stageMovement.StageNo);
                }
                volume.Children.Add(displayPedestrianData);
            }
            else
            {
                if (!string.IsNullOrEmpty(PedestrianDataPath))
                {
                    // This path is used only without a template. An empty result leaves the text
                    // block empty, so it is removed below.
                    var pedestrianDataPath = GetPedestrianDataSiteVolumeBin(stageMovement.StageNo, enumSIPedMovTypes.Total);

                    if (!string.IsNullOrEmpty(pedestrianDataPath))
                    {
                        InlineCollection inlines = textBlock.Inlines;

                        // Writes the MediumBlue Display_id prefix and colon, then the value in the
                        // default colour.
                        Inline run = new Run(Leg.MovementPedStage1.Display_id) { Foreground = Brushes.MediumBlue };
                        inlines.Add(run);

                        run = new Run(":") { Foreground = Brushes.MediumBlue };
                        inlines.Add(run);

                        inlines.Add(new Run(pedestrianDataPath));
                    }
                }
            }

            // An empty text block is dropped so its white, padded box does not add to the measured
            // width.
            if (!textBlock.Inlines.Any())
            {
                volume.Children.Remove(textBlock);
            }

            // Measuring gives DesiredSize before layout. The label width is divided by Scale
            // because the arrow is drawn at that scale. For example, a 120-wide label gives 120 /
            // 2 + 20 = 80, which replaces a smaller arrow width.
            volume.Measure(new Size(100, 100));
            movementArrow.Width = Math.Max(movementArrow.Width, volume.DesiredSize.Width / movementArrow.Scale + 20);

            bool isShowHorizontally = GetShowHorizontallySiteVolumeBin();

            // Picks which stage takes the first slot. A Left leg on drive-on-left puts stage 0
            // first; drive-on-right swaps this. Orientations not listed keep the default of true.
            switch (orientation)
            {
                case enumSILegOrientations.Left:
                case enumSILegOrientations.LeftDown:
                case enumSILegOrientations.Up:
                case enumSILegOrientations.LeftUp:
                    isBelowRow1 = stageMovement.StageNo == (isDriveOnLeft ? 0 : 1);
                    break;
                case enumSILegOrientations.Down:
                case enumSILegOrientations.RightDown:
                case enumSILegOrientations.Right:
                case enumSILegOrientations.RightUp:
                    isBelowRow1 = stageMovement.StageNo == (isDriveOnLeft ? 1 : 0);
                    break;
            }

            // The first slot spans columns or rows 3–5 and the second spans 6–8. The label sits in
            // the middle one (4 or 7), centred on the arrow.
            if (isShowHorizontally)
            {
                if (!isShowSplit)
                {
                    Grid.SetRow(movementArrow, 1);
                    Grid.SetRow(volume, 1);
                }

                if (isBelowRow1)
                {
                    Grid.SetColumn(movementArrow, 3);
                    Grid.SetColumnSpan(movementArrow, 3);
                    Grid.SetColumn(volume, 4);
                }
                else
                {
                    Grid.SetColumn(movementArrow, 6);
                    Grid.SetColumnSpan(movementArrow, 3);
                    Grid.SetColumn(volume, 7);
                }
            }
            else
            {
                if (!isShowSplit)
                {
                    Grid.SetColumn(movementArrow, 1);
                    Grid.SetColumn(volume, 1);
                }

                if (isBelowRow1)
                {
                    Grid.SetRow(movementArrow, 3);
                    Grid.SetRowSpan(movementArrow, 3);
                    Grid.SetRow(volume, 4);
                }
                else
                {
                    Grid.SetRow(movementArrow, 6);
                    Grid.SetRowSpan(movementArrow, 3);
                    Grid.SetRow(volume, 7);
                }
            }

            // The per-stage Total brush replaces the brush set at creation. Without either brush
            // source, the arrow is not shown.
            if (PedestrianBrush != null || PedestrianBrushPath != null)
            {
                movementArrow.UnselectedBrush = GetPedestrianBrushSiteVolumeBin(movementArrow.MovementPedSiteVolumeBin.StageNo, enumSIPedMovTypes.Total);
                pedestrianGrid.Children.Add(movementArrow);
            }

            // The label is added whenever a template exists, even if that template shows nothing,
            // or when text was written.
            if (PedestrianDataTemplate != null || textBlock.Inlines.Any())
            {
                pedestrianGrid.Children.Add(volume);
            }
        }
    }
}
