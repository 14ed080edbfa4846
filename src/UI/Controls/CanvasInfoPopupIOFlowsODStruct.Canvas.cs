using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.Controls
{
    partial class CanvasInfoPopupIOFlowsODStruct
    {
        /// <summary>
        /// Adds the origin-destination movements of one side of a link to the in/out flows popup:
        /// a turn arrow per movement (its turn is the orientation difference, a U-turn 0 or 8) on
        /// the rotated flow canvas, and its value on the label canvas. The upstream movements
        /// (Left) go in the space kept for the input flows, the downstream ones (Right) after the
        /// main flow; under the pedestrian crossings when those are shown. The label widths
        /// widen in90Width (rotations 90 and 270) and out0Width (the downstream side at 90 and
        /// 270), which the popup's size follows.
        /// </summary>
        internal static void AddItemsToCanvas(List<CanvasInfoPopupIOFlowsODStruct> itemList, HorizontalAlignment alignment, Canvas hRotCanvas,
          Canvas labelCanvas, int iRotDeg, bool driveOnLeft, enumSIResourcesMovementDisplays movementDisplayId, bool pedsAreOn,
          bool slipLanePeds, bool stagedPeds, double availableWidth, ref double in90Width, ref double out90Width, double in0Width,
          ref double out0Width, Line tick1, Line tick2, SimpleDisplay hostCanvas)
        {
            double scale = DisplayIdSettings.displayIdSettingsDict[movementDisplayId].scale;
            double rowHeight = 22 * scale;

            // Rows start below the crossings: a staged crossing takes a second row, a slip lane
            // crossing a third.
            double top = 5;
            if (pedsAreOn)
                top += 30 + (stagedPeds ? 11 : 0) + (slipLanePeds ? 30 : 0);

            double left = alignment == HorizontalAlignment.Left ? 5 : in0Width + 45;
            RotateTransform rotateTransform = hRotCanvas.RenderTransform as RotateTransform;

            for (int i = 0; i < itemList.Count; i++)
            {
                CanvasInfoPopupIOFlowsODStruct item = itemList[i];
                double rowTop = top + i * rowHeight;

                Arrow arrow = new Arrow
                {
                    Orientation = enumSILegOrientations.West,
                    // The downstream rows count their difference the other way round (destination
                    // less origin), so their turn is mirrored back.
                    LocalDestination = (enumSILocalTurns)((alignment == HorizontalAlignment.Right ? 8 - item.OrientationDiff % 8 : item.OrientationDiff) % 8),
                    DriveOnLeft = driveOnLeft,
                    UnselectedBrush = item.arrowColour,
                    IsSelectable = false,
                    IsRunning = true,
                    Scale = scale,
                    Width = 30 * scale,
                    Height = rowHeight
                };
                Canvas.SetLeft(arrow, left);
                Canvas.SetTop(arrow, rowTop);
                hRotCanvas.Children.Add(arrow);

                if (string.IsNullOrEmpty(item.value))
                    continue;

                Label valLabel = new Label
                {
                    Content = item.value,
                    FontSize = 10,
                    Foreground = item.textColour,
                    // Movements whose input volumes are all zero are shown in italics.
                    FontStyle = item.isODMCInputVolumesZero ? FontStyles.Italic : FontStyles.Normal,
                    Background = Brushes.White,
                    Padding = new Thickness(2, 0, 2, 0)
                };
                valLabel.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));

                // The label stands after the arrow, where the rotation of the flow canvas puts it.
                Point labelPoint = new Point(left + 30 * scale + 3, rowTop);
                if (rotateTransform != null)
                    labelPoint = rotateTransform.Transform(labelPoint);
                Canvas.SetLeft(valLabel, labelPoint.X);
                Canvas.SetTop(valLabel, labelPoint.Y);
                labelCanvas.Children.Add(valLabel);

                if (iRotDeg == 90 || iRotDeg == 270)
                {
                    in90Width = Math.Max(in90Width, labelPoint.X + valLabel.DesiredSize.Width);
                    if (alignment == HorizontalAlignment.Right)
                        out0Width = Math.Max(out0Width, valLabel.DesiredSize.Width);
                }
                else
                {
                    out90Width = Math.Max(out90Width, labelPoint.X + valLabel.DesiredSize.Width);
                }
            }

            // The input bracket's ticks close the rows of the upstream movements.
            if (alignment == HorizontalAlignment.Left && itemList.Count > 0)
            {
                tick1.Y1 = tick1.Y2 = top;
                tick2.Y1 = tick2.Y2 = top + itemList.Count * rowHeight;
            }
        }
    }
}
