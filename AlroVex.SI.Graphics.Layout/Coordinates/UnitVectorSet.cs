using System.Windows;

namespace AlroVex.SI.Graphics.Layout.Coordinates
{
    /// <summary>
    /// The unit vectors of a leg drawn at an angle: along the leg (outwards from the centre and
    /// back), across it, and towards the approach and exit sides for the driving side.
    /// </summary>
    public class UnitVectorSet
    {
        public UnitVectorSet(double angle, bool driveOnLeft)
        {
            Outwards = new AngleVector(angle, 1.0);
            Inwards = -Outwards;
            // Y runs down on screen, so (x, y) -> (-y, x) turns a quarter clockwise.
            Clockwise = new Vector(-Outwards.Y, Outwards.X);
            CounterClockwise = -Clockwise;
            // Traffic coming in keeps to its own side: on the left that is the clockwise side of
            // the leg as seen from the centre.
            TowardsApproach = driveOnLeft ? Clockwise : CounterClockwise;
            TowardsExit = -TowardsApproach;
        }

        public Vector Outwards { get; }

        public Vector Inwards { get; }

        public Vector Clockwise { get; }

        public Vector CounterClockwise { get; }

        public Vector TowardsApproach { get; }

        public Vector TowardsExit { get; }
    }
}
