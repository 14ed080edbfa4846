using System.Windows;
using AlroVex.SI.Graphics.Layout.Site;
using System.Windows.Media;
using AlroVex.SI.Graphics.Layout.Coordinates;

namespace AlroVex.SI.UI.Controls
{
    public class SimpleDisplayNodeLink : SimpleDisplayLinkCanvas
    {
        #region Constructor

        public SimpleDisplayNodeLink(SimpleDisplayNode startNode, SI.Resources.enumSILegOrientations startOrientation, SimpleDisplayNode endNode, SI.Resources.enumSILegOrientations endOrientation, SimpleDisplay parentDisplayParam) :
                           base(startNode, startOrientation, endNode, endOrientation, parentDisplayParam)
        {
            // The data line runs opposite to the end leg's orientation, so its start angle is that
            // orientation turned by 180 degrees.
            dataLine.StartAngle = endOrientation.Angle() + 180;
            dataLine.EndAngle = endOrientation.Angle();
        }

        #endregion

        #region Methods

        protected override void UpdateLineEnds()
        {
            #region Set sides

            bool driveonleft;

            // The first node found decides the driving side, trying the start before the end; with
            // neither node of a known type the link is drawn for driving on the left.
            if (StartNode is SimpleDisplayNode)
                driveonleft = ((SimpleDisplayNode)StartNode).Site.Driveonleft;
            else if (StartNode is SimpleDisplayZoneNode)
                driveonleft = ((SimpleDisplayZoneNode)StartNode).SchemeZone.AssignScheme.Network.DriveOnLeft;
            else if (EndNode is SimpleDisplayNode)
                driveonleft = ((SimpleDisplayNode)EndNode).Site.Driveonleft;
            else if (EndNode is SimpleDisplayZoneNode)
                driveonleft = ((SimpleDisplayZoneNode)EndNode).SchemeZone.AssignScheme.Network.DriveOnLeft;
            else driveonleft = true;

            #endregion

            Vector offsetVector;                                                                      // A vector along the line
            double direction;

            #region Set the direction of the line

            if (StartNode == null)
            {
                // With no start node the link is a stub of length 100 coming in along the leg
                // orientation; each orientation step turns it by 45 degrees clockwise, so step 2
                // gives 180 - 90 = 90 degrees.
                offsetVector = (Vector)new AngleVector(180 + (int)Orientation * -45, 100);
                AngleVector offsetNameVector = offsetVector.ToAngleVector();
                direction = offsetNameVector.Angle + 180;
            }
            else if (EndNode == null)
            {
                // With no end node the stub is shorter, 67, and points out of the start node, so
                // its own angle is the direction with no 180 degree turn.
                offsetVector = (Vector)new AngleVector(180 + (int)Orientation * -45, 67);
                AngleVector offsetNameVector = offsetVector.ToAngleVector();
                direction = offsetNameVector.Angle;
                line.Stroke = new SolidColorBrush(Color.FromRgb(0x40, 0x40, 0x40));  // Dark grey
            }
            else
            {
                offsetVector = (Vector)EndNodeCentre - (Vector)StartNodeCentre;                          // The offset vector to the centre of the end node from the start node
                AngleVector offsetVector2 = offsetVector.ToAngleVector();                                 // The offset vector as an AngleVector
                direction = offsetVector2.Angle;                                                          // The direction to the centre of the end node
            }

            #endregion

            #region Offsets of the line ends from the node centres

            // Each end sits 25 units from its node centre, turned 17 degrees to the driving side,
            // so links between the same two nodes in opposite directions land on different sides.
            // Angles are wrapped into -180 to 180, e.g. 170 + 180 + 17 = 367 becomes 7.
            double angle3 = AngleVectorExtensions.ToBetween(direction + 180 + (driveonleft ? 17 : -17), -180, 180, 360);   // The angle of the line end from the centre of the end node
            AngleVector offsetVector4 = new AngleVector(angle3, 25);

            double angle1 = AngleVectorExtensions.ToBetween(direction - (driveonleft ? 17 : -17), -180, 180, 360);         // The angle of the line start from the centre of the start node
            AngleVector offsetVector1 = new AngleVector(angle1, 25);

            #endregion

            #region Update LineStart and LineEnd

            if (StartNode == null)
            {
                // A missing start node is placed by stepping back from the end along the stub
                // vector, so the stub always touches the end node.
                LineEnd = EndNodeCentre + offsetVector4;
                LineStart = LineEnd + offsetVector;
            }
            else if (EndNode == null)
            {
                LineStart = StartNodeCentre + offsetVector1;
                LineEnd = LineStart + offsetVector;
            }
            else
            {
                LineStart = StartNodeCentre + offsetVector1;
                LineEnd = EndNodeCentre + offsetVector4;
            }

            DataLineStart = LineStart;
            DataLineEnd = LineEnd;

            #endregion

            // Offset the display to the driveonleft or drive on right so that lines between sites in all four directions are on left if driveonleft and on the right when not.
            // Move 1 pixel per unit of stroke thickness

            if (dataLine != null)
                dataLine.Offset = (driveonleft ? -1 : 1) * (StrokeThickness / 2);
        }

        #endregion
    }
}
