using AlroVex.SI.Resources;

namespace AlroVex.SI.Graphics.Layout.Site
{
    /// <summary>
    /// Orientation maths of the layout: the eight leg orientations run clockwise from north in
    /// steps of 45 degrees.
    /// </summary>
    public static class Extension
    {
        /// <summary>
        /// The drawing angle of an orientation in degrees, as AngleVector takes it: north is 180,
        /// east 90, south 0, west -90.
        /// </summary>
        public static double Angle(this enumSILegOrientations orientation)
        {
            return 180.0 - 45.0 * ((int)orientation % 8);
        }

        public static enumSILegOrientations Opposite(this enumSILegOrientations orientation)
        {
            return (enumSILegOrientations)(((int)orientation + 4) % 8);
        }

        /// <summary>
        /// The clockwise turn from one orientation to the next in 45 degree steps (0 to 7).
        /// </summary>
        public static int MovementTurn(enumSILegOrientations from, enumSILegOrientations to)
        {
            return (((int)to - (int)from) % 8 + 8) % 8;
        }
    }
}
