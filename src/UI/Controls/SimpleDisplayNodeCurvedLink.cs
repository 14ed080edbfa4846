/*
 * Draws a link between two nodes as a line whose ends leave each node at an angle. The constructor
 * takes the line's end angles from the two leg orientations and adds a hidden orange flow arrow.
 * UpdateLineEnds finds the side of the road traffic drives on, turns each orientation by 17
 * degrees and by _dAngle, and places each end 25 units from its node's centre. When one node is
 * null, the line becomes a stub of fixed length that points away from the node that exists.
 */
using System.Windows;
using AlroVex.SI.Graphics.Layout.Site;
using System.Windows.Controls;
using System.Windows.Media;
using AlroVex.SI.Graphics.Layout.Coordinates;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Extension;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.Controls;

public class SimpleDisplayNodeCurvedLink : SimpleDisplayLinkCanvas
{
    /// <summary>
    /// Extra turn, in degrees, added at the start end and taken off at the end end by
    /// UpdateLineEnds; it defaults to 30.
    /// </summary>
    private readonly double _dAngle;

    /// <summary>
    /// Constructs a new SimpleDisplayNodeCurvedLink.
    /// </summary>
    public SimpleDisplayNodeCurvedLink(
        SimpleNode startNode, enumSILegOrientations startOrientation,
        SimpleNode endNode, enumSILegOrientations endOrientation, 
        SimpleDisplay parentDisplayParam,
        double dAngle = 30, int ZIndex = 0)

        : base(startNode, startOrientation, endNode, endOrientation, parentDisplayParam)
    {
        _dAngle = dAngle;
        double angle = double.NaN;

        // Turns off the base class's movement display for this kind of link.
        bShowMovement = false;

        if (startNode != null && endNode != null)
        {
            angle = (startNode.Centre - endNode.Centre).ToAngleVector().Angle;
        }

        if (!double.IsNaN(angle))
        {
            line.StartAngle = angle + dAngle + 180;
            line.EndAngle = angle - dAngle;
        }

        if (!double.IsNaN(angle))
        {
            dataLine.StartAngle = angle + dAngle + 180;
            dataLine.EndAngle = angle - dAngle;
        }

        line.StartAngle = startOrientation.Angle();
        line.EndAngle = endOrientation.Angle();
        dataLine.StartAngle = startOrientation.Angle();
        dataLine.EndAngle = endOrientation.Angle();

        // The arrow starts hidden and cannot be selected; its z-order comes from the ZIndex
        // argument.
        FlowArrow = new Arrow()
        {
            UnselectedBrush = Brushes.Orange,
            Orientation = enumSILegOrientations.Left,
            LocalDestination = enumSILocalTurns.T,
            IsSelectable = false,
            IsRunning = true,
            Scale = 0.5,
            Visibility = Visibility.Hidden
        };

        Panel.SetZIndex(FlowArrow, ZIndex);

        Children.Add(FlowArrow);
    }

    protected override void UpdateLineEnds()
    {
        bool driveOnLeft;
        Vector linkOrientation = new Vector();
        double deviationAngle, startAngle, endAngle;
        AngleVector start, end;

        // The first node that can answer sets the traffic side, trying the start node before the
        // end node; with neither node usable, left-hand traffic is assumed.
        if (StartNode != null && StartNode is SimpleDisplayNode)
        {
            driveOnLeft = ((SimpleDisplayNode)StartNode).Site.Driveonleft;
        }
        else if (StartNode != null && StartNode is SimpleDisplayZoneNode)
        {
            driveOnLeft = ((SimpleDisplayZoneNode)StartNode).SchemeZone.AssignScheme.Network.DriveOnLeft;
        }
        else if (EndNode != null && EndNode is SimpleDisplayNode)
        {
            driveOnLeft = ((SimpleDisplayNode)EndNode).Site.Driveonleft;
        }
        else if (EndNode != null && EndNode is SimpleDisplayZoneNode)
        {
            driveOnLeft = ((SimpleDisplayZoneNode)EndNode).SchemeZone.AssignScheme.Network.DriveOnLeft;
        }
        else
        {
            driveOnLeft = true;
        }

        if (StartNode == null)
        {
            // The stub's direction comes from the enum value times -45 degrees, turned by 180; an
            // enum value of 2 gives 180 - 90 = 90 degrees, at length 100.
            linkOrientation = (Vector)new AngleVector(180 + (int)EndOrientation * -45, 100);
        }
        else if (EndNode == null)
        {
            linkOrientation = (Vector)new AngleVector(180 + (int)StartOrientation * -45, 30);
            // A link with no end node is drawn in dark grey, and its stub is only 30 long.
            line.Stroke = new SolidColorBrush(Color.FromRgb(64, 64, 64));
        }

        // In degrees
        deviationAngle = driveOnLeft ? 17 : -17;
        // With left-hand traffic and a start orientation of 90, the start angle is 90 - 17 = 73,
        // kept between -180 and 180 with a period of 360; right-hand traffic gives 107.
        startAngle = AngleVectorExtensions.ToBetween(StartOrientation.Angle() - deviationAngle, -180, 180, 360);
        endAngle = AngleVectorExtensions.ToBetween(EndOrientation.Angle() + deviationAngle, -180, 180, 360);

        // Spacing between the node and start of the line component
        start = new AngleVector(startAngle + _dAngle, 25);
        // With the default _dAngle of 30, that start angle of 73 becomes a 25-unit vector at 103
        // degrees, while the end vector is turned the other way.
        end = new AngleVector(endAngle - _dAngle, 25);

        if (StartNode == null)
        {
            // With no start node, the line is built backwards from the end node, so the stub sits
            // before the real end.
            LineEnd = EndNodeCentre + end;
            LineStart = LineEnd + linkOrientation;
        }
        else if (EndNode == null)
        {
            LineStart = StartNodeCentre + start;
            LineEnd = LineStart + linkOrientation;
        }
        else
        {
            LineStart = StartNodeCentre + start;
            LineEnd = EndNodeCentre + end;
        }

        if (dataLine != null)
        {
            // Shifts the data line by half the stroke width towards the traffic side; a
            // StrokeThickness of 4 gives -2 for left-hand traffic and 2 for right-hand.
            dataLine.Offset = (driveOnLeft ? -1 : 1) * (StrokeThickness / 2);
        }
    }
}
