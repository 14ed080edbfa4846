/*
 * Builds a popup that draws one approach of a site as a small road diagram and rotates it to match
 * the link's direction. The diagram has a stop line, kerbs, dashed lane dividers, a turn arrow per
 * lane and a number per lane. Popup_Populate does all the work in one pass. It sets the caption,
 * using SetLaneCaption for movement classes 7 to 12, and chooses one of four rotations. It then
 * writes the site and approach titles, draws lines through AddLaneLine and places text through
 * addPopupLaneLabel. Last, it applies the rotation angle and resizes the popup. Lines and arrows
 * go into Rotateable and turn with it, while labels go into MainPopupCanvas and are positioned by
 * hand for each rotation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

using AlroVex.GUIResources;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.Graphics.Layout;

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// Interaction logic for CanvasInfoPopupLaneChanges.xaml
    /// </summary>
    public partial class CanvasInfoPopupLaneChanges : CanvasInfoPopup
    {

        /// <summary>
        /// Link whose end node and end orientation pick the site and approach that Popup_Populate
        /// draws. Its node, orientation and TextPointAngle values also decide the rotation.
        /// </summary>
        SimpleDisplayLinkCanvas link;

        /// <summary>
        /// Only loads the XAML elements here. The caption, titles and both canvases used below are
        /// filled later by Popup_Populate. The creator's popupButton is passed on to the base
        /// popup.
        /// </summary>
        public CanvasInfoPopupLaneChanges(PopupCreatorCanvas popupCreator, Point pLinkCanvasOffset, SimpleDisplay pHostCanvas)
            : base(popupCreator, pLinkCanvasOffset, pHostCanvas, popupCreator.popupButton)
        {
            InitializeComponent();
        }

        /// <summary>
        /// Creates a label, adds it to MainPopupCanvas and positions it for the chosen rotation.
        /// Because the label is not inside the rotated canvas, the code maps coordinates from the
        /// unrotated road drawing itself. posTop is the offset across the lanes. posLeft or
        /// posRight is the offset along the road, measured from the left or right edge of the given
        /// canvas. posLeft wins when both are set, and when both are null only the across-road
        /// position is set. Callers in this file ignore the returned label.
        /// </summary>
        public Label addPopupLaneLabel(
            Canvas canvas,
            int iRotDeg, string content,
            double? posLeft, double? posRight,
            double posTop,
            double dPadding, double laneWidth,
            bool isSmallFont = false, string superscript = "")
        {

            // A text block with a main run and a raised run. It is used as content only when a
            // superscript is supplied.
            TextBlock txtBlock = new TextBlock();
            Run run;
            Run runSuperscript;

            run = new Run();

            run.Text = content;

            runSuperscript = new Run();

            // TryFindResource returns null when the key is missing, and the as-cast gives null for
            // a non-Style resource, so the run then keeps its default style.
            runSuperscript.Style = TryFindResource("outputReportStyleRunSuperscript_forLaneUtil") as Style;
            runSuperscript.Text = superscript;
            txtBlock.Inlines.Add(run);
            txtBlock.Inlines.Add(runSuperscript);

            Label lblPopupLane = new Label();
            // With the default empty superscript the label shows the plain string and the text
            // block built above is dropped.
            if (superscript != "")
            {
                lblPopupLane.Content = txtBlock;
            }
            else
            {
                lblPopupLane.Content = content;
            }
            lblPopupLane.Background = Brushes.Transparent;
            lblPopupLane.Margin = new Thickness(0);
            lblPopupLane.BorderThickness = new Thickness(0);
            lblPopupLane.Padding = new Thickness(dPadding);
            lblPopupLane.FontSize = isSmallFont == true ? 8 : 11;
            MainPopupCanvas.Children.Add(lblPopupLane);
            // Measuring with unlimited space fills DesiredSize with the label's natural size
            // before layout runs. The rotated cases below use that size to shift the label by its
            // height or half its width.
            lblPopupLane.Measure(new Size(Double.PositiveInfinity, Double.PositiveInfinity));

            switch (iRotDeg)
            {
                // A 180-degree turn mirrors both axes. A distance from the canvas's left edge
                // becomes a distance from the popup's right edge. Width minus canvas.Width minus
                // the canvas's left offset is the gap between the canvas's right edge and the
                // popup's right edge. Example: Width 300, canvas width 250, canvas left 20,
                // posLeft 28 gives Right = 28 + 30 + 1.5 = 59.5.
                case 180:
                    if (posLeft != null)
                    {
                        Canvas.SetRight(lblPopupLane, (double)posLeft + (Width - canvas.Width) - Canvas.GetLeft(canvas) + 1.5);
                    }
                    else if (posRight != null)
                    {
                        Canvas.SetLeft(lblPopupLane, (double)posRight + Canvas.GetLeft(canvas) + 1.5);
                    }
                    // The cast requires Rotateable's RenderTransform to be a RotateTransform;
                    // anything else throws InvalidCastException.
                    double centerY = ((RotateTransform)Rotateable.RenderTransform).CenterY;
                    // Reflects posTop about the rotation centre. The label's top edge ends up as
                    // its bottom edge, hence the height subtraction. Example: centerY 37.5, canvas
                    // top 10, posTop 45, height 20 gives 37.5 + 10 - 7.5 - 20 = 20.
                    Canvas.SetTop(lblPopupLane, centerY + Canvas.GetTop(canvas) - (posTop - centerY) - lblPopupLane.DesiredSize.Height);
                    break;
                // For 90 degrees the along-road offset becomes a vertical position and the
                // across-road offset becomes a distance from the right.
                case 90:
                    if (posLeft != null)
                    {
                        Canvas.SetTop(lblPopupLane, posLeft.Value + lblPopupLane.DesiredSize.Height + 5);
                    }
                    else if (posRight != null)
                    {
                        Canvas.SetBottom(lblPopupLane, (double)posRight + 3);
                    }
                    // Adding laneWidth and subtracting half the label width centres the label on
                    // the lane. Example: posTop 10, laneWidth 25, label width 20 gives Right = 10
                    // + 25 - 10 - 1 = 24.
                    Canvas.SetRight(lblPopupLane, posTop + laneWidth - lblPopupLane.DesiredSize.Width / 2 - 1);
                    break;
                // The 270-degree case is the 90-degree case seen from the other side. posLeft
                // becomes a bottom offset, posRight a top offset, and the across-road offset is
                // measured from the left.
                case 270:
                    if (posLeft != null)
                    {
                        Canvas.SetBottom(lblPopupLane, posLeft.Value + lblPopupLane.DesiredSize.Height);
                    }
                    else if (posRight != null)
                    {
                        Canvas.SetTop(lblPopupLane, posRight.Value + lblPopupLane.DesiredSize.Height - 2);
                    }
                    Canvas.SetLeft(lblPopupLane, posTop + laneWidth - lblPopupLane.DesiredSize.Width / 2 - 2);
                    break;
                // Unrotated drawing: offsets only shift by the canvas position. A right-edge
                // distance is converted from the canvas's right edge to the popup's right edge.
                default:
                    if (posLeft != null)
                    {
                        Canvas.SetLeft(lblPopupLane, (double)posLeft + Canvas.GetLeft(canvas));
                    }
                    else if (posRight != null)
                    {
                        Canvas.SetRight(lblPopupLane, (double)posRight + (Width - canvas.Width) - Canvas.GetLeft(canvas));
                    }
                    Canvas.SetTop(lblPopupLane, posTop + Canvas.GetTop(canvas));
                    break;
            }
            return lblPopupLane;
        }

        /// <summary>
        /// Adds a line into Rotateable that starts at (fXa, fYa) and spans (fXlength, fYlength).
        /// With dDash above zero it draws a dashed run plus a solid tail covering the last 30
        /// units. Example: fXa 30, fXlength 150, dDash 8 gives a solid line from x 150 to 180. The
        /// dashed line starts at x 150 with X2 = -120, so it runs back to x 30. In dashed mode the
        /// solid tail is always horizontal.
        /// </summary>
        private void AddLaneLine(
            float fXa, float fYa, float fXlength, float fYlength, float dDash, Brush linebrush,
            float StrokeThickness = 1.0f)
        {

            // Length of the solid tail. This local is separate from the 20-unit value of the same
            // name in Popup_Populate.
            float dArrowLength = 30;

            // Add main Line
            Line mainLine = new Line()
            {
                Stroke = linebrush,
                StrokeThickness = StrokeThickness,
                X2 = fXlength,
                Y2 = fYlength
            };

            // A WPF dash length is in multiples of StrokeThickness, so the 8 passed for dividers
            // means 8 thicknesses.
            if (dDash > 0)
            {
                // Dashed part runs back from the start of the final arrow line
                mainLine.StrokeDashArray = new DoubleCollection() { dDash };
                mainLine.X2 = -(fXlength - dArrowLength);
                Canvas.SetLeft(mainLine, fXa + fXlength - dArrowLength);
            }
            else
            {
                Canvas.SetLeft(mainLine, fXa);
            }
            Rotateable.Children.Add(mainLine);
            Canvas.SetTop(mainLine, fYa);

            if (dDash > 0)
            {
                // Add the final arrow line
                Line arrowLine = new Line()
                {
                    Stroke = linebrush,
                    StrokeThickness = StrokeThickness,
                    X2 = dArrowLength,
                    Y2 = 0
                };
                Rotateable.Children.Add(arrowLine);
                Canvas.SetLeft(arrowLine, fXa + fXlength - dArrowLength);
                Canvas.SetTop(arrowLine, fYa);
            }
        }

        /// <summary>
        /// Fills the popup in one pass: caption, rotation, titles, layout sizes, kerbs and
        /// dividers, then one pass per lane for arrows and labels, then final sizing. It returns
        /// early after the titles when the end node is not a SimpleDisplayNode or the site output
        /// has no leg for the end orientation. In that case nothing is drawn.
        /// </summary>
        public override void Popup_Populate()
        {

            // Either cast may yield null. SetLaneCaption checks which one is set.
            SiteSimpleDisplay siteSimpleDisplay = cHostCanvas as SiteSimpleDisplay;
            NetworkDisplay networkDisplay = cHostCanvas as NetworkDisplay;

            // The resource key ends with the movement class number, for example class 3 gives
            // "mc_outputdisplay_shortname_3". A missing resource gives null, which adds no text to
            // the captions below.
            string mcShortName = TryFindResource("mc_outputdisplay_shortname_" + cHostCanvas.MCClass)?.ToString();

            #region Caption

            // Display id 33 sets a lane-flow caption, 51 a lane-utilisation caption and 31 a
            // lane-change caption. Classes up to 6 use the short name directly. Classes 7 to 12 go
            // through SetLaneCaption, and higher classes or other ids leave the caption as it was.
            if (Movementdisplay_id == 33)
            {
                if (cHostCanvas.MCClass <= 6)
                {
                    Caption.Content = "Lane Flows " + mcShortName;
                }
                else if (cHostCanvas.MCClass <= 12)
                {
                    SetLaneCaption("Lane Flows (", mcShortName, siteSimpleDisplay, networkDisplay);
                }
            }
            else if (Movementdisplay_id == 51)
            {
                if (cHostCanvas.MCClass <= 6)
                {
                    Caption.Content = "Lane Util.";
                }
            }
            else if (Movementdisplay_id == 31)
            {
                if (cHostCanvas.MCClass <= 6)
                {
                    Caption.Content = "Lane Changes " + mcShortName;
                }
                else if (cHostCanvas.MCClass <= 12)
                {
                    SetLaneCaption("Lane Changes (", mcShortName, siteSimpleDisplay, networkDisplay);
                }
            }

            #endregion

            #region Rotation

            int rotDeg = 0;

            double rotRad = 0;

            // When both nodes exist and the orientations' integer values differ by exactly 4
            // modulo 8, the rotation comes from the start orientation alone. Example: start 1 and
            // end 5 gives (5 - 1 + 8) % 8 = 4. In this branch rotRad stays 0, which matters for
            // the id 51 text adjustments below.
            if (link.StartNode != null && link.EndNode != null
                && ((int)link.EndOrientation - (int)link.StartOrientation + 8) % 8 == 4)
            {
                // A start orientation outside the listed cases leaves rotDeg at 0.
                switch (link.StartOrientation)
                {
                    case enumSILegOrientations.North:
                        rotDeg = 90;
                        break;
                    case enumSILegOrientations.NorthEast:
                    case enumSILegOrientations.East:
                    case enumSILegOrientations.SouthEast:
                        rotDeg = 0;
                        break;
                    case enumSILegOrientations.South:
                        rotDeg = 270;
                        break;
                    case enumSILegOrientations.SouthWest:
                    case enumSILegOrientations.West:
                    case enumSILegOrientations.NorthWest:
                        rotDeg = 180;
                        break;
                }
            }
            else
            {
                // Otherwise the text-point angle minus 90 is brought into the range 0 to below
                // 360. The loop handles negatives and the modulo handles values of 360 and above.
                // Example: angle 30 gives -60, then 300.
                rotRad = link.TextPointAngle - 90;

                while (rotRad < 0)
                {
                    rotRad += 360;
                }

                rotRad %= 360;

                // Bands snap the angle to four rotations: up to 70 gives 0, above 70 and below 110
                // gives 90, 110 to 250 gives 180, above 250 and below 290 gives 270, and the rest
                // gives 0. Example: angle 200 minus 90 is 110, which gives 180.
                if (rotRad <= 70)
                {
                    rotDeg = 0;
                }
                else if (rotRad < 110)
                {
                    rotDeg = 90;
                }
                else if (rotRad <= 250)
                {
                    rotDeg = 180;
                }
                else if (rotRad < 290)
                {
                    rotDeg = 270;
                }
                else
                {
                    rotDeg = 0;
                }
            }

            #endregion

            #region Titles

            // Titles are cut to 35 characters. The limit drops to 26 for ids 33 and 51, whose
            // popup is narrowed below, and for sideways rotations.
            int charLimit = 35;
            if (Movementdisplay_id == 33 || Movementdisplay_id == 51)
            {
                charLimit = 26;
            }
            else if (rotDeg == 90 || rotDeg == 270)
            {
                charLimit = 26;
            }

            SimpleDisplayNode endNode = link.EndNode as SimpleDisplayNode;
            if (endNode == null)
            {
                return;
            }

            Outputset siteOutputset = endNode.SiteOutputset;

            // Example: intersection 12 with an empty site name gives "Site: 12 [NA]".
            string title = "Site: " + endNode.IntersectionId + " [" + (endNode.Site.Name == "" ? "NA" : endNode.Site.Name) + "]";
            SiteTitle.Content = TrimToLength(title, charLimit);

            // Expects the site to have a leg with the link's end orientation. The orientation
            // prints as its enum member name, for example "App: North" when the leg name is empty.
            string legName = endNode.Site.Legs.Where(l => l.Orientation == link.EndOrientation).FirstOrDefault().Name;
            if (!legName.Equals(""))
            {
                title = "App: " + link.EndOrientation + " [" + legName + "]";
            }
            else
            {
                title = "App: " + link.EndOrientation;
            }
            ApprTitle.Content = TrimToLength(title, charLimit);

            // SingleOrDefault gives null when no output leg matches, which ends population with
            // only the titles shown. It throws when more than one matches.
            Output_leg output_leg = siteOutputset.Output_legs.SingleOrDefault(l => l.Orientation == link.EndOrientation);
            if (output_leg == null)
            {
                return;
            }

            #endregion

            #region Layout parameters

            // Base drawing sizes in Rotateable's unrotated frame: road length 150, lane width 15,
            // and x and y origins of 30.
            float dRoadLength = 150;
            int iLane = 0;
            float dLaneWidth = 15;
            float dLaneWidthExtra = 0;
            RotateTransform rotateableTransform = (RotateTransform)Rotateable.RenderTransform;
            // Computed before any widening, so it always subtracts the base width of 15.
            double dCentreY = rotateableTransform.CenterY - dLaneWidth;

            // Sideways rotations widen each lane from 15 to 25 so the upright labels fit across
            // it.
            if (rotDeg == 90 || rotDeg == 270)
            {
                dLaneWidthExtra = 10;
                dLaneWidth += dLaneWidthExtra;
            }

            float dXStart = 30;
            float dYStart = 30;
            float dArrow = 6;
            float dArrowLength = 20;
            // X offset from the road start where short-lane tapers end and the shortened dividers
            // begin. It is 20 + 2 × 15 = 50 normally and 70 with sideways lanes.
            float dHatchTopAndTail = dArrowLength + 2 * dLaneWidth;
            float textAdjUp = 0;
            float textAdjRight = 0;
            float textAdjTop = 0;
            bool isSmallFont = false;

            // Small text nudges for upside-down layouts and for sideways lane-change layouts.
            if (rotDeg == 180)
            {
                textAdjUp = 1;
                textAdjRight = -8;
            }
            else if (rotDeg == 90 && Movementdisplay_id == 31)
            {
                textAdjRight = -15;
            }

            // Ids 33 and 51 shorten the road from 150 to 90. They shrink the canvases and the
            // popup by the same 60 and shorten the taper. The rotation centre moves left by 30
            // only for horizontal rotations, so the 180-degree flip stays centred on the narrower
            // canvas.
            float dNarrowing = 60;
            if (Movementdisplay_id == 33 || Movementdisplay_id == 51)
            {
                dRoadLength -= dNarrowing;
                dHatchTopAndTail = dArrowLength + dLaneWidth;
                MainPopupCanvas.Width -= dNarrowing;
                Rotateable.Width -= dNarrowing;
                if (rotDeg == 0 || rotDeg == 180)
                {
                    RotateableRotateTransform.CenterX -= dNarrowing / 2d;
                }
                Width -= dNarrowing;

                // Id 51 uses the small font and per-angle nudges. The angle is rounded, so only
                // exact multiples of 45 match. Example: 134.6 rounds to 135, giving textAdjRight
                // -15, while 100 matches nothing and gets 0.
                if (Movementdisplay_id == 51)
                {
                    isSmallFont = true;

                    double roundedAngle = Math.Round(rotRad);
                    if (roundedAngle == 0 || roundedAngle == 45 || roundedAngle == 315)
                    {
                        textAdjRight = 0;
                        textAdjTop = 0;
                    }
                    else if (roundedAngle == 90)
                    {
                        textAdjRight = 0;
                        textAdjTop = 1;
                    }
                    else if (roundedAngle == 135 || roundedAngle == 180 || roundedAngle == 225)
                    {
                        textAdjRight = -15;
                        textAdjTop = 0;
                    }
                    else if (roundedAngle == 270)
                    {
                        textAdjRight = 10;
                        textAdjTop = 0;
                    }
                    else
                    {
                        textAdjRight = 0;
                        textAdjTop = 0;
                    }
                }
            }

            #endregion

            #region Horizontal Lines

            // prevLaneIsShort carries the previous lane's shortness into each lane-loop pass. The
            // first pass below records the 1-based numbers of the first and last lanes not marked
            // as short.
            bool prevLaneIsShort = false;
            int firstFullLane = -1;
            int lastFullLane = -1;
            int laneCount = output_leg.Output_lanes.Count;

            // Example: four lanes where only lane 1 is short gives firstFullLane 2 and
            // lastFullLane 4. If every lane is short, both stay at -1.
            foreach (Output_lane output_lane in output_leg.Output_lanes)
            {
                iLane++;
                if (output_lane.Lane.IsShortLane)
                {
                    continue;
                }
                if (firstFullLane < 0)
                {
                    firstFullLane = iLane;
                }
                lastFullLane = iLane;
            }

            // The popup grows by one lane width for each lane beyond three. Example: 5 lanes at
            // width 15 adds 30.
            if (laneCount > 3)
            {
                Height += (laneCount - 3) * dLaneWidth;
            }

            // Moves the rotation centre to the middle of the lane block so turning the drawing
            // pivots on the road itself.
            rotateableTransform.CenterY = dCentreY + laneCount * dLaneWidth / 2d;

            // Stop line
            AddLaneLine(dXStart + dRoadLength + 2, dYStart, 0, laneCount * dLaneWidth, 0, Brushes.Black, 4);
            // Short ticks of length dArrow above and below the thick stop line at the road's end.
            AddLaneLine(dXStart + dRoadLength + dArrow, dYStart, 0, -dArrow, 0, Brushes.Black);
            AddLaneLine(dXStart + dRoadLength + dArrow, dYStart + laneCount * dLaneWidth, 0, dArrow, 0, Brushes.Black);

            // Upper kerb
            if (firstFullLane == 1)
            {
                // With lane 1 full, the upper kerb is one straight line from 6 before the road
                // start to 6 past its end.
                AddLaneLine(dXStart - dArrow, dYStart, dRoadLength + 2 * dArrow, 0, 0, Brushes.Black);
            }
            else
            {
                // Otherwise the kerb runs along the top of the first full lane up to dXStart +
                // dArrowLength. It then slants out to the top of lane 1, reaching that line at
                // dXStart + dHatchTopAndTail, and runs straight to the stop line. Example: first
                // full lane 2, width 15: straight at y 45 to x 50, slant to (80, 30), then on to x
                // 186.
                AddLaneLine(dXStart - dArrow, dYStart + (firstFullLane - 1) * dLaneWidth, dArrowLength + dArrow, 0, 0, Brushes.Black);
                AddLaneLine(dXStart + dArrowLength, dYStart + (firstFullLane - 1) * dLaneWidth, dHatchTopAndTail - dArrowLength, -(firstFullLane - 1) * dLaneWidth, 0, Brushes.Black);
                AddLaneLine(dXStart + dHatchTopAndTail, dYStart, dRoadLength + dArrow - dHatchTopAndTail, 0, 0, Brushes.Black);
            }

            // Lower kerb
            if (lastFullLane == laneCount)
            {
                // The lower kerb mirrors the upper one, using the last full lane's bottom edge and
                // the bottom of the last lane.
                AddLaneLine(dXStart - dArrow, dYStart + laneCount * dLaneWidth, dRoadLength + 2 * dArrow, 0, 0, Brushes.Black);
            }
            else
            {
                AddLaneLine(dXStart - dArrow, dYStart + lastFullLane * dLaneWidth, dArrowLength + dArrow, 0, 0, Brushes.Black);
                AddLaneLine(dXStart + dArrowLength, dYStart + lastFullLane * dLaneWidth, dHatchTopAndTail - dArrowLength, (laneCount - lastFullLane) * dLaneWidth, 0, Brushes.Black);
                AddLaneLine(dXStart + dHatchTopAndTail, dYStart + laneCount * dLaneWidth, dRoadLength + dArrow - dHatchTopAndTail, 0, 0, Brushes.Black);
            }

            // Lane dividers
            for (iLane = 1; iLane < laneCount; iLane++)
            {
                // Divider iLane lies between lanes iLane and iLane + 1 at y = dYStart + iLane ×
                // width. Dividers that border short lanes, above the first full lane or from the
                // last full lane on, start where the taper ends. The others span the whole road.
                // Example: four lanes with lanes 2 to 4 full: divider 1 is short and dividers 2
                // and 3 are full.
                if (iLane < firstFullLane)
                {
                    AddLaneLine(dXStart + dHatchTopAndTail, dYStart + iLane * dLaneWidth, dRoadLength - dHatchTopAndTail, 0, 8, Brushes.DarkGray);
                }
                else if (iLane < lastFullLane)
                {
                    AddLaneLine(dXStart, dYStart + iLane * dLaneWidth, dRoadLength, 0, 8, Brushes.DarkGray);
                }
                else
                {
                    AddLaneLine(dXStart + dHatchTopAndTail, dYStart + iLane * dLaneWidth, dRoadLength - dHatchTopAndTail, 0, 8, Brushes.DarkGray);
                }
            }

            #endregion

            #region Lanes

            // dYStart is advanced before use, so inside each pass it is the bottom edge of the
            // current lane. The lane's top edge is dYStart - dLaneWidth. Example: lane 1 with
            // width 15 gives dYStart 45.
            iLane = 0;
            foreach (Output_lane output_lane in output_leg.Output_lanes)
            {
                dYStart += dLaneWidth;
                iLane++;

                List<enumSIODTurns> turns = new List<enumSIODTurns>();
                List<enumSIODTurns> noTurns = new List<enumSIODTurns>();

                foreach (Output_lane_od output_lane_od in output_lane.Output_lane_ods.Where(l => l.Calc_exists))
                {
                    // Only destinations with Calc_exists add a turn. The turn is the destination
                    // minus the leg orientation modulo 8, then mirrored as (8 - turn) % 8.
                    // Example: leg 2 and destination 3 give 1, stored as 7. noTurns stays empty.
                    int turn = ((int)output_lane_od.Destination - (int)output_leg.Orientation + 8) % 8;
                    turns.Add((enumSIODTurns)((8 - turn) % 8));
                }

                AlroVex.SI.Graphics.Layout.Site.Arrow laneArrow =
                    new AlroVex.SI.Graphics.Layout.Site.Arrow(cHostCanvas.DriveOnLeft, turns, noTurns, false);
                // The arrow is scaled to 35 percent, turned 90 degrees and placed 62 from
                // Rotateable's right edge, level with its lane.
                laneArrow.LayoutTransform = new ScaleTransform(0.35, 0.35);
                laneArrow.Rotation = 90;
                laneArrow.Measure(new Size(6, 6));
                Rotateable.Children.Add(laneArrow);
                Canvas.SetRight(laneArrow, 62);
                Canvas.SetTop(laneArrow, dYStart - 2 - dLaneWidthExtra / 2d);

                Output_lane_mc output_lane_mc = null;
                // With class 0 no per-class record is looked up. Otherwise SingleOrDefault throws
                // if the lane has more than one record for the class.
                if (cHostCanvas.MCClass != 0)
                {
                    output_lane_mc = output_lane.CurrentVersionOutputLaneMCs.SingleOrDefault(ol => ol.MC_class == cHostCanvas.MCClass);
                }

                // Order of choice: the class record's flow; "0" when a class is set but has no
                // record; for class 0 with id 51, the utilisation factor as a percent (0.873
                // becomes "87%"); otherwise the lane's total flow. F0 rounds to whole numbers.
                string S;
                if (output_lane_mc != null)
                {
                    S = output_lane_mc.Flow_total_capconstr.ToString("F0");
                }
                else if (cHostCanvas.MCClass != 0)
                {
                    S = "0";
                }
                else if (Movementdisplay_id == 51)
                {
                    S = (output_lane.Util_factor * 100f).ToString("F0") + "%";
                }
                else
                {
                    S = output_lane.Flow_total_capconstr.ToString("F0");
                }

                // The main value is placed from the right edge near the lane arrow. For sideways
                // rotations the across-road offset is measured from the middle of the lane block.
                // Example: 3 lanes at width 25, lane 1: 55 - 37.5 + 2 = 19.5.
                if (rotDeg == 90 && Movementdisplay_id == 33)
                {
                    addPopupLaneLabel(Rotateable, rotDeg, S, null, 47, dYStart - dLaneWidth * laneCount / 2d + 2, 0, dLaneWidth, isSmallFont);
                }
                else if (rotDeg == 90 && Movementdisplay_id == 51)
                {
                    addPopupLaneLabel(Rotateable, rotDeg, S, null, 47 + textAdjRight, dYStart - dLaneWidth * laneCount / 2d + 2 + textAdjTop, 0, dLaneWidth, isSmallFont);
                }
                else if (rotDeg == 90 || rotDeg == 270)
                {
                    addPopupLaneLabel(Rotateable, rotDeg, S, null, 62 + textAdjRight, dYStart - dLaneWidth * laneCount / 2d + 2 + textAdjTop, 0, dLaneWidth, isSmallFont);
                }
                else
                {
                    addPopupLaneLabel(Rotateable, rotDeg, S, null, 62 + textAdjRight, dYStart - dLaneWidth + 1 + textAdjUp + textAdjTop, 0, dLaneWidth, isSmallFont);
                }

                // The lane-change layout adds, for each full lane, the upstream flow entering it
                // on the left. Lanes after the first also get counts of vehicles changing to and
                // from the lane on their left. This path runs only for id 31, so the road length
                // here is always 150.
                if (Movementdisplay_id == 31)
                {
                    // Upstream flow entering the lane
                    if (!output_lane.Lane.IsShortLane)
                    {
                        if (output_lane_mc != null)
                        {
                            // Upstream flow shown is the flow after the short-lane exit plus the
                            // net inflow, both taken from the class record when one exists.
                            S = String.Format("{0:F0}", output_lane_mc.Upstr_flow_after_exit_sl + output_lane_mc.Net_inflow_capconstr);
                        }
                        else if (cHostCanvas.MCClass != 0)
                        {
                            S = "0";
                        }
                        else
                        {
                            S = String.Format("{0:F0}", output_lane.Upstr_flow_after_exit_sl + output_lane.Net_inflow_capconstr);
                        }

                        if (rotDeg == 90 || rotDeg == 270)
                        {
                            // posLeft is dXStart - textAdjRight - 2, which is 28 unrotated and 36
                            // at 180 degrees, where textAdjRight is -8.
                            addPopupLaneLabel(Rotateable, rotDeg, S, dXStart - textAdjRight - 2, null, dYStart - dLaneWidth * laneCount / 2d + 2, 0, dLaneWidth);
                        }
                        else
                        {
                            addPopupLaneLabel(Rotateable, rotDeg, S, dXStart - textAdjRight - 2, null, dYStart - dLaneWidth + 1 + textAdjUp, 0, dLaneWidth);
                        }

                        Arrow upstreamArrow = new Arrow()
                        {
                            ArrowHeadWidth = 18,
                            ArrowHeadLength = 9,
                            UnselectedBrush = (Brush)FindResource("AdjUpstreamFlowArrowLaneChange"),
                            Orientation = enumSILegOrientations.West,
                            LocalDestination = enumSILocalTurns.Through,
                            IsSelectable = false,
                            IsRunning = true,
                            Scale = 0.35,
                            Margin = new Thickness(1)
                        };
                        upstreamArrow.Measure(new Size(12, 12));
                        Rotateable.Children.Add(upstreamArrow);
                        // Places the arrow left of the road start at 30 - 22.5 - 2 = 5.5.
                        Canvas.SetLeft(upstreamArrow, dXStart + dRoadLength * -0.15 - 2);
                        Canvas.SetTop(upstreamArrow, dYStart - dLaneWidth + 4 + dLaneWidthExtra / 2d);
                    }

                    // Lane 1 has no lane on its left in this drawing, so lane changes are drawn
                    // only from lane 2 on.
                    if (iLane > 1)
                    {
                        // Lane changes towards the lane on the left
                        if (output_lane_mc != null)
                        {
                            S = String.Format("{0:F0}", output_lane_mc.Lane_change_to_left);
                        }
                        else if (cHostCanvas.MCClass != 0)
                        {
                            S = "0";
                        }
                        else
                        {
                            S = String.Format("{0:F0}", output_lane.Lane_change_to_left);
                        }

                        // The check compares the formatted text, so any value that rounds to "0"
                        // is hidden along with its arrow.
                        if (S != "0")
                        {
                            if (rotDeg == 90 || rotDeg == 270)
                            {
                                // Both lane-change labels sit across the boundary with the lane
                                // above. Unrotated, lane 2 with width 15 gives 60 - 22.5 = 37.5,
                                // around the divider at 45. The to-left label sits 139.5 from the
                                // right edge (30 + 0.73 × 150) and its arrow 126.5.
                                addPopupLaneLabel(Rotateable, rotDeg, S, null, dXStart + dRoadLength * 0.73 + textAdjRight + 2, dYStart - dLaneWidth * (1 + laneCount) / 2d + 3, 1, dLaneWidth);
                            }
                            else
                            {
                                addPopupLaneLabel(Rotateable, rotDeg, S, null, dXStart + dRoadLength * 0.73 + textAdjRight, dYStart - 1.5 * dLaneWidth + textAdjUp, 1, dLaneWidth);
                            }

                            Arrow laneChangeToLeftArrow = new Arrow()
                            {
                                ArrowHeadWidth = 18,
                                ArrowHeadLength = 9,
                                UnselectedBrush = (Brush)(prevLaneIsShort
                                    ? FindResource("ToShortLaneFlowArrowLaneChange")
                                    : FindResource("ToFullLengthFlowArrowLaneChange")),
                                Orientation = enumSILegOrientations.NorthWest,
                                LocalDestination = enumSILocalTurns.Through,
                                IsSelectable = false,
                                IsRunning = true,
                                Scale = 0.35,
                                Margin = new Thickness(1)
                            };
                            laneChangeToLeftArrow.Measure(new Size(12, 12));
                            Rotateable.Children.Add(laneChangeToLeftArrow);
                            Canvas.SetRight(laneChangeToLeftArrow, dXStart + dRoadLength * 0.63 + 2);
                            Canvas.SetTop(laneChangeToLeftArrow, dYStart - dLaneWidth - 9);
                        }

                        // Lane changes coming from the lane on the left
                        if (output_lane_mc != null)
                        {
                            S = String.Format("{0:F0}", output_lane_mc.Lane_change_from_left);
                        }
                        else if (cHostCanvas.MCClass != 0)
                        {
                            S = "0";
                        }
                        else
                        {
                            S = String.Format("{0:F0}", output_lane.Lane_change_from_left);
                        }

                        if (S != "0")
                        {
                            if (rotDeg == 90 || rotDeg == 270)
                            {
                                addPopupLaneLabel(Rotateable, rotDeg, S, null, dXStart + dRoadLength * 0.47 + textAdjRight + 2, dYStart - dLaneWidth * (1 + laneCount) / 2d + 3, 1, dLaneWidth);
                            }
                            else
                            {
                                addPopupLaneLabel(Rotateable, rotDeg, S, null, dXStart + dRoadLength * 0.47 + textAdjRight + 2, dYStart - 1.5 * dLaneWidth + textAdjUp, 1, dLaneWidth);
                            }

                            // For changes arriving from the left the target is this lane, so its
                            // own configuration picks the colour.
                            Arrow laneChangeFromLeftArrow = new Arrow()
                            {
                                ArrowHeadWidth = 18,
                                ArrowHeadLength = 9,
                                UnselectedBrush = (Brush)(output_lane.Lane.LaneConfiguration != enumSILaneConfigurations.full
                                    ? FindResource("ToShortLaneFlowArrowLaneChange")
                                    : FindResource("ToFullLengthFlowArrowLaneChange")),
                                Orientation = enumSILegOrientations.SouthWest,
                                LocalDestination = enumSILocalTurns.Through,
                                IsSelectable = false,
                                IsRunning = true,
                                Scale = 0.35,
                                Margin = new Thickness(1)
                            };
                            laneChangeFromLeftArrow.Measure(new Size(12, 12));
                            Rotateable.Children.Add(laneChangeFromLeftArrow);
                            Canvas.SetRight(laneChangeFromLeftArrow, dXStart + dRoadLength * 0.38 + 2);
                            Canvas.SetTop(laneChangeFromLeftArrow, dYStart - dLaneWidth - 9);
                        }
                    }
                }

                // Uses LaneConfiguration rather than IsShortLane, matching the brush choice for
                // the next lane's to-left arrow.
                prevLaneIsShort = output_lane.Lane.LaneConfiguration != enumSILaneConfigurations.full;
            }

            #endregion

            #region Final placement

            // The angle is applied only after every line and arrow has been added, so all of them
            // turn together about the centre set earlier.
            rotateableTransform.Angle = rotDeg;

            if (rotDeg == 180)
            {
                Canvas.SetTop(Rotateable, Canvas.GetTop(Rotateable) - textAdjUp);
            }

            // For sideways rotations the popup is resized to the turned drawing. Height is
            // Rotateable's width plus 40. Width is 40 + max(lanes, 4) × lane width + 20, so 3
            // lanes at 25 give 160. Rotateable's height is set so the rotation centre is its
            // middle. Rotateable is shifted by the gap between the two centre coordinates.
            if (rotDeg == 90 || rotDeg == 270)
            {
                Canvas.SetTop(Rotateable, Canvas.GetTop(Rotateable) + rotateableTransform.CenterX - rotateableTransform.CenterY + (rotDeg == 90 ? -textAdjRight : 0f));
                this.Height = Rotateable.Width + 40;
                this.Width = 40 + Math.Max(laneCount, 4) * dLaneWidth + 20;
                Rotateable.Height = rotateableTransform.CenterY * 2;

                if (rotDeg == 90)
                {
                    // The left offsets for 90 and 270 degrees differ by 20 through the Width + 20
                    // and Width - 20 terms.
                    Canvas.SetLeft(Rotateable, (Width + 20) / 2 - rotateableTransform.CenterY - 77 + laneCount * dLaneWidth / 2f);
                }
                else
                {
                    Canvas.SetLeft(Rotateable, (Width - 20) / 2 - rotateableTransform.CenterY - 77 + laneCount * dLaneWidth / 2f);
                }
            }

            // Ids 33 and 51 trim a further 10 or 20 off the popup. At 270 degrees Rotateable is
            // also raised by the full narrowing of 60.
            if (Movementdisplay_id == 33 || Movementdisplay_id == 51)
            {
                float dTrim = 10;

                if (rotDeg == 0 || rotDeg == 180)
                {
                    Canvas.SetLeft(Rotateable, Canvas.GetLeft(Rotateable) - dTrim);
                    Width -= 2f * dTrim;
                    Height -= dTrim;
                }
                else if (rotDeg == 90)
                {
                    Height -= 2f * dTrim;
                }
                else if (rotDeg == 270)
                {
                    Canvas.SetTop(Rotateable, Canvas.GetTop(Rotateable) - dNarrowing);
                    Height -= 2f * dTrim;
                }
            }

            #endregion
        }

        /// <summary>
        /// Builds a caption of the form captionStart + display id + ")" for the current movement
        /// class. A site display reads the display id from its site. A network display tries the
        /// selected site, then a single route, then all routes, then the whole network. For routes
        /// and the network the display id is used only when every site carrying the class gives the
        /// same one; otherwise the short name is used.
        /// </summary>
        private void SetLaneCaption(string captionStart, string mcShortName, SiteSimpleDisplay siteSimpleDisplay, NetworkDisplay networkDisplay)
        {
            if (siteSimpleDisplay != null)
            {
                // Expects the site to include the current class. FirstOrDefault gives null when
                // none matches.
                Caption.Content = captionStart + siteSimpleDisplay.Site.IncludedMovementClasses
                    .FirstOrDefault(m => m.MC_class == cHostCanvas.MCClass).Display_id + ")";
            }
            else if (networkDisplay != null)
            {
                if (networkDisplay.SelectedNetworkSite != null)
                {
                    Caption.Content = captionStart + networkDisplay.SelectedNetworkSite.Site.IncludedMovementClasses
                        .FirstOrDefault(m => m.MC_class == cHostCanvas.MCClass).Display_id + ")";
                }
                else if (networkDisplay.Route != null)
                {
                    // Single route
                    var routeSites = networkDisplay.Route.SortedRouteNwSites
                        .Where(n => n.NetworkSite.Site.IncludedMovementClasses.Any(m => m.MC_class == cHostCanvas.MCClass));

                    if (routeSites.Count() != 0)
                    {
                        string mcClassDisplayID = routeSites.FirstOrDefault().NetworkSite.Site.IncludedMovementClasses
                            .FirstOrDefault(m => m.MC_class == cHostCanvas.MCClass).Display_id;

                        // Example: two route sites whose display ids are "A" and "B" differ, so
                        // the short name is shown instead.
                        if (routeSites.All(n => n.NetworkSite.Site.IncludedMovementClasses
                            .FirstOrDefault(m => m.MC_class == cHostCanvas.MCClass).Display_id == mcClassDisplayID))
                        {
                            Caption.Content = captionStart + mcClassDisplayID + ")";
                        }
                        else
                        {
                            Caption.Content = captionStart + mcShortName + ")";
                        }
                    }
                    else
                    {
                        Caption.Content = captionStart + mcShortName + ")";
                    }
                }
                else if (networkDisplay.Routes != null)
                {
                    // All routes
                    var routeSites = networkDisplay.Routes
                        .SelectMany(r => r.SortedRouteNwSites)
                        .Where(n => n.NetworkSite.Site.IncludedMovementClasses.Any(m => m.MC_class == cHostCanvas.MCClass));

                    if (routeSites.Count() != 0)
                    {
                        string mcClassDisplayID = routeSites.FirstOrDefault().NetworkSite.Site.IncludedMovementClasses
                            .FirstOrDefault(m => m.MC_class == cHostCanvas.MCClass).Display_id;

                        if (routeSites.All(n => n.NetworkSite.Site.IncludedMovementClasses
                            .FirstOrDefault(m => m.MC_class == cHostCanvas.MCClass).Display_id == mcClassDisplayID))
                        {
                            Caption.Content = captionStart + mcClassDisplayID + ")";
                        }
                        else
                        {
                            Caption.Content = captionStart + mcShortName + ")";
                        }
                    }
                    else
                    {
                        Caption.Content = captionStart + mcShortName + ")";
                    }
                }
                else
                {
                    // Whole network
                    var networkSites = networkDisplay.Network.SortedNetworkSites
                        .Where(n => n.Site.IncludedMovementClasses.Any(m => m.MC_class == cHostCanvas.MCClass));

                    if (networkSites.Count() != 0)
                    {
                        string mcClassDisplayID = networkSites.FirstOrDefault().Site.IncludedMovementClasses
                            .FirstOrDefault(m => m.MC_class == cHostCanvas.MCClass).Display_id;

                        if (networkSites.All(n => n.Site.IncludedMovementClasses
                            .FirstOrDefault(m => m.MC_class == cHostCanvas.MCClass).Display_id == mcClassDisplayID))
                        {
                            Caption.Content = captionStart + mcClassDisplayID + ")";
                        }
                        else
                        {
                            Caption.Content = captionStart + mcShortName + ")";
                        }
                    }
                }
            }
        }

        #region Event Handlers

        /// <summary>
        /// Before the border's context menu opens, each menu item that has a command gets this
        /// popup as its CommandTarget. Command routing then starts at the popup rather than at
        /// whatever element holds focus. Entries that are not MenuItem are skipped.
        /// </summary>
        private void Border_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            ContextMenu contextMenu = border.ContextMenu;

            if (contextMenu != null)
            {
                foreach (object O in contextMenu.Items)
                {
                    if (O is MenuItem mi)
                    {
                        if (mi.Command != null)
                        {
                            mi.CommandTarget = this;
                        }
                    }
                }
            }

            // Focusing the border and asking WPF to requery commands makes each item's CanExecute
            // run again, so enabled states reflect this popup before the menu is shown.
            border.Focus();
            CommandManager.InvalidateRequerySuggested();
        }

        #endregion

    }
}
