/*
 * Holds the data for one signalized pedestrian crossing and draws a list of them onto two WPF
 * canvases, each as a double-headed arrow with a value label. AddItemsToCanvas walks the list and
 * skips second-stage entries. For every other entry it asks CalculateArrowOffset,
 * CalculateArrowLength and CalculateArrowRotation where and how to draw the arrow, then asks
 * CalculateTextOffset where to place the label. Those helpers pick fixed pixel positions from the
 * crossing type, a rotation of 0, 90, 180 or 270 degrees, the driving side and the OD movement
 * count. The caller's offset shifts the visible items, and the ref rightMostPoint carries the
 * right edge reached from one call to the next.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// A class holding information about a single signalized pedestrian movement.
    /// </summary>
    internal class CanvasInfoPopupPedFlowsStruct
    {
        /// <summary>
        /// Selects the branch taken in every position, length and rotation helper. signalizedStage2
        /// items are skipped when drawing. A signalizedStage1 item anywhere in the list marks the
        /// whole list as having a staged crossing.
        /// </summary>
        public SI.Resources.enumSIPedMovTypes crossingType;
        /// <summary>
        /// Label text. An empty string means the arrow is still drawn but no label is created for
        /// the item.
        /// </summary>
        public string value;
        /// <summary>
        /// Applied to the arrow as its UnselectedBrush.
        /// </summary>
        public Brush arrowColour;
        /// <summary>
        /// Used only for signalizedStage1 items, through stageFactor. It is taken directly when
        /// driving on the left and as 1 - stage otherwise, so stage 0 with right-hand driving gives
        /// a factor of 1.
        /// </summary>
        public int stage;
        /// <summary>
        /// Its Movement_ped decides visibility. The arrow and label are hidden when the movement
        /// does not exist, or when its Type is 2 and no slip-lane signal crossing exists.
        /// </summary>
        public SI.Data.Output_movement_ped pm;

        /// <summary>
        /// Initializes a new instance of the <see cref="CanvasInfoPopupPedFlowsStruct"/> class.
        /// </summary>
        /// <param name="pm">An output movement.</param>
        /// <param name="crossingType">The type of movement.</param>
        /// <param name="sValParam">The value to be displayed for the movement.</param>
        /// <param name="arrowColour">The colour of the arrow for the movement.</param>
        /// <param name="stage">The crossing's stage</param>
        public CanvasInfoPopupPedFlowsStruct(SI.Data.Output_movement_ped pm, SI.Resources.enumSIPedMovTypes crossingType,
          string sValParam, Brush arrowColour, int stage)
        {
            this.pm = pm;
            this.crossingType = crossingType;
            value = sValParam;
            this.arrowColour = arrowColour;
            this.stage = stage;
        }

        /// <summary>
        /// Adds signal information to the canvas.
        /// </summary>
        /// <param name="itemList">The list of items that should be added to the canvas.</param>
        /// <param name="hRotCanvas">A canvas with the specified colours, etc.</param>
        /// <param name="labelCanvas">The canvas for the labels.</param>
        /// <param name="iRotDeg">The rotation of the arrow.</param>
        /// <param name="driveOnLeft">A value indicating whether in a driving on the left.</param>
        /// <param name="movementDisplayId">The parameter to select which set of settings should be used to draw the arrow.</param>
        /// <param name="odMovementCount">The OD movement count.</param>
        /// <param name="rightMostPoint">The rightmost point.</param>
        /// <param name="offset">The offset to move the arrow and label.</param>
        public static void AddItemsToCanvas(List<CanvasInfoPopupPedFlowsStruct> itemList, Canvas hRotCanvas, Canvas labelCanvas,
          int iRotDeg, bool driveOnLeft, SI.Resources.enumSIResourcesMovementDisplays movementDisplayId, int odMovementCount,
          ref double rightMostPoint, ref double offset)
        {
            // The display id must be a key of displayIdSettingsDict, because the Dictionary
            // indexer throws KeyNotFoundException for a missing key.
            double scale = DisplayIdSettings.displayIdSettingsDict[movementDisplayId].scale;

            // These flags are computed over the whole list before the loop, so every item is
            // placed against the same layout. A stage-1 item raises the minimum count in the
            // helpers from 2 to 3. A slip-lane item shifts the ordinary and stage-1 crossings by
            // 30 pixels in some rotations.
            bool hasStagedCrossing = itemList.Any(pm => pm.crossingType == SI.Resources.enumSIPedMovTypes.signalizedStage1);
            bool hasSlipLane = itemList.Any(i => i.crossingType == SI.Resources.enumSIPedMovTypes.signalizedCrossingNextToSlipLane);
            // Extra margin used only in the rotation-0 rightMostPoint comparisons.
            int mpOffset = 5;               // multiple arrows offset
            // Read only at rotations 90 and 270, where it maps arrow positions on the rotated
            // canvas into unrotated coordinates.
            RotateTransform rotateTransform = hRotCanvas.RenderTransform as RotateTransform;

            foreach (CanvasInfoPopupPedFlowsStruct pedMovement in itemList)
            {
                // Stage-2 items get neither an arrow nor a label here. A staged crossing is drawn
                // through its stage-1 items, which stageFactor positions by stage.
                if (pedMovement.crossingType == SI.Resources.enumSIPedMovTypes.signalizedStage2)
                {
                    continue;
                }

                DoubleHeadedArrow doubleHeadedArrow = null;
                Label valLabel = new Label
                {
                    Content = pedMovement.value,
                    FontSize = 10,
                    Background = Brushes.White,
                    Padding = new Thickness(2, 0, 2, 0),
                    VerticalAlignment = VerticalAlignment.Center,
                    HorizontalAlignment = HorizontalAlignment.Center
                };

                // Measuring against an unbounded size fills DesiredSize. CalculateTextOffset reads
                // that size to centre the label, and it would be empty if read before any layout
                // pass had measured the label.
                valLabel.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));

                // The position, length and angle all come from the helper methods. Only slip-lane
                // crossings get a non-zero angle.
                Point p = CalculateArrowOffset(pedMovement, iRotDeg, driveOnLeft, odMovementCount, hasStagedCrossing, hasSlipLane);

                double arrowLength = CalculateArrowLength(pedMovement, odMovementCount, iRotDeg);

                RotateTransform rt = new RotateTransform(CalculateArrowRotation(pedMovement, driveOnLeft));
                doubleHeadedArrow = new DoubleHeadedArrow(arrowLength)
                {
                    UnselectedBrush = pedMovement.arrowColour,
                    Orientation = SI.Resources.enumSILegOrientations.Right,
                    IsSelectable = false,
                    IsRunning = true,
                    Scale = scale,
                    Margin = new Thickness(3),
                    Visibility = Visibility.Visible
                };
                // Rotating about the centre keeps a tilted slip-lane arrow around the middle of
                // its computed box instead of swinging it around the top-left corner.
                doubleHeadedArrow.RenderTransformOrigin = new Point(0.5, 0.5);
                doubleHeadedArrow.RenderTransform = rt;
                doubleHeadedArrow.Refresh();

                // Means that there is no signalized crossing so the value and arrow should be hidden.
                bool isHidden = !pedMovement.pm.Movement_ped.Exists ||
                  (pedMovement.pm.Movement_ped.Type == 2 && !pedMovement.pm.Movement_ped.SlipLaneSignalCrossingExists);

                if (isHidden)
                {
                    doubleHeadedArrow.Visibility = Visibility.Hidden;
                }

                // Every arrow that reaches this point is added to the rotated canvas, hidden or
                // not. A hidden arrow keeps its base position and does not receive the caller's
                // offset.
                Canvas.SetLeft(doubleHeadedArrow, p.X);
                Canvas.SetTop(doubleHeadedArrow, p.Y);
                hRotCanvas.Children.Add(doubleHeadedArrow);

                // The offset moves the arrow right at rotation 0, up at 90 and down at 270. At 180
                // the arrow stays where it was computed. For example, with an offset of 10 and p.Y
                // of 29 at rotation 90, the top becomes 19.
                if (doubleHeadedArrow.Visibility != Visibility.Hidden)
                {
                    if (iRotDeg == 0)
                    {
                        Canvas.SetLeft(doubleHeadedArrow, p.X + offset);
                    }
                    else if (iRotDeg == 90)
                    {
                        Canvas.SetTop(doubleHeadedArrow, p.Y - offset);
                    }
                    else if (iRotDeg == 270)
                    {
                        Canvas.SetTop(doubleHeadedArrow, p.Y + offset);
                    }
                }

                // An empty value ends the item after its arrow. No label is added and
                // rightMostPoint is not touched for it.
                if (pedMovement.value == "")
                {
                    continue;
                }

                // The label is hidden under the same condition as the arrow. It is still added at
                // its base position, but it skips the offset shift and the rightMostPoint update.
                if (isHidden)
                {
                    valLabel.Visibility = Visibility.Hidden;
                }

                Point labelOffset = CalculateTextOffset(pedMovement, valLabel, iRotDeg, driveOnLeft,
                  odMovementCount, hasStagedCrossing, hasSlipLane);

                Canvas.SetLeft(valLabel, labelOffset.X);
                Canvas.SetTop(valLabel, labelOffset.Y);
                labelCanvas.Children.Add(valLabel);

                if (valLabel.Visibility == Visibility.Hidden)
                {
                    continue;
                }

                // Labels shift along x at rotations 0, 90 and 270, whereas arrows shift along y at
                // 90 and 270. Rotation 90 adds an extra 1.5 pixels, and at 180 the label keeps its
                // base position.
                if (iRotDeg == 0 || iRotDeg == 270)
                {
                    Canvas.SetLeft(valLabel, labelOffset.X + offset);
                }
                else if (iRotDeg == 90)
                {
                    Canvas.SetLeft(valLabel, labelOffset.X + offset + 1.5);
                }

                // At rotation 0 the right edge comes from the label text. FormattedText gives the
                // rendered width of the content in the label's font. For example, labelOffset.X
                // 82, offset 10 and width 20 give an edge of 112, and slip-lane crossings add 5
                // more.
                if (iRotDeg == 0)
                {
                    FormattedText formattedText = new FormattedText(valLabel.Content as string, CultureInfo.CurrentUICulture,
                      FlowDirection.LeftToRight, new Typeface(valLabel.FontFamily, valLabel.FontStyle, valLabel.FontWeight, valLabel.FontStretch),
                      valLabel.FontSize, valLabel.Foreground, 1);

                    if (pedMovement.crossingType != SI.Resources.enumSIPedMovTypes.signalizedCrossingNextToSlipLane)
                    {
                        if (rightMostPoint < labelOffset.X + offset + formattedText.Width + mpOffset)
                        {
                            rightMostPoint = labelOffset.X + offset + formattedText.Width;
                        }
                    }
                    else if (rightMostPoint < labelOffset.X + offset + formattedText.Width + 5 + mpOffset)
                    {
                        rightMostPoint = labelOffset.X + offset + formattedText.Width + 5;
                    }
                }
                else if (iRotDeg == 90 || iRotDeg == 270)
                {
                    // At rotations 90 and 270 the edge comes from the arrow instead. Its canvas
                    // position is passed through the canvas rotation to get x in unrotated
                    // coordinates, and a fixed 21 is subtracted.
                    Point arrowCoords = new Point(Canvas.GetLeft(doubleHeadedArrow), Canvas.GetTop(doubleHeadedArrow));
                    Point arrowTransformedPoint = rotateTransform.Transform(arrowCoords);

                    // At 90 the transformed point alone sets the edge. At 270 an ordinary crossing
                    // adds the arrow length plus two head lengths, while a slip-lane crossing adds
                    // only the bare length.
                    if (iRotDeg == 90)
                    {
                        if (rightMostPoint < arrowTransformedPoint.X - 21)
                        {
                            rightMostPoint = arrowTransformedPoint.X - 21;
                        }
                    }
                    else if (pedMovement.crossingType != SI.Resources.enumSIPedMovTypes.signalizedCrossingNextToSlipLane)
                    {
                        if (rightMostPoint < arrowTransformedPoint.X + doubleHeadedArrow.ArrowLength + doubleHeadedArrow.ArrowHeadLength * 2 - 21)
                        {
                            rightMostPoint = arrowTransformedPoint.X + doubleHeadedArrow.ArrowLength + doubleHeadedArrow.ArrowHeadLength * 2 - 21;
                        }
                    }
                    else if (rightMostPoint < arrowTransformedPoint.X + doubleHeadedArrow.ArrowLength - 21)
                    {
                        rightMostPoint = arrowTransformedPoint.X + doubleHeadedArrow.ArrowLength - 21;
                    }
                }
            }
        }

        /// <summary>
        /// Calculates the offset of the arrow that represents the signalized crossing.
        /// </summary>
        /// <param name="pedMovement">The pedestrian flow.</param>
        /// <param name="iRotDeg">The rotation of the arrow.</param>
        /// <param name="driveOnLeft">A value indicating whether it drives on the left.</param>
        /// <param name="odMovementCount">The OD movement count.</param>
        /// <param name="hasStagedCrossing">A value indicating whether there is a staged crossing.</param>
        /// <param name="hasSlipLane">A value indicating whether there is a slip-lane.</param>
        /// <returns>The calculated offset.</returns>
        private static Point CalculateArrowOffset(CanvasInfoPopupPedFlowsStruct pedMovement,
          int iRotDeg, bool driveOnLeft, int odMovementCount, bool hasStagedCrossing, bool hasSlipLane)
        {
            // Both stay zero for any crossing type or rotation not matched below, which places
            // such an arrow at the canvas origin.
            double xOffset = 0;
            double yOffset = 0;

            // maxCount is the OD movement count with a floor of 3 when the list holds a staged
            // crossing and 2 otherwise. For example, a count of 1 with a staged crossing gives 3,
            // and a count of 4 gives 4. Slip-lane and stage-1 positions use maxCount, while
            // ordinary crossings use the raw count.
            int minCount = hasStagedCrossing ? 3 : 2;
            int maxCount = Math.Max(odMovementCount, minCount);

            SI.Resources.enumSIPedMovTypes crossingType = pedMovement.crossingType;

            switch (crossingType)
            {
                // For an ordinary crossing, x depends only on whether any OD movements exist, and
                // y steps with the raw count. At 90 degrees a count of 3 gives 140 - 111 = 29,
                // while counts below 2 use the fixed 65.
                case SI.Resources.enumSIPedMovTypes.signalizedCrossing:
                    switch (iRotDeg)
                    {
                        case 0:
                            xOffset = odMovementCount <= 0 ? 152 : 182;
                            yOffset = odMovementCount >= 2 ? 13 : 5;
                            // With a slip lane present, the crossing moves 30 pixels. At 0 it
                            // moves down when driving on the left. At 90 and 180 it moves up when
                            // driving on the right. At 270 it moves 5 left, plus 30 down when
                            // driving on the left.
                            if (hasSlipLane)
                            {
                                yOffset += driveOnLeft ? 30 : 0;
                            }
                            break;
                        case 90:
                            xOffset = odMovementCount <= 0 ? 110 : 164;
                            yOffset = odMovementCount >= 2 ? 140 - 37 * odMovementCount : 65;
                            if (hasSlipLane)
                            {
                                yOffset += driveOnLeft ? 0 : -30;
                            }
                            break;
                        case 180:
                            xOffset = odMovementCount <= 0 ? 152 : 182;
                            yOffset = odMovementCount >= 2 ? 85 - 22 * odMovementCount : 51;
                            if (hasSlipLane)
                            {
                                yOffset += driveOnLeft ? 0 : -30;
                            }
                            break;
                        case 270:
                            xOffset = odMovementCount <= 0 ? 195 : 202;
                            yOffset = -30;
                            if (hasSlipLane)
                            {
                                xOffset -= 5;
                                yOffset += driveOnLeft ? 30 : 0;
                            }
                            break;
                    }
                    break;

                // Slip-lane arrows switch on the driving side rather than on hasSlipLane. One side
                // takes a fixed y and the other a y scaled by maxCount. For example, rotation 0 on
                // the right with maxCount 2 gives 6 + 42 = 48.
                case SI.Resources.enumSIPedMovTypes.signalizedCrossingNextToSlipLane:
                    switch (iRotDeg)
                    {
                        case 0:
                            xOffset = 182;
                            yOffset = driveOnLeft ? -3 : 6 + 21 * maxCount;
                            break;
                        case 90:
                            xOffset = 164;
                            yOffset = driveOnLeft ? 95 - 37 * maxCount : 92;
                            break;
                        case 180:
                            xOffset = 182;
                            yOffset = driveOnLeft ? 39 - 21 * maxCount : 45;
                            break;
                        case 270:
                            xOffset = 197;
                            yOffset = driveOnLeft ? -44 : -49 + 37 * maxCount;
                            break;
                    }
                    break;

                case SI.Resources.enumSIPedMovTypes.signalizedStage1:
                    {
                        // For a stage-1 item, y is built from maxCount times stageFactor. At
                        // rotation 0 with maxCount 3, a factor of 1 gives 3 * 11 + 7 = 40 and a
                        // factor of 0 gives 7.
                        int stageFactor = driveOnLeft ? pedMovement.stage : 1 - pedMovement.stage;

                        switch (iRotDeg)
                        {
                            case 0:
                                xOffset = odMovementCount <= 0 ? 152 : 182;
                                yOffset = maxCount * stageFactor * 11 + 7;
                                if (hasSlipLane)
                                {
                                    yOffset += driveOnLeft ? 30 : 0;
                                }
                                break;
                            case 90:
                                xOffset = odMovementCount <= 0 ? 110 : 164;
                                // At 90, maxCount 3 with factor 1 gives 54 + 131 - 109.5 = 75.5,
                                // and factor 0 gives 21.5, so the two stages sit 54 pixels apart.
                                yOffset = maxCount * stageFactor * 18 + 131 - 36.5 * maxCount;
                                if (hasSlipLane)
                                {
                                    yOffset += driveOnLeft ? 0 : -30;
                                }
                                break;
                            case 180:
                                xOffset = odMovementCount <= 0 ? 152 : 182;
                                yOffset = maxCount * stageFactor * 11 + 80 - 22 * maxCount;
                                if (hasSlipLane)
                                {
                                    yOffset += driveOnLeft ? 0 : -30;
                                }
                                break;
                            case 270:
                                xOffset = odMovementCount <= 0 ? 195 : 202;
                                // At 270, maxCount 3 with factor 1 gives 52.5 - 39 + 3 = 16.5, and
                                // factor 0 gives -36.
                                yOffset = maxCount * stageFactor * 17.5 - 39 + maxCount;
                                if (hasSlipLane)
                                {
                                    xOffset -= 5;
                                    yOffset += driveOnLeft ? 30 : 0;
                                }
                                break;
                        }
                    }
                    break;
            }

            return new Point(xOffset, yOffset);
        }

        /// <summary>
        /// Calculates the length of the arrow.
        /// </summary>
        /// <param name="pedMovement">The pedestrian movement.</param>
        /// <param name="odMovementCount">The OD movement count.</param>
        /// <param name="iRotDeg">The rotation of the arrow.</param>
        /// <returns>The calculated length of the arrow.</returns>
        private static double CalculateArrowLength(CanvasInfoPopupPedFlowsStruct pedMovement, int odMovementCount, int iRotDeg)
        {
            // Horizontal rotations use a smaller step per movement than vertical ones, and each
            // formula has a floor. For example, an ordinary crossing at 0 with 3 movements gives
            // 30 * 3 - 20 = 70, while a single movement falls to the floor of 40.
            SI.Resources.enumSIPedMovTypes crossingType = pedMovement.crossingType;

            switch (crossingType)
            {
                case SI.Resources.enumSIPedMovTypes.signalizedCrossing:
                    if (iRotDeg == 0 || iRotDeg == 180)
                    {
                        return Math.Max(30 * odMovementCount - 20, 40);
                    }

                    return Math.Max(50 * odMovementCount - 35, 65);
                // Stage-1 arrows use half the per-movement step of an ordinary crossing. At 90
                // with 4 movements they get 25 * 4 - 17.5 = 82.5, against 165 for an ordinary
                // crossing.
                case SI.Resources.enumSIPedMovTypes.signalizedStage1:
                    if (iRotDeg == 0 || iRotDeg == 180)
                    {
                        return Math.Max(15 * odMovementCount - 10, 40);
                    }

                    return Math.Max(25 * odMovementCount - 17.5, 65);
                // Slip-lane arrows, and any type not listed above, get a fixed length of 50.
                case SI.Resources.enumSIPedMovTypes.signalizedCrossingNextToSlipLane:
                    return 50;
            }
            return 50;
        }

        /// <summary>
        /// Calculates the arrow rotation.
        /// </summary>
        /// <param name="pedMovement">The pedestrian movement.</param>
        /// <param name="driveOnLeft">A value indicating whether it drives on the left.</param>
        /// <returns>The calculated rotation.</returns>
        private static double CalculateArrowRotation(CanvasInfoPopupPedFlowsStruct pedMovement, bool driveOnLeft)
        {
            // Only slip-lane arrows are tilted. A positive WPF RotateTransform angle turns
            // clockwise, so the arrow leans 45 degrees clockwise for right-hand driving and 45
            // degrees anticlockwise for left-hand driving.
            if (pedMovement.crossingType == SI.Resources.enumSIPedMovTypes.signalizedCrossingNextToSlipLane)
            {
                if (!driveOnLeft)
                {
                    return 45;
                }

                return -45;
            }

            return 0;
        }

        /// <summary>
        /// Calculates the offset for the information label that shows the pedestrian flow.
        /// </summary>
        /// <param name="pedMovement">The pedestrian flow.</param>
        /// <param name="valLabel">The pedestrian flow's information label.</param>
        /// <param name="iRotDeg">The rotation of the arrow.</param>
        /// <param name="driveOnLeft">A value indicating whether it drives on the left.</param>
        /// <param name="odMovementCount">The OD movement count.</param>
        /// <param name="hasStagedCrossing">A value indicating whether there is a staged crossing.</param>
        /// <param name="hasSlipLane">A value indicating whether there is a slip-lane.</param>
        /// <returns>The calculated offset.</returns>
        private static Point CalculateTextOffset(CanvasInfoPopupPedFlowsStruct pedMovement, Label valLabel,
          int iRotDeg, bool driveOnLeft, int odMovementCount, bool hasStagedCrossing, bool hasSlipLane)
        {
            double xOffset;
            double yOffset;

            // DesiredSize is filled by the Measure call that AddItemsToCanvas makes before calling
            // this method. Subtracting half the width centres the label on the chosen x; for
            // example, a base of 92 with a width of 20 gives 82.
            Size valLabelSize = valLabel.DesiredSize;
            double labelWidth = valLabelSize.Width;
            xOffset = 0;
            yOffset = 0;

            // The same floor rule as in CalculateArrowOffset, so each label uses the same maxCount
            // as its arrow.
            int minCount = hasStagedCrossing ? 3 : 2;
            int maxCount = Math.Max(odMovementCount, minCount);

            SI.Resources.enumSIPedMovTypes crossingType = pedMovement.crossingType;

            switch (crossingType)
            {
                case SI.Resources.enumSIPedMovTypes.signalizedCrossing:
                    switch (iRotDeg)
                    {
                        case 0:
                            // With no OD movements the label moves 30 left. y takes the larger of
                            // 47 and 34.5 + 10.5 per movement, so a count of 2 gives 55.5 and
                            // counts of 0 or 1 give 47.
                            xOffset = 92 - labelWidth / 2;
                            if (odMovementCount == 0)
                            {
                                xOffset -= 30;
                            }
                            yOffset = Math.Max(47, 34.5 + 10.5 * odMovementCount);
                            if (hasSlipLane)
                            {
                                yOffset += driveOnLeft ? 30 : 0;
                            }
                            break;
                        case 90:
                            if (odMovementCount == 0)
                            {
                                xOffset = 42 - labelWidth / 2;
                                yOffset = 42;
                            }
                            else
                            {
                                // With movements, x grows 19 per movement, plus 22 for a single
                                // movement. With a width of 20, a count of 1 gives 19 - 10 + 22 =
                                // 31 and a count of 3 gives 57 - 10 = 47.
                                xOffset = 19 * odMovementCount - labelWidth / 2 + (odMovementCount == 1 ? 22 : 0);
                                yOffset = 97;
                            }
                            if (hasSlipLane)
                            {
                                xOffset += driveOnLeft ? 0 : 30;
                            }
                            break;
                        case 180:
                            // Mirrors rotation 0: having no movements moves the label 30 right
                            // instead of left, and the floor for y is 44 instead of 47.
                            xOffset = 32 - labelWidth / 2;
                            if (odMovementCount == 0)
                            {
                                xOffset += 30;
                            }
                            yOffset = Math.Max(44, 34.5 + 10.5 * odMovementCount);
                            if (hasSlipLane)
                            {
                                yOffset += driveOnLeft ? 0 : 30;
                            }
                            break;
                        case 270:
                            if (odMovementCount == 0)
                            {
                                xOffset = 42 - labelWidth / 2;
                            }
                            else
                            {
                                // The same step as at 90, but counts other than 1 add 3. A slip
                                // lane moves the label 30 right when driving on the left and 5
                                // down on either side.
                                xOffset = 19 * odMovementCount - labelWidth / 2 + (odMovementCount == 1 ? 22 : 3);
                            }
                            yOffset = odMovementCount <= 0 ? 42 : 34;
                            if (hasSlipLane)
                            {
                                xOffset += driveOnLeft ? 30 : 0;
                                yOffset += 5;
                            }
                            break;
                    }
                    break;

                // As with the arrows, one driving side gets a coordinate scaled by maxCount. At 90
                // and 270 it is x that scales, by 37 per count; for example, 90 on the left with
                // maxCount 2 and width 20 gives 16 + 74 - 10 = 80.
                case SI.Resources.enumSIPedMovTypes.signalizedCrossingNextToSlipLane:
                    switch (iRotDeg)
                    {
                        case 0:
                            xOffset = 91 - labelWidth / 2;
                            yOffset = driveOnLeft ? 43 : 52 + 21 * maxCount;
                            break;
                        case 90:
                            xOffset = driveOnLeft ? 16 + 37 * maxCount - labelWidth / 2 : 20 - labelWidth / 2;
                            yOffset = 96;
                            break;
                        case 180:
                            xOffset = 33 - labelWidth / 2;
                            yOffset = driveOnLeft ? 53 + 21 * maxCount : 48;
                            break;
                        case 270:
                            xOffset = driveOnLeft ? 22 - labelWidth / 2 : 17 + 37 * maxCount - labelWidth / 2;
                            yOffset = 40;
                            break;
                    }
                    break;

                case SI.Resources.enumSIPedMovTypes.signalizedStage1:
                    {
                        // Rotations 0 and 270 scale the stage term by stageFactor, while 90 and
                        // 180 scale it by 1 - stageFactor. At rotation 0 with maxCount 3, a factor
                        // of 1 gives y = 34.5 + 15 + 33 = 82.5 and a factor of 0 gives 49.5.
                        int stageFactor = driveOnLeft ? pedMovement.stage : 1 - pedMovement.stage;

                        switch (iRotDeg)
                        {
                            case 0:
                                xOffset = 92 - labelWidth / 2;
                                if (odMovementCount == 0)
                                {
                                    xOffset -= 30;
                                }
                                yOffset = 34.5 + 5 * maxCount + 11 * maxCount * stageFactor;
                                if (hasSlipLane)
                                {
                                    yOffset += driveOnLeft ? 30 : 0;
                                }
                                break;
                            case 90:
                                // With maxCount 3, width 20 and factor 0, x is 5 + 27 - 10 + 54 =
                                // 76; with factor 1 the stage term drops and x is 22.
                                xOffset = 5 + 9 * maxCount - labelWidth / 2 + 18 * maxCount * (1 - stageFactor);
                                if (hasSlipLane)
                                {
                                    xOffset += driveOnLeft ? 0 : 30;
                                }
                                yOffset = odMovementCount <= 0 ? 42 : 97;
                                break;
                            case 180:
                                xOffset = 32 - labelWidth / 2;
                                if (odMovementCount == 0)
                                {
                                    xOffset += 30;
                                }
                                yOffset = 34.5 + 5 * maxCount + 11 * maxCount * (1 - stageFactor);
                                if (hasSlipLane)
                                {
                                    yOffset += driveOnLeft ? 0 : 30;
                                }
                                break;
                            case 270:
                                // With maxCount 3, width 20 and factor 1, x is 7 + 27 - 10 + 54 =
                                // 78; with factor 0 it is 24.
                                xOffset = 7 + 9 * maxCount - labelWidth / 2 + 18 * maxCount * stageFactor;
                                yOffset = odMovementCount <= 0 ? 42 : 34;
                                if (hasSlipLane)
                                {
                                    xOffset += driveOnLeft ? 30 : 0;
                                    yOffset += 5;
                                }
                                break;
                        }
                    }
                    break;
            }

            return new Point(xOffset, yOffset);
        }
    }
}
