/*
 * Builds the display for a leg's full pedestrian crossing: a PedestrianArrow and a horizontal
 * stack for an optional label, both placed in a grid passed in by the caller. The arrow's
 * IsSelected comes from a MultiBinding. It pairs the ancestor SiteDisplay2's SelectedItem with
 * either the Leg or the arrow's own Movement, depending on whether the leg's main-crossing volume
 * option is Exclude. The label's text comes from PedestrianDataTemplate, from PedestrianDataPath,
 * or from the movement ID alone. When SiteVolumeBin is set, the values come from its volume
 * records; otherwise they come from the movement and its origin leg. Leg.Orientation sets both the
 * arrow's rotation and whether the pieces are laid out by column or by row.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System;
using System.Linq;
using System.Windows.Media;

namespace AlroVex.SI.UI.Controls;

public partial class MovementDisplayArrows : Grid
{
    /// <summary>
    /// The arrow is added to pedestrianGrid only when PedestrianBrush or PedestrianBrushPath is
    /// set. The stack is added only when a template is set or the text block has inlines, so either
    /// piece can be absent.
    /// </summary>
    private void AddPedMov_Full(Grid pedestrianGrid, SI.Data.Movement_ped fullCrossingMovement)
    {
        // The fallback to the main window's brushMovementExists resource only applies while
        // PedestrianBrush is null. Whenever the arrow is actually added, UnselectedBrush is
        // replaced at the brush step further down.
        var arrow = new PedestrianArrow
        {
            Movement = fullCrossingMovement,
            UnselectedBrush = PedestrianBrush ?? (Brush)Application.Current.MainWindow.TryFindResource("brushMovementExists"),
            SelectedBrush = SelectedBrush,
            IsRunning = true,
            IsSelected = false,
            Scale = 2,
            Rotation = this.GetPedMovArrowRotation()
        };

        var stack = new StackPanel
        {
            Orientation = Orientation.Horizontal,
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center
        };

        var textBlock = new TextBlock
        {
            FontSize = this.FontSize,
            Background = Brushes.White,
            Padding = new Thickness(2)
        };

        // The converter's first value is always the ancestor SiteDisplay2's SelectedItem. The
        // second value is chosen below from the leg's volume option.
        var multibinding = new MultiBinding { Converter = new AlroVex.SI.UI.Classes.EqualityConverter() };

        multibinding.Bindings.Add(new Binding("SelectedItem")
        {
            RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor)
            {
                AncestorType = typeof(SiteDisplay2)
            }
        });

        // The option is read from SiteVolumeLeg when a SiteVolumeBin is set, and from Leg
        // otherwise. The later content lookups follow the same split.
        var excludingLegVolume = SiteVolumeBin != null
            ? SiteVolumeLeg.PedMainCrossingVolumeOption == SI.Resources.enumSIPedMovMainCrossingVolumeOptions.Exclude
            : Leg.PedMainCrossingVolumeOption == SI.Resources.enumSIPedMovMainCrossingVolumeOptions.Exclude;

        if (excludingLegVolume)
        {
            // Under Exclude, the SelectedItem is compared with the Leg object rather than with the
            // movement.
            multibinding.Bindings.Add(new Binding(".") { Source = this.Leg });
        }
        else
        {
            // A Self source on the arrow resolves to its Movement property, which holds
            // fullCrossingMovement.
            multibinding.Bindings.Add(new Binding("Movement") { RelativeSource = new RelativeSource(RelativeSourceMode.Self) });
        }

        arrow.SetBinding(PedestrianArrow.IsSelectedProperty, multibinding);

        // The text block goes in first, so the ID stays ahead of any content presenter. If it ends
        // up with no inlines, it is removed before the stack is added.
        stack.Children.Add(textBlock);

        if (ShowMovementIDs)
        {
            textBlock.Inlines.Add(new Run(fullCrossingMovement.Display_id) { Foreground = Brushes.MediumBlue });
        }

        if (PedestrianDataTemplate != null)
        {
            if (ShowMovementIDs)
            {
                // The colon is only added after a displayed ID, so the label reads as the ID
                // followed by ":" and the data.
                textBlock.Inlines.Add(new Run(":") { Foreground = Brushes.MediumBlue });
            }

            ContentPresenter contentPresenter;

            if (SiteVolumeBin != null)
            {
                // This lookup matches on origin leg, stage and full-crossing type, as the
                // PedestrianDataPath branch below does (a volume record holds no movement ID).
                var vols = SiteVolumeBin.CurrentVersionVolumeMovPeds.FirstOrDefault(a =>
                    a.Origin == fullCrossingMovement.Origin &&
                    a.StageNo == fullCrossingMovement.Stage_no &&
                    a.Type == (int) SI.Resources.enumSIPedMovTypes
                        .MainCrossingVolumeMovementFull);

                // When no volume record matches, the template is given the string "0".
                if (vols == null)
                {
                    contentPresenter = new ContentPresenter { ContentTemplate = this.PedestrianDataTemplate, Content = "0" };
                }
                else
                {
                    var excludingMainVolume = vols.SiteVolumeLeg.PedMainCrossingVolumeOption == SI.Resources.enumSIPedMovMainCrossingVolumeOptions.Exclude;
                    // Excluded with no FormatString gives the raw PedMainCrossingVolume. Excluded
                    // with a FormatString formats it; for example, a volume of 40 with "{0} ped"
                    // gives "40 ped". When the option is not Exclude, the value comes from
                    // GetPedestrianDataSiteVolumeBin for the record's stage and type.
                    contentPresenter = new ContentPresenter
                    {
                        ContentTemplate = this.PedestrianDataTemplate,
                        Content = excludingMainVolume && string.IsNullOrEmpty(this.FormatString)
                            ? vols.SiteVolumeLeg.PedMainCrossingVolume.ToString()
                            : excludingMainVolume
                                ? string.Format(this.FormatString, vols.SiteVolumeLeg.PedMainCrossingVolume)
                                : GetPedestrianDataSiteVolumeBin(vols.StageNo, (SI.Resources.enumSIPedMovTypes)vols.Type)
                    };
                }
            }
            else
            {
                // Under Exclude, the template is handed the movement object itself rather than a
                // text value. Otherwise it gets GetPedestrianDataSource for the movement's stage.
                contentPresenter = new ContentPresenter
                {
                    ContentTemplate = this.PedestrianDataTemplate,
                    Content = fullCrossingMovement.OriginLeg.PedMainCrossingVolumeOption ==
                              SI.Resources.enumSIPedMovMainCrossingVolumeOptions.Exclude
                        ? fullCrossingMovement
                        : GetPedestrianDataSource(fullCrossingMovement.Stage_no, SI.Resources.enumSIPedMovTypes.MainCrossingVolumeMovementFull)
                };
            }

            // A tab index of 1 is set on the presenter, which orders it during keyboard
            // navigation.
            KeyboardNavigation.SetTabIndex(contentPresenter, 1);
            stack.Children.Add(contentPresenter);
        }
        else if (!string.IsNullOrEmpty(PedestrianDataPath))
        {
            string content;
            if (SiteVolumeBin is not null)
            {
                var vols2 = SiteVolumeBin.CurrentVersionVolumeMovPeds.FirstOrDefault(a =>
                    a.Origin == fullCrossingMovement.Origin &&
                    a.StageNo == fullCrossingMovement.Stage_no &&
                    a.Type == (int)SI.Resources.enumSIPedMovTypes
                        .MainCrossingVolumeMovementFull);

                if (vols2 is null)
                {
                    content = "0";
                }
                else
                {
                    var excludingMainVolume = vols2.SiteVolumeLeg.PedMainCrossingVolumeOption == SI.Resources.enumSIPedMovMainCrossingVolumeOptions.Exclude;
                    // FormatString only changes the excluded case. When the option is not Exclude,
                    // both arms call GetPedestrianDataSiteVolumeBin with the same arguments.
                    content = string.IsNullOrEmpty(this.FormatString)
                        ? excludingMainVolume ? vols2.SiteVolumeLeg.PedMainCrossingVolume.ToString() : GetPedestrianDataSiteVolumeBin(vols2.StageNo, (SI.Resources.enumSIPedMovTypes)vols2.Type)
                        : excludingMainVolume ? string.Format(this.FormatString, vols2.SiteVolumeLeg.PedMainCrossingVolume) : GetPedestrianDataSiteVolumeBin(vols2.StageNo, (SI.Resources.enumSIPedMovTypes)vols2.Type);
                }
            }
            else
            {
                var eh = fullCrossingMovement.OriginLeg.PedMainCrossingVolumeOption == SI.Resources.enumSIPedMovMainCrossingVolumeOptions.Exclude;
                // This follows the same rule as the bin case, with the movement's origin leg
                // supplying the option and volume, and GetPedestrianData supplying non-excluded
                // values.
                content = string.IsNullOrEmpty(FormatString) ? eh ? fullCrossingMovement.OriginLeg.PedMainCrossingVolume.ToString() : GetPedestrianData(fullCrossingMovement.Stage_no, SI.Resources.enumSIPedMovTypes.MainCrossingVolumeMovementFull) : eh ? string.Format(FormatString, fullCrossingMovement.OriginLeg.PedMainCrossingVolume) : GetPedestrianData(fullCrossingMovement.Stage_no, SI.Resources.enumSIPedMovTypes.MainCrossingVolumeMovementFull);
            }

            // Empty content adds nothing, not even the colon, so a shown ID stays without a
            // separator.
            if (!string.IsNullOrEmpty(content))
            {
                if (ShowMovementIDs)
                {
                    textBlock.Inlines.Add(new Run(":") { Foreground = Brushes.MediumBlue });
                }

                textBlock.Inlines.Add(new Run(content));
            }
        }

        // Horizontally, the arrow spans columns 3–8 and the stack columns 4–7, so the label sits
        // within the arrow's span. The vertical case uses the same numbers for rows.
        if (GetShowHorizontally())
        {
            Grid.SetColumn(arrow, 3);
            Grid.SetColumnSpan(arrow, 6);
            Grid.SetColumn(stack, 4);
            Grid.SetColumnSpan(stack, 4);
        }
        else
        {
            Grid.SetRow(arrow, 3);
            Grid.SetRowSpan(arrow, 6);
            Grid.SetRow(stack, 4);
            Grid.SetRowSpan(stack, 4);
        }

        if (PedestrianBrush != null || PedestrianBrushPath != null)
        {
            // The brush is recomputed per stage for the full-crossing type, overriding the initial
            // brush or resource fallback.
            arrow.UnselectedBrush =
                this.GetPedestrianBrush(fullCrossingMovement.Stage_no, SI.Resources.enumSIPedMovTypes.MainCrossingVolumeMovementFull);

            pedestrianGrid.Children.Add(arrow);
        }

        // An empty text block is dropped so it doesn't show as a white padded box.
        if (!textBlock.Inlines.Any())
            stack.Children.Remove(textBlock);

        // With a template set, the stack is added even when the text block was removed, since it
        // still holds the content presenter.
        if (PedestrianDataTemplate != null || textBlock.Inlines.Any())
            pedestrianGrid.Children.Add(stack);
    }

    /// <summary>
    /// Top gives 90 and Bottom gives -90. Every other orientation gives 0, matching the horizontal
    /// layout chosen by GetShowHorizontally.
    /// </summary>
    private int GetPedMovArrowRotation()
    {
            var legOrientation = Leg.Orientation;

            switch (legOrientation)
            {
                case SI.Resources.enumSILegOrientations.Top:
                    return 90;
                case SI.Resources.enumSILegOrientations.Bottom:
                    return -90;
                default:
                    return 0;
            }
    }

    /// <summary>
    /// Only Top and Bottom legs lay out by rows. Every other orientation uses the column layout.
    /// </summary>
    private bool GetShowHorizontally()
    {
            var legOrientation = Leg.Orientation;

            switch (legOrientation)
            {
                case SI.Resources.enumSILegOrientations.Top:
                    return false;
                case SI.Resources.enumSILegOrientations.Bottom:
                    return false;
                default:
                    return true;
            }
    }
}
