/*
 * Builds the visuals for one staged pedestrian crossing movement on a leg and adds them to the
 * supplied grid: a scaled pedestrian arrow and an optional label holding the movement ID and
 * pedestrian data. The label's data comes from a data template or from a text path. When
 * SiteVolumeBin is set it is read from the bin's current-version pedestrian volumes, and otherwise
 * from the plain getters. The arrow's selection state is bound to the ancestor SiteDisplay2's
 * SelectedItem. Drive side, leg orientation and stage number pick which of two row or column slots
 * the arrow and label occupy.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout;
using AlroVex.SI.UI.Classes;
using AlroVex.GUIResources;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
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
        /// <summary>
        /// Both elements are always built, but the arrow is added only when a pedestrian brush or
        /// brush path is set, and the label only when it has a template or text. Leg is read
        /// without a null check, and so is SiteVolumeLeg when SiteVolumeBin is set.
        /// </summary>
        private void AddPedMov_Stage(Grid pedestrianGrid, Movement_ped stageMovement, bool isDriveOnLeft)
        {
            // Scale is used again later, when the arrow's minimum width is derived from the label
            // width. The unselected brush set here is replaced whenever the arrow is actually
            // added.
            PedestrianArrow pedestrianArrow = new()
            {
                Movement = stageMovement,
                UnselectedBrush = PedestrianBrush ?? Application.Current.MainWindow.TryFindResource("brushMovementExists") as Brush,
                SelectedBrush = SelectedBrush,
                IsRunning = true,
                IsSelected = false,
                Scale = 2,
                Rotation = GetPedMovArrowRotation()
            };

            StackPanel textStackPanel = new()
            {
                Orientation = Orientation.Horizontal,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center
            };
            // The white background and padding keep the text readable where the label sits over
            // the middle of the arrow's span.
            TextBlock textBlock = new()
            {
                FontSize = FontSize,
                Background = Brushes.White,
                Padding = new Thickness(2)
            };
            textStackPanel.Children.Add(textBlock);

            // The ID run comes first, and a colon separator follows only when pedestrian data is
            // also shown.
            if (ShowMovementIDs)
                textBlock.Inlines.Add(new Run(stageMovement.Display_id) { Foreground = Brushes.MediumBlue });

            if (PedestrianDataTemplate is not null)
            {
                if (ShowMovementIDs)
                    textBlock.Inlines.Add(new Run(":") { Foreground = Brushes.MediumBlue });

                ContentPresenter contentPresenter;
                // With a bin, the first current-version volume matching this stage and the Staged
                // type is used. If none matches, the presenter is still added but with null
                // content.
                if (SiteVolumeBin is null)
                {
                    contentPresenter = new()
                    {
                        ContentTemplate = PedestrianDataTemplate,
                        Content = GetPedestrianDataSource(stageMovement.Stage_no, enumSIPedMovTypes.Staged)
                    };
                }
                else
                {
                    SiteVolumeMovPed movPedVol = SiteVolumeBin.CurrentVersionVolumeMovPeds.FirstOrDefault(o => o.StageNo == stageMovement.Stage_no && o.Type == (int)enumSIPedMovTypes.Staged);
                    contentPresenter = new()
                    {
                        ContentTemplate = PedestrianDataTemplate,
                        Content = movPedVol is null ? null : GetPedestrianDataSiteVolumeBin(movPedVol.StageNo, (enumSIPedMovTypes)movPedVol.Type)
                    };
                }
                // Tab order depends on drive side. Driving on the left, stage 0 gets index 1 and
                // stage 1 gets 2. Otherwise stage 0 gets 2 and stage 1 gets 1.
                if (isDriveOnLeft)
                    contentPresenter.SetValue(KeyboardNavigation.TabIndexProperty, 1 + stageMovement.Stage_no);
                else
                    contentPresenter.SetValue(KeyboardNavigation.TabIndexProperty, 2 - stageMovement.Stage_no);
                textStackPanel.Children.Add(contentPresenter);
            }
            else if (!string.IsNullOrEmpty(PedestrianDataPath))
            {
                // The empty default means that a missing volume entry or empty data adds no colon
                // and no text.
                string data = "";
                if (SiteVolumeBin is null)
                {
                    data = GetPedestrianData(stageMovement.Stage_no, enumSIPedMovTypes.Staged);
                }
                else
                {
                    SiteVolumeMovPed movPedVol = SiteVolumeBin.CurrentVersionVolumeMovPeds.FirstOrDefault(o => o.StageNo == stageMovement.Stage_no && o.Type == (int)enumSIPedMovTypes.Staged);
                    if (movPedVol is not null)
                        data = GetPedestrianDataSiteVolumeBin(movPedVol.StageNo, (enumSIPedMovTypes)movPedVol.Type);
                }

                if (!string.IsNullOrEmpty(data))
                {
                    if (ShowMovementIDs)
                        textBlock.Inlines.Add(new Run(":") { Foreground = Brushes.MediumBlue });
                    textBlock.Inlines.Add(new Run(data));
                }
            }

            // The SiteDisplay2 SelectedItem is compared by EqualityConverter with a second value,
            // and the result drives the arrow's IsSelected.
            MultiBinding isSelectedBinding = new MultiBinding
            {
                Converter = new AlroVex.SI.UI.Classes.EqualityConverter()
            };
            isSelectedBinding.Bindings.Add(new Binding("SelectedItem") { RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor) { AncestorType = typeof(SiteDisplay2) } });

            // When the main crossing volume comes from the sidewalk movement, selection follows
            // the Leg object itself. Otherwise it follows the arrow's own Movement, since Self
            // refers to the arrow. The option is read from SiteVolumeLeg when a bin is present.
            if ((SiteVolumeBin is null && Leg.PedMainCrossingVolumeOption == enumSIPedMovMainCrossingVolumeOptions.Use_from_sidewalk_movement)
                || (SiteVolumeBin is not null && SiteVolumeLeg.PedMainCrossingVolumeOption == enumSIPedMovMainCrossingVolumeOptions.Use_from_sidewalk_movement))
                isSelectedBinding.Bindings.Add(new Binding(".") { Source = Leg });
            else
                isSelectedBinding.Bindings.Add(new Binding("Movement") { RelativeSource = new RelativeSource(RelativeSourceMode.Self) });
            pedestrianArrow.SetBinding(PedestrianArrow.IsSelectedProperty, isSelectedBinding);

            // Dropping an empty TextBlock avoids a blank padded white box.
            if (!textBlock.Inlines.Any())
                textStackPanel.Children.Remove(textBlock);

            // The arrow is widened to fit its label. For example, with a label 60 wide and Scale
            // 2, the width becomes at least 60 / 2 + 20 = 50.
            textStackPanel.Measure(new Size(100, 100));
            pedestrianArrow.Width = Math.Max(pedestrianArrow.Width, textStackPanel.DesiredSize.Width / pedestrianArrow.Scale + 20);

            // showHorizontally decides whether the slot choice below applies to columns or to
            // rows.
            bool showHorizontally = GetShowHorizontally();
            bool isRow0 = true;
            // Orientations not listed fall to default, which keeps isRow0 true and so uses the
            // first slot.
            switch (Leg.Orientation)
            {
                case enumSILegOrientations.North:
                case enumSILegOrientations.NorthEast:
                case enumSILegOrientations.West:
                case enumSILegOrientations.NorthWest:
                    // For example, on a North leg with right-hand drive, stage 1 takes the first
                    // slot and stage 0 the second.
                    if (isDriveOnLeft)
                        isRow0 = stageMovement.Stage_no == 0;
                    else
                        isRow0 = stageMovement.Stage_no == 1;
                    break;

                case enumSILegOrientations.East:
                case enumSILegOrientations.SouthEast:
                case enumSILegOrientations.South:
                case enumSILegOrientations.SouthWest:
                    if (isDriveOnLeft)
                        isRow0 = stageMovement.Stage_no == 1;
                    else
                        isRow0 = stageMovement.Stage_no == 0;
                    break;

                default:
                    break;
            }

            // The first slot spans cells 3 to 5 with the label in 4. The second spans 6 to 8 with
            // the label in 7, so the label is centred on the arrow.
            if (showHorizontally)
            {
                if (isRow0)
                {
                    Grid.SetColumn(pedestrianArrow, 3);
                    Grid.SetColumnSpan(pedestrianArrow, 3);
                    Grid.SetColumn(textStackPanel, 4);
                }
                else
                {
                    Grid.SetColumn(pedestrianArrow, 6);
                    Grid.SetColumnSpan(pedestrianArrow, 3);
                    Grid.SetColumn(textStackPanel, 7);
                }
            }
            else
            {
                if (isRow0)
                {
                    Grid.SetRow(pedestrianArrow, 3);
                    Grid.SetRowSpan(pedestrianArrow, 3);
                    Grid.SetRow(textStackPanel, 4);
                }
                else
                {
                    Grid.SetRow(pedestrianArrow, 6);
                    Grid.SetRowSpan(pedestrianArrow, 3);
                    Grid.SetRow(textStackPanel, 7);
                }
            }

            if (PedestrianBrush is not null || PedestrianBrushPath is not null)
            {
                // The final brush depends on the stage number and the Staged type.
                pedestrianArrow.UnselectedBrush = GetPedestrianBrush(pedestrianArrow.Movement.Stage_no, enumSIPedMovTypes.Staged);
                pedestrianGrid.Children.Add(pedestrianArrow);
            }

            // A template presenter counts as content even when its data is null.
            if (PedestrianDataTemplate is not null || textBlock.Inlines.Any())
                pedestrianGrid.Children.Add(textStackPanel);
        }
    }
}
